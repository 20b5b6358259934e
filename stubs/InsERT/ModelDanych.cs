// Stand-in for the nexo trade system's data model (InsERT.Moria.ModelDanych): the entities the
// synchroniser reads and writes, as plain objects kept in the stand-in's store. Only the members
// the synchroniser uses; collections start empty, references start null.
using System;
using System.Collections.Generic;
using System.Linq;

namespace InsERT.Moria.ModelDanych
{
    public enum RodzajRabatu : byte { Procentowy = 0, Kwotowy = 1 }
    public enum DomyslneZrodloRabatu : byte { Brak = 0, RabatPodmiotu = 1 }
    [Flags] public enum DniTygodnia { Brak = 0, Poniedzialek = 1, Wtorek = 2, Sroda = 4, Czwartek = 8, Piatek = 16, Sobota = 32, Niedziela = 64 }
    [Flags] public enum DniMiesiaca { Brak = 0 }
    [Flags] public enum Miesiace { Brak = 0 }

    /// <summary>Who changed an object and when.</summary>
    public class NaglowekObiektu
    {
        public DateTimeOffset Zmieniono { get; set; } = DateTimeOffset.Now;
    }

    /// <summary>The full number of an object (e.g. "K 12/2024") and its parts.</summary>
    public class Sygnatura
    {
        public string PelnaSygnatura { get; set; }
    }

    public class NumerDokumentu
    {
        public int? Numer { get; set; }
        public string RozszerzenieNumeru { get; set; }
        public string PelnaSygnatura { get; set; }
    }

    public class Podmiot : Encja
    {
        public Sygnatura Sygnatura { get; set; } = new Sygnatura();
        public string NIP { get; set; }
        public string NIPSformatowany { get; set; }
        public string NazwaSkrocona { get; set; }
        public string Uwagi { get; set; }
        public PoziomCen PoziomCen { get; set; }
        public Adres AdresPodstawowy { get; set; }
        public List<Adres> Adresy { get; } = new List<Adres>();
        public Firma Firma { get; set; }
        public Osoba Osoba { get; set; }
        public Podmiot Centrala { get; set; }
        public List<Grupa> Grupy { get; } = new List<Grupa>();
        public List<Cecha> Cechy { get; } = new List<Cecha>();
        public List<Kontakt> Kontakty { get; } = new List<Kontakt>();
        public RachunekBankowy RachunekPodstawowy { get; set; }
        public List<RachunekBankowy> Rachunki { get; } = new List<RachunekBankowy>();
        public RabatPodmiotu Rabat { get; set; }
        public List<MediaDokumentPodmiotu> MediaDokumenty { get; } = new List<MediaDokumentPodmiotu>();
        public bool UczestnikProgramuLojalnosciowego { get; set; }
        public List<UczestnictwoProgramuLojalnosciowego> UczestnictwaProgramowLojalnosciowych { get; } = new List<UczestnictwoProgramuLojalnosciowego>();
        public bool MozliwoscNegocjacjiCeny { get; set; }
        public bool ZezwalajNaKredytKupiecki { get; set; }
        public bool Zablokowany { get; set; }
        public List<FormaPlatnosci> FormyPlatnosci { get; } = new List<FormaPlatnosci>();

        /// <summary>The deferred form of payment the customer pays by when trade credit is allowed.</summary>
        public FormaPlatnosci DomyslnaFormaOdroczona()
        {
            return ZezwalajNaKredytKupiecki ? FormyPlatnosci.FirstOrDefault(f => f.TypPlatnosci != null && f.TypPlatnosci.Odroczony) : null;
        }
    }

    public class PodmiotMojaFirma : Podmiot { }

    public class Firma
    {
        public string Nazwa { get; set; }
        public string REGON { get; set; }
        public Podmiot PrzedstawicielGlowny { get; set; }
        /// <summary>The kind of company: 4 an instalment lender, 5 a card operator, others a plain company.</summary>
        public int Typ { get; set; }
    }

    public class Osoba : Encja
    {
        public string Imie { get; set; }
        public string Nazwisko { get; set; }
        public string PESEL { get; set; }
        public byte TypDokumentuTozsamosci { get; set; }
        public string SeriaINumerDokumentuTozsamosci { get; set; }
        public string OrganWydajacyDokumentTozsamosci { get; set; }
        public DateTime? DataWystawieniaDokumentuTozsamosci { get; set; }
        public Uzytkownik Uzytkownik { get; set; }
    }

