/*
 * Holds one report entry about a document handled in a synchronization run. It stores an optional
 * document id and number, an optional Kontrahent id and name, an optional date, a Zbiorczy flag, a
 * status and notes. The System namespace is imported only for DateTime. The full constructor sets
 * every field except Id.
 */
using System;

namespace Forest.Synchronizacja.Wspolne
{
    public class SyncRaport_PA_Wpis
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

        /// <summary>
        /// The document id is nullable, so an entry can still be written when only a number, or
        /// nothing, identifies the document.
        /// </summary>
        private int? m_dokumentId;
        public int? DokumentId
        {
            get { return this.m_dokumentId; }
            set { this.m_dokumentId = value; }
        }

        private string m_dokumentNumer;
        public string DokumentNumer
        {
            get { return this.m_dokumentNumer; }
            set { this.m_dokumentNumer = value; }
        }

        private int? m_kontrahentId;
        public int? KontrahentId
        {
            get { return this.m_kontrahentId; }
            set { this.m_kontrahentId = value; }
        }

        private string m_kontrahentNazwa;
        public string KontrahentNazwa
        {
            get { return this.m_kontrahentNazwa; }
            set { this.m_kontrahentNazwa = value; }
        }

        /// <summary>
        /// The date is nullable, so a parameterless-constructed entry has a null date rather than
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? m_data;
        public DateTime? Data
        {
            get { return this.m_data; }
            set { this.m_data = value; }
        }

        /// <summary>
        /// Zbiorczy is a plain bool with no null state, so an entry that never sets it reads false.
        /// </summary>
        private bool m_zbiorczy;
        public bool Zbiorczy
        {
            get { return this.m_zbiorczy; }
            set { this.m_zbiorczy = value; }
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


        public SyncRaport_PA_Wpis() { }

        /// <summary>
        /// Copies each argument into its matching field in parameter order. Id stays 0 until it is
        /// set.
        /// </summary>
        public SyncRaport_PA_Wpis(int syncId, int? dokId, string dokNumer, int? khId, string khNazwa, DateTime? data, bool zbiorczy, SyncStatusEnum status, string uwagi)
        {
            this.m_syncId = syncId;
            this.m_dokumentId = dokId;
            this.m_dokumentNumer = dokNumer;
            this.m_kontrahentId = khId;
            this.m_kontrahentNazwa = khNazwa;
            this.m_data = data;
            this.m_zbiorczy = zbiorczy;
            this.m_status = status;
            this.m_uwagi = uwagi;
        }
    }
}
