/*
 * Runs the application's start-up: it picks a database connection, loads what the point of sale
 * needs from the database, opens the configured devices and then moves to login.
 * F_wybierzPolaczenie takes the connection from the connection files found, from the default
 * settings or from a newly defined one. Every successful route runs the same sequence:
 * F_inicjujAplikacje, F_inicjujLogowanie, the PresenterZainicjowanoDane event and
 * F_przejdzDoLogowania. F_inicjujAplikacje fills the shared Kontekst and Ustawienia instances step
 * by step, reports progress through F_pokazPostepLadowania and relies on the work-screen dialogs
 * created in F_inicjujDialogi. Fatal conditions end the run through F_zamknijAplikacje with a
 * message.
 */
using System;
using System.Collections.Generic;
using MiviNor;
using Forest.Kontrolki.Final.Logowanie;
using System.Windows.Forms;
using System.Drawing;
using Forest.Common.XML;
using Forest.Common.DB;
using Forest.Common;
using System.IO;
using Forest.Licencje;
using Forest.Obiekty;
using Forest.Kontrolki.Final.Inne;
using System.Diagnostics;
using log4net;
using Forest.Wydruki;
using Forest.Kontrolki.Final.Sprzedaz;
using Forest.ParserRaportow;
using Forest.LogikaBiznesowa;

