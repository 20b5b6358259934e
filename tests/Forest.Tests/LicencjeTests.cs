using System;
using System.IO;
using Forest.Licencje;
using Forest.Licencje.Rejestracja;
using Xunit;

namespace Forest.Tests
{
    /// <summary>
    /// Licence manager and licence data rules, run against the SerwerSql fixture and a database
    /// that cannot be reached.
    /// </summary>
    public class LicencjeTests : IClassFixture<SerwerSql>
    {
        // Nothing listens on port 1: the database cannot be reached.
        const string BazaNiedostepna = "Data Source=127.0.0.1,1;Initial Catalog=Forest;User ID=sa;Password=x;Connect Timeout=2";

        static IManagerLicencji Manager => DostawcaManageraLicencji.ManagerLicencji;

        [Fact]
        public void StartBezBazyDanychLicencyjnychKonczySieBledem()
        {
            Exception wyjatek;
            // The start check does not throw when the database is unreachable: it returns Blad and
            // passes the exception back through the out parameter. The two calls below throw
            // instead.
            int wynik = Manager.SprawdzMozliwoscUruchomienia(BazaNiedostepna, "Forest", out wyjatek);

            Assert.Equal((int)Enumy.LicencjonowanieEnum.Blad, wynik);
            Assert.NotNull(wyjatek);
            Assert.ThrowsAny<Exception>(() => Manager.SprawdzMozliwoscSynchronizacji(BazaNiedostepna, false, BazaNiedostepna));
            Assert.ThrowsAny<Exception>(() => Manager.OdczytajLicencjeZBazyDanych(BazaNiedostepna));
            Manager.ZwolnijPolaczenie();
        }

        [Fact]
        public void BazaBezDanychLicencyjnychOdmawiaStartuISynchronizacji()
        {
            // FOREST_SQL overrides the local default. That database has no licence data, so the
            // start check reports Blad with a LicencjaException rather than a connection error.
            string baza = Environment.GetEnvironmentVariable("FOREST_SQL") ?? "Data Source=127.0.0.1,14330;Initial Catalog=forest;User ID=forest;Password=forest";
            Exception wyjatek;
            Assert.Equal((int)Enumy.LicencjonowanieEnum.Blad, Manager.SprawdzMozliwoscUruchomienia(baza, "forest", out wyjatek));
            Assert.IsType<LicencjaException>(wyjatek);
            Assert.Throws<LicencjaException>(() => Manager.OdczytajLicencjeZBazyDanych(baza));
            Manager.ZwolnijPolaczenie();
        }

        [Fact]
        public void NowaBazaJestDemoNa45DniPotemDemoPoTerminie()
        {
            var dane = DaneLicencyjneGT.TworzNoweDaneLicencyjne();
            Assert.Equal(StatusLicencji.Demo, dane.SprawdzStatusLicencji());
            Assert.Equal(1, dane.ZwrocLiczbeStanowisk());

            // The demo boundary lies between these two dates. At 44 days after founding the demo
            // is still running; at 46 days it has lapsed, and the station count rises from 1 to 3.
            dane.DataZalozeniaPodmiotu = DateTime.Today.AddDays(-44);
            Assert.Equal(StatusLicencji.TrwajaceDemo, dane.SprawdzStatusLicencji());
            dane.DataZalozeniaPodmiotu = DateTime.Today.AddDays(-46);
            Assert.Equal(StatusLicencji.LicencjaPrzeterminowana, dane.SprawdzStatusLicencji());
            Assert.Equal(3, dane.ZwrocLiczbeStanowisk());

            // A founding date in the future is refused by the setter itself.
            Assert.Throws<ArgumentException>(() => dane.DataZalozeniaPodmiotu = DateTime.Now.AddDays(1));
        }

        [Fact]
        public void DaneGTPrzechodzaPrzezSzyfrowanie()
        {
            var dane = DaneLicencyjneGT.TworzNoweDaneLicencyjne();
            // The founding date is 50 days back. After encryption and decryption, the copy reports
            // Demo_Wygasla and keeps the same database identifier.
            dane.DataZalozeniaPodmiotu = DateTime.Today.AddDays(-50);
            dane.Nip = "1234563218";

            DaneLicencyjneGT odczytane;
            using (var strumien = new MemoryStream(dane.ZwrocZaszyfrowaneDane()))
                odczytane = DaneLicencyjneGT.OdszyfrujZeStrumienia(strumien);

            Assert.Equal(dane.IdentyfikatorBazyForesta, odczytane.IdentyfikatorBazyForesta);
            Assert.Equal(StatusLicencji.Demo_Wygasla, odczytane.SprawdzStatusLicencji());
        }

