/*
 * Keeps named SQL query definitions (text and command type) in a sorted dictionary keyed by the
 * lowercased name, so lookups ignore letter case. Adding a name that already exists logs a message
 * and keeps the first entry. Asking for an unknown name throws BrakZapytaniaException carrying
 * that lowercased name, so queries must be registered before they are fetched.
 */
using System;
using System.Collections.Generic;

namespace Forest.Common.DB
{
    public class ZapytanieSQL
    {
        public ZapytanieSQL()
        {

        }

        #region Właściwości

        private String m_nazwa;
        public String Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }

        private String m_tresc;
        public String Tresc
        {
            get { return m_tresc; }
            set { m_tresc = value; }
        }

        private System.Data.CommandType m_typZapytania;
        public System.Data.CommandType TypZapytania
        {
            get { return m_typZapytania; }
            set { m_typZapytania = value; }
        }
       
        #endregion
    }

    public class ZapytaniaHandler
    {
        /// <summary>
        /// Entries written straight into this dictionary must use lowercase keys, or the lowercased
        /// lookup will not find them.
        /// </summary>
        public System.Collections.Generic.SortedDictionary<String, ZapytanieSQL> m_zapytaniaSql = new System.Collections.Generic.SortedDictionary<String, ZapytanieSQL>();

        public void F_dodajZapytanie(String nazwa, ZapytanieSQL zapytanie)
        {
            // A null name throws here, before the dictionary is touched.
            nazwa = nazwa.ToLower();
            // For a duplicate the new definition is dropped after logging, so the first
            // registration wins.
            if (!m_zapytaniaSql.ContainsKey(nazwa))
                m_zapytaniaSql.Add(nazwa, zapytanie);
            else
                Forest.Presenter.Base.Logger.F_loguj(String.Format("Zapytanie SQL o nazwie {0} istnieje już w słowniku zapytań", nazwa));
        }

        public ZapytanieSQL F_zwrocZapytanie(String nazwa)
        {
            nazwa = nazwa.ToLower();

            if (m_zapytaniaSql.ContainsKey(nazwa))
                return m_zapytaniaSql[nazwa];
            else
            {
                // For example, F_zwrocZapytanie("Foo") with no entry throws with Zapytanie set to
                // "foo".
                throw new BrakZapytaniaException(nazwa);
            }        
        }
    }

    /// <summary>
    /// Wyjątek rzucany w razie braku zapytania
    /// </summary>
    public class BrakZapytaniaException : Exception
    {
        private String m_zapytanie;
        public String Zapytanie
        {
            get { return m_zapytanie; }
            set { m_zapytanie = value; }
        }

        public BrakZapytaniaException(String zapytanie)
        {
            m_zapytanie = zapytanie;
        }
    }
}
