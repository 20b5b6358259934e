/*
 * Holds one group of returnable packaging in the packaging balance: its id and name, and the
 * quantity and value received and issued. Groups sort by id alone.
 */
using System;

namespace Forest.Obiekty.BilansOpakowan
{
    public class OpakowaniaGrupa : IComparable
    {
        public int IdGrupy
        {
            get { return m_idGrupy; }
            set { m_idGrupy = value; }
        }
        private int m_idGrupy = 0;

        public String NazwaGrupy
        {
            get { return m_nazwaGrupy; }
            set { m_nazwaGrupy = value; }
        }
        private string m_nazwaGrupy = String.Empty;

        public decimal IloscPrzyjetych
        {
            get { return m_iloscPrzyjetych; }
            set { m_iloscPrzyjetych = value; }
        }
        private decimal m_iloscPrzyjetych = 0;

        public decimal WartoscPrzyjetych
        {
            get { return m_wartoscPrzyjetych; }
            set { m_wartoscPrzyjetych = value; }
        }
        private decimal m_wartoscPrzyjetych = 0;

        public decimal IloscWydanych
        {
            get { return m_iloscWydanych; }
            set { m_iloscWydanych = value; }
        }
        private decimal m_iloscWydanych = 0;

        public decimal WartoscWydanych
        {
            get { return m_wartoscWydanych; }
            set { m_wartoscWydanych = value; }
        }
        private decimal m_wartoscWydanych = 0;

        /// <summary>
        /// Porównuje obiekt z instancją bierzącą.
        /// </summary>
        /// <param name="obj">Obiekt porównywany z instancją.</param>
        /// <returns>Wartość porównania.</returns>
		public int CompareTo(object obj)
        {
            // A null or DBNull argument counts as smaller, so such entries sort ahead of real
            // groups. Any other object is cast to OpakowaniaGrupa, and an argument of another type
            // throws InvalidCastException.
            if (obj == null || obj == DBNull.Value)
                return 1;
            else
            {
                // Order depends on IdGrupy alone. Group 3 against group 7 gives a negative result
                // whatever the names or amounts, and two groups with the same id compare as 0.
                return this.m_idGrupy.CompareTo(((OpakowaniaGrupa)obj).IdGrupy);
            }
        }
    }
}
