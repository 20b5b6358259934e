/*
 * Holds the totals of a packaging balance: quantity and value issued and received. The totals are
 * filled through the constructor, through the setters, or by copying another summary in place.
 */
namespace Forest.Obiekty.BilansOpakowan
{
    public class PodsumowanieBilansu
    {
        private decimal m_iloscWydanych = 0;
        private decimal m_iloscPrzyjetych = 0;
        private decimal m_wartoscWydanych = 0;
        private decimal m_wartoscPrzyjetych = 0;

        public PodsumowanieBilansu()
        {
            m_wartoscPrzyjetych = m_iloscWydanych = m_iloscPrzyjetych = m_wartoscWydanych = 0.0M;
        }
        /// <summary>
        /// Parameters come in this order: issued quantity, received quantity, issued value,
        /// received value. This differs from the order of the assignments below, so passing
        /// arguments in the wrong order swaps the totals.
        /// </summary>
        public PodsumowanieBilansu(decimal iloscWydanych, decimal iloscPrzyjetych, decimal wartoscWydanych, decimal wartoscPrzyjetych)
        {
            m_iloscPrzyjetych = iloscPrzyjetych;
            m_iloscWydanych = iloscWydanych;
            m_wartoscPrzyjetych = wartoscPrzyjetych;
            m_wartoscWydanych = wartoscWydanych;
        }

        public decimal IloscWydanych
        {
            get { return m_iloscWydanych; }
            set { m_iloscWydanych = value; }
        }

        public decimal WartoscWydanych
        {
            get { return m_wartoscWydanych; }
            set { m_wartoscWydanych = value; }
        }

        public decimal IloscPrzyjetych
        {
            get { return m_iloscPrzyjetych; }
            set { m_iloscPrzyjetych = value; }
        }

        public decimal WartoscPrzyjetych
        {
            get { return m_wartoscPrzyjetych; }
            set { m_wartoscPrzyjetych = value; }
        }

        /// <summary>
        /// Overwrites all four totals of this instance from another one, so every holder of a
        /// reference to this object sees the new figures. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public void PobierzWartosci(PodsumowanieBilansu nowy)
        {
            m_iloscPrzyjetych = nowy.m_iloscPrzyjetych;
            m_wartoscPrzyjetych = nowy.m_wartoscPrzyjetych;
            m_iloscWydanych = nowy.m_iloscWydanych;
            m_wartoscWydanych = nowy.m_wartoscWydanych;
        }
    }
}
