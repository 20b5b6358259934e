using System;
using System.Data.SqlClient;
using Forest.Common;
using Forest.Common.DB;
using Forest.Synchronizacja.Wspolne;
using Forest.Synchronizator;
using Xunit;

namespace Forest.Tests
{
    /// <summary>The sync jobs as the service's task monitor runs them (018 Synchronizacja), past the
    /// licence check, against db/ and the external system's stand-in that parametrygt points at.</summary>
    public class SynchronizacjaZadaniaTests : IClassFixture<SerwerSql>
    {
        static readonly SqlConnectionStringBuilder Baza = new SqlConnectionStringBuilder(Environment.GetEnvironmentVariable("FOREST_SQL")
            ?? "Data Source=127.0.0.1,14330;Initial Catalog=forest;User ID=forest;Password=forest");

        static DBUstawienia Ustawienia() => new DBUstawienia { sql_server = Baza.DataSource, database = Baza.InitialCatalog,
            auth_mode = RodzajAutentykacji.SQLServer, SamLogin = Baza.UserID, SamoHaslo = Baza.Password };

        // The external system on the same server and database; its password, encrypted with this machine's key as the management logic stores it.
        static SynchronizacjaZadaniaTests()
        {
            using (var c = new SqlConnection(Baza.ConnectionString))
            {
                c.Open();
                var k = new SqlCommand("UPDATE parametry_gt SET haslo = @haslo, serwer = @serwer, podmiot = @baza WHERE id = 1", c);
                k.Parameters.AddWithValue("@serwer", Baza.DataSource);
                k.Parameters.AddWithValue("@baza", Baza.InitialCatalog);
                k.Parameters.AddWithValue("@haslo", SzyfratorRSA.F_zakodujCiag(Baza.Password));
                k.ExecuteNonQuery();
            }
        }

        // As SyncObsluga.InicjalizujPolaczenia and Inicjalizuj join them.
        static (Forest.Synchronizator.Synchronizacja sync, ForestDB forest, SyncDefinicja definicja, SyncRaport raport) Przygotuj(string zadanie)
        {
            Wynik wynik;
            var forest = new ForestDB { Settings = Ustawienia() };
            forest.Initialize(out wynik);
            var ustGT = forest.F_zwrocUstawieniaPolaczeniaSysZewn(out wynik);
            var gt = DostawcaConnectorow.ZwrocDBHandler(ustGT);
            gt.Settings = ustGT;
            gt.Inicjalizuj(forest.F_pobierzZapytaniaSqlSysZewn(out wynik));
            var definicja = new SyncDefinicja();
            forest.F_pobierzUstawieniaSynchro(definicja, out wynik);
            var raport = new SyncRaport(new SyncHarmonogram { Nazwa = zadanie, Zlecajacy = new Forest.Obiekty.Uzytkownik() }, SyncStatusEnum.Pracuje, DateTime.Now, null);
            raport.Id = forest.Synchronizacja_Raport_Dodaj(raport, out wynik);
            return (new Forest.Synchronizator.Synchronizacja(forest, gt, false), forest, definicja, raport);
        }

        static object Sql(string polecenie)
        {
            using (var c = new SqlConnection(Baza.ConnectionString))
            {
                c.Open();
                return new SqlCommand(polecenie, c).ExecuteScalar();
            }
        }

        [Fact]
        public void Slowniki()
        {
            Sql("INSERT INTO syszewn.magazyny (id, symbol, nazwa) VALUES (9101, 'MT', 'Magazyn testowy') ON CONFLICT DO NOTHING");
            var z = Przygotuj("Słowniki");
            z.sync.F_synchronizujSlowniki(z.raport);
            Assert.True(z.raport.Slowniki == SyncStatusEnum.Wykonany, z.raport.SlownikiInfo);
            Assert.Equal("MT", Sql("SELECT mag_symbol FROM mag__magazyny WHERE mag_nazwa = 'Magazyn testowy'"));
        }

