/*
 * Controls a remote synchronization Windows service and routes task and settings operations to it
 * over .NET TCP remoting, or straight to the local database through DbAPI when it is not
 * connected. A background thread started by the constructor polls the service state once a second
 * and rewrites m_status. KontrolujUsluge finds the service on the configured machine, checks which
 * database it serves and sets uruchomiony only when the remote proxy answers for the same
 * database. UruchomUsluge and ZatrzymajUsluge change the service state through an external helper
 * executable, then update m_status and the proxy. The poller and these state-changing methods hold
 * m_lockZmianaStanu, while most data methods hold m_lockObject and branch on m_status, so
 * KontrolujUsluge must run before the others can use the stored settings.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Collections;
using Forest.Common.DB;
using log4net;
using SOSDataProvider;
using Forest.Common;
using Forest.Synchronizacja.Wspolne;
using Forest.Obiekty;
using Common;
using ZenleZa.Mox.ExternalLauncher;
using Forest.Licencje;
using System.Windows.Forms;

namespace Forest.SOS.BusinessLogic
{ // KontrolerSynchronizatora
  // ******************************************************************************************************************
    public class KontrolerSynchronizatora
    { // KontrolerSynchronizatora public class
      /// <summary>
      /// Holds the last error or status message. It is emptied at the start of each connect, start
      /// or stop, and set to an exception message when one of them or the poller fails. With
      /// asynchronous KontrolujUsluge, failures are reported only here.
      /// </summary>
      public string Info { get { return m_info; } }

        /// <summary>
        /// Read without either lock, so a caller may see a value that the poller or a connect
        /// overwrites a moment later.
        /// </summary>
        public StatusEnum Status { get { return m_status; } }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod()
                                                                         .DeclaringType);
        /// <summary>
        /// Lifecycle states shown to callers. Only KontrolujUsluge and UruchomUsluge set
        /// uruchomiony. The locked data methods send work to the remote proxy only in that state.
        /// </summary>
        public enum StatusEnum
        {
            odłączony,
            zatrzymany,
            uruchamiany,
            uruchomiony,
            zatrzymywany,
            podłączany
        }

        // *******************************
        private SOSDataProvider.DbAPI m_dbapi;
        /// <summary>
        /// Supplies the external-system connection settings, the logged-in user and the managers
        /// used for export permission checks.
        /// </summary>
        private SubiektSprintZarzadzanie m_zarzadzanie;
        /// <summary>
        /// Remote proxy obtained with Activator.GetObject. It is assigned by a connect or start,
        /// and set to null when either fails or the service is stopped.
        /// </summary>
        private ISynchronizator m_syncObject;
        /// <summary>
        /// Connection settings of the service machine, stored by KontrolujUsluge. The poller, the
        /// helper-process methods and UruchomUsluge read them.
        /// </summary>
        private SyncUstawienia m_syncUst;
        /// <summary>
        /// Database settings passed to the remote Start call. Its DeploymentsDirectory is filled in
        /// just before each Start.
        /// </summary>
        private DBUstawienia m_bazaUstawienia;
        /// <summary>
        /// Handle to the service found on the target machine. Null means it has not been located,
        /// and the poller then reports odłączony.
        /// </summary>
        private ServiceController m_serviceController;
        /// <summary>
        /// Starts as zatrzymany, but the poller's first pass turns it into odłączony because no
        /// service has been located yet.
        /// </summary>
        private StatusEnum m_status = StatusEnum.zatrzymany;
        private string m_info;
        private object m_lockObject = new object();               // do synchronizacji zapytań do obiektu zdalnego
        private object m_lockZmianaStanu = new object();          // do synchronizacji wykryć uruchomienia, zmiany stanu, połączenia itp.
        private long m_tiki;
        private bool m_inicjalizowany;
        private bool m_zatrzymywany;
        private bool m_podlaczany;

        public static readonly Guid GuidSzefa = new Guid("{745A2355-EC3A-4706-9F62-F9BDEC840C0E}");
        /// <summary>
        /// Stores the database API and the management object, then starts the polling thread.
        /// Nothing is connected until KontrolujUsluge is called.
        /// </summary>
        public KontrolerSynchronizatora(SOSDataProvider.DbAPI dbapi,
                                        SubiektSprintZarzadzanie zarzadzanie)
        { // KontrolerSynchronizatora
            m_dbapi = dbapi;
            m_zarzadzanie = zarzadzanie;

            // Runs an endless loop on its own thread. Under m_lockZmianaStanu it refreshes the
            // service status, then sleeps one second outside the lock, so connect, start and stop
            // calls can take the lock between passes.
            Thread kontroler = new Thread(new ThreadStart(() => 
                
                { while (true)
                  { lock (m_lockZmianaStanu)
                    { bool imp=false;
                      // Any failure here, including failed impersonation, drops the controller
                      // handle. Polling then keeps reporting odłączony until KontrolujUsluge
                      // locates the service again.
                      try
                      { if (m_serviceController == null)
                          { m_status = StatusEnum.odłączony;
                          }
                        else
                        {
                          // With advanced settings the status query runs under the configured
                          // account. UnImpersonate in finally runs only when impersonation
                          // succeeded.
                          if (m_syncUst.Zaawansowane)
                          { imp = ImpersonationUtil.Impersonate(m_syncUst.Uzytkownik, m_syncUst.Haslo, m_syncUst.Domena);
                              if (!imp)
                              { log.Error("Brak uprawnień do dostępu do kontrolera usług na komputerze " + m_syncUst.Adres);
                                throw new Exception("Brak uprawnień do dostępu do kontrolera usług na komputerze " + m_syncUst.Adres);
                              }
                            }

                          // Refresh is required because ServiceController caches Status. Without
                          // it the loop would keep reporting the first value it read.
                          m_serviceController.Refresh();

                          // Other service states, such as Paused or ContinuePending, fall through
                          // the switch and leave m_status unchanged.
                          switch (m_serviceController.Status)
                          {
                              // A running service counts as connected only if this object already
                              // checked it. For example, with status zatrzymany and the service
                              // started outside this program, the next pass reports odłączony, not
                              // uruchomiony.
                              case ServiceControllerStatus.Running:  
                                  if (m_status != StatusEnum.uruchomiony)
                                      m_status = StatusEnum.odłączony;
                                  break;
                              case ServiceControllerStatus.Stopped :
                                  m_status = StatusEnum.zatrzymany;
                                  break;
                              case ServiceControllerStatus.StartPending :
                                  m_status = StatusEnum.uruchamiany;
                                  break;
                              case ServiceControllerStatus.StopPending :
                                  m_status = StatusEnum.zatrzymywany;
                                  break;
                           }
                        }
                    }
                    catch (Exception exc)
                    {   m_info = exc.Message;
                        m_status = StatusEnum.odłączony;
                        m_serviceController = null;

                    }
                    finally
                    { if (imp)
                       ImpersonationUtil.UnImpersonate();
                    }
                } //    lock

                Thread.Sleep(1000);
            } //while
        })); //thread pom

        // IsBackground lets the process exit even though this loop never ends.
        kontroler.IsBackground = true;
        kontroler.Start();
        } //public KontrolerSynchronizatora


        /// <summary>
        /// Connects to the service described by usluga for database baza on a thread-pool thread.
        /// With async true it returns at once and failures appear only in Info and Status. With
        /// async false it blocks until the work finishes and rethrows the failure.
        /// wymusPrzelaczenieBaz stops a running service instead of connecting to it, so it can
        /// later be started on the new database.
        /// </summary>
        public void KontrolujUsluge(SyncUstawienia usluga,
                                    DBUstawienia baza,
                                    bool async,
                                    bool wymusPrzelaczenieBaz)
        { // KontrolujUsluge
          // Signalled in the worker's finally block, so a synchronous caller is released whether
          // the connection succeeded or failed.
          AutoResetEvent ae = new AutoResetEvent(false);
         
          // Captured by the worker lambda and set only when async is false. The caller reads it
          // only after WaitOne returns.
          Exception exc=null;

           // The whole connect runs under m_lockZmianaStanu, so the poller, UruchomUsluge and
           // ZatrzymajUsluge wait until it finishes.
           ThreadPool.QueueUserWorkItem(dummy =>
            { lock (m_lockZmianaStanu)
              { m_status = StatusEnum.podłączany;
                m_info = string.Empty;
                m_podlaczany = true;

                m_syncUst = usluga;
                m_bazaUstawienia = baza;
                // Clearing the handle first means a failure anywhere below leaves the poller
                // reporting odłączony.
                m_serviceController = null;

                bool imp = false;
                try
                { // Sprawdź poprawność parametrów połączenia do serwera na którym ściągnięte będzie kod usługi
                  if (!m_syncUst.AreCorrect)
                  {   log.Error("Niepoprawne parametry połączenia z serwerem synchronizacji.");
                      throw new Exception("Niepoprawne parametry połączenia z serwerem synchronizacji.");
                  }

                  // ale najpierw sprawdź czy mamy prawo wejść

                  if (m_syncUst.Zaawansowane)  
                  { imp = ImpersonationUtil.Impersonate(m_syncUst.Uzytkownik, m_syncUst.Haslo, m_syncUst.Domena);
                    if (!imp)
                    { log.Error("Brak uprawnień do dostępu do kontrolera usług na komputerze " + m_syncUst.Adres);
                      throw new Exception("Brak uprawnień do dostępu do kontrolera usług na komputerze " + m_syncUst.Adres);
                     }
                  }
                  
                  // Po czym utwórz kontroler usługi                     

                  try
                  { 
                      // GetServices lists every service on the configured machine. The one whose
                      // ServiceName equals Global.SERVICENAME is kept, and if several match, the
                      // last one wins.
                      ServiceController[] listaUslug = ServiceController.GetServices(m_syncUst.Adres);

                    foreach (ServiceController S in listaUslug)
                    { if (S.ServiceName.Equals(Global.SERVICENAME))
                        m_serviceController = S;
                    }

                    // The other controllers are disposed, compared by reference, so only the kept
                    // handle stays alive.
                    foreach (ServiceController S in listaUslug)
                    { if (S != m_serviceController)
                        S.Dispose();
                    }

                  }// try
                  catch (Exception exc1)
                  { string msg = string.Format("Brak uprawnień do dostępu do kontrolera usług na komputerze {0}. Błąd: {1}",
                                               m_syncUst.Adres,exc1.Message);
                    
                    log.Error(msg,exc1);
                    throw new Exception(msg);
                  }


                    if (m_serviceController == null)
                    { string msg = string.Format("Nie znaleziono usługi {0} na komputerze {1}.",
                                                  "InsERT Szybka Sprzedaż Serwer komunikacji",
                                                  m_syncUst.Adres);
                      log.Error(msg);                        
                      throw new Exception(msg);                      
                    }

                  m_serviceController.Refresh();  // może niepotrzebne, wywołane poprzez sprawdzanie statusu

                  // Non-running states go straight to zatrzymany without contacting the proxy.
                  // Only a running service is asked which database it uses.
                  if (m_serviceController.Status == ServiceControllerStatus.Running)
                        { // jeżeli terazprzełączamy baze to zatrzymaj usługę: potem uruchomimy z właściwą
                          // The helper stop runs with the new m_syncUst already stored, so it
                          // targets the same machine and credentials just checked.
                          if (wymusPrzelaczenieBaz)
                          { ProcesZatrzymujacy();
                            m_status = StatusEnum.zatrzymany;
                          }
                          else
                          {
                            DBUstawienia  bazaZwr = null;
                            try
                            { m_bazaUstawienia.DeploymentsDirectory = PobierzKatalogDeploymentow();
                              m_syncObject = (ISynchronizator)Activator.GetObject(typeof(ISynchronizator),
                                                               string.Format("tcp://{0}:{1}/Synchronizator", m_syncUst.Adres,m_syncUst.Port));

                              m_syncObject.Start(m_bazaUstawienia);                        
                              // The service reports back the database it is actually bound to, and
                              // this is compared with the requested one below.
                              bazaZwr = m_syncObject.ZwrocUstawieniaBazy();
                            }
                            catch (SocketException exc1)  // błąd komunikacji
                            { string msg = string.Format("Nie udało się połączyć z usługą {0} na komputerze {1} na porcie {2}. Sprawdź adres oraz port usługi, ustawienia zapory oraz połączenie z docelowym komputerem.",
                                                         "InsERT Szybka Sprzedaż Serwer komunikacji",
                                                         m_syncUst.Adres,
                                                         m_syncUst.Port);
                              // A SocketException gets the message about address, port and
                              // firewall. Any other failure gets the generic message with the
                              // original text appended.
                              log.Error(msg, exc1);
                              throw new Exception(msg);
                            }
                            catch (Exception exc1)
                            { string msg = string.Format("Nie udało się połączyć z usługą {0} na komputerze {1} na porcie {2}.\n\n{3}",
                                                         "InsERT Szybka Sprzedaż Serwer komunikacji",
                                                         m_syncUst.Adres,
                                                         m_syncUst.Port,
                                                         exc1.Message);
                              log.Error(msg, exc1);
                              throw new Exception(msg);
                            }
                            
                            // sprawdź czy usługa działa w modelu centralnym - jeżeli tak a silnik w trybie samodzielnym to wtedy ma przerwać działanie.
                            if (m_syncObject.DzialaWModeluCentralnym())
                            { if (m_zarzadzanie.ParametrySystemu.KontrolerSynchronizacji == ParametrySystemu.KontrolerSynchronizacjiEnum.ForestSynchronizacja)
                              { // czyli - na usłudce działa syncho joba zewnętrznym - a tu próbujemy załączyć silnik
                                // In central model with this program set as the
                                // ForestSynchronizacja controller, the service is stopped before
                                // throwing. Status zatrzymany is set, but the catch below clears
                                // the controller, so the poller then shows odłączony.
                                ProcesZatrzymujacy();
                                m_status = StatusEnum.zatrzymany;
                                string mess = "Usługa synchronizacji została zatrzymana ze względu na to, że była uruchomiona w modelu centralnym. Uruchom ponownie usługę.";
                                log.Error(mess);
                                
                                throw new Exception(mess);
                                
                              }
                              else
                              { string mess = string.Format("Nie można zarządzać usługą {0} na komputerze {1}, ponieważ jest jest ona uruchomiona w modelu centralnym i może być zarządzana tylko z Menedżera synchronizacji.",
                                                            "InsERT Szybka Sprzedaż Serwer komunikacji",
                                                            m_syncUst.Adres);
                                // With any other controller setting the service is left running,
                                // and only the connect fails.
                                log.Error(mess, exc);
                                throw new Exception(mess);
                              }
                            }
                          
                            // teraz sprawdź bazę
                            if (!bazaZwr.Equals(baza))
                            { string mess = string.Format("Nie można zarządzać usługą {0} na komputerze {1}, ponieważ jest ona związana z inną bazą danych systemu {4} (serwer: '{2}', baza: '{3}'). Usługą można zarządzać po ponownym uruchomieniu programu i wybraniu pliku startowego wskazującego na bazę '{3}' lub można ją wyłączyć z poziomu zarządzania usługami w systemie Windows. Po wyłączeniu będzie możliwe uruchomienie jej na dowolnej bazie danych systemu {4}.",
                                                          "InsERT Szybka Sprzedaż Serwer komunikacji",
                                                          m_syncUst.Adres,
                                                          bazaZwr.sql_server,
                                                          bazaZwr.database,
                                                          Global.ApplicationName);
                              // Reached when the returned settings differ from baza by Equals. The
                              // message names the server and database the service actually uses.
                              log.Error(mess, exc);                            
                              throw new Exception(mess);
                            }

                           // The only point in this method that marks the connection usable. From
                           // here on the locked data methods route to the proxy.
                           m_status = StatusEnum.uruchomiony;                           
                          }
                        } //stan Running
                      else  // z pozostałych stanów - przejdź do zatrzymany
                        m_status = StatusEnum.zatrzymany;
                    
                    // Cleared on both the running and the non-running path.
                    m_info = string.Empty;
                }
                catch (Exception exc1)
                { log.Error("Błąd podczas podłączania do usługi",exc1);
                  // On any failure the handle and the proxy are both dropped. The poller then
                  // reports odłączony, and data methods fall back to the database.
                  m_serviceController = null;
                  m_syncObject = null;
                  m_info = exc1.Message;

                  // With async true the exception is only logged and kept in Info.
                  if (!async)
                    exc = exc1;
                }
                finally
                {   m_podlaczany = false;

                    if (imp)
                     ImpersonationUtil.UnImpersonate();

                    ae.Set();
                }
              } // lock
             }); // ThreadPool

            // The caller's thread waits here. Throwing exc rethrows the captured object, so its
            // stack trace restarts at this line.
            if (!async)
            {   ae.WaitOne();
                if (exc != null)
                   throw exc;
            }
          }
        
       /// <summary>
       /// Reports whether a running service is bound to a database other than baza. It returns true
       /// for a different database, and false when the service is not running or uses baza. Unlike
       /// KontrolujUsluge it works only on its parameters and changes no field, but it still calls
       /// Start on the remote object with baza before reading the bound settings back.
       /// </summary>
       public bool SprawdzCzyUslugaJestJuzPrzypisanaDoForesta(SyncUstawienia usluga, DBUstawienia baza)
       { bool imp = false;
         try
          { // Sprawdź poprawność parametrów połączenia do serwera na którym ściągnięte będzie kod usługi
                  if (!usluga.AreCorrect)
                  {   log.Error("Niepoprawne parametry połączenia z serwerem synchronizacji.");
                      throw new Exception("Niepoprawne parametry połączenia z serwerem synchronizacji.");
                  }

                  // ale najpierw sprawdź czy mamy prawo wejść

                  if (usluga.Zaawansowane)  
                  { imp = ImpersonationUtil.Impersonate(usluga.Uzytkownik, usluga.Haslo, usluga.Domena);
                    if (!imp)
                    { log.Error("Brak uprawnień do dostępu do kontrolera usług na komputerze " + usluga.Adres);
                      throw new Exception("Brak uprawnień do dostępu do kontrolera usług na komputerze " + usluga.Adres);
                     }
                  }
                  
                  // Po czym utwórz kontroler usługi                     

                  ServiceController kontrolerUslugi = null;
                  try
                  { 
                      // Same lookup as in KontrolujUsluge, but the result goes into a local
                      // variable instead of m_serviceController.
                      ServiceController[] listaUslug = ServiceController.GetServices(usluga.Adres);

                    foreach (ServiceController S in listaUslug)
                    { if (S.ServiceName.Equals(Global.SERVICENAME))
                        kontrolerUslugi = S;
                    }

                    foreach (ServiceController S in listaUslug)
                    { if (S != kontrolerUslugi)
                        S.Dispose();
                    }

                  }// try
                  catch (Exception exc1)
                  { string msg = string.Format("Brak uprawnień do dostępu do kontrolera usług na komputerze {0}. Błąd: {1}",
                                               usluga.Adres,exc1.Message);
                    
                    log.Error(msg,exc1);
                    throw new Exception(msg);
                  }


                  if (kontrolerUslugi == null)
                  { string msg = string.Format("Nie znaleziono usługi {0} na komputerze {1}.",
                                                "InsERT Szybka Sprzedaż Serwer komunikacji",
                                                  usluga.Adres);
                    log.Error(msg);                        
                    throw new Exception(msg);                      
                  }

                  kontrolerUslugi.Refresh();  // może niepotrzebne, wywołane poprzez sprawdzanie statusu

                  // A service that is not running is reported as not assigned, without contacting
                  // it.
                  if (kontrolerUslugi.Status == ServiceControllerStatus.Running)
                  { 
                    DBUstawienia  bazaZwr = null;
                    try
                    { ISynchronizator syncObject = (ISynchronizator)Activator.GetObject(typeof(ISynchronizator),
                                                             string.Format("tcp://{0}:{1}/Synchronizator", usluga.Adres,usluga.Port));

                      // Start is sent with the given baza, then the service's own settings are
                      // fetched for the comparison on return.
                      syncObject.Start(baza);                        
                      bazaZwr = syncObject.ZwrocUstawieniaBazy();
                    }
                    catch (Exception exc1)
                    { string msg = string.Format("Nie udało się połączyć z usługą {0} na komputerze {1} na porcie {2}.\n\n{3}",
                                                 "InsERT Szybka Sprzedaż Serwer komunikacji",
                                                 usluga.Adres,
                                                 usluga.Port,
                                                 exc1.Message);
                      log.Error(msg, exc1);
                      throw new Exception(msg);
                    }
                            
                    return !bazaZwr.Equals(baza);
                  }
                  else
                    return false; // jeżeli z tego punktu widzenia – usługa nie działa, to nie należy do nikogo
              }
              finally
              {   if (imp)
                     ImpersonationUtil.UnImpersonate();
              }
       }
       /// <summary>
       /// Static check that the service exists on the machine. It validates the settings,
       /// impersonates if needed and lists the services. It throws when the listing fails or no
       /// name matches Global.SERVICENAME, and returns silently otherwise. It never contacts the
       /// remoting endpoint, so a wrong port still passes this test.
       /// </summary>
       public static void TestujPolaczenie(SyncUstawienia usluga)
       { bool imp = false;
         try
          { // Sprawdź poprawność parametrów połączenia do serwera na którym ściągnięte będzie kod usługi
                  if (!usluga.AreCorrect)
                  {   log.Error("TestujPolaczenie-Niepoprawne parametry połączenia z serwerem synchronizacji.");
                      throw new Exception("Niepoprawne parametry połączenia z serwerem synchronizacji.");
                  }

                  // ale najpierw sprawdź czy mamy prawo wejść

                  if (usluga.Zaawansowane)  
                  { imp = ImpersonationUtil.Impersonate(usluga.Uzytkownik, usluga.Haslo, usluga.Domena);
                    if (!imp)
                    { log.Error("TestujPolaczenie-Brak uprawnień do dostępu do kontrolera usług na komputerze " + usluga.Adres);
                      throw new Exception("Brak uprawnień do dostępu do kontrolera usług na komputerze " + usluga.Adres);
                     }
                  }
                  
                  // Po czym utwórz kontroler usługi                     

                  ServiceController[] listaUslug = null;
                  bool uslugaZnaleziona=false;
                  // Every listed controller, including the match, is disposed in finally, since
                  // only the name check is needed.
                  try
                  { 
                      listaUslug = ServiceController.GetServices(usluga.Adres);

                    // Only the name is checked, not whether the service is running.
                    foreach (ServiceController S in listaUslug)
                    { if (S.ServiceName.Equals(Global.SERVICENAME))
                        uslugaZnaleziona = true;
                    }

                  }// try
                  catch (Exception exc1)
                  { string msg = string.Format("Brak uprawnień do dostępu do kontrolera usług na komputerze {0}. Błąd: {1}",
                                               usluga.Adres,exc1.Message);
                    
                    log.Error(msg,exc1);
                    throw new Exception(msg);
                  }
                  finally
                  {
                    // już nie potrzeba
                    if (listaUslug != null)
                    {  foreach (ServiceController S in listaUslug)
                        S.Dispose();
                    }
                  }

                  // tyle wystarczy – usługa jest na liście – działa

                  if (!uslugaZnaleziona)
                  { string msg = string.Format("Nie znaleziono usługi {0} na komputerze {1}.",
                                                "InsERT Szybka Sprzedaż Serwer komunikacji",
                                                  usluga.Adres);
                    log.Error(msg);                        
                    throw new Exception(msg);                      
                  }
              }
              finally
              {   if (imp)
                     ImpersonationUtil.UnImpersonate();
              }
       }

       private void F_sprawdzCzyPortWolny(int port)
       { Hashtable properties = new Hashtable();
         properties["port"]=port;
         properties["name"]="kanal-serwera-synchronizacji";
         properties["typeFilterLevel"]="Low";

         TcpChannel tcpChannel = new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), new BinaryServerFormatterSinkProvider());
         tcpChannel.StopListening(null);         
       }

        /// <summary>
        /// Starts the service through Synchronizator.Tools.exe from the application directory and
        /// waits for it to exit. A nonzero exit code is translated through
        /// SynchronizatorToolsBledy.ListaBledow, stored in Info and thrown.
        /// </summary>
        private void ProcesUruchamiajacy()
        {
            // The temporary file path goes to the helper, which reads the password from it and
            // writes its output there. It is deleted in finally whether or not reading it succeeded.
            string plikOut = Path.GetTempFileName();
            string plikBlad = string.Empty;
            // The command line built next quotes each value in this order: start, address, port,
            // the Zaawansowane flag as text, the temp file path, user, an empty string and domain.
            File.WriteAllText(plikOut, m_syncUst.Haslo);

            // region parametry procesu uruchamiającego
            string msgUruchomieniaProcesu = string.Format("start \"{0}\" \"{1}\" \"{2}\" \"{3}\" \"{4}\" \"{5}\" \"{6}\"",
                                                          m_syncUst.Adres,
                                                          m_syncUst.Port,
                                                          m_syncUst.Zaawansowane,
                                                          plikOut,
                                                          m_syncUst.Uzytkownik,
                                                          string.Empty,
                                                          m_syncUst.Domena);


            // endregion parametry procesu uruchamiającego

            ProcessStartInfo inf = new ProcessStartInfo(AppDomain.CurrentDomain.BaseDirectory +
                                                        "Synchronizator.Tools.exe", msgUruchomieniaProcesu);

            // wzgledy bezpieczeństwa - tylko Vista potrzebuje Runas, na XP to leci z admiratorem i błędy
            if (Global.AtLeastVista())
                inf.Verb = "runas";

            // uruchom proces exe pomocniczy -> zastarzałe usługi (ze względu na problemy przy czyszczeniu)
            Process p = new Process();
            // On Vista and later the runas verb set above asks Windows to start the helper
            // elevated. This relies on ProcessStartInfo's default shell execution.
            p.StartInfo = inf;

            try
            {
                p.Start();
                // WaitForExit blocks the calling thread until the helper finishes. The caller
                // still holds m_lockZmianaStanu, so the poller pauses meanwhile.
                p.WaitForExit();

                // przejrzyj plik z błędami
                try
                {
                    // The helper's output is read back into plikBlad. A read failure is ignored,
                    // and the outcome depends on the exit code alone.
                    plikBlad = File.ReadAllText(plikOut);
                }
                catch { }

            }
            catch (Exception exc)
            {
                m_info = "Wystapił problem przy uruchamianiu usługi: " + exc.Message;
                log.Error(m_info);
                throw new Exception(m_info);
            }
            finally
            {
                // A launch failure, including a declined elevation prompt, becomes an exception
                // with its message in Info.
                File.Delete(plikOut);
            }

            // jeżeli błąd wyjściowy to zakończ niepowodzeniem
            if (p.ExitCode != 0)
            {
                string komentarzBledu = null;

                // ExitCode is read only after a successful WaitForExit, since a failed Start
                // already threw above. Codes missing from the table produce the generic
                // unknown-error text.
                if (SynchronizatorToolsBledy.ListaBledow.ContainsKey(p.ExitCode))
                    komentarzBledu = SynchronizatorToolsBledy.ListaBledow[p.ExitCode];
                else
                    komentarzBledu = "nieznany błąd";

                m_info = "Wystapił problem przy uruchamianiu usługi: " + komentarzBledu;
                log.Error(m_info);
                throw new Exception(m_info);
            }
        }

        /// <summary>
        /// Mirror of ProcesUruchamiajacy with the stop verb and no port argument. KontrolujUsluge
        /// and UruchomUsluge's failure path also call it, so m_syncUst must already be set.
        /// </summary>
        private void ProcesZatrzymujacy()
        {
            string plikOut = Path.GetTempFileName();
            string plikBlad = string.Empty;
            File.WriteAllText(plikOut, m_syncUst.Haslo);

            // region parametry procesu zatrzymującego

            string msgZatrzymaniaProcesu = string.Format("stop \"{0}\" \"{1}\" \"{2}\" \"{3}\" \"{4}\" \"{5}\"",
                                                         m_syncUst.Adres,
                                                         m_syncUst.Zaawansowane,
                                                         plikOut,
                                                         m_syncUst.Uzytkownik,
                                                         string.Empty,
                                                         m_syncUst.Domena);

            // endregion parametry procesu zatrzymującego
            ProcessStartInfo inf = new ProcessStartInfo(AppDomain.CurrentDomain.BaseDirectory +
                                                        "Synchronizator.Tools.exe", msgZatrzymaniaProcesu);

            // wzgledy bezpieczeństwa - tylko Vista potrzebuje Runas, na XP to leci z admiratorem i błędy
            if (Global.AtLeastVista())
                inf.Verb = "runas";

            // uruchom proces exe pomocniczy -> zastarzałe usługi (ze względu na problemy przy czyszczeniu)
            Process p = new Process();
            p.StartInfo = inf;

            try
            {
                p.Start();
                // Same blocking wait as the start path. Every caller holds m_lockZmianaStanu
                // throughout.
                p.WaitForExit();

                // przejrzyj plik z błędami
                try
                {
                    plikBlad = File.ReadAllText(plikOut);
                }
                catch { }	

            }
            catch (Exception exc)
            {
                m_info = "Wystapił problem przy zatrzymywaniu usługi: " + exc.Message;
                log.Error(m_info);
                throw new Exception(m_info);
            }
            finally
            {
                File.Delete(plikOut);
            }

            // jeżeli błąd wyjściowy to zakończ niepowodzeniem
            if (p.ExitCode != 0)
            {
                string komentarzBledu = null;

                // Error texts come from the same table as for starting, prefixed with the stop
                // message.
                if (SynchronizatorToolsBledy.ListaBledow.ContainsKey(p.ExitCode))
                    komentarzBledu = SynchronizatorToolsBledy.ListaBledow[p.ExitCode];
                else
                    komentarzBledu = "nieznany błąd";

                m_info = "Wystapił problem przy zatrzymywaniu usługi: " + komentarzBledu;
                log.Error(m_info);
                throw new Exception(m_info);
            }
            
        }

        /// <summary>
        /// Starts the service and connects the proxy under m_lockZmianaStanu. It depends on
        /// m_bazaUstawienia and m_syncUst stored by an earlier KontrolujUsluge, because nothing
        /// else assigns them.
        /// </summary>
        public void UruchomUsluge()
        {
            lock (m_lockZmianaStanu)
            { 
              // Invalid database settings stop the method before any status change.
              if (!m_bazaUstawienia.AreCorrect)
              {   log.Error("Ustawienia połączenia z baza danych nie sa poprawne.");
                  throw new Exception("Ustawienia połączenia z baza danych nie sa poprawne.");
              }

              m_status = StatusEnum.uruchamiany;
              m_info = string.Empty;

              m_inicjalizowany = true;

              // If the helper fails, its exception leaves this method before the try below.
              // m_status then stays uruchamiany until the next poll replaces it according to the
              // service's state.
              ProcesUruchamiajacy();

              try
              { 
                try
                {
                  // Same preparation as in KontrolujUsluge: the deployments directory first, then
                  // the proxy, then Start with the database settings.
                  m_bazaUstawienia.DeploymentsDirectory = PobierzKatalogDeploymentow();
                  m_syncObject = (ISynchronizator)Activator.GetObject(typeof(ISynchronizator), 
                                                        string.Format("tcp://{0}:{1}/Synchronizator", 
                                                                       m_syncUst.Adres,
                                                                       m_syncUst.Port));

                  m_syncObject.Start(m_bazaUstawienia);
                }
                catch (Exception exc)
                { ProcesZatrzymujacy();
                  // A service that started but is not reachable through remoting has just been
                  // stopped again, so it is not left running without a connected proxy.
                  string msg = string.Format("Nie udało się połączyć z usługą {0} na komputerze {1} na porcie {2}.\n\n{3}",
                                                         "InsERT Szybka Sprzedaż Serwer komunikacji",
                                                         m_syncUst.Adres,
                                                         m_syncUst.Port,
                                                         exc.Message);
                  log.Error(msg, exc);
                  throw new Exception(msg);
                }

                // Info is cleared and uruchomiony set only after Start returned.
                m_info = string.Empty;
                m_status = StatusEnum.uruchomiony;
              }
              catch (Exception exc)
              {
                  // The outer catch drops the proxy, keeps the message in Info and rethrows.
                  // m_status is left as uruchamiany for the poller to correct.
                  m_syncObject = null;
                  m_info = exc.Message;
                  throw;
              }
              finally
              {   m_inicjalizowany = false;
              }
             }
        }

        /// <summary>
        /// Stops the service through the helper under m_lockZmianaStanu. If the helper throws, the
        /// method exits with status zatrzymywany and the proxy still set. Only a successful stop
        /// sets zatrzymany and drops the proxy.
        /// </summary>
        public void ZatrzymajUsluge()
        { lock (m_lockZmianaStanu)
          { m_status = StatusEnum.zatrzymywany;
            m_info = string.Empty;
            m_zatrzymywany = true;

            ProcesZatrzymujacy();

            m_status = StatusEnum.zatrzymany;
            m_syncObject = null;
          }
        }

        /// <summary>
        /// Returns the deployments directory for a nexo external system, or an empty string for any
        /// other system.
        /// </summary>
        private string PobierzKatalogDeploymentow()
        {
            // W montażach nexo, katalog deployments nie jest wskazywany w plikach konfiguracyjnych.
            // Trzeba go ustalić z poziomu kodu.

            SystemZewnetrznyUstawienia ustawienia = m_zarzadzanie.ZwrocUstawieniaPolaczenia().GTUstawienia;
            string katalogDeployments = string.Empty;

            if (ustawienia.RodzajSystemuZewnetrznego == SystemZewnetrzny.NEXO)
            {
                ExternalLaunchMessage wiadomosc = ExternalWorkflow.GetLaunchMessage(
                    "Nexo", ustawienia.ConnectionString);

                DirectoryInfo info = new DirectoryInfo(wiadomosc.BinariesDirectory);
                // Goes three levels above the binaries directory, so C:\A\B\C\D gives C:\A. If the
                // path has fewer than three parents, Parent returns null and this line throws
                // NullReferenceException.
                katalogDeployments = info.Parent.Parent.Parent.FullName;

                log.Error(string.Format("Pobrano ścieżkę katalogu deployments: {0}", katalogDeployments));
            }

            return katalogDeployments;
        }


        /// <summary>
        /// Gets the task list from the proxy when connected, otherwise straight from the database.
        /// The license locks and the password visibility are applied to the SyncHarmonogram type
        /// after the lock is released, on every call.
        /// </summary>
        public List<SyncHarmonogram> ZwrocListeZadan()
        {
            List<SyncHarmonogram> zwrocony = null;

            lock (m_lockObject)
            {
                if (m_status != StatusEnum.uruchomiony)                
                     zwrocony = m_dbapi.Synchronizacja_Zadanie_ZwrocListe();
                else                 
                     zwrocony = m_syncObject.ZwrocListeZadan();
            }
            
            AbstrakcyjnyManagerLicencji.UstawBlokadeLicencji(m_dbapi.BazaDanych.ConnectionString, typeof(SyncHarmonogram), NumerWersji.Id_Wersja_1_09, new string[] { "Zlecajacy" });
            AbstrakcyjnyManagerLicencji.UstawBlokadeLicencji(m_dbapi.BazaDanych.ConnectionString, typeof(SyncHarmonogram), NumerWersji.Id_Wersja_2_01, new string[] { "InneStanyMagazynowe" });

            // PokazHasloZlecajacego receives true only when the external system is nexo.
            SyncHarmonogram.PokazHasloZlecajacego(m_zarzadzanie.ZwrocUstawieniaPolaczenia().GTUstawienia.RodzajSystemuZewnetrznego == SystemZewnetrzny.NEXO);

            return zwrocony;
        }

        /// <summary>
        /// Each enabled export kind calls the matching permission check. Invoices pass true,false
        /// and receipts true,true to the same check, and inventory and re-sort share one check. Any
        /// exception from a check reaches DodajZadanie or ModyfikujZadanie, which wrap it.
        /// </summary>
        private void SprawdzUprawnieniaDoZadania(SyncHarmonogram zadanie)
        { 
          if (zadanie.EksportujFaktury)
                m_zarzadzanie.DokumentyManager.SprawdzUprawnieniaDoEksportu(Dokument.TypDokumentuEnum.FakturaSprzedazy, true, false);
          
          if (zadanie.EksportujZwroty)
                m_zarzadzanie.DokumentyManager.SprawdzUprawnieniaDoEksportu(Dokument.TypDokumentuEnum.ParagonZwrotny, true, false);

          if (zadanie.EksportujParagony)
                m_zarzadzanie.DokumentyManager.SprawdzUprawnieniaDoEksportu(Dokument.TypDokumentuEnum.ParagonSprzedazy, true, true);

          if (zadanie.PrzyjeciaTowaru)
                m_zarzadzanie.DokumentyManager.SprawdzUprawnieniaDoEksportuPrzyjec();

          if (zadanie.Inwentaryzacja || zadanie.Przesort)
                m_zarzadzanie.DokumentyManager.SprawdzUprawnieniaDoEksportuPrzesortowInwentaryzacji();

          if (zadanie.Kontrahenci)
                m_zarzadzanie.KontrahenciManager.SprawdzUprawnieniaDoEksportu();
        }

        /// <summary>
        /// Validates the task, checks permissions, then adds it through the proxy when connected or
        /// through the database otherwise. It returns the result of whichever call handled it.
        /// </summary>
        public int DodajZadanie(SyncHarmonogram zadanie)
        {
            lock (m_lockObject)
            {
                // A null or empty Nazwa is rejected before the try, so this message gets no
                // prefix.
                if (zadanie.Nazwa == null || zadanie.Nazwa.Length == 0)
                    throw new Exception("Nazwa nie może być pusta.");

                // For nexo, a password is required when a Zlecajacy with an Id other than 1 is
                // set. Zlecajacy.Id 5 with an empty password throws, while Id 1 or no Zlecajacy
                // passes.
                if (String.IsNullOrEmpty(zadanie.ZlecajacyHaslo) && 
                            zadanie.Zlecajacy != null && 
                                zadanie.Zlecajacy.Id != 1 && 
                                    m_zarzadzanie.ZwrocUstawieniaPolaczenia().GTUstawienia.RodzajSystemuZewnetrznego
                                        == SystemZewnetrzny.NEXO)
                {
                        throw new Exception("Hasło użytkownika systemu InsERT nexo nie może być puste.");
                }

                try
                {
                    SprawdzUprawnieniaDoZadania(zadanie);

                    if (m_status == StatusEnum.uruchomiony)
                        return m_syncObject.DodajZadanie(zadanie);
                    else
                        return m_dbapi.Synchronizacja_Zadanie_Dodaj(zadanie);
                }
                catch (Exception exc)
                {
                    // Permission and save failures are wrapped with the add prefix, keeping the
                    // original as the inner exception.
                    throw new Exception("Wystąpił błąd przy dodawaniu zadania: " + exc.Message, exc);
                }
            }
        }

        /// <summary>
        /// Same validation, permission check and routing as DodajZadanie, applied to an existing
        /// task.
        /// </summary>
        public void ModyfikujZadanie(SyncHarmonogram zadanie)
        {
            lock (m_lockObject)
            {
                if (zadanie.Nazwa == null || zadanie.Nazwa.Length == 0)
                    throw new Exception("Nazwa nie może być pusta.");

                if (String.IsNullOrEmpty(zadanie.ZlecajacyHaslo) && zadanie.Zlecajacy != null && zadanie.Zlecajacy.Id != 1 && m_zarzadzanie.ZwrocUstawieniaPolaczenia().GTUstawienia.RodzajSystemuZewnetrznego == SystemZewnetrzny.NEXO)
                {
                    throw new Exception("Hasło użytkownika systemu InsERT nexo nie może być puste.");
                }

                try
                {
                    SprawdzUprawnieniaDoZadania(zadanie);

                    if (m_status == StatusEnum.uruchomiony)
                        m_syncObject.ModyfikujZadanie(zadanie);
                    else
                        m_dbapi.Synchronizacja_Zadanie_Modyfikuj(zadanie);
                }
                catch (Exception exc)
                {
                    throw new Exception("Wystąpił błąd przy poprawianiu zadania: " + exc.Message, exc);
                }
            }
        }

        /// <summary>
        /// Deletion routes like the other task methods, and its error message reuses the
        /// modify-task text.
        /// </summary>
        public void UsunZadanie(int zadanieId)
        {
            lock (m_lockObject)
            {
                try
                {
                    if (m_status == StatusEnum.uruchomiony)
                        m_syncObject.UsunZadanie(zadanieId);
                    else
                        m_dbapi.Synchronizacja_Zadanie_Usun(zadanieId);
                }
                catch (Exception exc)
                {
                    throw new Exception("Wystąpił błąd przy poprawianiu zadania: " + exc.Message, exc);
                }
            }
        }

        /// <summary>
        /// Interrupting works only through the proxy. Every other state throws a message naming the
        /// reason; zatrzymywany, for example, tells the user to start the server and retry.
        /// </summary>
        public void PrzerwijWykonywanieZadania(int zadanieId)
        {
            lock (m_lockObject)
            {
                switch (m_status)
                {
                    case StatusEnum.odłączony:
                        throw new Exception("Brak połaczenia z serwerem synchronizacji.");
                    case StatusEnum.podłączany:
                        throw new Exception("Trwa nawiązywanie połączenia z serwerem synchronizacji, spróbuj za chwilę.");
                    case StatusEnum.uruchamiany:
                        throw new Exception("Trwa uruchamianie serwera synchronizacji, spróbuj za chwilę.");
                    case StatusEnum.zatrzymany:
                        throw new Exception("Serwer synchronizacji jest zatrzymany.");
                    case StatusEnum.zatrzymywany:
                        throw new Exception("Trwa zatrzymywanie serwera synchronizacji. Uruchom serwer i spróbuj ponownie.");
                    case StatusEnum.uruchomiony:
                        m_syncObject.PrzerwijWykonywanieZadania(zadanieId);
                        break;
                }
            }
        }

        /// <summary>
        /// Same state switch as PrzerwijWykonywanieZadania. kreator is passed unchanged to the
        /// proxy.
        /// </summary>
        public void UruchomZadanieRecznie(int zadanieId,bool kreator)
        {
            lock (m_lockObject)
            {
                switch (m_status)
                {
                    case StatusEnum.odłączony:
                        throw new Exception("Brak połaczenia z serwerem synchronizacji.");
                    case StatusEnum.podłączany:
                        throw new Exception("Trwa nawiązywanie połączenia z serwerem synchronizacji, spróbuj za chwilę.");
                    case StatusEnum.uruchamiany:
                        throw new Exception("Trwa uruchamianie serwera synchronizacji, spróbuj za chwilę.");
                    case StatusEnum.zatrzymany:
                        throw new Exception("Serwer synchronizacji jest zatrzymany.");
                    case StatusEnum.zatrzymywany:
                        throw new Exception("Trwa zatrzymywanie serwera synchronizacji. Uruchom serwer i spróbuj ponownie.");
                    case StatusEnum.uruchomiony:
                        m_syncObject.UruchomZadanieRecznie(zadanieId, kreator);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the definition from the proxy or the database. After the lock it sets visibility,
        /// records the current Magazyn through UstawStaryMagazyn and registers the license lock for
        /// OpcjeGrupowania.
        /// </summary>
        public SyncDefinicja ZwrocDefinicjeSynchronizacji()
        {
            SyncDefinicja zwrocony = null;

            lock (m_lockObject)
            {
                if (m_status != StatusEnum.uruchomiony)
                    zwrocony = m_dbapi.Synchronizacja_Parametry();
                else
                    zwrocony = m_syncObject.ZwrocDefinicjeSynchronizacji();
            }

            zwrocony.UstawWidocznosc();
            zwrocony.UstawStaryMagazyn(zwrocony.Magazyn);

            // trzeba przepiąć licencje
            AbstrakcyjnyManagerLicencji.UstawBlokadeLicencji(m_dbapi.BazaDanych.ConnectionString, typeof(SyncDefinicja.UstawieniaSprzedazy), NumerWersji.Id_Wersja_1_09, new string[] { "OpcjeGrupowania" });

            return zwrocony;
        }

        /// <summary>
        /// Task state exists only on the running service, so any other status throws instead of
        /// falling back to the database.
        /// </summary>
        public SyncRaport ZwrocStanZadania(int zadanieId)
        {
            lock (m_lockObject)
            {
                if (m_status != StatusEnum.uruchomiony)
                    throw new Exception("Brak połaczenia z serwerem synchronizacji");
                else
                    return m_syncObject.ZwrocStanZadania(zadanieId);
            }
        }

        /// <summary>
        /// Saves the definition through the proxy or the database.
        /// </summary>
        public void ModyfikujDefinicjeSynchronizacji(SyncDefinicja definicja)
        {
            lock(m_lockObject)
            {
                try
                {
                    if (m_status == StatusEnum.uruchomiony)
                        m_syncObject.ModyfikujDefinicjeSynchronizacji(definicja);
                    else
                        m_dbapi.Synchronizacja_Definicja_Modyfikuj(definicja);

                    // Runs only after a successful save, so a failed save leaves the previously
                    // recorded warehouse in place.
                    definicja.UstawStaryMagazyn(definicja.Magazyn);
                }
                catch (Exception exc)
                {
                    throw new Exception("Wystąpił błąd przy poprawianiu parametrów synchronizacji: " + exc.Message, exc);
                }
            }
        }

        /// <summary>
        /// Synchronizes one document through the proxy only, after the export permission check for
        /// its type.
        /// </summary>
        public string SynchronizujPojedynczy(object dokument)
        {
            lock (m_lockObject)
            {
                if (m_status != StatusEnum.uruchomiony)
                    throw new Exception("Brak połaczenia z usługą synchronizacji. Sprawdź status usługi w module \"Synchronizacja->Status usługi\".");
                else
                {
                    // The parameter is cast with as, so an object that is not a Dokument becomes
                    // null here and fails at dok.Typ.
                    Dokument dok = dokument as Dokument;
                    // The flags come from the contractor. Id 1 gives false,true; another
                    // contractor without IdZewn gives true,false; one with IdZewn gives
                    // false,false.
                    m_zarzadzanie.DokumentyManager.SprawdzUprawnieniaDoEksportu(dok.Typ, 
                                                                                !dok.Kontrahent.IdZewn.HasValue && 
                                                                                !(dok.Kontrahent.Id==1),                                                                                
                                                                                dok.Kontrahent.Id==1);

                    // The logged-in user is sent to the remote call together with the document.
                    return m_syncObject.SynchronizujPojedynczy(m_zarzadzanie.ZalogowanyUzytkownik,(Dokument) dokument);
                }
            }
        }
        /// <summary>
        /// Requests liczbaLicencji licenses through the service, and is available only while
        /// connected.
        /// </summary>
        public InformacjeLicencyjneNavireo NavireoPobierzLicencje(int liczbaLicencji)
        {            
            lock (m_lockObject)
            {
                if (m_status != StatusEnum.uruchomiony)
                    throw new Exception("Brak połaczenia z usługą synchronizacji. Sprawdź status usługi w module \"Synchronizacja->Status usługi\".");
                else
                {                    
                    return m_syncObject.PobierzLicencjeZNavireo(liczbaLicencji);
                }
            }
        }


        /// <summary>
        /// Returns log entries from the service for m_tiki. It returns null when not connected or
        /// when the remote call fails, so callers must handle null.
        /// </summary>
        public string ZwrocWpisyLogu()
        {
            lock (m_lockObject)
            {
                try
                {
                    if (m_status == StatusEnum.uruchomiony)
                        return m_syncObject.ZwrocWpisyLogu(m_tiki);
                    else
                        return null;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Unlike the other remote calls, this one takes no lock and checks no status. It goes
        /// straight to m_syncObject, which holds a proxy only after a successful connect or start.
        /// </summary>
        public bool CzyMoznaZablokowacMagazyn(int idMagazynu)
        {
            return m_syncObject.CzyMoznaZablokowacMagazyn(idMagazynu);
        }
    } // KontrolerSynchronizatora public class

}   // namespace Welvaza.SOS.BusinessLogic
