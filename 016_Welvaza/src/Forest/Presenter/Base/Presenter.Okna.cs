/*
 * Handles the presenter's window-level work. It routes barcode scans by operating state and shows
 * information, error and critical dialogs over a greyed snapshot of the active dialog. It also
 * runs the context menu and its actions, offers reprint or fiscalisation of the last saved
 * document, sets up login panels from the configured login types, drives the on-screen clock, and
 * handles session login and shutdown. Two lists work as parallel stacks: m_stanyDzialania holds
 * operating states and m_dialogi holds open dialogs. Presenter_ZmianaStanuDzialania pushes states,
 * and dialog_Closing pops both stacks when the top dialog closes. Shutdown goes through
 * F_zamknijAplikacje and then F_zwolnijZasobyAplikacji, which releases resources once and ends the
 * process.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Forest.Kontrolki.Final;
using Forest.Kontrolki.Final.Bilans;
using Forest.Kontrolki.Final.Logowanie;

using Forest.Obiekty;
using MiviNor;

namespace Forest.Presenter.Base
{
    public partial class Presenter : ForestDialog, IPresenterInterface, IMessageFilter
    {
        #region zdarzenia z czytnika odbierane przez prezentera

        /// <summary>
        /// zdarzenie występuje gdy odczytano towar sczytywany czytnikiem kodów kreskowych
        /// </summary>
        /// <param name="kod">odczytany kod</param>
        private void CzytnikRS_OdczytanoTowar(string kod)
        {
            // jeżeli jesteśmy w stanie pobrania towaru do zakupu to musimy przeadresowac wywołanie
            if (this.InvokeRequired)
            {
                // When the reader raises this on a thread other than the form's, the same method
                // is re-entered on the form's thread through Invoke with the code as its only
                // argument, so every state check and dialog call below runs on the UI thread.
                d_zakupZCzytnika del = new d_zakupZCzytnika(CzytnikRS_OdczytanoTowar);
                this.Invoke(del, kod);
            }
            else
            {
                // A null read is dropped here on the UI thread before any state is inspected, so
                // no dialog or purchase sees it.
                if (kod == null)
                    return;

                // Line-ending characters sent by the reader are stripped before routing. For
                // example, "5901234\r\n" becomes "5901234\n" after the first replacement, the
                // second finds no match, and the third leaves "5901234".
                kod = kod.Replace("\r", string.Empty);
                kod = kod.Replace("\r\n", string.Empty);
                kod = kod.Replace("\n", string.Empty);

                // Routing depends on the current operating state. Both purchase states add the
                // item through F_zakupZCzytnika, and the return and retail-invoice dialogs handle
                // the code themselves. In any other state the scan is discarded without a message.
                if (StanDzialania == StanDzialaniaEnum.ZakupZkarty || StanDzialania == StanDzialaniaEnum.ZakupZrecznie)
                {
                    F_zakupZCzytnika(kod);
                }
                else if (StanDzialania == StanDzialaniaEnum.ZwrotDialog)
                {
                    c_zwrotDialog.F_obsluzKodKreskowy(kod);
                }
                else if (StanDzialania == StanDzialaniaEnum.FakturaDetalicznaDialog)
                {
                    c_detalicznaDialog.F_obsluzKodKreskowy(kod);
                }
            }
        }

        #endregion

        #region komunikaty


        /// <summary>
        /// Zdarzenie polegające na wyświetleniu komunikatu
        /// </summary>
        /// <param name="komunikat">treść komunikatu</param>
        public void F_wyswietlInformacje(string komunikat)
        {
            // Both public wrappers pass straight through to F_wyswietlDialogBledu and differ only
            // in the severity they choose.
            F_wyswietlDialogBledu(TypBleduEnum.Informacja, komunikat);
        }

        /// <summary>
        /// Komunikat używany w przypadku błednych sytuacji
        /// </summary>
        /// <param name="komunikat"></param>
        public void F_wyswietlBlad(string komunikat)
        {
            F_wyswietlDialogBledu(TypBleduEnum.Blad, komunikat);
        }

        /// <summary>
        /// Wyświetlenie okna błędów
        /// </summary>
        /// <param name="komunikat">komunikat błędu</param>
        public void F_wyswietlDialogBledu(TypBleduEnum typBledu, string komunikat)
        {
            //przygotowanie zdjęcia
            Bitmap zdjecie = F_zwrocZdjecieKontrolki(c_aktywnyDialog, true);
            // The active dialog's snapshot is greyed so the message appears over a dimmed picture
            // of the screen the user was on.
            zdjecie = Funkcje.F_wyszarzObraz(zdjecie);

            // ustawienia zdjęcia dialogu
            c_bladDialog.ZdjecieDialogu = zdjecie;

            // ustalenie typu błędu
            Forest.Kontrolki.Final.Inne.BladDialog.TypBleduEnum typ = Forest.Kontrolki.Final.Inne.BladDialog.TypBleduEnum.Blad;
            // Maps the presenter's TypBleduEnum onto the dialog's own enum: Informacja maps to
            // Informacja, and every other value falls back to Blad.
            if (typBledu == TypBleduEnum.Informacja)
                typ = Forest.Kontrolki.Final.Inne.BladDialog.TypBleduEnum.Informacja;

            // The same c_bladDialog field gets a new image and new data on each call, so its
            // previous message is replaced rather than queued.
            c_bladDialog.F_przypiszDane(typ, komunikat);

            // Shown with the Wyswietlanie state, which F_wyswietlMenuKontekstowe lists among the
            // states where the menu is refused.
            F_wyswietlDialog(c_bladDialog, StanDzialaniaEnum.Wyswietlanie, true, null, true);
        }

        /// <summary>
        /// wyświetla okno błędu krytycznego który powoduje wyłącznie aplikacji
        /// </summary>
        /// <param name="komunikat"></param>
        public void F_wyswietlDialogBleduKrytycznego(string komunikat)
        {
            // Unlike the ordinary error dialog, the critical dialog is created anew on each call
            // and prepared with F_inicjujDialog before data is assigned. No snapshot backdrop is
            // set for it.
            Forest.Kontrolki.Final.Inne.BladKrytycznyDialog dialog = new Forest.Kontrolki.Final.Inne.BladKrytycznyDialog();
            F_inicjujDialog(dialog);

            dialog.F_przypiszDane(Forest.Kontrolki.Final.Inne.BladKrytycznyDialog.TypBleduEnum.Blad, komunikat);

            // Uses the same display call and Wyswietlanie state as the ordinary error dialog.
            F_wyswietlDialog(dialog, StanDzialaniaEnum.Wyswietlanie, true, null, true);
        }

        #endregion

        #region okna

        /// <summary>
        /// zdarzenie wyświetla menu kontekstowe
        /// </summary>
        public void F_wyswietlMenuKontekstowe()
        {
            // In login, additional-login, display, menu, payment, opening-balance and idle (Nic)
            // states, the menu is refused with an informational message instead of opening.
            if (StanDzialania == StanDzialaniaEnum.Nic || StanDzialania == StanDzialaniaEnum.LogowanieDialog ||
                StanDzialania == StanDzialaniaEnum.Wyswietlanie || StanDzialania == StanDzialaniaEnum.DologowanieDialog ||
                StanDzialania == StanDzialaniaEnum.MenuDialog || StanDzialania == StanDzialaniaEnum.PlatnoscDialogGotowka || StanDzialania == StanDzialaniaEnum.PlatnoscDialogKarta
                || StanDzialania == StanDzialaniaEnum.BilansOtwarciaDialog)
            {
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k40);
                return;
            }
            else
            {
                // If the menu is already the active dialog, a second request only hands focus back
                // through Kontekst_PrzejmijFocus instead of stacking another menu.
                if (c_menuDialog == c_aktywnyDialog)
                {
                    Kontekst_PrzejmijFocus();
                    return;
                }

                // A fresh MenuDialog is built on each opening, so Rezultat starts clean. Shortcut
                // visibility is applied from KontrolkiUstawienia.SkrotyWidoczne before it is
                // shown.
                c_menuDialog = new Forest.Kontrolki.Final.Inne.MenuDialog();
                F_zmienStanSkrotowOkna(c_menuDialog, KontrolkiUstawienia.SkrotyWidoczne);

                // przygotowanie zdjęcia
                Bitmap zdjecie = F_zwrocZdjecieKontrolki(c_aktywnyDialog, true);
                // Same greyed backdrop as the error dialog, taken from whichever dialog is active
                // at this moment.
                zdjecie = Funkcje.F_wyszarzObraz(zdjecie);

                // ustawienia zdjęcia dialogu
                c_menuDialog.ZdjecieDialogu = zdjecie;

                // okno menu musi zostać pokazane na górze kontrolki znajdujacej sie na wierzchu - czyli koszyka
                // wymagane przy ustawianiu pozycji okna
                Size rozmiarOkna = c_menuDialog.Size;
                int X = this.Location.X;
                int Y = this.Location.Y + this.Height - rozmiarOkna.Height;

                // This overload takes no state argument. The switch below reads Rezultat only
                // after this call returns and acts on the single option chosen.
                F_wyswietlDialog(c_menuDialog, true, null, true);

                // metody stdanowiące "metody" zdarzenia obsługującego wybór opcji w menu
                switch (c_menuDialog.Rezultat)
                {
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.Informacje:      // informacji
                        F_wyswietlInformacjeOProgramie();
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.RaportDobowy:    // raportu dobowego
                        F_wykonajRaportDobowy();
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.WlaczSkroty:     // włącz skróty
                        F_zmienStanSkrotow(true);
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.WylaczSkroty:    //wyłącz skróty
                        F_zmienStanSkrotow(false);
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.WyjdzOdAplikacji:// wyjdź od aplikacji
                        // Exit needs a Tak answer to the confirmation. Any other answer leaves the
                        // application running.
                        if (F_wyswietlDialogPotwierdzenia(Komunikaty.k74) == Forest.Kontrolki.Final.Inne.PotwierdzenieDialog.RezultatEnum.Tak)
                            F_zamknijAplikacje(true);
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.ZamknijZmiane:   //zamknij zmianę
                        F_zamknijZmiane();
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.PobranieUjemne: // wpłata własna
                        F_wprowadzPobranieKasoweUjemne();
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.PobranieDodatnie://wypłata pracownika
                        F_wprowadzPobranieKasoweDodatnie();
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.RaportZKasy:     //raport z kasy
                        F_wyswietlPozycjeDoStorno();
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.AnulujDokument:  // anuluj dokument
                        // Cancellation is routed by Kontekst's state. The return dialog and the
                        // retail-invoice dialog each cancel their own document with the same
                        // message, and any other state cancels the current document.
                        if (Forest.Obiekty.Kontekst.KontekstInstance.StanDzialania == StanDzialaniaEnum.ZwrotDialog)
                            c_zwrotDialog.F_anulujWystawianieZwrotu(Komunikaty.k57);
                        else if (Forest.Obiekty.Kontekst.KontekstInstance.StanDzialania == StanDzialaniaEnum.FakturaDetalicznaDialog)
                            c_detalicznaDialog.F_anulujWystawianieFakturyDetalicznej(Komunikaty.k57);
                        else
                            F_anulujuBiezacyDokument();
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.OtworzSzuflade:  // otwórz szufladę
                        // Opens the cash drawer; the meaning of the three true flags is defined by
                        // F_otworzSzuflade.
                        F_otworzSzuflade(true, true, true);
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.RefreshBazy:     // odśwież bazę danych
                        F_odswiezBuforowaneDane();
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.Blokada:         // blokada
                        F_blokujStanowisko();
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.Wyloguj:
                        F_wylogujZeZmiany();
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.RestartFiskalizacji:
                        F_restartUslugiFiskalizacji();
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.StanKasy:
                        F_przewidywanyStanKasy();
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.ReprintLubFiskalizacja:
                        F_WydrukOstatniegoDokumentuCzyFiskalizowac();
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.Minimalizuj:
                        F_minimalizuj();
                        break;
                    case Forest.Kontrolki.Final.Inne.MenuDialog.RezultatEnum.UsunWszystkieRabaty:
                        F_usunWszystkieRabaty();
                        break;
                    // Any result not listed above leaves the presenter unchanged.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// wyświetlenie dymka z informacją o fiskalizacji
        /// ewentualnie automatyczna fiskalizacja
        /// </summary>
        private void F_WydrukOstatniegoDokumentuCzyFiskalizowac()
        {
            // Offers reprint or fiscalisation of Kontekst's last saved document. It works only
            // while a document is being worked on, and each action is gated by a licence check.
            Kontekst context = Kontekst.KontekstInstance;
            Dokument ostatnioZapisanyDokument = context.OstatnioZapisanyDokument;

            // koszyk is true only in the card and manual purchase states, transfer acceptance, and
            // the return and retail-invoice dialogs. In all other states the method returns
            // without any message.
            bool koszyk = context.StanDzialania == Obiekty.StanDzialaniaEnum.ZakupZkarty
                    || context.StanDzialania == Obiekty.StanDzialaniaEnum.PrzyjeciePrzelewDialog
                    || context.StanDzialania == Obiekty.StanDzialaniaEnum.ZakupZrecznie
                    || context.StanDzialania == Obiekty.StanDzialaniaEnum.ZwrotDialog
                    || context.StanDzialania == Obiekty.StanDzialaniaEnum.FakturaDetalicznaDialog;

            // tylko w stanach pracy z dokumentem jest możliwy ponowny wydruk lub fiskalizacja
            if (!koszyk)
                return;

            // With no saved document nothing is shown at all, not even a balloon.
            if (ostatnioZapisanyDokument != null)
            {
                // domyślnie ponowny wydruk ostatnio zapisanego dokumentu
                Forest.Kontrolki.Final.Inne.WydrukOstatniegoDokumentuDialog.RezultatEnum dialogResult = Forest.Kontrolki.Final.Inne.WydrukOstatniegoDokumentuDialog.RezultatEnum.Drukuj;

                // ostatnio zapisany dokument powinien zostać fiskalizowany
                bool trybPowiadomienia = false; // domyślnie jest false
                // Only a document in the Niezatwierdzony fiscal state can raise the choice dialog.
                // Otherwise dialogResult stays Drukuj and the document is simply reprinted,
                // subject to the print licence.
                if (ostatnioZapisanyDokument.StanFiskalizacji == Obiekty.Dokument.StanFiskalizacjiDokumentuEnum.Niezatwierdzony)
                {
                    // sprawdzam czy ostatnie zapisany dokument powinien skończyć sie automatycznym wydrukiem
                    // w tym celu sprawdzam typ ostatnio wystawionego dokumentu oraz parametry systemu
                    switch (ostatnioZapisanyDokument.Typ)
                    {
                        // Receipts raise the prompt only when FiskalizujParagony is set in the
                        // system parameters.
                        case Obiekty.Dokument.TypDokumentuEnum.Paragon:
                            if (Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizujParagony)
                                trybPowiadomienia = true;
                            break;
                        case Obiekty.Dokument.TypDokumentuEnum.Faktura:
                        case Obiekty.Dokument.TypDokumentuEnum.FakturaDetaliczna:
                        case Obiekty.Dokument.TypDokumentuEnum.Zwrot:
                            // Invoices, retail invoices and returns raise the prompt when the
                            // setting is ZawszeVAT, or when it is GdyFakturaDetaliczna and the
                            // customer is marked Detaliczny. For example, a Faktura for a
                            // non-retail customer under GdyFakturaDetaliczna gets no prompt and is
                            // reprinted directly.
                            if (Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizujFaktury == Obiekty.ParametrySystemu.FiskalizacjaFaktur.ZawszeVAT)
                                trybPowiadomienia = true;
                            else if (Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizujFaktury == Obiekty.ParametrySystemu.FiskalizacjaFaktur.GdyFakturaDetaliczna && ostatnioZapisanyDokument.Kontrahent.Detaliczny)
                                trybPowiadomienia = true;
                            break;
                    }

                    // właściwe wyświetlenie komunikatu
                    if (trybPowiadomienia == true)
                        dialogResult = F_wyswietlDialogWydrukOstatniegoDokumentu("Dokument nie został jeszcze zarejestrowany fiskalnie, a według ustawień programu powinien. Co chcesz teraz zrobić?");
                }

                // licencje
                bool czyMoglbyDrukowac = Forest.Licencje.DostawcaManageraLicencji.ManagerLicencji.
                    CzyPosiadaUprawnieniaDoWersji(Forest.Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString, Forest.Licencje.NumerWersji.Id_Wersja_1_10);
                // All licence results and messages are computed up front, whatever the user picks.
                // Line breaks in each message are replaced with spaces, so it reads as one line in
                // the balloon near c_czas.
                string komunikatBrakuDrukowania = Forest.Licencje.DostawcaManageraLicencji.ManagerLicencji.
                    BrakUprawnienDoWersjiKomunikat(Forest.Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString, Forest.Licencje.NumerWersji.Id_Wersja_1_10,
                    "wydruku ostatnio zapisanego dokumentu", true).Replace(Environment.NewLine, " ");

                // Fiscalisation needs rights to Id_Wersja_2_02, while printing needs
                // Id_Wersja_1_10. Both are checked against the connection string from the
                // settings.
                bool czyMoglbyFiskalizwac = Forest.Licencje.DostawcaManageraLicencji.ManagerLicencji.
                    CzyPosiadaUprawnieniaDoWersji(Forest.Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString, Forest.Licencje.NumerWersji.Id_Wersja_2_02);
                string komunikatBraukFiskalizacji = Forest.Licencje.DostawcaManageraLicencji.ManagerLicencji.
                    BrakUprawnienDoWersjiKomunikat(Forest.Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString, Forest.Licencje.NumerWersji.Id_Wersja_2_02,
                    "fiskalizacji ostatnio zapisanego dokumentu", true).Replace(Environment.NewLine, " ");

                // wykonanie akcji
                switch (dialogResult)
                {
                    // Each action runs only if its licence check passed. Otherwise the matching
                    // message is shown as a balloon anchored at c_czas.
                    case Forest.Kontrolki.Final.Inne.WydrukOstatniegoDokumentuDialog.RezultatEnum.Drukuj:
                        if (czyMoglbyDrukowac == true)
                            F_wydrukujOstatnioZapisanyDokument();
                        else
                            Forest.Obiekty.Kontekst.Dymek.F_pokazDymek(c_czas, komunikatBrakuDrukowania, true, null);
                        break;
                    // Zatwierdz fiscalises without printing.
                    case Forest.Kontrolki.Final.Inne.WydrukOstatniegoDokumentuDialog.RezultatEnum.Zatwierdz:
                        if(czyMoglbyFiskalizwac == true)
                            F_fiskalizujOstatnioZapisanyDokument();
                        else
                            Forest.Obiekty.Kontekst.Dymek.F_pokazDymek(c_czas, komunikatBraukFiskalizacji, true, null);
                        break;
                    // Fiscalises first, then prints. The only check consulted on this path is the
                    // fiscalisation licence.
                    case Forest.Kontrolki.Final.Inne.WydrukOstatniegoDokumentuDialog.RezultatEnum.FiskalizujIDrukuj:
                        if (czyMoglbyFiskalizwac)
                        {
                            F_fiskalizujOstatnioZapisanyDokument();
                            F_wydrukujOstatnioZapisanyDokument();
                        }
                        else
                            Forest.Obiekty.Kontekst.Dymek.F_pokazDymek(c_czas, komunikatBraukFiskalizacji, true, null);
                        break;
                    // Nic and Anuluj leave the document untouched.
                    case Forest.Kontrolki.Final.Inne.WydrukOstatniegoDokumentuDialog.RezultatEnum.Nic:
                    case Forest.Kontrolki.Final.Inne.WydrukOstatniegoDokumentuDialog.RezultatEnum.Anuluj:
                        break;
                }
            }
        }
        #endregion
        #region obsługa zdarzeń generowanych przez dialogi

        /// <summary>
        /// Pushes each reported state onto m_stanyDzialania unless it equals the current top, so
        /// repeated reports of one state add a single entry. For example, with [Nic,
        /// ZakupZrecznie], reporting ZakupZrecznie leaves the list unchanged, while ZwrotDialog
        /// makes it [Nic, ZakupZrecznie, ZwrotDialog].
        /// </summary>
        private void Presenter_ZmianaStanuDzialania(StanDzialaniaEnum stan)
        {
            if (stan == StanDzialaniaEnum.Wylaczanie)
            {
                // Entering Wylaczanie stops the clock timer before the state is recorded.
                c_zegar.Enabled = false;
            }

            if (m_stanyDzialania.Count == 0 || (m_stanyDzialania.Count > 0 && !(m_stanyDzialania[m_stanyDzialania.Count - 1] == stan)))
                m_stanyDzialania.Add(stan);
        }

        /// <summary>
        /// Pops only when more than one dialog is open and the closing dialog is the top of
        /// m_dialogi. A closing dialog that is not on top changes nothing, and the base dialog is
        /// never removed.
        /// </summary>
        private void dialog_Closing(ForestDialog dialog)
        {
            if (m_dialogi.Count > 1)
            {
                if (dialog != m_dialogi[m_dialogi.Count - 1])
                {
                    return;
                }
                // A state is popped only for dialogs that changed it, and only while at least two
                // states remain. The new top is copied into both StanDzialania and Kontekst so the
                // presenter and the context agree. For example, [Nic, ZwrotDialog] becomes [Nic]
                // with state Nic.
                if (dialog.ZmienilStanDzialnia && m_stanyDzialania.Count > 1)
                {
                    m_stanyDzialania.RemoveAt(m_stanyDzialania.Count - 1);
                    StanDzialania = m_stanyDzialania[m_stanyDzialania.Count - 1];
                    Forest.Obiekty.Kontekst.KontekstInstance.StanDzialania = StanDzialania;
                }
                // The dialog stack is popped even when the state stack was not, so the two lists
                // can differ in length.
                m_dialogi.RemoveAt(m_dialogi.Count - 1);
                // The dialog now on top becomes c_aktywnyDialog and gets focus, which later
                // snapshots and menu checks rely on.
                c_aktywnyDialog = m_dialogi[m_dialogi.Count - 1];
                c_aktywnyDialog.F_oddajFocus();
            }
        }
        #endregion

        #region wyjście z programu

        /// <summary>
        /// Releases resources and ends the process. The m_zwolnionoZasoby guard makes a second call
        /// return at once, which is the only way a caller continues past this call.
        /// </summary>
        private void F_zwolnijZasobyAplikacji()
        {
            // to zapobiega wielokrotnemumu oddawaniu zasobów
            if (m_zwolnionoZasoby)
                return;

            // The flag is set first, inside the try, so a failing release step still counts as
            // done and is not retried. Any exception is swallowed so the exit below is reached.
            try
            {
                m_zwolnionoZasoby = true;

                // minimilizuję okno
                this.WindowState = FormWindowState.Minimized;
                // The window is minimised and removed from the taskbar before the slower release
                // steps run.
                this.ShowInTaskbar = false;


                // zwalnia zasoby oprogramowania
                if (Forest.Obiekty.Kontekst.TrybDebug)
                    Logger.F_zwolnijZasoby();

                // to zamyka łączność z czytnikiem RS200
                m_logikaBiznesowa.F_zwolnijZasoby();
            }
            catch (Exception)
            {
            }

            // wyjście z programu
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Zamknięcie aplikacji z komunikatem
        /// </summary>
        /// <param name="komunikat">Treść komunikatu</param>
        private void F_zamknijAplikacje(string komunikat)
        {
            // Passes awaryjnie as false, so this path removes the restore point.
            F_zamknijAplikacje(komunikat, false);
        }

        /// <summary>
        /// Zamknięcie aplikacji z komunikatem
        /// </summary>
        /// <param name="komunikat">Treść komunikatu</param>
        /// <param name="awaryjnie">zamknięcie aplikacji w trybie awaryjnym (bez usuwania punktu przywracania)</param>
        private void F_zamknijAplikacje(string komunikat, bool awaryjnie)
        {
            // A null or empty message skips the error dialog and closes silently.
            if (komunikat != null && komunikat != string.Empty)
                F_wyswietlDialogBledu(TypBleduEnum.Blad, komunikat);

            // do wykonyania jeżeli nie zamykamy aplikacji w sposób awaryjny
            if (!awaryjnie)
            {
                // The restore point belongs to Kontekst's current employee. Emergency closing
                // leaves it in place.
                F_usunPunktPrzywracania(Forest.Obiekty.Kontekst.KontekstInstance.BiezacyPracownik);
            }

            // w przypadku logowania systemowego wyłączany jest komputer
            if (Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu != null
                && Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.TypLogowania
                == Forest.Obiekty.ParametrySystemu.LogowanieTypEnum.Windows)
            {
                // With system login, the computer's shutdown is asked for before resources are
                // released, because the process exits inside F_zwolnijZasobyAplikacji.
                Shell.F_wylaczKomputer();
                F_zwolnijZasobyAplikacji();
            }
            else
            {
                // With graphic effects on, ZamknijDialog is shown over a snapshot of the active
                // dialog before resources are released. Without them, the closing goes straight to
                // release.
                if (MiviNor.KontrolkiUstawienia.EfektyGraficzne)
                {
                    Bitmap zdjecie = this.F_zwrocZdjecieKontrolki(c_aktywnyDialog, true);

                    ZamknijDialog czyOtworzycProgramLogowania = new ZamknijDialog();
                    F_inicjujDialog(czyOtworzycProgramLogowania);

                    czyOtworzycProgramLogowania.ZdjecieDialogu = zdjecie;

                    F_wyswietlDialog(czyOtworzycProgramLogowania, true, null, true);
                }
                F_zwolnijZasobyAplikacji();
                // Reached only if F_zwolnijZasobyAplikacji returned early because resources were
                // already released. Closing then leads to OnClosed, which also exits.
                this.Close();
            }
        }
        /// <summary>
        /// Zamknięcie aplikacji gdy zostanie zamknięta forma
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            // The base handler runs first so Closed subscribers are notified. Then the process
            // ends with code 0, whatever other forms or threads are still running.
            base.OnClosed(e);
            System.Environment.Exit(0);
        }

        #endregion

        #region rożność


        /// <summary>
        /// Załadowanie danych obsługujących logowanie
        /// Program został przewidziany na obsługę każdego rodzaju logowanie więc badana byłr stan ustawień
        /// </summary>
        private void F_inicjujLogowanie()
        {
            // tworzenie zmiennych
            IPanelLogowania dologowanieLogGlownego = null;
            // Panels are chosen in two passes: main and lock login by TypLogowania, then the
            // additional-login, balance and cash-withdrawal panels by TypDologowania. Each dialog
            // gets its own panel instance, and user lists are assigned after both passes.
            IPanelLogowania dologowanieBilOtwarcia = null;
            IPanelLogowania dologowanieBilZamkniecia = null;
            IPanelLogowania logowanieGlowne = null;
            IPanelLogowania logowanieBlokada = null;
            IPanelLogowania pobranieDodatnie = null;
            IPanelLogowania pobranieUjemne = null;

            System.Collections.Generic.List<Uzytkownik> listaLogGlownego;
            System.Collections.Generic.List<Uzytkownik> listaDologBil;
            System.Collections.Generic.List<Uzytkownik> listaBilOtw;
            System.Collections.Generic.List<Uzytkownik> listaBilZamkn;
            System.Collections.Generic.List<Uzytkownik> listaUprawnionychDoPobran;

            // logowanie do zesji
            switch (Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.TypLogowania)
            {
                // Logowanie do systemu
                case ParametrySystemu.LogowanieTypEnum.Windows:
                    // zmiana powłoki explorer na powłokę forest
                    try
                    {
                        // Windows login needs Forest as the shell. If it is not, it is set, the
                        // user is informed, shutdown is requested, and the method returns before
                        // any panel is assigned.
                        if (!Shell.F_czyShellemJestForest())
                        {
                            Shell.F_UstawShellaForest();

                            F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k71);
                            Shell.F_wylaczKomputer();
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A registry failure is logged with the full exception, reported, and
                        // Application.Exit is requested. The method returns without configuring
                        // any login.
                        Logger.F_loguj("Błąd podczas modyfikacji rejestru windows\r\n" + ex.ToString());
                        F_wyswietlDialogBledu(TypBleduEnum.Blad, "Nie udało się dokonać zmian w rejestrze windows. Prawdopodobnie użytkownik nie ma odpowiednich uprawnień. Spróbuj uruchomić program 'jako administrator'.");
                        Application.Exit();
                        return;
                    }

                    logowanieGlowne = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieWindows();
                    logowanieBlokada = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieWindows();
                    c_logowanieDialog.F_ustawRodzajLogowania(logowanieGlowne);
                    c_blokadaDialog.F_ustawRodzajLogowania(logowanieBlokada);
                    break;

                // logowanie hasłem
                case ParametrySystemu.LogowanieTypEnum.Kod:
                    // zmianę powłoki forest na powłokę explorer
                    try
                    {
                        // Code login needs the Explorer shell, so a Forest shell is switched back
                        // and the machine is shut down, mirroring the Windows case.
                        if (Shell.F_czyShellemJestForest())
                        {
                            Shell.F_UstawShellaExplorer();

                            F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k70);
                            Shell.F_wylaczKomputer();
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.F_loguj("Błąd podczas modyfikacji rejestru windows\r\n" + ex.ToString());
                        F_wyswietlDialogBledu(TypBleduEnum.Blad, "Nie udało się dokonać zmian w rejestrze windows. Prawdopodobnie użytkownik nie ma odpowiednich uprawnień. Spróbuj uruchomić program 'jako administrator'.");
                        Application.Exit();
                        return;
                    }

                    logowanieGlowne = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieKod();
                    logowanieBlokada = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieKod();
                    c_logowanieDialog.F_ustawRodzajLogowania(logowanieGlowne);
                    c_blokadaDialog.F_ustawRodzajLogowania(logowanieBlokada);
                    break;

                // logowanie pinem
                case ParametrySystemu.LogowanieTypEnum.KodPin:
                    // zmianę powłoki forest na powłokę explorer
                    try
                    {
                        // PIN login applies the same shell rule as code login.
                        if (Shell.F_czyShellemJestForest())
                        {
                            Shell.F_UstawShellaExplorer();

                            F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k70);
                            Shell.F_wylaczKomputer();
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.F_loguj("Błąd podczas modyfikacji rejestru windows\r\n" + ex.ToString());
                        F_wyswietlDialogBledu(TypBleduEnum.Blad, "Nie udało się dokonać zmian w rejestrze windows. Prawdopodobnie użytkownik nie ma odpowiednich uprawnień. Spróbuj uruchomić program 'jako administrator'.");
                        Application.Exit();
                        return;
                    }

                    logowanieGlowne = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieKodPin();
                    logowanieBlokada = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieKodPin();
                    c_logowanieDialog.F_ustawRodzajLogowania(logowanieGlowne);
                    c_blokadaDialog.F_ustawRodzajLogowania(logowanieBlokada);
                    break;

                // logowanie użytkownikiem
                case ParametrySystemu.LogowanieTypEnum.Uzytkownik:
                    // zmianę powłoki forest na powłokę explorer
                    try
                    {
                        // User login applies the same shell rule, then also loads the user list
                        // into the main login dialog.
                        if (Shell.F_czyShellemJestForest())
                        {
                            Shell.F_UstawShellaExplorer();

                            F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k70);
                            Shell.F_wylaczKomputer();
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.F_loguj("Błąd podczas modyfikacji rejestru windows\r\n" + ex.ToString());
                        F_wyswietlDialogBledu(TypBleduEnum.Blad, "Nie udało się dokonać zmian w rejestrze windows. Prawdopodobnie użytkownik nie ma odpowiednich uprawnień. Spróbuj uruchomić program 'jako administrator'.");
                        Application.Exit();
                        return;
                    }

                    logowanieGlowne = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieUzytkownik();
                    logowanieBlokada = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieUzytkownik();

                    // przyjmowanie listy użytkowników do obu okien logowania
                    listaLogGlownego = F_DBzwrocListeUzytkownikow(null, false);
                    c_logowanieDialog.F_ustawRodzajLogowania(logowanieGlowne);
                    c_logowanieDialog.F_przyjmijPracownikow(listaLogGlownego);

                    c_blokadaDialog.F_ustawRodzajLogowania(logowanieBlokada);
                    break;
            }

            // dologowanie
            switch (Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.TypDologowania)
            {
                // logowanie hasłem
                case ParametrySystemu.LogowanieTypEnum.Kod:
                    // TypDologowania has cases for Kod, KodPin and Uzytkownik only. For any other
                    // value, all additional-login panels stay null.
                    dologowanieLogGlownego = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieKod();
                    // The same panel type is created separately for the additional-login dialog
                    // and for both balance and withdrawal dialogs.
                    c_dologowanieDialog.F_ustawRodzajLogowania(dologowanieLogGlownego); // ustawienia panela dla dologowania (w zasadzie to niepotrzebne)

                    // ustawiam panele dla okien, których to bilansowanie dotyczy
                    dologowanieBilOtwarcia = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieKod();
                    dologowanieBilZamkniecia = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieKod();
                    pobranieDodatnie = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieKod();
                    pobranieUjemne = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieKod();
                    break;

                // logowanie pinem
                case ParametrySystemu.LogowanieTypEnum.KodPin:
                    dologowanieLogGlownego = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieKodPin();
                    c_dologowanieDialog.F_ustawRodzajLogowania(dologowanieLogGlownego);

                    // ustawiam panele dla okien, których to bilansowanie dotyczy
                    dologowanieBilOtwarcia = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieKodPin();
                    dologowanieBilZamkniecia = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieKodPin();
                    pobranieDodatnie = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieKodPin();
                    pobranieUjemne = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieKodPin();
                    break;

                // logowanie użytkownikiem
                case ParametrySystemu.LogowanieTypEnum.Uzytkownik:
                    dologowanieLogGlownego = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieUzytkownik();
                    c_dologowanieDialog.F_ustawRodzajLogowania(dologowanieLogGlownego);

                    // ustawiam panele dla okien, których to bilansowanie dotyczy
                    dologowanieBilOtwarcia = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieUzytkownik();
                    dologowanieBilZamkniecia = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieUzytkownik();
                    pobranieDodatnie = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieUzytkownik();
                    pobranieUjemne = new Forest.Kontrolki.Final.Logowanie.Panele.LogowanieUzytkownik();
                    break;
            }

            // If either pass left its panel null, a message box is shown and setup continues with
            // those null panels.
            if (dologowanieBilOtwarcia == null || logowanieGlowne==null)
                MessageBox.Show("nie ma jescze takich logowana");
            // przyjmuję listę użytkowników do okien logowania
            listaLogGlownego = F_DBzwrocListeUzytkownikow(null, false);
            // Main and additional-login dialogs get lists fetched with a null filter; the balance
            // and withdrawal dialogs get lists fetched by a permission string.
            c_logowanieDialog.F_przyjmijPracownikow(listaLogGlownego);

            // przyjmowanie listy użytkowników do doLogowania
            listaDologBil = F_DBzwrocListeUzytkownikow(null, false);
            c_dologowanieDialog.F_przyjmijPracownikow(listaDologBil);

            // bilans otwarcia
            // przyjmowanie listy użytkowników potrzebne w przypadku logowania się użytkownikiem i hasłem
            listaBilOtw = F_DBzwrocListeUzytkownikow("sesja:bilans:zatwierdzanie", false);
            // Opening and closing balances both use the "sesja:bilans:zatwierdzanie" list, each
            // fetched separately and paired with its own panel.
            c_bilansOtwarciaDialog.F_ustawRodzajLogowania(dologowanieBilOtwarcia, listaBilOtw);

            // bilans zamknięcia
            listaBilZamkn = F_DBzwrocListeUzytkownikow("sesja:bilans:zatwierdzanie", false);
            c_bilansZamknieciaDialog.F_ustawRodzajLogowania(dologowanieBilZamkniecia, listaBilZamkn);

            // pobranie dodatnie
            listaUprawnionychDoPobran = F_DBzwrocListeUzytkownikow("sprzedaż:pobranie", false);
            // Both withdrawal dialogs use the "sprzedaż:pobranie" list. The variable is reused,
            // but each dialog receives its own fetched list.
            c_pobranieDodatnieDialog.F_ustawRodzajLogowania(pobranieDodatnie, listaUprawnionychDoPobran);

            // pobranie ujemne;
            listaUprawnionychDoPobran = F_DBzwrocListeUzytkownikow("sprzedaż:pobranie", false);
            c_pobranieUjemneDialog.F_ustawRodzajLogowania(pobranieUjemne, listaUprawnionychDoPobran);
        }

        /// <summary>
        /// zdarzenie dotyczące zmiany widoczności kontrolki
        /// </summary>
        /// <param name="e"></param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // The clock timer runs only while the form is visible, so a hidden form does not
            // update the labels.
            c_zegar.Enabled = Visible;
        }

        /// <summary>
        /// odświeżanie zegara
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void c_zegar_Tick(object sender, EventArgs e)
        {
            // DateTime.Now is read once, so the time and date labels describe the same instant.
            DateTime czas = DateTime.Now;
            string _godzina = czas.Hour.ToString();
            // Each component is zero-padded to two digits. For example, 9:05:07 gives "09:05:07",
            // and day 3 of month 7 gives "03-07"; the year is not padded.
            if (_godzina.Length < 2) _godzina = "0" + _godzina;

            string _minuta = czas.Minute.ToString();
            if (_minuta.Length < 2) _minuta = "0" + _minuta;

            string _sekunda = czas.Second.ToString();
            if (_sekunda.Length < 2) _sekunda = "0" + _sekunda;

            string godzina = _godzina + ":" + _minuta + ":" + _sekunda;
            this.c_czas.Text = godzina;

            string dzien = czas.Day.ToString();
            if (dzien.Length < 2) dzien = "0" + dzien;

            string miesiac = czas.Month.ToString();
            if (miesiac.Length < 2) miesiac = "0" + miesiac;

            string rok = czas.Year.ToString();
            string _dzienTygodnia = "";

            // Weekday names are fixed Polish strings chosen from DayOfWeek, so the current culture
            // does not affect them.
            switch (czas.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    _dzienTygodnia = "Poniedziałek";
                    break;
                case DayOfWeek.Tuesday:
                    _dzienTygodnia = "Wtorek";
                    break;
                case DayOfWeek.Wednesday:
                    _dzienTygodnia = "Środa";
                    break;
                case DayOfWeek.Thursday:
                    _dzienTygodnia = "Czwartek";
                    break;
                case DayOfWeek.Friday:
                    _dzienTygodnia = "Piątek";
                    break;
                case DayOfWeek.Saturday:
                    _dzienTygodnia = "Sobota";
                    break;
                case DayOfWeek.Sunday:
                    _dzienTygodnia = "Niedziela";
                    break;
            }

            // The date label reads weekday, then day-month-year separated by hyphens.
            string data = _dzienTygodnia + ", " + dzien + "-" + miesiac + "-" + rok;
            this.c_data.Text = data;
        }


        /// <summary>
        /// Wyświetlenie okna logowania się do sesji
        /// </summary>
        private void F_logujSieDoSesji()
        {
            // A failed session login closes the application through F_zamknijAplikacje with
            // message k45. This is the normal path, so the restore point is removed.
            bool czyZalogowano = this.F_BDzalogujSieDoSesji();
            if (!czyZalogowano)
                F_zamknijAplikacje(Komunikaty.k45);
        }

        /// <summary>
        /// proces związany z logowaniem się do sesji
        /// </summary>
        /// <param name="stworz"></param>
        /// <param name="pokazOknoOtwieraniaBilansu"></param>
        private void F_pracujZSesja(bool stworz, bool pokazOknoOtwieraniaBilansu)
        {
            // w zależności od parametru tworzy nowa sesję
            if (stworz)
                F_DBdokonajOtwarciaSesji();
            else
                pokazOknoOtwieraniaBilansu = false;

            // wyświetlenie okna logowania sie d sesji
            F_logujSieDoSesji();

            // When stworz is false, the opening-balance window has already been suppressed above,
            // whatever was passed. Subscribers hear of the login with Kontekst's current employee
            // only after F_logujSieDoSesji returns.
            if (PresenterZalogowanoPracownika != null) PresenterZalogowanoPracownika(Obiekty.Kontekst.KontekstInstance.BiezacyPracownik);

            // jeżeli była czynność logowania sie do sesji w momencie pierwszego logowania
            // do programu należy wyświetlić okno otwarcia bilansu
            if (pokazOknoOtwieraniaBilansu)
                F_wyswietlBilans();
            else
            {
                // Without the balance window, a new document is started and then the saved restore
                // point is restored on top of it. With the window, F_wyswietlBilans is the only
                // next step.
                F_rozpocznijNowyDokument();
                F_przywrocPunktPrzywracania();
            }
        }
        #endregion
    }
}
