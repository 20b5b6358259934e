/*
 * Runs the business side of a point-of-sale station: fiscal printing, product and price caching,
 * sign-in lookups, building and saving sale documents. Fiscal work goes through
 * ISerwerFiskalizacji. The class reserves the device, opens a task, and then either sends each
 * item as it is added (online mode) or sends the whole item list at the end (offline mode). It
 * polls the task state and translates it into the shared KontekstInstance. Most other methods pass
 * calls to one shared DBReader, and KolejkaDB writes items to the database in the background.
 * State shared between calls is held in fields: reservation and task ids, the active-printer flag,
 * cached product lists, price lists, users and permissions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Forest.Obiekty;
using System.Windows.Forms;
using System.ServiceProcess;
using Forest.BazaDanych;
using Forest.Presenter.Base;
using Forest.Fiskalizacja.Wspolne;
using Forest.Urzadzenia.ObiektyUstawien;
using Forest.Common.XML;
using System.Net;
using Forest.Fiskalizacja.Wspolne.StawkiVAT;
using System.Security.Principal;
using static Forest.Obiekty.Kontekst;
using Forest.Common.DB;
namespace Forest.LogikaBiznesowa
{
    /// <summary>
    /// One instance serves one station; its fields carry the fiscal session and caches across
    /// calls, so methods depend on earlier calls (F_inicjujFiskalizacje, forced product loads)
    /// having run on the same object.
    /// </summary>
    public class LogikaBiznesowa
    {
        private static readonly IDictionary<decimal, SymbolStawkiVAT> m_stawkiVAT = new Dictionary<decimal, SymbolStawkiVAT>();
        
        /// <summary>
        /// Backing field for IdZadania; -1 means no fiscal task is open, and
        /// F_ustawStanFiskalizacji sets it back to -1 once a task ends as Anulowany or
        /// Zafiskalizowany.
        /// </summary>
        private int m_idZadania = -1;
        /// <summary>
        /// Current fiscal task id on the fiscal server; each item sent online, every state poll and
        /// F_sprawdzStatusDrukarki use this id, so it must hold the task of the document being
        /// sold.
        /// </summary>
        private int IdZadania
        {
            get { return m_idZadania; }
            set { m_idZadania = value; }
        }
        /// <summary>
        /// Device reservation token from ZarezerwujUrzadzenie or PrzejmijRezerwacje; -1 means none,
        /// and those calls also return -1 on failure, which callers check before starting tasks.
        /// </summary>
        private int m_idRezerwacji = -1;
        /// <summary>
        /// Forms timer started only once a reservation or offline mode makes the printer usable;
        /// F_ponowWydrukFiskalny turns it off before reprinting.
        /// </summary>
        private Timer m_monitorFiskalizacji = new Timer();
        /// <summary>
        /// Gate for every fiscal operation: printing, item sending, drawer and reports return early
        /// while it is false. F_inicjujFiskalizacje clears it first and sets it only after a usable
        /// device is confirmed.
        /// </summary>
        private bool m_drukarkaAktywna = true;
        /// <summary>
        /// Same object as the state placed in KontekstInstance by F_ustawStanFiskalizacji, so
        /// writes here are visible in the context until the next state replaces both.
        /// </summary>
        private StanFiskalizacjiKlasa m_biezacyStanFiskalizacji = new StanFiskalizacjiKlasa();
        /// <summary>
        /// Connection to the fiscal server; null until F_inicjujFiskalizacje builds it and again
        /// after F_deaktywujFiskalizacje.
        /// </summary>
        private ISerwerFiskalizacji m_serwerFiskalizacji;
        /// <summary>
        /// Single database reader shared with KolejkaDB (passed in the constructor), so both use
        /// the same connection object.
        /// </summary>
        private DBReader m_dbReader = new DBReader();
        /// <summary>
        /// Cached product list, null until the first forced load; stock, code and name lookups
        /// iterate it directly.
        /// </summary>
        private List<Towar> m_listaTowarow = null;
        /// <summary>
        /// Time of the last forced product load; F_czyCennikiAktualne sends it to the database to
        /// ask whether price lists changed since then.
        /// </summary>
        private DateTime m_dataPobraniaCennika = DateTime.Now;
        /// <summary>
        /// Time of the last payment-form load, compared by F_czyFormyPlatnosciAktualne.
        /// </summary>
        private DateTime m_dataPobraniaFormPlatnosci = DateTime.Now;
        /// <summary>
        /// Main price list keyed by product id, holding the same Cena objects the products carried
        /// when loaded; null before loading and after F_czyCennikiAktualne finds prices stale.
        /// </summary>
        private SortedDictionary<int?, Cena> m_cennikGlowny = null;
        /// <summary>
        /// Cache of program price lists keyed by program id, limited in size by
        /// IloscBuforowanychCennikow.
        /// </summary>
        private SortedDictionary<int, SortedDictionary<int?, Cena>> m_cennikiProgramow = new SortedDictionary<int, SortedDictionary<int?, Cena>>();
        /// <summary>
        /// Load time of each cached program price list, used to find the oldest one to evict; it
        /// must stay in step with m_cennikiProgramow.
        /// </summary>
        private SortedDictionary<DateTime, int?> m_datyPobranCennikow = new SortedDictionary<DateTime, int?>();
        /// <summary>
        /// Permission names per login as read from the database, filled by F_czyJestUprawnienie.
        /// </summary>
        private SortedDictionary<string, List<string>> m_zbuforowaneUprawnienia = new SortedDictionary<string, List<string>>();
        /// <summary>
        /// Cached user list; all sign-in methods read it through F_zwrocListeUzytkownikow without
        /// forcing a reload.
        /// </summary>
        private List<Uzytkownik> m_zbuforowaniPracownicy = null;
        private Random m_random = new Random();
        /// <summary>
        /// Outcome of starting fiscal work: OK also covers stations with no fiscal printer
        /// configured.
        /// </summary>
        public enum StanSerwisuFiskalizacjiEnum
        {
            OK,
            Wylaczony,
            DrukarkaNieOdpowiada
        }
        /// <summary>
        /// Background queue that writes the current document and its items to the database.
        /// </summary>
        private KolejkaDB m_kolejkaDB;
        public LogikaBiznesowa()
        {
            // The queue gets this object and the shared reader; its BladKrytyczny event only
            // writes a log line, so queue failures are not shown to the user from here.
            m_kolejkaDB = new KolejkaDB(this, m_dbReader);
            m_kolejkaDB.BladKrytyczny += new KolejkaDB.BladKrytycznyDelegat(m_kolejkaDB_BladKrytyczny);
        }
        #region fiskalizacja

        /// <summary>
        /// Turns fiscal work off for this station without releasing the reservation or stopping the
        /// service; every later fiscal call returns early until the printer is made active again.
        /// </summary>
        public void F_wylaczFiskalizacje()
        {
            m_drukarkaAktywna = false;
            // NieDotyczy tells the rest of the station that fiscal state does not apply.
            KontekstInstance.StanFiskalizacji.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.NieDotyczy;
        }

        /// <summary>
        /// Sprawdza czy lokalny serwis fiskalny jest wystartowany I w razie potrzeby go startuje.
        /// UWAGA 1: nie sprawdza serwisów zainstalowanych na innych komputerze.
        /// UWAGA 2: nie sprawdza serwisu fiskalnego w roli Client'a, sprawdzane Serwis ma zastosowanie
        /// tylko dla serwisu fiskalnego w roli Serwer.
        /// </summary>
        private void F_uruchomUslugeFiskalnaLokalnie()
        {
            // Only a service running on this computer can be controlled; for any other host name
            // in the settings the method leaves the service alone.
            string adresSerwisu = Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.AdresSerwisu.AdresSieciowyKomputera;
            if (adresSerwisu != "localhost") return;

            // Serwis lokalny.
            string serviceName = "SerwisFiskalizacji";
            ServiceController service = null;
            // Lists all Windows services and keeps the one with the exact name, compared
            // case-sensitively.
            ServiceController[] services = System.ServiceProcess.ServiceController.GetServices();
            foreach (ServiceController item in services)
            {
                if (item.ServiceName.Equals(serviceName))
                    service = item; // service istnieje.
            }
            // Jezeli serwis ktory istnieje, startujemy go i czekamy na jego poprawne uruchomienie.
            if (service == null) return;

            // A service in any state other than Stopped (running, pending or paused) is left as it
            // is.
            if (service.Status == ServiceControllerStatus.Stopped)
            {
                // The service starts with a single argument, the string false. WaitForStatus
                // throws a timeout exception after 30 seconds, which F_inicjujFiskalizacje turns
                // into Wylaczony.
                service.Start(new string[] { "false" });
                service.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 30));
            }
        }

        /// <summary>
        /// Inicjuje połączenie z serwisem fiskalizacji, weryfikuje połączenie z drukarką i dokonuje rezerwacji urządzenia.
        /// </summary>
        public StanSerwisuFiskalizacjiEnum F_inicjujFiskalizacje()
        {
            // The printer stays inactive unless a later step succeeds, so a failed or partial
            // start leaves all fiscal calls disabled.
            m_drukarkaAktywna = false;
            m_monitorFiskalizacji.Tick += new EventHandler(m_monitorFiskalizacji_Tick);
            // The timer fires every second once enabled.
            m_monitorFiskalizacji.Interval = 1000;
            // When the presenter reports its data ready, the printer is reactivated if a
            // reservation is held.
            Kontekst.IPresenter.PresenterZainicjowanoDane +=new PresenterZainicjowanoDaneDelegat(IPresenter_PresenterZainicjowanoDane);
            // With no fiscal printer configured the station works without fiscal printing: the
            // result is OK but m_drukarkaAktywna stays false.
            if (Urzadzenia.Urzadzenia.DrukarkaFiskalna == null) return StanSerwisuFiskalizacjiEnum.OK;
            try
            {
                // The connection is built only once. After a failed device test the wrapper stays
                // assigned, so a repeat call skips this block and returns OK;
                // F_restartUslugiFiskalizacji clears it first so the whole sequence runs again.
                if (m_serwerFiskalizacji == null)
                {
                    // The local service must be running before the wrapper connects to the server
                    // address.
                    F_uruchomUslugeFiskalnaLokalnie();
                    m_serwerFiskalizacji = new SerwerFiskalizacjiWrapper(Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.AdresSerwisu.AdresSerweraFiskalizacji);

                    // Test połączenia
                    if (!m_serwerFiskalizacji.TestujUrzadzenie(Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.NazwaUrzadzenia))
                        return StanSerwisuFiskalizacjiEnum.DrukarkaNieOdpowiada;
                    // The protocol name reported by the server is stored in the printer settings;
                    // reprints and offline invoices check it against a fixed list of protocol
                    // names.
                    Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.Protokol = m_serwerFiskalizacji.ZwrocNazweProtokolu(Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.NazwaUrzadzenia);
                    // Rezerwacja połączenia
                    if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaOnLineSprzedazy)
                    {
                        // Online selling needs an exclusive reservation for this station,
                        // identified by its station id as text.
                        m_idRezerwacji = m_serwerFiskalizacji.ZarezerwujUrzadzenie(Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.NazwaUrzadzenia,
                            KontekstInstance.Stanowisko.StanowiskoId.ToString());
                        // A -1 token is handed to F_ustawStanFiskalizacji as
                        // UrzadzenieNiedostepne; unless its translated state is one of the
                        // early-return states there, that method tries PrzejmijRezerwacje to take
                        // the device over.
                        if (m_idRezerwacji == -1) F_ustawStanFiskalizacji(StanFiskalizacjiClass.UrzadzenieNiedostepne);
                        else
                        {
                            m_drukarkaAktywna = true;
                            m_monitorFiskalizacji.Enabled = true;
                        }
                    }
                    else
                    {
                        // Offline mode prints a whole document at once and needs no reservation,
                        // so the printer is active at once.
                        m_drukarkaAktywna = true;
                        m_monitorFiskalizacji.Enabled = true;
                    }
                }

                return StanSerwisuFiskalizacjiEnum.OK;
            }
            catch (Exception)
            {
                // Any failure (service start timeout, server unreachable) leaves the printer
                // inactive and reports Wylaczony; the wrapper may already be assigned at that
                // point.
                m_drukarkaAktywna = false;
                return StanSerwisuFiskalizacjiEnum.Wylaczony;
            }
        }

        /// <summary>
        /// Stops the local service and drops the connection so the next F_inicjujFiskalizacje
        /// reconnects; the reservation and task ids are not changed.
        /// </summary>
        private void F_deaktywujFiskalizacje()
        {
            if (Urzadzenia.Urzadzenia.DrukarkaFiskalna != null && m_serwerFiskalizacji != null)
            {
                F_wylaczUslugeFiskalizacjiLokalnie();
                m_serwerFiskalizacji = null;
            }
        }

        private void F_wylaczUslugeFiskalizacjiLokalnie()
        {
            // Jezeli nie jest zainstalowany serwis lokalnie - konczymy.
            string adresSerwisu = Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.AdresSerwisu.AdresSieciowyKomputera;
            // Only a service on this computer is stopped; a remote service keeps running for other
            // stations.
            if (adresSerwisu != "localhost") return;

            // Jezeli lokalny serwis fiskalny jest zainstalowany wylaczamy go.
            string serviceName = "SerwisFiskalizacji";
            ServiceController service = null;
            ServiceController[] services = System.ServiceProcess.ServiceController.GetServices();
            foreach (ServiceController item in services)
            {
                if (item.ServiceName.Equals(serviceName))
                    service = item; // service istnieje.
            }
            if (service == null) return;

            // Stops the service in any state except Stopped and waits up to 30 seconds; a timeout
            // exception reaches the caller.
            if (service.Status != ServiceControllerStatus.Stopped)
            {
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 30));
            }
        }

        void IPresenter_PresenterZainicjowanoDane()
        {
            // A reservation token of zero or more means the device is still held, so selling can
            // continue.
            if (m_idRezerwacji >= 0)
                m_drukarkaAktywna = true;
        }

        /// <summary>
        /// Sluzy do przetlumaczenia stanu fiskalizacji ze stanu w serwisie fiskalizacji do
        /// stanu w kontekscie stanowiska kasowego (powiazanie stanow miedzy serwisem fiskal i stanowiskiem)
        /// </summary>
        /// <param name="stan"></param>
        /// <returns></returns>
        private StanFiskalizacjiKlasa F_zwrocPrzetlumaczonyStanFiskalizacji(StanFiskalizacjiClass stan)
        {
            // The result starts as Zafiskalizowany with the server's description as the message; a
            // server state with no case below keeps that value.
            StanFiskalizacjiKlasa tlumaczonyStan = new StanFiskalizacjiKlasa();
            tlumaczonyStan.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Zafiskalizowany;
            tlumaczonyStan.Komunikat = stan.Opis;

            // Maps each server state to the station state of matching meaning. The names differ in
            // places: Oczekuje becomes OczekujeNaObsluge, Blad becomes BlednaFiskalizacja,
            // TestPolaczenia becomes PoprawneTestowe, UstawPoziomBlokujacy becomes
            // PoziomBlokujacyKasy. NieDotyczy, which F_fiskalizujDokument passes, has no case and
            // reaches the default.
            switch (stan.StanFiskalizacji)
            {
                case StanFiskalizacjiClass.StanFiskalizacjiEnum.Oczekuje:
                    tlumaczonyStan.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.OczekujeNaObsluge;
                    return tlumaczonyStan;
                case StanFiskalizacjiClass.StanFiskalizacjiEnum.Fiskalizowanie:
                    tlumaczonyStan.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.TrwaFiskalizacja;
                    return tlumaczonyStan;
                case StanFiskalizacjiClass.StanFiskalizacjiEnum.Zafiskalizowany:
                    tlumaczonyStan.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Zafiskalizowany;
                    return tlumaczonyStan;
                case StanFiskalizacjiClass.StanFiskalizacjiEnum.WymaganaInterwencja:
                    tlumaczonyStan.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.WymaganaInterwencja;
                    return tlumaczonyStan;
                case StanFiskalizacjiClass.StanFiskalizacjiEnum.Anulowany:
                    tlumaczonyStan.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Anulowany;
                    return tlumaczonyStan;
                case StanFiskalizacjiClass.StanFiskalizacjiEnum.Blad:
                    tlumaczonyStan.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.BlednaFiskalizacja;
                    return tlumaczonyStan;
                case StanFiskalizacjiClass.StanFiskalizacjiEnum.BrakDostepnychDrukarek:
                    tlumaczonyStan.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.BrakDostepnychDrukarek;
                    return tlumaczonyStan;
                case StanFiskalizacjiClass.StanFiskalizacjiEnum.TestPolaczenia:
                    tlumaczonyStan.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.PoprawneTestowe;
                    return tlumaczonyStan;
                case StanFiskalizacjiClass.StanFiskalizacjiEnum.BladTestPolaczenia:
                    tlumaczonyStan.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.BlednyTestowe;
                    return tlumaczonyStan;
                case StanFiskalizacjiClass.StanFiskalizacjiEnum.ZaDuzaKwotaWKasie:
                    tlumaczonyStan.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.ZaDuzaKwotaWKasie;
                    return tlumaczonyStan;
                case StanFiskalizacjiClass.StanFiskalizacjiEnum.UstawPoziomOstrzegajacy:
                    tlumaczonyStan.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.PoziomOstrzegajacyKasy;
                    return tlumaczonyStan;
                case StanFiskalizacjiClass.StanFiskalizacjiEnum.UstawPoziomBlokujacy:
                    tlumaczonyStan.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.PoziomBlokujacyKasy;
                    return tlumaczonyStan;
                case StanFiskalizacjiClass.StanFiskalizacjiEnum.Nieokreslony:
                    tlumaczonyStan.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Nieokreslony;
                    return tlumaczonyStan;
                case StanFiskalizacjiClass.StanFiskalizacjiEnum.CzekajNaZgode:
                    tlumaczonyStan.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.CzekajNaZgode;
                    return tlumaczonyStan;
                default:
                    return tlumaczonyStan; //moze nie poprawne
            };
        }

        /// <summary>
        /// Ustawiając stan fiskalizacji, musimy przetlumaczyc stan ze stanu serwisu fiskalizacji
        /// do stanu stanowiska sprzedazy.
        /// </summary>
        /// <param name="stan"></param>
        private void F_ustawStanFiskalizacji(StanFiskalizacjiClass stan)
        {
            // All server states pass through the translation above before anything else reads
            // them.
            StanFiskalizacjiKlasa tlumaczonyStan = F_zwrocPrzetlumaczonyStanFiskalizacji(stan);

            // The context and the local field receive the same object, so later changes through
            // either are seen by both.
            KontekstInstance.StanFiskalizacji = tlumaczonyStan;
            m_biezacyStanFiskalizacji = tlumaczonyStan;

            // Error, test, cash-level, consent and unknown states are only shown; they leave the
            // reservation and IdZadania as they are, so the open task can still be polled or
            // cancelled.
            if (tlumaczonyStan.StanFiskalizacji == StanFiskalizacjiKlasa.StanFiskalizacjiEnum.BlednaFiskalizacja ||
                tlumaczonyStan.StanFiskalizacji == StanFiskalizacjiKlasa.StanFiskalizacjiEnum.BlednyTestowe ||
                tlumaczonyStan.StanFiskalizacji == StanFiskalizacjiKlasa.StanFiskalizacjiEnum.PoprawneTestowe ||
                tlumaczonyStan.StanFiskalizacji == StanFiskalizacjiKlasa.StanFiskalizacjiEnum.PoziomOstrzegajacyKasy ||
                tlumaczonyStan.StanFiskalizacji == StanFiskalizacjiKlasa.StanFiskalizacjiEnum.ZaDuzaKwotaWKasie ||
                tlumaczonyStan.StanFiskalizacji == StanFiskalizacjiKlasa.StanFiskalizacjiEnum.CzekajNaZgode ||
                tlumaczonyStan.StanFiskalizacji == StanFiskalizacjiKlasa.StanFiskalizacjiEnum.PoziomBlokujacyKasy ||
                tlumaczonyStan.StanFiskalizacji == StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Nieokreslony)
            {
                return;
            }
            
            // A cancelled task ends the fiscal session: F_zwolnijFiskalizacje closes the task and,
            // in online mode, releases the reservation.
            if (tlumaczonyStan.StanFiskalizacji == StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Anulowany)
            {
                F_zwolnijFiskalizacje();
            }
            else if (stan == StanFiskalizacjiClass.UrzadzenieNiedostepne) // uzyskujemy dostep do drukarki
            {
                // The device is held by another station, so the reservation is taken over for this
                // station id.
                m_idRezerwacji = m_serwerFiskalizacji.PrzejmijRezerwacje(Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.NazwaUrzadzenia, 
                    KontekstInstance.Stanowisko.StanowiskoId.ToString());
                // If the takeover fails, the shared state object gets DrukarkaNiedostepna
                // directly; m_biezacyStanFiskalizacji changes too, since it is the same object.
                if (m_idRezerwacji == -1) KontekstInstance.StanFiskalizacji.StanFiskalizacji = 
                    StanFiskalizacjiKlasa.StanFiskalizacjiEnum.DrukarkaNiedostepna;
                else
                {
                    m_drukarkaAktywna = true;
                    m_monitorFiskalizacji.Enabled = true;
                }

            }
            else if (stan == StanFiskalizacjiClass.Anulowany)
            {
                // A finished or cancelled task is forgotten, so the next item or document opens a
                // new task.
                IdZadania = -1;
            }
            else if (stan == StanFiskalizacjiClass.Zafiskalizowany)
            {
                IdZadania = -1;
            }
           
        }

        // Otwiera szufladę na kasę, zwraca true jeśli nie było błędu w komunikacji z drukarką.
        public bool F_otworzSzuflade()
        {
            // Requires a connection and an active printer; otherwise returns false without
            // contacting the server.
            if (m_serwerFiskalizacji != null && m_drukarkaAktywna)
            {
                // Exceptions from the server are not caught here; true means the command was sent,
                // and the state refresh below may still show an error.
                m_serwerFiskalizacji.OtworzSzuflade(Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.NazwaUrzadzenia);
                F_sprawdzStatusDrukarki();
                return true;
            }
            return false;
        }

        private void m_monitorFiskalizacji_Tick(object sender, EventArgs e)
        {
        }
        public void F_wznowPetleFiskalizacji()
        {
            // Asks the server to resume its device loop; needs F_inicjujFiskalizacje to have built
            // the connection first.
            m_serwerFiskalizacji.WznowPetleUrzadzen();
        }
        public void F_usunZadaniaNiewykonane()
        {
            // Drops every queued job of the configured printer on the server.
            m_serwerFiskalizacji.WyczyscKolejkeUrzadzenia(Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.NazwaUrzadzenia);
        }
        private void F_zwolnijFiskalizacje()
        {
            // Runs only for an active printer. Errors are swallowed so that shutting down
            // (F_zwolnijZasoby) and cancelling still go on when the server is gone.
            if (Urzadzenia.Urzadzenia.DrukarkaFiskalna != null && m_drukarkaAktywna)
            {
                try
                {
                    // Closes the open task first, then gives up the reservation held in online
                    // mode, then refreshes the shown state.
                    if (IdZadania >= 0) m_serwerFiskalizacji.ZakonczFiskalizacje(IdZadania);
                    if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaOnLineSprzedazy)
                        if (m_idRezerwacji >= 0)
                            m_serwerFiskalizacji.ZwolnijUrzadzenie(m_idRezerwacji);
                    F_sprawdzStatusDrukarki();
                }
                catch(Exception)
                {
                }
            }
        }

        // Wykonuje raport dobowy w drukarce fiskalnej.
        public bool F_wykonajRaportDobowy()
        {
            // Requires a connection and an active printer; otherwise false.
            if (m_serwerFiskalizacji != null && m_drukarkaAktywna)
            {
                try
                {
                    // The report runs as a server task for this station; its id is kept locally
                    // and does not replace IdZadania.
                    int zadanieId = m_serwerFiskalizacji.WykonajRaportDobowy(Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.NazwaUrzadzenia,
                        KontekstInstance.Stanowisko.StanowiskoId.ToString());

                    // The state is polled every 100 ms while it is Fiskalizowanie or Oczekuje,
                    // with no time limit, so a task that never finishes blocks the calling thread.
                    System.Threading.Thread.Sleep(100);
                    StanFiskalizacjiClass stan = new StanFiskalizacjiClass(StanFiskalizacjiClass.StanFiskalizacjiEnum.Fiskalizowanie);
                    while (stan == StanFiskalizacjiClass.Fiskalizowanie || stan == StanFiskalizacjiClass.Oczekuje)
                    {
                        stan = m_serwerFiskalizacji.SprawdzStanZadania(zadanieId);
                        System.Threading.Thread.Sleep(100);
                    }

                    // The shown state is refreshed from IdZadania (the sale task), not from the
                    // report task.
                    F_sprawdzStatusDrukarki();

                    // Only a Zafiskalizowany report counts as success; errors and exceptions give
                    // false.
                    if (stan.StanFiskalizacji == StanFiskalizacjiClass.StanFiskalizacjiEnum.Zafiskalizowany)
                        return true;
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Zwraca pozycje w postaci fiskalnej dla podanej stawki VAT.
        /// </summary>
        /// <param name="pozycja">Pozycja</param>
        /// <param name="stawkaVAT">Stawka VAT ktora nas interesuje</param>
        /// <returns></returns>
        private IElementDokumentFiskalny F_zwrocPozycjeWPostaciFiskalnej(Pozycja pozycja, AbstrakcyjnaStawkaVAT stawkaVAT)
        {
            // Sends the price as given, without recalculating for discounts.
            return F_zwrocPozycjeWPostaciFiskalnej(pozycja, stawkaVAT, false);
        }

        private IElementDokumentFiskalny F_zwrocPozycjeWPostaciFiskalnej(Pozycja pozycja, AbstrakcyjnaStawkaVAT stawkaVAT, bool poRabacie)
        {
            // CenaBruttoPR is sent by default. For open-price products, when CenaOtwarta is set to
            // OryginalnaCena, CenaBrutto is sent instead.
            decimal cena = pozycja.CenaBruttoPR;
            decimal cenabrutto = pozycja.CenaBrutto;
            if (pozycja.Towar.CenaOtwarta && Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.CenaOtwarta == ParametrySystemu.CenaOtwartaEnum.OryginalnaCena)
                cena = cenabrutto;
            if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Towar)
            {
                String nazwaFiskalna = pozycja.Towar.NazwaFiskalna;
                // A missing or empty fiscal name falls back to the product's normal name.
                if (nazwaFiskalna == null || nazwaFiskalna == String.Empty) nazwaFiskalna = pozycja.Towar.Nazwa;

                TowarDokumentFiskalny towar = new TowarDokumentFiskalny(nazwaFiskalna,
                    pozycja.Ilosc, stawkaVAT, cena, pozycja.Towar.JednostkaMiary.Jednostka, cenabrutto);

                // With poRabacie the price is recalculated after the discount, for printers that
                // do not print discounts themselves.
                return poRabacie ? towar.PrzeliczCenePoRabacie() : towar;
            }
            else if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Storno)
            {
                String nazwaFiskalna = pozycja.Towar.NazwaFiskalna;
                if (nazwaFiskalna == null || nazwaFiskalna == String.Empty) nazwaFiskalna = pozycja.Towar.Nazwa;

                // Storno lines carry a negative quantity (see F_anulujPozycje), so the quantity is
                // negated to send a positive amount; for example -2 becomes 2.
                TowarDokumentFiskalny towar = new TowarDokumentFiskalny(nazwaFiskalna,
                    -pozycja.Ilosc, stawkaVAT, cena, pozycja.Towar.JednostkaMiary.Jednostka, cenabrutto);

                return poRabacie ? towar.PrzeliczCenePoRabacie() : towar;
            }
            else
            {
                // Other item types (sum, payment and so on) have no fiscal form.
                return null;
            }
        }
        /// <summary>
        /// Packaging is sent by product id and gross price, with its quantity cast to int, which
        /// drops any fraction (2.7 becomes 2). Each branch also refreshes the printer state, which
        /// calls the server.
        /// </summary>
        private IElementDokumentFiskalny F_zwrocOpakowanieWPostaciFiskalnej(Pozycja pozycja)
        {
            if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Towar)
            {
                // A Towar line is sent with a positive count; a negative quantity (packaging
                // returned) is negated, so -3 is sent as 3.
                if (pozycja.Ilosc > 0)
                {
                    OpakowanieDokumentFiskalny opakowanie = new OpakowanieDokumentFiskalny(pozycja.Towar.Id.ToString(),
                        pozycja.CenaBrutto, (int)pozycja.Ilosc);
                    F_sprawdzStatusDrukarki();
                    return opakowanie;
                }
                else
                {
                    OpakowanieDokumentFiskalny opakowanie = new OpakowanieDokumentFiskalny(pozycja.Towar.Id.ToString(),
                        pozycja.CenaBrutto, (int)-pozycja.Ilosc);
                    F_sprawdzStatusDrukarki();
                    return opakowanie;
                }
            }
            else if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Storno)
            {
                // A storno line's negative quantity becomes a positive count.
                OpakowanieDokumentFiskalny opakowanie = new OpakowanieDokumentFiskalny(pozycja.Towar.Id.ToString(),
                    pozycja.CenaBrutto, (int)-pozycja.Ilosc);
                F_sprawdzStatusDrukarki();
                return opakowanie;
            }
            else
            {
                return null;
            }
        }
        private void F_fiskalizujPozycje(Pozycja pozycja)
        {
            // Return and retail-invoice lines have no fiscal form (F_zwrocPozycjeWPostaciFiskalnej): they open no fiscal receipt.
            if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Suma || pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Platnosc
                || pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Zwrot || pozycja.TypPozycji == Pozycja.TypPozycjiEnum.FSd)
                return;
            // In the PrzekazuWraziePlatnosci mode recycling-fee items are not sent line by line.
            if (pozycja.Towar.StanowiOplateRecyklingowa
                && Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.OplatyDodatkowe == ParametrySystemu.ObslugaOplatDodatkowych.PrzekazuWraziePlatnosci)
                return;

            // A storno on a warehouse receipt is never printed.
            if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Storno && KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.PrzyjecieMagazynowe)
                return;

            // Nothing is sent without a configured and active printer.
            if (Urzadzenia.Urzadzenia.DrukarkaFiskalna == null || !m_drukarkaAktywna)
                return;

            // The document type in force before the first item decides this, so changing the type
            // later does not change whether the receipt is already being printed.
            if (KontekstInstance.BiezacyDokument.TypDokumentyPrzedPierwszaPozycja == Dokument.TypDokumentuEnum.Paragon
                && !Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizujParagony)
            {
                return;
            }

            //Drukujemy dokument bez fiskalizacji, gdy mamy zakaz fiskalizacji i nie ma w drukarce magazynu faktur
            // lub mamy zadozwolenie na fiskalizacjê "Tylko do Detalicznego" i odbiorca jest detaliczny
            bool fakturaOrazZakazFiskalizacji = Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizujFaktury == ParametrySystemu.FiskalizacjaFaktur.ZAKAZ 
                || Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizujFaktury == ParametrySystemu.FiskalizacjaFaktur.TYLKO_DO_DETALICZNEGO
                && Kontekst.KontekstInstance.BiezacyDokument.Kontrahent != null && !Kontekst.KontekstInstance.BiezacyDokument.Kontrahent.Detaliczny;
            // The flag is true when invoices must not be fiscalized (ZAKAZ), or when the setting
            // is TYLKO_DO_DETALICZNEGO and a non-retail customer is set; && binds tighter than ||,
            // so the customer check applies only to the second case. For example,
            // TYLKO_DO_DETALICZNEGO with a customer whose Detaliczny is false skips the invoice.
            if (KontekstInstance.BiezacyDokument.TypDokumentyPrzedPierwszaPozycja == Dokument.TypDokumentuEnum.Faktura && fakturaOrazZakazFiskalizacji)
            {
                return;
            }
            // Only online mode sends each item when it is added; offline mode sends the whole list
            // in F_fiskalizujDokument.
            if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaOnLineSprzedazy)
            {
                // Jest to konieczne ponieważ niektóre drukarki mają dodatkową opłatę recyklingową
                // inne mają ją wirtualnie zintegrowaną z opłatą recyklingową w platformie.
                if (pozycja.Towar.StanowiOplateRecyklingowa 
                    && Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.OplatyDodatkowe == ParametrySystemu.ObslugaOplatDodatkowych.FiskalniePoTowarze
                    && String.IsNullOrEmpty(Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.StawkaOplatyRecyklingowej))
                {
                    // Fee-per-item mode needs the technical zero VAT rate in the printer settings;
                    // without it the item is refused before anything is sent.
                    throw new InvalidOperationException("Nie ustawiono stawki VAT technicznego zera dla opłat dodatkowych w parametrach rejestracji fiskalnej.");
                }
                // sprawdzamy czy nie usunales u nas rezerwacji
                bool rabatyFiskalizowac = Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.DrukujRabaty;
                // If the server no longer knows the token, a new reservation is requested. A -1
                // result is not checked here: the task start below is then skipped and the check
                // after it throws.
                if (!m_serwerFiskalizacji.TokenRezerwacjiUzywany(m_idRezerwacji))
                    m_idRezerwacji = m_serwerFiskalizacji.ZarezerwujUrzadzenie(Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.NazwaUrzadzenia,
                                KontekstInstance.Stanowisko.StanowiskoId.ToString());

                // Jesli to pierwsza pozycja to rozpoczynamy fiskalizacje.
                if (KontekstInstance.BiezacyDokument.Pozycje.Count == 1 || !m_serwerFiskalizacji.ZadanieUzywane(IdZadania))
                {
                    // A new fiscal receipt is opened for the first item of the document, or when
                    // the server reports the current task as no longer in use. The header is a
                    // plain receipt with the buyer id, the extra lines from the printer settings
                    // and, in fee-per-item mode, the fee rate.
                    NumerIdentNabywcyFiskalizacja nrIdNabywcy =
                        KontekstInstance.BiezacyDokument.StworzNumerIdentyfikacyjnyNabywcy(Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaIdNabywcy);
                    DokumentFiskalny dokumentFiskalny =
                                        new DokumentFiskalny(false, String.Empty, String.Empty, String.Empty,
                                            new List<string>(), false, nrIdNabywcy, 
                                                                Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.OplatyDodatkowe
                                                                == ParametrySystemu.ObslugaOplatDodatkowych.FiskalniePoTowarze 
                                                                ? Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.StawkaOplatyRecyklingowej : string.Empty);

                    dokumentFiskalny.DodatkoweLinie = Forest.Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.FormatowaneLinieDodatkowe;
                    // The document id is printed only when DrukujNumerSystemowy is set; -1 asks
                    // for no number.
                    if (m_idRezerwacji >= 0) IdZadania = m_serwerFiskalizacji.RozpocznijFiskalizacje(m_idRezerwacji,
                        Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.DrukujNumerSystemowy ? Kontekst.KontekstInstance.BiezacyDokument.Id : -1, 
                        dokumentFiskalny);
                }

                // The reservation or task has expired on the server; the exception stops the item
                // from being added without a fiscal record.
                if(!m_serwerFiskalizacji.ZadanieUzywane(IdZadania))
                {
                    // W tym przypadku rezerwacja fiskalizacji upłynęła a serwer fiskta nie działa
                    throw new ArgumentException("Zadanie fiskalizacji nie jest dostępne");
                }

                if (pozycja.Towar.Typ != Towar.TypTowaru.Opakowanie)
                {
                    // Normal products go out as a sale or as a storno, depending on their line
                    // type.
                    AbstrakcyjnaStawkaVAT stawkaVAT = F_StawkaVATPozycji(pozycja);

                    IElementDokumentFiskalny pozycjaFiskalna = F_zwrocPozycjeWPostaciFiskalnej(pozycja, stawkaVAT, !rabatyFiskalizowac);

                    if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Towar)
                        m_serwerFiskalizacji.FiskalizujPozycje(pozycjaFiskalna, IdZadania);
                    else
                        m_serwerFiskalizacji.StornoPozycji(pozycjaFiskalna, IdZadania);
                }
                else if (pozycja.Towar.Typ == Towar.TypTowaru.Opakowanie)
                {
                    // For packaging the sign of the quantity decides sale or storno, not the line
                    // type.
                    IElementDokumentFiskalny pozycjaFiskalna = F_zwrocOpakowanieWPostaciFiskalnej(pozycja);
                    if (pozycja.Ilosc > 0)
                        m_serwerFiskalizacji.FiskalizujPozycje(pozycjaFiskalna, IdZadania);
                    else
                        m_serwerFiskalizacji.StornoPozycji(pozycjaFiskalna, IdZadania);
                }
                // The shown fiscal state follows the printer after every item.
                F_sprawdzStatusDrukarki();
            }
        }


        /// <summary>
        /// Chooses the fiscal VAT rate for an item from the product's stored rate.
        /// </summary>
        private AbstrakcyjnaStawkaVAT F_StawkaVATPozycji(Pozycja pozycja)
        {
            decimal? stawkaVat = pozycja.Towar.StawkaVat;
            // A product with no rate is sent as exempt.
            if (!stawkaVat.HasValue) return new ZwolnionaStawkaVAT();
            else if (pozycja.Towar.StanowiOplateRecyklingowa && !pozycja.Towar.OplataPodlegajacaVat)
                return new StawkaOplatyRecyklingowej(Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.OplatyDodatkowe
                                                        != ParametrySystemu.ObslugaOplatDodatkowych.PrzekazuWraziePlatnosci,
                                                        Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.OplatyDodatkowe
                                                        == ParametrySystemu.ObslugaOplatDodatkowych.FiskalniePoTowarze);
            else
                return new ProcentowaStawkaVAT(stawkaVat.Value);

        }
        /// <summary>
        /// Reprints a document fiscally as an invoice. The current document is used unless
        /// czyPoprzedni selects the last saved one. State updates are paused first.
        /// </summary>
        public void F_ponowWydrukFiskalny(bool czyPoprzedni = false)
        {
            if(!m_drukarkaAktywna) return;
            // Zabraniamy w tym miejscu aktualizacji stanu.
            m_monitorFiskalizacji.Enabled = false;

            // The reservation is released first. If the release throws a fiscal exception the
            // method returns at once, and the timer stays disabled.
            if (m_idRezerwacji >= 0)
            {
                try
                {
                    m_serwerFiskalizacji.ZwolnijUrzadzenie(m_idRezerwacji);
                    m_idRezerwacji = -1;
                }
                catch (Forest.Fiskalizacja.Wspolne.Wyjatki.FiskalizacjaException)
                {
                    return;
                }
            }
            Dokument dok = czyPoprzedni ? KontekstInstance.OstatnioZapisanyDokument : KontekstInstance.BiezacyDokument;
            bool czyKorekta = false;
            DokumentFiskalny dokumentFiskalny = null;
            // Without printer settings, discounts count as printed by the printer, so pre-discount
            // prices are sent.
            bool rabatyFiskalizowac = (Urzadzenia.Urzadzenia.DrukarkaFiskalna == null || Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia == null)?
                true:Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.DrukujRabaty;
            // Only invoices, when DrukujFakturyFiskalnie is set and the printer protocol is in the
            // fixed list, are reprinted. For any other document nothing is printed, and the
            // reservation released above is not taken again here.
            if (dok.Typ == Dokument.TypDokumentuEnum.Faktura && Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.DrukujFakturyFiskalnie
                && Urzadzenia.Urzadzenia.DrukarkaFiskalna != null && Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia != null
                && (Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.Protokol == "Thermal" || Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.Protokol == "Elzab"
                || Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.Protokol == "Novitus" || Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.Protokol == "Upos"
                || Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.Protokol == "Posnet"))
            {
                List<Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego> pozycje;
                StanFiskalizacjiClass stan;
                StanFiskalizacjiKlasa stanFiskKlasa;
                Dokument paragon = dok;
                List<String> daneKontrahenta = new List<string>();
                // The customer's acronym and formatted address become the buyer lines on the
                // invoice.
                daneKontrahenta.Add(paragon.Kontrahent.Akronim);
                daneKontrahenta.Add(paragon.Kontrahent.Adres.AdresSformatowany);

                // A simplified invoice needs both the document and the customer marked simplified.
                bool doUproszczonej = paragon.CzyUproszczona && paragon.Kontrahent != null && paragon.Kontrahent.CzyUproszczony;

                NumerIdentNabywcyFiskalizacja nrIdNabywcy = paragon.StworzNumerIdentyfikacyjnyNabywcy(Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaIdNabywcy);

                // The first argument marks the header as an invoice; number, tax ids, buyer lines,
                // simplified flag, buyer id and, in fee-per-item mode, the fee rate follow.
                dokumentFiskalny = new DokumentFiskalny(true, paragon.NumerPelny, paragon.Kontrahent.NIP, paragon.Kontrahent.PESEL, daneKontrahenta, doUproszczonej, nrIdNabywcy, Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.OplatyDodatkowe == ParametrySystemu.ObslugaOplatDodatkowych.FiskalniePoTowarze ? Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.StawkaOplatyRecyklingowej : string.Empty);
                // Cancelled pairs are left out. The original line was marked not removable by
                // F_anulujPozycje and the storno line has KorygujeLp set, so both are skipped and
                // only lines that still stand are printed.
                czyKorekta = true;
                pozycje = new List<Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego>();

                foreach (Pozycja pozycja in dok.Pozycje)
                {
                    if (czyKorekta && (pozycja.KorygujeLp != -1 || !pozycja.CzyMozeBycUsunieta))
                        continue;

                    if (pozycja.Towar.Typ != Towar.TypTowaru.Opakowanie)
                    {
                        AbstrakcyjnaStawkaVAT stawkaVAT = F_StawkaVATPozycji(pozycja);

                        Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego pozycjaFiskalna = F_zwrocPozycjeWPostaciFiskalnejOffline(pozycja, stawkaVAT, !rabatyFiskalizowac);
                        pozycje.Add(pozycjaFiskalna);
                    }
                    else if (pozycja.Towar.Typ == Towar.TypTowaru.Opakowanie)
                    {
                        Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego pozycjaFiskalna = F_zwrocOpakowanieWPostaciFiskalnejOffline(pozycja);
                        pozycje.Add(pozycjaFiskalna);
                    }
                }
                // The whole item list is sent in one task, always with the document id and the sum
                // of payments; the returned task id replaces IdZadania.
                IdZadania = m_serwerFiskalizacji.FiskalizujOffline(pozycje, Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.NazwaUrzadzenia, KontekstInstance.Stanowisko.StanowiskoId.ToString()
                    , dok.Id, dok.SumaWplat, dokumentFiskalny);
                stan = StanFiskalizacjiClass.Oczekuje;

                // The task is polled every 100 ms with no time limit.
                while (stan == StanFiskalizacjiClass.Fiskalizowanie || stan == StanFiskalizacjiClass.Oczekuje)
                {
                    stan = m_serwerFiskalizacji.SprawdzStanZadania(IdZadania);
                    System.Threading.Thread.Sleep(100);
                }
                if (stan.StanFiskalizacji == StanFiskalizacjiClass.StanFiskalizacjiEnum.Zafiskalizowany)
                {
                    // Only a successful print marks the chosen document as fiscal.
                    if (czyPoprzedni) KontekstInstance.OstatnioZapisanyDokument.StanOtwarciaDokumentu = Dokument.StanOtwarciaDokumentuEnum.Fiskalny;
                    else KontekstInstance.BiezacyDokument.StanOtwarciaDokumentu = Dokument.StanOtwarciaDokumentuEnum.Fiskalny;
                }

                // po wydruku rezerwujemy drukarke jako dostepna - dla ponowdnego wydruku, jesli bylby potrzebny w przyszlosci
                if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaOnLineSprzedazy)
                {
                    // In online mode the device is reserved again so the next sale or reprint can
                    // use it.
                    m_idRezerwacji = m_serwerFiskalizacji.ZarezerwujUrzadzenie(Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.NazwaUrzadzenia,
                        KontekstInstance.Stanowisko.StanowiskoId.ToString());
                }

                // The translated state is placed in the context, then F_ustawStanFiskalizacji sets
                // it again and applies the same side effects as any other task result, such as
                // resetting IdZadania.
                stanFiskKlasa = F_zwrocPrzetlumaczonyStanFiskalizacji(stan);
                KontekstInstance.StanFiskalizacji = stanFiskKlasa;
                F_ustawStanFiskalizacji(stan);
            }


        }


        // Dokonuje fiskalizacji dokumentu
        // INFO: Metoda ustala zachowanie fiskalizacji w zaleznosci b¹dz od typu dokumentu b¹dz od wyboru w oknie zaplacenia
        // (doprecyzowane ustawienia rejestracji nabywcy \ brak odwolania do ustawien globalnych)
        public void F_fiskalizujDokument(int proba, bool drukujIdNabywcy)
        {
            // The proba argument controls whether the open online task is closed: only value 1
            // closes it. drukujIdNabywcy decides whether the buyer id is printed.
            if (Urzadzenia.Urzadzenia.DrukarkaFiskalna == null || !m_drukarkaAktywna)
                return;

            // Same precedence as in F_fiskalizujPozycje: true for ZAKAZ, or for
            // TYLKO_DO_DETALICZNEGO with a non-retail customer.
            bool fakturaOrazZakazFiskalizacji = Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizujFaktury == ParametrySystemu.FiskalizacjaFaktur.ZAKAZ
                || Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizujFaktury == ParametrySystemu.FiskalizacjaFaktur.TYLKO_DO_DETALICZNEGO
                && Kontekst.KontekstInstance.BiezacyDokument.Kontrahent != null && !Kontekst.KontekstInstance.BiezacyDokument.Kontrahent.Detaliczny;

            // Online mode uses the type the receipt was opened for; offline mode uses the current
            // type. For example, a receipt switched to an invoice after its first item is still
            // treated as Paragon online.
            Dokument.TypDokumentuEnum typDokumentuFiskalnie =
                                             Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaOnLineSprzedazy ?
                                             KontekstInstance.BiezacyDokument.TypDokumentyPrzedPierwszaPozycja :
                                             KontekstInstance.BiezacyDokument.Typ;
            // With receipt fiscalization off, NieDotyczy is passed on. Its translation has no
            // matching case and falls to the default, so the context shows Zafiskalizowany.
            if (typDokumentuFiskalnie == Dokument.TypDokumentuEnum.Paragon
                && !Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizujParagony)
            {
                StanFiskalizacjiClass stan = new StanFiskalizacjiClass(StanFiskalizacjiClass.StanFiskalizacjiEnum.NieDotyczy);
                F_ustawStanFiskalizacji(stan);
                return;
            }
            if (typDokumentuFiskalnie == Dokument.TypDokumentuEnum.Faktura && fakturaOrazZakazFiskalizacji)
            {
                StanFiskalizacjiClass stan = new StanFiskalizacjiClass(StanFiskalizacjiClass.StanFiskalizacjiEnum.NieDotyczy);
                F_ustawStanFiskalizacji(stan);
                return;
            }
            else
            {
                // The document is marked fiscal before printing; the result of the poll below sets
                // its final state.
                KontekstInstance.BiezacyDokument.StanOtwarciaDokumentu = Dokument.StanOtwarciaDokumentuEnum.Fiskalny;

                // Returns and retail invoices, like corrections, are not registered fiscally (Dokument.StanFiskalizacji: NieDotyczy).
                if (KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.Korekta || KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.PrzyjecieMagazynowe
                    || KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.Zwrot || KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.FakturaDetaliczna)
                {
                    // Corrections, warehouse receipts, returns and retail invoices get no fiscal
                    // record; the document keeps the fiscal mark set above.
                    StanFiskalizacjiClass stan = new StanFiskalizacjiClass(StanFiskalizacjiClass.StanFiskalizacjiEnum.NieDotyczy);
                    F_ustawStanFiskalizacji(stan);
                    return;
                }
                else
                {
                    KontekstInstance.BiezacyDokument.StanOtwarciaDokumentu = Dokument.StanOtwarciaDokumentuEnum.Fiskalny;
                    // The local state shows the document as waiting until the poll result arrives.
                    m_biezacyStanFiskalizacji.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.OczekujeNaObsluge;
                    
                    // Without drukujIdNabywcy an empty buyer id is sent, so no buyer is printed.
                    NumerIdentNabywcyFiskalizacja nrIdNabywcy = drukujIdNabywcy ?
                        KontekstInstance.BiezacyDokument.StworzNumerIdentyfikacyjnyNabywcy(Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaIdNabywcy) :
                        new NumerIdentNabywcyFiskalizacja();
                    
                    if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaOnLineSprzedazy)
                    {
                        // sprawdzamy czy nie usunales u nas rezerwacji
                        if (!m_serwerFiskalizacji.TokenRezerwacjiUzywany(m_idRezerwacji)) 
                            m_idRezerwacji = m_serwerFiskalizacji.ZarezerwujUrzadzenie(Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.NazwaUrzadzenia,
                            KontekstInstance.Stanowisko.StanowiskoId.ToString());
                        
                        // Online closing needs a valid reservation; if none can be made the sale
                        // cannot be printed and the caller gets an exception.
                        if (m_idRezerwacji < 0) throw new ArgumentException("Nie udało się zarezerwować urządzenia. Sprawdź połączenie z drukarką i ewentualnie zrestartuj usługę fiskalizacji.");

                        // A task is opened here only when the server reports the current one as
                        // not in use, with the same plain receipt header as F_fiskalizujPozycje.
                        if (!m_serwerFiskalizacji.ZadanieUzywane(IdZadania))
                        {
                            DokumentFiskalny dokumentFiskalny = new DokumentFiskalny(false, String.Empty, String.Empty, String.Empty,
                                new List<string>(), false, nrIdNabywcy, 
                                                                Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.OplatyDodatkowe
                                                                == ParametrySystemu.ObslugaOplatDodatkowych.FiskalniePoTowarze 
                                                                ? Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.StawkaOplatyRecyklingowej : string.Empty);

                            dokumentFiskalny.DodatkoweLinie = Forest.Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.FormatowaneLinieDodatkowe;

                            IdZadania = m_serwerFiskalizacji.RozpocznijFiskalizacje(m_idRezerwacji,
                                Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.DrukujNumerSystemowy ? Kontekst.KontekstInstance.BiezacyDokument.Id : -1, 
                                dokumentFiskalny);
                            // A negative task id means the server refused to open the receipt.
                            if (IdZadania < 0) throw new ArgumentException("Zadanie fiskalizacji nie jest dostępne");

                        }
                        // With proba equal to 1 the receipt is closed with the document id (or
                        // -1), the sum of payments and the buyer id; with any other value the task
                        // stays open and is only polled.
                        if (IdZadania >= 0 && proba == 1) m_serwerFiskalizacji.ZakonczFiskalizacje(IdZadania,
                            Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.DrukujNumerSystemowy ? Kontekst.KontekstInstance.BiezacyDokument.Id : -1,
                            Kontekst.KontekstInstance.BiezacyDokument.SumaWplat, nrIdNabywcy);
                    }
                    else
                        F_fiskalizujOffline(KontekstInstance.BiezacyDokument, nrIdNabywcy, 
                                                                Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.DrukujFakturyFiskalnie);

                    // The poll starts as Fiskalizowanie and repeats every 100 ms until the task
                    // leaves the waiting and printing states, with no time limit.
                    StanFiskalizacjiClass stan = new StanFiskalizacjiClass();
                    stan.StanFiskalizacji = StanFiskalizacjiClass.StanFiskalizacjiEnum.Fiskalizowanie;

                    while (stan.StanFiskalizacji == StanFiskalizacjiClass.StanFiskalizacjiEnum.Oczekuje
                        || stan.StanFiskalizacji == StanFiskalizacjiClass.StanFiskalizacjiEnum.Fiskalizowanie)
                    {
                        stan = m_serwerFiskalizacji.SprawdzStanZadania(IdZadania);
                        System.Threading.Thread.Sleep(100);
                    }
                    // Any result other than Zafiskalizowany reopens the document (Otwarty) so it
                    // can be printed again.
                    if (stan.StanFiskalizacji == StanFiskalizacjiClass.StanFiskalizacjiEnum.Zafiskalizowany)
                        KontekstInstance.BiezacyDokument.StanOtwarciaDokumentu = Dokument.StanOtwarciaDokumentuEnum.Fiskalny;
                    else
                        KontekstInstance.BiezacyDokument.StanOtwarciaDokumentu = Dokument.StanOtwarciaDokumentuEnum.Otwarty;

                    // Applies the translated result to the shown state, reservation and task id.
                    F_ustawStanFiskalizacji(stan);
                }
            }
        }
        /// <summary>
        /// Builds the complete fiscal item list for a document and sends it as one offline task.
        /// Callers must have built the connection and checked the printer; the returned id goes
        /// into IdZadania for polling.
        /// </summary>
        public void F_fiskalizujOffline(Dokument dokument, NumerIdentNabywcyFiskalizacja nrIdNabywcy, bool drukujFsFiskalnie)
        {
            bool rabatyFiskalizowac = Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.DrukujRabaty;

            bool czyKorekta = false;
            bool czyDrukowacWierszeZFakturyFiskalnie = false;

            DokumentFiskalny dokumentFiskalny = null;
            // The invoice path needs the invoice type, drukujFsFiskalnie and a protocol from the
            // fixed list; any other document is printed as a plain receipt.
            if (dokument.Typ == Dokument.TypDokumentuEnum.Faktura && drukujFsFiskalnie
                && (Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.Protokol == "Thermal" || Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.Protokol == "Elzab"
                || Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.Protokol == "Novitus" || Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.Protokol == "Upos"
                || Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.Protokol == "Posnet"))
            {
                List<String> daneKontrahenta = new List<string>();
                daneKontrahenta.Add(dokument.Kontrahent.Akronim);
                daneKontrahenta.Add(dokument.Kontrahent.Adres.AdresSformatowany);

                bool doUproszczonej = dokument.CzyUproszczona && dokument.Kontrahent != null && dokument.Kontrahent.CzyUproszczony;
                // Invoice header with number, tax ids and buyer lines; the payment breakdown text
                // is attached as well.
                dokumentFiskalny = new DokumentFiskalny(true, dokument.NumerPelny, dokument.Kontrahent.NIP, dokument.Kontrahent.PESEL, daneKontrahenta, doUproszczonej, nrIdNabywcy, Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.OplatyDodatkowe == ParametrySystemu.ObslugaOplatDodatkowych.FiskalniePoTowarze ? Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.StawkaOplatyRecyklingowej : string.Empty);
                dokumentFiskalny.DodatkoweLinie = Forest.Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.FormatowaneLinieDodatkowe;
                dokumentFiskalny.RozbicieFormPlatnosci = dokument.PobierzTekstFormPlatnosciDokumentu();
                // Invoices always leave out cancelled pairs, and they mark packaging for the
                // special handling below.
                czyKorekta = true;
                czyDrukowacWierszeZFakturyFiskalnie = true;
            }
            else
            {
                // For receipts the WydrukStornoFiskalizacjaOffline setting decides: when set,
                // cancelled lines and their stornos are both sent (the storno as a Zwrot line);
                // when not set, both are left out.
                czyKorekta = !Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.WydrukStornoFiskalizacjaOffline;
                dokumentFiskalny = new DokumentFiskalny(false, String.Empty, String.Empty, String.Empty,
                    new List<string>(), false, nrIdNabywcy, Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.OplatyDodatkowe == ParametrySystemu.ObslugaOplatDodatkowych.FiskalniePoTowarze ? Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.StawkaOplatyRecyklingowej : string.Empty);
                dokumentFiskalny.DodatkoweLinie = Forest.Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.FormatowaneLinieDodatkowe;
            }

            var pozycje = new List<Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego>();
            decimal sumaWplat = dokument.SumaWplat;
            foreach (Pozycja pozycja in dokument.Pozycje)
            {
                // In the PrzekazuWraziePlatnosci mode fee items are not sent at all.
                if (pozycja.Towar.StanowiOplateRecyklingowa
                && Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.OplatyDodatkowe == ParametrySystemu.ObslugaOplatDodatkowych.PrzekazuWraziePlatnosci)
                    continue;

                if (pozycja.Towar.StanowiOplateRecyklingowa
                    && Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.OplatyDodatkowe == ParametrySystemu.ObslugaOplatDodatkowych.FiskalniePoTowarze
                    && String.IsNullOrEmpty(Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.StawkaOplatyRecyklingowej))
                {
                    // Fee-per-item mode needs the technical zero rate configured; the whole
                    // document is refused otherwise.
                    throw new InvalidOperationException("Nie ustawiono stawki VAT technicznego zera dla opłat dodatkowych w parametrach rejestracji fiskalnej.");
                }

                // Lines that correct another line, or that were cancelled by one, are skipped when
                // cancelled pairs are left out.
                if (czyKorekta && (pozycja.KorygujeLp != -1 || !pozycja.CzyMozeBycUsunieta))
                    continue;

                if (pozycja.Towar.Typ != Towar.TypTowaru.Opakowanie)
                {
                    // Non-packaging items use the same rate and discount rules as online sending.
                    AbstrakcyjnaStawkaVAT stawkaVAT = F_StawkaVATPozycji(pozycja);

                    Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego pozycjaFiskalna = F_zwrocPozycjeWPostaciFiskalnejOffline(pozycja, stawkaVAT, !rabatyFiskalizowac);
                    pozycje.Add(pozycjaFiskalna);
                }
                else if (pozycja.Towar.Typ == Towar.TypTowaru.Opakowanie)
                {
                    Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego pozycjaFiskalna = F_zwrocOpakowanieWPostaciFiskalnejOffline(pozycja);
                    // On a fiscal invoice, packaging depends on FiskalizujFakturyZOpakowaniami.
                    // WRazemZPozycjami adds it as a normal line. WDodatkowychLiniach adds it but
                    // turns the invoice flag of the whole header off. Any other value leaves
                    // packaging out.
                    if (czyDrukowacWierszeZFakturyFiskalnie)
                    {
                        switch (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizujFakturyZOpakowaniami)
                        {
                            case ParametrySystemu.FakturaZOpakowaniami.WRazemZPozycjami:
                                pozycje.Add(pozycjaFiskalna);
                                break;
                            case ParametrySystemu.FakturaZOpakowaniami.WDodatkowychLiniach:
                                dokumentFiskalny.Faktura = false;
                                pozycje.Add(pozycjaFiskalna);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                        pozycje.Add(pozycjaFiskalna);
                }
            }
            // The document id is printed only with DrukujNumerSystemowy; the sum of payments is
            // read before the loop.
            IdZadania = m_serwerFiskalizacji.FiskalizujOffline(pozycje, Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.NazwaUrzadzenia,
                KontekstInstance.Stanowisko.StanowiskoId.ToString(), Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.DrukujNumerSystemowy ? dokument.Id : -1, sumaWplat, dokumentFiskalny);
        }
        
        /// <summary>
        /// Builds the offline line without recalculating for discounts.
        /// </summary>
        private Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego F_zwrocPozycjeWPostaciFiskalnejOffline(Pozycja pozycja, AbstrakcyjnaStawkaVAT stawkaVAT)
        {
            return F_zwrocPozycjeWPostaciFiskalnejOffline(pozycja, stawkaVAT, false);
        }
        private Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego F_zwrocPozycjeWPostaciFiskalnejOffline(Pozycja pozycja, AbstrakcyjnaStawkaVAT stawkaVAT, bool poRabacie)
        {
            // Same price choice as the online version: CenaBruttoPR, or CenaBrutto for open prices
            // in OryginalnaCena mode.
            decimal cena = pozycja.CenaBruttoPR;
            decimal cenabrutto = pozycja.CenaBrutto;
            if (pozycja.Towar.CenaOtwarta && Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.CenaOtwarta == ParametrySystemu.CenaOtwartaEnum.OryginalnaCena)
                cena = cenabrutto;
            if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Towar)
            {
                String nazwaFiskalna = pozycja.Towar.NazwaFiskalna;
                if (nazwaFiskalna == null || nazwaFiskalna == String.Empty) nazwaFiskalna = pozycja.Towar.Nazwa;

                TowarDokumentFiskalny towar = new TowarDokumentFiskalny(nazwaFiskalna,
                    pozycja.Ilosc, stawkaVAT, cena, pozycja.Towar.JednostkaMiary.Jednostka, cenabrutto);

                // Normal product lines are sent as the Towar kind.
                var pozycjaFiskalna = new Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego(poRabacie ? towar.PrzeliczCenePoRabacie() : towar,
                                Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego.RodzajPozycjiEnum.Towar);

                return pozycjaFiskalna;
            }
            else if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Storno)
            {
                String nazwaFiskalna = pozycja.Towar.NazwaFiskalna;
                if (nazwaFiskalna == null || nazwaFiskalna == String.Empty) nazwaFiskalna = pozycja.Towar.Nazwa;

                // Storno lines become the Zwrot kind with their negative quantity negated.
                TowarDokumentFiskalny towar = new TowarDokumentFiskalny(nazwaFiskalna,
                    -pozycja.Ilosc, stawkaVAT, cena, pozycja.Towar.JednostkaMiary.Jednostka, cenabrutto);
                if (poRabacie) towar = towar.PrzeliczCenePoRabacie();

                var pozycjaFiskalna = new Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego(poRabacie ? towar.PrzeliczCenePoRabacie() : towar,
                                Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego.RodzajPozycjiEnum.Zwrot);

                return pozycjaFiskalna;
                
            }
            else
            {
                // Other line types have no offline form.
                return null;
            }
        }
        /// <summary>
        /// Offline packaging lines; unlike the online version it does not refresh the printer
        /// state.
        /// </summary>
        private Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego F_zwrocOpakowanieWPostaciFiskalnejOffline(Pozycja pozycja)
        {
            if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Towar)
            {
                // A positive quantity is a sale (Towar kind); the count is truncated to int.
                if (pozycja.Ilosc > 0)
                {
                    var fiskalnyOpakowanie = new OpakowanieDokumentFiskalny(pozycja.Towar.Id.ToString(), pozycja.CenaBrutto, (int)pozycja.Ilosc);

                    var pozycjaFiskalna = new Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego(fiskalnyOpakowanie,
                                    Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego.RodzajPozycjiEnum.Towar);
                    return pozycjaFiskalna;
                }
                else
                {
                    // A negative quantity on a normal line means packaging returned: it becomes
                    // Zwrot with a positive count, so -2 is sent as 2.
                    var fiskalnyOpakowanie = new OpakowanieDokumentFiskalny(pozycja.Towar.Id.ToString(), pozycja.CenaBrutto, (int)-pozycja.Ilosc);

                    var pozycjaFiskalna = new Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego(fiskalnyOpakowanie,
                                    Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego.RodzajPozycjiEnum.Zwrot);
                    return pozycjaFiskalna;
                }
            }
            else if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Storno)
            {
                // A storno of packaging is also Zwrot with a positive count.
                var fiskalnyOpakowanie = new OpakowanieDokumentFiskalny(pozycja.Towar.Id.ToString(), pozycja.CenaBrutto, (int)-pozycja.Ilosc);

                var pozycjaFiskalna = new Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego(fiskalnyOpakowanie,
                                Forest.Fiskalizacja.Wspolne.PozycjaOfflineDokumentuFiskalnego.RodzajPozycjiEnum.Zwrot);
                return pozycjaFiskalna;
            }
            else
            {
                return null;
            }
        }
        public void F_anulujFiskalizowanieDokumentu()
        {
            // Only online mode keeps an open task during selling; offline tasks are not cancelled
            // here.
            if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaOnLineSprzedazy)
            {
                if (IdZadania >= 0)
                {
                    try
                    {
                        // Errors are ignored so cancelling a document never fails on the fiscal
                        // side; IdZadania keeps its value.
                        m_serwerFiskalizacji.AnulujFiskalizacje(IdZadania);
                    }
                    catch (Exception)
                    { }
                }
            }
        }

        // Przywraca fiskalizacje dokumentu - potrzebne gdy aplikacja kasowa przerwie fiskalizacje.
        public WynikPrzywracaniaPoBledzie F_przywrocFiskalizacjePoBledzie()
        {
            // ponowna inicjalizacja usunie rezerwacje i jej nie uda sie pozniej stworzyc, dlatego odwolujemy sie tylko do strony serwera
            WynikPrzywracaniaPoBledzie wynik = WynikPrzywracaniaPoBledzie.PONOWNA_FISKALIZACJA;
            // The server is asked to recover its state for this printer and station without
            // reconnecting, because a new initialisation would drop the reservation.
            try
            {
                wynik = m_serwerFiskalizacji.PrzywrocPoBledzieEnum(Forest.Urzadzenia.Urzadzenia.DrukarkaFiskalna.Ustawienia.NazwaUrzadzenia,
                KontekstInstance.Stanowisko.StanowiskoId.ToString());
            }
            catch (Exception) { }
            // PONOWNA_FISKALIZACJA turns the printer off, and the document must be printed again
            // after a new start; any other result keeps it active.
            if (wynik == WynikPrzywracaniaPoBledzie.PONOWNA_FISKALIZACJA) m_drukarkaAktywna = false;
            else m_drukarkaAktywna = true;
            return wynik;
        }
        public void F_wlaczUstawieniaDlaZwrotuIDetalicznej()
        {
            // Stops the queue's item writing; used by returns and retail invoices, which are saved
            // in another way.
            m_kolejkaDB.F_wylaczZapisywaniePozycji();
        }
        private void F_sprawdzStatusDrukarki()
        {
            // Reads the state of the current task (even when IdZadania is -1) and applies it, so
            // every fiscal call ends with the shown state and the side effects of
            // F_ustawStanFiskalizacji.
            StanFiskalizacjiClass aktualnyStan = m_serwerFiskalizacji.SprawdzStanZadania(IdZadania);
            F_ustawStanFiskalizacji(aktualnyStan);
        }
        private bool F_testujUrzadzenie(string nazwa)
        {
            bool wynik = true;
            // A failed test shows a message to the user and sets BrakDostepnychDrukarek with the
            // same text.
            if (!m_serwerFiskalizacji.TestujUrzadzenie(nazwa))
            {
                StanFiskalizacjiClass stan = new StanFiskalizacjiClass(StanFiskalizacjiClass.StanFiskalizacjiEnum.BrakDostepnychDrukarek,
                                            "Drukarka fiskalna nie odpowiada lub nie została skonfigurowana. Sprawdź połączenie z drukarką.");
                Kontekst.IPresenter.F_wyswietlInformacje(stan.Opis);
                F_ustawStanFiskalizacji(stan);
                wynik = false;
            }
            return wynik;
        }
        public void F_restartUslugiFiskalizacji()
        {
            try
            {
                // Stops the local service and drops the connection, then starts again from
                // scratch. Errors from stopping reach the caller; F_inicjujFiskalizacje reports
                // its own problems through a return value that is not read here.
                F_deaktywujFiskalizacje();
                F_inicjujFiskalizacje();
            }
            catch (System.ComponentModel.Win32Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Prints the last saved document through the offline path, whatever the online setting.
        /// The poll here has a limit, unlike F_fiskalizujDokument.
        /// </summary>
        internal void F_fiskalizujPoprzedniDokument(int proba, bool drukujIdNabywcy)
        {
            if (Urzadzenia.Urzadzenia.DrukarkaFiskalna == null || !m_drukarkaAktywna)
                return;
            // The document is marked fiscal first; the outcome below sets its final state.
            KontekstInstance.OstatnioZapisanyDokument.StanOtwarciaDokumentu = Dokument.StanOtwarciaDokumentuEnum.Fiskalny;
            m_biezacyStanFiskalizacji.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.OczekujeNaObsluge;
            // Without drukujIdNabywcy an empty buyer id is sent.
            NumerIdentNabywcyFiskalizacja nrIdNabywcy = drukujIdNabywcy ?
                                    KontekstInstance.OstatnioZapisanyDokument.StworzNumerIdentyfikacyjnyNabywcy(Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaIdNabywcy) :
                                    new NumerIdentNabywcyFiskalizacja();
            F_fiskalizujOffline(KontekstInstance.OstatnioZapisanyDokument, nrIdNabywcy, 
                                                                Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.DrukujFakturyFiskalnie);

            StanFiskalizacjiClass stan = new StanFiskalizacjiClass();
            stan.StanFiskalizacji = StanFiskalizacjiClass.StanFiskalizacjiEnum.Fiskalizowanie;
            // The limit counts only polls that find Fiskalizowanie. At 100 ms each, 100 such polls
            // allow about 10 seconds of printing; time spent in Oczekuje does not use the limit.
            int limit = 100; //sprawdz czy nie trwa fiskalizacja od co najmniej 10 sek
            while ((stan.StanFiskalizacji == StanFiskalizacjiClass.StanFiskalizacjiEnum.Oczekuje
                || stan.StanFiskalizacji == StanFiskalizacjiClass.StanFiskalizacjiEnum.Fiskalizowanie) && limit > 0)
            {
                stan = m_serwerFiskalizacji.SprawdzStanZadania(IdZadania);
                System.Threading.Thread.Sleep(100);
                if (stan.StanFiskalizacji == StanFiskalizacjiClass.StanFiskalizacjiEnum.Fiskalizowanie) limit--;
            }
            // When the limit runs out the task is treated as failed (Blad), so the document
            // reopens and the error state is shown.
            if (!(limit > 0)) stan.StanFiskalizacji = StanFiskalizacjiClass.StanFiskalizacjiEnum.Blad;
            if (stan.StanFiskalizacji == StanFiskalizacjiClass.StanFiskalizacjiEnum.Zafiskalizowany)
                KontekstInstance.OstatnioZapisanyDokument.StanOtwarciaDokumentu = Dokument.StanOtwarciaDokumentuEnum.Fiskalny;
            else KontekstInstance.OstatnioZapisanyDokument.StanOtwarciaDokumentu = Dokument.StanOtwarciaDokumentuEnum.Otwarty;
            F_ustawStanFiskalizacji(stan);
        }

        #endregion
        // Zwraca aktualny stan danego towaru u klienta.
        public decimal F_zwrocAktualnyStanTowaruOId(int? id, out Wynik wynik)
        {
            // Reads the stock from the database and writes it into the cached product with that
            // id; the cached list must be loaded, since the loop runs over it.
            decimal stan = m_dbReader.F_zwrocStanMagazynowyTowaru(id, out wynik);
            // Aktualizujemy stan u klienta.
            foreach (Towar towar in m_listaTowarow)
            {
                if (towar.Id == id)
                    towar.StanMagazynowy = stan;
            }

            // When items are not saved online, quantities already on unsaved documents are taken
            // off. For example, 10 in the database with 3 already sold gives 7.
            if (!Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZapisOnLineSprzedazy && KontekstInstance.BiezacyDokument != null)
            {
                if(Dokument.IlosciZakupionychTowarow.ContainsKey(id))stan -= Dokument.IlosciZakupionychTowarow[id];
            }
            return stan;
        }

        /// <summary>
        /// Zwraca cene glowna o podanym indeksie.
        /// </summary>
        /// <param name="idTowaru">Id towaru dla ktorego zwracamy cene.</param>
        /// <returns>Cena.</returns>
        public Cena F_zwrocCeneGlownaTowaru(int? idTowaru)
        {
            // Needs the main price list to be loaded; an unknown id gives null.
            if (m_cennikGlowny.ContainsKey(idTowaru))
                return m_cennikGlowny[idTowaru];
            else
                return null;
        }

        /// <summary>
        /// Pobiera towary z biezacymi cenami tak wiec teoretycznie jezeli program klienta jest aktualny
        /// i cennik glowny jest aktualny, to mozliwe jest nie siegniecie na baze danych w celu sciagniecia cen.
        /// </summary>
        public List<Towar> F_pobierzTowaryZBiezacymiCenami(bool wymuszajPobieranieZBazy, out Wynik wynik)
        {
            // Jezeli jest program klienta. To pobieramy ceny z programu.
            Podmiot klient = KontekstInstance.BiezacyKlient;
            // Main prices are always applied first, so products outside a program keep them; the
            // program overlay then replaces prices and the result of the second call.
            List<Towar> listaTowarow = F_zwrocTowaryZCenamiGlownymi(wymuszajPobieranieZBazy, out wynik);

            // Program prices apply only with a current customer and the WgProgramu promotion mode.
            if(klient != null && Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ObslugaPromocji == ParametrySystemu.ObslugaPromocjiEnum.WgProgramu)
                // Pobieramy ceny z programu.
                listaTowarow = F_zwrocTowaryZCenamiZProgramu(wymuszajPobieranieZBazy, klient.Program, out wynik);

            return listaTowarow;
        }

        private void F_usunNajstarszyCennikZBufora()
        {
            // Scans all load times for the earliest and removes that program from both caches,
            // keeping them in step.
            var klucze = m_datyPobranCennikow.Keys;
            DateTime start = DateTime.Now;
            foreach (var data in klucze)
                if (data < start) start = data;

            int? programId = m_datyPobranCennikow[start];
            m_datyPobranCennikow.Remove(start);
            m_cennikiProgramow.Remove(programId.Value);
        }


        /// <summary>
        /// Pobiera i zwraca liste towarow z cenami z programu.
        /// </summary>
        /// <param name="programId"></param>
        /// <returns></returns>
        private List<Towar> F_zwrocTowaryZCenamiZProgramu(bool wymuszajPobieranieZBazy, int programId, out Wynik wynik)
        {
            // Starts with a no-error result, which the database calls below replace.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            // Pobieramy cenniki z bazy.
            if (wymuszajPobieranieZBazy)
            {
                // A forced load reloads the products. Zero-stock goods are filtered out unless the
                // station shows them, but services are always kept. The main price list is not
                // rebuilt here.
                bool wyswietlajTowaryZerowe = KontekstInstance.Stanowisko.WyswietlajTowaryZerowe;
                m_listaTowarow = m_dbReader.F_zwrocTowary(out wynik);
                if (!wyswietlajTowaryZerowe)
                    m_listaTowarow = m_listaTowarow.FindAll(twr => twr.StanMagazynowy > 0 || twr.Typ == Towar.TypTowaru.Usluga);
            }

            SortedDictionary<int?, Cena> cenyProgramu = null;
            // Reads from the database when the program is not cached or a reload is forced. |
            // evaluates both sides, which has no effect here.
            if (!m_cennikiProgramow.ContainsKey(programId) | wymuszajPobieranieZBazy)
            {
                cenyProgramu = m_dbReader.F_zwrocCenyZProgramu(programId, out wynik);
                if (m_cennikiProgramow.ContainsKey(programId))
                    m_cennikiProgramow[programId] = cenyProgramu;
                else
                {
                    // When the cache is full, the oldest program is evicted before adding; for
                    // example, with a limit of 3 the fourth program removes the first one loaded.
                    if (m_cennikiProgramow.Count == Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.IloscBuforowanychCennikow)
                        F_usunNajstarszyCennikZBufora();
                    m_datyPobranCennikow.Add(DateTime.Now, programId);
                    m_cennikiProgramow.Add(programId, cenyProgramu);
                }
            }
            else
                cenyProgramu = m_cennikiProgramow[programId];

            // Prices are copied so the recalculation below does not change the cached program
            // list.
            SortedDictionary<int?, Cena> cenyProgramuKopia = new SortedDictionary<int?, Cena>();

            // Robimy kopie cennika programu.
            foreach(int? idTowaru in cenyProgramu.Keys)
            {
                Cena cena = cenyProgramu[idTowaru].F_zwrocKopie();
                cenyProgramuKopia.Add(idTowaru, cena);
            }

            // Idziemy we wszystkie towary i nadajemy im ceny z cennika programu lub glownego.
            foreach (Towar towar in m_listaTowarow)
            {
                // Products missing from the program get the main list's own Cena object, not a
                // copy, so the recalculation writes into that entry. The main list must hold every
                // product id, or the lookup throws.
                if (cenyProgramuKopia.ContainsKey(towar.Id))
                    towar.Ceny = cenyProgramuKopia[towar.Id];
                else
                    towar.Ceny = m_cennikGlowny[towar.Id];

                // After-discount gross, pre-discount net (equal to gross when no VAT rate is set)
                // and after-discount net are all derived from CenaBruttoPR and Rabat.
                towar.Ceny.CenaBrutto = Przeliczenia.F_wyliczCeneBruttoRabat(towar.Ceny.CenaBruttoPR, towar.Ceny.Rabat);
                // aktualnie, jesli stawka vat jest null to oznacza to ze nie ma nic wspolnego z cen¹ netto
                if (towar.StawkaVat == null) towar.Ceny.CenaNettoPR = towar.Ceny.CenaBruttoPR;
                else towar.Ceny.CenaNettoPR = Przeliczenia.F_wyliczCeneNetto(towar.Ceny.CenaBruttoPR, towar.StawkaVat);
                towar.Ceny.CenaNetto = Przeliczenia.F_wyliczCeneNettoRabat(towar.Ceny.CenaNettoPR, towar.Ceny.Rabat);
            }

            return m_listaTowarow;
        }

        public bool F_czyCennikiAktualne(out Wynik wynik)
        {
            // Prices count as stale when no current price list is set, when the database says they
            // changed, or when the check throws.
            bool aktualne = false;
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            try
            {
                if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.BiezacyCennikId.HasValue)
                {
                    aktualne = m_dbReader.F_czyCennikiAktualne(Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.BiezacyCennikId.Value,
                        m_dataPobraniaCennika, out wynik);
                }
            }
            catch (Exception)
            {
                aktualne = false;
            }
            // Stale prices clear both caches, so callers must force a reload; a non-forced load
            // with the main list cleared leaves product prices as they are.
            if(!aktualne)
            {
                // Zerujemy ceny.
                m_cennikGlowny = null;
                m_cennikiProgramow.Clear();
            }
            return aktualne;
        }

        /// <summary>
        /// Pobiera towary z bazy danych, ale ustawia liste towarow po cenach glownych.
        /// Funkcja moze sluzyc aby posprzatac pozmianach w programach (omija baze danych - optymalizuje odczyty danych)..
        /// </summary>
        /// <param name="wymuszajPobieranieZBazy"></param>
        /// <returns></returns>
        private List<Towar> F_zwrocTowaryZCenamiGlownymi(bool wymuszajPobieranieZBazy, out Wynik wynik)
        {
            // The load time is taken before reading, so changes made during the read show up at
            // the next check.
            if (wymuszajPobieranieZBazy) m_dataPobraniaCennika = DateTime.Now;
            wynik = new Wynik();
            if (wymuszajPobieranieZBazy)
            {
                bool wyswietlajTowaryZerowe = KontekstInstance.Stanowisko.WyswietlajTowaryZerowe;
                // Same product load and zero-stock filter as the program path.
                m_listaTowarow = m_dbReader.F_zwrocTowary(out wynik);
                if (!wyswietlajTowaryZerowe)
                    m_listaTowarow = m_listaTowarow.FindAll(twr => twr.StanMagazynowy > 0 || twr.Typ == Towar.TypTowaru.Usluga);
                // Each product's own Cena object becomes the main list entry; a duplicate product
                // id makes SortedDictionary.Add throw.
                m_cennikGlowny = new SortedDictionary<int?, Cena>();

                foreach (Towar towar in m_listaTowarow)
                {
                    m_cennikGlowny.Add(towar.Id, towar.Ceny);
                }
            }
            else
            {
                // Copies main pre-discount prices back into each product and derives the rest
                // again. A product still holding a program copy gets the main price while keeping
                // that copy's discount. Every product id must be in the main list.
                if (m_cennikGlowny != null)
                {
                    for (int i = 0; i < m_listaTowarow.Count; i++)
                    {
                        Towar towar = m_listaTowarow[i];
                        towar.Ceny.CenaBruttoPR = m_cennikGlowny[towar.Id].CenaBruttoPR;
                        towar.Ceny.CenaBrutto = Przeliczenia.F_wyliczCeneBruttoRabat(towar.Ceny.CenaBruttoPR, towar.Ceny.Rabat);
                        // aktualnie, jesli stawka vat jest null to oznacza to ze nie ma nic wspolnego z cena netto
                        if (towar.StawkaVat == null) towar.Ceny.CenaNettoPR = towar.Ceny.CenaBruttoPR;
                        else towar.Ceny.CenaNettoPR = Przeliczenia.F_wyliczCeneNetto(towar.Ceny.CenaBruttoPR, towar.StawkaVat);
                        towar.Ceny.CenaNetto = Przeliczenia.F_wyliczCeneNettoRabat(towar.Ceny.CenaNettoPR, towar.Ceny.Rabat);
                    }
                }
            }


            // Zwracamy wynik.
            return m_listaTowarow;
        }

        public List<GrupaTowaru> F_zwrocGrupyTowarow(out Wynik wynik)
        {
            // Plain database passthroughs; the result reports any error.
            return m_dbReader.F_zwrocGrupyTowarow(out wynik);
        }
        public List<PredefiniowanaIlosc> F_zwrocPredefiniowaneIlosci(out Wynik wynik)
        {
            return m_dbReader.F_zwrocPredefiniowaneIlosci(out wynik);
        }
        public List<Dokument> F_ZwrocListeParagonowDlaFakturyDetalicznej(DateTime od, out Wynik wynik)
        {
            // Receipts from the given start time up to now. The first argument is true here and
            // false in F_ZwrocListeParagonow, the only difference between the two.
            DateTime start = od;
            DateTime stop = DateTime.Now;

            List<Dokument> paragony = m_dbReader.F_ZwrocListeDokumentow(
                    true, 
                    Dokument.TypDokumentuEnum.Paragon,
                    start, stop, null, out wynik);

            // Customers are replaced by the context's loaded objects with the same id.
            foreach (Dokument d in paragony)
                if (d.Kontrahent != null) d.Kontrahent = F_zwrocKontrahenta(d.Kontrahent.Id);
            return paragony;
        }
        public List<Dokument> F_ZwrocListeParagonow(DateTime od, out Wynik wynik)
        {
            DateTime start = od;
            DateTime stop = DateTime.Now;

            // Same range and customer replacement as above, with the first argument false.
            List<Dokument> paragony = m_dbReader.F_ZwrocListeDokumentow(
                false,
                Dokument.TypDokumentuEnum.Paragon,
                start, stop, null, out wynik);

            foreach (Dokument d in paragony)
                if (d.Kontrahent != null) d.Kontrahent = F_zwrocKontrahenta(d.Kontrahent.Id);
            return paragony;
        }


        public List<int> F_ZwrocListeParagonowDlaKtorychBylaFSDet(out Wynik wynik)
        {
            // Ids of receipts that already have a retail invoice.
            return m_dbReader.F_zwrocListeParagonowDlaKtorychBylaFDetaliczna(out wynik);
        }

        public void F_AnulujOdzyskiwanieDokumentu(int idDokumentu, out Wynik wynik)
        {
            m_dbReader.F_anulujOdzyskiwanieDokumentu(idDokumentu, out wynik);
        }

        public string F_zwrocNazweZalogowanegoStanowiska(Sesja sesja, out Wynik wynik)
        {
            return m_dbReader.F_zwrocNazweZalogowanegoStanowiska(sesja, out wynik);
        }

        public string F_zwrocPrzewidywanyStanKasy(int sesjaId, out Wynik wynik)
        {
            return m_dbReader.F_zwrocPrzewidywanyStanKasy(sesjaId, out wynik);
        }
        
        private Podmiot F_zwrocKontrahenta(int id)
        {
            // Linear search over the context's customer list.
            foreach (Podmiot podmiot in KontekstInstance.ListaPodmiotow)
            {
                if (podmiot.Id == id) return podmiot;
            }

            // An unknown id falls back to the first customer in the list; an empty list throws.
            return KontekstInstance.ListaPodmiotow[0];
        }

        public List<int> F_zwrocTowaryZKategorii(Kategoria kategoria, out Wynik wynik)
        {
            return m_dbReader.F_zwrocTowaryZKategorii(kategoria, out wynik);
        }
        public List<Pozycja> F_zwrocPozycjeDokumentu(Dokument dok, out Wynik wynik)
        {
            return m_dbReader.F_zwrocPozycjeDokumentu(dok, out wynik);
        }
        public List<int> F_zwrocTowaryZFiltra(TrybWyszukiwania filtr, out Wynik wynik)
        {
            return m_dbReader.F_zwrocTowaryZFiltra(filtr, out wynik);
        }
        public List<Tuple<string, decimal>> F_zwrocDodatkoweKodyKreskowe(int towId, out Wynik wynik)
        {
            return m_dbReader.F_zwrocDodatkoweKodyKreskowe(towId, out wynik);
        }
        public List<Tuple<Magazyn, decimal, DateTime>> F_zwrocInneStanyMagazynowe(int towId, out Wynik wynik)
        {
            return m_dbReader.F_zwrocInneStanyMagazynowe(towId, out wynik);
        }
        public List<Magazyn> F_zwrocMagazyny(bool glowny, out Wynik wynik)
        {
            return m_dbReader.ZwrocListeMagazynow(glowny, out wynik);
        }
        public bool F_CzyParagonPowiazanyZFDetaliczna(int paragonId, out Wynik wynik)
        {
            return m_dbReader.F_czyParagonPowiazanyZFDetaliczna(paragonId, out wynik);
        }
        public bool F_testujPolaczenie(String connectionString, out Wynik wynik)
        {
            return m_dbReader.F_testujPolaczenie(connectionString, out wynik);
        }
        public bool F_inicjujBaze(out Wynik wynik)
        {
            return m_dbReader.F_inicjujBaze(out wynik);
        }

        public void ZapiszObiekt(global::Obiekty.IPolaWlasne obiekt, out Wynik wynik)
        {
            m_dbReader.ZapiszObiekt(obiekt, out wynik);
        }

        public void F_zwrocDzialyIKategorieTowarow(out Wynik wynik)
        {
            // The loaded departments and categories go straight into the context.
            KontekstInstance.DzialyIKategorieTowarow = m_dbReader.F_zwrocDzialyIKategorieTowarow(out wynik);
        }

        public void F_bilansOtwarciaNominaly(List<Nominal> nominaly, out Wynik wynik)
        {
            // Opening and closing cash counts are stored for the current session id.
            m_dbReader.F_bilansOtwarciaNominaly(KontekstInstance.SesjaId, nominaly, out wynik);
        }

        public void F_bilansZamknieciaNominaly(List<Nominal> nominaly, out Wynik wynik)
        {
            m_dbReader.F_bilansZamknieciaNominaly(KontekstInstance.SesjaId, nominaly, out wynik);
        }

        public void F_wprowadzRozliczenieKasowe(List<Nominal> nominaly, Uzytkownik zatwierdzajacy, string uwagi, out Wynik wynik)
        {
            // The version without a till id passes null to the database; the other overload passes
            // the given id.
            m_dbReader.F_wprowadzRozliczenieKasowe(KontekstInstance.SesjaId, nominaly, zatwierdzajacy, uwagi, null, out wynik);
        }

        public void F_wprowadzRozliczenieKasowe(List<Nominal> nominaly, Uzytkownik zatwierdzajacy, string uwagi, int idKasy, out Wynik wynik)
        {
            m_dbReader.F_wprowadzRozliczenieKasowe(KontekstInstance.SesjaId, nominaly, zatwierdzajacy, uwagi, idKasy, out wynik);
        }

        public void F_pobierzParametrySystemu(out Wynik wynik)
        {
            // Parameters are loaded first, because the main currency and the default change form
            // depend on them.
            Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu = m_dbReader.F_zwrocParametrySystemu(out wynik);
            KontekstInstance.WalutaGlowna = Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.WalutaGlowna;
            // The main currency always has an exchange rate of 1.
            KontekstInstance.WalutaGlowna.Kurs = 1;
            F_stworzDomyslnaFormeReszty();
        }

        private void F_stworzDomyslnaFormeReszty()
        {
            // The built-in cash change form: id 1, main currency, not selectable as a payment,
            // allows change, hidden in opening and closing counts. F_pobierzParametrySystemu calls
            // it after setting the currency.
            FormaPlatnosci formaPlatnosci = new FormaPlatnosci();
            formaPlatnosci.BilansOtwarciaWidoczna = false;
            formaPlatnosci.BilansZamknieciaWidoczna = false;
            formaPlatnosci.Typ = FormaPlatnosci.FormaPlatnosciTypEnum.Gotowka;
            formaPlatnosci.Waluta = KontekstInstance.WalutaGlowna;
            formaPlatnosci.Nazwa = "Gotówka " + formaPlatnosci.Waluta.Symbol;
            formaPlatnosci.MozliwaPlatnosc = false;
            formaPlatnosci.Id = 1;
            formaPlatnosci.MozliwaReszta = true;
            KontekstInstance.DomyslnaFormaReszty = formaPlatnosci;
        }

        public void F_pobierzZapytaniaSQL(out Wynik wynik)
        {
            m_dbReader.F_pobierzZapytaniaSql(out wynik);
        }

        /// <summary>
        /// True once any product load has filled the cache.
        /// </summary>
        public bool F_czyIstniejeListaTowarow()
        {
            if (m_listaTowarow == null) return false;
            return true;
        }

        private decimal F_zwrocSumeZBilansu(List<FormaBilansu> lista)
        {
            // Sums main-currency amounts; an empty list gives 0.
            decimal wynik = 0;
            foreach (FormaBilansu fb in lista)
                wynik += fb.KwotaWGlownej;
            return wynik;
        }

        private decimal F_zwrocSumeZBilansu(List<BilansDokumentu> lista)
        {
            decimal wynik = 0;
            foreach (BilansDokumentu bd in lista)
                wynik += bd.WartoscWGlownej;
            return wynik;
        }

        public List<FormaBilansu> F_zwrocBilansKoncowy(out Wynik wynik)
        {
            return m_dbReader.F_zwrocBilansSaldoKoncowe(KontekstInstance.SesjaId, out wynik);
        }

        public string F_zwrocWersjeBazy(out Wynik w)
        {
            return m_dbReader.F_zwrocWersjeBazy(out w);
        }

        
                
        public Uzytkownik F_zwrocLoginDlaLogowaniaTradycyjnego(string login, string haslo, out Wynik wynik)
        {
            // Logins are compared case-insensitively. The password is turned into an MD5 digest
            // and must equal the stored value exactly, using the cached user list.
            login = login.ToLower();
            haslo = Szyfrator.F_zwrocSkrotMD5(haslo);
            List<Uzytkownik> listaUzytkownikow = F_zwrocListeUzytkownikow(null, false, out wynik);

            foreach (Uzytkownik u in listaUzytkownikow)
            {           
                // The first matching user wins; no match gives null.
                if (u.Login.ToLower().Equals(login) && u.Haslo.Equals(haslo))
                {
                    return u;
                }
            }
            return null;
        }
        public Uzytkownik F_zwrocLoginDlaLogowaniaKarty(string kod, out Wynik wynik)
        {
            // The card code is compared case-insensitively against each cached user's code.
            kod = kod.ToLower();
            List<Uzytkownik> listaUzytkownikow = F_zwrocListeUzytkownikow(null, false, out wynik);

            foreach (Uzytkownik u in listaUzytkownikow)
            {
                if (u.Kod.ToLower() == kod)
                {
                    return u;
                }
            }
            return null;
        }

        public void F_rozlaczConnection(out Wynik wynik)
        {
            // Always reports success; the disconnect itself does not return errors here.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            m_dbReader.F_rozlaczConnection();
        }
        public Uzytkownik F_zwrocLoginDlaLogowaniaWindows(out Wynik wynik)
        {
            // The current Windows account name, lowercased, must equal the user's lowercased
            // network name.
            String loginWindows = WindowsIdentity.GetCurrent().Name.ToLower();
            List<Uzytkownik> listaUzytkownikow = F_zwrocListeUzytkownikow(null, false, out wynik);
            foreach (Uzytkownik u in listaUzytkownikow)
            {
                if (u.NazwaSieciowa.ToLower() == loginWindows)
                    return u;
            }
            return null;
        }
        public Uzytkownik F_zwrocLoginDlaLogowaniaKartyPin(string kod, string pin, out Wynik wynik)
        {
            // Both card code and PIN are compared case-insensitively.
            pin = pin.ToLower();
            kod = kod.ToLower();
            List<Uzytkownik> listaUzytkownikow = F_zwrocListeUzytkownikow(null, false, out wynik);
            foreach (Uzytkownik u in listaUzytkownikow)
            {
                if (u.Kod.ToLower() == kod && u.Pin.ToLower() == pin)
                {
                    return u;
                }
            }
            return null;
        }

        public void F_pobierzDaneSklepu(out Wynik wynik)
        {
            Sklep sklep = m_dbReader.F_zwrocDaneSklepu(out wynik);
            // The loaded shop data is placed in the context.
            KontekstInstance.Sklep = sklep;
        }

        public Sesja F_zwrocSzczegolySesji(out Wynik wynik)
        {
            return m_dbReader.F_zwrocSzczegolySesji(KontekstInstance.SesjaId, out wynik);
        }

        public void F_zwrocUstawieniaGT(out Wynik wynik)
        {
            UstawieniaGT ustawieniaGT = m_dbReader.F_zwrocUstawieniaGT(out wynik);
            // The loaded settings are placed in the context.
            KontekstInstance.UstawieniaGT = ustawieniaGT;
        }

        public Sesja F_zwrocCzescioweSzczegolySesji(out Wynik wynik)
        {
            return m_dbReader.F_zwrocCzescioweSzczegolySesji(KontekstInstance.SesjaId, out wynik);
        }
        public List<WzorzecTekstowy> F_ZwrocListeWzorcowTekstowych(out Wynik wynik)
        {
            //Wyciagajac wzorce do wszstkich typow dokumentow wskazanych na stanowisku otrzymujemy zestaw wzorcow
            int paragon = -1;
            // Each template id not set on the station is sent as -1; the database returns the
            // templates for all six document kinds at once.
            if (KontekstInstance.Stanowisko.WzorzecWydrukuTekstowegoParagon != null) paragon = (int)KontekstInstance.Stanowisko.WzorzecWydrukuTekstowegoParagon;
            int faktura = -1;
            if (KontekstInstance.Stanowisko.WzorzecWydrukuTekstowegoFaktura != null) faktura = (int)KontekstInstance.Stanowisko.WzorzecWydrukuTekstowegoFaktura;
            int paragonImienny = -1;
            if (KontekstInstance.Stanowisko.WzorzecWydrukuTekstowegoParagonImienny != null) paragonImienny = (int)KontekstInstance.Stanowisko.WzorzecWydrukuTekstowegoParagonImienny;
            int dokumentKorygujacy = -1;
            if (KontekstInstance.Stanowisko.WzorzecWydrukuTekstowegoZwrot != null) dokumentKorygujacy = (int)KontekstInstance.Stanowisko.WzorzecWydrukuTekstowegoZwrot;

            int fsd = -1;
            if (KontekstInstance.Stanowisko.WzorzecWydrukuTekstowegoFSD != null) fsd = (int)KontekstInstance.Stanowisko.WzorzecWydrukuTekstowegoFSD;
            int fsu = -1;
            if (KontekstInstance.Stanowisko.WzorzecWydrukuTekstowegoFSU != null) fsu = (int)KontekstInstance.Stanowisko.WzorzecWydrukuTekstowegoFSU;
            return m_dbReader.F_ZwrocListeWzorcowTekstowych(paragon, faktura, paragonImienny, dokumentKorygujacy, fsd, fsu, out wynik);
        }

        public void F_pobierzDaneStanowiska(out Wynik wynik)
        {
            // Pobieramy nazwe komputera.
            String nazwaKomputera = Dns.GetHostEntry("localhost").HostName;
            Stanowisko stanowisko;
            stanowisko = m_dbReader.F_zwrocDaneStanowiska(nazwaKomputera, out wynik);
            if(wynik.RodzajBledu != Wynik.TypBledu.BezBledu) return;
            // An unknown computer gets a new station record, which is then read back; any database
            // error stops the method before the context changes.
            if (stanowisko == null)
            {
                m_dbReader.F_zalozNoweStanowisko("Stanowisko sprzedaży: " + nazwaKomputera, nazwaKomputera, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.BezBledu) return;
                stanowisko = m_dbReader.F_zwrocDaneStanowiska(nazwaKomputera, out wynik);
            }

            KontekstInstance.Stanowisko = stanowisko;
            // Touch mode and list scroll direction are applied to the shared control settings.
            MiviNor.KontrolkiUstawienia.InterfejsDotykowy = stanowisko.InterfejsDotykowy;
            MiviNor.KontrolkiUstawienia.OdwroconyKierunekPrzewijaniaListy = stanowisko.OdwroconyKierunekPrzejaniaListy;
            // Station values that are set override the system parameters for this station only.
            if (stanowisko.ZamknijAplikacjePoSesji != null)
                Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZamknijAplikacjePoSesji = stanowisko.ZamknijAplikacjePoSesji.Value;
            if (stanowisko.DomyslnyDokument != null)
            {
                Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.DomyslnyDokumentUproszczony = stanowisko.DomyslnyDokUproszczony;
                var dokResService = stanowisko.DomyslnyDokument.Value;
                // A simplified default on a station whose default is an invoice becomes
                // FakturaUproszczona.
                if (stanowisko.DomyslnyDokUproszczony && dokResService == Dokument.TypDokumentuEnum.Faktura)
                    Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.DomyslnyDokument = Dokument.TypDokumentuEnum.FakturaUproszczona;
                else Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.DomyslnyDokument = dokResService;
            }
            if (stanowisko.ZamknijAplikacjePoWylogowaniu != null)
                Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZamknijAplikacjePoWylogowaniu = stanowisko.ZamknijAplikacjePoWylogowaniu.Value;
        }

        public void F_ustawDokumentNaZakonczony(Dokument dokument, out Wynik wynik)
        {
            // Sets state code 1 on the document in the database; F_zapiszDokument uses the same
            // code for earlier copies.
            m_dbReader.F_zmienStanDokumentu(dokument.Id, 1, out wynik);
        }

        public void F_ustawDokumentNaZafiskalizowany(out Wynik wynik, bool czyPoprzedni)
        {
            // Marks either the current or the last saved document as fiscal in the database.
            Dokument dok = czyPoprzedni ? KontekstInstance.OstatnioZapisanyDokument : KontekstInstance.BiezacyDokument;
            m_dbReader.F_ustawDokumentNaZafiskalizowany(dok.Id, out wynik);
        }
        public void testniemaproc(int i)
        {
        }
        public void F_anulujBiezacyDokument(out Wynik wynik)
        {
            // Reports success unless the database call below replaces the result.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            // A document already cancelled is not cancelled again.
            if (KontekstInstance.BiezacyDokument != null && KontekstInstance.BiezacyDokument.StanOtwarciaDokumentu == Dokument.StanOtwarciaDokumentuEnum.Anulowany) return;
            // The queue is cleared and the fiscal task cancelled even for documents never saved.
            m_kolejkaDB.F_resetuj();
            F_anulujFiskalizowanieDokumentu();

            // The database cancel runs only for a document that exists and is neither Niezapisany
            // nor Nowy. With no document the first test returns before the second is read.
            if (!(KontekstInstance.BiezacyDokument != null && KontekstInstance.BiezacyDokument.StanZapisu != Dokument.StanZapisuDokumentuEnum.Niezapisany)
                || KontekstInstance.BiezacyDokument.StanZapisu == Dokument.StanZapisuDokumentuEnum.Nowy) return;
            m_dbReader.F_anulujBiezacyDokument(KontekstInstance.BiezacyDokument.Id, out wynik);
            KontekstInstance.BiezacyDokument.StanOtwarciaDokumentu = Dokument.StanOtwarciaDokumentuEnum.Anulowany;
        }

        public void F_zwolnijZasoby()
        {
            // Fiscal release comes first, while the connection still exists, then the queue and
            // the reader.
            F_zwolnijFiskalizacje();
            m_kolejkaDB.F_zwolnijZasoby();
            m_dbReader.F_zwolnijZasoby();
        }

        private FormaPlatnosci F_zwrocFormePlatnosciOId(List<FormaPlatnosci> formyPlatnosci, int id)
        {
            // Linear search by id; an unknown id gives null.
            foreach (FormaPlatnosci formaPL in formyPlatnosci)
                if (formaPL.Id == id) return formaPL;
            return null;
        }

        public void F_pobierzFormyPlatnosci(out Wynik wynik)
        {
            // The load time is stored first; F_czyFormyPlatnosciAktualne compares against it.
            m_dataPobraniaFormPlatnosci = DateTime.Now;
            // Each database call replaces the result, so only the last call's error is left for
            // the caller.
            List<Nominal> nominaly = m_dbReader.F_zwrocNominaly(out wynik);
            List<FormaPlatnosci> formyPlatnosci = m_dbReader.F_zwrocFormyPlatnosci(out wynik);
            foreach (FormaPlatnosci formaPlatnosci in formyPlatnosci)
            {
                List<decimal> mnozniki = new List<decimal>();
                // Each payment form gets the multipliers of the denominations linked to it.
                foreach (Nominal nominal in nominaly)
                    if (formaPlatnosci.Id == nominal.FormaPlatnosci.Id) mnozniki.Add(nominal.Mnoznik);

                formaPlatnosci.Nominaly = mnozniki;
            }
            KontekstInstance.FormyPlatnosci = formyPlatnosci;
            List<KonfiguracjaZestawu> zestawyPlatnosci = m_dbReader.F_zwrocKonfiguracjePlatnosci(out wynik);

            SortedDictionary<int, List<int>> platnosciZestawow = m_dbReader.F_zwrocPlatnosciZestawow(out wynik);
            foreach (KonfiguracjaZestawu kzp in zestawyPlatnosci)
            {
                kzp.FormyPlatnosci = new List<FormaPlatnosci>();
                // Each reference with a non-negative id is replaced by the loaded form with that
                // id, which may be null if the id is unknown.
                if (kzp.AutoDopelniana != null && kzp.AutoDopelniana.Id >= 0)
                {
                    kzp.AutoDopelniana = F_zwrocFormePlatnosciOId(formyPlatnosci, kzp.AutoDopelniana.Id);
                }
                if (kzp.WypelnianaNaPoczatku != null && kzp.WypelnianaNaPoczatku.Id >= 0)
                {
                    kzp.WypelnianaNaPoczatku = F_zwrocFormePlatnosciOId(formyPlatnosci, kzp.WypelnianaNaPoczatku.Id);
                }
                if (kzp.DomyslnaReszta != null && kzp.DomyslnaReszta.Id >= 0)
                {
                    kzp.DomyslnaReszta = F_zwrocFormePlatnosciOId(formyPlatnosci, kzp.DomyslnaReszta.Id);
                }
                // A configuration with no entry in the set map keeps an empty form list.
                if (platnosciZestawow.ContainsKey(kzp.Id))
                {
                    List<int> platnosciDlaKonfiguracji = platnosciZestawow[kzp.Id];
                    foreach (int pid in platnosciDlaKonfiguracji)
                    {
                        FormaPlatnosci fp = F_zwrocFormePlatnosciOId(formyPlatnosci, pid);
                        // Forms are added in the order the map gives, including null for unknown
                        // ids.
                        kzp.FormyPlatnosci.Add(fp);
                    }
                }
            }

            KontekstInstance.ZestawyPlatnosci = zestawyPlatnosci;
        }

        public SortedDictionary<FormaPlatnosci, decimal> F_zwrocFormyPlatnosciDokumentu(int id, out Wynik wynik)
        {
            return m_dbReader.F_zwrocFormyPlatnosciDokumentu(id, out wynik);
        }

        public void F_pobierzWszystkieUprawnienia(out Wynik wynik)
        {
            // The full permission list goes into the context.
            KontekstInstance.ListaUprawnienSystemowych = m_dbReader.F_zwrocWszystkieUprawnienia(out wynik);
        }

        public bool F_czyJestUprawnienie(string login, string nazwa, bool wymuszajPobieranieZBazy, out Wynik wynik)
        {
            // Cached permissions are used unless a reload is forced; the name asked for is
            // lowercased, while stored names are compared as loaded.
            if (m_zbuforowaneUprawnienia.ContainsKey(login) && !wymuszajPobieranieZBazy)
            {
                wynik = new Wynik();
                return m_zbuforowaneUprawnienia[login].Contains(nazwa.ToLower());
            }
            else
            {
                List<Uprawnienie> uprawnienia = m_dbReader.F_zwrocListeUprawnien(login, out wynik);
                List<string> sl = new List<string>();
                
                foreach (Uprawnienie up in uprawnienia) sl.Add(up.Nazwa);
                // The cache is refreshed for this login on every forced read.
                m_zbuforowaneUprawnienia[login] = sl;
                if (uprawnienia == null) return false;

                return sl.Contains(nazwa.ToLower());
            }
        }
        public List<TrybWyszukiwania> F_zwrocTrybyWyszukiwaniaKlientow(out Wynik wynik)
        {
            return m_dbReader.F_zwrocTrybyWyszukiwaniaKlientow(out wynik);
        }
        public List<TrybWyszukiwania> F_zwrocTrybyWyszukiwaniaTowarow(out Wynik wynik)
        {
            return m_dbReader.F_zwrocTrybyWyszukiwaniaTowarow(out wynik);
        }
        public List<TrybWyszukiwania> F_zwrocFiltryTowarowe(out Wynik wynik)
        {
            return m_dbReader.F_zwrocFiltryTowarowe(out wynik);
        }

        public void F_ustanowPolaczenie()
        {
            Wynik wynik;
            // Reconnects for the current session; the result is discarded.
            m_dbReader.F_ustanowPolaczenie(KontekstInstance.SesjaId, out wynik);
        }

        public void F_zakonczSesje(out Wynik wynik)
        {
            // Session calls use the current session id from the context.
            m_dbReader.F_zakonczSesje(KontekstInstance.SesjaId, out wynik);
        }

        public void F_zakonczSesjeUzytkownika(Uzytkownik wlascicielSesji, Uzytkownik zamykajacy, out Wynik wynik)
        {
            m_dbReader.F_zakonczSesjeUzytkownika(wlascicielSesji,  zamykajacy, out wynik);
        }

        public Towar F_zwrocZbuforowanyTowarOId(int id)
        {
            // Linear search in the cache; null if the cache is empty or the id is unknown.
            if (m_listaTowarow != null)
            {
                foreach (Towar towar in m_listaTowarow)
                {
                    if (towar.Id == id)
                        return towar;
                }
            }
            return null;
        }

        public Towar F_zwrocTowarOKodzie(string kodTowaru)
        {
            // Exact, case-sensitive match on the main code or on any extra barcode; the first
            // product found wins.
            if (kodTowaru == null) return null;
            if (m_listaTowarow != null)
            {
                foreach (Towar towar in m_listaTowarow)
                {
                    if (kodTowaru.Equals(towar.Kod))
                        return towar;
                    if (towar.DodatkoweKodyKreskowe != null)
                    {
                        foreach (Tuple<String, decimal> tdod in towar.DodatkoweKodyKreskowe)
                            if (kodTowaru.Equals(tdod.Item1)) return towar;
                    }
                }

            }
            return null;
        }

        public List<Towar> F_zwrocTowaryOKodzie(string kodTowaru, bool czyKreskowe, bool czyPLU, bool szukajWPodciagach)
        {
            // Case-insensitive search that returns every product matching the code.
            kodTowaru = kodTowaru.ToLower();
            List<Towar> listaTowarow = new List<Towar>();
            if (kodTowaru == null || kodTowaru == String.Empty) return listaTowarow;
            if (m_listaTowarow != null)
            {
                foreach (Towar towar in m_listaTowarow)
                {
                    bool dodano = false;
                    // A PLU match must be exact; each product is added at most once, guarded by
                    // dodano.
                    if (czyPLU)
                    {
                        if (towar.PLU.ToLower() == kodTowaru)
                        {
                            listaTowarow.Add(towar);
                            dodano = true;
                        }
                    }
                    if (czyKreskowe && !dodano)
                    {
                        // In prefix mode a code of 12 matches a product coded 1234, or one whose
                        // extra barcode starts with 12.
                        if (szukajWPodciagach)
                        {
                            if (towar.Kod.ToLower().StartsWith(kodTowaru))
                            {
                                listaTowarow.Add(towar);
                                dodano = true;
                            }
                            else if (towar.DodatkoweKodyKreskowe != null)
                            {
                                foreach (Tuple<String, decimal> tdod in towar.DodatkoweKodyKreskowe)
                                    if (!dodano && tdod.Item1.ToLower().StartsWith(kodTowaru))
                                    {
                                        listaTowarow.Add(towar);
                                        dodano = true;
                                    }
                            }
                        }
                        else
                        {
                            // Without prefix mode the main code or an extra barcode must match in
                            // full.
                            if (towar.Kod.ToLower() == kodTowaru)
                            {
                                listaTowarow.Add(towar);
                                dodano = true;
                            }
                            else if (towar.DodatkoweKodyKreskowe != null)
                            {
                                foreach (Tuple<String, decimal> tdod in towar.DodatkoweKodyKreskowe)
                                    if (!dodano && tdod.Item1.ToLower() == kodTowaru)
                                    {
                                        listaTowarow.Add(towar);
                                        dodano = true;
                                    }
                            }
                        }
                    }
                }
            }
            return listaTowarow;
        }
        public void F_naprawDokumenty(out Wynik wynik)
        {
            m_dbReader.F_naprawDokumenty(out wynik);
        }

        public string F_zwrocNazweTowaruOId(string idTowaru)
        {
            // Compares the given text with each cached product id as text; the cache must be
            // loaded.
            foreach (Towar towar in m_listaTowarow)
            {
                if (idTowaru.Equals(towar.Id.ToString()))
                {
                    return towar.Nazwa;
                }
            }
            return null;
        }


        public List<Podmiot> F_zwrocKlientow(bool zUproszczonymi, out Wynik wynik)
        {
            // Customers, with or without simplified ones, as the flag asks.
            return m_dbReader.F_zwrocPodmioty(zUproszczonymi, out wynik);
        }

        public void F_zalogujOtwarcieSzuflady(out Wynik wynik)
        {
            // Records a drawer opening for the current session.
            m_dbReader.F_zalogujOtwarcieSzuflady(KontekstInstance.SesjaId, out wynik);
        }

        public void F_zwrocGrupyKontrahentow(out Wynik wynik)
        {
            // Customer groups, provinces and promotions each go straight into the context.
            KontekstInstance.GrupyKontrahentow = m_dbReader.F_zwrocGrupyKontrahentow(out wynik);
        }
        public void F_zwrocDaneWojewodztw(out Wynik wynik)
        {
            KontekstInstance.Wojewodztwa = m_dbReader.F_zwrocDaneWojewodztw(out wynik);
        }
        public void F_zwrocDanePromocji(out Wynik wynik)
        {
            KontekstInstance.Promocje = m_dbReader.F_zwrocDanePromocji(out wynik);
        }

        public Podmiot F_zwrocKlienta(string kodKarty, out Wynik wynik)
        {
            // Looks up a customer by card code.
            return m_dbReader.F_zwrocPodmiot(kodKarty, out wynik);
        }
        public Pozycja F_anulujPozycje(Pozycja pozycja)
        {
            // The storno gets the next number after the current items.
            int lp = KontekstInstance.BiezacyDokument.Pozycje.Count + 1;
            // The copy becomes the storno line; the original is marked as not removable, which the
            // fiscal paths use to leave out both lines of the pair.
            Pozycja nowaPozycja = pozycja.F_zwrocKopie();
            pozycja.CzyMozeBycUsunieta = false;
            // All values are negated. For example, quantity 2 with gross 10.00 gives -2 and
            // -10.00, and IloscZwracana keeps 2.
            nowaPozycja.WartoscBrutto = -nowaPozycja.WartoscBrutto;
            nowaPozycja.WartoscBruttoPrzedRabatem = -nowaPozycja.WartoscBruttoPrzedRabatem;
            nowaPozycja.WartoscNetto = -nowaPozycja.WartoscNetto;
            nowaPozycja.WartoscNettoPrzedRabatem = -nowaPozycja.WartoscNettoPrzedRabatem;
            nowaPozycja.WartoscRabatu = -nowaPozycja.WartoscRabatu;
            nowaPozycja.WartoscVat = -nowaPozycja.WartoscVat;
            nowaPozycja.IloscZwracana = nowaPozycja.Ilosc;
            nowaPozycja.Ilosc = -nowaPozycja.Ilosc;
            nowaPozycja.TypPozycji = Pozycja.TypPozycjiEnum.Storno;
            // The storno points to the original by its number; the caller must still add it to the
            // document.
            nowaPozycja.KorygujeLp = pozycja.Lp;
            nowaPozycja.KorygujeId = pozycja.KorygujeId;
            nowaPozycja.Stan = Pozycja.StanPozycjiEnum.Nowa;
            nowaPozycja.Lp = lp;
            return nowaPozycja;
        }
        

        /// <summary>
        /// Picks the discount for an item in WgProgramu2 mode. Percent values become fractions (10
        /// becomes 0.10). Later rules override earlier ones: customer, then promotion strategy,
        /// then the document discount, then the manual discount, then the argument when a final
        /// discount is set.
        /// </summary>
        private decimal? wybierzRabatDoNadania(Towar towar, decimal? rabatzArg, DateTime dataStworzeniaPozycji)
        {
            const int wspolczynnika = 100;
            decimal? rabatKlient = null;
            if (KontekstInstance.BiezacyKlient != null) rabatKlient = KontekstInstance.BiezacyKlient.Rabat / wspolczynnika;
            decimal? dokumentRabat = KontekstInstance.BiezacyDokumentRabat;
            decimal? promocjaRabat = null;
            decimal? rabatZTabeli = KontekstInstance.BiezacyRabat;
            decimal? rabatRecznyZPamieci = null;
            if (KontekstInstance.BiezacyRabatReczny != null)
                rabatRecznyZPamieci = KontekstInstance.BiezacyRabatReczny;
            decimal? rabatDoNadania = null;
            bool czyKlientJestZnany = false;
            bool czyZmianaTylkoRabatuReczny = false;

            // A document discount that differs from the customer's fraction counts as a manual
            // change; without a customer any set document discount differs.
            if (dokumentRabat.HasValue && rabatKlient != dokumentRabat)
            {
                czyZmianaTylkoRabatuReczny = true;
            }

            if (KontekstInstance.BiezacyKlient != null)
                czyKlientJestZnany = true;

            if (towar != null && KontekstInstance.BiezacyDokument != null)
            {
                Promocja promocja = f_ZnajdzPasujacaPromocje(towar, dataStworzeniaPozycji);
                if (promocja != null)
                    promocjaRabat = decimal.Round(promocja.Rabat / 100, 4, MidpointRounding.AwayFromZero);
            }
            if (czyKlientJestZnany)
                rabatDoNadania = rabatKlient;
            if (promocjaRabat != null)
            {
                switch (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.StrategiaRabatowania)
                {
                    // The customer has priority: the promotion applies only when rabatKlient is
                    // null.
                    case ParametrySystemu.StrategiaRabatowaniaEnum.PriorytetKlientaZRabatemDwaLata:

                        if (rabatKlient == null)
                            rabatDoNadania = promocjaRabat;
                        break;
                    case ParametrySystemu.StrategiaRabatowaniaEnum.PriorytetPromocji:
                        rabatDoNadania = promocjaRabat;
                        break;
                    // The two are added and capped at 0.99. For example, 0.10 plus 0.95 gives
                    // 1.05, which is capped to 0.99.
                    case ParametrySystemu.StrategiaRabatowaniaEnum.SumujKlientZRabatemDwaLata:
                        if (rabatKlient != null)
                            rabatDoNadania = (rabatKlient + promocjaRabat) > 0.99M ? 0.99M : rabatKlient + promocjaRabat;
                        else
                            rabatDoNadania = promocjaRabat;
                        break;
                    // The larger of the two applies; for 0.10 and 0.15 that is 0.15.
                    case ParametrySystemu.StrategiaRabatowaniaEnum.SumujMaxKlientZRabatemDwaLata:
                        if (rabatKlient != null)
                            rabatDoNadania = promocjaRabat > rabatKlient ? promocjaRabat : rabatKlient;
                        else
                            rabatDoNadania = promocjaRabat;
                        break;
                    default:
                        break;
                }
            }
            // Jesli zmiana tylko dotyczy rabatu recznego, to dajemy ta wartosc.
            if (czyZmianaTylkoRabatuReczny)
            {
                // A manual document discount overrides customer and promotion.
                rabatDoNadania = KontekstInstance.BiezacyDokumentRabat;
            }
            if (rabatRecznyZPamieci != null)
            {
                // The remembered manual discount overrides everything above.
                rabatDoNadania = rabatRecznyZPamieci;
            }
            if (KontekstInstance.BiezacyDokument != null)
            {
                //Obslugujemy teraz udzielanie rabatu koncowego
                decimal RabatKoncowy = KontekstInstance.BiezacyDokument.UdzielonyRabatKoncowy;
                // Once a final discount has been given on the document, the caller's argument
                // decides.
                if (RabatKoncowy > 0) rabatDoNadania = rabatzArg;
            }
            return rabatDoNadania;
        }

        // Zwraca po prostu pozycje utworzona na podstawie podanych parametrow.
        public Pozycja F_stworzPozycje(Towar towar, decimal ilosc, int korygujeLp, int korygujeId, decimal? rabat, decimal? nowaCena, string opis)
        {
            DateTime dataStworzeniaPozycji = DateTime.Now;
            // A new price of zero means no new price.
            if (nowaCena != null && nowaCena == 0)
                nowaCena = null;
            decimal? rabatZPamieci = KontekstInstance.BiezacyDokumentRabat;
            // Unless all discounts are being changed: in WgProgramu2 mode the discount comes from
            // wybierzRabatDoNadania, otherwise a missing argument takes the document discount.
            if (!KontekstInstance.CzyZmianaWszystkichRabatow)
            {
                // w trybie obslugi promocji zawsze przyjmuje rabat: klienta ew. dwu letni, promocji, albo zsumowamy. 
                if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu != null && Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ObslugaPromocji == ParametrySystemu.ObslugaPromocjiEnum.WgProgramu2)
                    rabat = wybierzRabatDoNadania(towar, rabat, dataStworzeniaPozycji);
                else
                {
                    if (KontekstInstance.BiezacyDokumentRabat != null && rabat == null)
                        rabat = KontekstInstance.BiezacyDokumentRabat;
                }
            }
            else if (!KontekstInstance.CzyUsuwanieWszystkichRabatow)
            {
                // When changing all discounts without removing them, the promotion fraction is
                // added to the given discount; a null discount stays null, since nullable addition
                // with null gives null.
                if (towar != null && KontekstInstance.BiezacyDokument != null)
                {
                    Promocja promocja = f_ZnajdzPasujacaPromocje(towar, dataStworzeniaPozycji);
                    if (promocja != null)
                    {
                        decimal? pdoprzecinkowaRabat = rabat;
                        decimal rabatPromocji = decimal.Round(promocja.Rabat / 100, 4, MidpointRounding.AwayFromZero);

                        rabat = pdoprzecinkowaRabat + rabatPromocji;
                    }
                }
            }


            if (towar != null)
            {
                // Packaging and fees not subject to VAT get no rate, so their net equals gross in
                // the calculations below.
                decimal? stawkaVat = towar.Typ != Towar.TypTowaru.Opakowanie && (!towar.StanowiOplateRecyklingowa || 
                    towar.OplataPodlegajacaVat) ?
                    towar.StawkaVat : null;
                decimal? podwojnyRabat = null;
                // On corrections and warehouse receipts the discount is kept aside and prices are
                // built without it; it is stored in RabatBazodanowy at the end.
                if (KontekstInstance.BiezacyDokument != null && (KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.Korekta || KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.PrzyjecieMagazynowe))
                {
                    if (!rabat.HasValue)
                        rabat = 0M;
                    podwojnyRabat = rabat;
                    rabat = 0M;
                }

                int lp = 0;
                if (KontekstInstance.BiezacyDokument != null)
                    lp = KontekstInstance.BiezacyDokument.Pozycje.Count + 1;
                // Packaging and fee items never take a discount or a user price.
                if ((towar.Typ == Towar.TypTowaru.Opakowanie || towar.StanowiOplateRecyklingowa))
                {
                    rabat = null;
                    nowaCena = null;
                }
                decimal cena, cenaBrutto, cenaNetto, cenaNettoPR;
                // A user price sets the gross price; the pre-discount price stays the product's
                // own unless that is zero, in which case the user price is used.
                if (nowaCena != null)
                {
                    cenaBrutto = (decimal)nowaCena;
                    cena = towar.Ceny.CenaBruttoPR;
                    if (cena == 0) cena = (decimal)nowaCena;
                    cenaNetto = Przeliczenia.F_wyliczCeneNetto(cenaBrutto, stawkaVat);
                    cenaNettoPR = towar.Ceny.CenaNettoPR;
                    if (cenaNettoPR == 0) cenaNettoPR = Przeliczenia.F_wyliczCeneNetto(cena, stawkaVat);
                }
                else
                {
                    cenaBrutto = towar.Ceny.CenaBrutto;
                    cena = towar.Ceny.CenaBruttoPR;
                    cenaNetto = towar.Ceny.CenaNetto;
                    cenaNettoPR = towar.Ceny.CenaNettoPR;
                }

                // A null discount compares as not greater than zero, so only a positive discount
                // changes the gross and net prices.
                if (rabat > 0)
                {
                    cenaBrutto = Przeliczenia.F_wyliczCeneBruttoRabat(cenaBrutto, rabat.Value);
                    cenaNetto = Przeliczenia.F_wyliczCeneNetto(cenaBrutto, stawkaVat);
                }

                decimal wartoscBrutto, wartoscRabatu = 0;
                // The value depends on whether a user price and a discount are set. The discount
                // amount stays 0 unless a discount is present.
                if (nowaCena != null && rabat == null)
                {
                    wartoscBrutto = Przeliczenia.F_wyliczWartoscBruttoBezRabatu((decimal)nowaCena, ilosc);
                    wartoscRabatu = 0;
                }
                else if (nowaCena == null && rabat != null)
                {
                    wartoscBrutto = Przeliczenia.F_wyliczWartoscBruttoBezRabatu(cenaBrutto, ilosc);
                    wartoscRabatu = (decimal)rabat;
                }
                else if (nowaCena != null && rabat != null)
                {
                    // ustawianie ceny
                    wartoscBrutto = Przeliczenia.F_wyliczWartoscBruttoZNowymRabatem((decimal)nowaCena, ilosc, (decimal)rabat);
                    wartoscRabatu = (decimal)rabat;
                }
                else
                {
                    //// bez ustawienia cen
                    wartoscBrutto = Przeliczenia.F_wyliczWartoscBruttoBezRabatu(cenaBrutto, ilosc);
                    wartoscRabatu = 0;
                }

                // Net, VAT and the pre-discount values are derived from the gross value and the
                // prices chosen above.
                decimal wartoscNetto = Przeliczenia.F_wyliczWartoscNetto(wartoscBrutto, stawkaVat);
                decimal wartoscVat = Przeliczenia.F_wyliczWartoscVat(wartoscBrutto, wartoscNetto);
                decimal wartoscPrzedRabatem = Przeliczenia.F_wyliczWartoscPrzedRabatem(cena, ilosc);
                decimal wartoscNettoPrzedRabatem = Przeliczenia.F_wyliczWartoscPrzedRabatem(cenaNettoPR, ilosc);
                Pozycja pozycja = new Pozycja();
                // A missing discount is stored as 0.
                if (rabat == null) pozycja.RabatBazodanowy = 0M;
                else pozycja.RabatBazodanowy = (decimal)rabat;

                pozycja.CenaBrutto = cenaBrutto;
                pozycja.CenaNetto = cenaNetto;
                pozycja.CenaNettoPR = cenaNettoPR;
                pozycja.CenaBruttoPR = cena;
                pozycja.Opis = opis;
                pozycja.CenaWprowadzonaPrzezUzytkownika = nowaCena;
                pozycja.Lp = lp;
                pozycja.Towar = towar;
                pozycja.Ilosc = ilosc;
                pozycja.KorygujeLp = korygujeLp;
                pozycja.KorygujeId = korygujeId;
                pozycja.WartoscBrutto = wartoscBrutto;
                pozycja.WartoscNetto = wartoscNetto;
                pozycja.WartoscBruttoPrzedRabatem = wartoscPrzedRabatem;
                pozycja.WartoscNettoPrzedRabatem = wartoscNettoPrzedRabatem;
                pozycja.WartoscRabatu = wartoscRabatu;
                pozycja.WartoscVat = wartoscVat;
                pozycja.StawkaVAT = stawkaVat;
                pozycja.Stan = Pozycja.StanPozycjiEnum.Utworzona;
                // Corrections and warehouse receipts store the discount kept aside earlier.
                if (KontekstInstance.BiezacyDokument != null && (KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.Korekta || KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.PrzyjecieMagazynowe))
                    pozycja.RabatBazodanowy = podwojnyRabat.Value;
                return pozycja;
            }
            else
            {
                // Without a product, only the quantity, discount and number are set.
                Pozycja pozycja = new Pozycja();
                pozycja.Ilosc = ilosc;
                if (rabat == null) pozycja.RabatBazodanowy = 0M;
                else pozycja.RabatBazodanowy = (decimal)rabat;
                int lp = 0;
                if (KontekstInstance.BiezacyDokument != null)
                    lp = KontekstInstance.BiezacyDokument.Pozycje.Count + 1;
                pozycja.Lp = lp;
                return pozycja;
            }
        }

        public List<FormaPlatnosci> F_zwrocFormyPlatnosci(Dokument d, out Wynik wynik)
        {
            // Payment forms and product images come from the database as is.
            return m_dbReader.F_zwrocFormyPlatnosci(d, out wynik);
        }
        public Bitmap F_zwrocZdjecieTowaru(int? idTowaru, out Wynik wynik)
        {
            return m_dbReader.F_zwrocZdjecieTowaru(idTowaru, out wynik);
        }
        public void F_wprowadzKontrahenta(Podmiot podmiot, out Wynik wynik)
        {
            // Customer add, change and fix calls go straight to the database.
            m_dbReader.F_wprowadzKontrahenta(podmiot, out wynik);
        }

        public void F_zmienKontrahenta(Podmiot podmiot, out Wynik wynik)
        {
            m_dbReader.F_zmienKontrahenta(podmiot, out wynik);
        }

        public void F_poprawKontrahenta(Podmiot podmiot, out Wynik wynik)
        {
            m_dbReader.F_poprawKontrahenta(podmiot, out wynik);
        }


        public void F_stworzNowyDokument(bool wymusFakture)
        {
            //Ustawiamy domyslne wartosci dla stworzonego dokumentu.
            KontekstInstance.BiezacyDokumentRabat = null;
            KontekstInstance.BiezacyRabat = null;
            KontekstInstance.BiezacyRabatReczny = null;

            KontekstInstance.BiezacyDokument = new Dokument();
            // Change notification is off while the defaults are assigned and turned on again
            // afterwards.
            KontekstInstance.BiezacyDokument.PowiadamiajOZmianieTypuDokumentu = false;
            KontekstInstance.BiezacyDokument.Wystawil = KontekstInstance.BiezacyPracownik;
            // A forced invoice is never simplified; otherwise the system default decides.
            KontekstInstance.BiezacyDokument.CzyUproszczona = !wymusFakture && Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.DomyslnyDokumentUproszczony;
            KontekstInstance.BiezacyDokument.Typ = Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.DomyslnyDokumentKontekstowy;
            KontekstInstance.BiezacyDokument.DataOtwarcia = DateTime.Now;
            KontekstInstance.BiezacyDokument.StanZapisu = Dokument.StanZapisuDokumentuEnum.Niezapisany;
            KontekstInstance.BiezacyDokument.PowiadamiajOZmianieTypuDokumentu = true;
            KontekstInstance.BiezacyDokument.Kasa = KontekstInstance.DomyslnaKasa;
            KontekstInstance.BiezacyKlient = null;
            // The queue takes the new document; in online-save mode it starts writing items at
            // once.
            m_kolejkaDB.F_przyjmijDokument(KontekstInstance.BiezacyDokument);
            if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZapisOnLineSprzedazy)
                m_kolejkaDB.F_zapisujPozycjeDoBazy();
        }
        public void F_stworzNowyDokument()
        {
            // Creates a document without forcing an invoice.
            F_stworzNowyDokument(false);
        }
        public void F_przywrocDokument(Dokument dokument)
        {
            // The queue is cleared before it takes the restored document.
            m_kolejkaDB.F_resetuj();
            m_kolejkaDB.F_przyjmijDokument(dokument);
            if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZapisOnLineSprzedazy)
                m_kolejkaDB.F_zapisujPozycjeDoBazy();
        }

        public void F_przywrocPozycjeNaDokument(Pozycja pozycja)
        {
            // A restored item goes only to the queue; it is not added to the document list again
            // and not printed, and an unsaved document becomes Nowy.
            pozycja.PozycjaPrzywracana = true;
            if (KontekstInstance.BiezacyDokument.StanZapisu == Dokument.StanZapisuDokumentuEnum.Niezapisany)
                KontekstInstance.BiezacyDokument.StanZapisu = Dokument.StanZapisuDokumentuEnum.Nowy;
            pozycja.Stan = Pozycja.StanPozycjiEnum.Nowa;
            m_kolejkaDB.F_dodajPozycje(pozycja);
        }

        public bool F_czyWszystkiePozycjeZapisane()
        {
            return m_kolejkaDB.F_czyWszystkiePozycjeZapisane();
        }

        public void F_zglosBiezacePozycjeDoUsuniecia()
        {
            m_kolejkaDB.F_zglosBiezacePozycjeDoUsuniecia();
        }
        public Pozycja F_dodajPozycjeNaDokument(Pozycja pozycja)
        {
            return F_dodajPozycjeNaDokument(pozycja, true);
        }
        public Pozycja F_dodajPozycjeNaDokument(Pozycja pozycja, bool czyRejestrowacFiskalnie)
        {
            // Jezeli to pierwsza pozycja na aktualnym dokumencie, to tworzymy dokument.
            if (KontekstInstance.BiezacyDokument == null)
            {
                KontekstInstance.BiezacyDokument = new Dokument();
                KontekstInstance.BiezacyDokument.DataOtwarcia = DateTime.Now;
                KontekstInstance.BiezacyDokument.StanZapisu = Dokument.StanZapisuDokumentuEnum.Niezapisany;
                KontekstInstance.BiezacyDokument.Kasa = KontekstInstance.DomyslnaKasa;
                m_kolejkaDB.F_przyjmijDokument(KontekstInstance.BiezacyDokument);
            }
            if (KontekstInstance.BiezacyDokument.StanZapisu == Dokument.StanZapisuDokumentuEnum.Niezapisany)
                KontekstInstance.BiezacyDokument.StanZapisu = Dokument.StanZapisuDokumentuEnum.Nowy;
            pozycja.Stan = Pozycja.StanPozycjiEnum.Nowa;

            // The item joins the document before the pairing search, so the search below also sees
            // it.
            KontekstInstance.BiezacyDokument.F_dodajPozycje(pozycja);
            Pozycja pozycjaSciernajaZPozycja = null;
            // Jesli dodajemy zwrot to szukamy pozycji, ktora sie z nim znosi.
            if (KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.Korekta)
            {
                //Jesli mamy powiazany z fs dokument wtedy korygujemy po fsie
                if (KontekstInstance.BiezacyDokument.Powiazany != null)
                    foreach (Pozycja p in KontekstInstance.BiezacyDokument.Pozycje)
                    {
                        if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Storno && p.TypPozycji == Pozycja.TypPozycjiEnum.Suma && p.KorygujeId > 0
                            && p.KorygujeId == pozycja.KorygujeId)
                        {
                            if (p.Ilosc + pozycja.Ilosc == 0) pozycjaSciernajaZPozycja = p;
                        }
                    }
                //jesli nie to korygujemy standardowo po fs nie powiazanym
                else
                {
                    foreach (Pozycja p in KontekstInstance.BiezacyDokument.Pozycje)
                    {
                        if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Storno && p.TypPozycji == Pozycja.TypPozycjiEnum.Suma
                            && pozycja.KorygujeLp == p.Lp)
                        {
                            if (p.Ilosc + pozycja.Ilosc == 0) pozycjaSciernajaZPozycja = p;
                        }
                    }
                }
            }


            if (pozycjaSciernajaZPozycja == null)
            {
                // An unpaired item is queued and, when asked, printed online.
                m_kolejkaDB.F_dodajPozycje(pozycja);
                if (czyRejestrowacFiskalnie)
                    F_fiskalizujPozycje(pozycja);
                return null;
            }
            else
            {
                List<Pozycja> pozycje = KontekstInstance.BiezacyDokument.Pozycje;
                // A paired item and its match leave both the document and the queue; the match is
                // returned so the caller can update its display.
                pozycje.Remove(pozycja);
                pozycje.Remove(pozycjaSciernajaZPozycja);
                m_kolejkaDB.F_usunPozycje(pozycja);
                m_kolejkaDB.F_usunPozycje(pozycjaSciernajaZPozycja);
                return pozycjaSciernajaZPozycja;
            }
        }

        public static Promocja f_ZnajdzPasujacaPromocje(Towar twr, DateTime dataStworzeniaPozycji)
        {
            // Of all promotions covering the product on the current document at that time, the one
            // with the largest discount is returned.
            List<Promocja> wszystkiePasujace = new List<Promocja>();

            foreach (Promocja promocja in KontekstInstance.Promocje)
                if (promocja.CzyObejmuje(twr, KontekstInstance.BiezacyDokument, dataStworzeniaPozycji)) wszystkiePasujace.Add(promocja);

            if (wszystkiePasujace.Count > 0)
            {
                // An ascending sort then a reverse puts the largest discount first; with equal
                // discounts the order is not fixed, since List.Sort is not stable.
                wszystkiePasujace.Sort(delegate(Promocja pr1, Promocja pr2) { return pr1.Rabat.CompareTo(pr2.Rabat); });
                wszystkiePasujace.Reverse();

                return wszystkiePasujace[0];
            }

            return null;
        }

        public void F_anulujOtwarcieSesji(out Wynik wynik)
        {
            // Cancels the opening of the current session for the current user.
            m_dbReader.F_anulujOtwarcieSesji(KontekstInstance.SesjaId, KontekstInstance.BiezacyPracownik.Login, out wynik);
        }

        public bool F_czyFormyPlatnosciAktualne(out Wynik wynik)
        {
            return m_dbReader.F_czyFormyPlatnosciAktualne(m_dataPobraniaFormPlatnosci, out wynik);
        }


        public List<int?> F_zwrocFiltrowaneObiekty(TrybWyszukiwania m_aktualnyTryb, string m_zapamietanyFiltr, out Wynik wynik)
        {
            return m_dbReader.F_zwrocFiltrowaneObiekty(m_aktualnyTryb, m_zapamietanyFiltr, out wynik);
        }



        public List<Uzytkownik> F_zwrocListeUzytkownikow(string uprawnienie, bool wymuszajPobieranieZBazy, out Wynik wynik)
        {
            List<Uzytkownik> pracownicy;
            
            // Uses the cached users unless a reload is forced.
            if (m_zbuforowaniPracownicy != null && !wymuszajPobieranieZBazy)
            {
                wynik = new Wynik();
                pracownicy = m_zbuforowaniPracownicy;
            }
            else
            {
                pracownicy = m_dbReader.F_zwrocListeUzytkownikow(out wynik);
                m_zbuforowaniPracownicy = pracownicy;
            }

            // A forced reload with no permission uses an empty name, so every user goes through a
            // forced permission read and is kept only if that read finds the empty name.
            if (wymuszajPobieranieZBazy && uprawnienie == null) uprawnienie = String.Empty;

            if (uprawnienie != null)
            {
                List<Uzytkownik> listaPracownikow = new List<Uzytkownik>();
                // Sprawdzamy czy kazdy z operatorow ma podane uprawnienie.
                foreach (Uzytkownik pracownik in pracownicy)
                {
                    // Each user's permissions are checked, and the forced flag is passed on.
                    if (F_czyJestUprawnienie(pracownik.Login, uprawnienie, wymuszajPobieranieZBazy, out wynik))
                        listaPracownikow.Add(pracownik);
                }
                return listaPracownikow;
            }
            else
                return pracownicy;
        }

        public Sesja F_zwrocStanSesji(string login, out Wynik wynik)
        {
            // Session state for the login on this station.
            return m_dbReader.F_zwrocStanSesji(login, KontekstInstance.Stanowisko.StanowiskoId, out wynik);
        }

        public void F_naprawSesje(out Wynik wynik)
        {
            m_dbReader.F_naprawSesje(KontekstInstance.BiezacyPracownik.Id, out wynik);
        }

        public void F_wylogujZSesji(out Wynik wynik)
        {
            m_dbReader.F_wylogujZSesji(KontekstInstance.SesjaId, out wynik);
        }

        public void F_wprowadzOtwierajacegoSesji(int otwierajacyId, out Wynik wynik)
        {
            m_dbReader.F_wprowadzOtwierajacegoSesji(KontekstInstance.SesjaId, otwierajacyId, out wynik);
        }

        public void F_wprowadzZamykajacegoSesji(int zamykajacyId, out Wynik wynik)
        {
            m_dbReader.F_wprowadzZamykajacegoSesji(KontekstInstance.SesjaId, zamykajacyId, out wynik);
        }

        public void F_otworzSesje(out Wynik wynik)
        {
            // Opens a session for the current user; the returned id becomes the context's session
            // id.
            KontekstInstance.SesjaId = m_dbReader.F_otworzSesje(KontekstInstance.BiezacyPracownik.Login, out wynik);
        }

        void m_kolejkaDB_BladKrytyczny(Wynik wynik)
        {
            // Queue errors are only written to the log, with type, message and SQL text.
            Logger.F_loguj(wynik.RodzajBledu.ToString() + "  " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
        }
        public void F_zapiszDokument(out Wynik wynik)
        {
            wynik = new Wynik();
            Dokument ostatniZapisany = null;
            // Saves the current document as many times as Temp.IleDublowanychDokumentow says,
            // reusing the same object for each copy.
            for (int i = 0; i < Temp.IleDublowanychDokumentow; ++i)
            {
                Dokument dokument = KontekstInstance.BiezacyDokument;

                // Item writing starts here unless online saving already wrote them; warehouse
                // receipts always start writing.
                if (!(Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZapisOnLineSprzedazy && 
                    KontekstInstance.BiezacyDokument.Typ != Dokument.TypDokumentuEnum.Korekta &&
                    KontekstInstance.BiezacyDokument.Typ != Dokument.TypDokumentuEnum.FakturaWewnetrzna && KontekstInstance.BiezacyDokument.Typ != Dokument.TypDokumentuEnum.FakturaDetaliczna)
                    || KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.PrzyjecieMagazynowe)
                    m_kolejkaDB.F_zapisujPozycjeDoBazy();

                int limit = 0;
                bool wszystkieZapisane = true;
                // Waits in 100 ms steps until the queue has saved every item. After 100 steps,
                // about 10 seconds, one log line is written, but the wait goes on with no limit.
                do
                {
                    System.Threading.Thread.Sleep(100);
                    wszystkieZapisane = true;
                    if (limit < 100) limit++;
                    foreach (Pozycja pozycja in dokument.Pozycje)
                        if (pozycja.StanZapisu == Pozycja.StanZapisuPozycjiEnum.Niezapisany) wszystkieZapisane = false;

                    if (limit == 100)
                    {
                        Logger.F_loguj("Prawdopodobne zawieszenie na zapisie dokumentu");
                        ++limit;
                    }

                } while (!wszystkieZapisane);

                // Totals are computed after all items are saved. The queue then finishes the
                // header and sets Zapisany, which is waited for without a limit.
                dokument.F_podsumujDokument();

                dokument.StanZapisu = Dokument.StanZapisuDokumentuEnum.ZapisujeZakonczony;

                while (dokument.StanZapisu != Dokument.StanZapisuDokumentuEnum.Zapisany)
                {
                    System.Threading.Thread.Sleep(100);
                }

                wynik = new Wynik();
                wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
                // Item writing stops once the document is saved.
                m_kolejkaDB.F_wylaczZapisywaniePozycji();

                // On each pass after the first, the document kept from the previous pass gets
                // state code 1.
                if (ostatniZapisany != null)
                {
                    Wynik w = new Wynik();
                    m_dbReader.F_zmienStanDokumentu(ostatniZapisany.Id, 1, out w);
                }

                // przygotowanie do zapisu kolejnej kopii dokumentu
                if (Temp.IleDublowanychDokumentow > 1)
                {
                    // For more than one copy the document and its items are reset to unsaved and
                    // queued again for the next pass.
                    m_kolejkaDB.F_resetuj();
                    dokument.StanZapisu = Dokument.StanZapisuDokumentuEnum.Nowy;
                    foreach (var p in dokument.Pozycje) p.StanZapisu = Pozycja.StanZapisuPozycjiEnum.Niezapisany;
                    m_kolejkaDB.F_przyjmijDokument(dokument);
                    foreach (var p in dokument.Pozycje) m_kolejkaDB.F_dodajPozycje(p);

                    ostatniZapisany = dokument;
                }
            }
        }

        public void F_aktualizujOdbiorceDokumentu(int dokId, int khId, out Wynik wynik)
        {
            // The result is reset before the database changes the document's customer.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            m_dbReader.F_aktualizujKontrahenta(dokId, khId, out wynik);
        }

        public bool F_logujSieDoSesji(out Wynik wynik)
        {
            // A negative session id from the database means sign-in failed.
            KontekstInstance.SesjaId = m_dbReader.F_logujDoSesji(KontekstInstance.BiezacyPracownik.Login, 
                KontekstInstance.Stanowisko.StanowiskoId, out wynik);
            if (KontekstInstance.SesjaId < 0) return false;
            return true;
        }

        public void F_resetuj()
        {
            // Drops the current document and clears the queue.
            KontekstInstance.BiezacyDokument = null;
            m_kolejkaDB.F_resetuj();
        }

        public Urzadzenia.ObiektyUstawien.WagaUstawienia F_zwrocUstawieniaWagi(out Wynik wynik)
        {
            // Device settings are read for this station's id; the text printer uses the printer id
            // set on the station.
            return m_dbReader.F_zwrocUstawieniaWagi(KontekstInstance.Stanowisko.StanowiskoId, out wynik);
        }
        public Urzadzenia.ObiektyUstawien.CzytnikRSUstawienia F_zwrocUstawieniaCzytnikaRS(out Wynik wynik)
        {
            return m_dbReader.F_zwrocUstawieniaCzytnikaRS(KontekstInstance.Stanowisko.StanowiskoId, out wynik);
        }
        public Urzadzenia.ObiektyUstawien.DrukarkaFiskalnaUstawienia F_zwrocUstawieniaDrukarkiFiskalnej(out Wynik wynik)
        {
            return m_dbReader.F_zwrocUstawieniaDrukarkiFiskalnej(KontekstInstance.Stanowisko.StanowiskoId, out wynik);
        }
        public Urzadzenia.ObiektyUstawien.WyswietlaczUstawienia F_zwrocUstawieniaWyswietlacza(out Wynik wynik)
        {
            return m_dbReader.F_zwrocUstawieniaWyswietlacza(KontekstInstance.Stanowisko.StanowiskoId, out wynik);
        }
        public DrukarkaTekstowaUstawienia F_zwrocUstawieniaDrukarkiTekstowej(out Wynik wynik)
        {
            return m_dbReader.F_zwrocUstawieniaDrukarkiTekstowej(KontekstInstance.Stanowisko.DrukarkaTekstowaId, out wynik);
        }

    }
}
