/*
 * Draws a short caption for a keyboard shortcut, extending Label but doing all painting itself in
 * OnPaint. Skrot turns a key name into bracketed text such as "[Enter]" and sizes the control to
 * fit it, while Font always comes from the shared GuiGlobalneUstawienia settings. OnPaint
 * optionally fills a highlight behind the text (Zaznaczona) and picks the text colour from
 * Podswietlona. It then draws the text aligned per WyrownanieTekstu: shortened with "..." when
 * wider than the control, or wrapped into lines by F_zwrocLinie when Multiline is set. All text
 * widths come from the Funkcje.F_zwrocSzerokoscTekstu helper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace MiviNor
{
    [System.ComponentModel.DefaultEvent("Click")]
    public class ForestSkrot : System.Windows.Forms.Label, IPosiadaSkrot
    {
        public enum WyrownanieTekstuEnum { Lewo = 0, Srodek = 1, Prawo = 2 };

        private WyrownanieTekstuEnum m_WyrownanieTekstu;
        public WyrownanieTekstuEnum WyrownanieTekstu
        {
            get { return m_WyrownanieTekstu; }
            // Changing alignment repaints at once through F_odswiez, which only invalidates.
            set { m_WyrownanieTekstu = value; F_odswiez(); }
        }

        /// <summary>
        /// The setter discards values and ReadOnly marks the property read-only in the designer, so
        /// every measurement and draw uses the global shortcut font.
        /// </summary>
        [ReadOnly(true)]
        public override System.Drawing.Font Font
        {
            get
            {
                return Common.Global.GuiGlobalneUstawienia.Instance.CzcionkaSkrot;

            }
            set
            {
            }
        }

        /// <summary>
        /// Setters that do not invalidate (KolorZaznaczenia, TekstKolor, TekstZaznaczonyKolor,
        /// Podswietlona) take effect only on the next repaint.
        /// </summary>
        private Color m_kolorZaznaczenia = Color.Gainsboro;
        /// <summary>
        /// OnPaint resets this to 0 before use, so the initial 5 never reaches the highlight
        /// geometry.
        /// </summary>
        private int m_marginesZaznaczenia = 5;
        private string m_text = "Forest Label";
        private bool m_autoSize;
        private bool m_podswietlona;
        private Color m_tekstKolor = Color.Black;
        private Color m_tekstZaznaczonyKolor = Color.White;
        private bool m_zaznaczona;
        /// <summary>
        /// Caps how many wrapped lines are drawn in Multiline mode; the line count used for the
        /// height is not capped.
        /// </summary>
        private int m_maxLinii = 10;
        private bool m_multiline;
        /// <summary>
        /// Reassigned with a new brush on each paint of a selected control.
        /// </summary>
        private SolidBrush brush;
        private Color m_kolorSkrotu = Color.White;
        private string m_skrot;


        public ForestSkrot()
        {
            // Disabled and out of the tab order, so the control takes neither focus nor input.
            TabStop = false;
            Enabled = false;

            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            DoubleBuffered = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            SetStyle(ControlStyles.CacheText, true);

            BackColor = Color.Transparent;

            CausesValidation = true;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(true)]
        public override bool AutoSize
        {
            get
            {
                return m_autoSize;
            }
            set
            {
                // The value is kept locally and base.AutoSize is not set; turning it on only fits
                // the height to one font line and leaves the width alone.
                m_autoSize = value;
                if (m_autoSize == true)
                {
                    Height = Font.Height;
                }
            }
        }

        public bool Podswietlona
        {
            get
            {
                return m_podswietlona;
            }
            set
            {
                m_podswietlona = value;
            }
        }

        public int F_zwrocSzerokoscTekstu(Font font)
        {
            return Funkcje.F_zwrocSzerokoscTekstu(Text, font);
        }

        public int F_zwrocSzerokoscTekstu()
        {
            return Funkcje.F_zwrocSzerokoscTekstu(Text, Font);
        }

        /// <summary>
        /// Measures any string with the current font; used for truncation, wrapping and per-line
        /// alignment.
        /// </summary>
        private int F_zwrocSzerokoscTekstu(string tekst)
        {
            return Funkcje.F_zwrocSzerokoscTekstu(tekst, Font);
        }

        public bool Zaznaczona
        {
            get
            {
                return m_zaznaczona;
            }
            set
            {
                m_zaznaczona = value;
                F_odswiez();
            }
        }

        /// <summary>
        /// Only repaints; the base handler is not called.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            F_odswiez();
        }

        private void F_odswiez()
        {
            Invalidate(false);
        }

        public Color KolorZaznaczenia
        {
            get
            {
                return m_kolorZaznaczenia;
            }
            set
            {
                m_kolorZaznaczenia = value;
            }
        }

        public bool Multiline
        {
            get
            {
                return m_multiline;
            }
            set
            {
                m_multiline = value;
                F_odswiez();
            }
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
                // Equal values skip a needless repaint; base.Text is left untouched.
                if (m_text != value)
                {
                    m_text = value;
                    F_odswiez();
                }
            }
        }

        public Color TekstKolor
        {
            get
            {
                return m_tekstKolor;
            }
            set
            {
                m_tekstKolor = value;
            }
        }

        public Color TekstZaznaczonyKolor
        {
            get
            {
                return m_tekstZaznaczonyKolor;
            }
            set
            {
                m_tekstZaznaczonyKolor = value;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate(false);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics canvas = pevent.Graphics;
            canvas.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            m_marginesZaznaczenia = 0;
            int szerokoscTekstu = F_zwrocSzerokoscTekstu();
            // The highlight spans the text width minus 2 and is one font line high. For example,
            // text 60 wide in a 100-wide control is filled 58 wide from x 0 (Lewo), 20 (Srodek) or
            // 40 (Prawo).
            if (m_zaznaczona == true)
            {
                brush = new SolidBrush(m_kolorZaznaczenia);
                if (m_WyrownanieTekstu == WyrownanieTekstuEnum.Lewo)
                {
                    canvas.FillRectangle(brush, m_marginesZaznaczenia, 0, szerokoscTekstu - m_marginesZaznaczenia * 2 - 2, Font.Height);
                }
                else if (this.m_WyrownanieTekstu == WyrownanieTekstuEnum.Srodek)
                {
                    canvas.FillRectangle(brush, (Width - szerokoscTekstu) / 2 + m_marginesZaznaczenia, 0, szerokoscTekstu - m_marginesZaznaczenia * 2 - 2, Font.Height);
                }
                else
                {
                    canvas.FillRectangle(brush, Width - szerokoscTekstu + m_marginesZaznaczenia, 0, szerokoscTekstu - m_marginesZaznaczenia * 2 - 2, Font.Height);
                }
            }

            Color tekstKolor;
            // Podswietlona chooses the text colour; Zaznaczona only controls the highlight.
            if (m_podswietlona == true)
            {
                tekstKolor = m_tekstZaznaczonyKolor;
            }
            else
            {
                tekstKolor = m_tekstKolor;
            }

            string tekst = Text;

            // Text that fits is drawn once; Srodek and Prawo offset it by the spare width, halved
            // or whole.
            if (szerokoscTekstu <= Width)
            {
                if (m_WyrownanieTekstu == WyrownanieTekstuEnum.Lewo)
                {
                    TextRenderer.DrawText(canvas, tekst, Font, new Point(0, 0), tekstKolor);
                }
                else if (m_WyrownanieTekstu == WyrownanieTekstuEnum.Srodek)
                {
                    TextRenderer.DrawText(canvas, tekst, Font, new Point((Width - szerokoscTekstu) / 2, 0), tekstKolor);
                }
                else
                {
                    TextRenderer.DrawText(canvas, tekst, Font, new Point(Width - szerokoscTekstu, 0), tekstKolor);
                }
            }
            else
            {
                if (m_multiline == false)
                {
                    // szerokoscTekstu still holds the full text's width, which exceeds Width here.
                    // In both Srodek and Prawo, a is therefore negative and clamps to 0, so the
                    // shortened text starts at the left edge for every alignment.
                    tekst = F_zwrocSkroconyTekst();
                    if (m_WyrownanieTekstu == WyrownanieTekstuEnum.Lewo)
                    {
                        TextRenderer.DrawText(canvas, tekst, Font, new Point(0, 0), tekstKolor);
                    }
                    else if (m_WyrownanieTekstu == WyrownanieTekstuEnum.Srodek)
                    {
                        int a = (Width - szerokoscTekstu);
                        if (a < 0)
                        {
                            a = 0;
                        }
                        TextRenderer.DrawText(canvas, tekst, Font, new Point(a / 2, 0), tekstKolor);
                    }
                    else
                    {
                        int a = (Width - szerokoscTekstu);
                        if (a < 0)
                        {
                            a = 0;
                        }
                        TextRenderer.DrawText(canvas, tekst, Font, new Point(a, 0), tekstKolor);
                    }
                }
                else
                {
                    // Height is set to fit every wrapped line, including those beyond MaxLinii
                    // that are not drawn.
                    List<string> linie = F_zwrocLinie();
                    Height = linie.Count * Font.Height;
                    int iloscLinii = linie.Count;
                    if (iloscLinii > m_maxLinii)
                    {
                        iloscLinii = this.m_maxLinii;
                    }

                    // Lewo puts every line at x 0; the other alignments measure each line
                    // separately.
                    for (int i = 0; i < iloscLinii; i++)
                    {
                        if (m_WyrownanieTekstu == WyrownanieTekstuEnum.Lewo)
                        {
                            TextRenderer.DrawText(canvas, linie[i], Font, new Point(0, i * Font.Height), tekstKolor);
                        }
                        else if (m_WyrownanieTekstu == WyrownanieTekstuEnum.Srodek)
                        {
                            szerokoscTekstu = F_zwrocSzerokoscTekstu(linie[i]);
                            TextRenderer.DrawText(canvas, linie[i], Font, new Point((Width - szerokoscTekstu) / 2, i * Font.Height), tekstKolor);
                        }
                        else
                        {
                            szerokoscTekstu = F_zwrocSzerokoscTekstu(linie[i]);
                            TextRenderer.DrawText(canvas, linie[i], Font, new Point(Width - szerokoscTekstu, i * Font.Height), tekstKolor);
                        }
                    }
                }
            }
        }

        public int MaxLinii
        {
            get
            {
                return m_maxLinii;
            }
            set
            {
                m_maxLinii = value;
                F_odswiez();
            }
        }

        /// <summary>
        /// Returns the uncapped wrapped line count in Multiline mode and 1 otherwise, whatever the
        /// width.
        /// </summary>
        public int F_zwrocIloscLiniiTekstu()
        {
            if (m_multiline == true)
            {
                return F_zwrocLinie().Count;
            }
            return 1;
        }

        /// <summary>
        /// Greedy word wrap on single spaces. A word joins the current line unless the line plus a
        /// space plus the word would exceed Width; in that case the line is flushed and the word
        /// starts the next one. Every word is stored with a trailing space. The final partial line
        /// is always added, so the result has at least one entry, and a first word wider than Width
        /// yields an empty first line.
        /// </summary>
        private List<string> F_zwrocLinie()
        {
            List<string> linie = new List<string>();
            string[] tab = Text.Split(new char[] { ' ' });
            string skladanyTekst = string.Empty;
            for (int i = 0; i < tab.Length; i++)
            {
                string kawalek = tab[i];
                if (kawalek.Contains("\r\n") == true)
                {
                    // The text before the first line break ends the current line, the text after
                    // it starts the next one, and an empty line is added after the flushed line.
                    int j = kawalek.IndexOf("\r\n");
                    skladanyTekst += kawalek.Substring(0, j);
                    if (kawalek.Length >= 2)
                    {
                        kawalek = kawalek.Substring(j + 2, kawalek.Length - j - 2);
                    }

                    linie.Add(skladanyTekst);
                    skladanyTekst = string.Empty;
                    linie.Add(string.Empty);
                }
                if (F_zwrocSzerokoscTekstu(skladanyTekst + " " + kawalek) > Width)
                {
                    linie.Add(skladanyTekst);
                    skladanyTekst = kawalek + " ";
                }
                else
                {
                    skladanyTekst += kawalek + " ";
                }
            }
            linie.Add(skladanyTekst);
            return linie;
        }

        public string Skrot
        {
            get
            {
                return m_skrot;
            }

            set
            {
                m_skrot = value;
                // Normalises the key name: null becomes empty, "return" and "space" in any case
                // become "Enter" and "Spacja", and the first letter is upper-cased, so "escape" is
                // shown as "[Escape]".
                if (m_skrot == null)
                {
                    m_skrot = string.Empty;
                }
                if (m_skrot.ToLower() == "return")
                {
                    m_skrot = "Enter";
                }
                else if (m_skrot.ToLower() == "space")
                {
                    m_skrot = "Spacja";
                }

                if (m_skrot.Length > 0)
                {
                    m_skrot = m_skrot[0].ToString().ToUpper() + m_skrot.Substring(1, m_skrot.Length - 1);
                }
                // An empty name clears Text instead of showing "[]".
                if (m_skrot.Length > 0)
                {
                    Text = "[" + m_skrot + "]";
                }
                else
                {
                    Text = string.Empty;
                }
                // Sizes the control to the measured text width plus 1 and one font line high, e.g.
                // 40-pixel text gives 41 x Font.Height. The size is assigned only when it differs.
                if (Size != new Size(F_zwrocSzerokoscTekstu() + 1, Font.Height))
                {
                    Size = new Size(F_zwrocSzerokoscTekstu() + 1, Font.Height);
                }
            }
        }

        public Color KolorSkrotu
        {
            get
            {
                return m_kolorSkrotu;
            }

            set
            {
                m_kolorSkrotu = value;
                // The shortcut colour is applied by copying it into TekstKolor, the normal text
                // colour.
                TekstKolor = m_kolorSkrotu;
            }
        }

        /// <summary>
        /// Tries prefixes from longest to shortest, each followed by "...", and returns the first
        /// that fits Width. For example, "[Escape]" that is too wide tries "[Escape]...", then
        /// "[Escape...", and so on. If no prefix fits, or the text is empty, the full text is
        /// returned unchanged.
        /// </summary>
        private string F_zwrocSkroconyTekst()
        {
            for (int i = Text.Length; i > 0; i--)
            {
                string tekst = Text.Substring(0, i);
                tekst += "...";
                if (F_zwrocSzerokoscTekstu(tekst) <= Width)
                {
                    return tekst;
                }
            }

            return Text;
        }

        /// <summary>
        /// Shows or hides the control by setting Visible.
        /// </summary>
        public void F_ustawStatusSkrotu(bool widoczny)
        {
            Visible = widoczny;
        }
    }
}
