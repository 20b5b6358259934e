/*
 * Handles on-screen keyboard input, a shared record of running program instances and their users,
 * switching to another instance's window, and closing payment entry with fiscalization of the
 * current document. The keyboard methods keep one lazily created dialog per keyboard kind, fill in
 * its properties for each call, show it and return its Rezultat. Instances write "pid#name#" lines
 * to a file in the "communication" folder under the application data directory:
 * F_zglosNowaInstancje appends a line when given a user and prunes the file when given null. The
 * other file readers use these lines to list other users or to find a process to bring to the
 * front. F_zakonczWprowadzaniePlatnosci checks fiscal state and card payments, may open the
 * drawer, saves the document, then loops over fiscalization and reprints before marking the
 * document finished and raising PresenterZakonczonoDokument.
 */
using System;
using System.Collections.Generic;

using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;

using MiviNor;
using Forest.Common;
using Forest.Common.XML;
using Forest.Kontrolki.Final.Inne;
using Forest.Kontrolki.Final.Bilans;
using Forest.Kontrolki.Final.Sprzedaz;
using Forest.Kontrolki.Final.Logowanie;

using Forest.Wydruki;
using Forest.LogikaBiznesowa;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Linq;

namespace Forest.Presenter.Base
{
    [Serializable]
    public partial class Presenter : ForestDialog, Obiekty.IPresenterInterface, IMessageFilter
    {
        #region Pola prywatne

        /// <summary>
        /// Created on first use by the keyboard methods and then reused, so settings from one call
        /// stay on the dialog until the next call overwrites them.
        /// </summary>
        private KlawiaturaNumeryczna m_klawiaturaNumeryczna;
        private KlawiaturaAlfanumeryczna m_klawiaturaAlfanumeryczna;

        private XMLReader m_xmlReader;
        private string m_sciezka;
        
        private PrzywracanieDialog c_dialogPrzywracania;
        private Obiekty.Uzytkownik m_pracownik;

        private string m_prefiks;

        private Thread m_watekPobieraniaDanych;
        private Thread m_watekUruchamianiaTelemetrii;

        private DateTime m_czasOdpalenia;

        ForestDymek m_dymek;

        private LogikaBiznesowa.LogikaBiznesowa m_logikaBiznesowa;

        #region Dialogi

        private RabatKoncowyDokumentu c_rabatKoncowyDialog;

        private LogowanieDialog c_logowanieDialog;
        private BlokadaDialog2 c_blokadaDialog;
        private DologowanieDialog c_dologowanieDialog;
        private BilansOtwarciaDialog c_bilansOtwarciaDialog;
        private BilansZamknieciaDialog c_bilansZamknieciaDialog;

        private PobranieDodatnieDialog c_pobranieDodatnieDialog;
        private PobranieUjemneDialog c_pobranieUjemneDialog;
        private BladDialog c_bladDialog;
        private MenuDialog c_menuDialog;                // Interfejs menu wyboru modułu uruchomionego
        private SprzedazDialog c_sprzedazDialog;        // Interfejs sprzedazy
        private ZwrotDialog c_zwrotDialog;              // Interfejs zwrotów
        private DetalicznaDialog c_detalicznaDialog;    // Interfejs sprzedaży detalicznej
        private TaskDialog c_taskDialog;                // Interfejs menu zadań
        private PobieranieDialog c_pobieranieDialog;    // Interfejs pobierania danych
        private AboutDialog c_aboutDialog;              // Interfejs informacji o programie

        private PrzeszkodaDialog c_przeszkodaDialog;                            // Dialog przeszkody podczas wykonywania operacji
        private PotwierdzenieDialog c_potwierdzenieDialog;
        private WydrukOstatniegoDokumentuDialog c_wydrukOstatniegoDokumentuDialog;

        private BladFiskalizacjiDialog c_bladFiskalizacjiDialog;                // Dialog błędu fiskalizacji

        private IloscDialog c_iloscDialog;
        private CenaDialog c_cenaDialog;
        #endregion

        private ForestDialog c_aktywnyDialog;                                   // Właściwość aktywnego interfejsu

        private ManagerWydrukow m_managerWydrukow;

