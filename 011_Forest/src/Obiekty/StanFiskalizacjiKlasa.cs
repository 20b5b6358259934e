/*
 * Pairs a fiscalization status with a message text, storing the two values without any logic.
 */
namespace Forest.Obiekty
{
    public class StanFiskalizacjiKlasa
    {
        /// <summary>
        /// Each member carries an explicit number, so reordering the members leaves their values
        /// unchanged.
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
            // Kinds that the code names besides the ones above.
            BlednaFiskalizacja = Blad,
            /// <summary>
            /// Values such as 17 and 23 have no member, yet an int cast to this enum can still hold
            /// them.
            /// </summary>
            BlednyTestowe = 18,
            BrakDostepnychDrukarek = 19,
            BrakWgrywaniaFirmware = 20,
            CzekajNaZgode = 21,
            DrivererrFM = 22,
            /// <summary>
            /// Members assigned from another member are aliases, as is BlednaFiskalizacja above.
            /// DrukarkaNiedostepna has the value 6, the same as UrzadzenieNiedostepne, and equals
            /// it in every comparison. A switch cannot list both as separate cases, and ToString on
            /// such a value may return either name.
            /// </summary>
            DrukarkaNiedostepna = UrzadzenieNiedostepne,
            DrukarkaOczekujeNaPotwierdzeniePonowienieWydruku = 24,
            DziesianowePozostalosci = 25,
            FXFskWysylBladWDobiePrzyFaktrzePustyNrUl = 26,
            FXFskWysylBladWDobiePrzyFaktrzeUlNumerDocelowyJestPusty = 27,
            Klient = 28,
            NieDotyczy = 29,
            NieUstawionoStanu = 30,
            NieWykonanoKomendy = 31,
            NieWymagana = 32,
            Nieokreslony = Nieznany,
            Niepoprawny = 34,
            NierwinnaAleTerazTak = 35,
            NieudanaPorazkaLaczenia = 36,
            OczekiwanieNaStanDrukarki = 37,
            OczekujeNaObsluge = Oczekuje,
            Ok = Zafiskalizowany,
            PoprawneTestowe = 40,
            PoziomBlokujacyKasy = 41,
            PoziomOstrzegajacyKasy = 42,
            RazWDobezCisza = 43,
            RazWDobezPomiedzy = 44,
            RazWDobezPomiedzyBrakKonfiguracji = 45,
            Sukces = Zafiskalizowany,
            TrwaFiskalizacja = Fiskalizowanie,
            WymaganaInterwencja = 48,
            ZaDuzaKwotaWKasie = 49,
        }

        /// <summary>
        /// Starts as Wylaczona, the enum's zero value, while m_komunikat starts null until it is
        /// set.
        /// </summary>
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
