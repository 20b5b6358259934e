/*
 * Holds the mutable state of a sale in progress: the current document, customer, product,
 * quantity, price, discounts, line description and a screenshot. It only stores these values;
 * nothing here checks them or keeps them consistent with one another.
 */
using System.Drawing;

namespace Forest.Obiekty
{
    public class StanSprzedazyDokumentu
    {
        Dokument m_biezacyDokument;
        
        Image m_zrzutEkranu;

        /// <summary>
        /// Quantity starts at 1 rather than 0.
        /// </summary>
        decimal m_biezacaIlosc = 1;
        Podmiot m_biezacyPodmiot;
        /// <summary>
        /// Price and both discounts are nullable and stay null until assigned, which keeps "not
        /// given" distinct from zero.
        /// </summary>
        decimal? m_biezacaCena;
        decimal? m_biezacyRabat;
        decimal? m_biezacyDokumentRabat;
        Towar m_biezacyTowar;
        public Dokument BiezacyDokument
        {
            get { return m_biezacyDokument; }
            set { m_biezacyDokument = value; }
        }

        public Image ZrzutEkranu
        {
            get { return m_zrzutEkranu; }
            set { m_zrzutEkranu = value; }
        }

        /// <summary>
        /// Exposed under the name BiezacyKlient, although the field holds a Podmiot.
        /// </summary>
        public Podmiot BiezacyKlient
        {
            get { return m_biezacyPodmiot; }
            set { m_biezacyPodmiot = value; }
        }

        public decimal BiezacaIlosc
        {
            get { return m_biezacaIlosc; }
            set { m_biezacaIlosc = value; }
        }

        public decimal? BiezacaCena
        {
            get { return m_biezacaCena; }
            set { m_biezacaCena = value; }
        }

        public decimal? BiezacyRabat
        {
            get { return m_biezacyRabat; }
            set { m_biezacyRabat = value; }
        }

        public decimal? BiezacyDokumentRabat
        {
            get { return m_biezacyDokumentRabat; }
            set { m_biezacyDokumentRabat = value; }
        }

        public Towar BiezacyTowar
        {
            get { return m_biezacyTowar; }
            set { m_biezacyTowar = value; }
        }

        string m_biezacyOpisPozycji;

        public string BiezacyOpisPozycji
        {
            get { return m_biezacyOpisPozycji; }
            set { m_biezacyOpisPozycji = value; }
        }
    }
}
