/*
 * Controls the synchronization Windows service on a configured computer and passes task, log,
 * definition and licence calls to its remoting object. F_KontrolujUsluge finds the service and
 * connects to it. F_uruchomMonitorowanie then polls the service every second to keep m_status
 * current, and UruchomUsluge and ZatrzymajUsluge start or stop it. These four serialize on
 * m_lockZmianaStanu and share m_serviceController, m_syncObject, m_status and m_info. Task and
 * definition methods lock m_lockObject and use the remote object only while m_status is
 * uruchomiony. Otherwise some of them go to the shop database through DBReader and the rest throw
 * or return null.
 */
#region Imports

using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using Synchronizator.Kontroler.DB;
using Forest.Common;
using Forest.Common.DB;
using System.ServiceProcess;
using System.Runtime.Remoting;
using System.Data.SqlClient;
using Forest.Synchronizacja.Wspolne;
using Forest.Obiekty;
using Forest.Licencje;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using ZenleZa.Mox.ExternalLauncher;
#endregion

namespace Synchronizator.Kontroler.Logika
{
	public class KontrolerUslugi
	{
		#region Fields

		/// <summary>
		/// Appears only in error messages; the service is looked up by SERVICENAME.
		/// </summary>
		private const string SERVICEDISPLAYNAME = "InsERT Szybka Sprzedaż Serwer komunikacji";
		/// <summary>
		/// Compared with ServiceController.ServiceName when F_KontrolujUsluge searches the
		/// computer's services.
		/// </summary>
		private const string SERVICENAME = "ForeST Synchronizacja";
		/// <summary>
		/// Passed as the argument of the remote ZwrocWpisyLogu call.
		/// </summary>
		private long m_tiki;
		/// <summary>
		/// Guards task, log, definition and licence calls. It is separate from m_lockZmianaStanu,
		/// so these calls never wait for a monitor pass, a start or a stop.
		/// </summary>
		private object m_lockObject = new Object();
		/// <summary>
		/// Null when no matching service was found, when the platform has no service manager, or
		/// after a monitor pass failed. UruchomUsluge and ZatrzymajUsluge throw while it is null.
		/// </summary>
		private ServiceController m_serviceController;
		/// <summary>
		/// Remoting proxy to the service. F_KontrolujUsluge and UruchomUsluge set it; a stop or a
		/// failed connect clears it.
		/// </summary>
		private Forest.Common.ISynchronizator m_syncObject;
		private StatusEnum m_status = StatusEnum.zatrzymany;

		/// <summary>
		/// Held by each monitor pass and by connecting, starting and stopping, so these state
		/// changes never overlap.
		/// </summary>
		private object m_lockZmianaStanu = new object();
		private bool m_inicjalizowany = false;
		private bool m_zatrzymywany = false;
		private bool m_podlaczany = false;

		private String m_menedzerGuid;

		/// <summary>
		/// Holds the last start or stop error for display; it is reset to empty when an operation
		/// succeeds.
		/// </summary>
		private string  m_info;

		public static readonly System.Guid GuidSzefa =	new System.Guid("{745A2355-EC3A-4706-9F62-F9BDEC840C0E}");
		#endregion

		#region Enumerations

		public enum StatusEnum
		{
			odłączony,
			zatrzymany,
			uruchamiany,
			uruchomiony,
			zatrzymywany,
			podłączany
		}

		#endregion Enumerations

		#region Constructors

