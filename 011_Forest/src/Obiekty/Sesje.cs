/*
 * Holds two plain data classes that Sesja keeps in lists. The first is a break with a start time
 * and an optional return time. The second, PobranieKasowe, is a record with an amount, a payment
 * form, a requester, an optional till id and a factor.
 */
using System;

namespace Forest.Obiekty
{
    public class PrzerwySesji
    {
        #region private members

        private DateTime m_dataWyjscia;
        /// <summary>
        /// Null while no return time is recorded.
        /// </summary>
        private DateTime? m_dataPowrotu;

        #endregion

        #region public members

        public DateTime DataWyjscia
        {
            set { m_dataWyjscia = value; }
            get { return m_dataWyjscia; }
        }
        public DateTime? DataPowrotu
        {
            set { m_dataPowrotu = value; }
            get { return m_dataPowrotu; }
        }
        #endregion
    }

    public class PobranieKasowe : IComparable
    {
        #region members
        private string m_uwagi;
        private string m_zlecajacy;
        private int m_zlecajacyId = 0;
        private string m_formaPlatnosci;
        private decimal m_kwota;
        private DateTime m_dataPobrania;
        private int? idKasy;
        /// <summary>
        /// Starts at 1, so a record whose factor is never assigned carries 1 rather than 0.
        /// </summary>
        private decimal m_przelicznik = 1;
        #endregion

        #region public members
        public string Uwagi
        {
            get { return m_uwagi; }
            set { m_uwagi = value; }
        }
        public int ZlecajacyId
        {
            get { return m_zlecajacyId; }
            set { m_zlecajacyId = value; }
        }
        public string Zlecajacy
        {
            get { return m_zlecajacy; }
            set { m_zlecajacy = value; }
        }
        public string FormaPlatnosci
        {
            get { return m_formaPlatnosci; }
            set { m_formaPlatnosci = value; }
        }
        public decimal Kwota
        {
            get { return m_kwota; }
            set { m_kwota = value; }
        }
        public DateTime DataPobrania
        {
            get { return m_dataPobrania; }
            set { m_dataPobrania = value; }
        }

        public int? IdKasy
        {
            get { return idKasy; }
            set { idKasy = value; }
        }

        public decimal Przelicznik
        {
            get { return m_przelicznik; }
            set { m_przelicznik = value; }
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Null and DBNull.Value compare as smaller. Otherwise records order by ZlecajacyId
        /// ascending, so records from one requester compare equal whatever their amount or date.
        /// </summary>
        public int CompareTo(object obj)
        {
            if ((obj == null) || (obj == DBNull.Value))
            {
                return 1;
            }
            PobranieKasowe pk = (PobranieKasowe)obj;
            return this.m_zlecajacyId.CompareTo(pk.m_zlecajacyId);
        }
        #endregion
    }
}