    public class Kontakt : Encja
    {
        public RodzajKontaktu Rodzaj { get; set; }
        public string Wartosc { get; set; }
        public bool Podstawowy { get; set; }
    }

    public class RachunekBankowy : Encja
    {
        public string Numer { get; set; }
        public Podmiot PodmiotBankowy { get; set; }
    }

    public class RabatPodmiotu
    {
        public bool Procentowy { get; set; }
        public decimal? Procent { get; set; }
    }

    public class UczestnictwoProgramuLojalnosciowego : Encja
    {
        public string NumerKarty { get; set; }
        public decimal Punkty { get; set; }
        public ProgramLojalnosciowy ProgramLojalnosciowy { get; set; }
    }

    public class Adres : Encja
    {
        public AdresSzczegoly Szczegoly { get; set; } = new AdresSzczegoly();
    }

    public class AdresPodmiotu : Adres { }

    public class AdresSzczegoly
    {
        public Gmina Gmina { get; set; }
        public string KodPocztowy { get; set; }
        public string Miejscowosc { get; set; }
        public string NrDomu { get; set; }
        public string NrLokalu { get; set; }
        public string Poczta { get; set; }
        public string Ulica { get; set; }
        public Wojewodztwo Wojewodztwo { get; set; }
        public string Panstwo { get; set; }
    }

    public class Gmina : Encja { public string Nazwa { get; set; } }
    public class Wojewodztwo : Encja { public string Nazwa { get; set; } }

    public class Magazyn : Encja
    {
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public string Opis { get; set; }
        public bool MagazynGlowny { get; set; }
        public Adres Adres { get; set; }
        public AdresSzczegoly Szczegoly { get { return Adres != null ? Adres.Szczegoly : null; } }
        /// <summary>Taken over by a shop of the synchroniser: then only that shop issues documents in it.</summary>
        public bool POS { get; set; }
        public Guid? IdentyfikatorPOS { get; set; }
        public string NazwaPOS { get; set; }
        public string AdresPOS { get; set; }
    }

    public class RodzajAsortymentu
    {
        public string Nazwa { get; set; }
        public bool DodatkowaOplata { get; set; }
        public bool StanyMagazynowe { get; set; } = true;
        public byte? Podrodzaj { get; set; }
    }

    public class StanMagazynowy : Encja
    {
        public Asortyment Asortyment { get; set; }
        public Magazyn Magazyn { get; set; }
        public decimal IloscDostepna { get; set; }
    }

    public class JednostkaMiaryAsortymentu : Encja
    {
        public JednostkaMiary JednostkaMiary { get; set; }
        /// <summary>How many base units one of this unit is.</summary>
        public decimal Przelicznik { get; set; } = 1m;
        public int? KodPLU { get; set; }
        public string NazwaAsortymentuDlaUrzadzeniaFiskalnego { get; set; }
        public Asortyment OpakowanieZwrotne { get; set; }
        public KodKreskowy PodstawowyKodKreskowy { get; set; }
        public List<KodKreskowy> KodyKreskowe { get; } = new List<KodKreskowy>();

        /// <summary>The given quantity of this unit in the other unit.</summary>
        public decimal PrzeliczIloscNaJednostke(decimal ilosc, JednostkaMiaryAsortymentu jednostka)
        {
            return jednostka == null || jednostka.Przelicznik == 0m ? ilosc * Przelicznik : ilosc * Przelicznik / jednostka.Przelicznik;
        }
    }

    public class KodKreskowy : Encja { public string Kod { get; set; } }

    public class Asortyment : Encja
    {
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public string Opis { get; set; }
        public string PKWiU { get; set; }
        public decimal CenaEwidencyjna { get; set; }
        public StawkaVat StawkaVatSprzedaz { get; set; }
        public RodzajAsortymentu Rodzaj { get; set; } = new RodzajAsortymentu();
        public GrupaAsortymentu Grupa { get; set; }
        public List<CechaAsortymentu> Cechy { get; } = new List<CechaAsortymentu>();
        public Asortyment AsortymentPowiazany { get; set; }
        public Asortyment PowiazanaOplata { get; set; }
        public bool OplataPodlegaVat { get; set; }
        public bool OtwartaCena { get; set; }
        public bool PrzeznaczonyDoWazenia { get; set; }
        public bool IsInRecycleBin { get; set; }
        public NaglowekObiektu Naglowek { get; set; } = new NaglowekObiektu();
        public List<NaglowekObiektu> HistoriaAsortymentu { get; } = new List<NaglowekObiektu>();
        public JednostkaMiaryAsortymentu PodstawowaJednostkaMiaryAsortymentu { get; set; }
        public List<JednostkaMiaryAsortymentu> JednostkiMiar { get; } = new List<JednostkaMiaryAsortymentu>();
        public List<StanMagazynowy> StanyMagazynowe { get; } = new List<StanMagazynowy>();
        public List<MediaDokument> Media { get; } = new List<MediaDokument>();
    }

