/*
 * Holds one report entry for a Towar record handled in a synchronization run. It stores an
 * optional id, a symbol, a name, the kind of synchronization, a status and an optional error text.
 * The full constructor lets callers leave out the error and sets every field except Id.
 */
namespace Forest.Synchronizacja.Wspolne
{
    public class SyncRaport_Towar_Wpis
    {
        /// <summary>
        /// Dodany, Poprawiony and Zablokowany take the values 0, 1 and 2, so a default entry reads
        /// as Dodany.
        /// </summary>
        public enum TowarSyncEnum { Dodany, Poprawiony, Zablokowany };

        private int m_id;

        public int Id
        {
            get { return this.m_id; }
            set { this.m_id = value; }
        }
        /// <summary>
        /// Status reads and writes m_status, which is declared further down. C# does not depend on
        /// the order of members inside a class.
        /// </summary>
        public SyncStatusEnum Status
        {
            get { return this.m_status; }
            set { this.m_status = value; }
        }

        private int m_syncId;
        public int SyncId
        {
            get { return this.m_syncId; }
            set { this.m_syncId = value; }
        }

        private int? m_towarId;
        public int? TowarId
        {
            get { return this.m_towarId; }
            set { this.m_towarId = value; }
        }

        private string m_towarSymbol;
        public string TowarSymbol
        {
            get { return this.m_towarSymbol; }
            set { this.m_towarSymbol = value; }
        }

        private string m_towarNazwa;
        public string TowarNazwa
        {
            get { return this.m_towarNazwa; }
            set { this.m_towarNazwa = value; }
        }

        private SyncRaport_Towar_Wpis.TowarSyncEnum m_RodzajSync;
        public SyncRaport_Towar_Wpis.TowarSyncEnum RodzajSynchr
        {
            get { return this.m_RodzajSync; }
            set { this.m_RodzajSync = value; }
        }

        private SyncStatusEnum m_status;

        private string m_blad;
        public string Blad
        {
            get { return this.m_blad; }
            set { this.m_blad = value; }
        }


        public SyncRaport_Towar_Wpis() { }

        /// <summary>
        /// blad defaults to null, so entries without an error can be created with six arguments.
        /// twSymbol comes before twNazwa. Id is not set.
        /// </summary>
        public SyncRaport_Towar_Wpis(int syncId, int? twId, string twSymbol, string twNazwa, SyncRaport_Towar_Wpis.TowarSyncEnum typ, SyncStatusEnum status, string blad = null)
        {
            this.m_syncId = syncId;
            this.m_towarId = twId;
            this.m_towarNazwa = twNazwa;
            this.m_towarSymbol = twSymbol;
            this.m_RodzajSync = typ;
            this.m_status = status;
            this.m_blad = blad;
        }
    }
}
