using System;

namespace Forest.Obiekty
{
    /// <summary>
    /// One payment or withdrawal form line in a cash balance, with its amount both in its own
    /// currency and in the main currency.
    /// </summary>
    public class FormaBilansu : ITypizowany
    {
        #region Pola prywatne

        // Identyfikator.
        private Int32 m_id;
        // Nazwa płatności/pobrania.
        private String m_nazwaPlatnosci;
        // Waluta.
        private String m_waluta;
        // Kwota wyrażona w walucie.
        private Decimal m_kwota;
        // Waluta główna.
        private String m_walutaGlowna;
        // Kwota wyrażona w walucie głównej.
        private Decimal m_kwotaWGlownej;

        #endregion
        #region Właściwości
        
        /// <summary> Identyfikator. </summary>
        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary> Nazwa płatności/pobrania. </summary>
        public String NazwaPlatnosci
        {
            get { return m_nazwaPlatnosci; }
            set { m_nazwaPlatnosci = value; }
        }

        /// <summary> Kod waluty. </summary>
        public String Waluta
        {
            get { return m_waluta; }
            set { m_waluta = value; }
        }

        /// <summary> Kwota wyrażona w walucie. </summary>
        public Decimal Kwota
        {
            get { return m_kwota; }
            set { m_kwota = value; }
        }

        /// <summary> Waluta główna. </summary>
        public String WalutaGlowna
        {
            get { return m_walutaGlowna; }
            set { m_walutaGlowna = value; }
        }

        /// <summary> Kwota wyrażona w walucie głównej. </summary>
        public Decimal KwotaWGlownej
        {
            get { return m_kwotaWGlownej; }
            set { m_kwotaWGlownej = value; }
        }
        
        /// <summary> Zwraca typ obiektu. </summary>
        public string NazwaTypu
        {
            get { return "bilans"; }
        }

        #endregion
    }
}