		public KontrolerUslugi()
		{
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Starts a background thread that loops forever, so it does not keep the process alive.
		/// Each call starts another such thread.
		/// </summary>
		public void F_uruchomMonitorowanie()
		{
			new Thread(new ThreadStart(delegate()
			{
				while (true)
				{
					// Holding the state lock keeps a pass from overwriting m_status while
					// UruchomUsluge, ZatrzymajUsluge or F_KontrolujUsluge is partway through.
					lock (m_lockZmianaStanu)
					{
						bool impersonated = false;
						try
						{
							if (m_serviceController == null)
							{
								// Without a service control manager (Mono) a manager attached over remoting stays attached
								// while the service answers; a failed call drops it below.
								if (m_syncObject == null)
									m_status = StatusEnum.odłączony;
								else
									m_syncObject.DzialaWModeluCentralnym();
							}
							else
							{
								// Querying a remote service manager may need other credentials;
								// the impersonation is always undone in the finally block.
								if (KontekstKontrolera.SynchronizatorUstawienia.Zaawansowane)
								{
									impersonated = ImpersonationUtil.Impersonate(KontekstKontrolera.SynchronizatorUstawienia.Uzytkownik, KontekstKontrolera.SynchronizatorUstawienia.Haslo, KontekstKontrolera.SynchronizatorUstawienia.Domena);
									if (!impersonated)
										throw new Exception("Brak uprawnień do dostępu do kontrolera usług na komputerze " + KontekstKontrolera.SynchronizatorUstawienia.Adres);
								}

								// ServiceController caches Status, so without Refresh the loop
								// would keep seeing the value from the previous query.
								m_serviceController.Refresh();

								switch (m_serviceController.Status)
								{
									case ServiceControllerStatus.Stopped:
										m_status = StatusEnum.zatrzymany;
										break;
									case ServiceControllerStatus.Running:
										// A running service that this controller did not connect
										// to, or whose connection was lost, shows as odłączony;
										// uruchomiony stays only when it was set by a start or
										// connect.
										if (m_status != StatusEnum.uruchomiony)
										{
											m_status = StatusEnum.odłączony;
										}
										break;
									// Pending states leave m_status unchanged, so uruchamiany or
									// zatrzymywany stays until the service settles.
									default:
										break;
								}
							}
						}
						catch (Exception)
						{
							// Any failure, including failed impersonation, drops the controller.
							// UruchomUsluge and ZatrzymajUsluge then throw until F_KontrolujUsluge
							// finds the service again.
							m_status = StatusEnum.odłączony;
							m_serviceController = null;
						}
						finally
						{
							if (impersonated)
							{
								ImpersonationUtil.UnImpersonate();
							}
						}
					}
					// The sleep is outside the lock, so waiting start, stop and connect calls can
					// take it between passes.
					Thread.Sleep(1000);
				}
			})) { IsBackground = true }.Start();
		}

		public StatusEnum Status
		{
			get { return m_status; }
		}

		/// <summary>
		/// Records the manager guid and, when connected, points the service at the current shop's
		/// database. The deployments directory is refreshed first because it travels inside
		/// DbUstawienia.
		/// </summary>
		public void F_przelaczBaze(String guid)
		{
			m_menedzerGuid = guid;
			if (m_syncObject != null)
			{
				KontekstKontrolera.BiezacySklep.DbUstawienia.DeploymentsDirectory =
					PobierzKatalogDeploymentow(KontekstKontrolera.GTUstawienia);
				// A stopped service is started first through the controller held by
				// KontekstKontrolera.Logika. UruchomUsluge does nothing unless the service reports
				// Stopped.
				if (KontekstKontrolera.Logika.KontrolerUslugi.Status == StatusEnum.zatrzymany)
				{
					KontekstKontrolera.Logika.KontrolerUslugi.UruchomUsluge();
				}
				m_syncObject.PrzelaczBaze(KontekstKontrolera.BiezacySklep.DbUstawienia, guid);
			}
		}

		public String Info
		{
			get { return m_info; }
		}

		/// <summary>
		/// Does nothing when the service is not Running. It throws when no service controller is
		/// held.
		/// </summary>
		public void ZatrzymajUsluge()
		{
			lock (m_lockZmianaStanu)
			{
				if (m_serviceController == null)
				{
					throw new Exception("Brak dostępu do usługi " + SERVICEDISPLAYNAME);
				}

				if (m_serviceController.Status == ServiceControllerStatus.Running)
				{
					m_status = StatusEnum.zatrzymywany;
					m_info = string.Empty;
					m_zatrzymywany = true;

					bool impersonated = false;
					try
					{
						if (KontekstKontrolera.SynchronizatorUstawienia.Zaawansowane)
						{
							impersonated = ImpersonationUtil.Impersonate(KontekstKontrolera.SynchronizatorUstawienia.Uzytkownik, KontekstKontrolera.SynchronizatorUstawienia.Haslo, KontekstKontrolera.SynchronizatorUstawienia.Domena);
							if (!impersonated)
								throw new Exception("Brak uprawnień do dostępu do kontrolera usług na komputerze " + KontekstKontrolera.SynchronizatorUstawienia.Adres);
						}

						// Status becomes zatrzymany and the proxy is dropped before Stop is
						// called. Task calls that see the new status go to the database instead of
						// the service being stopped.
						m_status = StatusEnum.zatrzymany;
						m_syncObject = null;
						m_serviceController.Stop();

						// Polls every 100 ms with no time limit until the service reports Stopped.
						while (m_serviceController.Status != ServiceControllerStatus.Stopped)
						{
							m_serviceController.Refresh();
							Thread.Sleep(100);
						}
						m_info = string.Empty;
					}
					catch (Exception exc)
					{
						// Keeps the outer and inner exception messages, for example "A - B", in
						// m_info before rethrowing.
						m_info = exc.InnerException == null ? exc.Message : String.Format("{0} - {1}", exc.Message, exc.InnerException.Message);
						throw;
					}
					finally
					{
						if (impersonated)
						{
							ImpersonationUtil.UnImpersonate();
						}

						m_zatrzymywany = false;
					}
				}
			}
		}

		/// <summary>
		/// The name is validated first; an empty Nazwa throws before anything is sent.
		/// </summary>
		public void ModyfikujZadanie(Forest.Synchronizacja.Wspolne.SyncHarmonogram zadanie)
		{
			lock (m_lockObject)
			{
				if (zadanie.Nazwa == null || zadanie.Nazwa.Length == 0)
				{
					throw new Exception(String.Format("Nazwa nie może być pusta."));
				}

				// A password is needed only when all three conditions hold. For example, an empty
				// ZlecajacyHaslo with Zlecajacy.Id 5 under SystemZewnetrzny.Nexo throws, while Id
				// 1 or a null Zlecajacy passes.
				if (String.IsNullOrEmpty(zadanie.ZlecajacyHaslo) &&
					zadanie.Zlecajacy != null && zadanie.Zlecajacy.Id != 1 && 
					KontekstKontrolera.GTUstawienia.RodzajSystemuZewnetrznego == SystemZewnetrzny.Nexo)
				{
					throw new Exception(String.Format("Hasło użytkownika systemu InsERT nexo nie może być puste."));
				}

				try
				{
					// A running service receives the change through the remote object; otherwise
					// the change is written to the current shop's database.
					if (m_status == StatusEnum.uruchomiony)
					{
						m_syncObject.ModyfikujZadanie(zadanie);
					}
					else
					{
                        Synchronizator.Kontroler.DB.DBReader.F_zwrocDBReader().Synchronizacja_Zadanie_Modyfikuj(KontekstKontrolera.BiezacySklep, zadanie);
					}
				}
				catch (Exception exc)
				{
					// Wraps any failure with a prefixed message and keeps the original as
					// InnerException.
					throw new Exception("Wystąpił błąd przy poprawianiu zadania: " + exc.Message, exc);
				}
			}
		}

		/// <summary>
		/// Applies the same validation as ModyfikujZadanie and returns the int from whichever path
		/// handled the insert.
		/// </summary>
		public int DodajZadanie(Forest.Synchronizacja.Wspolne.SyncHarmonogram zadanie)
		{
			lock (m_lockObject)
			{
				if (zadanie.Nazwa == null || zadanie.Nazwa.Length == 0)
				{
					throw new Exception(String.Format("Nazwa nie może być pusta."));
				}

				if (String.IsNullOrEmpty(zadanie.ZlecajacyHaslo) &&
					zadanie.Zlecajacy != null && zadanie.Zlecajacy.Id != 1 &&
					KontekstKontrolera.GTUstawienia.RodzajSystemuZewnetrznego == SystemZewnetrzny.Nexo)
				{
					throw new Exception(String.Format("Hasło użytkownika systemu InsERT nexo nie może być puste."));
				}

				try
				{
					if (m_status == StatusEnum.uruchomiony)
					{
						return m_syncObject.DodajZadanie(zadanie);
					}
					else
					{
						return Synchronizator.Kontroler.DB.DBReader.F_zwrocDBReader().Synchronizacja_Zadanie_Dodaj(KontekstKontrolera.BiezacySklep, zadanie);
					}
				}
				catch (Exception exc)
				{
					throw new Exception("Wystąpił błąd przy dodawaniu zadania: " + exc.Message, exc);
				}
			}
		}

		/// <summary>
		/// Returns null both when the service is not running and when the remote call fails, so
		/// callers cannot tell these cases apart.
		/// </summary>
		public String ZwrocWpisyLogu()
		{
			lock (m_lockObject)
			{
				try
				{
					if (m_status == StatusEnum.uruchomiony)
					{
						return m_syncObject.ZwrocWpisyLogu(m_tiki);
					}
					return null;
				}
				catch (Exception)
				{
					return null;
				}
			}
		}
		/// <summary>
		/// Throws when the port is taken: creating a TcpChannel with a port begins listening on
		/// that port on this machine, and the listener is stopped again at once.
		/// </summary>
		private void F_sprawdzCzyPortWolny(int port)
		{
			IDictionary dic = new Dictionary<string, object>();
			dic["port"] = port;
			dic["name"] = "kanal-serwera-synchronizacji";
			dic["typeFilterLevel"] = "Low";

			BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
			serverProvider.TypeFilterLevel = TypeFilterLevel.Low;

			TcpChannel channel = new TcpChannel(dic,
				new BinaryClientFormatterSinkProvider(),
				serverProvider);

			channel.StopListening(null);
		}

		/// <summary>
		/// Does nothing unless the service reports Stopped. Steps: check the port, start the
		/// service, wait for it to run, connect, then send the current shop's settings.
		/// </summary>
		public void UruchomUsluge()
		{
			lock (m_lockZmianaStanu)
			{
				if (m_serviceController == null)
				{
					throw new Exception("Brak dostępu do usługi " + SERVICEDISPLAYNAME);
				}

				if (m_serviceController.Status == ServiceControllerStatus.Stopped)
				{
					m_status = StatusEnum.uruchamiany;
					m_inicjalizowany = true;
					bool impersonated = false;
					try
					{
						if (KontekstKontrolera.SynchronizatorUstawienia.Zaawansowane)
						{
							impersonated = ImpersonationUtil.Impersonate(KontekstKontrolera.SynchronizatorUstawienia.Uzytkownik, KontekstKontrolera.SynchronizatorUstawienia.Haslo, KontekstKontrolera.SynchronizatorUstawienia.Domena);
							if (!impersonated)
								throw new Exception("Brak uprawnień do dostępu do kontrolera usług na komputerze " + KontekstKontrolera.SynchronizatorUstawienia.Adres);
						}

						try
						{
							F_sprawdzCzyPortWolny(KontekstKontrolera.SynchronizatorUstawienia.Port);
							// The port check runs before Start, so an occupied port fails here
							// with the computer's address in the message.
							m_serviceController.Start(new string[] { "2" });
						}
						catch (Exception exc)
						{
							String info = exc.InnerException == null ? exc.Message : String.Format("{0} - {1}", exc.Message, exc.InnerException.Message);
							throw new Exception("Wystąpił problem z uruchomieniem usługi na komputerze " + KontekstKontrolera.SynchronizatorUstawienia.Adres + " (" + info + ")");
						}


						try
						{
							// WaitForStatus throws if the service is not Running within 30
							// seconds.
							m_serviceController.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 30));
						}
						catch (Exception exc)
						{
							throw new Exception(
										String.Format("Nie udało się uruchomić usługi {0}. Sprawdź parametry połaczenia z Systemem handlowym\n\nBłąd: {1}.", SERVICEDISPLAYNAME, exc.Message)
										);
						}
						try
						{
							// BiezacySklep may be null, for example after the last shop was
							// removed; the service is then started with no shop.
							if (KontekstKontrolera.BiezacySklep != null)
							{
								KontekstKontrolera.BiezacySklep.DbUstawienia.DeploymentsDirectory =
								PobierzKatalogDeploymentow(KontekstKontrolera.GTUstawienia);
							}
							
							// Activator.GetObject only builds a proxy. A wrong address or port
							// first fails on the Start call below, which is inside the same try.
							m_syncObject = (Forest.Common.ISynchronizator)Activator.GetObject(typeof(Forest.Common.ISynchronizator), String.Format("tcp://{0}:{1}/Synchronizator", KontekstKontrolera.SynchronizatorUstawienia.Adres, KontekstKontrolera.SynchronizatorUstawienia.Port));
							if (KontekstKontrolera.BiezacySklep != null)
							{
								m_syncObject.Start(KontekstKontrolera.BiezacySklep.DbUstawienia, KontekstKontrolera.GTUstawienia, KontekstKontrolera.BiezacySklep.Guid);
							}
						}
						catch (Exception exc)
						{
							// A service that cannot be connected to is stopped again, and the
							// method waits until it reports Stopped, so it is not left running
							// without this controller.
							m_serviceController.Stop();
							while (m_serviceController.Status != ServiceControllerStatus.Stopped)
							{
								m_serviceController.Refresh();
								Thread.Sleep(100);
							}
							throw new Exception(
									String.Format("Nie udało się połączyć z usługą {0} na komputerze {1} na porcie {2}.\n\n{3}"
									, SERVICEDISPLAYNAME
									, KontekstKontrolera.SynchronizatorUstawienia.Adres
									, KontekstKontrolera.SynchronizatorUstawienia.Port
									, exc.Message)
							);
						}

						m_info = string.Empty;
						// Set last, so uruchomiony is reached only after every step succeeded.
						m_status = StatusEnum.uruchomiony;
					}
					catch (Exception exc)
					{
						// On any failure m_status stays uruchamiany. The next monitor pass
						// corrects it to zatrzymany or odłączony from the service's real state.
						m_syncObject = null;
						m_info = exc.Message;
						throw;
					}
					finally
					{
						m_inicjalizowany = false;
						if (impersonated)
						{
							ImpersonationUtil.UnImpersonate();
						}
					}
				}
			}
		}
		/// <summary>
		/// Zwraca listę zadań. Nie inicjuje usługi.
		/// </summary>
		public List<Forest.Synchronizacja.Wspolne.SyncHarmonogram> ZwrocListeZadan()
		{
			List<Forest.Synchronizacja.Wspolne.SyncHarmonogram> lista = null;
			lock (m_lockObject)
			{
				// Reads from the database unless connected. The code after the lock uses
				// BiezacySklep.DbUstawienia, so a current shop must be set.
				if (m_status != KontrolerUslugi.StatusEnum.uruchomiony)
				{
                    lista = Synchronizator.Kontroler.DB.DBReader.F_zwrocDBReader().Synchronizacja_Zadanie_ZwrocListe(KontekstKontrolera.BiezacySklep);
				}
				else
				{
					lista = m_syncObject.ZwrocListeZadan();
				}
			}
            int numerWersji = NumerWersji.Id_Wersja_1_09;
			Forest.Licencje.AbstrakcyjnyManagerLicencji.UstawBlokadeLicencji(KontekstKontrolera.BiezacySklep.DbUstawienia.ConnectionString, typeof(SyncHarmonogram), numerWersji, "Zlecajacy");
			SyncHarmonogram.PokazHasloZlecajacego(KontekstKontrolera.GTUstawienia.RodzajSystemuZewnetrznego == SystemZewnetrzny.Nexo);
			return lista;
		}

