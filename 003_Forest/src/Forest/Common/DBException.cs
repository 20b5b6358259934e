using System;

namespace Forest.Common
{
    /// <summary>
    /// Database error passed up to the user: the message, the name of the query that failed (may
    /// be null) and how serious it is.
    /// </summary>
    [Serializable]
    public class DBException : Exception
    {
        public enum TypBleduEnum
        {
            Zwykly,
            Krytyczny,
            // Kinds that the code names besides the ones above.
            Logowanie = 2,
        }

        private readonly string m_zapytanie;
        private readonly TypBleduEnum m_typBledu;

        public DBException(string komunikat)
            : this(komunikat, null, TypBleduEnum.Zwykly, null)
        {
        }

        public DBException(string komunikat, string zapytanie, TypBleduEnum typBledu)
            : this(komunikat, zapytanie, typBledu, null)
        {
        }

        public DBException(string komunikat, string zapytanie, TypBleduEnum typBledu, Exception wewnetrzny)
            : base(komunikat, wewnetrzny)
        {
            m_zapytanie = zapytanie;
            m_typBledu = typBledu;
        }

        public string Zapytanie { get { return m_zapytanie; } }

        public TypBleduEnum TypBledu { get { return m_typBledu; } }
    }
}
