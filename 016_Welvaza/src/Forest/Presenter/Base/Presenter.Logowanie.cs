/*
 * Runs business-logic operations for the presenter and waits for their results while keeping the
 * window responsive. Most wrappers pack their arguments into a List<object> in a fixed order and
 * pass them to F_zwrocDane with an enum value. F_zwrocDane starts the fetch with F_pobierzDane and
 * pumps messages until one of three things happens: the entry is marked finished, a critical error
 * is flagged, or an inertia period has passed. It can then show a waiting dialog over a greyed
 * snapshot of the active dialog. A per-call timer updates the same m_pobieranieDanychInfo entry,
 * keyed by the enum, and closes that dialog. A few methods call m_logikaBiznesowa directly on the
 * calling thread, with no timer or dialog.
 */
using System;
using Forest.Common.DB;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Forest.Fiskalizacja.Wspolne;
using Forest.Kontrolki.Final.Inne;
using Forest.LogikaBiznesowa;
using Forest.Obiekty;
using static Forest.Obiekty.Kontekst;
using Common.Telemetria;

namespace Forest.Presenter.Base
{
    /// <summary>
    /// Klasa będąca prezenterem. Nad nazwami pól lub klas zostały dodane prefiksy działania.
    /// DB - Komunikacja z bazą danych
    /// FSK - Fiskalizacja
    /// </summary>
    public partial class Presenter : MiviNor.ForestDialog, IPresenterInterface, IMessageFilter
    {
        /// <summary>
        /// Funkcja wywoływana przez zegar monitorowania pobierania danych, co ustaloną jednostkę czasu
        /// </summary>
        private void zegarMonitowaniaPobierania_Tick(object sender, EventArgs e)
        {
            // The handler is attached only to timers created in F_zwrocDane, so the cast holds;
            // FunkcjaLogiki picks which m_pobieranieDanychInfo entry this tick watches.
            ZegarMonitowaniaPobierania zegar = (ZegarMonitowaniaPobierania)sender;
            MetodyLogikiEnum funkcja = zegar.FunkcjaLogiki;
            // Milliseconds since the waiting dialog was shown: a dialog shown 1.5 s ago gives
            // 15,000,000 ticks / 10,000 = 1500. The value is read only in the dialog branch, where
            // CzasPokazaniaDialoguPobierania was set before WyswietlonoDialog became true.
            long wyswietlonyCzas = (DateTime.Now.Ticks - m_pobieranieDanychInfo[funkcja].CzasPokazaniaDialoguPobierania.Ticks) / TimeSpan.TicksPerMillisecond;
            // A critical database error stops this timer, clears the busy state, shows the
            // error text carried in WynikBazodanowy and closes the program.
            if (m_pobieranieDanychInfo[funkcja].BladKrytyczny)
            {
                zegar.Enabled = false;
                KontekstInstance.TrwaPobieranieDanych = StanPobieraniaDanych.Brak;
                Wynik wynik = m_pobieranieDanychInfo[funkcja].WynikBazodanowy;
                F_wyswietlDialogBledu(TypBleduEnum.Blad, "Błąd bazy danych: " + Environment.NewLine + wynik.Komunikat);
                F_zamknijAplikacjeAwaryjnie(true);
            }
            // The timer behaves differently depending on whether F_zwrocDane decided to show the
            // waiting dialog for this call.
            if (m_pobieranieDanychInfo[funkcja].WyswietlonoDialog)
            {
                // `!(a < b)` means the dialog has been visible for at least
                // m_minimalnyOkresTrwaniaDialogu. With a 500 ms minimum and a result at 200 ms,
                // the timer keeps ticking and closes the dialog on the first tick at or past 500
                // ms, so a fast result does not make it flash.
                if ((m_pobieranieDanychInfo[funkcja].Anulowano || m_pobieranieDanychInfo[funkcja].Zakonczono) && !(wyswietlonyCzas < m_minimalnyOkresTrwaniaDialogu))
                {
                    // m_dialogPobieraniaWyswietlony and c_pobieranieDialog are shared by every
                    // watched function, so the first timer that gets here closes the one dialog;
                    // any later timer only disables itself.
                    if (m_dialogPobieraniaWyswietlony)
                    {
                        m_dialogPobieraniaWyswietlony = false;
                        c_pobieranieDialog.F_zamknijDialog();
                    }
                    // Reached only when the operation was cancelled or finished; otherwise the
                    // timer keeps ticking and rechecking.
                    zegar.Enabled = false;
                }
            }
            else
            {
                // With no dialog, the timer stops itself once it has counted more than twice the
                // inertia. Example with a 100 ms interval and 500 ms inertia: the check is made
                // before the increment, so it stops on the tick where IloscProb is 11, because
                // 1100 > 1000.
                if (m_pobieranieDanychInfo[funkcja].IloscProb * zegar.Interval > m_pobieranieDanychInfo[funkcja].InterwalBezwladnosci * 2)
                {
                    zegar.Enabled = false;
                }
            }
            // IloscProb is the tick count that F_zwrocDane's wait loop multiplies by the interval
            // to measure elapsed time, so this increment is what lets that loop end after the
            // inertia period.
            m_pobieranieDanychInfo[funkcja].IloscProb++;
        }

