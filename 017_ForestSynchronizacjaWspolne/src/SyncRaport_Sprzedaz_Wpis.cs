namespace Forest.Synchronizacja.Wspolne
{
    /// <summary>
    /// One report entry for a single exported sales document, linked to its report through SyncId.
    /// </summary>
    public class SyncRaport_Sprzedaz_Wpis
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
        /// Numer zewnętrzny dokumentu, jeżeli ma być wysyłany w CSV
        /// </summary>
        private string m_dokumentNumerZewn;
        /// <summary>
        /// Typ dokumentu
        /// </summary>
        private TypDokumentuEnum m_TypDokumentu;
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
        /// Numer zewnętrzny dokumentu, jeżeli ma być wysyłany w CSV
        /// </summary>
        public string DokumentNumerZewn
        {
            get { return m_dokumentNumerZewn; }
            set { m_dokumentNumerZewn = value; }
        }
        /// <summary>
        /// Typ dokumentu
        /// </summary>
        public TypDokumentuEnum TypDokumentu
        {
            get { return m_TypDokumentu; }
            set { m_TypDokumentu = value; }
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
        /// Id is left at 0 here and must be assigned separately.
        /// </summary>
        public SyncRaport_Sprzedaz_Wpis(int syncId, int dokId, string dokNumer, string dokNumerZewn, TypDokumentuEnum typDokumentu, SyncStatusEnum status, string uwagi)
        {
            m_syncId = syncId;
            m_dokumentId = dokId;
            m_dokumentNumer = dokNumer;
            m_dokumentNumerZewn = dokNumerZewn;
            m_TypDokumentu = typDokumentu;
            m_status = status;
            m_uwagi = uwagi;
        }
        /// <summary>
        /// The values are numbered 0, 1 and 2 in declaration order. Reordering them changes what
        /// any stored number means.
        /// </summary>
        public enum TypDokumentuEnum
        {
            Paragon,
            Faktura,
            WydanieMagazynowe
        }
    }
}