        [Fact]
        public void KluczaLicencjiNieDaSieUstawic()
        {
            var dane = DaneLicencyjneGT.TworzNoweDaneLicencyjne();
            // Neither the licence number nor the extension codes can be assigned directly. Each
            // setter throws, and the status stays Demo.
            Assert.Throws<LicencjaException>(() => dane.NumerLicencji = "ABCD-EFGH-IJKL");
            Assert.Throws<ArgumentException>(() => dane.NumeryKodowRozszerzenLiczbyStanowisk = new[] { "X" });
            Assert.Equal(StatusLicencji.Demo, dane.SprawdzStatusLicencji());

            // A registration date without a licence number is inconsistent: no stations at all.
            dane.DataRejestracji = DateTime.Today;
            Assert.Equal(StatusLicencji.BledneDane, dane.SprawdzStatusLicencji());
            Assert.Equal(-1, dane.ZwrocLiczbeStanowisk());
        }

        [Fact]
        public void NavireoDemoWaznaDoDniaWygasniecia()
        {
            var dane = DaneLicencyjneNavireo.TworzNoweDaneLicencyjne();
            dane.LiczbaStanowisk = 4;
            Assert.Equal(StatusLicencji.Zarejestrowany, dane.SprawdzStatusLicencji());

            // An expiry date of today still counts as valid. One day earlier, the decrypted copy
            // reports DemoPoTerminie and still carries its 4 stations.
            dane.DataWaznosciLicencjiDemo = DateTime.Today;
            Assert.Equal(StatusLicencji.Zarejestrowany, dane.SprawdzStatusLicencji());
            dane.DataWaznosciLicencjiDemo = DateTime.Today.AddDays(-1);

            var odczytane = DaneLicencyjneNavireo.Odszyfruj(dane.ZwrocZaszyfrowaneDane());
            Assert.Equal(StatusLicencji.DemoPoTerminie, odczytane.SprawdzStatusLicencji());
            Assert.Equal(4, odczytane.ZwrocLiczbeStanowisk());
        }

        [Fact]
        public void NumerWersji()
        {
            Assert.Equal("2.04", Licencje.NumerWersji.PobierzNumerWersjiPlatnej(Licencje.NumerWersji.Id_Wersja_2_04).WersjaMarketingowa);
            // Any database version starting "2.04" maps to the shared Aktualna instance. An
            // unknown paid id (99) or version ("9.99") throws.
            Assert.Same(Licencje.NumerWersji.Aktualna, Licencje.NumerWersji.PobierzNumerWersjiBazy("2.04.11"));
            Assert.Throws<NieMaTakiegoNumeruWersjiException>(() => Licencje.NumerWersji.PobierzNumerWersjiPlatnej(99));
            Assert.Throws<NieMaTakiegoNumeruWersjiException>(() => Licencje.NumerWersji.PobierzNumerWersjiBazy("9.99"));
            // The refusal message names the required version, 1.09 here.
            Assert.Contains("1.09", Manager.BrakUprawnienDoWersjiKomunikat(BazaNiedostepna, Licencje.NumerWersji.Id_Wersja_1_09, "synchronizacji kodu karty kontrahenta", true));
        }

        [Fact]
        public void SerwerLicencjiOdmawiaAktywacjiIRejestracji()
        {
            // The registration server runs only inside this block, and every request to it is
            // refused.
            using (new SerwerRejestracji())
            {
                var aktywacja = Manager.AktywujOnline(new DaneAktywacji { NumerLicencji = "L-1", Nip = "1234563218" });
                Assert.Equal(StatusOdpowiedziSerweraLicencji.ERROR, aktywacja.Status);
                // ToString gives the status in brackets followed by the server's message.
                Assert.Equal("[ERROR] Serwer licencji odmawia: activation L-1", aktywacja.ToString());

                var rejestracja = Manager.AktywujOnline(new DaneRejestracji { NumerLicencji = "L-2" });
                Assert.Equal(StatusOdpowiedziSerweraLicencji.ERROR, rejestracja.Status);

                Assert.False(Manager.ZarejestrujKodRozszerzen("L-1", "R-1"));
                // The subscription check takes the tax number with dashes. The server's refusal
                // surfaces as an exception whose message carries its text.
                var odmowa = Assert.ThrowsAny<Exception>(() => Manager.SprawdzStanAbonamentu("123-456-32-18", "L-1"));
                Assert.Contains("odmawia", odmowa.Message);
            }
        }
    }
}