		/// <summary>
		/// Deletes through the service when connected, otherwise from the database. Errors are
		/// wrapped the same way as in ModyfikujZadanie.
		/// </summary>
		public void UsunZadanie(int zadanieId)
		{
			lock (m_lockObject)
			{
				try
				{
					if (m_status == StatusEnum.uruchomiony)
					{
						m_syncObject.UsunZadanie(zadanieId);
					}
					else
					{
                        Synchronizator.Kontroler.DB.DBReader.F_zwrocDBReader().Synchronizacja_Zadanie_Usun(KontekstKontrolera.BiezacySklep, zadanieId);
					}
				}
				catch (Exception exc)
				{
					throw new Exception("Wystąpił błąd przy poprawianiu zadania: " + exc.Message, exc);
				}
			}
		}


        public void PrzerwijWykonywanieZadania(int zadanieId)
        {
            lock (m_lockObject)
            {
                // Only uruchomiony forwards the call; each other state throws its own message. For
                // example, during a start the caller is told to retry.
                switch (m_status)
                {
                    case KontrolerUslugi.StatusEnum.odłączony:
                        throw new Exception("Brak połaczenia z serwerem synchronizacji.");
                    case KontrolerUslugi.StatusEnum.podłączany:
                        throw new Exception("Trwa nawiązywanie połączenia z serwerem synchronizacji, spróbuj za chwilę.");
                    case KontrolerUslugi.StatusEnum.uruchamiany:
                        throw new Exception("Trwa uruchamianie serwera synchronizacji, spróbuj za chwilę.");
                    case KontrolerUslugi.StatusEnum.zatrzymany:
                        throw new Exception("Serwer synchronizacji jest zatrzymany.");
                    case KontrolerUslugi.StatusEnum.zatrzymywany:
                        throw new Exception("Trwa zatrzymywanie serwera synchronizacji. Uruchom serwer i spróbuj ponownie.");
                    case KontrolerUslugi.StatusEnum.uruchomiony:
                        m_syncObject.PrzerwijWykonywanieZadania(zadanieId);
                        break;
                    default:
                        break;
                }
            }
        }

