using System;
using Forest.Common;
using Synchronizator.Kontroler;
using Synchronizator.Kontroler.Logika;
using Synchronizator.Kontroler.Obiekty;
using Xunit;

namespace Forest.Tests
{
    /// <summary>The multi-shop manager's logic (019): shops added, switched to and removed, the rest renumbered.</summary>
    public class MenedzerSklepowTests
    {
        [Fact]
        public void SklepDodanyPrzelaczonyIUsuniety()
        {
            Global.Inicjalizuj();
            XMLManager.F_zwrocXMLManager().F_pobierzSklepy();
            int przed = KontekstKontrolera.SklepyForest.Count;
            var logika = KontekstKontrolera.Logika;
            var sklepy = new[] { new SklepZUstawieniami(), new SklepZUstawieniami() };
            try
            {
                foreach (var s in sklepy)
                {
                    s.Guid = Guid.NewGuid().ToString();
                    logika.F_dodajSklep(s);
                    KontekstKontrolera.DaneSklepow[s.Guid] = new UstawieniaSklepu();
                }
                Assert.Equal(przed + 2, sklepy[1].Lp);

                logika.F_przelaczSklep(sklepy[0]);
                Assert.Same(sklepy[0], KontekstKontrolera.BiezacySklep);
                Assert.Same(KontekstKontrolera.DaneSklepow[sklepy[0].Guid], KontekstKontrolera.BiezaceDaneSklepu);

                logika.F_usunSklep(sklepy[0]);
                Assert.Null(KontekstKontrolera.BiezacySklep);
                Assert.Equal(przed + 1, sklepy[1].Lp);
                Assert.False(KontekstKontrolera.DaneSklepow.ContainsKey(sklepy[0].Guid));
            }
            finally
            {
                foreach (var s in sklepy) KontekstKontrolera.SklepyForest.Remove(s);
                XMLManager.F_zwrocXMLManager().F_zapiszSklepy();
            }
        }
    }
}
