/*
 * Holds one report entry for a correction document (korekta) in a synchronization run. The entry
 * stores the correction's number, its optional id, a status, an error text and a direction. The
 * direction enum has extra names that alias its two base values. The full constructor sets every
 * field except Id.
 */
namespace Forest.Synchronizacja.Wspolne
{
    public class SyncRaport_Korekty_Wpis
    {

        /// <summary>
        /// import is 0 and eksport is 1. Eksport differs from eksport only in case and has the same
        /// value. InsERT_CyreRel and PrzyjmijWZ both equal import, so an entry set to PrzyjmijWZ
        /// compares equal to one set to import. A new entry's Kierunek also reads as import.
        /// </summary>
        public enum KierunekEnum { import, eksport,
        // The same values under the other names that the code uses.
        Eksport = eksport,
        // Kinds that the code names besides the ones above.
        InsERT_CyreRel = import,
        PrzyjmijWZ = import,
    };

        private int m_id;
        public int Id
        {
            get { return this.m_id; }
            set { this.m_id = value; }
        }

        private int? m_idKorektyFst;
        public int? IdKorektyFst
        {
            get { return this.m_idKorektyFst; }
            set { this.m_idKorektyFst = value; }
        }

        private int m_syncId;
        public int SyncId
        {
            get { return this.m_syncId; }
            set { this.m_syncId = value; }
        }

        private string m_numerKorekty;
        public string NumerKorekty
        {
            get { return this.m_numerKorekty; }
            set { this.m_numerKorekty = value; }
        }

        private string m_blad;
        public string Blad
        {
            get { return this.m_blad; }
            set { this.m_blad = value; }
        }

        private SyncStatusEnum m_status;
        public SyncStatusEnum Status
        {
            get { return this.m_status; }
            set { this.m_status = value; }
        }

        /// <summary>
        /// This is the only backing field in the class without the m_ prefix. The property below
        /// reads and writes it directly.
        /// </summary>
        private SyncRaport_Korekty_Wpis.KierunekEnum kierunek;

        public SyncRaport_Korekty_Wpis.KierunekEnum Kierunek
        {
            get { return kierunek; }
            set { kierunek = value; }
        }

        public SyncRaport_Korekty_Wpis() { }

        /// <summary>
        /// numerKorekty comes before idKorektyFst, the reverse of the property order. Id is left at
        /// 0.
        /// </summary>
        public SyncRaport_Korekty_Wpis(int syncId, string numerKorekty, int? idKorektyFst, SyncStatusEnum status, string blad, SyncRaport_Korekty_Wpis.KierunekEnum kierunek)
        {
            this.m_syncId = syncId;
            this.m_idKorektyFst = idKorektyFst;
            this.m_numerKorekty = numerKorekty;
            this.m_blad = blad;
            this.m_status = status;
            this.kierunek = kierunek;
        }
    }
}
