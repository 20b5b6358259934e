/*
 * Exports return documents of type DOSW to the trading system through the Sfera API, one document
 * at a time, while holding a lock for the whole run. The report is first saved as waiting. The
 * code then reads the main warehouse id, logs into Sfera and fetches the documents to export. For
 * each document it saves a per-document entry, locks the document, writes it if it is not yet
 * synchronized, and records success or error on both the entry and the document. Per-document
 * errors do not stop the loop. Errors outside the loop end the run. In every case the report is
 * saved again, Sfera is logged out and the timings are logged.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Forest.Synchronizacja.Wspolne;
using Forest.Common;
using Forest.Obiekty;
using Forest.Synchronizator.Sfera;
using log4net;
using ZenleZa;
using InsERT.Moria.Klienci;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Forest.Synchronizator
{
    /// <summary>
    /// Klasa zawierająca zestaw metod wykonujących synchronizację.
    /// </summary>
    public partial class Synchronizacja
    {
        /// <summary>
        /// Metoda wykonuje synchronizację zwrotów.
        /// </summary>
        /// <param name="definicja">Definicja synchronizacji.</param>
        /// <param name="raport">Raport synchronizacji.</param>
        public void SynchronizujZwroty(SyncDefinicja definicja, SyncRaport raport)
        {
            // The lock makes this whole run exclusive with any other code that locks m_lockObject,
            // so the Sfera login and logout cannot interleave with those runs.
            lock (m_lockObject)
            {
                Czasomierz.Resetuj();
                Uchwyt u = Czasomierz.RozpocznijPomiar("Synchronizacja zwrotów");
                // zmiany kolumn SyncStatusEnum: 0 - Anulowano, 1 - Przetwarzanie, 2 - Oczekiwanie, 3 - Zakończono, 4 - Błąd.

                try
                {

                    Uchwyt u1 = Czasomierz.RozpocznijPomiar("Część stała");
                    raport.EksportZwrotowInfo = "przygotowywanie...";
                    // The report is saved as waiting here, before the slow steps, so its state can
                    // be read while they run.
                    raport.EksportZwrotow = SyncStatusEnum.Oczekiwanie;

                    Uchwyt u2 = Czasomierz.RozpocznijPomiar("Raport");
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    u2.Zakoncz();


                    Forest.Common.DB.Wynik zwroc;
                    /* pobranie ID magazynu ustawionego w opcjach programu */
                    var idMagazynuGlownegoNullable = m_ForestDB.F_zwrocIdMagazynuGlownego(definicja, out zwroc);
                    // Without a main warehouse the run throws. The general catch below turns that
                    // into report status Blad with this message, and finally still calls
                    // F_WylogujZeSfery although no login took place.
                    if (!idMagazynuGlownegoNullable.HasValue)
                    {
                        log.Error("synchronizacja zwrotów pobieranie id magazynu glownego: " + zwroc.Komunikat + " " + zwroc.ZapytanieSQL);
                        throw new Exception("Brak ustawionego magazynu.");
                    }

                    Uchwyt u3 = Czasomierz.RozpocznijPomiar("Logowanie do Sfery");
                    F_LogujDoSfery(raport.Zlecajacy.IdZewn, idMagazynuGlownegoNullable, raport.ZlecajacyHaslo);
                    u3.Zakoncz();

                    Uchwyt u4 = Czasomierz.RozpocznijPomiar("Pobieranie listy dokumentów");

                    var dokumenty = m_ForestDB.ZwrocListeDokumentowDoSynchronizacji(Dokument.TypDokumentuEnum.DOSW);
                    foreach (var dok in dokumenty)
                    {
                        dok.UstawNaDodatnie();
                    }
                    u4.Zakoncz();

                    // Set by any per-document error, so the loop can go on past a failed document
                    // and the final report status can still be Blad.
                    bool bladWykonania = false;

                    // Incremented only when a document is actually written. With three documents
                    // where the second was already synchronized, the progress texts read 1 z 3 and
                    // then 2 z 3.
                    int licznikPostepu = 1;
                    string info = null;

                    if (info != null) raport.EksportZwrotowInfo = info;

                    u1.Zakoncz();

                    var idDoZablokowania = new List<int>();

                    foreach (Dokument dok in dokumenty)
                    {
                        Uchwyt u5 = Czasomierz.RozpocznijPomiar("Dokument", dok.NumerPelny);
                        // The sleep puts the thread into a wait state, so a pending
                        // Thread.Interrupt raises ThreadInterruptedException here. The outer catch
                        // handles it.
                        Thread.Sleep(1);

                        // The entry is stored as waiting before the lock attempt, so every fetched
                        // document gets a row in the report.
                        SyncRaport_Korekty_Wpis wpis = new SyncRaport_Korekty_Wpis(raport.Id, dok.NumerPelny, dok.Id, SyncStatusEnum.Oczekiwanie, null, SyncRaport_Korekty_Wpis.KierunekEnum.Eksport); //na czas synchronizowania jest oczekujący. 

                        Uchwyt u6 = Czasomierz.RozpocznijPomiar("Raport");
                        m_ForestDB.SyncRaport_Korekty_NowyWpis(wpis);
                        u6.Zakoncz();

                        // The list is reused for each document. Clearing it first means only the
                        // current document is locked.
                        idDoZablokowania.Clear();
                        idDoZablokowania.Add(dok.Id);
                        if (ZablokujDokumenty(idDoZablokowania))
                        {
                            try
                            {
                                // This is checked again after locking. A document synchronized by
                                // another run between fetching the list and taking the lock is
                                // marked Anulowano instead of being written twice.
                                if (m_ForestDB.NieJestZsynchronizowany(dok.Id))
                                {

                                    raport.EksportZwrotowInfo = string.Format("Zapis do systemu handlowego ({0} z {1})", licznikPostepu++, dokumenty.Count);

                                    Uchwyt u8 = Czasomierz.RozpocznijPomiar("Zapis do Systemu Handlowego");
                                    // The info set by this write is stored both as the document's
                                    // sync text and as the entry's Blad text, even on success.
                                    F_zapiszDoGT(definicja, dok, idMagazynuGlownegoNullable.Value, out info);
                                    u8.Zakoncz();

                                    Uchwyt u7 = Czasomierz.RozpocznijPomiar("Raport");
                                    // Status code 1 marks success here. Code 2 marks failure in
                                    // both error branches below.
                                    m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.Id, dok.IdZewn, dok.NumerPelny, 1, info);
                                    m_ForestDB.Synchronizacja_UstawDokumentyUniewaznione(dok.Id, dok.StatusUniewaznienia);
                                    u7.Zakoncz();
                                    wpis.Status = SyncStatusEnum.Zakonczono;
                                    wpis.Blad = info;

                                }
                                else
                                {
                                    wpis.Status = SyncStatusEnum.Anulowano;
                                    wpis.Blad = "Dokument został wcześniej zsynchronizowany";
                                }
                            }
                            catch (COMException ex)
                            {
                                Uchwyt u8 = Czasomierz.RozpocznijPomiar("Błędy");
                                log.Error("eksport zwrotów ", ex);
                                wpis.Status = SyncStatusEnum.Blad;
                                // One specific COM error code gets a message saying a document
                                // with the same number already exists in the warehouse. Any other
                                // code is translated by TlumaczCOMException. This branch does not
                                // call UsunzGT.
                                if (ex.ErrorCode == -2147217527)
                                {
                                    wpis.Blad = "Wystąpił błąd. W wybranym magazynie istnieje dokument o numerze " + dok.NumerPelny;
                                }
                                else
                                {
                                    wpis.Blad = Sfera.GtNavireoSferaApi.TlumaczCOMException(ex);
                                }
                                m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.Id, dok.IdZewn, dok.NumerPelny, 2, wpis.Blad);
                                bladWykonania = true;

                                u8.Zakoncz();
                            }
                            catch (ThreadAbortException)
                            {
                                Uchwyt u8 = Czasomierz.RozpocznijPomiar("Błędy");
                                // On abort the entry becomes Przerwano and the trading-system
                                // document is removed by its IdZewn. Rethrowing sends control to
                                // the outer abort handler after the finally below has saved the
                                // entry.
                                wpis.Status = SyncStatusEnum.Przerwano;
                                UsunzGT(dok.IdZewn);
                                u8.Zakoncz();
                                throw;
                            }
                            catch (Exception e)
                            {
                                Uchwyt u8 = Czasomierz.RozpocznijPomiar("Błędy");
                                log.Error("eksport zwrotów ", e);
                                m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowane(dok.Id, dok.IdZewn, dok.NumerPelny, 2, e.Message);
                                // The document is removed from the trading system, then marked
                                // with code 2 and the exception text.
                                UsunzGT(dok.IdZewn);
                                wpis.Status = SyncStatusEnum.Blad;
                                wpis.Blad = e.Message;
                                bladWykonania = true;
                                u8.Zakoncz();
                            }
                            finally
                            {
                                raport.EksportZwrotowInfo = raport.EksportZwrotowInfo.Replace("przygotowywanie...", "");

                                Uchwyt u8 = Czasomierz.RozpocznijPomiar("Raport");
                                // The entry is saved in finally, so written, already-synchronized,
                                // failed and aborted outcomes all reach the database.
                                m_ForestDB.SyncRaport_Korekty_PoprawWpis(wpis);
                                u8.Zakoncz();

                                u5.Zakoncz();
                            }
                        }
                        else
                        {
                            // This branch sets the status and text only on the local entry.
                            // Nothing in the loop saves it again.
                            wpis.Status = SyncStatusEnum.Przetwarzanie;
                            wpis.Blad = "Dokument jest właśnie synchronizowany.";
                        }
                    }
                    // The report ends as Blad if it already was Blad or any document failed;
                    // otherwise it ends as Zakonczono.
                    raport.EksportZwrotow = raport.EksportZwrotow == SyncStatusEnum.Blad || bladWykonania ? SyncStatusEnum.Blad : SyncStatusEnum.Zakonczono;
                    Uchwyt u10 = Czasomierz.RozpocznijPomiar("Raport");
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    u10.Zakoncz();
                }
                catch (ThreadInterruptedException)
                {
                    // On interruption the report is marked Przerwano and the exception is
                    // rethrown, after finally has saved the report and logged out.
                    raport.EksportZwrotow = SyncStatusEnum.Przerwano;
                    throw;
                }
                catch (ThreadAbortException)
                {
                    raport.EksportZwrotow = SyncStatusEnum.Przerwano;
                    throw;
                }
                catch (COMException ex)
                {
                    // A COM error outside the per-document handling, for example during login, is
                    // stored as translated text and is not logged.
                    raport.EksportZwrotow = SyncStatusEnum.Blad;
                    raport.EksportZwrotowInfo = Sfera.GtNavireoSferaApi.TlumaczCOMException(ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    log.Error("eksport zwrotów ", ex);
                    raport.EksportZwrotow = SyncStatusEnum.Blad;
                    // The exception message is inserted into the unauthorizedExceptionMessage
                    // format.
                    raport.EksportZwrotowInfo = String.Format(unauthorizedExceptionMessage, ex.Message);
                }
                catch (Exception ex)
                {
                    raport.EksportZwrotow = SyncStatusEnum.Blad;
                    raport.EksportZwrotowInfo = ex.Message;
                }
                finally
                {
                    // The placeholder text set at the start is removed on every exit path, so it
                    // never stays in the final report.
                    raport.EksportZwrotowInfo = raport.EksportZwrotowInfo.Replace("przygotowywanie...", string.Empty);
                    Uchwyt u9 = Czasomierz.RozpocznijPomiar("raport");
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    u9.Zakoncz();
                    Uchwyt u10 = Czasomierz.RozpocznijPomiar("wylogujZeSfery");
                    // Logout runs on every path, including runs that failed before login.
                    F_WylogujZeSfery();
                    u10.Zakoncz();

                    u.Zakoncz();

                    // The timing results are formatted using the detailed-log flag and the minimum
                    // event time from UstawieniaDodatkowe.
                    log.InfoFormat("\n\n{0}\n\n", Czasomierz.ZwrocWyniki(UstawieniaDodatkowe.Instancja.WlaczLogSzczegolowy, UstawieniaDodatkowe.Instancja.MinimalnyCzasLogowanychZdarzen));
                }
            }
        }
    }
}
