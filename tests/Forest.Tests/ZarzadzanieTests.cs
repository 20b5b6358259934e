using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.SOS.BusinessLogic;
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
    }
}
