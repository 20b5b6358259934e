/*
 * Writes a sales document and its lines to the database on a background thread while the caller
 * keeps adding and removing lines. The caller hands over a document with F_przyjmijDokument, feeds
 * lines through F_dodajPozycje and F_usunPozycje, and starts the writer with
 * F_zapisujPozycjeDoBazy. The writer then runs a pass every 100 ms and moves the document through
 * its header, line and summary stages according to the document's StanZapisu. The line list and
 * the saved-line counter are shared with the writer under rootSync, and per-step flags let an
 * interrupted summary stage resume where it stopped. Failures of kind BladSQL or BrakZapytania are
 * passed on through the BladKrytyczny event.
 */
using Forest.BazaDanych;
using Forest.Obiekty;
using Forest.Ustawienia;
using System;
using System.Collections.Generic;
using System.Threading;
using Forest.Common.DB;

namespace Forest.LogikaBiznesowa
{
    /// <summary>
    /// Obsługuje wysyłanie dokumentów i pozycji do bazy danych.
    /// </summary>
    public class KolejkaDB
    {
        /// <summary>
        /// Uchwyt wątku przeprowadzającego zapis danych do bazy danych.
        /// </summary>
        private Thread m_watekZapisu;
        /// <summary>
        /// Służy do przeprowadzania operacji na bazie danych.
        /// </summary>
        private DBReader m_DBReader;

        /// <summary>
        /// Pozycje od najstarszej, do najmłodszej, która właśnie została dodana do kolejki.
        /// </summary>
        private List<Pozycja> m_pozycje;

        /// <summary>
        /// Dokument, który aktualnie jest przetwarzany przez kolejkę.
        /// </summary>
        private Dokument m_dokument;

        /// <summary>
        /// Ilość zafiskalizowanych pozycji.
        /// </summary>
        public int IloscPozycjiZafiskalizowanych
        {
            // Read and written without taking rootSync, so the writer thread may change the value
            // between two reads.
            get { return m_iloscPozycjiZafiskalizowanych; }
            set { m_iloscPozycjiZafiskalizowanych = value; }
        }

        /// <summary>
        /// Ilość pozycji zawartych w paragonie.
        /// </summary>
        public int IloscPozycjiDoFiskalizacji
        {
            // Raised by F_dodajPozycje, lowered by F_usunPozycje and set back to 0 by
            // F_przyjmijDokument; the writer thread does not read it.
            get { return m_iloscPozycjiDoFiskalizacji; }
            set { m_iloscPozycjiDoFiskalizacji = value; }
        }

        /// <summary>
        /// Obiekt używany do synchronizacji watku glownego i watku dodajacego pozycje do kolejki.
        /// </summary>
        private object rootSync = new object();

        private System.Random m_generatorLosowy = new System.Random();

        /// <summary>
        /// Ilość zafiskalizowanych pozycji znajdujących się w bazie danych.
        /// </summary>
        private int m_iloscPozycjiZafiskalizowanych = 0;

        /// <summary>
        /// Ilośc pozycji, które są zapisane w bazie.
        /// </summary>
        private int m_iloscPozycjiDoFiskalizacji = 0;
        /// <summary>
        /// Określa czy wartości vat zostały już zapisane dla dokumentu.
        /// </summary>
        private bool m_zapisanoWartosciVat = false;
        /// <summary>
        /// Określa czy został zmieniony stan dokumentu.
        /// </summary>
        private bool m_zapisanoStanDokumentu = false;
        /// <summary>
        /// Określa czy zapisane zostały typ i odbiorca dokumentu.
        /// </summary>
        private bool m_zapisanoTypIOdbiorceIOpis = false;
        /// <summary>
        /// Określa czy formy płatności dokumentu zostały już zapisane.
        /// </summary>
        private bool m_zapisanoFormyPlatnosci = false;
        /// <summary>
        /// Określa czy podsumowanie dokumentu zostało zapisane.
        /// </summary>
        private bool m_zapisanoPodsumowanie = false;

