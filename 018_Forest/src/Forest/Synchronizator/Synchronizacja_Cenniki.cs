/*
 * Synchronizes the main price list, and promotions when the settings allow, from the external
 * system database (m_SystemZewnDB) into the local database (m_ForestDB), recording progress in the
 * sync report. F_synchronizujCenniki runs a fixed sequence. It reads system parameters, validates
 * the chosen main price level, loads external price levels, local product ids and the local main
 * price list (creating it if absent), then diffs prices with F_porownajCeny and writes the
 * inserts, updates and deletes. Next it clears promotion data according to ObslugaPromocji and
 * syncs either subordinate price lists via F_porownajPromocje or new promotions via
 * F_porownajNowePromocje. Each step reports through a shared Wynik; failures before the price
 * writes abort, later ones only mark the run as failed.
 */
using Forest.Synchronizacja.Wspolne;
using System;
using System.Collections.Generic;
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;

namespace Forest.Synchronizator
{
    public partial class Synchronizacja
    {
        #region syncronizacja cenników
        /// <summary>
        /// Synchronizacja cenników.
        /// </summary>
        /// <param name="definicja">Definicja synchronizacji.</param>
        /// <param name="raport">Raport z synchronizacji.</param>
        public void F_synchronizujCenniki(SyncDefinicja definicja, SyncRaport raport)
        {
            // The report is optional; every status change is guarded by a null check and saved at
            // once, so the running state is visible before any database work starts.
            if (raport != null)
            {
                raport.Cenniki = SyncStatusEnum.SynchronizacjaTrwa;
                // Clears text left by an earlier run, because later error paths append to
                // CennikiInfo with += rather than replacing it.
                raport.CennikiInfo = "";
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
            }

            // Any exception thrown below is handled by the catch at the end, which records it in
            // the report or rethrows it when there is no report.
            try
            {
                // The same Wynik variable is overwritten by every call that returns a result
                // through out, so each check below sees only the outcome of the call just before
                // it.
                Wynik wynik = new Wynik();

                // pobieram parametry systemu:
                ParametrySystemu parametrySystemu = m_ForestDB.F_pobierzUstawieniaSystemu(out wynik);
                // This is the pattern for every early abort: log the message and SQL, set the
                // report to Blad, append the reason, save the report and return without touching
                // prices.
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("pobieranie parametrow systemu: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Cenniki = SyncStatusEnum.Blad;
                        raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację cenników";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                //zczytuję poszzegolne zmienne, aby zwiększyć czytelność
                var definicjaTmp = definicja;
                // Without a main price level there is nothing to synchronize against, so the run
                // stops with an error.
                if (definicjaTmp.Cenniki.PoziomGlowny == null)
                {
                    if (raport != null)
                    {
                        raport.Cenniki = SyncStatusEnum.Blad;
                        raport.CennikiInfo = "Brak wybranego cennika głównego";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    log.Error($"brak ustawionego poziomu ceny do synchronizacji");
                    return;
                }

                // NazwaGT is used twice: as the external price level name and as the key for
                // finding the local main price list.
                string nazwaPoziomuCeny = definicjaTmp.Cenniki.PoziomGlowny.NazwaGT;
                if (nazwaPoziomuCeny == null)
                {
                    log.Error($"Brak zapytania do pobrania cennika");
                    if (raport != null)
                    {
                        raport.Cenniki = SyncStatusEnum.Blad;
                        raport.CennikiInfo = "Brak zapytania do cennika - synchronizacja cen przerwana.";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                // pobieram dane poziomów cen z DB systemu zewnętrznego
                Dictionary<string, PoziomCen> dictPoziomyCen = m_SystemZewnDB.F_pobierzDanePoziomowCen(out wynik);
                // Aborts on a read error; an empty dictionary is not an error here but makes the
                // key check below fail.
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error($"pobieranie poziomow cen sys. zewn.: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                    if (raport != null)
                    {
                        raport.Cenniki = SyncStatusEnum.Blad;
                        raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację cenników";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                // The lookup key is the lowercased level name, so a level named "Retail" is looked
                // up as "retail"; a level missing from the external system stops the run with a
                // message that depends on whether the system kind is Sfera.
                if (!dictPoziomyCen.ContainsKey(nazwaPoziomuCeny.ToLower()))
                {
                    // Wynik is filled in by hand here because no call failed; it only carries the
                    // message into the log and the report.
                    wynik.RodzajBledu = Wynik.TypBledu.Bd;
                    wynik.Komunikat = m_SystemZewnDB.RodzajSystemu == SystemZewnetrzny.Sfera ? "Główny cennik systemu wybrany w parametrach synchronizacji nie jest oznaczony jako 'Przeznaczony do Subiekta Sprint' w Subiekcie nexo." : "Nie znaleziono w Subiekcie GT cennika ustawionego jako główny cennik systemu w parametrach synchronizacji.";
                    log.Error("Pobieranie poziomów cen systemu zewnętrznego: " + wynik.Komunikat);
                    if (raport != null)
                    {
                        raport.CennikiInfo = wynik.Komunikat;
                        raport.Cenniki = SyncStatusEnum.Blad;
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }
                // An empty NazwaCennika only adds a warning and the sync carries on; the local
                // prices for this level are not removed by this check.
                if (raport != null && dictPoziomyCen[nazwaPoziomuCeny.ToLower()].NazwaCennika.Length <= 0)
                {
                    raport.CennikiInfo = $"UWAGA ! poziom ceny został usunięty z Subiekta GT. W {Global.ApplicationName} nadal będą istniały ceny tego cennika.";
                }
                //pobranie dociągniętego domyślnego cennika
                if (m_SystemZewnDB.RodzajSystemu == SystemZewnetrzny.Sfera)
                {
                    // For the Sfera system kind, the prices are fetched below under the matched
                    // level's NazwaCennika instead of NazwaGT; the local id lookup further down
                    // still uses NazwaGT.
                    nazwaPoziomuCeny = dictPoziomyCen[nazwaPoziomuCeny.ToLower()].NazwaCennika;
                }

                // pobranie id towarów
                List<int> listIdTowarow = m_ForestDB.F_pobierzId("Idtowarow", out wynik);

                // The product id list is later used as a filter, so only external prices for
                // products that exist locally are inserted or updated.
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error($"pobieranie id towarow {Global.ApplicationName}: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                    if(raport!=null)
                    {
                        raport.Cenniki = SyncStatusEnum.Blad;
                        raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację cenników";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                // pobranie id główenego cennika
                int? idCennika = m_ForestDB.F_zwrocIdCennikaPoziomuCeny(definicjaTmp.Cenniki.PoziomGlowny.NazwaGT, out wynik);
                // A null id without an error means no local main price list exists yet and one is
                // created below.
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("odczytywanie id cennika poziomu ceny: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Cenniki = SyncStatusEnum.Blad;
                        raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację cenników";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }

                // Stays empty when the main price list is newly created, so every external price
                // for a known product becomes an insert.
                Dictionary<int, Cena> cenyForest = new Dictionary<int, Cena>();
                Cennik cennikGlowny;

                // After both branches idCennika holds a value, which the price writes below rely
                // on through idCennika.Value.
                if (!idCennika.HasValue)
                {
                    // ustawienie cennika głównego:
                    cennikGlowny = new Cennik();
                    // New main price list: Nadrzedny and GrupaPd are set to -1 and RabatPromocji
                    // to -1.0, while the description and currency come from the chosen price
                    // level.
                    cennikGlowny.Nadrzedny = -1;
                    cennikGlowny.Opis = definicjaTmp.Cenniki.PoziomGlowny.NazwaCennika;
                    cennikGlowny.GrupaPd = -1;
                    cennikGlowny.RabatPromocji = -1.0m;
                    cennikGlowny.Waluta = definicjaTmp.Cenniki.PoziomGlowny.Waluta;
                    // When there is no report, 0 is passed as the id of the user who ordered the
                    // sync.
                    cennikGlowny.Id = m_ForestDB.F_wstawCennikNadrzedny(cennikGlowny, raport?.Zlecajacy.Id ?? 0, out wynik);

                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error($"wstawianie cennika glownego: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                        if (raport != null)
                        {
                            raport.Cenniki = SyncStatusEnum.Blad;
                            raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację cenników";
                            m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                        }
                        return;
                    }
                    // Takes the id returned by the insert so the price writes use the new list.
                    idCennika = cennikGlowny.Id;
                }
                else
                {
                    
                    // aktualizuję nieco cennik główny, nazwę cennika, żeby była, taka sama jak poziomu ceny systemu zewnętrznego:
                    m_ForestDB.F_AktualizujNazweCennikaNadrzednego(idCennika.Value, out wynik);

                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error($"Aktualizacja nazwy cennika głównego {Global.ApplicationName}: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                        if (raport != null)
                        {
                            raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację cenników";
                            raport.Cenniki = SyncStatusEnum.Blad;
                            m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                        }
                        return;
                    }

                    // The existing list is loaded so its Id and Waluta can be used for the price
                    // comparison and later for subordinate price lists.
                    cennikGlowny = m_ForestDB.F_pobierzCennikGlowny(idCennika.Value, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error($"pobieranie cennika glownego {Global.ApplicationName}: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                        if (raport != null)
                        {
                            raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację cenników";
                            raport.Cenniki = SyncStatusEnum.Blad;
                            m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                        }
                        return;
                    }

                    // Current local prices of the main list, keyed by int like the external
                    // prices, so the two dictionaries can be compared key by key.
                    cenyForest = m_ForestDB.F_pobierzCenyCennika(cennikGlowny.Id, out wynik);

                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error($"pobieranie cen cennika glownego {Global.ApplicationName}: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                        if (raport != null)
                        {
                            raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację cenników";
                            raport.Cenniki = SyncStatusEnum.Blad;
                            m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                        }
                        return;
                    }
                }
                
                Dictionary<int, Cena> cenySyst_Zew = new Dictionary<int, Cena>();
                // Uses nazwaPoziomuCeny, which for the Sfera system kind has already been replaced
                // by the matched NazwaCennika.
                cenySyst_Zew = m_SystemZewnDB.F_pobierzDaneCen(nazwaPoziomuCeny, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error($"pobieranie cen cennika glownego sys. zewn.: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                    if (raport != null)
                    {
                        raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację cenników";
                        raport.Cenniki = SyncStatusEnum.Blad;
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }


                // do wstawienia
                List<Cena> cenyDoWstawienia = new List<Cena>();

                // do aktualizacji
                List<Cena> cenyDoAktualizacji = new List<Cena>();

                // do usunięcia:
                List<int> cenyDoUsuniecia = new List<int>();

                // The three lists start empty and are filled only by F_porownajCeny; from here on
                // failures no longer return, they clear wynikFlagaCeny and the run goes on.
                F_porownajCeny(cenyForest, cenySyst_Zew, listIdTowarow, out cenyDoWstawienia, out cenyDoAktualizacji, out cenyDoUsuniecia);
                var wynikFlagaCeny = true;

                // Writes run in the order insert, update, delete, each only when its list has
                // entries, so an empty diff issues no database call.
                if (cenyDoWstawienia.Count > 0)
                {
                    m_ForestDB.F_wstawCeny(idCennika.Value, cenyDoWstawienia, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error($"wstawianie cen: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                        raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas wstawiania cen.";
                        wynikFlagaCeny = false;
                    }
                }
                if (cenyDoAktualizacji.Count > 0)
                {
                    m_ForestDB.F_aktualizujCeny(idCennika.Value, cenyDoAktualizacji, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error($"aktualizacja cen: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                        raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczasaktualizacji cen.";
                        wynikFlagaCeny = false;
                    }
                }
                if (cenyDoUsuniecia.Count > 0)
                {
                    m_ForestDB.F_usunCeny(idCennika.Value, cenyDoUsuniecia, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                    {
                        log.Error($"usuwanie cen: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                        raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas usuwania cen.";
                        wynikFlagaCeny = false;
                    }
                }


                // PelnaIStara clears both subordinate price lists and new promotions, Stara clears
                // new promotions, and Pelna clears subordinate price lists; any other value clears
                // nothing.
                switch (parametrySystemu.ObslugaPromocji)
                {
                    case ParametrySystemu.ObslugaPromocjiEnum.PelnaIStara:
                        m_ForestDB.F_wyczyscCennikiPodrzedne(out wynik);
                        m_ForestDB.F_wyczyscNowePromocje(out wynik);
                        break;
                    case ParametrySystemu.ObslugaPromocjiEnum.Stara:
                        m_ForestDB.F_wyczyscNowePromocje(out wynik);
                        break;
                    case ParametrySystemu.ObslugaPromocjiEnum.Pelna:
                        m_ForestDB.F_wyczyscCennikiPodrzedne(out wynik);
                        break;
                }
                // For PelnaIStara only the result of the second clearing call reaches this check,
                // since both calls write into the same Wynik.
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error($"Czyszczenie promocji: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                    raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "- błędy podczas czyszczenia promocji.";
                    wynikFlagaCeny = false;
                }


                List<Cennik> promocje = new List<Cennik>();
                // Under PelnaIStara neither promotion sync below runs, so after the clearing above
                // no promotions are left locally.
                if (parametrySystemu.ObslugaPromocji != ParametrySystemu.ObslugaPromocjiEnum.PelnaIStara)
                {
                    // Old-style promotions (subordinate price lists) are synchronized only for the
                    // Stara setting and only when the external handler is a GtNavireoDbHandler.
                    if (parametrySystemu.ObslugaPromocji == ParametrySystemu.ObslugaPromocjiEnum.Stara && m_SystemZewnDB is GtNavireoDbHandler)
                    {
                        List<Cennik> cennikiPodrzedneDoUsuniecia = new List<Cennik>();
                        List<Cennik> cennikiPodrzedneDoWstawienia = new List<Cennik>();           // do wstawienia
                        List<int> promocjeDoUsuniecia = new List<int>();

                        // External subordinate price lists are read for the main price level; a
                        // failure here aborts the run.
                        promocje = m_SystemZewnDB.F_pobierzCennikiPodrzedne(definicjaTmp.Cenniki.PoziomGlowny.poziom(), out wynik);
                        if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                        {
                            log.Error($"pobieranie promocji sys. zewn.: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                            if (raport != null)
                            {
                                raport.Cenniki = SyncStatusEnum.Blad;
                                raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację cenników";
                                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                            }
                            return;
                        }


                        //Ostrzeżenie w raporcie w przypadku wykrycia promocji ze zbyt dużą ilością danych
                        foreach (Cennik cennik in promocje)
                        {
                            // The warning is appended at most once, because the loop breaks at the
                            // first list flagged with too much data.
                            if (raport != null && cennik.CzyZbytDuzoDanych)
                            {
                                raport.CennikiInfo += "Ostrzeżenie: Wykryto, że Twoje promocje używają ograniczeń czasowych lub ograniczeń towaru, a parametr \"Obsługa promocji\" ma wartość \"Uproszczona\". Przy uproszczonej obsłudze promocji brana pod uwagę będzie tylko grupa kontrahentów.";
                                break;
                            }
                        }

                        // Local subordinate price lists hanging under the main list, compared
                        // against the external ones by F_porownajPromocje.
                        List<Cennik> cennikiPodrzedneFst = m_ForestDB.F_pobierzCennikiPodrzedne(idCennika.Value, out wynik);
                        if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                        {
                            log.Error($"pobieranie cennikow podrzednych {Global.ApplicationName}: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                            if (raport != null)
                            {
                                raport.Cenniki = SyncStatusEnum.Blad;
                                raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację cenników";
                                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                            }
                            return;
                        }

                        // The second output holds the local lists whose data differs; it is stored
                        // in cennikiPodrzedneDoUsuniecia and passed to
                        // F_aktualizujCennikiPodrzedne below.
                        F_porownajPromocje(cennikGlowny, promocje, cennikiPodrzedneFst, out cennikiPodrzedneDoWstawienia, out cennikiPodrzedneDoUsuniecia,
                            out promocjeDoUsuniecia);

                        if (cennikiPodrzedneDoWstawienia.Count > 0)
                        {
                            // New subordinate lists get the main list's currency and are recorded
                            // under the ordering user's id, or 0 without a report.
                            m_ForestDB.F_wstawCennikiPodrzedne(cennikiPodrzedneDoWstawienia, cennikGlowny.Waluta, raport?.Zlecajacy.Id ?? 0, out wynik);
                            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                            {
                                log.Error($"wstawianie cennnikow podrzednych + wstawianie ich cen: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                                raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "- błędy podczas wstawiania cenników promocyjnych.";
                                wynikFlagaCeny = false;
                            }
                        }

                        if (cennikiPodrzedneDoUsuniecia.Count > 0)
                        {
                            m_ForestDB.F_aktualizujCennikiPodrzedne(cennikiPodrzedneDoUsuniecia, cennikGlowny.Waluta, raport?.Zlecajacy.Id ?? 0, out wynik);
                            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                            {
                                log.Error($"akualizacja cennnikow podrzednych + aktualizacja ich cen: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                                raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "- błędy podczas aktualizacji cenników promocyjnych.";
                                wynikFlagaCeny = false;
                            }
                        }

                        if (promocjeDoUsuniecia.Count > 0)
                        {
                            // Only the ids collected by F_porownajPromocje are passed, i.e. local
                            // lists with no matching external promotion.
                            m_ForestDB.F_usunCennikiPodrzedne(promocjeDoUsuniecia, out wynik);
                            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                            {
                                log.Error($"usuwanie cennnikow podrzednych + usuwanie ich cen: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                                raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "- błędy podczas usuwania cenników promocyjnych.";
                                wynikFlagaCeny = false;
                            }
                        }
                    }


                    // Subiekty mają inny numer wersji bazy danych.
                    int wersjaBazyDanych = m_SystemZewnDB.F_wersjaBazyDanych();

                    // Both the Sfera and the non-Sfera case reach this point, so the version check
                    // runs whether or not the old-style sync above ran.
                    bool zgodnaWersjaBazyDanych = false;

                    // && binds tighter than ||, so each threshold applies to its own system kind:
                    // 8200000 for Sfera passes, 150 for any other kind passes, and 140 for a
                    // non-Sfera kind does not.
                    if (wersjaBazyDanych > 8100000 && m_SystemZewnDB.RodzajSystemu == SystemZewnetrzny.Sfera || wersjaBazyDanych > 140 && m_SystemZewnDB.RodzajSystemu != SystemZewnetrzny.Sfera)//sprawdzanie wersji bazy danych subiekta (stare wersje mają inne nr i nie wspierają promocji)
                    {
                        zgodnaWersjaBazyDanych = true;
                    }

                    // pobieranie i synchronizacja promocji jesli ustawiona flaga na nowe promocje w subiekcie i wersja subiekta ma obsługę nowych promocji
                    if (parametrySystemu.ObslugaPromocji == ParametrySystemu.ObslugaPromocjiEnum.Pelna && zgodnaWersjaBazyDanych)
                    {
                        wynik.RodzajBledu = Wynik.TypBledu.Brak;
                        
                        List<Promocja> listaNPZewn = new List<Promocja>();
                        // External promotions still carry external ids; the two calls below
                        // rewrite them in place through ref before any comparison.
                        listaNPZewn = m_SystemZewnDB.F_pobierzDaneNowychPromocji(out wynik);
                        if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                        {
                            log.Error(String.Format("pobieranie promocji systemu zewnętrznego: {0} {1}", wynik.Komunikat, wynik.ZapytanieSQL));
                            raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "- błędy podczas pobierania promocji z systemu zewnętrznego.";
                            wynikFlagaCeny = false;
                            // These early returns set and save the error status themselves,
                            // since the final status update below is skipped.
                            raport.Cenniki = SyncStatusEnum.Blad;
                            m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                            return;
                        }

                        //podmiana id kontrahentów wybranych promocji na id kontrahentów w forest
                        m_ForestDB.PodmienIdKh(out wynik, ref listaNPZewn);
                        if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                        {
                            log.Error(String.Format("pobieranie promocji systemu zewnętrznego: {0} {1}", wynik.Komunikat, wynik.ZapytanieSQL));
                            raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "- błędy podczas podmieniania id kontrahentów.";
                            wynikFlagaCeny = false;
                            raport.Cenniki = SyncStatusEnum.Blad;
                            m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                            return;
                        }

                        //podmiana id cennikow wybranych promocji
                        m_ForestDB.PodmienIdCennikow(out wynik, ref listaNPZewn, m_SystemZewnDB is GtNavireoDbHandler);
                        if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                        {
                            log.Error(String.Format("pobieranie promocji systemu zewnętrznego: {0} {1}", wynik.Komunikat, wynik.ZapytanieSQL));
                            raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "- błędy podczas podmieniania id cenników.";
                            wynikFlagaCeny = false;
                            raport.Cenniki = SyncStatusEnum.Blad;
                            m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                            return;
                        }

                        

                        //pobranie promocji z forest i porównanie ich
                        List<Promocja> listaNPForest = new List<Promocja>();
                        // A failure here is only recorded; the comparison still runs with whatever
                        // list the call returned.
                        listaNPForest = m_ForestDB.F_pobierzDaneNowychPromocji(out wynik);
                        if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                        {
                            log.Error(String.Format("pobieranie promocji systemu sprint: {0} {1}", wynik.Komunikat, wynik.ZapytanieSQL));
                            raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "- błędy podczas pobierania promocji.";
                            wynikFlagaCeny = false;
                        }

                        List<Promocja> NPDoAktual;
                        List<Promocja> NPDoUsun;
                        List<Promocja> NPDoWstaw;
                        // Promotions are matched by Id, which after the remapping above refers to
                        // the same promotion on both sides.
                        F_porownajNowePromocje(listaNPZewn, listaNPForest, out NPDoAktual, out NPDoUsun, out NPDoWstaw);
                        
                        //wstawienie promocji
                        if (NPDoWstaw.Count > 0)
                        {
                            // Writes run in the order insert, delete, update; each failure is
                            // appended to the report and the next step still runs.
                            m_ForestDB.F_wstawNowePromocje(NPDoWstaw, out wynik);
                            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                            {
                               raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "- błędy podczas wstawiania nowych promocji.";
                               log.Error($"wstawianie nowych promocji: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                               wynikFlagaCeny = false;
                            }
                        }

                        //usunięcie promocji
                        if (NPDoUsun.Count > 0)
                        {
                            m_ForestDB.F_usunNowePromocje(NPDoUsun, out wynik);
                            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                            {
                                raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "- błędy podczas usuwania nowych promocji.";
                                log.Error($"usuwanie nowych promocji: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                                wynikFlagaCeny = false;
                            }
                        }

                        //aktualizacja promocji
                        if (NPDoAktual.Count > 0)
                        {
                            m_ForestDB.F_aktualizujNowePromocje(NPDoAktual, out wynik);
                            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                            {
                                raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "- błędy podczas aktualizacji nowych promocji.";
                                log.Error("aktualizowanie nowych promocji: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                                wynikFlagaCeny = false;
                            }

                            // Runs after the update for the same promotions, and going by its
                            // error message it inserts the products and contractors attached to
                            // them.
                            m_ForestDB.F_AktualizujWstawNowePromocje(NPDoAktual, out wynik);
                            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                            {
                                raport.CennikiInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + "- błędy podczas aktualizacji nowych promocji- wstawiania towarów i kontrahentów.";
                                log.Error($"aktualizowanie nowych promocji - wstawianie towarów i kontrahentów: {wynik.Komunikat} {wynik.ZapytanieSQL}");
                                wynikFlagaCeny = false;
                            }
                        }
                    }
                }

                // Reached only when no step returned early: Sukces if every write and clearing
                // step succeeded, otherwise Blad with the collected messages in CennikiInfo.
                if (raport != null)
                {
                    if (wynikFlagaCeny) raport.Cenniki = SyncStatusEnum.Sukces;
                    else raport.Cenniki = SyncStatusEnum.Blad;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
            }
            catch (Exception ex)
            {
                // The error goes to two logs: log keeps the full exception, while Log.Dopisz
                // receives only the message text.
                log.Error("synchronizacja cennikow ", ex);
                Log.Dopisz("Wystąpił błąd: " + ex.Message);
                // With a report the exception is recorded and swallowed; without one it is
                // rethrown so the caller still learns of the failure.
                if (raport != null)
                {
                    raport.Cenniki = SyncStatusEnum.Blad;
                    raport.CennikiInfo += ex.Message;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// Diffs external and local new promotions by Id. Example: external ids {1,2,4} and local
        /// ids {1,2,3} give an insert of 4, a delete of 3, and 1 or 2 in the update list only if
        /// Equals reports a difference.
        /// </summary>
        private void F_porownajNowePromocje(List<Promocja> listaNPZewn, List<Promocja> listaNPForest, out List<Promocja> NPDoAktual, out List<Promocja> NPDoUsun, out List<Promocja> NPDoWstaw)
        {
            NPDoAktual = new List<Promocja>();
            NPDoWstaw = new List<Promocja>();

            // Starts as a copy of all local promotions; each one matched by an external promotion
            // is taken out, so only unmatched local promotions remain to be deleted.
            NPDoUsun = new List<Promocja>(listaNPForest);

            foreach (Promocja prZewn in listaNPZewn)
            {
                //sprawdzenie czy promocja z subiekta zewnętrznego znajduje sie juz w forest
                Promocja promocjaForest = listaNPForest.Find(p => p.Id == prZewn.Id);
                //jeśli promocja jest w forest
                if (promocjaForest != null)
                {
                    //usunięcie promocji z listy promocji do usunięcia
                    NPDoUsun.RemoveAll(p => p.Id == prZewn.Id);

                    //sprawdzenie czy promocja z zewn jest taka sama jak w forest
                    //jeśli nie, dodaj promocje do aktualizacji
                    if (!(prZewn.Equals(promocjaForest)))
                        NPDoAktual.Add(prZewn);
                }
                else //jeśli promocja nie istnieje w Forest
                {
                    //dodanie do listy promocji do wstawienia
                    NPDoWstaw.Add(prZewn);
                }
            }
        }

        /// <summary>
        /// Diffs prices by int key. Example: local keys {1,2,3}, external keys {2,3,4,5}, product
        /// ids {1,2,3,4} give insert 4, compare 2 and 3, skip 5 as an unknown product, and delete
        /// 1.
        /// </summary>
        private void F_porownajCeny(Dictionary<int, Cena> listaCenForest, Dictionary<int, Cena> listaCenSysZewn, List<int> listaIdTowarow, out List<Cena> listaDoWstawienia, out List<Cena> listaDoAktualizacji, out List<int> listaDoUsuniecia)
        {
            listaDoAktualizacji = new List<Cena>();
            listaDoWstawienia = new List<Cena>();
            // Every local key starts as a deletion candidate; keys matched by an external price
            // for a known product are removed. Local keys whose product is missing from
            // listaIdTowarow are never matched, so they stay in the delete list.
            listaDoUsuniecia = new List<int>(listaCenForest.Keys);

            foreach (KeyValuePair<int, Cena> kvp in listaCenSysZewn)
            {
                // External prices for ids not in the local product list are ignored completely,
                // neither inserted nor updated.
                if (listaIdTowarow.Contains(kvp.Key))
                {
                    if (listaCenForest.ContainsKey(kvp.Key))
                    {
                        // The external Cena is queued for update whenever the != test between it
                        // and the local Cena is true; matched keys leave the delete list even when
                        // unchanged.
                        if (kvp.Value != listaCenForest[kvp.Key])
                        {
                            listaDoAktualizacji.Add(kvp.Value);
                        }
                        listaDoUsuniecia.Remove(kvp.Key);
                    }
                    else
                    {
                        listaDoWstawienia.Add(kvp.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Diffs external subordinate price lists (promocje) against local ones
        /// (cennikiPodrzedneFst) using czyZPromocji for matching and czyZmiana for detecting
        /// changes.
        /// </summary>
        private void F_porownajPromocje(Cennik nadrzedny, List<Cennik> promocje, List<Cennik> cennikiPodrzedneFst, out List<Cennik> listaDoWstawienia, out List<Cennik> listaDoAktualizacji, out List<int> listaDoUsuniecia)
        {
            listaDoAktualizacji = new List<Cennik>();
            listaDoWstawienia = new List<Cennik>();

            //Wszystkie cenniki podrzędne są oznaczone do usunięcia, a potem usuwane z listy do usunięcia, jeśli pasują
            listaDoUsuniecia = new List<int>();
            foreach (Cennik c in cennikiPodrzedneFst)
            {
                listaDoUsuniecia.Add(c.Id);
            }

            foreach (Cennik cennik in promocje)
            {
                //szukanie czy cennik podrzędny istnieje w forest
                bool znaleziono = false;
                // The loop stops at the first local list that matches, so each external promotion
                // pairs with at most one local list.
                for (int i = 0; i < cennikiPodrzedneFst.Count && !znaleziono; i++)
                {
                    if (cennikiPodrzedneFst[i].czyZPromocji(cennik))
                    {
                        znaleziono = true;
                        //modyfikuj cennik jeśli dane się nie zgadzają
                        if (cennikiPodrzedneFst[i].czyZmiana(cennik))
                        {
                            // The local Cennik object is queued for update, not the external one.
                            listaDoAktualizacji.Add(cennikiPodrzedneFst[i]);
                        }
                        listaDoUsuniecia.Remove(cennikiPodrzedneFst[i].Id);
                    }
                }

                //jeśli podrzedny cennik nie istnieje w Forest
                if (!znaleziono)
                {
                    // Unmatched external promotions become new Cennik objects built from the
                    // promotion and the main list passed as nadrzedny.
                    Cennik cen = new Cennik(cennik, nadrzedny);
                    listaDoWstawienia.Add(cen);
                }
            }
        }
        #endregion
    }
}
