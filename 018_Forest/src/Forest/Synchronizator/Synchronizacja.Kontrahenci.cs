/*
 * Moves contractor (Podmiot) data and documents from the local database (m_ForestDB) into an
 * external system, reached through the m_sfera session object, while m_SystemZewnDB answers
 * lookups on that system's side. F_LogujDoSfery opens the session, can lock a warehouse for this
 * shop and sets the shared m_SferaZalogowana flag. F_WylogujZeSfery unregisters, closes the
 * session and clears the flag, so paths that need the session log in first and log out afterwards.
 * F_aktualizujKontrahentow and F_eksportujKontrahentow share one shape: load the pending
 * contractors, log in only if there are any, and handle each one with its own report entry. They
 * then log out and fold the outcome into the SyncRaport status and a returned message string,
 * which takes the errors when no report is passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Common;
using Forest.Licencje;
using Forest.Synchronizacja.Wspolne;

using ZenleZa.Mox.Core;
using log4net;

namespace Forest.Synchronizator
{
    public partial class Synchronizacja
    {
        /// <summary>
        /// loguje do sfery syste zewnetrzny, jesli przeszla synchronizacja, loguje do przejetego magazynu w sferze
        /// </summary>
        public void F_LogujDoSfery ( int? userId, int? magazyn, string haslo = null)
        {
            // jesli zalogowano pomin
            if (m_SferaZalogowana )
            {
                // The flag is set only at the end of a successful login and cleared by
                // F_WylogujZeSfery. A second call while a session is open therefore does nothing,
                // and the magazyn it passes is ignored.
                return;
            }

            // pobierz sklep
            Common.DB.Wynik wynikFunkcji;
            // Item1 of the shop tuple is the shop text that is later compared with the stored one.
            // Item2 is the Guid used as the key when locking, looking up and registering the
            // warehouse.
            Tuple<string,Guid> tupPobranySklep = m_ForestDB.F_zwrocGuidSklepu();
            if (tupPobranySklep == null) // brak ID sklepu
            {
                // Without a shop Guid no login is attempted. The exception reaches the caller, and
                // in the contractor methods it lands in the generic catch and is reported as a
                // login problem.
                throw new InvalidOperationException ("Nie ustawiono identyfikatora sklepu - synchronizacja nie jest możliwa");
            }
            // pobierz adres sklepu
            Obiekty.Adres adrSklep = m_ForestDB.F_pobierzDaneAdresu(1, out wynikFunkcji);
            // The shop address is the address record with id 1. Any error kind other than Brak in
            // the filled Wynik stops the login before the external system is touched.
            if (wynikFunkcji.RodzajBledu != Common.DB.Wynik.TypBledu.Brak)
            {
                log.Error ("pobieranie adresu sklepu " + Global.ApplicationName + ": " + wynikFunkcji.Komunikat + " " + wynikFunkcji.ZapytanieSQL);
                // The thrown message joins the error text with the SQL text from the Wynik, the
                // same text that was logged.
                throw new Exception (wynikFunkcji.Komunikat + " " + wynikFunkcji.ZapytanieSQL);
            }

            // pobierz aktualnie zalogowanego pracownika
            Uzytkownik user = m_SystemZewnDB.F_pobierzDaneUzytkownika(userId, out wynikFunkcji);
            // userId may be null, because the NIP check and the paths without a report pass null.
            // Only the error kind of the result is checked here; what is returned for null is
            // decided by F_pobierzDaneUzytkownika.
            if (wynikFunkcji.RodzajBledu != Common.DB.Wynik.TypBledu.Brak) 
            {
                log.Error ("pobieranie danych uzytkownika: " + wynikFunkcji.Komunikat + " " + wynikFunkcji.ZapytanieSQL);
                throw new Exception (wynikFunkcji.Komunikat + " " + wynikFunkcji.ZapytanieSQL);
            }

            // zaloguj do Sfery
            SystemZewnetrznyUstawienia SferaSettings = m_SystemZewnDB.Settings;

            // An explicit haslo overrides the stored HasloSzefa; the export path passes
            // raport.ZlecajacyHaslo here. The password is used only in the branch for
            // implementations other than GtNavireoSferaApi.
            if (haslo == null)
                haslo = SferaSettings.HasloSzefa;

            // The two calls differ only in the user fields. GtNavireoSferaApi receives first name,
            // surname and the user's stored password; any other implementation gets an empty first
            // field, the login and haslo. Connection settings, user id, the Windows-authentication
            // flag converted to 0 or 1, and magazyn are passed the same way in both.
            if ( m_sfera is Forest.Synchronizator.Sfera.GtNavireoSferaApi )
            {
                m_sfera.Loguj(SferaSettings.Serwer, SferaSettings.Uzytkownik, SferaSettings.Haslo, SferaSettings.Baza
                    , user.Imie, user.Nazwisko, user.Haslo, user.Id, Convert.ToInt32(SferaSettings.AutentykacjaWindows), magazyn);
            }
            else
            {
                m_sfera.Loguj(SferaSettings.Serwer, SferaSettings.Uzytkownik, SferaSettings.Haslo, SferaSettings.Baza
                    , string.Empty, user.Login, haslo, user.Id, Convert.ToInt32(SferaSettings.AutentykacjaWindows), magazyn);
            }

            // ustaw magazyn sfery jako zdalny
            if (magazyn != null)
            {
                // pobierz aktualne ustawienia synchronizacji
                m_ForestDB.F_pobierzUstawieniaSynchro(SyncDefinicja.ZwrocInstancje(), out wynikFunkcji);

                // F_pobierzUstawieniaSynchro refreshes the shared SyncDefinicja instance just
                // before WylacznoscMagazynu is read, so the exclusivity decision uses freshly
                // loaded settings.
                if (SyncDefinicja.ZwrocInstancje().WylacznoscMagazynu)
                {
                    // With exclusivity on, a warehouse already claimed by a different shop Guid
                    // stops the login with an exception. This happens before anything is unlocked
                    // or locked, and the flag stays false.
                    bool isFree = m_SystemZewnDB.CzyMoznaZablokowacMagazyn(magazyn.Value, tupPobranySklep.Item2);
                    if (!isFree)
                    {
                        throw new Exception("Nie można zablokować danego magazynu w systemie zewnętrznym ponieważ został on już zajęty przez inny sklep.");
                    }
                }

                // Reads the warehouse this shop Guid has taken over so far, together with the shop
                // text and address stored with it. Item1 null means no warehouse is recorded.
                Tuple<int?, string, string> idMagazynuDotychczasowego = m_SystemZewnDB.PobierzIdPrzejetegoMagazynu(tupPobranySklep.Item2);
                int? idPrzejetyMagazyn = idMagazynuDotychczasowego.Item1;
                string sklepDotychczasowyZalogowany = idMagazynuDotychczasowego.Item2;
                string adresDotychczasowyZalogowany = idMagazynuDotychczasowego.Item3;
                // A null or empty shop text and a missing address both become empty strings, so
                // the Equals calls below run on non-null current values.
                string sklepAktualnyZalogowany = string.IsNullOrEmpty(tupPobranySklep.Item1) ? string.Empty : tupPobranySklep.Item1;
                string adresAktualnyZalogowany = adrSklep != null ? adrSklep.AdresSformatowany : string.Empty;
                bool zapiszWybranyMagazyn = false;

                if (idPrzejetyMagazyn != null)
                {
                    // Any difference in warehouse id, shop text or address triggers a re-lock. For
                    // example, stored warehouse 3 with magazyn 5, or warehouse 5 in both with a
                    // changed formatted address, both unlock and lock again. When all three match,
                    // the existing lock stays as it is.
                    if (idPrzejetyMagazyn != magazyn.Value || !sklepAktualnyZalogowany.Equals(sklepDotychczasowyZalogowany) || !adresAktualnyZalogowany.Equals(adresDotychczasowyZalogowany))
                    {
                        // Unlocks the recorded id, which equals magazyn when only the shop text or
                        // address changed. The lock below then writes the current values.
                        m_sfera.OdblokujMagazyn(idPrzejetyMagazyn.Value);
                        zapiszWybranyMagazyn = true;
                    }
                }
                // jesli nie ma dotychczasowego magazynu lub ktorys z dotychczasowych danych roznymi sie od tych aktualnych to ustaw nowy
                if ((idPrzejetyMagazyn == null) || zapiszWybranyMagazyn)
                {
                    // Runs when nothing was recorded or the recorded data differed. It stores the
                    // shop Guid, shop text and address, which the next login compares against.
                    m_sfera.ZablokujMagazyn(magazyn.Value, tupPobranySklep.Item2, sklepAktualnyZalogowany, adresAktualnyZalogowany);
                }

                // przed Rynkologiem Forest Online nie trzeba rejestrowac sie
                if (m_SystemZewnDB.RodzajSystemu != Forest.Common.SystemZewnetrzny.RynkologForestOnline)
                {                  
                    // zarejestruj w Sferze, zeby kolejki GT nie blokowaly komunikacji
                    m_sfera.Zarejestruj(tupPobranySklep.Item2);
                }
            }
      
            // Set only after every step above succeeded. An exception anywhere leaves it false, so
            // the next call repeats the whole login, including the warehouse steps.
            m_SferaZalogowana = true;
        } // F_LogujDoSfery

        /// <summary>
        /// With zLogowaniem true the method opens its own session as the default user, with no user
        /// id and no warehouse, and closes it after the lookup. With false it uses whatever session
        /// the caller has already opened.
        /// </summary>
        public bool F_CzyIstniejeNIP(string NIP, bool zLogowaniem)
        {
            if (zLogowaniem)
            {
                try
                {
                    F_LogujDoSfery(null, null);
                }
                catch (COMException e)
                {
                    log.Error("problem z logowaniem do sfery", e);

                    // COM errors are turned into readable text by
                    // GtNavireoSferaApi.TlumaczCOMException, and the new Exception carries only
                    // that text.
                    throw new Exception(Forest.Synchronizator.Sfera.GtNavireoSferaApi.TlumaczCOMException(e));
                }
                catch (Exception e)
                {
                    log.Error("problem z logowaniem do sfery", e);

                    // Other login failures get a fixed explanatory prefix followed by the original
                    // message.
                    throw new Exception("Nie udało się zalogować do sfery (możliwe, że wszystkie stanowiska Subiekta zostały zużyte lub wersja bazy danych jest inna niż wersja Subiekta). " + e.Message);
                }
            }

            // The answer comes from the external system through m_sfera, so a session must be open
            // at this point.
            bool wynik = m_sfera.SprawdzCzyIstniejeNIP(NIP);

            if (zLogowaniem)
            {
                // Logs out only when this call logged in, so a session the caller opened survives
                // the check.
                F_WylogujZeSfery();
            }

            return wynik;
        }

        /// <summary>
        /// Check-only overload that never logs in or out; the caller must have called
        /// F_LogujDoSfery first.
        /// </summary>
        public bool F_CzyIstniejeNIP(string NIP)
        {
            return F_CzyIstniejeNIP(NIP, false);
        }
        
        /// <summary>
        /// wylogowuje ze sfery monitor
        /// </summary>
        public void F_WylogujZeSfery()
        {
            try
            {
                // Unregistering is best effort and its failure is only logged, so Zamknij still
                // runs. If Zamknij itself throws, the exception propagates and m_SferaZalogowana
                // keeps its value.
                m_sfera.Wyrejestruj();
            }
            catch (Exception e)
            {
                log.Error("Błąd podczas wylogowywania ze sfery:", e);
            }

            m_sfera.Zamknij();
            m_SferaZalogowana = false;
        } // F_WylogujZeSfery



        /// <summary>
        /// aktualizuje wyeksportowane podmioty w gt, wzgledem id synchro i modyfikuje syncraport
        /// </summary>
        public void F_aktualizujKontrahentow(SyncRaport raport, out string raportString)
        {
            // wynik records whether an earlier stage had already set Kontrahenci to Error. It is
            // combined into the final status, so success in this method cannot turn an earlier
            // failure in the same report into Success.
            bool wynik = true;
            if (raport != null)
            {
                wynik = raport.Kontrahenci != SyncStatusEnum.Error;
                raport.Kontrahenci = SyncStatusEnum.Running;
            }

            raportString = String.Empty;
            StringBuilder sbKomunikat = new StringBuilder();

            Wynik wynikFunkcji;
            // Contractors to update come from the PodmiotyDoAktualizacji query, keyed by external
            // id. Only the dictionary values are kept, and they are processed in the dictionary's
            // enumeration order.
            List<Podmiot> lpodmioty = new List<Podmiot>(m_ForestDB.F_pobierzDanePodmiotow("PodmiotyDoAktualizacji", KluczEnum.IdZewn, out wynikFunkcji).Values);
            // A load failure stops the method before any login. With a report, the status is set
            // to Error, the text is appended and the report is saved; the same text is returned
            // through raportString either way.
            if (wynikFunkcji.RodzajBledu != Common.DB.Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie danych podmitow do aktualizacji w GT " + Global.ApplicationName + ": " + wynikFunkcji.Komunikat + " " + wynikFunkcji.ZapytanieSQL);
                if (raport != null)
                {
                    raport.Kontrahenci = SyncStatusEnum.Error;
                    raport.KontrahenciInfo += "błędy podczas pobierania kontrahentów do aktualizacji - przerwano. " + wynikFunkcji.Komunikat;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }

                sbKomunikat.Append("błędy podczas pobierania kontrahentów do aktualizacji - przerwano. " + wynikFunkcji.Komunikat);
                raportString = sbKomunikat.ToString();
                return;
            }

            bool pomyslnyeksport = true;

            // With an empty list no session is opened. The summary below then gives Success unless
            // Kontrahenci was already Error on entry.
            if (lpodmioty.Count > 0)
            {
                // zaloguj do sfery
                try
                {
                    // With a report, the login uses the requester's external id and the stored
                    // HasloSzefa; without one, the default user. No warehouse is passed, so no
                    // locking happens on this path.
                    if (raport != null)
                         F_LogujDoSfery(raport.Zlecajacy.IdZewn, null);
                    else
                         F_LogujDoSfery(null, null);
                }
                catch (COMException e)
                {
                    log.Error("problem z logowaniem do sfery (eksport kontrahentow) ", e);

                    if (raport != null)
                    {
                        // The single COM error code compared below gets a fixed message that the
                        // database structure does not match the software version. Any other COM
                        // error carries its own message.
                        raport.Kontrahenci = SyncStatusEnum.Error;
                        // nieprałwidłowa weersja bazy danych
                        if (e.ErrorCode == -2147216598)
                        {
                            raport.KontrahenciInfo += "Problem z logowaniem do Sfery - przerwano. " +
                                "Nieprawidłowa struktura bazy danych Subiekta GT. Wersja bazy danych musi być zgodna z wersją oprogramowania.";
                        }
                        else
                        {
                            raport.KontrahenciInfo += "problem z logowaniem do Sfery - przerwano. " + e.Message;
                        }

                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }

                    // nieprałwidłowa weersja bazy danych
                    if (e.ErrorCode == -2147216598)
                    {
                        sbKomunikat.Append("Problem z logowaniem do Sfery - przerwano. " + "Nieprawidłowa struktura bazy danych Subiekta GT. Wersja bazy danych musi być zgodna z wersją oprogramowania.");
                    }
                    else
                    {
                        sbKomunikat.Append("problem z logowaniem do Sfery - przerwano. " + e.Message);
                    }
                    raportString = sbKomunikat.ToString();
                    // Login failures return before the try/finally below, so F_WylogujZeSfery is
                    // not called on these paths.
                    return;
                }
                catch (UnauthorizedAccessException e)
                {
                    log.Error("aktualizacja kontrahentów ", e);

                    if (raport != null)
                    {
                        raport.Kontrahenci = SyncStatusEnum.Error;
                        // Unlike the other branches, this one replaces KontrahenciInfo rather than
                        // appending to it. The new text is unauthorizedExceptionMessage formatted
                        // with the exception message.
                        raport.KontrahenciInfo = string.Format(unauthorizedExceptionMessage, e.Message);
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }

                    sbKomunikat.Append("Problem z logowaniem do Sfery - brak uprawnień");
                    raportString = sbKomunikat.ToString();

                    return;
                }
                catch (Exception e)
                {
                    log.Error("problem z logowaniem do sfery (eksport kontrahentow) ", e);

                    if (raport != null)
                    {
                        raport.Kontrahenci = SyncStatusEnum.Error;
                        raport.KontrahenciInfo += "problem z logowaniem do Sfery - przerwano. " + e.Message;
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }

                    sbKomunikat.Append("problem z logowaniem do Sfery - przerwano " + e.Message);
                    raportString = sbKomunikat.ToString();
                    return;
                }

                // eksport kontrahentow
                //============================================================

                try
                {

                    //spr. czy prod. z Nip zablokowanym
                    bool kontrolaNIP = false;
                    try
                    {
                        // This read sits inside the try whose finally logs out, so returning here
                        // after a failure still closes the session.
                        kontrolaNIP = m_SystemZewnDB.KontrolaNIP();
                    }
                    catch (Exception e)
                    {
                        log.Error("problem z pobieraniem parametrów kontroli NIP", e);

                        if (raport != null)
                        {
                            raport.Kontrahenci = SyncStatusEnum.Error;
                            raport.KontrahenciInfo += "Problem z pobieraniem parametrów kontroli NIP - przerwano. " + e.Message;
                            m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                        }

                        sbKomunikat.Append("Problem z pobieraniem parametrów kontroli NIP - przerwano " + e.Message);
                        raportString = sbKomunikat.ToString();
                        return;
                    }

                    // The licence check for NumerWersji.Id_Wersja_1_09 is done once per run. The
                    // result goes to every F_aktualizujKhWGT call, and when it is false its
                    // message is attached to each successful entry.
                    bool czyPosiadaUprawnieniaDoKodyKontrahentow = Licencje.DostawcaManageraLicencji.ManagerLicencji.CzyPosiadaUprawnieniaDoWersji(m_ForestDB.Settings.ConnectionString, NumerWersji.Id_Wersja_1_09);
                    string komunikatNieMaUprawnienZGT = Licencje.DostawcaManageraLicencji.ManagerLicencji.BrakUprawnienDoWersjiKomunikat(m_ForestDB.Settings.ConnectionString, NumerWersji.Id_Wersja_1_09, "synchronizacji kodu karty kontrahenta", true);

                    // dla kazdego podmiotu
                    for (int i = 0; i < lpodmioty.Count; ++i)
                    {
                        // pobierz podmiot do synchronizacji
                        Podmiot podm = lpodmioty[i];


                        // Each contractor gets its own report entry of type Aktualizacja. It is
                        // saved as Running before the update and rewritten as Success or Error
                        // afterwards.
                        SyncRaport_Kontrahent_Wpis raportKontrahentWpis = null;
                        if (raport != null)
                        {
                            // Utworz wpis do raportu
                            raportKontrahentWpis = new
                                   SyncRaport_Kontrahent_Wpis(raport.Id, null, podm.Akronim, podm.Nazwa, podm.Symbol,
                                        SyncRaport_Kontrahent_Wpis.KontrahentSyncEnum.Aktualizacja, SyncStatusEnum.Running, null);
                            m_ForestDB.SyncRaport_Kontrahent_NowyWpis(raportKontrahentWpis);
                        }


                        try
                        {
                            // aktualizuj podmiot w gt
                            F_aktualizujKhWGT(podm, czyPosiadaUprawnieniaDoKodyKontrahentow);
                            if (raport != null)
                            {
                                raportKontrahentWpis.Status = SyncStatusEnum.Success;

                                // PodmiotFstId is filled from IdZewn only when IdZewn has a value;
                                // otherwise the entry keeps what it was created with.
                                if (podm.IdZewn.HasValue)
                                    raportKontrahentWpis.PodmiotFstId = podm.IdZewn.Value;

                                // A missing licence does not fail the entry: it stays Success and
                                // carries the licence message in Blad.
                                if(!czyPosiadaUprawnieniaDoKodyKontrahentow)
                                {
                                    raportKontrahentWpis.Blad = komunikatNieMaUprawnienZGT;
                                }

                                m_ForestDB.SyncRaport_Kontrahent_PoprawWpis(raportKontrahentWpis);
                            }
                        }
                        catch (COMException e)
                        {
                            // One contractor's failure is recorded and the loop goes on, with
                            // pomyslnyeksport false so the final status becomes Error. With a
                            // report, the translated text goes to KontrahenciInfo and the entry;
                            // without one, it goes to the returned string.
                            string errString = Forest.Synchronizator.Sfera.GtNavireoSferaApi.TlumaczCOMException(e);

                            // dla report service'u
                            log.Error("aktualizacja kontrahenta ", e);

                            pomyslnyeksport = false;
                            if (raport != null)
                            {
                                pomyslnyeksport = false;
                                raport.KontrahenciInfo += errString + " ";
                            }
                            else
                            {
                                sbKomunikat.Append(errString + " ");
                            }

                            if (raport != null)
                            {
                                raportKontrahentWpis.Status = SyncStatusEnum.Error;
                                raportKontrahentWpis.Blad = errString;
                                m_ForestDB.SyncRaport_Kontrahent_PoprawWpis(raportKontrahentWpis);
                            }
                        }
                        catch (Exception e)
                        {
                            // dla report service'u
                            pomyslnyeksport = false;
                            // Non-COM errors are routed the same way, using the raw exception
                            // message.
                            if (raport != null)
                            {
                                pomyslnyeksport = false;
                                // dodawaj do raportu komunikaty o bledach
                                raport.KontrahenciInfo += e.Message + " ";
                            }
                            else
                            {
                                // dodawaj do komunikatu bledu o bledzie przy aktualizacji
                                sbKomunikat.Append(e.Message + " ");
                            }

                            if (raport != null)
                            {
                                raportKontrahentWpis.Status = SyncStatusEnum.Error;
                                raportKontrahentWpis.Blad = e.Message;
                                m_ForestDB.SyncRaport_Kontrahent_PoprawWpis(raportKontrahentWpis);
                            }
                        }

                    } // for podmioty

                } // try
                finally
                {
                    // bez wzgl na wynik eksportu, zamknij COM
                    F_WylogujZeSfery();
                }

            } // if podmioty.count > 0


            // podsumownaie
            //============================================================

            if (raport != null)
            {
                // The final status is Success only if no contractor failed here and Kontrahenci
                // was not already Error on entry. For example, an earlier Error followed by all
                // updates succeeding still ends as Error.
                if (pomyslnyeksport && wynik)
                {
                    raport.Kontrahenci = SyncStatusEnum.Success;
                }
                else
                {
                    raport.Kontrahenci = SyncStatusEnum.Error;
                }

                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
            }

            // The returned string holds only text appended to sbKomunikat. With a report,
            // per-contractor errors go to KontrahenciInfo instead, so the string can be empty
            // while the status is Error.
            raportString = sbKomunikat.ToString();

        } // F_aktualizujKontrahentow

        /// <summary>
        /// wyeksportuj kontrahentow do GT i modyfikuje syncraport
        /// </summary>
        public void F_eksportujKontrahentow(SyncRaport raport, out string raportString)
        {
            // Same entry logic as the update: remember a prior Error, then mark the stage Running.
            bool wynik = true;
            if (raport != null )
            {
                wynik = raport.Kontrahenci != SyncStatusEnum.Error;
                raport.Kontrahenci = SyncStatusEnum.Running;
            }

            raportString = String.Empty;
            StringBuilder sbKomunikat = new StringBuilder();

            List<Podmiot> lpodmioty; // Podmiot
            Dictionary<int, Podmiot> podmDict; // id zewn -> Podmiot
            // Both maps are keyed by local Podmiot.Id. They collect results during the loop and
            // are written to the local database only after logout.
            Dictionary<int, int?> podmAktualizowaneId = new Dictionary<int, int?>(); // id forest -> id gt
            Dictionary<int, string> podmAktualizowaneSymbol = new Dictionary<int, string>(); // id forest -> symbol gt

            // pobierz podmioty do synchronizacji
            Wynik wynikFunkcji;
            // Export candidates come from PodmiotyDoEksportu, keyed by local id.
            podmDict = m_ForestDB.F_pobierzDanePodmiotow("PodmiotyDoEksportu", KluczEnum.IdFst, out wynikFunkcji);
            if (wynikFunkcji.RodzajBledu != Common.DB.Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie danych podmitow do eksportu " + Global.ApplicationName + ": " + wynikFunkcji.Komunikat + " " + wynikFunkcji.ZapytanieSQL);
                if (raport != null)
                {
                    raport.Kontrahenci = SyncStatusEnum.Error;
                    raport.KontrahenciInfo += "błędy podczas pobierania kontrahentów do eksportu - przerwano. " + wynikFunkcji.Komunikat;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
                sbKomunikat.Append("błędy podczas pobierania kontrahentów do eksportu - przerwano. " + wynikFunkcji.Komunikat);
                raportString = sbKomunikat.ToString();
                return;
            }
            // Only the values are iterated, and the dictionary itself is not used again.
            lpodmioty = new List<Podmiot>(podmDict.Values);

            bool pomyslnyeksport = true;

            if (lpodmioty.Count > 0)
            {
                // zaloguj do sfery
                try
                {
                    // Unlike the update, the export login passes the requester's password from the
                    // report. It replaces HasloSzefa in the login for implementations other than
                    // GtNavireoSferaApi.
                    if (raport != null)
                        F_LogujDoSfery(raport.Zlecajacy.IdZewn, null, raport.ZlecajacyHaslo);
                    else
                        F_LogujDoSfery(null, null);
                }
                catch (COMException e)
                {
                    log.Error("problem z logowaniem do sfery (eksport kontrahentow) ", e);

                    if (raport != null)
                    {
                        raport.Kontrahenci = SyncStatusEnum.Error;
                        // nieprałwidłowa weersja bazy danych
                        if (e.ErrorCode == -2147216598)
                        {
                            raport.KontrahenciInfo += "Problem z logowaniem do Sfery - przerwano. " +
                                "Nieprawidłowa struktura bazy danych Subiekta GT. Wersja bazy danych musi być zgodna z wersją oprogramowania.";
                        }
                        else
                        {
                            raport.KontrahenciInfo += "problem z logowaniem do Sfery - przerwano. " + e.Message;
                        }
                        
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }

                    // nieprałwidłowa weersja bazy danych
                    if (e.ErrorCode == -2147216598)
                    {
                        sbKomunikat.Append("Problem z logowaniem do Sfery - przerwano. " + "Nieprawidłowa struktura bazy danych Subiekta GT. Wersja bazy danych musi być zgodna z wersją oprogramowania.");
                    }
                    else
                    {
                        sbKomunikat.Append("problem z logowaniem do Sfery - przerwano. " + e.Message);
                    }
                    raportString = sbKomunikat.ToString();
                    return;
                }
                catch (UnauthorizedAccessException e)
                {
                    log.Error("aktualizacja kontrahentów ", e);

                    if (raport != null)
                    {
                        raport.Kontrahenci = SyncStatusEnum.Error;
                        raport.KontrahenciInfo = string.Format(unauthorizedExceptionMessage, e.Message);
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }

                    sbKomunikat.Append("Problem z logowaniem do Sfery - brak uprawnień");
                    raportString = sbKomunikat.ToString();

                    return;
                }
                catch (Exception e)
                {
                    log.Error("problem z logowaniem do sfery (eksport kontrahentow) ", e);

                    if (raport != null)
                    {
                        raport.Kontrahenci = SyncStatusEnum.Error;
                        raport.KontrahenciInfo += "problem z logowaniem do Sfery - przerwano. " + e.Message;
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }

                    sbKomunikat.Append("problem z logowaniem do Sfery - przerwano " + e.Message);
                    raportString = sbKomunikat.ToString();
                    return;
                }

                // eksport kontrahentow
                //============================================================

                //spr. czy prod. z Nip zablokowanym
                bool kontrolaNIP = false;

                try
                {
                    // kontrolaNIP decides below whether a contractor whose NIP already exists in
                    // the external system is still exported.
                    kontrolaNIP = m_SystemZewnDB.KontrolaNIP();
                }
                catch (Exception e )
                {
                    log.Error("problem z pobieraniem parametrów kontroli NIP", e);

                    if (raport != null)
                    {
                        raport.Kontrahenci = SyncStatusEnum.Error;
                        raport.KontrahenciInfo += "Problem z pobieraniem parametrów kontroli NIP - przerwano. " + e.Message;
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }

                    sbKomunikat.Append("Problem z pobieraniem parametrów kontroli NIP - przerwano " + e.Message);
                    raportString = sbKomunikat.ToString();
                    return;
                }

                bool czyPosiadaUprawnieniaDoKodyKontrahentow = Forest.Licencje.DostawcaManageraLicencji.ManagerLicencji.CzyPosiadaUprawnieniaDoWersji(m_ForestDB.Settings.ConnectionString, Forest.Licencje.NumerWersji.Id_Wersja_1_09);
                // As in the update, the Id_Wersja_1_09 licence result is fetched once and reused
                // for every contractor.
                string komunikatNieMaUprawnienZGT = Forest.Licencje.DostawcaManageraLicencji.ManagerLicencji.BrakUprawnienDoWersjiKomunikat(m_ForestDB.Settings.ConnectionString, NumerWersji.Id_Wersja_1_09, "synchronizacji kodu karty kontrahenta", true);

                // dla kazdego podmiotu
                for (int i = 0; i < lpodmioty.Count; ++i)
                {
                    // pobierz podmiot do synchronizacji
                    Podmiot podm = lpodmioty[i];

                    // Eksportuj tylko osoby indywidualne
                    if (!podm.Indywidualny)
                    {
                        // Only individual persons are exported. Others get no report entry and
                        // count as neither success nor failure.
                        continue;
                    }

                    SyncRaport_Kontrahent_Wpis raportKontrahentWpis = null;
                    if (raport != null)
                    {

                        // Utworz wpis do raportu
                        raportKontrahentWpis = new
                               SyncRaport_Kontrahent_Wpis(raport.Id, null, podm.Akronim, podm.Nazwa, podm.Symbol,
                                    SyncRaport_Kontrahent_Wpis.KontrahentSyncEnum.Eksport, SyncStatusEnum.Running, null);
                        // The entry is typed Eksport and saved as Running before any lookup, so
                        // its final state depends on which branch below runs.
                        m_ForestDB.SyncRaport_Kontrahent_NowyWpis(raportKontrahentWpis);
                    }


                    // -1 means no external id is known. It stays -1 when the NIP is empty or when
                    // the lookup throws.
                    int idPodm = -1;


                    // sprawdz czy w gt nie ma juz kontrahenta
                    if (podm.NIP != "" && podm.NIP.Length > 0)
                    { // istnieje Nip
                        // Lookup errors, including the ambiguous-match case noted below, are
                        // swallowed. idPodm then stays -1 and the contractor goes on to export.
                        try
                        {
                            // z 'Sfera.pas' - AmbiguousMatch
                            idPodm = m_SystemZewnDB.F_idZewnPodmiotuZNIPem(podm.NIP);
                        }
                        catch (Exception ) { }


                    }

                    // w gt nie ma idPodm lub jest parametr kontroli Nip zablokowany
                    if ((idPodm == -1) || (kontrolaNIP == false))
                    {

                        // zapamietaj symbol podmiotu (moze zostac zmieniony w funkcji eksportu)
                        string oldSymbol = podm.Symbol;

                        // eksportuj
                        try
                        {

                            // eksportuj podmiot
                            idPodm = F_zapiszDoGT(podm, czyPosiadaUprawnieniaDoKodyKontrahentow);

                            // F_zapiszDoGT returns the new external id or -1, and only a real id
                            // is queued for write-back. Passing the symbol through podm lets the
                            // export change podm.Symbol, which is checked next.
                            if (idPodm != -1)
                            {
                                podmAktualizowaneId.Add(podm.Id, idPodm);
                            }

                            // Only a changed symbol is queued, so unchanged symbols are not
                            // rewritten locally.
                            if (podm.Symbol != oldSymbol)
                            {
                                podmAktualizowaneSymbol.Add(podm.Id, podm.Symbol);
                            }


                            if (raport != null)
                            {
                                // The entry records the id returned by the export, even when it is
                                // -1.
                                raportKontrahentWpis.PodmiotFstId = idPodm;
                                raportKontrahentWpis.Status = SyncStatusEnum.Success;
                            
                                if ( !czyPosiadaUprawnieniaDoKodyKontrahentow)
                                {
                                    raportKontrahentWpis.Blad = komunikatNieMaUprawnienZGT;
                                }

                                m_ForestDB.SyncRaport_Kontrahent_PoprawWpis(raportKontrahentWpis);
                            }

                        }
                        catch (COMException e)
                        {
                            pomyslnyeksport = false;
                            // dla report service'u
                            log.Error("eksport kontrahenta ", e);

                            string errString = Forest.Synchronizator.Sfera.GtNavireoSferaApi.TlumaczCOMException(e);

                            pomyslnyeksport = false;
                            // dla report service'u
                            if (raport != null && raportKontrahentWpis != null)
                            {
                                // With both a report and an entry, the translated COM text goes to
                                // KontrahenciInfo and to the entry. Otherwise it goes to the
                                // returned string.
                                raport.KontrahenciInfo += errString + " ";
                                raportKontrahentWpis.Status = SyncStatusEnum.Error;
                                raportKontrahentWpis.Blad = errString;
                                m_ForestDB.SyncRaport_Kontrahent_PoprawWpis(raportKontrahentWpis);
                            }
                            else
                            {
                                sbKomunikat.Append(errString + " ");
                            }
                        }
                        catch (Exception e)
                        {
                            // Non-COM export errors mark the run failed. The raw message goes to
                            // the report or to the returned string, and to the entry when a report
                            // exists.
                            pomyslnyeksport = false;
                            if (raport != null)
                            {
                                pomyslnyeksport = false;
                                raport.KontrahenciInfo += e.Message + " ";
                            }
                            else
                            {
                                sbKomunikat.Append(e.Message + " ");
                            }

                            if (raport != null)
                            {
                                raportKontrahentWpis.Status = SyncStatusEnum.Error;
                                raportKontrahentWpis.Blad = e.Message;
                                m_ForestDB.SyncRaport_Kontrahent_PoprawWpis(raportKontrahentWpis);
                            }
                        }
                    }
                    else // jeste juz wyeksportowany
                    {
                        // Reached only when the NIP lookup found an id and NIP control is on. The
                        // contractor is skipped, the run counts as failed, and its report entry is
                        // not updated here.
                        pomyslnyeksport = false;
                        if (raport != null)
                        {
                            pomyslnyeksport = false;
                            raport.KontrahenciInfo += " w bazie istnieje już kontrahent o takim samym numerze NIP.";
                        }
                        else
                        {
                            sbKomunikat.Append(" w bazie istnieje już kontrahent o takim samym numerze NIP.");
                        }
                    }
                } // for podmioty

                // Every per-contractor exception is caught inside the loop, so this logout runs
                // after a full pass. It runs before the local write-back below.
                F_WylogujZeSfery();

                // aktualizuj id zewn. wyeksportowanych
                m_ForestDB.F_aktualizujIdZewn("IdZewnPodmiotowAktualizuj", podmAktualizowaneId, out wynikFunkcji);
                // The external-id write-back runs even when the map is empty. A failure marks the
                // run failed only when a report exists; otherwise it just adds to the returned
                // text.
                if (wynikFunkcji.RodzajBledu != Common.DB.Wynik.TypBledu.Brak)
                {
                    log.Error("aktualizacja id zewn podmiotow wyeksportowanych: " + wynikFunkcji.Komunikat + " " + wynikFunkcji.ZapytanieSQL);
                    if (raport != null)
                    {
                        pomyslnyeksport = false;
                        raport.KontrahenciInfo += "bledy podczas aktualizacji id zewn kontrahentow ";
                    }
                    else
                    {
                        sbKomunikat.Append("bledy podczas aktualizacji id zewn kontrahentow ");
                    }
                }

                // aktualizuj symbole (zmienione w przypadku par.: generuj unikalne identyfikatory)
                if (podmAktualizowaneSymbol.Count > 0)
                {
                    // Symbols are written back only when at least one changed. The handling of a
                    // failure mirrors the id write-back above.
                    m_ForestDB.F_aktualizujSymbole(podmAktualizowaneSymbol, out wynikFunkcji);
                    if (wynikFunkcji.RodzajBledu != Common.DB.Wynik.TypBledu.Brak)
                    {
                        log.Error("aktualizacja symboli podmiotow wyeksportowanych: " + wynikFunkcji.Komunikat + " " + wynikFunkcji.ZapytanieSQL);
                        if (raport != null)
                        {
                            pomyslnyeksport = false;
                            raport.KontrahenciInfo += "bledy podczas aktualizacji symboli kontrahentow ";
                        }
                        else
                        {
                            sbKomunikat.Append("bledy podczas aktualizacji symboli kontrahentow ");
                        }
                    }
                }

            } // if podmioty.count > 0



            // podsumownaie
            //============================================================

            if(raport != null)
            {
                // Same final rule as the update: Success needs no failure here and no Error on
                // entry. The report is saved either way.
                if (pomyslnyeksport && wynik)
                {
                    raport.Kontrahenci = SyncStatusEnum.Success;
                }
                else
                {
                    raport.Kontrahenci = SyncStatusEnum.Error;
                }

                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
            }

            // As in the update, this holds only the text collected without a report, plus any load
            // or login messages.
            raportString = sbKomunikat.ToString();

        } // F_eksportujKontrahentow

        /// <summary>
        /// Returns true only for a zero-length NIP; the two tests are equivalent. A null NIP throws
        /// on Length.
        /// </summary>
        private static bool PustyNIP(Podmiot pdm)
        {
            if (pdm.NIP.Length == 0 || pdm.NIP == "")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Eksportuje dokumenty handlowe
        /// </summary>
        public void F_eksportujDokumenty(SyncDefinicja definicja)
        {
            Wynik wynikFunkcji;
            // Only documents of type DokumentMagazynowy are fetched, whatever definicja holds.
            List<Dokument> lDokumenty = m_ForestDB.ZwrocListeDokumentowDoSynchronizacji(Dokument.TypDokumentuEnum.DokumentMagazynowy);
            string raportString;

            foreach(Dokument dokument in lDokumenty)
            {
                // The main warehouse id is looked up again for each document from the same
                // definicja. If it comes back null, .Value throws InvalidOperationException and
                // ends the loop.
                int? idMagazynuGlownego = m_ForestDB.F_zwrocIdMagazynuGlownego(definicja, out wynikFunkcji);
                // Each document goes through the F_zapiszDoGT overload that takes definicja and a
                // warehouse. raportString is overwritten for each document.
                F_zapiszDoGT(definicja, dokument, idMagazynuGlownego.Value, out raportString);
            }
        }
    } //klasa


} // namespace
