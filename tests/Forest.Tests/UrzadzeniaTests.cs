using System;
using System.IO.Ports;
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
    }
}
