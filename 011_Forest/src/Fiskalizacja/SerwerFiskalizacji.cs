using System;
using System.Collections.Generic;
using System.Linq;
using Forest.Fiskalizacja.Wspolne.StawkiVAT;

// The contract between the till and the fiscal printer service (reached over .NET remoting):
// the service's interface and the objects that travel to and from it.
namespace Forest.Fiskalizacja.Wspolne
{
    /// <summary>
    /// The fiscal printer service: reserving a printer, sending a receipt or invoice line by line
    /// or all at once (offline), the state of a task, reports and the printer's housekeeping.
    /// </summary>
    public interface ISerwerFiskalizacji
    {
        int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska);
        int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska, int idParagonu);
        int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska, int idParagonu, decimal wplaconaKwota);
        int FiskalizujOffline(IEnumerable<PozycjaOfflineDokumentuFiskalnego> listaPozycji, string nazwaUrzadzenia, string nazwaStanowiska, int idParagonu, decimal wplaconaKwota, DokumentFiskalny dokument);
        int RozpocznijFiskalizacje(int tokenRezerwacji, int idParagonu);
        int RozpocznijFiskalizacje(int tokenRezerwacji, int idParagonu, DokumentFiskalny dodatkoweLinie);
        void FiskalizujPozycje(IElementDokumentFiskalny pozycja, int idZadania);
        void StornoPozycji(IElementDokumentFiskalny pozycjaDokumentuFiskalnego, int idZadaniaOnline);
        void AnulujFiskalizacje(int idZadania);
        void ZakonczFiskalizacje(int idZadania);
        void ZakonczFiskalizacje(int idZadania, int idParagonu);
        void ZakonczFiskalizacje(int idZadania, int idParagonu, decimal wplaconaKwota);
        void ZakonczFiskalizacje(int idZadania, int idParagonu, decimal wplaconaKwota, NumerIdentNabywcyFiskalizacja nrIdNabywcy);
        int ZarezerwujUrzadzenie(string nazwaUrzadzenia, string nazwaStanowiska);
        void ZwolnijUrzadzenie(int tokenRezerwacji);
        int PrzejmijRezerwacje(string nazwaUrzadzenia, string nazwaStanowiska);
        int WykonajRaportDobowy(string nazwaUrzadzenia, string nazwaStanowiska);
        IList<ZadanieFiskalizacjiInfo> PobierzInformacjeOZadaniachFiskalizacji();
        StanFiskalizacjiClass SprawdzStanZadania(int idZadania);
        void ProgramujNaglowek(string nazwaUrzadzenia, IEnumerable<string> linieNaglowka, string nazwaStanowiska);
        void OtworzSzuflade(string nazwaUrzadzenia);
        bool PrzywrocPoBledzie(string nazwaUrzadzenia, string nazwaStanowiska);
        WynikPrzywracaniaPoBledzie PrzywrocPoBledzieEnum(string nazwaUrzadzenia, string nazwaStanowiska);
        bool TestujSerwer();
        bool TestujUrzadzenie(string nazwaUrzadzenia);
        void WyczyscKolejkeUrzadzenia(string nazwaUrzadzenia);
        void WznowPetleUrzadzen();
        string ZwrocNazweProtokolu(string nazwaUrzadzenia);
        bool TokenRezerwacjiUzywany(int tokenRezerwacji);
        bool ZadanieUzywane(int idZadania);
    }

    /// <summary>
    /// A line of a fiscal document (goods or returnable packaging).
    /// </summary>
    public interface IElementDokumentFiskalny
    {
    }

    /// <summary>
    /// A goods line: name, quantity, VAT rate, unit and the gross price before and after discount.
    /// </summary>
    [Serializable]
    public class TowarDokumentFiskalny : IElementDokumentFiskalny
    {
        public TowarDokumentFiskalny(string nazwa, decimal ilosc, AbstrakcyjnaStawkaVAT stawkaVAT, decimal cena, string jednostka, decimal cenaPoRabacie)
        {
            Nazwa = nazwa;
            Ilosc = ilosc;
            StawkaVAT = stawkaVAT;
            Cena = cena;
            Jednostka = jednostka;
            CenaPoRabacie = cenaPoRabacie;
        }

        public string Nazwa { get; private set; }
        public decimal Ilosc { get; private set; }
        public AbstrakcyjnaStawkaVAT StawkaVAT { get; private set; }
        public decimal Cena { get; private set; }
        public string Jednostka { get; private set; }
        public decimal CenaPoRabacie { get; private set; }
        public decimal Rabat { get { return Cena - CenaPoRabacie; } }

        /// <summary>
        /// The same line printed at the discounted price, with no discount.
        /// </summary>
        public TowarDokumentFiskalny PrzeliczCenePoRabacie()
        {
            return new TowarDokumentFiskalny(Nazwa, Ilosc, StawkaVAT, CenaPoRabacie, Jednostka, CenaPoRabacie);
        }
    }

    /// <summary>
    /// Returnable packaging: the product's id, the unit price and the number of pieces.
    /// </summary>
    [Serializable]
    public class OpakowanieDokumentFiskalny : IElementDokumentFiskalny
    {
        public OpakowanieDokumentFiskalny(string identyfikator, decimal cena, int ilosc)
        {
            Identyfikator = identyfikator;
            Cena = cena;
            Ilosc = ilosc;
        }

        public string Identyfikator { get; private set; }
        public decimal Cena { get; private set; }
        public int Ilosc { get; private set; }
    }

    /// <summary>
    /// A line of a document sent all at once: the element and whether it is sold or returned.
    /// </summary>
    [Serializable]
    public class PozycjaOfflineDokumentuFiskalnego
    {
        public enum RodzajPozycjiEnum
        {
            Towar,
            Zwrot,
            // Kinds that the code names besides the ones above.
            Sprzedaz = Towar,
        }

        public PozycjaOfflineDokumentuFiskalnego(IElementDokumentFiskalny element, RodzajPozycjiEnum rodzaj)
        {
            Element = element;
            Rodzaj = rodzaj;
        }

        public IElementDokumentFiskalny Element { get; private set; }
        public RodzajPozycjiEnum Rodzaj { get; private set; }
    }

    /// <summary>
    /// The document's header and footer for the printer: receipt or invoice, the number and the
    /// buyer's data, extra footer lines, the payment forms and the recycling fee's VAT symbol.
    /// </summary>
    [Serializable]
    public class DokumentFiskalny
    {
        public DokumentFiskalny(bool faktura, string numer, string nip, string pesel, List<string> daneNabywcy,
            bool fakturaUproszczona, NumerIdentNabywcyFiskalizacja numerIdentNabywcy, string stawkaOplatyRecyklingowej)
        {
            Faktura = faktura;
            Numer = numer;
            NIP = nip;
            PESEL = pesel;
            DaneNabywcy = daneNabywcy ?? new List<string>();
            FakturaUproszczona = fakturaUproszczona;
            NumerIdentNabywcy = numerIdentNabywcy;
            StawkaOplatyRecyklingowej = stawkaOplatyRecyklingowej;
            DodatkoweLinie = new List<string>();
        }

        public bool Faktura { get; set; }
        public string Numer { get; private set; }
        public string NIP { get; private set; }
        public string PESEL { get; private set; }
        public List<string> DaneNabywcy { get; private set; }
        public bool FakturaUproszczona { get; private set; }
        public NumerIdentNabywcyFiskalizacja NumerIdentNabywcy { get; private set; }
        public string StawkaOplatyRecyklingowej { get; private set; }
        public List<string> DodatkoweLinie { get; set; }
        public string RozbicieFormPlatnosci { get; set; }
    }

    /// <summary>
    /// A task in the service's queue.
    /// </summary>
    [Serializable]
    public class ZadanieFiskalizacjiInfo
    {
        public int IdZadania { get; set; }
        public string NazwaUrzadzenia { get; set; }
        public string NazwaStanowiska { get; set; }
        public StanFiskalizacjiClass Stan { get; set; }
    }

    /// <summary>
    /// What recovering the printer after an error did (flags).
    /// </summary>
    [Flags]
    public enum WynikPrzywracaniaPoBledzie
    {
        NieOK = 0,
        PrzywrocenieNieudane = NieOK,
        PrzywrocenieUdane = 1,
        WykonanoRaport = 2,
        FirmwareWgrany = 4,
        PonowWydrukODicsonaIZgumowania = 8,
        PONOWNA_FISKALIZACJA = 16
    }

    /// <summary>
    /// The state of a fiscal task as the service reports it, with its description.
    /// </summary>
    [Serializable]
    public class StanFiskalizacjiClass
    {
        public enum StanFiskalizacjiEnum
        {
            Nieokreslony, NieDotyczy, Oczekuje, Fiskalizowanie, Zafiskalizowany, Anulowany, Blad, WymaganaInterwencja,
            UrzadzenieNiedostepne, BrakDostepnychDrukarek, BladTransmisji, BrakPapieru, NiewykonanyRaportDobowy,
            NiepoprawnyNIP, NiepoprawneDaneNabywcy, TestPolaczenia, BladTestPolaczenia, ZaDuzaKwotaWKasie,
            UstawPoziomOstrzegajacy, UstawPoziomBlokujacy, CzekajNaZgode
        }

        public static readonly StanFiskalizacjiClass Oczekuje = new StanFiskalizacjiClass(StanFiskalizacjiEnum.Oczekuje);
        public static readonly StanFiskalizacjiClass Fiskalizowanie = new StanFiskalizacjiClass(StanFiskalizacjiEnum.Fiskalizowanie);
        public static readonly StanFiskalizacjiClass Zafiskalizowany = new StanFiskalizacjiClass(StanFiskalizacjiEnum.Zafiskalizowany);
        public static readonly StanFiskalizacjiClass Anulowany = new StanFiskalizacjiClass(StanFiskalizacjiEnum.Anulowany);
        public static readonly StanFiskalizacjiClass UrzadzenieNiedostepne = new StanFiskalizacjiClass(StanFiskalizacjiEnum.UrzadzenieNiedostepne);
        public static readonly StanFiskalizacjiClass BladTransmisji = new StanFiskalizacjiClass(StanFiskalizacjiEnum.BladTransmisji);
        public static readonly StanFiskalizacjiClass BrakPapieru = new StanFiskalizacjiClass(StanFiskalizacjiEnum.BrakPapieru);
        public static readonly StanFiskalizacjiClass NiewykonanyRaportDobowy = new StanFiskalizacjiClass(StanFiskalizacjiEnum.NiewykonanyRaportDobowy);
        public static readonly StanFiskalizacjiClass NiepoprawnyNIP = new StanFiskalizacjiClass(StanFiskalizacjiEnum.NiepoprawnyNIP);
        public static readonly StanFiskalizacjiClass NiepoprawneDaneNabywcy = new StanFiskalizacjiClass(StanFiskalizacjiEnum.NiepoprawneDaneNabywcy);

        public StanFiskalizacjiClass()
        {
        }

        public StanFiskalizacjiClass(StanFiskalizacjiEnum stan)
            : this(stan, string.Empty)
        {
        }

        public StanFiskalizacjiClass(StanFiskalizacjiEnum stan, string opis)
        {
            StanFiskalizacji = stan;
            Opis = opis;
        }

        public StanFiskalizacjiEnum StanFiskalizacji { get; set; }
        public string Opis { get; set; }

        /// <summary>
        /// States compare by their kind; the description does not count.
        /// </summary>
        public static bool operator ==(StanFiskalizacjiClass a, StanFiskalizacjiClass b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if ((object)a == null || (object)b == null)
                return false;
            return a.StanFiskalizacji == b.StanFiskalizacji;
        }

        public static bool operator !=(StanFiskalizacjiClass a, StanFiskalizacjiClass b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is StanFiskalizacjiClass && this == (StanFiskalizacjiClass)obj;
        }

        public override int GetHashCode()
        {
            return (int)StanFiskalizacji;
        }

        public override string ToString()
        {
            return StanFiskalizacji.ToString();
        }
    }
}
