/*
 * Copies goods from the external trading system into the local database, along with their activity
 * state, photos, feature assignments and barcodes. F_synchronizujTowary reads change information
 * (TowarInfo) for the external selection and for the local side, both keyed by the same IDs.
 * F_porownajTowaryInfo splits those IDs into insert, update, block, unblock and photo lists. The
 * main method then fetches full data in batches of 100, writes it through m_ForestDB and
 * afterwards reconciles features and barcodes. Progress and errors go into raport.TowaryInfo; a
 * failed ID or dictionary read ends the run with BLAD, while other failures are only recorded.
 * F_importujTowary inserts an explicit list of IDs without comparing anything.
 */
namespace Forest.Synchronizator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Forest.Common;
    using Forest.Obiekty;
    using Forest.Common.DB;
    using Forest.Synchronizacja.Wspolne;

    public partial class Synchronizacja
    {
        /// <summary>
        /// Runs the full goods synchronization for one definition. Status moves from START to
        /// KONIEC or BLAD. After the ID maps load, a failing write step sets bladSynchro and the
        /// run goes on. A failure reading IDs, features or codes returns at once with BLAD.
        /// Exceptions are caught and stored in the report, or rethrown when no report is given.
        /// </summary>
        public void F_synchronizujTowary(SyncDefinicja definicja, SyncRaport raport)
        {
            if (raport != null)
            {
                // START is saved at once, so the stored report shows a run in progress before any
                // data is read. TowaryInfo is then emptied so that it holds only this run's
                // messages.
                raport.Towary = SyncStatusEnum.START;
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                raport.TowaryInfo = "";
            }
            try
            {
                // Dictionaries are synchronized before any goods are written. A null report is
                // passed, so their outcome is not recorded in raport.
                F_synchronizujSlowniki(null);
                string m_typTw;
                // The mode chooses the selection argument for F_pobierzIdTowarowSynchro. For
                // Zestaw it is the rule-set name taken from the definition, and any mode not
                // listed falls back to the same value as Aktywne.
                switch (definicja.Towary.Tryb) //tryb importu towarów
                {
                    case SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.Aktywne: //towary aktywne
                        m_typTw = "Aktywne towary";
                        break;

                    case SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.Cechy: //towary z cechami
                        m_typTw = "Towary z cechami";
                        break;

                    case SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.Grupy: //towary z grup
                        m_typTw = "Towary z grup";
                        break;

                    case SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.Zestaw: //zestaw reguł
                        m_typTw = definicja.Towary.Zestaw;
                        break;

                    default:
                        m_typTw = "Aktywne towary";
                        break;
                }
                Wynik wynik = new Wynik();
                wynik.RodzajBledu = Wynik.TypBledu.Brak;
                raport.TowaryInfo = "pobieranie danych ...";
                Dictionary<int, TowarInfo> m_listaIdTwZewn = new Dictionary<int, TowarInfo>();
                // The returned map goes from good ID to TowarInfo and replaces the empty
                // dictionary made above. Its NrZmiany, DataModyfikacji, ZdjecieIdZewn, Aktywny and
                // TowarPowiazany values drive every later decision.
                m_listaIdTwZewn = m_SystemZewnDB.F_pobierzIdTowarowSynchro(m_typTw, definicja, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("pobieranie Id towarow sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Towary = SyncStatusEnum.BLAD;
                        raport.TowaryInfo = wynik.Komunikat + " " + wynik.ZapytanieSQL + " przerwano synchronizację towarów.";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }
                // The loading text is replaced by a single space, and every later message is
                // appended after it.
                raport.TowaryInfo = " ";

                bool bladSynchro = false;

                // Collects, without duplicates, linked-good IDs that are missing from the
                // selection, so they can be fetched as well. Example: selection {1, 2} where good
                // 2 links to 7 gives {7}; a link to 1 adds nothing.
                List<int> listaIdTwPowiaz = new List<int>();
                foreach (TowarInfo twInfo in m_listaIdTwZewn.Values)
                {
                    if (twInfo.TowarPowiazany == null) continue;
                    if (!(m_listaIdTwZewn.ContainsKey(twInfo.TowarPowiazany.Value)))
                    {
                        if (!(listaIdTwPowiaz.Contains(twInfo.TowarPowiazany.Value)))
                        {
                            listaIdTwPowiaz.Add(twInfo.TowarPowiazany.Value);
                        }
                    }
                }
                if (listaIdTwPowiaz.Count > 0)
                {
                    Dictionary<int, TowarInfo> listaIdTwPowiazZewn = new Dictionary<int, TowarInfo>();
                    // The list overload reads info only for the missing linked goods. A failure
                    // here is recorded and the run continues without them. On success they are
                    // merged into the main map, so they go through insert, update and photos like
                    // selected goods.
                    listaIdTwPowiazZewn = m_SystemZewnDB.F_pobierzIdTowarowSynchro(listaIdTwPowiaz, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error("pobieranie info o towarach powiązanych: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - Błędy podczas pobierania info o towarach powiązanych. ";
                        bladSynchro = true;
                    }
                    else if (listaIdTwPowiazZewn.Count > 0)
                    {
                        foreach (KeyValuePair<int, TowarInfo> kvQ in listaIdTwPowiazZewn)
                        {
                            m_listaIdTwZewn.Add(kvQ.Key, kvQ.Value);
                        }
                    }
                }

                Dictionary<int, TowarInfo> m_listaIdTwForest = new Dictionary<int, TowarInfo>();
                // Local IDs with the same kind of TowarInfo. Keys are matched directly against the
                // external map, so both sides use the same ID space.
                m_listaIdTwForest = m_ForestDB.F_pobierzIdTowarowSynchro(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("pobieranie Id towarow " + Global.ApplicationName + " " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Towary = SyncStatusEnum.BLAD;
                        raport.TowaryInfo = wynik.Komunikat + " " + wynik.ZapytanieSQL + "przerwano synchronizację towarów. ";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                // Filled by the comparison with the IDs to insert, update, block, refresh photos
                // for, and unblock.
                List<int> m_listaIdTwDoWstaw = new List<int>();
                List<int> m_listaIdTwDoAktual = new List<int>();
                List<int> m_listaIdTwDoZablokowania = new List<int>();
                List<int> m_listaIdTwZdjecia = new List<int>();
                List<int> m_listaDoOdblokowania = new List<int>();


                raport.TowaryInfo +=  "wybieranie towarów do aktualizacji ...";
                // With no local goods nothing is compared or blocked. Every external good is
                // inserted, and every one also gets a photo refresh when the definition enables
                // photos.
                if (m_listaIdTwForest.Count == 0)
                {
                    m_listaIdTwDoWstaw = new List<int>(m_listaIdTwZewn.Keys);
                    m_listaIdTwZdjecia = (definicja.Towary.Zdjecia) ? new List<int>(m_listaIdTwZewn.Keys) : new List<int>();
                }
                else
                {
                    F_porownajTowaryInfo(definicja, m_listaIdTwForest, m_listaIdTwZewn, out m_listaIdTwDoWstaw, out m_listaIdTwDoAktual,
                        out m_listaIdTwDoZablokowania, out m_listaDoOdblokowania, out m_listaIdTwZdjecia);
                }
                // Removes only the progress text, so anything else already in TowaryInfo stays.
                raport.TowaryInfo = raport.TowaryInfo.Replace("wybieranie towarów do aktualizacji ...", String.Empty);

                // Forces a full garbage collection after the ID lists are built, before the batch
                // fetches start.
                GC.Collect();

                if (m_listaIdTwDoWstaw.Count > 0)
                {
                    // blad stays true while every batch succeeds and flips to false on any
                    // failure. Errors are concatenated, and the loop keeps going with the next
                    // batch instead of stopping.
                    bool blad = true;
                    string error = "";
                    // Batches of 100. For 250 IDs the ranges are (0,100), (100,100) and (200,50);
                    // the last one uses Count - i, so GetRange never runs past the end.
                    for (int i = 0; i < m_listaIdTwDoWstaw.Count; i += 100)
                    {
                        Dictionary<int, Towar> listaTowarow;
                        if (m_listaIdTwDoWstaw.Count >= i + 100)
                        {
                            listaTowarow = m_SystemZewnDB.F_pobierzDaneTowarow(m_listaIdTwDoWstaw.GetRange(i, 100), false, out wynik);
                        }
                        else
                        {
                            listaTowarow = m_SystemZewnDB.F_pobierzDaneTowarow(m_listaIdTwDoWstaw.GetRange(i, m_listaIdTwDoWstaw.Count - i), false, out wynik);
                        }
                        if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                        {
                            error += wynik.Komunikat + " " + wynik.ZapytanieSQL + " ";
                            blad = false;
                        }
                        else
                        {
                            // i + 1 is the 1-based position of the batch's first good, and Count
                            // is the total; both are passed with raport for progress. The full
                            // TowarInfo map goes along with the fetched data.
                            m_ForestDB.F_wstawTowary(definicja, new List<Towar>(listaTowarow.Values), m_listaIdTwZewn, i + 1, m_listaIdTwDoWstaw.Count, raport, out wynik);
                            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                            {
                                error += wynik.Komunikat + " " + wynik.ZapytanieSQL + " ";
                                blad = false;
                            }
                            listaTowarow.Clear();
                        }
                    }
                    if (!blad)
                    {
                        log.Error("wstawianie towarow: " + error);
                        raport.TowaryInfo += error + " - Błędy podczas wstawiania towarów. ";
                        bladSynchro = true;
                    }
                }

                // Same batching and error gathering as the insert phase, but the fetched goods go
                // to F_aktualizujTowary.
                if (m_listaIdTwDoAktual.Count > 0)
                {
                    bool blad = true;
                    string error = "";
                    for (int i = 0; i < m_listaIdTwDoAktual.Count; i += 100)
                    {
                        Dictionary<int, Towar> listaTowarow;
                        if (m_listaIdTwDoAktual.Count >= i + 100)
                        {
                            listaTowarow = m_SystemZewnDB.F_pobierzDaneTowarow(m_listaIdTwDoAktual.GetRange(i, 100), false, out wynik);
                        }
                        else
                        {
                            listaTowarow = m_SystemZewnDB.F_pobierzDaneTowarow(m_listaIdTwDoAktual.GetRange(i, m_listaIdTwDoAktual.Count - i), false, out wynik);
                        }
                        if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                        {
                            error += wynik.Komunikat + " " + wynik.ZapytanieSQL + " ";
                            blad = false;
                        }
                        else
                        {
                            m_ForestDB.F_aktualizujTowary(definicja, new List<Towar>(listaTowarow.Values), m_listaIdTwZewn, i + 1, m_listaIdTwDoAktual.Count, raport, out wynik);
                            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                            {
                                error += wynik.Komunikat + " " + wynik.ZapytanieSQL + " ";
                                blad = false;
                            }
                            listaTowarow.Clear();
                        }
                    }
                    if (!blad)
                    {
                        log.Error("aktualizacja towarow: " + error);
                        raport.TowaryInfo += error + " - Błędy podczas aktualizacji towarów. ";
                        bladSynchro = true;
                    }
                }

                if (m_listaIdTwDoZablokowania.Count > 0)
                {
                    // One call handles the whole list. The flag true blocks the goods, and the
                    // same method with false unblocks them below.
                    m_ForestDB.F_zablokujTowary(m_listaIdTwDoZablokowania, true, raport, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error("blokowanie towarow: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - Błędy podczas blokowania towarów. ";
                        bladSynchro = true;
                    }
                    m_listaIdTwDoZablokowania.Clear();
                }
                if (m_listaDoOdblokowania.Count > 0)
                {
                    m_ForestDB.F_zablokujTowary(m_listaDoOdblokowania, false, raport, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error("odblokowywanie towarów: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - Błędy podczas odblokowywania towarów. ";
                        bladSynchro = true;
                    }
                    m_listaDoOdblokowania.Clear();
                }

                GC.Collect();

                // Photos are fetched and written one good at a time. Every ID here came from the
                // keys of m_listaIdTwZewn, so the indexer lookup for ZdjecieIdZewn finds an entry.
                if (m_listaIdTwZdjecia.Count > 0)
                {
                    bool blad = true;
                    string error = "";
                    int i = 0;
                    int count = m_listaIdTwZdjecia.Count;
                    // The text before the photo phase is kept so the "i z count" counter can be
                    // rewritten on each pass without piling up; it is restored after the loop.
                    string infoPrzedZdjeciami = raport.TowaryInfo;
                    foreach (int toWarIdZewn in m_listaIdTwZdjecia)
                    {
                        i++;
                        // The progress counter follows the report info gathered so far, and the
                        // info is put back after the loop.
                        raport.TowaryInfo = infoPrzedZdjeciami + "aktualizacja zdjęć: " + i.ToString() + " z " + count.ToString();
                        object datZdjecie = m_SystemZewnDB.F_pobierzZdjecieTowaru(toWarIdZewn, out wynik);
                        if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                        {
                            error = wynik.Komunikat + " ";
                            blad = false;
                        }
                        else
                        {
                            m_ForestDB.F_aktualizujZdjecie(toWarIdZewn, datZdjecie, m_listaIdTwZewn[toWarIdZewn].ZdjecieIdZewn, raport, out wynik);
                            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                            {
                                error = wynik.Komunikat + " ";
                                blad = false;
                            }
                        }
                    }
                    raport.TowaryInfo = infoPrzedZdjeciami;
                    if (!blad)
                    {
                        log.Error("aktualizacja zdjec: " + error);
                        raport.TowaryInfo += error + " - Błędy podczas aktualizacji zdjęć towarów. ";
                        bladSynchro = true;
                    }
                }

                // Map from good ID to the list of assigned feature IDs. If this read fails,
                // features and barcodes are both skipped and the run ends as BLAD.
                Dictionary<int, List<int>> m_listaCech = m_SystemZewnDB.F_pobierzDaneTowarCecha(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("pobieranie slownika cech towarow: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Towary = SyncStatusEnum.BLAD; //bład synchronizacji towarów (przerwana)
                        raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację kodów, przypisywanie cech towarom. ";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }
                raport.TowaryInfo += "aktualizowanie kodów kreskowych...";
                // Codes are tuples whose Item2 is the owning good's ID, as the filtering below
                // treats it. The external and local code lists are read before anything is
                // deleted.
                List<Tuple<string, int, decimal>> m_listaKodowSys = m_SystemZewnDB.F_pobierzDaneKodow(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("pobieranie kodów towarow sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Towary = SyncStatusEnum.BLAD; //bład synchronizacji towarów (przerwana)
                        raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację kodów, przypisywanie cech towarom. ";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }
                List<Tuple<string, int, decimal>> m_listaKodowForest = m_ForestDB.F_pobierzDaneKodow(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("pobieranie kodow towarow " + Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Towary = SyncStatusEnum.BLAD; //bład synchronizacji towarów (przerwana)
                        raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację kodów, przypisywanie cech towarom. ";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                // The known goods are every local ID plus the IDs queued for insert. Each one is
                // removed from both ID lists; the while loops are needed because List.Remove drops
                // only one occurrence. Example: known {1,2,3} with local codes on goods 1,4,4
                // leaves {4,4} in m_listaIdTwForestKody.
                List<int> m_listaIdTwCech = new List<int>(m_listaCech.Keys);
                List<int> m_listaIdTwForestKody = new List<int>(m_listaKodowForest.Select<Tuple<string, int, decimal>, int>((t) => { return t.Item2; }));
                List<int> l_listaTwAktual = new List<int>(m_listaIdTwForest.Keys);
                l_listaTwAktual.AddRange(m_listaIdTwDoWstaw);
                foreach (int id in l_listaTwAktual)
                {
                    if (m_listaIdTwCech.Contains(id))
                    {
                        while (m_listaIdTwCech.Contains(id))
                        {
                            m_listaIdTwCech.Remove(id);
                        }
                    }
                    if (m_listaIdTwForestKody.Contains(id))
                    {
                        while (m_listaIdTwForestKody.Contains(id))
                        {
                            m_listaIdTwForestKody.Remove(id);
                        }
                    }
                }
                // Feature entries for goods that are not known locally are dropped, so
                // F_przypiszCechyTowarom receives only assignments for known goods. The loop reads
                // the ID list while removing from the separate dictionary.
                foreach (int id in m_listaIdTwCech)
                {
                    if (m_listaCech.ContainsKey(id))
                    {
                        m_listaCech.Remove(id);
                    }
                }

                m_ForestDB.F_przypiszCechyTowarom(m_listaCech, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("przypisywanie cech towarom: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas przypisania cech towarom. ";
                    bladSynchro = true;
                }

                List<Tuple<string, int, decimal>> m_listaWstawKod;
                List<Tuple<string, int, decimal>> m_listaAktualKod;
                List<string> m_listaUsunKod;
                // Produces three lists: codes to insert, codes to update, and code strings to
                // delete. It is given both code lists, the unknown owners and the known goods.
                F_porownajKody(m_listaKodowSys, m_listaKodowForest, m_listaIdTwForestKody, l_listaTwAktual, out m_listaWstawKod, out m_listaAktualKod, out m_listaUsunKod);
                // If reading the parameter fails, the error is recorded but the returned value is
                // still passed to the insert and update calls.
                bool paramKodyDod = m_ForestDB.F_sprawdzParamDodKodyKreskowe(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("sprawdzanie parametrow dodatkowych kodow kreskowych: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas sprawdzania parametru. ";
                    bladSynchro = true;
                }

                // Deletion happens in two passes: first by code string from the comparison, then
                // every local code whose owning good is not among the known goods.
                m_ForestDB.F_usunKody(m_listaUsunKod, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("usuwanie kodow towarow (kody): " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas usuwania kodów. ";
                    bladSynchro = true;
                }
                m_ForestDB.F_usunKody(m_listaIdTwForestKody, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("usuwanie kodow towarow (id towaru): " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas usuwania kodów. (2) ";
                    bladSynchro = true;
                }
                m_ForestDB.F_wstawKody(m_listaWstawKod, paramKodyDod, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("wstawianie kodow towarow: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas wstawiania kodów. ";
                    bladSynchro = true;
                }
                // Only the progress text is taken out here; the error texts gathered so far stay.
                raport.TowaryInfo = raport.TowaryInfo.Replace("aktualizowanie kodów kreskowych...", "");
                m_ForestDB.F_aktualizujKody(m_listaAktualKod, paramKodyDod, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("aktualizacja kodow towarow: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas aktualizacji kodów. ";
                    bladSynchro = true;
                }

                // Any recorded non-aborting failure turns the final status into BLAD; otherwise it
                // is KONIEC. The report is saved once more either way.
                if (raport != null)
                {
                    if (bladSynchro)
                    {
                        raport.Towary = SyncStatusEnum.BLAD; //bład synchronizacji towarów (przerwana)
                    }
                    else
                    {
                        raport.Towary = SyncStatusEnum.KONIEC; //synchronizacja towarów zakończona prawidłowo
                    }
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }

            }
            catch (MissingMethodException ex)
            {
                log.Error("Synchronizacja towarów", ex);
                Log.Dopisz("Wystąpił błąd: " + ex.Message);
                if (raport != null)
                {
                    // For the Sfera system type a fixed message about the required version of the
                    // trading-system binaries is shown; any other system shows the exception text.
                    // Either one replaces all of TowaryInfo.
                    string komunikat = (m_SystemZewnDB.RodzajSystemu == SystemZewnetrzny.Sfera) ? "Binaria systemu handlowego są w niepoprawnej wersji. System InsERT nexo powinien być w wersji co najmniej 5.0" : ex.Message;

                    raport.Towary = SyncStatusEnum.BLAD;
                    raport.TowaryInfo = komunikat;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
                else throw ex;
            }
            catch (Exception e)
            {
                log.Error("synchronizacja towarów", e);
                Log.Dopisz("Wystąpił błąd: " + e.Message);
                if (raport != null)
                {
                    raport.Towary = SyncStatusEnum.BLAD;
                    raport.TowaryInfo = e.Message;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
                else throw e;
            }
        }

        /// <summary>
        /// For each external good found locally: it is updated when NrZmiany differs, or when
        /// NrZmiany matches and the external DataModyfikacji is later. It gets a photo refresh when
        /// ZdjecieIdZewn differs and photos are on, and is unblocked when active externally but
        /// inactive locally. External goods missing locally are inserted, with a photo refresh if
        /// they have a photo ID. Example: local {1 active, 2 active, 3 inactive} and external {1,
        /// 4} insert 4 and block 2; 3 is left alone.
        /// </summary>
        private void F_porownajTowaryInfo(SyncDefinicja definicja, Dictionary<int, TowarInfo> listaIdTwForest, Dictionary<int, TowarInfo> listaIdTwZewn, out List<int> listaDoWstawienia,
            out List<int> listaDoAktualizacji, out List<int> listaDoZablokowania, out List<int> listaDoOdblokowania, out List<int> listaIdTwZdjecia)
        {
            listaDoAktualizacji = new List<int>();
            listaDoWstawienia = new List<int>();
            listaIdTwZdjecia = new List<int>();
            listaDoOdblokowania = new List<int>();

            // Starts as all local IDs. Each one matched by an external good is removed, so what
            // remains are the goods that exist only locally.
            List<int> listaDoZablokowaniaKopia = new List<int>(listaIdTwForest.Keys);

            SyncDefinicja syncDef = definicja;
            foreach (KeyValuePair<int, TowarInfo> towInfo in listaIdTwZewn)
            {
                if (listaIdTwForest.ContainsKey(towInfo.Key))
                {
                    if (towInfo.Value.NrZmiany != listaIdTwForest[towInfo.Key].NrZmiany)
                    {
                        listaDoAktualizacji.Add(towInfo.Key);
                    }
                    else
                    {
                        if (towInfo.Value.DataModyfikacji > listaIdTwForest[towInfo.Key].DataModyfikacji)
                        {
                            listaDoAktualizacji.Add(towInfo.Key);
                        }
                    }
                    if (towInfo.Value.ZdjecieIdZewn != listaIdTwForest[towInfo.Key].ZdjecieIdZewn)
                    {
                        if (syncDef.Towary.Zdjecia)
                        {
                            listaIdTwZdjecia.Add(towInfo.Key);
                        }
                    }
                    if (towInfo.Value.Aktywny == true && listaIdTwForest[towInfo.Key].Aktywny == false)
                    {
                        listaDoOdblokowania.Add(towInfo.Key);
                    }
                    listaDoZablokowaniaKopia.Remove(towInfo.Key);
                }
                else
                {
                    listaDoWstawienia.Add(towInfo.Key);
                    if (towInfo.Value.ZdjecieIdZewn != null)
                    {
                        if (syncDef.Towary.Zdjecia)
                        {
                            listaIdTwZdjecia.Add(towInfo.Key);
                        }
                    }
                }
            }
            listaDoZablokowania = new List<int>();
            // Only goods that are still active are blocked, so a local-only good that is already
            // inactive is never blocked a second time.
            foreach (int id in listaDoZablokowaniaKopia)
            {
                if (listaIdTwForest[id].Aktywny == true)
                {
                    listaDoZablokowania.Add(id);
                }
            }

        }

        /// <summary>
        /// Fetches full data for the given IDs with the flag set to true (the batch path passes
        /// false). It synchronizes units of measure first, then inserts every good in one call,
        /// with no TowarInfo map and starting position 1. On failure it logs and returns false, and
        /// it never sets a status in raport.
        /// </summary>
        public bool F_importujTowary(SyncDefinicja definicja, List<int> listaId, SyncRaport raport)
        {
            Wynik wynik;
            Dictionary<int, Towar> listaTowarow = m_SystemZewnDB.F_pobierzDaneTowarow(listaId, true, out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie towarow sys. zewn. (lista id): " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }

            F_synchronizujJednMiary(null);
            m_ForestDB.F_wstawTowary(definicja, new List<Towar>(listaTowarow.Values), null, 1, listaTowarow.Count, raport, out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("wstawianie towarow (lista id): " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }
            return true;
        }
    }
}