        [Fact]
        public void Towary()
        {
            Sql("INSERT INTO syszewn.stawki_vat (id, symbol, nazwa, procent) VALUES (9301, '23', 'podstawowa', 23) ON CONFLICT DO NOTHING");
            Sql("INSERT INTO tw__towar (tw_id, tw_symbol, tw_nazwa, tw_vat) VALUES (9201, 'TT-9201', 'Towar testowy', 9301) ON CONFLICT DO NOTHING");
            var z = Przygotuj("Towary");
            z.sync.F_synchronizujSlowniki(null);
            z.sync.F_syncTowary(z.definicja, z.raport);
            Assert.True(z.raport.Towary == SyncStatusEnum.Wykonany, z.raport.Towary + z.raport.TowaryInfo + z.raport.Info);
            Assert.Equal("Towar testowy", Sql("SELECT twr_nazwa FROM twr__towary WHERE twr_symbol = 'TT-9201'"));
        }

        [Fact]
        public void Kontrahenci()
        {
            Sql("INSERT INTO kh__kontrahent (kh_id, kh_symbol, kh_akronim, kh_nazwa) VALUES (9401, 'KT', 'Testowy', 'Kontrahent testowy') ON CONFLICT DO NOTHING");
            var z = Przygotuj("Kontrahenci");
            z.sync.SynchronizujKontrahentow(z.definicja, z.raport);
            // Writing a customer needs the licence's rights to version 1.09: without licence data the job stops, writing none.
            Assert.Equal(SyncStatusEnum.Blad, z.raport.Kontrahenci);
            Assert.Contains("fst__Forest", z.raport.KontrahenciInfo);
            Assert.Null(Sql("SELECT pdm_nazwa FROM pdm__podmioty WHERE pdm_idzewn = 9401"));
        }

        [Fact]
        public void Paragony()
        {
            Sql("INSERT INTO syszewn.magazyny (id, symbol, nazwa) VALUES (9101, 'MT', 'Magazyn testowy') ON CONFLICT DO NOTHING");
            Sql("INSERT INTO pd_uzytkownik (uz_id, uz_identyfikator, uz_imie, uz_nazwisko, uz_login) VALUES (1, 'Szef', 'Jan', 'Szef', 'Szef') ON CONFLICT DO NOTHING");
            // The shop: its company is customer 1, whose receipts go to the external system without a customer.
            Sql("INSERT INTO pdm__podmioty (pdm_id, pdm_akronim, pdm_nazwa) VALUES (1, 'Sklep', 'Sklep Pod Lipą') ON CONFLICT DO NOTHING");
            Sql("SELECT setval('pdm__podmioty_pdm_id_seq', (SELECT max(pdm_id) FROM pdm__podmioty))");
            Sql("INSERT INTO pdm_sklepy (skl_nazwa, skl_podmiotid) SELECT 'Sklep', 1 WHERE NOT EXISTS (SELECT 1 FROM pdm_sklepy)");
            var z = Przygotuj("Paragony");
            z.definicja.Magazyn = new Forest.Obiekty.Magazyn { Id = 9101 };
            // No receipt waits: the job logs in to the external system, finds none and ends well.
            z.sync.SynchronizujParagony(z.definicja, z.raport);
            Assert.True(z.raport.EksportParagonow == SyncStatusEnum.Wykonany, z.raport.EksportParagonowInfo);
        }

        [Fact]
        public void RaportUruchomieniaZapisany()
        {
            Sql("INSERT INTO pd_uzytkownik (uz_id, uz_identyfikator, uz_imie, uz_nazwisko, uz_login) VALUES (1, 'Szef', 'Jan', 'Szef', 'Szef') ON CONFLICT DO NOTHING");
            var z = Przygotuj("Użytkownicy");
            z.sync.F_synchronizujUzytkownikow(z.raport);
            z.raport.Status = SyncStatusEnum.Zakonczona;
            z.raport.DataZakonczenia = DateTime.Now;
            z.forest.Synchronizacja_Raport_Popraw(z.raport);
            Assert.Equal("3 3 Użytkownicy", Sql("SELECT status || ' ' || uzytkownicystatus || ' ' || zadanienazwa FROM raporty_synchronizacji WHERE datazakonczenia IS NOT NULL AND id = " + z.raport.Id));
        }

