/*
 * Exports pending goods receipts from the local database to the external trading system and
 * records the outcome of each one. SynchronizujPrzyjecia marks the report as running, finds the
 * main warehouse and logs in through F_LogujDoSfery. It then checks the PLUS licence, and for each
 * pending receipt it saves a report entry, calls the warehouse overload of F_zapiszDoGT and marks
 * the document Gotowy or Blad. When a receipt fails, UsunzGTMagazynowy removes the external
 * documents already created for it. The sales overload of F_zapiszDoGT checks each payment form
 * against the trading system's parameters and fills in linked card, instalment and credit settings
 * before m_sfera issues the document. DodajDoLaczonego merges documents for one combined export by
 * summing matching positions and payments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using Forest.Synchronizator.Interfejsy;
using System.Threading;
using Forest.Synchronizator;
using log4net;

namespace Forest.Synchronizator
{
    public partial class Synchronizacja
    {
        /// <summary>
        /// Przyjecia z systemu zewnetrznego
        /// </summary>
        public void SynchronizujPrzyjecia(SyncDefinicja definicja, SyncRaport raport, bool kreator)
        {
            // Holds m_lockObject for the whole pass, including the final report save and logout,
            // so another call on this instance that takes the same lock waits until this pass
            // ends.
            lock (this.m_lockObject)
            {
                try
                {
                    // synchronizacja przyjec
                    raport.PrzyjecieTowaruInfo = "przygotowywanie...";
                    // The report is saved as running before any work starts. The
                    // "przygotowywanie..." placeholder is removed again in the finally blocks,
                    // inside the loop and at the end.
                    raport.PrzyjecieTowaru = SyncStatusEnum.W_toku;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);

                    Common.DB.Wynik wynik;
                    int? magazyn_glowny = m_ForestDB.F_zwrocIdMagazynuGlownego(definicja, out wynik);
                    // With no main warehouse the query result is logged and the thrown exception
                    // reaches the outer general catch. That catch puts its message into the report
                    // info and marks the pass Blad; the outer finally still saves the report.
                    if (magazyn_glowny == null)
                    {
                        log.Error("synchronizacja przyjec, pobieranie id magazynu glownego " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        throw new Exception("Brak ustawionego magazynu.");
                    }
                    // Login happens once, before any document is exported; the outer finally logs
                    // out again whatever the outcome.
                    F_LogujDoSfery(raport.Zlecajacy.IdZewn, magazyn_glowny, raport.ZlecajacyHaslo);

                    // For handlers other than GtNavireoDbHandler no check is made and licencjaPLUS
                    // stays true.
                    bool licencjaPLUS = true;
                    if (m_SystemZewnDB is GtNavireoDbHandler)
                    {
                        try
                        {
                            SprawdzCzyJestLicencja(m_SystemZewnDB.Settings);
                        }
                        catch (System.Runtime.InteropServices.COMException ex)
                        {
                            // Only this one COM error code is treated as a missing licence: it is
                            // logged and the pass carries on with licencjaPLUS false. Any other
                            // COM error is rethrown to the outer COM catch, which fails the whole
                            // pass.
                            if (ex.ErrorCode == -2147217656)
                            {
                                log.Error("Sprawdzanie licencji PLUS nieudane:", ex);
                                licencjaPLUS = false;
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }

                    //pobranie przyjec
                    List<DokumentMagazynowy> przyjecia = m_ForestDB.ZwrocListePrzyjecDoSynchronizacji();

                    List<int> idAktywnychKh = null;

                    // If the list of active contractors cannot be read, idAktywnychKh stays null and
                    // the inactive-supplier check below is skipped for every document instead of
                    // failing the pass.
                    try
                    {
                        idAktywnychKh = m_SystemZewnDB.F_pobierzIdAktywnychKh();
                    }
                    catch (Exception)
                    {
                        idAktywnychKh = null;
                    }

                    // Set by any failed receipt. The loop still goes on to the next document, and
                    // only at the end does this flag turn the report status into Blad.
                    bool bledy = false;

                    int i = 1;
                    foreach (var p in przyjecia)
                    {
                        // A sleeping thread is where Thread.Interrupt takes effect, so an
                        // interrupted pass stops between receipts with ThreadInterruptedException.
                        // The outer catch turns that into Przerwana.
                        System.Threading.Thread.Sleep(1);

                        // The entry is stored as W_toku before the export, so a row exists even if
                        // the export throws. The inner finally overwrites it with the final status
                        // and message.
                        SyncRaport_Przyjecia_Wpis wpis = new SyncRaport_Przyjecia_Wpis(raport.Id, p.Id, p.NumerPrzychod, p.NumerRozchod, SyncStatusEnum.W_toku, SyncRaport_Przyjecia_Wpis.PrzyjeciaSyncEnum.Przyjecie, null);
                        m_ForestDB.SyncRaport_Przyjecia_NowyWpis(wpis);
                        
                        try
                        {
                            // The counter moves before any check, so skipped receipts are counted
                            // too; with 5 receipts the first one shows "1 z 5".
                            raport.PrzyjecieTowaruInfo = string.Format("{0} z {1}", i++, przyjecia.Count);

                            if (idAktywnychKh != null)
                            {
                                if (p.Dostawca != null)
                                {
                                    // A supplier whose external id is missing from the active list
                                    // but still exists externally counts as inactive. The receipt
                                    // is then marked Blad without an export attempt. A supplier
                                    // that is absent in both places goes on to the export.
                                    if (!idAktywnychKh.Contains(p.Dostawca.IdZewn.Value))
                                    {
                                        if (m_SystemZewnDB.F_istniejeKontrahent(p.Dostawca.IdZewn.Value))
                                        {
                                            string pom1 = "Dokument wystawiony na nieaktywnego kontrahenta - należy przywrócić aktywność kontrahenta w Systemie sprzedaży.";
                                            m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowaneMag(p, DokumentMagazynowy.SyncStatusEnum.Blad, pom1);
                                            wpis.Status = SyncStatusEnum.Blad;
                                            bledy = true;
                                            // continue still runs the inner finally, so the entry
                                            // is saved with status Blad, although wpis.Blad stays
                                            // null in this path.
                                            continue;
                                        }
                                    }
                                }
                            }

                            string info = "";
                            // info receives whatever message m_sfera returns for the issued
                            // warehouse document and is copied into the entry below.
                            F_zapiszDoGT(definicja, p, magazyn_glowny.Value, licencjaPLUS, out info);

                            // Without the licence, a receipt of one of these three types whose
                            // Zgodny flag is false is written as Blad. That happens even though
                            // F_zapiszDoGT returned normally. Every other receipt that reaches
                            // here is marked Gotowy.
                            if (!licencjaPLUS && !p.Zgodny &&
                                (p.Typ == DokumentMagazynowyEnum.PrzychodZOdbioru ||
                                p.Typ == DokumentMagazynowyEnum.PrzychodZewnetrzny ||
                                p.Typ == DokumentMagazynowyEnum.PZ))
                            {
                                // brak licencji PLUS, nie ustawiam zsynchronizowane
                                info = "Brak licencji na niebieskiego PLUSa. Zwrot do dokumentu PZ nie został zapisany.";
                                wpis.Status = SyncStatusEnum.Blad;
                                bledy = true;
                                m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowaneMag(p, DokumentMagazynowy.SyncStatusEnum.Blad, info);
                            }
                            else
                            {
                                //ustawienie zsynchronizowania dokumentu
                                wpis.Status = SyncStatusEnum.Zakonczona;
                                m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowaneMag(p, DokumentMagazynowy.SyncStatusEnum.Gotowy, info);
                            }

                            wpis.Blad = info;

                        }
                        catch (ThreadAbortException)
                        {
                            // The external documents already created for this receipt are removed
                            // and the entry is marked Przerwana. The rethrow leaves the loop, but
                            // the inner finally still saves the entry and the outer catch marks
                            // the report Przerwana.
                            UsunzGTMagazynowy(p);
                            wpis.Status = SyncStatusEnum.Przerwana;
                            throw;
                        }
                        catch (System.Runtime.InteropServices.COMException ex)
                        {
                            log.Error("synchronizacja przyjec ", ex);
                            wpis.Status = SyncStatusEnum.Blad;
                            // The COM error code picks a fixed message. Unlike the other failure
                            // branches, this catch does not call UsunzGTMagazynowy.
                            if (ex.ErrorCode == -2147217527)
                            {
                                wpis.Blad = "Dokument o podanym numerze już istnieje w systemie handlowym (Subiekt GT) lub powiązany z nim dokument nie został odnaleziony.";
                            }
                            else if (ex.ErrorCode == -2146825267)
                            {
                                //musiales odznaczyc kontrahenta
                                wpis.Blad = "Wystąpił błąd. Kontrahent, na którego został wystawiony dokument, nie istnieje w systemie handlowym. Kontrahent został odznaczony i przy następnym zadaniu synchronizacji kontrahentów (lub dokumentów) zostanie wyeksportowany do systemu handlowego.";
                                // Clears the supplier's external id in the local database by
                                // passing a local-id-to-null map to F_aktualizujIdZewn. A failure
                                // here is added to the message rather than thrown, so the receipt
                                // is still marked Blad below.
                                Common.DB.Wynik wynik2;
                                Dictionary<int, int?> d2 = new Dictionary<int, int?>();
                                d2.Add(p.Dostawca.Id, null);
                                m_ForestDB.F_aktualizujIdZewn("IdZewnPodmiotowAktualizuj", d2, out wynik2);
                                if (wynik2.RodzajBledu != Wynik.TypBledu.Sukces)
                                {
                                    wpis.Blad += "błąd podczas zmiany id zewnętrznego kontrahenta usuniętego w SGT" + wynik2.Komunikat + " " + wynik2.ZapytanieSQL;
                                }
                            }
                            else if (ex.ErrorCode == -2147217568)
                            {
                                wpis.Blad = Sfera.GtNavireoSferaApi.TlumaczCOMException(ex);
                                //brak towaru
                                //wyliczamy ktory
                                Common.DB.Wynik wynikstanyzapytanie;
                                // magazyn_glowny was checked for null before the loop, so the
                                // fallback to 0 is never used here.
                                Dictionary<int, decimal> stany = m_SystemZewnDB.F_pobierzStanyMagazynowe(magazyn_glowny ?? default(int), out wynikstanyzapytanie);
                                List<string> listastanwbrakujacych = new List<string>();

                                //najpierw brakujace odfiltrujemy
                                foreach (var kvp in stany.Where(x => x.Value < (decimal)0.0001))
                                {
                                    List<DokumentMagazynowyPozycja> tezsamyTowarMagazyn = p.Pozycje.Where(x => x.TowarId == kvp.Key).ToList();

                                    // The count check keeps First() off an empty list.
                                    if (tezsamyTowarMagazyn.Count() > 0)
                                    {
                                        decimal sumatowaru = tezsamyTowarMagazyn.Sum(x => x.Ilosc);

                                        if (sumatowaru > kvp.Value)
                                        {
                                            listastanwbrakujacych.Add(tezsamyTowarMagazyn.First().TowarSymbol + " " + tezsamyTowarMagazyn.First().TowarNazwa + " " + "Brakuje: " + (sumatowaru - kvp.Value));
                                        }
                                    }
                                }

                                // When no shortage is found, only a trailing new line is added to
                                // the translated message.
                                wpis.Blad += System.Environment.NewLine + (string.Join(System.Environment.NewLine, listastanwbrakujacych));
                            }
                            else
                            {
                                wpis.Blad = Sfera.GtNavireoSferaApi.TlumaczCOMException(ex);
                            }

                            // Every COM branch ends here, storing the entry's message as the
                            // document's error text.
                            m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowaneMag(p, DokumentMagazynowy.SyncStatusEnum.Blad, wpis.Blad);
                            bledy = true;
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            // ex.Message is inserted into the shared unauthorizedExceptionMessage
                            // format string.
                            string info = string.Format(unauthorizedExceptionMessage, ex.Message);
                            log.Error("synchronizacja przyjec ", ex);
                            UsunzGTMagazynowy(p);
                            wpis.Status = SyncStatusEnum.Blad;
                            wpis.Blad = info;
                            m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowaneMag(p, DokumentMagazynowy.SyncStatusEnum.Blad, info);
                            bledy = true;
                        }
                        catch (Exception ex)
                        {
                            // Exceptions thrown by F_zapiszDoGT, such as a failure to force
                            // document numbering, land here. The receipt's created external
                            // documents are removed and the exception text is kept.
                            log.Error("synchronizacja przyjec ", ex);
                            UsunzGTMagazynowy(p);
                            wpis.Status = SyncStatusEnum.Blad;
                            wpis.Blad = ex.Message;
                            m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowaneMag(p, DokumentMagazynowy.SyncStatusEnum.Blad, ex.Message);
                            bledy = true;
                        }
                        finally
                        {
                            // Runs for every receipt, including skipped, failed and aborted ones,
                            // so each entry is saved once with its final status.
                            raport.PrzyjecieTowaruInfo = raport.PrzyjecieTowaruInfo.Replace("przygotowywanie...", "");
                            m_ForestDB.SyncRaport_Przyjecia_PoprawWpis(wpis);
                        }
                    }

                    // Runs after all receipts, still under the lock and while logged in, with the
                    // same definition, report and flag.
                    F_pobierzDokumentyMagazynowe(definicja, raport, kreator);

                    //podsumowanie    
                    raport.PrzyjecieTowaru = raport.PrzyjecieTowaru == SyncStatusEnum.Blad || bledy ? SyncStatusEnum.Blad : SyncStatusEnum.Zakonczona;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);

                }//try
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    // A COM error outside the per-receipt catches, such as a licence check error
                    // other than the handled code, fails the whole pass. The translated message
                    // becomes the report info.
                    log.Error("synchronizacja przyjec ", ex);
                    raport.PrzyjecieTowaru = SyncStatusEnum.Blad;
                    raport.PrzyjecieTowaruInfo = Forest.Synchronizator.Sfera.GtNavireoSferaApi.TlumaczCOMException(ex);
                }
                catch (ThreadAbortException)
                {
                    // Both abort and interrupt mark the pass Przerwana and are rethrown; the outer
                    // finally still saves the report and logs out.
                    raport.PrzyjecieTowaru = SyncStatusEnum.Przerwana;
                    throw;
                }
                catch (ThreadInterruptedException)
                {
                    raport.PrzyjecieTowaru = SyncStatusEnum.Przerwana;
                    throw;
                }
                catch (UnauthorizedAccessException ex)
                {
                    log.Error("synchronizacja przyjec ", ex);
                    raport.PrzyjecieTowaru = SyncStatusEnum.Blad;
                    raport.PrzyjecieTowaruInfo = string.Format(unauthorizedExceptionMessage, ex.Message);
                }
                catch (Exception ex)
                {
                    // Catches everything else, including the missing-warehouse exception, and puts
                    // its message into the report info.
                    log.Error("synchronizacja przyjec (blad ogolny) ", ex);
                    raport.PrzyjecieTowaru = SyncStatusEnum.Blad;
                    raport.PrzyjecieTowaruInfo = ex.Message;
                }
                finally
                {
                    // The catches above only change the report object; this save is what persists
                    // their status and message.
                    raport.PrzyjecieTowaruInfo = raport.PrzyjecieTowaruInfo.Replace("przygotowywanie...", string.Empty);
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    F_WylogujZeSfery();
                }
            }
        }

        /// <summary>
        /// Merges dokNowy into the combined export. A position is matched by the same Towar.Id and
        /// CenaNetto, and its quantity is added. Example: merged article 7 at 10.00 with quantity
        /// 2, plus new lines for article 7 at 10.00 with quantity 3 and at 12.00 with quantity 1,
        /// gives quantity 5 plus a separate line at 12.00.
        /// </summary>
        private void DodajDoLaczonego(DokumentDoEksportu dokLaczony, Dokument dokNowy)
        {
            foreach (Pozycja p in dokNowy.Pozycje)
            {
                bool dodana = false;
                // Positions added earlier in this call are in the list too, so two new lines with
                // the same article and price also combine.
                foreach (Pozycja pl in dokLaczony.DokumentDoZapisu.Pozycje)
                {
                    if (pl.Towar.Id == p.Towar.Id && pl.CenaNetto == p.CenaNetto)
                    {
                        pl.Ilosc += p.Ilosc;
                        dodana = true;
                        break;
                    }
                }
                if (!dodana)
                {
                    dokLaczony.DokumentDoZapisu.Pozycje.Add(p);
                }
            }

            foreach (FormaPlatnosci fp in dokNowy.FormyPlatnosci)
            {
                bool dodana = false;
                // Payment forms are matched only by Id, and their amounts are summed.
                foreach (FormaPlatnosci fpl in dokLaczony.DokumentDoZapisu.FormyPlatnosci)
                {
                    if (fpl.Id == fp.Id)
                    {
                        fpl.Kwota += fp.Kwota;
                        dodana = true;
                        break;
                    }
                }
                if (!dodana)
                {
                    dokLaczony.DokumentDoZapisu.FormyPlatnosci.Add(fp);
                }
            }
            // Records which local documents make up the combined export.
            dokLaczony.DokumentyForesta.Add(dokNowy.Id);
        }

        public void F_zapiszDoGT(SyncDefinicja definicja, Dokument dok, int magazyn, out string info)
        {
            // eksportDokumentuLock keeps sales-document exports one at a time, because the document's payments
            // and links are changed in place here.
            lock (eksportDokumentuLock)
            {
                // The first argument is true only when the definition's Bon setting is Brutto;
                // payments are recalculated before the payment checks below read Przelew, Karta,
                // RatyEksport and Kredyt.
                dok.WyliczPlatnosci(definicja.EksportSprzedazy.Bon == SyncDefinicja.UstawieniaSprzedazy.EksportSprzedazyBONEnum.Brutto, true);

                Wynik wynik;

                string miejsc_Wystawienia = "";
                Common.Uchwyt uchw = Common.Czasomierz.RozpocznijPomiar("Wspolne");

                // Address 1 is tried first, and address 0 is used when that fails or returns null.
                // Its Miejscowosc becomes the place of issue, or an empty string when both lookups
                // fail.
                Adres adres = m_ForestDB.F_pobierzDaneAdresu(1, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Sukces || adres == null)
                {
                    adres = m_ForestDB.F_pobierzDaneAdresu(0, out wynik);
                }

                if (wynik.RodzajBledu == Wynik.TypBledu.Sukces && adres != null)
                {
                    miejsc_Wystawienia = adres.Miejscowosc;
                }
                else
                {
                    miejsc_Wystawienia = "";
                }

                SyncDefinicja def = definicja;

                SuParametr parametry = m_SystemZewnDB.PobierzParametrySystemuHandlowego();

                // Each payment form with a positive amount must be enabled in the trading system's
                // parameters, otherwise the save stops with a message for the user.
                if ((dok.Przelew > 0.0m) && (!parametry.PrzelewDostepny))
                {
                    throw new Exception("Nie można zapisać dokumentu - należy włączyć obsługę płatności przelewem w Systemie Handlowym");
                }

                if (dok.Karta > 0.0m)
                {
                    if ((parametry.KartaDostepna))
                    {
                        // A value of -1 means no card is linked. The definition's card
                        // authorisation centre is used first, then the trading system default;
                        // with neither, the save stops.
                        if (dok.PowiazanaKarta == -1)
                        {
                            if (def.EksportSprzedazy.CentrumAutoryzacjiKarta != null)
                            {
                                dok.PowiazanaKarta = def.EksportSprzedazy.CentrumAutoryzacjiKarta.Id;
                            }
                            else if (parametry.KartaId != null)
                            {
                                dok.PowiazanaKarta = parametry.KartaId.Value;
                            }
                            else
                            {
                                throw new Exception("Nie można zapisać dokumentu - należy najpierw ustawić domyślną formę płatności kartą w Systemie Handlowym.");
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("Nie można zapisać dokumentu - należy włączyć obsługę płatności kartami płatniczymi w Systemie Handlowym");
                    }
                }

                if (dok.RatyEksport > 0.0m)
                {
                    if ((parametry.RatyDostepne))
                    {
                        // Instalments count as unset when null or -1, and are filled in the same
                        // order as the card: definition first, then the trading system default.
                        if (dok.PowiazanaRaty == null || dok.PowiazanaRaty == -1)
                        {
                            if (def.EksportSprzedazy.CentrumRatalneBON != null)
                            {
                                dok.PowiazanaRaty = def.EksportSprzedazy.CentrumRatalneBON.Id;
                            }
                            else if (parametry.RatyId != null)
                            {
                                dok.PowiazanaRaty = parametry.RatyId.Value;
                            }
                            else
                            {
                                throw new Exception("Nie można zapisać dokumentu - należy najpierw ustawić domyślną formę sprzedaży na kredyt w Systemie Handlowym");
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("Nie można zapisać dokumentu - należy włączyć obsługę sprzedaży na kredyt w Systemie Handlowym");
                    }
                }

                if (dok.Kredyt > 0.0m)
                {
                    if (parametry.KredytKupieckiDostepny)
                    {
                        // Merchant credit needs a contractor that already has an external id, and
                        // the trading system must allow credit for that contractor.
                        if (dok.Kontrahent == null || dok.Kontrahent.IdZewn == null)
                        {
                            throw new Exception("Nie można wystawić dokumentu z kredytem kupieckim bez ustawionego kontrahenta.");
                        }

                        if (dok.Kontrahent != null && m_SystemZewnDB.KredytKupieckiDostepny(dok.Kontrahent.IdZewn.Value))
                        {
                            if (dok.KredytDni == null)
                            {
                                // Only runs when the document has no credit days of its own. For
                                // any setting value other than the two cases below, KredytDni
                                // stays null.
                                switch (def.EksportSprzedazy.KredytKupieckiTermin)
                                {
                                    case SyncDefinicja.UstawieniaSprzedazy.KredytKupieckiEnum.StaleDni:
                                        dok.KredytDni = def.EksportSprzedazy.KredytKupieckiDni;
                                        break;

                                    case SyncDefinicja.UstawieniaSprzedazy.KredytKupieckiEnum.FormaPlatnosci:
                                        if (def.EksportSprzedazy.KredytKupieckiForma != null)
                                        {
                                            dok.KredytDni = def.EksportSprzedazy.KredytKupieckiForma.Termin;
                                        }
                                        else
                                        {
                                            throw new Exception("Nie można zapisać dokumentu - należy najpierw ustawić domyślny termin płatności kredytowej w parametrach synchronizacji");
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            throw new Exception("Nie można zapisać dokumentu - należy włączyć obsługę kredytu kupieckiego dla kontrahenta w Systemie Handlowym");
                        }
                    }
                    else
                    {
                        throw new Exception("Nie można zapisać dokumentu - należy włączyć obsługę kredytu kupieckiego w Systemie Handlowym");
                    }
                }

                // Numbering extensions are forced in the trading system before any document is
                // written. For sales and warehouse documents, failure stops the save.
                m_SystemZewnDB.F_wymusRozszerzenieNrDokumentow(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Sukces)
                {
                    log.Error("wymuszanie numeracji dokumentow: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    throw new Exception("Błąd przy wymuszaniu dla Subiekta rozszerzenia dla numeracji dokumentu. Przerwano.");
                }

                // Only sales documents receive a numbering extension from local settings; it is
                // read by the document type's integer value.
                if (dok.Typ == Dokument.TypDokumentuEnum.Sprzedaz)
                {
                    string rozszerzenieDok = m_ForestDB.F_pobierzRozszerzenieDok("RozDokSprzedazy", (int)dok.Typ, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Sukces)
                    {
                        log.Error("pobieranie rozszerzenia dokumentu: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        throw new Exception("Błąd przy pobieraniu rozszerzenia dla numeracji dokumentu.");
                    }
                    dok.NumerRozszerzenie = rozszerzenieDok;
                }
                uchw.Zakoncz();

                Common.Uchwyt uchw3 = Common.Czasomierz.RozpocznijPomiar("Potencjalnie wspolne");

                if (dok.Typ != Dokument.TypDokumentuEnum.Paragon)
                {
                    // Contractor id 1 is excluded from the external id lookup; for other
                    // contractors without an external id it is read from the local database.
                    if (dok.Kontrahent.IdZewn == null && dok.Kontrahent.Id != 1)
                    {
                        dok.Kontrahent.IdZewn = m_ForestDB.PobierzIdZewnKontrahenta(dok.Kontrahent.Id);
                    }
                }

                // The cash desk is first taken from the issuing user, but a cash desk set on the
                // document overrides it; when neither is set, null is passed on.
                var idKasy = default(int?);
                if (dok.Wystawil != null)
                {
                    idKasy = m_SystemZewnDB.PobierzIdKasy(dok.Wystawil.Id);
                }
                if (dok.Kasa != null)
                {
                    idKasy = dok.Kasa.IdKasy;
                }
                uchw3.Zakoncz();

                Common.Uchwyt uchw4 = Common.Czasomierz.RozpocznijPomiar("Sfera");

                //ustawienie parametrów grupowych
                m_ForestDB.F_ustawParametrGrupowy(dok);

                // info is filled by m_sfera with the result of issuing the sales document.
                m_sfera.WystawDokumentSprzedazy(definicja, dok, miejsc_Wystawienia, magazyn, idKasy, out info);
                uchw4.Zakoncz();
            }

        }

        /// <summary>
        /// Same as the overload below, with the returned message discarded.
        /// </summary>
        public void F_zapiszDoGT(SyncDefinicja definicja, DokumentMagazynowy dok, int magazyn, bool licencjaPLUS)
        {
            string pom = string.Empty;
            F_zapiszDoGT(definicja, dok, magazyn, licencjaPLUS, out pom);
        }

        /// <summary>
        /// Issues a warehouse document with the same place-of-issue lookup and numbering check as
        /// the sales overload. It takes no lock of its own; in SynchronizujPrzyjecia it runs under
        /// m_lockObject.
        /// </summary>
        public void F_zapiszDoGT(SyncDefinicja definicja, DokumentMagazynowy dok, int magazyn, bool licencjaPLUS, out string info)
        {
            Wynik wynik;
            string miejsc_Wystawienia = "";
            info = string.Empty;

            Adres adres = m_ForestDB.F_pobierzDaneAdresu(1, out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Sukces || adres == null)
            {
                adres = m_ForestDB.F_pobierzDaneAdresu(0, out wynik);
            }

            if (wynik.RodzajBledu == Wynik.TypBledu.Sukces && adres != null)
            {
                miejsc_Wystawienia = adres.Miejscowosc;
            }
            else
            {
                miejsc_Wystawienia = "";
            }

            m_SystemZewnDB.F_wymusRozszerzenieNrDokumentow(out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Sukces)
            {
                log.Error("wymuszanie typu numerowania: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                // Stops the save, so the caller marks the receipt as an error.
                throw new Exception("Błąd przy wymuszaniu dla Subiekta rozszerzenia dla numeracji dokumentu. Przerwano.");
            }

            // licencjaPLUS is passed on, so m_sfera decides what to write when the licence is
            // missing.
            m_sfera.WystawDokMagazynowy(definicja, dok, miejsc_Wystawienia, magazyn, licencjaPLUS, out info);
        }

        private int F_zapiszDoGT(Podmiot podmiot, bool uprawnienieKodKarty)
        {
            // Returns the value that m_sfera.DodajKontrahenta gives for the added contractor.
            return m_sfera.DodajKontrahenta(podmiot, 1, uprawnienieKodKarty);
        }

        private void F_aktualizujKhWGT(Podmiot podmiot, bool uprawnienieKodKarty)
        {
            m_sfera.AktualizujKontrahenta(podmiot, uprawnienieKodKarty);
        }

        private void UsunzGT(int id)
        {
            m_sfera.UsunDokument(id);
        }

        /// <summary>
        /// Removes the incoming document only when the receipt is Wlasny, and the outgoing document
        /// only when it is not Zgodny. Each id is cleared after deletion, so a second call does not
        /// delete the same document again.
        /// </summary>
        private void UsunzGTMagazynowy(DokumentMagazynowy d)
        {
            if (d.Wlasny)
            {
                if (d.IdZewnetrznePrzychod != null)
                {
                    m_sfera.UsunDokument(d.IdZewnetrznePrzychod.Value);
                    d.IdZewnetrznePrzychod = null;
                }
            }
            if (!d.Zgodny)
            {
                if (d.IdZewnetrzneRozchod != null)
                {
                    m_sfera.UsunDokument(d.IdZewnetrzneRozchod.Value);
                    d.IdZewnetrzneRozchod = null;
                }
            }
        }
    }
}
