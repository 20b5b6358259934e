/*
 * Holds one report entry for a change to a price list (cennik) within a synchronization run,
 * identified by SyncId. It is a mutable record: each property only reads or writes its private
 * field. The parameterless constructor leaves every field at its default, so RodzajZmiany starts
 * as dodany and both percentages start as null. The full constructor fills every field except the
 * entry's own identifier, so callers must set Id separately.
 */
namespace Forest.Synchronizacja.Wspolne
{
    public class SyncRaport_Cenniki_Wpis
    {
        /// <summary>
        /// The members take the values 0, 1 and 2 in declaration order, so a stored 1 converts back
        /// to usuniety and a default-initialized entry reads as dodany.
        /// </summary>
        public enum RodzajZmianyCennika { dodany, usuniety, zmienionyProcent };

        private int m_id;
        public int Id
        {
            get { return this.m_id; }
            set { this.m_id = value; }
        }

        private int m_syncId;
        public int SyncId
        {
            get { return this.m_syncId; }
            set { this.m_syncId = value; }
        }

        private int m_cennikId;
        public int CennikId
        {
            get { return this.m_cennikId; }
            set { this.m_cennikId = value; }
        }

        private string m_cennikNazwa;
        public string CennikNazwa
        {
            get { return this.m_cennikNazwa; }
            set { this.m_cennikNazwa = value; }
        }

        private SyncRaport_Cenniki_Wpis.RodzajZmianyCennika m_rodzajZmiany;
        public SyncRaport_Cenniki_Wpis.RodzajZmianyCennika RodzajZmiany
        {
            get { return this.m_rodzajZmiany; }
            set { this.m_rodzajZmiany = value; }
        }

        /// <summary>
        /// Both percentages are nullable, so either one may be absent. Nothing in this class ties
        /// which of them is set to the value of RodzajZmiany.
        /// </summary>
        private decimal? m_staryProcent;
        public decimal? StaryProcent
        {
            get { return this.m_staryProcent; }
            set { this.m_staryProcent = value; }
        }

        private decimal? m_nowyProcent;
        public decimal? NowyProcent
        {
            get { return this.m_nowyProcent; }
            set { this.m_nowyProcent = value; }
        }

        private SyncStatusEnum m_status;
        public SyncStatusEnum Status
        {
            get { return this.m_status; }
            set { this.m_status = value; }
        }

        private string m_uwagi;
        public string Uwagi
        {
            get { return this.m_uwagi; }
            set { this.m_uwagi = value; }
        }


        public SyncRaport_Cenniki_Wpis() { }

        /// <summary>
        /// Copies each argument into the field of the same meaning. m_id is not assigned, so Id
        /// reads 0 until it is set.
        /// </summary>
        public SyncRaport_Cenniki_Wpis(int syncId, int cennikId, string cennikNazwa, SyncRaport_Cenniki_Wpis.RodzajZmianyCennika rodzajZmiany, decimal? staryProcent, decimal? nowyProcent, SyncStatusEnum status, string uwagi)
        {
            this.m_syncId = syncId;
            this.m_cennikId = cennikId;
            this.m_cennikNazwa = cennikNazwa;
            this.m_rodzajZmiany = rodzajZmiany;
            this.m_staryProcent = staryProcent;
            this.m_nowyProcent = nowyProcent;
            this.m_status = status;
            this.m_uwagi = uwagi;
        }
    }
}
