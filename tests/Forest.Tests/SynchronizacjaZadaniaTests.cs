using System;
using System.Data.SqlClient;
using Forest.Common;
using Forest.Common.DB;
using Forest.Synchronizacja.Wspolne;
using Forest.Synchronizator;
using Xunit;

namespace Forest.Tests
{
    /// <summary>The sync jobs as the service's task monitor runs them (018 Synchronizacja), past the
    /// licence check, against db/ and the external system's stand-in that parametrygt points at.</summary>
    public class SynchronizacjaZadaniaTests : IClassFixture<SerwerSql>
    {
        static readonly SqlConnectionStringBuilder Baza = new SqlConnectionStringBuilder(Environment.GetEnvironmentVariable("FOREST_SQL")
            ?? "Data Source=127.0.0.1,14330;Initial Catalog=forest;User ID=forest;Password=forest");

        static DBUstawienia Ustawienia() => new DBUstawienia { sql_server = Baza.DataSource, database = Baza.InitialCatalog,
            auth_mode = RodzajAutentykacji.SQLServer, SamLogin = Baza.UserID, SamoHaslo = Baza.Password };

        // As SyncObsluga.InicjalizujPolaczenia and Inicjalizuj join them.
        static (Forest.Synchronizator.Synchronizacja sync, ForestDB forest, SyncDefinicja definicja, SyncRaport raport) Przygotuj(string zadanie)
        {
            Wynik wynik;
            var forest = new ForestDB { Settings = Ustawienia() };
            forest.Initialize(out wynik);
            var ustGT = forest.F_zwrocUstawieniaPolaczeniaSysZewn(out wynik);
            var gt = DostawcaConnectorow.ZwrocDBHandler(ustGT);
            gt.Settings = ustGT;
            gt.Inicjalizuj(forest.F_pobierzZapytaniaSqlSysZewn(out wynik));
            var definicja = new SyncDefinicja();
            forest.F_pobierzUstawieniaSynchro(definicja, out wynik);
            var raport = new SyncRaport(new SyncHarmonogram { Nazwa = zadanie, Zlecajacy = new Forest.Obiekty.Uzytkownik() }, SyncStatusEnum.Pracuje, DateTime.Now, null);
            raport.Id = forest.Synchronizacja_Raport_Dodaj(raport, out wynik);
            return (new Forest.Synchronizator.Synchronizacja(forest, gt, false), forest, definicja, raport);
        }

        [Fact]
        public void Slowniki()
        {
            var z = Przygotuj("Słowniki");
            z.sync.F_synchronizujSlowniki(z.raport);
            Assert.True(z.raport.Slowniki == SyncStatusEnum.Wykonany, z.raport.SlownikiInfo);
        }

        [Fact]
        public void Towary()
        {
            var z = Przygotuj("Towary");
            z.sync.F_syncTowary(z.definicja, z.raport);
            Assert.True(z.raport.Towary == SyncStatusEnum.Wykonany, z.raport.TowaryInfo);
        }

        [Fact]
        public void Kontrahenci()
        {
            var z = Przygotuj("Kontrahenci");
            z.sync.SynchronizujKontrahentow(z.definicja, z.raport);
            Assert.True(z.raport.Kontrahenci == SyncStatusEnum.Wykonany, z.raport.KontrahenciInfo);
        }

        [Fact]
        public void Paragony()
        {
            var z = Przygotuj("Paragony");
            z.sync.SynchronizujParagony(z.definicja, z.raport);
            Assert.True(z.raport.EksportParagonow == SyncStatusEnum.Wykonany, z.raport.EksportParagonowInfo);
        }
    }
}
