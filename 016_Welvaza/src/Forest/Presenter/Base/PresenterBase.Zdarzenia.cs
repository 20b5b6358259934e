/*
 * Handles the sales screen's presenter-side reactions: printing a document, context change events
 * (item, price, discount, quantity, client, document type, user), barcode reader characters, scale
 * readings, fiscal registration of a position and client edits guarded by permission checks. Most
 * context handlers rebuild the current position through m_logikaBiznesowa.F_stworzPozycje from the
 * shared Kontekst.KontekstInstance values plus the one changed value, then raise
 * PresenterZmianaWybranejPozycji. The barcode handler is a character-by-character state machine
 * kept in m_trybDanychPrefiksowanych and m_wprowadzonyCiag. Permission-gated actions go through
 * F_sprawdzUprawnienieLubDologuj, which can open the extra-login dialog before the database call
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Forest.Obiekty;
using MiviNor;
using System.Linq;
using Forest.LogikaBiznesowa;
using System.Net.Sockets;
using Forest.Kontrolki.Final.Sprzedaz;
using Forest.Kontrolki.Final.Bilans;
using Forest.Kontrolki.Final.Logowanie;
using Forest.Ustawienia;

namespace Forest.Presenter.Base
{
    public partial class Presenter
    {
        #region Wydruki

        /// <summary>
        /// Wydruk dokumentu. Wykonuje populację słownika na podstawie obiektów dostępnych w kontekście.
        /// </summary>
        /// <param name="dokument">Obiekt dokumetu, na podstawie którego będzie wykonany wydruk.</param>
        /// <param name="typWydruku">Typ wykonywanego wydruku.</param>
        private void F_wydrukujDokument(Dokument dokument, TypWydruku typWydruku)
        {
            // The print dictionary is filled from the document and the shared context, then handed
            // to F_wykonajWydruk. Temporary changes made to the document for printing are undone
            // after that call.
            var kontekst = Kontekst.KontekstInstance;

            #region Populacja słownika
            
            // Keys in this dictionary are the names the print template receives; renaming a key
            // changes what the template gets.
            Dictionary<string, object> slownik = new Dictionary<string, object>();

            slownik["dokument"] = dokument;
            slownik["sklep"] = kontekst.Sklep;
            // The value is always the original marker here; no copy variant is produced in this
            // method.
            slownik["oryginal-kopia"] = "oryginał";
            // Requires dokument.Wystawil to be set; a null issuer throws before anything is
            // printed.
            slownik["wystawiajacy"] = dokument.Wystawil.ImieNazwisko;

            // The VAT summary is added only for the duration of the print and removed at the end
            // of the method by UsunPodsumowanieVATPodWydruku.
            dokument.DodajPodsumowanieVATDoWydruku();

            // odbiorca
            Podmiot odbiorca = dokument.Kontrahent;

            // With no contractor the recipient is the fixed text for a retail customer; otherwise
            // it is the contractor's PracownikPodstawowy value.
            if (odbiorca != null)
                slownik["odbiorca"] = odbiorca.PracownikPodstawowy;
            else
                slownik["odbiorca"] = "Klient detaliczny";  

            // wpisanie odpowiedniego opisu na paragonie - jak zostawimy tak to na paragonie zawsze wypisuje się numer paragonu
            if (dokument.Typ == Dokument.TypDokumentuEnum.Paragon)
            {
                // For a receipt the full number is temporarily replaced with "id: " and the
                // document Id, so with Id 42 the printout shows "id: 42". It is set to an empty
                // string after printing, not to its earlier value.
                dokument.NumerPelny = "id: " + dokument.Id.ToString();
            }

            // wystawiony do:
            if (dokument.Typ == Dokument.TypDokumentuEnum.RachunkoParagon)
            {
                // Builds the linked-document description. With no linked document the text stays
                // "nieistniejącego"; with Id 42, number "P/1" and a sale date it becomes " o
                // identyfikatorze 42 nr P/1 z dnia " followed by the short date in the current
                // culture.
                string doParagonu = String.Empty;
                string nr = "nieistniejącego";

                if (dokument.Powiazany != null)
                {
                    nr = " o identyfikatorze " + dokument.Powiazany.Id;

                    // The number and the date are appended independently, so either can be missing
                    // from the text.
                    if (!String.IsNullOrEmpty(dokument.Powiazany.NumerPelny))
                        nr = nr + " nr " + dokument.Powiazany.NumerPelny;

                    if (dokument.DataSprzedazyPowiazanego.HasValue)
                        nr = nr + " z dnia " + dokument.DataSprzedazyPowiazanego.Value.ToShortDateString();
                }

                // The leading space of nr follows the space already in the prefix, so a linked
                // document yields two spaces after "Do paragonu".
                slownik["nazwaPowiazanego"] = "Do paragonu " + nr;
            }

            // Invoices get the same linked-document text and the same key as the bill-receipt
            // branch above.
            if (dokument.Typ == Dokument.TypDokumentuEnum.Faktura)
            {
                string doParagonu = String.Empty;
                string nr = "nieistniejącego";

                if (dokument.Powiazany != null)
                {
                    nr = " o identyfikatorze " + dokument.Powiazany.Id;
                    if (!String.IsNullOrEmpty(dokument.Powiazany.NumerPelny))
                        nr = nr + " nr " + dokument.Powiazany.NumerPelny;

                    if (dokument.DataSprzedazyPowiazanego.HasValue)
                        nr = nr + " z dnia " + dokument.DataSprzedazyPowiazanego.Value.ToShortDateString();
                }

                slownik["nazwaPowiazanego"] = "Do paragonu " + nr;
             }

#endregion

            // The cleanup below runs only when this call returns normally; an exception here
            // leaves the temporary receipt number and the VAT summary on the document.
            F_wykonajWydruk(typWydruku, slownik);

            // czyszczenie wpisu na paragonie
            if (dokument.Typ == Dokument.TypDokumentuEnum.Paragon)
                dokument.NumerPelny = String.Empty;

            // Pairs with DodajPodsumowanieVATDoWydruku above; both must stay around the print
            // call.
            dokument.UsunPodsumowanieVATPodWydruku();
        }
        #endregion

        #region Zdarzenia kontekstu

        #region Dotyczące sprzedaży

        /// <summary>
        /// Obsługuje zdarzenie zmiany wybranego towaru.
        /// </summary>
        /// <param name="towar">Nowy obiekt wybranego towaru.</param>
        private void Presenter_KontekstZmianaTowaru(Towar towar)
        {
            // The position is rebuilt first, so subscribers of PresenterZmianaTowaru see the
            // updated position state.
            F_zmianaTowaru(towar);
            if (PresenterZmianaTowaru != null)
                PresenterZmianaTowaru(towar);
        }
      
        /// <summary>
        /// Obsługuje zdarzenie zmiany opisu dokumentu.
        /// </summary>
        /// <param name="uwagi">Nowy opis dokumentu.</param>
        private void KontekstInstance_KontekstZmianaUwagDokumentu(string uwagi)
        {
            // Only forwards the new document remarks; no context value is changed here.
            if (PresenterZmianaOpisuDokumentu != null)
                PresenterZmianaOpisuDokumentu(uwagi);
        }


        /// <summary>
        /// Obsługuje zdarzenie zmiany opisu pozycji.
        /// </summary>
        /// <param name="opis">Nowy opis pozycji.</param>
        private void Presenter_KontekstZmianaOpisu(string opis)
        {
            // Rebuilds the current position from the context with only the description replaced by
            // the new one. The two -1 arguments are passed unchanged in every F_stworzPozycje call
            // in this file.
            Pozycja pozycja = m_logikaBiznesowa.F_stworzPozycje(
                Kontekst.KontekstInstance.BiezacyTowar,
                Kontekst.KontekstInstance.BiezacaIlosc,
                -1,
                -1,
                Kontekst.KontekstInstance.BiezacyRabat,
                Kontekst.KontekstInstance.BiezacaCena,
                opis);

            if (PresenterZmianaWybranejPozycji != null)
                PresenterZmianaWybranejPozycji(pozycja);
        }

        /// <summary>
        /// Obsługuje zdarzenie rabatu dokumentu.
        /// </summary>
        /// <param name="rabat">Wartość rabatu dokumentu.</param>
        private void Presenter_KontekstZmianaRabatuDokumentu(decimal? rabat)
        {
            // Reassigns the current item to itself; the item value does not change, and this runs
            // before the document-discount event is raised.
            Kontekst.KontekstInstance.BiezacyTowar = Kontekst.KontekstInstance.BiezacyTowar;

            if (PresenterZmianaRabatuDokumentu != null)
                PresenterZmianaRabatuDokumentu(rabat);
        }

        /// <summary>
        /// Obsługuje zdarzenie zmiany aktualnego typu dokumentu.
        /// </summary>
        /// <param name="typ">Typ nowego dokumentu.</param>
        private void Presenter_ZmianaTypuDokumentu(Dokument.TypDokumentuEnum typPoprzedni, Dokument.TypDokumentuEnum typ)
        {
            // Shows an information message when switching to a named receipt while no client is
            // chosen or the client is not individual. It is skipped when dialogs are disabled in
            // the context or the document does not ask for type-change notices.
            if (Kontekst.KontekstInstance.CzyWyswietlacDialog && typ == Dokument.TypDokumentuEnum.ParagonImienny && ((Kontekst.KontekstInstance.BiezacyKlient == null) || (!Kontekst.KontekstInstance.BiezacyKlient.Indywidualny)) && Kontekst.KontekstInstance.BiezacyDokument.PowiadamiajOZmianieTypuDokumentu)
            {
                //nie chcemy wyświetlać tego komunikatu podczas blokady
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k3);
            }

            // A second, separate message is shown for a named receipt when the document is not
            // simplified but the chosen client is; both messages can appear one after the other.
            if (Kontekst.KontekstInstance.CzyWyswietlacDialog && typ == Dokument.TypDokumentuEnum.ParagonImienny && !Kontekst.KontekstInstance.BiezacyDokument.CzyUproszczona && Kontekst.KontekstInstance.BiezacyKlient != null && Kontekst.KontekstInstance.BiezacyKlient.CzyUproszczony)
            {
                //nie chcemy wyświetlać tego komunikatu podczas blokady
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k120);
            }

            // Subscribers are notified only after any message dialog has been shown.
            if (PresenterZmianaTypuDokumentu != null)
                PresenterZmianaTypuDokumentu(typ);
            if(ZmianaDanychNaPaneluSprzedazy!=null)
                ZmianaDanychNaPaneluSprzedazy();
        }

        /// <summary>
        /// Obsługuje zdarzenie zmiany wybranego powiązanego dokumentu.
        /// </summary>
        /// <param name="dokument">Nowy obiekt powiązanego dokumentu.</param>
        private void Presenter_KontekstZmianaPowiazanegoDokumentu(Dokument dokument)
        {
            if (PresenterZmianaPowiazanegoDokumentu != null)
                PresenterZmianaPowiazanegoDokumentu(dokument);

        }

        /// <summary>
        /// Obsługuje zdarzenie zmiany klienta.
        /// </summary>
        /// <param name="klient">Obiekt nowego wybranego klienta.</param>
        private void Presenter_KontekstZmianaKlienta(Podmiot klient)
        {
            // The client's discount is applied only when a client with a discount exists, a
            // document is open and it is neither an invoice nor a bill receipt; in every other
            // case the document discount is cleared to null.
            if ((klient != null) && (klient.Rabat != null) && (Kontekst.KontekstInstance.BiezacyDokument != null) && (Kontekst.KontekstInstance.BiezacyDokument.Typ != Dokument.TypDokumentuEnum.Faktura) && ((Kontekst.KontekstInstance.BiezacyDokument.Typ != Dokument.TypDokumentuEnum.RachunkoParagon)))
            {
                // The stored discount is a percentage, converted to a fraction: a client discount
                // of 15 gives 0.15.
                decimal rabatKlienta = (decimal)klient.Rabat / 100;
                F_wprowadzRabatNaDokument(rabatKlienta, false);
            }
            else
            {
                F_wprowadzRabatNaDokument(null, false);
            }

            // Without an open document the contractor is not set and neither the client event nor
            // the display update runs.
            if (Kontekst.KontekstInstance.BiezacyDokument != null)
            {
                Kontekst.KontekstInstance.BiezacyDokument.Kontrahent = klient;

                // Warns when a non-individual client is set on a named receipt; the client is
                // still assigned.
                if (klient != null && !klient.Indywidualny && Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.ParagonImienny)
                {
                    F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k39);
                }

                if (PresenterZmianaKlienta != null)
                    PresenterZmianaKlienta(klient);
                
                F_wyswietlNaWyswietlaczu(WzorzecWyswietlaczaEnum.PoWyborzeKlienta, null);
            }
            if (ZmianaDanychNaPaneluSprzedazy != null)
                ZmianaDanychNaPaneluSprzedazy();

            // Clears the manual discount last, after all notifications, so a client change always
            // drops any manually entered position discount.
            Kontekst.KontekstInstance.BiezacyRabatReczny = null;
        }

        /// <summary>
        /// Wykonuje polecenie zmiany ceny towaru w dokumencie.
        /// </summary>
        /// <param name="cena">Wartość nowej ceny.</param>
        private void Presenter_KontekstZmianaCeny(decimal? cena)
        {
            // Rebuilds the current position with the new price; a null price is passed through as
            // it is.
            Pozycja pozycja = m_logikaBiznesowa.F_stworzPozycje(
                Kontekst.KontekstInstance.BiezacyTowar,
                Kontekst.KontekstInstance.BiezacaIlosc,
                -1,
                -1,
                Kontekst.KontekstInstance.BiezacyRabat,
                cena,
                Kontekst.KontekstInstance.BiezacyOpisPozycji);

            if (PresenterZmianaWybranejPozycji != null)
                PresenterZmianaWybranejPozycji(pozycja);
        }

        /// <summary>
        /// Wykonuje polecenie zmiany rabatu towaru w dokumencie.
        /// </summary>
        /// <param name="rabat">Nowa wartość rabatu.</param>
        private void Presenter_KontekstZmianaRabatu(decimal? rabat)
        {
            // Detects whether the sales dialog is in one of the two discount-editing contexts.
            SprzedazDialog sprzedazDialog = F_zwrocAktywnyDialog() as SprzedazDialog;
            bool czyEdytujeRabat = false;
            if (sprzedazDialog != null)
                czyEdytujeRabat = sprzedazDialog.BiezacyKontekst == SprzedazDialog.KontekstEnum.EdytujRabatTowaru || sprzedazDialog.BiezacyKontekst== SprzedazDialog.KontekstEnum.EdytujRabatTowaru_KlientIndywidualny;
            // In those contexts the context's current discount, not the rabat parameter, is stored
            // as the manual discount.
            if (czyEdytujeRabat)
                Kontekst.KontekstInstance.BiezacyRabatReczny = Kontekst.KontekstInstance.BiezacyRabat;
            // The position is rebuilt with the new discount from the event parameter.
            Pozycja pozycja = m_logikaBiznesowa.F_stworzPozycje(
                Kontekst.KontekstInstance.BiezacyTowar, 
                Kontekst.KontekstInstance.BiezacaIlosc, 
                -1, 
                -1, 
                rabat, 
                Kontekst.KontekstInstance.BiezacaCena, 
                Kontekst.KontekstInstance.BiezacyOpisPozycji);

            if (PresenterZmianaWybranejPozycji != null)
                PresenterZmianaWybranejPozycji(pozycja);
        }

        /// <summary>
        /// Wykonuje polecenia zmiany ilości towaru w dokumencie.
        /// </summary>
        /// <param name="ilosc">Nowa wartość ilości towaru.</param>
        private void Presenter_KontekstZmianaIlosci(decimal ilosc)
        {
            // Rebuilds the current position with the new quantity, keeping the context's item,
            // discount, price and description.
            Pozycja pozycja = m_logikaBiznesowa.F_stworzPozycje(
                Kontekst.KontekstInstance.BiezacyTowar, 
                ilosc,
                -1,
                -1,
                Kontekst.KontekstInstance.BiezacyRabat,
                Kontekst.KontekstInstance.BiezacaCena,
                Kontekst.KontekstInstance.BiezacyOpisPozycji);

            if (PresenterZmianaWybranejPozycji != null)
                PresenterZmianaWybranejPozycji(pozycja);
        }

        #endregion

        #region Dotyczące użytkownika

        /// <summary>
        /// Wykonuje polecenia zmiany aktualnego zalogowanego pracownika.
        /// </summary>
        /// <param name="pracownik">Obiekt nowego zalogowanego pracownika.</param>
        private void Presenter_ZmianaPracownika(Uzytkownik pracownik)
        {
            // powiadomienie gałązki, która zainteresuje się zmianą użytkownika
            if (PresenterZmianaPracownika != null)
                PresenterZmianaPracownika(pracownik);

            // wysyłanie danych o nowej instancji POS do serwera.
            F_zglosNowaInstancje(pracownik);

            // Obsługa wyświetlacza
            F_wyswietlNaWyswietlaczu(WzorzecWyswietlaczaEnum.IdleMessage, null);
        }
        #endregion

        #endregion

        #region Metody

        /// <summary>
        /// Wymusza zmianę aktualnego towaru na wybranej pozycji dokumentu.
        /// </summary>
        /// <param name="towar">Wybrany towar to którego zostanie zmieniony aktualny towar.</param>
        public void F_zmianaTowaru(Towar towar)
        {
            // In the item-editing context the manual discount is cleared, so the new item does not
            // inherit a discount typed for the previous one.
            SprzedazDialog sprzedazDialog = F_zwrocAktywnyDialog() as SprzedazDialog;
            bool czyEdytujeTowar = false;
            if (sprzedazDialog != null)
                czyEdytujeTowar = sprzedazDialog.BiezacyKontekst == SprzedazDialog.KontekstEnum.EdytujTowar;
            if (czyEdytujeTowar)
                Kontekst.KontekstInstance.BiezacyRabatReczny = null;
            // The passed item is used instead of the context's current item; the other values come
            // from the context.
            Pozycja pozycja = m_logikaBiznesowa.F_stworzPozycje(
                towar,
                Kontekst.KontekstInstance.BiezacaIlosc,
                -1,
                -1,
                Kontekst.KontekstInstance.BiezacyRabat,
                Kontekst.KontekstInstance.BiezacaCena,
                Kontekst.KontekstInstance.BiezacyOpisPozycji);

            if (PresenterZmianaWybranejPozycji != null)
                PresenterZmianaWybranejPozycji(pozycja);
        }

        /// <summary>
        /// Zwraca klienta indywidualnego, jakkolwiek istnieje on w aktualnej liście podmiotów / klientów.
        /// </summary>
        /// <returns>Obiekt klienta indywidualnego.</returns>
        private Podmiot F_zwrocKlientaDetalicznego()
        {
            // Returns the first entry whose Id equals 1, or null when the list has no such entry.
            foreach (var klient in Kontekst.KontekstInstance.ListaPodmiotow)
            {
                if (klient.Id == 1)
                    return klient;
            }

            return null;
        }

        /// <summary>
        /// Zdarzenie powiadamiające o ważeniu towaru na wadze komputera POS.
        /// </summary>
        /// <param name="waga">Uzyskana ważoną wartość.</param>
        private void Waga_ZwazonoTowar(decimal? waga)
        {
            // Scale readings can arrive off the UI thread; the call is re-dispatched to the
            // control's thread through Invoke and then runs the else branch there.
            if (InvokeRequired)
            {
                d_zwazonoTowar d = new d_zwazonoTowar(Waga_ZwazonoTowar);
                Invoke(d, new object[] { waga });
            }
            else
            {
                // A null reading shows an error and leaves the quantity unchanged; a value becomes
                // the current quantity directly.
                if (!waga.HasValue)
                    F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k4);
                else
                {
                    Kontekst.KontekstInstance.BiezacaIlosc = waga.Value;
                }
            }
        }

        /// <summary>
        /// Funkcja obsługująca znaki kodu kreskowego..
        /// </summary>
        /// <param name="znak">Obsługiwany znak.</param>
        /// <returns>True - jeżeli znak został obsłużony, w przeciwnym razie false.</returns>
        private bool F_obsluzKodKreskowy(string znak)
        {
            // Set on every call, including calls that end up returning false.
            m_obsluzonoZnakKoduKreskowego = true;

            // A prefix character starts a new code: it clears the buffer and selects the mode. The
            // client prefix is accepted only in the two receipt sale states.
            if ((StanDzialania == StanDzialaniaEnum.SprzedazParagon || StanDzialania == StanDzialaniaEnum.SprzedazTowarDoParagonu) && znak == Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.PrefiksKlienta)
            {
                m_wprowadzonyCiag = String.Empty;
                m_trybDanychPrefiksowanych = TrybDanychPrefiksowanychEnum.Klient;
                return true;
            }
            else if ((StanDzialania == StanDzialaniaEnum.SprzedazParagon || StanDzialania == StanDzialaniaEnum.SprzedazTowarDoParagonu || StanDzialania == StanDzialaniaEnum.SprzedazTowarOIlosci) && znak == Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.PrefiksTowaru)
            {
                m_wprowadzonyCiag = String.Empty;
                m_trybDanychPrefiksowanych = TrybDanychPrefiksowanychEnum.Towar;
                return true;
            }
            else if ((StanDzialania == StanDzialaniaEnum.Logowanie || StanDzialania == StanDzialaniaEnum.Dologowanie || StanDzialania == StanDzialaniaEnum.BilansOtwarcia || StanDzialania == StanDzialaniaEnum.BilansZamkniecia || StanDzialania == StanDzialaniaEnum.PanelPortfela) && znak == Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.PrefiksUzytkownika)
            {
                m_wprowadzonyCiag = String.Empty;
                m_trybDanychPrefiksowanych = TrybDanychPrefiksowanychEnum.Pracownik;
                return true;
            }
            else if (m_trybDanychPrefiksowanych == TrybDanychPrefiksowanychEnum.Klient && (znak == Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.SufiksKlienta || znak == "\r" || znak == "\r\n") && m_wprowadzonyCiag != String.Empty)
            {
                m_trybDanychPrefiksowanych = TrybDanychPrefiksowanychEnum.KlientPoSufiksie;
                F_obsluzKodKreskowy("\r");
                return true;
            }
            else if (m_trybDanychPrefiksowanych == TrybDanychPrefiksowanychEnum.KlientPoSufiksie && znak == "\r")
            {
                // The buffer and mode are reset before the lookup, so a failed lookup still leaves
                // the reader ready for the next code.
                string bufor = m_wprowadzonyCiag;
                m_wprowadzonyCiag = String.Empty;
                m_trybDanychPrefiksowanych = TrybDanychPrefiksowanychEnum.Brak;

                var klient = F_DBzwrocKlientaOKodzie(bufor);
                // An unknown code shows an error with the code appended to the message; a found
                // client becomes the current client.
                if (klient == null)
                    F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k6 + bufor);
                else
                    Kontekst.KontekstInstance.BiezacyKlient = klient;

                return true;
            }
            else if (m_trybDanychPrefiksowanych == TrybDanychPrefiksowanychEnum.Towar && ((znak == Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.SufiksTowaru) || znak == "\r" || znak == "\r\n") && m_wprowadzonyCiag != String.Empty)
            {
                m_trybDanychPrefiksowanych = TrybDanychPrefiksowanychEnum.TowarPoSufiksie;
                F_obsluzKodKreskowy("\r");
                return true;
            }
            else if (m_trybDanychPrefiksowanych == TrybDanychPrefiksowanychEnum.TowarPoSufiksie && znak == "\r")
            {
                string bufor = m_wprowadzonyCiag;
                m_wprowadzonyCiag = String.Empty;
                m_trybDanychPrefiksowanych = TrybDanychPrefiksowanychEnum.Brak;

                // In SprzedazTowarOIlosci the code is consumed but no item is bought; in the other
                // states the item with this barcode is bought.
                if (StanDzialania != StanDzialaniaEnum.SprzedazTowarOIlosci)
                    F_zakupTowarOKodzie(new KodKreskowy(bufor));

                // The quantity is reset to 1 after every finished item code, whether or not an
                // item was bought.
                Kontekst.KontekstInstance.BiezacaIlosc = 1M;

                return true;
            }
            else if (m_trybDanychPrefiksowanych == TrybDanychPrefiksowanychEnum.Pracownik && ((znak == Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.SufiksUzytkownika) || znak == "\r" || znak == "\r\n") && m_wprowadzonyCiag != String.Empty)
            {
                m_trybDanychPrefiksowanych = TrybDanychPrefiksowanychEnum.PracownikPoSufiksie;
                F_obsluzKodKreskowy("\r");
                return true;
            }
            else if (m_trybDanychPrefiksowanych == TrybDanychPrefiksowanychEnum.PracownikPoSufiksie && znak == "\r")
            {
                string bufor = m_wprowadzonyCiag;
                m_wprowadzonyCiag = String.Empty;
                m_trybDanychPrefiksowanych = TrybDanychPrefiksowanychEnum.Brak;

                // wprowadzenie uzytkownika do okna w okienku logowania i zatwierdzenie tego
                if (StanDzialania == StanDzialaniaEnum.BilansOtwarcia)
                {
                    c_bilansOtwarciaDialog.F_wprowadzKodZCzytnika(bufor);
                }
                else if (StanDzialania == StanDzialaniaEnum.BilansZamkniecia)
                {
                    c_bilansZamknieciaDialog.F_wprowadzKodZCzytnika(bufor);
                }
                else if (StanDzialania == StanDzialaniaEnum.Logowanie)
                {
                    c_logowanieDialog.F_wprowadzKodZCzytnika(bufor);
                }
                else if (StanDzialania == StanDzialaniaEnum.Dologowanie)
                {
                    c_dologowanieDialog.F_wprowadzKodZCzytnika(bufor);
                }

                return true;
            }
            else if (znak == Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.SufiksUzytkownika || znak == Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.SufiksTowaru || znak == Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.SufiksKlienta)
            {
                m_wprowadzonyCiag = String.Empty;
                m_trybDanychPrefiksowanych = TrybDanychPrefiksowanychEnum.Brak;
                return true;
            }
            else if (m_trybDanychPrefiksowanych != TrybDanychPrefiksowanychEnum.Brak && znak != "\r")
            {
                m_wprowadzonyCiag += znak;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Zwraca obiekt kodu kreskowego.
        /// </summary>
        /// <param name="kod">Kod znajdujący sie w obiekcie kodu kreskowego.</param>
        /// <returns>Obiekt kodu kreskowego.</returns>
        public KodKreskowy F_zwrocKodKreskowy(string kod)
        {
            // Creates a new barcode object from the text on each call.
            return new KodKreskowy(kod);
        }

        private void F_sprawdzStatusDrukarki()
        {
            // Re-applies the current fiscal state only while it is waiting for the printer state;
            // otherwise nothing happens.
            if (Forest.Obiekty.Kontekst.KontekstInstance.StanFiskalizacji.StanFiskalizacji == StanFiskalizacjiKlasa.StanFiskalizacjiEnum.OczekiwanieNaStanDrukarki)
            {
                F_ustawStanFiskalizacji(Forest.Obiekty.Kontekst.KontekstInstance.StanFiskalizacji, false);
            }
        }

        private void F_fiskalizujPozycje(Forest.Obiekty.Pozycja pozycja)
        {
            // Default overload: registers the position fiscally.
            F_fiskalizujPozycje(pozycja, true);
        }

        private void F_fiskalizujPozycje(Forest.Obiekty.Pozycja pozycja, bool czyRejestrowacFiskalnie)
        {
            // Without online sale fiscalization the fiscal state is set to Klient before the
            // position is added.
            if (!Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaOnLineSprzedazy)
                Forest.Obiekty.Kontekst.KontekstInstance.StanFiskalizacji.StanFiskalizacji = StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Klient;

            Forest.Obiekty.Kontekst.F_beep();

            Pozycja pozycjaUsunieta = null;

            // Socket, argument and invalid-operation errors from adding the position show an error
            // dialog and end the method. The sale state, the current position values and the
            // events below are then left as they were.
            try
            {
                // dodanie pojedynczej pozycji
                pozycjaUsunieta = m_logikaBiznesowa.F_dodajPozycjeNaDokument(pozycja, czyRejestrowacFiskalnie);

            }
            catch (SocketException ex)
            {
                string tresc = Komunikaty.k113 + " " + Environment.NewLine + ex.Message;
                F_wyswietlDialogBledu(TypBleduEnum.Blad, tresc);

                return;
            }
            catch (ArgumentException ae)
            {
                string tresc = Komunikaty.k113 + " " + Environment.NewLine + ae.Message;
                F_wyswietlDialogBledu(TypBleduEnum.Blad, tresc);
                return;
            }
            catch (InvalidOperationException ioe)
            {
                F_wyswietlDialogBledu(TypBleduEnum.Blad, ioe.Message);

                return;
            }

            // After a successful add the sale state follows the document type: receipts and named
            // receipts, bill receipts, and every other type each get their own state.
            if (Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.Paragon || Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.ParagonImienny)
                Kontekst.KontekstInstance.StanDzialania = StanDzialaniaEnum.SprzedazTowarDoParagonu;
            else if (Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.RachunkoParagon)
                Kontekst.KontekstInstance.StanDzialania = StanDzialaniaEnum.SprzedazTowarDoRachunkuNaParagonie;
            else
                Kontekst.KontekstInstance.StanDzialania = StanDzialaniaEnum.SprzedazTowarOIlosci;

            // wyświetlanie na wyświetlaczu wyniku operacji
            if (pozycjaUsunieta == null) // uzyto nowej kombinacji towara, cena i rabat
            {
                // czyszczenie biezacej pozycji
                var rabatDokumentu = Kontekst.KontekstInstance.BiezacyDokumentRabat;
                // When neither a document discount nor a current item exists, the current discount
                // keeps its previous value.
                if (rabatDokumentu != null)
                    Kontekst.KontekstInstance.BiezacyRabat = Kontekst.KontekstInstance.BiezacyDokumentRabat;
                else
                {
                    if (Kontekst.KontekstInstance.BiezacyTowar != null)
                        Kontekst.KontekstInstance.BiezacyRabat = Kontekst.KontekstInstance.BiezacyTowar.Ceny.Rabat;
                }
                Kontekst.KontekstInstance.BiezacaCena = null;
                Kontekst.KontekstInstance.BiezacaIlosc = 1;
                Kontekst.KontekstInstance.BiezacyOpisPozycji = string.Empty;
                var listaTowarow = new List<object>();
                listaTowarow.Add(pozycja);
                // The customer display receives the added position as a one-element list.
                F_wyswietlNaWyswietlaczu(WzorzecWyswietlaczaEnum.CenaOceniana, listaTowarow);

                if (PresenterNowaPozycja != null)
                    PresenterNowaPozycja(pozycja);
            }
            else
            {
                // When a position comes back, the removal event is raised twice: first for the
                // passed position and then for the returned one. No new-position event is raised
                // in that case.
                if (PresenterUsunietoPozycje != null)
                    PresenterUsunietoPozycje(pozycja);

                if (PresenterUsunietoPozycje != null)
                    PresenterUsunietoPozycje(pozycjaUsunieta);
            }

            if (ZmianaDanychNaPaneluSprzedazy != null)
                ZmianaDanychNaPaneluSprzedazy();


            // Runs after every successful add, so a printer-wait state set during the add is
            // re-applied at the end.
            F_sprawdzStatusDrukarki();
        }
        /// <summary>
        /// Funkcja poprawiająca dane kontrahenta.
        /// </summary>
        /// <param name="podmiotStary">Dotychczasowe dane kontrahenta.</param>
        /// <param name="podmiotNowy">Poprawione dane kontrahenta.</param>
        /// <returns>False - jeżeli akcja poprawienia kontrahenta nie powiodła się; w przeciwnym razie true.</returns>
        public bool F_poprawKontrahenta(Podmiot podmiotStary, Podmiot podmiotNowy)
        {
            bool ret;

            #region Uprawnienia

            // The permission check runs only when Program is non-zero; with 0 the database update
            // runs without it.
            if (podmiotNowy.Program != 0)
            {
                // Can open the extra-login dialog and shows its own message when it fails, before
                // the k5 message below.
                bool czyJestUprawnienie = F_sprawdzUprawnienieLubDologuj("sprzedaż:nowyKlientZCennikiem");

                if (!czyJestUprawnienie)
                {
                    F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k5);
                    return false;
                }
            }

            #endregion

            // The result of the database update is returned as it is.
            ret = F_DBpoprawKontrahenta(podmiotStary, podmiotNowy);

            return ret;
        }

        /// <summary>
        /// Funkcja dodająca nowego kontrahenta na płaszczyźnie logiki biznesowej.
        /// </summary>
        /// <param name="podmiot">Nowy kontrahent.</param>
        /// <returns>False - jeżeli akcja dodania kontrahenta nie powiodła się; w przeciwnym razie true.</returns>
        public bool F_dodajKontrahenta(Podmiot podmiot)
        {
            bool ret;

            #region Uprawnienia

            // Adding a contractor uses the same permission rule as correcting one.
            if (podmiot.Program != 0)
            {
                bool czyJestUprawnienie = F_sprawdzUprawnienieLubDologuj("sprzedaż:nowyKlientZCennikiem");

                if (!czyJestUprawnienie)
                {
                    F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k5);
                    return false;
                }
            }

            #endregion

            ret = F_DBdodajKontrahenta(podmiot);
            // CzyJestWBazie is set only when the add succeeded and PresenterNowyKontrahent has
            // subscribers; without subscribers the flag is left unchanged.
            if (ret && PresenterNowyKontrahent != null)
            {
                podmiot.CzyJestWBazie = true;
                PresenterNowyKontrahent(podmiot);
            }

            return ret;
        }

        /// <summary>
        /// Funkcja obsługująca modyfikację kontrahenta.
        /// </summary>
        /// <param name="podmiot">Zaktualizowany kontrahent.</param>
        /// <returns>False w przypadku nie przejścia metody. True w przeciwnym przypadku.</returns>
        public bool F_zmienKontrahenta(Podmiot podmiot)
        {
            bool ret;

            #region Uprawnienia

            // Same permission rule as for adding and correcting a contractor.
            if (podmiot.Program != 0)
            {
                bool czyJestUprawnienie = F_sprawdzUprawnienieLubDologuj("sprzedaż:nowyKlientZCennikiem");

                if (!czyJestUprawnienie)
                {
                    F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k5);
                    return false;
                }
            }

            #endregion

            ret = F_DBZmienKontrahenta(podmiot);
            // Unlike adding, here the flag is set on every successful update, whether or not
            // anyone listens.
            if (ret)
            {
                podmiot.CzyJestWBazie = true;
            }

            return ret;
        }

        /// <summary>
        /// przełączenie sprzedaży na klienta nieujawnionego. Do użycia z kodu bibliotek.
        /// </summary>
        /// <returns></returns>
        public bool F_obsluzKontrahentaUproszczonego()
        {
            // Delegates entirely to the sales dialog and returns its result.
            return c_sprzedazDialog.F_kontrahentUproszczony();
        }

        /// <summary>
        /// Upewnia się, czy zalogowany użytkownik ma nadane uprawnienie.
        /// Jeśli nie, to wyświetla dialog żądając dologowania się użytkownika
        /// posiadającego takie uprawnienie.
        /// </summary>
        /// <param name="uprawnienie">Uprawnienie do sprawdzenia.</param>
        /// <returns>Wartość prawda lub fałsz.</returns>
        private bool F_sprawdzUprawnienieLubDologuj(string uprawnienie, List<Uzytkownik> specjalnaListaPracownikow)
        {
            //jeśli otrzymano specjalną listę pracowników do dologowania, to częsć ogólnych właściwości przyjętych kontekstem używać nie będzie, tylko ta listę
            bool ret = false;

            // Without a special list, the logged-in user's permission is checked. With a list, the
            // permission is checked only when the logged-in user is on it; otherwise ret stays
            // false and the extra-login dialog is shown.
            if (specjalnaListaPracownikow == null)
                ret = F_DBczyJestUprawnienie(Kontekst.KontekstInstance.BiezacyPracownik.Login, uprawnienie, false);
            else if ((specjalnaListaPracownikow != null) && (specjalnaListaPracownikow.Contains(Kontekst.KontekstInstance.BiezacyPracownik)))
                ret = F_DBczyJestUprawnienie(Kontekst.KontekstInstance.BiezacyPracownik.Login, uprawnienie, false);

            if (!ret)
            {
                // wyciągnięcie listy pracowników posiadających podane uprawnienie
                var lista = specjalnaListaPracownikow;
                // Candidates for extra login are the special list when given, otherwise the users
                // the database returns for this permission.
                if (specjalnaListaPracownikow==null)
                    lista = F_DBzwrocListeUzytkownikow(uprawnienie, false);

                // A greyed-out image of the active dialog becomes the extra-login dialog's
                // background.
                var obrazek = F_zwrocZdjecieKontrolki(c_aktywnyDialog, true);
                obrazek = Funkcje.F_wyszarzObraz(obrazek);
                c_dologowanieDialog.ZdjecieDialogu = obrazek;
                c_dologowanieDialog.F_przypiszUprawnienie(uprawnienie);
                c_dologowanieDialog.F_przypiszPracownikow(lista);
                // The result is read from Dologowano once F_wyswietlDialog returns.
                F_wyswietlDialog(c_dologowanieDialog, StanDzialaniaEnum.Dologowanie, true,null ,true);

                return c_dologowanieDialog.Dologowano;
            }
            else
                return true;
        }

        /// <summary>
        /// Upewnia się, czy zalogowany użytkownik ma nadane uprawnienie.
        /// Jeśli nie, to wyświetla dialog żądając dologowania się użytkownika
        /// posiadającego takie uprawnienie.
        /// </summary>
        /// <param name="uprawnienie">Uprawnienie do sprawdzenia.</param>
        /// <returns>Wartość prawda lub fałsz.</returns>
        public bool F_sprawdzUprawnienieLubDologuj(string uprawnienie)
        {
            // Failures from the dialog path get an extra information message here; the private
            // overload shows none itself.
            bool ret = F_sprawdzUprawnienieLubDologuj(uprawnienie, null);

            if (!ret)
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k78);

            return ret;
        }

        #region Refactor

        /// <summary>
        /// Forwards to the longer overload with an added true argument placed before
        /// rabatNadanyRecznie.
        /// </summary>
        private void F_zakupTowar(Towar towar, decimal ilosc, decimal? rabat, decimal? nowaCena, string opis, bool walidujIlosc, bool sprawdzajUprawnienie, bool rabatNadanyRecznie)
        {
            F_zakupTowar(towar, ilosc, rabat, nowaCena, opis, walidujIlosc, sprawdzajUprawnienie, true, rabatNadanyRecznie);
        }
        #endregion

        #endregion
    }
}
