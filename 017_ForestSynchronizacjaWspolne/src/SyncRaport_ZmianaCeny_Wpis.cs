/*
 * Holds one report entry for a price change of a single Towar within a single price list (cennik)
 * during a synchronization run. It stores the old and new price as optional decimals. Unlike the
 * other report entries shown, it has no status, error or notes field. The full constructor sets
 * every field except Id.
 */
namespace Forest.Synchronizacja.Wspolne
{
    public class SyncRaport_ZmianaCeny_Wpis
    {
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

        /// <summary>
        /// TowarId and CennikId are plain ints, so an entry cannot mark them absent. A
        /// parameterless-constructed entry holds 0 for both.
        /// </summary>
        private int m_towarId;
        public int TowarId
        {
            get { return this.m_towarId; }
            set { this.m_towarId = value; }
        }

        private string m_towarNazwa;
        public string TowarNazwa
        {
            get { return this.m_towarNazwa; }
            set { this.m_towarNazwa = value; }
        }

        /// <summary>
        /// Both prices are nullable, so an entry may lack either one. Nothing here compares the two
        /// prices or derives a difference from them.
        /// </summary>
        private decimal? m_staraCena;
        public decimal? StaraCena
        {
            get { return this.m_staraCena; }
            set { this.m_staraCena = value; }
        }

        private decimal? m_nowaCena;
        public decimal? NowaCena
        {
            get { return this.m_nowaCena; }
            set { this.m_nowaCena = value; }
        }

        public SyncRaport_ZmianaCeny_Wpis() { }

        /// <summary>
        /// Copies each argument into its matching field. Id stays 0 until it is set.
        /// </summary>
        public SyncRaport_ZmianaCeny_Wpis(int syncId, int cennikId, string cennikNazwa, int towarId, string towarNazwa, decimal? staraCena, decimal? nowaCena)
        {
            this.m_syncId = syncId;
            this.m_cennikId = cennikId;
            this.m_cennikNazwa = cennikNazwa;
            this.m_towarId = towarId;
            this.m_towarNazwa = towarNazwa;
            this.m_staraCena = staraCena;
            this.m_nowaCena = nowaCena;
        }
    }
}
