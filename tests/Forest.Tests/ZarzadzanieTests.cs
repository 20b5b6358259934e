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
            Forest.Common.Global.Inicjalizuj();
            var baza = Baza();
            baza.database = "forest_" + Guid.NewGuid().ToString("N").Substring(0, 10);
            SubiektSprintZarzadzanie.ZalozNowaBazeDanych(baza, false);
            try
            {
                Assert.Equal("2.04.11", new SubiektSprintZarzadzanie(baza).ZwrocWersjeBazy());
            }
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
    }
}
