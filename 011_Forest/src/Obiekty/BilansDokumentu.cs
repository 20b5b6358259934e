using System;

namespace Forest.Obiekty
{
    /// <summary>
    /// Summary of one sales document type within a session: how many documents there were and their
    /// total value, in the document currency and in the main currency.
    /// </summary>
    public class BilansDokumentu
    {
        #region Pola prywatne

        // Numer typu.
        private Int32 m_typ;
        // Nazwa typu dokumentu.
        private String m_nazwaDokumentu;
        // Ilość dokumentów danego typu.
        private Int32 m_iloscDokumentow;
        // Waluta.
        private String m_waluta;
        // Wartość z dokumentów.
        private Decimal m_wartosc;
        // Waluta główna.
        private String m_walutaGlowna;
        // Wartość wyrażona w walucie głównej.
        private Decimal m_wartoscWGlownej;

        #endregion
        #region Właściwości
        
        /// <summary> Numer typu. </summary>
        public int Typ
        {
            get { return m_typ; }
            set { m_typ = value; }
        }

        /// <summary> Nazwa dokumentu. </summary>
        public String NazwaDokumentu
        {
            get { return m_nazwaDokumentu; }
            set { m_nazwaDokumentu = value; }
        }

        /// <summary> Ilość dokumentów danego typu. </summary>
        public Int32 IloscDokumentow
        {
            get { return m_iloscDokumentow; }
            set { m_iloscDokumentow = value; }
        }

        /// <summary> Kod waluty. </summary>
        public String Waluta
        {
            get { return m_waluta; }
            set { m_waluta = value; }
        }

        /// <summary> Wartość wyrażona w walucie. </summary>
        public Decimal Wartosc
        {
            get { return m_wartosc; }
            set { m_wartosc = value; }
        }

        /// <summary> Waluta główna. </summary>
        public String WalutaGlowna
        {
            get { return m_walutaGlowna; }
            set { m_walutaGlowna = value; }
        }

        /// <summary> Wartość wyrażona w walucie głównej. </summary>
        public decimal WartoscWGlownej
        {
            get { return m_wartoscWGlownej; }
            set { m_wartoscWGlownej = value; }
        }

        #endregion
    }
}
