/*
 * Keeps a process-wide table, built once in the static constructor, that maps a descriptive
 * code-page label to a string of characters, plus a character count that starts at 18.
 * SortedDictionary returns the labels in key order, and a repeated label would make Add throw and
 * fail type initialization. Both members are static and publicly settable, so any caller can
 * replace the table or the count for every user.
 */
using System.Collections.Generic;

namespace Forest.Obiekty
{
    public class StronaKodowa
    {
        static SortedDictionary<string, string> m_slownik;

        public static SortedDictionary<string, string> Slownik
        {
            get { return StronaKodowa.m_slownik; }
            set { StronaKodowa.m_slownik = value; }
        }

        static int m_iloscZnakow;

        public static int IloscZnakow
        {
            get { return m_iloscZnakow; }
            set { m_iloscZnakow = value; }
        }

        static StronaKodowa()
        {
            m_slownik = new SortedDictionary<string, string>();
            m_iloscZnakow = 18;

            m_slownik.Add("Strona kodowa Windows (bez konwersji)", "ĄĆĘŁŃÓŚŻŹąćęłńóśżź");
            m_slownik.Add("Strona kodowa Latin 2 (852)", "¤Ź¨ťăŕ—˝ŤĄ†©\x0088ä˘\x0098ľ«");
            m_slownik.Add("Strona kodowa Mazovia", "");
            m_slownik.Add("Strona kodowa DHN", "€\x0081‚\x0083„…†‡\x0088‰Š‹ŚŤŽŹ\x0090‘");
            m_slownik.Add("Strona kodowa CSK", "€\x0081‚\x0083„…†\x0088‡\x00A0ˇ˘Ł¤Ą¦¨§");
            m_slownik.Add("Strona kodowa Cyfromat", "");
            m_slownik.Add("Strona kodowa Microvex", "Ź€\x0090śĄ“\x0098’ť\x00A0›‚ź¤˘‡‘¨");
            m_slownik.Add("ASCII (konwersja znaków polskich na litery alfabetu łacińskiego)", "ACELNOSZZacelnoszz");
        }
    }
}
