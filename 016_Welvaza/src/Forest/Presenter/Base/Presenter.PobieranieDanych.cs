/*
 * Handles key releases for the presenter's windows and runs business-logic calls on a background
 * thread while an information dialog is shown. F_pobierzDane sets
 * KontekstInstance.TrwaPobieranieDanych to Trwa, then starts a thread that dispatches on a
 * MetodyLogikiEnum value, calls m_logikaBiznesowa or the print manager, and writes results and
 * flags into m_pobieranieDanychInfo[funkcja]. That thread retries the call until the result
 * carries no error or the user interrupts through c_pobieranieDialog. Presenter_KeyUp ignores keys
 * while the fetch state is anything other than NieTrwa, so input is blocked from the moment a
 * fetch starts. F_zwrocDane wraps a four-argument overload with debug logging and closes the
 * dialog if it was marked as shown.
 */
using MiviNor;
using System;
using Forest.Common.DB;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Forest.LogikaBiznesowa;
using Forest.Obiekty;
using Forest.Wydruki;
using Forest.Kontrolki.Final.Inne;
using Forest.Ustawienia;
using static Forest.Obiekty.Kontekst;
using System.Collections;
using log4net;
using System.Linq.Expressions;
using System.Net.Sockets;
using System.Data.SqlClient;
using Common;
using System.IO.Ports;
using Forest.Kontrolki;
using SerialPort = System.IO.Ports.SerialPort;
using System.Security.Cryptography;
using System.IO.Compression;
using Forest.ParserRaportow;
using Forest.FormaterTekstowy;
using Forest.Licencje;
using Forest.Kontrolki.Final;



namespace Forest.Presenter.Base
{
    public partial class Presenter : ForestDialog, IPresenterInterface, IMessageFilter
    {
        /// <summary>
        /// Obsługa zdarzenia nacisnięcia klawisza na dowolnym naładowanym oknie Presentera.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Presenter_KeyUp(object sender, KeyEventArgs e)
        {
            // Marked as handled before any check, so the event counts as consumed even when one of
            // the early returns below is taken.
            e.Handled = true;
            // A key release that belongs to a barcode character already processed elsewhere stops
            // here and is not forwarded to the active dialog.
            if (m_obsluzonoZnakKoduKreskowego == true) return;
            // Keys are ignored while any data fetch state other than NieTrwa is set; F_pobierzDane
            // switches the state to Trwa before its worker thread starts.
            if (KontekstInstance.TrwaPobieranieDanych != StanPobieraniaDanych.NieTrwa ) return;
            // Classifies the key; the checks that follow read the result from m_typZnaku.
            F_okreslTypZnaku(e);
            // Only special and movement keys go on; any other key type returns here without
            // reaching the active dialog.
            if (m_typZnaku != TypZnakuEnum.Specjalny && m_typZnaku != TypZnakuEnum.Ruchowy) return;
            // Keys.Enter and Keys.Return have the same value, so Enter keeps any active
            // prefixed-data mode, while every other movement key clears it to Brak, which lets the
            // forward at the end of the method run.
            if (m_typZnaku == TypZnakuEnum.Ruchowy && e.KeyCode != Keys.Enter) m_trybDanychPrefiksowanych = TrybDanychPrefiksowanychEnum.Brak;

            Keys klawisz = e.KeyCode;
            // Return is mapped to itself and leaves the key unchanged; F10 opens the context menu
            // and still continues to the forward below, so the active dialog also receives F10
            // when no prefixed-data mode is set.
            switch (klawisz)
            {
                case Keys.Return:
                    klawisz = Keys.Return;
                    break;
                case Keys.F10:
                    F_wyswietlMenuKontekstowe();
                    break;
                default:
                    break;
            }
            // The key reaches the active dialog only outside prefixed-data mode; for example Enter
            // pressed while prefixed data is being collected is consumed here and never forwarded.
            if (m_trybDanychPrefiksowanych == TrybDanychPrefiksowanychEnum.Brak) c_aktywnyDialog.F_obsluzZnakSpecjalnyUp(klawisz);
        }

