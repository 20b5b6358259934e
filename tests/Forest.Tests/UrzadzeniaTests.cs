using System;
using System.IO.Ports;
using Forest.Obiekty;
using Forest.Stubs.PortSzeregowy;
using Forest.Stubs.SerwerFiskalizacji;
using System.Threading;
using Forest.Urzadzenia;
using Forest.Urzadzenia.ObiektyUstawien;
using Xunit;

namespace Forest.Tests
{
    public class UrzadzeniaTests
    {
        [Fact]
        public void WagaWTrybieEmulacjiZwracaMaseNaZadanie()
        {
            using (var waga = new Waga(new WagaUstawienia { Port = "emulacja" }))
            {
                decimal? masa = null;
                var zwazono = new ManualResetEvent(false);
                waga.ZwazonoTowar += m => { masa = m; zwazono.Set(); };

                Assert.True(waga.F_otworzPort());
                waga.F_wyslijZadanieZwazenia();

                Assert.True(zwazono.WaitOne(5000));
                Assert.InRange(masa.Value, 0m, 5m);
                Assert.Equal(masa.Value, decimal.Round(masa.Value, 3));
            }
        }

        [Fact]
        public void UrzadzeniaNaBrakujacymPorcieNieOtwierajaSieAWyswietlaczNieWysyla()
        {
            const string port = "/dev/ttyBRAK0";
            var wyswietlacz = new Wyswietlacz(new WyswietlaczUstawienia { Port = port });
            Assert.False(wyswietlacz.F_otworzPort());
            Assert.Throws<InvalidOperationException>(() => wyswietlacz.F_wyswietlDane("SUMA 12,50"));

            Assert.False(new CztynikRS(new CzytnikRSUstawienia { Port = port, PredkoscTransmisji = 9600, IloscBitowDanych = 8, IloscBitowStopu = StopBits.One }).F_otworzPort());
            using (var waga = new Waga(new WagaUstawienia { Port = port, PredkoscTransmisji = 9600, IloscBitowDanych = 8, IloscBitowStopu = StopBits.One }))
                Assert.False(waga.F_otworzPort());
        }

        [Fact]
        public void WyswietlaczPokazujeTekstNaUrzadzeniu()
        {
            using (var urzadzenie = new PortSzeregowyPty())
            {
                var wyswietlacz = new Wyswietlacz(new WyswietlaczUstawienia { Port = urzadzenie.Port });
                Assert.True(wyswietlacz.F_otworzPort());
                wyswietlacz.F_wyswietlDane("SUMA 12,50");

                Assert.Equal("SUMA 12,50", urzadzenie.F_Odbierz());
            }
        }

        [Fact]
        public void SzufladaOtwieraSiePrzezSerwisFiskalizacji()
        {
            var ustawienia = new DrukarkaFiskalnaUstawienia { NazwaUrzadzenia = "DF1", AdresSerwisu = AdresSerwisuFiskalizacji.Parsuj("tcp://127.0.0.1:35421") };
            var serwis = SerwerFiskalizacjiStandIn.Opublikuj(ustawienia.AdresSerwisu, "DF1");

            var serwer = new SerwerFiskalizacjiWrapper(ustawienia.AdresSerwisu.AdresSerweraFiskalizacji);
            Assert.True(serwer.TestujUrzadzenie(ustawienia.NazwaUrzadzenia));
            serwer.OtworzSzuflade(ustawienia.NazwaUrzadzenia);

            Assert.Equal(1, serwis.OtwarciaSzuflady("DF1"));
        }

        [Fact]
        public void WagaWysylaKomendeWazeniaZeZnakamiSterujacymi()
        {
            using (var urzadzenie = new PortSzeregowyPty())
            using (var waga = new Waga(new WagaUstawienia { Port = urzadzenie.Port, PredkoscTransmisji = 9600, IloscBitowDanych = 8, IloscBitowStopu = StopBits.One, PoczatekDanych = -1, KoniecDanych = -1, KomendaWazenia = @"W\r" }))
            {
                Assert.True(waga.F_otworzPort());
                waga.F_wyslijZadanieZwazenia();
                Assert.Equal("W\r\n", urzadzenie.F_Odbierz());
            }
        }
    }
}