        public void UruchomZadanieRecznie(int zadanieId)
        {
            lock (m_lockObject)
            {
                switch (m_status)
                {
                    case KontrolerUslugi.StatusEnum.odłączony:
                        throw new Exception("Brak połaczenia z serwerem synchronizacji.");
                    case KontrolerUslugi.StatusEnum.podłączany:
                        throw new Exception("Trwa nawiązywanie połączenia z serwerem synchronizacji, spróbuj za chwilę.");
                    case KontrolerUslugi.StatusEnum.uruchamiany:
                        throw new Exception("Trwa uruchamianie serwera synchronizacji, spróbuj za chwilę.");
                    case KontrolerUslugi.StatusEnum.zatrzymany:
                        throw new Exception("Serwer synchronizacji jest zatrzymany.");
                    case KontrolerUslugi.StatusEnum.zatrzymywany:
                        throw new Exception("Trwa zatrzymywanie serwera synchronizacji. Uruchom serwer i spróbuj ponownie.");
                    case KontrolerUslugi.StatusEnum.uruchomiony:
                        // The same state check as PrzerwijWykonywanieZadania, with false passed as
                        // the second remote argument.
                        m_syncObject.UruchomZadanieRecznie(zadanieId,false);
                        break;
                    default:
                        break;
                }
            }
        }