        /// <summary>
        /// Konstruktor tworzący obiekt klasy KolejkaDB
        /// </summary>
        /// <param name="dbReader">Obiekt na którym będą przeprowadzane operacje bazodanowe.</param>
        public KolejkaDB(LogikaBiznesowa logika, DBReader dbReader)
        {
            // The list starts empty, and no writer thread exists until F_zapisujPozycjeDoBazy is
            // called.
            m_pozycje = new List<Pozycja>();
            m_DBReader = dbReader;
        }

        /// <summary>
        /// Resetuje kolejkę tak, aby mogła obsługiwać nowy dokument.
        /// </summary>
        public void F_resetuj()
        {
            // The writer is stopped first so it cannot go on reading m_dokument or the old list
            // while they are replaced below.
            F_wylaczZapisywaniePozycji();

            m_dokument = null;

            // A new list object is assigned instead of clearing the old one; the counters and the
            // zapisano flags are left as they are and are only reset by F_przyjmijDokument.
            m_pozycje = new List<Pozycja>();
        }

        /// <summary>
        /// Przyjmuje dokument do przetworzenia przez kolejkę.
        /// Dokument trzeba przyjąć przed wywołaniem metody F_dodajPozycje lub F_zapisujPozycjeDoBazy.
        /// </summary>
        /// <param name="dokument">Dokument do przetworzenia</param>
        public void F_przyjmijDokument(Dokument dokument)
        {
            // Does not stop a running writer, so the writer picks up the new document on its next
            // pass, in whatever StanZapisu the document already carries.
            m_dokument = dokument;

            // Both counters go to 0 together, and with the list cleared below the saved count
            // equals the list size, so the writer skips its scan until a line is added.
            m_iloscPozycjiDoFiskalizacji = 0;
            m_iloscPozycjiZafiskalizowanych = 0;

            // Clearing every flag makes the summary stage write all five of its parts again for
            // this document.
            m_zapisanoWartosciVat = false;
            m_zapisanoStanDokumentu = false;
            m_zapisanoTypIOdbiorceIOpis = false;
            m_zapisanoFormyPlatnosci = false;
            m_zapisanoPodsumowanie = false;

            m_pozycje.Clear();
        }

        /// <summary>
        /// Dodaje pozycję do kolejki zapisu.
        /// </summary>
        public void F_dodajPozycje(Pozycja pozycja)
        {
            // The writer reads the list and the saved-line counter inside this same lock, so it
            // never sees a half-finished change.
            lock (rootSync)
            {
                m_iloscPozycjiDoFiskalizacji++;
                m_pozycje.Add(pozycja);
            }
        }

        /// <summary>
        /// Usuwa pozycję z kolejki zapisu.
        /// </summary>
        public void F_usunPozycje(Pozycja pozycja)
        {
            lock (rootSync)
            {
                // The pending counter drops on every call, whether or not the line was found in
                // the list.
                m_iloscPozycjiDoFiskalizacji--;
                // A removed saved line also comes off the saved counter, so that counter keeps
                // matching the list size: with 3 lines all saved, removing one leaves 2 and 2 and
                // the writer's scan stays skipped. An unsaved line was never counted, so it only
                // leaves the list.
                if (m_pozycje.Remove(pozycja) && pozycja != null && pozycja.StanZapisu != Pozycja.StanZapisuPozycjiEnum.NiezapisanaPozycja)
                    m_iloscPozycjiZafiskalizowanych--;
            }
        }

        /// <summary>
        /// Uruchamia wątek zapisujący dokument i pozycje z kolejki do bazy danych.
        /// </summary>
        public void F_zapisujPozycjeDoBazy()
        {
            // Stopping any earlier writer first keeps at most one writer thread per queue.
            F_wylaczZapisywaniePozycji();

            // The writer loops without end; it stops only through F_wylaczZapisywaniePozycji,
            // which F_resetuj, F_zwolnijZasoby and this method also call.
            m_watekZapisu = new Thread(F_watekZapisu);
            m_watekZapisu.Priority = ThreadPriority.Normal;
            m_watekZapisu.Start();
        }

