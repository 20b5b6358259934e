/*
 * Adds goods to the current receipt and applies end-of-receipt discounts for the sales presenter.
 * F_zakupTowar validates a line and asks for a supervisor login when a price change, discount or
 * negative stock goes past the cashier's rights. It also lets the user correct a quantity with
 * more decimals than the unit allows, then creates the position. F_wprowadzRabat turns a
 * percentage or a target total into a combined discount, cancels every position and re-adds each
 * at its discounted price through the eight-argument F_zakupTowar. All methods read and change the
 * shared Kontekst document, employee and system settings.
 */
namespace Forest.Presenter.Base
{
    #region References

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using Common;
    using MiviNor;
    using Forest.Kontrolki.Final.Inne;
    using Forest.Kontrolki.Final.Sprzedaz;
    using Forest.Ustawienia;
    using LogikaBiznesowa;
    using Obiekty;

    #endregion
    
    public partial class Presenter : ForestDialog , IPresenterInterface, IMessageFilter
    {
        /// <summary>
        /// Funkcja dodająca towar do paragonu
        /// </summary>
        /// <param name="towar">Towar do dodania</param>
        /// <param name="ilosc">Ilość towaru</param>
        /// <param name="rabat">Rabat nadawany pozycji</param>
        /// <param name="nowaCena">Nowa cena pozycji</param>
        /// <param name="opis">Opis pozycji</param>
        /// <param name="walidujIlosc">Czy sprawdzić precyzję ilości względem jednostki miary</param>
        /// <param name="sprawdzajUprawnienie">Czy sprawdzać uprawnienia użytkownika</param>
        /// <param name="dodajPowiazane">Czy dodać towary powiązane</param>
        /// <param name="rabatNadanyRecznie">Czy rabat został nadany ręcznie</param>
        private void F_zakupTowar(Towar towar, decimal ilosc, decimal? rabat, decimal? nowaCena, string opis, bool walidujIlosc, bool sprawdzajUprawnienie, bool dodajPowiazane, bool rabatNadanyRecznie)
        {
            // Discounts are fractions while user limits are percents, so a discount is multiplied
            // by this before comparing: 0.15 becomes 15.
            const int SETKA = 100;
            // Obliczenie wartości dodawanej pozycji
            decimal wartoscDodawWartosciPoz = m_logikaBiznesowa.F_stworzPozycje(towar, ilosc, -1, -1, rabat, nowaCena, String.Empty).WartoscBrutto;

            // The checks run in order, and only the first failing one shows its message; the line
            // is then not added. Any goods that are not TowarPowtarzalny are refused with a
            // negative quantity, a non-positive value, or a discount or changed price combined
            // with a negative quantity.
            if (towar == null)
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k7);            
            // Niepoprawna ilość
            else if (ilosc == 0)
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k8);
            // Proba zakupu ujemnej ilości towaru
            else if (Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.ZwrotDostawca && ilosc < 0)
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k94);
            else if ((towar.Typ != Towar.TypTowaru.TowarPowtarzalny) && ilosc < 0)
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k9);
            // Spawdzenie czy wartość pozycji nie jest mniejsza niż zero
            else if ((m_logikaBiznesowa.F_stworzPozycje(towar, ilosc, -1, -1, rabat, nowaCena, opis).WartoscBrutto <= 0) && !(towar.Typ == Towar.TypTowaru.TowarPowtarzalny))
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k10);
            else if ((rabat > 0 || (nowaCena != null && nowaCena > 0 && nowaCena != towar.CenaBrutto)) && ilosc < 0 && !(towar.Typ == Towar.TypTowaru.TowarPowtarzalny))
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k12);
            else
            {
                // When the caller turns permission checks off, the flag starts true and every
                // price and discount check below is skipped. A successful combined check also sets
                // it, so the later price-only and discount checks are not repeated.
                bool obejdzUprawnieniaZmianyCeny = !sprawdzajUprawnienie ? true : false;

                if (!obejdzUprawnieniaZmianyCeny)
                {
                    // Jeżeli to jest dokument sprzedaży
                    if (Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.Sprzedaz ||
                        Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.SprzedazPowtarzalny )
                    {
                        //Sprawdzenie czy procentowo przekroczono ilość
                        if (towar.CenaBrutto * ilosc > wartoscDodawWartosciPoz && nowaCena != null && rabat > 0)
                        {
                            // Reached when a discount and a new price together bring the line
                            // value below list price times quantity. A supervisor qualifies when
                            // the line value lies within list price times quantity plus or minus
                            // their RabatMaksymalnyProcent of it. For price 10, quantity 2 and a
                            // 20% limit, the window is 16 to 24.
                            var listaUzytk = F_DBzwrocListeUzytkownikow("sprzedaż:zmianaCeny", false);
                            List<Uzytkownik> listaUzytkownikMozliwychDoLogowania = new List<Uzytkownik>();

                            foreach (var użytkownik in listaUzytk)
                            {
                                var kwotaDopuszczalnaMaksymalna = towar.Ceny.CenaBrutto * ilosc * użytkownik.RabatMaksymalnyProcent / 100;
                                if (użytkownik.RabatMaksymalnyProcent > 0)      // Przy rabacie 0% nie można się dologować
                                {
                                    if (wartoscDodawWartosciPoz >= (towar.Ceny.CenaBrutto * ilosc - kwotaDopuszczalnaMaksymalna) && 
                                        wartoscDodawWartosciPoz <= (towar.Ceny.CenaBrutto * ilosc + kwotaDopuszczalnaMaksymalna))
                                    {
                                        listaUzytkownikMozliwychDoLogowania.Add(użytkownik);
                                    }
                                }
                            }

                            // Asks for the permission or a login by one of the qualifying users. A
                            // refusal returns before anything is added.
                            bool udanaDoplata = F_sprawdzUprawnienieLubDologuj("sprzedaż:zmianaCeny", listaUzytkownikMozliwychDoLogowania);
                            if (!udanaDoplata)
                                return;

                            // The supervisor's approval covers the whole line, so the price-only
                            // and discount checks below are skipped.
                            obejdzUprawnieniaZmianyCeny = true;
                        }

                        if ((!obejdzUprawnieniaZmianyCeny) && (Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.Sprzedaz ||
                        Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.SprzedazPowtarzalny) && nowaCena != null && nowaCena > 0 && nowaCena != towar.Ceny.CenaBrutto && !towar.CenaOtwarta)
                        {
                            // This branch covers a price-only change on goods without an open
                            // price. The tolerance here is CenaMaksymalnyProcent of the unit
                            // price, without quantity, yet eligibility still needs a
                            // RabatMaksymalnyProcent above zero. For unit price 50 and a 10%
                            // limit, nowaCena must lie between 45 and 55.
                            var listaUzytk = F_DBzwrocListeUzytkownikow("sprzedaż:zmianaCeny", false);
                            List<Uzytkownik> listaUzytkownikMozliwychDoLogowania = new List<Uzytkownik>();

                            foreach (var użytkownik in listaUzytk)
                            {
                                // W tej wersji kwota rabatu dopuszczalnego jest procentem z wartości towaru. jeżeli ktoś chce mieć zależnie od ilości to *ilosc
                                var kwotaDopuszczalnaMaksymalna = towar.Ceny.CenaBrutto * użytkownik.CenaMaksymalnyProcent / 100;
                                if (użytkownik.RabatMaksymalnyProcent > 0)      // Przy rabacie 0% nie można się dologować
                                {
                                    if ((nowaCena >= towar.Ceny.CenaBrutto - kwotaDopuszczalnaMaksymalna) && nowaCena
                                        <= towar.Ceny.CenaBrutto + kwotaDopuszczalnaMaksymalna)
                                    {
                                        listaUzytkownikMozliwychDoLogowania.Add(użytkownik);
                                    }
                                }
                            }

                            // Passing this check does not set the bypass flag, so the discount
                            // check below still runs.
                            bool udanaDoplata = F_sprawdzUprawnienieLubDologuj("sprzedaż:zmianaCeny", listaUzytkownikMozliwychDoLogowania);
                            if (!udanaDoplata)
                                return;
                        }
                    }

                    // This check applies to every document type, and only when the discount
                    // differs from the discount already set on the whole document.
                    if ((!obejdzUprawnieniaZmianyCeny) && rabat > 0 && rabat != Kontekst.KontekstInstance.BiezacyDokumentRabat)
                    {
                        bool jestUprawnienieDoRabatu = F_DBczyJestUprawnienie(Kontekst.KontekstInstance.BiezacyPracownik.Login, "sprzedaż:rabat", false);
                        // The cashier keeps the right only if their own RabatMaksymalnyProcent
                        // covers the discount; a 0.15 discount needs a limit of at least 15.
                        if (jestUprawnienieDoRabatu && ((Kontekst.KontekstInstance.BiezacyPracownik.RabatMaksymalnyProcent < rabat * SETKA) || rabat == 0))
                            jestUprawnienieDoRabatu = false;
                        else if (jestUprawnienieDoRabatu && ((Kontekst.KontekstInstance.BiezacyPracownik.RabatMaksymalnyProcent >= rabat * SETKA)))
                            jestUprawnienieDoRabatu = true;

                        // When the cashier is not allowed, a login is requested only for a
                        // manually entered discount; otherwise the line goes through without one.
                        if (!jestUprawnienieDoRabatu && rabatNadanyRecznie)
                        {
                            var listaUzytk = F_DBzwrocListeUzytkownikow("sprzedaż:rabat", false);
                            List<Uzytkownik> listaUzytkownikMozliwychDoLogowania = new List<Uzytkownik>();

                            foreach (var użytkownik in listaUzytk)
                                if (użytkownik.RabatMaksymalnyProcent >= rabat * SETKA) 
                                    listaUzytkownikMozliwychDoLogowania.Add(użytkownik);

                            // Only users whose limit covers the discount are offered for login,
                            // and a refusal abandons the line.
                            bool udanaDoplata = F_sprawdzUprawnienieLubDologuj("sprzedaż:rabat", listaUzytkownikMozliwychDoLogowania);
                            if (!udanaDoplata)
                                return;
                        }
                    }
                }

                // Compares the number of decimal places in the quantity with the unit's
                // PoziomKwantyfikacji. Quantities within the limit, or any quantity when
                // walidujIlosc is false, go on to the stock check.
                int precyzjaIlosci = Przeliczenia.F_zwrocPrecyzjeLiczby(ilosc);
                int maksymalnyPoziomKwantyfikacji = towar.JednostkaMiary.PoziomKwantyfikacji;

                if (walidujIlosc && precyzjaIlosci > maksymalnyPoziomKwantyfikacji)
                {
                    // The task dialog is created on first use and then reused for later quantity
                    // choices.
                    if (c_taskDialog == null)
                        c_taskDialog = new TaskDialog();



                    // The user picks between the rounded, the truncated and the entered quantity;
                    // each element carries that quantity as its value.
                    decimal iloscZaokraglona = Przeliczenia.F_zwrocZaokraglonaIlosc(ilosc, maksymalnyPoziomKwantyfikacji);
                    decimal iloscObcieta = Przeliczenia.F_zwrocObcietaIlosc(ilosc, maksymalnyPoziomKwantyfikacji);

                    List<ForestTaskDialogElement> elementy = new List<ForestTaskDialogElement>();

                    ForestTaskDialogElement elementIloscZaokraglona = new ForestTaskDialogElement(iloscZaokraglona, "Wpisz ilość zaokrągloną:", String.Empty, Properties.Resources.ilosc_zaookraglona);
                    elementy.Add(elementIloscZaokraglona);

                    ForestTaskDialogElement elementIloscObcieta = new ForestTaskDialogElement(iloscObcieta, "Wpisz ilość obciętą:", String.Empty, Properties.Resources.ilosc_przycieta);
                    elementy.Add(elementIloscObcieta);

                    ForestTaskDialogElement elementIloscWprowadzona = new ForestTaskDialogElement(ilosc, "Wpisz ilość wprowadzoną (pomimo ustawień):", String.Empty, Properties.Resources.ilosc_oryginalna);
                    elementy.Add(elementIloscWprowadzona);

                    // A greyed snapshot of the active dialog is used as the background behind the
                    // choice.
                    Image zrzutKontrolki = F_zwrocZdjecieKontrolki(c_aktywnyDialog, true);
                    zrzutKontrolki = MiviNor.Funkcje.F_wyszarzObraz(zrzutKontrolki);
                    c_taskDialog.ZdjecieDialogu = zrzutKontrolki;

                    c_taskDialog.F_ustawDane("Wybierz ilość", "Jednostka miary bieżącej pozycji ma określoną inną liczbę miejsc po przecinku w ilości. Wybierz jedną z poniższych opcji:");
                    c_taskDialog.F_ustawOpcjeDoWyboru(elementy);

                    F_wyswietlDialog(c_taskDialog, true, null, true);

                    // Rezultat holds the chosen element's value. Null ends the purchase with
                    // nothing added.
                    object listenerWynik = c_taskDialog.Rezultat;

                    if (listenerWynik == null)
                        return;

                    // The choice is a boxed decimal. It is passed to the eight-argument
                    // F_zakupTowar together with the original discount, price and description.
                    F_zakupTowar(towar, (decimal)listenerWynik, rabat, nowaCena, opis, false, true, rabatNadanyRecznie);
                }
                else
                {
                        
                    // Stock is enforced only for goods that are not services, when stock control
                    // is not Wylaczona, and not on supplier returns or goods receipts.
                    if (
                        towar.Typ != Towar.TypTowaru.Usluga &&
                        Ustawienia.UstawieniaInstance.ParametrySystemu.KontrolaStanowMagazynowych != ParametrySystemu.KontrolaStanowEnum.Wylaczona &&
                        Kontekst.KontekstInstance.BiezacyDokument.Typ != Dokument.TypDokumentuEnum.ZwrotDostawca &&
                        Kontekst.KontekstInstance.BiezacyDokument.Typ != Dokument.TypDokumentuEnum.Przyjecie)
                    {
                        // odświeżenie stanu magazynowego towaru

                        decimal? swierzyStanTowaru = F_DBzwrocStanTowaruOId(towar.Id);
                        // The database value replaces the cached stock. When none comes back, the
                        // stock already held on the Towar is used.
                        if (swierzyStanTowaru.HasValue)
                            towar.StanMagazynowy = swierzyStanTowaru.Value;

                        // For stock 3 and quantity 5 the result is -2, which takes the
                        // negative-stock branch.
                        decimal stanMagazynowyMinusMajeIlosc = towar.StanMagazynowy - ilosc;

                        if (stanMagazynowyMinusMajeIlosc >= 0)
                        {
                            F_stworzPozycjeIDodajNaParagon(towar, ilosc, -1, -1, rabat, nowaCena, opis, true, dodajPowiazane);
                        }
                        else
                        {
                            // In Aktywna mode a negative stock is allowed with a separate
                            // permission; in any other enabled mode the line is refused with
                            // message k79.
                            if (Ustawienia.UstawieniaInstance.ParametrySystemu.KontrolaStanowMagazynowych == ParametrySystemu.KontrolaStanowEnum.Aktywna)
                            {
                                // wymagane osobne uprawnienie po sprawdzaniu stanów ujemnych
                                string uprawnienie = "sprzedaż:stan:ujemny";
                                // When the caller turns permission checks off, the line is added
                                // even below zero.
                                bool uprawIsOk = true;

                                if (sprawdzajUprawnienie)
                                    uprawIsOk = F_sprawdzUprawnienieLubDologuj(uprawnienie);

                                if (uprawIsOk)
                                {

                                    
                                    F_stworzPozycjeIDodajNaParagon(towar, ilosc, -1, -1, rabat, nowaCena, opis, true, dodajPowiazane);
                                  
                                }



                            }
                            else
                            {
                                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k79);
                            }
                      
                     
                      
                        }

                    }
                    else
                    {
              

                            // Services, disabled stock control, supplier returns and receipts all
                            // add the line here without consulting stock.
                            F_stworzPozycjeIDodajNaParagon(towar, ilosc, -1, -1, rabat, nowaCena, opis, true, dodajPowiazane);

                    }




                }
            }
        }

  
        /// <summary>
        /// Requires the end-of-receipt discount permission or a login, then shows the discount
        /// dialog over a greyed snapshot of the active dialog. On refusal nothing is shown.
        /// </summary>
        public void F_pokazdialograbatu()
        {
            bool udanaDoplata = F_sprawdzUprawnienieLubDologuj("sprzedaz:paragon:rabatNaKoniec");
            if (!udanaDoplata)
                return;

            Image zrzutKontrolki = F_zwrocZdjecieKontrolki(c_aktywnyDialog, true);
            zrzutKontrolki = MiviNor.Funkcje.F_wyszarzObraz(zrzutKontrolki);
            c_rabatKoncowyDialog.ZdjecieDialogu = zrzutKontrolki;

            F_wyswietlDialog((Control)c_rabatKoncowyDialog, true, null);
        }
        
        /// <summary>
        /// Turns a desired final amount into a fractional discount for the whole document.
        /// Packaging and positions flagged as recycling fees are taken out of both the document
        /// value and the target, so the discount falls only on the remaining goods. For a value of
        /// 120 with 20 of packaging and a target of 90, the base is 100, the target 70, and the
        /// result 0.30.
        /// </summary>
        public decimal F_ObliczOdpowiedniRabatKoncowy(decimal kwotaKoncowa)
        {
            decimal wartoscDokumentu = Kontekst.KontekstInstance.BiezacyDokument.WartoscCalkowita;
            
            decimal nowyRabat;
            decimal wartoscOpakowan = 0;
            decimal wartoscRecykling = 0;

            foreach(var opak in Kontekst.KontekstInstance.BiezacyDokument.Opakowania) 
            {
                wartoscOpakowan += opak.CenaBrutto * opak.Ilosc;
            }

            foreach (var rec in Kontekst.KontekstInstance.BiezacyDokument.Pozycje.Where( p => p.Towar != null && p.Towar.StanowiOplateRecyklingowa))
            {
                wartoscRecykling += rec.CenaBrutto * rec.Ilosc;
            }

            wartoscDokumentu -= wartoscOpakowan + wartoscRecykling;

            kwotaKoncowa -= wartoscOpakowan + wartoscRecykling;

            // A zero base leaves the result at 1, a full discount, instead of dividing by zero.
            nowyRabat = 1;

            if (wartoscDokumentu != 0)
            {
                nowyRabat = (wartoscDokumentu - kwotaKoncowa) / wartoscDokumentu;
            }

            return nowyRabat;
        }

        /// <summary>
        /// Predicts the total actually charged for a requested amount when the discount is kept to
        /// whole percents. The fraction is rounded to two places with Decimal.Round's default
        /// to-even rounding, and the rounded discount amount is then subtracted. For 99.99 and a
        /// request of 80, the fraction 0.19992 becomes 0.20, the discount 20.00, and the result
        /// 79.99. Unlike F_ObliczOdpowiedniRabatKoncowy, packaging is not excluded.
        /// </summary>
        public decimal F_NajblizszaKwotaPoRabacie(decimal zadanaKwotaKoncowa)
        {
            decimal wartoscDokumentu = Kontekst.KontekstInstance.BiezacyDokument.WartoscCalkowita;
            decimal rabatUlamkowy = Decimal.Round((wartoscDokumentu - zadanaKwotaKoncowa)/wartoscDokumentu, 2);
            var koncowaPreCent = wartoscDokumentu - Decimal.Round(wartoscDokumentu * rabatUlamkowy, 2);
            koncowaPreCent = Decimal.Round(koncowaPreCent, 2);
            return koncowaPreCent;
        }

        /// <summary>
        /// Drops correction pairs before a discount is re-applied: every Korekta position and every
        /// position whose Lp is named by a correction's KorygujeLp. For positions 1 and 2 plus a
        /// correction of position 1, only position 2 remains. Without corrections the same list
        /// instance is returned; otherwise a new list keeps the original order.
        /// </summary>
        private List<Pozycja> F_zwrocDoRabatuPozycjeZbilansowane(List<Pozycja> pozycje)
        {
            bool znalezionoPodzielonePozycje = false; // czy znaleziono przynajmniej jedną pozycję korekty

            List<int> numeryIndkesow = new List<int>();

            foreach (var pozycja in pozycje)
            {
                if (pozycja.TypPozycji == Obiekty.Pozycja.TypPozycjiEnum.Korekta)        // Jest korekta - trzeba zbilansować
                {
                    numeryIndkesow.Add(pozycja.KorygujeLp);
                    znalezionoPodzielonePozycje = true;
                }
            }

            if (!znalezionoPodzielonePozycje)
                return pozycje;

            List<Pozycja> nowaTablicaPozycji = new List<Pozycja>();
            foreach (var pozycja in pozycje)
            {

                if (numeryIndkesow.Contains(pozycja.Lp))
                    continue;

                if (pozycja.TypPozycji == Pozycja.TypPozycjiEnum.Korekta)
                    continue;
                

                nowaTablicaPozycji.Add(pozycja); // add
            }

            return nowaTablicaPozycji;
        }

        /// <summary>
        /// Applies a final discount, either as a fraction in rabat or as a target total in
        /// cenaCalosci. A target total replaces rabat once converted. The new fraction is added to
        /// the discount already granted, every position is cancelled and re-added at its new price,
        /// and the sale moves to payment. A zero in either argument does nothing.
        /// </summary>
        public void F_wprowadzRabat(decimal? rabat, decimal? cenaCalosci)
        {
            const int SETKA = 100;

            if (rabat == 0)
                return;

            if (cenaCalosci == 0)
                return;

            Dokument biezacyDokument = Kontekst.KontekstInstance.BiezacyDokument;

            if (rabat != null)
            {
                //sprawdzenie czy towar nie ma zdefinowanego cennego rabatu (boss 155663)
                Pozycja poz = biezacyDokument.Pozycje.OrderByDescending(poz2 => poz2.RabatBazodanowy).FirstOrDefault();
                // Only the position with the largest database discount is tested. If that discount
                // plus the new one brings its value to zero or below, the whole discount is
                // refused, unless the goods are TowarPowtarzalny.
                if (poz != null && m_logikaBiznesowa.F_stworzPozycje(poz.Towar, poz.Ilosc, -1, -1, rabat + poz.RabatBazodanowy, poz.CenaWprowadzonaPrzezUzytkownika, String.Empty).WartoscBrutto <= 0 &&
                    poz.Towar.Typ != Towar.TypTowaru.TowarPowtarzalny)
                {
                    F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k143);
                    return;
                }
            }
            


            decimal wartoscCalosci;
            if( cenaCalosci != null )
            {
                wartoscCalosci = biezacyDokument.WartoscCalkowita;
                // The target is turned into the fraction that reaches it, discarding any rabat
                // given.
                rabat = F_ObliczOdpowiedniRabatKoncowy((decimal)cenaCalosci);
            }
                
            // The result is cumulative: a second 0.05 on a document that already has 0.05 gives
            // 0.10.
            rabat  = (rabat ?? 0m) + biezacyDokument.UdzielonyRabatKoncowy;

            // Takes the database discount of the first removable position whose database discount
            // plus the cumulative one exceeds the cashier's limit, in percent. It is zero when no
            // position exceeds the limit. For a 10% limit, a 0.05 discount and a position at 0.08,
            // the required limit becomes 5 + 8 = 13.
            decimal? procentRabatuSumarycznie = Kontekst.KontekstInstance.BiezacyDokument.Pozycje.Where(poz => poz.CzyMozeBycUsunieta && ((poz.RabatBazodanowy + rabat)* SETKA > Kontekst.KontekstInstance.BiezacyPracownik.RabatMaksymalnyProcent)).Select(p => p.RabatBazodanowy).FirstOrDefault();

            if (procentRabatuSumarycznie.HasValue)
                procentRabatuSumarycznie = procentRabatuSumarycznie * SETKA;
            else
                procentRabatuSumarycznie = (decimal)0;

            // uprawnienie do zmiana uzytkownika jezeli jest problem z ograniczeniem.
            if (Kontekst.KontekstInstance.BiezacyPracownik.RabatMaksymalnyProcent < (rabat * SETKA) + procentRabatuSumarycznie)
            {
                // Only users whose limit covers that requirement are offered. On refusal the
                // document is marked as not discounted and nothing else changes.
                var listaUzytk = F_DBzwrocListeUzytkownikow("sprzedaż:rabat", false);
                List<Uzytkownik> listaUzytkownikMozliwychDoLogowania = new List<Uzytkownik>();

                foreach (var użytkownik in listaUzytk)
                    if (użytkownik.RabatMaksymalnyProcent >= (rabat * SETKA) + procentRabatuSumarycznie)
                        listaUzytkownikMozliwychDoLogowania.Add(użytkownik);

                bool udanaDoplata = F_sprawdzUprawnienieLubDologuj("sprzedaż:rabat", listaUzytkownikMozliwychDoLogowania);
                if (!udanaDoplata)
                {
                    Kontekst.KontekstInstance.BiezacyDokument.CzyOrabatowane = false;
                    return;
                }
            }

            // The beeper setting is saved here and restored only after every position has been
            // re-added. Every early return happens before it is switched off.
            bool parSys = Ustawienia.UstawieniaInstance.ParametrySystemu.UzywajBeepera;

            // Wylaczanie beepera na czas udzielani rabatu (ze wzgledu na slady paragonowe)
            Ustawienia.UstawieniaInstance.ParametrySystemu.UzywajBeepera = false;

                this.SuspendLayout();
                biezacyDokument.UdzielonyRabatKoncowy = (decimal)rabat;

                // The positions are copied before cancelling, and the copy is the source for
                // rebuilding the receipt.
                List<Pozycja> newRabatPoz = new List<Pozycja>();
                foreach (Pozycja p in biezacyDokument.Pozycje)
                    newRabatPoz.Add(p);

                for (int i = 0; i < newRabatPoz.Count; i++)
                    F_stornujPozycje(newRabatPoz[i], true);

                // With online sale saving, waits in 50 ms steps until the business logic reports
                // every position saved, before the positions are flagged for removal.
                if (Ustawienia.UstawieniaInstance.ParametrySystemu.ZapisOnLineSprzedazy) while (!m_logikaBiznesowa.F_czyWszystkiePozycjeZapisane()) Thread.Sleep(50);

                m_logikaBiznesowa.F_zglosBiezacePozycjeDoUsuniecia();
                // The visible list is cleared so that re-added positions are the only ones shown.
                c_sprzedazDialog.F_usunWszystkiePozycjeZListy();

                // Poniewaz skladowa pozycja i jej korekta musza istniec w tablicy, po aktywacji
                // rabatu wyrzucamy skladowe, ktore nie przechodza na rabat:
                newRabatPoz = F_zwrocDoRabatuPozycjeZbilansowane(newRabatPoz);


                // Packaging is TowarPowtarzalny goods not flagged as recycling fees, and recycling
                // is every recycling-fee position. Neither receives the new discount.
                List<Pozycja> opakowania = newRabatPoz.Where(p => p.Towar.Typ == Towar.TypTowaru.TowarPowtarzalny && !p.Towar.StanowiOplateRecyklingowa).ToList();
                List<Pozycja> recykling = newRabatPoz.Where(p => p.Towar.StanowiOplateRecyklingowa).ToList();
                bool czyZaokraglono = false;

                if (cenaCalosci != null)
                {
                    List<Pozycja> towaryDoRabatu = newRabatPoz.Where(p => p.Towar.Typ != Towar.TypTowaru.TowarPowtarzalny && !p.Towar.StanowiOplateRecyklingowa).ToList();
                    decimal sumaWartoscPozycjiNieRabatowanych = 0;
                    // Packaging and recycling fees are re-added first at their own gross price,
                    // before any discounted position is priced.
                    for (int i = 0; i < opakowania.Count; i++)
                    {
                        Pozycja poz = opakowania[i];
                        sumaWartoscPozycjiNieRabatowanych += poz.CenaBrutto;
                        F_zakupTowar(poz.Towar, poz.Ilosc, null, poz.CenaBrutto, poz.Opis, false, false, false);
                    }

                    for (int i = 0; i < recykling.Count; i++)
                    {
                        Pozycja poz = recykling[i];
                        sumaWartoscPozycjiNieRabatowanych += poz.CenaBrutto;
                        F_zakupTowar(poz.Towar, poz.Ilosc, null, poz.CenaBrutto, poz.Opis, false, false, false);
                    }

                    for (int i = 0; i < towaryDoRabatu.Count; i++)
                    {
                        Pozycja poz = towaryDoRabatu[i];
                        decimal rabatTowaru = poz.RabatBazodanowy;
                        decimal nowyRabat = rabatTowaru + (decimal)rabat;
                        decimal? newCena = null;

                        // Every item but the last gets its price from
                        // F_obliczCenePozycjiPoRabacieKwotowym. The last takes the gap between the
                        // target and the document's current value, divided by its quantity, which
                        // absorbs rounding from the others. For a target of 100, a current value
                        // of 62.50 and quantity 3, its price is 12.50.
                        if (i == towaryDoRabatu.Count - 1)
                            newCena = (cenaCalosci.Value - biezacyDokument.WartoscCalkowita) / poz.Ilosc;
                        else
                            newCena = F_obliczCenePozycjiPoRabacieKwotowym(poz, newRabatPoz, nowyRabat);

                        // cena pozycji nie może być niższa niż 0.01
                        if (newCena < 0.01m)
                        {
                            // The flag produces a notice once the rebuild is complete.
                            newCena = 0.01m;
                            czyZaokraglono = true;
                        }

                        F_zakupTowar(poz.Towar, poz.Ilosc, null, newCena, poz.Opis, false, false, false);
                    }
                }
                else //tutaj ida pozycje bez rabatu
                {
                    foreach( Pozycja p in newRabatPoz )
                    {
                        decimal rabatTowaru = p.RabatBazodanowy;
                        // Packaging and recycling keep only their database discount, while other
                        // positions add the cumulative one.
                        decimal nowyRabat = rabatTowaru + (opakowania.Contains(p) || recykling.Contains(p) ? 0m : (decimal)rabat);
                        // If the discount would price a position at zero, it is lowered so that
                        // 0.01 remains. A price of 5.00 gives (5.00 - 0.01) / 5.00 = 0.998.
                        if (Przeliczenia.F_wyliczCeneBruttoRabat(p.CenaWprowadzonaPrzezUzytkownika ?? p.CenaBruttoPR, nowyRabat) == 0m)
                        {
                            nowyRabat = Decimal.Round((( p.CenaWprowadzonaPrzezUzytkownika ?? p.CenaBruttoPR ) - 0.01m) / ( p.CenaWprowadzonaPrzezUzytkownika ?? p.CenaBruttoPR ), 4, MidpointRounding.AwayFromZero);
                            czyZaokraglono = true;
                        }
                        F_zakupTowar(p.Towar, p.Ilosc, nowyRabat, p.CenaWprowadzonaPrzezUzytkownika, p.Opis, false, false, false);
                    }
                }

                // The beeper is restored before moving to payment and before any notices are
                // shown.
                Ustawienia.UstawieniaInstance.ParametrySystemu.UzywajBeepera = parSys;
                c_sprzedazDialog.F_przejdzDoPlatnosci();

                // Tells the cashier when some positions were left without the new discount.
                if (opakowania.Count > 0 || recykling.Count > 0)
                    F_wyswietlDialogBledu(TypBleduEnum.Informacja, "Rabat nie został naliczony dla pozycji opakowań oraz opłat dodatkowych.");

                if (czyZaokraglono)
                    F_wyswietlDialogBledu(TypBleduEnum.Informacja, "W wyniku zastosowania rabatu cena niektórych pozycji wyniosłaby 0.00zł. Dla takich pozycji ustawiono cenę 0.01zł.");
            
                // Layout is resumed only after the rebuild and the notices.
                this.ResumeLayout();
        }
    }
}