        ForestPanel forestPanel1;
        ForestPanel forestPanel2;
        ForestPanel forestPanel3;
        ForestLabel c_data;
        ForestLabel c_czas;
        ForestLabel c_nazwa;
        ForestLabel c_trwa;
        System.Windows.Forms.Timer c_zegar;

        ForestPictureBox c_logo;
        ForestSplitPanel forestSplitPanel1;
        ForestPanel forestPanel4;
        ForestPanel c_panelPaska;
        ForestProgressBar c_progressBar;
        ForestPanel forestPanel5;
        System.Windows.Forms.PictureBox pictureBox2;
        #endregion

        #region WinApi
        /// <summary>
        /// Used by F_przelaczNaUzytkownika to restore and raise the main window of another instance
        /// found in the communication file.
        /// </summary>
        [DllImport("User32.dll")]
        static extern IntPtr SetForegroundWindow(IntPtr hWnd);

        [DllImport("User32.dll")]
        static extern IntPtr ShowWindow(IntPtr hWnd, int nCmdShow);
        #endregion

        #region Metody prywatne
        /// <summary>
        /// Text entry without a field list: any list left on the shared dialog by the other
        /// overload is cleared, and a null current value is shown as an empty string.
        /// </summary>
        public string F_wprowadzZKlawiaturyEkranowej(
            string nazwaPola,
            string biezacaWartosc,
            System.Windows.Forms.Control kontekst,
            bool maskujTekst)
        {
            // F_inicjujDialog runs only when the dialog is first created, so later calls reuse the
            // same initialized instance.
            if (m_klawiaturaAlfanumeryczna == null)
            {
                 m_klawiaturaAlfanumeryczna = new KlawiaturaAlfanumeryczna();
                 F_inicjujDialog(m_klawiaturaAlfanumeryczna);
             }
            
             m_klawiaturaAlfanumeryczna.MaskujTekst = maskujTekst;
             m_klawiaturaAlfanumeryczna.NazwaWartosci = nazwaPola;
             
             if (biezacaWartosc == null) biezacaWartosc = string.Empty;
             m_klawiaturaAlfanumeryczna.BiezacaWartosc = biezacaWartosc;
             // Cleared so that fields set by the multi-field overload do not reappear in a
             // single-value entry.
             m_klawiaturaAlfanumeryczna.PolaKlawiatury = null;

             m_klawiaturaAlfanumeryczna.KontrolkaKontekstowa = kontekst;
             F_wyswietlDialog(m_klawiaturaAlfanumeryczna, true);

             // Read after F_wyswietlDialog returns, so it holds what the user entered in this
             // display of the dialog.
             return m_klawiaturaAlfanumeryczna.Rezultat;
         }

        /// <summary>
        /// Text entry across several fields: pola supplies the fields and biezacePole selects the
        /// one shown first.
        /// </summary>
        public string F_wprowadzZKlawiaturyEkranowej(
                               string nazwaPola,
                               string biezacaWartosc,
                               List<global::Obiekty.InterfejsyKontrolek.PoleKlawiaturyEkranowej> pola,
                               Int32 biezacePole,
                               System.Windows.Forms.Control kontekst,
                               bool maskujTekst)
        {
            if (m_klawiaturaAlfanumeryczna == null)
            {
                m_klawiaturaAlfanumeryczna = new KlawiaturaAlfanumeryczna();
                F_inicjujDialog(m_klawiaturaAlfanumeryczna);
            }

            m_klawiaturaAlfanumeryczna.MaskujTekst = maskujTekst;
            m_klawiaturaAlfanumeryczna.NazwaWartosci = nazwaPola;
            // Unlike the single-value overload, a null current value is passed on unchanged here.
            m_klawiaturaAlfanumeryczna.BiezacaWartosc = biezacaWartosc;
            m_klawiaturaAlfanumeryczna.PolaKlawiatury = pola;
            m_klawiaturaAlfanumeryczna.BiezacePole = biezacePole;

            m_klawiaturaAlfanumeryczna.KontrolkaKontekstowa = kontekst;
            F_wyswietlDialog(m_klawiaturaAlfanumeryczna, true);

            string wynik = m_klawiaturaAlfanumeryczna.Rezultat; ;
            return wynik;
        }

