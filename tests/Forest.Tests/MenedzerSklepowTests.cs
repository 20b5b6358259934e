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
            // Global must be initialised before XMLManager reads the shop list from the manager's
            // files. The count then includes shops already saved there.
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
                    // Switching looks up the shop's settings by Guid, so each added shop needs an
                    // entry here.
                    KontekstKontrolera.DaneSklepow[s.Guid] = new UstawieniaSklepu();
                }
                // Lp continues after the existing shops. With przed = 3, the two new shops get 4
                // and 5.
                Assert.Equal(przed + 2, sklepy[1].Lp);

                logika.F_przelaczSklep(sklepy[0]);
                Assert.Same(sklepy[0], KontekstKontrolera.BiezacySklep);
                Assert.Same(KontekstKontrolera.DaneSklepow[sklepy[0].Guid], KontekstKontrolera.BiezaceDaneSklepu);

                // Removing the current shop clears BiezacySklep and drops its settings entry.
                // Later shops move down by one, so 5 becomes 4.
                logika.F_usunSklep(sklepy[0]);
                Assert.Null(KontekstKontrolera.BiezacySklep);
                Assert.Equal(przed + 1, sklepy[1].Lp);
                Assert.False(KontekstKontrolera.DaneSklepow.ContainsKey(sklepy[0].Guid));
            }
            finally
            {
                // The added shops are removed and the list written back, so later runs start from
                // the saved shops only.
                foreach (var s in sklepy) KontekstKontrolera.SklepyForest.Remove(s);
                XMLManager.F_zwrocXMLManager().F_zapiszSklepy();
            }
        }

        [Fact]
        public void ZadanieSynchronizacjiZdefiniowaneZmienioneIUsuniete()
        {
            // FOREST_SQL, or the local default, is split into the shop's database settings with
            // mixed authentication.
            var b = new SqlConnectionStringBuilder(Environment.GetEnvironmentVariable("FOREST_SQL")
                ?? "Data Source=127.0.0.1,14330;Initial Catalog=forest;User ID=forest;Password=forest");
            var sklep = new SklepZUstawieniami { Guid = Guid.NewGuid().ToString() };
            sklep.DbUstawienia.sql_server = b.DataSource; sklep.DbUstawienia.database = b.InitialCatalog;
            sklep.DbUstawienia.auth_mode = Forest.Common.DB.RodzajAutentykacji.mixed; sklep.DbUstawienia.SamLogin = b.UserID; sklep.DbUstawienia.SamoHaslo = b.Password;
            // BiezacySklep is static and shared by other tests, so it is restored in the finally
            // block.
            var poprzedni = KontekstKontrolera.BiezacySklep;
            KontekstKontrolera.BiezacySklep = sklep;
            // The manager needs external system settings. A default object is used when none were
            // loaded.
            KontekstKontrolera.GTUstawienia = KontekstKontrolera.GTUstawienia ?? new Forest.Common.DB.SystemZewnetrznyUstawienia();
            try
            {
                // The service is not running: the manager keeps the tasks in the shop's database itself.
                var usluga = new KontrolerUslugi();
                int zlecajacy;
                using (var c = new SqlConnection(sklep.DbUstawienia.ConnectionString))
                {
                    c.Open();
                    // A fresh user is inserted per run because the task needs an existing user as
                    // Zlecajacy. max(uzt_Id) for this login returns the row just added.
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
                // A task without Nazwa is refused, and the message names the field.
                Assert.Contains("Nazwa", Assert.Throws<Exception>(() => usluga.DodajZadanie(new SyncHarmonogram())).Message);
            }
            finally { KontekstKontrolera.BiezacySklep = poprzedni; }
        }

        /// <summary>Attaching, run now, its state and stop, through the manager attached to the service's object published
        /// in-process (as SynchronizacjaZadaniaTests publishes it) at the address and port of the manager's service settings.
        /// Starting/stopping the Windows service goes through ServiceController, which Mono lacks.</summary>
        [Fact]
        public void ZadanieUruchomioneTerazIPrzerwanePrzezRemoting()
        {
            var zatrzymana = new KontrolerUslugi();
            // A controller not attached to the service refuses to run a task or report its state,
            // and returns no log.
            Assert.Contains("zatrzymany", Assert.Throws<Exception>(() => zatrzymana.UruchomZadanieRecznie(1)).Message);
            Assert.Contains("Brak", Assert.Throws<Exception>(() => zatrzymana.ZwrocStanZadania(1)).Message);
            Assert.Null(zatrzymana.ZwrocWpisyLogu());

            // The service's object as SynchronizacjaZadaniaTests publishes it, unless that test has already; published here it is withdrawn after.
            var kanal = System.Runtime.Remoting.Channels.ChannelServices.RegisteredChannels.FirstOrDefault(k => k.ChannelName.StartsWith("test-"));
            // A channel whose name starts with "test-" is the one SynchronizacjaZadaniaTests
            // registered. In that case nothing is published here and serwer stays null.
            var serwer = kanal == null ? new Forest.Synchronizator.InterfejsSynchronizatora() : null;
            if (serwer != null)
            {
                var obsluga = Forest.Synchronizator.SyncObsluga.ZwrocInstancje(null);
                // SynchronizacjaZadaniaTests exposes its settings only through a private static
                // method Ustawienia, reached by reflection.
                obsluga.InicjalizujPolaczenia((Forest.Common.DB.DBUstawienia)typeof(SynchronizacjaZadaniaTests).GetMethod("Ustawienia", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null), 0);
                var p = (Func<string, System.Reflection.FieldInfo>)(n => typeof(Forest.Synchronizator.SyncObsluga).GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance));
                // These private fields are filled in order. The external handler is initialised
                // with queries read through the Forest database; Synchronizacja needs both; the
                // definition is read before it is stored.
                var forest = (Forest.Synchronizator.ForestDB)p("m_welvaza").GetValue(obsluga);
                var gt = (Forest.Synchronizator.Interfejsy.ISystemZewnetrznyDbHandler)p("m_systemZewn").GetValue(obsluga);
                gt.Inicjalizuj(forest.F_pobierzZapytaniaSqlSysZewn(out Forest.Common.DB.Wynik wynik));
                p("m_Synchronizator").SetValue(obsluga, new Forest.Synchronizator.Synchronizacja(forest, gt, false));
                var definicja = new SyncDefinicja();
                forest.F_pobierzUstawieniaSynchro(definicja, out wynik);
                p("m_definicjaSynchronizacji").SetValue(obsluga, definicja);
                p("m_monitory").SetValue(obsluga, Activator.CreateInstance(p("m_monitory").FieldType));
                // Port 0 lets the system pick a free port. The listener is stopped at once so the
                // channel can bind to that port.
                var wolny = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                wolny.Start();
                int port = ((System.Net.IPEndPoint)wolny.LocalEndpoint).Port;
                wolny.Stop();
                // The name "kt-<port>" follows the "test-<port>" pattern, so the port can be read
                // back from the name below. A Full type filter level lets the task objects pass
                // through remoting calls.
                kanal = new System.Runtime.Remoting.Channels.Tcp.TcpChannel(new System.Collections.Hashtable { ["port"] = port, ["name"] = "kt-" + port, ["bindTo"] = "127.0.0.1", ["typeFilterLevel"] = "Full" }, null, null);
                System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(kanal, false);
                System.Runtime.Remoting.RemotingServices.Marshal(serwer, "Synchronizator");
            }
            var poprzednie = KontekstKontrolera.SynchronizatorUstawienia;
            // The port is the text after the first '-' in the channel name, so "kt-50123" gives
            // 50123.
            KontekstKontrolera.SynchronizatorUstawienia = new Forest.Common.DB.SyncUstawienia { Adres = "127.0.0.1", Port = int.Parse(kanal.ChannelName.Substring(kanal.ChannelName.IndexOf('-') + 1)) };
            try
            {
                // Attached as the window attaches it at its start: no service control manager on Mono, the service's object answers.
                var usluga = new KontrolerUslugi();
                usluga.F_KontrolujUsluge(KontekstKontrolera.SynchronizatorUstawienia, false);
                Assert.Equal(KontrolerUslugi.StatusEnum.uruchomiony, usluga.Status);

                int zlecajacy;
                using (var c = new SqlConnection(Environment.GetEnvironmentVariable("FOREST_SQL") ?? "Data Source=127.0.0.1,14330;Initial Catalog=forest;User ID=forest;Password=forest"))
                {
                    c.Open();
                    var k = new SqlCommand("INSERT INTO pdm_Uzytkownicy (uzt_Login) VALUES (@n); SELECT max(uzt_Id) FROM pdm_Uzytkownicy WHERE uzt_Login = @n", c);
                    k.Parameters.AddWithValue("@n", Guid.NewGuid().ToString().Substring(0, 16));
                    zlecajacy = (int)k.ExecuteScalar();
                }
                KontekstKontrolera.GTUstawienia = KontekstKontrolera.GTUstawienia ?? new Forest.Common.DB.SystemZewnetrznyUstawienia();
                int id = usluga.DodajZadanie(new SyncHarmonogram { Nazwa = "Teraz", Uzytkownicy = true, Zlecajacy = new Forest.Obiekty.Uzytkownik { Id = zlecajacy } });
                usluga.UruchomZadanieRecznie(id);
                SyncRaport raport = null;
                // Polls every 500 ms, up to 120 times (about 60 s), until a report exists and it
                // is no longer Pracuje.
                for (int i = 0; i < 120 && (raport == null || raport.Status == SyncStatusEnum.Pracuje); i++, System.Threading.Thread.Sleep(500))
                    raport = usluga.ZwrocStanZadania(id);
                // The run is started and recorded; the service's licence check then ends it.
                Assert.Equal(SyncStatusEnum.ZakonczonaBledem, raport.Status);
                usluga.PrzerwijWykonywanieZadania(id);
                Assert.Contains("Teraz", usluga.ZwrocWpisyLogu());
                usluga.UsunZadanie(id);
            }
            finally
            {
                KontekstKontrolera.SynchronizatorUstawienia = poprzednie;
                // The object and channel are withdrawn only when this test published them, so a
                // channel owned by SynchronizacjaZadaniaTests is left alone.
                if (serwer != null) { System.Runtime.Remoting.RemotingServices.Disconnect(serwer); System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(kanal); }
            }
        }

        /// <summary>The service's and the external system's settings: edited on a panel's copy, saved by Enter, kept in the
        /// manager's files (passwords encrypted there) and read back, as the main window joins the panels.</summary>
        [Fact]
        public void UstawieniaUslugiISystemuZewnetrznegoZapisane()
        {
            Global.Inicjalizuj();
            var xml = XMLManager.F_zwrocXMLManager();
            xml.F_pobierzUstawieniaSynchronizatora();
            xml.F_pobierzUstawieniaGT();
            // Both settings objects are kept so they can be restored and written back in the
            // finally block.
            var (uslugaPrzed, gtPrzed) = (KontekstKontrolera.SynchronizatorUstawienia, KontekstKontrolera.GTUstawienia);
            try
            {
                Forest.Common.DB.SyncUstawienia uslugaNowe = null;
                var panelUslugi = new global::Synchronizator.Kontroler.Presentation.PanelUstawieniaUslugi();
                panelUslugi.WprowadzonoUstawieniaSynchronizatora += x => uslugaNowe = x;
                panelUslugi.F_resetuj();
                // Enter hands back a new settings object built on the panel's copy, never the
                // context's own instance.
                Assert.True(panelUslugi.F_NacisnietoKlawisze(System.Windows.Forms.Keys.Return, false));
                Assert.NotSame(uslugaPrzed, uslugaNowe);
                uslugaNowe.Port = 17001; uslugaNowe.Haslo = "tajne";
                KontekstKontrolera.SynchronizatorUstawienia = uslugaNowe;
                xml.F_zapiszUstawieniaSynchronizatora();
                // Saving encrypts only what goes to the file. The object in memory keeps the plain
                // password.
                Assert.Equal("tajne", uslugaNowe.Haslo);

                Forest.Common.DB.SystemZewnetrznyUstawienia gtNowe = null;
                var panelGT = new global::Synchronizator.Kontroler.Presentation.PanelSystemZewnetrzny2();
                panelGT.WprowadzonoUstawieniaGT += x => gtNowe = x;
                panelGT.F_resetuj();
                panelGT.F_NacisnietoKlawisze(System.Windows.Forms.Keys.Enter, false);
                gtNowe.Serwer = "127.0.0.1"; gtNowe.Haslo = "gt-haslo";
                KontekstKontrolera.GTUstawienia = gtNowe;
                xml.F_zapiszUstawieniaGT();
                // The backslash path assumes Windows separators. The external system's file must
                // not hold the password as plain text.
                Assert.DoesNotContain("gt-haslo", System.IO.File.ReadAllText(Global.CommonApplicationDataDirectory + "synchronizacja\\system_zewn.xml"));

                // Reading both files back must decrypt the passwords to their plain values.
                Assert.True(xml.F_pobierzUstawieniaSynchronizatora() && xml.F_pobierzUstawieniaGT());
                Assert.Equal((17001, "tajne"), (KontekstKontrolera.SynchronizatorUstawienia.Port, KontekstKontrolera.SynchronizatorUstawienia.Haslo));
                Assert.Equal(("127.0.0.1", "gt-haslo"), (KontekstKontrolera.GTUstawienia.Serwer, KontekstKontrolera.GTUstawienia.Haslo));
            }
            finally
            {
                (KontekstKontrolera.SynchronizatorUstawienia, KontekstKontrolera.GTUstawienia) = (uslugaPrzed, gtPrzed);
                // The restored settings are written back so the manager's files hold what they
                // held before.
                xml.F_zapiszUstawieniaSynchronizatora(); xml.F_zapiszUstawieniaGT();
            }
        }
    }
}
