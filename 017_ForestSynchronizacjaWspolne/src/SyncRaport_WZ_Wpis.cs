using System;

namespace Forest.Synchronizacja.Wspolne
{
    /// <summary>
    /// One report entry for a WZ document, holding the customer and issue date, linked to its
    /// report through SyncId.
    /// </summary>
    public class SyncRaport_WZ_Wpis
    {
        /// <summary>
        /// Id danego wpisu
        /// </summary>
        private int m_id;
        /// <summary>
        /// Id raportu z którym wpis jest powiązany
        /// </summary>
        private int m_syncId;
        /// <summary>
        /// Numer dokumentu, którego dotyczy wpis
        /// </summary>
        private string m_dokumentNumer;
        /// <summary>
        /// Id kontrahenta, który otrzymal towar
        /// </summary>
        private int m_kontrahentId;
        /// <summary>
        /// Nazwa kontrahenta, który otrzymał towar
        /// </summary>
        private string m_kontrahentNazwa;
        /// <summary>
        /// Data wystawienia dokumentu WZ
        /// </summary>
        private System.DateTime m_data;
        /// <summary>
        /// Status wpsisu (czy wysłany poprawnie)
        /// </summary>
        private SyncStatusEnum m_status;
        /// <summary>
        /// Dodatkowe uwagi (najprawdopodobniej błedy)
        /// </summary>
        private string m_uwagi;

        /// <summary>
        /// Id danego wpisu
        /// </summary>
        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }
        /// <summary>
        /// Id raportu z którym wpis jest powiązany
        /// </summary>
        public int SyncId
        {
            get { return m_syncId; }
            set { m_syncId = value; }
        }
        /// <summary>
        /// Numer dokumentu, którego dotyczy wpis
        /// </summary>
        public string DokumentNumer
        {
            get { return m_dokumentNumer; }
            set { m_dokumentNumer = value; }
        }
        /// <summary>
        /// Id kontrahenta, który otrzymal towar
        /// </summary>
        public int KontrahentId
        {
            get { return m_kontrahentId; }
            set { m_kontrahentId = value; }
        }
        /// <summary>
        /// Nazwa kontrahenta, który otrzymał towar
        /// </summary>
        public string KontrahentNazwa
        {
            get { return m_kontrahentNazwa; }
            set { m_kontrahentNazwa = value; }
        }
        /// <summary>
        /// Data wystawienia dokumentu WZ
        /// </summary>
        public System.DateTime Data
        {
            get { return m_data; }
            set { m_data = value; }
        }

        /// <summary>
        /// Status wpisu (czy wysłany poprawnie)
        /// </summary>
        public SyncStatusEnum Status
        {
            get { return m_status; }
            set { m_status = value; }
        }
        /// <summary>
        /// Dodatkowe uwagi (najprawdopodobniej błedy)
        /// </summary>
        public string Uwagi
        {
            get { return m_uwagi; }
            set { m_uwagi = value; }
        }   

        public SyncRaport_WZ_Wpis()
        {
        }

        /// <summary>
        /// Id is left at 0 here and must be assigned separately.
        /// </summary>
        public SyncRaport_WZ_Wpis(int syncId, string dokNumer, int khId, string khNazwa, System.DateTime data, SyncStatusEnum status, string uwagi)
        {
            m_syncId = syncId;
            m_kontrahentId = khId;
            m_kontrahentNazwa = khNazwa;
            m_dokumentNumer = dokNumer;
            m_status = status;
            m_uwagi = uwagi;
            m_data = data;
        }
    }
}
