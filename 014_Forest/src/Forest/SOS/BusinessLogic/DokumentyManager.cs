/*
 * Manages warehouse and sales documents on top of DbAPI and SubiektSprintZarzadzanie, and sends
 * sales documents to fiscal printing through an ISerwerFiskalizacji. The two list searches each
 * cache their last full read together with the criteria used, and return that cache until the
 * criteria, the search key or the search mode change, or a refresh is forced. Fiskalizuj connects
 * on first use by calling InicjalizujPolaczenieFiskalizacja. That method finds the workstation row
 * matching this host, may start the local Windows service, and stores the device name and printer
 * settings that later calls use. Some failed prints record the document id, so the next print
 * first runs device recovery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using SOSDataProvider;
using Forest.Fiskalizacja.Wspolne;
using Forest.Fiskalizacja.Wspolne.StawkiVAT;
using System.ServiceProcess;
using System.Threading;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.SOS.BusinessLogic
{
    /// <summary>
    /// One instance holds two separate list caches, for warehouse and sales documents, plus one
    /// fiscal connection state. Its fields are read and rewritten by successive calls, so what a
    /// call returns depends on the calls made before it.
    /// </summary>
    public class DokumentyManager
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private DbAPI m_dbapi;
        private SubiektSprintZarzadzanie m_zarzadzanie;
        /// <summary>
        /// Null until InicjalizujPolaczenieFiskalizacja passes its checks. It is set back to null
        /// on any failure there, and Fiskalizuj then initialises again on its next call.
        /// </summary>
        private ISerwerFiskalizacji m_serwerFiskalizacji = null;
        /// <summary>
        /// Id of the document whose print ended in BladTransmisji, BrakPapieru or
        /// NiewykonanyRaportDobowy. While it is set, the next Fiskalizuj first asks the server to
        /// recover the device.
        /// </summary>
        private int? m_bladPrzyFiskalizacjiDokumentuId = null;
        /// <summary>
        /// Last state polled for a print job. When recovery fails, Fiskalizuj uses this state to
        /// describe the earlier error.
        /// </summary>
        private StanFiskalizacjiClass m_stanFiskalizacji = null;
        /// <summary>
        /// Printer settings taken from the workstation after the server test passes. Fiskalizuj
        /// writes the protocol name reported by the device into this same object.
        /// </summary>
        private DrukarkaFiskalnaUstawienia m_ustawieniaDrukarki;

        #region dokumenty magazynowe
        /// <summary>
        /// Every warehouse document from the last read, keyed by id. m_WybraneMag holds the ordered
        /// subset that matched the search key, and the fields after it remember the criteria of
        /// that read.
        /// </summary>
        private Dictionary<int?, DokumentMagazynowy> m_WszystkieMag;
        private List<DokumentMagazynowy> m_WybraneMag;
        private DateTime? m_dataOdMag;
        private DateTime? m_dataDoMag;
        private DokumentMagazynowyEnum? m_typMag;
        private string m_kluczWyszukiwaniaMag;
        private TrybWyszukiwania m_trybWyszukiwaniaMag;
        private DokumentMagazynowy.SyncStatusEnum? m_status;
        private KategoriaDokumentu m_kategoriaMag;
        #endregion

        #region dokumenty sprzedazy
        /// <summary>
        /// Sales counterpart of the warehouse cache. m_Wszystkie is the full read keyed by id, and
        /// m_Wybrane is the ordered and possibly paged selection that is returned to callers.
        /// </summary>
        private Dictionary<int?, Dokument> m_Wszystkie;
        private List<Dokument> m_Wybrane;
        private DateTime? m_dataOd;
        private DateTime? m_dataDo;
        private Dokument.TypDokumentuEnum? m_typ;
        private KategoriaDokumentu m_kategoria;
        private string m_kluczWyszukiwania;
        private TrybWyszukiwania m_trybWyszukiwania;
        private Dokument.SyncStatusEnum? m_zsynchronizowane;
        /// <summary>
        /// Device name passed to every server call. It stays empty until an initialisation gets
        /// past the server test.
        /// </summary>
        private string m_nazwaUrzadzenia = "";
        #endregion

        public DokumentyManager(DbAPI dbapi,SubiektSprintZarzadzanie zarzadzanie)
        {
            m_zarzadzanie = zarzadzanie;
            m_dbapi = dbapi;
        }

        /// <summary>
        /// Starts the service only when it is Stopped, then waits up to 30 seconds for Running. If
        /// that time runs out, WaitForStatus throws System.ServiceProcess.TimeoutException. When no
        /// service with the expected name is installed, the method returns without doing anything.
        /// </summary>
        private void UruchomUslugeFiskalnaLokalnie()
        {
            ServiceController serviceController = ZnajdzUslugeFiskalizacji();
            if (serviceController == null)
            {
                return;
            }

            if (serviceController.Status == ServiceControllerStatus.Stopped)
            {
                serviceController.Start();
            }

            // This wait also runs when the service was already running or still starting, so a
            // pending start is awaited instead of being started a second time.
            serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// Mirror of the start routine: stops the service only when it is Running, then waits up to
        /// 30 seconds for Stopped, and does nothing when the service is not found.
        /// </summary>
        private void WylaczUslugeFiskalnaLokalnie()
        {
            ServiceController serviceController = ZnajdzUslugeFiskalizacji();
            if (serviceController == null)
            {
                return;
            }

            if (serviceController.Status == ServiceControllerStatus.Running)
            {
                serviceController.Stop();
            }

            serviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// Goes through every service on this machine and keeps the last one whose ServiceName
        /// equals the constant exactly, with case-sensitive Equals. Returns null when no service
        /// matches.
        /// </summary>
        private ServiceController ZnajdzUslugeFiskalizacji()
        {
            const string nazwaSerwisu = "SerwisFiskalizacji";
            ServiceController serviceController = null;

            foreach (ServiceController service in ServiceController.GetServices())
            {
                if (service.ServiceName.Equals(nazwaSerwisu))
                    serviceController = service;
            }
            return serviceController;
        }

        /// <summary>
        /// Restarts the service only when the workstation's computer address is localhost. A remote
        /// address throws InvalidOperationException, and a missing workstation or printer
        /// configuration throws Exception. The connection fields are not touched, so
        /// m_serwerFiskalizacji and the pending-error id keep their values.
        /// </summary>
        public void RestartujUslugeFiskalizacji()
        {
            Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia ustawieniaStanowiska = ZnajdzUstawieniaStanowiska();
            if (ustawieniaStanowiska != null)
            {
                if(ustawieniaStanowiska.DrukarkaFiskalna == null)
                {
                    throw new Exception("Brak konfiguracji fiskalnej dla bieżącego stanowiska.");
                }
                // ToLower makes the comparison case-insensitive, so LOCALHOST also counts as
                // local. The stop finishes waiting before the start begins, so the two steps never
                // overlap.
                if (ustawieniaStanowiska.DrukarkaFiskalna.AdresSerwisu.AdresSieciowyKomputera.ToLower().Equals("localhost"))
                {
                    WylaczUslugeFiskalnaLokalnie();
                    UruchomUslugeFiskalnaLokalnie();
                }
                else
                {
                    throw new InvalidOperationException("Nie można restartować usługi na zdalnym stanowisku.");
                }
            }
            else
            {
                throw new Exception("Brak danych o konfiguracji bieżącego stanowiska.");
            }
        }

        /// <summary>
        /// Clears the pending-error id and the server reference first, so any failure leaves no
        /// connection and no pending recovery. The steps run in order: find the workstation, start
        /// the local service if needed, wrap AdresSerweraFiskalizacji, test the server, store the
        /// printer settings and device name, then test the device.
        /// </summary>
        public void InicjalizujPolaczenieFiskalizacja()
        {
            try
            {
                m_bladPrzyFiskalizacjiDokumentuId = null;
                m_serwerFiskalizacji = null;
                Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia ustawieniaStanowiska = ZnajdzUstawieniaStanowiska();
                if (ustawieniaStanowiska != null)
                {
                    if (ustawieniaStanowiska.DrukarkaFiskalna == null)
                    {
                        throw new Exception("Brak konfiguracji fiskalnej dla bieżącego stanowiska.");
                    }
                    string adres = ustawieniaStanowiska.DrukarkaFiskalna.AdresSerwisu.AdresSerweraFiskalizacji;

                    if (ustawieniaStanowiska.DrukarkaFiskalna.AdresSerwisu.AdresSieciowyKomputera.ToLower().Equals("localhost"))
                    {
                        // The local service is started before the wrapper is created, so that
                        // TestujSerwer below can reach it.
                        UruchomUslugeFiskalnaLokalnie();
                    }
                    m_serwerFiskalizacji = new SerwerFiskalizacjiWrapper(adres);
                    bool serwerOk = m_serwerFiskalizacji.TestujSerwer();
                    if (serwerOk)
                    {
                        // The settings and device name are stored before the device test. They
                        // therefore stay set when that test fails, because the catch below clears
                        // only the server reference.
                        m_ustawieniaDrukarki = ustawieniaStanowiska.DrukarkaFiskalna;
                        m_nazwaUrzadzenia = ustawieniaStanowiska.DrukarkaFiskalna.NazwaUrzadzenia;
                        if (!m_serwerFiskalizacji.TestujUrzadzenie(m_nazwaUrzadzenia))
                        {
                            throw new Exception("Brak połączenia z urządzeniem fiskalnym.");
                        }
                    }
                    else
                    {
                        throw new Exception("Brak połączenia z serwerem fiskalizacji.");
                    }
                }
                else
                {
                    throw new Exception("Brak danych o konfiguracji bieżącego stanowiska.");
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the configuration checks above, leaves
                // m_serwerFiskalizacji null, so a later Fiskalizuj repeats the whole
                // initialisation.
                m_serwerFiskalizacji = null;
                throw ex;
            }
        }

        /// <summary>
        /// Takes the host name from a DNS lookup of localhost. Returns the first workstation from
        /// Stanowiska_ZwrocListe(false) whose NazwaSieciowa equals that name with case-sensitive
        /// Equals, or null when none matches.
        /// </summary>
        private Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia ZnajdzUstawieniaStanowiska()
        {
            string nazwaSieciowa = System.Net.Dns.GetHostEntry("localhost").HostName;
            var stanowiskaZBazy = m_dbapi.Stanowiska_ZwrocListe(false);
            StanowiskoUstawienia ustawieniaStanowiska = null;
            foreach (StanowiskoUstawienia stanowisko in stanowiskaZBazy)
            {
                if (stanowisko.NazwaSieciowa.Equals(nazwaSieciowa))
                {
                    ustawieniaStanowiska = stanowisko;
                    break;
                }
            }
            return ustawieniaStanowiska;
        }


        public List<DokumentMagazynowy> ZwrocListeNowychDokumentowMagazynowych()
        {
            return m_dbapi.ZwrocListeDokumentowMagazynowych(true);
        }

        public void DodajDokumentMagazynowy(DokumentMagazynowy dok)
        {
            // Records the currently logged-in user from m_zarzadzanie together with the new
            // document. PoprawDokumentMagazynowy below does the same for edits.
            m_dbapi.DodajDokumentMagazynowy(dok, m_zarzadzanie.ZalogowanyUzytkownik);
        }

        public void PoprawDokumentMagazynowy(DokumentMagazynowy dok)
        {
            m_dbapi.PoprawDokumentMagazynowy(dok, m_zarzadzanie.ZalogowanyUzytkownik);
        }

        /// <summary>
        /// Usuwa dokument z bazy SOS.
        /// </summary>
        public void UsunDokumentMagazynowy(DokumentMagazynowy dok)
        {
            // usunąć można tylko dokumenty Własne. Zaimp. z SH nie można, nawet jak ich status to 0.

            if (!dok.Wlasny)
                throw new Exception("Nie można usuwać dokumentów zaimportowanych z systemu handlowego.");

            if(dok.Wlasny &&  dok.Status != DokumentMagazynowy.SyncStatusEnum.nowy)
                throw new Exception("Nie można usuwać dokumentów zatwierdzonych.");

            // Deletes by Id only. The object passed in is not changed, so callers still holding it
            // must drop it themselves.
            m_dbapi.UsunDokumentMagazynowy(dok.Id);
        }

        /// <summary>
        /// Overload without paging. It passes null bounds, so the cached selection is never cut
        /// down to a page.
        /// </summary>
        public List<DokumentMagazynowy> ZwrocListeDokumentowMagazynowych(TrybWyszukiwania trybWyszukiwania,
 DokumentMagazynowyEnum? typ, DateTime? dataOd, DateTime? dataDo, DokumentMagazynowy.SyncStatusEnum? status, KategoriaDokumentu kategoria, string kluczWyszukiwania, bool odswiezWszystkie)
        {
            return ZwrocListeDokumentowMagazynowych(trybWyszukiwania, typ, dataOd, dataDo, status, kategoria, kluczWyszukiwania, odswiezWszystkie, null, null);
        }

        /// <summary>
        /// Cache rule: the data is read again when odswiezWszystkie is true, when nothing is cached
        /// yet, when type, dates, status or category differ from the last call, or when the search
        /// key or mode differ. Otherwise the earlier m_WybraneMag is returned as it is, with any
        /// paging applied before. The page bounds themselves are not part of that comparison.
        /// </summary>
        public List<DokumentMagazynowy> ZwrocListeDokumentowMagazynowych(TrybWyszukiwania trybWyszukiwania,
            DokumentMagazynowyEnum? typ, DateTime? dataOd, DateTime? dataDo, DokumentMagazynowy.SyncStatusEnum? status, KategoriaDokumentu kategoria, string kluczWyszukiwania, bool odswiezWszystkie, int? pierwszyWiersz, int? ostatniWiersz)
        {
            try
            {
                bool wszystkieOdczytac = false;
                if (!odswiezWszystkie)
                {
                    // Jest po co wczytywac, cos juz jest wczytanego. Czy jest nowe kryterium?
                    if (!(m_WybraneMag != null && (m_typMag == typ && m_dataOdMag == dataOd && m_dataDoMag == dataDo && m_status == status && m_kategoriaMag == kategoria)))
                    {
                        wszystkieOdczytac = true;
                    }                
                }
                else
                    wszystkieOdczytac = true;

                // A new read loads every document for type, dates, status and category, then asks
                // for the ids that match the search key. The flag is true here and false in the
                // sales search.
                if (wszystkieOdczytac || m_kluczWyszukiwaniaMag != kluczWyszukiwania || m_trybWyszukiwaniaMag != trybWyszukiwania) // kita albo zm. kryteriow selekcji albo tryb odswiezania
                {
                    // odczytac wszystko
                    this.m_WszystkieMag = m_dbapi.ZwrocListeDokumentowMag(typ, dataOd, dataDo, status, kategoria, null, null);

                    // zawęzic 
                    List<int?> przefiltrowane = m_dbapi.ZwrocIDDokumentow(trybWyszukiwania,kluczWyszukiwania, true);

                    // na koniec przepisać
                    m_WybraneMag = new List<DokumentMagazynowy>();
                    // The result keeps the order of the id list. Ids missing from the loaded
                    // dictionary are dropped, so the result holds only documents that pass both
                    // the criteria and the search key.
                    foreach (int? id in przefiltrowane)
                    {
                        if (m_WszystkieMag.ContainsKey(id))
                        {
                            m_WybraneMag.Add(m_WszystkieMag[id]);
                        }
                    }

                    // Paging is applied only when both bounds are given. It skips pierwszyWiersz -
                    // 1 items and then takes items up to row ostatniWiersz; for example 1 and 20 return the
                    // first 20 matches. The paged list replaces the cached selection.
                    if (pierwszyWiersz != null && ostatniWiersz != null)
                    {
                        m_WybraneMag = m_WybraneMag.Skip(pierwszyWiersz.Value - 1).Take(ostatniWiersz.Value - pierwszyWiersz.Value + 1).ToList();
                    }
                }

                return m_WybraneMag;
            }
            catch
            {
                // On failure the selection is cleared, so the next call finds m_WybraneMag null
                // and reads again whatever its arguments are.
                m_WybraneMag = null;
                throw;
            }
            finally
            {
                // Runs after success and after failure alike, so the criteria are remembered even
                // when the read threw. The cleared selection still forces a fresh read next time.
                m_trybWyszukiwaniaMag = trybWyszukiwania;
                m_typMag = typ;
                m_dataOdMag = dataOd;
                m_dataDoMag = dataDo;
                m_status = status;
                m_kluczWyszukiwaniaMag = kluczWyszukiwania;
                m_kategoriaMag = kategoria;
            }
        }

        public void OznaczDoSynchronizacji(DokumentMagazynowy d)
        {
            // The database is updated first and the in-memory status second, so if the update
            // throws, the object keeps its old status.
            m_dbapi.OznaczDoSynchronizacji(d);
            d.Status = DokumentMagazynowy.SyncStatusEnum.doSynchronizacji;
        }

        public void Odloz(DokumentMagazynowy p)
        {
            // Same order as above: the database change first, then the status on the object.
            m_dbapi.OdlozDokument(p);
            p.Status = DokumentMagazynowy.SyncStatusEnum.odlozone;
        }

        /// <summary>
        /// Loads the positions by document Id. When there is a supplier, it is replaced by a fresh
        /// copy loaded by its Id and then completed by KontrahenciManager.
        /// </summary>
        public void UzupelnijDane(DokumentMagazynowy t)
        {
            t.Pozycje = m_dbapi.ZwrocPozycjeDokumentuMagazynowego(t.Id);

            if (t.Dostawca != null)
            {
                t.Dostawca = m_dbapi.ZwrocDanePodmiotu(t.Dostawca.Id);
                m_zarzadzanie.KontrahenciManager.UzupelnijDaneKontrahenta(t.Dostawca);
            }
        }

      
        public bool InwentaryzacjaWewnetrznaKonieczna()
        {
            return m_dbapi.InwentaryzacjaWewnetrznaKonieczna();
        }

        /// <summary>
        /// Sprawdza czy w bazie danych znajdują się niewykorzystane dokumenty magazynowe w wybranym statusie.
        /// </summary>
        public bool JestDokumentNiezsynchronizowany(DokumentMagazynowyEnum typDokumentu)
        {
            return m_dbapi.JestDokumentNiezsynchronizowany(typDokumentu);
        }

        /// <summary>
        /// Flow: make sure a connection exists, recover from an earlier failed print, build a
        /// DokumentFiskalny header in invoice or receipt form, convert the positions, submit them
        /// offline, and poll the job until it settles. Then the document is marked in the database,
        /// or an exception is thrown with a message for the final state.
        /// </summary>
        public void Fiskalizuj(Dokument dok, bool jakoParagon = false)
        {
            if (m_serwerFiskalizacji == null)
            {
                InicjalizujPolaczenieFiskalizacja();
            }

            if (m_bladPrzyFiskalizacjiDokumentuId != null)
            {
                // Recovery runs on the device before any new print. NieOK throws and leaves the
                // pending id set, so every later call tries recovery again first.
                WynikPrzywracaniaPoBledzie przywracanie = m_serwerFiskalizacji.PrzywrocPoBledzieEnum(m_nazwaUrzadzenia, "fiskalizacja SOS");
                if (przywracanie == WynikPrzywracaniaPoBledzie.NieOK)
                {
                    throw new Exception("Nie udało się przywrócić poprawnego działania serwisu fiskalizacji po błędzie: \r\n\r\n"
                        + (m_stanFiskalizacji == null ? "Brak opisu błędu" : string.Format("{0}: {1}", m_stanFiskalizacji.StanFiskalizacji, m_stanFiskalizacji.Opis)));
                }
                else if ((przywracanie & WynikPrzywracaniaPoBledzie.WykonanoRaport) == WynikPrzywracaniaPoBledzie.WykonanoRaport)
                {
                    try
                    {
                        m_dbapi.UstawZafiskalizowany(m_bladPrzyFiskalizacjiDokumentuId.Value);
                        if (m_bladPrzyFiskalizacjiDokumentuId.Value == dok.Id)
                        {
                            dok.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Zafiskalizowany;
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Dokument został poprawnie zafiskalizowany, ale nie został zmodyfikowany stan w bazie danych. \r\n\r\nBłąd: " + ex.Message, ex);
                    }
                }
                // The pending id is also cleared for any other result that is not NieOK, including
                // results without WykonanoRaport, and printing then continues.
                m_bladPrzyFiskalizacjiDokumentuId = null;
            }
            // The protocol name that the device reports decides whether invoice form is possible.
            // It is also copied into the printer settings object.
            var fiskalnaPostac = m_serwerFiskalizacji.ZwrocNazweProtokolu(m_nazwaUrzadzenia);
            if (m_ustawieniaDrukarki != null)
                m_ustawieniaDrukarki.Protokol = fiskalnaPostac;

            bool wFormieFaktury = false;
            bool wFormieParagonu = false;

            DokumentFiskalny dokFiskalny = null;

            NumerIdentNabywcyFiskalizacja nr = dok.StworzNumerIdentyfikacyjnyNabywcy(this.m_zarzadzanie.ParametrySystemu.FiskalizacjaIdNabywcy);
            // Invoice form is used only for Faktura documents that are not forced to receipt, and
            // only for the five protocol names listed. Any other case falls through to the receipt
            // header below.
            if (dok.Typ == Dokument.TypDokumentuEnum.Faktura && !jakoParagon)
            {
                if (fiskalnaPostac == "Thermal" || fiskalnaPostac == "Elzab" || fiskalnaPostac == "Novitus" || fiskalnaPostac == "Upos" || fiskalnaPostac == "Posnet")
                {
                    List<string> liniaAdresowa = new List<string>();
                    liniaAdresowa.Add(dok.Kontrahent.Akronim);
                    liniaAdresowa.Add(dok.Kontrahent.Adres.AdresSformatowany);
                    // A simplified invoice requires both the document and its contractor to be
                    // marked simplified. The address lines are the contractor's Akronim and its
                    // formatted address.
                    bool uproszczona = dok.CzyUproszczona && dok.Kontrahent != null && dok.Kontrahent.CzyUproszczony;
                    dokFiskalny = new DokumentFiskalny(true, dok.NumerPelny, dok.Kontrahent.NIP, dok.Kontrahent.PESEL, liniaAdresowa, uproszczona, nr, m_ustawieniaDrukarki.StawkaOplatyRecyklingowej);
                    dokFiskalny.RozbicieFormPlatnosci = dok.PobierzTekstFormPlatnosciDokumentu();
                    wFormieFaktury = true;
                    // wFormieParagonu is set together with wFormieFaktury. In invoice form the
                    // position loop therefore filters positions, while in receipt form it takes
                    // every position.
                    wFormieParagonu = true;
                }
            }

            if(dokFiskalny == null)
            {
                // The receipt header has an empty number, NIP, PESEL and address. The buyer id
                // number and the recycling rate are still passed, and the extra lines come from
                // the printer settings.
                dokFiskalny = new DokumentFiskalny(false, String.Empty, String.Empty, String.Empty, new List<string>(), false, nr, m_ustawieniaDrukarki.StawkaOplatyRecyklingowej);
                dokFiskalny.DodatkoweLinie = m_ustawieniaDrukarki != null ? m_ustawieniaDrukarki.FormatowaneLinieDodatkowe : new List<string>();
            }

            List<PozycjaOfflineDokumentuFiskalnego> p = new List<PozycjaOfflineDokumentuFiskalnego>();

            foreach (var pozycja in dok.Pozycje)
            {
                // In invoice form a position is skipped unless its KorygujeLp is -1 and
                // CzyMozeBycUsunieta is true.
                if (wFormieParagonu && !(pozycja.KorygujeLp == -1 && pozycja.CzyMozeBycUsunieta))
                {
                    continue;
                }

                // With the VAT0 handling of extra charges, a recycling-charge good needs
                // StawkaOplatyRecyklingowej in the printer settings. Without it the whole print is
                // refused before anything is sent.
                if (pozycja.Towar.StanowiOplateRecyklingowa && this.m_zarzadzanie.ParametrySystemu.OplatyDodatkowe == ParametrySystemu.ObslugaOplatDodatkowych.VAT0 && String.IsNullOrEmpty(m_ustawieniaDrukarki.StawkaOplatyRecyklingowej))
                {
                    throw new InvalidOperationException("Nie ustawiono stawki VAT technicznego zera dla opłat dodatkowych w parametrach rejestracji fiskalnej.");
                }

                if (pozycja.Towar.Typ != Towar.TypTowaru.Opakowanie)
                {
                    // Ordinary goods get their VAT rate from StawkaVATPozycji, then are converted
                    // with that rate into an offline fiscal position.
                    AbstrakcyjnaStawkaVAT p_stawkaVat = StawkaVATPozycji(pozycja);
                    PozycjaOfflineDokumentuFiskalnego p_towar = ZwrocPozycjeWPostaciFiskalnejOffline(pozycja, p_stawkaVat);
                    p.Add(p_towar);
                }
                else if (pozycja.Towar.Typ == Towar.TypTowaru.Opakowanie)
                {
                    // Packaging handling for invoices follows FiskalizujFakturyZOpakowaniami.
                    // UKasier keeps the invoice and adds the packaging. Rozdziel turns the whole
                    // document into a non-invoice and adds it. KieszonkowyParagon leaves packaging
                    // out of this print. On receipts the packaging is added in every case.
                    PozycjaOfflineDokumentuFiskalnego pOpakowania = ZwrocOpakowanieWPostaciFiskalnejOffline(pozycja);

                    if (wFormieFaktury)
                    {
                        switch (m_zarzadzanie.ParametrySystemu.FiskalizujFakturyZOpakowaniami)
                        {
                            case ParametrySystemu.FakturaZOpakowaniami.UKasier:
                                p.Add(pOpakowania);
                                break;
                            case ParametrySystemu.FakturaZOpakowaniami.Rozdziel:
                                dokFiskalny.Faktura = false;
                                p.Add(pOpakowania);
                                break;
                            case ParametrySystemu.FakturaZOpakowaniami.KieszonkowyParagon:
                                break;
                        }
                    }
                    else
                    {
                        p.Add(pOpakowania);
                    }

                }
            }


            // All positions go in one job. The document id is printed only when
            // DrukujNumerSystemowy is set, and -1 is passed otherwise. The returned job id is what
            // the polling below checks.
            int id = this.m_serwerFiskalizacji.FiskalizujOffline(
                p,
                m_nazwaUrzadzenia,
                "fiskalizacja SOS",
                m_ustawieniaDrukarki.DrukujNumerSystemowy ? dok.Id : -1,
                dok.SumaWplat,
                dokFiskalny);

            m_stanFiskalizacji = m_serwerFiskalizacji.SprawdzStanZadania(id);
            // Polls every 100 ms, with no upper limit on the wait, until the state is neither
            // Oczekuje nor Fiskalizowanie. The calling thread is blocked during this time.
            while (m_stanFiskalizacji == StanFiskalizacjiClass.Oczekuje || m_stanFiskalizacji == StanFiskalizacjiClass.Fiskalizowanie)
            {
                Thread.Sleep(100);
                m_stanFiskalizacji = m_serwerFiskalizacji.SprawdzStanZadania(id);
            }

            if (m_stanFiskalizacji == StanFiskalizacjiClass.Zafiskalizowany)
            {
                // The in-memory state is set before the database update. If UstawZafiskalizowany
                // throws, the object already shows Zafiskalizowany and the wrapped message says
                // the print itself succeeded.
                dok.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Zafiskalizowany;
                try
                {
                    m_dbapi.UstawZafiskalizowany(dok.Id);
                    dok.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Zafiskalizowany;
                }
                catch (Exception ex)
                {
                    throw new Exception("Dokument został poprawnie zafiskalizowany, ale nie został zmodyfikowany stan w bazie danych. \r\n\r\nBłąd: " + ex.Message, ex);
                }
            }
            else
            {
                // Only these three states set the pending id for recovery on the next call. The
                // NIP and buyer-data rejections do not set it, so the document can be corrected
                // and sent again directly.
                if (m_stanFiskalizacji == StanFiskalizacjiClass.BladTransmisji || m_stanFiskalizacji == StanFiskalizacjiClass.BrakPapieru
                    || m_stanFiskalizacji == StanFiskalizacjiClass.NiewykonanyRaportDobowy)
                {
                    m_bladPrzyFiskalizacjiDokumentuId = dok.Id;
                }

                if (m_stanFiskalizacji == StanFiskalizacjiClass.BladTransmisji)
                {
                    throw new Exception("Fiskalizacja zakończyła się niepowodzeniem. Sprawdź połączenie z drukarką fiskalną.");
                }
                else if (m_stanFiskalizacji == StanFiskalizacjiClass.BrakPapieru)
                {
                    throw new Exception("Fiskalizacja zakończyła się niepowodzeniem. Sprawdź czy nie skończył się papier w drukarce fiskalnej.");
                }
                else if (m_stanFiskalizacji == StanFiskalizacjiClass.NiewykonanyRaportDobowy)
                {
                    throw new Exception("Fiskalizacja zakończyła się niepowodzeniem. Przed ponowieniem należy wykonać raport dobowy.");
                }
                else if (m_stanFiskalizacji == StanFiskalizacjiClass.NiepoprawnyNIP)
                {
                    throw new Exception("Fiskalizacja zakończyła się niepowodzeniem. Urządzenie odrzuciło dokument, nie został on zafiskalizowany z powodu nieprawidłowego\u00A0lub pustego\u00A0numeru NIP. Wprowadź poprawny NIP kontrahenta i ponów próbę fiskalizacji.");
                }
                else if (m_stanFiskalizacji == StanFiskalizacjiClass.NiepoprawneDaneNabywcy)
                {
                    throw new Exception("Fiskalizacja zakończyła się niepowodzeniem. Urządzenie odrzuciło dokument, nie został on zafiskalizowany z powodu nieprawidłowych danych nabywcy (nazwa lub adres). Popraw dane kontrahenta w aplikacji Sprzedaż i ponów próbę fiskalizacji.");
                }
                else
                {
                    throw new Exception(string.Format("Błąd fiskalizacji:\r\n\r\n{0}: {1}", m_stanFiskalizacji.StanFiskalizacji, m_stanFiskalizacji.Opis));
                }
            }
        }

        /// <summary>
        /// Updates the database first. A Bezpowrotnie state on the object is kept, and any other
        /// state becomes Zafiskalizowany.
        /// </summary>
        public void UstawJakoZafiskalizowany(Dokument dok)
        {
            m_dbapi.UstawZafiskalizowany(dok.Id);
                    if (dok.StanFiskalizacji != Dokument.StanFiskalizacjiDokumentuEnum.Bezpowrotnie)
            {
                dok.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.Zafiskalizowany;
            }
        }

        /// <summary>
        /// A missing rate on the good gives an exempt rate. A recycling charge not subject to VAT
        /// gets StawkaOplatyRecyklingowej, with two flags taken from OplatyDodatkowe. For example,
        /// VAT0 gives true and true, KasowanieKosztu gives false and false, and any other setting
        /// gives true and false. Every remaining good uses its own percentage.
        /// </summary>
        private AbstrakcyjnaStawkaVAT StawkaVATPozycji(Pozycja pozycja)
        {
            decimal? stawkaVatTowaru = pozycja.Towar.StawkaVat;
            if (!stawkaVatTowaru.HasValue)
            {
                return new ZwolnionaStawkaVAT();
            }
            else
            {
                if (pozycja.Towar.StanowiOplateRecyklingowa && !pozycja.Towar.OplataPodlegajacaVat)
                {
                    return new StawkaOplatyRecyklingowej(
                        this.m_zarzadzanie.ParametrySystemu.OplatyDodatkowe != ParametrySystemu.ObslugaOplatDodatkowych.KasowanieKosztu,
                        this.m_zarzadzanie.ParametrySystemu.OplatyDodatkowe == ParametrySystemu.ObslugaOplatDodatkowych.VAT0
                        );
                }
                else
                {
                    return new ProcentowaStawkaVAT(stawkaVatTowaru.Value);
                }
            }
        }

        /// <summary>
        /// The unit price is CenaBruttoPR. For open-price goods it is replaced by the position's
        /// CenaBrutto when the system setting is BrutoZDokumentu, and CenaBrutto is passed as the
        /// total in every case. Zwrot positions carry the negated quantity, so 2 becomes -2. Any
        /// other position type returns null.
        /// </summary>
        private PozycjaOfflineDokumentuFiskalnego ZwrocPozycjeWPostaciFiskalnejOffline(Pozycja pozycja, AbstrakcyjnaStawkaVAT stawkaVAT)
        {
            decimal cena = pozycja.CenaBruttoPR; // PR -> wynika z fisk dokumentu
            decimal cenaCalkowitaPozycji = pozycja.CenaBrutto;

            if (pozycja.Towar.CenaOtwarta && m_zarzadzanie.ZwrocUstawieniaSystemu().CenaOtwarta == ParametrySystemu.CenaOtwartaEnum.BrutoZDokumentu)
            {
                cena = cenaCalkowitaPozycji;
            }

            if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Sprzedaz)
            {
                // The fiscal name falls back to Nazwa when NazwaFiskalna is null or empty. The
                // return branch below uses the same fallback.
                string nazwaWPaszporcie = pozycja.Towar.NazwaFiskalna;
                if (nazwaWPaszporcie == null || nazwaWPaszporcie == string.Empty)
                    nazwaWPaszporcie = pozycja.Towar.Nazwa;

                return new PozycjaOfflineDokumentuFiskalnego(
                    new TowarDokumentFiskalny(nazwaWPaszporcie, pozycja.Ilosc, stawkaVAT, cena, pozycja.Towar.JednostkaMiary.Jednostka, cenaCalkowitaPozycji),
                    PozycjaOfflineDokumentuFiskalnego.RodzajPozycjiEnum.Sprzedaz
                );
            }
            else if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Zwrot)
            {
                string nazwaWPaszporcie = pozycja.Towar.NazwaFiskalna;
                if (nazwaWPaszporcie == null || nazwaWPaszporcie == string.Empty)
                    nazwaWPaszporcie = pozycja.Towar.Nazwa;

                return new PozycjaOfflineDokumentuFiskalnego(
                    new TowarDokumentFiskalny(nazwaWPaszporcie, -pozycja.Ilosc, stawkaVAT, cena, pozycja.Towar.JednostkaMiary.Jednostka, cenaCalkowitaPozycji),
                    PozycjaOfflineDokumentuFiskalnego.RodzajPozycjiEnum.Zwrot
                );
            }

            return null;
        }

        /// <summary>
        /// Packaging is identified by the good's Id as text and priced with CenaBrutto. The
        /// quantity is cast to int, which drops any fraction, so 2.7 becomes 2. A sale with a
        /// positive quantity stays a sale. A sale with zero or a negative quantity becomes a return
        /// with the sign flipped, so -3 gives 3. A Zwrot position negates its quantity, so 3 gives
        /// -3. Any other position type returns null.
        /// </summary>
        private PozycjaOfflineDokumentuFiskalnego ZwrocOpakowanieWPostaciFiskalnejOffline(Pozycja pozycja)
        {

            if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Sprzedaz)
            {
                if (pozycja.Ilosc > 0)
                {
                    return new PozycjaOfflineDokumentuFiskalnego(
                        new OpakowanieDokumentFiskalny(pozycja.Towar.Id.ToString(), pozycja.CenaBrutto, (int)pozycja.Ilosc),
                        PozycjaOfflineDokumentuFiskalnego.RodzajPozycjiEnum.Sprzedaz
                    );
                }
                else
                {
                    return new PozycjaOfflineDokumentuFiskalnego(
                        new OpakowanieDokumentFiskalny(pozycja.Towar.Id.ToString(), pozycja.CenaBrutto, (int)-pozycja.Ilosc),
                        PozycjaOfflineDokumentuFiskalnego.RodzajPozycjiEnum.Zwrot
                    );
                }
            }
            else if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Zwrot)
            {
                return new PozycjaOfflineDokumentuFiskalnego(
                    new OpakowanieDokumentFiskalny(pozycja.Towar.Id.ToString(), pozycja.CenaBrutto, (int)-pozycja.Ilosc),
                    PozycjaOfflineDokumentuFiskalnego.RodzajPozycjiEnum.Zwrot
                );
            }

            return null;
        }

        /// <summary>
        /// Builds an automatic correction document. Every non-service good whose StanMagazynowy
        /// differs from StanMagazynowySystemZewnetrzny becomes a position holding both quantities.
        /// When nothing differs, the method throws. Otherwise the document is saved as already
        /// approved by the logged-in user, dated today, and then returned.
        /// </summary>
        public DokumentMagazynowy DodajPrzesortWewnetrzny()
        {
            List<DokumentMagazynowyPozycja> pozycje = new List<DokumentMagazynowyPozycja>();

            foreach (Towar t in m_zarzadzanie.TowaryManager.ZwrocListeWszystkichTowarow(false, TowaryManager.ListaMode.wszystko))
            {
                if (t.Typ == Towar.TypTowaru.Usluga)
                {
                    continue;
                }

                if (t.StanMagazynowy != t.StanMagazynowySystemZewnetrzny)
                {
                    DokumentMagazynowyPozycja p = new DokumentMagazynowyPozycja();
                    p.Towar = t;
                    p.IloscWgKomputera = t.StanMagazynowy;
                    p.IloscWMagazynie = t.StanMagazynowySystemZewnetrzny;
                    pozycje.Add(p);
                }
            }

            if (pozycje.Count == 0)
            {
                pozycje.Clear();
                throw new Exception("Inwentaryzacja wyrównująca nie jest konieczna.");
            }
            else
            {
                DokumentMagazynowy nd = new DokumentMagazynowy();
                nd.Typ = DokumentMagazynowyEnum.PrzesortAutomatyczny;
                nd.Wlasny = true;
                nd.Utworzyl = m_zarzadzanie.ZalogowanyUzytkownik;
                nd.MagazynSklep =m_zarzadzanie.Magazyn;
                nd.Pozycje = pozycje;
                nd.Status = DokumentMagazynowy.SyncStatusEnum.zatwierdzony;
                nd.Zatwierdzil = m_zarzadzanie.ZalogowanyUzytkownik;
                nd.DataZatwierdzenia = DateTime.Today;
                this.DodajDokumentMagazynowy(nd);
                return nd;
            }
        }

        public List<DokumentMagazynowy> ZwrocListePWAutoDoPrzesortu()
        {
            return m_dbapi.ZwrocListePWAutoDoPrzesortu();
        }
        /// <summary>
        /// Throws the permission text from SprawdzUprawnieniaZewn, with a leading newline, when the
        /// listed external permissions are not granted.
        /// </summary>
        public void SprawdzUprawnieniaDoEksportuPrzyjec()
        {
            string tekst = null;
            if (!m_zarzadzanie.SprawdzUprawnieniaZewn(out tekst,
                              UprawnienieSystemHandlowy.PRZYJECIA_MAGAZYNOWE_DODAJ_PRZYJECIE_ZEWNETRZNE,
                              UprawnienieSystemHandlowy.WYDANIA_MAGAZYNOWE_DODAJ_WYDANIE_ZEWNETRZNE,UprawnienieSystemHandlowy.WYDANIA_MAGAZYNOWE_DODAJ_PRZESUNIECIE_MIEDZYMAGAZYNOWE))
            {
                throw new Exception("\n" + tekst);
            }
        }

        public void SprawdzUprawnieniaDoEksportuPrzesortowInwentaryzacji()
        {
            string tekst = null;
            if (!m_zarzadzanie.SprawdzUprawnieniaZewn(out tekst, UprawnienieSystemHandlowy.PRZYJECIA_MAGAZYNOWE_DODAJ_PRZYJECIE_WEWNETRZNE, UprawnienieSystemHandlowy.WYDANIA_MAGAZYNOWE_DODAJ_ROZCHOD_WEWNETRZNY))
            {
                throw new Exception("\n" + tekst);
            }
        }

        /// <summary>
        /// Collects every missing permission instead of stopping at the first one. A new contractor
        /// needs KONTRAHENCI_DODAJ_POWIEL. A Paragon needs the retail or named-receipt permission
        /// depending on the contractor. Paragon and Faktura both need the stock-effect permission
        /// chosen by GenerujAutomatyczniePW, plus the margin, KP and external-issue permissions.
        /// Zwrot needs ZWROT_DODAJ, KW and external receipt. Other types check only the contractor.
        /// </summary>
        public void SprawdzUprawnieniaDoEksportu(Dokument.TypDokumentuEnum typDokumentu, bool nowyKontrahent, bool kontrahentDetaliczny)
        {
            StringBuilder sts = new StringBuilder("\n");
            bool error = false;
            string tekst = null;

            if (nowyKontrahent && !m_zarzadzanie.SprawdzUprawnieniaZewn(out tekst, UprawnienieSystemHandlowy.KONTRAHENCI_DODAJ_POWIEL))
            {
                error = true;
                sts.Append(tekst);
            }

            switch (typDokumentu)
            {
                case Dokument.TypDokumentuEnum.Paragon:
                    if (kontrahentDetaliczny && !m_zarzadzanie.SprawdzUprawnieniaZewn(out tekst, UprawnienieSystemHandlowy.SPRZEDAZ_DETALICZNA_DODAJ_PARAGON))
                    {
                        error = true;
                        sts.Append(tekst);
                    }
                    if (nowyKontrahent || !kontrahentDetaliczny)
                    {
                        if (!m_zarzadzanie.SprawdzUprawnieniaZewn(out tekst, UprawnienieSystemHandlowy.SPRZEDAZ_DETALICZNA_DODAJ_PARAGON_IMIENNY))
                        {
                            error = true;
                            sts.Append(tekst);
                        }
                    }
                    if (!m_zarzadzanie.SprawdzUprawnieniaZewn(out tekst, m_zarzadzanie.ParametrySystemu.GenerujAutomatyczniePW ? UprawnienieSystemHandlowy.DOKUMENTY_WYWOLAJ_SKUTEK_MAGAZYNOWY : UprawnienieSystemHandlowy.DOKUMENTY_COFNIJ_SKUTEK_MAGAZYNOWY,
                        UprawnienieSystemHandlowy.DOKUMENTY_ZAPIS_PONIZEJ_MINIMALNEJ_MARZY, UprawnienieSystemHandlowy.DOKUMENTY_KASOWE_DODAJ_KP, UprawnienieSystemHandlowy.WYDANIA_MAGAZYNOWE_DODAJ_WYDANIE_ZEWNETRZNE))
                    {
                        error = true;
                        sts.Append(tekst);
                    }
                    break;
                case Dokument.TypDokumentuEnum.Faktura:
                    if (!m_zarzadzanie.SprawdzUprawnieniaZewn(out tekst, UprawnienieSystemHandlowy.FAKTURA_DODAJ))
                    {
                        error = true;
                        sts.Append(tekst);
                    }

                    if (!m_zarzadzanie.SprawdzUprawnieniaZewn(out tekst, m_zarzadzanie.ParametrySystemu.GenerujAutomatyczniePW ? UprawnienieSystemHandlowy.DOKUMENTY_WYWOLAJ_SKUTEK_MAGAZYNOWY : UprawnienieSystemHandlowy.DOKUMENTY_COFNIJ_SKUTEK_MAGAZYNOWY,
                        UprawnienieSystemHandlowy.DOKUMENTY_ZAPIS_PONIZEJ_MINIMALNEJ_MARZY, UprawnienieSystemHandlowy.DOKUMENTY_KASOWE_DODAJ_KP, UprawnienieSystemHandlowy.WYDANIA_MAGAZYNOWE_DODAJ_WYDANIE_ZEWNETRZNE))
                    {
                        error = true;
                        sts.Append(tekst);
                    }
                    break;
                case Dokument.TypDokumentuEnum.Zwrot:
                    if (!m_zarzadzanie.SprawdzUprawnieniaZewn(out tekst, UprawnienieSystemHandlowy.ZWROT_DODAJ))
                    {
                        error = true;
                        sts.Append(tekst);
                    }

                    if (!m_zarzadzanie.SprawdzUprawnieniaZewn(out tekst, UprawnienieSystemHandlowy.DOKUMENTY_KASOWE_DODAJ_KW, UprawnienieSystemHandlowy.PRZYJECIA_MAGAZYNOWE_DODAJ_PRZYJECIE_ZEWNETRZNE))
                    {
                        error = true;
                        sts.Append(tekst);
                    }
                    break;
                default:
                    break;
            }
            if (error)
            {
                // Each collected text may carry its own header, and every copy is removed. One
                // header is then put at the front, so two failed checks give one header followed
                // by both texts.
                sts = sts.Replace("Brak uprawnień z Systemu Handlowego:\n", string.Empty);
                sts.Insert(0, "\nBrak uprawnień z Systemu Handlowego:");
                throw new Exception(sts.ToString());
            }
        }

        /// <summary>
        /// For PrzesortAutomatyczny and InwentaryzacjaZewnetrzna the given quantity is ignored and
        /// replaced by the good's own stock or external stock. A linked good is added with the same
        /// quantity unless ignorujPowiazane is set or TowaryPowiazane is Ignoruj. It is added when
        /// the setting is Dodawaj or when the linked good is packaging.
        /// </summary>
        public void DodajPozycjeDoDokumentu(DokumentMagazynowy d, Towar t, decimal ilosc, bool ignorujPowiazane)
        {
            bool wszystkiePozycje = false;
            switch (d.Typ)
            {
                case DokumentMagazynowyEnum.PrzesortAutomatyczny:
                    ilosc = t.StanMagazynowy;
                    wszystkiePozycje = true;
                    break;
                case DokumentMagazynowyEnum.InwentaryzacjaZewnetrzna:
                    ilosc = t.StanMagazynowySystemZewnetrzny;
                    wszystkiePozycje = true;
                    break;
            }

            d.DodajPozycje(t, ilosc);

            if (!ignorujPowiazane)
            {
                if (t.OpakowaniePowiazaneId != null && m_zarzadzanie.ParametrySystemu.TowaryPowiazane != ParametrySystemu.TowaryPowiazaneEnum.Ignoruj)
                {
                    if (t.OpakowaniePoziazane == null)
                    {
                        // The linked good is loaded by id only once and kept on the good object,
                        // so later calls skip the lookup.
                        t.OpakowaniePoziazane = m_zarzadzanie.TowaryManager.ZwrocDaneTowaru(t.OpakowaniePowiazaneId.Value, false);
                    }

                    if (m_zarzadzanie.ParametrySystemu.TowaryPowiazane == ParametrySystemu.TowaryPowiazaneEnum.Dodawaj ||
                        t.OpakowaniePoziazane.Typ == Towar.TypTowaru.Opakowanie)
                    {
                        // For the two whole-stock document types, the linked good is added only
                        // when no position with its Id exists yet. The flag stays true until a
                        // matching position is found.
                        if (!wszystkiePozycje)
                        {
                            d.DodajPozycje(t.OpakowaniePoziazane, ilosc);
                        }
                        else
                        {
                            bool wzieta = true;
                            foreach (DokumentMagazynowyPozycja w in d.Pozycje)
                            {
                                if (w.Towar.Id == t.OpakowaniePoziazane.Id)
                                {
                                    wzieta = false;
                                    break;
                                }
                            }
                            if (wzieta)
                            {
                                d.DodajPozycje(t.OpakowaniePoziazane, ilosc);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overload without paging. It passes null bounds, so the sales selection is never cut down
        /// to a page.
        /// </summary>
        public List<Dokument> ZwrocListeDokumentowSprzedazy(TrybWyszukiwania trybWyszukiwania, Dokument.TypDokumentuEnum? typ,
bool czyUproszczona, bool czyImienny, DateTime? dataOd, DateTime? dataDo, Dokument.SyncStatusEnum? zsynchronizowane, KategoriaDokumentu kategoria,
string kluczWyszukiwania, StatusUniewaznieniaFiltr? statusUniewaznienia, RodzajZwrotuEnum? rodzajZwrotu, bool odswiezWszystkie)
        {
            return ZwrocListeDokumentowSprzedazy(trybWyszukiwania, typ, czyUproszczona, czyImienny, dataOd, dataDo, zsynchronizowane, kategoria, kluczWyszukiwania, statusUniewaznienia, rodzajZwrotu, odswiezWszystkie, null, null);
        }

        /// <summary>
        /// Uses the same cache rule as the warehouse search, keyed by type, dates, sync status,
        /// category, search key and mode. czyUproszczona, czyImienny, statusUniewaznienia and
        /// rodzajZwrotu are passed to the read but not remembered. Changing only those arguments
        /// therefore returns the previous list unless odswiezWszystkie is set.
        /// </summary>
        public List<Dokument> ZwrocListeDokumentowSprzedazy(TrybWyszukiwania trybWyszukiwania, Dokument.TypDokumentuEnum? typ,
            bool czyUproszczona, bool czyImienny, DateTime? dataOd, DateTime? dataDo, Dokument.SyncStatusEnum? zsynchronizowane, KategoriaDokumentu kategoria,
            string kluczWyszukiwania, StatusUniewaznieniaFiltr? statusUniewaznienia, RodzajZwrotuEnum? rodzajZwrotu, bool odswiezWszystkie, int? pierwszyWiersz, int? ostatniWiersz)
        {
            try
            {
                bool wszystkieOdczytac = false;
                if (!odswiezWszystkie)
                {
                    // Jest po co wczytywac, cos juz jest wczytanego. Czy jest nowe kryterium?
                    if (!(m_Wybrane != null && (m_typ == typ && m_dataOd == dataOd && m_dataDo == dataDo && m_zsynchronizowane == zsynchronizowane && m_kategoria == kategoria)))
                    {
                        wszystkieOdczytac = true;
                    }
                }
                else
                    wszystkieOdczytac = true;

                if (wszystkieOdczytac || m_kluczWyszukiwania != kluczWyszukiwania || m_trybWyszukiwania != trybWyszukiwania) // kita albo zm. kryteriow selekcji albo tryb odswiezania
                {
                    List<int?> przefiltrowane = m_dbapi.ZwrocIDDokumentow(trybWyszukiwania, kluczWyszukiwania, false);

                    // odczytac wszystko
                    this.m_Wszystkie = m_dbapi.ZwrocListeDokumentow(typ, czyUproszczona, czyImienny, dataOd, dataDo, zsynchronizowane, kategoria, statusUniewaznienia, rodzajZwrotu, null, null);

                    // na koniec przepisać
                    this.m_Wybrane = new List<Dokument>();
                    // The matching ids are sorted in descending order, so higher ids come first,
                    // and paging then cuts pages from that order.
                    foreach (int? id in przefiltrowane.OrderByDescending(id => id))
                    {
                        if (m_Wszystkie.ContainsKey(id))
                        {
                            m_Wybrane.Add(m_Wszystkie[id]);
                        }
                    }

                    // Same paging as the warehouse search. For example, 21 and 40 skip 20
                    // documents and take 20, and that page replaces the cached selection.
                    if (pierwszyWiersz != null && ostatniWiersz != null)
                    {
                        m_Wybrane = m_Wybrane.Skip(pierwszyWiersz.Value - 1).Take(ostatniWiersz.Value - pierwszyWiersz.Value + 1).ToList();
                    }
                }

                return m_Wybrane;
            }
            catch
            {
                // On failure the selection is cleared, which forces a fresh read on the next call.
                m_Wybrane = null;
                throw;
            }
            finally
            {
                // The criteria are stored after success and after failure alike. The filter
                // arguments that are not stored here play no part in the next cache comparison.
                m_trybWyszukiwania = trybWyszukiwania;
                m_typ = typ;
                m_dataOd = dataOd;
                m_dataDo = dataDo;
                m_zsynchronizowane = zsynchronizowane;
                m_kluczWyszukiwania = kluczWyszukiwania;
                m_kategoria = kategoria;
            }
        }

        public void Odloz(Dokument p)
        {
            // Updates the database first, then sets the sync status on the object to Odlozony.
            m_dbapi.OdlozDokument(p);
            p.Sync = Dokument.SyncStatusEnum.Odlozony;
        }

        public void OznaczDoSynchronizacji(Dokument d)
        {
            // The database call is skipped when the object already shows doSynchronizacji, so
            // repeated calls cause only one update.
            if(d.Sync != Dokument.SyncStatusEnum.doSynchronizacji)
                m_dbapi.OznaczDoSynchronizacji(d);
            d.Sync = Dokument.SyncStatusEnum.doSynchronizacji;
        }

        public void Uniewaznij(Dokument d)
        {
            // The database is updated before the object, so if the update throws, the object keeps
            // its previous state. AnulujUniewaznienie follows the same order.
            m_dbapi.UstawStatusUniewaznienia(d, StatusUniewaznienia.Uniewazniony);
            d.StatusUniewaznienia = StatusUniewaznienia.Uniewazniony;
        }

        public void AnulujUniewaznienie(Dokument d)
        {
            m_dbapi.UstawStatusUniewaznienia(d, StatusUniewaznienia.NieUniewazniony);
            d.StatusUniewaznienia = StatusUniewaznienia.NieUniewazniony;
        }

        /// <summary>
        /// Order matters. Positions and payment forms are loaded, the contractor is refreshed, the
        /// document is summed, and payments are computed. The flag passed for payments is true when
        /// the synchronisation definition exports BON as Paragon. Finally the duplicate text is set
        /// using dataWydruku, or the current time when it is null.
        /// </summary>
        public void UzupelnijDane(Dokument t, bool bilansujPozycje, bool duplikat = false, DateTime? dataWydruku = null)
        {
            t.Pozycje = m_dbapi.ZwrocPozycjeDokumentu(t, bilansujPozycje);
            m_dbapi.UstawFormyPlatnosci(t);

            if (t.Kontrahent != null)
            {
                t.Kontrahent = m_dbapi.ZwrocDanePodmiotu(t.Kontrahent.Id);
                m_zarzadzanie.KontrahenciManager.UzupelnijDaneKontrahenta(t.Kontrahent);
            }

            t.F_podsumujDokument();
            t.WyliczPlatnosci(this.m_zarzadzanie.KontrolerSynchronizatora.ZwrocDefinicjeSynchronizacji().EksportSprzedazy.Bon == SyncDefinicja.UstawieniaSprzedazy.EksportSprzedazyBONEnum.Paragon, false);
            UstawTekstDuplikatu(t, duplikat, dataWydruku ?? DateTime.Now);
        }
              
        public void UstawTekstDuplikatu(Dokument t, bool duplikat, DateTime dataDuplikatu)
        {
            // Gives empty text when the document is not a duplicate. Otherwise it gives a line
            // break followed by the duplicate note, with the date formatted as yyyy-MM-dd.
            t.DuplikatTekst = duplikat ? String.Format("\r\nDuplikat wystawiony dnia {0}", dataDuplikatu.ToString("yyyy-MM-dd")) : String.Empty;
        }

        public Dokument ZwrocDokument(int id)
        {
            return m_dbapi.ZwrocDokument(id);
        }

        /// <summary>
        /// Looks up the document linked to the receipt. An id of zero or less means there is none
        /// and nothing happens. A found document goes through OznaczDoSynchronizacji, so one that
        /// is already queued causes no extra update.
        /// </summary>
        public void Paragon_UstawDoSynchronizacjiPowiazany(int paragonid)
        {
            int dokumentid = m_dbapi.Paragon_ZwrocIdPowiazanego(paragonid);
            if (dokumentid > 0)
            {
                Dokument d = m_dbapi.ZwrocDokument(dokumentid);
                if (d != null)
                {
                    this.OznaczDoSynchronizacji(d);
                }
            }
        }

        public List<NumeracjaDokumentu> ZwrocListeNumeracji()
        {
            return m_dbapi.Numeracja_ZwrocListe();
        }

        public void PoprawNumeracjeDokumentu(NumeracjaDokumentu d)
        {
            // Rozszerzenie must be 1 to 3 characters long. Lengths 0 or 4, for example, throw
            // before anything is saved.
            if (d.Rozszerzenie.Length == 0 || d.Rozszerzenie.Length > 3)
                throw new Exception("Rozszerzenie nie może byc puste i musi się składac z maksymalnie 3 znaków.");
            m_dbapi.Numeracja_Modyfikuj(d);
        }

        public void PoprawZwrot(Dokument dokument)
        {
            m_dbapi.PoprawZwrot(dokument);
        }

        public bool CzyDokumentGrupowany(Dokument dok)
        {
            return m_dbapi.CzyDokumentGrupowany(dok.Id);
        }

        public bool CzyDokumentZwracany(Dokument dok)
        {
            return m_dbapi.CzyDokumentZwracany(dok.Id);
        }

        public int? Rozdzielczosc()
        {
            return m_dbapi.Rozdzielczosc();
        }

    }
}
