/*
 * Holds one report entry for a user record handled in a synchronization run. It stores an optional
 * user id, the text in UzytkownikImieNazwisko, the kind of synchronization, a status and an error
 * text. The enum gives each of its three values a second name. The full constructor sets every
 * field except Id.
 */
namespace Forest.Synchronizacja.Wspolne
{
    public class SyncRaport_Uzytkownik_Wpis
    {
        /// <summary>
        /// Dodany is 0, Poprawiony is 1 and Zablokowany is 2. Each Pobieranie name below equals one
        /// of these, so PobieranieWSTAW == Dodany is true, and a switch cannot carry labels for
        /// both an alias and its base name.
        /// </summary>
        public enum UzytkownikSyncEnum { Dodany, Poprawiony, Zablokowany,
        // Kinds that the code names besides the ones above.
        PobieranieAKTUALIZACJA = Poprawiony,
        PobieranieWSTAW = Dodany,
        PobieranieZABLOKUJ = Zablokowany,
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

        private int? m_uzId;
        public int? UzytkownikId
        {
            get { return this.m_uzId; }
            set { this.m_uzId = value; }
        }

        private string m_uzImieNazwisko;
        public string UzytkownikImieNazwisko
        {
            get { return this.m_uzImieNazwisko; }
            set { this.m_uzImieNazwisko = value; }
        }

        private SyncRaport_Uzytkownik_Wpis.UzytkownikSyncEnum m_RodzajSync;
        public SyncRaport_Uzytkownik_Wpis.UzytkownikSyncEnum RodzajSynchr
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


        public SyncRaport_Uzytkownik_Wpis() { }

        /// <summary>
        /// The fields are assigned in a different order from the parameters. Each assignment is
        /// independent, so the order has no effect. Id is left at 0.
        /// </summary>
        public SyncRaport_Uzytkownik_Wpis(int syncId, int? uzId, string uzImieNazwisko, SyncRaport_Uzytkownik_Wpis.UzytkownikSyncEnum typ, SyncStatusEnum status, string blad)
        {
            this.m_syncId = syncId;
            this.m_RodzajSync = typ;
            this.m_status = status;
            this.m_blad = blad;
            this.m_uzId = uzId;
            this.m_uzImieNazwisko = uzImieNazwisko;
        }
    }
}
