using System;
using System.Collections.Generic;

namespace Forest.Common.DB
{
    /// <summary>
    /// Przechowuje zapytania SQL dostepne po nazwie.
    /// </summary>
    [Serializable]
    public class ZapytaniaHandler
    {
        /// <summary>
        /// Keys are stored in lower case, so lookups ignore case.
        /// </summary>
        public SortedDictionary<string, ZapytanieSQL> m_zapytaniaSql = new SortedDictionary<string, ZapytanieSQL>();

        /// <summary>
        /// Dodaje zapytanie, o ile zapytanie o tej nazwie nie zostalo jeszcze dodane.
        /// </summary>
        public void F_dodajZapytanie(string nazwa, ZapytanieSQL zapytanie)
        {
            // Adding a name that already exists is ignored and keeps the first query. A null name
            // throws.
            if (!m_zapytaniaSql.ContainsKey(nazwa.ToLower()))
                m_zapytaniaSql.Add(nazwa.ToLower(), zapytanie);
        }

        /// <summary>
        /// Zwraca zapytanie o podanej nazwie.
        /// </summary>
        public ZapytanieSQL F_zwrocZapytanie(string nazwa)
        {
            if (m_zapytaniaSql.ContainsKey(nazwa.ToLower()))
                return m_zapytaniaSql[nazwa.ToLower()];

            // An unknown name throws instead of returning null.
            throw new BrakZapytaniaException(nazwa);
        }
    }
}
