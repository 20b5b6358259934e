using Forest.Obiekty;
using MiviNor;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using static Forest.Obiekty.ParametrySystemu;

namespace Forest.Presenter.Base
{
    public partial class Presenter
    {
        /// <summary>
        /// Minimises the program unless it is in a login state, in sales invoicing or in
        /// card-confirmation printing. Before minimising, every dialog other than the presenter
        /// itself is shrunk to zero size.
        /// </summary>
        public void F_minimalizuj()
        {
            // The menu is closed even when the state check below then refuses to minimise.
            if (c_aktywnyDialog == c_menuDialog)
            {
                dialog_Closing(c_menuDialog);
                c_menuDialog.F_zamknijDialog();
            }

            if ((Kontekst.KontekstInstance.StanDzialania == StanDzialaniaEnum.LogowanieManagera ||
                Kontekst.KontekstInstance.StanDzialania == StanDzialaniaEnum.Logowanie ||
                Kontekst.KontekstInstance.StanDzialania == StanDzialaniaEnum.LogowaniePracownika ||
                Kontekst.KontekstInstance.StanDzialania == StanDzialaniaEnum.FakturaSprzedaz) ||
                Kontekst.KontekstInstance.StanDzialania == StanDzialaniaEnum.PotwierdzenieWydrukuPotwierdzeniaKarty)
                return;

            // The presenter appears in m_dialogi itself, so it is skipped. Only the other dialogs
            // are collapsed to 0x0 before the whole window is minimised.
            foreach (ForestDialog i in m_dialogi)
            {
                if (i != this)
                    i.Size = new Size(0, 0);
            }

            WindowState = FormWindowState.Minimized;
            // Records that the program was minimised by this method, separately from WindowState.
            m_programZminimalizowany = true;
        }

        /// <summary>
        /// Rebuilds the current document with a new percentage discount. Every item is voided and
        /// removed, the sales list is cleared, and each item from the list returned by
        /// F_zwrocDoRabatuPozycjeZbilansowane is bought again through F_zakupTowar with the new
        /// discount. The beeper is switched off for the whole replay and its previous setting is
        /// restored at the end. Layout is suspended in the same span.
        /// </summary>
        public void F_nadajRabatIstniejacymPozycjom(decimal? rabatProcentowy)
        {
            bool beeper = Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.UzywajBeepera;
            Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.UzywajBeepera = false;

            SuspendLayout();
            Dokument dokument = Kontekst.KontekstInstance.BiezacyDokument;

            // A separate copy is needed because F_stornujPozycje with true removes items from
            // dokument.Pozycje, which would change the collection being walked.
            List<Pozycja> pozycjeDoZakupu = new List<Pozycja>();

            foreach (Pozycja pozycja in dokument.Pozycje)
                pozycjeDoZakupu.Add(pozycja);

            for (int i = 0; i < pozycjeDoZakupu.Count; i++)
                F_stornujPozycje(pozycjeDoZakupu[i], true);

            // With online sale saving, this waits in 50 ms steps until the business logic reports
            // every item saved before removal is requested. There is no time limit on the wait.
            if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZapisOnLineSprzedazy)
                while (!m_logikaBiznesowa.F_czyWszystkiePozycjeZapisane())
                    Thread.Sleep(50);

            m_logikaBiznesowa.F_zglosBiezacePozycjeDoUsuniecia();
            c_sprzedazDialog.F_usunWszystkiePozycjeZListy();
            // From here on, the re-purchase loop works on the list returned by this call, not on
            // the copy taken above.
            pozycjeDoZakupu = F_zwrocDoRabatuPozycjeZbilansowane(pozycjeDoZakupu);

            // CzyZmianaWszystkichRabatow is true only while the items are being bought again and
            // is reset right after the loop.
            Kontekst.KontekstInstance.CzyZmianaWszystkichRabatow = true;

