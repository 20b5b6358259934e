using System;
using System.Reflection;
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
            var serwis = SerwerFiskalizacjiStandIn.Opublikuj(ustawienia.AdresSerwisu, ustawienia);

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

        // Mono never raises SerialPort.DataReceived: the test raises it on the device's port, as .NET does when bytes arrive.
        static void DaneOdebrane(object urzadzenie)
        {
            var port = (SerialPort)urzadzenie.GetType().GetField("m_port", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(urzadzenie);
            var zdarzenie = Activator.CreateInstance(typeof(SerialDataReceivedEventArgs), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { SerialData.Chars }, null);
            typeof(SerialPort).GetMethod("OnDataReceived", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(SerialDataReceivedEventArgs) }, null).Invoke(port, new[] { zdarzenie });
        }

        [Fact]
        public void WagaPomijaRamkeKrotszaNizPoczatekDanych()
        {
            using (var urzadzenie = new PortSzeregowyPty())
            using (var waga = new Waga(new WagaUstawienia { Port = urzadzenie.Port, PredkoscTransmisji = 9600, IloscBitowDanych = 8, IloscBitowStopu = StopBits.One, PoczatekDanych = 5, KoniecDanych = 10 }))
            {
                bool zwazono = false;
                waga.ZwazonoTowar += m => zwazono = true;
                Assert.True(waga.F_otworzPort());
                urzadzenie.F_Wyslij("12\r\n");
                DaneOdebrane(waga);
                Assert.False(zwazono);
            }
        }

        [Fact]
        public void CzytnikKodowIWagaOdczytujaDaneZUrzadzen()
        {
            using (var urzadzenie = new PortSzeregowyPty())
            {
                var czytnik = new CztynikRS(new CzytnikRSUstawienia { Port = urzadzenie.Port, PredkoscTransmisji = 9600, IloscBitowDanych = 8, IloscBitowStopu = StopBits.One });
                string kod = null;
                czytnik.OdczytanoTowar += k => kod = k;
                Assert.True(czytnik.F_otworzPort());
                urzadzenie.F_Wyslij("5901234123457\r\n");
                DaneOdebrane(czytnik);
                Assert.Equal("5901234123457", kod);
            }
            MiviNorTests.WKulturze("pl-PL", () =>
            {
                using (var urzadzenie = new PortSzeregowyPty())
                using (var waga = new Waga(new WagaUstawienia { Port = urzadzenie.Port, PredkoscTransmisji = 9600, IloscBitowDanych = 8, IloscBitowStopu = StopBits.One, PoczatekDanych = -1, KoniecDanych = -1 }))
                {
                    decimal? masa = null;
                    waga.ZwazonoTowar += m => masa = m;
                    Assert.True(waga.F_otworzPort());
                    urzadzenie.F_Wyslij("+  1.250 kg\r\n");
                    DaneOdebrane(waga);
                    Assert.Equal(1.25m, masa);
                }
            });
        }
    }
}