        [Fact]
        public void StartUslugiBezLicencjiOdmawia()
        {
            var obsluga = SyncObsluga.ZwrocInstancje(Guid.NewGuid().ToString());
            obsluga.InicjalizujPolaczenia(Ustawienia(), 0);
            var wyjatek = Assert.ThrowsAny<Exception>(() => obsluga.Inicjalizuj(Ustawienia(), false));
            Assert.Contains("licencyjne", wyjatek.Message);
        }
        [Fact]
        public void DaneSklepuIUzytkownicy()
        {
            Sql("INSERT INTO syszewn.podmiot_glowny (id, idzewn, symbol, akronim, nazwa, nip, miejscowosc) VALUES (1, 1, 'FT', 'Firma', 'Firma Testowa', '5250000000', 'Lipno') ON CONFLICT DO NOTHING");
            Sql("INSERT INTO pd_uzytkownik (uz_id, uz_identyfikator, uz_imie, uz_nazwisko, uz_login) VALUES (9501, 'Kasjer', 'Anna', 'Kasjerka', 'Kasjer') ON CONFLICT DO NOTHING");
            var z = Przygotuj("Dane sklepu");
            z.sync.F_synchronizujDaneSklepu(z.definicja, z.raport);
            // Writing the shop's data needs the licence's rights, as writing a customer does: without licence data it stops.
            Assert.Equal(SyncStatusEnum.Blad, z.raport.DanePodmiotu);
            Assert.Contains("fst__Forest", z.raport.DanePodmiotuInfo);
            z.sync.F_synchronizujUzytkownikow(z.raport);
            Assert.True(z.raport.Uzytkownicy == SyncStatusEnum.Wykonany, z.raport.UzytkownicyInfo);
            Assert.Equal("Anna", Sql("SELECT uzt_imie FROM pdm_uzytkownicy WHERE uzt_idzewn = 9501"));
        }

        [Fact(Skip = "the price list job's inline UPDATE alias ... FROM is not yet rewritten by the SQL Server stand-in")]
        public void CennikiIPromocje()
        {
            Sql("INSERT INTO syszewn.promocje (pc_id, pc_nazwa, pc_rabat, pc_cenypoziom) VALUES (9601, 'Promocja testowa', 10, 1) ON CONFLICT DO NOTHING");
            var z = Przygotuj("Cenniki");
            z.sync.F_synchronizujSlowniki(null);
            z.definicja.Cenniki.PoziomGlowny = new Forest.Obiekty.PoziomCen { NazwaGT = "Cennik1", NazwaCennika = "Cennik 1" };
            z.sync.F_synchronizujCenniki(z.definicja, z.raport);
            Assert.True(z.raport.Cenniki == SyncStatusEnum.Wykonany, z.raport.CennikiInfo);
            Assert.Equal("Promocja testowa", Sql("SELECT nazwa FROM promocje WHERE nazwa = 'Promocja testowa'"));
        }

        [Fact]
        public void StanyKorektyDokumentyMagazynowe()
        {
            Sql("INSERT INTO syszewn.magazyny (id, symbol, nazwa) VALUES (9101, 'MT', 'Magazyn testowy') ON CONFLICT DO NOTHING");
            Sql("INSERT INTO syszewn.stawki_vat (id, symbol, nazwa, procent) VALUES (9301, '23', 'podstawowa', 23) ON CONFLICT DO NOTHING");
            Sql("INSERT INTO tw__towar (tw_id, tw_symbol, tw_nazwa, tw_vat) VALUES (9201, 'TT-9201', 'Towar testowy', 9301) ON CONFLICT DO NOTHING");
            Sql("INSERT INTO syszewn.stany (towar, magazyn, stan) VALUES (9201, 9101, 7) ON CONFLICT DO NOTHING");
            var z = Przygotuj("Stany");
            z.sync.F_synchronizujSlowniki(null);
            z.sync.F_syncTowary(z.definicja, z.raport);
            z.definicja.Magazyn = new Forest.Obiekty.Magazyn { Id = 9101 };
            z.sync.F_pobierzStanMagZewn(z.definicja, z.raport);
            z.sync.F_pobierzDokumentyKorygujace(z.definicja, z.raport);
            z.sync.F_pobierzDokumentyMagazynowe(z.definicja, z.raport);
            Assert.True(z.raport.ZewnStanyMag == SyncStatusEnum.Wykonany, z.raport.ZewnStanyMagInfo);
            Assert.Equal(7m, Sql("SELECT twr_stanzewn FROM twr__towary WHERE twr_symbol = 'TT-9201'"));
            Assert.True(z.raport.Zwroty == SyncStatusEnum.Wykonany, z.raport.ZwrotyInfo);
            Assert.True(z.raport.PrzyjecieTowaru == SyncStatusEnum.Wykonany, z.raport.PrzyjecieTowaruInfo);
        }
    }
}
