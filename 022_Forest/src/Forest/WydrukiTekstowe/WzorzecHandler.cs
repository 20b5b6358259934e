using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Forest.FormaterTekstowy;
using Forest.Obiekty;
using Forest.ParserRaportow;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.WydrukiTekstowe
{
    /// <summary>
    /// Przygotowuje wydruki tekstowe: dane dokumentu jako XML, potem wzorzec (dokument formatera
    /// tekstowego ze znacznikami parsera) wypełniony tymi danymi, ułożony w tekst i zakodowany dla drukarki.
    /// </summary>
    public class WzorzecHandler
    {
        private const int m_maksGlebokosc = 4;
        private const string m_znakiPolskie = "ĄĆĘŁŃÓŚŻŹąćęłńóśżź";

        /// <summary>
        /// Dane do wzorca: publiczne właściwości obiektów (do czterech poziomów w głąb), listy jako
        /// kolejne elementy "element".
        /// </summary>
        public string F_budujDaneDokumentu(TypWzorcaTekstowegoEnum typ, Dokument dokument, Sklep sklep, Waluta walutaGlowna, Uzytkownik pracownik)
        {
            // The path is shared by the four roots but holds only the objects on the current
            // branch, so one object under two roots is written twice.
            List<object> sciezka = new List<object>();
            return new XElement("dane", new XAttribute("typ", typ),
                F_zrzuc("dokument", dokument, sciezka), F_zrzuc("sklep", sklep, sciezka),
                F_zrzuc("waluta", walutaGlowna, sciezka), F_zrzuc("pracownik", pracownik, sciezka)).ToString();
        }

        private static XElement F_zrzuc(string nazwa, object obiekt, List<object> sciezka)
        {
            XElement wezel = new XElement(nazwa);
            // A byte[] is skipped here, otherwise it would be listed as one "element" per byte.
            if (obiekt == null || obiekt is byte[])
                return wezel;
            Type typ = obiekt.GetType();
            // Strings are handled before the IEnumerable branch, otherwise a string would be split
            // into chars.
            if (obiekt is string || typ.IsPrimitive || typ.IsEnum || obiekt is decimal || obiekt is DateTime || obiekt is Guid)
            {
                // Values follow the current culture, so a decimal can come out as "12,50" under a
                // Polish culture.
                wezel.Value = Convert.ToString(obiekt, CultureInfo.CurrentCulture);
                return wezel;
            }
            // Obiekt już leżący na ścieżce (odwołanie zwrotne) zostaje pusty.
            if (sciezka.Count >= m_maksGlebokosc || sciezka.Exists(o => ReferenceEquals(o, obiekt)))
                return wezel;

            sciezka.Add(obiekt);
            if (obiekt is IEnumerable lista)
            {
                foreach (object element in lista)
                    wezel.Add(F_zrzuc("element", element, sciezka));
            }
            else
            {
                foreach (PropertyInfo wlasciwosc in typ.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Indexers are skipped because GetValue without arguments would throw for
                    // them.
                    if (!wlasciwosc.CanRead || wlasciwosc.GetIndexParameters().Length > 0)
                        continue;
                    object wartosc;
                    try
                    {
                        wartosc = wlasciwosc.GetValue(obiekt, null);
                    }
                    catch (Exception)
                    {
                        // A property whose getter throws is left out of the data.
                        continue;
                    }
                    wezel.Add(F_zrzuc(wlasciwosc.Name, wartosc, sciezka));
                }
            }
            // Popping the object lets sibling properties refer to it again.
            sciezka.RemoveAt(sciezka.Count - 1);
            return wezel;
        }

        /// <summary>
        /// Wypełnia wzorzec danymi, układa go w tekst i zwraca bajty dla drukarki: kody sterujące
        /// drukarki, tekst z polskimi znakami według strony kodowej, w kodowaniu Windows-1250.
        /// </summary>
        public byte[] F_preparujWydruk(WzorzecTekstowy wzorzec, DrukarkaTekstowaUstawienia ustawienia, string dane)
        {
            XmlDocument daneXml = new XmlDocument();
            daneXml.LoadXml(dane);
            Dictionary<string, object> slownik = new Dictionary<string, object>();
            // The foreach cast needs the root to hold only elements. Whitespace is dropped by
            // LoadXml, but a comment or text node would throw InvalidCastException.
            foreach (XmlElement element in daneXml.DocumentElement.ChildNodes)
                slownik[element.Name] = new WezelDanych(element);
            // Set last, so it overrides any child element named "typ".
            slownik["typ"] = daneXml.DocumentElement.GetAttribute("typ");

            string wypelniony = SilnikParsujacy.F_ZwrocDomyslnySilnikParsujacy(slownik).F_ParsujDokument(wzorzec.Tresc);
            XmlDocument dokumentXml = new XmlDocument();
            dokumentXml.LoadXml(wypelniony);
            GrafikaTekstowa2 grafika = new GrafikaTekstowa2();
            DokumentTekstowy.F_LadujZWezlaXML(dokumentXml.DocumentElement).F_Rysuj(grafika);

            string tekst = F_kodySterujace(ustawienia) + grafika.F_JakoString() + "\r\n";
            // Strona kodowa (już zamieniona na znaki ze słownika StronaKodowa) podaje zamiennik
            // każdej z polskich liter; inna wartość zostawia tekst bez zmian.
            string strona = ustawienia.StronaKodowa;
            // The code page must give exactly one character for each of the 18 Polish letters.
            if (strona != null && strona.Length == m_znakiPolskie.Length)
            {
                for (int i = 0; i < m_znakiPolskie.Length; i++)
                    tekst = tekst.Replace(m_znakiPolskie[i], strona[i]);
            }
            // Characters that Windows-1250 cannot encode become '?'.
            return Encoding.GetEncoding(1250).GetBytes(tekst);
        }

        private static string F_kodySterujace(DrukarkaTekstowaUstawienia ustawienia)
        {
            ZnakiSterujace kody = ustawienia.KodySterujace;
            if (kody == null)
                return "";
            // Any setting other than CPI17 sends the 20 cpi code.
            string cpi = ustawienia.CPI == DrukarkaTekstowaUstawienia.CPIEnum.CPI17 ? kody.CPI17On : kody.CPI20On;
            StringBuilder wynik = new StringBuilder();
            // Reset goes first, so the NLQ and pitch settings are sent after it.
            foreach (string sekwencja in new[] { kody.ResetOn, ustawienia.NLQ ? kody.NlqOn : null, cpi })
            {
                // Null or empty sequences are skipped. With NLQ off the entry is null.
                if (!string.IsNullOrEmpty(sekwencja))
                    wynik.Append(kody.F_zwrocZnakiSterujace(sekwencja));
            }
            return wynik.ToString();
        }

        /// <summary>
        /// Węzeł danych dla parsera: elementy podrzędne jako pola własne (liść to jego tekst),
        /// a wyliczenie przechodzi po elementach podrzędnych (listy).
        /// </summary>
        private class WezelDanych : ParserRaportow.IRozszerzalny, IEnumerable
        {
            private readonly XmlElement m_element;
            private readonly SortedDictionary<string, object> m_pola = new SortedDictionary<string, object>();

            public WezelDanych(XmlElement element)
            {
                m_element = element;
                // Fields are keyed by element name, so of repeated "element" children only the
                // last is kept. The enumerator still yields them all.
                foreach (XmlElement dziecko in element.ChildNodes.OfType<XmlElement>())
                    m_pola[dziecko.Name] = F_wartosc(dziecko);
            }

            private static object F_wartosc(XmlElement element)
            {
                // An element is a nested node only when its first child is an element. Otherwise
                // it is its text, and an empty element gives "".
                return element.HasChildNodes && element.FirstChild is XmlElement ? new WezelDanych(element) : (object)element.InnerText;
            }

            public SortedDictionary<string, object> PolaWlasne
            {
                get { return m_pola; }
            }

            public IEnumerator GetEnumerator()
            {
                foreach (XmlElement dziecko in m_element.ChildNodes.OfType<XmlElement>())
                    yield return F_wartosc(dziecko);
            }

            public override string ToString()
            {
                // This is the concatenated text of all descendant elements.
                return m_element.InnerText;
            }
        }
    }
}
