using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Forest.Tests
{
    public class StartKasyTests : IClassFixture<SerwerSql>
    {
        /// <summary>
        /// Forest.exe as a user starts it: the one connection file in the user's application data
        /// folder points at the stand-in's database, which holds no licence data. The start connects,
        /// checks the database version and stops at the licence check (the program then waits on its
        /// error dialog and ends itself, so the test ends it).
        /// </summary>
        [Fact]
        public void StartNaBazieBezLicencjiKonczySieOdmowaLicencji()
        {
            var b = new SqlConnectionStringBuilder(Environment.GetEnvironmentVariable("FOREST_SQL")
                ?? "Data Source=127.0.0.1,14330;Initial Catalog=forest;User ID=forest;Password=forest");
            string dom = Path.Combine(Path.GetTempPath(), "StartKasy" + Guid.NewGuid().ToString("N"));
            string aplikacja = Path.Combine(dom, ".config", "Vendorix", Forest.Common.Global.ApplicationName);
            Directory.CreateDirectory(Path.Combine(aplikacja, "mssqlserver"));
            File.WriteAllText(Path.Combine(aplikacja, "mssqlserver", "Forest.xml"),
                "<forest><startup><sql_server>" + b.DataSource + "</sql_server><database>" + b.InitialCatalog
                + "</database><auth_mode>mixed</auth_mode><sql_login encrypted=\"0\">" + b.UserID + "\\" + b.Password
                + "</sql_login></startup></forest>");

            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Forest.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\"") { WorkingDirectory = Path.GetDirectoryName(exe), UseShellExecute = false };
            start.EnvironmentVariables["HOME"] = dom;
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(dom, ".config");
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            string log = Path.Combine(aplikacja, "poslog", "poslog1.txt");
            string tekst = "";
            using (var kasa = Process.Start(start))
            {
                for (int i = 0; i < 120 && !tekst.Contains("Błąd licencji") && !kasa.HasExited; i++)
                {
                    Thread.Sleep(500);
                    if (File.Exists(log)) using (var r = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) tekst = r.ReadToEnd();
                }
                if (!kasa.HasExited) kasa.Kill();
            }
            Directory.Delete(dom, true);

            Assert.Contains("Szukanie połączenia...", tekst);
            Assert.Contains("Błąd licencji krytyczny", tekst);
            Assert.Contains("Brak danych licencyjnych w bazie danych", tekst);
        }
    }
}
