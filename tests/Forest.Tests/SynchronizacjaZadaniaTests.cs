using System;
using System.Linq;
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
        internal static (Forest.Synchronizator.Synchronizacja sync, ForestDB forest, SyncDefinicja definicja, SyncRaport raport) Przygotuj(string zadanie, DBUstawienia baza = null)
        {
            Wynik wynik;
            var forest = new ForestDB { Settings = baza ?? Ustawienia() };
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

        // The shop: its company is customer 1, whose receipts go to the external system without a customer.
        static void Sklep()
        {
            Sql("INSERT INTO pdm__podmioty (pdm_id, pdm_akronim, pdm_nazwa) VALUES (1, 'Sklep', 'Sklep Pod Lipą') ON CONFLICT DO NOTHING");
            Sql("SELECT setval('pdm__podmioty_pdm_id_seq', (SELECT max(pdm_id) FROM pdm__podmioty))");
            Sql("INSERT INTO pdm_sklepy (skl_nazwa, skl_podmiotid) SELECT 'Sklep', 1 WHERE NOT EXISTS (SELECT 1 FROM pdm_sklepy)");
        }

        // A good in the external system and the shop, with its stock in warehouse 9101, the boss as a user, a cash
        // payment form and a customer known to both sides; the job's connections joined as for Przygotuj.
        static (Forest.Synchronizator.Synchronizacja sync, ForestDB forest, SyncDefinicja definicja, SyncRaport raport) PrzygotujDokumenty(string zadanie, int towar)
        {
            Sql("INSERT INTO syszewn.magazyny (id, symbol, nazwa) VALUES (9101, 'MT', 'Magazyn testowy') ON CONFLICT DO NOTHING");
            Sql("INSERT INTO syszewn.stawki_vat (id, symbol, nazwa, procent) VALUES (9301, '23', 'podstawowa', 23) ON CONFLICT DO NOTHING");
            Sql("INSERT INTO tw__towar (tw_id, tw_symbol, tw_nazwa, tw_vat) VALUES (" + towar + ", 'T-" + towar + "', 'Towar " + towar + "', 9301) ON CONFLICT DO NOTHING");
            Sql("INSERT INTO pd_uzytkownik (uz_id, uz_identyfikator, uz_imie, uz_nazwisko, uz_login) VALUES (1, 'Szef', 'Jan', 'Szef', 'Szef') ON CONFLICT DO NOTHING");
            Sql("INSERT INTO kh__kontrahent (kh_id, kh_symbol, kh_akronim, kh_nazwa) VALUES (9402, 'KD', 'Dostawca', 'Dostawca testowy') ON CONFLICT DO NOTHING");
            Sklep();
            // The customer was synchronised after its last change, so no job updates it.
            Sql("INSERT INTO pdm__podmioty (pdm_id, pdm_akronim, pdm_nazwa, pdm_idzewn, pdm_synchro) VALUES (9950, 'Dostawca', 'Dostawca testowy', 9402, 'infinity') ON CONFLICT DO NOTHING");
            Sql("INSERT INTO formy_platnosci (id, nazwa, skrot, typ, priorytet) VALUES (9901, 'Gotówka', 'G', 0, 1) ON CONFLICT DO NOTHING");
            var z = Przygotuj(zadanie);
            z.sync.F_synchronizujSlowniki(null);
            z.sync.F_syncTowary(z.definicja, z.raport);
            z.sync.F_synchronizujUzytkownikow(z.raport);
            z.definicja.Magazyn = new Forest.Obiekty.Magazyn { Id = 9101 };
            Sql("INSERT INTO syszewn.stany (towar, magazyn, stan) VALUES (" + towar + ", 9101, 5) ON CONFLICT (towar, magazyn) DO UPDATE SET stan = 5");
            return z;
        }

        static object Stan(int towar) => Sql("SELECT stan FROM syszewn.stany WHERE magazyn = 9101 AND towar = " + towar);

        // A sales document of the till (typ as Dokument.TypDokumentuEnum) with one line of the good, paid in cash; no customer as the till stores it (NULL).
        static void DokumentSprzedazy(int id, int typ, int? podmiot, int towar, int ilosc, int? powiazany = null)
        {
            Sql("INSERT INTO dok__dokumenty (dok_id, dok_typ, dok_stan, dok_nr, dok_nrpelny, dok_pracownikid, dok_podmiotid, dok_dokumentpowiazanyid, dok_wartoscnetto, dok_wartoscbrutto, dok_wartosccalk) "
                + "SELECT " + id + ", " + typ + ", 1, 1, 'D " + id + "', uzt_id, " + (podmiot?.ToString() ?? "NULL") + ", " + (powiazany?.ToString() ?? "NULL") + ", 10, 12.30, 12.30 FROM pdm_uzytkownicy WHERE uzt_id = 1");
            Sql("INSERT INTO dok_pozycje (poz_id, poz_dokumentid, poz_lp, poz_towarid, poz_cenanettopr, poz_cenabruttopr, poz_cenanetto, poz_cenabrutto, poz_ilosc, poz_wartoscrabat, poz_wartoscnetto, poz_wartoscbrutto, poz_wartoscnettopr, poz_wartoscbruttopr, poz_wartoscvat, poz_wartosc, poz_stawkavat, poz_symbolvat, poz_korygujeid) "
                + "SELECT " + id + ", " + id + ", 1, twr_id, 10, 12.30, 10, 12.30, " + ilosc + ", 0, 10, 12.30, 10, 12.30, 2.30, 12.30, 23, '23', " + (powiazany?.ToString() ?? "NULL") + " FROM twr__towary WHERE twr_symbol = 'T-" + towar + "'");
            Sql("INSERT INTO platnosci (dokument_id, forma_id, kwota) VALUES (" + id + ", 9901, 12.30)");
        }

        [Fact]
        public void ParagonIZwrotTrafiajaDoSystemuZewnetrznego()
        {
            Sql("DELETE FROM dok__dokumenty WHERE dok_id IN (9903, 9902)");
            var z = PrzygotujDokumenty("Paragony i zwroty", 9203);
            z.definicja.EksportSprzedazy.GrupujParagony = false;
            // A receipt without a customer for 7 of the 5 in stock goes out as PA; without automatic PW the external
            // system refuses it for the shortage, and the code saves it unconfirmed, without its stock effect.
            DokumentSprzedazy(9902, 1, null, 9203, 7);
            z.sync.SynchronizujParagony(z.definicja, z.raport);
            Assert.True(z.raport.EksportParagonow == SyncStatusEnum.Wykonany, z.raport.EksportParagonowInfo);
            Assert.Equal("1 Wycofano skutek magazynowy.", Sql("SELECT dok_zsynchronizowany || ' ' || dok_syncinfo FROM dok__dokumenty WHERE dok_id = 9902"));
            Assert.Equal(5m, Stan(9203));
            // 7 at 12.30 gross, 23% VAT: 86.10 gross, 70.00 net.
            Assert.Equal(70m, Sql("SELECT dok_netto FROM dok__dokument WHERE dok_id = (SELECT dok_idzewn FROM dok__dokumenty WHERE dok_id = 9902)"));
            // Its return, stored with a negative quantity, goes out as ZW and brings the good back.
            DokumentSprzedazy(9903, 2, null, 9203, -1, 9902);
            z.sync.SynchronizujZwroty(z.definicja, z.raport);
            Assert.True(z.raport.EksportZwrotow == SyncStatusEnum.OK, z.raport.EksportZwrotowInfo);
            Assert.StartsWith("ZW", (string)Sql("SELECT dok_nrpelny FROM dok__dokument WHERE dok_id = (SELECT dok_idzewn FROM dok__dokumenty WHERE dok_id = 9903)"));
            Assert.Equal(6m, Stan(9203));
        }

        [Fact]
        public void ParagonBezStanuZAutomatycznymPWNazywaTowarWRaporcie()
        {
            Sql("DELETE FROM dok__dokumenty WHERE dok_id = 9905");
            var z = PrzygotujDokumenty("Paragony z PW", 9206);
            z.definicja.EksportSprzedazy.GrupujParagony = false;
            // The good has no stock row in the warehouse, so the preliminary PW passes it over and the receipt's save
            // lists it as lacking; with automatic PW on (fst_parametry, as CzyGenerowacPW reads it) a PW brings it in.
            Sql("DELETE FROM syszewn.stany WHERE magazyn = 9101 AND towar = 9206");
            Sql("UPDATE fst_parametry SET prm_pwautomatyczne = true WHERE prm_id = 1");
            try
            {
                DokumentSprzedazy(9905, 1, null, 9206, 2);
                z.sync.SynchronizujParagony(z.definicja, z.raport);
            }
            finally
            {
                Sql("UPDATE fst_parametry SET prm_pwautomatyczne = false WHERE prm_id = 1");
            }
            Assert.True(z.raport.EksportParagonow == SyncStatusEnum.Wykonany, z.raport.EksportParagonowInfo);
            // The receipt's report line names the good by the symbol that the PW holds it under.
            var info = (string)Sql("SELECT info FROM raporty_wpisy WHERE rodzaj = 'pa' AND raport_id = " + z.raport.Id);
            Assert.Contains("\r\n- T-9206: 2", info);
            Assert.Equal(info, Sql("SELECT dok_syncinfo FROM dok__dokumenty WHERE dok_id = 9905"));
            // That PW is in the external system, with the 2 lacking.
            var pw = Sql("SELECT d.dok_nrpelny FROM dok__dokument d JOIN syszewn.dokumenty_pozycje p ON p.dokument = d.dok_id JOIN tw__towar t ON t.tw_id = p.towar "
                + "WHERE d.dok_nrpelny LIKE 'PW %' AND t.tw_symbol = 'T-9206' AND p.ilosc = 2 ORDER BY d.dok_id DESC LIMIT 1");
            Assert.StartsWith("Utworzono PW o numerze " + pw + " na brakujący towar.", info);
        }

        [Fact]
        public void ParagonEksportowanyRecznieZapisujeWpisJakoZablokowany()
        {
            Sql("DELETE FROM dok__dokumenty WHERE dok_id = 9906");
            var z = PrzygotujDokumenty("Paragon eksportowany ręcznie", 9207);
            z.definicja.EksportSprzedazy.GrupujParagony = false;
            DokumentSprzedazy(9906, 1, null, 9207, 1);
            // A manual export of the same receipt holds it (the single-document claim) while the job runs.
            var reczne = (System.Collections.Generic.List<int>)typeof(Forest.Synchronizator.Synchronizacja).GetField("m_dokumentyEksportowaneRecznie", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            reczne.Add(9906);
            try
            {
                // Another receipt's manual export ends meanwhile (it is already synchronised) and releases only its own claim.
                Sql("INSERT INTO dok__dokumenty (dok_id, dok_typ, dok_stan, dok_nrpelny, dok_zsynchronizowany) VALUES (9908, 1, 1, 'PA 9908', 1) ON CONFLICT DO NOTHING");
                Assert.Equal("Dokument jest już zsynchronizowany.", z.sync.SynchronizujPojedynczy(z.definicja, new Forest.Obiekty.Uzytkownik(),
                    new Forest.Obiekty.Dokument { Id = 9908, NumerPelny = "PA 9908", Typ = Forest.Obiekty.Dokument.TypDokumentuEnum.Paragon }));
                z.sync.SynchronizujParagony(z.definicja, z.raport);
            }
            finally
            {
                reczne.Remove(9906);
                Sql("DELETE FROM dok__dokumenty WHERE dok_id = 9906");
            }
            // The job skips it, and its report line says so instead of staying "in progress".
            Assert.Equal("4 Dokument jest właśnie synchronizowany.", Sql("SELECT status || ' ' || info FROM raporty_wpisy WHERE rodzaj = 'pa' AND dane->>'DokumentId' = '9906' AND raport_id = " + z.raport.Id));
        }

        [Fact]
        public void FakturaTrafiaDoSystemuZewnetrznego()
        {
            Sql("DELETE FROM dok__dokumenty WHERE dok_id = 9904");
            var z = PrzygotujDokumenty("Faktury", 9205);
            // An invoice for a customer known to the external system goes out as FS, on that customer.
            DokumentSprzedazy(9904, 3, 9950, 9205, 1);
            z.sync.SynchronizujFaktury(z.definicja, z.raport);
            Assert.True(z.raport.EksportFaktur == SyncStatusEnum.OK, z.raport.EksportFakturInfo);
            Assert.Equal(9402, Sql("SELECT dok_kontrahent FROM dok__dokument WHERE dok_nrpelny LIKE 'FS %' AND dok_id = (SELECT dok_idzewn FROM dok__dokumenty WHERE dok_id = 9904)"));
        }

        [Fact]
        public void DokumentyMagazynoweIKasoweTrafiajaDoSystemuZewnetrznego()
        {
            Sql("DELETE FROM dokumenty_magazynowe WHERE id IN (9961, 9965, 9969)");
            Sql("DELETE FROM rozliczenia_kasowe WHERE id = 9971");
            var z = PrzygotujDokumenty("Magazynowe", 9204);
            var gt = ZenleZa.MagazynGT.Baza(Baza.DataSource, Baza.InitialCatalog);
            // A goods receipt (PZ) of 3 from the customer, a stock-taking and a re-sort that each find 4 where 3 were booked.
            foreach (var typ in new[] { 1, 5, 9 })
            {
                Sql("INSERT INTO dokumenty_magazynowe (id, typ, status, utworzyl, zatwierdzil, magazynsklep, dostawcaid, wlasny, datazatwierdzenia) "
                    + "SELECT " + (9960 + typ) + ", " + typ + ", 1, 'Jan Szef', uzt_id, 9101, 9950, true, now() FROM pdm_uzytkownicy WHERE uzt_id = 1");
                Sql("INSERT INTO dokumenty_magazynowe_pozycje (dokumentid, towarid, iloscspodziewana, iloscfaktyczna, jednostkamiary) "
                    + "SELECT " + (9960 + typ) + ", twr_id, 3, " + (typ == 1 ? 3 : 4) + ", 'szt.' FROM twr__towary WHERE twr_symbol = 'T-9204'");
            }
            // A cash withdrawal of the boss's session from cash desk 1.
            Sql("INSERT INTO sesje (uzytkownik_id, otwarcie) SELECT uzt_id, now() FROM pdm_uzytkownicy WHERE uzt_id = 1");
            Sql("INSERT INTO rozliczenia_kasowe (id, sesja_id, typ, uwagi, kasa_id) SELECT 9971, max(id), 3, 'Pobranie', 1 FROM sesje");
            Sql("INSERT INTO rozliczenia_kasowe_pozycje (rozliczenie_id, forma_id, kwota) VALUES (9971, 9901, 50)");
            z.definicja.Przyjecia.CenaPZ = z.definicja.InwentaryzacjaCena = new Forest.Obiekty.CenaZakupu { Id = 1, Nazwa = "Cena zakupu" };
            z.definicja.DokumentyKasowe.EksportRozliczenKasowych = true;
            z.definicja.DokumentyKasowe.DataPoczatkowaDokumentyKasowe = DateTime.Today;
            int kasowe = gt.DokumentyFinansowe.Count, dokumenty = Convert.ToInt32(Sql("SELECT coalesce(max(dok_id), 0) FROM dok__dokument"));
            z.sync.SynchronizujPrzyjecia(z.definicja, z.raport);
            z.sync.SynchronizujInwentaryzacje(z.definicja, z.raport);
            z.sync.SynchronizujPrzesorty(z.definicja, z.raport);
            z.sync.F_synchronizujDokumentyKasowe(z.definicja, z.raport);
            Assert.True(z.raport.PrzyjecieTowaru == SyncStatusEnum.OK, z.raport.PrzyjecieTowaruInfo);
            Assert.True(z.raport.Inwentaryzacja == SyncStatusEnum.OK && z.raport.Przesort == SyncStatusEnum.OK,
                z.raport.InwentaryzacjaInfo + z.raport.PrzesortInfo);
            // Each is marked synchronised and written as a document of the external system: PZ, then PW for each surplus.
            Assert.Equal("2 2 2", Sql("SELECT string_agg(status::text, ' ' ORDER BY id) FROM dokumenty_magazynowe WHERE id IN (9961, 9965, 9969)"));
            Assert.Equal("PZ PW PW", Sql("SELECT string_agg(split_part(dok_nrpelny, ' ', 1), ' ' ORDER BY dok_id) FROM dok__dokument WHERE dok_id > " + dokumenty));
            // The receipt adds 3, the stock-taking and the re-sort 1 each.
            Assert.Equal(10m, Stan(9204));
            Assert.Equal(true, Sql("SELECT wyeksportowane FROM rozliczenia_kasowe WHERE id = 9971"));
            Assert.Equal(kasowe + 1, gt.DokumentyFinansowe.Count);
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
            Sklep();
            var z = Przygotuj("Dane sklepu");
            z.sync.F_synchronizujDaneSklepu(z.definicja, z.raport);
            // Writing the shop's data needs the licence's rights, as writing a customer does: without licence data it stops.
            Assert.Equal(SyncStatusEnum.Blad, z.raport.DanePodmiotu);
            Assert.Contains("fst__Forest", z.raport.DanePodmiotuInfo);
            z.sync.F_synchronizujUzytkownikow(z.raport);
            Assert.True(z.raport.Uzytkownicy == SyncStatusEnum.Wykonany, z.raport.UzytkownicyInfo);
            Assert.Equal("Anna", Sql("SELECT uzt_imie FROM pdm_uzytkownicy WHERE uzt_idzewn = 9501"));
        }

        [Fact]
        public void CennikiIPromocje()
        {
            Sql("INSERT INTO syszewn.promocje (pc_id, pc_nazwa, pc_rabat, pc_cenypoziom) VALUES (9601, 'Promocja testowa', 10, 1) ON CONFLICT DO NOTHING");
            Sql("INSERT INTO syszewn.stawki_vat (id, symbol, nazwa, procent) VALUES (9301, '23', 'podstawowa', 23) ON CONFLICT DO NOTHING");
            Sql("INSERT INTO tw__towar (tw_id, tw_symbol, tw_nazwa, tw_vat) VALUES (9202, 'TC-9202', 'Towar z ceną', 9301) ON CONFLICT DO NOTHING");
            Sql("INSERT INTO syszewn.ceny (towar, poziom, netto, brutto) VALUES (9202, 1, 10, 12.30) ON CONFLICT DO NOTHING");
            var z = Przygotuj("Cenniki");
            z.sync.F_synchronizujSlowniki(null);
            z.sync.F_syncTowary(z.definicja, z.raport);
            z.definicja.Cenniki.PoziomGlowny = new Forest.Obiekty.PoziomCen { NazwaGT = "Cennik1", NazwaCennika = "Cennik 1" };
            z.sync.F_synchronizujCenniki(z.definicja, z.raport);
            Assert.True(z.raport.Cenniki == SyncStatusEnum.Wykonany, z.raport.CennikiInfo);
            Assert.Equal(12.30m, Sql("SELECT brutto FROM ceny WHERE towar_id = 9202 AND cennik_id = (SELECT id FROM cenniki WHERE nazwagt = 'Cennik1')"));
            // With the shop's default (simplified) promotions the promotion becomes a child price list of the main one.
            Assert.Equal("Promocja testowa", Sql("SELECT nazwa FROM cenniki WHERE nadrzedny IS NOT NULL AND nazwa = 'Promocja testowa'"));
        }

        [Fact]
        public void StanyKorektyDokumentyMagazynowe()
        {
            Sql("INSERT INTO syszewn.magazyny (id, symbol, nazwa) VALUES (9101, 'MT', 'Magazyn testowy') ON CONFLICT DO NOTHING");
            Sql("INSERT INTO syszewn.stawki_vat (id, symbol, nazwa, procent) VALUES (9301, '23', 'podstawowa', 23) ON CONFLICT DO NOTHING");
            Sql("INSERT INTO tw__towar (tw_id, tw_symbol, tw_nazwa, tw_vat) VALUES (9201, 'TT-9201', 'Towar testowy', 9301) ON CONFLICT DO NOTHING");
            Sql("INSERT INTO syszewn.stany (towar, magazyn, stan) VALUES (9201, 9101, 7) ON CONFLICT DO NOTHING");
            // A correction and a goods receipt (PZ) in the external system's warehouse, one line each.
            Sql("INSERT INTO dok__dokument (dok_id, dok_typ, dok_nr, dok_nrpelny, dok_datawyst, dok_magid, dok_brutto) VALUES (9801, 2, 1, 'KFS 1/TEST', now(), 9101, -12.3) ON CONFLICT DO NOTHING");
            Sql("INSERT INTO dok__dokument (dok_id, dok_typ, dok_podtyp, dok_nr, dok_nrpelny, dok_datawyst, dok_magid) VALUES (9802, 11, 1, 1, 'PZ 1/TEST', now(), 9101) ON CONFLICT DO NOTHING");
            Sql("INSERT INTO syszewn.dokumenty_pozycje (dokument, lp, towar, ilosc) VALUES (9801, 1, 9201, -1), (9802, 1, 9201, 5) ON CONFLICT DO NOTHING");
            Sklep();
            var z = Przygotuj("Stany");
            z.sync.F_synchronizujSlowniki(null);
            z.sync.F_syncTowary(z.definicja, z.raport);
            z.definicja.Magazyn = new Forest.Obiekty.Magazyn { Id = 9101 };
            z.sync.F_pobierzStanMagZewn(z.definicja, z.raport);
            z.sync.F_pobierzDokumentyKorygujace(z.definicja, z.raport);
            z.definicja.Przyjecia.PZ = true;
            z.sync.F_pobierzDokumentyMagazynowe(z.definicja, z.raport);
            Assert.True(z.raport.ZewnStanyMag == SyncStatusEnum.Wykonany, z.raport.ZewnStanyMagInfo);
            Assert.Equal(7m, Sql("SELECT twr_stanzewn FROM twr__towary WHERE twr_symbol = 'TT-9201'"));
            Assert.True(z.raport.Zwroty == SyncStatusEnum.Wykonany, z.raport.ZwrotyInfo);
            Assert.Equal(9801, Sql("SELECT dok_idzewn FROM dok__dokumenty WHERE dok_nrpelny = 'KFS 1/TEST'"));
            // Writing a warehouse document needs the licence's rights: without licence data it stops.
            Assert.Contains("fst__Forest", z.raport.PrzyjecieTowaruInfo);
        }

        [Fact]
        public void PojedynczyDokumentBezLicencjiOdmawia()
        {
            Sql("INSERT INTO dok__dokumenty (dok_id, dok_typ, dok_stan, dok_nrpelny) VALUES (9701, 1, 1, 'PA 9701') ON CONFLICT DO NOTHING");
            var z = Przygotuj("Pojedynczy");
            var dokument = new Forest.Obiekty.Dokument { Id = 9701, NumerPelny = "PA 9701", Typ = Forest.Obiekty.Dokument.TypDokumentuEnum.Paragon };
            dokument.FormyPlatnosci.Add(new Forest.Obiekty.FormaPlatnosci());
            // The management logic sends it to the service over remoting, which serialises it with BinaryFormatter.
            var f = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            var strumien = new System.IO.MemoryStream();
            f.Serialize(strumien, dokument);
            strumien.Position = 0;
            dokument = (Forest.Obiekty.Dokument)f.Deserialize(strumien);
            string odpowiedz = z.sync.SynchronizujPojedynczy(z.definicja, new Forest.Obiekty.Uzytkownik(), dokument);
            Assert.Contains("fst__Forest", odpowiedz);
        }

        // The service's published object over TCP remoting, its connections joined as Inicjalizuj joins them past its licence check.
        static ISynchronizator Usluga()
        {
            var obsluga = SyncObsluga.ZwrocInstancje(null);
            obsluga.InicjalizujPolaczenia(Ustawienia(), 0);
            var pole = (Func<string, System.Reflection.FieldInfo>)(n => typeof(SyncObsluga).GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance));
            var forest = (ForestDB)pole("m_welvaza").GetValue(obsluga);
            var gt = pole("m_systemZewn").GetValue(obsluga);
            ((Forest.Synchronizator.Interfejsy.ISystemZewnetrznyDbHandler)gt).Inicjalizuj(forest.F_pobierzZapytaniaSqlSysZewn(out Wynik wynik));
            pole("m_Synchronizator").SetValue(obsluga, new Forest.Synchronizator.Synchronizacja(forest, (Forest.Synchronizator.Interfejsy.ISystemZewnetrznyDbHandler)gt, false));
            var definicja = new SyncDefinicja();
            forest.F_pobierzUstawieniaSynchro(definicja, out wynik);
            pole("m_definicjaSynchronizacji").SetValue(obsluga, definicja);
            pole("m_monitory").SetValue(obsluga, Activator.CreateInstance(pole("m_monitory").FieldType));
            var wolny = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            wolny.Start();
            int port = ((System.Net.IPEndPoint)wolny.LocalEndpoint).Port;
            wolny.Stop();
            System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(new System.Runtime.Remoting.Channels.Tcp.TcpChannel(
                new System.Collections.Hashtable { ["port"] = port, ["name"] = "test-" + port, ["bindTo"] = "127.0.0.1", ["typeFilterLevel"] = "Full" }, null, null), false);
            System.Runtime.Remoting.RemotingServices.Marshal(new InterfejsSynchronizatora(), "Synchronizator");
            return (ISynchronizator)Activator.GetObject(typeof(ISynchronizator), "tcp://127.0.0.1:" + port + "/Synchronizator");
        }

        static SyncRaport Czekaj(ISynchronizator usluga, int id)
        {
            for (int i = 0; i < 120; i++)
            {
                var r = usluga.ZwrocStanZadania(id);
                if (r != null && r.Status != SyncStatusEnum.Pracuje) return r;
                System.Threading.Thread.Sleep(500);
            }
            return usluga.ZwrocStanZadania(id);
        }

        [Fact]
        public void ZadaniaDefinicjaILogPrzezRemoting()
        {
            Sql("INSERT INTO pd_uzytkownik (uz_id, uz_identyfikator, uz_imie, uz_nazwisko, uz_login) VALUES (1, 'Szef', 'Jan', 'Szef', 'Szef') ON CONFLICT DO NOTHING");
            var usluga = Usluga();
            var zlecajacy = new Forest.Obiekty.Uzytkownik { Id = 1 };
            // Tasks: add, change, list, run by hand, status, stop, delete.
            var zadanie = new SyncHarmonogram { Nazwa = "Ręczne", Uzytkownicy = true, Zlecajacy = zlecajacy };
            int id = usluga.DodajZadanie(zadanie);
            // As the manager does, the task is changed as the list gives it back.
            zadanie = usluga.ZwrocListeZadan().Find(t => t.Id == id);
            zadanie.Nazwa = "Ręczne zmienione";
            usluga.ModyfikujZadanie(zadanie);
            Assert.Contains(usluga.ZwrocListeZadan(), t => t.Id == zadanie.Id && t.Nazwa == "Ręczne zmienione");
            usluga.UruchomZadanieRecznie(zadanie.Id, false);
            var raport = Czekaj(usluga, zadanie.Id);
            // The run starts and is recorded; the task monitor's licence check then stops it.
            Assert.Equal(SyncStatusEnum.ZakonczonaBledem, raport.Status);
            Assert.Contains("licencyjne", raport.Info);
            usluga.PrzerwijWykonywanieZadania(zadanie.Id);
            usluga.UsunZadanie(zadanie.Id);
            Assert.DoesNotContain(usluga.ZwrocListeZadan(), t => t.Id == zadanie.Id);

            // A scheduled task that is due now is picked up by its monitor.
            var cykliczne = new SyncHarmonogram { Nazwa = "Zaplanowane", Uzytkownicy = true, Zlecajacy = zlecajacy, Cykliczny = true };
            cykliczne.Cykl.Godzina = DateTime.Now.TimeOfDay;
            cykliczne.Id = usluga.DodajZadanie(cykliczne);
            Assert.Contains("licencyjne", Czekaj(usluga, cykliczne.Id).Info);
            usluga.UsunZadanie(cykliczne.Id);

            // The sync definition: read, change, and the change is kept in the database.
            var definicja = usluga.ZwrocDefinicjeSynchronizacji();
            definicja.EksportSprzedazy.GrupujParagony = !definicja.EksportSprzedazy.GrupujParagony;
            usluga.ModyfikujDefinicjeSynchronizacji(definicja);
            Assert.Equal(definicja.EksportSprzedazy.GrupujParagony, Sql("SELECT grupujparagony FROM ustawienia_synchronizacji"));
            Assert.Equal(definicja.EksportSprzedazy.GrupujParagony, usluga.ZwrocDefinicjeSynchronizacji().EksportSprzedazy.GrupujParagony);

            // The live log tells what happened.
            Assert.Contains("Dodano nowe zadanie: Zaplanowane", usluga.ZwrocWpisyLogu(0));
        }
    }

    /// <summary>A shop database as a user makes it (ZalozNowaBazeDanych, no sample data), its external system in the
    /// same database: a company, a customer, the boss and a warehouse; dropped at the end.</summary>
    public sealed class NowaBazaSklepu : IDisposable
    {
        public readonly DBUstawienia Baza;
        readonly SerwerSql m_serwer = new SerwerSql();

        public NowaBazaSklepu()
        {
            var b = new SqlConnectionStringBuilder(Environment.GetEnvironmentVariable("FOREST_SQL")
                ?? "Data Source=127.0.0.1,14330;Initial Catalog=forest;User ID=forest;Password=forest");
            Baza = new DBUstawienia { sql_server = b.DataSource, database = "forest_" + Guid.NewGuid().ToString("N").Substring(0, 10),
                auth_mode = RodzajAutentykacji.SQLServer, SamLogin = b.UserID, SamoHaslo = b.Password };
            Global.Inicjalizuj();
            Forest.SOS.BusinessLogic.SubiektSprintZarzadzanie.ZalozNowaBazeDanych(Baza, false);
            using (var c = new SqlConnection(Baza.ConnectionString))
            {
                c.Open();
                var k = new SqlCommand("UPDATE parametry_gt SET haslo = @haslo, serwer = @serwer, podmiot = @baza WHERE id = 1; "
                    + "INSERT INTO syszewn.podmiot_glowny (id, idzewn, symbol, akronim, nazwa, nip) VALUES (1, 7, 'FT', 'Firma', 'Firma Testowa', '5250000000'); "
                    + "INSERT INTO kh__kontrahent (kh_id, kh_symbol, kh_akronim, kh_nazwa) VALUES (7, 'FT', 'Firma', 'Firma Testowa'), (8, 'KOWAL', 'Kowalski', 'Jan Kowalski'); "
                    + "INSERT INTO pd_uzytkownik (uz_id, uz_identyfikator, uz_imie, uz_nazwisko, uz_login) VALUES (1, 'Szef', 'Jan', 'Szef', 'Szef'); "
                    + "INSERT INTO syszewn.magazyny (id, symbol, nazwa, glowny) VALUES (1, 'MAG', 'Główny', true)", c);
                k.Parameters.AddWithValue("@serwer", Baza.sql_server);
                k.Parameters.AddWithValue("@baza", Baza.database);
                k.Parameters.AddWithValue("@haslo", SzyfratorRSA.F_zakodujCiag(Baza.SamoHaslo));
                k.ExecuteNonQuery();
            }
        }

        public object Sql(string polecenie)
        {
            using (var c = new SqlConnection(Baza.ConnectionString))
            {
                c.Open();
                return new SqlCommand(polecenie, c).ExecuteScalar();
            }
        }

        public void Dispose()
        {
            SqlConnection.ClearAllPools();
            using (var c = new SqlConnection(Baza.ConnectionStringSerwer))
            {
                c.Open();
                new SqlCommand("DROP DATABASE " + Baza.database + " WITH (FORCE)", c).ExecuteNonQuery();
            }
            m_serwer.Dispose();
        }
    }

    /// <summary>The service and its jobs on a database that a user makes, whose licence data is the new database's own.</summary>
    public class SynchronizacjaNowejBazyTests : IClassFixture<NowaBazaSklepu>
    {
        readonly NowaBazaSklepu m_baza;
        public SynchronizacjaNowejBazyTests(NowaBazaSklepu baza) { m_baza = baza; }

        [Fact]
        public void UslugaStartujeDaneSklepuIKontrahenci()
        {
            // The service's start: connections, the user for the service (T-SQL TRY/CATCH), dictionaries, the definition, users.
            var obsluga = SyncObsluga.ZwrocInstancje(Guid.NewGuid().ToString());
            obsluga.InicjalizujPolaczenia(m_baza.Baza, 0);
            obsluga.Inicjalizuj(m_baza.Baza, false);
            Assert.Contains("Usługa została uruchomiona.", Log.ZwrocWpisy(0));

            // The shop's data on a database without its shop: the shop's row is made, its company keeps the external id.
            var z = SynchronizacjaZadaniaTests.Przygotuj("Dane sklepu", m_baza.Baza);
            z.sync.F_synchronizujDaneSklepu(z.definicja, z.raport);
            Assert.True(z.raport.DanePodmiotu == SyncStatusEnum.Zakonczono, z.raport.DanePodmiotu + " " + z.raport.DanePodmiotuInfo);
            Assert.Equal(7, m_baza.Sql("SELECT p.pdm_idzewn FROM pdm_sklepy s JOIN pdm__podmioty p ON p.pdm_id = s.skl_podmiotid"));
            Assert.NotNull(z.forest.F_zwrocGuidSklepu());

            // Customers come in, with what SqlClient leaves unsent (no province, no discount) as NULL.
            z.sync.SynchronizujKontrahentow(z.definicja, z.raport);
            Assert.True(z.raport.Kontrahenci == SyncStatusEnum.Zakonczono, z.raport.Kontrahenci + " " + z.raport.KontrahenciInfo);
            Assert.Equal("Jan Kowalski", m_baza.Sql("SELECT pdm_nazwa FROM pdm__podmioty WHERE pdm_idzewn = 8"));
        }

        [Fact]
        public void CennikiBezRaportuWprowadzajaPromocje()
        {
            // The price-list job run without a report: a promotion on the main level becomes a child price list of the main one.
            m_baza.Sql("INSERT INTO syszewn.promocje (pc_id, pc_nazwa, pc_rabat, pc_cenypoziom) VALUES (9611, 'Promocja bez raportu', 5, 1)");
            var z = SynchronizacjaZadaniaTests.Przygotuj("Cenniki", m_baza.Baza);
            z.definicja.Cenniki.PoziomGlowny = new Forest.Obiekty.PoziomCen { NazwaGT = "Cennik1", NazwaCennika = "Cennik 1" };
            z.sync.F_synchronizujCenniki(z.definicja, null);
            Assert.Equal("Promocja bez raportu", m_baza.Sql("SELECT nazwa FROM cenniki WHERE nadrzedny IS NOT NULL"));
        }

        [Fact]
        public void ZadanieJednegoObszaruKonczySiePoprawnie()
        {
            var obsluga = SyncObsluga.ZwrocInstancje(Guid.NewGuid().ToString());
            obsluga.InicjalizujPolaczenia(m_baza.Baza, 0);
            obsluga.Inicjalizuj(m_baza.Baza, false);
            // The areas a task leaves out do not count against it.
            int id = obsluga.DodajZadanie(new SyncHarmonogram { Nazwa = "Użytkownicy", Uzytkownicy = true, Zlecajacy = new Forest.Obiekty.Uzytkownik { Id = 1 } });
            obsluga.UruchomRecznie(id, false);
            SyncRaport raport = null;
            for (int i = 0; i < 60 && (raport == null || raport.DataZakonczenia == null); i++)
            {
                System.Threading.Thread.Sleep(500);
                raport = obsluga.ZwrocStanZadania(id);
            }
            Assert.Equal(SyncStatusEnum.Zakonczona, raport.Status);
        }
    }
}
