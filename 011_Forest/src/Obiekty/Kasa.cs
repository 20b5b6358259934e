/*
 * Serializable record of a cash register with an id, symbol, name and description, whose strings
 * start empty rather than null. Its display text joins symbol and name. == compares all four
 * fields, while Equals compares only the id.
 */
using System;

namespace Forest.Obiekty
{
    [Serializable]
    public class Kasa
    {
        private int m_id;
        private string m_symbol = string.Empty;
        private string m_nazwa = string.Empty;
        private string m_opis = string.Empty;

        public int IdKasy
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public string Symbol
        {
            get { return m_symbol; }
            set { m_symbol = value; }
        }

        public string Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }

        public string Opis
        {
            get { return m_opis; }
            set { m_opis = value; }
        }

        /// <summary>
        /// Reads ToString, so it follows Symbol and Nazwa: symbol "K1" with name "Główna" gives "K1
        /// - Główna".
        /// </summary>
        public string PelnaNazwa
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            return string.Format("{0} - {1}", m_symbol, m_nazwa);
        }

        public static bool operator ==(Kasa a, Kasa b)
        {
            if (Object.ReferenceEquals(a, b))
            {
                return true;
            }
            if ((object)a == null || (object)b == null)
            {
                return false;
            }
            if (   a.IdKasy == b.IdKasy
                && a.Nazwa == b.Nazwa
                && a.Opis == b.Opis
                && a.Symbol == b.Symbol)
                return true;

            return false;
        }

        public static bool operator !=(Kasa a, Kasa b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // A database null counts as no register and returns false before the cast below is
            // tried.
            if (obj == System.DBNull.Value)
                return false;
            // An object that is not a Kasa makes this cast throw InvalidCastException. Two
            // registers with the same IdKasy but different names are equal here, though == returns
            // false for them.
            return this.m_id == ((Kasa)obj).IdKasy;
        }
    }
}
