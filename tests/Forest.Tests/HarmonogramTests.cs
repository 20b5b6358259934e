using System;
using System.Collections.Generic;
using System.Linq;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using Xunit;

namespace Forest.Tests
{
    public class HarmonogramTests
    {
        static readonly DateTime Poniedzialek = new DateTime(2024, 3, 11);

        [Fact]
        public void NastepneUruchomienieZadania()
        {
            var z = new SyncHarmonogram { Cykliczny = true };
            z.Cykl.PoczatekCyklu = Poniedzialek;
            z.Cykl.DniTygodnia = new List<DayOfWeek> { DayOfWeek.Monday, DayOfWeek.Wednesday };
            Assert.Equal(Poniedzialek.AddHours(8), z.NastepneWystapData);

            // Once a day: already run on Monday, so the next listed day.
            z.Cykl.OstatnioCyklData = Poniedzialek.AddHours(14);
            Assert.Equal(Poniedzialek.AddDays(2).AddHours(8), z.NastepneWystapData);

            // Every 90 minutes until 23:00, then the next listed day from the start hour.
            z.Cykl.RazDziennie = false;
            z.Cykl.Interwal = TimeSpan.FromMinutes(90);
            z.Cykl.OstatnioCyklData = Poniedzialek.AddHours(10);
            Assert.Equal(Poniedzialek.AddHours(11.5), z.NastepneWystapData);
            z.Cykl.OstatnioCyklData = Poniedzialek.AddHours(22);
            Assert.Equal(Poniedzialek.AddDays(2).AddHours(8), z.NastepneWystapData);

            z.Cykliczny = false;
            Assert.Null(z.NastepneWystapData);
        }

        [Fact]
        public void AnulowanaEdycjaNieZmieniaWybranychMagazynow()
        {
            var z = new SyncHarmonogram { KontenerMagazynow = new List<Magazyn> { new Magazyn { Id = 1, Synchro = true }, new Magazyn { Id = 2 } } };
            z.InneStanyMagazynowe = true;
            // As the manager's edit panel does: a copy when it opens, the copy back on Anuluj.
            var kopia = z.UtworzKopie();
            z.InneMagazyny.Magazyn[1].Synchro = true;
            z.WczytajKopie(kopia);
            Assert.Equal(new[] { true, false }, z.InneMagazyny.Magazyn.Select(m => m.Synchro));
        }
    }
}
