/*
 * A serializable price list record: id, parent id, currency, validity dates, description, main
 * flag, group, promotion discount and a list of prices. Besides plain construction, one
 * constructor derives a promotion price list from a promotion and a parent list. Identity rests on
 * the id alone: Equals, F_zwrocId and CompareTo all use it. Dowolny is one shared placeholder with
 * id -1, created on first read.
 */
using System;
using System.Collections.Generic;
using Forest.Urzadzenia.ObiektyUstawien;
using Forest.Urzadzenia;


namespace Forest.Obiekty
{
    [Serializable]
    public class Cennik : ITypizowany, MiviNor.IIdentyfikowalny, IComparable
    {
       
        private int m_id;
        private int m_nadrzedny;
        private String m_waluta;
        private DateTime m_dataOd;
        private DateTime m_dataDo;
        private String m_opis;
        private Boolean m_Glowny;
        private int m_grupaPd;
        private decimal m_rabatPromocji;
        private bool m_czyZbytDuzoDanych = false;
        /// <summary>
        /// Stays null until ListaCen is assigned, so readers of ListaCen must expect null.
        /// </summary>
        private List<Cena> m_listaCen= null;
        public List<Cena> ListaCen {
            get {
                return m_listaCen;
            }

            set {
                m_listaCen = value;
            }
        }

        public Boolean Glowny 
        {
            get { return m_Glowny; }
            set { m_Glowny = value; }
        }
        public int Id 
        {
            get { return m_id; }
            set { m_id = value; }
        }
        public int Nadrzedny
        {
            get { return m_nadrzedny; }
            set { m_nadrzedny = value; }
        }
        public String Waluta 
        {
            get { return m_waluta; }
            set { m_waluta = value; }
        }

        public DateTime DataOd
        {
            get { return m_dataOd; }
            set { m_dataOd = value; }
        }
        public DateTime DataDo
        {
            get { return m_dataDo; }
            set { m_dataDo = value; }
        }
        public int GrupaPd
        {
            get { return m_grupaPd; }
            set { m_grupaPd = value; }
        }
        public decimal RabatPromocji
        {
            get { return m_rabatPromocji; }
            set { m_rabatPromocji = value; }
        }
        public string Opis
        {
            get
            {
                return m_opis;
            }

            set
            {
                m_opis = value;
            }
        }

        public bool CzyZbytDuzoDanych
        {
            get
            {
                return m_czyZbytDuzoDanych;
            }

            set
            {
                m_czyZbytDuzoDanych = value;
            }
        }

        public Cennik() { }
        public Cennik(int id, string opis, bool glowny)
        {
            m_id = id;
            m_opis = opis;
            m_Glowny = glowny;
        }
        /// <summary>
        /// Takes description, group and discount from the promotion, and id and currency from the
        /// parent; dates and the price list keep their defaults. A null argument throws
        /// NullReferenceException when its properties are read.
        /// </summary>
        public Cennik(Cennik promocja, Cennik nadrzedny): this()
        {
            m_Glowny = false;
            m_opis = promocja.Opis;
            m_grupaPd = promocja.GrupaPd;
            m_rabatPromocji = promocja.RabatPromocji;
            m_nadrzedny = nadrzedny.Id;
            m_waluta = nadrzedny.Waluta;
        }

        public string NazwaTypu
        {
            get
            {
                return "cennik";
            }
        }
        public override string ToString()
        {
            // Example: Opis "Hurt", Glowny true, Waluta "PLN" gives "Hurt (Gł) [PLN]"; with no
            // currency the result keeps a trailing space, as in "Hurt ".
            return String.Format("{0}{1} {2}", m_opis, m_Glowny ? " (Gł)" : String.Empty, String.IsNullOrEmpty(m_waluta) ? String.Empty : String.Format("[{0}]", m_waluta));
        }

        private static Cennik m_dowolny = null;
        public static Cennik Dowolny
        {
            get
            {
                // Created on the first read; every later read returns that same instance, which is
                // distinguishable from stored lists by its id of -1.
                if (m_dowolny == null)
                    m_dowolny = new Cennik(-1, "(bieżący cennik)", false);
                return m_dowolny;
            }
        }

        /// <summary>
        /// True when both group and description match; the description comparison is ordinal and
        /// case-sensitive, and two null descriptions count as equal.
        /// </summary>
        public bool czyZPromocji( Cennik promocja)
        {
            return this.GrupaPd == promocja.GrupaPd && this.Opis == promocja.Opis;
        }
        /// <summary>
        /// True only when the promotion's discount differs from this one's, e.g. 5.00 against 7.50.
        /// </summary>
        public bool czyZmiana(Cennik promocja)
        {
            return this.RabatPromocji != promocja.RabatPromocji;
        }
        /// <summary>
        /// Any object that is not a Cennik gives false. GetHashCode is not overridden, so these
        /// objects do not key hash collections by id.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Cennik && m_id == ((Cennik)obj).m_id;
        }

        #region IIdentyfikowalny Members

        public int F_zwrocId()
        {
            return m_id;
        }

        #endregion

        public int CompareTo(object obj)
        {
            // Null or DBNull sorts this instance after it. Otherwise ids decide, e.g. id 3 against
            // id 7 gives a negative result. Any other type throws InvalidCastException.
            if (obj == null || obj == DBNull.Value) return 1;
            return m_id.CompareTo(((Cennik)obj).m_id);
        }
    }
}