namespace Forest.Presenter.Base
{
    public partial class Presenter
    {
        /// <summary>
        /// Exactly one connection file is used directly, and with several the user picks one in
        /// WyborPolaczeniaDialog. The default-settings route below runs instead when the special
        /// key was pressed at the splash screen, when no files exist or when a failure sets blad.
        /// </summary>
        private void F_wybierzPolaczenie()
        {
            //1. Wybierz plik połączenia
            List<FileInfo> pliki = DBUstawienia.ZwrocListePlikowPolaczeniowych();

            // Pressing the special key skips the connection files entirely and forces the
            // default-settings route below.
            bool blad = (SplashDialog.WcisnieteSpecjalne);

            try
            {
                if (!blad && pliki != null && pliki.Count > 0)
                {
                    if (pliki.Count == 1)
                    {
                        try
                        {
                            // Any exception here, including one thrown by the start-up calls
                            // below, is caught and sets blad, so the default-settings route then
                            // runs start-up again.
                            DBUstawienia ustawienia = ForestXML.ReadFromXML(pliki[0].FullName).startup;
                            DanePolaczenia danePolaczenia = new DanePolaczenia();
                            danePolaczenia.NazwaBazy = ustawienia.database;
                            danePolaczenia.NazwaSerwera = ustawienia.sql_server;
                            danePolaczenia.NazwaPliku = pliki[0].FullName;
                            Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString = ustawienia.ConnectionString;
                            Ustawienia.Ustawienia.UstawieniaInstance.DanePolaczenia = danePolaczenia;
                            F_inicjujAplikacje();
                            F_inicjujLogowanie();

                            if (PresenterZainicjowanoDane != null) PresenterZainicjowanoDane();

                            F_przejdzDoLogowania();
                        }
                        catch (Exception)
                        {
                            blad = true;
                        }
                    }
                    else
                    {
                        // Unreadable files are skipped silently, but Id keeps the file's index in
                        // pliki so the choice maps back to the right file. With three files and
                        // the second unreadable, the list holds Ids 0 and 2, and choosing the
                        // second entry reads pliki[2].
                        List<DanePolaczenia> connectionStrings = new List<DanePolaczenia>();
                        for (int index = 0; index < pliki.Count; index++)
                        {
                            try
                            {
                                DBUstawienia ustawienia = ForestXML.ReadFromXML(pliki[index].FullName).startup;
                                DanePolaczenia danePolaczenia = new DanePolaczenia();
                                danePolaczenia.NazwaBazy = ustawienia.database;
                                danePolaczenia.NazwaSerwera = ustawienia.sql_server;
                                // Only the file name is offered for choice here, while the
                                // single-file route above stores the full path.
                                danePolaczenia.NazwaPliku = pliki[index].Name;
                                danePolaczenia.Id = index;
                                connectionStrings.Add(danePolaczenia);
                            }
                            catch (Exception) { }
                        }
                        

                        WyborPolaczeniaDialog okienko = new WyborPolaczeniaDialog();
                        F_inicjujDialog(okienko);
                        okienko.F_ustawPlikiDoWyboru(connectionStrings);
                        // The dialog is modal and full screen, so WybranyPlik is read only after
                        // the user has closed it.
                        F_wyswietlDialog(okienko, true, null, true);
                        
                        DanePolaczenia wybrany = okienko.WybranyPlik;
                        if (wybrany == null) F_zamknijAplikacje(Komunikaty.k1);
                        DBUstawienia wybraneUstawienia = ForestXML.ReadFromXML(pliki[wybrany.Id].FullName).startup;
                        
                        Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString = wybraneUstawienia.ConnectionString;
                        Ustawienia.Ustawienia.UstawieniaInstance.DanePolaczenia = wybrany;

                        F_inicjujAplikacje();
                        F_inicjujLogowanie();

                        if (PresenterZainicjowanoDane != null) PresenterZainicjowanoDane();

                        F_przejdzDoLogowania();
                    }
                }
                else blad = true; //musi byc blad
            }
            //tego typu wyjątki wewnetrzne wyrzucamy na zewnatrz
            catch (BrakSzablonuException )
            {
                // BrakSzablonuException goes up to the caller, while every other exception falls
                // back to the default settings.
                throw ;
            }
            catch (Exception)
            {
                blad = true;
            }


            if (blad)
            {
                // The default connection counts as usable only if a test connection succeeds and a
                // database name is set. Its connection data is stored in Ustawienia in both cases,
                // before that result is acted on.
                bool zainicjowano = (F_DBtestujPolaczenie(DBUstawienia.UstawieniaDomyslne.ConnectionString))
                 && (!string.IsNullOrEmpty(DBUstawienia.UstawieniaDomyslne.database));

                Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString = DBUstawienia.UstawieniaDomyslne.ConnectionString;
                DanePolaczenia danePolaczenia = new DanePolaczenia();
                danePolaczenia.NazwaBazy = DBUstawienia.UstawieniaDomyslne.database;
                danePolaczenia.Login = DBUstawienia.UstawieniaDomyslne.SamLogin;
                // A fixed file name is recorded because these settings do not come from any of the
                // listed files.
                danePolaczenia.NazwaPliku = "Konfiguracja_startowa.xml";
                danePolaczenia.NazwaSerwera = DBUstawienia.UstawieniaDomyslne.sql_server;
                Ustawienia.Ustawienia.UstawieniaInstance.DanePolaczenia = danePolaczenia;

                if (zainicjowano)
                {
                    F_inicjujAplikacje();
                    F_inicjujLogowanie();
                    if (PresenterZainicjowanoDane != null) PresenterZainicjowanoDane();
                    F_przejdzDoLogowania();
                }
                else
                {
                    F_definiujNowePolaczenie();
                }
            }
        }

        /// <summary>
        /// Returns only after the modal definition dialog closes. A returned definition is saved as
        /// XML under the common application data directory, creating the folder when missing, and
        /// becomes the current connection string before start-up runs. Cancelling closes the
        /// application with message k1.
        /// </summary>
        private void F_definiujNowePolaczenie()
        {
            DefiniowaniePolaczeniaDialog okienko = new DefiniowaniePolaczeniaDialog();
            F_inicjujDialog(okienko);
            F_wyswietlDialog(okienko, true, null, true);
            DBUstawienia noweUstawienia = okienko.DanePolaczenia;

            if (noweUstawienia != null)
            {
                string sciezkaUstawienia = Global.CommonApplicationDataDirectory+Global.MsSqlServerDirectory;
                DirectoryInfo sciezka = new DirectoryInfo(sciezkaUstawienia);

                if (!sciezka.Exists) sciezka.Create();
                sciezkaUstawienia = sciezkaUstawienia + "Subiekt SprintPOS.XML";
                ForestXML ustawienia = new ForestXML(noweUstawienia);
                ForestXML.SaveToXML(ustawienia, sciezkaUstawienia);
                Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString = noweUstawienia.ConnectionString;
                F_inicjujAplikacje();
                F_inicjujLogowanie();

                if (PresenterZainicjowanoDane != null) PresenterZainicjowanoDane();
                F_przejdzDoLogowania();
            }
            else F_zamknijAplikacje(Komunikaty.k1);
        }

