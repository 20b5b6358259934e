/*
 * Holds one report entry that pairs a document referenced as PW with a document referenced as RW,
 * each by id and number, along with a status and notes for a synchronization run. All backing
 * fields are declared together at the top, and the properties pass values through unchanged. The
 * two constructors leave RW_Id at different starting values.
 */
namespace Forest.Synchronizacja.Wspolne
{
    public class SyncRaport_Inwentaryzacja_Wpis
    {
        private int m_id;
        private int m_syncId;
        private int m_PWid;
        private string m_PWnumer;
        private int m_RWid;
        private string m_RWnumer;
        private SyncStatusEnum m_status;
        private string m_uwagi;

        public int PW_Id
        {
            get { return this.m_PWid; }
            set { this.m_PWid = value; }
        }

        public string PW_Numer
        {
            get { return this.m_PWnumer; }
            set { this.m_PWnumer = value; }
        }

        public int RW_Id
        {
            get { return this.m_RWid; }
            set { this.m_RWid = value; }
        }

        public string RW_Numer
        {
            get { return this.m_RWnumer; }
            set { this.m_RWnumer = value; }
        }

        public SyncStatusEnum Status
        {
            get { return this.m_status; }
            set { this.m_status = value; }
        }

        public string Uwagi
        {
            get { return this.m_uwagi; }
            set { this.m_uwagi = value; }
        }

        public int Id
        {
            get { return this.m_id; }
            set { this.m_id = value; }
        }

        public int SyncId
        {
            get { return this.m_syncId; }
            set { this.m_syncId = value; }
        }

        public SyncRaport_Inwentaryzacja_Wpis() { }

        /// <summary>
        /// Id is not assigned here, so it stays 0 until set.
        /// </summary>
        public SyncRaport_Inwentaryzacja_Wpis(int syncId, int PWid, string PWnumer, string RWnumer, SyncStatusEnum status, string uwagi)
        {
            this.m_syncId = syncId;
            this.m_PWid = PWid;
            this.m_PWnumer = PWnumer;
            // The constructor receives an RW number but no RW id, so it stores -1 as the id. An
            // entry built with the parameterless constructor has RW_Id 0 instead, so a test for -1
            // only recognises entries built here.
            this.m_RWid = -1;
            this.m_RWnumer = RWnumer;
            this.m_status = status;
            this.m_uwagi = uwagi;
        }
    }
}
