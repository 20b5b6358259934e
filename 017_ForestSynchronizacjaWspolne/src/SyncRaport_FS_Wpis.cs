namespace Forest.Synchronizacja.Wspolne
{
    /// <summary>
    /// One report entry for a document of this kind, linked to its report through SyncId.
    /// </summary>
    public class SyncRaport_FS_Wpis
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
        /// Id dokumentu, którego dotyczy wpis
        /// </summary>
        private int m_dokumentId;
        /// <summary>
        /// Numer dokumentu, którego dotyczy wpis
        /// </summary>
        private string m_dokumentNumer;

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
        /// Id dokumentu, którego dotyczy wpis
        /// </summary>
        public int DokumentId
        {
            get { return m_dokumentId; }
            set { m_dokumentId = value; }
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
        /// <summary>
        /// Leaves all fields at their defaults, including an Id of 0.
        /// </summary>
        public SyncRaport_FS_Wpis()
        {
        }

        /// <summary>
        /// Id is left at 0 here and must be assigned separately.
        /// </summary>
        public SyncRaport_FS_Wpis(int syncId, int dokId, string dokNumer, SyncStatusEnum status, string uwagi = null)
        {
            m_syncId = syncId;
            m_dokumentId = dokId;
            m_dokumentNumer = dokNumer;
            m_status = status;
            m_uwagi = uwagi;
        }
    }
}
