/*
 * Holds one report entry for a Kontrahent record handled in a synchronization run. The entry
 * stores the record's symbol, akronim, name and optional id, together with the kind of
 * synchronization, a status and an error text. The nested enum gives several values more than one
 * name. The full constructor sets every field except Id.
 */
namespace Forest.Synchronizacja.Wspolne
{
    public class SyncRaport_Kontrahent_Wpis
    {
        /// <summary>
        /// The first five members take values 0 through 4. Aktualizacja is 5 and Eksport is 7, so 6
        /// has no name. Blokada equals Zablokowany (4) and Wstawienie equals Dodany_FST (0). As a
        /// result, Blokada == Zablokowany is true, ToString cannot tell which of the two names was
        /// assigned, and a switch with case labels for both names fails to compile as a duplicate
        /// case.
        /// </summary>
        public enum KontrahentSyncEnum { Dodany_FST, Dodany_SysZewn, Poprawiony_FST, Poprawiony_SysZewn, Zablokowany,
        // Kinds that the code names besides the ones above.
        Aktualizacja = 5,
        Blokada = Zablokowany,
        Eksport = 7,
        Wstawienie = Dodany_FST,
    };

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

        private string m_podmiotSymbol;
        public string PodmiotSymbol
        {
            get { return this.m_podmiotSymbol; }
            set { this.m_podmiotSymbol = value; }
        }

        private string m_podmiotAkronim;
        public string PodmiotAkronim
        {
            get { return this.m_podmiotAkronim; }
            set { this.m_podmiotAkronim = value; }
        }

        private string m_podmiotNazwa;
        public string PodmiotNazwa
        {
            get { return this.m_podmiotNazwa; }
            set { this.m_podmiotNazwa = value; }
        }

        /// <summary>
        /// This is the only nullable id on the entry, so an entry can name a record through its
        /// text fields alone.
        /// </summary>
        private int? m_podmiotFstId;
        public int? PodmiotFstId
        {
            get { return this.m_podmiotFstId; }
            set { this.m_podmiotFstId = value; }
        }

        private SyncRaport_Kontrahent_Wpis.KontrahentSyncEnum m_RodzajSync;
        public SyncRaport_Kontrahent_Wpis.KontrahentSyncEnum RodzajSynchr
        {
            get { return this.m_RodzajSync; }
            set { this.m_RodzajSync = value; }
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


        public SyncRaport_Kontrahent_Wpis() { }

        /// <summary>
        /// The arguments are ordered akronim, nazwa, symbol, and status comes before blad. Because
        /// neighbouring parameters share the same type, swapping any of them still compiles but
        /// stores the values in the wrong fields. Id is left at 0.
        /// </summary>
        public SyncRaport_Kontrahent_Wpis(int syncId, int? khFstId, string akronim, string nazwa, string symbol, SyncRaport_Kontrahent_Wpis.KontrahentSyncEnum typ, SyncStatusEnum status, string blad)
        {
            this.m_syncId = syncId;
            this.m_podmiotFstId = khFstId;
            this.m_podmiotAkronim = akronim;
            this.m_podmiotNazwa = nazwa;
            this.m_podmiotSymbol = symbol;
            this.m_RodzajSync = typ;
            this.m_blad = blad;
            this.m_status = status;
        }
    }
}
