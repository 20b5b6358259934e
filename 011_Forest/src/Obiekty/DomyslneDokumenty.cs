/*
 * Keeps default document type choices: one per user and one per workstation, each keyed by an
 * integer database id, plus a single global default that starts as Paragon. The two static arrays
 * pair display texts with enum values for selection lists, and the global list leaves out Brak.
 * The Dodaj methods add entries and ignore an id already present. Entries are changed afterwards
 * through the objects held in the exposed dictionaries.
 */
using System.Collections.Generic;

namespace Forest.Obiekty
{
    public class DomyslneDokumenty
    {
        /// <summary>
        /// Selection list that includes Brak as its first entry; each item pairs the shown text
        /// with its enum value.
        /// </summary>
        public static DomyslnyDokument_ComboBoxItem[] ComboBox_ZrodloDanych = { new DomyslnyDokument_ComboBoxItem("Brak"                 , TypDokumentuPustyEnum.Brak),
                                                                                 new DomyslnyDokument_ComboBoxItem("Paragon"              , TypDokumentuPustyEnum.Paragon),
                                                                                 new DomyslnyDokument_ComboBoxItem("Faktura"              , TypDokumentuPustyEnum.Faktura),
                                                                                 new DomyslnyDokument_ComboBoxItem("Faktura uproszczona"  , TypDokumentuPustyEnum.FakturaUproszczona) };

        /// <summary>
        /// Same entries as ComboBox_ZrodloDanych without Brak, so a global default chosen from this
        /// list cannot be Brak.
        /// </summary>
        public static DomyslnyDokument_ComboBoxItem[] ComboBox_ZrodloDanychGlobalny = { new DomyslnyDokument_ComboBoxItem("Paragon"           , TypDokumentuPustyEnum.Paragon),
                                                                                        new DomyslnyDokument_ComboBoxItem("Faktura"           , TypDokumentuPustyEnum.Faktura),
                                                                                        new DomyslnyDokument_ComboBoxItem("Faktura uproszczona", TypDokumentuPustyEnum.FakturaUproszczona) };

        /// <summary>
        /// Maps a user's database id to that user's identity and default type; the id is held only
        /// as the key, not inside the value.
        /// </summary>
        private Dictionary<int, DomyslnyDokumentUzytkownik> dokumentyUzytkownikow;

        private Dictionary<int, DomyslnyDokumentStanowisko> dokumentyStanowisk;

        private TypDokumentuPustyEnum domyslnyDokumentGlobalny;

        public DomyslneDokumenty()
        {
            dokumentyUzytkownikow = new Dictionary<int, DomyslnyDokumentUzytkownik>();
            dokumentyStanowisk    = new Dictionary<int, DomyslnyDokumentStanowisko>();

            domyslnyDokumentGlobalny = TypDokumentuPustyEnum.Paragon;
        }

        /// <summary>
        /// Returns the live dictionary, so callers can read entries and change them in place.
        /// Adding through it skips the duplicate check of DodajDokumentUzytkownika, and
        /// Dictionary.Add on an existing key throws.
        /// </summary>
        public Dictionary<int, DomyslnyDokumentUzytkownik> DokumentyUzytkownikow
        {
            get
            {
                return dokumentyUzytkownikow;
            }
        }

        public Dictionary<int, DomyslnyDokumentStanowisko> DokumentyStanowisk
        {
            get
            {
                return dokumentyStanowisk;
            }
        }

        /// <summary>
        /// The setter accepts any enum value, Brak included, even though the global selection list
        /// does not offer it.
        /// </summary>
        public TypDokumentuPustyEnum DokumentGlobalny
        {
            get
            {
                return domyslnyDokumentGlobalny;
            }

            set
            {
                domyslnyDokumentGlobalny = value;
            }
        }

        public void DodajDokumentUzytkownika(int _dbId, string _identyfikator, string _imie, string _nazwisko, TypDokumentuPustyEnum _domTypDokumentu)
        {
            // A repeated id is ignored and the first entry kept: adding id 7 with Faktura and then
            // id 7 with Paragon leaves Faktura. To change a stored default, set DomyslnyDokument
            // on DokumentyUzytkownikow[7].
            if (!dokumentyUzytkownikow.ContainsKey(_dbId))
            {
                dokumentyUzytkownikow.Add(_dbId, new DomyslnyDokumentUzytkownik(_identyfikator, _imie, _nazwisko, _domTypDokumentu));
            }
        }

        public void DodajDokumentStanowiska(int _dbId, string _nazwaSieciowa, string _nazwaPOS, TypDokumentuPustyEnum _domTypDokumentu)
        {
            // Same first-wins rule for workstations, so a later call with a known id does not
            // update the stored names or type.
            if (!dokumentyStanowisk.ContainsKey(_dbId))
            {
                dokumentyStanowisk.Add(_dbId, new DomyslnyDokumentStanowisko( _nazwaSieciowa, _nazwaPOS, _domTypDokumentu));
            }
        }
    }

    /// <summary>
    /// Mutable record of one user's identifier, first name, last name and default document type;
    /// the strings are stored as given, with no null check.
    /// </summary>
    public class DomyslnyDokumentUzytkownik
    {
        private string identyfikator;
       
        private string imie;
       
        private string nazwisko;
       
        private TypDokumentuPustyEnum domTypDokumentu;

        public DomyslnyDokumentUzytkownik(string _identyfikator, string _imie, string _nazwisko, TypDokumentuPustyEnum _domTypDokumentu)
        {
            identyfikator  = _identyfikator;
            imie           = _imie;
            nazwisko       = _nazwisko;
            domTypDokumentu = _domTypDokumentu;
        }

        public string Identyfikator
        {
            get
            {
                return identyfikator;
            }

            set
            {
                identyfikator = value;
            }
        }

        public string Imie
        {
            get
            {
                return imie;
            }

            set
            {
                imie = value;
            }
        }

        public string Nazwisko
        {
            get
            {
                return nazwisko;
            }

            set
            {
                nazwisko = value;
            }
        }

        public TypDokumentuPustyEnum DomyslnyDokument
        {
            get
            {
                return domTypDokumentu;
            }

            set
            {
                domTypDokumentu = value;
            }
        }
    }
}
