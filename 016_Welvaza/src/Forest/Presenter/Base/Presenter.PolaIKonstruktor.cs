/*
 * Sets up the main point-of-sale window and its startup, and gives the rest of the program typed
 * calls into the business logic. The constructor hides the window, reads optional settings from
 * pos_opt.xml, sets the state to Logowanie and sizes the form. OnShown then creates
 * LogikaBiznesowa, subscribes to Kontekst and balloon (dymek) events, initializes the dialogs and
 * defers OnLoaded to the first idle moment, where the logo is chosen and F_wybierzPolaczenie runs.
 * When PresenterZainicjowanoDane is raised, the loading-dialog block is lifted and the second
 * screen is shown. The F_DB and F_PRINT wrappers pack their arguments into a list, call
 * F_zwrocDane with a MetodyLogikiEnum key and cast the first element of the reply.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using Forest.Obiekty;
using Forest.WydrukiTekstowe;
using MiviNor;

namespace Forest.Presenter.Base
{
    public partial class Presenter : MiviNor.ForestDialog, IPresenterInterface, IMessageFilter
    {
        #region Zmienne
        private string m_nazwaPlikuKomunikacji = "community.dat";

        private WzorzecHandler m_wzorzecHandler = new WydrukiTekstowe.WzorzecHandler();

        private DrukarkaTekstowa m_drukarkaTekstowa = null;

        private bool m_zdarzeniaPodpiete = false;

        private DrugiEkran c_drugiEkran = null;
        #endregion

        #region Pola
        /// <summary>
        /// Tryb w jakim beda przetwarzane znaki (visual enter)
        /// </summary>
        private TrybDanychPrefiksowanychEnum m_trybDanychPrefiksowanych = TrybDanychPrefiksowanychEnum.Brak;

        private string m_wprowadzonyCiag = String.Empty;

        private bool m_rozpoczynanieNowegoDokumentu = false;

        private bool m_obsluzonoZnakKoduKreskowego = false;

        private TypZnakuEnum m_typZnaku = TypZnakuEnum.Litera;

        /// <summary>
        /// Blokada pokazywania dialogu pobierania
        /// </summary>
        bool m_zablokujPokazywanieDialoguPobierania = true;

        /// <summary>
        /// Keyed by MetodyLogikiEnum, so there is at most one PobieraniaDanychInfo entry per logic
        /// method.
        /// </summary>
        SortedDictionary<MetodyLogikiEnum, PobieraniaDanychInfo> m_pobieranieDanychInfo = new SortedDictionary<MetodyLogikiEnum, PobieraniaDanychInfo>();

        /// <summary>
        /// Passed as the third argument of F_zwrocDane by most wrappers below; a few pass 0 or 10
        /// instead.
        /// </summary>
        int m_domyslnyCzasBezwladnosciDialoguPobierania = 2000;

        /// <summary>
        /// Parametr używany do zapisu minimanego okresu trwania dialogu tak, aby zapobiec niekontrolowanemu migotaniu.
        /// </summary>
        int m_minimalnyOkresTrwaniaDialogu = 500;

        bool m_dialogPobieraniaWyswietlony = false;

        bool m_ponowneLogowanieDoAplikacji = false;

        /// <summary>
        /// Forms whose size follows the main window. The constructor adds the presenter itself
        /// first, so the resize loops also touch the presenter.
        /// </summary>
        private List<MiviNor.ForestDialog> m_dialogi = new List<MiviNor.ForestDialog>();

        private bool m_nieWylaczajDymka = false;

        /// <summary>
        /// When set, the next OnSizeChanged reattaches and raises the active dialog, then clears
        /// the flag.
        /// </summary>
        private bool m_programZminimalizowany = false;

        private List<object> m_kolejkaKlawiszyBledu = new List<object>();

        private List<StanDzialaniaEnum> m_stanyDzialania = new List<StanDzialaniaEnum>();

        private bool m_zwolnionoZasoby = false;

        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Zdarzenia
        /// <summary>
        /// TrwaUruchamianie carries a startup progress number: OnShown raises it with 10 before
        /// initialization and with 100 after.
        /// </summary>
        public event TrwaUruchamianieDelegat TrwaUruchamianie;
        public event PresenterNowyKontrahentDelegat PresenterNowyKontrahent;
        public event PresenterZmianaPracownikaDelegat PresenterZmianaPracownika;
        public event PresenterNowyDokumentDelegat PresenterNowyDokument;
        public event PresenterZmianaKlientaDelegat PresenterZmianaKlienta;
        public event PresenterZmianaWybranegoTowaruDelegat PresenterZmianaWybranejPozycji;
        public event PresenterZmianaIlosciDelegat PresenterZmianaIlosci;
        public event PresenterZmianaOpisuDokumentuDelegat PresenterZmianaOpisuDokumentu;
        public event PresenterNowaPozycjaDelegat PresenterNowaPozycja;
        public event PresenterUsunietoPozycjeDelegat PresenterUsunietoPozycje;
        public event PresenterZmianaStanuAplikacjiDelegat PresenterZmianaStanuAplikacji;
        public event PresenterZmianaTypuDokumentuDelegat PresenterZmianaTypuDokumentu;
        public event PresenterZmianaTowaruDelegat PresenterZmianaTowaru;
        public event PresenterZmianaRabatuDokumentuDelegat PresenterZmianaRabatuDokumentu;
        public event PresenterZainicjowanoDaneDelegat PresenterZainicjowanoDane;
        public event PresenterOdswiezonoDaneDelegat PresenterOdswiezonoDane;
        public event PresenterStanFiskalizacjiDelegat PresenterZmianaStanuFiskalizacji;
        public event PresenterPrzedPrzelaczeniemDokumentuDelegat PresenterPrzedPrzelaczeniemDokumentu;
        public event PresenterPoPrzelaczeniuDokumentuDelegat PresenterPoPrzelaczeniuDokumentu;
        public event PresenterZakonczonoDokumentDelegat PresenterZakonczonoDokument;
        public event PresenterAnulowanoDokumentDelegat PresenterAnulowanoDokument;
        public event PresenterZalogowanoPracownikaDelegat PresenterZalogowanoPracownika;
        public event PresenterZmianaPowiazanegoDokumentuDelegat PresenterZmianaPowiazanegoDokumentu;
        public event PresenterPobranoIdDokumentuDelegat PresenterPobranoIdDokumentu;

        /// <summary>
        /// Raises PresenterPobranoIdDokumentu only when it has at least one subscriber.
        /// </summary>
        public void OnPobranoIdDokumentu()
        {
            if (PresenterPobranoIdDokumentu != null)
                PresenterPobranoIdDokumentu();
        }

        private event ZmianaDanychNaPaneluSprzedazyDelegat ZmianaDanychNaPaneluSprzedazy;
        #endregion

        /// <summary>
        /// Reads and writes the shared Kontekst singleton, so any code using
        /// Kontekst.KontekstInstance.StanDzialania sees the same value.
        /// </summary>
        public StanDzialaniaEnum StanDzialania
        {
            get { return Kontekst.KontekstInstance.StanDzialania; }
            set { Kontekst.KontekstInstance.StanDzialania = value; }
        }

        /// <summary>
        /// OnShown first sets this to the presenter itself; it changes later as other dialogs
        /// become active.
        /// </summary>
        public Control F_zwrocAktywnyDialog()
        {
            return c_aktywnyDialog;
        }

        /// <summary>
        /// Looks for pos_opt.xml in the process working directory and does nothing if the file is
        /// absent. Each of the four nodes under the Forest root is optional, and a missing node
        /// leaves the current static setting unchanged. For example,
        /// &lt;Forest&gt;&lt;TrybDebug&gt;true&lt;/TrybDebug&gt;&lt;/Forest&gt; sets only
        /// Kontekst.TrybDebug. Values go through bool.Parse or int.Parse, so text such as "yes"
        /// throws a FormatException out of the constructor.
        /// </summary>
        private void F_odczytajOpcjonalnyXML()
        {
            FileInfo plik = new FileInfo("pos_opt.xml");
            if (plik.Exists)
            {
                XmlDocument dokument = new XmlDocument();
                // With a null resolver, XmlDocument does not fetch external resources such as DTDs
                // that the file refers to.
                dokument.XmlResolver = null;
                dokument.Load("pos_opt.xml");
                XPathNavigator nawigator = dokument.CreateNavigator();

                XPathNavigator wezel = nawigator.SelectSingleNode("Forest/EfektyGraficzne");
                if (wezel != null)
                    MiviNor.KontrolkiUstawienia.EfektyGraficzne = bool.Parse(wezel.Value);

                wezel = nawigator.SelectSingleNode("Forest/TrybDebug");
                if (wezel != null)
                    Kontekst.TrybDebug = bool.Parse(wezel.Value);

                wezel = nawigator.SelectSingleNode("Forest/IloscKopiiDokumentu");
                if (wezel != null)
                    Temp.IleDublowanychDokumentow = int.Parse(wezel.Value);

                wezel = nawigator.SelectSingleNode("Forest/UmozliwiajPrzesuwanie");
                if (wezel != null)
                    MiviNor.ForestSplitPanel.UmozliwiajPrzesuwanie = bool.Parse(wezel.Value);
            }
        }

        /// <summary>
        /// Subscribed to the global wheel filter in the constructor. It passes only the wheel delta
        /// on to whichever dialog is active at that moment.
        /// </summary>
        private void Instance_MouseWheel(object sender, MouseEventArgs e)
        {
            c_aktywnyDialog.F_obsluzKolkoMyszy(e.Delta);
        }

        private void InitSfera()
        {
        }

        #region Konstruktor

        /// <summary>
        /// Hooks the wheel and unhandled-exception handlers before InitializeComponent, so failures
        /// during designer setup also reach CurrentDomain_UnhandledException. The form stays
        /// invisible here; OnShown makes it visible at the end of startup.
        /// </summary>
        public Presenter()
        {
            this.InitSfera();

            global::GlobalWheelMouseFilter.Instance.MouseWheel += new MouseEventHandler(Instance_MouseWheel);

            System.AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            this.Visible = false;
            InitializeComponent();
            F_odczytajOpcjonalnyXML();
            this.IsMdiContainer = true;

            Kontekst.KontekstInstance.StanDzialania = StanDzialaniaEnum.Logowanie;
            // The presenter subscribes to its own event, so the post-initialization steps run
            // whenever code elsewhere raises PresenterZainicjowanoDane.
            this.PresenterZainicjowanoDane += new PresenterZainicjowanoDaneDelegat(Presenter_PresenterZainicjowanoDane);

            if (!DesignMode)
            {
                if (Kontekst.PelnyEkran)
                {
                    F_pelnyEkran();
                }
                else
                {
                    this.StartPosition = FormStartPosition.Manual;

                    // The 1024x768 default is clamped to the primary screen and centered. On a
                    // 1280x1024 screen it gives left (1280-1024)/2 = 128 and top (1024-768)/2 =
                    // 128. On an 800x600 screen the window shrinks to 800x600 at 0,0.
                    int height = 768;
                    int width = 1024;

                    if (height > System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height) height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
                    if (width > System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width) width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;

                    int left = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - width) / 2;
                    int top = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - height) / 2;
                    this.Size = new Size(width, height);
                    this.Location = new Point(left, top);
                }
            }
            // Saved after sizing because OnSizeChanged later uses this value to resize every
            // dialog when the program is restored from minimized.
            Kontekst.KontekstInstance.RozmiarOkna = this.Size;

            m_dialogi.Add(this);

            // The main window title uses the marketing version, while F_inicjujDialog titles
            // dialogs with Common.Global.Wersja.
            this.Text = Common.Global.Firma + " " + Common.Global.ApplicationName + " " + Common.Global.NazwaPos + " " + Licencje.NumerWersji.Aktualna.WersjaMarketingowa;
        }

        /// <summary>
        /// m_zablokujPokazywanieDialoguPobierania starts as true, so no loading dialog may appear
        /// until data initialization is announced here. Recovery information is set up before the
        /// block is lifted and before the second screen is shown.
        /// </summary>
        private void Presenter_PresenterZainicjowanoDane()
        {
            F_inicjujOdzyskiwanieInformacji();
            m_zablokujPokazywanieDialoguPobierania = false;

            F_pokazDrugiEkran();
        }

        #endregion

        #region Metody
        /// <summary>
        /// Sets the block first, so a loading dialog cannot be raised over the error. It then logs
        /// the message, the stack trace and the inner exception's message (one level only), calls
        /// F_zglosNowaInstancje(null), shows the critical-error dialog and shuts down with
        /// F_zamknijAplikacjeAwaryjnie(true).
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            m_zablokujPokazywanieDialoguPobierania = true;

            Exception exception = (Exception)e.ExceptionObject;

            String tekst = "Błąd krytyczny\r\n" + e.ToString() + "\r\n" +
                exception.Message + "\r\n\r\nStackTrace:\r\n" + exception.StackTrace;

            if (exception.InnerException != null)
            {
                tekst += "\r\n\r\nInnerException:" + exception.InnerException.Message;
            }

            Logger.F_loguj(tekst);
            F_zglosNowaInstancje(null);
            F_wyswietlDialogBleduKrytycznego(exception.Message);
            F_zamknijAplikacjeAwaryjnie(true);
        }

        #region IMessageFilter Members

        /// <summary>
        /// Runs for every message the application thread dispatches. For message 514, focus goes
        /// back to the active dialog unless the balloon has just expanded; in that case the flag
        /// lets one message through and is then reset. It always returns false, so no message is
        /// swallowed.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == 514)
            {
                if (!this.m_nieWylaczajDymka)
                    Kontekst_PrzejmijFocus();
                this.m_nieWylaczajDymka = false;
            }

            return false;
        }

        #endregion

        #region Dymek
        /// <summary>
        /// Lets the next message 514 pass without moving focus away from the expanded balloon.
        /// </summary>
        void m_dymek_RozwinDymek()
        {
            this.m_nieWylaczajDymka = true;
        }

        /// <summary>
        /// These three handlers send keys typed while the balloon has focus through the presenter's
        /// own key handling, so shortcuts keep working.
        /// </summary>
        void m_dymek_KeyUp(object sender, KeyEventArgs e)
        {
            this.Presenter_KeyUp(sender, e);
        }

        void m_dymek_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.Presenter_KeyPress(sender, e);
        }

        void m_dymek_KeyDown(object sender, KeyEventArgs e)
        {
            Presenter_KeyDown(sender, e);
        }

        void Dymek_ZamknijDymek()
        {
            m_dymek.F_zamknij();
        }

        /// <summary>
        /// The balloon is positioned relative to the presenter's current Location, with kontekst
        /// and the optional korekta offset passed on to F_pokazDymek.
        /// </summary>
        void Dymek_PokazDymek(System.Windows.Forms.Control kontekst, String komunikat, String opis, bool beep, Point? korekta)
        {
            m_dymek.F_pokazDymek(this, this.Location, kontekst, komunikat, opis, beep, korekta);
        }
        #endregion

        /// <summary>
        /// Called from PreFilterMessage to return keyboard focus to the active dialog after a
        /// click.
        /// </summary>
        private void Kontekst_PrzejmijFocus()
        {
            c_aktywnyDialog.F_oddajFocus();
        }

        #region Skróty
        /// <summary>
        /// Walks the whole control tree depth first and sets the shortcut status on every
        /// IPosiadaSkrot at any nesting level. A null root, such as a dialog that has not been
        /// created yet, is skipped.
        /// </summary>
        private void F_zmienStanSkrotowOkna(System.Windows.Forms.Control rodzic, bool widoczny)
        {
            if (rodzic == null)
                return;

            foreach (Control kontrolka in rodzic.Controls)
            {
                if (kontrolka is MiviNor.IPosiadaSkrot)
                    ((MiviNor.IPosiadaSkrot)kontrolka).F_ustawStatusSkrotu(widoczny);

                F_zmienStanSkrotowOkna(kontrolka, widoczny);
            }
        }

        /// <summary>
        /// Stores the inverse and then calls the toggling overload, so the end result equals the
        /// argument. For example, true is stored as false and then toggled back to true, and every
        /// dialog is updated.
        /// </summary>
        public void F_zmienStanSkrotow(bool skrotyWidoczne)
        {
            MiviNor.KontrolkiUstawienia.SkrotyWidoczne = !skrotyWidoczne;
            F_zmienStanSkrotow();
        }

        /// <summary>
        /// Flips the global flag and then pushes the new value into the controls of each listed
        /// dialog. Calling it twice restores the original state.
        /// </summary>
        private void F_zmienStanSkrotow()
        {
            MiviNor.KontrolkiUstawienia.SkrotyWidoczne = !MiviNor.KontrolkiUstawienia.SkrotyWidoczne;
            F_zmienStanSkrotowOkna(c_logowanieDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_rabatKoncowyDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_dologowanieDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_bilansOtwarciaDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_bilansZamknieciaDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_pobranieDodatnieDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_pobranieUjemneDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_bladDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_pobranieUjemneDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_sprzedazDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_zwrotDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_detalicznaDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_taskDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_aboutDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_potwierdzenieDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_iloscDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_cenaDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_przeszkodaDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_pobieranieDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
            F_zmienStanSkrotowOkna(c_blokadaDialog, MiviNor.KontrolkiUstawienia.SkrotyWidoczne);
        }

        #endregion

        public System.Drawing.Size F_zwrocRozmiarOkna() { return this.Size; }

        public System.Drawing.Point F_zwrocLokalizacjeOkna() { return this.Location; }

        /// <summary>
        /// Only c_logo is null-checked; c_nazwa and forestPanel5 are assumed to exist along with
        /// it. Each is centered horizontally and keeps its Y. For example, with a form width of
        /// 1024 and a logo width of 300, x = 512 - 150 = 362.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (c_logo != null)
            {
                // Wycentrowanie okna widokowego
                this.c_logo.Location = new Point((this.Width / 2) - (this.c_logo.Width / 2),
                    c_logo.Location.Y);

                this.c_nazwa.Location = new Point((this.Width / 2) - (this.c_nazwa.Width / 2),
                    c_nazwa.Location.Y);

                this.forestPanel5.Location = new Point((this.Width / 2) - (this.forestPanel5.Width / 2),
                    forestPanel5.Location.Y);
            }

            // jeżeli okno zostało zminimalizowane, to związek panent z główną kontrolką ulega zerwnaniu i dialogi nie są wyświetlane na głównym ekranie
            // dlatego jeżeli okno jest z powrotem wyzimalizwane, to trzeba ponownie ustawić ParenForm dla aktywnego dialogu
            if (m_programZminimalizowany)
            {
                // Dialogs take the size saved in RozmiarOkna, not the current Size.
                foreach (ForestDialog dialog in m_dialogi)
                    dialog.Size = Kontekst.KontekstInstance.RozmiarOkna;

                // Ownership is reset only for a dialog other than the presenter itself.
                if (c_aktywnyDialog != this)
                    c_aktywnyDialog.Owner = this;
                // Setting TopMost to true and then false brings the dialog to the front without
                // leaving it permanently above other windows.
                c_aktywnyDialog.TopMost = true;
                c_aktywnyDialog.Visible = true;
                c_aktywnyDialog.BringToFront();
                c_aktywnyDialog.TopMost = false;
                c_aktywnyDialog.Activate();

                m_programZminimalizowany = false;
            }
        }

        /// <summary>
        /// When the user finishes resizing, every registered dialog gets the main window's size,
        /// including the presenter itself.
        /// </summary>
        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);

            foreach (Form dialog in m_dialogi)
            {
                dialog.Size = this.Size;
            }
        }

        /// <summary>
        /// Uses the primary screen's full Bounds, not its WorkingArea, so the window also covers
        /// the taskbar area.
        /// </summary>
        private void F_pelnyEkran()
        {
            this.StartPosition = FormStartPosition.Manual;

            int height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            int width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;

            this.Location = new System.Drawing.Point(0, 0);
            this.Size = new System.Drawing.Size(width, height);
        }

        /// <summary>
        /// Under Mono, making the form visible inside OnShown raises Shown again; the start runs once.
        /// </summary>
        private bool m_uruchomiono;

        /// <summary>
        /// The work runs only on the first Shown; later calls just pass through to the base class.
        /// The order matters: the business logic and Kontekst wiring come first, c_aktywnyDialog is
        /// set before dialogs are created, and the connection search is deferred to
        /// Application.Idle.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            if (m_uruchomiono)
            {
                base.OnShown(e);
                return;
            }
            m_uruchomiono = true;

            #region Ukrycie okna podczas uruchamiania.

            // Keeps the partially built window hidden while the splash reports progress.
            this.Visible = false;

            #endregion

            #region Wysweitlenie splasha.

            TrwaUruchamianie(10);

            #endregion

            Logger.F_loguj(String.Format("Inicjalizacja danych... {0}  {1}", Licencje.NumerWersji.Aktualna.WersjaMarketingowa, Licencje.DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta.ToString()));

            #region Inicjalizacja danych.
            this.m_logikaBiznesowa = new LogikaBiznesowa.LogikaBiznesowa();


            Ustawienia.Ustawienia ustawienia = Ustawienia.Ustawienia.UstawieniaInstance;

            // The presenter is registered in Kontekst before its events are subscribed, so
            // Kontekst code can call back into it.
            Forest.Obiekty.Kontekst.IPresenter = this;
            Forest.Obiekty.Kontekst.KontekstInstance.KontekstZmianaTowaru += new Forest.Obiekty.Kontekst.KontekstZmianaTowaruDelegat(Presenter_KontekstZmianaTowaru);
            Forest.Obiekty.Kontekst.KontekstInstance.KontekstZmianaIlosci += new Forest.Obiekty.Kontekst.KontekstZmianaIlosciDelegat(Presenter_KontekstZmianaIlosci);
            Forest.Obiekty.Kontekst.KontekstInstance.KontekstZmianaKlienta += new Forest.Obiekty.Kontekst.KontekstZmianaKlientaDelegat(Presenter_KontekstZmianaKlienta);
            Forest.Obiekty.Kontekst.KontekstInstance.KontekstZmianaRabatu += new Forest.Obiekty.Kontekst.KontekstZmianaRabatuDelegat(Presenter_KontekstZmianaRabatu);
            Forest.Obiekty.Kontekst.KontekstInstance.KontekstZmianaTypuDokumentu += new Forest.Obiekty.Kontekst.ZmianaTypuDokumentuDelegat(Presenter_ZmianaTypuDokumentu);
            Forest.Obiekty.Kontekst.KontekstInstance.KontekstZmianaPowiazanegoDokumentu += new Forest.Obiekty.Kontekst.ZmianaPowiazanegoDokumentuDelegat(Presenter_KontekstZmianaPowiazanegoDokumentu);
            Forest.Obiekty.Kontekst.KontekstInstance.KontekstZmianaCeny += new Forest.Obiekty.Kontekst.KontekstZmianaCenyDelegat(Presenter_KontekstZmianaCeny);
            Forest.Obiekty.Kontekst.KontekstInstance.KontekstZmianaOpisu += new Forest.Obiekty.Kontekst.KontekstZmianaOpisuDelegat(Presenter_KontekstZmianaOpisu);
            Forest.Obiekty.Kontekst.KontekstInstance.KontekstZmianaUwagDokumentu += KontekstInstance_KontekstZmianaUwagDokumentu;
            Forest.Obiekty.Kontekst.KontekstInstance.KontekstZmianaRabatuDokumentu += new Forest.Obiekty.Kontekst.KontekstZmianaRabatuDokumentuDelegat(Presenter_KontekstZmianaRabatuDokumentu);
            Forest.Obiekty.Kontekst.KontekstInstance.KontekstZmianaStanuDzialania += new Forest.Obiekty.Kontekst.ZmianaStanuDzialaniaDelegat(Presenter_ZmianaStanuDzialania);
            Forest.Obiekty.Kontekst.KontekstInstance.KontekstZmianaPracownika += new Forest.Obiekty.Kontekst.ZmianaPracownikaDelegat(Presenter_ZmianaPracownika);

            m_dymek = new ForestDymek();
            Forest.Obiekty.Kontekst.Dymek.PokazDymek += new Forest.Obiekty.Kontekst.Dymek.PokazDymekDelegat(Dymek_PokazDymek);
            Forest.Obiekty.Kontekst.Dymek.ZamknijDymek += new Forest.Obiekty.Kontekst.Dymek.ZamknijDymekDelegat(Dymek_ZamknijDymek);
            m_dymek.KeyDown += new KeyEventHandler(m_dymek_KeyDown);
            m_dymek.RozwinDymek += new ForestDymek.RozwinDymekDelegat(m_dymek_RozwinDymek);
            m_dymek.KeyPress += new KeyPressEventHandler(m_dymek_KeyPress);
            m_dymek.KeyUp += new KeyEventHandler(m_dymek_KeyUp);

            // The wheel handler and Kontekst_PrzejmijFocus dereference c_aktywnyDialog, so it is
            // given a value before dialogs and filters are created.
            this.c_aktywnyDialog = this;
            #endregion

            #region  Inicjalizacja kontrolek.

            this.F_inicjujDialogi();
            #endregion

            if (!DesignMode)
            {
                // PreFilterMessage receives messages only after this registration, and only when
                // not in the designer.
                System.Windows.Forms.Application.AddMessageFilter(this);
            }

            this.ShowInTaskbar = true;
            this.ShowIcon = true;

            Logger.F_loguj("Zakończono inicjalizację...");
            Logger.F_loguj("Szukanie połączenia...");
            // OnLoaded runs at the first idle moment, after Shown has finished and the message
            // loop is processing again.
            Application.Idle += new EventHandler(OnLoaded);

            TrwaUruchamianie(100);

            // A brief TopMost brings the window in front as the splash closes, without keeping it
            // always on top.
            this.TopMost = true;
            SplashDialog.F_zamknijSplash();
            base.OnShown(e);
            this.Visible = true;
            this.TopMost = false;
        }

        void KontekstInstance_KontekstZmianaUwagDokumentu()
        {
            F_zmienUwagiPobrane();
        }

        /// <summary>
        /// Unsubscribes first because Application.Idle fires repeatedly; the method must run only
        /// once.
        /// </summary>
        private void OnLoaded(object sender, EventArgs args)
        {
            Application.Idle -= this.OnLoaded;

            this.Activate();

            if (Licencje.DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta ==
                Licencje.WersjaSprintaEnum.Auriga)
            {
                // The Auriga logo is centered in forestPanel1 above forestPanel2. For example,
                // with a 1024x768 panel, a forestPanel2 height of 100 and a 400x200 logo, left =
                // (1024-400)/2 = 312 and top = (768-100-200)/2 = 234.
                int szerokoscLogo = Forest.Properties.Resources.navi_splash.Width;
                int wysokoscLogo = Forest.Properties.Resources.navi_splash.Height;

                int lewo = (this.forestPanel1.Width - szerokoscLogo) / 2;
                int gora = (this.forestPanel1.Height - this.forestPanel2.Height - wysokoscLogo) / 2;

                this.c_logo.Location = new Point(lewo, gora);
                this.c_logo.Width = szerokoscLogo;
                this.c_logo.Height = wysokoscLogo;

                this.c_logo.Zdjecie = Forest.Properties.Resources.navi_splash;
            }
            else
            {
                this.c_logo.Zdjecie = Forest.Properties.Resources.SubiektSprint_logo_v20;
            }

            #region Szukanie połączenia

            F_wybierzPolaczenie();

            #endregion
        }


        /// <summary>
        /// Dialogs start fully transparent and hidden, so none flashes on screen before it is first
        /// activated.
        /// </summary>
        private void F_inicjujDialog(MiviNor.ForestDialog dialog)
        {
            dialog.Text = Common.Global.Firma + " " + Common.Global.ApplicationName + " " + Common.Global.NazwaPos + " " + Common.Global.Wersja;
            dialog.Opacity = 0;
            dialog.Visible = false;
        }
        #endregion

        /// <summary>
        /// The reply's first element must be a List&lt;int&gt;; the cast throws if F_zwrocDane puts
        /// anything else there. The third argument is 0 here, unlike the default used by most
        /// wrappers.
        /// </summary>
        public List<int> F_ZwrocListeParagonowDlaKtorychBylaFSdet()
        {
            // Konfiguracja pobierania
            List<object> parametry = new List<object>();

            // Pobranie
            List<object> odpowiedz = F_zwrocDane(MetodyLogikiEnum.paragonyDlaKtorychBylaDetaliczna, parametry, 0);

            List<int> lista = (List<int>)odpowiedz[0];

            return lista;
        }

        /// <summary>
        /// A null document returns null without calling the business logic.
        /// </summary>
        public List<FormaPlatnosci> F_DBzwrocFormyPlatnosciDokumentu(Dokument d)
        {
            if (d == null)
            {
                return null;
            }

            // Konfiguracja pobierania
            List<object> parametry = new List<object>();
            parametry.Add(d);

            // Pobranie
            List<object> odpowiedz = F_zwrocDane(MetodyLogikiEnum.zwrocPlatnosciDokumentu, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);

            List<FormaPlatnosci> lista = (List<FormaPlatnosci>)odpowiedz[0];

            return lista;
        }

        /// <summary>
        /// The reply is ignored; the call only forwards the document id.
        /// </summary>
        public void F_DBanulujOdzyskiwanieDokumentu(int idDokumentu)
        {
            // Konfiguracja pobierania
            List<object> parametry = new List<object>();
            parametry.Add(idDokumentu);

            // Pobranie
            F_zwrocDane(MetodyLogikiEnum.anulujOdzyskiwanie, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
        }

        public void F_DBrestartUslugiFiskalizacji()
        {
            // Passes 10 as the third argument. Only an Exception in the first element of a
            // non-empty reply triggers the error dialog; any other reply is ignored.
            List<object> odpowiedz = F_zwrocDane(MetodyLogikiEnum.restartUslugiFiskalizacji, new List<object>(), 10);

            if (odpowiedz != null && odpowiedz.Count > 0 && odpowiedz[0] is System.Exception)
            {
                this.F_wyswietlDialogBledu(TypBleduEnum.Blad, "Wystąpił błąd przy próbie dostępu do usług systemu. Najprawdopodobniej nie masz uprawnień do wykonania tej operacji. Uruchom aplikację z prawami administratora w celu restartu usługi.");
            }
        }

        #region Wydruki
        /// <summary>
        /// Returns the first reply element cast to Exception. A null element comes back as null,
        /// while any other non-Exception type makes the cast throw.
        /// </summary>
        public Exception F_PRINTwykonajWydruk(Forest.Obiekty.TypWydruku typWydruku, IDictionary<String, Object> slownikDanych)
        {
            // Konfiguracja pobierania
            List<object> parametry = new List<object>();
            parametry.Add(typWydruku);
            parametry.Add(slownikDanych);

            // Pobranie
            List<object> odpowiedz = F_zwrocDane(MetodyLogikiEnum.wykonajWydruk, parametry, 0);

            Exception wyjatek = (Exception)odpowiedz[0];

            return wyjatek;
        }
        #endregion

        /// <summary>
        /// Each tuple holds a warehouse, a decimal amount and a DateTime for product twrId.
        /// </summary>
        public List<System.Tuple<Obiekty.Magazyn, decimal, DateTime>> F_DBinneStanyMagazynowe(int twrId)
        {
            // Konfiguracja pobierania
            List<object> parametry = new List<object>();
            parametry.Add(twrId);

            // Pobranie
            List<object> odpowiedz = F_zwrocDane(MetodyLogikiEnum.inneStanyMagazynowe, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);

            List<System.Tuple<Obiekty.Magazyn, decimal, DateTime>> lista = (List<System.Tuple<Obiekty.Magazyn, decimal, DateTime>>)odpowiedz[0];

            return lista;
        }
        /// <summary>
        /// Each tuple holds a barcode string and a decimal for product twrId.
        /// </summary>
        public List<Tuple<String, Decimal>> F_DBdodatkoweKodyKreskowe(int twrId)
        {
            // Konfiguracja pobierania
            List<object> parametry = new List<object>();
            parametry.Add(twrId);

            // Pobranie
            List<object> odpowiedz = F_zwrocDane(MetodyLogikiEnum.dodatkoweKodyKreskowe, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);

            List<Tuple<String, Decimal>> lista = (List<Tuple<String, Decimal>>)odpowiedz[0];

            return lista;
        }

        /// <summary>
        /// The glowny flag is passed through unchanged as the only parameter.
        /// </summary>
        public List<Magazyn> F_DBmagazyny(bool glowny)
        {
            // Konfiguracja pobierania
            List<object> parametry = new List<object>();
            parametry.Add(glowny);

            // Pobranie
            List<object> odpowiedz = F_zwrocDane(MetodyLogikiEnum.magazyny, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);

            List<Magazyn> lista = (List<Magazyn>)odpowiedz[0];

            return lista;
        }

        /// <summary>
        /// Any reply from the save call is discarded, so a failure is not reported to the caller
        /// here.
        /// </summary>
        public void F_zapiszObiekt(global::Obiekty.IPolaWlasne obiekt)
        {
            // Konfiguracja pobierania
            List<object> parametry = new List<object>();
            parametry.Add(obiekt);

            // Pobranie
            F_zwrocDane(MetodyLogikiEnum.zapiszObiekt, parametry, m_domyslnyCzasBezwladnosciDialoguPobierania);
        }
    }
}