	    /// <summary>
	    /// Runs the connect on a thread-pool thread. When async is false, the caller blocks on the
	    /// event and gets the worker's exception rethrown. When async is true, errors are dropped.
	    /// </summary>
	    public void F_KontrolujUsluge(Forest.Common.DB.SyncUstawienia usluga, bool async)
		{
			AutoResetEvent ae = new AutoResetEvent(false);
			Exception exc = null;
			ThreadPool.QueueUserWorkItem(delegate(object e)
			{
				lock (m_lockZmianaStanu)
				{
					m_status = StatusEnum.podłączany;
					m_info = String.Empty;
					m_podlaczany = true;
					// The previous controller is dropped first, so a failure anywhere below leaves
					// none.
					m_serviceController = null;
					bool impersonated = false;
					bool bezMenedzeraUslug = false;
					try
					{
						if (!usluga.AreCorrect)
						{
							throw new Exception("Niepoprawne parametry połączenia z serwerem synchronizacji.");
						}

						if (usluga.Zaawansowane)
						{
							impersonated = ImpersonationUtil.Impersonate(usluga.Uzytkownik, usluga.Haslo, usluga.Domena);
							if (!impersonated)
								throw new Exception("Brak uprawnień do dostępu do kontrolera usług na komputerze " + usluga.Adres);
						}
						try
						{
							// Lists every service on the target computer and keeps the one whose
							// ServiceName matches. The others are disposed because only the kept
							// one is used.
							ServiceController[] kontroleryUslug =
							ServiceController.GetServices(usluga.Adres);
							foreach (ServiceController sc in kontroleryUslug)
							{
								if (sc.ServiceName.Equals(SERVICENAME))
								{
									m_serviceController = sc;
								}
							}
							foreach (ServiceController sc in kontroleryUslug)
							{
								if (!object.ReferenceEquals(sc, m_serviceController))
									sc.Dispose();
							}
						}
						catch (NotImplementedException)
						{
							// Mono has no service control manager: the service's remoting object below tells whether it runs.
							bezMenedzeraUslug = true;
						}
						catch (Exception  exc1)
						{
							// Any other failure while listing services is reported as missing
							// rights on that computer.
							throw new Exception(String.Format("Brak uprawnień do dostępu do kontrolera usług na komputerze {0}. Błąd: {1}", usluga.Adres, exc1.Message));
						}
						if (m_serviceController == null && !bezMenedzeraUslug)
						{
							throw new Exception(String.Format("Nie znaleziono usługi {0} na komputerze {1}.", SERVICEDISPLAYNAME, usluga.Adres));
						}
						m_serviceController?.Refresh();
						// Without a service manager, the service is assumed to be running and the
						// remote object decides.
						if (bezMenedzeraUslug || m_serviceController.Status == ServiceControllerStatus.Running)
						{
							try
							{
								m_syncObject = (Forest.Common.ISynchronizator)Activator.GetObject(typeof(Forest.Common.ISynchronizator), String.Format("tcp://{0}:{1}/Synchronizator", usluga.Adres, usluga.Port));
								// The service receives no shop settings here, only GTUstawienia; a
								// shop is supplied later by F_przelaczBaze.
								m_syncObject.Start(null, KontekstKontrolera.GTUstawienia, null);
							}
							catch (Exception exc2)
							{
								throw new Exception(String.Format("Nie udało się połączyć z usługą {0} na komputerze {1} na porcie {2}.\n\n{3}", SERVICEDISPLAYNAME, usluga.Adres, usluga.Port, exc2.Message));
							}
							// A service that answers false here is refused, and the error tells
							// the user to change the controller setting.
							if (!m_syncObject.DzialaWModeluCentralnym())
							{
								throw new Exception(String.Format("Program Menedżer synchronizacji nie może wystartować, ponieważ istnieje uruchomiona usługa {0} na komputerze {1}, która jest pod kontrolą aplikacji Zarządzanie. Aby uruchomić Menedżera Synchronizacji, należy w programie 'Zarządzanie' zatrzymać usługę synchronizacji (Synchronizacja -> Status usługi) oraz ustawić kontroler synchronizacji w Administracja -> System na Menedżer.", SERVICEDISPLAYNAME, usluga.Adres));
							}
							m_status = StatusEnum.uruchomiony;
						}
						else
						{
							m_status = StatusEnum.zatrzymany;
						}
						m_info = String.Empty;
					}
					catch (Exception exc3)
					{
						// Status is left as podłączany. Because controller and proxy are both
						// null, the next monitor pass sets odłączony.
						m_info = string.Empty;
						m_serviceController = null;
						m_syncObject = null;
						if (!async)
						{
							exc = exc3;
						}
					}
					finally
					{
						m_podlaczany = false;
						if (impersonated)
						{
							ImpersonationUtil.UnImpersonate();
						}
						// Signalled in finally, so a synchronous caller is released on every path.
						ae.Set();
					}
				}
			});
			if (!async)
			{
				ae.WaitOne();
				if (exc != null)
					throw exc;
			}
		}


