/*
 * Shows a full-window screen with an optional photo on the left and an HTML template in an
 * embedded browser filling the rest of the width. The constructor loads ekranKliencki.html from
 * the common application data folder and hides the browser if that file is missing. Setting
 * Zdjecie lays out both controls from the form's size at that moment. The browser is anchored on
 * all sides and follows later resizes, but the photo box does not.
 */
using System;
using System.ComponentModel;
using System.Drawing;


namespace Forest.Presenter.Base
{
    public class DrugiEkran : MiviNor.ForestDialog
    {
        #region Konstruktory

        public DrugiEkran()
        {
            InitializeComponent();

            // Template loading is skipped when DesignMode reports a designer host.
            if (!DesignMode)
                F_zaladujSzablon();
        }

        #endregion Konstruktory

        #region Tworzne

        public Size RozmiarOknaKasjera
        {
            get { return m_rozmiarOknaKasjera; }
            set { m_rozmiarOknaKasjera = value; }
        }
        private void F_zaladujSzablon()
        {
            // The file name is appended with no separator, so CommonApplicationDataDirectory is
            // expected to end with a backslash.
            String sciezkaDoKatlogu = Common.Global.CommonApplicationDataDirectory + @"SzablonyHTML\ekranKliencki.html";

            System.IO.FileInfo plik = new System.IO.FileInfo(sciezkaDoKatlogu);

            if (plik.Exists)
                c_przegladarkaSzablonu.Url = new System.Uri(sciezkaDoKatlogu);
            else
                c_przegladarkaSzablonu.Visible = false;
        }

        /// <summary>
        /// Wrzuca zdjecie na kontrolke
        /// </summary>
        public Image Zdjecie
        {
            get { return m_zdjecie; }
            set
            {
                m_zdjecie = value;

                pictureBox1.Image = null;

                if (m_zdjecie != null)
                {
                    int wysokoscZdjecia = this.Height;
                    // Width keeps the image's aspect ratio at full form height: a 400x300 image on
                    // a 600-pixel-high form gives 600*400/300 = 800 pixels.
                    double szerokoscZdjecia = (double)(wysokoscZdjecia * m_zdjecie.Width) / m_zdjecie.Height;

                    pictureBox1.Size = new Size((int)szerokoscZdjecia, wysokoscZdjecia);
                    pictureBox1.Location = new Point(0, 0);
                    pictureBox1.Image = value;

                    c_przegladarkaSzablonu.Location = new Point(pictureBox1.Width, 0);

                    //szerokosc okna
                    int szerokosc = Width - c_przegladarkaSzablonu.Location.X;

                    // If the photo is as wide as the form or wider, the browser gets width 1
                    // instead of zero or a negative value, and its 20x20 MinimumSize still
                    // applies.
                    if(!(szerokosc > 0))
                    {
                        szerokosc = 1;
                    }

                    c_przegladarkaSzablonu.Size = new Size(szerokosc, Height);
                }
                //formatka stanu
                else
                {
                    // With no photo, the browser goes back to covering the whole form from the
                    // origin.
                    pictureBox1.Image = null;
                    c_przegladarkaSzablonu.Size = this.Size;
                    c_przegladarkaSzablonu.Location = new Point(0, 0);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The photo box and browser sit inside a panel that fills the form, and both start at
        /// 800x600 or smaller until Zdjecie re-lays them out.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.welvazaPanel1 = new MiviNor.ForestPanel();
            this.c_przegladarkaSzablonu = new System.Windows.Forms.WebBrowser();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.welvazaPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = Color.FromArgb(68, 68, 68);
            this.pictureBox1.Location = new Point(20, 36);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(100, 50);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // welvazaPanel1
            // 
            this.welvazaPanel1.Cien = 0;
            this.welvazaPanel1.CienKolor1 = Color.DimGray;
            this.welvazaPanel1.CienKolor2 = Color.DarkGray;
            this.welvazaPanel1.Controls.Add(this.c_przegladarkaSzablonu);
            this.welvazaPanel1.Controls.Add(this.pictureBox1);
            this.welvazaPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.welvazaPanel1.KatRysowania = 90;
            this.welvazaPanel1.Kolor1 = Color.FromArgb(68, 68, 68);
            this.welvazaPanel1.Kolor2 = Color.FromArgb(68, 68, 68);
            this.welvazaPanel1.KolorRamki = Color.Black;
            this.welvazaPanel1.Location = new Point(0, 0);
            this.welvazaPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.welvazaPanel1.Name = "welvazaPanel1";
            this.welvazaPanel1.Podswietlony = false;
            this.welvazaPanel1.PodswietlonyKolor1 = Color.Orange;
            this.welvazaPanel1.PodswietlonyKolor2 = Color.Orange;
            this.welvazaPanel1.PodswietlonyKolorRamki = Color.White;
            this.welvazaPanel1.RamkaGrubosc = 0;
            this.welvazaPanel1.RamkaZaokraglenie = 0;
            this.welvazaPanel1.Size = new Size(800, 600);
            this.welvazaPanel1.TabIndex = 2;
            // 
            // c_przegladarkaSzablonu
            // 
            this.c_przegladarkaSzablonu.AllowWebBrowserDrop = false;
            this.c_przegladarkaSzablonu.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.c_przegladarkaSzablonu.IsWebBrowserContextMenuEnabled = false;
            this.c_przegladarkaSzablonu.Location = new Point(0, 0);
            this.c_przegladarkaSzablonu.MinimumSize = new Size(20, 20);
            this.c_przegladarkaSzablonu.Name = "c_przegladarkaSzablonu";
            this.c_przegladarkaSzablonu.ScriptErrorsSuppressed = true;
            this.c_przegladarkaSzablonu.ScrollBarsEnabled = false;
            this.c_przegladarkaSzablonu.Size = new Size(800, 600);
            this.c_przegladarkaSzablonu.TabIndex = 48;
            this.c_przegladarkaSzablonu.TabStop = false;
            this.c_przegladarkaSzablonu.WebBrowserShortcutsEnabled = false;
            // 
            // DrugiEkran
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(68, 68, 68);
            this.ClientSize = new Size(800, 600);
            this.Controls.Add(this.welvazaPanel1);
            this.Name = "DrugiEkran";
            this.Text = "DrugiEkran";
            this.Controls.SetChildIndex(this.welvazaPanel1, 0);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.welvazaPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Tworzne

        #region Zmienne
        private Size m_rozmiarOknaKasjera;
        private Image m_zdjecie;
        private System.Windows.Forms.PictureBox pictureBox1;
        private MiviNor.ForestPanel welvazaPanel1;
        private System.Windows.Forms.WebBrowser c_przegladarkaSzablonu;
        private IContainer components = null;
        #endregion Zmienne

    }
}
