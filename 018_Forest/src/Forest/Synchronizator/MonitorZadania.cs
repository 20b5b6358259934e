/*
 * Runs one synchronisation schedule entry. It either waits on a background thread for each due
 * time of a cyclic task or starts a run when asked by hand. Every run gets a report row with
 * status Pracuje from UtworzNoweWystapienieZadania, then WykonajZadanie runs on its own STA
 * thread. That thread performs the steps switched on in the task, works out the overall status and
 * writes the report and task status back. The per-instance m_jestWykonywane flag (taken through
 * Rezerwuj) stops runs of one task from overlapping. The static lock and a database semaphore make
 * runs from every monitor, and from other services, happen one at a time.
 */
using Forest;
using Forest.Common.DB;
using Forest.Licencje;
using Forest.Synchronizacja.Wspolne;
using System;
using System.Reflection;
using System.Threading;

namespace Forest.Synchronizator
{
    internal class MonitorZadania
    {
        #region Zmienne lokalne

        /// <summary>
        /// Current task definition. OdswiezZadanie replaces it directly only when no cyclic thread
        /// is running; otherwise the monitor thread swaps it in from m_nowaWersja.
        /// </summary>
        private SyncHarmonogram m_zadanie;
        /// <summary>
        /// Pending definition handed from OdswiezZadanie to the running cyclic thread, which picks
        /// it up within one 5-second sleep. Null means nothing is pending.
        /// </summary>
        private SyncHarmonogram m_nowaWersja;
        private Synchronizacja m_synchronizator;
        private ForestDB m_forest;

        private SyncDefinicja m_definicja;

        /// <summary>
        /// Cyclic monitor thread. It stays null for inactive or non-cyclic tasks, which is why
        /// Koncz_i_czekaj checks it before joining.
        /// </summary>
        private Thread m_obslugaWatek;
        /// <summary>
        /// Thread currently or last running WykonajZadanie; Przerwij interrupts this thread.
        /// </summary>
        private Thread m_zadanieThread;

        /// <summary>
        /// Gate for UruchomRecznie. The constructor sets it at once for active non-cyclic tasks,
        /// but the monitor thread sets it only after Pomin finishes catching up. During catch-up a
        /// manual start is refused with the "try again" message.
        /// </summary>
        private bool m_recznieAktywne = false;

        /// <summary>
        /// Busy flag for this task, read and written only under m_lockObject. Rezerwuj sets it, and
        /// every exit path of a run or a failed report creation clears it.
        /// </summary>
        private bool m_jestWykonywane = false;
        private Object m_lockObject = new Object();
        /// <summary>
        /// Cooperative stop flag checked by the monitor loops. It does not stop a run that is
        /// already executing.
        /// </summary>
        private bool m_kontynuuj = true;

        /// <summary>
        /// Report of the current or last run. A starting thread writes it and the worker thread
        /// updates it while running, so ZwrocBiezacyRaport sees live status.
        /// </summary>
        SyncRaport m_raport;

