/*
 * Paints text itself instead of hosting a native edit box. It supports a single line, word-wrapped
 * lines, truncation with an ellipsis, masking, a mirrored reflection, a selection band and a
 * blinking caret. Editing goes through F_wstawZnak and the two delete methods, all of which assign
 * Text. The Text setter moves the caret index to the end, records the new length, recomputes
 * Height through F_odswiez and raises ZmianaTekstu. The blink timer toggles a flag and calls
 * Refresh, so the caret is drawn only in the paint made during a visible tick. F_zwrocLinie and
 * the width helpers feed both the height calculation and OnPaint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace MiviNor
{
    public class ForestTextBoxMulti : ForestUserControl
    {
        public enum StanEnum
        {
            Brak,
            Karetka
        }

        public enum WyrownanieTekstuEnum
        {
            Lewo,
            Srodek,
            Prawo,
        }

        private WyrownanieTekstuEnum m_WyrownanieTekstu = WyrownanieTekstuEnum.Lewo;
        /// <summary>
        /// Changing the alignment calls F_odswiez, which recomputes Height and repaints.
        /// </summary>
        public WyrownanieTekstuEnum WyrownanieTekstu
        {
            get
            {
                return m_WyrownanieTekstu;
            }
            set
            {
                m_WyrownanieTekstu = value;
                F_odswiez();
            }
        }

        StanEnum m_stan = StanEnum.Brak;
        /// <summary>
        /// Brak stops the blink timer and repaints without the caret. Karetka starts blinking with
        /// the caret shown at once.
        /// </summary>
        public StanEnum Stan
        {
            get
            {
                return m_stan;
            }
            set
            {
                m_stan = value;
                switch (m_stan)
                {

                    case StanEnum.Brak:
                        KaretkaWlaczona = false;
                        break;
                    case StanEnum.Karetka:
                        KaretkaWlaczona = true;
                        break;
                    default:
                        break;
                }
            }
        }


        private int m_maksymalnieZnakow = -1;

        /// <summary>
        /// Stored and returned only. No shown method limits Text by this value.
        /// </summary>
        public int MaksymalnieZnakow
        {
            get
            {
                return m_maksymalnieZnakow;
            }
            set
            {
                m_maksymalnieZnakow = value;
            }
        }


        Color m_karetkaKolor = Color.Black;
        public Color KaretkaKolor
        {
            get
            {
                return m_karetkaKolor;
            }
            set
            {
                m_karetkaKolor = value;
            }
        }

        /// <summary>
        /// Blink phase: true while the caret is in its visible half of the cycle.
        /// </summary>
        bool m_rysujKaretke = false;

        #region Zegar

        bool m_karetkaWlaczona = false;
        /// <summary>
        /// Set only for the duration of the synchronous Refresh in F_wyrysujKaretke. A paint
        /// triggered any other way therefore draws no caret.
        /// </summary>
        bool m_wyrysujKaretke = false;

        /// <summary>
        /// Określoa czy karetka ma byc pokazywana czy itp
        /// </summary>

        bool KaretkaWlaczona
        {
            get
            {
                return m_karetkaWlaczona;
            }
            set
            {
                m_karetkaWlaczona = value;
                // When switching on, the phase is reset and the tick handler is called directly.
                // That shows the caret immediately instead of after one blink interval. The check
                // on m_zegar.Enabled keeps an already running blink from being restarted.
                if (m_karetkaWlaczona)
                {
                    if (!m_zegar.Enabled)
                    {
                        m_rysujKaretke = false;
                        m_zegar_Tick(null, null);
                        m_zegar.Enabled = true;
                    }
                }
                else
                {
                    // The final repaint with visibility off erases a caret that may still be on
                    // screen.
                    m_zegar.Enabled = false;
                    F_wyrysujKaretke(false);
                }
            }
        }

        void F_wlaczKaretke()
        {
            F_wyrysujKaretke(true);
        }
        void F_wylaczKaretke()
        {
            F_wyrysujKaretke(false);
        }
        /// <summary>
        /// Refresh paints synchronously, so OnPaint sees the flag set. Clearing it straight
        /// afterwards keeps later paints from Invalidate calls caret-free.
        /// </summary>
        void F_wyrysujKaretke(bool widoczna)
        {
            m_wyrysujKaretke = widoczna;
            Refresh();
            m_wyrysujKaretke = false;
        }

        Timer m_zegar = new Timer();

        /// <summary>
        /// Alternates the phase on every tick, hiding a visible caret and showing a hidden one.
        /// Each call repaints the whole control.
        /// </summary>
        private void m_zegar_Tick(object sender, EventArgs e)
        {
            if (m_rysujKaretke)
            {
                m_rysujKaretke = false;
                F_wylaczKaretke();
                return;
            }
            m_rysujKaretke = true;
            F_wlaczKaretke();
        }

        #endregion

        public ForestTextBoxMulti()
        {
            InitializeComponent();
            TabStop = false;
            Enabled = false;
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            DoubleBuffered = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
            CausesValidation = true;


            m_zegar.Tick += new EventHandler(m_zegar_Tick);
            // Uses the system's caret blink time, so the blink matches native text boxes.
            m_zegar.Interval = SystemInformation.CaretBlinkTime;
        }


        bool m_opaque = true;

        public bool Opaque
        {
            get
            {
                return m_opaque;
            }
            set
            {
            }
        }
        #region Autosize


        bool m_autoSize;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Bindable(true)]
        public override bool AutoSize
        {
            get
            {
                return m_autoSize;
            }
            set
            {
                m_autoSize = false;
                if (value)
                {
                    Height = Font.Height;
                }
            }
        }
        #endregion


        /// <summary>
        /// Caret position as a character index into Text. It runs from 0, before the first
        /// character, to Text.Length, after the last. Every Text change moves it to the end.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Bindable(true)]
        int m_caretLetterPos = 0;
        /// <summary>
        /// Length of Text at its last change. A caret index equal to this means the caret is at the
        /// end, and the edit methods then take their append or trim-end paths.
        /// </summary>
        int m_poprzedniaDlugosc = 0;

        bool m_podswietlona = false;
        /// <summary>
        /// Only selects which text colour OnPaint uses: TekstZaznaczonyKolor when true, TekstKolor
        /// otherwise.
        /// </summary>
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

        private int F_zwrocSzerokoscTekstu(string tekst)
        {
            return Funkcje.F_zwrocSzerokoscTekstu(tekst, Font);

        }

        public int F_zwrocSzerokoscTekstu(Font font)
        {
            return Funkcje.F_zwrocSzerokoscTekstu(Text, font);
        }

        /// <summary>
        /// Measures the displayed text, or its mask when MaskujTekst is set, with TextRenderer on a
        /// temporary control's Graphics. NoPrefix makes an ampersand count as a literal character.
        /// The result is the width OnPaint compares with Width to pick between the plain, truncated
        /// and wrapped layouts.
        /// </summary>
        public int F_zwrocSzerokoscTekstu()
        {
            Control test = new Control();
            Graphics g = test.CreateGraphics();
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            int szerokosc;
            if (m_maskujTekst)
            {
                szerokosc = TextRenderer.MeasureText(g, F_zwrocZamaskowany(), Font, new Size(0, 0), TextFormatFlags.NoPrefix).Width;
            }
            else
            {
                szerokosc = TextRenderer.MeasureText(g, Text, Font, new Size(0, 0), TextFormatFlags.NoPrefix).Width;
            }

            g.Dispose();
            test.Dispose();

            return szerokosc;
        }

        bool m_zaznaczona = false;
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

        protected override void OnTextChanged(EventArgs e)
        {
            F_odswiez();
        }

        /// <summary>
        /// Multiline height is the wrapped line count times Font.Height; for example, 3 lines at 16
        /// px give 48. A single line without a reflection gets one font line. With a reflection,
        /// OnPaint sets the height to two lines instead.
        /// </summary>
        private void F_odswiez()
        {
            if (m_text != null && m_multiline)
            {
                List<string> linie = F_zwrocLinie();
                Height = linie.Count * Font.Height;
            }
            else if (!m_rysujOdbicie)
            {
                Height = Font.Height;
            }
            Invalidate(false);
        }

        Color m_kolorZaznaczenia = Color.Gainsboro;

        public Color KolorZaznaczenia
        {
            get { return m_kolorZaznaczenia; }
            set { m_kolorZaznaczenia = value; }
        }

        bool m_multiline = false;

        public bool Multiline
        {
            get { return m_multiline; }
            set
            {
                m_multiline = value;
                F_odswiez();
            }
        }

        /// <summary>
        /// When the caret is inside the text, the character is spliced in at the caret and the
        /// caret moves one place past it. For example, "abc" with the caret at 1 becomes "axbc"
        /// with the caret at 2. The Text setter first moves the caret to the end, so the index is
        /// restored afterwards. At the end, the character is appended and the setter leaves the
        /// caret after it.
        /// </summary>
        public void F_wstawZnak(char p)
        {
            if (m_caretLetterPos != m_poprzedniaDlugosc)
            {
                int wczesniejszaPozycjaKaretki = m_caretLetterPos;

                string poprzedni;
                string nastepny;
                poprzedni = Text.Substring(0, m_caretLetterPos);
                nastepny = Text.Substring(m_caretLetterPos, Text.Length - poprzedni.Length);

                Text = poprzedni + p.ToString() + nastepny;
                m_caretLetterPos = wczesniejszaPozycjaKaretki + 1;
            }
            else
            {
                Text = Text + p.ToString();
            }
        }

        /// <summary>
        /// Backspace behaviour. Inside the text it removes the character before the caret. For
        /// example, "abcd" with the caret at 2 becomes "acd" with the caret at 1. With the caret at
        /// 0 nothing changes. A single-character text is cleared, whatever the caret position. At
        /// the end it removes the last character, and an empty text stays empty.
        /// </summary>
        public void F_usunZnakPrzedKaretka()
        {
            if (m_caretLetterPos != m_poprzedniaDlugosc)
            {
                int wczesniejszaPozycjaKaretki = m_caretLetterPos;
                if (m_text.Length == 1)
                {
                    Text = string.Empty;
                    return;
                }

                if (m_caretLetterPos == 0)
                {
                    return;
                }

                string poprzedni;
                string nastepny;
                poprzedni = Text.Substring(0, m_caretLetterPos - 1);
                nastepny = Text.Substring(m_caretLetterPos, Text.Length - poprzedni.Length - 1);

                Text = poprzedni + nastepny;
                m_caretLetterPos = wczesniejszaPozycjaKaretki - 1;
            }
            else
            {
                string nowyTekst = m_text;
                if (nowyTekst.Length > 0)
                {
                    nowyTekst = nowyTekst.Remove(nowyTekst.Length - 1, 1);
                }
                Text = nowyTekst;
            }
        }

        /// <summary>
        /// Delete-key behaviour, which works only while the caret is inside the text; at the end
        /// nothing happens. At 0 the first character is dropped and the caret stays at 0. Otherwise
        /// the character after the caret goes. For example, "abcd" with the caret at 1 becomes
        /// "acd" with the caret still at 1.
        /// </summary>
        public void F_usunZnakZaKaretka()
        {
            if (m_caretLetterPos != m_poprzedniaDlugosc)
            {
                int wczesniejszaPozycjaKaretki = m_caretLetterPos;
                if (m_text.Length == 1)
                {
                    Text = string.Empty;
                    return;
                }

                if (m_caretLetterPos == 0)
                {
                    Text = Text.Substring(1, Text.Length - 1);
                    m_caretLetterPos = wczesniejszaPozycjaKaretki;
                    return;
                }

                string poprzedni;
                string nastepny;
                poprzedni = Text.Substring(0, m_caretLetterPos);
                nastepny = Text.Substring(m_caretLetterPos + 1, Text.Length - poprzedni.Length - 1);

                Text = poprzedni + nastepny;
                m_caretLetterPos = wczesniejszaPozycjaKaretki;
            }
        }

        string m_text = "Forest Label";
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Bindable(true)]
        public override string Text
        {
            get
            {
                return m_text;
            }
            set
            {
                // Null is stored as an empty string, so m_text is never null after an assignment.
                if (value == null)
                {
                    value = "";
                }
                // Assigning the same text does nothing: the caret is not moved, the height is not
                // recomputed and no event is raised.
                if (m_text != value)
                {
                    if (value == null || value == string.Empty)
                    {
                        m_caretLetterPos = 0;
                    }
                    else
                    {
                        m_caretLetterPos = value.Length;
                    }
                    m_poprzedniaDlugosc = value.Length;

                    m_text = value;
                    F_odswiez();

                    if (ZmianaTekstu != null)
                        ZmianaTekstu(m_text);
                }
            }
        }

        Color m_tekstKolor = Color.Black;

        public Color TekstKolor
        {
            get { return m_tekstKolor; }
            set { m_tekstKolor = value; }
        }
        Color m_tekstZaznaczonyKolor = Color.White;

        public Color TekstZaznaczonyKolor
        {
            get { return m_tekstZaznaczonyKolor; }
            set { m_tekstZaznaczonyKolor = value; }
        }

        /// <summary>
        /// Margines z lewej i z prawej strony zaznaczenia
        /// </summary>
        private int m_marginesZaznaczenia = 5;


        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Repeats F_odswiez's height rule after a resize, because a new Width can change how
            // many wrapped lines there are. Assigning Height raises another resize only when the
            // value changes. The second pass gets the same result, since the wrapping depends on
            // Width and not on Height.
            if (m_text != null && m_multiline)
            {
                List<string> linie = F_zwrocLinie();
                Height = linie.Count * Font.Height;
            }
            else if (!m_rysujOdbicie)
            {
                Height = Font.Height;
            }

            Invalidate(false);
        }

        bool m_maskujTekst = false;

        public bool MaskujTekst
        {
            get { return m_maskujTekst; }
            set { m_maskujTekst = value; }
        }

        char m_znakMaski = '•';


        /// <summary>
        /// Znak którym maskuje wpisywane znaki;
        /// </summary>
        public char ZnakMaski
        {
            get { return m_znakMaski; }
            set { m_znakMaski = value; }
        }

        private string F_zwrocZamaskowany()
        {
            string nowyTekst = Text.Replace('\u00A0'.ToString(), "");
            string temp = string.Empty;
            for (int a = 0; a < nowyTekst.Length; a++)
            {
                temp += m_znakMaski.ToString();
            }
            nowyTekst = temp;
            return nowyTekst;
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics g = pevent.Graphics;
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            // Resetting the margin on every paint means the selection band starts exactly at the
            // text edge and is two pixels narrower than the text.
            m_marginesZaznaczenia = 0;

            int szerokoscTekstu = F_zwrocSzerokoscTekstu();
            if (m_rysujOdbicie && !m_multiline)
            {
                // The reflection needs a second font line below the text. The height is set here
                // because F_odswiez and OnResize leave it alone while RysujOdbicie is on.
                Height = Font.Height * 2;

                g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                // This transform applies only to the reflection and is reset right after it is
                // drawn.
                Matrix m = new Matrix(1F, 0.01F, 1F, 1F, 1F, 1F);
                SizeF size = F_zwrocRozmiarOdbicia();
                // The translation uses the reflection's measured height plus a third of a font
                // line. After the vertical flip and 0.6 squash from the next line, the mirrored
                // text lands below the normal text.
                m.Translate(-Font.Height / 1.1f, size.Height + Font.Height / 3);
                m.Scale(1, -0.6f);
                g.Transform = m;
                LinearGradientBrush gradient = new LinearGradientBrush(ClientRectangle, Color.Gray, Color.Black, 90.0F);
                g.DrawString(m_maskujTekst ? F_zwrocZamaskowany() : m_text, Font, gradient, new Rectangle(0, 0, Width, Height));
                g.ResetTransform();

                gradient.Dispose();
                m.Dispose();
            }


            //jesli zaznaczona
            if (m_zaznaczona)
            {
                Brush zaznaczenieBrush = null;
                // The band is a vertical gradient from KolorZaznaczenia to a second colour that
                // Funkcje.F_zwrocKolor derives from it.
                Color zaznaczenieLogoKolor = Funkcje.F_zwrocKolor(m_kolorZaznaczenia, -20, -20, -20);
                if (m_WyrownanieTekstu == WyrownanieTekstuEnum.Lewo)
                {
                    Rectangle rect = new Rectangle(m_marginesZaznaczenia, 0, szerokoscTekstu - m_marginesZaznaczenia * 2 - 2, Font.Height);
                    zaznaczenieBrush = new LinearGradientBrush(rect, m_kolorZaznaczenia, zaznaczenieLogoKolor, 90f);
                    g.FillRectangle(zaznaczenieBrush, rect);
                }
                else if (m_WyrownanieTekstu == WyrownanieTekstuEnum.Srodek)
                {
                    // Band position depends on the alignment. With Width 200 and text 80 px wide,
                    // a centred band starts at x = 60 and a right-aligned one at x = 120, each 78
                    // px wide.
                    Rectangle rect = new Rectangle((Width - szerokoscTekstu) / 2 + m_marginesZaznaczenia, 0, szerokoscTekstu - m_marginesZaznaczenia * 2 - 2, Font.Height);
                    zaznaczenieBrush = new LinearGradientBrush(rect, m_kolorZaznaczenia, zaznaczenieLogoKolor, 90f);
                    g.FillRectangle(zaznaczenieBrush, rect);
                }
                else
                {
                    Rectangle rect = new Rectangle(Width - szerokoscTekstu + m_marginesZaznaczenia, 0, szerokoscTekstu - m_marginesZaznaczenia * 2 - 2, Font.Height);
                    zaznaczenieBrush = new LinearGradientBrush(rect, m_kolorZaznaczenia, zaznaczenieLogoKolor, 90f);
                    g.FillRectangle(zaznaczenieBrush, rect);
                }
                zaznaczenieBrush.Dispose();
            }

            //kolor tekstu
            Color kolorTekstu;
            if (m_podswietlona)
            {
                kolorTekstu = m_tekstZaznaczonyKolor;
            }
            else
            {
                kolorTekstu = m_tekstKolor;
            }

            string wyswietlanyTekst = Text;
            if (m_maskujTekst)
            {
                wyswietlanyTekst = F_zwrocZamaskowany();
            }

            Point karetkaPoint = new Point();

            //jesli menieszy niz control
            if (szerokoscTekstu <= Width)
            {
                if (m_WyrownanieTekstu == WyrownanieTekstuEnum.Lewo)
                {
                    TextRenderer.DrawText(g, wyswietlanyTekst, Font, new Rectangle(0, 0, Width, Height), kolorTekstu, TextFormatFlags.NoPrefix);
                    // Default caret position is after the whole text, shifted left by
                    // m_karetkaWidthMargin. Only left-aligned layouts compute a caret point;
                    // centred and right-aligned text leave it at (0, 0).
                    karetkaPoint = new Point(F_zwrocSzerokoscTekstu(wyswietlanyTekst) - m_karetkaWidthMargin, 0);
                    bool przerwa = false;
                    int iloscZnakow = wyswietlanyTekst.Length;
                    // With MozliwePoprawianie on, the caret goes after the first m_caretLetterPos
                    // characters instead. For example, with "hello" and a caret index of 2, the
                    // width of "he" positions it. If the index is past the text's length, the
                    // end-of-text default stays.
                    if (m_mozliwePoprawianie && iloscZnakow >= m_caretLetterPos && !przerwa)
                    {
                        try
                        {
                            przerwa = true;
                            int ileUsunac = iloscZnakow - m_caretLetterPos;
                            int wspolrzednaX = iloscZnakow - ileUsunac;
                            if (wspolrzednaX >= 0 && wspolrzednaX <= iloscZnakow)
                            {
                                int szerokoscKaretki = F_zwrocSzerokoscTekstu(wyswietlanyTekst.Substring(0, wspolrzednaX)) - m_karetkaWidthMargin;
                                karetkaPoint = new Point(szerokoscKaretki, 0);
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }

                }
                else if (m_WyrownanieTekstu == WyrownanieTekstuEnum.Srodek)
                {
                    // The two halves of the x expression cancel out, so the rectangle starts at 0.
                    // HorizontalCenter does the centring.
                    TextRenderer.DrawText(g, wyswietlanyTekst, Font, new Rectangle((Width - szerokoscTekstu) / 2 - (Width - szerokoscTekstu) / 2, 0, Width, Height), kolorTekstu, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix);
                }
                else
                {
                    TextRenderer.DrawText(g, wyswietlanyTekst, Font, new Rectangle(0, 0, Width, Height), kolorTekstu, TextFormatFlags.NoPrefix | TextFormatFlags.Right);
                }
            }
            else if (!m_multiline)
            {
                // Text wider than the control is drawn as the longest prefix that still fits with
                // "..." appended.
                wyswietlanyTekst = F_zwrocSkroconyTekst();
                if (m_WyrownanieTekstu == WyrownanieTekstuEnum.Lewo)
                {
                    TextRenderer.DrawText(g, wyswietlanyTekst, Font, new Rectangle(0, 0, Width, Height), kolorTekstu, TextFormatFlags.NoPrefix);
                }
                else if (m_WyrownanieTekstu == WyrownanieTekstuEnum.Srodek)
                {
                    int centerX = Width - szerokoscTekstu;
                    TextRenderer.DrawText(g, wyswietlanyTekst, Font, new Rectangle(0, 0, Width, Height), kolorTekstu, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix);
                }
                else
                {
                    int centerX = Width - szerokoscTekstu;
                    if (centerX < 0)
                        centerX = 0;
                    TextRenderer.DrawText(g, wyswietlanyTekst, Font, new Rectangle(centerX, 0, Width, Height), kolorTekstu, TextFormatFlags.NoPrefix | TextFormatFlags.Right);
                }
            }
            else
            {
                // Wrapped text is drawn one font line per row, stopping after m_maxLinii lines.
                List<string> linie = F_zwrocLinie();
                int ileLinii = linie.Count;
                if (ileLinii > m_maxLinii)
                {
                    ileLinii = m_maxLinii;
                }
                int dlugoscCalegoTekstu = 0;
                bool przerwa = false;
                for (int a = 0; a < ileLinii; a++)
                {
                    dlugoscCalegoTekstu += linie[a].Length;

                    if (m_WyrownanieTekstu == WyrownanieTekstuEnum.Lewo)
                    {
                        TextRenderer.DrawText(g, linie[a], Font, new Rectangle(0, a * Font.Height, Width, Height), kolorTekstu, TextFormatFlags.NoPrefix);
                        if (!przerwa)
                        {
                            karetkaPoint = new Point(F_zwrocSzerokoscTekstu(linie[a]) - m_karetkaWidthMargin, a * Font.Height);
                        }

                        // The caret goes on the first line whose running character total reaches
                        // m_caretLetterPos. Earlier lines keep replacing the default end-of-line
                        // position. For example, with lines "ab " and "cd " and a caret index of
                        // 4, the second line's total of 6 is reached first. That gives ileUsunac 2
                        // and wspolrzednaX 1, so the caret is drawn after "c" on row 1.
                        if (m_mozliwePoprawianie && dlugoscCalegoTekstu >= m_caretLetterPos && !przerwa)
                        {
                            try
                            {
                                przerwa = true;
                                int ileUsunac = dlugoscCalegoTekstu - m_caretLetterPos;
                                int wspolrzednaX = linie[a].Length - ileUsunac;
                                if (wspolrzednaX >= 0 && wspolrzednaX <= linie[a].Length)
                                {
                                    int szerokoscKaretki = F_zwrocSzerokoscTekstu(linie[a].Substring(0, wspolrzednaX)) - m_karetkaWidthMargin;
                                    karetkaPoint = new Point(szerokoscKaretki, a * Font.Height);
                                }
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                    else if (m_WyrownanieTekstu == WyrownanieTekstuEnum.Srodek)
                    {
                        szerokoscTekstu = F_zwrocSzerokoscTekstu(linie[a]);
                        TextRenderer.DrawText(g, linie[a], Font, new Rectangle(0, a * Font.Height, Width, Font.Height), kolorTekstu, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix);
                    }
                    else
                    {
                        szerokoscTekstu = F_zwrocSzerokoscTekstu(linie[a]);
                        TextRenderer.DrawText(g, linie[a], Font, new Rectangle(0, a * Font.Height, Width, Font.Height), kolorTekstu, TextFormatFlags.NoPrefix | TextFormatFlags.Right);
                    }
                }
            }


            //rysowanie karetki;
            if (m_wyrysujKaretke)
            {
                // Removing the 6 px margin can push the caret left of the control, so X is clamped
                // to 0.
                if (karetkaPoint.X < 0)
                    karetkaPoint = new Point(0, karetkaPoint.Y);
                // Width is the system caret width plus one pixel, height one font line.
                Size caretSize = new Size(SystemInformation.CaretWidth + 1, Font.Height);
                g.FillRectangle(new SolidBrush(m_karetkaKolor), karetkaPoint.X, karetkaPoint.Y, caretSize.Width, caretSize.Height);
            }
        }


        bool m_rysujOdbicie = false;

        public bool RysujOdbicie
        {
            get
            {
                return m_rysujOdbicie;
            }
            set
            {
                m_rysujOdbicie = value;
            }
        }
        /// <summary>
        /// Measures the raw text with GDI+ MeasureString. The result's Height is used only to
        /// translate the reflection in OnPaint.
        /// </summary>
        private SizeF F_zwrocRozmiarOdbicia()
        {
            Control test = new Control();
            Graphics g = test.CreateGraphics();

            Matrix m = new Matrix(1F, 0, 1F, 1F, 1F, 1F);
            m.Scale(1, -0.6f);
            SizeF rozmiar = g.MeasureString(m_text, Font);
            m.Dispose();
            g.Dispose();
            test.Dispose();
            return rozmiar;
        }

        int m_maxLinii = 10;
        /// <summary>
        /// Maksymalna ilość wyświetlonych linii w multiline, jesli nie chcesz wyświetlać wszystkich ustaw na 1
        /// </summary>
        public int MaxLinii
        {
            // Caps the rows drawn by OnPaint. The setter also calls F_odswiez to recompute Height
            // and repaint.
            get { return m_maxLinii; }
            set
            {
                m_maxLinii = value;
                F_odswiez();
            }
        }
        /// <summary>
        /// Zwraca ilość linii tekstu
        /// </summary>
        public int F_zwrocIloscLiniiTekstu()
        {
            // A single-line box always counts as one line, whatever its width.
            if (m_multiline)
            {
                return F_zwrocLinie().Count;
            }
            else
            {
                return 1;
            }
        }
        /// <summary>
        /// Words are split on spaces and joined while the width fits. A word that contains CRLF
        /// closes the current line, ending it with the text before the first CRLF, and adds an
        /// empty line; the text after the first CRLF continues. Each line keeps a trailing space.
        /// </summary>
        private List<string> F_zwrocLinie()
        {
            List<string> napisy = new List<string>();
            string[] words = (m_maskujTekst ? F_zwrocZamaskowany() : Text).Split(new char[] { ' ' });
            string line = string.Empty;
            for (int a = 0; a < words.Length; a++)
            {
                string word = words[a];

                #region SPRAWDZANIE ENTERA
                if (word.Contains("\r\n"))
                {
                    int a1 = word.IndexOf("\r\n");
                    line = line + word.Substring(0, a1);
                    if (word.Length > 2)
                    {
                        word = word.Substring(a1 + 2, word.Length - a1 - 2);
                    }
                    napisy.Add(line);
                    line = string.Empty;

                    //wpisz pustą linię
                    napisy.Add(string.Empty);
                }
                #endregion


                // The test measures the current line plus a space and the next word, without the
                // word's own trailing space. When that exceeds Width, the current line is closed
                // and the word starts the next one.
                if (F_zwrocSzerokoscTekstu(line + " " + word) > Width)
                {
                    napisy.Add(line);
                    line = word + " ";
                }
                else
                {
                    line = line + word + " ";
                }
            }
            napisy.Add(line);
            return napisy;
        }

        /// <summary>
        /// Tries prefixes from the full length down to one character, each with "..." appended, and
        /// returns the first that fits Width. For example, the first try for "abcdef" is
        /// "abcdef...", then "abcde...", and so on. If even one character plus "..." is too wide,
        /// the full text is returned without the ellipsis.
        /// </summary>
        private string F_zwrocSkroconyTekst()
        {
            string zrodlo = m_maskujTekst ? F_zwrocZamaskowany() : Text;
            for (int a = zrodlo.Length; a > 0; a--)
            {
                string napis;
                napis = zrodlo.Substring(0, a);
                napis += "...";

                if (F_zwrocSzerokoscTekstu(napis) <= Width)
                {
                    return napis;
                }
            }
            return zrodlo;
        }

        bool m_mozliwePoprawianie;
        /// <summary>
        /// When false, OnPaint ignores m_caretLetterPos and puts the caret after the text or after
        /// each wrapped line.
        /// </summary>
        public bool MozliwePoprawianie
        {
            get { return m_mozliwePoprawianie; }
            set
            {
                m_mozliwePoprawianie = value;
            }
        }

        /// <summary>
        /// Ta metoda naprawia cała widzialność: Lewa strzałka tego trzeba użyć po uzupełniani o jedenj znak!!!!
        /// </summary>


        public void F_moveCaretBack()
        {
            // The index stops at 0. Switching Stan to Brak and back to Karetka restarts the blink,
            // so the caret shows at its new place at once.
            if (m_caretLetterPos > 0)
            {
                m_caretLetterPos--;
            }
            Stan = StanEnum.Brak;
            Stan = StanEnum.Karetka;
        }
        /// <summary>
        /// Ta metoda naprawia cała widzialność: Prawo strzałka tego trzeba użyć po uzupełniani o jedenj znak!!!!
        /// </summary>
        public void F_moveCaretNext()
        {
            // The index is capped at the text's length, which is after the last character.
            if (m_caretLetterPos < m_text.Length)
            {
                m_caretLetterPos++;
            }
            Stan = StanEnum.Brak;
            Stan = StanEnum.Karetka;
        }


        /// <summary>
        /// Pixels subtracted from every measured caret x position.
        /// </summary>
        const int m_karetkaWidthMargin = 6;

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public delegate void ZmianaTekstuDelegat(string tekst);
        /// <summary>
        /// Raised by the Text setter with the new text, only when the text actually changed.
        /// </summary>
        public event ZmianaTekstuDelegat ZmianaTekstu;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The timer is stopped and unsubscribed before disposal, so no tick can repaint a
            // control being torn down.
            if (disposing)
            {
                m_zegar.Enabled = false;
                m_zegar.Tick -= new EventHandler(m_zegar_Tick);
                m_zegar.Dispose();
            }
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
            this.SuspendLayout();
            // 
            // ForestTextBoxMulti
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "ForestTextBoxMulti";
            this.Size = new System.Drawing.Size(489, 190);
            this.ResumeLayout(false);

        }
        #endregion

        #endregion
    }
}