        /// <summary>
        /// Numeric entry that also sets WyswietlajZero, which the F_wprowadzZKlawiaturyEkranowej
        /// numeric overload leaves untouched on the shared dialog.
        /// </summary>
        public string WprowadzZklawiaturyEkranowej(
                    string nazwaPola,
                    string biezacaWartosc,
                    int poziomKwantyfikacji,
                    bool mozliweUjemne,
                    System.Windows.Forms.Control kontekst,
                    bool maskujTekst,
                    bool wyswietlajZero)
            {
                if (m_klawiaturaNumeryczna == null)
                {
                    m_klawiaturaNumeryczna = new KlawiaturaNumeryczna();
                    F_inicjujDialog(m_klawiaturaNumeryczna);
                }

                m_klawiaturaNumeryczna.MozliweUjemneWartosci = mozliweUjemne;
                m_klawiaturaNumeryczna.NazwaWartosci = nazwaPola;
                // poziomKwantyfikacji becomes the number of decimal places the keypad accepts.
                m_klawiaturaNumeryczna.IloscCyfrPoPrzecinku = poziomKwantyfikacji;
                m_klawiaturaNumeryczna.MaskujTekst = maskujTekst;
                m_klawiaturaNumeryczna.BiezacaWartosc = biezacaWartosc;
                m_klawiaturaNumeryczna.KontrolkaKontekstowa = kontekst;
                m_klawiaturaNumeryczna.WyswietlajZero = wyswietlajZero;
                F_wyswietlDialog(m_klawiaturaNumeryczna, true);

                return m_klawiaturaNumeryczna.Rezultat;
            }

        /// <summary>
        /// Numeric entry that does not set WyswietlajZero, so the dialog keeps whatever value the
        /// last WprowadzZklawiaturyEkranowej call gave it.
        /// </summary>
        public string F_wprowadzZKlawiaturyEkranowej(
            string nazwaPola,
            string biezacaWartosc,
            int poziomKwantyfikacji,
            bool mozliweUjemne,
            System.Windows.Forms.Control kontekst,
            bool maskujTekst)
        {
            if (m_klawiaturaNumeryczna == null)
            {
                m_klawiaturaNumeryczna = new KlawiaturaNumeryczna();
                F_inicjujDialog(m_klawiaturaNumeryczna);
            }

            m_klawiaturaNumeryczna.MozliweUjemneWartosci = mozliweUjemne;
            m_klawiaturaNumeryczna.NazwaWartosci = nazwaPola;
            m_klawiaturaNumeryczna.IloscCyfrPoPrzecinku = poziomKwantyfikacji;
            m_klawiaturaNumeryczna.MaskujTekst = maskujTekst;
            m_klawiaturaNumeryczna.BiezacaWartosc = biezacaWartosc;
            m_klawiaturaNumeryczna.KontrolkaKontekstowa = kontekst;
            F_wyswietlDialog(m_klawiaturaNumeryczna, true);

            return m_klawiaturaNumeryczna.Rezultat;
        }

        /// <summary>
        /// Keys the entry by the current process id: a user appends a line with that user's name,
        /// and null removes this process's line along with lines of processes no longer running.
        /// </summary>
        private void F_zglosNowaInstancje(Obiekty.Uzytkownik pracownik)
        {
            int proces = Process.GetCurrentProcess().Id;
            if (pracownik == null)
                F_usunWpis(proces);
            else
                F_dodajWpis(proces, pracownik.ImieNazwisko);
        }