        /// <summary>
        /// Metoda służąca do pobrania danych z logiki biznesowej za pomocą ekranu informacyjnego.
        /// </summary>
        /// <param name="funkcja">Identyfikator funkcji, której wywołanie nastąpi w obsłudze zdarzenia DoWork.</param>
        /// <param name="argumenty">Argumenty przekazane do wywoływanej funkcji.</param>
        private void F_pobierzDane(MetodyLogikiEnum funkcja, List<object> argumenty)
        {
            // Set on the calling thread before the worker exists, so Presenter_KeyUp starts
            // ignoring keys at once rather than only after the thread begins running.
            KontekstInstance.TrwaPobieranieDanych = StanPobieraniaDanych.Trwa;
            // Captured by the lambda and shared across passes of the retry loop; it only serves to
            // delay retries after the first repeat.
            var numerPrzebieguPetli = 0;

            //WAŻNE!!! Znalazłem gdzieś taką informację, że obiekty SqlConnection są definiowane per wątek - wynika stąd, że "każdy wątek powinien tworzyć własny obiekt".
            //Z tego względu zrobiłem z tego osobny wątek klasy Thread.
            m_watekPobieraniaDanych = new Thread(() =>
            {
                // The field read here is the thread being started, because it is assigned before
                // Start is called below.
                m_watekPobieraniaDanych.Priority = ThreadPriority.Normal;
                // Starts with no error, so any case that never assigns wynik ends the loop after a
                // single pass.
                Wynik wynik = new Wynik();
                wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
                do
                {
                    // Records the result object held at the start of each pass, which on a repeat
                    // is the one the previous call left behind; the critical check below reads
                    // that same object.
                    m_pobieranieDanychInfo[funkcja].WynikBazodanowy = wynik;
                    // SQL errors and missing queries are not retried: the next pass flags
                    // BladKrytyczny and returns from the thread, so on this path Zakonczono stays
                    // unset and BladKrytyczny is the only completion signal.
                    if (wynik.RodzajBledu == Wynik.TypBledu.BladSQL || wynik.RodzajBledu == Wynik.TypBledu.BrakZapytania)
                    {
                        m_pobieranieDanychInfo[funkcja].BladKrytyczny = true;
                        return;
                    }
                    // Each case reads argumenty by position and casts it directly, so callers must
                    // pass values in exactly the order and types the case expects; a mismatch
                    // throws on this worker thread, and only the wykonajWydruk case wraps its
                    // casts in a try.
                    switch (funkcja)
                    {
                        case MetodyLogikiEnum.test:
                            // Trace: the first pass sets BladSQL, the loop condition sees an error
                            // and repeats, and the second pass flags BladKrytyczny at the top and
                            // returns.
                            wynik.RodzajBledu = Wynik.TypBledu.BladSQL;
                            break;
                        case MetodyLogikiEnum.dzialyIKategorie:
                            // Only wynik comes back here; no value is written to Rezultat for this
                            // case.
                            m_logikaBiznesowa.F_zwrocDzialyIKategorieTowarow(out wynik);
                            break;
                        case MetodyLogikiEnum.grupyTowarow:
                            // Results of query-style cases go into slot 0 of Rezultat for the
                            // caller to read once the fetch completes.
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocGrupyTowarow(out wynik);
                            break;
                        case MetodyLogikiEnum.ilosci:
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocPredefiniowaneIlosci(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocTowaryZKategorii:
                            // The single argument must be a Kategoria.
                            Kategoria k = (Kategoria)argumenty[0];
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocTowaryZKategorii(k, out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocUstawieniaGT:
                            m_logikaBiznesowa.F_zwrocUstawieniaGT(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocTowaryZFiltru:
                            TrybWyszukiwania filtr = (TrybWyszukiwania)argumenty[0];
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocTowaryZFiltra(filtr, out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocPozycjeDokumentu:
                            Dokument dokument = (Dokument)argumenty[0];
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocPozycjeDokumentu(dokument, out wynik);
                            break;
                        case MetodyLogikiEnum.fiskalizujDokument:
                            {
                                // Arguments are the fiscal document id and whether the cash drawer
                                // may be opened.
                                int dokumnetFiskalnyId = (int)argumenty[0];
                                bool pozwolOtworzycSzuflade = (bool)argumenty[1];
                                // Reset explicitly because wynik may still hold an error from an
                                // earlier pass, and this call does not return a result object of
                                // its own.
                                wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
                                try
                                {
                                    // An ArgumentException or SocketException turns wynik into
                                    // BladSocketa, which makes the check after the switch leave
                                    // the loop with no retry.
                                    m_logikaBiznesowa.F_fiskalizujDokument(dokumnetFiskalnyId, pozwolOtworzycSzuflade);
                                }
                                catch (ArgumentException e)
                                {
                                    wynik.RodzajBledu = Wynik.TypBledu.BladSocketa;
                                    m_pobieranieDanychInfo[funkcja].Rezultat[0] = e;
                                }
                                catch (SocketException e)
                                {
                                    wynik.RodzajBledu = Wynik.TypBledu.BladSocketa;
                                    m_pobieranieDanychInfo[funkcja].Rezultat[0] = e;
                                }
                                catch (InvalidOperationException e)
                                {
                                    // InvalidOperationException keeps BezBledu, so the loop ends
                                    // without a retry; a successful call leaves Rezultat[0]
                                    // untouched, which makes the stored exception the only trace
                                    // of this failure.
                                    m_pobieranieDanychInfo[funkcja].Rezultat[0] = e;
                                }
                            }
                            break;
                        case MetodyLogikiEnum.fiskalizujPoprzedniDokument:
                            {
                                // Same argument layout as fiskalizujDokument: document id, then
                                // drawer permission.
                                int dokumentFiskalnyId = (int)argumenty[0];
                                bool pozwolOtworzycSzuflade = (bool)argumenty[1];
                                // Same handling as the case above.
                                wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
                                try
                                {
                                    // These three exception types do not derive from one another,
                                    // so the order of the catch blocks below does not change which
                                    // one runs.
                                    m_logikaBiznesowa.F_fiskalizujPoprzedniDokument(dokumentFiskalnyId, pozwolOtworzycSzuflade);
                                }
                                catch (InvalidOperationException e)
                                {
                                    m_pobieranieDanychInfo[funkcja].Rezultat[0] = e;
                                }
                                catch (ArgumentException e)
                                {
                                    wynik.RodzajBledu = Wynik.TypBledu.BladSocketa;
                                    m_pobieranieDanychInfo[funkcja].Rezultat[0] = e;
                                }
                                catch (SocketException e)
                                {
                                    wynik.RodzajBledu = Wynik.TypBledu.BladSocketa;
                                    m_pobieranieDanychInfo[funkcja].Rezultat[0] = e;
                                }                               
                            }
                            break;
                        case MetodyLogikiEnum.ponowWydrukFiskalny:
                            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
                            // This case takes a single boolean argument, the drawer permission.
                            bool pobierzDozwolenieOtwarciaSzuflady = (bool)argumenty[0];
                            try
                            {
                                // Only SocketException is caught here; any other exception leaves
                                // the worker thread unhandled.
                                m_logikaBiznesowa.F_ponowWydrukFiskalny(pobierzDozwolenieOtwarciaSzuflady);
                            }
                            catch (SocketException e)
                            {
                                wynik.RodzajBledu = Wynik.TypBledu.BladSocketa;
                                m_pobieranieDanychInfo[funkcja].Rezultat[0] = e;
                            }
                            break;
                        case MetodyLogikiEnum.inicjalizujWydruki:
                            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
                            // The graphical print assemblies are loaded before the manager is
                            // created, and m_managerWydrukow set here is the object the
                            // wykonajWydruk case prints through.
                            ManagerWydrukow.LadujAssemblyWydrukowGraficznych();
                            m_managerWydrukow = ManagerWydrukow.TworzDomyslnyManagerWydrukow(Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString);
                            break;
                        case MetodyLogikiEnum.otworzSzuflade:
                            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
                            try
                            {
                                // The drawer result goes to Rezultat[0] on success; a socket
                                // failure replaces it with the exception and ends the loop through
                                // BladSocketa.
                                m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_otworzSzuflade();
                            }
                            catch (SocketException e)
                            {
                                wynik.RodzajBledu = Wynik.TypBledu.BladSocketa;
                                m_pobieranieDanychInfo[funkcja].Rezultat[0] = e;
                            }
                            break;
                        case MetodyLogikiEnum.raportdobowy:
                            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
                            // No error path is set here, so the result always ends the loop after
                            // one pass unless the call itself throws.
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_wykonajRaportDobowy();
                            break;
                        case MetodyLogikiEnum.naprawPoBledzie:
                            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
                            // Same shape as the daily report: the call's return value is stored
                            // and wynik stays BezBledu.
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_przywrocFiskalizacjePoBledzie();
                            break;
                        case MetodyLogikiEnum.bilansOtwarciaNominaly:
                            List<Nominal> nominaly = (List<Nominal>)argumenty[0];
                            m_logikaBiznesowa.F_bilansOtwarciaNominaly(nominaly, out wynik);
                            break;
                        case MetodyLogikiEnum.pobranieKasowe:
                            List<Nominal> nominalyPobrania = (List<Nominal>)argumenty[0];
                            Uzytkownik otwierajacy = (Uzytkownik)argumenty[1];
                            string komentarzZPola = (string)argumenty[2];
                            int? idFormyPlatnosci = (int?)argumenty[3];
                            // A null payment form id selects the overload without one; otherwise
                            // its value is passed to the other overload.
                            if (idFormyPlatnosci != null)
                                m_logikaBiznesowa.F_wprowadzRozliczenieKasowe(nominalyPobrania, otwierajacy, komentarzZPola, idFormyPlatnosci.Value, out wynik);
                            else
                                m_logikaBiznesowa.F_wprowadzRozliczenieKasowe(nominalyPobrania, otwierajacy, komentarzZPola, out wynik);
                            break;
                        case MetodyLogikiEnum.bilansZamknieciaNominaly:
                            List<Nominal> nominalyZamkniecia = (List<Nominal>)argumenty[0];
                            m_logikaBiznesowa.F_bilansZamknieciaNominaly(nominalyZamkniecia, out wynik);
                            break;
                        case MetodyLogikiEnum.ustawDokumentNaZafiskalizowany:
                            {
                                bool zatwierdzonoPlatnosc = (bool)argumenty[0];
                                // The boolean argument reports whether payment was confirmed; here
                                // the out parameter comes first in the call.
                                m_logikaBiznesowa.F_ustawDokumentNaZafiskalizowany(out wynik, zatwierdzonoPlatnosc);
                            }
                            break;
                        case MetodyLogikiEnum.ustawDokumentNaZakonczony:
                            Dokument doc = (Dokument)argumenty[0];
                            m_logikaBiznesowa.F_ustawDokumentNaZakonczony(doc, out wynik);
                            break;
                        case MetodyLogikiEnum.anulujBiezacyDokument:
                            m_logikaBiznesowa.F_anulujBiezacyDokument(out wynik);
                            break;
                        case MetodyLogikiEnum.zalogujOtwarcieSzuflady:
                            m_logikaBiznesowa.F_zalogujOtwarcieSzuflady(out wynik);
                            break;
                        case MetodyLogikiEnum.pobierzDaneStanowiska:
                            m_logikaBiznesowa.F_pobierzDaneStanowiska(out wynik);
                            break;
                        case MetodyLogikiEnum.pobierzDaneSklepu:
                            m_logikaBiznesowa.F_pobierzDaneSklepu(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocNumerBazy:
                            // The database version is stored as this case's result in slot 0.
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] =
                            m_logikaBiznesowa.F_zwrocWersjeBazy(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocSzczegolySesji:
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocSzczegolySesji(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocCzescioweSzczegolySesji:
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocCzescioweSzczegolySesji(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocWzorceWydrukow:
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_ZwrocListeWzorcowTekstowych(out wynik);
                            break;
                        case MetodyLogikiEnum.czyFormyPlatnosciAktualne:
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_czyFormyPlatnosciAktualne(out wynik);
                            break;
                        case MetodyLogikiEnum.czyCennikiAktualne:
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_czyCennikiAktualne(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocUstawieniaCzytnikaRS:
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocUstawieniaCzytnikaRS(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocUstawieniaWagi:
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocUstawieniaWagi(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocUstawieniaDrukarkiFiskalnej:
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocUstawieniaDrukarkiFiskalnej(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocUstawieniaDrukarki:
                            // Nothing is called here, so wynik stays as it was and Rezultat is
                            // left untouched.
                            break;
                        case MetodyLogikiEnum.zwrocUstawieniaWyswietlacza:
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocUstawieniaWyswietlacza(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocUstawieniaDrukarkiTekstowej:
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocUstawieniaDrukarkiTekstowej(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocLoginDlaLogowaniaKarty:
                            string identyfikator = (string)argumenty[0];
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocLoginDlaLogowaniaKarty(identyfikator, out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocLoginDlaLogowaniaTradycyjnego:
                            string login = (string)argumenty[0];
                            string haslo = (string)argumenty[1];
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocLoginDlaLogowaniaTradycyjnego(login, haslo, out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocLoginDlaLogowaniaWindows:
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocLoginDlaLogowaniaWindows(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocLoginDlaLogowaniaKartyPin:
                            string identyfikatorLogPin = (string)argumenty[0];
                            string pin = (string)argumenty[1];
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocLoginDlaLogowaniaKartyPin(identyfikatorLogPin, pin, out wynik);
                            break;
                        case MetodyLogikiEnum.naprawSesje:
                            m_logikaBiznesowa.F_naprawSesje(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocListeUzytkownikow:
                            bool zawieszUzytkownikow = (bool)argumenty[0];
                            string filtrTekst = null;
                            // The text filter is optional: with a single argument it stays null
                            // and only the suspension flag is passed.
                            if (argumenty.Count > 1) filtrTekst = (string)argumenty[1];
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocListeUzytkownikow(filtrTekst, zawieszUzytkownikow, out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocPlatnosciDokumentu:
                            Dokument dok = (Dokument)argumenty[0];
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocFormyPlatnosci(dok, out wynik);
                            break;
                        case MetodyLogikiEnum.czyJestUprawnienie:
                            string nazwa = (string)argumenty[0];
                            string nazwaSekcji = (string)argumenty[1];
                            bool czyKasjer = (bool)argumenty[2];
                            // Takes three positional arguments: the permission name, its section
                            // name and a cashier flag.
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_czyJestUprawnienie(nazwa, nazwaSekcji, czyKasjer, out wynik);
                            break;
                        case MetodyLogikiEnum.wylogujZSesji:
                            m_logikaBiznesowa.F_wylogujZSesji(out wynik);
                            break;
                        case MetodyLogikiEnum.zakonczSesje:
                            m_logikaBiznesowa.F_zakonczSesje(out wynik);
                            break;
                        case MetodyLogikiEnum.zakonczSesjeUzytkownika:
                            Uzytkownik zamykajacy = (Uzytkownik)argumenty[0];
                            Uzytkownik kasjer = (Uzytkownik)argumenty[1];
                            m_logikaBiznesowa.F_zakonczSesjeUzytkownika(zamykajacy, kasjer, out wynik);
                            break;
                        case MetodyLogikiEnum.zalogujSieDoSesji:
                            // Unlike the logout and session-closing cases around it, this one
                            // stores a return value in Rezultat[0].
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_logujSieDoSesji(out wynik);
                            break;
                        case MetodyLogikiEnum.zapiszPlatnosci:
                            m_logikaBiznesowa.F_zapiszDokument(out wynik);
                            break;
                        case MetodyLogikiEnum.wprowadzKontrahenta:
                            Podmiot kont = (Podmiot)argumenty[0];
                            m_logikaBiznesowa.F_wprowadzKontrahenta(kont, out wynik);
                            break;
                        case MetodyLogikiEnum.zmienKontrahenta:
                            Podmiot kontra = (Podmiot)argumenty[0];
                            m_logikaBiznesowa.F_zmienKontrahenta(kontra, out wynik);
                            break;
                        case MetodyLogikiEnum.poprawKontrahenta:
                            Podmiot kontrah = (Podmiot)argumenty[0];
                            m_logikaBiznesowa.F_poprawKontrahenta(kontrah, out wynik);
                            break;
                        case MetodyLogikiEnum.zdjecieTowaru:
                            int? id = (int?)argumenty[0];
                            // The nullable id is passed through unchanged, so a null id reaches
                            // the logic layer as null.
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocZdjecieTowaru(id, out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocTrybyWyszukiwaniaTowarow:
                            List<TrybWyszukiwania> trybyTowarow = m_logikaBiznesowa.F_zwrocTrybyWyszukiwaniaTowarow(out wynik);
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = trybyTowarow;
                            break;
                        case MetodyLogikiEnum.zwrocFiltryTowarowe:
                            List<TrybWyszukiwania> filtry = m_logikaBiznesowa.F_zwrocFiltryTowarowe(out wynik);
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = filtry;
                            break;
                        case MetodyLogikiEnum.zwrocTrybyWyszukiwaniaKlientow:
                            List<TrybWyszukiwania> trybyKlientow = m_logikaBiznesowa.F_zwrocTrybyWyszukiwaniaKlientow(out wynik);
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = trybyKlientow;
                            break;
                        case MetodyLogikiEnum.wprowadzOtwierajacegoSesji: //wykonuje F_wprowadzOtwierajacego z logiki biznesowej
                            Uzytkownik otwierajacyUzytkownik = (Uzytkownik)argumenty[0];
                            // Only the user's Id is sent to the logic layer, not the whole object.
                            m_logikaBiznesowa.F_wprowadzOtwierajacegoSesji(otwierajacyUzytkownik.Id, out wynik);
                            break;
                        case MetodyLogikiEnum.wprowadzZamykajacegoSesji:
                            Uzytkownik zamykajacyUzytkownik = (Uzytkownik)argumenty[0];
                            m_logikaBiznesowa.F_wprowadzZamykajacegoSesji(zamykajacyUzytkownik.Id, out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocStanSesji:
                            var numerStanowiskaSesja = (string)argumenty[0];
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocStanSesji(numerStanowiskaSesja, out wynik);
                            break;
                        case MetodyLogikiEnum.dokonajOtwarciaSesji:
                            m_logikaBiznesowa.F_otworzSesje(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocKlienta:
                            string klientWyszukanie = (string)argumenty[0];
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocKlienta(klientWyszukanie, out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocKlientow:
                            bool aktywniTylko = (bool)argumenty[0];
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocKlientow(aktywniTylko, out wynik);
                            break;
                        case MetodyLogikiEnum.listaParagonow:
                            DateTime dataListyParagonow = (DateTime)argumenty[0];
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_ZwrocListeParagonow(dataListyParagonow, out wynik);
                            break;
                        case MetodyLogikiEnum.listaParagonowDlaFakturyDetalicznej:
                            DateTime dataListyParagonowDlaFakturyDetalicznej = (DateTime)argumenty[0];
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_ZwrocListeParagonowDlaFakturyDetalicznej(dataListyParagonowDlaFakturyDetalicznej, out wynik);
                            break;
                        case MetodyLogikiEnum.paragonyDlaKtorychBylaDetaliczna: 
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_ZwrocListeParagonowDlaKtorychBylaFSDet(out wynik);
                            break;
                        case MetodyLogikiEnum.anulujOtwarcieSesji:
                            m_logikaBiznesowa.F_anulujOtwarcieSesji(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocBilansKoncowy:
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocBilansKoncowy(out wynik);
                            break;
                        case MetodyLogikiEnum.pobierzWszystkieUprawnienia:
                            m_logikaBiznesowa.F_pobierzWszystkieUprawnienia(out wynik);
                            break;
                        case MetodyLogikiEnum.pobierzZapytaniaSQL:
                            m_logikaBiznesowa.F_pobierzZapytaniaSQL(out wynik);
                            break;
                        case MetodyLogikiEnum.wykonajWydruk:
                            // The try also covers the argument casts, so a wrong argument is
                            // reported the same way as a print failure; wynik is never touched, so
                            // the loop ends after one pass whatever happens.
                            try
                            {
                                TypWydruku typWydruku = (TypWydruku)argumenty[0];
                                IDictionary<string, object> parametry = (IDictionary<string, object>)argumenty[1];
                                // Prints for the current workstation id from the context using the
                                // manager set up by the inicjalizujWydruki case; Rezultat[0] is
                                // null on success and holds the exception on failure.
                                m_managerWydrukow.Drukuj(typWydruku, KontekstInstance.Stanowisko.StanowiskoId, parametry);
                                m_pobieranieDanychInfo[funkcja].Rezultat[0] = null;
                            }
                            catch (Exception e)
                            {
                                m_pobieranieDanychInfo[funkcja].Rezultat[0] = e;
                            }
                            break;
                        case MetodyLogikiEnum.pobierzParametrySystemu:
                            m_logikaBiznesowa.F_pobierzParametrySystemu(out wynik);
                            break;
                        case MetodyLogikiEnum.pobierzFormyPlatnosci:
                            m_logikaBiznesowa.F_pobierzFormyPlatnosci(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocFiltrowaneDane:
                            TrybWyszukiwania trybWyszukiwania = (TrybWyszukiwania)argumenty[0];
                            string filtrTekstowy = (string)argumenty[1];
                            // Takes a search mode and the text to filter by, in that order.
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocFiltrowaneObiekty(trybWyszukiwania, filtrTekstowy, out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocGrupyKontrahentow:
                            m_logikaBiznesowa.F_zwrocGrupyKontrahentow(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocDaneWojewodztw:
                            m_logikaBiznesowa.F_zwrocDaneWojewodztw(out wynik);
                            break;
                        case MetodyLogikiEnum.zwrocDanePromocji:
                            m_logikaBiznesowa.F_zwrocDanePromocji(out wynik);
                            break;
                        case MetodyLogikiEnum.testujPolaczenie:
                            string connectionString = (string)argumenty[0];
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_testujPolaczenie(connectionString, out wynik);
                            break;
                        case MetodyLogikiEnum.inicjujPolaczenie:
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_inicjujBaze(out wynik);
                            break;
                        case MetodyLogikiEnum.zapiszObiekt:
                            global::Obiekty.IPolaWlasne obiekt = (global::Obiekty.IPolaWlasne)argumenty[0];
                            // The object must implement IPolaWlasne; only wynik reports the
                            // outcome.
                            m_logikaBiznesowa.ZapiszObiekt(obiekt, out wynik);
                            break;
                        case MetodyLogikiEnum.naprawDokumenty:
                            m_logikaBiznesowa.F_naprawDokumenty(out wynik);
                            break;
                        case MetodyLogikiEnum.pobierzTowary:
                            // Empty case: wynik stays unchanged, so the loop ends after one pass
                            // with nothing stored.
                            break;
                        case MetodyLogikiEnum.pobierzTowaryZBiezacymiCenami:
                            bool tylkoSprzedawalne = (bool)argumenty[0];
                            List<Towar> listaTowarow = m_logikaBiznesowa.F_pobierzTowaryZBiezacymiCenami(tylkoSprzedawalne, out wynik);
                            // The list is stored only on success; on an error Rezultat[0] keeps
                            // whatever it held before and the loop repeats the call.
                            if (wynik.RodzajBledu == Wynik.TypBledu.BezBledu)
                            {
                                if (wynik.RodzajBledu == Wynik.TypBledu.BezBledu)
                                {
                                    if (wynik.RodzajBledu == Wynik.TypBledu.BezBledu)
                                    {
                                        m_pobieranieDanychInfo[funkcja].Rezultat[0] = listaTowarow;
                                    }
                                }
                            }
                            break;
                        case MetodyLogikiEnum.anulujOdzyskiwanie:
                            int dokumentId = (int)argumenty[0];
                            m_logikaBiznesowa.F_AnulujOdzyskiwanieDokumentu(dokumentId, out wynik);
                            break;
                        case MetodyLogikiEnum.przewidywanyStanKasy:
                            // The integer argument is passed to the logic layer, and the returned
                            // string is kept only when the call reports no error.
                            string kwotaPrzewidywanejWplaty = m_logikaBiznesowa.F_zwrocPrzewidywanyStanKasy((int)argumenty[0], out wynik);
                            if (wynik.RodzajBledu == Wynik.TypBledu.BezBledu)
                            {
                                m_pobieranieDanychInfo[funkcja].Rezultat[0] = kwotaPrzewidywanejWplaty;
                            }
                            break;
                        case MetodyLogikiEnum.restartUslugiFiskalizacji:
                            try
                            {
                                // Any exception from the restart is turned into BladSocketa, so it
                                // ends the loop at once instead of being retried.
                                m_logikaBiznesowa.F_restartUslugiFiskalizacji();
                            }
                            catch (Exception c_exc)
                            {
                                wynik.RodzajBledu = Wynik.TypBledu.BladSocketa;
                                m_pobieranieDanychInfo[funkcja].Rezultat[0] = c_exc;
                            }
                            break;
                        case MetodyLogikiEnum.inneStanyMagazynowe:
                            int IdTowaru = (int)argumenty[0];
                            // The product id is the single integer argument.
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocInneStanyMagazynowe(IdTowaru, out wynik);
                            break;
                            case MetodyLogikiEnum.dodatkoweKodyKreskowe:
                                int idTowaru = (int)argumenty[0];
                                m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocDodatkoweKodyKreskowe(idTowaru, out wynik);
                                break;
                            case MetodyLogikiEnum.magazyny:
                                // The boolean argument is passed straight to F_zwrocMagazyny.
                                bool sprawdzajActive = (bool)argumenty[0];
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_zwrocMagazyny(sprawdzajActive, out wynik);
                            break;
                        case MetodyLogikiEnum.czyParagonPowiazanyZFDetaliczna:
                            int idParagonu = (int)argumenty[0];
                            m_pobieranieDanychInfo[funkcja].Rezultat[0] = m_logikaBiznesowa.F_CzyParagonPowiazanyZFDetaliczna(idParagonu, out wynik);
                            break;
                        default:
                            // Shown from the worker thread; wynik is left unchanged, so the loop
                            // ends after this single pass.
                            MessageBox.Show("brak takiej funkcji!");
                            break;
                    }
                    // A socket-type failure leaves the loop without the retry delay and still
                    // reaches the line that sets Zakonczono.
                    if (wynik.RodzajBledu == Wynik.TypBledu.BladSocketa)
                    {
                        break;
                    }
                    // The loop repeats while wynik holds an error and the dialog reports no
                    // interruption. Trace: pass 1 calls and does not sleep; pass 2 calls
                    // immediately, then sleeps 100 ms; every later pass sleeps 100 ms after its
                    // call, so only the first retry runs with no pause.
                    if (numerPrzebieguPetli > 0) Thread.Sleep(100);
                    numerPrzebieguPetli++;
                // ReSharper disable PossibleNullReferenceException
                // ReSharper disable ConditionIsAlwaysTrueOrFalse
                } while (wynik.RodzajBledu != Wynik.TypBledu.BezBledu && c_pobieranieDialog.ZgloszonoPrzerwanie == false);
                // ReSharper restore ConditionIsAlwaysTrueOrFalse
                // ReSharper restore PossibleNullReferenceException
                m_pobieranieDanychInfo[funkcja].Zakonczono = true;
            });
            // The method returns as soon as the thread starts; the outcome is read later from
            // m_pobieranieDanychInfo[funkcja] through Zakonczono, BladKrytyczny, WynikBazodanowy
            // and Rezultat.
            m_watekPobieraniaDanych.Start();

        }

        /// <summary>
        /// Metoda służąca do pobrania danych z logiki biznesowej za pomocą ekranu informacyjnego.
        /// </summary>
        /// <param name="funkcja">Identyfikator funkcji, której wywołanie nastąpi w obsłudze zdarzenia DoWork.</param>
        /// <param name="argumenty">Argumenty przekazane do wywoływanej funkcji.</param>
        /// <param name="interwalBezwladnosci">Interwał bezwładności dialogu wyrażony w milisekundach.</param>
        /// <returns>Lista</returns>
        private List<object> F_zwrocDane(MetodyLogikiEnum funkcja, List<object> argumenty, int interwalBezwladnosci)
        {
            // Start and end of each fetch are logged with the function name only in debug mode.
            if (Kontekst.TrybDebug) Logger.F_loguj("Zaczynam pobieranie... " + funkcja.ToString());
            // Delegates to the four-argument overload, passing true as its last argument.
            var odpowiedz = F_zwrocDane(funkcja, argumenty, interwalBezwladnosci, true);
            // If the progress dialog was marked as shown, the flag is cleared before the dialog is
            // closed, so callers of this overload do not have to close it themselves.
            if (m_dialogPobieraniaWyswietlony)
            {
                m_dialogPobieraniaWyswietlony = false;
                c_pobieranieDialog.F_zamknijDialog();
            }
            if (Kontekst.TrybDebug) Logger.F_loguj("Zakończono pobieranie " + funkcja.ToString());
            // Returns the list produced by the four-argument overload unchanged.
            return odpowiedz;
        }

    }
}
