/*
 * Holds one stock row: symbol, name, quantity, unit and date, with a nullable id used both as its
 * identity and for ordering. The constructor sets both caption flags to false, and Pierwszy turns
 * both on.
 */
using System;
using MiviNor;

namespace Forest.Obiekty
{
    public class StanTowarow : IIdentyfikowalny, IComparable
    {
        private int? m_id;
        private String symbol;
        private String nazwa;
        private decimal ilosc;
        private String jednostka;
        private DateTime data;
        private bool podpisNazwa;
        private bool podpisSymbol;

        public bool PodpisNazwa
        {
            get { return podpisNazwa; }
            set { podpisNazwa = value; }
        }

        public bool PodpisSymbol
        {
            get { return podpisSymbol; }
            set { podpisSymbol = value; }
        }

        public String Symbol
        {
            get { return symbol; }
            set { symbol = value; }
        }

        public String Nazwa
        {
            get { return nazwa; }
            set { nazwa = value; }
        }

        public decimal Ilosc
        {
            get { return ilosc; }
            set { ilosc = value; }
        }

        public DateTime Data
        {
            get { return data; }
            set { data = value; }
        }

        public String Jednostka
        {
            get { return jednostka; }
            set { jednostka = value; }
        }

        public int? Id
        {
            get { return m_id; }
            set { m_id = value; }
        }


        /// <summary>
        /// Casting the nullable id throws InvalidOperationException when Id is null.
        /// </summary>
        public int F_zwrocId()
        {
            return (int) m_id;
        }

        /// <summary>
        /// Orders by Id; obj must be a StanTowarow, and a null Id on either side throws on the
        /// cast.
        /// </summary>
        public int CompareTo(object obj)
        {
            StanTowarow s2 = (StanTowarow) obj;
            return (((int) m_id).CompareTo((int) s2.Id));
        }

        public void Pierwszy()
        {
            PodpisSymbol = true;
            PodpisNazwa = true;
        }

        public StanTowarow(int m_id, String m_symbol, String m_nazwa, decimal m_ilosc, String m_jednostka,
            DateTime m_data)
        {
            Symbol = m_symbol;
            Nazwa = m_nazwa;
            Ilosc = m_ilosc;
            Jednostka = m_jednostka;
            Data = m_data;
            Id = m_id;
            PodpisNazwa = false;
            PodpisSymbol = false;
        }
    }
}