            for (int i = 0; i < pozycjeDoZakupu.Count; i++)
            {
                Pozycja aktualna = pozycjeDoZakupu[i];
                Towar towar = aktualna.Towar;
                decimal ilosc = aktualna.Ilosc;
                decimal? rabat = rabatProcentowy;
                // With a discount of 0 or less the user-entered price is dropped (cena null), so a
                // call from F_usunWszystkieRabaty restores normal prices. With 0.1 the item keeps
                // CenaWprowadzonaPrzezUzytkownika. A null discount makes the comparison false, so
                // the user price is kept.
                decimal? cena = (rabatProcentowy <= 0) ? (decimal?)null : aktualna.CenaWprowadzonaPrzezUzytkownika;

                F_zakupTowar(towar, ilosc, rabat, cena, aktualna.Opis, false, false, false);
            }

            Kontekst.KontekstInstance.CzyZmianaWszystkichRabatow = false;

            Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.UzywajBeepera = beeper;
            ResumeLayout();
        }

        /// <summary>
        /// Funkcja sluzaca do usuniecia wszystkich rabatow z biezacego dokumentu.
        /// </summary>
        public void F_usunWszystkieRabaty()
        {
            // The menu is closed first. The action then runs only in the plain sales state and
            // returns silently otherwise.
            if (c_aktywnyDialog == c_menuDialog)
            {
                dialog_Closing(c_menuDialog);
                c_menuDialog.F_zamknijDialog();
            }

            if (Kontekst.KontekstInstance.StanDzialania != StanDzialaniaEnum.Sprzedaz)
                return;

            // With online fiscalisation of sales, only message k140 is shown and the document is
            // left unchanged.
            if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaOnLineSprzedazy)
            {
                Kontekst.IPresenter.F_wyswietlInformacje(Komunikaty.k140);
            }
            else
            {
                // Removing all discounts needs the licence right for version Id_Wersja_1_10,
                // checked against the configured connection string.
                bool firobaElita = (Licencje.DostawcaManageraLicencji.ManagerLicencji.CzyPosiadaUprawnieniaDoWersji(Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString, Licencje.NumerWersji.Id_Wersja_1_10));
                if (firobaElita)
                {
                    // The order matters. The removal flag and CzyOrabatowane are set before items
                    // are rebuilt at a 0 discount, and the final document discount is zeroed only
                    // after the rebuild. The flag is cleared last.
                    Kontekst.KontekstInstance.CzyUsuwanieWszystkichRabatow = true;
                    Kontekst.KontekstInstance.BiezacyDokument.CzyOrabatowane = false;
                    F_nadajRabatIstniejacymPozycjom(0);
                    Kontekst.KontekstInstance.BiezacyDokument.UdzielonyRabatKoncowy = 0;
                    Kontekst.KontekstInstance.CzyUsuwanieWszystkichRabatow = false;
                }
                else
                {
                    // New lines in the licence message are replaced with spaces so it reads as one
                    // line in the tooltip shown for c_czas.
                    string blad = Licencje.DostawcaManageraLicencji.ManagerLicencji.BrakUprawnienDoWersjiKomunikat(Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString, Licencje.NumerWersji.Id_Wersja_1_10, "usuwania wszystkich rabatów z dokumentu", true).Replace(Environment.NewLine, " ");
                    Kontekst.Dymek.F_pokazDymek(c_czas, blad, true, null);
                }
            }
        }

        /// <summary>
        /// Funkcja anulujaca pozycje ze zwrotu detalicznego.
        /// </summary>
        public void F_stornujPozycjeZwrotu(Pozycja pozycja)
        {
            // The passed item is changed in place: its type is set to Zwrot before the business
            // logic creates the cancelling item, which is then fiscalised.
            pozycja.TypPozycji = Pozycja.TypPozycjiEnum.Zwrot;
            Pozycja nowaPozycja = m_logikaBiznesowa.F_anulujPozycje(pozycja);
            F_fiskalizujPozycje(nowaPozycja);
        }

        /// <summary>
        /// Funkcja anulujaca pozycje z faktury detalicznej.
        /// </summary>
        public void F_stornujPozycjeFakturyDetalicznej(Pozycja pozycja)
        {
            // Same as the return variant, but the item is marked as a retail-invoice item before
            // cancellation.
            pozycja.TypPozycji = Pozycja.TypPozycjiEnum.FakturaDetaliczna;
            Pozycja nowaPozycja = m_logikaBiznesowa.F_anulujPozycje(pozycja);
            F_fiskalizujPozycje(nowaPozycja);
        }

        /// <summary>
        /// Voids an item without removing it from the document. Linked packaging and recycling-fee
        /// items are voided as well.
        /// </summary>
        public void F_stornujPozycje(Pozycja pozycja)
        {
            F_stornujPozycje(pozycja, false);
        }

        /// <summary>
        /// Creates a cancelling item through the business logic and fiscalises it. It then lowers
        /// the per-product purchased quantity in Dokument.IlosciZakupionychTowarow. Example: 5
        /// units recorded and an item of 2 voided leaves 3.
        /// </summary>
        public void F_stornujPozycje(Pozycja pozycja, bool usunZKolekcji)
        {
            Pozycja nowaPozycja = m_logikaBiznesowa.F_anulujPozycje(pozycja);
            F_fiskalizujPozycje(nowaPozycja);

            Decimal iloscZakupionychTowarow = Dokument.IlosciZakupionychTowarow[pozycja.Towar.Id];
            Dokument.IlosciZakupionychTowarow[pozycja.Towar.Id] = iloscZakupionychTowarow - pozycja.Ilosc;

            // With usunZKolekcji, both the original item and its cancelling item are taken out of
            // the document, matched by reference, and linked items are not touched. Without it,
            // both stay and linked items are voided.
            if (usunZKolekcji)
            {
                Dokument dokument = Kontekst.KontekstInstance.BiezacyDokument;
                for (int i = 0; i < dokument.Pozycje.Count; i++)
                {
                    if (dokument.Pozycje[i] == pozycja)
                    {
                        dokument.Pozycje.RemoveAt(i);
                    }
                }

                // The cancelling item is removed only if it is found in the document's collection.
                for (int i = 0; i < dokument.Pozycje.Count; i++)
                {
                    if (dokument.Pozycje[i] == nowaPozycja)
                    {
                        dokument.Pozycje.RemoveAt(i);
                    }
                }
            }
            else
            {
                // A linked packaging item that is a recycling fee is skipped here, because fees
                // are handled by the branch below.
                if (pozycja.Towar.OpakowaniePoziazane != null
                    && !pozycja.Towar.OpakowaniePoziazane.StanowiOplateRecyklingowa)
                {
                    foreach (Pozycja pozycjaWDokumencie in Kontekst.KontekstInstance.BiezacyDokument.Pozycje)
                    {
                        // Only items added after the voided one (higher Lp), for the linked
                        // packaging product and allowed to be removed, qualify. The recursive call
                        // also voids that item's own linked items.
                        if (pozycjaWDokumencie.Lp > pozycja.Lp
                            && pozycjaWDokumencie.Towar == pozycja.Towar.OpakowaniePoziazane
                            && pozycjaWDokumencie.CzyMozeBycUsunieta)
                        {
                            F_stornujPozycje(pozycjaWDokumencie);
                            // The loop stops after the first match, so one voided item cancels at
                            // most one packaging item.
                            break;
                        }
                    }
                }

                if (pozycja.Towar.OplataRecyklingowa != null)
                {
                    // The first later removable item for the product's recycling fee is voided, if
                    // there is one.
                    Pozycja poz = Kontekst.KontekstInstance.BiezacyDokument.Pozycje.FirstOrDefault(p =>
                            p.Lp > pozycja.Lp && p.Towar == pozycja.Towar.OplataRecyklingowa && p.CzyMozeBycUsunieta);

                    if(poz != null)
                        F_stornujPozycje(poz);
                }
            }
        }

        /// <summary>
        /// Locks the workstation. It is refused with k18 in the start, login and already-locked
        /// states.
        /// </summary>
        public void F_blokujStanowisko()
        {
            if (StanDzialania == StanDzialaniaEnum.StanStartowy || StanDzialania == StanDzialaniaEnum.LogowaniePracownika ||
                StanDzialania == StanDzialaniaEnum.LogowanieManagera || StanDzialania == StanDzialaniaEnum.Blokada
                || StanDzialania == StanDzialaniaEnum.Logowanie)
            {
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k18);
                return;
            }

            F_wyswietlNaWyswietlaczu(WzorzecWyswietlaczaEnum.Powitanie, null);
            // With Windows login the operating-system lock is used and the in-program lock dialog
            // is not shown. Otherwise the lock dialog opens in the Blokada state.
            if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.TypLogowania == LogowanieTypEnum.Windows)
                Shell.LockWorkStation();
            else
                F_wyswietlDialog(c_blokadaDialog, StanDzialaniaEnum.Blokada, true, null, true);
        }

        /// <summary>
        /// Unlocks by a second login. The candidate list holds users with the unlock permission,
        /// minus the current worker. The lock dialog is closed only when
        /// F_sprawdzUprawnienieLubDologuj returns true.
        /// </summary>
        public void F_odblokujStanowiskoPrzezDologowanie()
        {
            string uprawnienie = "sesja:blokada:odblokowanie";
            List<Uzytkownik> wszyscyUzytkownicy = F_DBzwrocListeUzytkownikow(uprawnienie, false);
            List<Uzytkownik> uzytkownicyPozostali = new List<Uzytkownik>();

            foreach (Uzytkownik uzytkownik in wszyscyUzytkownicy)
            {
                if (uzytkownik.Id != Kontekst.KontekstInstance.BiezacyPracownik.Id)
                    uzytkownicyPozostali.Add(uzytkownik);
            }

            bool odblokuj = F_sprawdzUprawnienieLubDologuj(uprawnienie, uzytkownicyPozostali);
            if (odblokuj)
            {
                F_odblokujStanowisko();
            }
        }

        private void F_odblokujStanowisko()
        {
            c_blokadaDialog.F_zamknijDialog();
        }

        public void F_zakonczPobranieKasowe(List<Nominal> listaNominalow, Uzytkownik zatwierdzajacy, string uwagi, Kasa kasa)
        {
            // A null till is passed on as a null till id rather than causing an error.
            int? idKasy = kasa == null ? (int?)null : kasa.IdKasy;
            F_DBwprowadzRozliczenieKasowe(listaNominalow, zatwierdzajacy, uwagi, idKasy);

        }

        /// <summary>
        /// A positive cash draw may be entered only while selling, modifying an item, receiving
        /// stock or invoicing. Any other state shows k19 as information.
        /// </summary>
        public void F_wprowadzPobranieKasoweDodatnie()
        {
            switch (Kontekst.KontekstInstance.StanDzialania)
            {
                case StanDzialaniaEnum.SprzedazModyfikacjaPozycji:
                case StanDzialaniaEnum.Sprzedaz:
                case StanDzialaniaEnum.PrzyjeciaMagazynowe:
                case StanDzialaniaEnum.FakturaSprzedaz:
                    F_wyswietlDialog(c_pobranieDodatnieDialog, StanDzialaniaEnum.Pobranie, true, null, true);
                    break;
                default:
                    F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k19);
                    break;
            }
        }

        public void F_wprowadzPobranieKasoweUjemne()
        {
            switch (Kontekst.KontekstInstance.StanDzialania)
            {
                case StanDzialaniaEnum.SprzedazModyfikacjaPozycji:
                case StanDzialaniaEnum.Sprzedaz:
                case StanDzialaniaEnum.PrzyjeciaMagazynowe:
                case StanDzialaniaEnum.FakturaSprzedaz:
                    F_wyswietlDialog(c_pobranieUjemneDialog, StanDzialaniaEnum.Pobranie, true, null, true);
                    break;
                default:
                    // The negative variant shows the same k19 message, but as an error rather than
                    // as information.
                    F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k19);
                    break;
            }
        }

        /// <summary>
        /// The opening balance denominations are saved first, then the approving user is recorded
        /// as the one who opened the session.
        /// </summary>
        public void F_wprowadzBilansPoczatkowy(List<Nominal> daneBilansu, Uzytkownik zatwierdzajacy)
        {
            F_DBwprowadzBilansOtwarcia(daneBilansu);
            F_DBwprowadzOtwierajacegoSesji(zatwierdzajacy);
        }

        public void F_zakonczBilansPoczatkowy()
        {
            // Once the opening balance is done, a new document is started and the saved restore
            // point is brought back.
            F_rozpocznijNowyDokument();
            F_przywrocPunktPrzywracania();
        }

        public void F_wprowadzBilansKoncowy(List<Nominal> daneBilansu, Uzytkownik zatwierdzajacy)
        {
            // The closing balance denominations are saved, then the approving user is recorded as
            // the one closing the session.
            F_DBwprowadzBilansZamkniecia(daneBilansu);
            F_DBwprowadzZamykajacegoSesji(zatwierdzajacy);
        }

        public void F_zakonczBilansKoncowy()
        {
            // Ends the session with saving. Whether the program closes afterwards follows
            // ZamknijAplikacjePoSesji.
            F_zakonczSesje(true, Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZamknijAplikacjePoSesji);
        }

        private void F_wyswietlBilans()
        {
            F_wyswietlDialog(c_bilansOtwarciaDialog, StanDzialaniaEnum.Bilans, true, null, false);
        }

        /// <summary>
        /// With the check disabled, the program closes at once. With it enabled, the call is
        /// ignored in lock and login states and refused with k35 during a balance or cash draw. In
        /// the start state it closes directly. In any other state the session is ended or the
        /// worker is logged off first, and the program closes only if that succeeds.
        /// </summary>
        public void F_zamknijAplikacje(bool sprawdzCzyMoznaZamknacProgram)
        {
            StanDzialaniaEnum stanDzialania = Kontekst.KontekstInstance.StanDzialania;
            if (sprawdzCzyMoznaZamknacProgram)
            {
                if (stanDzialania == StanDzialaniaEnum.Blokada || stanDzialania == StanDzialaniaEnum.Logowanie || 
                    stanDzialania == StanDzialaniaEnum.LogowanieManagera || stanDzialania == StanDzialaniaEnum.LogowaniePracownika)
                    return;

                if (stanDzialania == StanDzialaniaEnum.Bilans || stanDzialania == StanDzialaniaEnum.BilansZamkniecia
                    || stanDzialania == StanDzialaniaEnum.Pobranie)
                {
                    F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k35);
                }
                else if (stanDzialania == StanDzialaniaEnum.StanStartowy)
                    F_zamknijAplikacje(string.Empty);
                else
                {
                    // Both per-worker session modes log the worker off the shift. Shared-session
                    // mode ends the whole session. An unknown mode does nothing.
                    ParametrySystemu.TrybPracyZmianowejEnum trybPracyZmianowej = Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.TrybPracyZmianowej;
                    switch (trybPracyZmianowej)
                    {
                    case TrybPracyZmianowejEnum.WszyscyPracownicyNaJednejSesji:
                        if (F_zakonczSesje())
                            F_zamknijAplikacje(string.Empty);
                        break;
                    case TrybPracyZmianowejEnum.OsobnaSessjaDlaKazdegoPracownika:
                        if (F_wylogujZeZmiany())
                            F_zamknijAplikacje(string.Empty);
                        break;
                    case TrybPracyZmianowejEnum.OsobnaSessjaDlaKazdegoPracownikaZLicznikamiKasowymi:
                        if (F_wylogujZeZmiany())
                            F_zamknijAplikacje(string.Empty);
                        break;
                    default:
                        break;
                    }
                }
            }
            else
                F_zamknijAplikacje(string.Empty);
        }

        public void F_raportujBlad()
        {
            // Logger resources are released before the external error reporter starts.
            Logger.F_zwolnijZasoby();
            string path = Path.GetDirectoryName(Application.ExecutablePath);
            // The reporter executable is expected in the same folder as the running program.
            path += @"\RaportBledow.exe";

            Process.Start(path);
        }

        /// <summary>
        /// Closes after a failure. The database session logout is skipped when the failure came
        /// from the database, but the connection is always dropped and graphic effects are switched
        /// off before the close.
        /// </summary>
        public void F_zamknijAplikacjeAwaryjnie(bool bladBazodanowy)
        {
            if (!bladBazodanowy)
                F_DBwylogujZSesjiPoAwarii();
            F_DBRozlaczConnectionPoAwarii();
            MiviNor.KontrolkiUstawienia.EfektyGraficzne = false;

            F_zamknijAplikacje(string.Empty, true);
        }

        private void F_zakonczSesje(bool zapisacSesje, bool zamknijAplikacje)
        {
            ParametrySystemu.TrybPracyZmianowejEnum trybPracyZmianowej = Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.TrybPracyZmianowej;
            // The database logout always happens. The session is closed in the database only when
            // saving is requested and the mode is not a plain per-worker session.
            F_DBwylogujZSesji();
            if (zapisacSesje && trybPracyZmianowej != TrybPracyZmianowejEnum.OsobnaSessjaDlaKazdegoPracownika)
            {
                Uzytkownik koncz;
                if (trybPracyZmianowej == TrybPracyZmianowejEnum.WszyscyPracownicyNaJednejSesji)
                    koncz = Kontekst.KontekstInstance.BiezacyPracownik;
                else
                    koncz = c_bilansZamknieciaDialog.Zatwierdzajacy;

                F_DBzakonczSesje();
            }
            // Subscribers are told that no worker is logged in.
            if (PresenterZalogowanoPracownika != null)
                PresenterZalogowanoPracownika(null);

            // A session id of -1 together with a null worker marks that no session is active.
            Kontekst.KontekstInstance.SesjaId = -1;
            Kontekst.KontekstInstance.BiezacyPracownik = null;

            // Closing here passes false, so the state checks of F_zamknijAplikacje(bool) are
            // skipped.
            if (zamknijAplikacje)
                F_zamknijAplikacje(false);
            else
                F_przejdzDoLogowania();
        }

        /// <summary>
        /// Returns false when ending is refused: a start, login, balance or lock state, an unsaved
        /// document, or a session opening time later than the local clock. Returns true once ending
        /// has been carried out or handed to the closing-balance dialog.
        /// </summary>
        public bool F_zakonczSesje()
        {
            if (Kontekst.KontekstInstance.StanDzialania == StanDzialaniaEnum.StanStartowy ||
                Kontekst.KontekstInstance.StanDzialania == StanDzialaniaEnum.Logowanie ||
                Kontekst.KontekstInstance.StanDzialania == StanDzialaniaEnum.LogowanieManagera ||
                Kontekst.KontekstInstance.StanDzialania == StanDzialaniaEnum.LogowaniePracownika ||
                Kontekst.KontekstInstance.StanDzialania == StanDzialaniaEnum.Bilans ||
                Kontekst.KontekstInstance.StanDzialania == StanDzialaniaEnum.BilansZamkniecia ||
                Kontekst.KontekstInstance.StanDzialania == StanDzialaniaEnum.Blokada)
            {
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k21);
                return false;
            }

            if (!F_czyDokumentyZakonczone())
            {
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k22);
                return false;
            }

            Sesja sesja = F_DBzwrocCzescioweSzczegolySesji();
            DateTime sesjaOtwarcie = sesja.DataOtwarcia;
            DateTime teraz = DateTime.Now;
            // A session that appears to open after the current time (for example, after the clock
            // is set back) is refused with k56.
            if (sesjaOtwarcie > teraz)
            {
                F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k56);
                return false;
            }

            ParametrySystemu.TrybPracyZmianowejEnum trybPracyZmianowej = Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.TrybPracyZmianowej;

            if (trybPracyZmianowej == TrybPracyZmianowejEnum.WszyscyPracownicyNaJednejSesji)
            {
                // In shared-session mode the session ends with saving and the program always
                // closes, whatever ZamknijAplikacjePoSesji says.
                F_zakonczSesje(true, true);
                return true;
            }
            else if (trybPracyZmianowej == TrybPracyZmianowejEnum.OsobnaSessjaDlaKazdegoPracownika)
            {
                // In plain per-worker mode, only the cash drawer is opened and k23 is shown. No
                // database logout happens here.
                F_otworzSzuflade(false, false, false);
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k23);
                return true;
            }
            
            bool przejdzDoBilansuZamkniecia = false;
            // In the remaining modes, a worker flagged to see the balance gets the closing-balance
            // dialog. The other path ends the session without saving. F_zakonczBilansKoncowy above
            // is the call in this file that ends it with saving.
            if (Kontekst.KontekstInstance.BiezacyPracownik.PokazujBilansPrzyZamknieciu)
                przejdzDoBilansuZamkniecia = true;
            
            if (przejdzDoBilansuZamkniecia)
            {
                F_wyswietlDialog(c_bilansZamknieciaDialog, StanDzialaniaEnum.BilansZamkniecia, true, null, false);
            }
            else
            {
                F_zakonczSesje(false, Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZamknijAplikacjePoSesji);
            }
            return true;
        }

        /// <summary>
        /// Returns false as soon as any open document has items but is not in the Zapisany save
        /// state. Empty documents never block. For example, documents with 0 items and 3 saved
        /// items pass, but a second one with 1 unsaved item fails.
        /// </summary>
        private bool F_czyDokumentyZakonczone()
        {
            foreach (int id in Kontekst.KontekstInstance.Dokumenty.Keys)
            {
                Dokument dokument = Kontekst.KontekstInstance.Dokumenty.GetValue(id).BiezacyDokument;

                if (dokument.Pozycje.Count > 0 && dokument.StanZapisu != Dokument.StanZapisuDokumentuEnum.Zapisany)
                    return false;
            }

            return true;
        }

        public bool F_wylogujZeZmiany()
        {
            if (c_aktywnyDialog == c_menuDialog)
            {
                dialog_Closing(c_menuDialog);
                c_menuDialog.F_zamknijDialog();
            }

            // Logging off is refused in the start and login states, during the opening balance,
            // while locked, and for invoices or card confirmations. Those last two are caught
            // either by state or by the current document's type.
            switch (Kontekst.KontekstInstance.StanDzialania)
            {
                case StanDzialaniaEnum.StanStartowy:
                case StanDzialaniaEnum.Logowanie:
                case StanDzialaniaEnum.LogowanieManagera:
                case StanDzialaniaEnum.LogowaniePracownika:
                    F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k25);
                    return false;
            }

            if (StanDzialania == StanDzialaniaEnum.Bilans)
            {
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k25);
                return false;
            }

            if (StanDzialania == StanDzialaniaEnum.Blokada)
            {
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k41);
                return false;
            }

            if (StanDzialania == StanDzialaniaEnum.FakturaSprzedaz ||
                (Kontekst.KontekstInstance.BiezacyDokument != null && Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.Faktura))
            {
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k98);
                return false;
            }

            if (StanDzialania == StanDzialaniaEnum.PotwierdzenieWydrukuPotwierdzeniaKarty ||
                (Kontekst.KontekstInstance.BiezacyDokument != null && Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.PotwierdzenieKarty))
            {
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k98);
                return false;
            }

            if (!F_czyDokumentyZakonczone())
            {
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k24);
                return false;
            }

            Sesja sesja = F_DBzwrocCzescioweSzczegolySesji();
            DateTime sesjaOtwarcie = sesja.DataOtwarcia;
            DateTime teraz = DateTime.Now;
            if (sesjaOtwarcie > teraz)
            {
                F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k56);
                return false;
            }

            // Subscribers are told no worker is logged in before the mode-specific logout. In
            // shared-session mode F_zakonczSesje raises the same event again.
            if (PresenterZalogowanoPracownika != null)
                PresenterZalogowanoPracownika(null);

            ParametrySystemu.TrybPracyZmianowejEnum trybPracyZmianowej = Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.TrybPracyZmianowej;
            // In shared-session mode, logging off ends and saves the whole session. Whether the
            // program closes then follows ZamknijAplikacjePoWylogowaniu, not
            // ZamknijAplikacjePoSesji.
            if (trybPracyZmianowej == ParametrySystemu.TrybPracyZmianowejEnum.WszyscyPracownicyNaJednejSesji)
            {
                F_zakonczSesje(true, Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZamknijAplikacjePoWylogowaniu);
            }
            else if (trybPracyZmianowej == ParametrySystemu.TrybPracyZmianowejEnum.OsobnaSessjaDlaKazdegoPracownika)
            {
                // Both per-worker modes log out in the database, then either close the program or
                // clear the worker and session id and return to login.
                F_DBwylogujZSesji();

                if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZamknijAplikacjePoWylogowaniu)
                {
                    F_zamknijAplikacje(string.Empty);
                }
                else
                {
                    Kontekst.KontekstInstance.BiezacyPracownik = null;
                    Kontekst.KontekstInstance.SesjaId = -1;
                    F_przejdzDoLogowania();
                }

            }
            else if (trybPracyZmianowej == ParametrySystemu.TrybPracyZmianowejEnum.OsobnaSessjaDlaKazdegoPracownikaZLicznikamiKasowymi)
            {
                F_DBwylogujZSesji();

                if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZamknijAplikacjePoWylogowaniu)
                {
                    F_zamknijAplikacje(string.Empty);
                }
                else
                {
                    Kontekst.KontekstInstance.BiezacyPracownik = null;
                    Kontekst.KontekstInstance.SesjaId = -1;
                    F_przejdzDoLogowania();
                }
            }

            // True is returned even when the mode matches none of the branches and nothing is
            // logged out.
            return true;
        }

        /// <summary>
        /// Closing a shift is refused in shared-session mode. Otherwise it runs the full
        /// session-end checks, and their result is discarded.
        /// </summary>
        public void F_zamknijZmiane()
        {
            if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.TrybPracyZmianowej == ParametrySystemu.TrybPracyZmianowejEnum.WszyscyPracownicyNaJednejSesji)
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k66);
            else
                F_zakonczSesje();
        }

        /// <summary>
        /// Metoda wyswietla okno z lista pozycji do anulowania
        /// </summary>
        public void F_wyswietlPozycjeDoStorno()
        {
            if (c_aktywnyDialog == c_menuDialog)
            {
                dialog_Closing(c_menuDialog);
                c_menuDialog.F_zamknijDialog();
            }

            // The list of items that can be voided is shown only in the plain sales state, and the
            // sales dialog does the display.
            StanDzialaniaEnum stanDzialania = Kontekst.KontekstInstance.StanDzialania;
            if (stanDzialania != StanDzialaniaEnum.Sprzedaz)
            {
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k26);
                return;
            }

            c_sprzedazDialog.F_wyswietlPozycjeDoStorno();
        }

        public void F_wyswietlInformacjeOProgramie()
        {
            // The about dialog is created and initialised only on first use, then reused.
            if (c_aboutDialog == null)
            {
                c_aboutDialog = new Kontrolki.Final.Inne.AboutDialog();
                F_inicjujDialog(c_aboutDialog);
            }

            // A snapshot of the active dialog is forced even with graphic effects off, greyed out,
            // and handed to the about dialog before it is shown.
            Bitmap zdjecie = F_zwrocZdjecieKontrolki(c_aktywnyDialog, true);
            zdjecie = MiviNor.Funkcje.F_wyszarzObraz(zdjecie);

            c_aboutDialog.ZdjecieDialogu = zdjecie;
            
            F_wyswietlDialog(c_aboutDialog, true, null, true);
        }

        /// <summary>
        /// Returns null when graphic effects are off, unless the caller forces a snapshot.
        /// </summary>
        public Bitmap F_zwrocZdjecieKontrolki(ForestDialog dialog, bool wymusMimoBrakuEfektowGraficznych)
        {
            if (!MiviNor.KontrolkiUstawienia.EfektyGraficzne && !wymusMimoBrakuEfektowGraficznych)
                return null;

            return MiviNor.Funkcje.F_zwrocZdjecieKontrolki(dialog);
        }
        
        /// <summary>
        /// Sets the discount for the current and document-level use. A non-null discount is a
        /// fraction compared against users' percentage limits. With 0.15, only users whose
        /// RabatMaksymalnyProcent is at least 15 are passed to the permission check or second
        /// login. If that check fails, nothing is changed.
        /// </summary>
        public void F_wprowadzRabatNaDokument(decimal? rabat, bool sprawdzajUprawnienie)
        {
            int setka = 100;
            if (sprawdzajUprawnienie)
            {
                // A null discount, or sprawdzajUprawnienie set to false, skips the permission
                // check, so the value is stored directly.
                if(rabat != null)
                {
                    List<Uzytkownik> wszyscyUzytkownicy = F_DBzwrocListeUzytkownikow("sprzedaż:rabat", false);
                    List<Uzytkownik> uzytkownicyPozostali = new List<Uzytkownik>();

                    foreach (Uzytkownik uzytkownik in wszyscyUzytkownicy)
                        if (uzytkownik.RabatMaksymalnyProcent >= rabat * setka)
                            uzytkownicyPozostali.Add(uzytkownik);

                    bool wymaganeUprawnienie = F_sprawdzUprawnienieLubDologuj("sprzedaż:rabat", uzytkownicyPozostali);

                    if (!wymaganeUprawnienie)
                        return;
                }
            }

            // Both discount fields in the context receive the same value.
            Kontekst.KontekstInstance.BiezacyRabat = rabat;
            Kontekst.KontekstInstance.BiezacyDokumentRabat = rabat;
        }
    }
}
