using System;

namespace Forest.Common.DB
{
    /// <summary>
    /// Wyjatek zglaszany, gdy nie znaleziono zapytania o podanej nazwie.
    /// </summary>
    public class BrakZapytaniaException : Exception
    {
        private string m_zapytanie;

        public string Zapytanie
        {
            get { return m_zapytanie; }
            set { m_zapytanie = value; }
        }

        /// <summary>
        /// Only the query name is stored; the exception message stays the default one.
        /// </summary>
        public BrakZapytaniaException(string zapytanie)
        {
            m_zapytanie = zapytanie;
        }
    }
}