        #region Dodana obsluga bledu

        /// <summary>
        /// Funkcja zwracająca dane z logiki biznesowej, metodami wielowątkowymi.
        /// </summary>
        /// <param name="funkcja">Funkcja logiki biznesowej, która ma być wykonana.</param>
        /// <param name="argumenty">Lista argumentów</param>
        /// <param name="interwalBezwladnosci">W ilości ms. W tym czasie nie wyświetlany będzie dialog oczekiwania na pobranie danych</param>
        /// <param name="pokazDialogAutomatycznie">Gdy false to dialog nie wyświetli się automatycznie</param>
        /// <returns>Lista obiektów zwróconych przez logikę biznesową</returns>
        private List<object> F_zwrocDane(MetodyLogikiEnum funkcja, List<object> argumenty, int interwalBezwladnosci, bool pokazDialogAutomatycznie = false)
        {
            // A fresh entry replaces any earlier state for the same enum value, so two overlapping
            // calls for one function share and overwrite a single entry.
            m_pobieranieDanychInfo[funkcja] = new PobieraniaDanychInfo();
            m_pobieranieDanychInfo[funkcja].InterwalBezwladnosci = interwalBezwladnosci;
            // Each call gets its own timer bound to this function. The timer is never disposed
            // here; it only switches itself off in the tick handler.
            ZegarMonitowaniaPobierania zegar = new ZegarMonitowaniaPobierania(funkcja);
            zegar.Tick += new EventHandler(zegarMonitowaniaPobierania_Tick);
            zegar.Enabled = true;
            // Reset before the fetch starts, so both the wait loop and the timer count elapsed
            // intervals from zero.
            m_pobieranieDanychInfo[funkcja].IloscProb = 0;
            // The arguments are handed over in the order the wrapper built them; the answer is
            // read back later from the entry's Rezultat.
            F_pobierzDane(funkcja, argumenty);
            // The loop ends when the entry is finished, has a critical error, or IloscProb *
            // Interval reaches the inertia. With a 100 ms interval and 500 ms inertia it exits
            // after 5 ticks. While m_zablokujPokazywanieDialoguPobierania is true, the time limit
            // is ignored and only finishing or a critical error ends the wait.
            while (!m_pobieranieDanychInfo[funkcja].Zakonczono && !m_pobieranieDanychInfo[funkcja].BladKrytyczny &&
                (m_pobieranieDanychInfo[funkcja].IloscProb * zegar.Interval < m_pobieranieDanychInfo[funkcja].InterwalBezwladnosci || m_zablokujPokazywanieDialoguPobierania))
            {
                // Sleeping and then processing pending window messages keeps the form responsive
                // while this thread waits for the flags to change.
                Thread.Sleep(100);
                Application.DoEvents();
            }
            // A critical error that the timer has not shown yet is shown, and the program closed, here.
            if (m_pobieranieDanychInfo[funkcja].BladKrytyczny) zegarMonitowaniaPobierania_Tick(zegar, EventArgs.Empty);
            // A short pause before the final check of Zakonczono.
            Thread.Sleep(10);
            // Operations that finished within the inertia period never get a dialog.
            if (!m_pobieranieDanychInfo[funkcja].Zakonczono)
            {
                // Start time that the tick handler compares against m_minimalnyOkresTrwaniaDialogu
                // before it may close the dialog.
                m_pobieranieDanychInfo[funkcja].CzasPokazaniaDialoguPobierania = DateTime.Now;
                // With the default false, no dialog is shown and the method goes straight on to
                // clear the busy state and return Rezultat.
                if (pokazDialogAutomatycznie)
                {
                    // Switches the timer into its dialog branch, where it waits for Zakonczono or
                    // Anulowano and the minimum display time.
                    m_pobieranieDanychInfo[funkcja].WyswietlonoDialog = true;

                    int iloscWatkow = 0;
                    System.Collections.IEnumerator enumerator = m_pobieranieDanychInfo.Keys.GetEnumerator();
                    MetodyLogikiEnum metodaLogiki;
                    while (enumerator.MoveNext())
                    {
                        metodaLogiki = (MetodyLogikiEnum)enumerator.Current;
                        if (!m_pobieranieDanychInfo[metodaLogiki].Zakonczono)
                            iloscWatkow++;
                    }

                    // The dialog is labelled with the enum value's name.
                    c_pobieranieDialog.F_ustawProcedure(funkcja.ToString());
                    // A snapshot of c_aktywnyDialog is greyed out and given to the waiting dialog
                    // as ZdjecieDialogu.
                    Bitmap zdjecie = F_zwrocZdjecieKontrolki(c_aktywnyDialog, false);
                    zdjecie = MiviNor.Funkcje.F_wyszarzObraz(zdjecie);
                    c_pobieranieDialog.ZdjecieDialogu = zdjecie;
                    // Chooses the dialog variant: wykonajWydruk maps to printer, the five
                    // fiscal-printer operations map to DrukarkaFiskalna, restartUslugiFiskalizacji
                    // maps to DrukarkaFiskalnaNETSrv, raportdobowy maps to RaportDobowy, and every
                    // other enum value maps to BazaDanych.
                    switch (funkcja)
                    {
                        case MetodyLogikiEnum.wykonajWydruk:
                            c_pobieranieDialog.TypPobieranychDanych = PobieranieDialog.TypPobieranychDanychEnum.Drukarka;
                            break;
                        case MetodyLogikiEnum.fiskalizujDokument:
                        case MetodyLogikiEnum.otworzSzuflade:
                        case MetodyLogikiEnum.ponowWydrukFiskalny:
                        case MetodyLogikiEnum.naprawPoBledzie:
                        case MetodyLogikiEnum.fiskalizujPoprzedniDokument:
                            c_pobieranieDialog.TypPobieranychDanych = PobieranieDialog.TypPobieranychDanychEnum.DrukarkaFiskalna;
                            break;
                        case MetodyLogikiEnum.restartUslugiFiskalizacji:
                            c_pobieranieDialog.TypPobieranychDanych = PobieranieDialog.TypPobieranychDanychEnum.DrukarkaFiskalnaNETSrv;
                            break;
                        case MetodyLogikiEnum.raportdobowy:
                            c_pobieranieDialog.TypPobieranychDanych = PobieranieDialog.TypPobieranychDanychEnum.RaportDobowy;
                            break;
                        default:
                            c_pobieranieDialog.TypPobieranychDanych = PobieranieDialog.TypPobieranychDanychEnum.BazaDanych;
                            break;
                    }
                    // The flag is shared across all functions, so a dialog that is already open is
                    // not shown a second time.
                    if (!m_dialogPobieraniaWyswietlony)
                    {
                        m_dialogPobieraniaWyswietlony = true;
                        F_wyswietlDialog(c_pobieranieDialog, StanDzialaniaEnum.Interaktywny, true, null, true);
                    }
                }
            }
            // The busy state is cleared on this method's single return path, whether or not the
            // entry has finished.
            KontekstInstance.TrwaPobieranieDanych = StanPobieraniaDanych.Brak;
            // Callers read element 0 of this list and cast it to the type they expect.
            return m_pobieranieDanychInfo[funkcja].Rezultat;
        }

