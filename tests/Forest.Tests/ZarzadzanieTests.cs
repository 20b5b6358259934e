using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.SOS.BusinessLogic;
using Forest.Urzadzenia.ObiektyUstawien;
using Xunit;

namespace Forest.Tests
{
    /// <summary>The shop management logic (014 SubiektSprintZarzadzanie over 015 DbAPI) against the SQL Server stand-in.</summary>
    public class ZarzadzanieTests : IClassFixture<SerwerSql>
    {
        static DBUstawienia Baza()
        {
            var b = new SqlConnectionStringBuilder(Environment.GetEnvironmentVariable("FOREST_SQL")
                ?? "Data Source=127.0.0.1,14330;Initial Catalog=forest;User ID=forest;Password=forest");
            return new DBUstawienia { sql_server = b.DataSource, database = b.InitialCatalog, auth_mode = RodzajAutentykacji.mixed, SamLogin = b.UserID, SamoHaslo = b.Password };
        }

        static int NowyUzytkownik(DBUstawienia baza, string haslo)
        {
            using (var c = new SqlConnection(baza.ConnectionString))
            {
                c.Open();
                var k = new SqlCommand("INSERT INTO pdm_Uzytkownicy (uzt_Login, uzt_Haslo) VALUES (@n, @haslo); SELECT max(uzt_Id) FROM pdm_Uzytkownicy WHERE uzt_Login = @n", c);
                k.Parameters.AddWithValue("@n", Guid.NewGuid().ToString("N").Substring(0, 16));
                k.Parameters.AddWithValue("@haslo", Forest.Common.XML.Szyfrator.F_zwrocSkrotMD5(haslo));
                return (int)k.ExecuteScalar();
            }
        }

        [Fact]
        public void LogowanieHaslemUzytkownikaIUprawnienieBezZalogowania()
        {
            var baza = Baza();
            int id = NowyUzytkownik(baza, "tajne");
            var z = new SubiektSprintZarzadzanie(baza);
            Assert.False(z.SprawdzUprawnienie(17, false));
            Assert.False(z.Loguj(id, "zle", true));
            // Unlocking checks the password only and keeps the (here empty) logged-in user.
            Assert.True(z.Loguj(id, "tajne", true));
            Assert.Null(z.ZalogowanyUzytkownik);
        }

        [Fact]
        public void BazaBezDanychLicencyjnychOdmawia()
        {
            var z = new SubiektSprintZarzadzanie(Baza());
            Assert.Equal("2.04.11", z.ZwrocWersjeBazy());
            Assert.Contains("Brak danych licencyjnych", Assert.ThrowsAny<Exception>(() => z.ZwrocDaneLicencyjne()).Message);
        }

        [Fact]
        public void ArchiwizacjaZapisujeKopieBazySpakowanaHaslem()
        {
            var baza = Baza();
            var z = new SubiektSprintZarzadzanie(baza);
            string katalog = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(katalog);
            z.Arch(katalog, Path.Combine(katalog, "robocza"), true, "", true, false, false, true, "tajne");

            using (var zip = Ionic.Zip.ZipFile.Read(Path.Combine(katalog, baza.database + ".zip")))
            {
                var plik = zip.Entries.Single();
                Assert.Equal(baza.database + ".bak", plik.FileName);
                Assert.Throws<Ionic.Zip.BadPasswordException>(() => plik.Extract(new MemoryStream()));
                var kopia = new MemoryStream();
                plik.ExtractWithPassword(kopia, "tajne");
                Assert.Equal("PGDMP", System.Text.Encoding.ASCII.GetString(kopia.ToArray(), 0, 5));
            }
            Assert.False(File.Exists(Path.Combine(katalog, "robocza", baza.database + ".bak")));
            Assert.Contains("już istnieje", Assert.Throws<Exception>(() => z.Arch(katalog, katalog, true, "", true, false, false)).Message);
        }

        [Fact]
        public void TowaryFiltrowaneTypemIAktywnoscia()
        {
            var baza = Baza();
            string n = Guid.NewGuid().ToString("N").Substring(0, 12);
            using (var c = new SqlConnection(baza.ConnectionString))
            {
                c.Open();
                var k = new SqlCommand("INSERT INTO stawki_vat (symbol, nazwa, stawka) VALUES (@n, @n, 23); " +
                    "INSERT INTO twr__towary (twr_symbol, twr_nazwa, twr_typ, twr_vatid, twr_aktywny) SELECT @n || t, 'Towar ' || @n, t, max(id), t = 1 FROM stawki_vat, (VALUES (1), (3)) v (t) GROUP BY t", c);
                k.Parameters.AddWithValue("@n", n);
                k.ExecuteNonQuery();
            }
            var towary = new SubiektSprintZarzadzanie(baza).TowaryManager;
            Func<Towar.TypTowaru?, bool?, string[]> lista = (typ, aktywny) => towary.ZwrocListeTowarow(null, new GrupaTowaru(-1, ""), new CechaTowaru(-1, ""), "", new Cennik(-1, "", true),
                false, TowaryManager.ListaMode.wszystko, TowaryManager.StanEnum.wszystkie, typ, aktywny).Select(t => t.Symbol).Where(s => s.StartsWith(n)).OrderBy(s => s).ToArray();
            Assert.Equal(new[] { n + "1", n + "3" }, lista(null, null));
            Assert.Equal(new[] { n + "3" }, lista(Towar.TypTowaru.Usluga, null));
            Assert.Equal(new[] { n + "1" }, lista(null, true));
        }

        [Fact]
        public void PelneLogowanieCzytaDaneUzytkownika()
        {
            var baza = Baza();
            int id = NowyUzytkownik(baza, "tajne");
            var z = new SubiektSprintZarzadzanie(baza);
            Assert.True(z.Loguj(id, "tajne", false));
            Assert.Equal(id, z.ZalogowanyUzytkownik.Id);
        }

