using System;
using System.Linq;
using Forest.Common.DB;
using Forest.Synchronizator;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using Xunit;

namespace Forest.Tests
{
    public class SynchronizatorTests
    {
        private static MoriaDbHandler Handler(string baza)
        {
            return new MoriaDbHandler { Settings = new SystemZewnetrznyUstawienia { Serwer = "127.0.0.1", Baza = baza } };
        }

        [Fact]
        public void SlownikiZSystemuNexoTrafiajaDoSklepu()
        {
            var baza = MagazynSfery.Baza("127.0.0.1", "Slowniki");
            baza.Zapisz(new Uzytkownik { Login = "Szef" });
            var magazyn = baza.Zapisz(new Magazyn { Symbol = "MAG", Nazwa = "Główny", MagazynGlowny = true, Adres = new Adres { Szczegoly = new AdresSzczegoly { Miejscowosc = "Gdańsk" } } });
            var euro = new Waluta { Symbol = "EUR", Nazwa = "euro" };
            euro.Kursy.Add(new KursWaluty { Data = new DateTime(2024, 1, 2), Kurs = 4.30m });
            euro.Kursy.Add(new KursWaluty { Data = new DateTime(2024, 1, 3), Kurs = 4.35m });
            baza.Zapisz(euro);

            Wynik wynik;
            var magazyny = Handler("Slowniki").F_pobierzDaneMagazynow(out wynik);
            Assert.Equal("Główny", magazyny[magazyn.Id].Nazwa);
            Assert.True(magazyny[magazyn.Id].Glowny);

            var kursy = Handler("Slowniki").F_pobierzKursyWalut(out wynik);
            Assert.Equal(4.35m, kursy["eur"].Kurs);
            Assert.Equal(new DateTime(2024, 1, 3), kursy["eur"].DataKursu);
        }

        [Fact]
        public void KorektaPrzyjeciaIRozchodWewnetrznyZNexoSaKluczowaneSwoimId()
        {
            var baza = MagazynSfery.Baza("127.0.0.1", "Korekty");
            baza.Zapisz(new Uzytkownik { Login = "Szef" });
            var magazyn = baza.Zapisz(new Magazyn { Symbol = "MAG", Nazwa = "Główny" });
            var status = new StatusDokumentu { SkutekMagazynowyPrzyjecia = 3 };
            var kpz = baza.Zapisz(new DokumentKPZ { Magazyn = magazyn, StatusDokumentu = status, PowstalZHandlowego = true,
                DokumentPowiazany = new DokumentKDZ { DokumentKorygowany = new DokumentDZ() }, Konfiguracja = new Konfiguracja { Symbol = "KPZ" } });
            var rw = baza.Zapisz(new DokumentRW { Magazyn = magazyn, StatusDokumentu = status, Konfiguracja = new Konfiguracja { Symbol = "RW" } });
            var definicja = new Forest.Synchronizacja.Wspolne.SyncDefinicja();
            definicja.Przyjecia.PZa = true;
            definicja.Przyjecia.RW = true;

            Wynik wynik;
            var dokumenty = Handler("Korekty").F_pobierzDokMagazynowe(definicja, magazyn.Id, out wynik);
            Assert.True(dokumenty != null, wynik.Komunikat);
            Assert.Equal(Forest.Obiekty.DokumentMagazynowyEnum.ZwiekszenieKPZ, dokumenty[kpz.Id].Typ);
            Assert.Equal(Forest.Obiekty.DokumentMagazynowyEnum.RW, dokumenty[rw.Id].Typ);
        }

