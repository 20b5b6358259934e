/*
 * Skrypt holds a title, an ordered list of blocks, a file name and a position in a queue, and
 * derives its block count from the list. DBSetUpMessageDelegate is a callback type that takes one
 * message string.
 */
using Forest.Common;
using Forest.Common.DB;
using Forest.Synchronizacja;
using log4net;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace SOSDataProvider
{
    #region Skrypty

    public class Skrypt
    {
        private string m_tytul;
        public string Tytul
        {
            get
            {
                return m_tytul;
            }

            set
            {
                m_tytul = value;
            }
        }

        /// <summary>
        /// The list is created up front, so IloscBlokow returns 0 on a new object; if the setter
        /// stores null, IloscBlokow throws NullReferenceException.
        /// </summary>
        private List<Blok> m_bloki = new List<Blok>();
        public List<Blok> Bloki
        {
            get
            {
                return m_bloki;
            }

            set
            {
                m_bloki = value;
            }
        }

        /// <summary>
        /// Computed from the current list on every read, so it always matches Bloki, including
        /// after the list is replaced.
        /// </summary>
        public int IloscBlokow
        {
            get
            {
                return m_bloki.Count;
            }
        }

        private string m_nazwaPliku;
        public string NazwaPliku
        {
            get
            {
                return m_nazwaPliku;
            }

            set
            {
                m_nazwaPliku = value;
            }
        }

        /// <summary>
        /// Holds an int with no checks, so zero, negative or duplicate positions are all accepted.
        /// </summary>
        private int m_numerWKolejce;
        public int NumerWKolejce
        {
            get
            {
                return m_numerWKolejce;
            }

            set
            {
                m_numerWKolejce = value;
            }
        }
    }

    /// <summary>
    /// Takes one string, so a handler receives only the message text and no sender or severity.
    /// </summary>
    public delegate void DBSetUpMessageDelegate(string message);

    #endregion
}
