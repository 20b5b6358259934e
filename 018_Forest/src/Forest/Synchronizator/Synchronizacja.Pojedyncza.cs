/*
 * Exports sales documents to the external trading system through a Sfera session, either one
 * document on request or every retail invoice that is waiting. Both paths go through the same
 * steps: refresh and export customers, find the main warehouse, log in, write with F_zapiszDoGT,
 * then record the result in the local database and the sync report. Two claim sets shared under
 * m_dokumentyLock stop a manual export and a batch from working on the same document id at the
 * same time. The single export runs on its own STA thread, and the caller blocks until that thread
 * signals. The batch holds m_lockObject for its whole run and saves a report entry for each
 * document.
 */
using System;

using System.Linq;

using ZenleZa.Mox.Core;
using InsERT.Moria.Klienci;
using InsERT.Moria.Sfera;
using System.Collections.Generic;


using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using Forest.Synchronizator.Interfejsy;
using Forest.Common.DB;
using Forest.Licencje;
using System.Windows.Forms;
using System.Security.Permissions;
using Forest.Common;
using System.Threading;
using Forest.Synchronizator.Sfera;
using System.Runtime.InteropServices;
using ZenleZa.Mox.Launcher;

namespace Forest.Synchronizator
{
    public partial class Synchronizacja
    {
        #region synchronizacje ręczne (pojedyncze)