        [Fact]
        public void PromocjaNexoBezKryteriumPoziomuCenObejmujeWszystkieCenniki()
        {
            var baza = MagazynSfery.Baza("127.0.0.1", "Promocje");
            var szef = baza.Zapisz(new Uzytkownik { Login = "Szef" });
            var promocja = new Promocja { Nazwa = "Wszystkie cenniki", PromocjaDoSzybkiejSprzedazy = true, AktywowanaPrzez = szef };
            promocja.KryteriaWyboru.Add(new KryteriumWyboru { PluginKryteriumWyboru = InsERT.Moria.Promocje.FunkcjeKryteriumWyboru.FunkcjaKryteriumWyboruOkresObowiazywania, ParametrOkresuObowiazywania = new ParametrOkresuObowiazywania() });
            promocja.KryteriaWyboru.Add(new KryteriumWyboru { PluginKryteriumWyboru = InsERT.Moria.Promocje.FunkcjeKryteriumWyboru.FunkcjaKryteriumWyboruPodmiotu, ParametrWyboruPodmiotu = new ParametrWyboruPodmiotu() });
            promocja.KryteriaWyboru.Add(new KryteriumWyboru { PluginKryteriumWyboru = InsERT.Moria.Promocje.FunkcjeKryteriumWyboru.FunkcjaKryteriumWyboruAsortymentu, ParametrWyboruAsortymentu = new ParametrWyboruAsortymentu() });
            baza.Zapisz(promocja);

            Wynik wynik;
            var promocje = Handler("Promocje").F_pobierzDaneNowychPromocji(out wynik);
            Assert.Equal("Wszystkie cenniki", Assert.Single(promocje).Nazwa);
            Assert.Empty(promocje[0].ListaIdCennikow);
        }

        [Fact]
        public void BezOperatoraWBazieNexoSesjaSieNieOtwiera()
        {
            MagazynSfery.Baza("127.0.0.1", "Pusta");
            Wynik wynik;
            Assert.Throws<Forest.Synchronizator.Sfera.MoriaException>(() => Handler("Pusta").F_pobierzDaneMagazynow(out wynik));
        }
    }
}

namespace Forest.Tests
{
    public class SynchronizatorKontrahenciTests
    {
        [Fact]
        public void KontrahentSklepuTrafiaDoSystemuNexoIWracaZNiego()
        {
            var baza = MagazynSfery.Baza("127.0.0.1", "Kontrahenci");
            baza.Zapisz(new Uzytkownik { Login = "Kowalski", Haslo = "tajne" });
            var handler = new MoriaDbHandler { Settings = new SystemZewnetrznyUstawienia { Serwer = "127.0.0.1", Baza = "Kontrahenci" } };
            var api = new Forest.Synchronizator.Sfera.MoriaSferaApi(null, handler);
            api.Loguj("127.0.0.1", "forest", "forest", "Kontrahenci", "Jan", "Kowalski", "tajne", 1, 0, null);

            var kontrahent = new Forest.Obiekty.Podmiot { Symbol = "K1", Nazwa = "Sklep Pod Lipą", Akronim = "Lipa", NIP = "5250000001" };
            int id = api.DodajKontrahenta(kontrahent, 0, false);

            Assert.True(handler.F_istniejeKontrahent(id));
            Assert.Equal(id, handler.F_idZewnPodmiotuZNIPem("5250000001"));
        }
    }
}

namespace Forest.Tests
{
    /// <summary>The nexo side from the service's start (SyncObsluga.InicjalizujPolaczenia: the nexo database and the
    /// launcher's database of db/nexo, the deployment's folders, the store file a user fills), then its jobs as the
    /// service runs them, behind the licence check.</summary>
    public class SynchronizacjaNexoTests : Xunit.IClassFixture<SerwerSql>
    {
        static readonly System.Data.SqlClient.SqlConnectionStringBuilder Baza = new System.Data.SqlClient.SqlConnectionStringBuilder(Environment.GetEnvironmentVariable("FOREST_SQL")
            ?? "Data Source=127.0.0.1,14330;Initial Catalog=forest;User ID=forest;Password=forest");

        // As the README: the two databases made and loaded with psql (PostgreSQL keeps the launcher's name as spelt).
        static void Psql(string baza, string argumenty)
        {
            var start = new System.Diagnostics.ProcessStartInfo("psql", "-q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U " + Baza.UserID + " -d " + baza + " " + argumenty) { UseShellExecute = false, RedirectStandardError = true };
            start.EnvironmentVariables["PGPASSWORD"] = Baza.Password;
            var p = System.Diagnostics.Process.Start(start);
            string bledy = p.StandardError.ReadToEnd();
            p.WaitForExit();
            Assert.True(p.ExitCode == 0, bledy);
        }

        static object Sql(string polecenie)
        {
            using (var c = new System.Data.SqlClient.SqlConnection(new System.Data.SqlClient.SqlConnectionStringBuilder(Baza.ConnectionString) { InitialCatalog = "forest_nexo" }.ConnectionString))
            {
                c.Open();
                return new System.Data.SqlClient.SqlCommand(polecenie, c).ExecuteScalar();
            }
        }

