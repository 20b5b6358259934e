/*
 * Runs the synchronization manager's main window. A left button menu swaps one panel at a time
 * into the content area, and the events from the shop list are routed into handlers that call
 * KontekstKontrolera.Logika and XMLManager. Every handler that touches logic or files runs inside
 * F_wykonaj, so errors reach the context's error report instead of escaping the event. A
 * one-second timer rewrites the service status in the bottom bar. Key presses are offered to
 * whichever panel is showing before normal handling.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Forest.Common.DB;
using Forest.SOS.Presentation;
using Synchronizator.Kontroler.Kontrolki;
using Synchronizator.Kontroler.Logika;
using Synchronizator.Kontroler.Obiekty;
using Synchronizator.Kontroler.Presentation;

namespace Synchronizator.Kontroler
{
    /// <summary>
    /// Okno główne menedżera synchronizacji: lista sklepów jako widok startowy, przejścia do zadań
    /// sklepu, ustawień usługi i systemu zewnętrznego, stan usługi z jej uruchamianiem i zatrzymywaniem.
    /// </summary>
    public class OknoGlowne : Form
    {
        /// <summary>
        /// Holds at most one panel, because F_pokazPanel clears it before adding the next.
        /// </summary>
        private readonly Panel c_tresc = new Panel { Dock = DockStyle.Fill };
        private readonly Label c_stan = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        /// <summary>
        /// This is the Windows Forms timer, so ticks run on the UI thread; it only starts in
        /// OnLoad.
        /// </summary>
        private readonly Timer c_zegar = new Timer { Interval = 1000 };
        /// <summary>
        /// The panels are created once and reused on every switch, so each keeps its state between
        /// visits apart from what its F_resetuj reset changes.
        /// </summary>
        private readonly PanelListaSklepow c_sklepy = new PanelListaSklepow();
        private readonly HarmonogramyPanel c_harmonogramy = new HarmonogramyPanel();
        private readonly PanelUstawieniaUslugi c_usluga = new PanelUstawieniaUslugi();
        private readonly PanelSystemZewnetrzny2 c_systemZewnetrzny = new PanelSystemZewnetrzny2();
        /// <summary>
        /// Stays null until the first F_pokazPanel, which is why ProcessCmdKey checks it.
        /// </summary>
        private ForestKontrolerUserControl m_biezacyPanel;

        public OknoGlowne()
        {
            Text = "Menedżer synchronizacji";
            Size = new Size(1024, 720);
            KeyPreview = true;

            FlowLayoutPanel menu = new FlowLayoutPanel { Dock = DockStyle.Left, Width = 170, FlowDirection = FlowDirection.TopDown, Padding = new Padding(6) };
            F_dodajPrzycisk(menu, "Sklepy", () => F_pokazPanel(c_sklepy));
            // Does nothing, and shows no message, until a current shop has been chosen.
            F_dodajPrzycisk(menu, "Zadania sklepu", () => { if (KontekstKontrolera.BiezacySklep != null) F_pokazZadania(KontekstKontrolera.BiezacySklep); });
            F_dodajPrzycisk(menu, "Ustawienia usługi", () => F_pokazPanel(c_usluga));
            F_dodajPrzycisk(menu, "System zewnętrzny", () => F_pokazPanel(c_systemZewnetrzny));

            Panel dol = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            Button uruchom = new Button { Text = "Uruchom usługę", Dock = DockStyle.Right, Width = 130 };
            // Start and stop failures go through F_wykonaj to the error box rather than out of the
            // click handler.
            uruchom.Click += (s, e) => F_wykonaj(() => KontekstKontrolera.Logika.KontrolerUslugi.UruchomUsluge());
            Button zatrzymaj = new Button { Text = "Zatrzymaj usługę", Dock = DockStyle.Right, Width = 130 };
            zatrzymaj.Click += (s, e) => F_wykonaj(() => KontekstKontrolera.Logika.KontrolerUslugi.ZatrzymajUsluge());
            dol.Controls.Add(c_stan);
            dol.Controls.Add(uruchom);
            dol.Controls.Add(zatrzymaj);

            // The fill panel is added first, so the menu and the bottom bar claim their edges in
            // layout before it takes the remaining space.
            Controls.Add(c_tresc);
            Controls.Add(menu);
            Controls.Add(dol);

            c_sklepy.DodajSklep += F_dodajSklep;
            c_sklepy.UsunSklep += F_usunSklep;
            c_sklepy.ZadaniaSynchronizacjiSklepu += F_pokazZadania;
            // The tasks, parameters and results events from the shop list all open the same tasks
            // panel.
            c_sklepy.ParametrySynchronizacjiSklepu += F_pokazZadania;
            c_sklepy.WynikiSynchronizacjiSklepu += F_pokazZadania;
            c_sklepy.SprawdzPolaczeniaSklepow += F_sprawdzPolaczenia;
            c_usluga.WprowadzonoUstawieniaSynchronizatora += F_zapiszUstawieniaUslugi;
            c_systemZewnetrzny.WprowadzonoUstawieniaGT += F_zapiszUstawieniaSystemuZewnetrznego;
            // Errors reported through the context appear as a modal error box owned by this
            // window.
            KontekstKontrolera.WystapilWyjatek += ex => MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Informational text stays visible only until the next timer tick overwrites the
            // label, at most one second later.
            KontekstKontrolera.WyswietlInformacje += tekst => c_stan.Text = tekst;
            // Builds text such as "Usługa: " followed by the status, two spaces and the info
            // string.
            c_zegar.Tick += (s, e) => c_stan.Text = "Usługa: " + KontekstKontrolera.Logika.KontrolerUslugi.Status + "  " + KontekstKontrolera.Logika.KontrolerUslugi.Info;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The three XML reads come before the shop loop and the service calls, which then use
            // SklepyForest and SynchronizatorUstawienia.
            XMLManager menedzerXml = XMLManager.F_zwrocXMLManager();
            menedzerXml.F_pobierzSklepy();
            menedzerXml.F_pobierzUstawieniaGT();
            menedzerXml.F_pobierzUstawieniaSynchronizatora();
            foreach (SklepZUstawieniami sklep in KontekstKontrolera.SklepyForest)
                F_zarejestrujSklep(sklep);
            KontekstKontrolera.Logika.KontrolerUslugi.F_uruchomMonitorowanie();
            KontekstKontrolera.Logika.KontrolerUslugi.F_KontrolujUsluge(KontekstKontrolera.SynchronizatorUstawienia, true);
            // The timer starts after monitoring begins, so the first tick reads the status only
            // after F_uruchomMonitorowanie has been called.
            c_zegar.Start();
            F_pokazPanel(c_sklepy);
        }

        /// <summary>
        /// Idempotent: an existing entry for the Guid is kept, so reopening a shop or loading
        /// duplicate Guids never replaces its UstawieniaSklepu.
        /// </summary>
        private static void F_zarejestrujSklep(SklepZUstawieniami sklep)
        {
            if (!KontekstKontrolera.DaneSklepow.ContainsKey(sklep.Guid))
                KontekstKontrolera.DaneSklepow[sklep.Guid] = new UstawieniaSklepu();
        }

        private static void F_dodajPrzycisk(FlowLayoutPanel menu, string tekst, Action akcja)
        {
            // A width of 150 fits the 170-wide menu with its 6-pixel padding.
            Button przycisk = new Button { Text = tekst, Width = 150, Height = 40 };
            przycisk.Click += (s, e) => akcja();
            menu.Controls.Add(przycisk);
        }

        private void F_wykonaj(Action akcja)
        {
            // Any exception is handed to the context and not rethrown, so code after the F_wykonaj
            // call keeps running.
            try { akcja(); }
            catch (Exception ex) { KontekstKontrolera.F_wystapilWyjatek(ex); }
        }

        private void F_pokazPanel(ForestKontrolerUserControl panel)
        {
            // Clear only detaches the previous panel and does not dispose it, which is what lets
            // the panel fields be reused.
            c_tresc.Controls.Clear();
            panel.Dock = DockStyle.Fill;
            c_tresc.Controls.Add(panel);
            // Set before the reset, so if F_resetuj throws, the panel still shows and still
            // receives keys.
            m_biezacyPanel = panel;
            F_wykonaj(panel.F_resetuj);
        }

        private void F_pokazZadania(SklepZUstawieniami sklep)
        {
            // The steps run in order. If one throws, the later steps are skipped and the previous
            // panel stays on screen.
            F_wykonaj(() =>
            {
                F_zarejestrujSklep(sklep);
                KontekstKontrolera.Logika.F_pobierzParametrySklepu(sklep);
                KontekstKontrolera.Logika.F_przelaczSklep(sklep);
                c_harmonogramy.F_ustawNazweSklepu(sklep.Nazwa);
                F_pokazPanel(c_harmonogramy);
            });
        }

        /// <summary>
        /// Nowy sklep: nazwa i połączenie z jego bazą podane w siatce właściwości.
        /// </summary>
        private void F_dodajSklep()
        {
            // The new Guid is the key in DaneSklepow. If either dialog is cancelled, the object is
            // simply dropped.
            SklepZUstawieniami sklep = new SklepZUstawieniami { Guid = Guid.NewGuid().ToString() };
            // The shop's database: from its connection file, as the till and the service read theirs.
            using (OpenFileDialog plik = new OpenFileDialog { Title = "Plik startowy bazy sklepu", Filter = "XML|*.xml" })
            {
                if (plik.ShowDialog(this) != DialogResult.OK) return;
                // The file name is kept alongside the settings that were read from it.
                sklep.DbUstawienia = Forest.Common.XML.ForestXML.ReadFromXML(plik.FileName).startup;
                sklep.DbUstawienia.NazwaPliku = plik.FileName;
            }
            using (Form dialog = new Form { Text = "Nowy sklep", Size = new Size(480, 520), StartPosition = FormStartPosition.CenterParent })
            {
                // The grid edits the shop object in place, so no copy has to be applied
                // afterwards.
                PropertyGrid siatka = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = sklep };
                Button ok = new Button { Text = "Dodaj", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                dialog.Controls.Add(siatka);
                dialog.Controls.Add(ok);
                // Enter confirms the dialog. Closing it any other way returns a result other than
                // OK and adds nothing.
                dialog.AcceptButton = ok;
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
            }
            F_wykonaj(() =>
            {
                F_zarejestrujSklep(sklep);
                KontekstKontrolera.Logika.F_dodajSklep(sklep);
            });
        }

        private void F_usunSklep(SklepZUstawieniami sklep)
        {
            // Only an explicit Yes proceeds.
            if (MessageBox.Show(this, "Usunąć sklep " + sklep.Nazwa + "?", Text, MessageBoxButtons.YesNo) != DialogResult.Yes) return;
            F_wykonaj(() =>
            {
                KontekstKontrolera.Logika.F_usunSklep(sklep);
                // The XML save runs only if the removal did not throw.
                XMLManager.F_zwrocXMLManager().F_zapiszSklepy();
            });
        }

        private void F_sprawdzPolaczenia()
        {
            // Shops are tried one after another on the calling thread. Any exception, including a
            // missing DbUstawienia, marks that shop as unreachable and moves on without a message.
            foreach (SklepZUstawieniami sklep in KontekstKontrolera.SklepyForest)
            {
                try
                {
                    using (System.Data.SqlClient.SqlConnection polaczenie = new System.Data.SqlClient.SqlConnection(sklep.DbUstawienia.ConnectionString))
                        polaczenie.Open();
                    sklep.JestPolaczenie = true;
                }
                catch (Exception)
                {
                    sklep.JestPolaczenie = false;
                }
            }
        }

        private void F_zapiszUstawieniaUslugi(SyncUstawienia ustawienia)
        {
            F_wykonaj(() =>
            {
                // The context is updated first, then saved, then applied to the service. If the
                // save throws, the context has already changed but the service is not
                // reconfigured.
                KontekstKontrolera.SynchronizatorUstawienia = ustawienia;
                XMLManager.F_zwrocXMLManager().F_zapiszUstawieniaSynchronizatora();
                KontekstKontrolera.Logika.KontrolerUslugi.F_KontrolujUsluge(ustawienia, true);
            });
        }

        private void F_zapiszUstawieniaSystemuZewnetrznego(SystemZewnetrznyUstawienia ustawienia)
        {
            F_wykonaj(() =>
            {
                // Unlike the service settings, these are only stored and saved; nothing is applied
                // to the service.
                KontekstKontrolera.GTUstawienia = ustawienia;
                XMLManager.F_zwrocXMLManager().F_zapiszUstawieniaGT();
            });
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Modifiers are stripped from the key code and Control is passed separately, so Ctrl+S
            // arrives as (Keys.S, true) and Shift or Alt are dropped. A true result consumes the
            // key.
            if (m_biezacyPanel != null && m_biezacyPanel.F_NacisnietoKlawisze(keyData & Keys.KeyCode, (keyData & Keys.Control) == Keys.Control))
                return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
