/*
 * A clickable control that shows an image centered above a caption on a rounded background panel.
 * Mouse enter, leave, down and up switch it between three visual states, and each state sets the
 * panel's background colors and which of three images is shown. The Text and Zdjecie setters call
 * OnResize(null) so the picture and caption are re-laid out whenever their content changes.
 * F_ustawStatusSkrotu, from IPosiadaSkrot, shows or blanks the caption at run time.
 */
using System; 
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MiviNor
{
    /// <summary>
    /// Makes Click the event the designer wires up on double-click.
    /// </summary>
    [DefaultEvent("Click")]
    public class ForestPhotoButton : UserControl , IPosiadaSkrot
    {
        /// <summary>
        /// True while the pointer is over the control; OnMouseUp uses it to choose between the
        /// hover state and the normal state.
        /// </summary>
        private bool m_focusMyszki;
        private String m_kopiaText; 
        /// <summary>
        /// Full caption kept apart from the label's text, because the label may be blanked for
        /// "brak" or by F_ustawStatusSkrotu while this value is kept.
        /// </summary>
        private string m_text = "Tekst";

        private IContainer components;
        /// <summary>
        /// Background panel docked to fill the control; F_zmienStan recolors it for each state.
        /// </summary>
        private ForestPanel c_tlo;
        private PictureBox pictureBox1;
        private ForestLabel forestLabel1;

        public ForestPhotoButton()
        {
            InitializeComponent();
            // Applies the normal state before any image is assigned, so the picture is empty and
            // the background transparent.
            F_zmienStan(StanEnum.Zwykly);
            this.DoubleBuffered = true;
            this.BackColor = Color.Transparent;

        }
       
        public int RamkaGrubosc
        {
            get { return c_tlo.RamkaGrubosc; }
            set { c_tlo.RamkaGrubosc = value; }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            forestLabel1.Font = this.Font;
            this.Invalidate(false);
        }

        protected override void OnResize(EventArgs e)
        {
            // A null argument means a property setter asked for a re-layout, so the Resize event
            // is not raised for it.
            if (e != null)
                base.OnResize(e);
           
            // With no normal-state image the picture and label keep their current positions.
            if (m_zdjecie != null)
            {
                pictureBox1.Size = m_zdjecie.Size;

                int newH = m_zdjecie.Height;
                if ((forestLabel1.Text != null) && (forestLabel1.Text != string.Empty))
                    newH = m_zdjecie.Height + forestLabel1.Font.Height;
                // Centers the image and caption block vertically, e.g. a control 125 high, an
                // image 48 high and a font 16 high give newH 64 and Y = (125 - 64) / 2 = 30.
                int Y = (this.Height - newH)/2;

                pictureBox1.Location = new Point((this.Width - m_zdjecie.Width) / 2, Y);
                // The label starts 2 pixels below the picture and spans the full width from x 0;
                // in the example above it lands at 30 + 48 + 2 = 80.
                forestLabel1.Location = new Point(0, pictureBox1.Location.Y+pictureBox1.Height + 2);
            }
            
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Bindable(true)]
        public override string Text {
            get { return m_text; }
            set
            {
                m_text = value;
                // Any capitalisation of "brak" hides the caption while m_text still keeps the
                // value.
                if (m_text.ToLower() == "brak")
                    forestLabel1.Text = string.Empty;
                else
                    forestLabel1.Text = m_text;
                // Re-centers because having or lacking a caption changes the height of the block.
                OnResize(null); 
            }
        }
         
        protected override void OnMouseEnter(EventArgs e)
        {
            m_focusMyszki = true;
            F_zmienStan(StanEnum.Najazd); 
            base.OnMouseEnter(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            m_focusMyszki = false;
            F_zmienStan(StanEnum.Zwykly); 
            base.OnMouseLeave(e);
        }

        protected override void OnClick(EventArgs e)
        {
            // Raises Click with a new EventArgs instead of the received one.
            base.OnClick(new EventArgs()); 
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            F_zmienStan(StanEnum.Klikniecie);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // After release, returns to hover if the pointer is still inside, otherwise to normal.
            if(m_focusMyszki)
                F_zmienStan(StanEnum.Najazd);
            else
                F_zmienStan(StanEnum.Zwykly);
            base.OnMouseUp(e);
        }
        
        private enum StanEnum { Zwykly,Najazd,Klikniecie}
        /// <summary>
        /// Both gradient colors get the same value, so every state is a flat fill: transparent,
        /// grey 99 on hover, darker grey 69 while pressed. If a state's image was never set, the
        /// picture box shows none.
        /// </summary>
        private void F_zmienStan(StanEnum stan)
        {
            switch (stan)
            {
                case StanEnum.Zwykly:
                    c_tlo.Kolor1 = Color.Transparent;
                    c_tlo.Kolor2 = Color.Transparent;
                    pictureBox1.Image = m_zdjecie; 
                    break;
                case StanEnum.Najazd:
                    c_tlo.Kolor1 = Color.FromArgb(99, 99, 99);
                    c_tlo.Kolor2 = Color.FromArgb(99, 99, 99);
                    pictureBox1.Image = m_zdjecieNajazd;
                    break;
                case StanEnum.Klikniecie:
                    c_tlo.Kolor1 = Color.FromArgb(69, 69, 69);
                    c_tlo.Kolor2 = Color.FromArgb(69, 69, 69);
                    pictureBox1.Image = m_zdjecieKlikniecie;
                    break;
            }
        }

        private Image m_zdjecie;
        /// <summary>
        /// Layout uses only this image's size, so the hover and pressed images are shown in a box
        /// sized to it.
        /// </summary>
        public Image Zdjecie
        {
            get { return m_zdjecie; }
            set
            {
                m_zdjecie = value;
                F_zmienStan(StanEnum.Zwykly);
                OnResize(null); 
            }
        }

        private Image m_zdjecieNajazd;
        public Image ZdjecieNajazd
        {
            get { return m_zdjecieNajazd; }
            set
            {
                m_zdjecieNajazd = value;
                // Resets to the normal state without re-laying out.
                F_zmienStan(StanEnum.Zwykly);
            }
        }

        private Image m_zdjecieKlikniecie;
        public Image ZdjecieKlikniecie
        {
            get { return m_zdjecieKlikniecie; }
            set
            {
                m_zdjecieKlikniecie = value;
                F_zmienStan(StanEnum.Zwykly);
            }
        }  

        private void ForestPhotoButton_MouseLeave(object sender, EventArgs e)
        {
           
        } 
        /// <summary>
        /// Skipped in the designer; restores the stored caption as it is, or blanks the label,
        /// without re-running the layout.
        /// </summary>
        public void F_ustawStatusSkrotu(bool widoczny) 
        {
           
            if (this.DesignMode)
                return;
            if (widoczny)
                forestLabel1.Text = m_text; 
            else
                forestLabel1.Text = string.Empty;   
        } 

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.c_tlo = new MiviNor.ForestPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.forestLabel1 = new MiviNor.ForestLabel();
            this.c_tlo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // c_tlo
            // 
            this.c_tlo.Aktywny = false;
            this.c_tlo.CausesValidation = false;
            this.c_tlo.Cien = 0;
            this.c_tlo.CienKolor1 = System.Drawing.Color.DimGray;
            this.c_tlo.CienKolor2 = System.Drawing.Color.DarkGray;
            this.c_tlo.Controls.Add(this.pictureBox1);
            this.c_tlo.Controls.Add(this.forestLabel1);
            this.c_tlo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c_tlo.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_tlo.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_tlo.Enabled = false;
            this.c_tlo.KatRysowania = 90;
            this.c_tlo.Kolor1 = System.Drawing.Color.Transparent;
            this.c_tlo.Kolor2 = System.Drawing.Color.Transparent;
            this.c_tlo.KolorKreskowany = null;
            this.c_tlo.KolorNajechanoMyszkaTlo1 = null;
            this.c_tlo.KolorNajechanoMyszkaTlo2 = null;
            this.c_tlo.KolorOpuszczonoMyszkaTlo1 = null;
            this.c_tlo.KolorOpuszczonoMyszkaTlo2 = null;
            this.c_tlo.KolorRamki = System.Drawing.Color.FromArgb(149, 149, 149);
            this.c_tlo.Location = new System.Drawing.Point(0, 0);
            this.c_tlo.Margin = new System.Windows.Forms.Padding(0);
            this.c_tlo.Name = "c_tlo";
            this.c_tlo.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_tlo.Podswietlony = false;
            this.c_tlo.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.c_tlo.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.c_tlo.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.c_tlo.PrzezroczystoscCienia = 100;
            this.c_tlo.RamkaGrubosc = 0;
            this.c_tlo.RamkaZaokraglenie = 12;
            this.c_tlo.RysowanieBezGradientu = false;
            this.c_tlo.Size = new System.Drawing.Size(253, 125);
            this.c_tlo.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Enabled = false;
            this.pictureBox1.Location = new System.Drawing.Point(62, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 50);
            this.pictureBox1.TabIndex = 17;
            this.pictureBox1.TabStop = false;
            // 
            // forestLabel1
            // 
            this.forestLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.forestLabel1.BackColor = System.Drawing.Color.Transparent;
            this.forestLabel1.Enabled = false;
            this.forestLabel1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.forestLabel1.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
            this.forestLabel1.Location = new System.Drawing.Point(0, 77);
            this.forestLabel1.MaskujTekst = false;
            this.forestLabel1.MaxLinii = 10;
            this.forestLabel1.Multiline = false;
            this.forestLabel1.Name = "forestLabel1";
            this.forestLabel1.Opaque = true;
            this.forestLabel1.Podswietlona = false;
            this.forestLabel1.RysujOdbicie = false;
            this.forestLabel1.Size = new System.Drawing.Size(253, 16);
            this.forestLabel1.TabIndex = 16;
            this.forestLabel1.TekstKolor = System.Drawing.Color.White;
            this.forestLabel1.TekstZaznaczonyKolor = System.Drawing.Color.White;
            this.forestLabel1.Text = "Forest Label";
            this.forestLabel1.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
            this.forestLabel1.Zaznaczona = false;
            this.forestLabel1.ZnakMaski = '•';
            // 
            // ForestPhotoButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Turquoise;
            this.Controls.Add(this.c_tlo);
            this.Name = "ForestPhotoButton";
            this.Size = new System.Drawing.Size(253, 125);
            this.MouseLeave += new System.EventHandler(this.ForestPhotoButton_MouseLeave);
            this.c_tlo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
