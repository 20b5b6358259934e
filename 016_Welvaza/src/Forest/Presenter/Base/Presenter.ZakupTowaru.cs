/*
 * Handles the sale screen's work with items and documents: it turns a scanned or typed code into a
 * purchase, creates and types receipt positions, returns positions, switches into retail-invoice
 * and return modes, and runs till actions such as opening the drawer, cancelling the document,
 * restarting the fiscal service and showing the expected cash state. A code goes through
 * F_zakupTowar(string), which picks a route by the configured identification mode, then
 * F_zakupTowarOKodzie, which resolves item, quantity and price before the eight-argument
 * F_zakupTowar is called. The current item, quantity, price, discount and description are read
 * from and written back to the shared Kontekst.KontekstInstance. Protected actions first pass
 * F_sprawdzUprawnienieLubDologuj with a permission string and stop when it returns false.
 */
namespace Forest.Presenter.Base {
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using MiviNor;

using Forest.Obiekty;
using Forest.LogikaBiznesowa;
using Forest.Ustawienia;


public partial class Presenter : ForestDialog, IPresenterInterface, IMessageFilter
    {
        #region Metody prywatne

        /// <summary>
        /// Oblicza cenę brutto pozycji po zadanym rabacie.
        /// </summary>
        /// <param name="pozycja">
        /// Pozycja, na której bazujemy.
        /// </param>
        /// <param name="pozycje">
        /// Pozycje bieżące.
        /// </param>
        /// <param name="rabat">
        /// Rabat do zastosowania.
        /// </param>
        /// <returns>
        /// Cena brutto pozycji po rabacie.
        /// </returns>
        private decimal F_obliczCenePozycjiPoRabacieKwotowym(Pozycja pozycja, List<Pozycja> pozycje, decimal rabat)
        {
            // The price comes from a trial position built by the business logic with both
            // correction references set to -1, no new price and an empty description; only its
            // CenaBrutto is read.
            decimal cenaBrutto;

            // Tworzymy pozycję eksperymentalną.
            Pozycja pozycjaEksperymentalna = m_logikaBiznesowa.F_stworzPozycje(pozycja.Towar, pozycja.Ilosc, -1, -1, rabat, null, "");
            cenaBrutto = pozycjaEksperymentalna.CenaBrutto;

            return cenaBrutto;
        }

        private decimal F_zwrocIloscZakupionegoTowaruNaDokumentach(int? id)
        {
            decimal result;
            result = 0;
            // Sums Ilosc over the positions of each entry in the context's Dokumenty, reading the
            // entry's BiezacyDokument; with no documents or no matching positions the result stays
            // 0.
            foreach (int klucz in Kontekst.KontekstInstance.Dokumenty.Keys)
            {
                Dokument dok = Kontekst.KontekstInstance.Dokumenty.GetValue(klucz).BiezacyDokument;
                foreach (Pozycja pozycja in dok.Pozycje)
                {
                    if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Zakup || pozycja.Towar.Id == id)
                    {
                        result += pozycja.Ilosc;
                    }
                }
            }
            return result;
        }

        public void F_zwrocBiezacyTowar()
        {}

        /// <summary>
        /// Zamyka biezacy dokument, jeżeli jest pusty.
        /// </summary>
        private void F_zakonczBiezacyPustyDokument()
        {
            // Usuwanie podglądu dokumentu z kolejki.
            F_usunBiezacyDokumentZKolejki();

            // Ogłoszenie o zakończeniu dokumentu.
            if (PresenterZakonczonoDokument != null)
            {
                // Subscribers get the context's current document; the preview is taken off the
                // queue before they are told.
                PresenterZakonczonoDokument(Kontekst.KontekstInstance.BiezacyDokument);
            }
        }