		/// <summary>
		/// Unlike the task-list methods, this one has no database fallback: it throws unless
		/// connected.
		/// </summary>
		public Forest.Synchronizacja.Wspolne.SyncRaport ZwrocStanZadania(int zadanieId)
		{
			lock (m_lockObject)
			{
				if (m_status != KontrolerUslugi.StatusEnum.uruchomiony)
				{
					throw new Exception("Brak połaczenia z serwerem synchronizacji");
				}
				return m_syncObject.ZwrocStanZadania(zadanieId);
			}
		}
		public void ModyfikujDefinicjeSynchronizacji(Forest.Synchronizacja.Wspolne.SyncDefinicja definicja)
		{
			lock (m_lockObject)
			{
				try
				{
					if (m_status == StatusEnum.uruchomiony)
					{
						m_syncObject.ModyfikujDefinicjeSynchronizacji(definicja);
					}
					else
					{
                        Synchronizator.Kontroler.DB.DBReader.F_zwrocDBReader().F_modyfikujDefinicjeSynchronizacji(KontekstKontrolera.BiezacySklep, definicja);
					}
					// Runs on both paths after a successful save, recording the current Magazyn as
					// the old value.
					definicja.UstawStaryMagazyn(definicja.Magazyn);
				}
				catch (Exception exc)
				{
					throw new Exception("Wystąpił błąd przy poprawianiu parametrów synchronizacji: " + exc.Message, exc);
				}
			}
		}

