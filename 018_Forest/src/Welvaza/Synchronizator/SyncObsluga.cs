/*
 * Connects the application database and an external system, then runs and manages scheduled
 * synchronization tasks between them, with one controller object per key string kept in a static
 * registry. The required order is: InicjalizujPolaczenia, which creates and tests both
 * connections, then Inicjalizuj or InicjalizujNexo, which build the synchronizers, check licence
 * and .NET, sync dictionaries and users, and create one MonitorZadania per stored schedule plus a
 * background report-cleanup thread. After that, the task methods write each change through
 * SerwerForest first and only then update the matching monitor in m_monitory. Licence, .NET and
 * Navireo licence calls run on a separate STA thread that the caller waits for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using log4net;
using Forest.Common.DB;
using System.Threading;
using System.Data.SqlClient;
using Forest.Licencje;
using Forest.Synchronizacja.Wspolne;
using Forest.Obiekty;
using System.Reflection;
using ZenleZa.Mox.ExternalLauncher;
using Forest.Synchronizator.Sfera;

namespace Forest.Synchronizator
{
    /// <summary>
    /// Instances come only from ZwrocInstancje because the constructor is private. Connection,
    /// synchronizer and monitor fields belong to each instance, while the registry and the
    /// external-settings override are static and shared by all of them.
    /// </summary>
    public class SyncObsluga
    {
        // metoda wywoływana przed inicjalizacją obiektu, używana przez moduł rejestracji żeby przekazać ustawienia z bazy do synchronizatora
        // tak żeby nie używać DBUstawien zapisujących wynik inicjalizacji w rejestrze
        public static void F_inicjujUstawieniaMenedzera(SystemZewnetrznyUstawienia gt)
        {
            // The value goes into a static field shared by every instance. When it is set before
            // InicjalizujPolaczenia, that method uses it instead of reading the external
            // connection settings from the database. Nothing here clears it, so it applies to
            // every later initialization in the process.
            m_menedzerUstawieniaGT = gt;
        }

        private static readonly ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Main synchronizer: used for dictionaries, users and task persistence through
        /// SerwerForest, and handed to every MonitorZadania.
        /// </summary>
        private Synchronizacja m_Synchronizator;
        /// <summary>
        /// A second synchronizer over the same connections, used only by SynchronizujPojedynczy, so
        /// single-document runs don't share the object the monitors use.
        /// </summary>
        private Synchronizacja m_synchronizatorDoPojedynczego;    
        /// <summary>
        /// Null until InicjalizujPolaczenia assigns it, so every method that reads it depends on
        /// that call having run.
        /// </summary>
        private ForestDB m_welvaza;
        /// <summary>
        /// Created by DostawcaConnectorow from the external settings. Its runtime type decides
        /// DlaNexo.
        /// </summary>
        private Forest.Synchronizator.Interfejsy.ISystemZewnetrznyDbHandler m_systemZewn;
        /// <summary>
        /// Keyed by schedule Id and created only in Inicjalizuj or InicjalizujNexo. Task methods
        /// called before that dereference null.
        /// </summary>
        private Dictionary<int, MonitorZadania> m_monitory;       
        /// <summary>
        /// Set to true at the start of Inicjalizuj and InicjalizujNexo so repeated calls return
        /// early. Every initialization failure sets it back to false so initialization can be
        /// retried.
        /// </summary>
        private bool m_działa = false;
        /// <summary>
        /// The same object is shared by reference with every monitor and replaced as a whole by
        /// ModyfikujDefinicje.
        /// </summary>
        private SyncDefinicja m_definicjaSynchronizacji = null; 
        private static SystemZewnetrznyUstawienia m_menedzerUstawieniaGT = null;


        private SyncObsluga()
        {
        }

        /// <summary>
        /// Static, so all callers in the process that pass the same key get the same controller.
        /// </summary>
        private static SortedDictionary<string, SyncObsluga> m_zadaniaSyncObsluga = new SortedDictionary<string, SyncObsluga>();
        public static SyncObsluga ZwrocInstancje(string guid)
        {
            // Null is mapped to the empty key because dictionary keys can't be null, so null and
            // "" return the same instance.
            if(guid == null)
                guid = string.Empty;

            // Example: the first call with "abc" creates and stores a new controller; any later
            // call with "abc" returns that same object with its connections and monitors.
            if (!m_zadaniaSyncObsluga.ContainsKey(guid))
            {
                m_zadaniaSyncObsluga.Add(guid, new SyncObsluga());
                return m_zadaniaSyncObsluga[guid];
            }
            else
            {
                return m_zadaniaSyncObsluga[guid];
            }
        }

        public DBUstawienia ZwrocUstawieniaBazy()
        {
            // Returns the settings object stored by InicjalizujPolaczenia; before that call
            // m_welvaza is null.
            return m_welvaza.Settings;
        }

        public SystemZewnetrznyUstawienia ZwrocUstawieniaSystemuZewnetrznego()
        {
            return m_systemZewn.Settings;
        }

        /// <summary>
        /// Inicjalizuje usługę - pobiera ustawienia i nawiązuje połączenia z bazami danych
        /// </summary>
        public void InicjalizujPolaczenia(DBUstawienia ustawieniaBazy, int typArchitektury)
        {
            // Steps run in a fixed order: test and initialize the application database, compare
            // architecture types, choose the external settings, add the SQL user, create, test and
            // load the external handler, then check for Nexo or Sfera binaries. Any failure is
            // logged and rethrown as a plain Exception that carries only the message.
            try
            {
                log.Info("Inicjalizacja połączeń");
                Log.Dopisz("Inicjalizacja połączeń");
                Wynik wynik = new Wynik();
                wynik.RodzajBledu = Wynik.TypBledu.Brak;
                m_welvaza = new ForestDB();
                m_welvaza.Settings = ustawieniaBazy;

                // The connection is tested before Initialize, so an unreachable server gives this
                // message instead of an initialization error.
                if (!m_welvaza.F_testujPolaczenie(true)) throw new Exception("Nie można połączyć się z bazą systemu " + Forest.Common.Global.ApplicationName + ".");
                m_welvaza.Initialize(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    throw new Exception("Wystąpił błąd przy inicjalizacji połączenia z bazą systemu " + Forest.Common.Global.ApplicationName + ": " + wynik.Komunikat);

                // The architecture type stored in the database must equal the caller's value. On a
                // mismatch, a stored value of 1 gives the message naming Menedżer synchronizacji,
                // and any other stored value gives the one naming Zarządzanie. Example: caller 0
                // and database 1 gives the first message.
                int typArchitekturyDB = m_welvaza.ZwrocTypArchitektury();

                if(typArchitektury != typArchitekturyDB)
                {
                    if(typArchitekturyDB == 1)
                    {
                        throw new Exception("Błąd uruchomienia serwera: synchronizacja danych wybranej bazy Subiekta Sprinta może być konfigurowana tylko z Menedżera synchronizacji.");
                    }
                    else
                    {
                        throw new Exception("Błąd uruchomienia serwera: synchronizacja danych wybranej bazy Subiekta Sprinta może być konfigurowana tylko z Zarządzania.");
                    }
                }

                SystemZewnetrznyUstawienia ustawieniaSysZewn = null;
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    throw new Exception("Wystąpił błąd przy pobieraniu ustawień synchronizacji: " + wynik.Komunikat);


                // Settings come from the static override when it is set, otherwise from the
                // application database.
                if (m_menedzerUstawieniaGT == null)
                {
                    ustawieniaSysZewn = m_welvaza.F_zwrocUstawieniaPolaczeniaSysZewn(out wynik);
                    if (ustawieniaSysZewn == null)
                        throw new Exception("Wystąpił błąd przy pobieraniu ustawień systemu zewnętrznego: " + wynik.Komunikat);
                }
                else
                {
                    ustawieniaSysZewn = m_menedzerUstawieniaGT;
                    if (ustawieniaSysZewn == null)
                        throw new Exception("Wystąpił błąd przy pobieraniu ustawień systemu zewnętrznego: " + wynik.Komunikat);
                }

                // AreCorrect must hold before any attempt to reach the external system.
                if(!ustawieniaSysZewn.AreCorrect) 
                    throw new Exception("Nie wprowadzono danych połączenia do systemu zewnętrznego. Uzupełnij brakujące dane.");

                // Runs before the handler is created or tested and uses the server-level
                // connection string. Its SQL errors are only logged, so a failure there does not
                // stop initialization.
                DodajUseraDlaUslugi(ustawieniaSysZewn);
                // The handler class is chosen from the settings, and the same settings object is
                // then assigned to it explicitly.
                m_systemZewn = Forest.Synchronizator.DostawcaConnectorow.ZwrocDBHandler(ustawieniaSysZewn);
                m_systemZewn.Settings = ustawieniaSysZewn;

                if (!m_systemZewn.F_testujPolaczenie(true)) throw new Exception("Nie można połączyć się z systemem zewnętrznym");
                // The external system's SQL queries are stored in the application database and
                // must be loaded into the handler before use. ModyfikujDefinicje reloads them the
                // same way.
                ZapytaniaHandler zapytania = m_welvaza.F_pobierzZapytaniaSqlSysZewn(out wynik);
                if (wynik.RodzajBledu == Wynik.TypBledu.Brak)
                    m_systemZewn.Inicjalizuj(zapytania);
                else
                    throw new Exception("Wystąpił błąd przy inicjalizacji połączenia z systemem zewnętrznym: " + wynik.Komunikat);

                // jeżeli jest to Nexo to ustawiamy połączenie Nexo i nie sprawdzamy reszty parametrów połączenia
                if (this.DlaNexo)
                {
                    // Nexo path: builds a SQL Server connection string from the external settings.
                    // User name and password are added only when Windows authentication is off,
                    // because integrated security uses the process identity instead.
                    try
                    {
                        var builder = new SqlConnectionStringBuilder();
                        builder.DataSource = ustawieniaSysZewn.Serwer;
                        builder.InitialCatalog = ustawieniaSysZewn.Baza;
                        builder.IntegratedSecurity = ustawieniaSysZewn.AutentykacjaWindows;

                        if (builder.IntegratedSecurity == false)
                        {
                            builder.UserID = ustawieniaSysZewn.Uzytkownik;
                            builder.Password = ustawieniaSysZewn.Haslo;
                        }

						log.Error(String.Format("Inicjalizacja połączenia z systemem Subiekt nexo. Katalog deployments: {0}", ustawieniaBazy.DeploymentsDirectory));
						// The launch message supplies the binaries directory used by the resolver
						// below and is then handed to MoriaKonektor.
						var externalLaunchMessage = ExternalWorkflow.GetLaunchMessage("Nexo", builder.ConnectionString, ustawieniaBazy.DeploymentsDirectory);

						// Fix pod assembly binding
						AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
						{
							// Takes the simple name before the first comma of the requested
							// assembly, so "Foo, Version=..., Culture=..." becomes Foo.dll in
							// BinariesDirectory, and loads it when that file exists. Returning
							// null lets normal resolution fail or other handlers answer. The
							// handler stays registered for the life of the application domain, and
							// another one is added each time this branch runs.
							var assemblyPath = Path.Combine(externalLaunchMessage.BinariesDirectory, e.Name.Split(new[] { ',' })[0] + ".dll");
							if (File.Exists(assemblyPath))
								return Assembly.Load(new AssemblyName(e.Name)
								{
									CodeBase = assemblyPath
								});

							return null;
						};

                        // Stored on the shared MoriaKonektor singleton so the Nexo connector code
                        // can read it later.
                        MoriaKonektor.Instance.ExternalLaunchMessage = externalLaunchMessage;
                    }
                    catch (Exception ex)
                    {
                        // A SqlException in the inner exception is reported as a database
                        // connection problem, and a "login failed" text under Windows
                        // authentication gets its own message. Any other failure is reported as
                        // missing Nexo binaries. The outer catch then rewraps either
                        // MoriaException as a plain Exception with the same message.
                        if (ex.InnerException != null && ex.InnerException is SqlException)
                        {
                            var exMessageToShow = ex.InnerException.Message;

                            if (ex.InnerException.Message.Contains("login failed") && ustawieniaSysZewn.AutentykacjaWindows)
                            {
                                exMessageToShow = "Nie udało się zalogować do serwera bazy danych poprzez logowanie Windows.";
                            }

                            log.Error("Wystąpił błąd podczas ustanawiania połączenia z serwerem bazy danych", ex.InnerException);
                            throw new MoriaException("Wystąpił błąd podczas ustanawiania połączenia z bazą danych." + Environment.NewLine + exMessageToShow);
                        }
                        else
                        {
                            log.Error("Nie znaleziono sfery systemu InsERT nexo. Do działania synchronizatora konieczna jest obecność binariów systemu Subiekt nexo", ex);
                            throw new MoriaException("Nie znaleziono sfery systemu InsERT nexo. Do działania synchronizatora konieczna jest obecność binariów systemu Subiekt nexo" + Environment.NewLine + ex.Message);
                        }
                    }
                }
                else
                {
                    // Sprawdzamy Sfere w wersji 1.17
                    try
                    {
                        // Non-Nexo path only checks that this interop assembly can be loaded into
                        // the application domain; the loaded assembly isn't used afterwards. A
                        // load failure becomes the message about missing Sfera.
                        AssemblyName newAssemblyName = new AssemblyName("Interop.InsERT, Version=1.170.0.0, Culture=neutral, PublicKeyToken=a59bfa3a209beb60");
                        Assembly newAssembly = AppDomain.CurrentDomain.Load(newAssemblyName);
                    }
                    catch (Exception e)
                    {
                        log.Fatal("nie ma sfery", e);
                        throw new Exception("Brak obecnej Sfery systemu InsERT GT / Navireo. Stwierdzono brak zainstalowanego systemu InsERT GT lub Navireo. Synchronizator do pracy wymaga zainstalowania jednego z tych programów. Licencja na produkt Sfera dla Subiekta GT nie jest wymagana.");
                    }
                }

                Log.Dopisz("Zainicjalizowano połaczenia.");
                log.Info("Zainicjalizowano połączenia.");

            }
            catch (Exception e)
            {
                // Callers receive a new Exception holding only the message text; the original type
                // and inner exception are kept only in the log.
                Log.Dopisz("Błąd przy inicjalizacji usługi: " + e.Message);
                log.Error("Błąd inicjalizacji usługi", e);
                m_działa = false;
                throw new Exception(e.Message);
            }
        } 

        /// <summary>
        /// Opens the server with the external settings, switches to the configured database,
        /// creates a user for a Windows login and adds it to db_owner. Each statement has an empty
        /// CATCH block, so an existing user or membership raises no error. A SqlException is logged
        /// and not rethrown.
        /// </summary>
        private void DodajUseraDlaUslugi(SystemZewnetrznyUstawienia ustawienia)
        {
            string _db = @"USE [[nazwaBazy]];";
            string _user = @"BEGIN TRY CREATE USER [ZARZĄDZANIE NT\SYSTEM] FOR LOGIN [ZARZĄDZANIE NT\SYSTEM] END TRY BEGIN CATCH END CATCH;";
            string _dbowner = @"BEGIN TRY EXEC sp_addrolemember N'db_owner', N'ZARZĄDZANIE NT\SYSTEM' END TRY BEGIN CATCH END CATCH;";

            SqlConnection conn = new	SqlConnection(ustawienia.ConnectionStringSerwer);

            try
            {
                conn.Open();

                // The database name goes between brackets and each "]" in it is doubled, so "a]b"
                // becomes "USE [a]]b];". A null name becomes an empty one.
                var command = new SqlCommand(_db.Replace("[nazwaBazy]", (ustawienia.Baza ?? string.Empty).Replace("]", "]]")), conn);
                command.ExecuteNonQuery();
                command.Dispose();

                // All three commands share one open connection, so the database chosen by the USE
                // command still applies to them.
                var createUser = new SqlCommand(_user, conn);
                createUser.ExecuteNonQuery();
                createUser.Dispose();

                var addToUsers = new SqlCommand(_dbowner, conn);
                addToUsers.ExecuteNonQuery();
                addToUsers.Dispose();
            }
            catch (SqlException ex)
            {
                log.Error("Nie udało się utworzyć użytkownika SQL dla usługi synchronizacji.", ex);
            }
            finally
            {
                // The connection is closed and disposed on every path, including after a logged
                // SqlException. Exceptions of other types still propagate after this block.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }
        /// <summary>
        /// Returned by DzialaWModeluCentralnym. It is true until Inicjalizuj or InicjalizujNexo
        /// stores the caller's value.
        /// </summary>
        private bool modelCentralny = true;

        /// <summary>
        /// Inicjalizuje usługę - synchronizuje słowniki i użytkowników oraz uruchamia monitory zadań
        /// </summary>
        public void Inicjalizuj(DBUstawienia dbUst, bool typArchitekturyCentralny)
        {
            // Requires a successful InicjalizujPolaczenia, because the synchronizers are built on
            // m_welvaza and m_systemZewn. While the flag is set this method only logs and returns.
            if (m_działa)
            {
                log.Info("Inicjalizacja - działa");
                return;
            }

            Log.Dopisz("Inicjalizowanie...");
            log.Info("Inicjalizacja - start");

            // The flag is set before any work so later calls return early; the catch clears it
            // again if initialization fails.
            m_działa = true;
            modelCentralny = typArchitekturyCentralny;
            try
            {
                m_synchronizatorDoPojedynczego = new Synchronizacja(m_welvaza, m_systemZewn, false);
                m_Synchronizator = new Synchronizacja(m_welvaza, m_systemZewn, false);

                // The SprintaConnect edition skips both checks. Otherwise the .NET check runs
                // first, and either check throws to abort initialization.
                if (DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta != WersjaSprintaEnum.SprintaConnect)
                {
                    SprawdzWersjeNETPrzedSynchronizacja();
                    SprawdzMozliwoscSynchronizacji();
                }              

                // Dictionaries are synchronized before the definition is read and before users are
                // synchronized.
                m_Synchronizator.F_synchronizujSlowniki(null);
                Log.Dopisz("Zsynchronizowano słowniki.");
                log.Info("Pobrano słowniki.");

                SyncDefinicja obsMapowania = null;
                obsMapowania = new SyncDefinicja();

                Wynik wynik;
                // The definition is read into a new object; the result in wynik isn't checked
                // here.
                m_welvaza.F_pobierzUstawieniaSynchro(obsMapowania, out wynik);

                // Each of the three price Ids outside -15..0 inclusive is reset to 0, and the
                // definition is saved only when at least one was changed. Example: CenaPZ.Id = 3
                // with both others at -2 makes CenaPZ 0 and saves; all three in range saves
                // nothing.
                if (obsMapowania.InwentaryzacjaCena.Id < -15 || obsMapowania.InwentaryzacjaCena.Id > 0
                    || obsMapowania.Przyjecia.CenaPZ.Id < -15 || obsMapowania.Przyjecia.CenaPZ.Id > 0
                    || obsMapowania.EksportSprzedazy.CenaPW.Id < -15 || obsMapowania.EksportSprzedazy.CenaPW.Id > 0)
                {
                    int idMetodyEwidencyjnej = 0;

                    if (obsMapowania.InwentaryzacjaCena.Id < -15 || obsMapowania.InwentaryzacjaCena.Id > 0)
                    {
                        obsMapowania.InwentaryzacjaCena.Id = idMetodyEwidencyjnej;
                    }
                    if (obsMapowania.Przyjecia.CenaPZ.Id < -15 || obsMapowania.Przyjecia.CenaPZ.Id > 0)
                    {
                        obsMapowania.Przyjecia.CenaPZ.Id = idMetodyEwidencyjnej;
                    }
                    if (obsMapowania.EksportSprzedazy.CenaPW.Id < -15 || obsMapowania.EksportSprzedazy.CenaPW.Id > 0)
                    {
                        obsMapowania.EksportSprzedazy.CenaPW.Id = idMetodyEwidencyjnej;
                    }

                    m_welvaza.Synchronizacja_Definicja_Modyfikuj(obsMapowania);
                }

                m_definicjaSynchronizacji = obsMapowania;

                m_Synchronizator.F_synchronizujUzytkownikow(null);
                Log.Dopisz("Zsynchronizowano użytkowników.");
                log.Info("Zsynchronizowano użytkowników.");

                // Called before the schedule list is read and before any monitor exists.
                m_welvaza.Raport_UstawPrzerwane(out wynik);

                List<SyncHarmonogram> listaZadan = m_Synchronizator.SerwerForest.Synchronizacja_Zadanie_ZwrocListe(out wynik);
                m_monitory = new Dictionary<int, MonitorZadania>();
                foreach (SyncHarmonogram zad in listaZadan)
                {
                    // Schedules stored with status Wykonywanie are saved as Przerwana before their
                    // monitor is made, so none of them starts out marked as running.
                    if (zad.StatusOstatnio == SyncStatusEnum.Wykonywanie)
                    {
                        zad.StatusOstatnio = SyncStatusEnum.Przerwana;
                        m_Synchronizator.SerwerForest.Synchronizacja_Zadanie_Modyfikuj(zad, out wynik);
                    }
                    // Startup monitors get true as the last argument, while DodajZadanie passes
                    // false for new tasks.
                    MonitorZadania m = new MonitorZadania(m_definicjaSynchronizacji, zad, m_Synchronizator, m_welvaza, true);
                    // Dictionary.Add throws on a duplicate Id, and that fails the whole
                    // initialization.
                    m_monitory.Add(zad.Id, m);
                }      

                // A background thread, so it doesn't keep the process alive. A new one is started
                // on every successful initialization.
                Thread cleanUp = new Thread(WatekCzysciciela);
                cleanUp.IsBackground = true;
                cleanUp.Start();
                m_welvaza.F_wyczyscSemaforSynchronizacji();

                Log.Dopisz("Usługa została uruchomiona.");
                log.Info("Usługa została uruchomiona.");
                 
            }
            catch (Exception e)
            {
                Log.Dopisz("Błąd przy inicjalizacji usługi: " + e.Message);
                log.Error("Błąd inicjalizacji usługi", e);
                m_działa = false;
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Same sequence as Inicjalizuj but with SynchronizacjaMoria synchronizers and the opposite
        /// price-Id rule below.
        /// </summary>
        public void InicjalizujNexo(DBUstawienia dbUst, bool typArchitekturyCentralny)
        {
            if (m_działa)
            {
                log.Info("Inicjalizacja - działa");
                return;
            }

            Log.Dopisz("Inicjalizowanie...");
            log.Info("Inicjalizacja - start");

            m_działa = true;
            modelCentralny = typArchitekturyCentralny;
            try
            {
                m_synchronizatorDoPojedynczego = new SynchronizacjaMoria(m_welvaza, m_systemZewn);
                m_Synchronizator = new SynchronizacjaMoria(m_welvaza, m_systemZewn);

                if (DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta != WersjaSprintaEnum.SprintaConnect)
                {
                    SprawdzWersjeNETPrzedSynchronizacja();
                    SprawdzMozliwoscSynchronizacji();
                }             

                m_Synchronizator.F_synchronizujSlowniki(null);
                Log.Dopisz("Zsynchronizowano słowniki.");
                log.Info("Pobrano słowniki.");

                SyncDefinicja obsMapowania = null;
                obsMapowania = new SyncDefinicja();
                Wynik wynik;
                m_welvaza.F_pobierzUstawieniaSynchro(obsMapowania, out wynik);

                // Each price Id inside -15..0 inclusive is replaced by 907152204 and named "Cena
                // ewidencyjna"; Ids outside that range are kept. Example: InwentaryzacjaCena.Id =
                // -3 becomes 907152204, while Id = 5 stays. The definition is saved only when at
                // least one Id was in range.
                if (obsMapowania.InwentaryzacjaCena.Id >= -15 && obsMapowania.InwentaryzacjaCena.Id <= 0
                    || (obsMapowania.Przyjecia.CenaPZ.Id >= -15 && obsMapowania.Przyjecia.CenaPZ.Id <= 0)
                        || (obsMapowania.EksportSprzedazy.CenaPW.Id >= -15 && obsMapowania.EksportSprzedazy.CenaPW.Id <= 0))
                {
                    int idMetodyEwidencyjnej = 907152204;
                    string nazwaMetodyEwidencyjnej = "Cena ewidencyjna";

                    if (obsMapowania.InwentaryzacjaCena.Id >= -15 && obsMapowania.InwentaryzacjaCena.Id <= 0)
                    {
                        obsMapowania.InwentaryzacjaCena.Nazwa = nazwaMetodyEwidencyjnej;
                        obsMapowania.InwentaryzacjaCena.Id = idMetodyEwidencyjnej;
                    }
                    if (obsMapowania.Przyjecia.CenaPZ.Id >= -15 && obsMapowania.Przyjecia.CenaPZ.Id <= 0)
                    {
                        obsMapowania.Przyjecia.CenaPZ.Nazwa = nazwaMetodyEwidencyjnej;
                        obsMapowania.Przyjecia.CenaPZ.Id = idMetodyEwidencyjnej;
                    }
                    if (obsMapowania.EksportSprzedazy.CenaPW.Id >= -15 && obsMapowania.EksportSprzedazy.CenaPW.Id <= 0)
                    {
                        obsMapowania.EksportSprzedazy.CenaPW.Nazwa = nazwaMetodyEwidencyjnej;
                        obsMapowania.EksportSprzedazy.CenaPW.Id = idMetodyEwidencyjnej;
                    }

                    m_welvaza.Synchronizacja_Definicja_Modyfikuj(obsMapowania);
                }
                m_definicjaSynchronizacji = obsMapowania;

                m_Synchronizator.F_synchronizujUzytkownikow(null);
                Log.Dopisz("Zsynchronizowano użytkowników.");
                log.Info("Zsynchronizowano użytkowników.");

                m_welvaza.Raport_UstawPrzerwane(out wynik);

                List<SyncHarmonogram> listaZadan = m_Synchronizator.SerwerForest.Synchronizacja_Zadanie_ZwrocListe(out wynik);
                m_monitory = new Dictionary<int, MonitorZadania>();
                foreach (SyncHarmonogram zad in listaZadan)
                {
                    if (zad.StatusOstatnio == SyncStatusEnum.Wykonywanie)
                    {
                        zad.StatusOstatnio = SyncStatusEnum.Przerwana;
                        m_Synchronizator.SerwerForest.Synchronizacja_Zadanie_Modyfikuj(zad, out wynik);
                    }
                    MonitorZadania m = new MonitorZadania(m_definicjaSynchronizacji, zad, m_Synchronizator, m_welvaza, true);
                    m_monitory.Add(zad.Id, m);
                }

                Thread cleanUp = new Thread(WatekCzysciciela);
                cleanUp.IsBackground = true;
                cleanUp.Start();
                m_welvaza.F_wyczyscSemaforSynchronizacji();

                Log.Dopisz("Usługa została uruchomiona.");
                log.Info("Usługa została uruchomiona.");
               
            }
            catch (Exception e)
            {
                Log.Dopisz("Błąd przy inicjalizacji usługi: " + e.Message);
                log.Error("Błąd inicjalizacji usługi", e);
                m_działa = false;
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Runs forever on the background thread. It reads m_definicjaSynchronizacji on each pass,
        /// so a change made by ModyfikujDefinicje takes effect after the current sleep ends.
        /// </summary>
        private void WatekCzysciciela()
        {
            while (true)
            {
                try
                {
                    if (m_definicjaSynchronizacji.UsuwajRaportyCzas != SyncDefinicja.UsuwajCzasEnum.Nigdy)
                    {
                        DateTime cutOff = DateTime.MinValue;

                        // The cutoff counts back from today's midnight: Wczoraj 1 day, Tydzien 7,
                        // Miesiac 30, DweMiesiace 60. Any other value leaves DateTime.MinValue.
                        // Example: Tydzien on a Friday gives midnight of the previous Friday.
                        switch (m_definicjaSynchronizacji.UsuwajRaportyCzas)
                        {
                            case SyncDefinicja.UsuwajCzasEnum.Wczoraj:
                                cutOff = DateTime.Today.AddDays(-1);
                                break;
                            case SyncDefinicja.UsuwajCzasEnum.Tydzien:
                                cutOff = DateTime.Today.AddDays(-7);
                                break;
                            case SyncDefinicja.UsuwajCzasEnum.Miesiac:
                                cutOff = DateTime.Today.AddDays(-30);
                                break;
                            case SyncDefinicja.UsuwajCzasEnum.DweMiesiace:
                                cutOff = DateTime.Today.AddDays(-60);
                                break;
                            default: break;
                        }

                        m_welvaza.CzyscRaporty(cutOff);

                        // Sleeps until 01:00 tomorrow. Example: a cleanup finishing at 14:30
                        // sleeps 10 hours 30 minutes. The span is always over one hour and at most
                        // 25 hours.
                        DateTime today = DateTime.Today;
                        today = today.AddDays(1).AddHours(1);
                        Thread.Sleep(today.Subtract(DateTime.Now));
                    }
                    else
                    {
                        // With Nigdy selected, the setting is checked again every 10 seconds.
                        Thread.Sleep(new TimeSpan(0, 0, 0, 10));
                    }
                }
                catch (Exception e) when (!(e is ThreadAbortException))
                {
                    // Any error other than ThreadAbortException waits one hour before the next
                    // pass. The filter keeps this catch from running for a thread abort.
                    Thread.Sleep(new TimeSpan(1, 0, 0));
                }
            }
        }

        /// <summary>
        /// Dodaje nowe zadanie i uruchamia wątek, ktory go obsluzy
        /// </summary>
        public int DodajZadanie(SyncHarmonogram z)
        {
            // The task is written to the database first, and the returned Id is put on z even when
            // the write fails. A monitor is added only on success, and the new Id is returned.
            log.Info("Rozpoczęto dodawanie nowego zadania.");

            Wynik wynik = new Wynik();
            int idZadania = m_Synchronizator.SerwerForest.Synchronizacja_Zadanie_Dodaj(z, out wynik);
            z.Id = idZadania;

            if (wynik.RodzajBledu == Wynik.TypBledu.Brak)
            {
                MonitorZadania m = new MonitorZadania(m_definicjaSynchronizacji, z, m_Synchronizator, m_welvaza, false);
                m_monitory.Add(z.Id, m);

                Log.Dopisz("Dodano nowe zadanie: " + z.Nazwa);
                log.Info("Dodano nowe zadanie: " + z.Nazwa);

                return idZadania;
            }
            else
            {
                string blad = string.Format("Błąd przy dodawaniu zadania: {0}", wynik.Komunikat);
                log.Error(blad);
                Log.Dopisz(blad);
                throw new Exception(blad);
            }
        }

        /// <summary>
        /// Reads the list straight from the database, not from m_monitory, so it can include tasks
        /// that have no monitor.
        /// </summary>
        public List<SyncHarmonogram> ZwrocListeZadan()
        {
            Wynik wynik = new Wynik();
            List<SyncHarmonogram> zadania = m_Synchronizator.SerwerForest.Synchronizacja_Zadanie_ZwrocListe(out wynik);

            if (wynik.RodzajBledu == Wynik.TypBledu.Brak)
            {
                return zadania;
            }
            else
            {
                string blad = string.Format("Błąd przy pobieraniu listy zadań: {0}", wynik.PelnyOpis);
                log.Error(blad);
                Log.Dopisz(blad);
                throw new Exception(blad);
            }
        }

        public void ModyfikujZadanie(SyncHarmonogram z)
        {
            string blad;
            // The monitor check comes before the database write, so an unknown Id changes nothing.
            // The monitor is refreshed only after the change has been saved.
            if (!m_monitory.ContainsKey(z.Id))
            {
                blad = string.Format("Błąd przy modyfikacji zadania - brak zadania o podanym ID ({0} - {1}). Zrestartuj Serwer komunikacji.", z.Id, z.Nazwa);
                Log.Dopisz(blad);
                log.Error(blad);
                throw new Exception(blad);
            }

            Wynik wynik = new Wynik();
            m_Synchronizator.SerwerForest.Synchronizacja_Zadanie_Modyfikuj(z, out wynik);
            if (wynik.RodzajBledu == Wynik.TypBledu.Brak)
            {
                m_monitory[z.Id].OdswiezZadanie(z);
            }
            else
            {
                blad = string.Format("Błąd przy modyfikacji zadania - {0}", wynik.Komunikat);
                Log.Dopisz(blad);
                log.Error(blad);
                throw new Exception(blad);
            }
        }

        public void UsunZadanie(int zadanieId)
        {
            string blad;
            // The database delete runs first; Koncz is called on the monitor only when it
            // succeeds.
            if (!m_monitory.ContainsKey(zadanieId))
            {
                blad = string.Format("Błąd przy usuwaniu zadania - brak zadania o podanym ID ({0}). Zrestartuj Serwer komunikacji.", zadanieId);
                Log.Dopisz(blad);
                log.Error(blad);
                throw new Exception(blad);
            }

            Wynik wynik = new Wynik();
            m_Synchronizator.SerwerForest.Synchronizacja_Zadanie_Usun(zadanieId, out wynik);
            if (wynik.RodzajBledu == Wynik.TypBledu.Brak)
            {
                m_monitory[zadanieId].Koncz();
            }
            else
            {
                blad = string.Format("Błąd przy usuwaniu zadania - {0}", wynik.PelnyOpis);
                Log.Dopisz(blad);
                log.Error(blad);
                throw new Exception(blad);
            }
        }

        /// <summary>
        /// Forwards to the task's monitor, passing kreator through unchanged. An unknown Id throws.
        /// </summary>
        public void UruchomRecznie(int zadId, bool kreator)
        {
            if (m_monitory.ContainsKey(zadId))
            {
                m_monitory[zadId].UruchomRecznie(kreator);

            }
            else
            {
                string blad = string.Format("Błąd przy uruchamianiu zadania - brak zadania o podanym ID ({0}). Zrestartuj Serwer komunikacji.", zadId);
                Log.Dopisz(blad);
                log.Error(blad);
                throw new Exception(blad);
            }
        }

        /// <summary>
        /// Calls Zabij on every monitor; m_monitory must already exist.
        /// </summary>
        public void Zabij()
        {
            foreach (MonitorZadania m in m_monitory.Values)
            {
                m.Zabij();
            }
        }

        /// <summary>
        /// Forwards the interrupt to the task's monitor; an unknown Id throws without touching the
        /// database.
        /// </summary>
        public void PrzerwijZadanie(int zadId)
        {
            if (m_monitory.ContainsKey(zadId))
            {
                m_monitory[zadId].Przerwij();
            }
            else
            {
                string blad = string.Format("Błąd przy przerywaniu zadania - brak zadania o podanym ID ({0}). Zrestartuj Serwer komunikacji.", zadId);
                Log.Dopisz(blad);
                log.Error(blad);
                throw new Exception(blad);
            }
        }

        public SyncDefinicja ZwrocDefinicjeSynchronizacji()
        {
            return m_definicjaSynchronizacji;
        }

        /// <summary>
        /// Saves the definition, then replaces the field and pushes the same object to every
        /// monitor. Errors in that block are logged and rethrown unchanged. The external queries
        /// are then reloaded as in InicjalizujPolaczenia, so a failure at that stage leaves the new
        /// definition already saved and applied.
        /// </summary>
        public void ModyfikujDefinicje(SyncDefinicja definicja)
        {
            try
            {
               m_Synchronizator.SerwerForest.Synchronizacja_Definicja_Modyfikuj(definicja);
               m_definicjaSynchronizacji = definicja;
               foreach (MonitorZadania m in m_monitory.Values)
               {
                   m.DefinicjaSynchronizacji = definicja;
               }
            }
            catch (Exception e)
            {
                string blad = "Wystapił problem przy modyfikacji parametrów synchronizacji: " + e.Message;
                Log.Dopisz(blad);
                log.Error(blad, e);
                throw;
            }

            Wynik wynik = new Wynik();
            ZapytaniaHandler zapytania = m_welvaza.F_pobierzZapytaniaSqlSysZewn(out wynik);
            if (wynik.RodzajBledu == Wynik.TypBledu.Brak)
                m_systemZewn.Inicjalizuj(zapytania);
            else
            {
                string blad = "Wystapił problem przy modyfikacji parametrów synchronizacji: " +  wynik.PelnyOpis;
                log.Error(blad);
                Log.Dopisz(blad);
                throw new Exception(blad);
            }
        }
        
        /// <summary>
        /// Refused on a demo database. Otherwise uses the dedicated single-document synchronizer
        /// with the current definition.
        /// </summary>
        public string SynchronizujPojedynczy(Obiekty.Uzytkownik zlecajacy, Obiekty.Dokument d)
        {
            if ( m_welvaza.JestDemo() )
            {
                string blad = "Nie można wykonać synchronizacji podczas pracy z baza danych demo.";
                Log.Dopisz(blad);
                log.Error(blad);
                throw new Exception(blad);
            }

           return m_synchronizatorDoPojedynczego.SynchronizujPojedynczy(m_definicjaSynchronizacji, zlecajacy,d);
        }

        /// <summary>
        /// Returns the current report kept by the task's monitor; an unknown Id throws.
        /// </summary>
        public SyncRaport ZwrocStanZadania(int zadanieId)
        {
            if (m_monitory.ContainsKey(zadanieId))
            {
                return m_monitory[zadanieId].ZwrocBiezacyRaport();
            }
            else
            {
                string blad = string.Format("Błąd przy pobieraniu stanu zadania - brak zadania o podanym ID ({0}). Zrestartuj Serwer komunikacji.", zadanieId);
                Log.Dopisz(blad);
                log.Error(blad);
                throw new Exception(blad);
            }
        }

        /// <summary>
        /// Runs the call on a new thread set to STA and blocks on Join until it ends. An exception
        /// caught there is rethrown on the calling thread, and otherwise the result is returned.
        /// </summary>
        internal InformacjeLicencyjneNavireo PobierzLicencjeZNavireo(int liczbaLicencji)
        {
            InformacjeLicencyjneNavireo result = null;

            Exception wyjatek = null;
            var watek = new Thread(() =>
             {
                 try
                 {
                     result = m_Synchronizator.F_PobierzLicencjeZNavireo(liczbaLicencji);
                 }
                 catch (Exception ex)
                 {
                     log.Error("Wystąpił błąd podczas pobierania licencji z navireo", ex);
                     wyjatek = ex;
                 }
                 return;
             });

            watek.TrySetApartmentState(ApartmentState.STA);
            watek.Start();
            watek.Join();

            if (wyjatek != null)
            {
                throw wyjatek;
            }

            return result;
        }

        /// <summary>
        /// Reports the architecture value stored at the last initialization, or true if none has
        /// run.
        /// </summary>
        public bool DzialaWModeluCentralnym()
        {
            return modelCentralny;
        }

        /// <summary>
        /// True only when the handler created in InicjalizujPolaczenia is a MoriaDbHandler, so this
        /// can be read only after that assignment.
        /// </summary>
        public bool DlaNexo => this.m_systemZewn is MoriaDbHandler;

        /// <summary>
        /// The shop info is read before the flag check. The flag comes from the static
        /// SyncDefinicja.ZwrocInstancje(), not from m_definicjaSynchronizacji. When
        /// WylacznoscMagazynu is off the answer is always true; otherwise the external handler
        /// decides, using Item2 of the shop info.
        /// </summary>
        public bool CzyMoznaZablokowacMagazyn(int idMagazynu)
        {
            var infoDlaWyposazenia = m_welvaza.F_zwrocGuidSklepu();

            //nie ma sensu sprawdzać
            if (!SyncDefinicja.ZwrocInstancje().WylacznoscMagazynu)
                return true;


            return m_systemZewn.CzyMoznaZablokowacMagazyn(idMagazynu, infoDlaWyposazenia.Item2);
        }

        /// <summary>
        /// Uses the same STA-thread pattern as PobierzLicencjeZNavireo. After the thread ends, a
        /// captured exception is rethrown, and a result with MoznaSynchronizowac false becomes an
        /// exception carrying Komentarz.
        /// </summary>
        private void SprawdzMozliwoscSynchronizacji()
        {
            WynikSprawdzaniaMozliwosciSynchronizacji wynik = null;

            Exception wyjatek = null;
            var watek = new Thread(() =>
            {
                try
                {
                    wynik = m_Synchronizator.F_sprawdzMozliwoscSynchronizacji();
                }
                catch (Exception ex)
                {
                    log.Error("Błąd podczas sprawdzania możliwości synchronizacji", ex);
                    // An error whose message mentions "fst__Forest" is replaced with a generic
                    // damaged-licence message.
                    if (ex.Message.Contains("fst__Forest"))
                        ex = new Exception("Uszkodzone dane licencyjne. Nie można przeprowadzić synchronizacji.");

                    wyjatek = ex;
                }
                return;
            });

            watek.TrySetApartmentState(ApartmentState.STA);
            watek.Start();
            watek.Join();

            if (wyjatek != null)
            {
                throw wyjatek;
            }

            if (!wynik.MoznaSynchronizowac)
            {
                throw new Exception(string.Format("Nie można rozpocząć synchronizacji z powodu błędu licencji: {0}", wynik.Komentarz));
            }
        }

        /// <summary>
        /// Same STA-thread pattern for the .NET version check. A captured exception is rethrown,
        /// and a negative result throws with Komentarz; Inicjalizuj and InicjalizujNexo run this
        /// before the licence check.
        /// </summary>
        private void SprawdzWersjeNETPrzedSynchronizacja()
        {
            WynikSprawdzaniaMozliwosciSynchronizacji wynik = null;

            Exception wyjatek = null;
            var watek = new Thread(() =>
            {
                try
                {
                    wynik = m_Synchronizator.F_sprawdzCzyPoprawnaWersjaNet();
                }
                catch (Exception ex)
                {
                    log.Error("Błąd podczas sprawdzania wersji .NET.", ex);
                    wyjatek = ex;
                }
                return;
            });

            watek.TrySetApartmentState(ApartmentState.STA);
            watek.Start();
            watek.Join();

            if (wyjatek != null)
            {
                throw wyjatek;
            }

            if (!wynik.MoznaSynchronizowac)
            {
                throw new Exception(string.Format("Nie można rozpocząć synchronizacji: {0}", wynik.Komentarz));
            }
        }
    }
}
