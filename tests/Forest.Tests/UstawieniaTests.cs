using System;
using System.IO;
using System.Linq;
using Common;
using Common.Telemetria;
using Common.XML;
using Forest.Common;
using Forest.Common.DB;
using Forest.Common.XML;
using Forest.Obiekty;
using Xunit;
using ZenleZa.Mox.TelemetryClient.Models;

namespace Forest.Tests
{
    public class UstawieniaTests
    {
        const string Startowy = "<forest><startup><sql_server>127.0.0.1,14330</sql_server><database>forest</database>"
            + "<auth_mode>mixed</auth_mode><sql_login encrypted=\"0\">forest\\haslo</sql_login></startup></forest>";

        [Fact]
        public void UstawieniaStartoweZPlikuAGdyGoBrakDomyslne()
        {
            Global.Inicjalizuj();
            string plik = Global.CommonApplicationDataDirectory + "Konfiguracja_startowa.xml";
            Assert.True(Directory.Exists(Global.CommonApplicationDataDirectory + "synchronizacja"));
            string zachowany = File.Exists(plik) ? File.ReadAllText(plik) : null;
            File.WriteAllText(plik, Startowy);
            try
            {
                DBUstawienia.Inicjalizuj();
                DBUstawienia u = DBUstawienia.UstawieniaDomyslne;
                Assert.Equal("127.0.0.1,14330", u.sql_server);
                Assert.Equal("forest", u.database);
                Assert.Equal("forest", u.SamLogin);
                Assert.Equal("haslo", u.SamoHaslo);
                Assert.Equal(plik, u.NazwaPliku);
                Assert.True(u.AreCorrect);
                Assert.Contains("Connect Timeout=" + UstawieniaDodatkowe.Instancja.CommandTimeoutShort, u.ConnectionString);
            }
            finally
            {
                File.Delete(plik);
            }

            try
            {
                DBUstawienia.Inicjalizuj();
                DBUstawienia d = DBUstawienia.UstawieniaDomyslne;
                Assert.Equal("", d.database);
                Assert.Equal("sa", d.SamLogin);
                Assert.Equal(RodzajAutentykacji.mixed, d.auth_mode);
                Assert.False(d.AreCorrect);
                Assert.EndsWith(Global.ApplicationName.Replace(" ", "") + ".xml", d.NazwaPliku);
            }
            finally
            {
                if (zachowany != null)
                    File.WriteAllText(plik, zachowany);
            }
        }

        [Fact]
        public void PlikiPolaczenioweDajaConnectionString()
        {
            Global.Inicjalizuj();
            string katalog = Global.CommonApplicationDataDirectory + @"\mssqlserver\";
            Directory.CreateDirectory(katalog);
            string plik = katalog + "SklepTestowy.xml";
            File.WriteAllText(plik, Startowy);
            try
            {
                FileInfo znaleziony = DBUstawienia.ZwrocListePlikowPolaczeniowych().Single(f => f.Name == "SklepTestowy.xml");
                DBUstawienia u = ForestXML.ReadFromXML(znaleziony.FullName).startup;
                var cs = new System.Data.SqlClient.SqlConnectionStringBuilder(u.ConnectionString);
                Assert.Equal("127.0.0.1,14330", cs.DataSource);
                Assert.Equal("forest", cs.InitialCatalog);
                Assert.Equal("forest", cs.UserID);
                Assert.Equal("haslo", cs.Password);
                Assert.False(cs.IntegratedSecurity);
                Assert.DoesNotContain("Initial Catalog", u.ConnectionStringSerwer);
            }
            finally
            {
                File.Delete(plik);
            }
        }

        [Fact]
        public void ZapisaneUstawieniaWczytujaSieZPowrotemZHaslemZaszyfrowanym()
        {
            string plik = Path.GetTempFileName();
            try
            {
                var u = new DBUstawienia { sql_server = "(LOCAL)", database = "sklep", auth_mode = RodzajAutentykacji.mixed, SamLogin = "kasjer", SamoHaslo = "tajne\\haslo" };
                Assert.Equal(System.Net.Dns.GetHostName().ToLowerInvariant(), u.sql_server);
                ForestXML.SaveToXML(new ForestXML(u), plik);
                Assert.DoesNotContain("tajne", File.ReadAllText(plik));

                DBUstawienia w = ForestXML.ReadFromXML(plik).startup;
                Assert.Equal("sklep", w.database);
                Assert.Equal("kasjer", w.SamLogin);
                Assert.Equal(u.ConnectionString, w.ConnectionString);
            }
            finally
            {
                File.Delete(plik);
            }
        }

        [Fact]
        public void WalidacjaXsd()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                string xsd = Path.Combine(dir, "s.xsd"), dobry = Path.Combine(dir, "a.xml"), zly = Path.Combine(dir, "b.xml");
                File.WriteAllText(xsd, "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"ilosc\" type=\"xs:int\"/></xs:schema>");
                File.WriteAllText(dobry, "<ilosc>5</ilosc>");
                File.WriteAllText(zly, "<ilosc>pięć</ilosc>");
                Assert.True(XsdWalidator.WalidujXml(dobry, xsd));
                Assert.False(XsdWalidator.WalidujXml(zly, xsd));
                Assert.ThrowsAny<Exception>(() => XsdWalidator.WalidujXml(Path.Combine(dir, "brak.xml"), xsd));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void WyjatekZaporyNiePrzerywaPracy()
        {
            FirewallManager.DodajWyjatekZapory("/opt/forest/Forest.exe", "Forest");
            FirewallManager.UsunWyjatekZapory("/opt/forest/Forest.exe");
        }
    }
}