        #endregion Dodana obsluga bledu

        #region Test

        /// <summary>
        /// Sends the integer 3 as the only argument, discards the reply and always returns null.
        /// </summary>
        public List<Pracownik> test()
        {
            int i = 3;
            List<object> parametry = new List<object>();
            parametry.Add(i);
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.test, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            return null;
        }

        /// <summary>
        /// The returned list is not used here.
        /// </summary>
        public void F_pobierzUstawieniaGT()
        {
            List<object> parametry = new List<object>();
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zwrocUstawieniaGT, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
        } 

        #endregion Test

        #region Obsługa Kartotek Fiskalnych (Klienta, Towarów itp.)

        /// <summary>
        /// Funkcja zwraca listę klientów, odfiltrowywanych kryteriami, które padają z depozytu u logiki.
        /// </summary>
        /// <returns>Lista listy dodatkowych danych, nearazie jest to id podmiotu</returns>
        public List<int?> F_DBzwrocFiltrowaneObiekty(TrybWyszukiwania m_aktualnyTryb, string m_zapamietanyFiltr)
        {
            List<object> parametry = new List<object>();
            // Arguments go in this order: search mode first, then the saved filter text.
            parametry.Add(m_aktualnyTryb);
            parametry.Add(m_zapamietanyFiltr);
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zwrocFiltrowaneDane, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            // Element 0 must be a List<int?>; any other type makes this cast throw
            // InvalidCastException.
            return (List<int?>)zwrot[0];
        }

