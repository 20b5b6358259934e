/*
 * Builds a radio button from a ForestKolkoRadio circle and a ForestLabel caption, both created in
 * InitializeComponent. Colour properties are kept in fields and pushed to the children by
 * F_odswiez, while Text goes straight to the caption. Selecting a button through Zaznaczony or a
 * click clears Zaznaczony on every other ForestRadioButton under the same Parent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MiviNor
{
    [DefaultEvent("Click")]
    public class ForestRadioButton : ForestUserControl
    {
        /// <summary>
        /// Checked state; the setter keeps the circle's Zaznaczony equal to it.
        /// </summary>
        private bool m_zaznaczony;
        private IContainer components;
        private ForestLabel c_etykieta;
        private ForestKolkoRadio c_kolko;
        /// <summary>
        /// Starts empty while the caption starts as "Radio", so the label shows "Radio" until Text
        /// is assigned.
        /// </summary>
        private string m_text = string.Empty;
        /// <summary>
        /// Defaults match the colours InitializeComponent gives the children.
        /// </summary>
        private Color m_kolor1 = Color.LimeGreen;
        private Color m_kolor2 = Color.Lime;
        private Color m_kolorWnetrza = Color.White;
        private Color m_kolorObwodki = Color.Black;
        private Color m_kolorTekstu = Color.Black;

        public ForestRadioButton()
        {
            InitializeComponent();
            DoubleBuffered = true;
            BackColor = Color.Transparent;
            SetStyle(
              ControlStyles.UserPaint
              | ControlStyles.AllPaintingInWmPaint
              | ControlStyles.OptimizedDoubleBuffer, true
            );
        }

        protected override void OnFontChanged(EventArgs e)
        {
            c_etykieta.Font = Font;
            // Recomputes the caption position and runs the base resize handling.
            OnResize(EventArgs.Empty);
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(true)]
        public override string Text
        {
            get
            {
                return m_text;
            }
            set
            {
                // Only the caption is updated; base.Text is never set.
                m_text = value;
                c_etykieta.Text = m_text;
            }
        }

        public Color KolorKolka1
        {
            get
            {
                return m_kolor1;
            }
            set
            {
                m_kolor1 = value;
                F_odswiez();
            }
        }

        public Color KolorKolka2
        {
            get
            {
                return m_kolor2;
            }
            set
            {
                m_kolor2 = value;
                F_odswiez();
            }
        }

        public Color KolorWnetrza
        {
            get
            {
                return m_kolorWnetrza;
            }
            set
            {
                m_kolorWnetrza = value;
                F_odswiez();
            }
        }

        public Color KolorObwodki
        {
            get
            {
                return m_kolorObwodki;
            }
            set
            {
                m_kolorObwodki = value;
                F_odswiez();
            }
        }

        public Color KolorTekstu
        {
            get
            {
                return m_kolorTekstu;
            }
            set
            {
                m_kolorTekstu = value;
                F_odswiez();
            }
        }
        /// <summary>
        /// Copies every colour field to the children, so each colour setter can call it whatever
        /// changed.
        /// </summary>
        private void F_odswiez()
        {
            c_kolko.Kolor1 = KolorKolka1;
            c_kolko.Kolor2 = KolorKolka2;
            c_kolko.KolorObwodki = KolorObwodki;
            c_kolko.KolorWnetrza = KolorWnetrza;
            c_etykieta.ForeColor = KolorTekstu;
        }

        public bool Zaznaczony
        {
            get
            {
                return m_zaznaczony;
            }
            set
            {
                m_zaznaczony = value;
                c_kolko.Zaznaczony = m_zaznaczony;
                // Siblings are cleared only when this button has a parent and becomes selected;
                // each sibling's setter then takes the false path, so clearing never cascades.
                if (Parent != null)
                {
                    if (m_zaznaczony == true)
                    {
                        foreach (Control kontrol in Parent.Controls)
                        {
                            if (kontrol is ForestRadioButton & kontrol != this)
                            {
                                ((ForestRadioButton)kontrol).Zaznaczony = false;
                            }
                        }
                    }
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Places the caption 5 pixels right of the circle and centres it vertically: Height 36
            // with a 26-pixel font gives y = 5.
            c_etykieta.Location = new Point(c_kolko.Width + 5, (Height - c_etykieta.Font.Height) / 2);
            base.OnResize(e);
        }

        protected override void OnClick(EventArgs e)
        {
            // A click only selects; clicking a selected button keeps it selected, and Click is
            // raised either way.
            if (Zaznaczony == false)
            {
                Zaznaczony = true;
            }
            base.OnClick(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 34x34 circle at (4, 2) and an auto-sized caption; both children are disabled,
        /// so neither takes focus or input.
        /// </summary>
        private void InitializeComponent()
        {
            c_kolko = new ForestKolkoRadio();
            c_etykieta = new MiviNor.ForestLabel();
            SuspendLayout();
            //
            // c_kolko
            //
            c_kolko.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left);
            c_kolko.BackColor = Color.Transparent;
            c_kolko.Enabled = false;
            c_kolko.Kolor1 = Color.LimeGreen;
            c_kolko.Kolor2 = Color.Lime;
            c_kolko.KolorObwodki = Color.Black;
            c_kolko.KolorWnetrza = Color.White;
            c_kolko.Location = new Point(4, 2);
            c_kolko.Name = "c_kolko";
            c_kolko.Size = new Size(34, 34);
            c_kolko.TabIndex = 4;
            c_kolko.Zaznaczony = false;
            //
            // c_etykieta
            //
            c_etykieta.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            c_etykieta.AutoSize = true;
            c_etykieta.BackColor = Color.Transparent;
            c_etykieta.Enabled = false;
            c_etykieta.Font = new Font("Tahoma", 15.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)(238));
            c_etykieta.KolorZaznaczenia = Color.Blue;
            c_etykieta.Location = new Point(59, 6);
            c_etykieta.Margin = new Padding(0);
            c_etykieta.Multiline = false;
            c_etykieta.Name = "c_etykieta";
            c_etykieta.Size = new Size(179, 26);
            c_etykieta.TabIndex = 3;
            c_etykieta.TabStop = false;
            c_etykieta.Text = "Radio";
            c_etykieta.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Lewo;
            c_etykieta.Zaznaczona = false;
            //
            // ForestRadioButton
            //
            AutoScaleDimensions = new SizeF(6.0F, 13.0F);
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(c_kolko);
            Controls.Add(c_etykieta);
            DoubleBuffered = true;
            Name = "ForestRadioButton";
            Size = new Size(244, 36);
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