        [Fact]
        public void PelneLogowanieCzytaDomyslnyDokumentUproszczony()
        {
            var baza = Baza();
            int id = NowyUzytkownik(baza, "tajne");
            Sql("UPDATE pdm_Uzytkownicy SET uzt_DomyslnyDokUproszczony = true WHERE uzt_Id = @p0", id);
            var z = new SubiektSprintZarzadzanie(baza);
            Assert.True(z.Loguj(id, "tajne", false));
            Assert.True(z.ZalogowanyUzytkownik.DomyslnyUproszczony);
        }

        [Fact]
        public void StanowiskoDodaneJestNaLiscie()
        {
            var urzadzenia = new SubiektSprintZarzadzanie(Baza()).UrzadzeniaManager;
            string n = "Kasa " + Guid.NewGuid().ToString("N").Substring(0, 8);
            int id = urzadzenia.Stanowisko_Dodaj(new StanowiskoUstawienia { Nazwa = n, NazwaSieciowa = n });
            using (var c = new SqlConnection(Baza().ConnectionString))
            {
                c.Open();
                var k = new SqlCommand("SELECT pos_Nazwa FROM pdm_Stanowiska WHERE pos_Id = @id", c);
                k.Parameters.AddWithValue("@id", id);
                Assert.Equal(n, k.ExecuteScalar());
            }
            // The list is read behind the licence check, which the database without a licence refuses.
            Assert.Contains("Brak danych licencyjnych", Assert.ThrowsAny<Exception>(() => urzadzenia.Stanowiska_ZwrocListe(false)).Message);
        }

        [Fact]
        public void UstawieniaSystemuNowejBazy()
        {
            // Behind the facade's licence check: the settings as the data provider reads them.
            var p = new SOSDataProvider.DbAPI(Baza()).ZwrocUstawieniaSystemu();
            Assert.Equal(90, p.OkresFakturyDetaliczne);
        }

        [Fact]
        public void NowaBazaZeSkryptow()
        {
            WNowejBazie(baza => Assert.Equal("2.04.11", new SubiektSprintZarzadzanie(baza).ZwrocWersjeBazy()));
        }

        [Fact]
        public void DearchiwizacjaPodNowaNazwa()
        {
            var baza = Baza();
            string katalog = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(katalog);
            new SubiektSprintZarzadzanie(baza).Arch(katalog, Path.Combine(katalog, "robocza"), true, "", true, false, false, true, "tajne");
            var kopia = Baza();
            string nowa = "forest_" + Guid.NewGuid().ToString("N").Substring(0, 10);
            SubiektSprintZarzadzanie.Dearch(kopia, Path.Combine(katalog, baza.database + ".zip"), Path.Combine(katalog, "robocza"), false, true, nowa, true, "tajne");
            try
            {
                Assert.Equal(nowa, kopia.database);
                Assert.Equal("2.04.11", new SubiektSprintZarzadzanie(kopia).ZwrocWersjeBazy());
            }
            finally
            {
                SqlConnection.ClearAllPools();
                using (var c = new SqlConnection(kopia.ConnectionStringSerwer))
                {
                    c.Open();
                    new SqlCommand("DROP DATABASE " + nowa + " WITH (FORCE)", c).ExecuteNonQuery();
                }
            }
        }
    
        static object Sql(string tekst, params object[] wartosci) => Sql(Baza(), tekst, wartosci);

        static object Sql(DBUstawienia baza, string tekst, params object[] wartosci)
        {
            using (var c = new SqlConnection(baza.ConnectionString))
            {
                c.Open();
                var k = new SqlCommand(tekst, c);
                for (int i = 0; i < wartosci.Length; i++) k.Parameters.AddWithValue("@p" + i, wartosci[i]);
                return k.ExecuteScalar();
            }
        }

        static SubiektSprintZarzadzanie Zalogowany()
        {
            var z = new SubiektSprintZarzadzanie(Baza());
            Assert.True(z.Loguj(NowyUzytkownik(z.BazaDanych, "tajne"), "tajne", false));
            return z;
        }

        /// <summary>A new database has no shop: the first one, as the set-up would leave it.</summary>
        static void Sklep(DBUstawienia baza)
        {
            Sql(baza, "INSERT INTO adr__adresy (adr_ulica) VALUES ('Polna'), ('Polna'); " +
                "INSERT INTO pdm__podmioty (pdm_akronim, pdm_nazwa, pdm_nip, pdm_adresid) SELECT 'Sklep', 'Sklep', '1234563218', max(adr_id) - 1 FROM adr__adresy; " +
                "INSERT INTO pdm_sklepy (skl_nazwa, skl_podmiotid, skl_adresid) SELECT 'Sklep', max(pdm_id), max(adr_id) FROM pdm__podmioty, adr__adresy");
        }

