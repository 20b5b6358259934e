using System;
using System.Data.SqlClient;
using System.Linq;
using Forest.Synchronizacja.Wspolne;
using Forest.Common;
using Synchronizator.Kontroler;
using Synchronizator.Kontroler.Logika;
using Synchronizator.Kontroler.Obiekty;
using Xunit;

namespace Forest.Tests
{
    /// <summary>The multi-shop manager's logic (019): shops added, switched to and removed, the rest renumbered.</summary>
    public class MenedzerSklepowTests : IClassFixture<SerwerSql>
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

        [Fact]
        public void ZadanieSynchronizacjiZdefiniowaneZmienioneIUsuniete()
        {
            var b = new SqlConnectionStringBuilder(Environment.GetEnvironmentVariable("FOREST_SQL")
                ?? "Data Source=127.0.0.1,14330;Initial Catalog=forest;User ID=forest;Password=forest");
            var sklep = new SklepZUstawieniami { Guid = Guid.NewGuid().ToString() };
            sklep.DbUstawienia.sql_server = b.DataSource; sklep.DbUstawienia.database = b.InitialCatalog;
            sklep.DbUstawienia.auth_mode = Forest.Common.DB.RodzajAutentykacji.mixed; sklep.DbUstawienia.SamLogin = b.UserID; sklep.DbUstawienia.SamoHaslo = b.Password;
            var poprzedni = KontekstKontrolera.BiezacySklep;
            KontekstKontrolera.BiezacySklep = sklep;
            KontekstKontrolera.GTUstawienia = KontekstKontrolera.GTUstawienia ?? new Forest.Common.DB.SystemZewnetrznyUstawienia();
            try
            {
                // The service is not running: the manager keeps the tasks in the shop's database itself.
                var usluga = new KontrolerUslugi();
                int zlecajacy;
                using (var c = new SqlConnection(sklep.DbUstawienia.ConnectionString))
                {
                    c.Open();
                    var k = new SqlCommand("INSERT INTO pdm_Uzytkownicy (uzt_Login) VALUES (@n); SELECT max(uzt_Id) FROM pdm_Uzytkownicy WHERE uzt_Login = @n", c);
                    k.Parameters.AddWithValue("@n", sklep.Guid.Substring(0, 16));
                    zlecajacy = (int)k.ExecuteScalar();
                }
                var zadanie = new SyncHarmonogram { Nazwa = "Noc " + sklep.Guid.Substring(0, 8), Towary = true, Zlecajacy = new Forest.Obiekty.Uzytkownik { Id = zlecajacy },
                    KontenerMagazynow = new System.Collections.Generic.List<Forest.Obiekty.Magazyn>() };
                zadanie.Id = usluga.DodajZadanie(zadanie);
                // The list is read behind the licence check: as the controller reads it before the check.
                var baza = global::Synchronizator.Kontroler.DB.DBReader.F_zwrocDBReader();
                Assert.True(baza.Synchronizacja_Zadanie_ZwrocListe(sklep).Single(z => z.Id == zadanie.Id).Towary);
                zadanie.Towary = false;
                usluga.ModyfikujZadanie(zadanie);
                Assert.False(baza.Synchronizacja_Zadanie_ZwrocListe(sklep).Single(z => z.Id == zadanie.Id).Towary);
                usluga.UsunZadanie(zadanie.Id);
                Assert.DoesNotContain(baza.Synchronizacja_Zadanie_ZwrocListe(sklep), z => z.Id == zadanie.Id);
                Assert.Contains("Nazwa", Assert.Throws<Exception>(() => usluga.DodajZadanie(new SyncHarmonogram())).Message);
            }
            finally { KontekstKontrolera.BiezacySklep = poprzedni; }
        }
    }
}
