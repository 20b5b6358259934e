/*
 * Pulls data from the external system into Forest for three synchronization steps: external stock
 * levels, correction/return documents and warehouse documents. Each step first marks its own
 * status field on the SyncRaport as WToku and saves it, then ends with Ok, Blad or, for the first
 * two, Przerwany, saved again through m_ForestDB.Synchronizacja_Raport_Popraw. The first two steps
 * log in to Sfera for the configured main warehouse before reading and log out in a finally block;
 * the warehouse-document step does neither. Documents already held by Forest are dropped by
 * external id, and products used by new positions but unknown locally are imported through
 * F_importujTowary before the documents are inserted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;

using Forest.Common;
using Forest.Common.DB;
using Forest.Synchronizator;
using Forest.Synchronizator.Interfejsy;
using Forest.Synchronizator.Sfera;
using Forest.Synchronizacja.Wspolne;
using Forest.Obiekty;
using Forest.Licencje;

namespace Forest.Synchronizator
{
    /// <summary>
    /// zawiera metody do synchronizacji
    /// </summary>
    public partial class Synchronizacja
    {
        /// <summary>
        /// Copies stock levels of the main warehouse into Forest: resolve the warehouse id, log in
        /// to Sfera, read a dictionary of int ids to decimal quantities, then write it with
        /// F_aktualizujStanyMagZewn. Interruptions are rethrown; COM and access errors are only
        /// recorded on the report; any other error is recorded, or rethrown when raport is null.
        /// </summary>
        public void F_pobierzStanMagZewn(SyncDefinicja definicja, SyncRaport raport)
        {
            // Saving WToku before any work lets the report show the step as running while the
            // external calls are made.
            if (raport != null)
            {
                raport.ZewnStanyMag = SyncStatusEnum.WToku;
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
            }

            try
            {
                Wynik wynik = new Wynik();
                // A null id means no warehouse is configured for this definition, so the step
                // stops before reading anything; the finally block below still runs on this
                // return.
                int? magId = m_ForestDB.F_zwrocIdMagazynuGlownego(definicja, out wynik);
                if (magId == null)
                {
                    if (raport != null)
                    {
                        raport.ZewnStanyMag = SyncStatusEnum.Blad;
                        raport.ZewnStanyMagInfo = "brak ustawionego magazynu";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                Uchwyt uchwytLogowanie = Czasomierz.RozpocznijPomiar("Logowanie do Sfery");
                // Login uses the requesting user's external id and the password carried on the
                // report, together with the resolved warehouse id.
                F_LogujDoSfery(raport.Zlecajacy.IdZewn, magId, raport.ZlecajacyHaslo);
                uchwytLogowanie.Zakoncz();
                Dictionary<int, decimal> d_stanyMagazynowe = new Dictionary<int, decimal>();

                // The empty dictionary created above is replaced by this result; the read reports
                // failure through wynik rather than by throwing.
                d_stanyMagazynowe = m_SystemZewnDB.F_pobierzStanyMagazynowe((int)magId, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("pobieranie stanow magazynowych sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.ZewnStanyMag = SyncStatusEnum.Blad;
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                // An update error is only logged here; the status block below turns it into Blad,
                // so no exception leaves the method for this case.
                m_ForestDB.F_aktualizujStanyMagZewn(d_stanyMagazynowe, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("aktualizacja stanow magazynowych: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                }

                if (raport != null)
                {
                    if (wynik.RodzajBledu == Wynik.TypBledu.Brak)
                    {
                        raport.ZewnStanyMag = SyncStatusEnum.Ok;
                    }
                    else
                    {
                        raport.ZewnStanyMag = SyncStatusEnum.Blad;
                    }
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
            }
            catch (ThreadInterruptedException)
            {
                // Interruption is recorded as Przerwany and rethrown so the caller still sees it;
                // the finally block saves that status before the exception leaves.
                if (raport != null)
                {
                    raport.ZewnStanyMag = SyncStatusEnum.Przerwany;
                }
                throw;
            }
            catch (ThreadAbortException)
            {
                if (raport != null)
                {
                    raport.ZewnStanyMag = SyncStatusEnum.Przerwany;
                }
                throw;
            }
            catch (COMException ex)
            {
                // COM errors from Sfera are turned into readable text by
                // GtNavireoSferaApi.TlumaczCOMException, which replaces the info text; the
                // exception is not rethrown, so the caller sees a normal return and only the
                // report shows Blad.
                if (raport != null)
                {
                    raport.ZewnStanyMag = SyncStatusEnum.Blad;
                    raport.ZewnStanyMagInfo = GtNavireoSferaApi.TlumaczCOMException(ex);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // unauthorizedExceptionMessage is used as a format whose placeholder receives
                // ex.Message; as in the COM case, the error ends here and is saved by the finally
                // block.
                log.Error("pobieranie stanow magazynowych ", ex);
                if (raport != null)
                {
                    raport.ZewnStanyMag = SyncStatusEnum.Blad;
                    raport.ZewnStanyMagInfo = string.Format(unauthorizedExceptionMessage, ex.Message);
                }
            }
            catch (Exception ex)
            {
                // Any other error is appended to the existing info text. With a report the error
                // is recorded and swallowed; without one there is nowhere to record it, so it is
                // rethrown.
                log.Error("pobieranie stanow magazynowych ", ex);
                Log.Dopisz("Wystąpił błąd: " + ex.Message);

                if (raport != null)
                {
                    raport.ZewnStanyMag = SyncStatusEnum.Blad;
                    raport.ZewnStanyMagInfo += ex.Message;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
                else
                {
                    throw ex;
                }
            }
            finally
            {
                // Runs after every exit, including the early returns and rethrows above, so the
                // report is saved once more and logout is attempted even when login was never
                // reached.
                Uchwyt uchwytRaport = Czasomierz.RozpocznijPomiar("raport");
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                uchwytRaport.Zakoncz();
                Uchwyt uchwytWyloguj = Czasomierz.RozpocznijPomiar("wylogujZeSfery");
                F_WylogujZeSfery();
                uchwytWyloguj.Zakoncz();
            }
        }

        /// <summary>
        /// pobiera dane dokumentow korygujacych do Forest
        /// </summary>
        public void F_pobierzDokumentyKorygujace(SyncDefinicja definicja, SyncRaport raport)
        {
            // ZwrotyInfo is cleared here because every failure path below appends to it with +=,
            // so text from an earlier run would otherwise stay in front of the new messages.
            if (raport != null)
            {
                raport.Zwroty = SyncStatusEnum.WToku;
                raport.ZwrotyInfo = "";
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
            }

            try
            {
                Wynik wynik = new Wynik();
                int? magId = m_ForestDB.F_zwrocIdMagazynuGlownego(definicja, out wynik);

                if (magId == null)
                {
                    log.Error("brak magazynu glownego: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Zwroty = SyncStatusEnum.Blad;
                        raport.ZwrotyInfo += "Nie ustawiono magazynu do synchronizacji. Przerwano pobieranie dokumentów korygujących. ";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                Uchwyt uchwytLogowanie = Czasomierz.RozpocznijPomiar("Logowanie do Sfery");
                F_LogujDoSfery(raport.Zlecajacy.IdZewn, magId, raport.ZlecajacyHaslo);
                uchwytLogowanie.Zakoncz();
                // Documents come back keyed by external id, which lets the ids Forest already
                // holds be removed from the dictionary directly below.
                Dictionary<int, Dokument> d_doc = m_SystemZewnDB.F_pobierzKorektyZwroty((int)magId, out wynik);


                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("pobieranie dokumentow korygujacych sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Zwroty = SyncStatusEnum.Blad;
                        raport.ZwrotyInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " Przerwano pobieranie dokumentów korygujących. ";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                // F_pobierzId takes the name of the id set to read; this one yields external ids
                // of corrections Forest already has, and the Idtowarow call below yields the
                // product ids Forest already knows.
                List<int> l_idDoc = m_ForestDB.F_pobierzId("IdZewnKorektZwrotow", out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("pobieranie id zewn dok korygujacych " + Global.ApplicationName + ":  " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Zwroty = SyncStatusEnum.Blad;
                        raport.ZwrotyInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " Przerwano pobieranie dokumentów korygujących. ";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                List<int> l_idTow = m_ForestDB.F_pobierzId("Idtowarow", out wynik);

                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("pobieranie id towarow " + Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Zwroty = SyncStatusEnum.Blad;
                        raport.ZwrotyInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " Przerwano pobieranie dokumentów korygujących. ";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                List<int> l_pobTow = new List<int>();
                // Dictionary.Remove ignores ids that are not present, so the list may hold ids
                // absent from this batch; afterwards d_doc holds only documents new to Forest.
                foreach (int z in l_idDoc)
                {
                    d_doc.Remove(z);
                }

                foreach (KeyValuePair<int, Dokument> doc in d_doc)
                {
                    // Positions are fetched only for documents that survived the filter; one
                    // failing document aborts the whole step before anything is inserted.
                    doc.Value.Pozycje = m_SystemZewnDB.F_pobierzPozycjeDokumentu(doc.Key, doc.Value.Typ, true, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error("pobieranie pozycji dokumentu " + doc.Value.NumerPelny + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        if (raport != null)
                        {
                            raport.Zwroty = SyncStatusEnum.Blad;
                            raport.ZwrotyInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " Przerwano pobieranie dokumentów korygujących. ";
                            m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                        }
                        return;
                    }

                    foreach (Pozycja p in doc.Value.Pozycje)
                    {
                        // Builds the list of products to import: ids neither known to Forest nor
                        // already queued. Example: known {1,2} and positions with products 2, 3,
                        // 3, 4 give l_pobTow = [3, 4].
                        int x = (int)p.Towar.Id;
                        if (l_idTow.Contains(x) == false && l_pobTow.Contains(x) == false)
                        {
                            l_pobTow.Add(x);
                        }
                    }
                }

                // Short-circuit evaluation calls F_importujTowary only when something is missing;
                // a false result becomes an exception for the general handler, so documents are
                // never inserted with unknown products.
                if (l_pobTow.Count > 0 && F_importujTowary(definicja, l_pobTow, raport) == false)
                {
                    throw new Exception("Błąd przy pobieraniu niezbędnych towarów");
                }

                // Reset so that when no documents remain and the insert is skipped, the check
                // below reads success instead of a value left by an earlier call.
                wynik.RodzajBledu = Wynik.TypBledu.Brak;
                if (d_doc.Count > 0)
                {
                    // The insert receives the report itself together with the requesting user's
                    // Forest id.
                    m_ForestDB.F_wstawDokumentyKorygujace(new List<Dokument>(d_doc.Values), raport.Zlecajacy.Id, raport, out wynik);
                }

                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("wstawianie dokumentow korygujacych: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Zwroty = SyncStatusEnum.Blad;
                        raport.ZwrotyInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " Błędy podczas wstawiania dokumentów korygujących. ";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                }
                else if (raport != null)
                {
                    raport.Zwroty = SyncStatusEnum.Ok;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
            }
            catch (ThreadInterruptedException)
            {
                // Same handling as in the stock step: Przerwany is set, the finally block saves
                // it, and the exception continues upward.
                if (raport != null)
                {
                    raport.Zwroty = SyncStatusEnum.Przerwany;
                }
                throw;
            }
            catch (ThreadAbortException)
            {
                if (raport != null)
                {
                    raport.Zwroty = SyncStatusEnum.Przerwany;
                }
                throw;
            }
            catch (COMException ex)
            {
                // Assignment rather than +=, so messages appended earlier in this run are replaced
                // by the translated COM error.
                if (raport != null)
                {
                    raport.Zwroty = SyncStatusEnum.Blad;
                    raport.ZwrotyInfo = GtNavireoSferaApi.TlumaczCOMException(ex);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                log.Error("eksport faktur detalicznych ", ex);
                if (raport != null)
                {
                    raport.Zwroty = SyncStatusEnum.Blad;
                    raport.ZwrotyInfo = string.Format(unauthorizedExceptionMessage, ex.Message);
                }
            }
            catch (Exception ex)
            {
                // Appends to ZwrotyInfo and saves; the error is rethrown only when there is no
                // report to hold it.
                log.Error("pobieranie dok korygujacych", ex);
                Log.Dopisz("Wystąpił błąd: " + ex.Message);

                if (raport != null)
                {
                    raport.Zwroty = SyncStatusEnum.Blad;
                    raport.ZwrotyInfo += ex.Message;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
                else
                {
                    throw ex;
                }
            }
            finally
            {
                // As in the stock step, this runs after every return and rethrow above, saving the
                // report and logging out of Sfera.
                Uchwyt uchwytRaport = Czasomierz.RozpocznijPomiar("raport");
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                uchwytRaport.Zakoncz();
                Uchwyt uchwytWyloguj = Czasomierz.RozpocznijPomiar("wylogujZeSfery");
                F_WylogujZeSfery();
                uchwytWyloguj.Zakoncz();
            }
        }

        /// <summary>
        /// pobiera dane dokumentow magazynowych z sfery
        /// </summary>
        public void F_pobierzDokumentyMagazynowe(SyncDefinicja definicja, SyncRaport raport)
        {
            // Default entry point: runs the warehouse-document import without the kreator handling
            // that holds MZ documents back.
            F_pobierzDokumentyMagazynowe(definicja, raport, false);
        }

        /// <summary>
        /// pobiera dane dokumentow magazynowych z sfery
        /// </summary>
        public void F_pobierzDokumentyMagazynowe(SyncDefinicja definicja, SyncRaport raport, bool kreator)
        {
            // The info text is reset because every failure path below appends to it.
            if (raport != null)
            {
                raport.PrzyjecieTowaru = SyncStatusEnum.WToku;
                raport.PrzyjecieTowaruInfo = "";
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
            }

            // In this method every failure is turned into an exception, so the single catch at the
            // end sets Blad; there is no Sfera login, logout or finally block here.
            Wynik wynik = new Wynik();
            try
            {
                int? magId = m_ForestDB.F_zwrocIdMagazynuGlownego(definicja, out wynik);
                if (magId == null)
                {
                    throw new Exception("Należy ustawić magazyn do synchronizacji.");
                }

                // Read before any documents so a configuration read error stops the step early;
                // the flag decides whether the inserted documents are also approved automatically
                // below.
                bool autozatwierdzanieDok = m_ForestDB.F_sprawdzParamAutomatyczneDokumenty(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("pobiernaie parametru automatycznego zatwierdzania dokumentów: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    throw new Exception(wynik.Komunikat);
                }

                Dictionary<int, DokumentMagazynowy> d_doc = m_SystemZewnDB.F_pobierzDokMagazynowe(definicja, (int)magId, out wynik);

                List<int> l_idDokZwiazaneZBledami = new List<int>();

                List<int> l_idDokKorygowane = m_ForestDB.F_zwrocIdZewnetrzneDokumentow();

                // RWPZ and ZPZ documents whose DoDokId is in l_idDokKorygowane are collected first
                // and removed afterwards, so the dictionary is not changed while it is enumerated;
                // documents with no DoDokId are kept.
                foreach (var dok in d_doc)
                {
                    if ((dok.Value.Typ == DokumentMagazynowyEnum.RWPZ || dok.Value.Typ == DokumentMagazynowyEnum.ZPZ)
                        && dok.Value.DoDokId != null && l_idDokKorygowane.Contains((int)dok.Value.DoDokId))
                    {
                        l_idDokZwiazaneZBledami.Add(dok.Key);
                    }
                }

                foreach (int id in l_idDokZwiazaneZBledami)
                {
                    d_doc.Remove(id);
                }

                // Checks the result of F_pobierzDokMagazynowe, which is still in wynik because the
                // filtering above sets no wynik.
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("pobiernaie dokumentow magazynowych sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    raport.PrzyjecieTowaruInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "- przerwano pobieranie dokumentów magazynowych.";
                    throw new Exception(wynik.Komunikat);
                }

                // The two id sets IdZewnDokMagazynowych and IdZewnDokMagazynowych2 are merged into
                // one list; a document whose external id appears in either is treated as already
                // imported and dropped below.
                List<int> l_idZewnDok = m_ForestDB.F_pobierzId("IdZewnDokMagazynowych", out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("pobieranie id zewn dok magazynowych" + Global.ApplicationName + " (1): " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    raport.PrzyjecieTowaruInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "- przerwano pobieranie dokumentów magazynowych.";
                    throw new Exception(wynik.Komunikat);
                }

                List<int> l_idZewnDok2 = m_ForestDB.F_pobierzId("IdZewnDokMagazynowych2", out wynik);
                l_idZewnDok.AddRange(l_idZewnDok2);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("pobieranie id zewn dok magazynowych " + Global.ApplicationName + " (2): " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    raport.PrzyjecieTowaruInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "- przerwano pobieranie dokumentów magazynowych.";
                    throw new Exception(wynik.Komunikat);
                }

                List<int> l_idTow = m_ForestDB.F_pobierzId("Idtowarow", out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("pobieranie id towarow " + Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    raport.PrzyjecieTowaruInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "- przerwano pobieranie dokumentów magazynowych.";
                    throw new Exception(wynik.Komunikat);
                }

                List<int> l_pobTow = new List<int>();
                // Same removal as in the correction step: ids absent from d_doc are ignored by
                // Remove.
                foreach (int z in l_idZewnDok)
                {
                    d_doc.Remove(z);
                }

                foreach (KeyValuePair<int, DokumentMagazynowy> dok in d_doc)
                {
                    // Positions are fetched for each remaining document; the first failure throws,
                    // so no document of this batch reaches the insert.
                    dok.Value.Pozycje = m_SystemZewnDB.F_pobierzPozycjeDokMagazynowych(dok.Key, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error("pobieranie pozycji dok magazynowego " + dok.Value.NumerPrzychod + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.PrzyjecieTowaruInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "- przerwano pobieranie dokumentów magazynowych.";
                        throw new Exception(wynik.Komunikat);
                    }

                    foreach (DokumentMagazynowyPozycja p in dok.Value.Pozycje)
                    {
                        // Collects each product id missing in Forest once, as in the correction
                        // step, so F_importujTowary can load them before the insert.
                        int x = p.TowarId;
                        if (l_idTow.Contains(x) == false && l_pobTow.Contains(x) == false)
                        {
                            l_pobTow.Add(x);
                        }
                    }
                }

                // A failed product import stops the step before documents are inserted.
                if (l_pobTow.Count > 0 && F_importujTowary(definicja, l_pobTow, raport) == false)
                {
                    log.Error("blad pobiernia towarow (lista id): " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    throw new Exception("bład przy imporcie towarów - przerwano import dokumentów magazynowych");
                }

                // In kreator mode MZ documents are held back from the first insert; otherwise all
                // remaining documents go in one batch. Example: PZ, RW and MZ give docMagazynowe =
                // [PZ, RW] with kreator true and [PZ, RW, MZ] with it false.
                var filtrWM = kreator ? d_doc.Values.Where(d => d.Typ != DokumentMagazynowyEnum.MZ) : d_doc.Values;
                List<DokumentMagazynowy> docMagazynowe = new List<DokumentMagazynowy>(filtrWM);
                // wynik from this insert is checked right away, before approval or the second
                // insert.
                m_ForestDB.F_wstawDokumentyMagazynowe(docMagazynowe, (int)magId, raport, definicja, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("wstawianie dok magazynowych: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    throw new Exception(wynik.Komunikat + " - błędy podczas wstawiania dokumentów mag.");
                }

                if (kreator)//Wczytanie oddzielnie dokumentów MM ze wzglądu na przemieszczenia magazynowe
                {
                    // MZ documents are inserted only after ZatwierdzDokumentyMagazynowe has run
                    // for the first batch; they use their own wynikMM, so wynik keeps the first
                    // insert's result.
                    var docMM = new List<DokumentMagazynowy>(d_doc.Values.Where(d => d.Typ == DokumentMagazynowyEnum.MZ));
                    m_ForestDB.ZatwierdzDokumentyMagazynowe();                    

                    if (docMM.Count > 0)
                    {
                        Wynik wynikMM = new Wynik();
                        m_ForestDB.F_wstawDokumentyMagazynowe(docMM, (int)magId, raport, definicja, out wynikMM);
                        if (wynikMM.RodzajBledu != Wynik.TypBledu.Brak)
                        {
                            log.Error("wstawianie brakujących ZPZ: " + wynikMM.Komunikat + " " + wynikMM.ZapytanieSQL);
                            throw new Exception(wynikMM.Komunikat + " - błędy podczas wstawiania dokumentów mag.");
                        }
                    }
                }

                // Automatic approval walks docMagazynowe, the first-batch list, so in kreator mode
                // the MZ documents inserted separately above are not approved here.
                if (autozatwierdzanieDok)
                {
                    Uzytkownik uzytkownik = m_SystemZewnDB.F_pobierzDaneUzytkownika(null, out wynik);
                    // Warehouses are fetched once and matched by id; First throws
                    // InvalidOperationException when no warehouse has the id, which the catch
                    // turns into Blad for the step.
                    Dictionary<int, Magazyn> d_magazyny = m_SystemZewnDB.F_pobierzDaneMagazynow(out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error("pobieranie magazynów: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        throw new Exception(wynik.Komunikat + " - błędy podczas pobierania magazynów.");
                    }
                    // The main warehouse id is read again instead of reusing magId; a null here
                    // matches no warehouse, so First below throws.
                    int? magazynId = m_ForestDB.F_zwrocIdMagazynuGlownego(definicja, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error("pobieranie aktualnego magazynu: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        throw new Exception(wynik.Komunikat + " - błędy podczas pobierania aktualnego magazynu.");
                    }
                    Magazyn magazynSklep = d_magazyny.Select(x => x.Value).ToList().Where(x => x.Id == magazynId).First();
                    foreach (DokumentMagazynowy d in docMagazynowe)
                    {
                        // A document is skipped only when it is MZ and has at least one negative
                        // quantity. Example: MZ with quantities 5 and -2 is skipped; MZ with 5 and
                        // 2, or PZ with -2, goes on.
                        if (!d.Pozycje.Any(poz => poz.Ilosc < 0) || d.Typ != DokumentMagazynowyEnum.MZ)
                        {
                            Magazyn magazynZrodloDocelowy = null;
                            if (d.MagazynZrodlowyDocelowy != null)
                            {
                                magazynZrodloDocelowy = d_magazyny.Select(x => x.Value).ToList().Where(x => x.Id == d.MagazynZrodlowyDocelowy.Id).First();
                            }
                            // Only documents still Nieprzetworzony and of the listed types are
                            // approved; all others keep their state.
                            if (d.Status == DokumentMagazynowy.SyncStatusEnum.Nieprzetworzony)
                            {
                                if (d.Typ == DokumentMagazynowyEnum.PZ || d.Typ == DokumentMagazynowyEnum.PM || d.Typ == DokumentMagazynowyEnum.PS ||
                                 d.Typ == DokumentMagazynowyEnum.RW || d.Typ == DokumentMagazynowyEnum.IN || d.Typ == DokumentMagazynowyEnum.ZPZ ||
                                 d.Typ == DokumentMagazynowyEnum.KW || d.Typ == DokumentMagazynowyEnum.MZ)
                                {
                                    // Approval stamps the external-system user, the current local
                                    // time and both resolved warehouses, then copies each
                                    // position's Ilosc into IloscFaktyczna.
                                    d.Zatwierdzil = uzytkownik;
                                    d.DataZatwierdzenia = DateTime.Now;
                                    d.MagazynSklep = magazynSklep;
                                    d.MagazynZrodlowyDocelowy = magazynZrodloDocelowy;

                                    foreach (DokumentMagazynowyPozycja pozycja in d.Pozycje)
                                    {
                                        pozycja.IloscFaktyczna = pozycja.Ilosc;
                                    }

                                    // Status choice: Wlasny wins and gives ManualnieDoWyslania;
                                    // otherwise Zgodny gives Wyslany; anything else gives
                                    // ManualnieDoWyslania.
                                    if (d.Wlasny)
                                    {
                                        d.Status = DokumentMagazynowy.SyncStatusEnum.ManualnieDoWyslania;
                                    }
                                    else if (d.Zgodny)
                                    {
                                        d.Status = DokumentMagazynowy.SyncStatusEnum.Wyslany;
                                    }
                                    else
                                    {
                                        d.Status = DokumentMagazynowy.SyncStatusEnum.ManualnieDoWyslania;
                                    }

                                    // Each document is saved on its own; a failure throws at once,
                                    // so the remaining documents in the loop are not processed.
                                    m_ForestDB.PoprawDokumentMagazynowy(d, uzytkownik, out wynik);
                                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                                    {
                                        log.Error("automatyczne zatwierdzanie dokumentów: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                                        throw new Exception(wynik.Komunikat + " - błędy podczas automatycznego zatwierdzania dokumentów.");
                                    }
                                }
                            }
                        }
                    }
                }

                // Reads whatever the last call left in wynik: the first insert when auto-approval
                // is off, otherwise the last call made in the approval block.
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("wstawianie dok magazynowych: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    throw new Exception(wynik.Komunikat + " - błędy podczas wstawiania dokumentów mag.");
                }

                // Ok is reached only when nothing above threw.
                if (raport != null)
                {
                    raport.PrzyjecieTowaru = SyncStatusEnum.Ok;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
            }
            catch (Exception ex)
            {
                // Every failure in this method, including the exceptions thrown on purpose above,
                // ends here: Blad with the message appended and saved, or a rethrow when there is
                // no report.
                log.Error("pobieranie dok magazynowych ", ex);
                Log.Dopisz("Wystąpił błąd: " + ex.Message);

                if (raport != null)
                {
                    raport.PrzyjecieTowaru = SyncStatusEnum.Blad;
                    raport.PrzyjecieTowaruInfo += ex.Message;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
                else
                {
                    throw ex;
                }
            }
        }
    }
}
