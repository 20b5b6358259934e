/*
 * Splits a barcode string into a product code and, for variable codes, an embedded quantity or
 * amount. The constructor first asks F_czyKodJestZmienny whether the code is variable. If it is
 * not, the input becomes KodTowaru unchanged and the object stays Staly. Otherwise it cuts out the
 * product digits, optionally strips their leading zeros per a system setting, and parses a
 * five-digit field as Ilosc or Wartosc depending on the second character.
 */
using Forest.Ustawienia;

namespace Forest.Obiekty
{
    public class KodKreskowy
    {
        public enum TypKoduEnum
        {
            Staly=0,
            Zmienny=1
        }

        public enum TypPrzechowywanejWartosciEnum
        {
            Wartosc=0,
            Ilosc=1
        }

        private string m_kodTowaru;  //po usunięciu wiodących zer i kodu wagowego
        private string m_kodTowaruZKodemWagowym; //także po usunięciu wiodących zer
        private TypPrzechowywanejWartosciEnum m_typPrzechowywanejWartosci;
        private TypKoduEnum m_typKodu;
        private decimal m_ilosc;
        private decimal m_wartosc;

        public string KodTowaruZKodemWagowym
        {
            get
            {
                return m_kodTowaruZKodemWagowym;
            }
            set
            {
                m_kodTowaruZKodemWagowym = value;
            }
        }
        public TypKoduEnum TypKodu
        {
            get
            {
                return m_typKodu;
            }
            set
            {
                m_typKodu = value;
            }
        }
        /// <summary>
        /// Returns the string from its first non-zero character onward. For example, "0012" gives
        /// "12", and an all-zero or empty input gives string.Empty.
        /// </summary>
        private string F_obetnijPoczatkoweZera(string kod)
        {
            for (int i = 0; i < kod.Length; i++)
            {
                if (kod[i] != '0')
                {
                    return kod.Substring(i, kod.Length - i);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// A code counts as variable only when it is exactly 13 characters long, starts with '2'
        /// and has '7', '9', '3' or '4' second. No other character is checked, and a null argument
        /// throws on kod.Length.
        /// </summary>
        public static bool F_czyKodJestZmienny(string kod)
        {
            if (kod.Length != 13)
            {
                return false;
            }
            if (kod[0] != '2')
            {
                return false;
            }
            if (kod[1] != '7' && kod[1] != '9' && kod[1] != '3' && kod[1] != '4')
            {
                return false;
            }
            return true;
        }

        public KodKreskowy(string kod)
        {
            m_typKodu = TypKoduEnum.Staly;
            // For a Staly code, KodTowaru keeps the whole input with its leading zeros, and
            // KodTowaruZKodemWagowym stays null.
            m_kodTowaru = kod;
            if (!F_czyKodJestZmienny(kod))
            {
                return;
            }
            m_typKodu = TypKoduEnum.Zmienny;
            // Characters 2 to 5 hold the product digits, and character 6 is read by neither
            // substring.
            string k = kod.Substring(2, 4);
            if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.KodKreskowyUcinajWiodace)
            {
                k = F_obetnijPoczatkoweZera(k);
            }
            KodTowaru = k;
            KodTowaruZKodemWagowym = kod.Substring(0, 2) + k;
            // Trace: "2700120015003" gives k "0012", stripped to "12", and KodTowaruZKodemWagowym
            // "2712". Characters 7 to 11, "01500", divided by 1000 give Ilosc 1.5, and the last
            // character is never read.
            if (kod[1] == '7' || kod[1] == '9')
            {
                TypPrzechowywanejWartosci = TypPrzechowywanejWartosciEnum.Ilosc;
                decimal r = decimal.Parse(kod.Substring(7, 5));
                r /= 1000;
                Ilosc = r;
            }
            else if (kod[1] == '3' || kod[1] == '4')
            {
                // With '3' or '4' second, the same five characters are divided by 100, so "01500"
                // gives Wartosc 15.00. decimal.Parse throws FormatException if they are not
                // numeric.
                TypPrzechowywanejWartosci = TypPrzechowywanejWartosciEnum.Wartosc;
                decimal a = decimal.Parse(kod.Substring(7, 5));
                a /= 100;
                Wartosc = a;
            }
        }

        public TypPrzechowywanejWartosciEnum TypPrzechowywanejWartosci
        {
            get
            {
                return m_typPrzechowywanejWartosci;
            }
            set
            {
                m_typPrzechowywanejWartosci = value;
            }
        }
        public string KodTowaru
        {
            get
            {
                return m_kodTowaru;
            }
            set
            {
                m_kodTowaru = value;
            }
        }
        public decimal Ilosc
        {
            get
            {
                return m_ilosc;
            }
            set
            {
                m_ilosc = value;
            }
        }
        public decimal Wartosc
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
    }
}
