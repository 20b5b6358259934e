/*
 * Synchronizes three kinds of data from an external system into the Forest database: stock levels
 * of other warehouses, price level data and users. Each public method reads the current set from
 * the external source (m_SystemZewnDB) and from Forest (m_ForestDB), then diffs the two with a
 * private compare method. It then applies inserts, updates and deletes or blocks, checking the
 * Wynik returned by every data call and writing progress and errors to a SyncRaport that is saved
 * with Synchronizacja_Raport_Popraw. Stock synchronization also logs in to Sfera before fetching
 * and logs out again in its finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;

namespace Forest.Synchronizator
{
    public partial class Synchronizacja
    {
        /// <summary>
        /// Only warehouses flagged Synchro are synchronized. The report moves from WTrakcie to
        /// Zakonczona, Blad or Przerwana. Failures of individual write steps are collected rather
        /// than stopping the run, and the finally block always saves the report and logs out of
        /// Sfera, including after the early returns.
        /// </summary>
        public void SynchronizujStanTowarow(global::System.Collections.Generic.List<global::Forest.Obiekty.Magazyn> magazynyStare, global::Forest.Synchronizacja.Wspolne.SyncDefinicja definicja, global::Forest.Synchronizacja.Wspolne.SyncRaport raport)
        {
            // This filtered list is passed to every fetch and write call below, so all of them
            // work on the same set of warehouses.
            List<Magazyn> magazynySynchronizowane = magazynyStare.Where(s => s.Synchro).ToList();
            if (raport != null)
            {
                // Saving the in-progress status before the long-running work lets the status be
                // read from the database while the run is still going.
                raport.InneStanyMag = SyncStatusEnum.WTrakcie;
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
            }
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            try
            {
                // Placeholder text. The finally block strips it out, so it disappears from the
                // saved report whatever the outcome.
                raport.InneStanyMagInfo = "przygotowywanie...";
                // When definicja gives no main warehouse, the exception thrown below is caught by
                // the general catch, which sets Blad and uses its message as the info text.
                int? idMagazynuGlownego = m_ForestDB.F_zwrocIdMagazynuGlownego(definicja, out wynik);
                if (!idMagazynuGlownego.HasValue)
                {
                    raport.InneStanyMagInfo = "";
                    throw new Exception("Brak ustawionego magazynu.");
                }
                // Logs in as the requesting user, using its external id and password. The matching
                // F_WylogujZeSfery call is in the finally block.
                F_LogujDoSfery(raport.Zlecajacy.IdZewn, idMagazynuGlownego, raport.ZlecajacyHaslo);

                // Each tuple is keyed by the pair Item1, Item2 and carries a decimal Item3.
                // F_porownajStanyZewn compares on that key pair.
                List<Tuple<int, int, decimal>> stanyNowe = m_SystemZewnDB.F_pobierzStanyMagazynoweZewn(magazynySynchronizowane, idMagazynuGlownego.Value, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    raport.InneStanyMag = SyncStatusEnum.Blad;
                    log.Error("pobieranie nowych stanów towarów z magazynów zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    // Returning here still runs the finally block, which saves the Blad status and
                    // logs out.
                    return;
                }

                List<Tuple<int, int, decimal>> stanyStare = m_ForestDB.F_pobierzStanyMagazynoweZewn(magazynySynchronizowane, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    raport.InneStanyMag = SyncStatusEnum.Blad;
                    log.Error("pobieranie starych stanów towarów magazynów zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    return;
                }

                List<Tuple<int, int, decimal>> doAktualizacji = new List<Tuple<int, int, decimal>>();
                List<Tuple<int, int, decimal>> doWstawienia = new List<Tuple<int, int, decimal>>();
                List<Tuple<int, int, decimal>> doUsuniecia = new List<Tuple<int, int, decimal>>();
                // With nothing stored yet, every new tuple is inserted and the comparison is
                // skipped.
                if (stanyStare.Count == 0)
                {
                    doWstawienia = stanyNowe.ToList();
                }
                else
                {
                    F_porownajStanyZewn(stanyStare, stanyNowe, out doWstawienia, out doAktualizacji, out doUsuniecia);
                }

                // Insert, update and delete run independently. A failure in one marks the run as
                // failed but does not stop the next step, and each failure appends its message and
                // SQL to the info text.
                bool sukces = true;
                if (doWstawienia.Count > 0)
                {
                    m_ForestDB.F_wstawStanyInnychMagazynow(magazynySynchronizowane, doWstawienia, raport, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error("wstawianie stanow innych magazynow: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.InneStanyMagInfo = raport.InneStanyMagInfo + wynik.Komunikat + " " + wynik.ZapytanieSQL + " Błędy podczas wstawiania stanow innych magazynow.";
                        sukces = false;
                    }
                }
                if (doAktualizacji.Count > 0)
                {
                    m_ForestDB.F_aktualizujStanyInnychMagazynow(magazynySynchronizowane, doAktualizacji, raport, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error("aktualizacja stanow innych magazynow: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.InneStanyMagInfo = raport.InneStanyMagInfo + wynik.Komunikat + " " + wynik.ZapytanieSQL + " Bledy podczas aktualizowania stanow innych magazynow.";
                        sukces = false;
                    }
                }
                if (doUsuniecia.Count > 0)
                {
                    m_ForestDB.F_usunStanyInnychMagazynow(doUsuniecia, raport, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error("usuwanie stanów innych magazynów: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.InneStanyMagInfo = raport.InneStanyMagInfo + wynik.Komunikat + " " + wynik.ZapytanieSQL + " Bledy podczas usuwania stanow innych magazynow.";
                        sukces = false;
                    }
                }

                // On success, the long name of every synchronized warehouse is appended, one per
                // line.
                if (sukces)
                {
                    raport.InneStanyMag = SyncStatusEnum.Zakonczona;
                    raport.InneStanyMagInfo += "Zaktualizowano stany z magazynów: \r\n";
                    foreach (Magazyn magazyn in magazynySynchronizowane)
                    {
                        raport.InneStanyMagInfo = raport.InneStanyMagInfo + magazyn.NazwaDluga + "\r\n";
                    }
                }
                else
                {
                    raport.InneStanyMag = SyncStatusEnum.Blad;
                }
                // Saved here and again in finally. The second save also removes the placeholder
                // text.
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
            }
            catch (ThreadInterruptedException)
            {
                // The run is marked as interrupted. Only the status is changed; the info text
                // keeps whatever was written so far.
                raport.InneStanyMag = SyncStatusEnum.Przerwana;
            }
            catch (ThreadAbortException)
            {
                // The runtime re-raises ThreadAbortException at the end of this catch, but the
                // finally block still runs first.
                raport.InneStanyMag = SyncStatusEnum.Przerwana;
            }
            catch (COMException ex)
            {
                log.Error("synchronizacja towarów z innych magazynów: ", ex);
                raport.InneStanyMag = SyncStatusEnum.Blad;
                // COM errors, such as those from the Sfera calls, are converted to readable text
                // that replaces the info text.
                raport.InneStanyMagInfo = Sfera.GtNavireoSferaApi.TlumaczCOMException(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                log.Error("Towary z innych magazynów: ", ex);
                raport.InneStanyMag = SyncStatusEnum.Blad;
                // unauthorizedExceptionMessage is a format string filled with the exception
                // message.
                raport.InneStanyMagInfo = string.Format(unauthorizedExceptionMessage, ex.Message);
            }
            catch (Exception ex)
            {
                raport.InneStanyMag = SyncStatusEnum.Blad;
                raport.InneStanyMagInfo = ex.Message;
            }
            finally
            {
                // This runs after every path, so the placeholder never stays in the saved report
                // even when an error replaced or extended the text.
                raport.InneStanyMagInfo = raport.InneStanyMagInfo.Replace("przygotowywanie...", string.Empty);
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                F_WylogujZeSfery();
            }
        }

        /// <summary>
        /// Diffs stock tuples by the key pair Item1, Item2; Item3 is not compared. A new tuple
        /// whose key exists among the old ones goes to the update list, even if its value is
        /// unchanged. Any other new tuple goes to the insert list. Old tuples left with no matching
        /// new key go to the delete list. For example, with old (1,5,2) and (1,6,3) and new (1,5,4)
        /// and (2,7,1), the result is update (1,5,4), insert (2,7,1) and delete (1,6,3).
        /// </summary>
        private void F_porownajStanyZewn(global::System.Collections.Generic.List<global::System.Tuple<int, int, decimal>> listaStanowZewnStara, global::System.Collections.Generic.List<global::System.Tuple<int, int, decimal>> listaStanowZewnNowa, out global::System.Collections.Generic.List<global::System.Tuple<int, int, decimal>> listaDoWstawienia, out global::System.Collections.Generic.List<global::System.Tuple<int, int, decimal>> listaDoAktualizacji, out global::System.Collections.Generic.List<global::System.Tuple<int, int, decimal>> listaDoZUsuniecia)
        {
            listaDoAktualizacji = new List<Tuple<int, int, decimal>>();
            listaDoWstawienia = new List<Tuple<int, int, decimal>>();
            // Starting from a copy lets matched keys be removed without changing the caller's old
            // list.
            listaDoZUsuniecia = listaStanowZewnStara.ToList();
            foreach (Tuple<int, int, decimal> kvp in listaStanowZewnNowa)
            {
                if (listaStanowZewnStara.Any(c => c.Item1 == kvp.Item1 && c.Item2 == kvp.Item2))
                {
                    listaDoAktualizacji.Add(kvp);
                    listaDoZUsuniecia.RemoveAll(m => m.Item1 == kvp.Item1 && m.Item2 == kvp.Item2);
                }
                else
                {
                    listaDoWstawienia.Add(kvp);
                }
            }
        }

        /// <summary>
        /// Returns false on a read error without writing to raport. Otherwise it returns whether
        /// the update succeeded, and when raport is given it appends an Ok or Błąd line to
        /// SlownikiInfo. Price levels are only updated, never inserted or deleted.
        /// </summary>
        public bool F_synchronizujPoziomyCen(global::Forest.Synchronizacja.Wspolne.SyncRaport raport)
        {
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            Dictionary<string, PoziomCen> poziomyCenSysZewn = m_SystemZewnDB.F_pobierzDanePoziomowCen(out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie poziomów cen sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }
            Dictionary<string, PoziomCen> poziomyCenForest = m_ForestDB.F_pobierzDanePoziomowCen(out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie poziomów cen " + Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }
            List<PoziomCen> doAktualizacji;
            // doAktualizacji is always assigned by the compare method, so it is never null here.
            F_porownajPoziomyCen(poziomyCenForest, poziomyCenSysZewn, out doAktualizacji);
            bool sukces = true;
            if (doAktualizacji.Count > 0)
            {
                m_ForestDB.F_aktualizujPoziomyCen(doAktualizacji, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("aktualizacja poziomów cen: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    sukces = false;
                }
            }
            if (raport != null)
            {
                if (sukces)
                {
                    raport.SlownikiInfo += "Poziomy cen - Ok\r\n";
                }
                else
                {
                    raport.SlownikiInfo += "Poziomy cen - Błąd\r\n";
                }
            }
            return sukces;
        }

        /// <summary>
        /// Only keys present in both dictionaries are considered, and the external value is kept
        /// when it differs from the Forest value under !=. Keys found only in the external system
        /// are ignored, and Forest entries with no external counterpart are left as they are.
        /// </summary>
        private void F_porownajPoziomyCen(global::System.Collections.Generic.Dictionary<string, global::Forest.Obiekty.PoziomCen> listaPozCenForest, global::System.Collections.Generic.Dictionary<string, global::Forest.Obiekty.PoziomCen> listaPozCenSysZewn, out global::System.Collections.Generic.List<global::Forest.Obiekty.PoziomCen> listaDoAktualizacji)
        {
            listaDoAktualizacji = new List<PoziomCen>();
            foreach (KeyValuePair<string, PoziomCen> kvp in listaPozCenSysZewn)
            {
                PoziomCen poziomForest;
                if (listaPozCenForest.TryGetValue(kvp.Key, out poziomForest) && kvp.Value != poziomForest)
                {
                    listaDoAktualizacji.Add(kvp.Value);
                }
            }
        }

        /// <summary>
        /// When raport is given, read errors and exceptions are recorded in it and the method
        /// returns normally. When raport is null, an exception is rethrown to the caller.
        /// </summary>
        public void F_synchronizujUzytkownikow(global::Forest.Synchronizacja.Wspolne.SyncRaport raport)
        {
            if (raport != null)
            {
                raport.Uzytkownicy = SyncStatusEnum.WTrakcie;
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
            }
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            try
            {
                Dictionary<int, Uzytkownik> uzytkownicySysZewn = m_SystemZewnDB.F_pobierzDaneUzytkownikow(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("pobieranie uzytkownikow sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Uzytkownicy = SyncStatusEnum.Blad;
                        raport.UzytkownicyInfo = raport.UzytkownicyInfo + wynik.Komunikat + " " + wynik.ZapytanieSQL + "przerwano synchronizacje uzytkowników";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }
                // Both dictionaries are keyed by the same int key, which F_porownajUzytkownikow
                // uses to match users.
                Dictionary<int, Uzytkownik> uzytkownicyForest = m_ForestDB.F_pobierzDaneUzytkownikow(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("pobieranie uzytkownikow " + Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Uzytkownicy = SyncStatusEnum.Blad;
                        raport.UzytkownicyInfo = raport.UzytkownicyInfo + wynik.Komunikat + " " + wynik.ZapytanieSQL + "przerwano synchronizacje uzytkowników";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                List<Uzytkownik> doAktualizacji = new List<Uzytkownik>();
                List<Uzytkownik> doWstawienia = new List<Uzytkownik>();
                List<Uzytkownik> doZablokowania = new List<Uzytkownik>();
                // With no Forest users yet, all external users are inserted, and nothing is
                // compared or blocked.
                if (uzytkownicyForest.Count == 0)
                {
                    doWstawienia = new List<Uzytkownik>(uzytkownicySysZewn.Values);
                }
                else
                {
                    // The compare method can change the external Uzytkownik objects themselves
                    // (identifier, password, status) before they are written.
                    F_porownajUzytkownikow(uzytkownicyForest, uzytkownicySysZewn, out doWstawienia, out doAktualizacji, out doZablokowania);
                }

                bool sukces = true;
                if (doWstawienia.Count > 0)
                {
                    m_ForestDB.F_wstawUzytkownikow(doWstawienia, raport, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error("wstawianie użytkowników: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.UzytkownicyInfo = raport.UzytkownicyInfo + wynik.Komunikat + " " + wynik.ZapytanieSQL + " Błędy podczas wstawiania uzytkowników.";
                        sukces = false;
                    }
                }
                if (doAktualizacji.Count > 0)
                {
                    m_ForestDB.F_aktualizujUzytkownikow(doAktualizacji, raport, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error("aktualizacja użytkowników: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.UzytkownicyInfo = raport.UzytkownicyInfo + wynik.Komunikat + " " + wynik.ZapytanieSQL + " Błędy podczas wstawiania uzytkowników.";
                        sukces = false;
                    }
                }
                if (doZablokowania.Count > 0)
                {
                    // Blocking also receives the kind of external system, taken from
                    // m_SystemZewnDB.
                    m_ForestDB.F_zablokujUzytkownikow(doZablokowania, raport, m_SystemZewnDB.RodzajSystemu, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error("blokowanie użytkowników: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.UzytkownicyInfo = raport.UzytkownicyInfo + wynik.Komunikat + " " + wynik.ZapytanieSQL + " Błędy podczas wstawiania uzytkowników.";
                        sukces = false;
                    }
                }
                // The status is set only after all three write steps have been tried. A failure in
                // any of them gives Blad.
                if (raport != null)
                {
                    if (sukces)
                    {
                        raport.Uzytkownicy = SyncStatusEnum.Zakonczona;
                    }
                    else
                    {
                        raport.Uzytkownicy = SyncStatusEnum.Blad;
                    }
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
            }
            catch (Exception ex)
            {
                log.Error("Błąd przy synchronizacji uzytkownikow", ex);
                Log.Dopisz("Wystąpił błąd: " + ex.Message);
                if (raport != null)
                {
                    raport.Uzytkownicy = SyncStatusEnum.Blad;
                    raport.UzytkownicyInfo += ex.Message;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Starts with every Forest key as a blocking candidate and removes each key that also
        /// appears among the external users, so Forest users missing from the external system end
        /// up blocked. Matched users are updated only when they differ; unmatched external users
        /// are inserted, with a numbered suffix added to the identifier if it is already taken.
        /// </summary>
        private void F_porownajUzytkownikow(global::System.Collections.Generic.Dictionary<int, global::Forest.Obiekty.Uzytkownik> listaUzytkownikowForest, global::System.Collections.Generic.Dictionary<int, global::Forest.Obiekty.Uzytkownik> listaUzytkownikowSysZewn, out global::System.Collections.Generic.List<global::Forest.Obiekty.Uzytkownik> listaDoWstawienia, out global::System.Collections.Generic.List<global::Forest.Obiekty.Uzytkownik> listaDoAktualizacji, out global::System.Collections.Generic.List<global::Forest.Obiekty.Uzytkownik> listaDoZablokowania)
        {
            listaDoAktualizacji = new List<Uzytkownik>();
            listaDoWstawienia = new List<Uzytkownik>();
            List<int> kluczeDoZablokowania = new List<int>(listaUzytkownikowForest.Keys);
            foreach (KeyValuePair<int, Uzytkownik> kvp in listaUzytkownikowSysZewn)
            {
                if (listaUzytkownikowForest.ContainsKey(kvp.Key))
                {
                    Uzytkownik uzytkownikForest = listaUzytkownikowForest[kvp.Key];
                    // Copying the Forest identifier onto the external object keeps the identifier
                    // stored in Forest when the record is updated.
                    kvp.Value.Identyfikator = uzytkownikForest.Identyfikator;
                    // An update is needed when the objects differ under !=, when the external user
                    // is inactive but the Forest user is active, or when the trading-system
                    // permissions differ.
                    if (kvp.Value != uzytkownikForest || (!kvp.Value.Status && uzytkownikForest.Status || !kvp.Value.UprawnieniaSystemuHandlowegoZgodne(uzytkownikForest)))
                    {
                        string haslo = uzytkownikForest.HasloZewnetrzne;
                        if (!string.IsNullOrEmpty(haslo))
                        {
                            // The stored external password is RC4-decrypted only when present. The
                            // MD5 step below then runs on either the decrypted value or the empty
                            // or null one.
                            haslo = Sfera.Tools.decryptRC4(haslo);
                        }
                        haslo = Forest.Common.XML.Szyfrator.F_zwrocSkrotMD5(haslo);
                        if (haslo != uzytkownikForest.Haslo)
                        {
                            // When the MD5 of the external password no longer matches the Forest
                            // password hash, the Forest password is copied onto the update, so it
                            // is kept.
                            kvp.Value.Haslo = uzytkownikForest.Haslo;
                        }
                        if (kvp.Value.Status && !uzytkownikForest.Status)
                        {
                            // A user inactive in Forest stays inactive even if the external system
                            // has them active, so this path never reactivates a user.
                            kvp.Value.Status = false;
                        }
                        listaDoAktualizacji.Add(kvp.Value);
                    }
                    // A matched key is removed from the blocking candidates whether or not an
                    // update was queued.
                    kluczeDoZablokowania.Remove(kvp.Key);
                }
                else
                {
                    // Counts Forest users whose identifier equals the new one, or equals it
                    // followed by "(n)" with an integer n. For example, a new "jan" with existing
                    // "jan" and "jan(1)" gives a count of 2, and the user is inserted as "jan(2)".
                    int liczbaPowtorzen = 0;
                    foreach (KeyValuePair<int, Uzytkownik> istniejacy in listaUzytkownikowForest)
                    {
                        if (istniejacy.Value.Identyfikator.Equals(kvp.Value.Identyfikator))
                        {
                            liczbaPowtorzen++;
                        }
                        else if (istniejacy.Value.Identyfikator.StartsWith(kvp.Value.Identyfikator))
                        {
                            string koncowka = istniejacy.Value.Identyfikator.Remove(0, kvp.Value.Identyfikator.Length);
                            if (koncowka.StartsWith("(") && koncowka.EndsWith(")"))
                            {
                                koncowka = koncowka.Remove(0, 1);
                                koncowka = koncowka.Remove(koncowka.Length - 1);
                                int numer;
                                if (int.TryParse(koncowka, out numer))
                                {
                                    liczbaPowtorzen++;
                                }
                            }
                        }
                    }
                    if (liczbaPowtorzen != 0)
                    {
                        kvp.Value.Identyfikator = kvp.Value.Identyfikator + "(" + liczbaPowtorzen.ToString() + ")";
                    }
                    listaDoWstawienia.Add(kvp.Value);
                }
            }
            // Built from the keys left over, meaning the Forest users that had no matching
            // external user.
            listaDoZablokowania = new List<Uzytkownik>();
            foreach (int klucz in kluczeDoZablokowania)
            {
                listaDoZablokowania.Add(listaUzytkownikowForest[klucz]);
            }
        }
    }
}