        /// <summary>A database made as the program makes one (with its initial licence data), dropped after;
        /// without sample data it gets the first shop as the set-up would leave it.</summary>
        internal static void WNowejBazie(Action<DBUstawienia> akcja, bool danePrzykladowe = false)
        {
            Forest.Common.Global.Inicjalizuj();
            var baza = Baza();
            baza.database = "forest_" + Guid.NewGuid().ToString("N").Substring(0, 10);
            SubiektSprintZarzadzanie.ZalozNowaBazeDanych(baza, danePrzykladowe);
            try { if (!danePrzykladowe) Sklep(baza); akcja(baza); }
            finally
            {
                SqlConnection.ClearAllPools();
                using (var c = new SqlConnection(baza.ConnectionStringSerwer))
                {
                    c.Open();
                    new SqlCommand("DROP DATABASE " + baza.database + " WITH (FORCE)", c).ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void NowaBazaZDanymiPrzykladowymiKierownikMaUprawnieniaAKasjerNie()
        {
            WNowejBazie(baza =>
            {
                // The sample users (1 the manager, 2 the cashier) have the new database's empty password.
                var kierownik = new SubiektSprintZarzadzanie(baza);
                Assert.True(kierownik.Loguj(1, "", false));
                Assert.True(kierownik.SprawdzUprawnienie(17, false));
                var kasjer = new SubiektSprintZarzadzanie(baza);
                Assert.True(kasjer.Loguj(2, "", false));
                Assert.False(kasjer.SprawdzUprawnienie(17, false));
            }, true);
        }

        [Fact]
        public void UprawnienieDoFakturUproszczonychNadaneRoliIOdebrane()
        {
            WNowejBazie(baza =>
            {
                var z = new SubiektSprintZarzadzanie(baza);
                Assert.True(z.Loguj(1, "", false));
                var uprawnienia = z.ZwrocUprawnieniaDoFSu();
                int kasjer = uprawnienia.First(u => u.Value.NazwaRoli == "Kasjer").Key;
                Assert.False(uprawnienia[kasjer].CzyJestUprawnienie);
                uprawnienia[kasjer].CzyJestUprawnienie = true;
                z.ZapiszUprawnieniaFakturUproszczonych(uprawnienia);
                z.ZapiszUprawnieniaFakturUproszczonych(uprawnienia); // granted again: no second row
                Assert.True(z.ZwrocUprawnieniaDoFSu()[kasjer].CzyJestUprawnienie);
                uprawnienia[kasjer].CzyJestUprawnienie = false;
                z.ZapiszUprawnieniaFakturUproszczonych(uprawnienia);
                Assert.False(z.ZwrocUprawnieniaDoFSu()[kasjer].CzyJestUprawnienie);
            }, true);
        }

        [Fact]
        public void NowaBazaDrukujeDomyslnyWydrukGraficzny()
        {
            WNowejBazie(baza =>
            {
                string plik = DevExpress.XtraPrinting.PrintingSystem.PlikDrukarki("");
                File.Delete(plik);
                new SubiektSprintZarzadzanie(baza).WydrukiManager.DrukujBO(new Sesja { Bilans = new System.Collections.Generic.List<FormaPlatnosciBilans>() });
                Assert.StartsWith("Otwarcie sprzedaży oryginał\n", File.ReadAllText(plik).Replace("\r\n", "\n"));
                File.Delete(plik);
            }, true);
        }

        [Fact]
        public void UstawieniaPolaczeniaSystemuISklepuZapisaneAAktywacjaOdrzucona()
        {
            WNowejBazie(baza =>
            {
                var z = new SubiektSprintZarzadzanie(baza);
                var u = z.ZwrocUstawieniaPolaczenia();
                u.GTUstawienia.Serwer = baza.sql_server; u.GTUstawienia.Baza = baza.database; u.GTUstawienia.Uzytkownik = baza.SamLogin; u.GTUstawienia.Haslo = baza.SamoHaslo;
                u.SyncUstawienia.Port = 4321;
                // The external system's tables stand in the shop database, marked as that system's database: both are saved.
                z.ZapiszUstawieniaPolaczenia(u);
                Assert.Equal(4321, z.ZwrocUstawieniaPolaczenia().SyncUstawienia.Port);
                Assert.Equal(baza.SamoHaslo, z.ZwrocUstawieniaPolaczenia().GTUstawienia.Haslo);
                var dbapi = new SOSDataProvider.DbAPI(baza);

                var p = dbapi.ZwrocUstawieniaSystemu();
                p.OkresFakturyDetaliczne = 30;
                z.ZapiszUstawieniaSystemu(p);
                Assert.Equal(30, dbapi.ZwrocUstawieniaSystemu().OkresFakturyDetaliczne);

                var s = z.ZwrocDaneSklepu();
                s.NazwaSklepu = "Sklep " + Guid.NewGuid().ToString("N").Substring(0, 8);
                z.ZapiszDaneSklepu(s, true, false);
                Assert.Equal(s.NazwaSklepu, z.ZwrocDaneSklepu().NazwaSklepu);
                s.NazwaSklepu = "";
                Assert.Contains("niepoprawna nazwa sklepu", Assert.Throws<Exception>(() => z.ZapiszDaneSklepu(s, true, false)).Message);

                using (new Forest.Licencje.Rejestracja.SerwerRejestracji())
                    Assert.Equal(Forest.Licencje.StatusOdpowiedziSerweraLicencji.ERROR, z.AktywacjaManager.AktywujOnline("L-1").Status);
            });
        }

        [Fact]
        public void DokumentSprzedazyWyszukanyOdlozonyUniewaznionyIZafiskalizowany()
        {
            var z = Zalogowany();
            string n = "PA " + Guid.NewGuid().ToString("N").Substring(0, 8);
            int id = (int)Sql("INSERT INTO dok__dokumenty (dok_id, dok_typ, dok_stan, dok_nrpelny, dok_pracownikid) SELECT id, 1, 1, @p0, @p1 FROM sp_ZwrocNoweID('dok__Dokumenty'); SELECT max(dok_id) FROM dok__dokumenty WHERE dok_nrpelny = @p0", n, z.ZalogowanyUzytkownik.Id);
            var dokumenty = z.DokumentyManager;
            var tryb = z.Slowniki.ZwrocListeTrybowWyszukiwaniaDokumentowSprzedazy().First();
            var d = dokumenty.ZwrocListeDokumentowSprzedazy(tryb, null, false, false, null, null, null, null, n, null, null, true).Single();
            Assert.Equal(id, d.Id);
            dokumenty.Odloz(d);
            dokumenty.Uniewaznij(d);
            // Fiscalising finds this machine's workstation behind the licence check, which the database without a licence refuses;
            // the document is then marked as fiscalised by hand.
            Assert.Contains("Brak danych licencyjnych", Assert.ThrowsAny<Exception>(() => dokumenty.Fiskalizuj(d)).Message);
            dokumenty.UstawJakoZafiskalizowany(d);
            var zapisany = dokumenty.ZwrocDokument(id);
            Assert.Equal(Dokument.SyncStatusEnum.Odlozony, d.Sync);
            Assert.NotEqual(Dokument.SyncStatusEnum.doSynchronizacji, zapisany.Sync);
            Assert.Equal(StatusUniewaznienia.Uniewazniony, zapisany.StatusUniewaznienia);
            Assert.Equal(Dokument.StanFiskalizacjiDokumentuEnum.Zafiskalizowany, zapisany.StanFiskalizacji);
        }

        [Fact]
        public void DokumentySprzedazyStronaOdWierszaDoWiersza()
        {
            var z = Zalogowany();
            string n = "PA " + Guid.NewGuid().ToString("N").Substring(0, 8) + "/";
            for (int i = 1; i <= 4; i++)
                Sql("INSERT INTO dok__dokumenty (dok_id, dok_typ, dok_stan, dok_nrpelny, dok_pracownikid) SELECT id, 1, 1, @p0, @p1 FROM sp_ZwrocNoweID('dok__Dokumenty')", n + i, z.ZalogowanyUzytkownik.Id);
            var tryb = z.Slowniki.ZwrocListeTrybowWyszukiwaniaDokumentowSprzedazy().First();
            // Rows 2 to 3 of the four found, newest first.
            var strona = z.DokumentyManager.ZwrocListeDokumentowSprzedazy(tryb, null, false, false, null, null, null, null, n, null, null, true, 2, 3);
            Assert.Equal(new[] { n + 3, n + 2 }, strona.Select(d => d.NumerPelny));
        }

        [Fact]
        public void SesjaOtwartaIZamknietaZBilansemOpakowan()
        {
            var z = Zalogowany();
            string ns = "S" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var stanowisko = new StanowiskoUstawienia { Nazwa = ns, NazwaSieciowa = ns };
            stanowisko.Id = z.UrzadzeniaManager.Stanowisko_Dodaj(stanowisko);
            var sesje = z.SesjeManager;
            int id = sesje.NowaSesja(z.ZalogowanyUzytkownik, stanowisko, new System.Collections.Generic.List<FormaPlatnosci>());
            Assert.Contains(sesje.ZwrocListeSesji(z.ZalogowanyUzytkownik, Sesja.StatusSesjiSOS.Dowolny, null, null), s => s.Id == id);
            var sesja = sesje.ZwrocDaneSesji(new Sesja { Id = id });
            Assert.NotNull(sesje.Opakowania_Podsumowanie(sesja, null, null, null));
            sesje.ZamknijSesjeUzytkownika(z.ZalogowanyUzytkownik);
            Assert.DoesNotContain(sesje.ZwrocListeSesji(z.ZalogowanyUzytkownik, Sesja.StatusSesjiSOS.Otwarta, null, null), s => s.Id == id);
        }

        [Fact]
        public void SesjaZakonczonaZRozliczonymMankiem()
        {
            var z = Zalogowany();
            Sql("INSERT INTO formy_platnosci (priorytet, nazwa, skrot, typ) SELECT 1, 'Gotówka', 'G', 0 WHERE NOT EXISTS (SELECT 1 FROM formy_platnosci WHERE typ = 0)");
            string ns = "S" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var stanowisko = new StanowiskoUstawienia { Nazwa = ns, NazwaSieciowa = ns };
            stanowisko.Id = z.UrzadzeniaManager.Stanowisko_Dodaj(stanowisko);
            int id = z.SesjeManager.NowaSesja(z.ZalogowanyUzytkownik, stanowisko, new System.Collections.Generic.List<FormaPlatnosci>());
            z.SesjeManager.ZakonczSesje(id, new System.Collections.Generic.List<FormaPlatnosci>());
            var sesja = z.SesjeManager.ZwrocDaneSesji(new Sesja { Id = id });
            sesja.dec_BilansSumaRoznica = -12.5m;
            z.SesjeManager.RozliczManko(sesja, z.ZalogowanyUzytkownik, null);
            Assert.Equal(12.5m, Convert.ToDecimal(Sql("SELECT sum(p.kwota) FROM rozliczenia_kasowe r JOIN rozliczenia_kasowe_pozycje p ON p.rozliczenie_id = r.id WHERE r.sesja_id = @p0", id)));
        }

        [Fact]
        public void CenaTowaruZmienionaIZablokowana()
        {
            var z = new SubiektSprintZarzadzanie(Baza());
            string n = Guid.NewGuid().ToString("N").Substring(0, 12);
            int id = (int)Sql("INSERT INTO stawki_vat (symbol, nazwa, stawka) VALUES (@p0, @p0, 23); INSERT INTO twr__towary (twr_symbol, twr_nazwa, twr_typ, twr_vatid) SELECT @p0, @p0, 1, max(id) FROM stawki_vat; " +
                "INSERT INTO ceny (cennik_id, towar_id, netto, brutto) SELECT 1, max(twr_id), 1, 1 FROM twr__towary WHERE twr_symbol = @p0; SELECT max(twr_id) FROM twr__towary WHERE twr_symbol = @p0", n);
            var towar = z.TowaryManager.ZwrocDaneTowaru(id, true);
            z.TowaryManager.ZmienCeneTowaru(towar.ListaCen.First(), 10m, 12.3m, true);
            var cena = z.TowaryManager.ZwrocDaneTowaru(id, true).ListaCen.First();
            Assert.Equal(12.3m, cena.CenaBrutto);
            Assert.True(cena.ZablokowanaSynchronizacja);
        }

        [Fact]
        public void DokumentMagazynowyDodanyIUsunietyIPrzesortWewnetrzny()
        {
            var z = Zalogowany();
            string n = Guid.NewGuid().ToString("N").Substring(0, 12);
            int id = (int)Sql("INSERT INTO stawki_vat (symbol, nazwa, stawka) VALUES (@p0, @p0, 23); INSERT INTO twr__towary (twr_symbol, twr_nazwa, twr_typ, twr_vatid, twr_stanzewn) " +
                "SELECT @p0, @p0, 1, max(id), 5 FROM stawki_vat; SELECT max(twr_id) FROM twr__towary WHERE twr_symbol = @p0", n);
            var dokumenty = z.DokumentyManager;
            var przesort = dokumenty.DodajPrzesortWewnetrzny();
            Assert.Contains(przesort.Pozycje, p => p.Towar.Id == id && p.IloscWMagazynie == 5);

            var towar = z.TowaryManager.ZwrocDaneTowaru(id, false);
            var dok = new DokumentMagazynowy { Typ = DokumentMagazynowyEnum.PZ, Wlasny = true, Utworzyl = z.ZalogowanyUzytkownik, MagazynSklep = z.Magazyn,
                Pozycje = new System.Collections.Generic.List<DokumentMagazynowyPozycja> { new DokumentMagazynowyPozycja { Towar = towar, Ilosc = 2 } } };
            dokumenty.DodajDokumentMagazynowy(dok);
            Assert.Contains(dokumenty.ZwrocListeNowychDokumentowMagazynowych(), d => d.Id == dok.Id);
            dokumenty.UsunDokumentMagazynowy(dok);
            Assert.DoesNotContain(dokumenty.ZwrocListeNowychDokumentowMagazynowych(), d => d.Id == dok.Id);
        }

        [Fact]
        public void KontrahentWyszukanyZKodemIKarta()
        {
            var z = new SubiektSprintZarzadzanie(Baza());
            string n = Guid.NewGuid().ToString("N").Substring(0, 12);
            int id = (int)Sql("INSERT INTO pdm__podmioty (pdm_akronim, pdm_nazwa) VALUES (@p0, @p0); SELECT max(pdm_id) FROM pdm__podmioty", n);
            try
            {
                var kontrahenci = z.KontrahenciManager;
                kontrahenci.UstawKodOrazKarte(id, "K" + n, "C" + n);
                var p = kontrahenci.ZwrocListeKontrahentow(z.Slowniki.ZwrocListeTrybowWyszukiwaniaKontrahentow().First(), new GrupaKontrahenta(-1, ""), new CechaKontrahenta(-1, ""), null, null, null, n, true).Single();
                Assert.Equal(id, p.Id);
                Assert.Equal("C" + n, p.KodKarty);
            }
            // A customer added at the shop waits to go out to the external system: the sync tests on this database would send it.
            finally { Sql("DELETE FROM pdm__podmioty WHERE pdm_id = @p0", id); }
        }

        [Fact]
        public void SlownikiDzialyIKategorie()
        {
            var slowniki = new SubiektSprintZarzadzanie(Baza()).Slowniki;
            var dzial = new Dzial { Nazwa = "D" + Guid.NewGuid().ToString("N").Substring(0, 8) };
            dzial.Id = slowniki.DodajDzial(dzial);
            Assert.Contains(slowniki.ZwrocListeDzialow(true), d => d.Id == dzial.Id && d.Nazwa == dzial.Nazwa);
            slowniki.UsunDzial(dzial);
            Assert.DoesNotContain(slowniki.ZwrocListeDzialow(true), d => d.Id == dzial.Id);
            Assert.NotEmpty(slowniki.ZwrocListeCennikow(false, false));
        }

        [Fact]
        public void DzialyCzytaneObokKategoriiBezDzialu()
        {
            var slowniki = new SubiektSprintZarzadzanie(Baza()).Slowniki;
            string n = Guid.NewGuid().ToString("N").Substring(0, 8);
            Sql("INSERT INTO kategorie (nazwa) VALUES (@p0)", "K" + n);
            var dzial = new Dzial { Nazwa = "D" + n };
            dzial.Id = slowniki.DodajDzial(dzial);
            try { Assert.Contains(slowniki.ZwrocListeDzialow(true), d => d.Id == dzial.Id); }
            finally { slowniki.UsunDzial(dzial); }
        }

        [Fact]
        public void UrzadzeniaDodaneISprawdzane()
        {
            var urzadzenia = new SubiektSprintZarzadzanie(Baza()).UrzadzeniaManager;
            var waga = new WagaUstawienia { Nazwa = "Waga " + Guid.NewGuid().ToString("N").Substring(0, 8), Port = "COM1" };
            waga.Id = urzadzenia.Waga_Dodaj(waga);
            Assert.Contains(urzadzenia.Wagi_ZwrocListe(), w => w.Id == waga.Id && w.Nazwa == waga.Nazwa);
            urzadzenia.Waga_Usun(waga.Id);
            Assert.DoesNotContain(urzadzenia.Wagi_ZwrocListe(), w => w.Id == waga.Id);
            Assert.Contains("Port", Assert.Throws<Exception>(() => urzadzenia.Waga_Dodaj(new WagaUstawienia { Nazwa = "W" })).Message);
            var wyswietlacz = new WyswietlaczUstawienia { Nazwa = "Wyświetlacz", Port = "COM2" };
            wyswietlacz.Id = urzadzenia.Wyswietlacz_Dodaj(wyswietlacz);
            Assert.Contains(urzadzenia.Wyswietlacze_ZwrocListe(), w => w.Id == wyswietlacz.Id);
            urzadzenia.Wyswietlacz_Usun(wyswietlacz.Id);
        }

        [Fact]
        public void WydrukiTekstowyIGraficznyPrzypisaneDoStanowiska()
        {
            var z = new SubiektSprintZarzadzanie(Baza());
            var wydruki = z.WydrukiManager;
            string n = Guid.NewGuid().ToString("N").Substring(0, 8);
            var wzorzec = new WzorzecTekstowy { Nazwa = "W" + n, Tresc = "{Numer}", Typ = TypWzorcaTekstowegoEnum.Paragon };
            wzorzec.Id = wydruki.DodajWzorzecTekstowy(wzorzec);
            wzorzec.Tresc = "{Numer} {Data}";
            wydruki.ModyfikujWzorzecTekstowy(wzorzec);
            Assert.Equal("{Numer} {Data}", new SubiektSprintZarzadzanie(Baza()).WydrukiManager.ZwrocWydrukiTekstowe().Single(w => w.Id == wzorzec.Id).Tresc);

            var szablon = new SzablonWydruku { Nazwa = "S" + n, RodzajSzablonu = RodzajSzablonu.Graficzny, Dane = new byte[] { 1, 2, 3 } };
            wydruki.ZapiszSzablonWydruku(szablon);
            szablon = wydruki.ZwrocSzablonPoNazwie(szablon.Nazwa);
            Assert.Equal(new byte[] { 1, 2, 3 }, szablon.Dane);

            var stanowisko = new StanowiskoUstawienia { Nazwa = "K" + n, NazwaSieciowa = "K" + n };
            stanowisko.Id = z.UrzadzeniaManager.Stanowisko_Dodaj(stanowisko);
            wydruki.ZapiszZrodloDanych(new ZrodloDanych { Nazwa = "Z" + n, Dane = new byte[] { 4 } });
            wydruki.ZapiszWydruk(new WydrukInformacje { Stanowisko = stanowisko, Szablon = szablon, ZrodloDanych = wydruki.ZwrocZrodloDanychPoNazwie("Z" + n),
                TypWydruku = wydruki.ZwrocTypyWydruku().First(), Drukarka = "Drukarka", Nazwa = "Wydruk " + n, LiczbaKopii = 2 });
            var przypisany = wydruki.ZwrocInformacjeOWydrukachStanowiska(stanowisko.Id).Single(w => w.Nazwa == "Wydruk " + n);
            Assert.Equal(szablon.Id, przypisany.Szablon.Id);
            Assert.Equal(2, przypisany.LiczbaKopii);
        }

        [Fact]
        public void KonwersjaBazyZaczynaOdKopiiZapasowej()
        {
            WNowejBazie(baza =>
            {
                var z = new SubiektSprintZarzadzanie(baza);
                string kopia = baza.database + "_kopia_20411";
                try
                {
                    z.KonwertujBaze(20411, 20411);
                    Assert.Equal(1, Convert.ToInt32(Sql(baza, "SELECT count(*) FROM sys.sysdatabases WHERE name = @p0", kopia)));
                    var b = Baza();
                    b.database = kopia;
                    Assert.Equal("2.04.11", new SubiektSprintZarzadzanie(b).ZwrocWersjeBazy());
                }
                finally
                {
                    SqlConnection.ClearAllPools();
                    Sql(baza, "SELECT 1"); // the copy is dropped from another database
                    using (var c = new SqlConnection(Baza().ConnectionStringSerwer))
                    {
                        c.Open();
                        new SqlCommand("DROP DATABASE IF EXISTS " + kopia + " WITH (FORCE)", c).ExecuteNonQuery();
                    }
                }
            });
        }

        [Fact]
        public void CennikGlownyZapisanyWUstawieniachSystemu()
        {
            WNowejBazie(baza =>
            {
                var z = new SubiektSprintZarzadzanie(baza);
                var dbapi = new SOSDataProvider.DbAPI(baza);
                var cennik = z.Slowniki.ZwrocListeCennikow(false, false).First();
                var p = dbapi.ZwrocUstawieniaSystemu();
                p.BiezacyCennik = cennik;
                z.ZapiszUstawieniaSystemu(p);
                Assert.Equal(cennik.Id, dbapi.ZwrocUstawieniaSystemu().BiezacyCennikId);
            });
        }

        [Fact]
        public void KategoriaTowarowSprawdzonaZapisanaINaLiscie()
        {
            var slowniki = new SubiektSprintZarzadzanie(Baza()).Slowniki;
            string n = Guid.NewGuid().ToString("N").Substring(0, 12);
            int towar = (int)Sql("INSERT INTO stawki_vat (symbol, nazwa, stawka) VALUES (@p0, @p0, 23); INSERT INTO twr__towary (twr_symbol, twr_nazwa, twr_typ, twr_vatid) " +
                "SELECT @p0, @p0, 1, max(id) FROM stawki_vat; SELECT max(twr_id) FROM twr__towary WHERE twr_symbol = @p0", n);
            // The screen offers each way of defining the goods once.
            Assert.Equal(4, System.ComponentModel.TypeDescriptor.GetConverter(typeof(Kategoria.UstawieniaZbioruEnum)).GetStandardValues().Count);
            var kategoria = new Kategoria(Kategoria.TypKategoriiEnum.Kategoria) { Nazwa = "K" + n, Typ = Kategoria.UstawieniaZbioruEnum.WYBRANE, Towary = new System.Collections.Generic.List<Towar>() };
            Assert.Contains("co najmniej jeden towar", Assert.Throws<Exception>(() => slowniki.DodajKategorie(kategoria)).Message);
            kategoria.Towary.Add(new Towar { Id = towar });
            kategoria.Id = slowniki.DodajKategorie(kategoria);
            var zapisana = slowniki.ZwrocListeKategorii(false, Kategoria.TypKategoriiEnum.Kategoria).Single(k => k.Id == kategoria.Id);
            Assert.Equal(Kategoria.UstawieniaZbioruEnum.WYBRANE, zapisana.Typ);
            Assert.Equal(new[] { towar }, zapisana.Towary.Select(t => t.Id.Value));

            // An edit that is cancelled restores the department too.
            var kopia = zapisana.UtworzKopie();
            var dzial = zapisana.Dzial;
            zapisana.Dzial = new Dzial { Id = -1 };
            zapisana.WczytajKopie(kopia);
            Assert.Same(dzial, zapisana.Dzial);
        }

        [Fact]
        public void OpcjeSerwisuFiskalizacjiIArchiwizacjiNowejBazy()
        {
            WNowejBazie(baza =>
            {
                var z = new SubiektSprintZarzadzanie(baza);
                var opcje = z.ZwrocOpcjePolaczeniaZSerwisemFiskalizacji();
                Assert.Equal("tcp", opcje.Protokol);
                opcje.Port = 4567;
                z.ZapiszOpcjePolaczeniaZSerwisemFiskalizacji(opcje);
                Assert.Equal(4567, z.ZwrocOpcjePolaczeniaZSerwisemFiskalizacji().Port);

                var p = z.ZwrocParametryArchiwizacji();
                p.ZabezpieczenieArchiwumHaslem = true;
                p.HasloArchiwum = "";
                Assert.Contains("nie może być puste", Assert.Throws<Exception>(() => z.PoprawParametryArchiwizacji(p)).Message);
                p.HasloArchiwum = "tajne";
                z.PoprawParametryArchiwizacji(p);
                Assert.Equal("tajne", z.ZwrocParametryArchiwizacji().HasloArchiwum);
            });
        }

        [Fact]
        public void DomyslnyDokumentFakturaUproszczonaWracaZBazy()
        {
            WNowejBazie(baza =>
            {
                var z = new SubiektSprintZarzadzanie(baza);
                var d = z.ZwrocDomyslneTypyDokumentow();
                d.DokumentGlobalny = TypDokumentuPustyEnum.FakturaUproszczona;
                z.ZapiszDomyslneDokumenty(d);
                Assert.Equal(TypDokumentuPustyEnum.FakturaUproszczona, z.ZwrocDomyslneTypyDokumentow().DokumentGlobalny);
            });
        }

        [Fact]
        public void FormaPlatnosciDodanaIKredytBezDniOdrzucony()
        {
            WNowejBazie(baza =>
            {
                var slowniki = new SubiektSprintZarzadzanie(baza).Slowniki;
                var pln = slowniki.ZwrocListeWalut().First();
                Assert.Contains("większa od 0", Assert.Throws<Exception>(() => slowniki.DodajFormePlatnosci(new FormaPlatnosci { Nazwa = "Kredyt", Skrot = "K",
                    Typ = FormaPlatnosci.FormaPlatnosciTypEnum.Kredyt, KredytForma = FormaPlatnosci.KredytKupieckiEnum.LICZBA_DNI, TerminDni = 0, Waluta = pln })).Message);
                int id = slowniki.DodajFormePlatnosci(new FormaPlatnosci { Nazwa = "Bon", Skrot = "B", Typ = FormaPlatnosci.FormaPlatnosciTypEnum.Bon, Waluta = pln });
                Assert.Contains(slowniki.ZwrocListeFormPlatnosci(false), f => f.Id == id && f.Typ == FormaPlatnosci.FormaPlatnosciTypEnum.Bon);
            });
        }

        [Fact]
        public void DrukarkiFiskalnaITekstowaDodaneDoNowejBazy()
        {
            WNowejBazie(baza =>
            {
                var z = new SubiektSprintZarzadzanie(baza);
                var urzadzenia = z.UrzadzeniaManager;
                var fiskalna = new DrukarkaFiskalnaUstawienia { NazwaUrzadzenia = "Posnet", NazwaKonfiguracjiFiskalnej = "Kasa 1", AdresSerwisu = new AdresSerwisuFiskalizacji { AdresSieciowyKomputera = "127.0.0.1" } };
                Assert.Contains("Nazwa komputera", Assert.Throws<Exception>(() => urzadzenia.DrukarkiFiskalne_Dodaj(new DrukarkaFiskalnaUstawienia { NazwaUrzadzenia = "X", NazwaKonfiguracjiFiskalnej = "X" })).Message);
                fiskalna.Id = urzadzenia.DrukarkiFiskalne_Dodaj(fiskalna);
                Assert.Contains(urzadzenia.DrukarkiFiskalne_ZwrocListe(), d => d.Id == fiskalna.Id && d.NazwaKonfiguracjiFiskalnej == "Kasa 1");
                var tekstowa = new DrukarkaTekstowaUstawienia { Nazwa = "Igła", Drukarka = "Igła", StronaKodowa = StronaKodowa.Slownik.Keys.First(), KodySterujace = z.Slowniki.ZwrocZnakiSterujace().First() };
                int id = urzadzenia.DrukarkiTekstowe_Dodaj(tekstowa);
                Assert.Contains(new SubiektSprintZarzadzanie(baza).UrzadzeniaManager.DrukarkiTekstowe_ZwrocListe(), d => d.Id == id && d.KodySterujace.ResetOn == "27,64");
            });
        }

        [Fact]
        public void RejestracjaOnlineOdrzucona()
        {
            var aktywacja = new SubiektSprintZarzadzanie(Baza()).AktywacjaManager;
            using (new Forest.Licencje.Rejestracja.SerwerRejestracji())
                Assert.Equal(Forest.Licencje.StatusOdpowiedziSerweraLicencji.ERROR, aktywacja.RejestrujOnline("L-1",
                    new global::SOSBusinessLogic.AktywacjaManager.BiznesoweDaneRejestracji { NazwaFirmy = "Sklep", Nip = "1234563218" }).Status);
        }

        [Fact]
        public void PromocjaWylaczonaZJejTowarami()
        {
            var slowniki = new SubiektSprintZarzadzanie(Baza()).Slowniki;
            string n = Guid.NewGuid().ToString("N").Substring(0, 12);
            int id = (int)Sql("INSERT INTO stawki_vat (symbol, nazwa, stawka) VALUES (@p0, @p0, 23); INSERT INTO twr__towary (twr_symbol, twr_nazwa, twr_typ, twr_vatid) SELECT @p0, @p0, 1, max(id) FROM stawki_vat; " +
                "INSERT INTO promocje (id, nazwa, rabat) SELECT coalesce(max(id), 0) + 1, @p0, 10 FROM promocje; " +
                "INSERT INTO promocje_towary (idpromocja, idtowar, czygrupa) SELECT max(p.id), max(t.twr_id), false FROM promocje p, twr__towary t WHERE t.twr_symbol = @p0; SELECT max(id) FROM promocje", n);
            slowniki.ZmienPromocje(id, true);
            var promocja = slowniki.ZwrocPromocje().Single(p => p.Id == id);
            Assert.True(promocja.Nieaktywna);
            Assert.Equal(new[] { n }, slowniki.PobierzTowaryPromocji(false, id));
        }

        [Fact]
        public void NumeracjaNowejBazyZmieniona()
        {
            WNowejBazie(baza =>
            {
                var dokumenty = new SubiektSprintZarzadzanie(baza).DokumentyManager;
                var paragon = dokumenty.ZwrocListeNumeracji().First(n => !n.Magazynowy && n.TypDokumentu == 1);
                Assert.Throws<ArgumentException>(() => paragon.Rozszerzenie = "ABCD");
                paragon.Rozszerzenie = "ab";
                dokumenty.PoprawNumeracjeDokumentu(paragon);
                Assert.Equal("AB", dokumenty.ZwrocListeNumeracji().First(n => !n.Magazynowy && n.TypDokumentu == 1).Rozszerzenie);
            });
        }

        /// <summary>A receipt of two loaves of bread by the sample manager (id 1) in a database with sample data.</summary>
        static int Paragon(DBUstawienia baza)
        {
            int id = Convert.ToInt32(Sql(baza, "INSERT INTO dok__dokumenty (dok_id, dok_typ, dok_stan, dok_nrpelny, dok_pracownikid, dok_wartoscnetto, dok_wartoscbrutto, dok_wartoscvat, dok_wartosccalk) " +
                "SELECT id, 1, 1, 'PA 1/2026', 1, 8.57, 9.00, 0.43, 9.00 FROM sp_ZwrocNoweID('dok__Dokumenty') RETURNING dok_id"));
            Sql(baza, "INSERT INTO dok_pozycje (poz_id, poz_dokumentid, poz_lp, poz_towarid, poz_symbolvat, poz_stawkavat, poz_cenanettopr, poz_cenabruttopr, poz_cenanetto, poz_cenabrutto, poz_ilosc, " +
                "poz_wartoscrabat, poz_wartoscnetto, poz_wartoscbrutto, poz_wartoscnettopr, poz_wartoscbruttopr, poz_wartoscvat, poz_wartosc) SELECT x.id, @p0, 1, t.twr_id, '5', 5, 4.29, 4.50, 4.29, 4.50, 2, " +
                "0, 8.57, 9.00, 8.57, 9.00, 0.43, 9.00 FROM sp_ZwrocNoweID('dok_Pozycje') x, twr__towary t WHERE t.twr_symbol = 'CHLEB'", id);
            return id;
        }

        static string Wydruk(Action drukuj)
        {
            string plik = DevExpress.XtraPrinting.PrintingSystem.PlikDrukarki("");
            File.Delete(plik);
            drukuj();
            string tekst = File.ReadAllText(plik).Replace("\r\n", "\n");
            File.Delete(plik);
            return tekst;
        }

        [Fact]
        public void BilansOtwarciaIZamknieciaSesjiWydrukowaneZKwotami()
        {
            WNowejBazie(baza =>
            {
                var z = new SubiektSprintZarzadzanie(baza);
                Assert.True(z.Loguj(1, "", false));
                string host = System.Net.Dns.GetHostEntry("localhost").HostName;
                var stanowisko = new StanowiskoUstawienia { Nazwa = "Kasa", NazwaSieciowa = host };
                stanowisko.Id = z.UrzadzeniaManager.Stanowisko_Dodaj(stanowisko);
                var gotowka = z.Slowniki.ZwrocListeFormPlatnosci(false).First(f => f.Typ == FormaPlatnosci.FormaPlatnosciTypEnum.Gotowka);
                // The cash counted as a total, with no denominations chosen.
                gotowka.Rozbicie = new System.Collections.Generic.List<FormaPlatnosci.NominalIlosc>();
                gotowka.Kwota = 100m;
                int sesja = z.SesjeManager.NowaSesja(z.ZalogowanyUzytkownik, stanowisko, new System.Collections.Generic.List<FormaPlatnosci> { gotowka });
                Assert.Contains("Otwarcie:\n  Gotówka 100", Wydruk(() => z.WydrukBilansu(sesja, false)));
                gotowka.Kwota = 80m;
                z.SesjeManager.ZakonczSesje(sesja, new System.Collections.Generic.List<FormaPlatnosci> { gotowka });
                string bz = Wydruk(() => z.WydrukBilansu(sesja, true));
                Assert.StartsWith("Zamknięcie sprzedaży oryginał\nSesja " + sesja + ", Sklep Demo", bz);
                Assert.Contains("Płatności:\n  Gotówka 80", bz);
                Assert.Contains("Różnica:\n  Gotówka -20.00", bz);
            }, true);
        }

        /// <summary>Runs in an application domain of its own: the fiscal service stand-in's name is one per domain.</summary>
        public class FiskalizacjaParagonu : MarshalByRefObject
        {
            public string Uruchom(string nazwaBazy, int id)
            {
                Forest.Common.Global.Inicjalizuj();
                var baza = Baza();
                baza.database = nazwaBazy;
                var z = new SubiektSprintZarzadzanie(baza);
                Assert.True(z.Loguj(1, "", false));
                var fiskalna = new DrukarkaFiskalnaUstawienia { NazwaUrzadzenia = "DFZ", NazwaKonfiguracjiFiskalnej = "DFZ", AdresSerwisu = AdresSerwisuFiskalizacji.Parsuj("tcp://127.0.0.1:35438") };
                fiskalna.Id = z.UrzadzeniaManager.DrukarkiFiskalne_Dodaj(fiskalna);
                // The management's own workstation on this computer, which the facade made on its start.
                var stanowisko = z.BiezaceStanowisko;
                stanowisko.DrukarkaFiskalna = fiskalna;
                z.UrzadzeniaManager.Stanowisko_Zapisz(stanowisko);
                var serwis = Forest.Stubs.SerwerFiskalizacji.SerwerFiskalizacjiStandIn.Opublikuj(fiskalna.AdresSerwisu, fiskalna);
                var paragon = z.DokumentyManager.ZwrocDokument(id);
                z.DokumentyManager.UzupelnijDane(paragon, false);
                z.DokumentyManager.Fiskalizuj(paragon);
                return serwis.Wydrukowane("DFZ").Count + " " + z.DokumentyManager.ZwrocDokument(id).StanFiskalizacji + "\n"
                    + Wydruk(() => z.WydrukiManager.DrukujDokumentSprzedazy(paragon));
            }
        }

        [Fact]
        public void ParagonZafiskalizowanyIWydrukowanyZPozycjami()
        {
            WNowejBazie(baza =>
            {
                int id = Paragon(baza);
                var domena = AppDomain.CreateDomain("FiskalizacjaParagonu", null, AppDomain.CurrentDomain.SetupInformation);
                try
                {
                    var f = (FiskalizacjaParagonu)domena.CreateInstanceAndUnwrap(typeof(FiskalizacjaParagonu).Assembly.FullName, typeof(FiskalizacjaParagonu).FullName);
                    Assert.Equal("1 Zafiskalizowany\nParagon oryginał\nPA 1/2026, Sklep Demo\n  Chleb wiejski 2.0000 x 4.50 = 9.00\nRazem: 9.00\nWystawił: Anna Kowalska\n\f",
                        f.Uruchom(baza.database, id));
                }
                finally { AppDomain.Unload(domena); }
            }, true);
        }
    }
}