        /// <summary>
        /// Runs the same filtering directly on the caller's thread, with no timer, dialog or
        /// busy-state handling, and discards the Wynik.
        /// </summary>
        public List<int?> F_DBzwrocFiltrowaneObiektyOddzielnyWatek(TrybWyszukiwania m_aktualnyTryb, string m_zapamietanyFiltr)
        {
            Wynik wynik;
            return m_logikaBiznesowa.F_zwrocFiltrowaneObiekty(m_aktualnyTryb, m_zapamietanyFiltr, out wynik);
        }

        /// <summary>
        /// Funkcja łączy się z bazą danych bez zrywania przepływu w formie.
        /// </summary>
        public bool F_DBpolaczZBaza()
        {
            List<object> parametry = new List<object>();
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.inicjujPolaczenie, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            // Unboxing to bool throws if element 0 is null or not a bool.
            return (bool)zwrot[0];
        }

        /// <summary>
        /// Funkcja daje bezpośredni dostęp do metody binszej LB
        /// </summary>
        private void F_DBpobierzDaneStanowiska()
        {
            List<object> parametry = new List<object>();
            // Takes no arguments and discards the reply.
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.pobierzDaneStanowiska, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        /// <summary>
        /// Funkcja daje bezpośredni dostęp do metody binszej LB
        /// </summary>
        private void F_DBpobierzDaneSklepu()
        {
            List<object> parametry = new List<object>();
            // Takes no arguments and discards the reply.
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.pobierzDaneSklepu, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
        }
        #endregion Obsługa Kartotek Fiskalnych (Klienta, Towarów itp.)

        #region Obsługa logowania
        /// <summary>
        /// Funkcja zwraca login użytkownika, dla którego wykonywane jest logowanie windows
        /// </summary>
        /// <returns></returns>
        public Uzytkownik F_zwrocLoginDlaLogowaniaWindows()
        {
            List<object> parametry = new List<object>();
            // Takes no arguments; the user is identified by the business logic itself.
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zwrocLoginDlaLogowaniaWindows, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            // A null element 0 casts to a null Uzytkownik, so callers must handle null.
            Uzytkownik uzytkownik = (Uzytkownik)zwrot[0];
            return uzytkownik;
        }

        /// <summary>
        /// Funkcja zwraca login dla wczytanego kodu kreskowego
        /// </summary>
        /// <param name="kod"></param>
        /// <returns></returns>
        public Uzytkownik F_zwrocLoginDlaLogowaniaKarty(String kod)
        {
            List<object> parametry = new List<object>();
            // The scanned card code is the only argument.
            parametry.Add(kod);
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zwrocLoginDlaLogowaniaKarty, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            Uzytkownik uzytkownik = (Uzytkownik)zwrot[0];
            return uzytkownik;
        }

        public Uzytkownik F_zwrocLoginDlaLogowaniaTradycyjnego(String login, String haslo)
        {
            List<object> parametry = new List<object>();
            // Arguments go in this order: login, then password.
            parametry.Add(login);
            parametry.Add(haslo);
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zwrocLoginDlaLogowaniaTradycyjnego, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            Uzytkownik uzytkownik = (Uzytkownik)zwrot[0];
            return uzytkownik;
        }

        private void F_DBnaprawSesje()
        {
            List<object> parametry = new List<object>();
            // Takes no arguments and discards the reply.
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.naprawSesje, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
        }
        #endregion Obsługa logowania

        public Towar F_zwrocTowarOKodzie(String kod)
        {
            // Called directly on the caller's thread with no waiting dialog.
            return m_logikaBiznesowa.F_zwrocTowarOKodzie(kod);
        }


        /// <summary>
        /// Funkcja zwraca numer wersji bazy
        /// </summary>
        public String F_DBzwrocWersjeBazy()
        {
            List<object> parametry = new List<object>();
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zwrocNumerBazy, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            // A null element 0 gives a null string.
            String numer = (String)zwrot[0];
            return numer;
        }

        public Sesja F_DBzwrocSzczegolySesji()
        {
            List<object> parametry = new List<object>();
            // Differs from F_DBzwrocCzescioweSzczegolySesji only in the enum value it sends.
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zwrocSzczegolySesji, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            Sesja sesja = (Sesja)zwrot[0];
            return sesja;
        }

        public Sesja F_DBzwrocCzescioweSzczegolySesji()
        {
            List<object> parametry = new List<object>();
            // Differs from F_DBzwrocSzczegolySesji only in the enum value it sends.
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zwrocCzescioweSzczegolySesji, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            Sesja sesja = (Sesja)zwrot[0];
            return sesja;
        }

        /// <summary>
        /// Funkcja zwraca login dla logowania windows
        /// </summary>
        public Uzytkownik F_DBzwrocLoginDlaLogowaniaWindows()
        {
            List<object> parametry = new List<object>();
            // Sends the same request as F_zwrocLoginDlaLogowaniaWindows and returns the same
            // result.
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zwrocLoginDlaLogowaniaWindows, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            Uzytkownik uzytkownik = (Uzytkownik)zwrot[0];
            return uzytkownik;
        }

        /// <summary>
        /// Funkcja zwraca login dla wczytanego kodu kreskowego i kodu PIN
        /// </summary>
        public Uzytkownik F_DBzwrocLoginDlaLogowaniaKartyPin(String kod, String pin)
        {
            List<object> parametry = new List<object>();
            // Arguments go in this order: card code, then PIN.
            parametry.Add(kod);
            parametry.Add(pin);
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zwrocLoginDlaLogowaniaKartyPin, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            Uzytkownik uzytkownik = (Uzytkownik)zwrot[0];
            return uzytkownik;
        }

        /// <summary>
        /// Funkcja zwraca informacje o tym czy podany użytkownik ma dane uprawnienie.
        /// </summary>
        public bool F_DBczyJestUprawnienie(String login, String uprawnienie, bool wymuszajPobieranieZBazy)
        {
            List<object> parametry = new List<object>();
            // Arguments go in this order: login, permission name, then the flag forcing a database
            // read.
            parametry.Add(login);
            parametry.Add(uprawnienie);
            parametry.Add(wymuszajPobieranieZBazy);
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.czyJestUprawnienie, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            bool czyJest = (bool)zwrot[0];
            return czyJest;
        }

        /// <summary>
        /// Funkcja zwraca listę zarejestrowanych użytkowników
        /// </summary>
        public List<Uzytkownik> F_DBzwrocListeUzytkownikow(bool wymuszajPobieranieZBazy)
        {
            // A null permission is passed as the second argument of the overload below.
            return F_DBzwrocListeUzytkownikow(null, wymuszajPobieranieZBazy);
        }

        /// <summary>
        /// Funkcja zwraca listę zarejestrowanych użytkowników z uprawnieniem
        /// </summary>
        public List<Uzytkownik> F_DBzwrocListeUzytkownikow(String uprawnienie, bool wymuszajPobieranieZBazy)
        {
            List<object> parametry = new List<object>();
            // In this request the force flag comes first and the permission second, the reverse of
            // the order used by czyJestUprawnienie.
            parametry.Add(wymuszajPobieranieZBazy);
            parametry.Add(uprawnienie);
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zwrocListeUzytkownikow, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            List<Uzytkownik> uzytkownicy = (List<Uzytkownik>)zwrot[0];
            return uzytkownicy;
        }

        public void F_DBwylogujZSesji()
        {
            List<object> parametry = new List<object>();
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.wylogujZSesji, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            // The telemetry client is disposed only after the logout request has returned.
            TelemetryClient<POSTelemetryClient>.Instance.Dispose();
        }

        public void F_DBwylogujZSesjiPoAwarii()
        {
            // Used after a failure: the logout is called directly and every exception and the
            // Wynik are discarded.
            try
            {
                Wynik wynik = new Wynik();
                m_logikaBiznesowa.F_wylogujZSesji(out wynik);
            }
            catch (Exception)
            {
            }
        }

        public void F_DBRozlaczConnectionPoAwarii()
        {
            // Same pattern as the logout above: the connection is dropped directly and any
            // exception is swallowed.
            try
            {
                Wynik wynik = new Wynik();
                m_logikaBiznesowa.F_rozlaczConnection(out wynik);
            }
            catch (Exception)
            {
            }
        }

        public void F_DBzakonczSesje()
        {
            List<object> parametry = new List<object>();
            // Takes no arguments and discards the reply.
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zakonczSesje, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        public void F_DBzakonczSesjeUzytkownika(Uzytkownik zamykajacy)
        {
            List<object> parametry = new List<object>();
            // Arguments go in this order: the current employee from the context, then the user
            // closing the session.
            parametry.Add(KontekstInstance.BiezacyPracownik);
            parametry.Add(zamykajacy);
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zakonczSesjeUzytkownika, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        public Boolean F_BDzalogujSieDoSesji()
        {
            List<object> parametry = new List<object>();
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zalogujSieDoSesji, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            // The cast happens before telemetry starts, so a non-bool result throws before any
            // telemetry thread is created.
            bool czyZalogowano = (bool)zwrot[0];
            // Telemetry is started whether the login returned true or false.
            F_UruchomTelemetrie();
            return czyZalogowano;
        }

        private void F_UruchomTelemetrie()
        {
            // Starts the session, starts the client and flushes, in that order, on a separate
            // thread so the login path does not wait for it.
            ThreadStart wyslijTelemetrieSessionRozpoczenia = new ThreadStart(() =>
            {
                TelemetryClient<POSTelemetryClient>.Instance.StartSession();
                TelemetryClient<POSTelemetryClient>.Instance.Start();
                TelemetryClient<POSTelemetryClient>.Instance.Flush();
            });
            
            // Each call replaces the stored thread reference with the new thread.
            m_watekUruchamianiaTelemetrii = new Thread(wyslijTelemetrieSessionRozpoczenia);
            m_watekUruchamianiaTelemetrii.Start();
        }

        public void F_DBzapiszDokument()
        {
            List<object> parametry = new List<object>();
            // Sends the zapiszPlatnosci request with no arguments.
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zapiszPlatnosci, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        public void F_DBwprowadzOtwierajacegoSesji(Uzytkownik otwierajacy)
        {
            List<object> parametry = new List<object>();
            parametry.Add(otwierajacy);
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.wprowadzOtwierajacegoSesji, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        /// <summary>
        /// Wyświetla (lub ponownie wyświetla), komunikat, pobierający informację o powodzeniu ponownego wydruku.
        /// </summary>
        public bool F_FSKponowWydrukFiskalny(bool czyPoprzedni = false)
        {
            List<object> parametry = new List<object>();
            // True means the reprint concerns the previously saved document instead of the current
            // one.
            parametry.Add(czyPoprzedni);
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.ponowWydrukFiskalny, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            // Exceptions returned as results are rethrown on this thread.
            if (zwrot[0] is System.Net.Sockets.SocketException)
                throw (zwrot[0] as System.Net.Sockets.SocketException);
            StanFiskalizacjiKlasa stanFiskalizacji = KontekstInstance.StanFiskalizacji;
            // Success is judged from the fiscal state in the context after the call: any state
            // other than waiting for reprint confirmation counts as a failed reprint.
            if (stanFiskalizacji.StanFiskalizacji != StanFiskalizacjiKlasa.StanFiskalizacjiEnum.DrukarkaOczekujeNaPotwierdzeniePonowienieWydruku)
            {
                // The affected document, previous or current depending on czyPoprzedni, is marked
                // as not fiscalized before recovery is tried.
                if (czyPoprzedni)
                    KontekstInstance.OstatnioZapisanyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.NieFiskalizowany;
                else
                    KontekstInstance.BiezacyDokument.StanFiskalizacji = Dokument.StanFiskalizacjiDokumentuEnum.NieFiskalizowany;
                F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k61 + stanFiskalizacji.Komunikat);
                WynikPrzywracaniaPoBledzie wynik = F_FSKnaprawPoBledzie();
                // PrzywrocenieNieudane is compared by equality, while PrzywrocenieUdane is tested
                // as a bit flag; any other combination returns false.
                if (wynik == WynikPrzywracaniaPoBledzie.PrzywrocenieNieudane)
                {
                    F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k67 + " " + Environment.NewLine + stanFiskalizacji.Komunikat);
                    // After a failed recovery, fiscalization is switched off in the business
                    // logic.
                    m_logikaBiznesowa.F_wylaczFiskalizacje();
                    return false;
                }
                else if ((wynik & WynikPrzywracaniaPoBledzie.PrzywrocenieUdane) == WynikPrzywracaniaPoBledzie.PrzywrocenieUdane)
                {
                    return true;
                }
                return false;
            }
            else
            {
                // On success the fiscal state is stored for the chosen document and the drawer is
                // opened; that call can itself throw SocketException or ArgumentException.
                F_ustawStanFiskalizacji(stanFiskalizacji, czyPoprzedni);
                F_FSKotworzSzuflade();
                return true;
            }
        }

        public void F_DBinicjalizujWydruki()
        {
            List<object> parametry = new List<object>();
            // Takes no arguments and discards the reply.
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.inicjalizujWydruki, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        /// <summary>
        /// Funkcja fiskalizuje dokument używając Logiki Biznesowej. 
        /// </summary>
        /// <param name="proba">Numer próby fiskalizacji dokumentu</param>
        public void F_FSKfiskalizujDokument(int proba, bool drukujIdNabywcy)
        {
            List<object> parametry = new List<object>();
            parametry.Add(proba);
            parametry.Add(drukujIdNabywcy);
            // Uses a fixed 500 ms inertia instead of the default.
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.fiskalizujDokument, parametry, 500);
            // Three exception types returned as results are rethrown; any other result is ignored.
            if (zwrot[0] is System.Net.Sockets.SocketException)
                throw (zwrot[0] as System.Net.Sockets.SocketException);
            if (zwrot[0] is System.ArgumentException)
                throw (zwrot[0] as System.ArgumentException);
            if (zwrot[0] is System.InvalidOperationException)
                throw (zwrot[0] as System.InvalidOperationException);
        }

        private void F_FSKfiskalizujPoprzedniDokument(int proba, bool drukujIdNabywcy)
        {
            List<object> parametry = new List<object>();
            parametry.Add(proba);
            parametry.Add(drukujIdNabywcy);
            // Only SocketException and ArgumentException are rethrown here; an
            // InvalidOperationException result is ignored.
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.fiskalizujPoprzedniDokument, parametry, 500);
            if (zwrot[0] is System.Net.Sockets.SocketException)
                throw (zwrot[0] as System.Net.Sockets.SocketException);
            if (zwrot[0] is System.ArgumentException)
                throw (zwrot[0] as System.ArgumentException);
        }

        /// <summary>
        /// Funkcja przywraca drukarkę fiskalną w stan D - paragon fiskalny
        /// </summary>
        public WynikPrzywracaniaPoBledzie F_FSKnaprawPoBledzie()
        {
            List<object> parametry = new List<object>();
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.naprawPoBledzie, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            // Element 0 is unboxed to the recovery enum and throws if it holds another type.
            return (WynikPrzywracaniaPoBledzie)zwrot[0];
        }

        public bool F_FSKotworzSzuflade()
        {
            List<object> parametry = new List<object>();
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.otworzSzuflade, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            // Returned exceptions are rethrown before the bool cast, which would otherwise fail on
            // them.
            if (zwrot[0] is System.Net.Sockets.SocketException)
                throw (zwrot[0] as System.Net.Sockets.SocketException);
            if (zwrot[0] is System.ArgumentException)
                throw (zwrot[0] as System.ArgumentException);
            return (bool)zwrot[0];
        }

        public bool F_FSKraportDobowy()
        {
            List<object> parametry = new List<object>();
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.raportdobowy, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            // Any non-bool result, such as an exception or null, is reported as false.
            return (zwrot[0] is bool) ? (bool)zwrot[0] : false;
        }

        public void F_DBwprowadzZamykajacegoSesji(Uzytkownik zamykajacy)
        {
            List<object> parametry = new List<object>();
            parametry.Add(zamykajacy);
            // The closing user is the only argument.
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.wprowadzZamykajacegoSesji, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        /// <summary>
        /// Funkcja zwraca stan sesji
        /// </summary>
        public Sesja F_DBzwrocStanSesji(String login)
        {
            List<object> parametry = new List<object>();
            // The login is the only argument.
            parametry.Add(login);
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zwrocStanSesji, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            Sesja sesja = (Sesja)zwrot[0];
            return sesja;
        }

        public string F_DBNazwaZalogowanegoStanowiska(Sesja ses)
        {
            Wynik wynik = new Wynik();
            // Called directly on the caller's thread; the Wynik is discarded.
            return m_logikaBiznesowa.F_zwrocNazweZalogowanegoStanowiska(ses, out wynik);
        }

        private void F_DBdokonajOtwarciaSesji()
        {
            List<object> parametry = new List<object>();
            // Takes no arguments and discards the reply.
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.dokonajOtwarciaSesji, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        /// <summary>
        /// Funkcja pobiera klientów z bazy i zwraca je w postaci listy
        /// </summary>
        /// <returns></returns>
        public List<Podmiot> F_DBzwrocKlientow(Boolean zUproszczonymi)
        {
            List<object> parametry = new List<object>();
            parametry.Add(zUproszczonymi);
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zwrocKlientow, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            List<Podmiot> podmioty = ((List<Podmiot>)zwrot[0]);
            // The fetched list is also stored in the shared context as ListaPodmiotow.
            KontekstInstance.ListaPodmiotow = podmioty;
            return podmioty;
        }

        /// <summary>
        /// Funkcja pobiera klienta o kodzie z bazy i zwraca je w postaci listy
        /// </summary>
        public Podmiot F_DBzwrocKlientaOKodzie(String nrKarty)
        {
            List<object> parametry = new List<object>();
            // The card number is the only argument.
            parametry.Add(nrKarty);
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zwrocKlienta, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            Podmiot podmiot = (Podmiot)zwrot[0];
            return podmiot;
        }

        public bool F_DBtestujPolaczenie(String connectionString)
        {
            List<object> parametry = new List<object>();
            parametry.Add(connectionString);
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.testujPolaczenie, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            // A non-bool result counts as a failed connection test.
            bool rezultat = (zwrot[0] is bool) ? (bool)zwrot[0] : false;
            return rezultat;

        }

        /// <summary>
        /// Funkcja wywoływana, podczas anulowania otwierania sesji przez użytkownika.
        /// </summary>
        public void F_anulujOtwarcieSesji()
        {
            List<object> parametry = new List<object>();
            // Takes no arguments and discards the reply.
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.anulujOtwarcieSesji, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        public List<FormaBilansu> F_DBzwrocBilansKoncowy()
        {
            List<object> parametry = new List<object>();
            List<object> zwrot = F_zwrocDane(MetodyLogikiEnum.zwrocBilansKoncowy, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
            // Element 0 must be a List<FormaBilansu>; a null element gives null.
            List<FormaBilansu> bilansy = (List<FormaBilansu>)zwrot[0];
            return bilansy;
        }

        public decimal? F_DBzwrocStanTowaruOId(int? id)
        {
            // Any exception becomes null, so null means either no stock value or a failed call.
            try
            {
                Wynik wynik;
                return m_logikaBiznesowa.F_zwrocAktualnyStanTowaruOId(id, out wynik);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Checks for a duplicate tax ID after removing dashes, so "123-456-78-90" matches
        /// "1234567890". A null or empty NIP compares as "", so two subjects without a NIP match
        /// each other. With sprawdzajId true, a subject with the same Id, such as the one being
        /// edited, is skipped.
        /// </summary>
        private static bool CzyIstniejePodmiotZNIPem(List<Podmiot> podmioty, Podmiot nowyPodmiot, bool sprawdzajId)
        {

            String nip = string.IsNullOrEmpty(nowyPodmiot.NIP) ? "" : nowyPodmiot.NIP.Replace("-", "");
            foreach (Podmiot podmiot in podmioty)
            {
                String nipPodmiotu = string.IsNullOrEmpty(podmiot.NIP) ? "" : podmiot.NIP.Replace("-", "");
                if ((!sprawdzajId || podmiot.Id != nowyPodmiot.Id) && nip.Equals(nipPodmiotu))
                    return true;
            }
            return false;
        }

    }
}
