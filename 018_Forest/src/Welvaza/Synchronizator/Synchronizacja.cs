/*
 * Copies data from an external trading system (m_SystemZewnDB) into the local database
 * (m_ForestDB), with one exception: the shop address can also flow from the local side to the
 * external side. The first method handles the main entity, its head-office address and the shop's
 * main-warehouse address. The second handles the full contractor list and its feature assignments,
 * using F_porownajPodmioty to split the contractors into insert, update and block lists. Each
 * database call reports its outcome through the out parameter Wynik. A failed read logs the error,
 * marks the SyncRaport step as Blad and returns. A failed write only records the failure, and
 * later steps still run. When a report is present, progress and the final status are written back
 * through Synchronizacja_Raport_Popraw; when it is null, exceptions are rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Forest.Synchronizacja.Wspolne;
using logSynchro = log4net;
using Forest.Common.DB;
using Forest.Obiekty;
namespace Forest.Synchronizator
{
    public partial class Synchronizacja
    {
        /// <summary>
        /// Does four reads: the external entity, the external head-office address, the local entity
        /// and one local address. External entity and head-office data then overwrite the local
        /// copies where they differ. After that the shop address is reconciled, but only when a
        /// main-warehouse id can be resolved from definicja. A null raport marks a manual run: the
        /// report updates are skipped and any caught exception is rethrown.
        /// </summary>
        public void F_synchronizujDaneSklepu(SyncDefinicja definicja, SyncRaport raport)
        {
            // The step is marked as running and its old info is cleared before any read. This way
            // the stored report shows progress even if a later call throws.
            if (raport != null)
            {
                raport.DanePodmiotu = SyncStatusEnum.Wykonywanie;
                raport.DanePodmiotuInfo = "";
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
            }

            // The same Wynik instance is passed as the out argument to every call and replaced
            // each time. Its RodzajBledu must therefore be checked right after the call that
            // produced it.
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledow;

            try
            {
                // The four reads share one pattern on failure: log the message and SQL, set Blad,
                // append the text, persist the report and return. A failure in any read therefore
                // leaves the local data unchanged.
                Podmiot podmiotSysZewn = m_SystemZewnDB.F_pobierzDanePodmiotuGlownego(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                {
                    log.Error("pobieranie danych podmiotu glownego sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.DanePodmiotu = SyncStatusEnum.Blad;
                        raport.DanePodmiotuInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "przerwano synchronizację danych podmiotu";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                Adres adresSysZewn = m_SystemZewnDB.F_pobierzDaneAdresuCentrali(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                {
                    log.Error("pobieranie adresu centrali sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.DanePodmiotu = SyncStatusEnum.Blad;
                        raport.DanePodmiotuInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "przerwano synchronizację danych podmiotu";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                Podmiot podmiotForestDB = m_ForestDB.F_pobierzDanePodmiotuGlownego(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                {
                    log.Error("pobieranie danych podmiotu glownego " + Forest.Common.Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.DanePodmiotu = SyncStatusEnum.Blad;
                        raport.DanePodmiotuInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "przerwano synchronizację danych podmiotu";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                Adres adresForestDB = m_ForestDB.F_pobierzDaneAdresu(0, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                {
                    log.Error("pobieranie adresu centrali " + Forest.Common.Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.DanePodmiotu = SyncStatusEnum.Blad;
                        raport.DanePodmiotuInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "przerwano synchronizację danych podmiotu";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                // This flag collects write failures. Later writes still run after a failed one,
                // and only the final status at the end of the try block reflects the failure.
                bool wynikZapisywanie = true;
                // porownanie starych i nowych danych podmiotu
                if (podmiotForestDB != podmiotSysZewn)
                {
                    bool aktualizujPodmiotGlowny = true;
                    var zarzadcaLicencji = Licencje.DostawcaManageraLicencji.ManagerLicencji;

                    // wykonaj walidacje numeru nip podmotu ponieważ aktualizowanie danych mogłoby spowodować usunięcie numeru licencji
                    if (podmiotForestDB != null && podmiotForestDB.NIP != null && !podmiotForestDB.NIP.Equals(podmiotSysZewn.NIP) && zarzadcaLicencji.WersjaSprinta != Licencje.WersjaSprintaEnum.Lokalna)
                    {
                        // The license check runs only when all three hold: the local entity has a
                        // NIP, that NIP differs from the external one, and the license variant is
                        // not Lokalna. For example, local NIP A, external NIP B, a non-local
                        // variant and status NumerPodmiotuZarejestrowany give
                        // aktualizujPodmiotGlowny false, so the update is refused. If the local
                        // NIP is null, no check is made and the update proceeds.
                        var wynikOdczytuLicencji = zarzadcaLicencji.OdczytajLicencjeZBazyDanych(this.m_ForestDB.Settings.ConnectionString);
                        var statusLicencji = wynikOdczytuLicencji.SprawdzStatusLicencji();

                        // podmiot welvaza db jest już zarejestrowany
                        if (statusLicencji == Licencje.StatusLicencji.NumerPodmiotuZarejestrowany || statusLicencji == Licencje.StatusLicencji.LicencjaPrzypisanaDoInnegoNumeruPodmiotu)
                        {
                            aktualizujPodmiotGlowny = false;
                        }
                    }

                    if (aktualizujPodmiotGlowny)
                    {
                        // The local main entity is overwritten with the object read from the
                        // external system, so external values win.
                        m_ForestDB.F_aktualizujDanePodmiotuGlownego(podmiotSysZewn, out wynik);
                        if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                        {
                            log.Error("aktualizacja danych podmiotu glownego: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                            raport.DanePodmiotuInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas aktualizacji podmiotu głównego.";
                            wynikZapisywanie = false;
                        }
                    }
                    else
                    {
                        // A refused update counts as a write failure. The step therefore ends as
                        // Blad, but the head-office and shop steps below still run.
                        var komunikat = "Zmieniono NIP podmiotu w systemie zewnętrznym. Nie można zaktualizować danych podmiotu ponieważ numer licencji został już zarejestrowany.";
                        wynik.RodzajBledu = Wynik.TypBledu.BlokowanyWykonywanie;

                        log.Error(komunikat);
                        raport.DanePodmiotuInfo += komunikat;
                        wynikZapisywanie = false;
                    }
                }

                // porownanie centrali
                if (adresSysZewn != null && adresForestDB != adresSysZewn)
                {
                    // The head office is updated only when the external address exists and differs
                    // from the local one. A null external address never clears the local one.
                    m_ForestDB.F_aktualizujAdresCentrali(adresSysZewn, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                    {
                        log.Error("aktualizacja centrali: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.DanePodmiotuInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas aktualizacji adresu centrali.";
                        wynikZapisywanie = false;
                    }
                }
                // The main-warehouse id is resolved from definicja through the local database. A
                // null id means no shop data exists to reconcile, so execution goes straight to
                // the final status.
                int? idMagazynSysZewn = m_ForestDB.F_zwrocIdMagazynuGlownego(definicja, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                {
                    log.Error("pobieranie id magazynu glownego " + Forest.Common.Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.DanePodmiotu = SyncStatusEnum.Blad;
                        raport.DanePodmiotuInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację danych sklepu.";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                /* podmiot sys. zewn. posiada już dane sklepu */
                if (idMagazynSysZewn != null)
                {
                    // A missing shop identifier throws instead of returning. The catch below turns
                    // this into a Blad status when a report exists, or rethrows it for a manual
                    // run.
                    if(this.m_ForestDB.F_zwrocGuidSklepu() == null)
                    {
                        throw new InvalidOperationException("Nie ustawiono identyfikatora sklepu - synchronizacja nie jest możliwa");
                    }

                    // The cast to int relies on the null check on idMagazynSysZewn just above.
                    Adres adresMagazynSysZewn = m_SystemZewnDB.F_pobierzDaneAdresuSklepu((int)idMagazynSysZewn, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                    {
                        log.Error("pobieranie adresu magazynu sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        if (raport != null)
                        {
                            raport.DanePodmiotu = SyncStatusEnum.Blad;
                            raport.DanePodmiotuInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację danych sklepu.";
                            m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                        }
                        return;
                    }

                    // Failures in either shop-address read abort the step with the same pattern
                    // used for the earlier reads.
                    Adres adresMagazynForestDB = m_ForestDB.F_pobierzDaneAdresu(1, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                    {
                        log.Error("pobieranie adresu sklepu " + Forest.Common.Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        if (raport != null)
                        {
                            raport.DanePodmiotu = SyncStatusEnum.Blad;
                            raport.DanePodmiotuInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację danych sklepu.";
                            m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                        }
                        return;
                    }
                    // Nothing happens when the external system has no shop address. Otherwise the
                    // direction depends on the local side. If it holds a differing address, the
                    // local address is written into the external main warehouse. If it holds none,
                    // the external address is inserted locally.
                    if (adresMagazynSysZewn != null)
                    {
                        /* Welvaza DB posiada dane sklepu */
                        if (adresMagazynForestDB != null)
                        {
                            /* dane sklepu sys. zewn. są inne niż Welvaza DB  */
                            if (idMagazynSysZewn != null && adresMagazynForestDB != adresMagazynSysZewn)
                            {
                                // aktualizacja danych sklepu glownego
                                m_SystemZewnDB.F_aktualizujDaneMagazynuGlownego(adresMagazynForestDB, (int)idMagazynSysZewn, out wynik);
                                if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                                {
                                    log.Error("aktualizacja adresu magazynu sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                                    raport.DanePodmiotuInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas aktualizacji magazynu szybkiej sprzedażyw w systemie handlowym.";
                                    wynikZapisywanie = false;
                                }
                            }
                        }
                        else
                        {
                            // Runs only when the local database has no shop address, so a
                            // differing local address is never overwritten from the external side.
                            m_ForestDB.F_wstawAdresSklepu(adresMagazynSysZewn, out wynik);
                            if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                            {
                                log.Error("aktualizacja adresu sklepu " + Forest.Common.Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                                raport.DanePodmiotuInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błedy podczas wstawiana adresu sklepu.";
                                wynikZapisywanie = false;
                            }
                        }
                    }
                }

                if (raport != null)
                {
                    // Zakonczono is set only when no write failed, including a refused entity
                    // update. Otherwise the step ends as Blad, even though all the reads
                    // succeeded.
                    if (wynikZapisywanie)
                        raport.DanePodmiotu = SyncStatusEnum.Zakonczono;
                    else
                        raport.DanePodmiotu = SyncStatusEnum.Blad;

                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
            }
            catch (Exception ex)
            {
                // Catches anything thrown in the try block, including the missing shop identifier.
                // With a report, the exception message is appended and persisted. Without one, the
                // exception is rethrown to the manual caller.
                log.Error("Synchronizacja danych podmiotu glownego", ex);
                Log.Dopisz("Wystąpił błąd: " + ex.Message);
                if (raport != null)
                {
                    raport.DanePodmiotu = SyncStatusEnum.Blad;
                    raport.DanePodmiotuInfo += ex.Message;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
                else
                {
                    // wywołanie synchronizacji z ręcznego wywołania
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Pulls contractors from the external system chosen by the definition's mode and diffs
        /// them against all local contractors. It then applies inserts, updates and blocks in that
        /// order. Finally it assigns features from the external feature map. Read failures abort
        /// the method, while write failures only lower the final status.
        /// </summary>
        public void F_synchronizujPodmioty(SyncDefinicja definicja, SyncRaport raport)
        {
            try
            {
                // sprawdzanie czy wszystkie cechy kontrahenta znajdują się w Welvaza DB 
                this.F_synchronizujSlowniki(null);

                // sprawdzanie źródła kontrahentów               
                string zrodlo;
                // Builds the source string passed to F_pobierzDanePodmiotow. For example, mode
                // Zestaw passes the set name held in the definition, while any unlisted mode falls
                // back to the same text as Aktywni.
                switch (definicja.Kontrahenci.Tryb)
                {
                    case SyncDefinicja.UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.Aktywni:
                        zrodlo = "Aktywni kontrahenci";
                        break;
                    case SyncDefinicja.UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.Cechy:
                        zrodlo = "Kontrahenci z cechami";
                        break;
                    case SyncDefinicja.UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.Zestaw:
                        zrodlo = definicja.Kontrahenci.Zestaw;
                        break;
                    case SyncDefinicja.UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.Grupy:
                        zrodlo = "Kontrahenci z grup";
                        break;
                    default:
                        zrodlo = "Aktywni kontrahenci";
                        break;
                }

                Wynik wynik = new Wynik();
                bool wynikZapisywanie = true;

                // KontrahenciInfo doubles as progress text. It is replaced at each phase and
                // cleared before the write phase, so error messages appended later start from an
                // empty string.
                raport.KontrahenciInfo = "pobieranie danych ...";

                // pobieranie kontrahentów z systemu zewnetrznego
                Dictionary<int, Podmiot> listaPodmiotowSysZewn = new Dictionary<int, Podmiot>();
                listaPodmiotowSysZewn = m_SystemZewnDB.F_pobierzDanePodmiotow(zrodlo, definicja, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                {
                    log.Error("pobieranie kontrahentow sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Kontrahenci = SyncStatusEnum.Blad;
                        raport.KontrahenciInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację kontrahentów";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                // zbieranie danych wszystkich kontrahentów do porównania z kontrahentami systemu zewnetrznego
                Dictionary<int, Podmiot> listaPodmiotowForestDB = new Dictionary<int, Podmiot>();

                // pobieranie danych wszystkich kontrahentów
                listaPodmiotowForestDB = m_ForestDB.F_pobierzDanePodmiotow("podmioty", KluczEnum.IdZewn, out wynik);
                // Local contractors are keyed by KluczEnum.IdZewn. Their keys can then be matched
                // directly against the external dictionary's keys in F_porownajPodmioty.
                if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                {
                    log.Error("pobieranie kontrahentow " + Forest.Common.Global.ApplicationName + ":" + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Kontrahenci = SyncStatusEnum.Blad;
                        raport.KontrahenciInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację kontrahentów";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                // utworzenie list zmian w kontrahentach
                List<Podmiot> listaPodmiotowSyncWstaw = new List<Podmiot>();
                List<Podmiot> listaPodmiotowSyncAktualizuj = new List<Podmiot>();
                List<Podmiot> listaPodmiotowSyncZablokuj = new List<Podmiot>();

                raport.KontrahenciInfo = "porównywanie ...";

                // porownywanie kontrahentów z systemu zewn z kontrahentami w Welvaza DB
                if (listaPodmiotowForestDB.Count == 0)
                {
                    // With no local contractors, every external one is inserted and the diff is
                    // skipped. The update and block lists stay empty.
                    listaPodmiotowSyncWstaw = new List<Podmiot>(listaPodmiotowSysZewn.Values);
                }
                else
                {
                    F_porownajPodmioty(listaPodmiotowForestDB, listaPodmiotowSysZewn, out listaPodmiotowSyncWstaw, out listaPodmiotowSyncAktualizuj, out listaPodmiotowSyncZablokuj);
                }

                // czyszczenie niepotrzebnych danych w pamieci
                listaPodmiotowForestDB.Clear();
                // Both dictionaries are emptied before the writes. Only the Podmiot objects held
                // by the three change lists stay referenced, and the collection that follows can
                // reclaim the rest.
                listaPodmiotowSysZewn.Clear();
                GC.Collect();

                raport.KontrahenciInfo = "";

                // wstawianie nowych kontrahentów
                if (listaPodmiotowSyncWstaw.Count > 0)
                {
                    // Inserts run first, then updates, then blocks. A failure in one batch is
                    // recorded but does not stop the next, and each list is cleared after its
                    // batch.
                    m_ForestDB.F_wstawPodmioty(listaPodmiotowSyncWstaw, raport, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                    {
                        log.Error("wstawianie kontrahentow: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.KontrahenciInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas wstawiania kontahentów. ";
                        wynikZapisywanie = false;
                    }
                    listaPodmiotowSyncWstaw.Clear();
                }

                if (listaPodmiotowSyncAktualizuj.Count > 0)
                {
                    m_ForestDB.F_aktualizujPodmioty(listaPodmiotowSyncAktualizuj, raport, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                    {
                        log.Error("aktualizacja kontrahentow: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.KontrahenciInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas aktualizacji kontahentów. ";
                        wynikZapisywanie = false;
                    }
                    listaPodmiotowSyncAktualizuj.Clear();
                }

                if (listaPodmiotowSyncZablokuj.Count > 0)
                {
                    m_ForestDB.F_zablokujPodmioty(listaPodmiotowSyncZablokuj, raport, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                    {
                        log.Error("blokowanie kontrahentow: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.KontrahenciInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas blokowania kontahentów. ";
                        wynikZapisywanie = false;
                    }
                    listaPodmiotowSyncZablokuj.Clear();
                }

                // cechy ---------------------------------------------
                GC.Collect();
                // The external feature map is read only after the contractor writes. Its keys are
                // int values, each with a list of int, and it is applied only when non-empty. A
                // read failure here aborts with Blad, even after successful contractor writes.
                Dictionary<int, List<int>> listaPodmiotCecha = m_SystemZewnDB.F_pobierzDanePodmiotCecha(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                {
                    log.Error("pobieranie slownika cech kontrahentow sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Kontrahenci = SyncStatusEnum.Blad;
                        raport.KontrahenciInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację cech kontrahentów. ";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                if (listaPodmiotCecha.Count > 0)
                {
                    m_ForestDB.F_przypiszCechyPodmiotom(listaPodmiotCecha, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.BrakBledow)
                    {
                        log.Error("przypisywanie cech kontrahentom: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.KontrahenciInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas przypisywania cech kontahentów. ";
                        wynikZapisywanie = false;
                    }
                }

                if (raport != null)
                {
                    // Zakonczono requires two things: no failed write, and no earlier step in this
                    // run having set Kontrahenci to Blad. Otherwise the final status is Blad.
                    if (wynikZapisywanie && raport.Kontrahenci != SyncStatusEnum.Blad)
                        raport.Kontrahenci = SyncStatusEnum.Zakonczono;
                    else
                        raport.Kontrahenci = SyncStatusEnum.Blad;

                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);

                }
            }
            catch (MissingMethodException ex)
            {
                // A missing method is reported with a fixed message about the binaries when the
                // external system is INSERT_NEXO, and with the exception text otherwise. In both
                // handlers KontrahenciInfo is replaced rather than appended to, and a null report
                // causes a rethrow.
                log.Error("Synchronizacja kontrahentow", ex);
                Log.Dopisz("Wystąpił błąd: " + ex.Message);
                if (raport != null)
                {
                    var trescKomunikatu = this.m_SystemZewnDB.RodzajSystemu == Common.SystemZewnetrzny.INSERT_NEXO ? "Binaria systemu handlowego są w niepoprawnej wersji. System InsERT nexo powinien być w wersji co najmniej 5.0" : ex.Message;

                    raport.Kontrahenci = SyncStatusEnum.Blad;
                    raport.KontrahenciInfo = trescKomunikatu;
                }
                else
                {
                    // wywołanie synchronizacji z ręcznego wywołania
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                // Any other exception replaces the progress text with the exception message. The
                // status becomes Blad, or the exception is rethrown for a manual run.
                log.Error("Synchronizacja kontrahentow", ex);
                Log.Dopisz("Wystąpił błąd: " + ex.Message);
                if (raport != null)
                {
                    raport.Kontrahenci = SyncStatusEnum.Blad;
                    raport.KontrahenciInfo = ex.Message;
                }
                else
                {
                    // wywołanie synchronizacji z ręcznego wywołania
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Matches the two dictionaries by key. An external key missing locally goes to the insert
        /// list. A matching key goes to the update list when any of three things holds: the objects
        /// differ, the photos differ, or the local contractor is not individual and has no IdZewn.
        /// A local key absent from the external set goes to the block list, but only if that
        /// contractor is individual and active. For example, local keys {1,2,3} and external keys
        /// {2,3,4} mean 4 is inserted, 2 and 3 are checked for update, and 1 is blocked if
        /// individual and active.
        /// </summary>
        private void F_porownajPodmioty(Dictionary<int, Podmiot> listaPodmiotowForest, Dictionary<int, Podmiot> listaPodmiotowSysZewn, out List<Podmiot> listaDoWstawienia, out List<Podmiot> listaDoAktualizacji, out List<Podmiot> listaDoZablokowania)
        {
            listaDoAktualizacji = new List<Podmiot>();
            listaDoWstawienia = new List<Podmiot>();
            // The keys are copied into a separate list, so removing matched ids does not modify
            // the dictionary.
            List<int> idNieZablokowane = new List<int>(listaPodmiotowForest.Keys);
            foreach (var elementSysZewn in listaPodmiotowSysZewn)
            {
                if (listaPodmiotowForest.ContainsKey(elementSysZewn.Key))
                {
                    Podmiot elementForest = listaPodmiotowForest[elementSysZewn.Key];

                    // The external object is added to the update list, so the update writes
                    // external values over the local record.
                    if (elementSysZewn.Value != elementForest ||
                        !Podmiot.F_porownajZdjeciaObj(elementSysZewn.Value, elementForest) ||
                        (!elementForest.Indywidualny && !elementForest.IdZewn.HasValue)     // zastosowane przez problemy synchronizacji id zewn dla dużej ilości klientów cykl. zewn.
                        )
                    {
                        // element znajduje się w systemie zewnetrznym i różni się od danych w welvaza, zbieranie do aktualizacji
                        listaDoAktualizacji.Add(elementSysZewn.Value);
                    }

                    // Every matched key is removed here whether or not it was queued for update.
                    // Only local ids with no external counterpart remain as block candidates.
                    idNieZablokowane.Remove(elementSysZewn.Key);
                }
                else
                {
                    // element znajduje się w systemie zewnetrznym a nie ma go w welvaza, zbieranie do wstawienia
                    listaDoWstawienia.Add(elementSysZewn.Value);
                }
            }
            // zbieranie zablokowanych
            listaDoZablokowania = new List<Podmiot>();
            foreach (int idPodmiot in idNieZablokowane)
            {
                // A local-only contractor that is not individual, or already inactive, is left
                // untouched rather than blocked.
                if (listaPodmiotowForest[idPodmiot].Indywidualny == true && listaPodmiotowForest[idPodmiot].Aktywny == true)
                {
                    listaDoZablokowania.Add(listaPodmiotowForest[idPodmiot]);
                }
            }
        }
    }
}
