/*
 * Exports sales receipts from the Forest database to the trade system through a Sfera session, and
 * records progress and per-document results in a synchronization report. SynchronizujParagony does
 * the work while holding m_lockObject: it marks the report as running, refreshes and exports
 * contractors, resolves the main warehouse, logs into Sfera and loads the pending receipts. Before
 * any receipt is written, F_przygotujWstepnePW may post stock-receipt (PW) documents that cover
 * quantities the warehouse stock lacks, looking up item symbols through F_zwrocSymbolTowaru. Each
 * receipt, or each group of receipts when grouping is enabled, is then locked, checked, written
 * and recorded, and the locks are released after every attempt. On every exit path the outer
 * finally saves the report, closes the PW, logs out of Sfera and logs the timings gathered by
 * Czasomierz.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ZenleZa;
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizator.Interfejsy;
using Forest.Synchronizator.Sfera;
using Forest.Synchronizacja.Wspolne;
using System.Threading;

namespace Forest.Synchronizator
{
    partial class Synchronizacja
    {
        /// <summary>
        /// Procedura synchronizująca paragony
        /// </summary>
        /// <param name="definicja">Definicja synchronizacji</param>
        /// <param name="raport">Raport synchronizacji</param>
        public void SynchronizujParagony(SyncDefinicja definicja, SyncRaport raport)
        {
            // Everything below runs while m_lockObject is held, so a second caller that locks the
            // same object waits until this export has finished, including the logout in the outer
            // finally.
            lock (m_lockObject)
            {
                // Resetting clears measurements from earlier runs so that the summary logged at
                // the end covers only this export; uD spans the whole run and is closed last, in
                // the outer finally.
                Czasomierz.Resetuj();
                Uchwyt uD = Czasomierz.RozpocznijPomiar("Synchronizacja paragonów");

                // Shared out target: F_przygotujWstepnePW fills it first, and then every
                // F_zapiszDoGT call overwrites it with that document's own message.
                string komunikatPW = "";

                try
                {
                    Uchwyt uC = Czasomierz.RozpocznijPomiar("Część stała");

                    // Ustalanie statusu synchronizacji, w razie przerwania sprawdzać, czy zostanie wykonane czyszczenie stanów
                    raport.EksportParagonowInfo = "przygotowywanie...";
                    // The running status is saved before any work so the report shows the export
                    // as in progress; both finally blocks later strip the placeholder text set
                    // just above.
                    raport.EksportParagonow = SyncStatusEnum.SynchronizujeSie;
                    Uchwyt uR = Czasomierz.RozpocznijPomiar("Raport");
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    uR.Zakoncz();

                    // synchronizacja partnerów
                    Uchwyt uE = Czasomierz.RozpocznijPomiar("Eksport kontrahentów");

                    // msg keeps a copy of the PW message that survives the reuse of komunikatPW;
                    // if it is non-empty it replaces the report info after all documents are
                    // processed.
                    string msg = "";
                    string komunikatKontrahentow;
                    // Contractors are refreshed and exported before any receipt, so contractors
                    // usually already carry an external id when their documents are written; both
                    // calls share one out variable, and its value is not read here.
                    F_aktualizujKontrahentow(null, out komunikatKontrahentow);
                    F_eksportujKontrahentow(null, out komunikatKontrahentow);

                    uE.Zakoncz();

                    Wynik wynik;

                    // pobierz id magazynu
                    int? magazynGlownyIdFroresta = m_ForestDB.F_zwrocIdMagazynuGlownego(definicja, out wynik);

                    // Without a main warehouse neither the login nor the PW stock comparison can
                    // proceed. The thrown exception reaches the general catch, which marks the
                    // export Blad with this text, and the finally still closes the PW and logs
                    // out.
                    if (!magazynGlownyIdFroresta.HasValue)
                    {
                        log.Error("synchronizacja paragonow pobieranie id magazynu glownego: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        throw new Exception("Brak ustawionego magazynu.");
                    }

                    // zaloguj do nMagazynu
                    Uchwyt uZS = Czasomierz.RozpocznijPomiar("Logowanie do Sfery");
                    // Logs in as the report's requester, using the requester's external id and
                    // password together with the warehouse id; F_WylogujZeSfery in the outer
                    // finally ends this session.
                    F_LogujDoSfery(raport.Zlecajacy.IdZewn, magazynGlownyIdFroresta, raport.ZlecajacyHaslo);
                    uZS.Zakoncz();

                    // Pobieramy dokumenty
                    Uchwyt uLD = Czasomierz.RozpocznijPomiar("Pobieranie listy dokumentów");
                    // Only Paragon documents that the database returns as awaiting synchronization
                    // are loaded. An empty list skips PW preparation and both loops, so the report
                    // ends as Zakonczona.
                    List<Dokument> dokumenty = m_ForestDB.ZwrocListeDokumentowDoSynchronizacji(
                        Dokument.TypDokumentuEnum.Paragon);
                    uLD.Zakoncz();

                    // A null list turns off the inactive-contractor check further down, because
                    // each such check first tests idAktywnychKh != null.
                    List<int> idAktywnychKh = null;
                    try
                    {
                        idAktywnychKh = m_SystemZewnDB.F_pobierzIdAktywnychKh();
                    }
                    catch (Exception)
                    {   
                        // Jeżeli została błędna wersja MK wywali błąd, trzeba go złapać i zignorować.
                        // Wersja integracji z MK zostanie podbita tylko, gdy powstanie nowe wymaganie.
                        // Jeżeli wystąpi błąd jest to wina wersji integracji, a nie niezgodności kontrahentow na dokumencie
                        idAktywnychKh = null;
                    }

                    // flaga do ustawienia statusu raportu
                    bool przynajmniejjedenBlad = false;

                    // liczba synchronizowanych dokumentów
                    int licznikIlosciaDokumentow = 1;
                    
                    // przygotowywanie PW
                    Uchwyt uPW = Czasomierz.RozpocznijPomiar("Tworzenie PW wstępnego");
                    // PW preparation works on the whole document list and runs before any receipt
                    // is written, so stock receipts are posted ahead of the sales they cover.
                    F_przygotujWstepnePW(definicja, dokumenty, magazynGlownyIdFroresta.Value, out komunikatPW);
                    uPW.Zakoncz();

                    // A non-null message, which may be the number of the first PW created, is
                    // copied into msg so that it reaches the final report info.
                    if (komunikatPW != null)
                    {
                        raport.EksportFakturInfo = komunikatPW;
                        msg = komunikatPW;
                    }

                    // uC closes here so that the fixed preparation cost is timed separately from
                    // the per-document work.
                    uC.Zakoncz();

                    // Tworzymy listę dokumentów do eksportu
                    if (definicja.EksportSprzedazy.GrupujParagony)
                    {
                        // grupujemy paragony
                        Uchwyt uG = Czasomierz.RozpocznijPomiar("Grupowanie");
                        // Each DokumentDoEksportu pairs one merged document to write
                        // (DokumentDoZapisu) with the ids of the Forest receipts it was built from
                        // (DokumentyForesta). Locking, sync checks and status updates all use that
                        // id list.
                        List<DokumentDoEksportu> dokumentyDoEksportu = GrupujDokumenty(dokumenty, definicja.EksportSprzedazy.OpcjeGrupowania);
                        uG.Zakoncz();

                        foreach (var dok in dokumentyDoEksportu)
                        { 
                            // The timing label is the contractor symbol, or "brak" when there is
                            // no contractor, followed by the month and day of the opening date.
                            Uchwyt uD2 = Czasomierz.RozpocznijPomiar("Dokument", string.Format("{0} {1:MM-dd}", (dok.DokumentDoZapisu.Kontrahent == null ? "brak" : dok.DokumentDoZapisu.Kontrahent.Symbol), dok.DokumentDoZapisu.DataOtwarcia));
                            // If Thread.Interrupt was called on this thread, the sleep throws
                            // ThreadInterruptedException here, and the outer catch turns it into a
                            // Zatrzymana report status.
                            Thread.Sleep(1);
                            
                            // Dodawanie wpisu do raportu synchronizacji
                            SyncRaport_PA_Wpis wpis = new SyncRaport_PA_Wpis(raport.Id, default(int?), null,
                                dok.DokumentDoZapisu.Kontrahent?.Id, dok.DokumentDoZapisu.Kontrahent?.Nazwa, dok.DokumentDoZapisu.DataOtwarcia.Date,
                                true, SyncStatusEnum.SynchronizujeSie, null);

                            Uchwyt uR2 = Czasomierz.RozpocznijPomiar("Raport");
                            // The entry exists in the report before any write is attempted; every
                            // later outcome updates it through SyncRaport_PA_PoprawWpis.
                            m_ForestDB.SyncRaport_PA_NowyWpis(wpis);
                            uR2.Zakoncz();

                            // Próbujemy zablokować dokumenty - jeżeli się uda w jednym z nich została zmieniona flaga
                            // "stan zablokowany" więc nie wolno ich teraz edytować
                            if (ZablokujDokumenty(dok.DokumentyForesta))
                            {
                                // Every outcome inside this try, including the continue, passes
                                // through the finally, which releases the locks and saves wpis
                                // with whatever status was set.
                                try
                                {
                                    // sprawdzenie czy dokument jest w tym momencie synchronizowany
                                    if (m_ForestDB.NieJestZsynchronizowany(dok.DokumentyForesta))
                                    {
                                        // The counter rises only for groups that pass the lock and
                                        // sync checks. For example, with three groups where the
                                        // first is ignored, the second group shows "1 z 3".
                                        raport.EksportParagonowInfo = string.Format("Zapis do systemu handlowego ({0} z {1})", licznikIlosciaDokumentow++, dokumentyDoEksportu.Count);

                                        // Jeżeli czegoś brakuje dopytujemy naszą bazę - wydajność tu nie ma znaczenia
                                        // bo tylko przy pierwszej synchronizacji
                                        if (dok.DokumentDoZapisu.Kontrahent.Id != 1) // 1 - podmiot anonimowy
                                        {
                                            if (!dok.DokumentDoZapisu.Kontrahent.IdZewn.HasValue)
                                            {
                                                try
                                                {
                                                    // Storing the looked-up id on the contractor object
                                                    // lets the active-contractor check below read
                                                    // IdZewn.Value.
                                                    dok.DokumentDoZapisu.Kontrahent.IdZewn =
                                                        m_ForestDB.PobierzIdZewnKontrahenta(
                                                            dok.DokumentDoZapisu.Kontrahent.Id);
                                                }
                                                catch (Exception)
                                                {
                                                    // poprawiamy komunikat błędu w przypadku walidacji poprawności nipu
                                                    string err = "Kontrahent nie został poprawnie wyeksportowany do systemu handlowego";
                                                    if (F_CzyIstniejeNIP(dok.DokumentDoZapisu.Kontrahent.NIP))
                                                        err = "W systemie handlowym istnieje już kontrahent o takim samym numerze NIP.";

                                                    // Thrown inside the inner try, so catch (Exception
                                                    // e) handles it: the source receipts are marked with
                                                    // status 2, UsunzGT is called and the entry remark
                                                    // gets this text.
                                                    throw new Exception(err);
                                                }
                                            }
                                        }
                                        // Sprawdzanie czy kontrahent jest aktywny
                                        if (idAktywnychKh != null
                                            && dok.DokumentDoZapisu.Kontrahent != null
                                            && dok.DokumentDoZapisu.Kontrahent.Id != 1
                                            && !idAktywnychKh.Contains(dok.DokumentDoZapisu.Kontrahent.IdZewn.Value)
                                            && m_SystemZewnDB.F_istniejeKontrahent(dok.DokumentDoZapisu.Kontrahent.IdZewn.Value))
                                        {
                                            // Every condition must hold: the active list was
                                            // loaded, the contractor is present and is not id 1,
                                            // its external id is missing from the active list, and
                                            // F_istniejeKontrahent confirms it exists. A
                                            // contractor that is absent from the trade system is
                                            // not flagged here.
                                            wpis.Uwagi = "Dokument wystawiony na nieaktywnego kontrahenta - należy przywrócić aktywność kontrahenta w Systemie sprzedaży.";
                                            // Every failure path passes 2 to
                                            // Synchronizacja_UstawDokumentyZsynchronizowane, while
                                            // 1 is passed only after a successful write.
                                            m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.DokumentyForesta, dok.DokumentDoZapisu.IdZewn, dok.DokumentDoZapisu.NumerPelny, 2, wpis.Uwagi);
                                            wpis.Status = SyncStatusEnum.Blad;
                                            przynajmniejjedenBlad = true;
                                            // The continue still runs the finally, so the locks
                                            // are released and the entry is saved as Blad before
                                            // the next group starts.
                                            continue;
                                        }
                                        
                                        Uchwyt uZGT = Czasomierz.RozpocznijPomiar("Zapis do Systemu Handlowego");
                                        // Writes the merged document into the trade system for the
                                        // main warehouse; komunikatPW receives this document's
                                        // message, which becomes the entry remark.
                                        F_zapiszDoGT(definicja, dok.DokumentDoZapisu, magazynGlownyIdFroresta.Value, out komunikatPW);
                                        uZGT.Zakoncz();

                                        Uchwyt uR3 = Czasomierz.RozpocznijPomiar("Raport");
                                        // The source receipts are marked with the merged
                                        // document's external id and number, and then with its
                                        // invalidation status. This runs only after the write
                                        // returned, so a write that throws never marks them with
                                        // status 1.
                                        m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.DokumentyForesta, dok.DokumentDoZapisu.IdZewn, dok.DokumentDoZapisu.NumerPelny, 1, komunikatPW);
                                        m_ForestDB.Synchronizacja_UstawDokumentyUniewaznione(dok.DokumentyForesta, dok.DokumentDoZapisu.StatusUniewaznienia);
                                        uR3.Zakoncz();

                                        // The value read back for the merged document's Id is
                                        // stored in IdZewn, with -1 mapped to 0; for example, 57
                                        // stays 57 and -1 becomes 0.
                                        int numerpelny = m_ForestDB.PobierzIdSystemuZewnetrznego(dok.DokumentDoZapisu.Id); // numer pelny w tabeli dokumenty
                                        dok.DokumentDoZapisu.IdZewn = numerpelny == -1 ? 0 : numerpelny;    // aktualizuj id zewnętrzny w dokumencie
                                        wpis.DokumentNumer = dok.DokumentDoZapisu.NumerPelny;
                                        wpis.Status = SyncStatusEnum.Zakonczona;
                                        wpis.Uwagi = komunikatPW;
                                    }
                                    else
                                    {
                                        // NieJestZsynchronizowany reported that at least one
                                        // source receipt is already synchronized, so nothing is
                                        // written; the locks are still released in the finally.
                                        wpis.Status = SyncStatusEnum.Ignorowana;
                                        wpis.Uwagi = "Jeden z grupowanych dokumentów został już wcześniej zsynchronizowany";
                                    }
                                }
                                catch (System.Runtime.InteropServices.COMException e)
                                {
                                    // COM failures are logged and the entry is set to Blad. Its
                                    // remark is chosen by ErrorCode, and TlumaczCOMException
                                    // covers any code not handled explicitly.
                                    Uchwyt uB = Czasomierz.RozpocznijPomiar("Błędy");
                                    log.Error("eksport paragonow ", e);
                                    wpis.Status = SyncStatusEnum.Blad;

                                    // numer że dokument istnieje
                                    if (e.ErrorCode == -2147217527)
                                    {
                                        // The remark names the merged document number that the
                                        // trade system already holds in the chosen warehouse.
                                        wpis.Uwagi = "Wystąpił błąd. W wybranym magazynie istnieje dokument o numerze " + dok.DokumentDoZapisu.NumerPelny;
                                    }
                                    else if (e.ErrorCode == -2146825267)
                                    {   // Usuwanie kontrahenta na czas pomiedzy sprawdzaniem a czyszczeniem jego id zewnetrznego
                                        wpis.Uwagi = "Wystąpił błąd. Kontrahent, na którego został wystawiony dokument, nie istnieje w systemie handlowym. Kontrahent został odznaczony i przy następnym zadaniu synchronizacji kontrahentów (lub dokumentów) zostanie wyeksportowany do systemu handlowego.";
                                        // The contractor's external id is mapped to null and
                                        // passed to F_aktualizujIdZewn under the name
                                        // IdZewnPodmiotowAktualizuj. If that update fails, its
                                        // message and SQL are appended to the remark.
                                        Dictionary<int, int?> kontr = new Dictionary<int, int?>();
                                        kontr.Add(dok.DokumentDoZapisu.Kontrahent.Id, null);
                                        Wynik wynikIdZewn;
                                        m_ForestDB.F_aktualizujIdZewn("IdZewnPodmiotowAktualizuj", kontr, out wynikIdZewn);
                                        if (wynikIdZewn.RodzajBledu != Wynik.TypBledu.Brak)
                                            wpis.Uwagi += "błąd podczas zmiany id zewnętrznego kontrahenta usuniętego w SGT" + wynikIdZewn.Komunikat + " " + wynikIdZewn.ZapytanieSQL;
                                    }
                                    else
                                    {
                                        wpis.Uwagi = GtNavireoSferaApi.TlumaczCOMException(e);
                                    }

                                    // Once the remark is chosen, the source receipts are marked
                                    // with status 2 and that remark, so the failure is stored
                                    // against each of them.
                                    m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.DokumentyForesta, dok.DokumentDoZapisu.IdZewn, dok.DokumentDoZapisu.NumerPelny, 2, wpis.Uwagi);
                                    przynajmniejjedenBlad = true;
                                    uB.Zakoncz();
                                }
                                catch (ThreadAbortException)
                                {
                                    // Zatrzymanie synchronizacji jest zgłaszane
                                    Uchwyt uB = Czasomierz.RozpocznijPomiar("Błędy");
                                    // The entry is set to Zatrzymana before the rethrow so that
                                    // the finally saves that status; the outer catch then marks
                                    // the whole report Zatrzymana.
                                    wpis.Status = SyncStatusEnum.Zatrzymana;
                                    UsunzGT(dok.DokumentDoZapisu.IdZewn);
                                    uB.Zakoncz();
                                    throw;
                                }
                                catch (Exception e)
                                {
                                    Uchwyt uB = Czasomierz.RozpocznijPomiar("Błędy");
                                    log.Error("eksport paragonow ", e);
                                    // Any other failure, including the contractor lookup
                                    // exceptions above, stores e.Message both as the receipts'
                                    // status-2 note and as the entry remark; the loop then
                                    // continues with the next group.
                                    m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.DokumentyForesta, dok.DokumentDoZapisu.IdZewn, dok.DokumentDoZapisu.NumerPelny, 2, e.Message);
                                    UsunzGT(dok.DokumentDoZapisu.IdZewn);
                                    wpis.Status = SyncStatusEnum.Blad;
                                    wpis.Uwagi = e.Message;
                                    przynajmniejjedenBlad = true;
                                    uB.Zakoncz();
                                }
                                finally
                                {
                                    // odblokowanie dokumentu po zapisie
                                    ZwolnijDokumenty();

                                    // dopisanie wpisu do raportu
                                    Uchwyt uR4 = Czasomierz.RozpocznijPomiar("Raport");
                                    // Saving here records the final status of the entry for
                                    // success, ignore, error, stop and the continue path alike.
                                    m_ForestDB.SyncRaport_PA_PoprawWpis(wpis);
                                    uR4.Zakoncz();
                                    uD2.Zakoncz();
                                }
                            }
                            else
                            {
                                // Nie udało się zablokować dokumentu - dokument jest już ręcznie synchronizowany równolegle
                                wpis.Status = SyncStatusEnum.Zablokowana;
                                // The group is left untouched for a later run: only the entry is
                                // updated, and no document status changes.
                                wpis.Uwagi = "Jeden ze zgrupowanych dokumentów jest właśnie synchronizowany ręcznie.";
                                m_ForestDB.SyncRaport_PA_PoprawWpis(wpis);
                            }
                        }
                    }
                    else // nie grupujemy dokumentów
                    {
                        // Wstawiamy sobie identyfikatory dokumentów do pomocniczej listy
                        List<int> dok_id = new List<int>();

                        // Each receipt is exported on its own. It follows the same lock, check,
                        // write and record steps as the grouped branch, but keyed by the
                        // document's own Id.
                        foreach (var dok in dokumenty)
                        {
                            // The timing label is the document Id; the sleep below again lets a
                            // pending Thread.Interrupt surface in the outer catch.
                            Uchwyt uS = Czasomierz.RozpocznijPomiar("Dokument", dok.Id.ToString());
                            Thread.Sleep(1);
                            
                            // Dodawanie wpisu do raportu synchronizacji
                            SyncRaport_PA_Wpis wpis = new SyncRaport_PA_Wpis(raport.Id, dok.Id, dok.NumerPelny, default(int?), null, default(DateTime?), false, SyncStatusEnum.SynchronizujeSie, null);
                            Uchwyt uR2 = Czasomierz.RozpocznijPomiar("Raport");
                            m_ForestDB.SyncRaport_PA_NowyWpis(wpis);
                            uR2.Zakoncz();

                            // Próbujemy zablokować dokumenty - jeżeli się uda w jednym z nich została zmieniona flaga
                            // "stan zablokowany" więc nie wolno ich teraz edytować
                            dok_id.Clear();
                            // dok_id is reused across iterations; clearing it first keeps it
                            // holding exactly the current receipt's id.
                            dok_id.Add(dok.Id);
                            if (ZablokujDokumenty(dok_id))
                            {
                                try
                                {
                                    // sprawdzenie czy dokument jest w tym momencie synchronizowany
                                    if (m_ForestDB.NieJestZsynchronizowany(dok.Id))
                                    {
                                        // Progress shows only position and total, for example "4 z
                                        // 10" for the fourth written receipt of ten; ignored or
                                        // locked receipts do not advance the counter.
                                        raport.EksportParagonowInfo = string.Format("{0} z {1}", licznikIlosciaDokumentow++, dokumenty.Count);
                                      
                                        // Jeżeli czegoś brakuje dopytujemy naszą bazę - wydajność tu nie ma znaczenia
                                        // bo tylko przy pierwszej synchronizacji
                                        if (dok.Kontrahent.Id != 1) // 1 - podmiot anonimowy 
                                            if (!dok.Kontrahent.IdZewn.HasValue)
                                            {
                                                try
                                                {
                                                    dok.Kontrahent.IdZewn = m_ForestDB.PobierzIdZewnKontrahenta(dok.Kontrahent.Id);
                                                }
                                                catch (Exception)
                                                {
                                                    // poprawiamy komunikat błędu w przypadku walidacji poprawności nipu
                                                    string err = "Kontrahent nie został poprawnie wyeksportowany do systemu handlowego";
                                                    if (F_CzyIstniejeNIP(dok.Kontrahent.NIP))
                                                        err = "W systemie handlowym istnieje już kontrahent o takim samym numerze NIP.";

                                                    throw new Exception(err);
                                                }
                                            }
                                        // Sprawdzanie czy kontrahent jest aktywny
                                        if (idAktywnychKh != null
                                            && dok.Kontrahent != null
                                            && dok.Kontrahent.Id != 1
                                            && !idAktywnychKh.Contains(dok.Kontrahent.IdZewn.Value)
                                            && m_SystemZewnDB.F_istniejeKontrahent(dok.Kontrahent.IdZewn.Value))
                                        {
                                            // Same rule as the grouped branch, but the receipt's
                                            // own IdZewn and number are stored with status 2; the
                                            // continue still passes through the finally.
                                            wpis.Uwagi = "Dokument wystawiony na nieaktywnego kontrahenta - należy przywrócić aktywność kontrahenta w Systemie sprzedaży.";
                                            m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.Id, dok.IdZewn, dok.NumerPelny, 2, wpis.Uwagi);
                                            wpis.Status = SyncStatusEnum.Blad;
                                            przynajmniejjedenBlad = true;
                                            continue;
                                        }

                                        Uchwyt uZGT = Czasomierz.RozpocznijPomiar("Zapis do Systemu Handlowego");
                                        // The Forest document object itself is passed, and its
                                        // IdZewn and NumerPelny are read right after the call for
                                        // the status update, with no read-back step.
                                        F_zapiszDoGT(definicja, dok, magazynGlownyIdFroresta.Value, out komunikatPW);
                                        uZGT.Zakoncz();

                                        Uchwyt uR3 = Czasomierz.RozpocznijPomiar("Raport");
                                        m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.Id, dok.IdZewn, dok.NumerPelny, 1, komunikatPW);
                                        m_ForestDB.Synchronizacja_UstawDokumentyUniewaznione(dok.Id, dok.StatusUniewaznienia);
                                        uR3.Zakoncz();

                                        wpis.DokumentNumer = dok.NumerPelny;
                                        wpis.Uwagi = komunikatPW;
                                        wpis.Status = SyncStatusEnum.Zakonczona;
                                    }
                                    else
                                    {
                                        wpis.Status = SyncStatusEnum.Ignorowana;
                                        wpis.Uwagi = "Dokument został wcześniej zsynchronizowany";
                                    }
                                }
                                catch (System.Runtime.InteropServices.COMException e)
                                {
                                    Uchwyt uB = Czasomierz.RozpocznijPomiar("Błędy");
                                    log.Error("eksport paragonow ", e);
                                    // In this branch UsunzGT is called with the receipt's external
                                    // id before the remark is chosen by ErrorCode.
                                    UsunzGT(dok.IdZewn);
                                    wpis.Status = SyncStatusEnum.Blad;
                                    // numer że dokument istnieje
                                    if (e.ErrorCode == -2147217527)
                                    {
                                        wpis.Uwagi = "Wystąpił błąd. W wybranym magazynie istnieje dokument o numerze " + dok.NumerPelny;
                                    }
                                    else if (e.ErrorCode == -2146825267)
                                    {   // Usuwanie kontrahenta na czas pomiedzy sprawdzaniem a czyszczeniem jego id zewnetrznego
                                        wpis.Uwagi = "Wystąpił błąd. Kontrahent, na którego został wystawiony dokument, nie istnieje w systemie handlowym. Kontrahent został odznaczony i przy następnym zadaniu synchronizacji kontrahentów (lub dokumentów) zostanie wyeksportowany do systemu handlowego.";
                                        Dictionary<int, int?> kontr = new Dictionary<int, int?>();
                                        kontr.Add(dok.Kontrahent.Id, null);
                                        Wynik wynikIdZewn;
                                        m_ForestDB.F_aktualizujIdZewn("IdZewnPodmiotowAktualizuj", kontr, out wynikIdZewn);
                                        if (wynikIdZewn.RodzajBledu != Wynik.TypBledu.Brak)
                                            wpis.Uwagi += "błąd podczas zmiany id zewnętrznego kontrahenta usuniętego w SGT" + wynikIdZewn.Komunikat + " " + wynikIdZewn.ZapytanieSQL;
                                    }
                                    else
                                    {
                                        wpis.Uwagi = GtNavireoSferaApi.TlumaczCOMException(e);
                                    }
                                    m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.Id, dok.IdZewn, dok.NumerPelny, 2, wpis.Uwagi);
                                    przynajmniejjedenBlad = true;
                                    uB.Zakoncz();
                                }
                                catch (ThreadAbortException)
                                {
                                    // Zatrzymanie synchronizacji jest zgłaszane
                                    Uchwyt uB = Czasomierz.RozpocznijPomiar("Błędy");
                                    wpis.Status = SyncStatusEnum.Zatrzymana;
                                    UsunzGT(dok.IdZewn);
                                    uB.Zakoncz();
                                    throw;
                                }
                                catch (Exception e)
                                {
                                    Uchwyt uB = Czasomierz.RozpocznijPomiar("Błędy");
                                    log.Error("eksport paragonow ", e);
                                    m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.Id, dok.IdZewn, dok.NumerPelny, 2, e.Message);
                                    UsunzGT(dok.IdZewn);
                                    wpis.Status = SyncStatusEnum.Blad;
                                    wpis.Uwagi = e.Message;
                                    przynajmniejjedenBlad = true;
                                    uB.Zakoncz();
                                }
                                finally
                                {
                                    // odblokowanie dokumentu po zapisie
                                    ZwolnijDokumenty();
                                    // If no receipt has set a progress text yet, for example
                                    // because the first one was already synchronized, the
                                    // placeholder is removed so the info is not left on
                                    // "przygotowywanie...".
                                    raport.EksportParagonowInfo = raport.EksportParagonowInfo.Replace("przygotowywanie...", "");
                                    // dopisanie wpisu do raportu
                                    Uchwyt uR4 = Czasomierz.RozpocznijPomiar("Raport");
                                    m_ForestDB.SyncRaport_PA_PoprawWpis(wpis);
                                    uR4.Zakoncz();
                                    uS.Zakoncz();
                                }
                            }
                            else
                            {
                                // Nie udało się zablokować dokumentu - dokument jest już ręcznie synchronizowany równolegle
                                wpis.Status = SyncStatusEnum.Zablokowana;
                                // The receipt stays pending for a later run; only its entry is
                                // updated.
                                wpis.Uwagi = "Dokument jest właśnie synchronizowany.";
                                m_ForestDB.SyncRaport_PA_PoprawWpis(wpis);
                            }
                        }
                    }

                    // A single failed receipt or group marks the whole export Blad; ignored and
                    // locked entries do not count as failures.
                    raport.EksportParagonow = przynajmniejjedenBlad ? SyncStatusEnum.Blad : SyncStatusEnum.Zakonczona;
                    Uchwyt uR5 = Czasomierz.RozpocznijPomiar("Raport");
                    // msg holds the PW message or the first PW number, and it replaces the last
                    // progress text as the final info.
                    if (!string.IsNullOrEmpty(msg))
                    {
                        raport.EksportParagonowInfo = msg; //z komunikatem pw bedą ostrzeżenia
                    }
                    // The report is saved here and again in the outer finally; the second save
                    // also applies the placeholder cleanup.
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    uR5.Zakoncz();
                }
                catch (ThreadInterruptedException)
                {
                    // Both stop exceptions only set Zatrzymana and rethrow; the finally still
                    // saves the report, closes the PW and logs out before the exception leaves the
                    // lock.
                    raport.EksportParagonow = SyncStatusEnum.Zatrzymana;
                    throw;
                }
                catch (ThreadAbortException)
                {
                    raport.EksportParagonow = SyncStatusEnum.Zatrzymana;
                    throw;
                }
                catch (System.Runtime.InteropServices.COMException e)
                {
                    // A COM error raised outside the per-document handlers ends the whole export
                    // as Blad with the translated message.
                    log.Error("eksport paragonow (ogolny) ", e);
                    raport.EksportParagonow = SyncStatusEnum.Blad;
                    raport.EksportParagonowInfo = GtNavireoSferaApi.TlumaczCOMException(e);
                }
                catch (UnauthorizedAccessException e)
                {
                    log.Error("eksport paragonów ", e);
                    raport.EksportParagonow = SyncStatusEnum.Blad;
                    // unauthorizedExceptionMessage is used as a format string, and its {0}
                    // receives the exception message.
                    raport.EksportParagonowInfo = string.Format(unauthorizedExceptionMessage, e.Message);
                }
                catch (Exception e)
                {
                    log.Error("eksport paragonow (ogolny) ", e);
                    raport.EksportParagonow = SyncStatusEnum.Blad;
                    raport.EksportParagonowInfo = e.Message;
                }
                finally
                {
                    // Runs on every exit path, so a run stopped before any receipt was processed
                    // does not keep the placeholder as its info.
                    raport.EksportParagonowInfo = raport.EksportParagonowInfo.Replace("przygotowywanie...", string.Empty);
                    Uchwyt uR = Czasomierz.RozpocznijPomiar("Raport");
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    uR.Zakoncz();

                    Uchwyt uZPW = Czasomierz.RozpocznijPomiar("zamknij pw");
                    // ZamknijPW runs on every exit, including failures inside
                    // F_przygotujWstepnePW, and before the logout below, so it still uses the open
                    // Sfera session.
                    m_sfera.ZamknijPW(definicja);
                    uZPW.Zakoncz();

                    // wyloguj zeSfery
                    Uchwyt uWZS = Czasomierz.RozpocznijPomiar("wylogujZeSfery");
                    F_WylogujZeSfery();
                    uWZS.Zakoncz();

                    uD.Zakoncz();

                    // The timing summary is logged once per run; the detail flag and the minimum
                    // logged event time come from UstawieniaDodatkowe.
                    log.InfoFormat("\n\n{0}\n\n", Czasomierz.ZwrocWyniki(UstawieniaDodatkowe.Instancja.WlaczLogSzczegolowy, UstawieniaDodatkowe.Instancja.MinimalnyCzasLogowanychZdarzen));
                }
            }
        }

        /// <summary>
        /// Eksportuje listę dokumentów do PW wstępnego
        /// </summary>
        /// <param name="dokumenty"></param>
        private void F_przygotujWstepnePW(SyncDefinicja definicja, List<Dokument> dokumenty, int magazyn, out string info)
        {
            // info stays null when there are no documents or when CzyGenerowacPW returns false, so
            // the caller sees no message.
            info = null;
            if (dokumenty.Count > 0)
            {
                // sprawdzamy czy można generować PW
                if (!m_ForestDB.CzyGenerowacPW())
                {
                    return;
                }

                // pobranie stanów magazynowych
                Uchwyt uSM = Czasomierz.RozpocznijPomiar("Pobieranie stanów magazynowych");
                // Holds the current stock per item id in the given warehouse; each year's demand
                // below is compared with this whole stock on its own.
                SortedDictionary<int, decimal> stanyTowarow = m_SystemZewnDB.F_zwrocStanyTowarow(magazyn);
                uSM.Zakoncz();

                SortedDictionary<int, decimal> towary;
                // wartosci maps the year of the opening date to summed quantities per item id;
                // najstarszyDokument maps the same years to their earliest opening date.
                SortedDictionary<int, SortedDictionary<int, decimal>> wartosci = new SortedDictionary<int, SortedDictionary<int, decimal>>();
                SortedDictionary<int, DateTime> najstarszyDokument = new SortedDictionary<int, DateTime>();

                // kolekcje pomocnicze do przechowywania informacji o jednostkach oraz symboli towarów
                SortedDictionary<int, string> jednostki = new SortedDictionary<int, string>();
                SortedDictionary<int, string> symbole = new SortedDictionary<int, string>();

                // The first pass collects every non-service receipt line by the year of
                // DataOtwarcia.
                foreach (var d in dokumenty)
                {
                    // odnotowanie daty najstarszego dokumentu                
                    if (najstarszyDokument.ContainsKey(d.DataOtwarcia.Year))
                    {
                        if (d.DataOtwarcia < najstarszyDokument[d.DataOtwarcia.Year])
                        {
                            najstarszyDokument[d.DataOtwarcia.Year] = d.DataOtwarcia;
                        }
                    }
                    else
                    {
                        najstarszyDokument.Add(d.DataOtwarcia.Year, d.DataOtwarcia);
                    }

                    // tworzenie lub pobieranie odpowiedniej kolekcji
                    if (wartosci.ContainsKey(d.DataOtwarcia.Year))
                    {
                        towary = wartosci[d.DataOtwarcia.Year];
                    }
                    else
                    {
                        towary = new SortedDictionary<int, decimal>();
                        wartosci.Add(d.DataOtwarcia.Year, towary);
                    }

                    foreach (var p in d.Pozycje)
                    {
                        // bez usług
                        if (p.Towar.Typ != Towar.TypTowaru.Usluga)
                        {
                            // Quantities add up per item within a year; for example, lines of 3
                            // and 4 units of item 12 in one year give 7 under key 12.
                            int id = p.Towar.Id.Value;
                            string jednostka = p.Towar.JednostkaMiary.Jednostka;
                            decimal ilosc = p.Ilosc;

                            if (towary.ContainsKey(id))
                            {
                                towary[id] += ilosc;
                            }
                            else
                            {
                                if (!symbole.ContainsKey(id))
                                {
                                    symbole.Add(id, p.Towar.Symbol);
                                }

                                // The unit is taken from the first line seen for each item id and
                                // is used for every PW line of that item, in every year.
                                if (!jednostki.ContainsKey(id))
                                {
                                    jednostki.Add(id, jednostka);
                                }

                                towary.Add(id, ilosc);
                            }
                        }
                    }
                }

                // Odejmowanie od ilości z Forest ilości ze Sfery
                // Wracamy chwilowo do bazy danych
                SortedDictionary<int, SortedDictionary<int, decimal>> zmiana = new SortedDictionary<int, SortedDictionary<int, decimal>>();
                // The second pass turns each year's demand into a shortfall against the current
                // stock.
                foreach (int k in wartosci.Keys)
                {
                    towary = wartosci[k];
                    SortedDictionary<int, decimal> zmianaTowary = new SortedDictionary<int, decimal>();
                    foreach (int t in towary.Keys)
                    {
                        // Items absent from stanyTowarow are skipped and never get a PW line. For
                        // the others only a shortfall counts: with demand 10 in year A, 8 in year
                        // B and stock 6, the PW lines are 4 and 2; with stock 12 there are none.
                        if (stanyTowarow.ContainsKey(t))
                        {
                            decimal ilForest = (towary.ContainsKey(t)) ? towary[t] : 0;
                            decimal ilSfera = (stanyTowarow.ContainsKey(t)) ? stanyTowarow[t] : 0;

                            if (ilForest > ilSfera)
                            {
                                if (!zmianaTowary.ContainsKey(t))
                                {
                                    zmianaTowary.Add(t, ilForest - ilSfera);
                                }
                            }
                        }
                    }

                    // Every year is stored, even with an empty change set; empty sets are dropped
                    // at the count check below.
                    if (!zmiana.ContainsKey(k))
                    {
                        zmiana.Add(k, zmianaTowary);
                    }
                }

                // tworzymy pw
                // zakładamy, że zakresy dat dokumentów mogą się na siebie nakładać
                foreach (int k in zmiana.Keys)
                {
                    if (zmiana.ContainsKey(k)) // usuwamy pw bez towarów
                    {
                        SortedDictionary<int, decimal> zmianaTowary = zmiana[k];
                        // DateTime.Now is only a fallback: each year key in zmiana was also added
                        // to najstarszyDokument in the first pass, so data becomes that year's
                        // earliest opening date.
                        DateTime data = DateTime.Now;
                        // arbitralne przypisanie daty bieżącej dla rozchodów po terminie synchronizacji
                        // nie ma takiego przypadku (nie da się wystawić dokumentu w datach spoza zakr. sync.)
                        if (najstarszyDokument.ContainsKey(k))
                        {
                            data = najstarszyDokument[k];
                        }

                        // A year without any shortfall opens no PW.
                        if (zmianaTowary.Keys.Count > 0)
                        {
                            NumeracjaDokumentu nd;
                            // Opens one PW dated data and returns its number; info may be extended
                            // through ref, and nd receives the numbering that was used.
                            string nrdok = m_sfera.OtworzPW(definicja, data, ref info, out nd);

                            foreach (int id in zmianaTowary.Keys)
                            {
                                // Each item's symbol is read from Forest's twr__towary through its
                                // own connection, one query per item.
                                string symbol = F_zwrocSymbolTowaru(id);
                                // The quantity is the shortfall, and the unit comes from
                                // jednostki, which holds every id that reached towary.
                                m_sfera.DodajPozycjeDoPW(symbol, zmianaTowary[id], jednostki[id]);
                            }

                            // Each year's PW is closed before the next year opens one.
                            m_sfera.ZamknijPW(definicja);

                            // When there is no message yet, the first PW number becomes info, and
                            // later PWs leave it unchanged.
                            if (string.IsNullOrEmpty(info))
                            {
                                info = nrdok;
                            }
                            else if (nd.NumerBiezacy.HasValue)
                            {
                                // When info already holds text and the numbering has a current
                                // number, Forest's PW numbering is set to that number plus one,
                                // with the same extension.
                                Wynik wynik = new Wynik();

                                m_ForestDB.F_ZmienNumeracjePW(nd.NumerBiezacy.Value + 1, nd.Rozszerzenie, out wynik);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Metoda pobiera symbol towaru dla przekazanego id towaru Forest'a
        /// </summary>
        /// <param name="id">Id towaru dodawanego na pw</param>
        /// <returns>Symbol towaru o takim id</returns>
        private string F_zwrocSymbolTowaru(int id)
        {
            SqlConnection conn = null;
            SqlCommand cmd = null;
            SqlDataReader reader = null;

            // The id is passed as a typed Int parameter, and only twr_symbol is selected.
            string query = @"SELECT twr_symbol FROM twr__towary WHERE twr_id = @id;";
            string symbol = null;

            try
            {
                conn = new SqlConnection(m_ForestDB.Settings.ConnectionString);
                conn.Open();
                cmd = new SqlCommand(query, conn);
                cmd.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
                reader = cmd.ExecuteReader();
                // Only the first row is read. If no item has this id, Read returns false and the
                // column access throws InvalidOperationException, which leaves through the finally
                // after cleanup.
                reader.Read();
                // A database NULL becomes an empty string through DBNull.ToString.
                symbol = reader["twr_symbol"].ToString();
            }
            finally
            {
                // The finally disposes the reader, the command and the connection in reverse order
                // of creation; each is null-checked for failures that happen before it is created.
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }

                if (cmd != null)
                {
                    cmd.Dispose();
                }

                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }

            return symbol;
        }

        /// <summary>
        /// Procedura synchronizująca zakupy
        /// </summary>
        /// <param name="definicja">Definicja synchronizacji</param>
        /// <param name="raport">Raport synchronizacji</param>
        public void SynchronizujPrzyjecia(SyncDefinicja definicja, SyncRaport raport)
        {
            // Delegates to the three-argument overload, passing false as its last argument.
            SynchronizujPrzyjecia(definicja, raport, false);
        }
    }
}
