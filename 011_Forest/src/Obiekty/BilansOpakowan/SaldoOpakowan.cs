/*
 * Holds the packaging balance for one direction: a numeric issue/receipt code, its display text,
 * and the quantity and value. Every member is freely settable, with no checks.
 */
using System;

namespace Forest.Obiekty.BilansOpakowan
{
    public class SaldoOpakowan
    {
        private int m_wydaniePrzyjecie;

        public int WydaniePrzyjecie
        {
            get { return m_wydaniePrzyjecie; }
            set { m_wydaniePrzyjecie = value; }
        }

        /// <summary>
        /// The text starts empty rather than null. Nothing here keeps it in step with the numeric
        /// code.
        /// </summary>
        private string m_wydaniePrzyjecieTekst = String.Empty;

        public string WydaniePrzyjecieTekst
        {
            get { return m_wydaniePrzyjecieTekst; }
            set { m_wydaniePrzyjecieTekst = value; }
        }

        private decimal m_ilosc;

        public decimal Ilosc
        {
            get { return m_ilosc; }
            set { m_ilosc = value; }
        }

        private decimal m_wartosc;

        public decimal Wartosc
        {
            get { return m_wartosc; }
            set { m_wartosc = value; }
        }
    }
}