        /// <summary>
        /// Wyłącza zapis danych do bazy danych, przerywając aktualnie działający wątek
        /// zapisujący dane do bazy.
        /// </summary>
        public void F_wylaczZapisywaniePozycji()
        {
            if (m_watekZapisu != null)
            {
                // Thread.Abort raises ThreadAbortException in the writer, whose finally block then
                // releases rootSync if the writer held it at that moment.
                m_watekZapisu.Abort();
                m_watekZapisu = null;
            }
        }

        /// <summary>
        /// Zwraca prawdę jeśli wynik został zwrócony poprawnie
        /// </summary>
        private bool F_czyWynikPoprawny(Wynik wynik)
        {
            // Only BezBledu counts as success; every other kind, not only BladSQL or
            // BrakZapytania, makes the caller retry or stop its step.
            if (wynik.RodzajBledu == Wynik.TypBledu.BezBledu)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Określa delegat zdarzenia BladKrytyczny
        /// </summary>
        public delegate void BladKrytycznyDelegat(Wynik wynik);

        /// <summary>
        /// Zgłaszane w przypadku wystąpienia błędu krytycznego w działaniu aplikacji.
        /// </summary>
        public event BladKrytycznyDelegat BladKrytyczny;

        /// <summary>
        /// Wątek, do zapisu danych do bazy danych.
        /// </summary>
        private void F_watekZapisu()
        {
            // wynik starts as success so that the first pass raises no event.
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            // The writer waits 100 ms after starting before its first pass.
            Thread.Sleep(100);
            while (true)
            {
                // Without a timeout TryEnter does not wait; when another thread holds rootSync
                // this sleeps briefly and tries again.
                while (System.Threading.Monitor.TryEnter(rootSync))
                {
                    // A continue below leaves the try through finally, which releases the lock,
                    // and then TryEnter runs again at once, so a failed step is retried without
                    // the 100 ms sleep. A pass that reaches the break at the end instead leaves
                    // the inner loop and sleeps.
                    try
                    {
                        // wynik keeps the result of the last database call across passes, so a SQL
                        // or missing-query failure is reported at the start of the following pass,
                        // and again on each later pass until another call leaves a different
                        // result.
                        if (wynik.RodzajBledu == Wynik.TypBledu.BladSQL || wynik.RodzajBledu == Wynik.TypBledu.BrakZapytania)
                        {
                            if (BladKrytyczny != null)
                                BladKrytyczny(wynik);
                        }



                        // A null document or one in NieDotyczy is skipped; so is one already in
                        // Zapisany, since none of the branches below handles that state.
                        if (m_dokument != null && m_dokument.StanZapisu != Dokument.StanZapisuDokumentuEnum.NieDotyczy)
                        {
                            if (m_dokument.StanZapisu == Dokument.StanZapisuDokumentuEnum.NaglowekNieZapisany)
                            {
                                if (Kontekst.TrybDebug)
                                    Forest.Presenter.Base.Logger.F_loguj("Zaczynam zapis dokumentu " + m_dokument.ToString());

                                // On success the document moves to PozycjeNieZapisane, and because
                                // the next check is a separate if and not an else, its lines are
                                // written in the same pass.
                                F_zapiszDokument(m_dokument, out wynik);

                                if (F_czyWynikPoprawny(wynik))
                                {
                                    if (Kontekst.TrybDebug)
                                        Forest.Presenter.Base.Logger.F_loguj("Zapisano zapis nagłówka");
                                    m_dokument.StanZapisu = Dokument.StanZapisuDokumentuEnum.PozycjeNieZapisane;
                                }
                                else
                                {
                                    if (Kontekst.TrybDebug)
                                        Forest.Presenter.Base.Logger.F_loguj("Błąd zapisu nagłówka dokumentu");
                                    // The state stays NaglowekNieZapisany, so the retry asks for a
                                    // new id and writes the header again.
                                    continue;
                                }
                            }
                            if (m_dokument.StanZapisu == Dokument.StanZapisuDokumentuEnum.PozycjeNieZapisane)
                            {
                                bool wszystkiePozycjeZafiskalizowane = true;

                                if (m_pozycje == null)
                                    m_pozycje = new List<Pozycja>();

                                // The count is taken once, and since additions and removals go
                                // through the same lock, the list cannot change during the scan.
                                int iloscPozycji = m_pozycje.Count;
                                // Counter and list size are compared to skip the scan when nothing
                                // is new. Removing a saved line from the list also takes it off
                                // the counter, so the two stay in step.
                                if (m_iloscPozycjiZafiskalizowanych != iloscPozycji)
                                {
                                    if (Kontekst.TrybDebug)
                                        Forest.Presenter.Base.Logger.F_loguj(string.Format("Ilosc zafiskalizowanych różna od ilości. Zafiskalizowanych {0}, ilosc {1}", m_iloscPozycjiZafiskalizowanych, iloscPozycji));

                                    bool bladZapisuPozycji = false;
                                    for (int i = 0; i < iloscPozycji; i++)
                                    {
                                        Pozycja pozycja = m_pozycje[i];
                                        if (Kontekst.TrybDebug)
                                            Forest.Presenter.Base.Logger.F_loguj("Sprawdzanie stanu pozycji");
                                        // Null lines and lines already in Zapisana or
                                        // ZaznaczonaDoUsuniecia are passed over, so lines marked
                                        // for deletion count as written for this check.
                                        if (pozycja != null && pozycja.StanZapisu == Pozycja.StanZapisuPozycjiEnum.NiezapisanaPozycja)
                                        {
                                            wszystkiePozycjeZafiskalizowane = false;
                                            if (Kontekst.TrybDebug)
                                                Forest.Presenter.Base.Logger.F_loguj("Zaczynam zapis pozycji " + pozycja.Lp);
                                            F_zapiszPozycje(pozycja, m_dokument, out wynik);
                                            if (F_czyWynikPoprawny(wynik))
                                            {
                                                if (Kontekst.TrybDebug)
                                                    Forest.Presenter.Base.Logger.F_loguj("Zapisano pozycje " + pozycja.Lp);
                                                pozycja.StanZapisu = Obiekty.Pozycja.StanZapisuPozycjiEnum.Zapisana;
                                                m_iloscPozycjiZafiskalizowanych++;
                                            }
                                            else
                                            {
                                                if (Kontekst.TrybDebug)
                                                    Forest.Presenter.Base.Logger.F_loguj("Bład zapisu pozycji " + pozycja.Lp);
                                                bladZapisuPozycji = true;
                                                // The first failed line ends the scan and the lines
                                                // after it wait; the retry scans from the start
                                                // again, passing over the lines already saved.
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            if (Kontekst.TrybDebug)
                                                Forest.Presenter.Base.Logger.F_loguj("Pozycja nr " + i + " jest juz zapisana");
                                        }
                                    }
                                    // Retrying from the top also keeps the deletion walk from
                                    // running while any line is still unwritten.
                                    if (bladZapisuPozycji)
                                        continue;
                                }
                                // Deletion runs only when this pass found no unwritten line, which
                                // includes passes where the scan was skipped because the counters
                                // matched.
                                if (wszystkiePozycjeZafiskalizowane)
                                {
                                    // Walks backwards through the list. A line is set to Zapisana
                                    // only after its delete succeeds; on failure the walk stops
                                    // and the next pass tries again.
                                    for (int i = m_pozycje.Count - 1; i >= 0; i--)
                                    {
                                        Pozycja pozycja = m_pozycje[i];
                                        if (pozycja != null && pozycja.StanZapisu == Pozycja.StanZapisuPozycjiEnum.ZaznaczonaDoUsuniecia)
                                        {
                                            // The line is removed from the database only; it stays
                                            // in m_pozycje, marked Zapisana once the delete
                                            // succeeds.
                                            F_usunPozycjeZBazy(pozycja, out wynik);
                                            if (!F_czyWynikPoprawny(wynik))
                                                break;
                                            pozycja.StanZapisu = Pozycja.StanZapisuPozycjiEnum.Zapisana;
                                        }
                                    }
                                }
                            }
                            else if (m_dokument.StanZapisu == Dokument.StanZapisuDokumentuEnum.DanePodsumowaniaNiezapisane)
                            {
                                if (!m_zapisanoWartosciVat)
                                {
                                    if (Kontekst.TrybDebug)
                                        Forest.Presenter.Base.Logger.F_loguj("Zaczynam zapis stawek VAT");
                                    m_DBReader.F_zapiszWartosciStawekVat(m_dokument, out wynik);
                                    if (F_czyWynikPoprawny(wynik))
                                    {
                                        if (Kontekst.TrybDebug)
                                            Forest.Presenter.Base.Logger.F_loguj("Zapisano stawki VAT");
                                        m_zapisanoWartosciVat = true;
                                    }
                                    else
                                    {
                                        if (Kontekst.TrybDebug)
                                            Forest.Presenter.Base.Logger.F_loguj("Błąd zapisu stawek VAT");
                                        continue;
                                    }
                                }
                                if (!m_zapisanoPodsumowanie)
                                {
                                    if (Kontekst.TrybDebug)
                                        Forest.Presenter.Base.Logger.F_loguj("Zaczynam zapis podsumowania dokumentu");
                                    m_DBReader.F_zapiszPodsumowanieDokumentu(m_dokument, out wynik);
                                    if (F_czyWynikPoprawny(wynik))
                                    {
                                        if (Kontekst.TrybDebug)
                                            Forest.Presenter.Base.Logger.F_loguj("Zapisano podsumowanie dokumentu");
                                        m_zapisanoPodsumowanie = true;
                                    }
                                    else
                                    {
                                        if (Kontekst.TrybDebug)
                                            Forest.Presenter.Base.Logger.F_loguj("Bład zapisu podsumowania dokumentu");
                                        continue;
                                    }
                                }
                                if (!m_zapisanoTypIOdbiorceIOpis)
                                {

                                    if (Kontekst.TrybDebug)
                                        Forest.Presenter.Base.Logger.F_loguj("Zaczynam zapis typu i odbiorcy dokumentu");

                                    string pelnyNumerZBazy;
                                    // kategoria stays null for any document type not listed below.
                                    int? kategoria = null;

                                    if (m_dokument.Typ == Dokument.TypDokumentuEnum.PA)
                                        kategoria = Kontekst.KontekstInstance.Stanowisko.KategoriaPA;

                                    // A simplified FS document takes KategoriaFSU, a normal one
                                    // KategoriaFS.
                                    if (m_dokument.Typ == Dokument.TypDokumentuEnum.FS)
                                        kategoria = m_dokument.CzyUproszczona ? Kontekst.KontekstInstance.Stanowisko.KategoriaFSU : Kontekst.KontekstInstance.Stanowisko.KategoriaFS;

                                    if (m_dokument.Typ == Dokument.TypDokumentuEnum.ZW)
                                        kategoria = Kontekst.KontekstInstance.Stanowisko.KategoriaZW;

                                    if (m_dokument.Typ == Dokument.TypDokumentuEnum.FSD)
                                        kategoria = Kontekst.KontekstInstance.Stanowisko.KategoriaFSD;


                                    // The database hands back the document's full number, which is
                                    // copied to NumerPelny only when the call succeeds.
                                    m_DBReader.F_zapiszTypIOdbiorceIOpisDokumentu(m_dokument.Id, m_dokument.F_zwrocTypDokumentu(), m_dokument.Powiazany, m_dokument.Uwagi, m_dokument.Kontrahent, kategoria, m_dokument.CzyUproszczona, out pelnyNumerZBazy, out wynik);

                                    if (F_czyWynikPoprawny(wynik))
                                    {
                                        if (Kontekst.TrybDebug)
                                            Forest.Presenter.Base.Logger.F_loguj("Zapisano typ i odbiorce dokumentu");
                                        m_zapisanoTypIOdbiorceIOpis = true;
                                        m_dokument.NumerPelny = pelnyNumerZBazy;
                                    }
                                    else
                                    {
                                        if (Kontekst.TrybDebug)
                                            Forest.Presenter.Base.Logger.F_loguj("Błąd zapisu typu i odbiorcy dokumentu");
                                        continue;
                                    }
                                }
                                if (!m_zapisanoFormyPlatnosci)
                                {
                                    if (Kontekst.TrybDebug)
                                        Forest.Presenter.Base.Logger.F_loguj("Zaczynam zapis płatnosci dokumentu");
                                    m_DBReader.F_zapiszPlatnosci(m_dokument.Id, m_dokument.FormyPlatnosci, out wynik);
                                    if (F_czyWynikPoprawny(wynik))
                                    {
                                        if (Kontekst.TrybDebug)
                                            Forest.Presenter.Base.Logger.F_loguj("Zapisano płatnosci dokumentu");
                                        m_zapisanoFormyPlatnosci = true;
                                    }
                                    else
                                    {
                                        if (Kontekst.TrybDebug)
                                            Forest.Presenter.Base.Logger.F_loguj("Błąd zapisu płatnosci dokumentu");
                                        continue;
                                    }

                                }
                                // No database call is made for this step; the flag is set from the
                                // result still held in wynik.
                                if (!m_zapisanoStanDokumentu)
                                {
                                    if (Kontekst.TrybDebug)
                                        Forest.Presenter.Base.Logger.F_loguj("Zaczynam zapis stanu dokumentu");
                                    if (F_czyWynikPoprawny(wynik))
                                    {
                                        if (Kontekst.TrybDebug)
                                            Forest.Presenter.Base.Logger.F_loguj("Zapisano stan dokumentu");
                                        m_zapisanoStanDokumentu = true;
                                    }
                                    else
                                    {
                                        if (Kontekst.TrybDebug)
                                            Forest.Presenter.Base.Logger.F_loguj("Błąd zapisu stanu dokumentu");
                                        continue;
                                    }
                                }

                                // With all five flags set the document becomes Zapisany; after
                                // that no stage matches and the writer only sleeps between passes.
                                if (m_zapisanoFormyPlatnosci && m_zapisanoPodsumowanie && m_zapisanoStanDokumentu && m_zapisanoTypIOdbiorceIOpis && m_zapisanoWartosciVat)
                                {
                                    if (Kontekst.TrybDebug)
                                        Forest.Presenter.Base.Logger.F_loguj("Zakończono zapis dokumentu " + m_dokument.Id);
                                    m_dokument.StanZapisu = Dokument.StanZapisuDokumentuEnum.Zapisany;
                                }
                            }
                        }

                        // Ends the inner loop after one full pass so the lock is released during
                        // the sleep, giving F_dodajPozycje and F_usunPozycje a chance to take
                        // rootSync.
                        break;
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(rootSync);
                    }


                }
                Thread.Sleep(100);


            }
        }
        /// <summary>
        /// Zapisuje nagłówek dokumentu do bazy danych.
        /// </summary>
        private void F_zapiszDokument(Dokument dokument, out Wynik wynik)
        {
            // A new header id is requested from the database for the dok__Dokumenty table; any
            // error is returned to the caller as it came.
            int id = m_DBReader.F_zwrocNoweId("dok__Dokumenty", out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.BezBledu)
                return;
            // When the id is -1 no header is written and wynik keeps the value F_zwrocNoweId gave
            // it.
            if (id != -1)
            {
                // The id is stored on the document before the header is written, so the line, VAT,
                // summary and payment calls can use dokument.Id.
                dokument.Id = id;
                // Session, worker, shop and till come from the shared context; the till id is read
                // from the context's current document, not from the dokument argument, and is -1
                // when that document has no Kasa.
                m_DBReader.F_zapiszDokument(id, Kontekst.KontekstInstance.SesjaId, Kontekst.KontekstInstance.BiezacyPracownik.Id, Kontekst.KontekstInstance.Sklep.IdSklepu,
                    Kontekst.KontekstInstance.BiezacyDokument.Kasa != null ? Kontekst.KontekstInstance.BiezacyDokument.Kasa.IdKasy : -1, out wynik); 
            }
        }

        /// <summary>
        /// Zwraca wartość true, jeśli wszystkie pozycje z kolejki zostały zapisane.
        /// </summary>
        /// <returns>Czy wszystkie pozycje zostały zapisane.</returns>
        public bool F_czyWszystkiePozycjeZapisane()
        {
            bool wszystkiePozycjeZapisane = true;
            // Waits at most 100 ms for the writer to release the lock; if the lock is not obtained
            // the answer is false, so a busy writer reads as not finished.
            if (System.Threading.Monitor.TryEnter(rootSync, 100))
            {
                try
                {
                    // A line counts as saved only when it is neither marked for deletion nor
                    // unwritten: for example [Zapisana, NiezapisanaPozycja] gives false.
                    foreach (Pozycja pozycja in m_pozycje)
                        if (pozycja.StanZapisu == Pozycja.StanZapisuPozycjiEnum.ZaznaczonaDoUsuniecia ||
                            pozycja.StanZapisu == Pozycja.StanZapisuPozycjiEnum.NiezapisanaPozycja)
                            wszystkiePozycjeZapisane = false;
                }
                finally
                {
                    System.Threading.Monitor.Exit(rootSync);
                } 
            }
            else
            {
                wszystkiePozycjeZapisane = false;
            }

            return wszystkiePozycjeZapisane;
        }

        /// <summary>
        /// Zaznacza biezące pozycje paragonu do usunięcia z bazy.
        /// </summary>
        public void F_zglosBiezacePozycjeDoUsuniecia()
        {
            // With on-line sale saving on, the writer is stopped before the states change so it
            // does not work on a half-marked list.
            if (Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZapisOnLineSprzedazy)
                F_wylaczZapisywaniePozycji();
            if (Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZapisOnLineSprzedazy)
            {
                // Every line, saved or not, is marked for deletion; the restarted writer deletes
                // each one from the database and sets it back to Zapisana.
                foreach (Pozycja pozycja in m_pozycje)
                {
                    pozycja.StanZapisu = Pozycja.StanZapisuPozycjiEnum.ZaznaczonaDoUsuniecia;
                }
            }
            else
            {
                // With on-line saving off the lines are only dropped from the list; the wait below
                // then sees an empty list and ends after its first 200 ms sleep.
                m_pozycje.Clear();
            }
            if (Forest.Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZapisOnLineSprzedazy)
                F_zapisujPozycjeDoBazy();

            bool wszystkiePozycjeWyczyszczone = true;
            // Blocks the calling thread, checking every 200 ms, until the writer has set every
            // line to Zapisana. The writer deletes only while the document is at its lines, so in
            // another stage the wait ends; from the header stage the writer goes on to the lines
            // and deletes them there.
            do
            {
                wszystkiePozycjeWyczyszczone = true;
                Thread.Sleep(200);
                foreach (Pozycja pozycja in m_pozycje)
                    if (pozycja.StanZapisu != Pozycja.StanZapisuPozycjiEnum.Zapisana)
                        wszystkiePozycjeWyczyszczone = false;
            } while (!wszystkiePozycjeWyczyszczone && m_dokument.StanZapisu == Dokument.StanZapisuDokumentuEnum.PozycjeNieZapisane);
        }

        /// <summary>
        /// Usuwa pozycje z bazy danych.
        /// </summary>
        private void F_usunPozycjeZBazy(Pozycja pozycja, out Wynik wynik)
        {
            // Passes the line straight to DBReader and returns its result unchanged.
            m_DBReader.F_usunPozycjeZBazy(pozycja, out wynik);
        }

        /// <summary>
        /// Zapisuje jedną pozycję paragonu do bazy danych.
        /// </summary>
        private void F_zapiszPozycje(Pozycja pozycja, Dokument dokument, out Wynik wynik)
        {
            // The line is written under the document's id, with a flag telling DBReader whether
            // the document is of type FSD.
            bool czyFSD = dokument.Typ == Dokument.TypDokumentuEnum.FSD;
            m_DBReader.F_zapiszPozycje(dokument.Id, czyFSD, pozycja, out wynik);
        }

        /// <summary>
        /// Zwalnia wszystkie zasoby, z tym obiektem, z wyłączeniem bazy danych
        /// </summary>
        public void F_zwolnijZasoby()
        {
            // Only the writer thread is stopped; the DBReader passed to the constructor is left as
            // it is.
            F_wylaczZapisywaniePozycji();
        }
    }
}