        public SyncDefinicja DefinicjaSynchronizacji
        {
            get { return m_definicja; }
            set { m_definicja = value; }
        }

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger
                (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Name of the task holding the process-wide lock, read by waiting workers for their report
        /// text. It is null before any run and an empty string after one.
        /// </summary>
        static string nazwaBiezacegoZadania = null;
        /// <summary>
        /// Shared by all instances: a worker holds it for its whole run, so only one task in the
        /// process synchronises at a time.
        /// </summary>
        static Object m_synchronizacjaAktywnaLock = new Object();

        #endregion
        #region Konstruktory
        public MonitorZadania(SyncDefinicja definicja, SyncHarmonogram zadanie, Synchronizacja synchronizator, ForestDB forest, bool generujZalegle)
        {
            m_definicja = definicja;
            m_forest = forest;
            m_synchronizator = synchronizator;
            m_zadanie = zadanie;

            // An inactive task starts nothing and leaves m_recznieAktywne false, so UruchomRecznie
            // throws until OdswiezZadanie activates it.
            if (m_zadanie.Aktywny)
            {
                if (m_zadanie.Cykliczny)
                {
                    m_obslugaWatek = new Thread(MonitorujZadanieThread);
                    m_obslugaWatek.IsBackground = true;
                    // The bool is boxed into the thread's object parameter and decides whether
                    // Pomin writes a report row for each missed occurrence.
                    m_obslugaWatek.Start(generujZalegle);
                }
                else
                {
                    // Non-cyclic active tasks have no thread and are only ever run through
                    // UruchomRecznie.
                    m_recznieAktywne = true;
                }
            }
        }
        #endregion
        #region Metody wywoływane spoza sychrolizatora (ze strony F#)
        public void OdswiezZadanie(SyncHarmonogram zad)
        {
            // The gate follows the new Aktywny at once, even when the definition itself is swapped
            // in later by the monitor thread.
            m_recznieAktywne = zad.Aktywny;

            //Jeżeli zadanie jest cykliczne i włączone to nie aktualizujemy zmiennej od razu, wątek cykliczny sam zaktualizuje
            if (m_zadanie.Aktywny && m_zadanie.Cykliczny)
            {
                m_nowaWersja = zad;
            }
            //W przeciwnym wypadku włączamy lub wyłączamy zadanie
            else
            {
                m_zadanie = zad;
                m_nowaWersja = null;

                // Reached when the old definition had no running monitor. A newly cyclic active
                // task gets a fresh thread with false, so missed occurrences are skipped without
                // report rows.
                if (m_zadanie.Aktywny && m_zadanie.Cykliczny)
                {
                    m_obslugaWatek = new Thread(MonitorujZadanieThread);
                    m_obslugaWatek.IsBackground = true;
                    m_obslugaWatek.Start(false);
                }
            }
        }

        /// <summary>
        /// Sygnalizuje, że Monitor ma zostać zabity jak zakończy wykonywanie bieżącego zadania
        /// </summary>
        public void Koncz()
        {
            // The monitor notices this after at most one 5-second sleep or, if a run is in
            // progress, after that run ends.
            m_kontynuuj = false;
        }

        /// <summary>
        /// Sygnalizuje, że Monitor ma zostać zabity jak zakończy wykonywanie bieżącego zadania oraz
        /// czeka na jego zakończenie
        /// </summary>
        public void Koncz_i_czekaj()
        {
            m_kontynuuj = false;

            if(m_obslugaWatek != null)
            {
                // Join has no timeout: since the monitor joins its worker, this waits for any
                // running synchronisation plus up to one sleep interval.
                m_obslugaWatek.Join();
            }
        }

        public void UruchomRecznie(Boolean kreator)
        {
            // Checks run in order: the task must be active, then enabled by the gate, then not
            // already running. Each failure is logged and thrown to the caller.
            if (!m_zadanie.Aktywny)
            {
                String errorText = String.Format("Nie można uruchomić zadania {0}, ponieważ jest ono nieaktywne.",
                    m_zadanie.Nazwa);

                log.Warn(errorText);
                Log.Dopisz(errorText);
                throw new Exception(errorText);
            }

            if (m_recznieAktywne)
            {
                if (Rezerwuj())
                {
                    bool monitorUtworzony = false;

                    try
                    {
                        // False leaves Cykl.OstatnioCyklData untouched, so a manual run does not
                        // shift the cyclic schedule.
                        m_raport = UtworzNoweWystapienieZadania(false);
                        monitorUtworzony = true;
                    }
                    catch (Exception err)
                    {
                        m_raport = null;
                        string textError = string.Format("Błąd przy tworzeniu nowego wystąpienia " +
                            "zadania {0}: {1}. Zadanie nie zostało uruchomione.", m_zadanie.Nazwa, err.Message);
                        Log.Dopisz(textError);
                        log.Error(textError, err);

                        // The reservation taken by Rezerwuj must be released here, otherwise every
                        // later run of this task would be refused as in progress.
                        lock (m_lockObject)
                        {
                            m_jestWykonywane = false;
                        }

                        throw err;
                    }

                    if (monitorUtworzony)
                    {
                        // Unlike the cyclic path, the caller is not blocked: the method returns as
                        // soon as the worker starts, and kreator travels through the thread
                        // parameter.
                        m_zadanieThread = new Thread(WykonajZadanie);
                        m_zadanieThread.TrySetApartmentState(ApartmentState.STA);
                        m_zadanieThread.Start(kreator);
                    }
                }
                else
                {
                    string errorText = String.Format("Nie można uruchomić zadania {0}, ponieważ jest ono w trakcie wykonania.", m_zadanie.Nazwa);
                    log.Warn(errorText);
                    Log.Dopisz(errorText);
                    throw new Exception(errorText);
                }
            }
            else
            {
                string errorText = String.Format("Nie można uruchomić zadania {0}. spróbuj ponownie za chwilę.", m_zadanie.Nazwa);
                log.Warn(errorText);
                Log.Dopisz(errorText);
                throw new Exception(errorText);
            }
        }

        /// <summary>
        /// Przerywa wykonywanie bieżącego zadania
        /// </summary>
        public void Przerwij()
        {
            try
            {
                // Interrupt only takes effect when the worker blocks in a wait, sleep or join.
                // Join then gives it 10 seconds to finish before Abort is tried.
                m_zadanieThread.Interrupt();
                m_zadanieThread.Join(10000);

                if (m_zadanieThread.IsAlive)
                {
                    try
                    {
                        m_zadanieThread.Abort();
                    }
                    catch (Exception)
                    { }
                }
            }
            catch (Exception)
            { }
        }
        #endregion
        #region Funkcje pomocnicze

        /// <summary>
        /// Oznacza zadanie jako wykonywane, jeżeli nie jest już wykonywane
        /// </summary>
        private bool Rezerwuj()
        {
            // Test-and-set under the lock, so of two concurrent callers (monitor and manual start)
            // only one gets true.
            lock (m_lockObject)
            {
                if (m_jestWykonywane)
                {
                    return false;
                }

                m_jestWykonywane = true;
                return true;
            }
        }

        private void Pomin(Boolean generujZalegle)
        {
            Wynik w = new Wynik();

            // Skips every occurrence more than 30 seconds in the past. Due at 10:00:00 and checked
            // at 10:00:20, it is kept and runs at once; checked at 10:00:40, it is skipped.
            while (m_zadanie.NastepneWystapData.Value.AddSeconds(30) < System.DateTime.Now)
            {
                if (generujZalegle)
                {
                    try
                    {
                        // The missed occurrence is recorded with BrakStatusu and its own due date.
                        // A failure only logs, and the loop still advances.
                        SyncRaport nowyRaport = new SyncRaport(m_zadanie, SyncStatusEnum.BrakStatusu, m_zadanie.NastepneWystapData.Value, "Zadanie niewykonane - zaległe");
                        m_forest.Synchronizacja_Raport_Dodaj(nowyRaport, out w);
                    }
                    catch (Exception err)
                    {
                        Log.Dopisz(String.Format("Wystąpił błąd przy generowaniu wpisu o zaległym zadaniu {0}: {1}.",
                            m_zadanie.Nazwa, err.Message));
                        log.Error("Wystąpił błąd przy generowaniu wpisu o zaległym zadaniu " + m_zadanie.Nazwa, err);
                    }
                }

                // This assignment is the only step in the loop that can change NastepneWystapData,
                // so the loop advances through it one occurrence at a time.
                m_zadanie.Cykl.OstatnioCyklData = m_zadanie.NastepneWystapData;
            }

            try
            {
                // Saved once after the loop, even if nothing was skipped. Errors are logged and
                // not thrown, so the monitor carries on.
                m_forest.Synchronizacja_Zadanie_Modyfikuj(m_zadanie, out w);
            }
            catch (Exception err)
            {
                Log.Dopisz(String.Format("Wystąpił błąd przy modyfikacji czasu " +
                    "ostatniego wystapienia zadania {0}: {1}.", m_zadanie.Nazwa, err.Message));
                log.Error("Wystąpił błąd przy modyfikacji czasu ostatniego wystapienia zadania " + m_zadanie.Nazwa, err);
            }
        }
        /// <summary>
        /// Główne ciało wątku, sprawdza co jakiś czas, czy może uruchomić zadanie,
        /// jeżeli tak, tworzy nowy obiekt klasy Synchronizacja i uruchamia go w
        /// oddzielnym wątku i czeka na jego zakończenie
        /// </summary>
        private void MonitorujZadanieThread(object generujZalegle)
        {
            // Any exception escaping this block ends the monitor thread for good after logging,
            // for example the nullable date casts when a task has no next occurrence.
            try
            {                
                Pomin((Boolean)generujZalegle);

                // Manual runs are allowed only now, after the missed occurrences have been dealt
                // with.
                m_recznieAktywne = true;

                while (m_kontynuuj)
                {
                    System.DateTime dataWykonania = (System.DateTime)m_zadanie.NastepneWystapData;

                    // Polls every 5 seconds. An occurrence due at 10:00:02 is seen at the first
                    // wake-up at or after it, so a run can start up to 5 seconds late.
                    while(m_kontynuuj && System.DateTime.Now < dataWykonania)
                    {
                        Thread.Sleep(5000);

                        //jeżeli jest nowa wersja zadania to sprawdzamy czy nadal jest cykliczne,
                        //jeżeli tak, to ustawiamy nową wersję i pomijamy zaległe wystąpienia
                        if (m_nowaWersja != null)
                        {
                            // The only place the cyclic path adopts a new definition, keeping the
                            // swap on the monitor thread between runs.
                            m_zadanie = m_nowaWersja;
                            m_nowaWersja = null;

                            if (m_zadanie.Aktywny && m_zadanie.Cykliczny)
                            {
                                // Missed occurrences of the new version are dropped without report
                                // rows, and the wait restarts with its next due date.
                                Pomin(false);

                                dataWykonania = (System.DateTime)m_zadanie.NastepneWystapData;
                            }
                            else
                            {
                                // Leaving ends this monitor. m_zadanie is now not cyclic and
                                // active, so a later OdswiezZadanie that re-enables it starts a
                                // new thread.
                                return;
                            }
                        }
                    }

                    //Sprawdzamy, czy nie wykonuje wtedy jakiegoś zadania
                    if (Rezerwuj())
                    {
                        bool monitorUtworzony = false;

                        try
                        {
                            // True also stamps Cykl.OstatnioCyklData with the start time, so the
                            // schedule counts from this run.
                            m_raport = UtworzNoweWystapienieZadania(true);
                            monitorUtworzony = true;
                        }
                        catch (Exception err)
                        {
                            m_raport = null;
                            string textError = string.Format("Błąd przy tworzeniu nowego wystąpienia " + 
                                "zadania {0}: {1}. Zadanie nie zostało uruchomione.", m_zadanie.Nazwa, err.Message);
                            Log.Dopisz(textError);
                            log.Error(textError, err);

                            lock (m_lockObject)
                            {
                                m_jestWykonywane = false;
                            }
                        }

                        if (monitorUtworzony)
                        {
                            m_zadanieThread = new Thread(WykonajZadanie);
                            m_zadanieThread.TrySetApartmentState(ApartmentState.STA);
                            m_zadanieThread.Start(false);
                            // The monitor blocks until the run ends, so cyclic runs of one task
                            // never overlap.
                            m_zadanieThread.Join();
                        }
                    }

                    //Przeliczamy kolejny termin wykonania zadania, pomijając terminy, które już minęły
                    while (m_zadanie.NastepneWystapData.Value < System.DateTime.Now)
                    {
                        m_zadanie.Cykl.OstatnioCyklData = m_zadanie.NastepneWystapData.Value;
                    }
                }
            }
            catch (Exception err)
            {
                string txtErr = String.Format("Błąd monitora zadania {0}: {1}. Monitor został wyłączony.", 
                    m_zadanie.Nazwa, err.Message);
                log.Error(txtErr, err);
                Log.Dopisz(txtErr);
            }
        }

        /// <summary>
        /// Odpowiada za wykonywanie pojedynczego zadania, tworzy raport z pracy jakie daje w efekcie
        /// pojedyncze wykonanie zadania i zapisuje go w bazie danych
        /// </summary>
        private void WykonajZadanie(object kreator)
        {
            #region Blokada synchronizacji

            // MinValue marks "did not wait"; otherwise this holds the total time spent waiting on
            // the process lock and the database semaphore.
            TimeSpan czekaniePrzedWykonaniem = TimeSpan.MinValue;
            string poprzednieZadanie = null;

            bool blokadaUzyskana = false;
            try
            {
                // A no-wait attempt first, so the name of the task holding the lock can be
                // captured and shown in the report while blocking.
                if (!Monitor.TryEnter(m_synchronizacjaAktywnaLock))
                {
                    var czasStartu = DateTime.Now;
                    poprzednieZadanie = nazwaBiezacegoZadania;
                    m_raport.Info = "Trwa oczekiwanie na zakończenie zadania " + nazwaBiezacegoZadania;

                    // Blocks with no timeout. A Przerwij during this wait raises
                    // ThreadInterruptedException, which the catch below turns into
                    // ZatrzymanaReczineBlad.
                    Monitor.Enter(m_synchronizacjaAktywnaLock);

                    m_raport.Info = String.Empty;
                    czekaniePrzedWykonaniem = DateTime.Now - czasStartu;
                }
                // Set only after the lock is held, so the catch below releases the lock only when
                // it owns it.
                blokadaUzyskana = true;


                var czyTrwaSynchronizacjaZInnejUslugi = m_forest.F_czySemaforSynchronizacjiUstawiony();
                if (czyTrwaSynchronizacjaZInnejUslugi)
                {
                    var czasStartu = DateTime.Now;
                    m_raport.Info = "Trwa oczekiwanie na zakończenie zadań synchronizacji z innych usług w sieci.";

                    // Polls every 20 ms for at most 120 seconds. If the other service still holds
                    // the semaphore after that, the run proceeds anyway and sets the semaphore
                    // itself.
                    while (czyTrwaSynchronizacjaZInnejUslugi && DateTime.Now < czasStartu.AddSeconds(120))
                    {
                        System.Threading.Thread.Sleep(20);
                        czyTrwaSynchronizacjaZInnejUslugi = m_forest.F_czySemaforSynchronizacjiUstawiony();
                    }

                    m_raport.Info = String.Empty;
                    // Adds to any lock wait. For example, 90 seconds on the lock plus 30 seconds
                    // here gives 2 minutes.
                    czekaniePrzedWykonaniem = czekaniePrzedWykonaniem > TimeSpan.MinValue ? czekaniePrzedWykonaniem + (DateTime.Now - czasStartu) : DateTime.Now - czasStartu;
                }
                // Cleared again in the finally below once work ends.
                m_forest.F_ustawSemaforSynchronizacji();
            }
            catch (Exception err)
            {
                string txtErr = String.Format("Zadanie {0} nie zostało uruchomione: {1}.", m_zadanie.Nazwa, err.Message);
                log.Error(txtErr, err);
                Log.Dopisz(txtErr);

                // A failure before any work: the report and task status are saved, database errors
                // here are ignored, and the busy flag and lock are released. The return skips the
                // later finally, which belongs only to the work block.
                m_raport.Status = err is ThreadInterruptedException ? SyncStatusEnum.ZatrzymanaReczineBlad : SyncStatusEnum.ZakonczonaBledem;
                m_raport.Info = err.Message;
                m_zadanie.StatusOstatnio = m_raport.Status;
                try
                {
                    m_forest.Synchronizacja_Raport_Popraw(m_raport);
                    Wynik wynikZadania;
                    m_forest.Synchronizacja_Zadanie_Modyfikuj(m_zadanie, out wynikZadania);
                }
                catch (Exception)
                { }

                lock (m_lockObject)
                {
                    m_jestWykonywane = false;
                }

                if (blokadaUzyskana)
                {
                    Monitor.Exit(m_synchronizacjaAktywnaLock);
                }
                return;
            }
            #endregion
            // Published only after both locks are held, so workers queued behind this one can name
            // it in their reports.
            nazwaBiezacegoZadania = this.m_zadanie.Nazwa;

            #region Kod właściwój parocy
            try
            {
                // Thrown into the generic catch below, so a demo database ends the run as
                // ZakonczonaBledem.
                if (m_forest.JestDemo())
                {
                    String txtError = "Nie można wykonać synchronizacji podczas pracy z baza danych demo.";
                    log.Info(txtError);
                    Log.Dopisz(txtError);
                    throw new Exception(txtError);
                }

                // The licence check happens before any synchronisation step; an exception from it
                // ends the run in the generic catch.
                SprawdzMozliwoscSynchronizacji();

                string txtInfo = "Rozpoczęto wykonywanie zadania " + m_zadanie.Nazwa;
                log.Info(txtInfo);
                Log.Dopisz(txtInfo);

                // Steps run in this fixed order, each only when its task flag is set, and each
                // records its own area status in m_raport. An exception from any step skips the
                // remaining ones.
                if (m_zadanie.DanePodmiotu)
                    m_synchronizator.F_synchronizujDaneSklepu(m_definicja, m_raport);

                if (m_zadanie.Slowniki)
                {
                    m_synchronizator.F_synchronizujSlowniki(m_raport);
                    Wynik w;
                    // Sync settings are reloaded right after dictionaries, before the later steps;
                    // the returned Wynik is not inspected.
                    m_forest.F_pobierzUstawieniaSynchro(m_definicja, out w);
                }

                if (m_zadanie.Towary)
                    m_synchronizator.F_syncTowary(m_definicja, m_raport);

                if (m_zadanie.Kontrahenci)
                    m_synchronizator.SynchronizujKontrahentow(m_definicja, m_raport);

                // The kreator argument from the starting thread affects only receipts and, below,
                // stock levelling after external stock levels are fetched.
                if (m_zadanie.PrzyjeciaTowaru)
                    m_synchronizator.SynchronizujPrzyjecia(m_definicja, m_raport, (bool)kreator);

                if (m_zadanie.EksportujParagony)
                    m_synchronizator.SynchronizujParagony(m_definicja, m_raport);

                if (m_zadanie.EksportujFaktury)
                    m_synchronizator.SynchronizujFaktury(m_definicja, m_raport);

                if (m_zadanie.EksportujFakturyDetaliczne)
                    m_synchronizator.SynchronizujFakturyDetaliczne(m_definicja, m_raport);

                if (m_zadanie.EksportujFakturyUproszczone)
                    m_synchronizator.SynchronizujFakturyUproszczone(m_definicja, m_raport);

                if (m_zadanie.EksportujZwroty)
                    m_synchronizator.SynchronizujZwroty(m_definicja, m_raport);

                if (m_zadanie.Uzytkownicy)
                    m_synchronizator.F_synchronizujUzytkownikow(m_raport);

                if (m_zadanie.Cenniki)
                    m_synchronizator.F_synchronizujCenniki(m_definicja, m_raport);

                if (m_zadanie.Inwentaryzacja)
                    m_synchronizator.SynchronizujInwentaryzacje(m_definicja, m_raport);

                if (m_zadanie.Przesort)
                    m_synchronizator.SynchronizujPrzesorty(m_definicja, m_raport);

                if (m_zadanie.Zwroty)
                    m_synchronizator.F_pobierzDokumentyKorygujace(m_definicja, m_raport);

                if (m_zadanie.StanyMagazynowe)
                {
                    m_synchronizator.F_pobierzStanMagZewn(m_definicja, m_raport);

                    if ((bool)kreator)
                    {
                        m_forest.WyrownajStany(m_raport);
                    }
                }

                if (m_zadanie.InneStanyMagazynowe)
                    m_synchronizator.SynchronizujStanTowarow(m_zadanie.KontenerMagazynow,m_definicja, m_raport);

                if (m_zadanie.EksportujDokumentyKasowe)
                    m_synchronizator.F_synchronizujDokumentyKasowe(m_definicja, m_raport);

                // The run counts as Zakonczona only if every listed area is Nieuruchomiona or
                // Zakonczona. Any other value, such as ZakonczonaBledem or a leftover Pracuje,
                // makes the whole run ZakonczonaBledem.
                m_raport.Status = (m_raport.DanePodmiotu == SyncStatusEnum.Nieuruchomiona || m_raport.DanePodmiotu == SyncStatusEnum.Zakonczona)
                    && (m_raport.Slowniki == SyncStatusEnum.Nieuruchomiona || m_raport.Slowniki == SyncStatusEnum.Zakonczona)
                    && (m_raport.Towary == SyncStatusEnum.Nieuruchomiona || m_raport.Towary == SyncStatusEnum.Zakonczona)
                    && (m_raport.Kontrahenci == SyncStatusEnum.Nieuruchomiona || m_raport.Kontrahenci == SyncStatusEnum.Zakonczona)
                    && (m_raport.PrzyjecieTowaru == SyncStatusEnum.Nieuruchomiona || m_raport.PrzyjecieTowaru == SyncStatusEnum.Zakonczona)
                    && (m_raport.EksportParagonow == SyncStatusEnum.Nieuruchomiona || m_raport.EksportParagonow == SyncStatusEnum.Zakonczona)
                    && (m_raport.EksportFaktur == SyncStatusEnum.Nieuruchomiona || m_raport.EksportFaktur == SyncStatusEnum.Zakonczona)
                    && (m_raport.EksportFakturDetalicznych == SyncStatusEnum.Nieuruchomiona || m_raport.EksportFakturDetalicznych == SyncStatusEnum.Zakonczona)
                    && (m_raport.EksportFakturUproszczonych == SyncStatusEnum.Nieuruchomiona || m_raport.EksportFakturUproszczonych == SyncStatusEnum.Zakonczona)
                    && (m_raport.Uzytkownicy == SyncStatusEnum.Nieuruchomiona || m_raport.Uzytkownicy == SyncStatusEnum.Zakonczona)
                    && (m_raport.Cenniki == SyncStatusEnum.Nieuruchomiona || m_raport.Cenniki == SyncStatusEnum.Zakonczona)
                    && (m_raport.Inwentaryzacja == SyncStatusEnum.Nieuruchomiona || m_raport.Inwentaryzacja == SyncStatusEnum.Zakonczona)
                    && (m_raport.Zwroty == SyncStatusEnum.Nieuruchomiona || m_raport.Zwroty == SyncStatusEnum.Zakonczona)
                    && (m_raport.EksportZwrotow == SyncStatusEnum.Nieuruchomiona || m_raport.EksportZwrotow == SyncStatusEnum.Zakonczona)
                    && (m_raport.ZewnStanyMag == SyncStatusEnum.Nieuruchomiona || m_raport.ZewnStanyMag == SyncStatusEnum.Zakonczona)
                    && (m_raport.DokumentyKasowe == SyncStatusEnum.Nieuruchomiona || m_raport.DokumentyKasowe == SyncStatusEnum.Zakonczona)
                    && (m_raport.InneStanyMag == SyncStatusEnum.Nieuruchomiona || m_raport.InneStanyMag == SyncStatusEnum.Zakonczona) ?
                        SyncStatusEnum.Zakonczona : SyncStatusEnum.ZakonczonaBledem;

                if (czekaniePrzedWykonaniem != TimeSpan.MinValue)
                {
                    // Minutes are truncated total minutes and seconds are the remainder: a
                    // 125-second wait gives 2 minutes 5 seconds. The generic text is used when no
                    // holder name was captured, such as when only the semaphore was waited on.
                    m_raport.Info = String.IsNullOrEmpty(poprzednieZadanie) ?
                        $"Zadanie zostało uruchomione później o {(int)czekaniePrzedWykonaniem.TotalMinutes} minut {czekaniePrzedWykonaniem.Seconds} sekund, gdyż czekało na zakończenie innych zadań." :
                        $"Zadanie zostało uruchomione później o {(int)czekaniePrzedWykonaniem.TotalMinutes} minut {czekaniePrzedWykonaniem.Seconds} sekund, gdyż czekało na zakończenie zadania {poprzednieZadanie}.";
                }

                // The end date is set only on this success path; the interrupted and failed paths
                // leave it unchanged.
                m_raport.DataZakonczenia = System.DateTime.Now;
                m_forest.Synchronizacja_Raport_Popraw(m_raport);

                string txtOK = "Ukończono wykonywanie zadania " + m_zadanie.Nazwa;
                log.Info(txtOK);
                Log.Dopisz(txtOK);
            }
            catch (ThreadInterruptedException e)
            {
                // Reached when Przerwij interrupts the worker during a blocking wait inside a
                // step. Per-area statuses are left as they were.
                m_raport.Status = SyncStatusEnum.ZatrzymanaReczineBlad;
                m_raport.Info = "Przerwane ręcznie";
                m_forest.Synchronizacja_Raport_Popraw(m_raport);

                string txtInfo = "Przerwano wykonywanie zadania " + m_zadanie.Nazwa;
                log.Info(txtInfo);
                Log.Dopisz(txtInfo);
            }
            catch (ThreadAbortException e)
            {
                // Reached through Przerwij's Abort. The runtime rethrows ThreadAbortException
                // after this block, but the finally below still runs first.
                m_raport.Status = SyncStatusEnum.ZatrzymanaReczineBlad;
                m_raport.Info = "Przerwane ręcznie";
                m_forest.Synchronizacja_Raport_Popraw(m_raport);

                string txtInfo = "Przerwano wykonywanie zadania " + m_zadanie.Nazwa;
                log.Info(txtInfo);
                Log.Dopisz(txtInfo);
            }
            catch (Exception err)
            {
                // Areas still marked Pracuje are the ones cut short by the exception; each is
                // flipped to ZakonczonaBledem and saved before the overall status is.
                if (m_raport.Kontrahenci == SyncStatusEnum.Pracuje)
                {
                    m_raport.Kontrahenci = SyncStatusEnum.ZakonczonaBledem;
                    m_forest.Synchronizacja_Raport_Popraw(m_raport);
                }

                if (m_raport.Slowniki == SyncStatusEnum.Pracuje)
                {
                    m_raport.Slowniki = SyncStatusEnum.ZakonczonaBledem;
                    m_forest.Synchronizacja_Raport_Popraw(m_raport);
                }

                if (m_raport.DanePodmiotu == SyncStatusEnum.Pracuje)
                {
                    m_raport.DanePodmiotu = SyncStatusEnum.ZakonczonaBledem;
                    m_forest.Synchronizacja_Raport_Popraw(m_raport);
                }

                if (m_raport.Towary == SyncStatusEnum.Pracuje)
                {
                    m_raport.Towary = SyncStatusEnum.ZakonczonaBledem;
                    m_forest.Synchronizacja_Raport_Popraw(m_raport);
                }

                if (m_raport.PrzyjecieTowaru == SyncStatusEnum.Pracuje)
                {
                    m_raport.PrzyjecieTowaru = SyncStatusEnum.ZakonczonaBledem;
                    m_forest.Synchronizacja_Raport_Popraw(m_raport);
                }

                if (m_raport.EksportParagonow == SyncStatusEnum.Pracuje)
                {
                    m_raport.EksportParagonow = SyncStatusEnum.ZakonczonaBledem;
                    m_forest.Synchronizacja_Raport_Popraw(m_raport);
                }

                if (m_raport.EksportFaktur == SyncStatusEnum.Pracuje)
                {
                    m_raport.EksportFaktur = SyncStatusEnum.ZakonczonaBledem;
                    m_forest.Synchronizacja_Raport_Popraw(m_raport);
                }

                if (m_raport.Uzytkownicy == SyncStatusEnum.Pracuje)
                {
                    m_raport.Uzytkownicy = SyncStatusEnum.ZakonczonaBledem;
                    m_forest.Synchronizacja_Raport_Popraw(m_raport);
                }

                if (m_raport.Cenniki == SyncStatusEnum.Pracuje)
                {
                    m_raport.Cenniki = SyncStatusEnum.ZakonczonaBledem;
                    m_forest.Synchronizacja_Raport_Popraw(m_raport);
                }

                if (m_raport.Inwentaryzacja == SyncStatusEnum.Pracuje)
                {
                    m_raport.Inwentaryzacja = SyncStatusEnum.ZakonczonaBledem;
                    m_forest.Synchronizacja_Raport_Popraw(m_raport);
                }

                if (m_raport.Zwroty == SyncStatusEnum.Pracuje)
                {
                    m_raport.Zwroty = SyncStatusEnum.ZakonczonaBledem;
                    m_forest.Synchronizacja_Raport_Popraw(m_raport);
                }

                if (m_raport.EksportZwrotow == SyncStatusEnum.Pracuje)
                {
                    m_raport.EksportZwrotow = SyncStatusEnum.ZakonczonaBledem;
                    m_forest.Synchronizacja_Raport_Popraw(m_raport);
                }

                if (m_raport.ZewnStanyMag == SyncStatusEnum.Pracuje)
                {
                    m_raport.ZewnStanyMag = SyncStatusEnum.ZakonczonaBledem;
                    m_forest.Synchronizacja_Raport_Popraw(m_raport);
                }

                if (m_raport.EksportFakturDetalicznych == SyncStatusEnum.Pracuje)
                {
                    m_raport.EksportFakturDetalicznych = SyncStatusEnum.ZakonczonaBledem;
                    m_forest.Synchronizacja_Raport_Popraw(m_raport);
                }

                if (m_raport.EksportFakturUproszczonych == SyncStatusEnum.Pracuje)
                {
                    m_raport.EksportFakturUproszczonych = SyncStatusEnum.ZakonczonaBledem;
                    m_forest.Synchronizacja_Raport_Popraw(m_raport);
                }

                if (m_raport.InneStanyMag == SyncStatusEnum.Pracuje)
                {
                    m_raport.InneStanyMag = SyncStatusEnum.ZakonczonaBledem;
                    m_forest.Synchronizacja_Raport_Popraw(m_raport);
                }

                Wynik wynik = new Wynik();

                m_raport.Status = SyncStatusEnum.ZakonczonaBledem;
                m_raport.Info = err.Message;
                m_forest.Synchronizacja_Raport_Popraw(m_raport);

                string txtErr = string.Format("Wystąpił błąd podczas wykonywania zadania {0}: {1}.",
                   m_zadanie.Nazwa, err.Message);
                log.Error(txtErr, err);
                Log.Dopisz(txtErr);
            }
            finally
            {
                // Runs after every outcome of the work block: the final status is copied to the
                // task and saved, with a failed save only logged.
                m_zadanie.StatusOstatnio = m_raport.Status;

                var wynik = new Forest.Common.DB.Wynik();
                m_forest.Synchronizacja_Zadanie_Modyfikuj(m_zadanie, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    string txtError = String.Format("Wystąpił błąd podczas ustawiania statusu ostatniego" +
                        " wykoania zadania {0}: {1}.", m_zadanie.Nazwa, wynik.PelnyOpis);

                    log.Error(txtError);
                    Log.Dopisz(txtError);
                }

                lock (m_lockObject)
                {
                    m_jestWykonywane = false;
                }

                nazwaBiezacegoZadania = string.Empty;
                // The semaphore is cleared before the lock is released. The next in-process worker
                // checks the semaphore right after getting the lock and would otherwise poll for
                // up to 120 seconds on this run's own semaphore.
                m_forest.F_wyczyscSemaforSynchronizacji();

                // Released on the same thread that entered it at the start of this method, as
                // Monitor requires.
                Monitor.Exit(m_synchronizacjaAktywnaLock);
            }

            #endregion

            lock (m_lockObject)
            {
                m_jestWykonywane = false;
            }
        }

        /// <summary>
        /// Tworzy raport dla pojedynczego uruchomienia zadania i zapisuje w tabeli synchronizacje w bazie,
        /// modyfikuje również czas ostatniego uruchomienia zadania
        /// </summary>
        private SyncRaport UtworzNoweWystapienieZadania(bool zaplanowane)
        {
            // Inserts a report with status Pracuje and the current time, keeping the database Id.
            // A database error throws, and callers then release their reservation.
            var raport = new SyncRaport(m_zadanie, SyncStatusEnum.Pracuje, System.DateTime.Now, null);

            var wynik = new Forest.Common.DB.Wynik();
            raport.Id = m_forest.Synchronizacja_Raport_Dodaj(raport, out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                string txtError = String.Format("Błąd przy tworzeniu nowego wystąpienia zadania {0}: {1}",
                    m_zadanie.Nazwa, wynik.PelnyOpis);

                log.Error(txtError);
                Log.Dopisz(txtError);
                throw new Exception(txtError);
            }


            // The task's last status and last date are taken from the new report, so the task
            // shows Pracuje while the run lasts.
            m_zadanie.StatusOstatnio = raport.Status;
            m_zadanie.OstatnioData = raport.DataSynchronizacji;

            // Only scheduled runs move the cycle base, so manual runs leave the next cyclic due
            // date alone.
            if (zaplanowane)
            {
                m_zadanie.Cykl.OstatnioCyklData = System.DateTime.Now;
            }

            m_forest.Synchronizacja_Zadanie_Modyfikuj(m_zadanie, out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                String txtError = String.Format("Błąd przy modyfikacji czasu ostatniego wykonania" +
                    " zadania {0}: {1}", m_zadanie.Nazwa, wynik.PelnyOpis);

                log.Error(txtError);
                Log.Dopisz(txtError);
                throw new Exception(txtError);
            }

            return raport;
        }

        #endregion
        #region Stare funkcje
        public void Zabij()
        {
            try
            {
                // Aborts only the monitor thread, not a running worker; any exception, including a
                // missing monitor thread, is swallowed.
                m_obslugaWatek.Abort();
            }
            catch(Exception)
            { }
        }
        #endregion

        public SyncRaport ZwrocBiezacyRaport()
        {
            // Null before the first run or after a failed report creation; otherwise it is the
            // live object the worker keeps updating.
            return m_raport;
        }

        /// <summary>
        /// Sprawdza czy nie ma żadnych problemów związanych z licencją przed wykonywaniem synchronizacji
        /// </summary>
        private void SprawdzMozliwoscSynchronizacji()
        {
            WynikSprawdzaniaMozliwosciSynchronizacji wynikSprawdzaniaMozliwosciSynchronizacji = null;
            Exception wystapionyWyjatek = null;

            // The check runs on a separate STA thread that this thread joins. Its result and any
            // exception come back through the captured locals.
            Thread sprawdzanieMozliwosci = new Thread(() =>
            {
                try
                {
                    wynikSprawdzaniaMozliwosciSynchronizacji = m_synchronizator.F_sprawdzMozliwoscSynchronizacji();
                }
                catch (Exception err)
                {
                    log.Error("Błąd podczas sprawdzania możliwości synchronizacji", err);
                    // A message containing this marker is replaced with a damaged-licence message
                    // before being handed back.
                    if (err.Message.Contains("fst__Forest"))
                    {
                        err = new Exception("Uszkodzone dane licencyjne. Nie można przeprowadzić synchronizacji.");
                    }
                    wystapionyWyjatek = err;
                }
            });


            sprawdzanieMozliwosci.TrySetApartmentState(ApartmentState.STA);
            sprawdzanieMozliwosci.Start();
            sprawdzanieMozliwosci.Join();

            if (wystapionyWyjatek != null)
            {
                // Rethrown on the worker thread, so it lands in WykonajZadanie's generic catch and
                // ends the run as ZakonczonaBledem.
                throw wystapionyWyjatek;
            }

            if (!wynikSprawdzaniaMozliwosciSynchronizacji.MoznaSynchronizowac)
            {
                // A refusal without an exception becomes an exception carrying the check's
                // Komentarz, with the same outcome.
                throw new Exception($"Nie można rozpocząć synchronizacji z powodu błędu licencji: {wynikSprawdzaniaMozliwosciSynchronizacji.Komentarz}");
            }
        }
    }
}
