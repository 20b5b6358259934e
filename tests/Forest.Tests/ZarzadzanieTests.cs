using System;
using System.Data.SqlClient;
using Forest.Common.DB;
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
    }
}