        /// <summary>
        /// Resets the session and hands over to login. With Windows logon the first start logs in
        /// through F_logujDoSystemu, while a repeated login (m_ponowneLogowanieDoAplikacji) ends
        /// the Windows session with ExitWindowsEx and EWX_LOGOFF. Any other logon type shows the
        /// login dialog full screen and non-modal with the state Logowanie, so this method returns
        /// while it is open.
        /// </summary>
        private void F_przejdzDoLogowania()
        {
            Kontekst.KontekstInstance.BiezacyPracownik = null;
            // Only empty documents are left when a cashier leaves (F_czyDokumentyZakonczone); the next login starts its own.
            Kontekst.KontekstInstance.Dokumenty.Clear();
            if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.TypLogowania == Obiekty.ParametrySystemu.LogowanieTypEnum.Windows)
            {
                if (m_ponowneLogowanieDoAplikacji == false)
                    F_logujDoSystemu();
                else
                    Shell.ExitWindowsEx(Shell.EWX_LOGOFF, 1);
            }
            else F_wyswietlDialog(c_logowanieDialog, StanDzialaniaEnum.Logowanie, true, null, false);

            // Raised last, after the employee and the documents have been cleared.
            if (ZmianaDanychNaPaneluSprzedazy != null) ZmianaDanychNaPaneluSprzedazy();
        }

        /// <summary>
        /// Two checks run in turn: first whether the licence manager allows start-up for the chosen
        /// database at all, then the status of the licence read from the database. The expired
        /// states close the application, while the k64 and k65 notices only inform and let start-up
        /// continue.
        /// </summary>
        private void F_sprawdzDaneLicencyjne()
        {
            string wybranaBaza = Ustawienia.Ustawienia.UstawieniaInstance.DanePolaczenia.NazwaBazy;
            Exception wyjatek;
            int licencjaReturn = DostawcaManageraLicencji.ManagerLicencji.SprawdzMozliwoscUruchomienia(Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString,wybranaBaza, out wyjatek);
                
            if (licencjaReturn == (int)Enumy.LicencjonowanieEnum.BrakLicencjonowania)
            {
                F_zamknijAplikacje(Komunikaty.k43);
            }
            else if (licencjaReturn == (int)Enumy.LicencjonowanieEnum.Blad)
            {
                // The out exception is read only in this branch, the one result for which it is
                // logged.
                Logger.F_loguj("Błąd licencji krytyczny, \r\n" + wyjatek.ToString() + "\r\n" + wyjatek.StackTrace);
                F_zamknijAplikacje(Komunikaty.k99); //nie można uruchomić, utracono dostęp na zwiazku z bazą. Monit o sprawdzenie stanu bazy lub ponowne uruchomienie systemu.
            }

            //2. Sprawdź poprawnosc parametrów licencyjnych i daty waznosci
            IDaneLicencyjne daneLicencyjne = DostawcaManageraLicencji.ManagerLicencji.OdczytajLicencjeZBazyDanych(Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString);
            StatusLicencji status = daneLicencyjne.SprawdzStatusLicencji();
            if (status == StatusLicencji.LicencjaPrzeterminowana)
            {
                F_zamknijAplikacje(Komunikaty.k62);
            }
            else if (status == StatusLicencji.LicencjaPrzeterminowanaLub1Klient)
            {
                F_zamknijAplikacje(Komunikaty.k63);
            }
            else if (status == StatusLicencji.LicencjaWygasnieLub2KlientyGTPOSZaMalo)
            {
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k64);
            }
            else if (daneLicencyjne is DaneLicencyjneGT && status == StatusLicencji.DataWaznosciLicencjiBezAktywacjiWygasnela)
            {
                //kod dla licencja GT
                DaneLicencyjneGT daneGT = (DaneLicencyjneGT)daneLicencyjne;
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k65);

