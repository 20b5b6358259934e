namespace Forest.Obiekty
{
    /// <summary>
    /// Fiscal printing outcome of a document: a status code plus an optional message text for the
    /// user or log.
    /// </summary>
    public class StanFiskalizacjiKlasa
    {
        /// <summary>
        /// Numeric values are given explicitly and may be stored or compared as integers, so
        /// existing numbers must not be reordered or reused; add new states at the end.
        /// </summary>
        public enum StanFiskalizacjiEnum
        {
            Wylaczona=0,
            Fiskalizowanie=1,
            Oczekuje=2,
            Zafiskalizowany=3,
            Blad=4,
            BladKrytyczny=5,
            UrzadzenieNiedostepne=6,
            Anulowany=7,
            Nieznany=8,
            BrakPapieru=9,
            NiewykonanyRaportDobowy=10,
            BladTransmisji=11,
            Pomijany=12,
            DrukarkaOffline=13,
            PonownaRezerwacjaNieudana=14,
            NiepoprawnyNIP=15,
            NiepoprawneDaneNabywcy=16,
        }

        private StanFiskalizacjiEnum m_stanFiskalizacji;
        private string m_komunikat;

        public StanFiskalizacjiEnum StanFiskalizacji 
        {
            get
            {
                return m_stanFiskalizacji;
            }
            set
            {
                m_stanFiskalizacji = value;
            }
        }
        public string Komunikat
        {
            get
            {
                return m_komunikat;
            }
            set
            {
                m_komunikat = value;
            }
        }
    }
}
