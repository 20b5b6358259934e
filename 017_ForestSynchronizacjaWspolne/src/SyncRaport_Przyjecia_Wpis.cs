/*
 * Holds one report entry for a received document in a synchronization run. It stores the
 * document's optional id and number, a second number in ZwrotNumer, a direction, a status and an
 * error text. Properties pass values straight to the fields declared together above them. The full
 * constructor sets every field except Id.
 */
namespace Forest.Synchronizacja.Wspolne
{
    public class SyncRaport_Przyjecia_Wpis
    {
        /// <summary>
        /// import is 0 and eksport is 1. PZ equals import and Przyjecie equals eksport, so these
        /// names are interchangeable in comparisons. A default entry reads as both import and PZ.
        /// </summary>
        public enum PrzyjeciaSyncEnum { import, eksport,
        // Kinds that the code names besides the ones above.
        PZ = import,
        Przyjecie = eksport,
    };

        private int m_id;
        private int m_syncId;
        private int? m_DokumentFstId;
        private string m_DokumentNumer;
        /// <summary>
        /// ZwrotNumer is stored beside DokumentNumer as a second number with no id of its own.
        /// </summary>
        private string m_ZwrotNumer;
        private SyncRaport_Przyjecia_Wpis.PrzyjeciaSyncEnum m_RodzajSync;
        private string m_blad;
        private SyncStatusEnum m_status;

        public int Id
        {
            get { return this.m_id; }
            set { this.m_id = value; }
        }

        public int? DokumentFstId
        {
            get { return this.m_DokumentFstId; }
            set { this.m_DokumentFstId = value; }
        }

        public int SyncId
        {
            get { return this.m_syncId; }
            set { this.m_syncId = value; }
        }

        public string DokumentNumer
        {
            get { return this.m_DokumentNumer; }
            set { this.m_DokumentNumer = value; }
        }

        public string ZwrotNumer
        {
            get { return this.m_ZwrotNumer; }
            set { this.m_ZwrotNumer = value; }
        }

        public SyncRaport_Przyjecia_Wpis.PrzyjeciaSyncEnum RodzajSynchr
        {
            get { return this.m_RodzajSync; }
            set { this.m_RodzajSync = value; }
        }

        public string Blad
        {
            get { return this.m_blad; }
            set { this.m_blad = value; }
        }

        public SyncStatusEnum Status
        {
            get { return this.m_status; }
            set { this.m_status = value; }
        }


        public SyncRaport_Przyjecia_Wpis() { }

        /// <summary>
        /// Values from the przyjecie-named parameters land in DokumentFstId and DokumentNumer.
        /// status comes before rodzajSync and blad comes last, which differs from the order in the
        /// other report entries. Id is not set.
        /// </summary>
        public SyncRaport_Przyjecia_Wpis(int syncId, int? przyjecieFstId, string przyjecieNumer, string zwrotNumer, SyncStatusEnum status, SyncRaport_Przyjecia_Wpis.PrzyjeciaSyncEnum rodzajSync, string blad)
        {
            this.m_syncId = syncId;
            this.m_DokumentFstId = przyjecieFstId;
            this.m_DokumentNumer = przyjecieNumer;
            this.m_RodzajSync = rodzajSync;
            this.m_blad = blad;
            this.m_status = status;
            this.m_ZwrotNumer = zwrotNumer;
        }
    }
}
