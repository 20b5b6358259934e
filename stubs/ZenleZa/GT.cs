// Stand-in for the GT trade system's COM automation server (the ZenleZa interop: GT, Navireo,
// Subiekt, documents, customers, cash documents) and its Sprint licence interface. It works on the
// external system's tables that the synchroniser reads (db/synchronizacja.sql: tw__Towar,
// kh__Kontrahent and adr__Ewid, syszewn.stany, dok__Dokument and syszewn.dokumenty_pozycje), on the
// server and database of the session, so what the synchroniser writes lands there and moves the
// stock there; the open objects of a session (and cash documents, which have no table) are kept in
// its store, one per server and database (MagazynGT). Values the COM server gives as VARIANTs are
// dynamic here, as the embedded interop types made them. The Sprint licence part has no licences:
// it always refuses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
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
        /// <summary>Warehouses taken over by a shop, by warehouse id: the shop's guid.</summary>
        public Dictionary<int, string> PrzejeteMagazyny { get; } = new Dictionary<int, string>();
        public HashSet<Guid> SklepySprint { get; } = new HashSet<Guid>();
        public string ZarejestrowanySklep { get; set; }
        public string WersjaTekst { get; set; } = "1.48.0";
        internal int OstatnieId;
        /// <summary>The connection to the external system's database, from the session's login.</summary>
        internal string Polaczenie { get; set; }

        /// <summary>Runs a statement on the external system's database with the values as @p0, @p1, ...; the first value back.</summary>
        internal object Sql(string polecenie, params object[] wartosci)
        {
            using (var c = new SqlConnection(Polaczenie))
            {
                c.Open();
                var k = new SqlCommand(polecenie, c);
                for (int i = 0; i < wartosci.Length; i++)
                    k.Parameters.AddWithValue("@p" + i, wartosci[i] ?? DBNull.Value);
                object wynik = k.ExecuteScalar();
                return wynik == DBNull.Value ? null : wynik;
            }
        }

        /// <summary>A good of tw__Towar: symbol, name, unit, its VAT rate (percent); null when there is none.</summary>
        internal Tuple<string, string, string, decimal> Towar(int id)
        {
            string wiersz = (string)Sql("SELECT tw_symbol || chr(9) || tw_nazwa || chr(9) || tw_jednostka || chr(9) || coalesce((SELECT procent FROM syszewn.stawki_vat WHERE id = tw_vat), 0) FROM tw__towar WHERE tw_id = @p0", id);
            if (wiersz == null)
                return null;
            var pola = wiersz.Split('\t');
            return Tuple.Create(pola[0], pola[1], pola[2], decimal.Parse(pola[3], System.Globalization.CultureInfo.InvariantCulture));
        }

        internal decimal Stan(int towar, int magazyn)
        {
            return Convert.ToDecimal(Sql("SELECT coalesce(sum(stan), 0) FROM syszewn.stany WHERE towar = @p0 AND magazyn = @p1", towar, magazyn));
        }

        internal void ZmienStan(int towar, int magazyn, decimal zmiana)
        {
            Sql("INSERT INTO syszewn.stany (towar, magazyn, stan) VALUES (@p0, @p1, @p2) ON CONFLICT (towar, magazyn) DO UPDATE SET stan = syszewn.stany.stan + @p2", towar, magazyn, zmiana);
        }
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
            var baza = MagazynGT.Baza(Serwer, Baza);
            baza.Polaczenie = new SqlConnectionStringBuilder { DataSource = Serwer, InitialCatalog = Baza, UserID = Uzytkownik,
                Password = new DbManLib.CoScramblerClass().Decode(UzytkownikHaslo ?? "", 16) }.ConnectionString;
            return new Subiekt(baza);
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
            BazaDanych.Polaczenie = new SqlConnectionStringBuilder { DataSource = serwer, InitialCatalog = baza, UserID = uzytkownik, Password = haslo }.ConnectionString;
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

        /// <summary>Writes the customer to kh__Kontrahent and its main address with its NIP to adr__Ewid.</summary>
        public void Zapisz()
        {
            if (Identyfikator == null)
            {
                Identyfikator = Convert.ToInt32(BazaDanych.Sql("SELECT coalesce(max(kh_id), 0) + 1 FROM kh__kontrahent"));
                if (Symbol == null || ((string)Symbol).Length == 0)
                    Symbol = "KH" + Identyfikator;
                BazaDanych.Sql("INSERT INTO kh__kontrahent (kh_id, kh_akronim, kh_nazwa) VALUES (@p0, '', '')", (int)Identyfikator);
                BazaDanych.Sql("INSERT INTO adr__ewid (adr_idobiektu, adr_typadresu) VALUES (@p0, 1)", (int)Identyfikator);
                BazaDanych.Kontrahenci.Add(this);
            }
            BazaDanych.Sql("UPDATE kh__kontrahent SET kh_symbol = @p1, kh_akronim = coalesce(@p2, ''), kh_nazwa = coalesce(@p3, @p2, ''), kh_regon = @p4, kh_email = @p5, kh_www = @p6, kh_opis = @p7 WHERE kh_id = @p0",
                (int)Identyfikator, (string)Symbol, (string)Nazwa, (string)NazwaPelna, (string)REGON, (string)Email, (string)WWW, (string)Uwagi);
            BazaDanych.Sql("UPDATE adr__ewid SET adr_nip = @p1, adr_ulica = @p2, adr_nrdomu = @p3, adr_nrlokalu = @p4, adr_kod = @p5, adr_miejscowosc = @p6 WHERE adr_idobiektu = @p0 AND adr_typadresu = 1",
                (int)Identyfikator, (string)NIP, (string)Ulica, (string)NrDomu, (string)NrLokalu, (string)KodPocztowy, (string)Miejscowosc);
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
            if (kontrahent != null)
                return kontrahent;
            // As the COM server gives them: empty text, not null.
            string wiersz = (string)m_baza.Sql("SELECT concat_ws(chr(9), coalesce(k.kh_symbol, ''), k.kh_akronim, k.kh_nazwa, coalesce(k.kh_regon, ''), coalesce(k.kh_email, ''), "
                + "coalesce(k.kh_www, ''), coalesce(k.kh_pesel, ''), coalesce(a.adr_nip, ''), coalesce(a.adr_ulica, ''), coalesce(a.adr_nrdomu, ''), coalesce(a.adr_nrlokalu, ''), "
                + "coalesce(a.adr_kod, ''), coalesce(a.adr_miejscowosc, ''), k.kh_detaliczny::text) FROM kh__kontrahent k "
                + "LEFT JOIN adr__ewid a ON a.adr_idobiektu = k.kh_id AND a.adr_typadresu = 1 WHERE k.kh_id = @p0", Convert.ToInt32(id));
            if (wiersz == null)
                throw new COMException(string.Format("Nie znaleziono kontrahenta o identyfikatorze {0}.", id));
            var pola = wiersz.Split('\t');
            kontrahent = new Kontrahent { BazaDanych = m_baza, Identyfikator = Convert.ToInt32(id), Symbol = pola[0], Nazwa = pola[1], NazwaPelna = pola[2],
                REGON = pola[3], Email = pola[4], WWW = pola[5], WlascicielPesel = pola[6], NIP = pola[7], Ulica = pola[8], NrDomu = pola[9], NrLokalu = pola[10],
                KodPocztowy = pola[11], Miejscowosc = pola[12], OdbiorcaDetaliczny = pola[13] == "true", Uwagi = "" };
            m_baza.Kontrahenci.Add(kontrahent);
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
        internal decimal VatProcent { get; set; }
        public void Usun() { Wlasciciel.Usun(this); }

        internal decimal CenaBrutto { get { return Convert.ToDecimal(CenaBruttoPoRabacie ?? 0m); } }
        internal decimal WartoscBrutto { get { return Math.Round(CenaBrutto * Convert.ToDecimal(IloscJm ?? 0m), 2); } }
        /// <summary>The net price where it is given; where only the gross one is, the gross price less the VAT in it at the good's rate.</summary>
        internal decimal CenaNetto
        {
            get { decimal netto = Convert.ToDecimal(CenaNettoPoRabacie ?? 0m); return netto != 0m ? netto : Math.Round(CenaBrutto * 100m / (100m + VatProcent), 2); }
        }
        /// <summary>The net value from the net price where it is given; else the gross value less the VAT in it.</summary>
        internal decimal WartoscNetto
        {
            get
            {
                decimal netto = Convert.ToDecimal(CenaNettoPoRabacie ?? 0m);
                return netto != 0m ? Math.Round(netto * Convert.ToDecimal(IloscJm ?? 0m), 2) : WartoscBrutto - Math.Round(WartoscBrutto * VatProcent / (100m + VatProcent), 2);
            }
        }
    }

    public class SuPozycje : KolekcjaGT<SuPozycja>
    {
        static SuPozycje() { ExtensibleClassFactory.RegisterObjectCreationCallback(ObiektyCOM.Nieznany); }
        private readonly SuDokument m_dokument;
        public SuPozycje(SuDokument dokument) : base(new List<SuPozycja>()) { m_dokument = dokument; }

        /// <summary>A position of the good with the given id or symbol, with its name, unit and VAT rate from the database.</summary>
        public dynamic Dodaj(object idTowaru)
        {
            int towarId = Convert.ToInt32((idTowaru is string ? m_dokument.BazaDanych.Sql("SELECT tw_id FROM tw__towar WHERE tw_symbol = @p0", idTowaru) : idTowaru) ?? 0);
            var towar = m_dokument.BazaDanych.Towar(towarId);
            if (towar == null)
                throw new COMException(string.Format("Nie znaleziono towaru o identyfikatorze {0}.", idTowaru));
            var pozycja = new SuPozycja { Wlasciciel = this, Id = ++m_dokument.BazaDanych.OstatnieId, TowarId = towarId, TowarNazwa = towar.Item2, Jm = towar.Item3, IloscJm = 0m, VatProcent = towar.Item4 };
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
    /// number) or writes an added one's values and positions again, and, confirmed (StatusDokumentu
    /// 1, a new document's default), moves the stock by what its positions changed since its last
    /// save; the goods lacking for an issue are listed in PozycjeBrakujace and block the save with
    /// the shortage's error code. Unconfirmed (0) it has no stock effect and its save checks none.
    /// </summary>
    public class SuDokument : ObiektCOM
    {
        static SuDokument() { ExtensibleClassFactory.RegisterObjectCreationCallback(ObiektyCOM.Nieznany); }
        internal BazaGT BazaDanych { get; set; }
        internal Subiekt Sesja { get; set; }
        /// <summary>What the document's last save took from or gave to the stock, by good.</summary>
        private Dictionary<int, decimal> m_skutek = new Dictionary<int, decimal>();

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
        public dynamic StatusDokumentu { get; set; } = 1;
        public dynamic StatusFiskalny { get; set; }
        public dynamic WalutaSymbol { get; set; }
        public dynamic LiczonyOdCenNetto { get; set; } = false;
        public dynamic FakturaUproszczona { get; set; }
        public dynamic DokumentFiskalnyDlaPodatnikaVat { get; set; }
        public dynamic RodzajZwrotuDetal { get; set; }
        /// <summary>The document kind as dok__Dokument keeps it (dok_Typ, dok_Podtyp): the warehouse kinds and the returns as
        /// db/synchronizacja.sql lists them, the sales kinds apart from them (21 a sales invoice, 20 a receipt).</summary>
        private static readonly Dictionary<string, int[]> Typy = new Dictionary<string, int[]> {
            { "FS", new[] { 21, 0 } }, { "FSd", new[] { 21, 1 } }, { "PA", new[] { 20, 0 } }, { "PAi", new[] { 20, 1 } }, { "ZW", new[] { 4, 0 } },
            { "ZWn", new[] { 4, 1 } }, { "PZ", new[] { 11, 1 } }, { "PZv", new[] { 11, 3 } }, { "ZPZ", new[] { 11, 4 } }, { "PW", new[] { 10, 1 } },
            { "WZ", new[] { 10, 2 } }, { "RW", new[] { 35, 0 } }, { "MM", new[] { 9, 0 } } };
        public dynamic Typ { get { return Typy[Rodzaj][0]; } }
        private int Podtyp { get { return Typy[Rodzaj][1]; } }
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
                netto += p.WartoscNetto;
                brutto += p.WartoscBrutto;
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
            var skutek = (Rozchodowy || Przychodowy) && (int)StatusDokumentu == 1
                ? Pozycje.Wszystkie.GroupBy(p => (int)p.TowarId).ToDictionary(g => g.Key, g => g.Sum(p => Convert.ToDecimal((object)p.IloscJm ?? 0m)))
                : new Dictionary<int, decimal>();
            if (Rozchodowy)
            {
                var braki = new List<SuBrak>();
                foreach (var towar in skutek)
                {
                    decimal zapisane;
                    m_skutek.TryGetValue(towar.Key, out zapisane);
                    decimal brak = towar.Value - zapisane - BazaDanych.Stan(towar.Key, Magazyn);
                    if (brak > 0)
                        braki.Add(new SuBrak { TowarSymbol = BazaDanych.Towar(towar.Key).Item1, Jm = BazaDanych.Towar(towar.Key).Item3, Brak = brak });
                }
                PozycjeBrakujace = new KolekcjaGT<SuBrak>(braki);
                if (braki.Count > 0)
                    throw new COMException("Brak towarów na magazynie.", -2147217568);
            }
            if (Identyfikator == null)
            {
                Identyfikator = Convert.ToInt32(BazaDanych.Sql("SELECT coalesce(max(dok_id), 0) + 1 FROM dok__dokument"));
                if (Numer == null || (int)Numer == 0)
                    Numer = Convert.ToInt32(BazaDanych.Sql("SELECT count(*) + 1 FROM dok__dokument WHERE dok_typ = @p0 AND dok_podtyp = @p1", Typ, Podtyp));
                NumerPelny = string.Format("{0} {1}{2}/{3}", Rodzaj, Numer, string.IsNullOrEmpty((string)NumerRozszerzenie) ? "" : "/" + NumerRozszerzenie,
                    (DataWystawienia is DateTime ? (DateTime)DataWystawienia : DateTime.Today).Year);
                BazaDanych.Sql("INSERT INTO dok__dokument (dok_id, dok_typ, dok_podtyp, dok_nr, dok_nrpelny, dok_datawyst, dok_magid, dok_kontrahent, dok_uwagi, dok_netto, dok_brutto) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)",
                    (int)Identyfikator, Typ, Podtyp, (int)Numer, (string)NumerPelny, DataWystawienia is DateTime ? (DateTime)DataWystawienia : DateTime.Today, Magazyn,
                    KontrahentId == null ? null : (object)Convert.ToInt32(KontrahentId), (string)Uwagi, Convert.ToDecimal(WartoscNetto ?? 0m), Convert.ToDecimal(WartoscBrutto ?? 0m));
                BazaDanych.Dokumenty.Add(this);
            }
            else
                BazaDanych.Sql("UPDATE dok__dokument SET dok_netto = @p1, dok_brutto = @p2 WHERE dok_id = @p0", (int)Identyfikator, Convert.ToDecimal(WartoscNetto ?? 0m), Convert.ToDecimal(WartoscBrutto ?? 0m));
            BazaDanych.Sql("DELETE FROM syszewn.dokumenty_pozycje WHERE dokument = @p0", (int)Identyfikator);
            int lp = 0;
            foreach (var p in Pozycje.Wszystkie)
            {
                decimal ilosc = Convert.ToDecimal(p.IloscJm ?? 0m);
                BazaDanych.Sql("INSERT INTO syszewn.dokumenty_pozycje (dokument, lp, towar, ilosc, cenanetto, cenabrutto, wartnetto, wartbrutto, jednostka) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                    (int)Identyfikator, ++lp, (int)p.TowarId, ilosc, p.CenaNetto, p.CenaBrutto, p.WartoscNetto, p.WartoscBrutto, (string)p.Jm ?? "szt.");
            }
            foreach (int towar in skutek.Keys.Union(m_skutek.Keys).ToList())
            {
                decimal teraz, zapisane;
                skutek.TryGetValue(towar, out teraz);
                m_skutek.TryGetValue(towar, out zapisane);
                if (teraz == zapisane)
                    continue;
                BazaDanych.ZmienStan(towar, Magazyn, Rozchodowy ? zapisane - teraz : teraz - zapisane);
                if (Rodzaj == "MM" && MagazynOdbiorczyId != null)
                    BazaDanych.ZmienStan(towar, (int)MagazynOdbiorczyId, teraz - zapisane);
            }
            m_skutek = skutek;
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
            if (Identyfikator != null)
                BazaDanych.Sql("DELETE FROM dok__dokument WHERE dok_id = @p0", (int)Identyfikator);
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

        public bool Istnieje(object id) { return m_baza.Sql("SELECT 1 FROM dok__dokument WHERE dok_id = @p0", Convert.ToInt32(id)) != null; }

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