                // The number of whole days past the deadline without activation is kept in the
                // context. The cast truncates, so a deadline passed 3 days and 20 hours ago gives
                // 3.
                DateTime dataLicencji = daneGT.DataWaznosciBezAktywacji.Value;
                DateTime dataTeraz= DateTime.Now;
                TimeSpan zakres = dataTeraz.Subtract(dataLicencji);
                double iloscDni = (int)zakres.TotalDays;
                Kontekst.KontekstInstance.PrzekroczonaIloscDniBezAktywacji = (int)iloscDni;
            }
        }

        /// <summary>
        /// p equal to 0 starts a new progress display by showing the panel and the label. An empty
        /// description clears the label; otherwise it reads "Trwa &lt;opis&gt;. Proszę czekać ...",
        /// for example "Trwa sprawdzanie licencji. Proszę czekać ..." at 10.
        /// </summary>
        private void F_pokazPostepLadowania(int p,string opis)
        {
            if (p == 0) //nowe
            {
                forestPanel5.Visible = true;
                c_trwa.Text = string.Empty;
                c_trwa.Visible = true;
            }

            if (opis != string.Empty) c_trwa.Text = "Trwa " + opis + ". Proszę czekać ...";
            else c_trwa.Text = string.Empty;

            c_progressBar.Wartosc = p;
        }

        private void F_sprawdzCzyGTIZModyfikowaneKontrolki()
        {

        }

        /// <summary>
        /// The order matters. The connection and database version come first, then the licence,
        /// queries, document repair, permissions, GT settings and system parameters, and only then
        /// the shop, workstation, goods and device data. Progress is reported from 0 to 100.
        /// </summary>
        private void F_inicjujAplikacje()
        {
            F_pokazPostepLadowania(0, "łączenie się z bazą danych");
            
            //1. Wczytanie danych połączenia do bazy
            if (!F_DBpolaczZBaza())
            {
                // When the connection fails, the user defines a new one. That call runs the whole
                // start-up itself, so this run stops here.
                F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k42); //nie można połączyć się z bazą, zresetuj parametry połączenia
                F_definiujNowePolaczenie();
                return;
            }
            // The database must carry exactly the version string this build expects, and any
            // difference counts as a mismatch. Outside debug mode the application closes with an
            // empty message after the error; in debug mode start-up continues after a warning.
            string wersjaBazyDocelowa = NumerWersji.Aktualna.WersjaBazy;
            string wersjaBazyDanych = F_DBzwrocWersjeBazy();
            Kontekst.KontekstInstance.WersjaBazyDanych = wersjaBazyDanych;
            if (wersjaBazyDanych != wersjaBazyDocelowa)
            {
                #region wersja bazy niezgodna 
                if (Kontekst.DebugMode == false)
                {
                    string komunikat = Komunikaty.k82;
                    //Nie udało się zaktualizować stanu bazy danych. Nie można zatem poprawnie uruchomić aplikacji. Proszę ponownie uruchomić aplikację. Jeśli sytuacja nie ulegnie zmianie skontaktuj się z pomocą techniczną.
                    F_wyswietlDialogBledu(TypBleduEnum.Blad,komunikat);
                    F_zamknijAplikacje(string.Empty); //nie wiemy czy user zapisał wszystkie zmiany.
                }
                else
                {
                    F_wyswietlDialogBledu(TypBleduEnum.Blad, "Wersja programu i bazy danych niezgodne. W trybie Debug możesz jednak pracować");
                }

                #endregion
            }

            //2. Sprawdzenie poprawności danych licencyjnych

            F_pokazPostepLadowania(10, "sprawdzanie licencji");
            
            F_sprawdzDaneLicencyjne();

            F_sprawdzCzyGTIZModyfikowaneKontrolki();

            //3. pobranie wszystkich zapytań
            F_DBpobierzZapytaniaSQL();

            //4. Naprawa dokumentów
            F_DBnaprawDokumenty();

            //5. Uprawnienia
            F_DBpobierzWszystkieUprawnienia();

            F_pobierzUstawieniaGT();

            F_pokazPostepLadowania(20, "pobieranie parametrów systemu");

            //1. Pobranie parametrów systemu
            F_DBpobierzParametrySystemu();

            // Checked only after the system parameters are fetched. Multi-document mode combined
            // with online saving or online fiscalization of sales closes the application.
            if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.MultiDokumenty)
            {
                if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.ZapisOnLineSprzedazy || Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaOnLineSprzedazy)
                {
                    string komunikat = Komunikaty.k81;
                    F_wyswietlDialogBledu(TypBleduEnum.Blad, komunikat);
                    F_zamknijAplikacje(string.Empty);
                }
            }

            F_pokazPostepLadowania(30, "pobieranie danych stanowiska");
            //2. Pobranie danych sklepu i stanowiska
            if (!Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.BiezacyCennikId.HasValue) F_zamknijAplikacje(Komunikaty.k44); //brak zdefiniowanego cennika

            m_domyslnyCzasBezwladnosciDialoguPobierania = Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.InterwalDialogu;
            F_DBpobierzDaneSklepu();
            F_DBpobierzDaneStanowiska();
            // Kontekst.PelnyEkran, set here from the workstation, also decides in F_wyswietlDialog
            // whether dialogs are centred by hand. In windowed mode the form takes the
            // workstation's size and is centred the same way: 1024 x 768 on a 1280 x 1024 screen
            // goes to (128, 128).
            Kontekst.PelnyEkran = Kontekst.KontekstInstance.Stanowisko.PelenEkran;

            if (Kontekst.PelnyEkran) F_pelnyEkran();
            else
            {

                this.Width = Kontekst.KontekstInstance.Stanowisko.Szerokosc;
                this.Height = Kontekst.KontekstInstance.Stanowisko.Wysokosc;
                this.StartPosition = FormStartPosition.Manual;
                int wysokoscEkranu = Screen.PrimaryScreen.Bounds.Height;
                int szerokoscEkranu = Screen.PrimaryScreen.Bounds.Width;
                int x = (szerokoscEkranu - this.Width) / 2;
                int y = (wysokoscEkranu - this.Height) / 2;
                this.Location = new Point(x, y);
            }
            // Recorded after sizing, so RozmiarOkna holds the final form size in both modes.
            Kontekst.KontekstInstance.RozmiarOkna = this.Size;
            KontrolkiUstawienia.EfektyGraficzne = Kontekst.KontekstInstance.Stanowisko.EfektyWizualne;

            F_pokazPostepLadowania(40, "pobieranie danych kontrahentów");
            
            //3. Pobranie form platnosci
            F_DBpobierzFormyPlatnosci();
            Kontekst.KontekstInstance.GrupyTowarow = F_DBpobierzGrupyTowarow();
            F_DBpobierzDaneWojewodztw();
            F_DBpobierzDanePromocji();
            F_DBpobierzGrupyKontrahentow();
            // The customers, which the receipt lists for a return or a retail invoice take their buyers from.
            F_DBzwrocKlientow(false);

            F_pokazPostepLadowania(50, "pobieranie danych towarów");
            
            // The workstation's own predefined quantities are used when it has at least one;
            // otherwise the list comes from the database.
            if (Kontekst.KontekstInstance.Stanowisko.PredefiniowaneIlosci != null && Kontekst.KontekstInstance.Stanowisko.PredefiniowaneIlosci.Count > 0)
                Kontekst.KontekstInstance.PredefiniowaneIlosci = Kontekst.KontekstInstance.Stanowisko.PredefiniowaneIlosci;
            else Kontekst.KontekstInstance.PredefiniowaneIlosci = F_DBzwrocPredefiniowaneIlosci();

            // With the touch interface on, departments and categories must exist. If none are
            // found, touch mode, the touch preference and cursor hiding are turned off for this
            // workstation and globally, and error k73 is shown. The cursor setting is copied
            // afterwards, so it is false after that fallback.
            if (KontrolkiUstawienia.InterfejsDotykowy)
            {
                F_DBpobierzDzialyIKategorieTowarow();

                if (Kontekst.KontekstInstance.DzialyIKategorieTowarow.Count == 0)
                {
                    Kontekst.KontekstInstance.Stanowisko.InterfejsDotykowy = false;
                    Kontekst.KontekstInstance.Stanowisko.PreferujInterfejsDotykowy = false;
                    Kontekst.KontekstInstance.Stanowisko.UkryjKursorMyszki = false;
                    KontrolkiUstawienia.InterfejsDotykowy = false;
                    F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k73);
                }
                KontrolkiUstawienia.UkrywajKursor = Kontekst.KontekstInstance.Stanowisko.UkryjKursorMyszki;
            }
            

            //4. Pobranie towarów z tym co biezacy cennik sprzedaży mowi o cenie
            F_DBpobierzTowaryZBiezacymiCenami(true);//bez cen promocyjnych.
            F_pokazPostepLadowania(70, "inicjalizacja wydruków");

            F_DBinicjalizujWydruki();
            F_inicjujUrzadzenia();
            F_pokazPostepLadowania(80, "inicjalizacja urządzeń");

            F_wyswietlNaWyswietlaczu(WzorzecWyswietlaczaEnum.WartoscIlosciCena, null); //startowe ilosci

            F_pokazPostepLadowania(90, "przygotowywanie ekranów pracy");
            #region inicjacja ekranów pracy

            // These dialogs are created in F_inicjujDialogi, which must have run first because the
            // fields are null until then.
            c_sprzedazDialog.F_inicjuj();
            c_zwrotDialog.F_inicjuj();
            c_detalicznaDialog.F_inicjuj();
            c_pobranieUjemneDialog.F_inicjuj();
            c_pobranieDodatnieDialog.F_inicjuj();
            c_bilansOtwarciaDialog.F_inicjuj();
            c_bilansZamknieciaDialog.F_inicjuj();
        #endregion

            F_pokazPostepLadowania(100, "inicjalizacja logowania");
        }

        /// <summary>
        /// Each device is built only when the database returns settings for it, and null means it
        /// is not configured; the drawer is always created. A scanner, scale or display whose port
        /// does not open is set back to null and reported, and an opened scanner or scale gets its
        /// read or weigh event attached. The text print templates are then added to the
        /// workstation, keyed by their type.
        /// </summary>
        private void F_inicjujUrzadzenia()
        {
            Urzadzenia.Urzadzenia.Szuflada = new Urzadzenia.Szuflada();
            Forest.Urzadzenia.ObiektyUstawien.CzytnikRSUstawienia czytnikUstawienia = F_DBzwrocUstawieniaCzytnikaRS();

            if (czytnikUstawienia != null)
            {
                Urzadzenia.Urzadzenia.CzytnikRS = new Urzadzenia.CztynikRS(czytnikUstawienia);
                bool otwartoCzytnik = Urzadzenia.Urzadzenia.CzytnikRS.F_otworzPort();
                if (!otwartoCzytnik)
                {
                    Urzadzenia.Urzadzenia.CzytnikRS = null;
                    F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k31);
                }
                else Urzadzenia.Urzadzenia.CzytnikRS.OdczytanoTowar += new Urzadzenia.CztynikRS.DelegatOdczytanoTowar(CzytnikRS_OdczytanoTowar);
            }

            Forest.Urzadzenia.ObiektyUstawien.WagaUstawienia wagaUstawienia = F_DBzwrocUstawieniaWagi();
            if (wagaUstawienia != null)
            {
                Urzadzenia.Urzadzenia.Waga = new Urzadzenia.Waga(wagaUstawienia);
                bool otwartoWage = Urzadzenia.Urzadzenia.Waga.F_otworzPort();
                if (otwartoWage == false)
                {
                    Urzadzenia.Urzadzenia.Waga = null;
                    F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k95);
                }
                else Urzadzenia.Urzadzenia.Waga.ZwazonoTowar += new Urzadzenia.Waga.DelegatZwazonoTowar(Waga_ZwazonoTowar);
            }

            Forest.Urzadzenia.ObiektyUstawien.DrukarkaFiskalnaUstawienia drukarkaFiskalnaUstawienia = F_DBzwrocUstawieniaDrukarkiFiskalnej();
            if (drukarkaFiskalnaUstawienia != null)
            {
                Urzadzenia.Urzadzenia.DrukarkaFiskalna = new Urzadzenia.DrukarkaFiskalna(drukarkaFiskalnaUstawienia);
                // The fiscal printer object is kept even when fiscalization reports that the
                // printer does not respond or that the service is off; only an error is shown.
                LogikaBiznesowa.LogikaBiznesowa.StanSerwisuFiskalizacjiEnum stanSerwisu = m_logikaBiznesowa.F_inicjujFiskalizacje();

                if (stanSerwisu == LogikaBiznesowa.LogikaBiznesowa.StanSerwisuFiskalizacjiEnum.DrukarkaNieOdpowiada)
                    F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k37);
                else if (stanSerwisu == LogikaBiznesowa.LogikaBiznesowa.StanSerwisuFiskalizacjiEnum.Wylaczony)
                    F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k80);
            }

            Forest.Urzadzenia.ObiektyUstawien.WyswietlaczUstawienia wyswietlaczUstawienia = F_DBzwrocUstawieniaWyswietlacza();
            if (wyswietlaczUstawienia != null)
            {
                Urzadzenia.Urzadzenia.Wyswietlacz = new Urzadzenia.Wyswietlacz(wyswietlaczUstawienia);
                bool otwartoWyswietlacz = Urzadzenia.Urzadzenia.Wyswietlacz.F_otworzPort();
                if (otwartoWyswietlacz == false)
                {
                    Urzadzenia.Urzadzenia.Wyswietlacz = null;
                    F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k38);
                }
                else 
                {
                    // After the display port opens, a false result from
                    // F_czyIstniejaWszystkieWzorce only shows k69 and keeps the display.
                    bool parametryPoprawne = F_czyIstniejaWszystkieWzorce();
                    if (parametryPoprawne == false) F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k69);
                }
            }


            Forest.Urzadzenia.ObiektyUstawien.DrukarkaTekstowaUstawienia drukarkaTekstowaUstawienia = F_DBzwrocUstawieniaDrukarkiTekstowej();
            if (drukarkaTekstowaUstawienia != null)
            {
                Urzadzenia.Urzadzenia.DrukarkaTekstowa = new Urzadzenia.DrukarkaTekstowa(drukarkaTekstowaUstawienia);
            }

            //wzorce wydruków

            List<WzorzecTekstowy> wzorceTekstow = F_DBzwrocWzorceWydrukow();
            foreach (WzorzecTekstowy wz in wzorceTekstow)
                Kontekst.KontekstInstance.Stanowisko.WzorceWydrukowTekstowych.Add(wz.Typ, wz); 
        }


        /// <summary>
        /// May be called from a thread other than the one that owns the form. In that case Invoke
        /// re-enters this method on the owning thread through d_zakupZCzytnika and waits for it, so
        /// F_zakupTowar always runs on the UI thread.
        /// </summary>
        public void F_zakupZCzytnika(string kod)
        {
            if (InvokeRequired)
            {
                d_zakupZCzytnika method = (d_zakupZCzytnika)F_zakupZCzytnika;
                Invoke(method, new object[] { kod });

            }
            else
            {
                F_zakupTowar(kod);
            }
        }
    }
}