    public class StawkaVat : Encja
    {
        public new Guid Id { get; set; } = Guid.NewGuid();
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public decimal Stawka { get; set; }
        public bool Zwolniona { get; set; }
    }

    public class JednostkaOrganizacyjna : Encja
    {
        public string Nazwa { get; set; }
        public List<JednostkaOrganizacyjna> MiejscaSprzedazy { get; } = new List<JednostkaOrganizacyjna>();
    }

    public class Uzytkownik : Encja
    {
        public new Guid Id { get; set; } = Guid.NewGuid();
        public string Login { get; set; }
        public string Haslo { get; set; }
        public string Sygnatura { get; set; }
        public Osoba Osoba { get; set; }
        public JednostkaOrganizacyjna DomyslnyOddzial { get; set; }
        public StanowiskoKasowe DomyslneStanowiskoKasowe { get; set; }
        public List<int> Uprawnienia { get; } = new List<int>();
    }

    public class PoziomCen : Encja
    {
        public string Nazwa { get; set; }
        public Waluta Waluta { get; set; }
        public bool PrzeznaczonyDlaSubiektaSprint { get; set; }
        public List<Cennik> Cenniki { get; } = new List<Cennik>();
    }

    public class Cennik : Encja
    {
        public PoziomCen PoziomCen { get; set; }
        public bool Bazowy { get; set; }
        public byte Status { get; set; } = 1;
        public List<PozycjaCennika> PozycjeCennika { get; } = new List<PozycjaCennika>();
    }

    public class PozycjaCennika : Encja
    {
        public Asortyment Asortyment { get; set; }
        public bool Glowna { get; set; } = true;
        public decimal CenaNetto { get; set; }
        public decimal CenaBrutto { get; set; }
        public decimal CenaKalkulacyjna { get; set; }
    }

    /// <summary>The settings a document is issued with: its kind (symbol) and how its positions are worked out.</summary>
    public class Konfiguracja : Encja
    {
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public Guid? OperacjePrzeliczaniaPozycji { get; set; }
    }

    public class KategoriaDokumentu : Encja { public string Nazwa { get; set; } }

    public class Kasa : Encja
    {
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public string Opis { get; set; }
        public List<StanowiskoKasowe> Stanowiska { get; } = new List<StanowiskoKasowe>();
    }

    public class StanowiskoKasowe : Encja
    {
        public string Nazwa { get; set; }
        public Kasa Kasa { get; set; }
        public List<Uzytkownik> Operatorzy { get; } = new List<Uzytkownik>();
    }

    public class TypPlatnosci : Encja
    {
        public string Nazwa { get; set; }
        public bool Odroczony { get; set; }
        public bool Gotowkowy { get; set; }
        public bool Cesyjny { get; set; }
        public bool Kasowy { get; set; }
        public bool Sprzedazy { get; set; }
    }

    public class FormaPlatnosci : Encja
    {
        public string Nazwa { get; set; }
        public TypPlatnosci TypPlatnosci { get; set; }
        public Waluta Waluta { get; set; }
        public Podmiot PodmiotCesyjny { get; set; }
        /// <summary>Days to pay for a deferred form; instalment plans have a schedule instead.</summary>
        public int? TerminPlatnosci { get; set; }
        public List<SplataHarmonogramu> HarmonogramSplat { get; } = new List<SplataHarmonogramu>();
    }

    public class SplataHarmonogramu
    {
        public int LiczbaDni { get; set; }
        public decimal Procent { get; set; }
    }

    public class KursWaluty
    {
        public DateTime Data { get; set; }
        public decimal Kurs { get; set; }
    }

    public class Waluta : Encja
    {
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public List<KursWaluty> Kursy { get; } = new List<KursWaluty>();
    }

