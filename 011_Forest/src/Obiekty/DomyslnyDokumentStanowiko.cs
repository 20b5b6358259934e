/*
 * Holds, for one workstation, its network name and POS name with the default document type. It
 * also defines a combo-box entry that pairs a display name with a TypDokumentuPustyEnum value. All
 * fields are set in the constructors and stay changeable through the properties.
 */
namespace Forest.Obiekty
{
    public class DomyslnyDokumentStanowisko
    {
        private string nazwaSieciowa;
        private string nazwaPOS;
        private TypDokumentuPustyEnum domTypDokumentu;

        public DomyslnyDokumentStanowisko(string _nazwaSieciowa, string _nazwaPOS, TypDokumentuPustyEnum _domTypDokumentu)
        {
            nazwaSieciowa = _nazwaSieciowa;
            nazwaPOS = _nazwaPOS;
            domTypDokumentu = _domTypDokumentu;
        }

        public string NazwaSieciowa
        {
            get { return nazwaSieciowa; }
            set { nazwaSieciowa = value; }
        }

        public string NazwaPOS
        {
            get { return nazwaPOS; }
            set { nazwaPOS = value; }
        }

        public TypDokumentuPustyEnum DomyslnyDokument
        {
            get { return domTypDokumentu; }
            set { domTypDokumentu = value; }
        }
    }

    /// <summary>
    /// This is a struct, so an item copied out of a list or combo box is a separate value, and
    /// setting a property on that copy leaves the stored item unchanged.
    /// </summary>
    public struct DomyslnyDokument_ComboBoxItem
    {
        string wyswietlanaNazwa;
        TypDokumentuPustyEnum przechowywanaWartosc;

        public DomyslnyDokument_ComboBoxItem(string nazwa, TypDokumentuPustyEnum wartosc)
        {
            wyswietlanaNazwa = nazwa;
            przechowywanaWartosc = wartosc;
        }

        public string WyswietlanaNazwa
        {
            get { return wyswietlanaNazwa; }
            set { wyswietlanaNazwa = value; }
        }

        public TypDokumentuPustyEnum PrzechowywanaWartosc
        {
            get { return przechowywanaWartosc; }
            set { przechowywanaWartosc = value; }
        }
    }

}