        /// <summary>
        /// sprawdZa czy dokument nie jest synchronizowany w tej chwili.
        /// </summary>
        private bool ZablokujDokument(Dokument d)
        {
            // The manual exports' ids and the batch list are two separate claims guarded by the
            // same lock object. A single document is refused if the current batch list or a
            // running manual export holds its id.
            lock (m_dokumentyLock)
            {
                // m_synchronizowaneDokumenty stays null until the first batch claim creates it, so
                // a null list means no batch ids are held.
                if (!m_dokumentyEksportowaneRecznie.Contains(d.Id) && (m_synchronizowaneDokumenty == null || !m_synchronizowaneDokumenty.Contains(d.Id)))
                {
                    // Each manual export adds its own id, and ZwolnijDokument removes only that id.
                    m_dokumentyEksportowaneRecznie.Add(d.Id);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// sprawdza czy dokumenty z podanej listy nie są w tej chwili synchronizowane.
        /// </summary>
        private bool ZablokujDokumenty(List<int>dokumenty)
        {
            // Each call replaces the whole batch claim rather than adding to it. Whatever ids an
            // earlier batch call held are dropped here, even when the new batch is refused.
            lock (m_dokumentyLock)
            {
                if (m_synchronizowaneDokumenty == null)
                    m_synchronizowaneDokumenty = new List<int>();
                else
                    m_synchronizowaneDokumenty.Clear();

                // A batch is refused when it contains a document held by a manual export. The
                // list has already been cleared at this point, so a refusal leaves no batch ids
                // claimed.
                if (dokumenty.Any(m_dokumentyEksportowaneRecznie.Contains))
                {
                    return false;
                }
                // The ids are copied in, so clearing the caller's list afterwards does not release
                // the claim.
                foreach (int d in dokumenty) m_synchronizowaneDokumenty.Add(d);
                return true;
            }
        }

        /// <summary>
        /// Drops every batch claim at once. Manual export claims are left alone.
        /// </summary>
        private void ZwolnijDokumenty()
        {
            lock (m_dokumentyLock)
            {
                if( m_synchronizowaneDokumenty != null) 
                    m_synchronizowaneDokumenty.Clear();
            }
        }
        /// <summary>
        /// List.Remove takes out one occurrence of the id; an id that is not held is ignored.
        /// </summary>
        private void ZwolnijDokument(Dokument d)
        {
            lock (m_dokumentyLock)
            {
                m_dokumentyEksportowaneRecznie.Remove(d.Id);
            }
        }

        /// <summary>
        /// Returns string.Empty when the document was written and recorded. Otherwise it returns
        /// the message that explains the refusal, block or error, because only those paths assign
        /// odpowiedzSerwera.
        /// </summary>
        public string SynchronizujPojedynczy(SyncDefinicja definicja, Uzytkownik zlecajacy, Forest.Obiekty.Dokument dokument)
        {
            // The worker thread writes this variable, and the caller reads it only after sync has
            // been signalled.
            string odpowiedzSerwera = string.Empty;

            AutoResetEvent sync = new AutoResetEvent(false);
            // Every exit of the worker calls sync.Set. An early refusal signals in its catch, and
            // all other paths signal in the outer finally. Without this, the caller would wait
            // forever in WaitOne.
            Thread t = new Thread(() =>
            {
                #region sprawdzenie czy dokument nie jest w tej chwili synchronizowany + blokada
                bool zablokowany = false;
                try
                {
                    // The lock is taken before the "already synchronized" check, so two manual
                    // exports of the same document cannot both pass it. The lock is released in
                    // the finally below when this check passes, and in the catch here when the
                    // check refuses the document after the lock was taken.
                    if (!ZablokujDokument(dokument))
                        throw new Exception("Dokument jest właśnie synchronizowany.");
                    zablokowany = true;

                    // A document that was already synchronized is refused with the same early
                    // exit. No report row is created, and its external state is not touched.
                    if (!m_ForestDB.NieJestZsynchronizowany(dokument.Id))
                        throw new Exception("Dokument jest już zsynchronizowany.");
                }
                catch (System.Exception e)
                {
                    if (zablokowany)
                        ZwolnijDokument(dokument);
                    // The refusal message goes back to the caller as it is; nothing is logged or
                    // written to the report here.
                    odpowiedzSerwera = e.Message;
                    sync.Set();
                    return;
                }
                #endregion

                #region dodanie raportu o rozpoczęciu synchronizacji
                var raport = new SyncRaport();
                // There is no default branch, so any other document type leaves
                // ZadanieSynchronizacjiNazwa unset. A receipt is named by its Id; the other three
                // types use NumerPelny.
                switch (dokument.Typ)
                {
                    case Dokument.TypDokumentuEnum.Paragon:
                        raport.ZadanieSynchronizacjiNazwa = string.Format("Eksport pojedynczego paragonu numer {0}.", dokument.Id);
                        break;
                    case Dokument.TypDokumentuEnum.FakturaSprzedazy:
                        raport.ZadanieSynchronizacjiNazwa = string.Format("Eksport pojedynczej faktury numer {0}.", dokument.NumerPelny);
                        break;
                    case Dokument.TypDokumentuEnum.Zwrot:
                        raport.ZadanieSynchronizacjiNazwa = string.Format("Eksport pojedynczego zwrotu numer {0}.", dokument.NumerPelny);
                        break;
                    case Dokument.TypDokumentuEnum.FakturaSprzedazyDetaliczna:
                        raport.ZadanieSynchronizacjiNazwa = string.Format("Eksport pojedynczej faktury detalicznej numer {0}.", dokument.NumerPelny);
                        break;
                }

                raport.ZadanieSynchronizacjiId = -1;
                raport.Zlecajacy = zlecajacy;
                raport.ZlecajacyHaslo = m_SystemZewnDB.Settings.HasloSzefa;
                raport.DataSynchronizacji = DateTime.Now;
                raport.Status = SyncStatusEnum.synchronizowany;

                Wynik w;
                // The id returned for the new row is stored on raport, so
                // Synchronizacja_Raport_Popraw in the finally updates this same row with the final
                // status.
                raport.Id = m_ForestDB.Synchronizacja_Raport_Dodaj(raport, out w);
                #endregion

                #region eksport

                try
                {
                    #region sprawdzenie licencji

                    // The license check is inside the try. A refusal therefore ends as a blocked
                    // report and a document status of 2, like any other error.
                    var stanLicencji = F_sprawdzMozliwoscSynchronizacji();
                    if (!stanLicencji.MoznaSynchronizowac)
                        throw new Exception(string.Format("Nie można synchronizować z powodu błędu licencji:\n{0}", stanLicencji.Komentarz));

                    #endregion

                    string syncInfo;

                    #region eksport kontrahenta
                    // All pending customers are refreshed and exported before this document, so
                    // its customer normally already has an external id when it is looked up below.
                    F_aktualizujKontrahentow(null, out syncInfo);
                    F_eksportujKontrahentow(null, out syncInfo);
                    // A sale without a customer (none kept with it) is the anonymous customer 1, as the batch export reads it.
                    if (dokument.Kontrahent == null)
                        dokument.Kontrahent = new Podmiot { Id = 1 };
                    // The anonymous customer 1 skips the external id lookup, the existence check
                    // and the inactive check that follow.
                    if (dokument.Kontrahent.IdZewn == null && dokument.Kontrahent.Id != 1)
                    {
                        try
                        {
                            dokument.Kontrahent.IdZewn = m_ForestDB.PobierzIdZewnKontrahenta(dokument.Kontrahent.Id);

                        }
                        catch (Exception)
                        {
                            string errorKontrahenta = "Kontrahent nie został poprawnie wyeksportowany do systemu handlowego";
                            // The NIP check only picks a more specific message; the lookup failure
                            // is still rethrown as an error.
                            if (F_CzyIstniejeNIP(dokument.Kontrahent.NIP, true))
                                errorKontrahenta = "W systemie handlowym istnieje już kontrahent o takim samym numerze NIP.";
                            throw new Exception(errorKontrahenta);
                        }
                    }

                    // A customer whose stored external id no longer exists in the trading system
                    // has that id cleared locally by passing null in the map. The customer is then
                    // exported again and its new external id is read back before the document is
                    // written.
                    if (dokument.Kontrahent.Id != 1 && !m_SystemZewnDB.F_istniejeKontrahent(dokument.Kontrahent.IdZewn.Value))
                    {
                        var s = new Dictionary<int, int?>();
                        s.Add(dokument.Kontrahent.Id, null);
                        Wynik wynikTmp;
                        m_ForestDB.F_aktualizujIdZewn("IdZewnPodmiotowAktualizuj", s, out wynikTmp);

                        F_eksportujKontrahentow(null, out syncInfo);
                        dokument.Kontrahent.IdZewn = m_ForestDB.PobierzIdZewnKontrahenta(dokument.Kontrahent.Id);
                    }

                    #endregion

                    #region pobranie id magazynu glownego
                    int? magazynGlownyId = m_ForestDB.F_zwrocIdMagazynuGlownego(definicja, out w);
                    if (magazynGlownyId == null)
                    {
                        log.Error("pobieranie id magazynu glownego: " + w.Komunikat + " " + w.ZapytanieSQL);
                        throw new Exception("Brak ustawionego magazynu.");
                    }
                    #endregion

                    try
                    {
                        // The single export logs in with a null password, while the batch passes
                        // raport.ZlecajacyHaslo. Each failure type is rewrapped as a plain
                        // Exception, so the general catch below handles it and records status 2.
                        F_LogujDoSfery(zlecajacy.IdZewn, magazynGlownyId, null);
                    }
                    catch (UnauthorizedAccessException uae)
                    {
                        log.Error("synchronizacja pojedynczego dokumentu ", uae);
                        throw new Exception(string.Format(" {0}", uae.Message));
                    }
                    catch (COMException comEx)
                    {
                        log.Error("problem z logowaniem do sfery", comEx);
                        throw new Exception(GtNavireoSferaApi.TlumaczCOMException(comEx));
                    }

                    catch (Exception logEx)
                    {
                        log.Error("problem z logowaniem do sfery", logEx);
                        throw new Exception("Nie udało się zalogować do sfery (możliwe, że wszystkie stanowiska Subiekta zostały zużyte lub wersja bazy danych jest inna niż wersja Subiekta). " + logEx.Message);
                    }

                    List<int> nieaktywny = null;
                    try
                    {
                        // The customer is treated as inactive when its external id is missing from
                        // this list. If the list cannot be read, nieaktywny stays null and the
                        // inactive check is skipped.
                        nieaktywny = m_SystemZewnDB.F_pobierzIdAktywnychKh();
                    }
                    catch (Exception)
                    {
                        nieaktywny = null;
                    }

                    #region sprawdzanie czy kontrahent nie jest nieaktywny

                    if (nieaktywny != null && dokument.Kontrahent != null && dokument.Kontrahent.Id != 1 && !nieaktywny.Contains(dokument.Kontrahent.IdZewn.Value))
                    {
                        raport.Info = "Dokument wystawiony na nieaktywnego kontrahenta - należy przywrócić aktywność kontrahenta w Systemie sprzedaży.";
                        // Status 2 is the same value the error paths use. The return still runs
                        // the outer finally, so the claim is released, the session is closed and
                        // the report is saved as zablokowany.
                        this.m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dokument.Id, dokument.IdZewn, dokument.NumerPelny, 2, raport.Info);
                        raport.Status = SyncStatusEnum.zablokowany;
                        odpowiedzSerwera = raport.Info;
                        return;
                    }

                    #endregion

                    dokument.UstawNaDodatnie();

                    #region eksport dokumentu powiązanego

                    // Only retail invoices and returns get the related document's external id
                    // filled in from the local database before the write. A null Powiazany is
                    // skipped.
                    if (dokument.Typ == Dokument.TypDokumentuEnum.FakturaSprzedazyDetaliczna || dokument.Typ == Dokument.TypDokumentuEnum.Zwrot)
                    {
                        if (dokument.Powiazany != null)
                            dokument.Powiazany.IdZewn = m_ForestDB.PobierzIdSystemuZewnetrznego(dokument.Powiazany.Id);                 
                    }

                    #endregion

                    // F_zapiszDoGT is expected to set dokument.IdZewn, because the next line
                    // stores that value together with status 1 and syncInfo.
                    F_zapiszDoGT(definicja, dokument, magazynGlownyId.Value, out syncInfo);


                    m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dokument.Id, dokument.IdZewn, dokument.NumerPelny, 1, syncInfo);
                    m_ForestDB.Synchronizacja_UstawDokumentyUniewaznione(dokument.Id, dokument.StatusUniewaznienia);

                    raport.Status = SyncStatusEnum.zsynchronizowany;
                    raport.Info = syncInfo;
                }
                catch (COMException comEx)
                {
                    log.Error(@"synchronizacja pojedynczego dokumentu ", comEx);
                    // Two error codes get their own messages. The second one also clears the
                    // customer's stored external id, so the next customer export sends it again.
                    // Any other code is translated by TlumaczCOMException.
                    if (comEx.ErrorCode == -2147217527)
                        odpowiedzSerwera = "Wystąpił błąd. W wybranym magazynie istnieje dokument o numerze " + dokument.NumerPelny;
                    else if (comEx.ErrorCode == -2146825267)
                    {
                        odpowiedzSerwera = "Wystąpił błąd. Kontrahent, na którego został wystawiony dokument, nie istnieje w systemie handlowym. Kontrahent został odznaczony i przy następnym zadaniu synchronizacji kontrahentów (lub dokumentów) zostanie wyeksportowany do systemu handlowego.";
                        var s = new Dictionary<int, int?>();
                        s.Add(dokument.Kontrahent.Id, null);
                        Wynik wynikTmp;
                        m_ForestDB.F_aktualizujIdZewn("IdZewnPodmiotowAktualizuj", s, out wynikTmp);
                        // Any result kind other than komunikat counts as a failed update, and its
                        // message and SQL are appended to the reply.
                        if (wynikTmp.RodzajBledu != Wynik.TypBledu.komunikat)
                            odpowiedzSerwera += "błąd podczas zmiany id zewnętrznego kontrahenta usuniętego w SGT" + wynikTmp.Komunikat + " " + wynikTmp.ZapytanieSQL;
                    }
                    else
                    {
                        odpowiedzSerwera = GtNavireoSferaApi.TlumaczCOMException(comEx);

                    }
                    raport.Status = SyncStatusEnum.zablokowany;
                    raport.Info = odpowiedzSerwera;
                    // Unlike the general catch below, the COM path marks the document but does not
                    // call UsunzGT.
                    m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dokument.Id, dokument.IdZewn, dokument.NumerPelny, 2, odpowiedzSerwera);
                }
                catch (Exception e)
                {
                    log.Error("synchronizacja pojedynczego dokumentu ", e);
                    // The failure status is stored before the removal attempt, so the document is
                    // marked as 2 even if UsunzGT itself throws.
                    m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dokument.Id, dokument.IdZewn, dokument.NumerPelny, 2, e.Message);
                    //w przypadku bledu kasujemy wystawiony dokumen
                    UsunzGT(dokument.IdZewn);

                    odpowiedzSerwera = e.Message;
                    raport.Status = SyncStatusEnum.zablokowany;
                    raport.Info = odpowiedzSerwera;
                }


                #endregion

                #region zakończenie
                finally
                {
                    // The inner finally makes sure sync.Set runs even when releasing the claim,
                    // closing, logging out or saving the report throws.
                    try
                    {
                        ZwolnijDokument(dokument);

                        // ZamknijPW runs before F_WylogujZeSfery, so whatever it closes is closed
                        // while the session is still logged in.
                        m_sfera.ZamknijPW(definicja);
                        F_WylogujZeSfery();
                        // This saves the status and Info set by whichever path ran:
                        // zsynchronizowany, zablokowany from a catch, or still synchronizowany if
                        // an exception escaped every catch.
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);


                    }
                    finally
                    {
                        sync.Set();
                    }
                }
                #endregion


            });
            // The apartment state has to be requested before Start. The worker then creates and
            // uses the COM session on this STA thread.
            t.TrySetApartmentState(ApartmentState.STA);
            t.Start();
            // The calling thread blocks here until the worker signals, so the method acts
            // synchronously.
            sync.WaitOne();
            return odpowiedzSerwera;
        }


        #endregion

        #region Synchronizacja Faktur detalicznych
        
        /// <summary>
        /// Metoda służąca do synchronizacji faktur detalicznych
        /// </summary>
        public void SynchronizujFakturyDetaliczne(SyncDefinicja definicja, SyncRaport raport)
        {
            // m_lockObject is held for the whole batch, including login and logout, so two calls
            // that take this lock cannot run at the same time.
            lock (m_lockObject)
            {
                // Resetuj clears earlier timings, so the measurements taken in this call cover
                // this batch only.
                Czasomierz.Resetuj();
                Uchwyt main = Czasomierz.RozpocznijPomiar("Synchronizacja faktur detalicznych");
                try
                {

                    Czasomierz.RozpocznijPomiar("Część stała");

                    //1. rozpoczecie tworzenia raportu z eksportu dokumentow
                    raport.EksportFakturDetalicznychInfo = "przygotowywanie...";
                    raport.EksportFakturDetalicznych = SyncStatusEnum.synchronizowany;

                    Uchwyt cz_raport_poczatek = Czasomierz.RozpocznijPomiar("Raport");
                    {
                        // The report is saved with the synchronizowany status and placeholder text
                        // before any work, so the running state is visible while the batch
                        // proceeds.
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    cz_raport_poczatek.Zakoncz();

                    //3. aktualizowanie kontrahentow
                    string syncInfo;
                    F_aktualizujKontrahentow(null, out syncInfo);

                    //4. ekstport kontrahentow
                    Uchwyt cz_eksportKhAll = Czasomierz.RozpocznijPomiar("Eksport kontrahentów");
                    {
                        F_eksportujKontrahentow(null, out syncInfo);
                    }
                    cz_eksportKhAll.Zakoncz();

                    //5. pobranie id magazynu glownego
                    Wynik w;
                    int? magazynGlownyId = m_ForestDB.F_zwrocIdMagazynuGlownego(definicja, out w);
                    if (magazynGlownyId == null)
                    {
                        log.Error("synchronizacja faktur pobieranie id magazynu glownego: " + w.Komunikat + " " + w.ZapytanieSQL);
                        throw new Exception("Brak ustawionego magazynu.");
                    }

                    //6. logowanie do sfery
                    Uchwyt cz_logowanie = Czasomierz.RozpocznijPomiar("Logowanie do Sfery");
                    // Unlike the single export, the login here uses the ordering user's password
                    // stored in the report.
                    F_LogujDoSfery(raport.Zlecajacy.IdZewn, magazynGlownyId, raport.ZlecajacyHaslo);
                    cz_logowanie.Zakoncz();

                    //pobranie faktur z bazy Foresta
                    Uchwyt cz_pobierzDokumenty = Czasomierz.RozpocznijPomiar("Pobieranie listy dokumentów");
                    // Only retail invoices are fetched. Documents that are already synchronized
                    // may still appear and are caught by the NieJestZsynchronizowany check in the
                    // loop.
                    List<Dokument> dokumenty = m_ForestDB.ZwrocListeDokumentowDoSynchronizacji(Dokument.TypDokumentuEnum.FakturaSprzedazyDetaliczna);
                    cz_pobierzDokumenty.Zakoncz();

                    #region eksport faktur detalicznych

                    List<int> nieaktywny = null;
                    try
                    {
                        // The customer is treated as inactive when its external id is missing from
                        // this list. If the list cannot be read, nieaktywny stays null and the
                        // inactive check is skipped for every document.
                        nieaktywny = m_SystemZewnDB.F_pobierzIdAktywnychKh();
                    }
                    catch (Exception)
                    {
                        nieaktywny = null;
                    }

                    // A single blocked or failed document sets this flag, and the whole batch
                    // status then ends as zablokowany.
                    bool zblokowany = false;
                    // i counts only documents that reach the write. For example, with 10 documents
                    // of which 2 were synchronized earlier, the progress text ends at "(8 z 10)".
                    int i = 1;
                    List<int> doSynchronizacji = new List<int>();

                    foreach (Dokument d in dokumenty)
                    {
                        Uchwyt main_faktura = Czasomierz.RozpocznijPomiar("Dokument", d.NumerPelny);

                        // Thread.Sleep is a point where a pending Thread.Interrupt raises
                        // ThreadInterruptedException. That happens outside the inner try, so the
                        // outer catch marks the batch przerwany.
                        System.Threading.Thread.Sleep(1);

                        //dodanie raportu
                        SyncRaport_FS_Wpis wpis = new SyncRaport_FS_Wpis(raport.Id, d.Id, d.NumerPelny, SyncStatusEnum.synchronizowany, null);

                        Uchwyt cz_raport_nowy_wpis = Czasomierz.RozpocznijPomiar("Raport");
                        {
                            m_ForestDB.SyncRaport_FSD_NowyWpis(wpis);
                        }
                        cz_raport_nowy_wpis.Zakoncz();

                        doSynchronizacji.Clear();
                        doSynchronizacji.Add(d.Id);
                        // Each document is claimed on its own as a one-element list, so a manual
                        // export holding one id blocks only that invoice. The finally releases the
                        // claim after every document.
                        if (!ZablokujDokumenty(doSynchronizacji))
                        {
                            wpis.Status = SyncStatusEnum.oczekujacy;
                            wpis.Uwagi = "Dokument jest właśnie synchronizowany.";
                            // The continue skips the finally of the inner try, so this entry's
                            // status is saved here and main_faktura is not stopped.
                            m_ForestDB.SyncRaport_FSD_PoprawWpis(wpis);
                            continue;
                        }

                        try
                        {
                            if (m_ForestDB.NieJestZsynchronizowany(d.Id))
                            {
                                raport.EksportFakturDetalicznychInfo = string.Format("Zapis do systemu handlowego ({0} z {1})", i++, dokumenty.Count);

                                // The batch has no special case for customer 1. A missing external
                                // id is always looked up, and the NIP check uses the one-argument
                                // overload.
                                if (d.Kontrahent.IdZewn == null)
                                {
                                    try
                                    {
                                        d.Kontrahent.IdZewn = m_ForestDB.PobierzIdZewnKontrahenta(d.Kontrahent.Id);
                                    }
                                    catch (Exception)
                                    {
                                        string errorKontrahenta = "Kontrahent nie został poprawnie wyeksportowany do systemu handlowego";
                                        if (F_CzyIstniejeNIP(d.Kontrahent.NIP))
                                            errorKontrahenta = "W systemie handlowym istnieje już kontrahent o takim samym numerze NIP.";

                                        throw new Exception(errorKontrahenta);
                                    }
                                }

                                //sprawdzanie czy kontrahent nie jest nieaktywny
                                if (nieaktywny != null && !nieaktywny.Contains(d.Kontrahent.IdZewn.Value))
                                {
                                    if (m_SystemZewnDB.F_istniejeKontrahent(d.Kontrahent.IdZewn.Value))
                                    {
                                        wpis.Uwagi = "Dokument wystawiony na nieaktywnego kontrahenta - należy przywrócić aktywność kontrahenta w Systemie sprzedaży.";
                                        m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(d.Id, d.IdZewn, d.NumerPelny, 2, wpis.Uwagi);
                                        wpis.Status = SyncStatusEnum.zablokowany;
                                        zblokowany = true;
                                        // This continue leaves the try, so the finally still runs:
                                        // it saves the zablokowany entry, stops the document timer
                                        // and releases the claim.
                                        continue;
                                    }
                                }

                                Uchwyt cz_zapis = Czasomierz.RozpocznijPomiar("Zapis do Systemu Handlowego");
                                {                                    
                                    // A write or status failure here counts only for this
                                    // document; the catches below record it and the loop moves to
                                    // the next invoice.
                                    F_zapiszDoGT(definicja, d, magazynGlownyId.Value, out syncInfo);
                                }
                                cz_zapis.Zakoncz();

                                Uchwyt cz_raport = Czasomierz.RozpocznijPomiar("Raport");
                                {
                                    m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(d.Id, d.IdZewn, d.NumerPelny, 1, syncInfo);
                                    m_ForestDB.Synchronizacja_UstawDokumentyUniewaznione(d.Id, d.StatusUniewaznienia);
                                }
                                cz_raport.Zakoncz();

                                wpis.Status = SyncStatusEnum.zsynchronizowany;
                                wpis.Uwagi = syncInfo;
                            }
                            else //jezeli dokument zostal wczesniej zsynchronizowany
                            {
                                // A document that was synchronized earlier gets status brak. It is
                                // not counted in i and does not set zblokowany.
                                wpis.Status = SyncStatusEnum.brak;
                                wpis.Uwagi = "Dokument został wcześniej zsynchronizowany";
                            }
                        }
                        catch (ThreadAbortException)
                        {
                            Uchwyt cz_blad = Czasomierz.RozpocznijPomiar("Błędy");
                            wpis.Status = SyncStatusEnum.przerwany;
                            // After an abort, this document's external copy is removed and the
                            // exception is rethrown. The inner finally saves the przerwany entry
                            // first, and then the outer handler marks the whole batch.
                            UsunzGT(d.IdZewn);
                            cz_blad.Zakoncz();
                            throw;
                        }
                        catch (COMException comEx)
                        {
                            Uchwyt cz_blad = Czasomierz.RozpocznijPomiar("Błędy");
                            log.Error("eksport faktury ", comEx);
                            wpis.Status = SyncStatusEnum.zablokowany;
                            // The same two error codes as in the single export get their own
                            // messages. The second one also clears the customer's stored external
                            // id locally.
                            if (comEx.ErrorCode == -2147217527)
                                wpis.Uwagi = "Wystąpił błąd. W wybranym magazynie istnieje dokument o numerze " + d.NumerPelny;
                            else
                            {
                                if (comEx.ErrorCode == -2146825267)
                                {
                                    wpis.Uwagi = "Wystąpił błąd. Kontrahent, na którego został wystawiony dokument, nie istnieje w systemie handlowym. Kontrahent został odznaczony i przy następnym zadaniu synchronizacji kontrahentów (lub dokumentów) zostanie wyeksportowany do systemu handlowego.";
                                    var s = new Dictionary<int, int?>();
                                    s.Add(d.Kontrahent.Id, null);
                                    Wynik wynikTmp;
                                    m_ForestDB.F_aktualizujIdZewn("IdZewnPodmiotowAktualizuj", s, out wynikTmp);
                                    if (wynikTmp.RodzajBledu != Wynik.TypBledu.komunikat)
                                        wpis.Uwagi += "błąd podczas zmiany id zewnętrznego kontrahenta usuniętego w SGT" + wynikTmp.Komunikat + " " + wynikTmp.ZapytanieSQL;
                                }
                                else
                                {
                                    wpis.Uwagi = GtNavireoSferaApi.TlumaczCOMException(comEx);

                                }

                            }
                            m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(d.Id, d.IdZewn, d.NumerPelny, 2, wpis.Uwagi);
                            zblokowany = true;
                            cz_blad.Zakoncz();
                        }
                        catch (Exception ex)
                        {
                            Uchwyt cz_blad = Czasomierz.RozpocznijPomiar("Błędy");
                            log.Error("eksport faktury ", ex);
                            m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(d.Id, d.IdZewn, d.NumerPelny, 2, ex.Message);
                            // Only the general catch removes the external document; the COM catch
                            // above keeps it.
                            UsunzGT(d.IdZewn);
                            wpis.Status = SyncStatusEnum.zablokowany;
                            wpis.Uwagi = ex.Message;
                            zblokowany = true;
                            cz_blad.Zakoncz();
                        }
                        finally
                        {
                            // Once any document has reached the write, the placeholder has already
                            // been replaced by the progress text, so this Replace changes nothing.
                            raport.EksportFakturDetalicznychInfo = raport.EksportFakturDetalicznychInfo.Replace("przygotowywanie...", "");
                            //zapisanie wpisu faktury zsynchronizowanej w raporcie 
                            Uchwyt cz_raport = Czasomierz.RozpocznijPomiar("Raport");
                            {
                                m_ForestDB.SyncRaport_FSD_PoprawWpis(wpis);
                            }
                            cz_raport.Zakoncz();

                            //zatrzymanie pomiaru czasu dla faktury
                            main_faktura.Zakoncz();
                            //zatrzymanie blokady dokumentu
                            ZwolnijDokumenty();
                        }
                    }

         
                    // Reached only if the loop finishes; an escaping exception leaves the status
                    // to the outer catches.
                    raport.EksportFakturDetalicznych = zblokowany ? SyncStatusEnum.zablokowany : SyncStatusEnum.zsynchronizowany;
                    Uchwyt cz_raport_ostatni = Czasomierz.RozpocznijPomiar("Raport");
                    {
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    cz_raport_ostatni.Zakoncz();
                    #endregion                                  
                }
                catch (ThreadInterruptedException)
                {
                    raport.EksportFakturDetalicznych = SyncStatusEnum.przerwany;
                    // Interrupt and abort are recorded and then rethrown, so the caller also sees
                    // the stop. The finally below still saves the report and logs out first.
                    throw;
                }
                catch (ThreadAbortException)
                {
                    raport.EksportFakturDetalicznych = SyncStatusEnum.przerwany;
                    throw;
                }
                catch (COMException comEx)
                {
                    raport.EksportFakturDetalicznych = SyncStatusEnum.zablokowany;
                    raport.EksportFakturDetalicznychInfo = GtNavireoSferaApi.TlumaczCOMException(comEx);
                }
                catch (UnauthorizedAccessException uae)
                {                   
                    log.Error("eksport faktur detalicznych ", uae);
                    raport.EksportFakturDetalicznych = SyncStatusEnum.zablokowany;
                    // unauthorizedExceptionMessage is used as a format string with the exception
                    // message at {0}.
                    raport.EksportFakturDetalicznychInfo = string.Format(unauthorizedExceptionMessage, uae.Message);
                }
                catch (Exception ex)
                {                    
                    // Errors before or outside the document loop, such as a missing warehouse, end
                    // up here and replace the Info text with their message.
                    raport.EksportFakturDetalicznych = SyncStatusEnum.zablokowany;
                    raport.EksportFakturDetalicznychInfo = ex.Message;
                }
                finally
                {
                    main.Zakoncz();
                    // If no document reached the write and no catch replaced the text, the
                    // placeholder is stripped and Info is left empty.
                    raport.EksportFakturDetalicznychInfo = raport.EksportFakturDetalicznychInfo.Replace("przygotowywanie...", string.Empty);
                    Uchwyt cz_raport = Czasomierz.RozpocznijPomiar("raport");
                    {
                        // This save always runs, so statuses set by the catches reach the
                        // database. On success the report is saved a second time with the same
                        // values.
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    cz_raport.Zakoncz();

                    Uchwyt cz_wylogujZSfery = Czasomierz.RozpocznijPomiar("wylogujZeSfery");
                    {
                        //7. wylogowanie z sfery
                        F_WylogujZeSfery();
                    }
                    cz_wylogujZSfery.Zakoncz();
                }
            }
        }

        #endregion
    }
}