    public class StatusDokumentu : Encja
    {
        public string Nazwa { get; set; }
        public bool Uniewazniony { get; set; }
        /// <summary>What the status does to the stock of receipts and of issues (null: nothing).</summary>
        public byte? SkutekMagazynowyPrzyjecia { get; set; }
        public byte? SkutekMagazynowyWydania { get; set; }
    }
    public class JednostkaMiary : Encja { public string Symbol { get; set; } public string Nazwa { get; set; } public int? Precyzja { get; set; } }
    public class Grupa : Encja { public string Nazwa { get; set; } }
    public class Cecha : Encja { public string Nazwa { get; set; } public bool IsInRecycleBin { get; set; } }
    public class RodzajKontaktu : Encja { public string Nazwa { get; set; } }
    public class PrzyczynaKorekty : Encja { public string Nazwa { get; set; } }
    public class GrupaAsortymentu : Encja { public string Nazwa { get; set; } }

    public class CechaAsortymentu : Encja
    {
        public string Nazwa { get; set; }
        public bool IsInRecycleBin { get; set; }
        public List<Asortyment> Asortymenty { get; } = new List<Asortyment>();
    }

    public class DzialSprzedazy : Encja
    {
        public string Nazwa { get; set; }
        public List<Asortyment> Asortymenty { get; } = new List<Asortyment>();
    }

    /// <summary>A cash-in or cash-out at a cash desk.</summary>
    public class OperacjaKasowa : Encja
    {
        public bool Wplyw { get; set; }
        public bool Gotowkowa { get; set; }
        public decimal Kwota { get; set; }
        public DateTime Data { get; set; }
        public StanowiskoKasowe Stanowisko { get; set; }
        public FormaPlatnosci FormaPlatnosci { get; set; }
        public Podmiot Podmiot { get; set; }
        public string Tytul { get; set; }
    }

    /// <summary>A stored file (a photo of an item or customer): its content.</summary>
    public class DokumentDane : Encja { }

    public class MediaDokument : DokumentDane
    {
        public string Nazwa { get; set; }
        public bool ZdjecieGlowne { get; set; }
        public DokumentZawartosc DokumentZawartosc { get; set; } = new DokumentZawartosc();
    }

    public class DokumentZawartosc
    {
        public byte[] Dane { get; set; }
    }

    /// <summary>The link of a customer to one of its files.</summary>
    public class MediaDokumentPodmiotu
    {
        public bool ZdjecieGlowne { get; set; }
        public MediaDokument MediaDokument { get; set; }
    }

    /// <summary>The money side of a document or position.</summary>
    public class Wartosci
    {
        public decimal NettoPrzedRabatem { get; set; }
        public decimal BruttoPrzedRabatem { get; set; }
        public decimal NettoPoRabacie { get; set; }
        public decimal BruttoPoRabacie { get; set; }
        public decimal VatPoRabacie { get; set; }
    }

    public class CenaPozycji : Wartosci
    {
        public decimal Netto { get; set; }
        public decimal Brutto { get; set; }
        public decimal Rabat { get; set; }
        public decimal RabatProcent { get; set; }
        public byte RodzajRabatu { get; set; }
    }

    public class PlatnoscDokumentu : Encja
    {
        public FormaPlatnosci FormaPlatnosci { get; set; }
        public decimal KwotaDokumentu { get; set; }
        public decimal KwotaPlatnosci { get; set; }
        public bool Odroczona { get; set; }
        public DateTime? Termin { get; set; }
    }

    public class TransakcjaHandlowa : Encja { }

    public class DaneKorygowanego
    {
        public DateTime DataKorygowanego { get; set; }
        public string NumerKorygowanego { get; set; }
        public string MiejsceWystawieniaKorygowanego { get; set; }
    }

    public class Dokument : Encja
    {
        public NumerDokumentu NumerWewnetrzny { get; set; } = new NumerDokumentu();
        public string NumerZewnetrzny { get; set; }
        public string Uwagi { get; set; }
        public Konfiguracja Konfiguracja { get; set; }
        public int? KonfiguracjaId { get { return Konfiguracja != null ? (int?)Konfiguracja.Id : null; } }
        public Magazyn Magazyn { get; set; }
        public int? MagazynId { get { return Magazyn != null ? (int?)Magazyn.Id : null; } }
        public Podmiot Podmiot { get; set; }
        public StatusDokumentu StatusDokumentu { get; set; }
        public KategoriaDokumentu KategoriaDokumentu { get; set; }
        public DateTime DataWprowadzenia { get; set; } = DateTime.Today;
        public DateTime DataWydaniaWystawienia { get; set; } = DateTime.Today;
        public string MiejsceWydaniaWystawienia { get; set; }
        public JednostkaOrganizacyjna MiejsceWprowadzenia { get; set; }
        public StanowiskoKasowe StanowiskoKasowe { get; set; }
        public Osoba WystawilaOsoba { get; set; }
        public string Wystawil { get; set; }
        public Osoba OdebralaOsoba { get; set; }
        public string Odebral { get; set; }
        public Waluta Waluta { get; set; }
        public Wartosci Wartosc { get; set; } = new Wartosci();
        public List<PozycjaDokumentu> Pozycje { get; } = new List<PozycjaDokumentu>();
        public List<PlatnoscDokumentu> PlatnosciDokumentow { get; } = new List<PlatnoscDokumentu>();
        public Dokument DokumentPowiazany { get; set; }
        public Dokument DokumentKorygowany { get; set; }
        public int? DokumentKorygowanyId { get { return DokumentKorygowany != null ? (int?)DokumentKorygowany.Id : null; } }
    }