        /// <summary>
        /// Appends one "pid#name#" line; for process 4120 and name N the line is "4120#N#", which
        /// the readers below split at the two '#' characters.
        /// </summary>
        private void F_dodajWpis(int proces, string uzytkownik)
        {
            StreamWriter sw = null;

            if (sw == null)
            {
                // The folder is created if missing so that the first instance can write its entry.
                string folder = Global.ApplicationDataDirectory + "\\communication";
                DirectoryInfo directory = new DirectoryInfo(folder);

                if (!directory.Exists)
                    directory.Create();

                // m_nazwaPlikuKomunikacji names the file that every reader and writer in this
                // class uses.
                string plik = m_nazwaPlikuKomunikacji;
                FileInfo plikZpidami = new FileInfo(folder + @"\" + plik);
                sw = plikZpidami.AppendText();
                sw.AutoFlush = true;
            }

            if (sw != null)
                sw.WriteLine(proces.ToString() + "#" + uzytkownik + "#");

            sw.Close();
        }

        /// <summary>
        /// Rewrites the communication file, keeping only lines whose process is still running and
        /// is not the process given.
        /// </summary>
        private void F_usunWpis(int proces)
        {
            bool usunPlik = true;
            string folder = Global.ApplicationDataDirectory + "\\communication";
            string plik = m_nazwaPlikuKomunikacji;

            FileInfo fi = new FileInfo(folder + @"\" + plik);
            // With no file there are no entries to remove.
            if (!fi.Exists)
                return;

            List<string> wpisy = new List<string>();
            try
            {
                using (StreamReader sr = fi.OpenText())
                {
                    string linia;

                    while ((linia = sr.ReadLine()) != null)
                    {
                        // Empty lines are skipped and are not written back.
                        if (linia != string.Empty)
                        {
                            // The pid is the text before the first '#'; for "4120#N#" that is
                            // 4120. A line with no '#' makes Substring throw
                            // ArgumentOutOfRangeException, handled below.
                            int procesWpisu = int.Parse(linia.Substring(0, linia.IndexOf('#')));
                            try
                            {
                                // GetProcessById throws when no process has that id, and the empty
                                // catch then drops the line, so entries of closed instances
                                // disappear here.
                                Process p = Process.GetProcessById(procesWpisu);
                                if (proces != procesWpisu) // nie dodajemy naszego procesu
                                    wpisy.Add(linia);
                            }
                            catch (Exception) { }
                        }
                    }
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // A line without '#' deletes the whole file instead of rewriting it.
                usunPlik = false;
                fi.Delete();
            }


            // CreateText truncates the file, so only the kept lines remain afterwards.
            if (usunPlik)
            {
                using (StreamWriter sw = fi.CreateText())
                {
                    sw.AutoFlush = true;
                    foreach (string linia in wpisy)
                        sw.WriteLine(linia);
                }
            }
        }
        #endregion

        /// <summary>
        /// Zwraca imieii nazwiska zalogowanych uzytkowników
        /// </summary>
        public List<string> F_zwrocZalogowanychUzytkownikow()
        {
            // The file must exist, since OpenText throws when it is missing.
            string folder = Global.ApplicationDataDirectory + "\\communication";
            string plik = m_nazwaPlikuKomunikacji;

            FileInfo fi = new FileInfo(folder + @"\" + plik);

            StreamReader sr = fi.OpenText();
            string linia;
            List<string> wpisy = new List<string>();

            while ((linia = sr.ReadLine()) != null)
            {
                if (linia != string.Empty)
                {
                    // For "4120#N#", po1 is 4 and po2 is 6, so the name is Substring(5, 1), which
                    // is "N".
                    int po1 = linia.IndexOf('#');
                    int procesWpisu = int.Parse(linia.Substring(0, po1));
                    int po2 = linia.IndexOf('#', po1 + 1);
                    string daneUzytkownika = linia.Substring(po1 + 1, po2 - po1 - 1);
                    try
                    {
                        // The current employee's own name is skipped. An entry is added only if
                        // GetProcessById succeeds; any exception in this check drops that entry.
                        if (daneUzytkownika != Obiekty.Kontekst.KontekstInstance.BiezacyPracownik.ImieNazwisko)
                        {
                            Process p = Process.GetProcessById(procesWpisu);
                            wpisy.Add(daneUzytkownika);
                        }
                    }
                    catch (Exception) { }
                }
            }
            // The list may hold the same name more than once if several running processes have it.
            sr.Close();

            return wpisy;
        }

        /// <summary>
        /// Przełącza na program uruchomiony przez podanego użytkownika
        /// </summary>
        public bool F_przelaczNaUzytkownika(string imieINazwisko)
        {
            // Brings forward the window of the first entry whose name matches exactly; no check is
            // made that its process differs from the current one.
            string folder = Global.ApplicationDataDirectory + "\\communication";
            string plik = m_nazwaPlikuKomunikacji;

            FileInfo fi = new FileInfo(folder + @"\" + plik);

            StreamReader sr = fi.OpenText();
            string linia;
            List<string> wpisy = new List<string>();

            while ((linia = sr.ReadLine()) != null)
            {
                if (linia != string.Empty)
                {
                    int po1 = linia.IndexOf('#');
                    int procesWpisu = int.Parse(linia.Substring(0, po1));
                    int po2 = linia.IndexOf('#', po1 + 1);
                    string daneUzytkownika = linia.Substring(po1 + 1, po2 - po1 - 1);
                    // Only the first matching line is used; later lines with the same name are
                    // never reached.
                    if (daneUzytkownika == imieINazwisko)
                    {
                        sr.Close();

                        int proces = procesWpisu;
                        try
                        {
                            Process p = Process.GetProcessById(proces);

                            // The window is restored and then raised; any exception, such as a
                            // process that no longer exists, ends in the error dialog and false.
                            ShowWindow(p.MainWindowHandle, 9);
                            SetForegroundWindow(p.MainWindowHandle);


                            return true;
                        }
                        catch (Exception) 
                        {
                            F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k77);                       // Nie można przełączyć na innego użytkownika      
                            return false;
                        }
                    }
                }
            }

            sr.Close();

            // Reached when no line has the requested name.
            F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k77);                                       // Nie można przełączyć na innego użytkownika          
            return false;
        }

        /// <summary>
        /// Card payments are allowed only on a PozycyjnySwobodny document or on a FakturaVAT that
        /// has a Kontrahent; for any other document a credit or debit card payment returns true.
        /// </summary>
        private bool CzySaNiezdozwolonePlatnosci()
        {
            Obiekty.Dokument dokumentKasowy = Obiekty.Kontekst.KontekstInstance.BiezacyDokument;
            // Example: a FakturaVAT with no Kontrahent enters the check, while one with a
            // Kontrahent skips it and returns false.
            if (dokumentKasowy.Typ != Obiekty.Dokument.TypDokumentuEnum.PozycyjnySwobodny &&
               (dokumentKasowy.Typ != Obiekty.Dokument.TypDokumentuEnum.FakturaVAT ||
               Obiekty.Kontekst.KontekstInstance.BiezacyDokument.Kontrahent == null))
            {
                foreach (var platnosc in dokumentKasowy.FormyPlatnosci)
                    if (platnosc.Typ == Obiekty.FormaPlatnosci.FormaPlatnosciTypEnum.KartaCredit || platnosc.Typ == Obiekty.FormaPlatnosci.FormaPlatnosciTypEnum.KartaDebit)
                        return true;
            }

            return false;
        }

        /// <summary>
        /// At most one credit card and one debit card payment are allowed per document; two credit
        /// payments give 2 &gt; 1 and so false, while one of each gives true.
        /// </summary>
        private bool CzyKredytyPoprawne()
        {
            var dokument = Obiekty.Kontekst.KontekstInstance.BiezacyDokument;
            var liczbaKredytow = dokument.FormyPlatnosci.Count(fp => fp.Typ == Obiekty.FormaPlatnosci.FormaPlatnosciTypEnum.KartaCredit);
            var liczbaDebetow = dokument.FormyPlatnosci.Count(fp => fp.Typ == Obiekty.FormaPlatnosci.FormaPlatnosciTypEnum.KartaDebit);
            return !(liczbaKredytow > 1 || liczbaDebetow > 1);
        }

        /// <summary>
        /// Sprawdza czy dokument można zrealizować uwzględniając stany magazynowe
        /// </summary>
        public bool CzyMoznaKupicTowaryZDokumentu(Obiekty.Dokument dokument, out string nazwaTowaru)
        {
            // nazwaTowaru stays null whenever the method returns true.
            nazwaTowaru = null;
            // Only FakturaVAT and PozycyjnySwobodny documents are checked against stock; every
            // other type passes.
            if (dokument.Typ != Obiekty.Dokument.TypDokumentuEnum.FakturaVAT &&
                dokument.Typ != Obiekty.Dokument.TypDokumentuEnum.PozycyjnySwobodny)
                return true;

            // With online sale saving on, or stock control set to anything but Blokuj, no stock is
            // read and the document passes.
            if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZapisOnLineSprzedazy)
                return true;

            if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.KontrolaStanowMagazynowych != Obiekty.ParametrySystemu.KontrolaStanowEnum.Blokuj)
                return true;

            foreach (Obiekty.Pozycja pozycja in dokument.Pozycje)
            {
                // Stock is read from the database for each item, one query per document line.
                decimal? stanTowaru = F_DBzwrocStanTowaruOId(pozycja.Towar.Id);

                // A null stock counts as no limit, and services never block; the first other item
                // with negative stock fails the check and its name is returned.
                if (stanTowaru != null && stanTowaru.Value < 0 &&
                    pozycja.Towar.Typ != Obiekty.Towar.TypTowaru.Usluga)
                {
                    nazwaTowaru = pozycja.Towar.Nazwa;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Zamyka wprowadzanie platności i rejestruje dokument
        /// </summary>
        public Obiekty.StanZafiskalizowaniaDokumentuEnum F_zakonczWprowadzaniePlatnosci()
        {
            // The order matters: validation failures return Blad before anything is saved, the
            // drawer may open before saving, and the document is marked finished only after the
            // fiscal loop ends.
            Obiekty.StanFiskalizacjiKlasa stanFiskalizacji = Obiekty.Kontekst.KontekstInstance.StanFiskalizacji;

            // A wrong fiscal state stops the sale only when online fiscalization of sales is on.
            if (stanFiskalizacji.StanFiskalizacji == Obiekty.StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Niepoprawny &&
                Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaOnLineSprzedazy)
            {
                string komunikat = Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaOnLineSprzedazy
                                   ? Komunikaty.k112
                                   : Komunikaty.k114 + " " + Environment.NewLine + stanFiskalizacji.Komunikat;

                F_wyswietlDialogBledu(TypBleduEnum.Blad, komunikat);
                return Obiekty.StanZafiskalizowaniaDokumentuEnum.Blad;
            }

            // Both payment checks report the same message k100 and return Blad, leaving the
            // document unsaved.
            bool platnosciIsNiedozwolone = CzySaNiezdozwolonePlatnosci();

            if (platnosciIsNiedozwolone)
            {
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k100);
                return Obiekty.StanZafiskalizowaniaDokumentuEnum.Blad;
            }

            var czyKredytyPoprawne = CzyKredytyPoprawne();

            if (!czyKredytyPoprawne)
            {
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k100);
                return Obiekty.StanZafiskalizowaniaDokumentuEnum.Blad;
            }

            // The drawer opens here only when it is set to open before fiscalization and a drawer
            // device exists; socket or argument errors from it stop the sale with Blad.
            if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.SzufladaOtwarcieMoment == Obiekty.ParametrySystemu.SzufladaOtwarcieMomentEnum.Przed &&
                Urzadzenia.Urzadzenia.Szuflada != null)
            {
               try
               {
                  F_FSKotworzSzuflade();
               }
               catch (System.Net.Sockets.SocketException se)
               {
                  string s = Komunikaty.k113 + " " + Environment.NewLine + se.Message;
                  F_wyswietlDialogBledu(Presenter.TypBleduEnum.Blad, s);

                  return Obiekty.StanZafiskalizowaniaDokumentuEnum.Blad;
               }
               catch (ArgumentException ae)
               {
                  string s = Komunikaty.k113 + " " + Environment.NewLine + ae.Message;
                  F_wyswietlDialogBledu(Presenter.TypBleduEnum.Blad, s);

                  return Obiekty.StanZafiskalizowaniaDokumentuEnum.Blad;
               }
            }

            // Saving is skipped when the document's data is already marked as received.
            if (Obiekty.Kontekst.KontekstInstance.BiezacyDokument != null &&
                Obiekty.Kontekst.KontekstInstance.BiezacyDokument.StanZapisu != Obiekty.Dokument.StanZapisuDokumentuEnum.DaneJuzOtrzymano)
                this.F_DBzapiszDokument();

            // The quantities bought on this document are taken back out of the shared per-item
            // totals in IlosciZakupionychTowarow, indexed by item id.
            foreach (Obiekty.Pozycja pozycja in Obiekty.Kontekst.KontekstInstance.BiezacyDokument.Pozycje)
                Obiekty.Dokument.IlosciZakupionychTowarow[pozycja.Towar.Id] -= pozycja.Ilosc;

            // Counts passes of the loop and is passed to F_FSKfiskalizujDokument, so each attempt
            // knows its pass number, starting at 1.
            int deadLoop = 0;
            Obiekty.StanZafiskalizowaniaDokumentuEnum wynikFiskalizacji;

            while(true)
            {
               deadLoop++;

               bool drukujIdNabywcy = Obiekty.Kontekst.KontekstInstance.BiezacyDokument.IdNabywcyDrukowany(Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaIdNabywcy);
               // Reset each pass so a result from an earlier attempt never carries over.
               wynikFiskalizacji = Obiekty.StanZafiskalizowaniaDokumentuEnum.Niefiskalizowany;

               try
               {
                  // Socket, argument and invalid-operation errors are shown and turn this pass's
                  // result into Blad; other exceptions leave the method.
                  F_FSKfiskalizujDokument(deadLoop, drukujIdNabywcy);
               }
               catch (System.Net.Sockets.SocketException se)
               {
                  string s = Komunikaty.k113 + " " + Environment.NewLine + se.Message;
                  F_wyswietlDialogBledu(Presenter.TypBleduEnum.Blad, s);
                  wynikFiskalizacji = Obiekty.StanZafiskalizowaniaDokumentuEnum.Blad;
               }
               catch (ArgumentException ae)
               {
                  string s = Komunikaty.k113 + " " + Environment.NewLine + ae.Message;
                  F_wyswietlDialogBledu(Presenter.TypBleduEnum.Blad, s);
                  wynikFiskalizacji = Obiekty.StanZafiskalizowaniaDokumentuEnum.Blad;
               }
               catch (InvalidOperationException ioe)
               {

                  F_wyswietlDialogBledu(Presenter.TypBleduEnum.Blad, ioe.Message);
                  wynikFiskalizacji = Obiekty.StanZafiskalizowaniaDokumentuEnum.Blad;
               }

               // A fiscal state left as Niepoprawny by the attempt also makes the pass result
               // Blad.
               Obiekty.StanFiskalizacjiKlasa sts = Obiekty.Kontekst.KontekstInstance.StanFiskalizacji;
               if (sts.StanFiskalizacji == Obiekty.StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Niepoprawny)
               {
                  string komunikat = Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaOnLineSprzedazy
                                     ? Komunikaty.k112
                                     : Komunikaty.k114 + " " + Environment.NewLine + sts.Komunikat;

                  F_wyswietlDialogBledu(TypBleduEnum.Blad, komunikat);
                  wynikFiskalizacji = Obiekty.StanZafiskalizowaniaDokumentuEnum.Blad;
               }

               // True when invoices are fiscalized on both document kinds, or only on STF when the
               // document has a Kontrahent that is not Detaliczny.
               bool flagaFiskalizacjiFaktur = Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizujFaktury == Obiekty.ParametrySystemu.FiskalizacjaFaktur.NaSTMiSTF
                                               || (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizujFaktury == Obiekty.ParametrySystemu.FiskalizacjaFaktur.TylkoSTF &&
                                               Obiekty.Kontekst.KontekstInstance.BiezacyDokument.Kontrahent != null &&
               !Obiekty.Kontekst.KontekstInstance.BiezacyDokument.Kontrahent.Detaliczny);

               // Returns, and FakturaVAT documents with FiskalizujParagony off, need no fiscal
               // receipt, and neither does a PozycyjnySwobodny document when
               // flagaFiskalizacjiFaktur is set; in these cases the fiscal state is replaced with
               // Sukces.
               if (!(Obiekty.Kontekst.KontekstInstance.BiezacyDokument.Typ != Obiekty.Dokument.TypDokumentuEnum.ZwrotVAT &&
                  Obiekty.Kontekst.KontekstInstance.BiezacyDokument.Typ != Obiekty.Dokument.TypDokumentuEnum.ZwrotProforma &&
                  (Obiekty.Kontekst.KontekstInstance.BiezacyDokument.Typ != Obiekty.Dokument.TypDokumentuEnum.FakturaVAT || Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizujParagony)) ||
                  (Obiekty.Kontekst.KontekstInstance.BiezacyDokument.Typ == Obiekty.Dokument.TypDokumentuEnum.PozycyjnySwobodny && flagaFiskalizacjiFaktur))
               {
                  Obiekty.Kontekst.KontekstInstance.StanFiskalizacji = new Obiekty.StanFiskalizacjiKlasa { StanFiskalizacji = Obiekty.StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Sukces };
               }

               Obiekty.StanFiskalizacjiKlasa stanFiskalizacjiAktualny = Obiekty.Kontekst.KontekstInstance.StanFiskalizacji;

               // Without an earlier error, NieWymagana maps to Niefiskalizowany, Sukces to
               // Zakonczony and any other state to Rozpoczety.
               if (wynikFiskalizacji != Obiekty.StanZafiskalizowaniaDokumentuEnum.Blad)
               {
                  if (stanFiskalizacjiAktualny.StanFiskalizacji == Obiekty.StanFiskalizacjiKlasa.StanFiskalizacjiEnum.NieWymagana)
                     wynikFiskalizacji = Obiekty.StanZafiskalizowaniaDokumentuEnum.Niefiskalizowany;
                  else if (stanFiskalizacjiAktualny.StanFiskalizacji == Obiekty.StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Sukces)
                     wynikFiskalizacji = Obiekty.StanZafiskalizowaniaDokumentuEnum.Zakonczony;
                  else
                     wynikFiskalizacji = Obiekty.StanZafiskalizowaniaDokumentuEnum.Rozpoczety;
               }

               // When F_ustawStanFiskalizacji reports test mode, the result becomes Zakonczony
               // whatever the fiscal state was.
               bool trybTestowy = F_ustawStanFiskalizacji(stanFiskalizacjiAktualny, false);
               if (trybTestowy)
                  wynikFiskalizacji = Obiekty.StanZafiskalizowaniaDokumentuEnum.Zakonczony;

               // The loop ends unless the result is Rozpoczety and the state is not Niepoprawny,
               // meaning a started fiscalization that did not finish or fail.
               if (!(wynikFiskalizacji == Obiekty.StanZafiskalizowaniaDokumentuEnum.Rozpoczety && stanFiskalizacjiAktualny.StanFiskalizacji != Obiekty.StanFiskalizacjiKlasa.StanFiskalizacjiEnum.Niepoprawny))
               {
                  break;
               }

               try
               {
                  // A short pause before asking for a reprint of the fiscal printout.
                  Thread.Sleep(100);

                  bool sukces = F_FSKponowWydrukFiskalny(false);

                  if (!sukces)
                  {
                     // A failed reprint runs the whole pass again with deadLoop one higher, and
                     // there is no limit on the number of passes.
                     continue;
                  }
               }
               catch (System.Net.Sockets.SocketException se)
               {
                  string s = Komunikaty.k113 + " " + Environment.NewLine + se.Message;
                  F_wyswietlDialogBledu(Presenter.TypBleduEnum.Blad, s);
               }

               // Reached after a successful reprint or a socket error, which keeps the Rozpoczety
               // result.
               break;
            }

            // Runs for every result, Blad included: the document is marked finished, removed from
            // the queue and passed to PresenterZakonczonoDokument subscribers.
            F_DBustawDokumentNaZakonczony(Obiekty.Kontekst.KontekstInstance.BiezacyDokument);
            F_usunBiezacyDokumentZKolejki();
            if (this.PresenterZakonczonoDokument != null)
                this.PresenterZakonczonoDokument(Obiekty.Kontekst.KontekstInstance.BiezacyDokument);

            return wynikFiskalizacji;
        }
    }
}
