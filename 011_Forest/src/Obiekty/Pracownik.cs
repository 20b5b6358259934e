/*
 * Holds an employee's id, first name and surname, builds a display name from them, and orders
 * instances by id.
 */
using MiviNor;
using System;

namespace Forest.Obiekty
{
    [Serializable]
    public class Pracownik : ITypizowany, MiviNor.IIdentyfikowalny, IComparable
    {
        #region Zmienne

        private int m_id;
        private int m_podmiotId = 0;
        private string m_imie;
        private string m_nazwisko;

        #endregion Zmienne

        #region Accessors

        public int Id
        {
            set { m_id = value; }
            get { return m_id; }
        }
        public string Imie
        {
            set { m_imie = value; }
            get { return m_imie; }
        }
        public string Nazwisko
        {
            set { m_nazwisko = value; }
            get { return m_nazwisko; }
        }
        /// <summary>
        /// With no first name, null or empty, returns the surname alone; otherwise returns the
        /// first name, one space and the surname.
        /// </summary>
        public string ImieNazwisko
        {
            get
            {
                if (m_imie != null && m_imie.Length > 0)
                    return string.Format("{0} {1}", m_imie, m_nazwisko);
                else
                    return m_nazwisko;
            }
        }

        #endregion Accessors

        public int F_zwrocId() { return this.m_id; }
        /// <summary>
        /// Sorts by Id ascending. obj must be a Pracownik, because the cast throws
        /// InvalidCastException otherwise.
        /// </summary>
        public int CompareTo(object obj)
        {
            Pracownik p = (Pracownik)obj;
            return this.m_id.CompareTo(p.m_id);
        }

        public string NazwaTypu
        {
            get { return "pracownik"; }
        }
    }
}