    public class DokumentHandlowy : Dokument
    {
        public DateTime DataSprzedazy { get; set; } = DateTime.Today;
        public byte SynchronizacjaDatySprzedazy { get; set; }
        public JednostkaOrganizacyjna MiejsceSprzedazy { get; set; }
        public Guid? OperacjePrzeliczaniaPozycji { get; set; }
        public byte SposobSortowaniaPozycji { get; set; }
        public byte SposobWskazaniaKontrahenta { get; set; }
        public string IdentyfikatorKontrahenta { get; set; }
        public byte StatusFiskalizacji { get; set; }
        public byte DomyslneZrodloRabatu { get; set; }
        public bool DodajNieopDoWartosci { get; set; }
        public decimal WartoscNPONettoPoRabacie { get; set; }
        public decimal WartoscDodatkowychOplatNieopodatkowanych { get; set; }
        public decimal WartoscOpakowanWydanych { get; set; }
        public decimal WartoscOpakowanPrzyjetych { get; set; }
        public decimal WartoscTowarowNetto { get; set; }
        public decimal WartoscTowarowBrutto { get; set; }
        public decimal WartoscUslugNetto { get; set; }
        public decimal WartoscUslugBrutto { get; set; }
        public TransakcjaHandlowa TransakcjaHandlowa { get; set; }
        public DaneKorygowanego DaneKorygowanego { get; } = new DaneKorygowanego();
    }

    public class DokumentDS : DokumentHandlowy { }
    public class DokumentKS : DokumentHandlowy { }
    public class DokumentKDS : DokumentKS { }

    public class DokumentMagazynowy : Dokument
    {
        public bool PowstalZHandlowego { get; set; }
        public PoziomCen PoziomCen { get; set; }
        public string MiejsceWprowadzeniaTekst { get; set; }
        public Guid? FunkcjaWyliczaniaCenyZeStanami { get; set; }
        /// <summary>True for the receipts (PZ, PW, MMP, stock-taking surplus), false for the issues.</summary>
        public virtual bool Przychodowy { get { return true; } }
    }

    public class DokumentPZ : DokumentMagazynowy { }
    public class DokumentWZ : DokumentMagazynowy { public override bool Przychodowy { get { return false; } } }
    public class DokumentPW : DokumentMagazynowy { }
    public class DokumentRW : DokumentMagazynowy { public override bool Przychodowy { get { return false; } } }
    public class DokumentMMP : DokumentMagazynowy { public DokumentMMW DokumentMMW { get; set; } }
    public class DokumentMMW : DokumentMagazynowy
    {
        public override bool Przychodowy { get { return false; } }
        public Magazyn MagazynDocelowy { get; set; }
        public int MagazynDocelowyId { get { return MagazynDocelowy != null ? MagazynDocelowy.Id : 0; } }
    }
    public class DokumentKPZ : DokumentMagazynowy { }
    public class DokumentKDZ : DokumentMagazynowy { public bool DoNieistniejacego { get; set; } }
    public class DokumentDZ : DokumentMagazynowy { }

    public class PozycjaDokumentu : Encja
    {
        public int LP { get; set; }
        public Asortyment AsortymentAktualny { get; set; }
        public int? AsortymentAktualnyId { get { return AsortymentAktualny != null ? (int?)AsortymentAktualny.Id : null; } }
        public JednostkaMiaryAsortymentu Jednostka { get; set; }
        public decimal Ilosc { get; set; }
        public decimal IloscWJednostceBazowej { get { return Ilosc * (Jednostka != null ? Jednostka.Przelicznik : 1m); } }
        public string Opis { get; set; }
        public RodzajAsortymentu RodzajAsortymentu { get { return AsortymentAktualny != null ? AsortymentAktualny.Rodzaj : null; } }
        public StawkaVat StawkaVat { get; set; }
        public Magazyn Magazyn { get; set; }
        public CenaPozycji Cena { get; set; } = new CenaPozycji();
        public Wartosci Wartosc { get; set; } = new Wartosci();
        public decimal JednostkowyKosztMagazynowy { get; set; }
        public PozycjaKorekty PozycjaKorygujaca { get; set; }
    }