        /// <summary>
        /// Rozpoczyna wystawianie faktury detalicznej.
        /// </summary>
        public void F_przejdzDoWystawianiaFakturyDetalicznej()
        {
            // A mode switch is refused while any document is still open, so the current sale
            // cannot be lost by the switch.
            if (!F_czyDokumentyZakonczone())
            {
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k88);
            }
            else
            {
                // Returning false here means the operator neither had nor logged in with the
                // retail-invoice permission, so nothing has changed yet.
                bool czyZalogowanoGwarantowanie = F_sprawdzUprawnienieLubDologuj("sprzedaż:fsd");

                if (czyZalogowanoGwarantowanie == false) return;

                // Zakończ i zamknij bierzący dokument
                F_zakonczBiezacyPustyDokument();

                // Rozpoczęcie nowego dokumentu.
                F_rozpocznijNowyDokumentZwrotu();

                // Wskazuje typ dokumentu faktura detaliczna.

                Kontekst.KontekstInstance.BiezacyDokument.PowiadamiajOZmianieTypuDokumentu = false;
                // The notification flag is cleared around the CzyUproszczona and Typ assignments
                // and set again afterwards, so both assignments happen with it off.
                Kontekst.KontekstInstance.BiezacyDokument.CzyUproszczona = false;
                Kontekst.KontekstInstance.BiezacyDokument.Typ = Dokument.TypDokumentuEnum.FakturaDetaliczna;
                Kontekst.KontekstInstance.BiezacyDokument.PowiadamiajOZmianieTypuDokumentu = true;

                // Przygotuj działanie i stan działania logiki dostępu do dokumentu.
                m_logikaBiznesowa.F_wlaczUstawieniaDlaZwrotuIDetalicznej();

                // Przełącz na okno faktury detalicznej.
                F_wyswietlDialog(c_detalicznaDialog, StanDzialaniaEnum.WystawianieFakturyDetalicznej, true);

                // Zakończ dokument.
                F_zakonczBiezacyPustyDokument();
                // Nowy dokument - normalny.
                F_rozpocznijNowyDokument();
            }
        }

        /// <summary>
        /// Rozpoczyna wystawianie zwrotu.
        /// </summary>
        public void F_przejdzDoWystawianiaZwrotu()
        {
            // Same sequence as the retail invoice, but with the return permission, the
            // FakturaWewnetrzna type and the return dialog; positions added in this mode get the
            // Zwrot type.
            if (!F_czyDokumentyZakonczone())
            {
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k88);
            }
            else
            {
                bool czyZalogowanoZwrot = F_sprawdzUprawnienieLubDologuj("sprzedaż:zwrot:1");

                if (czyZalogowanoZwrot == false) return;

                // Zakończ i zamknij bierzący dokument
                F_zakonczBiezacyPustyDokument();

                // Rozpoczęcie nowego dokumentu zwrotu.
                F_rozpocznijNowyDokumentZwrotu();

                // Wskazuje typ dokumentu faktura wewnetrzna (zwrot).

                Kontekst.KontekstInstance.BiezacyDokument.PowiadamiajOZmianieTypuDokumentu = false;
                Kontekst.KontekstInstance.BiezacyDokument.CzyUproszczona = false;
                Kontekst.KontekstInstance.BiezacyDokument.Typ = Dokument.TypDokumentuEnum.FakturaWewnetrzna;
                Kontekst.KontekstInstance.BiezacyDokument.PowiadamiajOZmianieTypuDokumentu = true;

                // Przygotuj działanie i stan działania logiki dostępu do dokumentu.
                m_logikaBiznesowa.F_wlaczUstawieniaDlaZwrotuIDetalicznej();

                // Przełącz na okno zwrotu.
                F_wyswietlDialog(c_zwrotDialog, StanDzialaniaEnum.WystawianieZwrotu, true);

                // Zakończ dokument.
                F_zakonczBiezacyPustyDokument();
                // Nowy dokument - normalny.
                F_rozpocznijNowyDokument();
            }
        }


		public void F_dokonajZwrotuPozycjiLubZakupuDetalicznej(Pozycja pozycja)
        {
            // Shows the error messages by default.
            F_dokonajZwrotuPozycjiLubZakupuDetalicznej(pozycja, true);

        }


        public void F_dokonajZwrotuPozycjiLubZakupuDetalicznej(Pozycja pozycja, bool zWyswietlaniemBledu)
        {
            // A null position always shows k91, whatever zWyswietlaniemBledu says; only the two
            // checks below honour the flag.
            if (pozycja == null)
            {
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k91);
            }
            else if (pozycja.Ilosc == 0)
            {
			    // The message depends on whether the position itself is already a return.
			    if (zWyswietlaniemBledu)
                    F_wyswietlDialogBledu(TypBleduEnum.Informacja, (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Zwrot) ? Komunikaty.k92 : Komunikaty.k110);
            }
            else if (pozycja.IloscZwracana == 0)
            {
                // Nothing to return: the message is chosen by the current document type, so a
                // retail invoice gets its own wording.
                if (zWyswietlaniemBledu)
				    F_wyswietlDialogBledu(TypBleduEnum.Informacja, (Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.FakturaDetaliczna) ? Komunikaty.k111 : Komunikaty.k93);
            }
            else
            {
                // The source position keeps the remainder, and a new position for the returned
                // amount is added with the source's Id and Lp as its correction references, its
                // database discount and its gross price. Example: Ilosc 5 and IloscZwracana 2
                // leave 3 on the source and add a position of 2.
                pozycja.Ilosc -= pozycja.IloscZwracana;
                F_stworzPozycjeIDodajNaParagon(pozycja.Towar, pozycja.IloscZwracana, pozycja.Id, pozycja.Lp, pozycja.RabatBazodanowy, pozycja.CenaBrutto, Kontekst.KontekstInstance.BiezacyOpisPozycji);
            }

        }

    
        private void F_stworzPozycjeIDodajNaParagon(Towar towar, decimal ilosc, int korygujeId, int korygujeLp, decimal? rabat, decimal? nowaCena, string opis)
        {
            // Defaults to fiscalising the new position.
            F_stworzPozycjeIDodajNaParagon(towar, ilosc, korygujeId, korygujeLp, rabat, nowaCena, opis, true);
        }

        private void F_stworzPozycjeIDodajNaParagon(Towar towar, decimal ilosc, int korygujeId, int korygujeLp, decimal? rabat, decimal? nowaCena, string opis, bool czyFiskalizowac)
        {
            // Defaults to also adding the item's linked packaging and recycling fee.
            F_stworzPozycjeIDodajNaParagon(towar, ilosc, korygujeId, korygujeLp, rabat, nowaCena, opis, czyFiskalizowac, true);
        }

        private void F_stworzPozycjeIDodajNaParagon(Towar towar, decimal ilosc, int korygujeId, int korygujeLp, decimal? rabat, decimal? nowaCena, string opis, bool czyFiskalizowac, bool dodajPowiazane)
        {
            // The static per-item total is kept across calls: the first purchase of an item id
            // adds an entry, later ones add to it. Example: buying 2 and then 3 of the same item
            // leaves 5 under its id.
            if (Dokument.IlosciZakupionychTowarow.ContainsKey(towar.Id))
                Dokument.IlosciZakupionychTowarow[towar.Id] += ilosc;
            else
                Dokument.IlosciZakupionychTowarow.Add(towar.Id, ilosc);

            // The type assigned below depends only on the current document type: retail invoice
            // gives ZakupDetaliczny, internal invoice gives Zwrot, and anything else gives Zakup.
            Pozycja pozycja = m_logikaBiznesowa.F_stworzPozycje(towar, ilosc, korygujeLp, korygujeId, rabat, nowaCena, opis);
            
			// Ustawienie typu pozycji zależnie od typu dokumentu.
			if (Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.FakturaDetaliczna)
                    pozycja.TypPozycji = Pozycja.TypPozycjiEnum.ZakupDetaliczny;
            else if (Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.FakturaWewnetrzna)
			{
                // Ustawienie typu pozycji jako zwrotu.
                pozycja.TypPozycji = Pozycja.TypPozycjiEnum.Zwrot;
            }
            else
                pozycja.TypPozycji = Pozycja.TypPozycjiEnum.Zakup;

            // The position gets its type before it is fiscalised.
            F_fiskalizujPozycje(pozycja, czyFiskalizowac);

            // Linked items are added only on an ordinary sale document and only for a new
            // position, one whose correction references are both -1.
            if ((dodajPowiazane) && (Kontekst.KontekstInstance.BiezacyDokument.Typ != Dokument.TypDokumentuEnum.FakturaWewnetrzna) && (Kontekst.KontekstInstance.BiezacyDokument.Typ != Dokument.TypDokumentuEnum.FakturaDetaliczna) && (korygujeId == -1) && (korygujeLp == -1))
                F_dodajTowarPowiazany(towar, ilosc);

            // After each position a simplified invoice is checked again; once
            // Dokument.CzyMozeBycFakturaUproszczona returns false, the operator gets a balloon on
            // the type panel and the document is switched to a full invoice.
            if ((Kontekst.KontekstInstance.BiezacyDokument != null) && (Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.FakturaUproszczona) && Kontekst.KontekstInstance.BiezacyDokument.CzyUproszczona)
                if (!Dokument.CzyMozeBycFakturaUproszczona())
                {
                    Kontekst.Dymek.F_pokazDymek(c_sprzedazDialog.PobierzPanelTypu(), Komunikaty.s51, true, null);
                    c_sprzedazDialog.ZmienTypDokumentuNaFakture();
                }
                 
        }

        private void F_dodajTowarPowiazany(Towar towarGlowny, decimal ilosc)
        {
            // The linked packaging is added when it is not a recycling fee and either every linked
            // component is suggested or only linked components are suggested and the packaging has
            // the TowarPowiazany type.
            if (towarGlowny.OpakowaniePoziazane != null && !towarGlowny.OpakowaniePoziazane.StanowiOplateRecyklingowa &&
                ((Ustawienia.UstawieniaInstance.ParametrySystemu.TowaryPowiazane == ParametrySystemu.TowaryPowiazaneEnum.SugerujZSkladnikiemPowiazanym && towarGlowny.OpakowaniePoziazane.Typ == Towar.TypTowaru.TowarPowiazany) ||
                Ustawienia.UstawieniaInstance.ParametrySystemu.TowaryPowiazane == ParametrySystemu.TowaryPowiazaneEnum.SugerujZWszystkimiSkladnikami))
                this.F_zakupTowar(towarGlowny.OpakowaniePoziazane, ilosc, null, null, string.Empty, false, true, false);
            // The recycling fee is added whenever the item has one, whatever the setting, in the
            // same quantity as the main item.
            if (towarGlowny.OplataRecyklingowa != null)
                this.F_zakupTowar(towarGlowny.OplataRecyklingowa, ilosc, null, null, string.Empty, false, true, false);
        }

        public void F_zakupBiezacyTowar()
        {
            // Buys the current item with an empty code.
            F_zakupBiezacyTowar("");
        }

        public void F_zakupBiezacyTowar(string kodKreskowy)
        {
            // Quantity and price start from the context; the dialogs below can replace them.
            decimal? nowaIlosc = Kontekst.KontekstInstance.BiezacaIlosc;
            decimal? nowaCena = Kontekst.KontekstInstance.BiezacaCena;
            decimal ilosciowyMnoznik = 1;

            if (Kontekst.KontekstInstance.BiezacyTowar != null)
            {
                Towar biezacyTowar = Kontekst.KontekstInstance.BiezacyTowar;
                // The multiplier comes from the item's additional barcodes and stays 1 when the
                // code is not among them.
                ilosciowyMnoznik = F_zwrocIlosc(biezacyTowar, kodKreskowy);

                // Weighing needs both the system setting and the item flag; the greyed snapshot of
                // the active dialog becomes the background of the quantity dialog, and the entered
                // quantity replaces the context one, possibly with null.
                if (Ustawienia.UstawieniaInstance.ParametrySystemu.DoWazenia && biezacyTowar.DoWazenia)
                {
                    Bitmap tloDialogu = F_zwrocZdjecieKontrolki(this.c_aktywnyDialog, true);
                    tloDialogu = Funkcje.F_wyszarzObraz(tloDialogu);
                    this.c_iloscDialog.ZdjecieDialogu = tloDialogu;
                    this.F_wyswietlDialog(this.c_iloscDialog);
                    nowaIlosc = this.c_iloscDialog.WprowadzonaIlosc;
                }

                // Price entry happens only when a quantity is known and the item has an open
                // price, and either the mode asks for it every time or the mode asks on demand and
                // the item's gross price is 0.
                if ((nowaIlosc != null) && ((Ustawienia.UstawieniaInstance.ParametrySystemu.CenaOtwarta == ParametrySystemu.CenaOtwartaEnum.Domyslna) || ((Ustawienia.UstawieniaInstance.ParametrySystemu.CenaOtwarta == ParametrySystemu.CenaOtwartaEnum.Wezwanie) && (biezacyTowar.CenaBrutto == 0))) && biezacyTowar.CenaOtwarta)
                {
                    Bitmap tloDialogu = F_zwrocZdjecieKontrolki(this.c_aktywnyDialog, true);
                    tloDialogu = Funkcje.F_wyszarzObraz(tloDialogu);
                    c_cenaDialog.ZdjecieDialogu = tloDialogu;
                    F_wyswietlDialog(c_cenaDialog);
                    nowaCena = c_cenaDialog.WprowadzonaCena;
                    // A cancelled price entry ends the method here, so nothing is bought and the
                    // discount values are not cleared.
                    if (nowaCena == null)
                        return;
                }
            }

            // Quantity and price are both multiplied. Example: quantity 1 and price 2.00 with
            // multiplier 6 become 6 and 12.00; a null price stays null.
            if (nowaIlosc != null)
                F_zakupTowar(Kontekst.KontekstInstance.BiezacyTowar, (decimal)nowaIlosc * ilosciowyMnoznik, Kontekst.KontekstInstance.BiezacyRabat, nowaCena * ilosciowyMnoznik, Kontekst.KontekstInstance.BiezacyOpisPozycji, true, true, Kontekst.KontekstInstance.BiezacyRabatReczny != null);

            // Both discounts are cleared so that the next item does not take them over.
            Kontekst.KontekstInstance.BiezacyRabat = null;
            Kontekst.KontekstInstance.BiezacyRabatReczny = null;
        }

        /// <summary>
        /// Zwraca listę towarów spełnijących podane kryteria.
        /// </summary>
        /// <param name="kodKreskowy">Kod do przeszukiwania.</param>
        /// <param name="czyKreskowe">Czy traktujemy kod jako kreskowy.</param>
        /// <param name="czyPLU">Czy traktujemy kod jako PLU.</param>
        /// <param name="szukajWPodciagach">Wskazuje, czy przeszukiwanie mają uwzglednic podciągi w poszukiwanych kodach.</param>
        /// <returns>Lista towarów pasujących do podanych kryteriow.</returns>
        public List<Towar> F_zwrocTowaryOKodzie(KodKreskowy kodKreskowy, bool czyKreskowe, bool czyPLU, bool szukajWPodciagach)
        {
            // Only the code's KodTowaru takes part in the search.
            return m_logikaBiznesowa.F_zwrocTowaryOKodzie(kodKreskowy.KodTowaru, czyKreskowe, czyPLU, szukajWPodciagach);
        }


        public void F_zakupTowarOKodzie(KodKreskowy kodKreskowy)
        {
            // The context values are saved first because the scanned item is put into BiezacyTowar
            // for the duration of this purchase and the previous item is put back at the end.
            Towar stareTowar = Kontekst.KontekstInstance.BiezacyTowar;
            decimal stareIlosc = Kontekst.KontekstInstance.BiezacaIlosc;
            decimal? stareRabat = Kontekst.KontekstInstance.BiezacyRabat;
            decimal? stareCena = Kontekst.KontekstInstance.BiezacaCena;
            string stareOpis = Kontekst.KontekstInstance.BiezacyOpisPozycji;
            decimal ilosciowyMnoznik = 1;
            bool instnieje = Kontekst.KontekstInstance.BiezacyRabatReczny != null;
            // The plain item code is tried first, then the code with the weight part, for variable
            // weight labels.
            Towar biezacyTowar = F_zwrocTowarOKodzie(kodKreskowy.KodTowaru);
            
			if (biezacyTowar == null)
				biezacyTowar = F_zwrocTowarOKodzie(kodKreskowy.KodTowaruZKodemWagowym);

            Kontekst.KontekstInstance.BiezacyTowar = biezacyTowar;

            if (biezacyTowar != null)
            {
                ilosciowyMnoznik = F_zwrocIlosc(biezacyTowar, kodKreskowy.KodTowaru);
                // The item's gross price is used unless the context already holds a positive
                // price, which takes precedence.
                decimal? nowaCena = biezacyTowar.CenaBrutto;
                if ((stareCena != null) && (stareCena > 0))
                    nowaCena = stareCena;
                decimal? nowaIlosc = Kontekst.KontekstInstance.BiezacaIlosc;
                // A variable code stores either a quantity, read directly, or a value, which is
                // divided by the price and rounded away from zero to the unit's
                // PoziomKwantyfikacji decimals. Example: value 10.00 and price 3.00 with 3
                // decimals give 3.333. With no positive price the quantity stays the context one.
                if ((kodKreskowy.TypKodu == KodKreskowy.TypKoduEnum.Zmienny) && (kodKreskowy.TypPrzechowywanejWartosci == KodKreskowy.TypPrzechowywanejWartosciEnum.Ilosc))
                    nowaIlosc = kodKreskowy.Ilosc;
                else if ((kodKreskowy.TypKodu == KodKreskowy.TypKoduEnum.Zmienny) && (kodKreskowy.TypPrzechowywanejWartosci == KodKreskowy.TypPrzechowywanejWartosciEnum.Wartosc))
                {
                    if ((nowaCena != null) && (nowaCena > 0))
                        nowaIlosc = Math.Round((kodKreskowy.Wartosc / (decimal)nowaCena), biezacyTowar.JednostkaMiary.PoziomKwantyfikacji, MidpointRounding.AwayFromZero);
                }

                // For a variable code the decoded quantity also becomes the context's current
                // quantity.
                if (kodKreskowy.TypKodu == KodKreskowy.TypKoduEnum.Zmienny)
                    Kontekst.KontekstInstance.BiezacaIlosc = (decimal)nowaIlosc;
                bool zmiennyZIlosci = false;
                bool zmiennyZCeny = false;
                if ((kodKreskowy.TypKodu == KodKreskowy.TypKoduEnum.Zmienny) && (kodKreskowy.TypPrzechowywanejWartosci == KodKreskowy.TypPrzechowywanejWartosciEnum.Ilosc))
                    zmiennyZIlosci = true;

                if ((kodKreskowy.TypKodu == KodKreskowy.TypKoduEnum.Zmienny) && (kodKreskowy.TypPrzechowywanejWartosci == KodKreskowy.TypPrzechowywanejWartosciEnum.Wartosc))
                    zmiennyZCeny = true;

                // A code that already carries the quantity skips the weighing dialog.
                if ((Ustawienia.UstawieniaInstance.ParametrySystemu.DoWazenia) && (biezacyTowar.DoWazenia) && (!zmiennyZIlosci))
                {
                    Bitmap tloDialogu = F_zwrocZdjecieKontrolki(this.c_aktywnyDialog, true);
                    tloDialogu = Funkcje.F_wyszarzObraz(tloDialogu);
                    this.c_iloscDialog.ZdjecieDialogu = tloDialogu;
                    this.F_wyswietlDialog(this.c_iloscDialog);
                    nowaIlosc = this.c_iloscDialog.WprowadzonaIlosc;
                }

                // Unlike F_zakupBiezacyTowar, only the Domyslna mode opens the price dialog here,
                // and a code that carries a value skips it; the entered price is multiplied by the
                // code's multiplier.
                if ((nowaIlosc != null) && (Ustawienia.UstawieniaInstance.ParametrySystemu.CenaOtwarta == ParametrySystemu.CenaOtwartaEnum.Domyslna) && (biezacyTowar.CenaOtwarta) && !zmiennyZCeny)
                {
                    Bitmap tloDialogu = F_zwrocZdjecieKontrolki(c_aktywnyDialog, true);
                    tloDialogu = Funkcje.F_wyszarzObraz(tloDialogu);
                    this.c_cenaDialog.ZdjecieDialogu = tloDialogu;
                    this.F_wyswietlDialog(c_cenaDialog);
                    nowaCena = this.c_cenaDialog.WprowadzonaCena * ilosciowyMnoznik;
                    if (nowaCena == null)
                        return;
                }

                // The manual discount flag captured at the start is passed on.
                if (nowaIlosc != null)
                    this.F_zakupTowar(biezacyTowar, (decimal)nowaIlosc * ilosciowyMnoznik, stareRabat, nowaCena, stareOpis, true, true, instnieje);

                // The previous item comes back, its discount becomes the current discount and the
                // manual discount is cleared.
                Kontekst.KontekstInstance.BiezacyTowar = stareTowar;
                if (Kontekst.KontekstInstance.BiezacyTowar != null)
                    Kontekst.KontekstInstance.BiezacyRabat = Kontekst.KontekstInstance.BiezacyTowar.Ceny.Rabat;
                Kontekst.KontekstInstance.BiezacyRabatReczny = null;
            }
            else
                F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k13 + kodKreskowy.KodTowaru);
        }

        private decimal F_zwrocIlosc(Towar towar, String kod)
        {
            if (towar.DodatkoweKodyKreskowe != null)
            {
                // The first additional barcode equal to the given code decides the multiplier.
                // Example: a tuple of that code and 6 gives 6.
                foreach (Tuple<string, decimal> kod2 in towar.DodatkoweKodyKreskowe.Where(kodKreskowy => kodKreskowy.Item1 == kod))
                {
                    return kod2.Item2;
                }
            }
            return 1;
        }

        public void F_zakupTowar(string kod)
        {
            // Sprawdzanie ceny zamiast zakupu towaru.
            if (c_sprzedazDialog.BiezacyKontekst == Forest.Kontrolki.Final.Sprzedaz.SprzedazDialog.KontekstEnum.SprawdzanieCeny)
            {
                c_sprzedazDialog.F_SprawdzCene(kod);
            }
            else
            {
                // The setting decides the order in which a code is read as a variable code or
                // looked up as an item code.
                switch (Ustawienia.UstawieniaInstance.ParametrySystemu.IdentyfikacjaKoduKreskowego)
                {
                    // A variable code is read as one; any other code is looked up as a plain item
                    // code, and reported as not found when no item has it.
                    case ParametrySystemu.SposobIdentyfikacjiKoduKreskowegoEnum.NajpierwZmienny:
                        // Wstepna analiza kodu i ew. założenie typu kodu kreskowego.
                        if (KodKreskowy.F_czyKodJestZmienny(kod))
                        {
                            // F_zwrocKodKreskowy turns the text into a parsed variable code that
                            // carries its quantity or value.
                            KodKreskowy kodZmienny = F_zwrocKodKreskowy(kod);

                            // Normalny zakup towaru
                            this.F_zakupTowarOKodzie(kodZmienny);
                        }
                        else if (this.F_zwrocTowarOKodzie(kod) != null)
                        {
                            // The lookup above only picks the branch; F_zakupTowarOKodzie looks
                            // the item up again.
                            KodKreskowy kodTowarowyPozostalosc = new KodKreskowy(kod);

                            kodTowarowyPozostalosc.Ilosc = Kontekst.KontekstInstance.BiezacaIlosc;

                            // Normalny zakup towaru
                            this.F_zakupTowarOKodzie(kodTowarowyPozostalosc);
                        }
                        else
                            F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k13 + kod);
                        break;

                    // The code is always treated as a plain item code here; a not-found item is
                    // reported by F_zakupTowarOKodzie.
                    case ParametrySystemu.SposobIdentyfikacjiKoduKreskowegoEnum.Towar:
                        KodKreskowy kodTowarowy = new KodKreskowy(kod);

                        kodTowarowy.Ilosc = Kontekst.KontekstInstance.BiezacaIlosc;

                        // Normalny zakup towaru
                        this.F_zakupTowarOKodzie(kodTowarowy);
                        break;

                    // A code not recognised as variable goes to the plain route without a prior
                    // lookup, so a not-found item is reported by F_zakupTowarOKodzie.
                    case ParametrySystemu.SposobIdentyfikacjiKoduKreskowegoEnum.Zmienny:
                        // Wstepna analiza kodu i ew. założenie typu kodu kreskowego.
                        if (KodKreskowy.F_czyKodJestZmienny(kod))
                        {
                            KodKreskowy kodZmienny = F_zwrocKodKreskowy(kod);
                        
                            // Normalny zakup towaru
                            this.F_zakupTowarOKodzie(kodZmienny);
                        }
                        else
                        {
                            KodKreskowy kodTowarowyPozostalosc = new KodKreskowy(kod);

                            kodTowarowyPozostalosc.Ilosc = Kontekst.KontekstInstance.BiezacaIlosc;

                            // Normalny zakup towaru
                            this.F_zakupTowarOKodzie(kodTowarowyPozostalosc);
                        }
                        break;

                    // An item code wins over a variable reading; only a code that is neither gets
                    // the error here, shown as Blad rather than Informacja.
                    case ParametrySystemu.SposobIdentyfikacjiKoduKreskowegoEnum.Towar_NajpierwZmienny:
                        Towar towarWyszukany = this.F_zwrocTowarOKodzie(kod);

                        // Jeżeli znaleziono towar dla tego kodu, spróbuj pracować jako normalny
                        if (towarWyszukany != null)
                        {
                            KodKreskowy kodTowarowyPozostalosc = new KodKreskowy(kod);

                            kodTowarowyPozostalosc.Ilosc = Kontekst.KontekstInstance.BiezacaIlosc;

                            // Normalny zakup towaru
                            this.F_zakupTowarOKodzie(kodTowarowyPozostalosc);
                        }
                        // W przeciwnym razie spróbuj czy taki kod jest zmienny
                        else if (KodKreskowy.F_czyKodJestZmienny(kod))
                        {
                            // Założenie typu kodu zmiennego
                            KodKreskowy kodZmienny = F_zwrocKodKreskowy(kod);

                            // Normalny zakup towaru
                            this.F_zakupTowarOKodzie(kodZmienny);
                        }
                        else
                            // Nie znaleziono odpowiedniego towaru.
                            F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k13 + kod);
                        break;
                }
            }
        }

        public void F_otworzSzuflade(bool sprawdzajUprawnienie, bool logujOtwarcie, bool informujONiepowodzeniu)
        {
            // The state check applies only when both checking and logging are requested; the
            // drawer may then be opened only during sale, invoicing, payment selection or a
            // return.
            if (sprawdzajUprawnienie && logujOtwarcie)
            {
                switch (Kontekst.KontekstInstance.StanDzialania)
                {
                    case StanDzialaniaEnum.Sprzedaz:
                    case StanDzialaniaEnum.WystawianieFaktury:
                    case StanDzialaniaEnum.WybieranieZaplaty:
                    case StanDzialaniaEnum.WystawianieZwrotu:
                        break;

                    // W pozostałych stanach nie można rejestrować otwarcia szuflady.
                    default:
                        F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k15);
                        return;
                }
            }

            
            string uprawnienie = "sprzedaż:otwieranieSzuflady";
            bool zalogowano = false;

            // Without a permission check the opening is treated as allowed and no login is asked
            // for.
            if (sprawdzajUprawnienie == false) zalogowano = true;
            else zalogowano = F_sprawdzUprawnienieLubDologuj(uprawnienie);

            if (zalogowano)
            {
                // Logging happens only after a successful opening; a failure is reported only when
                // informujONiepowodzeniu is set.
                bool wykonanoOtwarcie = F_FSKotworzSzuflade();

                if (wykonanoOtwarcie)
                {
                    if (logujOtwarcie)
                        F_DBzalogujOtwarcieSzuflady();
                }
                else
                {
                    if (informujONiepowodzeniu)
                        F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k86);
                }
            }
        }


        /// <summary>
        /// Anuluje bieżący dokument.
        /// </summary>
        public void F_anulujuBiezacyDokument()
        {
            // Cancelling is allowed during sale, invoicing and a return; payment selection and
            // other states get k17.
            switch (Kontekst.KontekstInstance.StanDzialania)
            {
                case StanDzialaniaEnum.Sprzedaz:
                case StanDzialaniaEnum.WystawianieFaktury:
                case StanDzialaniaEnum.WystawianieZwrotu:
                    bool zalogowano = F_sprawdzUprawnienieLubDologuj("sprzedaż:paragon:AnulowanieDokumentu");

                    if (zalogowano)
                    {
                        string wiadomoscZapytania = Komunikaty.k57;

                        Forest.Kontrolki.Final.Inne.PotwierdzenieDialog.RezultatEnum rezultatZapytaniaTakNie = this.F_wyswietlDialogPotwierdzenia(wiadomoscZapytania);

                        if (rezultatZapytaniaTakNie == Forest.Kontrolki.Final.Inne.PotwierdzenieDialog.RezultatEnum.Tak)
                        {
                            // The logic cancels the document's fiscal task first (a failure there is
                            // not reported) and then the document in the database; F_anulujDokument
                            // then takes it off the open documents and starts or shows another.
                            F_DBanulujBiezacyDokument();
                            try
                            {
                                // Only a SocketException thrown by F_anulujDokument is shown as an
                                // error with its message; other exceptions go to the caller.
                                F_anulujDokument(Kontekst.KontekstInstance.BiezacyDokument);
                            }
                            catch (System.Net.Sockets.SocketException ex)
                            {
                                // Komunikat na dialogu informacyjnym.
                                var wiadomosc = Komunikaty.k113 + " " + Environment.NewLine + ex.Message;
                                F_wyswietlDialogBledu(TypBleduEnum.Blad, wiadomosc);
                            }
                        }
                    }
                    break;

                default:
                    F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k17);
                    break;
            }
        }


        /// <summary>
        /// Restartuje usługę fiskalizacji.
        /// </summary>
        public void F_restartUslugiFiskalizacji()
        {
            // The restart is allowed in five states, the retail invoice and payment selection
            // among them; elsewhere k127 is shown.
            if (Kontekst.KontekstInstance.StanDzialania != StanDzialaniaEnum.WystawianieFaktury
                && Kontekst.KontekstInstance.StanDzialania != StanDzialaniaEnum.WybieranieZaplaty
                && Kontekst.KontekstInstance.StanDzialania != StanDzialaniaEnum.Sprzedaz
                && Kontekst.KontekstInstance.StanDzialania != StanDzialaniaEnum.WystawianieFakturyDetalicznej
                && Kontekst.KontekstInstance.StanDzialania != StanDzialaniaEnum.WystawianieZwrotu)
            {
                F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k127);
            }
            else
            {
                // Komunikat na dialogu informacyjnym.
                bool result = F_wyswietlDialogTakNie(Komunikaty.k126);
                if (result)
                {
                    try
                    {
                        // A SocketException from the restart is shown with its message; the
                        // operator's yes is needed before the call is made.
                        F_DBrestartUslugiFiskalizacji(); 
                    }
                    catch (System.Net.Sockets.SocketException ex)
                    {
                        // Komunikat na dialogu informacyjnym.
                        var wiadomosc = Komunikaty.k113 + " " + Environment.NewLine + ex.Message;
                        F_wyswietlDialogBledu(TypBleduEnum.Blad, wiadomosc);
                    }
                }
            }
        }

        public void F_przewidywanyStanKasy()
        {
            // The permission string here uses dots instead of the colon form used for the sale
            // permissions.
            bool czyZalogowanoGwarantowanie = F_sprawdzUprawnienieLubDologuj("pos.przewidywany.stan.kasy");

            if (czyZalogowanoGwarantowanie)
            {
                var sesjaId = Kontekst.KontekstInstance.SesjaId;
                // The expected cash amount is read for the current session id and shown with the
                // local time of the query.
                var przewidywanyStanKasy = F_DBzwrocPrzewidywanyStanKasy(sesjaId);

                F_wyswietlInformacje(string.Format("Aktualny przewidywany stan kasy ({0:dd-MM-yyyy HH:mm:ss}):\r\n{1}", DateTime.Now, przewidywanyStanKasy));
            }
        }


        #endregion
    }
}
