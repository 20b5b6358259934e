/*
 * Shows a decimal amount in a ForestLabel and edits it through assignments to Text, with a Panel
 * serving as a blinking caret that a Windows Forms Timer drives. The Text setter hands the string
 * to the nested Liczba parser, which checks it one character at a time and keeps the sign, integer
 * digits and fraction digits. When the string is accepted, the control stores the value and
 * formats it: in typing form while Stan is Karetka, otherwise with a fixed number of decimals. It
 * then pushes that text to the label through F_zmianaTekstu, paints it red when the amount cannot
 * be summed from Nominaly, and raises ZmianaWartosci if the value changed. Stan switches between
 * no focus, caret and selection, and each switch rewrites the displayed text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;

namespace MiviNor
{
    /// <summary>
    /// The options SprawdzajZakres, MozliweUjemne, WyswietlajZero and IloscCyfrPoPrzecinku are kept
    /// both here and in the single Liczba instance, and their setters copy each value across.
    /// </summary>
    [DefaultEvent("Click")]
    public class ForestNumericValidatedTextBox : ForestUserControl, System.IDisposable
    {
        /// <summary>
        /// F_ustawNapis clears the state and feeds each character to F_dopiszZnak, which moves
        /// through the modes Znak (nothing yet), Calkowita (integer digits) and Ulamkowa (separator
        /// seen). F_zwrocWartosc rebuilds a decimal from the collected parts, and the two
        /// formatting methods turn that state, or a given value, back into text.
        /// </summary>
        private class Liczba
        {
            /// <summary>
            /// Static, so every Liczba shares it and the Separator setter changes all of them.
            /// Input is matched against its first character only, while the whole string is
            /// appended when text is rebuilt.
            /// </summary>
            private static String m_separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            /// <summary>
            /// When false, '-' is not taken as a sign and falls through to the digit test, which
            /// rejects it, so the whole string fails.
            /// </summary>
            private bool m_mozliweUjemne = false;
            public bool WyswietlajZero
            {
                get { return m_wyswietlajZero; }
                set { m_wyswietlajZero = value; }
            }
            public bool MozliweUjemne
            {
                get
                {
                    return m_mozliweUjemne;
                }
                set
                {
                    m_mozliweUjemne = value;
                }
            }

            /// <summary>
            /// When false, a zero value formats as an empty string in
            /// F_zwrocSformatowanaLiczbeNieedytowalna.
            /// </summary>
            private bool m_wyswietlajZero = true;

            private Decimal m_wartosc = 0;
            private String m_czescCalkowita = String.Empty;
            private String m_czescUlamkowa = String.Empty;
            private bool m_ujemna = false;
            /// <summary>
            /// Starts at Znak again on each F_ustawNapis; the first digit or separator moves it on.
            /// </summary>
            private TrybWprowadzaniaEnum m_tryb = TrybWprowadzaniaEnum.Znak;

            /// <summary>
            /// Private format copying the current culture's separators, group sizes and negative
            /// pattern. Its NumberDecimalDigits is shared mutable state, so each formatting method
            /// sets it right before calling ToString.
            /// </summary>
            private NumberFormatInfo ni = new NumberFormatInfo();

            public Liczba()
            {
                ni.NumberDecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                ni.NumberGroupSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
                ni.NumberGroupSizes = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSizes;
                ni.NumberNegativePattern = CultureInfo.CurrentCulture.NumberFormat.NumberNegativePattern;
                ni.NegativeSign = CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
            }

            /// <summary>
            /// Maximum number of fraction digits F_dopiszZnak accepts, and the fixed count shown by
            /// the non-editable format; 0 makes the separator itself invalid.
            /// </summary>
            private int m_iloscCyfrPoPrzecinku = 2;
            public int IloscCyfrPoPrzecinku
            {
                get { return m_iloscCyfrPoPrzecinku; }
                set { m_iloscCyfrPoPrzecinku = value; }
            }

            public static String Separator
            {
                get
                {
                    return m_separator;
                }
                set
                {
                    m_separator = value;
                }
            }

            private bool m_sprawdzajZakres = true;
            public Decimal Wartosc
            {
                get
                {
                    return m_wartosc;
                }
                set
                {
                    m_wartosc = value;
                }
            }

            /// <summary>
            /// True from the moment the separator is accepted, even before a fraction digit
            /// follows, e.g. input "5," gives true with an empty CzescUlamkowa.
            /// </summary>
            public bool WprowadzanaCzescUlamkowa
            {
                get
                {
                    if (m_tryb == TrybWprowadzaniaEnum.Ulamkowa)
                    {
                        return true;
                    }
                    return false;
                }
            }
            public String CzescUlamkowa
            {
                get
                {
                    return m_czescUlamkowa;
                }
                set
                {
                    m_czescUlamkowa = value;
                }
            }
            public bool Ujemna
            {
                get
                {
                    return m_ujemna;
                }
                set
                {
                    m_ujemna = value;
                }
            }

            public bool SprawdzajZakres
            {
                get { return m_sprawdzajZakres; }
                set { m_sprawdzajZakres = value; }
            }
            /// <summary>
            /// Returns false at the first rejected character, with the parts filled only up to that
            /// point; the reset comes first, so the earlier parts are gone either way. With range
            /// checking on, the value must also lie within plus or minus one billion.
            /// </summary>
            public bool F_ustawNapis(String napis)
            {
                m_tryb = TrybWprowadzaniaEnum.Znak;
                m_czescCalkowita = String.Empty;
                m_czescUlamkowa = String.Empty;
                m_ujemna = false;

                foreach (char znak in napis)
                {
                    if (F_dopiszZnak(znak) == false)
                    {
                        return false;
                    }
                }
                if (m_sprawdzajZakres)
                {
                    if ((F_zwrocWartosc() > 1000000000) || (F_zwrocWartosc() < -1000000000))
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Spaces and no-break spaces are skipped, so text with those between digit groups
            /// reads back. '-' may appear anywhere and only sets the sign flag. Digits go to the
            /// integer part until the separator is seen, then to the fraction part up to
            /// IloscCyfrPoPrzecinku. With two decimals, "12,345" is rejected at the final 5.
            /// </summary>
            private bool F_dopiszZnak(char znak)
            {
                if (znak == ' ' || znak == '\xa0')
                    return true;

                if (znak == '-' && m_mozliweUjemne)
                {
                    m_ujemna = true;
                    return true;
                }

                if (znak == m_separator[0])
                {
                    if (m_iloscCyfrPoPrzecinku == 0)
                        return false;

                    if (m_tryb == TrybWprowadzaniaEnum.Calkowita)
                    {
                        if (m_ujemna)
                        {
                            if (m_czescCalkowita == String.Empty || m_czescCalkowita == "0")
                            {
                                m_czescCalkowita = "0";
                            }
                        }
                        m_tryb = TrybWprowadzaniaEnum.Ulamkowa;
                        return true;
                    }
                    else if (m_tryb == TrybWprowadzaniaEnum.Znak)
                    {
                        // A leading separator, as in ",5", gets the integer part "0", so the
                        // rebuilt string "0,5" parses.
                        m_czescCalkowita = "0";
                        m_tryb = TrybWprowadzaniaEnum.Ulamkowa;
                        return true;
                    }

                    // Reached in Ulamkowa mode, so a second separator is rejected.
                    return false;

                }

                if (F_czyCyfra(znak))
                {
                    if ((m_tryb == TrybWprowadzaniaEnum.Calkowita) || (m_tryb == TrybWprowadzaniaEnum.Znak))
                    {
                        // Nine digits keep the integer part below one billion.
                        if (m_sprawdzajZakres)
                            if (m_czescCalkowita.Length >= 9)
                                return false;

                        m_czescCalkowita += znak.ToString();
                        m_tryb = TrybWprowadzaniaEnum.Calkowita;
                    }
                    else
                    {
                        if (m_czescUlamkowa.Length < m_iloscCyfrPoPrzecinku)
                        {
                            m_czescUlamkowa += znak.ToString();
                        }
                        else
                        {
                            return false;
                        }
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Drops one leading zero from the stored integer part itself ("05" becomes "5") and
            /// groups the rest via "N" with no decimals, e.g. "1234567" gives "1 234 567" with a
            /// space group separator. The separator and the fraction digits typed so far are added
            /// only in Ulamkowa mode, so a trailing separator stays visible. A zero value becomes
            /// "0" or "0" + separator + fraction, e.g. "0,0" partway through "0,05". The sign is
            /// added last, so negative zero input shows as "-0" or "-0,".
            /// </summary>
            public String F_zwrocSformatowanaLiczbeEdytowalna()
            {
                String tekst = String.Empty;

                if (m_czescCalkowita.Length > 1 && m_czescCalkowita[0] == '0')
                {
                    m_czescCalkowita = m_czescCalkowita.Remove(0, 1);
                }

                if (m_czescCalkowita.Length > 0)
                {
                    ni.NumberDecimalDigits = 0;
                    Decimal c = Decimal.Parse(m_czescCalkowita);
                    tekst += c.ToString("N", ni);
                }
                else
                {
                    tekst += m_czescCalkowita;
                }

                if (m_tryb == TrybWprowadzaniaEnum.Ulamkowa)
                {
                    tekst += m_separator;
                    tekst += m_czescUlamkowa;
                }

                if (this.F_zwrocWartosc() == 0)
                {
                    if (m_tryb == TrybWprowadzaniaEnum.Ulamkowa)
                    {
                        tekst = "0" + m_separator[0] + m_czescUlamkowa;
                    }
                    else
                    {
                        tekst = "0";
                    }
                }

                if (m_ujemna)
                {
                    tekst = "-" + tekst;
                }

                return tekst;
            }

            /// <summary>
            /// Fixed-decimal display, e.g. 1234.5 with two digits gives "1 234,50" in a culture
            /// that groups with a space and uses a comma.
            /// </summary>
            public String F_zwrocSformatowanaLiczbeNieedytowalna(Decimal wartosc)
            {
                if (wartosc == 0 && !m_wyswietlajZero)
                {
                    return String.Empty;
                }
                ni.NumberDecimalDigits = m_iloscCyfrPoPrzecinku;
                return wartosc.ToString("N", ni);


            }

            /// <summary>
            /// Joins the sign, the integer part and, only if fraction digits exist, the separator
            /// and fraction, then parses with the current culture. On failure the last integer
            /// digit is cut from the stored part itself and the method recurses; with no integer
            /// digits left it returns 0. So "-" alone or an empty input yield 0, and an integer
            /// part too long for decimal is shortened until it fits.
            /// </summary>
            public Decimal F_zwrocWartosc()
            {
                String tekst = String.Empty;
                if (m_ujemna)
                    tekst += "-";
                tekst += m_czescCalkowita;

                if ((m_tryb == TrybWprowadzaniaEnum.Ulamkowa) && (m_czescUlamkowa.Length > 0))
                {
                    tekst += m_separator;
                    tekst += m_czescUlamkowa;
                }

                decimal wyn;
                if (Decimal.TryParse(tekst, out wyn))
                    return wyn;

                if (m_czescCalkowita.Length > 0)
                {
                    m_czescCalkowita = m_czescCalkowita.Substring(0, m_czescCalkowita.Length - 1);
                    return F_zwrocWartosc();
                }

                return 0;
            }

            /// <summary>
            /// Int32.TryParse on a single character accepts the digits 0 through 9; a lone '-' or
            /// '+' does not parse.
            /// </summary>
            private bool F_czyCyfra(char znak)
            {
                int n;
                return Int32.TryParse(znak.ToString(), out n);
            }

            /// <summary>
            /// Znak: nothing entered yet; Calkowita: integer digits; Ulamkowa: separator seen.
            /// </summary>
            private enum TrybWprowadzaniaEnum
            {
                Znak,
                Calkowita,
                Ulamkowa
            }
        }
        /// <summary>
        /// Raised only by the Text setter, after the display is updated, and only when the parsed
        /// value differs from the previous one.
        /// </summary>
        public delegate void ZmianaWartosciDelegat(Decimal wartosc);
        public event ZmianaWartosciDelegat ZmianaWartosci;

        /// <summary>
        /// One parser whose state persists between Text assignments; F_zwrocCiag and the editable
        /// format read its parts.
        /// </summary>
        private Liczba m_liczba = new Liczba();

        /// <summary>
        /// Last accepted value; rejected text leaves it unchanged.
        /// </summary>
        private Decimal m_wartosc;

        public ForestNumericValidatedTextBox()
        {
            InitializeComponent();
            // Saved first so that the red marking of an invalid amount can be undone.
            m_kopiaKoloruTekstu = c_etykieta.TekstKolor;
            this.TabStop = false;
            c_etykieta.Multiline = false;
            AutoSize = false;
            BeepWlaczony = false;
            Text = String.Empty;
            m_zegar.Tick += new EventHandler(m_zegar_Tick);
            // The blink rate follows the system caret blink time; the timer starts only when the
            // caret is turned on.
            m_zegar.Interval = SystemInformation.CaretBlinkTime;
            this.Controls.Add(c_karetka);
            this.DoubleBuffered = true;
            this.BackColor = Color.Transparent;
            AutoSize = true;
            this.Enabled = false;
            Stan = StanEnum.Brak;
            // Controls added earlier sit in front in Windows Forms, so the caret, added after the
            // label, is brought forward to draw over it.
            c_karetka.BringToFront();
        }

        /// <summary>
        /// Forwarded to the parser; it takes effect at the next Text assignment, and the current
        /// value is not rechecked.
        /// </summary>
        private bool m_sprawdzajZakres = true;
        public bool SprawdzajZakres
        {
            get { return m_sprawdzajZakres; }
            set
            {
                m_sprawdzajZakres = value;
                m_liczba.SprawdzajZakres = m_sprawdzajZakres;
            }
        }

        private bool m_mozliweUjemne;
        public bool MozliweUjemne
        {
            get
            {
                return m_mozliweUjemne;
            }
            set
            {
                m_mozliweUjemne = value;
                m_liczba.MozliweUjemne = m_mozliweUjemne;
            }
        }

        private bool m_BeepWlaczony;
        /// <summary>
        /// Plays the system beep when Text is rejected.
        /// </summary>
        public bool BeepWlaczony
        {
            get { return m_BeepWlaczony; }
            set { m_BeepWlaczony = value; }
        }

        private String m_text = String.Empty;
        /// <summary>
        /// Result of the last Text assignment that got past the duplicate check.
        /// </summary>
        private bool m_tekstPoprawny = true;
        private bool m_wyswietlajZero = true;
        public bool TekstPoprawny
        {
            get { return m_tekstPoprawny; }
            set { m_tekstPoprawny = value; }
        }

        /// <summary>
        /// The setter refreshes the label at once, so a zero value shows or hides without a new
        /// Text.
        /// </summary>
        public bool WyswietlajZero
        {
            get { return m_wyswietlajZero; }
            set
            {
                m_wyswietlajZero = value;
                m_liczba.WyswietlajZero = value;
                F_zmianaTekstu(false);
            }
        }

        /// <summary>
        /// Last string given to Text, accepted or not. Assigning the same string again does
        /// nothing, so a rejected string sent twice is neither parsed again nor beeped.
        /// </summary>
        private String m_ostatniTekst = String.Empty;

        /// <summary>
        /// Returns the current input as plain text with no group separators. While selected, it
        /// keeps at most the sign. A zero value keeps a started fraction such as "0,0", or else
        /// only the sign. Otherwise the value's own ToString keeps the typed decimals ("12,50"
        /// stays "12,50"), and a separator is added again when the displayed text ends with one, so
        /// "12," does not collapse to "12".
        /// </summary>
        public String F_zwrocCiag()
        {
            if (m_zaznaczona)
            {
                if (m_liczba.Ujemna)
                {
                    return "-";
                }
                else
                {
                    return String.Empty;
                }
            }
            else
            {
                if (this.m_wartosc == 0)
                {
                    if (m_liczba.WprowadzanaCzescUlamkowa)
                    {
                        if (m_liczba.Ujemna)
                        {
                            return "-0" + Liczba.Separator + m_liczba.CzescUlamkowa;
                        }
                        else
                        {
                            return "0" + Liczba.Separator + m_liczba.CzescUlamkowa;
                        }
                    }
                    else
                    {
                        if (m_liczba.Ujemna)
                        {
                            return "-";
                        }
                        else
                        {
                            return String.Empty;
                        }
                    }
                }
                else
                {
                    String k = m_wartosc.ToString();
                    // The value is re-emitted with a trailing separator while the fraction is being
                    // started, so a following digit lands after the separator.
                    if (m_text.Length > 0 && m_text[m_text.Length - 1] == Liczba.Separator[0]) //gdy wprowadzana część ułamkowa
                        k += Liczba.Separator;
                    return k;
                }
            }
        }

        /// <summary>
        /// Sole entry point for input, in this order: duplicate check, forced-zero flag, parse,
        /// value update, display in the form matching Stan, colour check against Nominaly, change
        /// event. On rejection only TekstPoprawny and the optional beep change; m_text, m_wartosc
        /// and the label keep the last accepted number.
        /// </summary>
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
                if (m_ostatniTekst == value)
                    return;
                m_ostatniTekst = value;

                // With the caret on and no selection, input starting with '0' or the separator
                // sets m_wymuszoneZero, which makes F_zmianaTekstu copy m_text to the label
                // instead of blanking a zero value.
                m_wymuszoneZero = false;
                m_liczba.Ujemna = false;
                if (!m_zaznaczona && m_karetkaWlaczona && value != null && value.Length > 0)
                    if (value[0] == '0' || value[0] == Liczba.Separator[0])
                        m_wymuszoneZero = true;

                if (m_liczba.F_ustawNapis(value)) //poprawność ciągu liczbowego + próba ustawienia wartości
                {
                    m_tekstPoprawny = true;
                    Decimal staraWartosc = m_wartosc;
                    m_wartosc = m_liczba.F_zwrocWartosc();

                    if (m_stan != StanEnum.Karetka)
                    {
                        m_text = m_liczba.F_zwrocSformatowanaLiczbeNieedytowalna(m_wartosc);
                        F_zmianaTekstu(false);
                    }
                    else
                    {
                        // In caret mode with zeros hidden, a zero value keeps only its sign, "-"
                        // or "".
                        if (!m_wyswietlajZero && m_wartosc == 0)
                        {
                            if (m_liczba.Ujemna)
                            {
                                m_text = "-";
                            }
                            else
                            {
                                m_text = String.Empty;
                            }
                        }
                        else
                        {
                            m_text = m_liczba.F_zwrocSformatowanaLiczbeEdytowalna();
                        }
                        F_zmianaTekstu(false);
                    }

                    // An amount that cannot be made from Nominaly is painted red. The colour is
                    // restored from m_kopiaKoloruTekstu, which the constructor and TekstKolor set.
                    if (F_czyKwotaPoprawna(m_wartosc))
                    {
                        c_etykieta.TekstKolor = m_kopiaKoloruTekstu;
                    }
                    else
                    {
                        c_etykieta.TekstKolor = Color.FromArgb(254, 16, 15);
                    }

                    // Compared with the value from before this assignment; since m_wartosc starts
                    // at 0, a first accepted zero raises nothing.
                    if (staraWartosc != m_wartosc && ZmianaWartosci != null)
                        ZmianaWartosci(m_wartosc);
                }
                else //ciąg zawiera niedozwolone znaki
                {
                    m_tekstPoprawny = false;
                    if (m_BeepWlaczony)
                        System.Media.SystemSounds.Beep.Play();
                }
            }
        }

        private Color m_kopiaKoloruTekstu;
        /// <summary>
        /// The setter also updates the copy, so a later valid amount restores this colour.
        /// </summary>
        public Color TekstKolor
        {
            get
            {
                return c_etykieta.TekstKolor;
            }
            set
            {
                c_etykieta.TekstKolor = value;
                m_kopiaKoloruTekstu = value;
            }
        }


        private List<Decimal> m_nominaly;
        /// <summary>
        /// The list reference is kept as given and read only when Text is assigned, so replacing or
        /// changing it does not recolour the current amount.
        /// </summary>
        public List<Decimal> Nominaly
        {
            get
            {
                return m_nominaly;
            }
            set
            {
                m_nominaly = value;
            }
        }

        /// <summary>
        /// True when there are no nominals, and false for negative amounts. An amount that is a
        /// multiple of one nominal passes at once. Amounts that round to 10000 or more are refused,
        /// which keeps the table below about a million cells. Any remaining amount is solved as an
        /// unbounded coin change in hundredths, and any exception, such as division by a zero
        /// nominal, gives false.
        /// </summary>
        private bool F_czyKwotaPoprawna(Decimal kwota)
        {
            if (m_nominaly == null || m_nominaly.Count == 0)
                return true;
            try
            {
                if (kwota < 0)
                    return false;
                foreach (Decimal n in m_nominaly)
                    if (kwota % n == 0)
                        return true;

                Decimal k = kwota;

                k = Decimal.Round(k);
                if (k.ToString().Length >= 5)
                    return false;

                List<int> nominalyCalkowite = new List<int>();
                // Truncating casts turn nominals and target into whole hundredths, e.g. 0.5
                // becomes 50 and 7.25 becomes 725; any third decimal is dropped.
                foreach (Decimal n in m_nominaly)
                    nominalyCalkowite.Add((int)(n * 100));


                #region dynamiczny problem plecakowy
                int INF = 100000000;

                int cel = (int)(kwota * 100);
                // tab[i] holds the fewest nominals summing to i hundredths, with INF where no sum
                // is found yet.
                int[] tab = new int[cel + 1];

                tab[0] = 0;

                for (int i = 1; i <= cel; i++)
                    tab[i] = INF;


                // j runs upward, so each nominal may be used again. With nominals 2 and 5, amount
                // 3 fails the multiple test and 300 cannot be built from 200 and 500, so the
                // result is false. Amount 7 reaches 700 as 200 + 500, so it is true.
                for (int i = 0; i < m_nominaly.Count; i++)
                {
                    int wartoscElementu = nominalyCalkowite[i];

                    for (int j = 0; j <= cel - wartoscElementu; j++)
                    {
                        if (tab[j] < INF)
                        {
                            if (tab[j] + 1 < tab[j + wartoscElementu])
                            {
                                tab[j + wartoscElementu] = tab[j] + 1;
                            }
                        }

                    }
                }
                // Only reachability matters; the counts themselves are not used.
                if (tab[cel] == INF)
                    return false;
                return true;
                #endregion
            }
            catch (Exception)
            {
                return false;
            }
        }



        #region skladowe ClassName
        private int m_iloscCyfrPoPrzecinku = 2;
        /// <summary>
        /// Forwarded to the parser; the displayed text is not reformatted until the next Text or
        /// Stan assignment.
        /// </summary>
        public int IloscCyfrPoPrzecinku
        {
            get { return m_iloscCyfrPoPrzecinku; }
            set
            {
                m_iloscCyfrPoPrzecinku = value;
                m_liczba.IloscCyfrPoPrzecinku = m_iloscCyfrPoPrzecinku;
            }
        }

        /// <summary>
        /// Read-only; it changes only through Text.
        /// </summary>
        public Decimal Wartosc
        {
            get
            {
                return m_wartosc;
            }
        }

        /// <summary>
        /// Sets the selection flags directly and leaves Stan as it was, then the base raises Click.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (!m_zaznaczona)
                Zaznaczony = true;
            if (m_karetkaWlaczona)
                KaretkaWlaczona = false;

            base.OnClick(e);

        }

        private ForestLabel.WyrownanieTekstuEnum m_wyrownanieTekstu;
        /// <summary>
        /// Also decides where F_zmianaTekstu puts the caret.
        /// </summary>
        public ForestLabel.WyrownanieTekstuEnum WyrownanieTekstu
        {
            get { return m_wyrownanieTekstu; }
            set
            {
                m_wyrownanieTekstu = value;
                c_etykieta.WyrownanieTekstu = m_wyrownanieTekstu;
                this.Invalidate(false);
            }
        }



        private bool m_wymuszoneZero = false;
        /// <summary>
        /// The null check covers calls made before InitializeComponent has created the label and
        /// caret. The label is updated when its text differs, when a zero value still leaves text
        /// in it, or when wymus is set. A zero value is blanked to "" or "-" unless WyswietlajZero
        /// or m_wymuszoneZero allow it. Left alignment puts the caret at the text width minus the
        /// margin and one, clamped to 0. Centre alignment adds the centred start, e.g. label 100,
        /// text 40: (100-40)/2 + 40 - 6 - 1 = 63. Other alignments put it 5 pixels from the right
        /// edge.
        /// </summary>
        private void F_zmianaTekstu(bool wymus)
        {
            if (c_etykieta == null || c_karetka == null || m_text == null)
                return;

            if ((c_etykieta.Text != m_text || (m_wartosc == 0 && c_etykieta.Text != String.Empty)) | wymus)
            {
                if ((m_wartosc == 0) && (!m_wyswietlajZero) && (!m_wymuszoneZero))
                {
                    if (m_liczba.Ujemna)
                    {
                        c_etykieta.Text = "-";
                    }
                    else
                    {
                        c_etykieta.Text = String.Empty;
                    }
                }
                else
                {
                    c_etykieta.Text = m_text;
                }
                if ((int)m_wyrownanieTekstu == (int)ForestLabel.WyrownanieTekstuEnum.Lewo)
                {
                    c_karetka.Location = new Point(c_etykieta.F_zwrocSzerokoscTekstu() - m_marginesKaretki - 1, 0);
                    if (c_karetka.Location.X < 0)
                        c_karetka.Location = new Point(0, 0);
                }
                else if (m_wyrownanieTekstu == ForestLabel.WyrownanieTekstuEnum.Srodek)
                {
                    Int32 szerokoscTekstu = c_etykieta.F_zwrocSzerokoscTekstu();
                    c_karetka.Location = new Point((c_etykieta.Width - szerokoscTekstu) / 2 + szerokoscTekstu - m_marginesKaretki - 1, 0);
                }
                else
                {
                    c_karetka.Location = new Point(c_etykieta.Width - 5, 0);
                }
            }
        }
        private bool m_autoSize;
        /// <summary>
        /// True sets the height to one font line; false leaves the size as it is.
        /// </summary>
        public bool AutoSize
        {
            get { return m_autoSize; }
            set
            {
                m_autoSize = value;
                if (m_autoSize)
                    this.Height = this.Font.Height;
            }
        }


        /// <summary>
        /// Forced because the caret position depends on the label width, and the label is anchored
        /// on all sides, so it changes with the control even when the text does not.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            F_zmianaTekstu(true);
        }

        private Color m_kolorZaznaczenia = Color.Gainsboro;
        public Color KolorZaznaczenia
        {
            get { return m_kolorZaznaczenia; }
            set
            {
                m_kolorZaznaczenia = value;
                c_etykieta.KolorZaznaczenia = m_kolorZaznaczenia;
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            c_etykieta.Font = this.Font;
        }



        /// <summary>
        /// Brak: neither caret nor selection; Karetka: blinking caret and typing form of the text;
        /// Zaznaczenie: selected, fixed decimals.
        /// </summary>
        public enum StanEnum
        {
            Brak,
            Karetka,
            Zaznaczenie
        }

        private Color m_karetkaKolor = Color.Black;


        public Color KaretkaKolor
        {
            get { return m_karetkaKolor; }
            set
            {
                m_karetkaKolor = value;
                c_karetka.BackColor = m_karetkaKolor;
            }
        }

        /// <summary>
        /// No blinking caret in the designer.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (this.DesignMode)
                KaretkaWlaczona = false;
            base.OnLoad(e);
        }

        public bool MaskujTekst
        {
            get
            {
                return c_etykieta.MaskujTekst;
            }
            set
            {
                c_etykieta.MaskujTekst = value;
                c_etykieta.Text = c_etykieta.Text;
            }
        }

        /// <summary>
        /// Stops and disposes the timer, then calls Dispose(), which reaches Dispose(bool) and does
        /// the same again.
        /// </summary>
        void IDisposable.Dispose()
        {
            m_zegar.Enabled = false;
            m_zegar.Dispose();
            Dispose();
        }

        private StanEnum m_stan;
        /// <summary>
        /// Assigning the current state does nothing. Each state sets the flags, then rewrites
        /// m_text: Karetka uses the typing form, the others fixed decimals. For example, after
        /// input "12,5" with two decimals the control shows "12,5" with the caret and "12,50"
        /// otherwise.
        /// </summary>
        public StanEnum Stan
        {
            get { return m_stan; }
            set
            {
                if (m_stan == value)
                    return;
                m_stan = value;
                switch (m_stan)
                {

                    case StanEnum.Brak:
                        KaretkaWlaczona = false;
                        Zaznaczony = false;
                        break;
                    case StanEnum.Karetka:
                        Zaznaczony = false;
                        KaretkaWlaczona = true;
                        break;
                    case StanEnum.Zaznaczenie:
                        KaretkaWlaczona = false;
                        Zaznaczony = true;
                        break;
                }
                if (m_stan != StanEnum.Karetka)
                {
                    m_text = m_liczba.F_zwrocSformatowanaLiczbeNieedytowalna(m_wartosc);
                    F_zmianaTekstu(false);
                }
                else
                {
                    m_text = m_liczba.F_zwrocSformatowanaLiczbeEdytowalna();
                    F_zmianaTekstu(false);
                }

            }
        }

        private bool m_zaznaczona;
        /// <summary>
        /// True clears only the caret flag field; stopping the timer is left to KaretkaWlaczona.
        /// The label is told only when its state differs.
        /// </summary>
        private bool Zaznaczony
        {
            get
            {
                return m_zaznaczona;
            }
            set
            {
                if (value)
                    m_karetkaWlaczona = false;

                m_zaznaczona = value;

                if (c_etykieta.Zaznaczona != m_zaznaczona)
                    c_etykieta.Zaznaczona = m_zaznaczona;

                F_zmianaTekstu(false);
            }
        }

        private bool m_karetkaWlaczona;
        /// <summary>
        /// When turning on with the timer idle, m_rysujKaretke is cleared and one tick runs by
        /// hand, so the caret appears at once rather than after a full blink interval. Turning off
        /// stops the timer and hides the caret.
        /// </summary>
        private bool KaretkaWlaczona
        {
            get
            {
                return m_karetkaWlaczona;
            }
            set
            {
                if (value)
                {
                    m_zaznaczona = false;
                }
                m_karetkaWlaczona = value;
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
                    m_zegar.Enabled = false;
                    c_karetka.Visible = false;
                }
            }
        }

        /// <summary>
        /// The caret is the system caret width plus one pixel wide and one font line high; size and
        /// visibility are assigned only when they differ.
        /// </summary>
        private void F_wlaczKaretke()
        {
            Size rozmiar = new Size(SystemInformation.CaretWidth + 1, this.Font.Height);
            if (c_karetka.Size != rozmiar)
            {
                c_karetka.Size = rozmiar;
            }
            if (!c_karetka.Visible)
            {
                c_karetka.Visible = true;
            }
        }
        private void F_wylaczKaretke()
        {
            if (c_karetka.Visible)
            {
                c_karetka.Visible = false;
            }
        }

        /// <summary>
        /// A Windows Forms Timer ticks on the UI thread, so the handler can touch the caret control
        /// directly.
        /// </summary>
        private Timer m_zegar = new Timer();

        /// <summary>
        /// Whether the caret is currently drawn; each tick flips it.
        /// </summary>
        private bool m_rysujKaretke;

        /// <summary>
        /// Pixels taken off the text width when placing the caret.
        /// </summary>
        private Int32 m_marginesKaretki = 6;

        private void m_zegar_Tick(object sender, EventArgs e)
        {
            if (m_rysujKaretke)
            {
                m_rysujKaretke = false;
                this.F_wylaczKaretke();
            }
            else
            {
                m_rysujKaretke = true;
                this.F_wlaczKaretke();
            }
        }

        /// <summary>
        /// Pauses blinking but keeps the caret flag and the caret's last visibility;
        /// KaretkaWlaczona or OnVisibleChanged can restart the timer.
        /// </summary>
        public override void F_oddajFocus()
        {
            if (m_karetkaWlaczona)
            {
                m_zegar.Enabled = false;
            }
        }

        /// <summary>
        /// Becoming visible with the caret on restarts blinking from a hidden caret; becoming
        /// hidden stops the timer.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
            {
                if (m_karetkaWlaczona)
                {
                    m_zegar.Enabled = true;
                    c_karetka.Visible = false;
                }
            }
            else
            {
                if (m_karetkaWlaczona)
                {
                    m_zegar.Enabled = false;
                }
            }
        }

        /// <summary>
        /// The timer is disposed only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_zegar.Enabled = false;
                m_zegar.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the caret panel and the label and adds both. The caret's location and size set
        /// here are replaced later by F_zmianaTekstu and F_wlaczKaretke.
        /// </summary>
        private void InitializeComponent()
        {
            this.c_karetka = new System.Windows.Forms.Panel();
            this.c_etykieta = new ForestLabel();
            this.SuspendLayout();
            // 
            // c_karetka
            // 
            this.c_karetka.BackColor = System.Drawing.Color.Transparent;
            this.c_karetka.Enabled = false;
            this.c_karetka.Location = new System.Drawing.Point(613, 6);
            this.c_karetka.Margin = new System.Windows.Forms.Padding(0);
            this.c_karetka.Name = "c_karetka";
            this.c_karetka.Size = new System.Drawing.Size(81, 130);
            this.c_karetka.TabIndex = 1;
            this.c_karetka.Visible = false;
            // 
            // c_etykieta
            // 
            this.c_etykieta.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.c_etykieta.AutoSize = true;
            this.c_etykieta.BackColor = System.Drawing.Color.Transparent;
            this.c_etykieta.Enabled = false;
            this.c_etykieta.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.c_etykieta.KolorZaznaczenia = System.Drawing.Color.Blue;
            this.c_etykieta.Location = new System.Drawing.Point(0, 0);
            this.c_etykieta.Margin = new System.Windows.Forms.Padding(0);
            this.c_etykieta.MaxLinii = 10;
            this.c_etykieta.Multiline = false;
            this.c_etykieta.Name = "c_etykieta";
            this.c_etykieta.Podswietlona = false;
            this.c_etykieta.Size = new System.Drawing.Size(295, 32);
            this.c_etykieta.TabIndex = 2;
            this.c_etykieta.TabStop = false;
            this.c_etykieta.TekstKolor = System.Drawing.Color.Black;
            this.c_etykieta.TekstZaznaczonyKolor = System.Drawing.Color.White;
            this.c_etykieta.Text = "333333333333";
            this.c_etykieta.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Prawo;
            this.c_etykieta.Zaznaczona = false;
            // 
            // ForestNumericValidatedTextBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.c_etykieta);
            this.Controls.Add(this.c_karetka);
            this.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ForestNumericValidatedTextBox";
            this.PosiadaFocus = true;
            this.Size = new System.Drawing.Size(295, 32);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Its BackColor is the caret colour set through KaretkaKolor.
        /// </summary>
        private System.Windows.Forms.Panel c_karetka;
        private ForestLabel c_etykieta;

        #endregion
    }
}
