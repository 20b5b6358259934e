using System;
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