        static string Plik(string nazwa)
        {
            var katalog = new System.IO.DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!System.IO.File.Exists(System.IO.Path.Combine(katalog.FullName, "Forest.sln"))) katalog = katalog.Parent;
            return System.IO.Path.Combine(katalog.FullName, nazwa);
        }

        [Fact]
        public void SklepSlownikiTowaryCenyKontrahenciIUzytkownicyZNexoParagonDoNexo()
        {
            // The nexo database and the launcher's; a shop as the management logic makes a new one (without sample data).
            foreach (var baza in new[] { "forest_nexo", "nexo_testy", "ZenleZa_Launcher" })
                Psql(Baza.InitialCatalog, "-c \"DROP DATABASE IF EXISTS \\\"" + baza + "\\\" WITH (FORCE)\"" + (baza == "forest_nexo" ? "" : " -c \"CREATE DATABASE \\\"" + baza + "\\\"\""));
            foreach (var baza in new[] { "nexo_testy", "ZenleZa_Launcher" })
                Psql("\"" + baza + "\"", "-f " + Plik("db/nexo/nexo.sql"));
            string wdrozenia = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
            foreach (var katalog in new[] { "Bin", "Config", "Work" })
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(wdrozenia, "Nexo", "Nexo", katalog));
            System.IO.Directory.CreateDirectory(PlikSfery.Katalog);
            System.IO.File.WriteAllText(PlikSfery.Plik("nexo_testy"), @"<Sfera Wersja='1.0.0.0'>
  <Uzytkownik Id='745a2355-ec3a-4706-9f62-f9bdec840c0e' Login='Szef' Sygnatura='SZ'><Osoba><Osoba Imie='Jan' Nazwisko='Szef' /></Osoba></Uzytkownik>
  <Magazyn Id='9701' Symbol='NX' Nazwa='Magazyn nexo' MagazynGlowny='true'><Adres><Adres><Szczegoly><AdresSzczegoly Miejscowosc='Gdańsk' Ulica='Długa' /></Szczegoly></Adres></Adres></Magazyn>
  <PodmiotMojaFirma Id='9720' NazwaSkrocona='Sklep' NIP='5250000001'><Sygnatura><Sygnatura PelnaSygnatura='SKLEP' /></Sygnatura><Firma><Firma Nazwa='Sklep Pod Lipą' REGON='190000000' /></Firma>
    <AdresPodstawowy><AdresPodmiotu><Szczegoly><AdresSzczegoly Miejscowosc='Gdańsk' Ulica='Długa' NrDomu='1' KodPocztowy='80-001' /></Szczegoly></AdresPodmiotu></AdresPodstawowy></PodmiotMojaFirma>
  <Podmiot Id='9721' NazwaSkrocona='Kowalski' NIP='5250000002'><Sygnatura><Sygnatura PelnaSygnatura='KOWALSKI' /></Sygnatura><Firma><Firma Nazwa='Hurtownia Kowalski' REGON='190000001' /></Firma>
    <AdresPodstawowy><AdresPodmiotu><Szczegoly><AdresSzczegoly Miejscowosc='Sopot' Ulica='Morska' NrDomu='2' KodPocztowy='81-001' /></Szczegoly></AdresPodmiotu></AdresPodstawowy></Podmiot>
  <StawkaVat k='v23' Id='5d0c6f0e-8e51-4f0b-9a34-000000000023' Symbol='N23' Nazwa='nexo 23%' Stawka='23' />
  <FormaPlatnosci Id='9703' Nazwa='Gotówka'><TypPlatnosci><TypPlatnosci Nazwa='Gotówka' Gotowkowy='true' Kasowy='true' Sprzedazy='true' /></TypPlatnosci></FormaPlatnosci>
  <JednostkaMiary k='szt' Id='9702' Symbol='szt.' Nazwa='sztuka' Precyzja='0' />
  <PoziomCen k='detal' Nazwa='Detaliczna' PrzeznaczonyDlaSubiektaSprint='true' Waluta='#pln'>
    <Cenniki><Cennik PoziomCen='#detal' Bazowy='true'><PozycjeCennika><PozycjaCennika Asortyment='#kawa' CenaNetto='10' CenaBrutto='12.30' /></PozycjeCennika></Cennik></Cenniki>
  </PoziomCen>
  <Waluta k='pln' Symbol='PLN' Nazwa='złoty' />
  <Asortyment k='kawa' Id='9711' Symbol='NX-KAWA' Nazwa='Kawa nexo' PKWiU='10.83' StawkaVatSprzedaz='#v23' PodstawowaJednostkaMiaryAsortymentu='#jk'>
    <JednostkiMiar><JednostkaMiaryAsortymentu k='jk' JednostkaMiary='#szt' NazwaAsortymentuDlaUrzadzeniaFiskalnego='KAWA'><PodstawowyKodKreskowy><KodKreskowy Kod='5900000009711' /></PodstawowyKodKreskowy></JednostkaMiaryAsortymentu></JednostkiMiar>
  </Asortyment>
</Sfera>");
            var ustawienia = new Forest.Common.DB.DBUstawienia { sql_server = Baza.DataSource, database = "forest_nexo",
                auth_mode = Forest.Common.DB.RodzajAutentykacji.SQLServer, SamLogin = Baza.UserID, SamoHaslo = Baza.Password, DeploymentsDirectory = wdrozenia };
            Forest.Common.Global.Inicjalizuj();
            Forest.SOS.BusinessLogic.SubiektSprintZarzadzanie.ZalozNowaBazeDanych(ustawienia, false);
            // The external system of the shop: the nexo database, its password encrypted as the management logic stores it.
            using (var c = new System.Data.SqlClient.SqlConnection(new System.Data.SqlClient.SqlConnectionStringBuilder(Baza.ConnectionString) { InitialCatalog = "forest_nexo" }.ConnectionString))
            {
                c.Open();
                var k = new System.Data.SqlClient.SqlCommand("UPDATE parametry_gt SET serwer = @serwer, podmiot = 'nexo_testy', uzytkownik = @uzytkownik, haslo = @haslo WHERE id = 1", c);
                k.Parameters.AddWithValue("@serwer", Baza.DataSource);
                k.Parameters.AddWithValue("@uzytkownik", Baza.UserID);
                k.Parameters.AddWithValue("@haslo", Forest.Common.SzyfratorRSA.F_zakodujCiag(Baza.Password));
                Assert.Equal(1, k.ExecuteNonQuery());
            }
            var obsluga = SyncObsluga.ZwrocInstancje("nexo_testy");
            obsluga.InicjalizujPolaczenia(ustawienia, 0);
            Assert.True(obsluga.DlaNexo);
            Assert.Equal(System.IO.Path.Combine(wdrozenia, "Nexo", "Nexo", "Bin"), Forest.Synchronizator.Sfera.MoriaKonektor.Instance.ExternalLaunchMessage.BinariesDirectory);

            var pole = (Func<string, object>)(n => typeof(SyncObsluga).GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(obsluga));
            var sync = new SynchronizacjaMoria((ForestDB)pole("m_welvaza"), (Forest.Synchronizator.Interfejsy.ISystemZewnetrznyDbHandler)pole("m_systemZewn"));
            var raport = new Forest.Synchronizacja.Wspolne.SyncRaport(new Forest.Synchronizacja.Wspolne.SyncHarmonogram { Nazwa = "Nexo", Zlecajacy = new Forest.Obiekty.Uzytkownik() },
                Forest.Synchronizacja.Wspolne.SyncStatusEnum.Pracuje, DateTime.Now, null);
            sync.F_synchronizujSlowniki(raport);
            Assert.True(raport.Slowniki == Forest.Synchronizacja.Wspolne.SyncStatusEnum.Wykonany, raport.Slowniki + ": " + raport.SlownikiInfo + raport.Info);
            Assert.Equal("NX", Sql("SELECT mag_symbol FROM mag__magazyny WHERE mag_nazwa = 'Magazyn nexo'"));

            // The shop's main price list follows the first nexo price level (set in the sync parameters).
            Sql("UPDATE ustawienia_synchronizacji SET cennik = 'Cennik1' WHERE id = 1");
            var definicja = new Forest.Synchronizacja.Wspolne.SyncDefinicja();
            Forest.Common.DB.Wynik wynik;
            ((ForestDB)pole("m_welvaza")).F_pobierzUstawieniaSynchro(definicja, out wynik);
            raport.Id = ((ForestDB)pole("m_welvaza")).Synchronizacja_Raport_Dodaj(raport, out wynik);
            sync.F_syncTowary(definicja, raport);
            Assert.True(raport.Towary == Forest.Synchronizacja.Wspolne.SyncStatusEnum.Wykonany, raport.Towary + ": " + raport.TowaryInfo + raport.Info);
            Assert.Equal("Kawa nexo", Sql("SELECT twr_nazwa FROM twr__towary WHERE twr_symbol = 'NX-KAWA'"));
            sync.F_synchronizujCenniki(definicja, raport);
            Assert.True(raport.Cenniki == Forest.Synchronizacja.Wspolne.SyncStatusEnum.Wykonany, raport.Cenniki + ": " + raport.CennikiInfo);
            Assert.Equal(12.30m, Sql("SELECT c.brutto FROM ceny c JOIN twr__towary t ON t.twr_id = c.towar_id WHERE t.twr_symbol = 'NX-KAWA'"));

            // The shop's own company and a customer come from nexo.
            sync.F_synchronizujDaneSklepu(definicja, raport);
            Assert.Equal(9720, Sql("SELECT p.pdm_idzewn FROM pdm_sklepy s JOIN pdm__podmioty p ON p.pdm_id = s.skl_podmiotid"));
            sync.SynchronizujKontrahentow(definicja, raport);
            Assert.True(raport.Kontrahenci == Forest.Synchronizacja.Wspolne.SyncStatusEnum.Wykonany, raport.Kontrahenci + ": " + raport.KontrahenciInfo);
            Assert.Equal("Hurtownia Kowalski", Sql("SELECT pdm_nazwa FROM pdm__podmioty WHERE pdm_idzewn = 9721"));

            // A receipt of the till for the shop's own company (no customer), one coffee paid in cash, goes to nexo.
            sync.F_synchronizujUzytkownikow(raport);
            Sql("INSERT INTO formy_platnosci (id, nazwa, skrot, typ, priorytet) VALUES (9981, 'Gotówka', 'G', 0, 1)");
            Sql("INSERT INTO dok__dokumenty (dok_id, dok_typ, dok_stan, dok_nr, dok_nrpelny, dok_pracownikid, dok_podmiotid, dok_wartoscnetto, dok_wartoscbrutto, dok_wartosccalk) "
                + "SELECT 9982, 1, 1, 1, 'PA 1', min(uzt_id), (SELECT skl_podmiotid FROM pdm_sklepy), 10, 12.30, 12.30 FROM pdm_uzytkownicy");
            Sql("INSERT INTO dok_pozycje (poz_id, poz_dokumentid, poz_lp, poz_towarid, poz_cenanettopr, poz_cenabruttopr, poz_cenanetto, poz_cenabrutto, poz_ilosc, poz_wartoscrabat, poz_wartoscnetto, poz_wartoscbrutto, poz_wartoscnettopr, poz_wartoscbruttopr, poz_wartoscvat, poz_wartosc, poz_stawkavat, poz_symbolvat) "
                + "SELECT 9982, 9982, 1, twr_id, 10, 12.30, 10, 12.30, 1, 0, 10, 12.30, 10, 12.30, 2.30, 12.30, 23, 'N23' FROM twr__towary WHERE twr_symbol = 'NX-KAWA'");
            Sql("INSERT INTO platnosci (dokument_id, forma_id, kwota) VALUES (9982, 9981, 12.30)");
            definicja.Magazyn = new Forest.Obiekty.Magazyn { Id = 9701 };
            definicja.EksportSprzedazy.GrupujParagony = false;
            sync.SynchronizujParagony(definicja, raport);
            Assert.True(raport.EksportParagonow == Forest.Synchronizacja.Wspolne.SyncStatusEnum.Wykonany, raport.EksportParagonow + ": " + raport.EksportParagonowInfo);
            Assert.Equal(1, Sql("SELECT dok_zsynchronizowany FROM dok__dokumenty WHERE dok_id = 9982"));
            // The receipt is in the nexo store, saved to its file, with its totals from its line (12.30 gross at 23%).
            string dokument = System.IO.File.ReadAllText(PlikSfery.Plik("nexo_testy")).Split(new[] { "<DokumentDS " }, StringSplitOptions.None)[1];
            Assert.Contains("NettoPoRabacie=\"10.00\" BruttoPoRabacie=\"12.30\"", dokument.Substring(0, dokument.IndexOf("<Pozycje>")));

            // A simplified invoice kept under its own kind (6, without the simplified flag) for the customer goes to nexo with
            // the simplified-invoice configuration.
            Sql("INSERT INTO dok__dokumenty (dok_id, dok_typ, dok_stan, dok_nr, dok_nrpelny, dok_pracownikid, dok_podmiotid, dok_wartoscnetto, dok_wartoscbrutto, dok_wartosccalk) "
                + "SELECT 9983, 6, 1, 2, 'FU 2', min(uzt_id), (SELECT pdm_id FROM pdm__podmioty WHERE pdm_idzewn = 9721), 10, 12.30, 12.30 FROM pdm_uzytkownicy");
            Sql("INSERT INTO dok_pozycje (poz_id, poz_dokumentid, poz_lp, poz_towarid, poz_cenanettopr, poz_cenabruttopr, poz_cenanetto, poz_cenabrutto, poz_ilosc, poz_wartoscrabat, poz_wartoscnetto, poz_wartoscbrutto, poz_wartoscnettopr, poz_wartoscbruttopr, poz_wartoscvat, poz_wartosc, poz_stawkavat, poz_symbolvat) "
                + "SELECT 9983, 9983, 1, twr_id, 10, 12.30, 10, 12.30, 1, 0, 10, 12.30, 10, 12.30, 2.30, 12.30, 23, 'N23' FROM twr__towary WHERE twr_symbol = 'NX-KAWA'");
            Sql("INSERT INTO platnosci (dokument_id, forma_id, kwota) VALUES (9983, 9981, 12.30)");
            var faktura = ((ForestDB)pole("m_welvaza")).ZwrocListeDokumentowDoSynchronizacji(Forest.Obiekty.Dokument.TypDokumentuEnum.FakturaUproszczona).Single();
            string info;
            sync.F_LogujDoSfery(raport.Zlecajacy.IdZewn, 9701);
            sync.F_zapiszDoGT(definicja, faktura, 9701, out info);
            Assert.Equal("FSU", MagazynSfery.Baza(Baza.DataSource, "nexo_testy").Wszystkie<DokumentDS>().Single(d => d.Id == faktura.IdZewn).Konfiguracja.Symbol);

            // A retail invoice (5) goes to nexo as a retail sale, with the retail-invoice configuration.
            Sql("INSERT INTO dok__dokumenty (dok_id, dok_typ, dok_stan, dok_nr, dok_nrpelny, dok_pracownikid, dok_podmiotid, dok_wartoscnetto, dok_wartoscbrutto, dok_wartosccalk) "
                + "SELECT 9984, 5, 1, 3, 'FD 3', min(uzt_id), (SELECT pdm_id FROM pdm__podmioty WHERE pdm_idzewn = 9721), 10, 12.30, 12.30 FROM pdm_uzytkownicy");
            Sql("INSERT INTO dok_pozycje (poz_id, poz_dokumentid, poz_lp, poz_towarid, poz_cenanettopr, poz_cenabruttopr, poz_cenanetto, poz_cenabrutto, poz_ilosc, poz_wartoscrabat, poz_wartoscnetto, poz_wartoscbrutto, poz_wartoscnettopr, poz_wartoscbruttopr, poz_wartoscvat, poz_wartosc, poz_stawkavat, poz_symbolvat) "
                + "SELECT 9984, 9984, 1, twr_id, 10, 12.30, 10, 12.30, 1, 0, 10, 12.30, 10, 12.30, 2.30, 12.30, 23, 'N23' FROM twr__towary WHERE twr_symbol = 'NX-KAWA'");
            Sql("INSERT INTO platnosci (dokument_id, forma_id, kwota) VALUES (9984, 9981, 12.30)");
            var detaliczna = ((ForestDB)pole("m_welvaza")).ZwrocListeDokumentowDoSynchronizacji(Forest.Obiekty.Dokument.TypDokumentuEnum.FakturaSprzedazyDetaliczna).Single();
            sync.F_zapiszDoGT(definicja, detaliczna, 9701, out info);
            Assert.Equal("FSD", MagazynSfery.Baza(Baza.DataSource, "nexo_testy").Wszystkie<DokumentDS>().Single(d => d.Id == detaliczna.IdZewn).Konfiguracja.Symbol);
        }
    }
}
