/*
 * Plain data record for a product: its id, an optional external picture id, a change number, a
 * linked product id, an active flag and a modification date. The nullable ints stay null until
 * assigned, Aktywny starts false and DataModyfikacji starts at DateTime.MinValue; no member checks
 * the values or relates them to one another.
 */
using System;

namespace Forest.Obiekty
{
    public class TowarInfo
    {
        int m_id;

        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        int? m_ZdjecieIdZewn;

        public int? ZdjecieIdZewn
        {
            get { return m_ZdjecieIdZewn; }
            set { m_ZdjecieIdZewn = value; }
        }
        int? m_nrZmiany;

        public int? NrZmiany
        {
            get { return m_nrZmiany; }
            set { m_nrZmiany = value; }
        }
        int? m_twPowiazany;

        public int? TowarPowiazany
        {
            get { return m_twPowiazany; }
            set { m_twPowiazany = value; }
        }
        bool m_aktywny;

        public bool Aktywny
        {
            get { return m_aktywny; }
            set { m_aktywny = value; }
        }
        DateTime m_dataModyfikacji;

        public DateTime DataModyfikacji
        {
            get { return m_dataModyfikacji; }
            set { m_dataModyfikacji = value; }
        }

    }
}
