// Stand-in for the GT trade system's COM automation server (the ZenleZa interop: GT, Navireo,
// Subiekt, documents, customers, cash documents) and its Sprint licence interface. It keeps what
// the synchroniser writes in its own store, one per server and database (MagazynGT), so it can be
// read back. Values the COM server gives as VARIANTs are dynamic here, as the embedded interop
// types made them. The Sprint licence part has no licences: it always refuses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace ZenleZa
{
    /// <summary>Base interface of the GT application objects (no members are called).</summary>
    [ComImport, Guid("7E2C0E6A-5C8B-4F5E-9E11-2F5C5B7A9E01"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface _GTA { }

    /// <summary>Base interface of the GT data objects (no members are called).</summary>
    [ComImport, Guid("7E2C0E6A-5C8B-4F5E-9E11-2F5C5B7A9E02"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface _Obiekt { }

    /// <summary>The GT database object of the application (no members are called).</summary>
    [ComImport, Guid("7E2C0E6A-5C8B-4F5E-9E11-2F5C5B7A9E03"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface Baza { }

    /// <summary>
    /// The COM objects that the server hands out. The stand-in's objects derive from this ComImport
    /// class, so the runtime makes them COM objects that Marshal.ReleaseComObject takes, as the
    /// code releases the server's; each class gives, in its static constructor, the IUnknown it
    /// stands on. The runtime reaches them through a proxy: one object sets another's state
    /// through properties, never through its fields.
    /// </summary>
    [ComImport, Guid("7E2C0E6A-5C8B-4F5E-9E11-2F5C5B7A9E04")]
    public class ObiektCOM { }

    internal static class ObiektyCOM
    {
        internal static IntPtr Nieznany(IntPtr zewnetrzny) { return Marshal.GetIUnknownForObject(new object()); }
    }

    public enum ProduktEnum { gtaProduktSubiekt = 1 }
    public enum TelefonTypEnum { gtaTelefonTypSluzbowy = 1, gtaTelefonTypPrywatny = 2 }
    public enum SlownikEnum { gtaBrak = 0 }
    public enum RodzajZwrotuDetalEnum { gtaRodzajZwrotuNieokreslono = 0, gtaRodzajZwrotuPomylka = 1, gtaRodzajZwrotuReklamacja = 2, gtaRodzajZwrotuZeSprzedazy = 3 }

    public enum SprintInfoResult
    {
        gtaSprintInfoResultOK = 0,
        gtaSprintInfoResultNoneLicence = 1,
        gtaSprintInfoResultDemoLicence = 2,
        gtaSprintInfoResultNoFoundShop = 3,
        gtaSprintInfoResultOtherError = 4
    }

    /// <summary>The licences of the Sprint add-on kept by Navireo.</summary>
    public interface ISprintLicencje
    {
        SprintInfoResult GetLicences(Guid idBazy, out int licencje, out object dataWygasniecia);
        SprintInfoResult SetLicences(Guid idBazy, int liczbaLicencji, out int licencje, out object dataWygasniecia);
        SprintInfoResult AddShop(string nazwaSklepu, Guid idBazy);
    }

    /// <summary>One GT database of the stand-in: customers, documents, cash documents, goods.</summary>
    public class BazaGT
    {
        public List<Kontrahent> Kontrahenci { get; } = new List<Kontrahent>();
        public List<SuDokument> Dokumenty { get; } = new List<SuDokument>();
        public List<FinDokument> DokumentyFinansowe { get; } = new List<FinDokument>();
        /// <summary>Goods by id: symbol, name, unit (tests put them here).</summary>
        public Dictionary<int, Tuple<string, string, string>> Towary { get; } = new Dictionary<int, Tuple<string, string, string>>();
        /// <summary>Stock of a good in a warehouse, (towarId, magazynId).</summary>
        public Dictionary<Tuple<int, int>, decimal> Stany { get; } = new Dictionary<Tuple<int, int>, decimal>();
        /// <summary>Warehouses taken over by a shop, by warehouse id: the shop's guid.</summary>
        public Dictionary<int, string> PrzejeteMagazyny { get; } = new Dictionary<int, string>();
        public HashSet<Guid> SklepySprint { get; } = new HashSet<Guid>();
        public string ZarejestrowanySklep { get; set; }
        public string WersjaTekst { get; set; } = "1.48.0";
        internal int OstatnieId;
    }

    public static class MagazynGT
    {
        private static readonly Dictionary<string, BazaGT> m_bazy = new Dictionary<string, BazaGT>(StringComparer.OrdinalIgnoreCase);

        public static BazaGT Baza(string serwer, string baza)
        {
            lock (m_bazy)
            {
                string klucz = (serwer ?? "").Trim() + "|" + (baza ?? "").Trim();
                BazaGT wynik;
                if (!m_bazy.TryGetValue(klucz, out wynik))
                    m_bazy[klucz] = wynik = new BazaGT();
                return wynik;
            }
        }

        public static void Wyczysc()
        {
            lock (m_bazy)
                m_bazy.Clear();
        }
    }

    /// <summary>Scrambles the SQL password for the GT launcher; the stand-in's own reversible form.</summary>
    public class Dodatki
    {
        public string Szyfruj(string tekst)
        {
            return new DbManLib.CoScramblerClass().Encode(tekst ?? "", 16);
        }
    }

    /// <summary>The GT launcher: the settings of the session, and Uruchom opens it.</summary>
    public class GT
    {
        public ProduktEnum Produkt { get; set; }
        public AutentykacjaEnum Autentykacja { get; set; }
        public string Serwer { get; set; }
        public string Uzytkownik { get; set; }
        public string UzytkownikHaslo { get; set; }
        public string Baza { get; set; }
        public string Operator { get; set; }
        public string OperatorHaslo { get; set; }

        public object Uruchom(int tryb, int opcje)
        {
            if (string.IsNullOrEmpty(Baza))
                throw new COMException("Nie wskazano bazy podmiotu.");
            return new Subiekt(MagazynGT.Baza(Serwer, Baza));
        }
    }

    /// <summary>The Navireo launcher: Zaloguj opens the session the same way.</summary>
    public class Navireo : Subiekt
    {
        public Navireo() : base(null) { }

        public void Zaloguj(string serwer, AutentykacjaEnum autentykacja, string uzytkownik, string haslo, string baza,
            string p1, string p2, AutentykacjaEnum autentykacjaOperatora, int operatorId, string operatorHaslo)
        {
            if (string.IsNullOrEmpty(baza))
                throw new COMException("Nie wskazano bazy podmiotu.");
            BazaDanych = MagazynGT.Baza(serwer, baza);
        }
    }

    /// <summary>An open session of the trade system.</summary>
    public class Subiekt : ISprintLicencje
    {
        public Subiekt(BazaGT baza) { BazaDanych = baza; }

        public BazaGT BazaDanych { get; protected set; }
        public string WersjaTekst { get { return BazaDanych.WersjaTekst; } }
        public int? MagazynId { get; set; }
        public KontrahenciManager KontrahenciManager { get { return new KontrahenciManager(BazaDanych); } }
        public SuDokumentyManager SuDokumentyManager { get { return new SuDokumentyManager(BazaDanych, this); } }
        public FinManager FinManager { get { return new FinManager(BazaDanych); } }
        public Kontrahenci Kontrahenci { get { return new Kontrahenci(BazaDanych); } }
        public bool Zakonczony { get; private set; }

        public void Zakoncz() { Zakonczony = true; }

        public void SprintRejestruj(string idSklepu) { BazaDanych.ZarejestrowanySklep = idSklepu; }
        public void SprintWyrejestruj() { BazaDanych.ZarejestrowanySklep = null; }

        public void SprintPrzejmijMagazyn(int magazyn, string idSklepu, string nazwaSklepu, string adresSklepu)
        {
            string wlasciciel;
            if (BazaDanych.PrzejeteMagazyny.TryGetValue(magazyn, out wlasciciel) && wlasciciel != idSklepu)
                throw new COMException(string.Format("Magazyn {0} jest przejęty przez inny sklep.", magazyn));
            BazaDanych.PrzejeteMagazyny[magazyn] = idSklepu;
        }

        public void SprintZwolnijMagazyn(int magazyn) { BazaDanych.PrzejeteMagazyny.Remove(magazyn); }

        public SprintInfoResult GetLicences(Guid idBazy, out int licencje, out object dataWygasniecia)
        {
            licencje = 0;
            dataWygasniecia = null;
            return BazaDanych.SklepySprint.Contains(idBazy) ? SprintInfoResult.gtaSprintInfoResultNoneLicence : SprintInfoResult.gtaSprintInfoResultNoFoundShop;
        }

        public SprintInfoResult SetLicences(Guid idBazy, int liczbaLicencji, out int licencje, out object dataWygasniecia)
        {
            return GetLicences(idBazy, out licencje, out dataWygasniecia);
        }

        public SprintInfoResult AddShop(string nazwaSklepu, Guid idBazy)
        {
            BazaDanych.SklepySprint.Add(idBazy);
            return SprintInfoResult.gtaSprintInfoResultOK;
        }
    }

    /// <summary>A 1-based collection of the COM server.</summary>
    public class KolekcjaGT<T> : ObiektCOM, IEnumerable
    {
        static KolekcjaGT() { ExtensibleClassFactory.RegisterObjectCreationCallback(ObiektyCOM.Nieznany); }
        protected readonly List<T> Elementy;
        public KolekcjaGT(List<T> elementy) { Elementy = elementy; }
        public int Liczba { get { return Elementy.Count; } }
        public dynamic this[int i] { get { return Elementy[i - 1]; } }
        public IEnumerator GetEnumerator() { return Elementy.GetEnumerator(); }
    }

    public class KhTelefon : ObiektCOM
    {
        static KhTelefon() { ExtensibleClassFactory.RegisterObjectCreationCallback(ObiektyCOM.Nieznany); }
        internal KhTelefony Wlasciciel { get; set; }
        public string Nazwa { get; set; }
        public string Numer { get; set; }
        public bool Rodzaj { get; set; }
        public bool Podstawowy { get; set; }
        public TelefonTypEnum Typ { get; set; }
        public void Usun() { Wlasciciel.Usun(this); }
    }

    public class KhTelefony : KolekcjaGT<KhTelefon>
    {
        static KhTelefony() { ExtensibleClassFactory.RegisterObjectCreationCallback(ObiektyCOM.Nieznany); }
        public KhTelefony() : base(new List<KhTelefon>()) { }
        public KhTelefon Dodaj(string numer)
        {
            var telefon = new KhTelefon { Wlasciciel = this, Numer = numer, Podstawowy = Elementy.Count == 0 };
            Elementy.Add(telefon);
            return telefon;
        }
        internal void Usun(KhTelefon telefon) { Elementy.Remove(telefon); }
    }

    /// <summary>A customer of the GT system. Zapisz adds a new one to the database (giving it its id and symbol).</summary>
    public class Kontrahent : ObiektCOM
    {
        static Kontrahent() { ExtensibleClassFactory.RegisterObjectCreationCallback(ObiektyCOM.Nieznany); }
        internal BazaGT BazaDanych { get; set; }
        public dynamic Identyfikator { get; internal set; }
        public dynamic Symbol { get; set; }
        public dynamic Nazwa { get; set; }
        public dynamic NazwaPelna { get; set; }
        public dynamic NIP { get; set; }
        public dynamic REGON { get; set; }
        public dynamic Typ { get; set; }
        public dynamic GrupaId { get; set; }
        public dynamic Panstwo { get; set; }
        public dynamic Wojewodztwo { get; set; }
        public dynamic Ulica { get; set; }
        public dynamic NrDomu { get; set; }
        public dynamic NrLokalu { get; set; }
        public dynamic KodPocztowy { get; set; }
        public dynamic Miejscowosc { get; set; }
        public dynamic Email { get; set; }
        public dynamic WWW { get; set; }
        public dynamic Uwagi { get; set; }
        public dynamic OdbiorcaDetaliczny { get; set; }
        public dynamic PoziomCenPrzySprzedazyId { get; set; }
        public dynamic RabatPrzySprzedazyId { get; set; }
        public dynamic WlascicielPesel { get; set; }
        public dynamic WlascicielDowodNumer { get; set; }
        public dynamic WlascicielDowodOrganWydajacy { get; set; }
        public dynamic WlascicielDowodDataWydania { get; set; }
        public KhTelefony Telefony { get; } = new KhTelefony();
        public Dictionary<string, object> Atrybuty { get; } = new Dictionary<string, object>();

        /// <summary>A named attribute of the customer; an unknown name is the COM server's "not found" error.</summary>
        public dynamic this[string nazwa]
        {
            get
            {
                object wartosc;
                if (!Atrybuty.TryGetValue(nazwa, out wartosc))
                    throw new COMException("Nie znaleziono atrybutu " + nazwa + ".", -2147216916);
                return wartosc;
            }
            set { Atrybuty[nazwa] = value; }
        }
        public bool Zamkniety { get; private set; }

        public void Zapisz()
        {
            if (Identyfikator == null)
            {
                Identyfikator = ++BazaDanych.OstatnieId;
                if (Symbol == null || ((string)Symbol).Length == 0)
                    Symbol = "KH" + Identyfikator;
                BazaDanych.Kontrahenci.Add(this);
            }
        }

        public void Zamknij() { Zamkniety = true; }
    }

    public class Kontrahenci : KolekcjaGT<Kontrahent>
    {
        static Kontrahenci() { ExtensibleClassFactory.RegisterObjectCreationCallback(ObiektyCOM.Nieznany); }
        private readonly BazaGT m_baza;
        public Kontrahenci(BazaGT baza) : base(baza.Kontrahenci) { m_baza = baza; }
        public dynamic Dodaj(int typ) { return new Kontrahent { BazaDanych = m_baza, Typ = typ }; }
        public dynamic Wczytaj(object id)
        {
            var kontrahent = m_baza.Kontrahenci.FirstOrDefault(k => (int)k.Identyfikator == Convert.ToInt32(id));
            if (kontrahent == null)
                throw new COMException(string.Format("Nie znaleziono kontrahenta o identyfikatorze {0}.", id));
            return kontrahent;
        }
    }

    public class KontrahenciManager
    {
        private readonly BazaGT m_baza;
        public KontrahenciManager(BazaGT baza) { m_baza = baza; }
        public Kontrahent DodajKontrahenta() { return new Kontrahent { BazaDanych = m_baza }; }
        public dynamic WczytajKontrahenta(object id) { return new Kontrahenci(m_baza).Wczytaj(id); }
        public Kontrahenci OtworzKolekcje(object filtr, object sortowanie) { return new Kontrahenci(m_baza); }
    }

    public class SuPozycja : ObiektCOM
    {
        static SuPozycja() { ExtensibleClassFactory.RegisterObjectCreationCallback(ObiektyCOM.Nieznany); }
        internal SuPozycje Wlasciciel { get; set; }
        public dynamic Id { get; internal set; }
        public dynamic TowarId { get; internal set; }
        public dynamic TowarNazwa { get; internal set; }
        public dynamic Jm { get; set; }
        public dynamic IloscJm { get; set; }
        public dynamic Opis { get; set; }
        public dynamic CenaNettoPrzedRabatem { get; set; } = 0m;
        public dynamic CenaNettoPoRabacie { get; set; } = 0m;
        public dynamic CenaBruttoPrzedRabatem { get; set; } = 0m;
        public dynamic CenaBruttoPoRabacie { get; set; } = 0m;
        public dynamic CenaMagazynowa { get; set; }
        public dynamic RabatProcent { get; set; } = 0m;
        public void Usun() { Wlasciciel.Usun(this); }
    }

    public class SuPozycje : KolekcjaGT<SuPozycja>
    {
        static SuPozycje() { ExtensibleClassFactory.RegisterObjectCreationCallback(ObiektyCOM.Nieznany); }
        private readonly SuDokument m_dokument;
        public SuPozycje(SuDokument dokument) : base(new List<SuPozycja>()) { m_dokument = dokument; }

        /// <summary>A position of the good with the given id, with its name and unit from the database.</summary>
        public dynamic Dodaj(object idTowaru)
        {
            int towarId = Convert.ToInt32(idTowaru);
            Tuple<string, string, string> towar;
            if (!m_dokument.BazaDanych.Towary.TryGetValue(towarId, out towar))
                throw new COMException(string.Format("Nie znaleziono towaru o identyfikatorze {0}.", towarId));
            var pozycja = new SuPozycja { Wlasciciel = this, Id = ++m_dokument.BazaDanych.OstatnieId, TowarId = towarId, TowarNazwa = towar.Item2, Jm = towar.Item3, IloscJm = 0m };
            Elementy.Add(pozycja);
            return pozycja;
        }

        internal void Usun(SuPozycja pozycja) { Elementy.Remove(pozycja); }
        internal IEnumerable<SuPozycja> Wszystkie { get { return Elementy; } }
        internal void Wyczysc() { Elementy.Clear(); }
    }

    public class SuBrak : ObiektCOM
    {
        static SuBrak() { ExtensibleClassFactory.RegisterObjectCreationCallback(ObiektyCOM.Nieznany); }
        public dynamic TowarSymbol { get; internal set; }
        public dynamic Jm { get; internal set; }
        public dynamic Brak { get; internal set; }
    }

    /// <summary>
    /// A trade or warehouse document of the GT system. Zapisz adds a new one (giving it its id and
    /// number) and moves the stock of a warehouse document; the goods lacking for an issue are
    /// listed in PozycjeBrakujace and block the save.
    /// </summary>
    public class SuDokument : ObiektCOM
    {
        static SuDokument() { ExtensibleClassFactory.RegisterObjectCreationCallback(ObiektyCOM.Nieznany); }
        internal BazaGT BazaDanych { get; set; }
        internal Subiekt Sesja { get; set; }
        private bool m_stanyZapisane;

        public SuDokument() { Pozycje = new SuPozycje(this); }

        public string Rodzaj { get; internal set; }
        public dynamic Identyfikator { get; internal set; }
        public dynamic Numer { get; set; }
        public dynamic NumerRozszerzenie { get; set; }
        public dynamic NumerPelny { get; internal set; }
        public dynamic Podtytul { get; set; }
        public dynamic Uwagi { get; set; }
        public dynamic Wystawil { get; set; }
        public dynamic Odebral { get; set; }
        public dynamic MiejsceWystawienia { get; set; } = "";
        public dynamic DataWystawienia { get; set; } = DateTime.Today;
        public dynamic DataSprzedazy { get; set; }
        public dynamic DataMagazynowa { get; set; } = DateTime.Today;
        public dynamic DataZakonczeniaDostawy { get; set; }
        public dynamic DoDokumentuNumerPelny { get; set; }
        public dynamic DoDokumentuDataWystawienia { get; set; }
        public dynamic KontrahentId { get; set; }
        public dynamic OdbiorcaId { get; set; }
        public dynamic KategoriaId { get; set; }
        public dynamic KasaId { get; set; }
        public dynamic PoziomCenyId { get; set; } = 0;
        public dynamic MagazynNadawczyId { get; set; }
        public dynamic MagazynOdbiorczyId { get; set; }
        public dynamic StatusDokumentu { get; set; } = 0;
        public dynamic StatusFiskalny { get; set; }
        public dynamic WalutaSymbol { get; set; }
        public dynamic LiczonyOdCenNetto { get; set; } = false;
        public dynamic FakturaUproszczona { get; set; }
        public dynamic DokumentFiskalnyDlaPodatnikaVat { get; set; }
        public dynamic RodzajZwrotuDetal { get; set; }
        /// <summary>The GT document type code (21 a sales invoice).</summary>
        public dynamic Typ { get { return Rodzaj == "FS" ? 21 : Rodzaj == "PA" || Rodzaj == "PAi" ? 12 : 0; } }
        public dynamic TypNrIdentNabywcy { get; set; }
        public dynamic NrIdentNabywcy { get; set; }
        public bool Uniewazniony { get; private set; }
        public dynamic PlatnoscGotowkaKwota { get; set; }
        public dynamic PlatnoscKartaKwota { get; set; }
        public dynamic PlatnoscKartaId { get; set; }
        public dynamic PlatnoscRatyKwota { get; set; }
        public dynamic PlatnoscRatyId { get; set; }
        public dynamic PlatnoscKredytKwota { get; set; }
        public dynamic PlatnoscKredytTermin { get; set; }
        public dynamic PlatnoscPrzelewKwota { get; set; }
        public dynamic InnaDataPlatnosciKasa { get; set; }
        public dynamic InnaDataPlatnosciBank { get; set; }
        public bool AutoPrzeliczanie { get; set; } = true;
        public dynamic WartoscNetto { get; private set; }
        public dynamic WartoscBrutto { get; private set; }
        public SuPozycje Pozycje { get; private set; }
        public KolekcjaGT<SuBrak> PozycjeBrakujace { get; private set; } = new KolekcjaGT<SuBrak>(new List<SuBrak>());
        public bool Zamkniety { get; private set; }

        private bool Rozchodowy { get { return Rodzaj == "WZ" || Rodzaj == "RW" || Rodzaj == "MM" || Rodzaj == "FS" || Rodzaj == "PA" || Rodzaj == "PAi" || Rodzaj == "FSd"; } }
        private bool Przychodowy { get { return Rodzaj == "PZ" || Rodzaj == "PZv" || Rodzaj == "PW" || Rodzaj == "ZW" || Rodzaj == "ZWn" || Rodzaj == "ZPZ"; } }
        private int Magazyn { get { return MagazynNadawczyId != null ? (int)MagazynNadawczyId : (Sesja.MagazynId ?? 0); } }

        public void Przelicz()
        {
            decimal netto = 0m, brutto = 0m;
            foreach (var p in Pozycje.Wszystkie)
            {
                netto += Convert.ToDecimal(p.CenaNettoPoRabacie ?? 0m) * Convert.ToDecimal(p.IloscJm ?? 0m);
                brutto += Convert.ToDecimal(p.CenaBruttoPoRabacie ?? 0m) * Convert.ToDecimal(p.IloscJm ?? 0m);
            }
            WartoscNetto = netto;
            WartoscBrutto = brutto;
        }

        /// <summary>Copies the positions of the document with the given id (a receipt for a return, a receipt to correct).</summary>
        public void NaPodstawie(object id)
        {
            int idDokumentu = Convert.ToInt32(id);
            var zrodlo = BazaDanych.Dokumenty.FirstOrDefault(d => (int)d.Identyfikator == idDokumentu);
            if (zrodlo == null)
                throw new COMException(string.Format("Nie znaleziono dokumentu o identyfikatorze {0}.", idDokumentu));
            KontrahentId = zrodlo.KontrahentId;
            DoDokumentuNumerPelny = zrodlo.NumerPelny;
            DoDokumentuDataWystawienia = zrodlo.DataWystawienia;
            foreach (var p in zrodlo.Pozycje.Wszystkie)
            {
                var nowa = Pozycje.Dodaj((int)p.TowarId);
                nowa.IloscJm = p.IloscJm;
                nowa.Jm = p.Jm;
                nowa.CenaNettoPrzedRabatem = p.CenaNettoPrzedRabatem;
                nowa.CenaNettoPoRabacie = p.CenaNettoPoRabacie;
                nowa.CenaBruttoPrzedRabatem = p.CenaBruttoPrzedRabatem;
                nowa.CenaBruttoPoRabacie = p.CenaBruttoPoRabacie;
                nowa.RabatProcent = p.RabatProcent;
            }
        }

        public void Zapisz()
        {
            if (AutoPrzeliczanie)
                Przelicz();
            if (Rozchodowy && !m_stanyZapisane)
            {
                var braki = new List<SuBrak>();
                foreach (var grupa in Pozycje.Wszystkie.GroupBy(p => (int)p.TowarId))
                {
                    decimal stan;
                    BazaDanych.Stany.TryGetValue(Tuple.Create(grupa.Key, Magazyn), out stan);
                    decimal potrzeba = grupa.Sum(p => Convert.ToDecimal((object)p.IloscJm ?? 0m));
                    if (potrzeba > stan)
                        braki.Add(new SuBrak { TowarSymbol = BazaDanych.Towary[grupa.Key].Item1, Jm = BazaDanych.Towary[grupa.Key].Item3, Brak = potrzeba - stan });
                }
                PozycjeBrakujace = new KolekcjaGT<SuBrak>(braki);
                if (braki.Count > 0)
                    throw new COMException("Brak towarów na magazynie.");
            }
            if (Identyfikator == null)
            {
                Identyfikator = ++BazaDanych.OstatnieId;
                if (Numer == null || (int)Numer == 0)
                    Numer = BazaDanych.Dokumenty.Count(d => d.Rodzaj == Rodzaj) + 1;
                NumerPelny = string.Format("{0} {1}{2}/{3}", Rodzaj, Numer, string.IsNullOrEmpty((string)NumerRozszerzenie) ? "" : "/" + NumerRozszerzenie,
                    (DataWystawienia is DateTime ? (DateTime)DataWystawienia : DateTime.Today).Year);
                BazaDanych.Dokumenty.Add(this);
            }
            if ((Rozchodowy || Przychodowy) && !m_stanyZapisane)
            {
                foreach (var p in Pozycje.Wszystkie)
                {
                    var klucz = Tuple.Create((int)p.TowarId, Magazyn);
                    decimal stan;
                    BazaDanych.Stany.TryGetValue(klucz, out stan);
                    decimal ilosc = Convert.ToDecimal(p.IloscJm ?? 0m);
                    BazaDanych.Stany[klucz] = Rozchodowy ? stan - ilosc : stan + ilosc;
                    if (Rodzaj == "MM" && MagazynOdbiorczyId != null)
                    {
                        var docelowy = Tuple.Create((int)p.TowarId, (int)MagazynOdbiorczyId);
                        decimal stanDocelowy;
                        BazaDanych.Stany.TryGetValue(docelowy, out stanDocelowy);
                        BazaDanych.Stany[docelowy] = stanDocelowy + ilosc;
                    }
                }
                m_stanyZapisane = true;
            }
        }

        public void Zamknij() { Zamkniety = true; }

        public void Uniewaznij()
        {
            if (Identyfikator == null)
                throw new COMException("Nie można unieważnić niezapisanego dokumentu.");
            Uniewazniony = true;
        }

        public void Usun(bool pytaj)
        {
            BazaDanych.Dokumenty.Remove(this);
        }
    }

    public class SuDokumentyManager
    {
        private readonly BazaGT m_baza;
        private readonly Subiekt m_sesja;
        public SuDokumentyManager(BazaGT baza, Subiekt sesja) { m_baza = baza; m_sesja = sesja; }

        private SuDokument Nowy(string rodzaj)
        {
            return new SuDokument { BazaDanych = m_baza, Sesja = m_sesja, Rodzaj = rodzaj, MagazynNadawczyId = m_sesja.MagazynId };
        }

        public SuDokument DodajFS() { return Nowy("FS"); }
        public SuDokument DodajFSd() { return Nowy("FSd"); }
        public SuDokument DodajPA() { return Nowy("PA"); }
        public SuDokument DodajPAi() { return Nowy("PAi"); }
        public SuDokument DodajZW() { return Nowy("ZW"); }
        public SuDokument DodajZWn() { return Nowy("ZWn"); }
        public SuDokument DodajPZ() { return Nowy("PZ"); }
        public SuDokument DodajPZv() { return Nowy("PZv"); }
        public SuDokument DodajZPZ() { return Nowy("ZPZ"); }
        public SuDokument DodajWZ() { return Nowy("WZ"); }
        public SuDokument DodajPW() { return Nowy("PW"); }
        public SuDokument DodajRW() { return Nowy("RW"); }
        public SuDokument DodajMM() { return Nowy("MM"); }

        public bool Istnieje(object id) { return m_baza.Dokumenty.Any(d => (int)d.Identyfikator == Convert.ToInt32(id)); }

        public SuDokument WczytajDokument(object id)
        {
            var dokument = m_baza.Dokumenty.FirstOrDefault(d => (int)d.Identyfikator == Convert.ToInt32(id));
            if (dokument == null)
                throw new COMException(string.Format("Nie znaleziono dokumentu o identyfikatorze {0}.", id));
            return dokument;
        }

        public dynamic Wczytaj(object id) { return WczytajDokument(id); }
    }

    /// <summary>A cash document (cash in / cash out).</summary>
    public class FinDokument : ObiektCOM
    {
        static FinDokument() { ExtensibleClassFactory.RegisterObjectCreationCallback(ObiektyCOM.Nieznany); }
        internal BazaGT BazaDanych { get; set; }
        public DokFinTypEnum Rodzaj { get; internal set; }
        public dynamic KasaId { get; internal set; }
        public dynamic Identyfikator { get; internal set; }
        public dynamic Data { get; set; }
        public dynamic Waluta { get; set; }
        public dynamic WalutaKurs { get; set; }
        public dynamic WartoscPoczatkowaWaluta { get; set; }
        public dynamic Tytulem { get; set; }
        public dynamic DokKasBezDanychKh { get; set; }

        public void Zapisz()
        {
            if (Identyfikator == null)
            {
                Identyfikator = ++BazaDanych.OstatnieId;
                BazaDanych.DokumentyFinansowe.Add(this);
            }
        }

        public void Usun(bool pytaj)
        {
            BazaDanych.DokumentyFinansowe.Remove(this);
        }
    }

    public class FinManager
    {
        private readonly BazaGT m_baza;
        public FinManager(BazaGT baza) { m_baza = baza; }
        public FinDokument DodajDokumentKasowy(DokFinTypEnum rodzaj, object idKasy)
        {
            return new FinDokument { BazaDanych = m_baza, Rodzaj = rodzaj, KasaId = idKasy };
        }
    }
}