		public Forest.Synchronizacja.Wspolne.SyncDefinicja ZwrocDefinicjeSynchronizacji()
		{
			SyncDefinicja def = null;
			lock (m_lockObject)
			{
				if (m_status != KontrolerUslugi.StatusEnum.uruchomiony)
				{
                    def = Synchronizator.Kontroler.DB.DBReader.F_zwrocDBReader().F_zwrocParametrySynchronizacji(KontekstKontrolera.BiezacySklep);
				}
				else
				{
					def = m_syncObject.ZwrocDefinicjeSynchronizacji();
				}
			}
			// Visibility and the old Magazyn are set on the definition whichever source it came
			// from. BiezacySklep must be non-null for the licence call.
			def.UstawWidocznosc();
			def.UstawStaryMagazyn(def.Magazyn);
			int numerWersji = NumerWersji.Id_Wersja_1_09;
            Forest.Licencje.AbstrakcyjnyManagerLicencji.UstawBlokadeLicencji(KontekstKontrolera.BiezacySklep.DbUstawienia.ConnectionString, typeof(SyncDefinicja.UstawieniaSprzedazy), numerWersji, "OpcjeGrupowania");
			return def;
		}

		/// <summary>
		/// Licences can only be fetched through a connected service; otherwise it throws with a
		/// hint about where to check the status.
		/// </summary>
		public InformacjeLicencyjneNavireo NavireoPobierzLicencje(Int32 liczbaLicencji)
		{
			lock (m_lockObject)
			{
				if (m_status != KontrolerUslugi.StatusEnum.uruchomiony)
				{
					throw new Exception("Brak połaczenia z usługą synchronizacji. Sprawdź status usługi w module \"Synchronizacja->Status usługi\".");
				}
				return m_syncObject.PobierzLicencjeZNavireo(liczbaLicencji);
			}
		}

        /// <summary>
        /// Returns an empty string unless the external system is SystemZewnetrzny.Nexo. In that
        /// case it returns the directory three levels above the launcher's binaries directory.
        /// </summary>
        private string PobierzKatalogDeploymentow(Forest.Common.DB.SystemZewnetrznyUstawienia ustSysZewn)
        {
            string deplDir = string.Empty;
            if (ustSysZewn.RodzajSystemuZewnetrznego == SystemZewnetrzny.Nexo)
            {
                DirectoryInfo di = new DirectoryInfo(
                    ExternalWorkflow.GetLaunchMessage("Nexo", ustSysZewn.ConnectionString).BinariesDirectory);
                // For example, a binaries directory of C:\r\a\b\c gives C:\r.
                deplDir = di.Parent.Parent.Parent.FullName;
            }
            return deplDir;
        }

		#endregion Methods
	}
}