    public class PozycjaKorekty : PozycjaDokumentu
    {
        public PozycjaDokumentu PozycjaKorygowana { get; set; }
        public decimal IloscOryginalna { get; set; }
        public decimal IloscRoznica { get { return Ilosc - IloscOryginalna; } }
        public decimal IloscRoznicaWJednostceBazowej { get { return IloscRoznica * (Jednostka != null ? Jednostka.Przelicznik : 1m); } }
        public PrzyczynaKorekty PrzyczynaKorekty { get; set; }
    }

    /// <summary>When a promotion holds: dates and the days it repeats on.</summary>
    public class Harmonogram
    {
        public DateTime? DataPoczatkowa { get; set; }
        public DateTime? DataKoncowa { get; set; }
        public int RodzajHarmonogramu { get; set; }
        public DniTygodnia DniTygodnia { get; set; }
        public DniMiesiaca DniMiesiaca { get; set; }
        public Miesiace Miesiace { get; set; }
    }

    public class ParametrOkresuObowiazywania { public Harmonogram HarmonogramWaznosci { get; set; } = new Harmonogram(); }
    public class ParametrWyboruPodmiotu { public List<Grupa> Grupy { get; } = new List<Grupa>(); public List<Podmiot> Podmioty { get; } = new List<Podmiot>(); }
    public class ParametrWyboruAsortymentu
    {
        public List<GrupaAsortymentu> Grupy { get; } = new List<GrupaAsortymentu>();
        public List<DzialSprzedazy> DzialySprzedazy { get; } = new List<DzialSprzedazy>();
        public List<CechaAsortymentu> Cechy { get; } = new List<CechaAsortymentu>();
        public List<Asortyment> Asortymenty { get; } = new List<Asortyment>();
    }
    public class ParametrPoziomuCen { public ICollection<PoziomCen> PoziomyCen { get; set; } = new List<PoziomCen>(); }

    /// <summary>One condition of a promotion; PluginKryteriumWyboru says which (FunkcjeKryteriumWyboru).</summary>
    public class KryteriumWyboru
    {
        public Guid? PluginKryteriumWyboru { get; set; }
        public ParametrOkresuObowiazywania ParametrOkresuObowiazywania { get; set; }
        public ParametrWyboruPodmiotu ParametrWyboruPodmiotu { get; set; }
        public ParametrWyboruAsortymentu ParametrWyboruAsortymentu { get; set; }
        public ParametrPoziomuCen ParametrPoziomuCen { get; set; }
    }

    public class WartoscProcentowa { public decimal Wartosc { get; set; } }
    public class WartoscPromocji { public WartoscProcentowa Procent { get; set; } = new WartoscProcentowa(); }

    public class Promocja : Encja
    {
        public string Nazwa { get; set; }
        public bool PromocjaDoSzybkiejSprzedazy { get; set; }
        public Uzytkownik AktywowanaPrzez { get; set; }
        public Uzytkownik ZakonczonaPrzez { get; set; }
        public WartoscPromocji Wartosc { get; set; } = new WartoscPromocji();
        public List<KryteriumWyboru> KryteriaWyboru { get; } = new List<KryteriumWyboru>();
    }
}

namespace InsERT.Moria.Promocje
{
    /// <summary>The kinds of promotion conditions.</summary>
    public static class FunkcjeKryteriumWyboru
    {
        public static readonly Guid FunkcjaKryteriumWyboruOkresObowiazywania = new Guid("0C7B3E41-2D5A-4F7B-9B1E-6A1D2C3B4A01");
        public static readonly Guid FunkcjaKryteriumWyboruPodmiotu = new Guid("0C7B3E41-2D5A-4F7B-9B1E-6A1D2C3B4A02");
        public static readonly Guid FunkcjaKryteriumWyboruAsortymentu = new Guid("0C7B3E41-2D5A-4F7B-9B1E-6A1D2C3B4A03");
        public static readonly Guid FunkcjaKryteriumWyboruPoziomCen = new Guid("0C7B3E41-2D5A-4F7B-9B1E-6A1D2C3B4A04");
    }
}
