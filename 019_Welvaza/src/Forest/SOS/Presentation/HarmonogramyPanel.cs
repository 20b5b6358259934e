/*
 * Shows the list of synchronization tasks in a grid and lets the user add, edit, delete and run
 * them by buttons or keys. Each reload asks KontekstKontrolera.Logika.KontrolerUslugi for the task
 * list, wraps it in a SortableBindingList and binds it to the grid, optionally reselecting one
 * task. Adding and editing hand a SyncHarmonogram to the embedded parametryPanel1 editor, whose
 * DodanoElement and PoprawionoElement events trigger a reload that selects the saved task. While
 * that editor is visible, keys are passed to it instead of being handled here. Running a task
 * opens a modal RaportForm, and the PokazRaport event forwards its report outward when the user
 * asks for it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.DirectoryServices;

using Forest.Obiekty;
using Forest.Common;
using Forest.Synchronizacja.Wspolne;

using Synchronizator.Kontroler;
using Synchronizator.Kontroler.DB;
using Synchronizator.Kontroler.Kontrolki;
using Synchronizator.Kontroler.Properties;

using MiviNor;
using Forest.SOS;
using Forest.SOS.Presentation;
using System.Threading;

namespace Forest.SOS.Presentation
{
    public class HarmonogramyPanel : ForestKontrolerUserControl
    {
        /// <summary>
        /// Text shown in the Cykliczny and Aktywny columns for a true flag; false shows an empty
        /// string.
        /// </summary>
        private const string PLUS = "+";
        private Thread m_watek;

        public delegate void PokazRaportDelegat(SyncRaport raport);

        /// <summary>
        /// Raised by Uruchom with the RaportForm's report, only when the form reports
        /// PrzejdzDoRaportu and a handler is attached.
        /// </summary>
        public event PokazRaportDelegat PokazRaport;

        /// <summary>
        /// Column generation is turned off so only the designer columns appear, whose indexes
        /// grid_CellFormatting and grid_CellClick rely on; the saved grid configuration is applied
        /// after that.
        /// </summary>
        public HarmonogramyPanel()
        {
            InitializeComponent();

            Dock = DockStyle.Fill;
            grid.AutoGenerateColumns = false;
            grid.UstawKonfiguracje(ParametryInterfejsu.Instancja.GridZadania);
            linkOdswiez.Start();
        }

        /// <summary>
        /// Reloads the list and selects the task the editor has just added.
        /// </summary>
        private void parametryPanel1_DodanoElement(object sender, ParametrEdycjaPanel.ParametryEventAgrs e)
        {
            WypelnijGrid((SyncHarmonogram)e.Element);
        }

        /// <summary>
        /// Reloads without a selection, brings the panel to the front and focuses the grid so the
        /// shortcut keys act on the list.
        /// </summary>
        public override void F_resetuj()
        {
            WypelnijGrid(null);
            BringToFront();
            grid.Focus();
        }

        #region Metody ogólne

        public void PokazPanel(params object[] parametry)
        {

        }

        /// <summary>
        /// Single entry point for reloading: it resets linkOdswiez before each reload and then
        /// fills the grid; a null argument means no row is reselected.
        /// </summary>
        private void WypelnijGrid(SyncHarmonogram harm)
        {
            linkOdswiez.Zeruj();
            WatekWypelnij(harm);
        }

        /// <summary>
        /// Called directly by WypelnijGrid, so the service call runs on the caller's thread, and
        /// Invoke applies the new binding on the control's thread; harm is typed as Object and cast
        /// to IIdentyfikowalny only for reselection.
        /// </summary>
        private void WatekWypelnij(Object harm)
        {
            SortableBindingList<SyncHarmonogram> l;
            try
            {
                l = new SortableBindingList<SyncHarmonogram>(KontekstKontrolera.Logika.KontrolerUslugi.ZwrocListeZadan());
                Invoke((MethodInvoker)(() =>
                {
                    grid.DataSource = l;
                    if (harm != null) grid.Zaznacz((IIdentyfikowalny)harm);
                }));
            }
            catch (System.Threading.ThreadAbortException)
            { }
            catch (Exception ex)
            {
                // Any other load failure leaves the old data in place and shows the exception
                // message.
                Invoke((MethodInvoker)(() => { MessageBox.Show(ex.Message); }));
            }

        }

        /// <summary>
        /// Does nothing without a selected row; the editor gets the same bound object, so edits
        /// apply to the instance in the grid's list.
        /// </summary>
        private void Edytuj()
        {
            if (grid.ZaznaczonyObiekt != null)
            {
                SyncHarmonogram.PokazId(false);
                SyncHarmonogram h = (SyncHarmonogram)this.grid.ZaznaczonyObiekt;
                h.UstawWidocznosc();
                // Compared with Dodaj, only the texts, the object and the first flag differ (false
                // here, true there).
                parametryPanel1.PokazPanel(null, h, "Synchronizacja / Zadania / Popraw", "Popraw parametry wybranego zadania.", ParametryFormModeEnum.Harmonogram, false, true, PropertySort.Categorized);
            }
        }

        private void grid_CellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            Edytuj();
        }

        private void linkOdswiez_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            WypelnijGrid(null);
        }

        /// <summary>
        /// Returns true only when the editor agrees to close, and only then stops the refresh
        /// timer; otherwise the panel stays as it is.
        /// </summary>
        public bool SchowajPanel()
        {
            if (parametryPanel1.SchowajPanel())
            {
                timer1.Stop();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Column indexes follow the AddRange order in InitializeComponent: 2 is Cykliczny, 3 is
        /// Aktywny, 6 is Stan. Rows with no bound item keep their value.
        /// </summary>
        private void grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            SyncHarmonogram h;
            if (grid.Rows[e.RowIndex].DataBoundItem != null)
            {
                h = (SyncHarmonogram)grid.Rows[e.RowIndex].DataBoundItem;
                switch (e.ColumnIndex)
                {
                    case 2:
                        if (h.Cykliczny)
                        {
                            e.Value = PLUS;
                        }
                        else
                        {
                            e.Value = string.Empty;
                        }
                        break;
                    case 3:
                        if (h.Aktywny)
                        {
                            e.Value = PLUS;
                        }
                        else
                        {
                            e.Value = string.Empty;
                        }
                        break;
                    case 6:
                        // A null StatusOstatnio shows Resources.pusty; a status not among the five
                        // cases leaves the bound value.
                        if (h.StatusOstatnio != null)
                        {
                            switch (h.StatusOstatnio.Value)
                            {
                                case SyncStatusEnum.ZlecenieWykonania:
                                    e.Value = Resources.synchronizacja;
                                    break;
                                case SyncStatusEnum.Bledy:
                                    e.Value = Resources.blad;
                                    break;
                                case SyncStatusEnum.Prawidlowo:
                                    e.Value = Resources.tak;
                                    break;
                                case SyncStatusEnum.PrzerwaneRecznie:
                                    e.Value = Resources.przerwane;
                                    break;
                                case SyncStatusEnum.Nieokreslony:
                                    e.Value = Resources.nie_wykonane;
                                    break;
                            }
                            // This break leaves the outer switch.
                            break;
                        }
                        else
                        {
                            e.Value = Resources.pusty;
                        }
                        break;
                }
            }

        }

        private void grid_WybranoObiekt(object sender, KontolerGridView.WybranoObiektEventArgs e)
        {
            Edytuj();
        }

        /// <summary>
        /// Builds a new task holding the current shop's warehouse list and a requesting user, then
        /// opens the editor in add mode.
        /// </summary>
        private void Dodaj()
        {
            List<Magazyn> magazyny = DBReader.F_zwrocDBReader().ZwrocListeMagazynow(KontekstKontrolera.BiezacySklep, false);
            SyncHarmonogram.PokazId(false);
            SyncHarmonogram h = new SyncHarmonogram();
            h.KontenerMagazynow = magazyny;

            List<Uzytkownik> listaSpr = DBReader.F_zwrocDBReader().ZwrocListeUzytkownikow(KontekstKontrolera.BiezacySklep);
            // The requesting user is the one with Id 1 from the shop's list; if the list is null,
            // empty or lacks that Id, a new Uzytkownik with Id 1 and Nazwisko "Szef" is used. For
            // an empty list, the first block creates it, Find then returns null, and the last
            // block creates it again.
            Uzytkownik zlecajacy = null;
            if (listaSpr == null || listaSpr.Count == 0)
            {
                zlecajacy = new Uzytkownik();
                zlecajacy.Id = 1;
                zlecajacy.Nazwisko = "Szef";
            }

            if (listaSpr != null)
                zlecajacy = listaSpr.Find(u => u.Id == 1);
            if (zlecajacy == null)
            {
                zlecajacy = new Uzytkownik();
                zlecajacy.Id = 1;
                zlecajacy.Nazwisko = "Szef";
            }
            
            h.Zlecajacy = zlecajacy;

            parametryPanel1.PokazPanel(null, h, "Synchronizacja / Zadania / Nowe", "Nowe zadanie", ParametryFormModeEnum.Harmonogram, true, true, PropertySort.Categorized);
        }

        private void btDodaj_Click(object sender, EventArgs e)
        {
            Dodaj();
        }

        private void btPopraw_Click(object sender, EventArgs e)
        {
            Edytuj();
        }
        #endregion

        /// <summary>
        /// Runs only when a row is selected and SprawdzDostepnoscSynchronizatora passes; the Id is
        /// read before the call because the grid is rebound afterwards.
        /// </summary>
        private void Uruchom()
        {
            if (grid.ZaznaczonyObiekt != null && SynchronizatorTools.SprawdzDostepnoscSynchronizatora(this))
            {
                try
                {
                    int id = ((SyncHarmonogram)grid.ZaznaczonyObiekt).Id;
                    KontekstKontrolera.Logika.KontrolerUslugi.UruchomZadanieRecznie(id);

                    RaportForm r = new RaportForm();
                    // ShowDialog blocks until the report form closes, so the reload and the report
                    // forwarding happen only after the user leaves it.
                    r.ShowDialog(this, id);

                    //odswiezenie listy zadan po wykonaniu zadania bo zmienia sie data ostatniego wystapienia itp.....
                    WypelnijGrid(null);

                    if (r.PrzejdzDoRaportu && PokazRaport != null)
                    {
                        PokazRaport.Invoke(r.Raport);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void btUruchom_Click(object sender, EventArgs e)
        {
            Uruchom();
        }

        /// <summary>
        /// A No answer cancels; the row is removed from the grid only after UsunZadanie returns, so
        /// a failed delete leaves it listed and shows the error.
        /// </summary>
        private void Usun()
        {
            if (grid.ZaznaczonyObiekt != null)
            {
                if (MessageBox.Show(this, "Czy jesteś pewnien, że chcesz usunąć wybrane zadanie?", "Pytanie", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }
                try
                {
                    SyncHarmonogram h = (SyncHarmonogram)grid.ZaznaczonyObiekt;
                    KontekstKontrolera.Logika.KontrolerUslugi.UsunZadanie(h.Id);
                    grid.UsunZaznaczony();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "Błąd: " + ex.Message, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void btUsun_Click(object sender, EventArgs e)
        {
            Usun();
        }

        /// <summary>
        /// Wraps the key in KeyEventArgs so it takes the same path as BatonNacisniety.
        /// </summary>
        public override bool F_NacisnietoKlawisze(Keys klawisz, bool ctrl)
        {
            return BatonNacisniety(new KeyEventArgs(klawisz), ctrl);
        }
        /// <summary>
        /// Returns false when the panel is hidden. When the editor is visible, its result is
        /// returned and no key below is handled. Otherwise F6 runs, Enter edits, Insert adds,
        /// Delete removes and F5 reloads, each returning true; ctrl only reaches the editor.
        /// </summary>
        public bool BatonNacisniety(KeyEventArgs key, bool ctrl)
        {
            if (Visible)
            {
                if (parametryPanel1.Visible)
                {
                    return this.parametryPanel1.BatonNacisniety(key, ctrl);
                }
                switch (key.KeyCode)
                {
                    case System.Windows.Forms.Keys.F6:
                        Uruchom();
                        return true;
                    case System.Windows.Forms.Keys.Return:
                        Edytuj();
                        return true;
                    case System.Windows.Forms.Keys.Insert:
                        Dodaj();
                        return true;
                    case System.Windows.Forms.Keys.Delete:
                        Usun();
                        return true;
                    case System.Windows.Forms.Keys.F5:
                        WypelnijGrid(null);
                        return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Skips the reload while the editor is open, because rebinding would replace the list the
        /// user is editing from.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (!parametryPanel1.Visible)
            {
                WypelnijGrid(null);
            }
        }

        /// <summary>
        /// A click on the Stan column (index 6) opens the report of that row's task; RowIndex below
        /// zero is the header and is ignored.
        /// </summary>
        private void grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 6 && e.RowIndex >= 0)
            {
                if (grid.Rows[e.RowIndex].DataBoundItem != null)
                {
                    SyncHarmonogram h = (SyncHarmonogram)grid.Rows[e.RowIndex].DataBoundItem;
                    RaportForm r = new RaportForm();
                    r.ShowDialog(this, h.Id);
                }
            }
        }

        /// <summary>
        /// Reloads and reselects the task the editor has just saved.
        /// </summary>
        private void parametryPanel1_PoprawionoElement(object sender, ParametrEdycjaPanel.ParametryEventAgrs e)
        {
            WypelnijGrid((SyncHarmonogram)e.Element);
        }
        /// <summary>
        /// The label is shown only for a non-empty name; null or empty hides it.
        /// </summary>
        public override void F_ustawNazweSklepu(string nazwaSklepu)
        {
            lb_NazwaBazy.Text = nazwaSklepu;
            lb_NazwaBazy.Visible = !string.IsNullOrEmpty(lb_NazwaBazy.Text);

        }

        /// <summary>
        /// Returns the label text, which may be the designer text "Forest Label" if
        /// F_ustawNazweSklepu was never called.
        /// </summary>
        public string NazwaSklepu
        {
            get
            {
                return lb_NazwaBazy.Text;
            }
        }

        #region Designer

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lbOpis;
        protected System.Windows.Forms.Panel panelSrodek;
        public KontolerGridView grid;
        private ForestPanelSOS panelPrzyjecia1;
        private MiviNor.ForestButton btUsun;
        private MiviNor.ForestButton btDodaj;
        private MiviNor.ForestButton btPopraw;
        private MiviNor.ForestLabel forestLabel1;
        private TimerLinkLabel linkOdswiez;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Interval is 10000 ms, matching the hidden "co 10 sekund" label; its ticks go to
        /// timer1_Tick.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private MiviNor.ForestButton btUruchom;
        private System.Windows.Forms.DataGridViewTextBoxColumn Id;
        private System.Windows.Forms.DataGridViewTextBoxColumn Nazwa;
        private System.Windows.Forms.DataGridViewTextBoxColumn Cykliczny;
        private System.Windows.Forms.DataGridViewTextBoxColumn Aktywny;
        private System.Windows.Forms.DataGridViewTextBoxColumn Ostatnio;
        private System.Windows.Forms.DataGridViewTextBoxColumn Nastepne;
        /// <summary>
        /// Column index 6, used by grid_CellFormatting for the status image and by grid_CellClick
        /// for opening a report.
        /// </summary>
        private System.Windows.Forms.DataGridViewImageColumn Stan;
        /// <summary>
        /// Docked to fill the control and hidden at start; its visibility decides where keys go and
        /// whether the timer reloads.
        /// </summary>
        protected ParametrEdycjaPanel parametryPanel1;
        private MiviNor.ForestLabel lb_NazwaBazy;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the list view inside panelSrodek and adds parametryPanel1 to the control beside
        /// it, both docked to fill. It wires the buttons, link, grid events and the editor's two
        /// events. The order of columns given to AddRange fixes the indexes 2, 3 and 6 used by the
        /// cell handlers, so reordering it changes which columns those handlers touch.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HarmonogramyPanel));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panelSrodek = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.linkOdswiez = new TimerLinkLabel();
            this.panelPrzyjecia1 = new ForestPanelSOS();
            this.lb_NazwaBazy = new MiviNor.ForestLabel();
            this.btUsun = new MiviNor.ForestButton();
            this.btDodaj = new MiviNor.ForestButton();
            this.btUruchom = new MiviNor.ForestButton();
            this.btPopraw = new MiviNor.ForestButton();
            this.forestLabel1 = new MiviNor.ForestLabel();
            this.lbOpis = new System.Windows.Forms.Label();
            this.grid = new KontolerGridView();
            this.Id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Nazwa = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Cykliczny = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Aktywny = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Ostatnio = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Nastepne = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Stan = new System.Windows.Forms.DataGridViewImageColumn();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.parametryPanel1 = new ParametrEdycjaPanel();
            this.panelSrodek.SuspendLayout();
            this.panelPrzyjecia1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // panelSrodek
            // 
            this.panelSrodek.BackColor = System.Drawing.Color.FromArgb(238, 237, 228);
            this.panelSrodek.Controls.Add(this.label1);
            this.panelSrodek.Controls.Add(this.linkOdswiez);
            this.panelSrodek.Controls.Add(this.panelPrzyjecia1);
            this.panelSrodek.Controls.Add(this.lbOpis);
            this.panelSrodek.Controls.Add(this.grid);
            this.panelSrodek.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSrodek.Location = new System.Drawing.Point(0, 0);
            this.panelSrodek.Margin = new System.Windows.Forms.Padding(0);
            this.panelSrodek.Name = "panelSrodek";
            this.panelSrodek.Size = new System.Drawing.Size(737, 573);
            this.panelSrodek.TabIndex = 17;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(142, 553);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(160, 13);
            this.label1.TabIndex = 66;
            this.label1.Text = "(autoodświezanie co 10 sekund)";
            this.label1.Visible = false;
            // 
            // linkOdswiez
            // 
            this.linkOdswiez.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.linkOdswiez.AutoSize = true;
            this.linkOdswiez.Location = new System.Drawing.Point(14, 553);
            this.linkOdswiez.Name = "linkOdswiez";
            this.linkOdswiez.OdstepCzasu = System.TimeSpan.Parse("00:00:30");
            this.linkOdswiez.Size = new System.Drawing.Size(81, 13);
            this.linkOdswiez.TabIndex = 65;
            this.linkOdswiez.TabStop = true;
            this.linkOdswiez.TekstPoczatkowy = "Odśwież listę [F5]";
            this.linkOdswiez.TekstPoUplywieCzasu = "Odśwież listę [F5]";
            this.linkOdswiez.Text = "timerLinkLabel1";
            this.linkOdswiez.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkOdswiez_LinkClicked);
            // 
            // panelPrzyjecia1
            // 
            this.panelPrzyjecia1.Aktywny = false;
            this.panelPrzyjecia1.CausesValidation = false;
            this.panelPrzyjecia1.Cien = 0;
            this.panelPrzyjecia1.CienKolor1 = System.Drawing.Color.DimGray;
            this.panelPrzyjecia1.CienKolor2 = System.Drawing.Color.DarkGray;
            this.panelPrzyjecia1.Controls.Add(this.lb_NazwaBazy);
            this.panelPrzyjecia1.Controls.Add(this.btUsun);
            this.panelPrzyjecia1.Controls.Add(this.btDodaj);
            this.panelPrzyjecia1.Controls.Add(this.btUruchom);
            this.panelPrzyjecia1.Controls.Add(this.btPopraw);
            this.panelPrzyjecia1.Controls.Add(this.forestLabel1);
            this.panelPrzyjecia1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelPrzyjecia1.DotykObrazKlawiatury = default(MiviNor.ForestPanel.ObrazKlawiaturyEnum);
            this.panelPrzyjecia1.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.panelPrzyjecia1.KatRysowania = 90;
            this.panelPrzyjecia1.Kolor1 = System.Drawing.Color.FromArgb(241, 240, 228);
            this.panelPrzyjecia1.Kolor2 = System.Drawing.Color.FromArgb(241, 240, 228);
            this.panelPrzyjecia1.KolorKreskowany = null;
            this.panelPrzyjecia1.KolorNajechanoMyszkaTlo1 = null;
            this.panelPrzyjecia1.KolorNajechanoMyszkaTlo2 = null;
            this.panelPrzyjecia1.KolorOpuszczonoMyszkaTlo1 = null;
            this.panelPrzyjecia1.KolorOpuszczonoMyszkaTlo2 = null;
            this.panelPrzyjecia1.KolorRamki = System.Drawing.Color.Black;
            this.panelPrzyjecia1.Location = new System.Drawing.Point(0, 0);
            this.panelPrzyjecia1.Margin = new System.Windows.Forms.Padding(0);
            this.panelPrzyjecia1.Name = "panelPrzyjecia1";
            this.panelPrzyjecia1.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
            this.panelPrzyjecia1.PodswietlajDotykowo = true;
            this.panelPrzyjecia1.Podswietlony = false;
            this.panelPrzyjecia1.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.panelPrzyjecia1.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.panelPrzyjecia1.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.panelPrzyjecia1.PrzezroczystoscCienia = 100;
            this.panelPrzyjecia1.RamkaGrubosc = 0;
            this.panelPrzyjecia1.RamkaZaokraglenie = 0;
            this.panelPrzyjecia1.RysowanieBezGradientu = true;
            this.panelPrzyjecia1.Size = new System.Drawing.Size(737, 80);
            this.panelPrzyjecia1.TabIndex = 38;
            // 
            // lb_NazwaBazy
            // 
            this.lb_NazwaBazy.BackColor = System.Drawing.Color.Transparent;
            this.lb_NazwaBazy.Enabled = false;
            this.lb_NazwaBazy.Font = new System.Drawing.Font("Arial", 11.25F);
            this.lb_NazwaBazy.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
            this.lb_NazwaBazy.Location = new System.Drawing.Point(8, 52);
            this.lb_NazwaBazy.MaskujTekst = false;
            this.lb_NazwaBazy.MaxLinii = 10;
            this.lb_NazwaBazy.Multiline = false;
            this.lb_NazwaBazy.NadpiszCzcionke = false;
            this.lb_NazwaBazy.Name = "lb_NazwaBazy";
            this.lb_NazwaBazy.Opaque = true;
            this.lb_NazwaBazy.Podswietlona = false;
            this.lb_NazwaBazy.RysujOdbicie = false;
            this.lb_NazwaBazy.Size = new System.Drawing.Size(351, 18);
            this.lb_NazwaBazy.SkalujFont = false;
            this.lb_NazwaBazy.TabIndex = 78;
            this.lb_NazwaBazy.TekstKolor = System.Drawing.Color.FromArgb(0, 106, 179);
            this.lb_NazwaBazy.TekstZaznaczonyKolor = System.Drawing.Color.White;
            this.lb_NazwaBazy.Text = "Forest Label";
            this.lb_NazwaBazy.Visible = false;
            this.lb_NazwaBazy.WyrownanieTekstu = default(MiviNor.ForestLabel.WyrownanieTekstuEnum);
            this.lb_NazwaBazy.Zaznaczona = false;
            this.lb_NazwaBazy.ZnakMaski = '•';
            // 
            // btUsun
            // 
            this.btUsun.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
            this.btUsun.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
            this.btUsun.Aktywny = true;
            this.btUsun.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btUsun.BackColor = System.Drawing.Color.Transparent;
            this.btUsun.Caption = "Przycisk - Usuń";
            this.btUsun.CausesValidation = false;
            this.btUsun.Cien = 1;
            this.btUsun.CienKolor1 = System.Drawing.Color.Black;
            this.btUsun.CienKolor2 = System.Drawing.Color.FromArgb(64, 64, 64);
            this.btUsun.Font = new System.Drawing.Font("Arial", 9.75F);
            this.btUsun.KatRysowania = 90;
            this.btUsun.KliknietyKolorFont = System.Drawing.Color.White;
            this.btUsun.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(0, 77, 130);
            this.btUsun.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(0, 77, 130);
            this.btUsun.KolorFont = System.Drawing.Color.White;
            this.btUsun.KolorRamki = System.Drawing.Color.Black;
            this.btUsun.KolorSkrotu = System.Drawing.Color.White;
            this.btUsun.KolorTla1 = System.Drawing.Color.FromArgb(0, 106, 178);
            this.btUsun.KolorTla2 = System.Drawing.Color.FromArgb(0, 106, 178);
            this.btUsun.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
            this.btUsun.Location = new System.Drawing.Point(665, 5);
            this.btUsun.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
            this.btUsun.Multiline = false;
            this.btUsun.NadpiszCzcionke = false;
            this.btUsun.Name = "btUsun";
            this.btUsun.NowaLokalizacjaSkrotu = null;
            this.btUsun.OffsetZdjecia = new System.Drawing.Point(0, 0);
            this.btUsun.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
            this.btUsun.PodswietlonyKolor1 = System.Drawing.Color.FromArgb(161, 161, 161);
            this.btUsun.PodswietlonyKolor2 = System.Drawing.Color.FromArgb(161, 161, 161);
            this.btUsun.PokazujPrzyciskZwiekszony = false;
            this.btUsun.PosiadaFocus = true;
            this.btUsun.PowiekszajFontPoKliknieciu = false;
            this.btUsun.PowiekszajPrzyciskPoKliknieciu = false;
            this.btUsun.RamkaGrubosc = 0;
            this.btUsun.RozmiarZdjecia = new System.Drawing.Size(25, 14);
            this.btUsun.Size = new System.Drawing.Size(70, 55);
            this.btUsun.SkalujZdjecie = true;
            this.btUsun.Skrot = "Del";
            this.btUsun.StanPrzycisku = default(MiviNor.ForestButton.StanPrzyciskuEnum);
            this.btUsun.TabIndex = 67;
            this.btUsun.TabStop = false;
            this.btUsun.Text = "Usuń";
            this.btUsun.WymuszajOdswiezanie = true;
            this.btUsun.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
            this.btUsun.WyswietlajTylkoZdjecieZamiastTekstu = false;
            this.btUsun.Zainicjowana = false;
            this.btUsun.ZaznaczonyKolorFont = System.Drawing.Color.White;
            this.btUsun.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(36, 142, 215);
            this.btUsun.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(36, 142, 215);
            this.btUsun.Zdjecie = null;
            this.btUsun.ZdjecieNajazd = null;
            this.btUsun.Click += new System.EventHandler(this.btUsun_Click);
            // 
            // btDodaj
            // 
            this.btDodaj.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
            this.btDodaj.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
            this.btDodaj.Aktywny = true;
            this.btDodaj.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btDodaj.BackColor = System.Drawing.Color.Transparent;
            this.btDodaj.Caption = "Przycisk - Dodaj";
            this.btDodaj.CausesValidation = false;
            this.btDodaj.Cien = 1;
            this.btDodaj.CienKolor1 = System.Drawing.Color.Black;
            this.btDodaj.CienKolor2 = System.Drawing.Color.FromArgb(64, 64, 64);
            this.btDodaj.Font = new System.Drawing.Font("Arial", 9.75F);
            this.btDodaj.KatRysowania = 90;
            this.btDodaj.KliknietyKolorFont = System.Drawing.Color.White;
            this.btDodaj.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(0, 77, 130);
            this.btDodaj.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(0, 77, 130);
            this.btDodaj.KolorFont = System.Drawing.Color.White;
            this.btDodaj.KolorRamki = System.Drawing.Color.Black;
            this.btDodaj.KolorSkrotu = System.Drawing.Color.White;
            this.btDodaj.KolorTla1 = System.Drawing.Color.FromArgb(0, 106, 178);
            this.btDodaj.KolorTla2 = System.Drawing.Color.FromArgb(0, 106, 178);
            this.btDodaj.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
            this.btDodaj.Location = new System.Drawing.Point(515, 5);
            this.btDodaj.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
            this.btDodaj.Multiline = false;
            this.btDodaj.NadpiszCzcionke = false;
            this.btDodaj.Name = "btDodaj";
            this.btDodaj.NowaLokalizacjaSkrotu = null;
            this.btDodaj.OffsetZdjecia = new System.Drawing.Point(0, 0);
            this.btDodaj.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
            this.btDodaj.PodswietlonyKolor1 = System.Drawing.Color.FromArgb(161, 161, 161);
            this.btDodaj.PodswietlonyKolor2 = System.Drawing.Color.FromArgb(161, 161, 161);
            this.btDodaj.PokazujPrzyciskZwiekszony = false;
            this.btDodaj.PosiadaFocus = true;
            this.btDodaj.PowiekszajFontPoKliknieciu = false;
            this.btDodaj.PowiekszajPrzyciskPoKliknieciu = false;
            this.btDodaj.RamkaGrubosc = 0;
            this.btDodaj.RozmiarZdjecia = new System.Drawing.Size(25, 14);
            this.btDodaj.Size = new System.Drawing.Size(70, 55);
            this.btDodaj.SkalujZdjecie = true;
            this.btDodaj.Skrot = "Ins";
            this.btDodaj.StanPrzycisku = default(MiviNor.ForestButton.StanPrzyciskuEnum);
            this.btDodaj.TabIndex = 66;
            this.btDodaj.TabStop = false;
            this.btDodaj.Text = "Dodaj";
            this.btDodaj.WymuszajOdswiezanie = true;
            this.btDodaj.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
            this.btDodaj.WyswietlajTylkoZdjecieZamiastTekstu = false;
            this.btDodaj.Zainicjowana = false;
            this.btDodaj.ZaznaczonyKolorFont = System.Drawing.Color.White;
            this.btDodaj.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(36, 142, 215);
            this.btDodaj.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(36, 142, 215);
            this.btDodaj.Zdjecie = null;
            this.btDodaj.ZdjecieNajazd = null;
            this.btDodaj.Click += new System.EventHandler(this.btDodaj_Click);
            // 
            // btUruchom
            // 
            this.btUruchom.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
            this.btUruchom.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
            this.btUruchom.Aktywny = true;
            this.btUruchom.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btUruchom.BackColor = System.Drawing.Color.Transparent;
            this.btUruchom.Caption = "Przycisk - Uruchom";
            this.btUruchom.CausesValidation = false;
            this.btUruchom.Cien = 1;
            this.btUruchom.CienKolor1 = System.Drawing.Color.Black;
            this.btUruchom.CienKolor2 = System.Drawing.Color.FromArgb(64, 64, 64);
            this.btUruchom.Font = new System.Drawing.Font("Arial", 9.75F);
            this.btUruchom.KatRysowania = 90;
            this.btUruchom.KliknietyKolorFont = System.Drawing.Color.White;
            this.btUruchom.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(46, 120, 30);
            this.btUruchom.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(46, 120, 30);
            this.btUruchom.KolorFont = System.Drawing.Color.White;
            this.btUruchom.KolorRamki = System.Drawing.Color.Black;
            this.btUruchom.KolorSkrotu = System.Drawing.Color.White;
            this.btUruchom.KolorTla1 = System.Drawing.Color.FromArgb(65, 166, 42);
            this.btUruchom.KolorTla2 = System.Drawing.Color.FromArgb(65, 166, 42);
            this.btUruchom.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
            this.btUruchom.Location = new System.Drawing.Point(445, 5);
            this.btUruchom.Margin = new System.Windows.Forms.Padding(0, 1, 1, 0);
            this.btUruchom.Multiline = false;
            this.btUruchom.NadpiszCzcionke = false;
            this.btUruchom.Name = "btUruchom";
            this.btUruchom.NowaLokalizacjaSkrotu = null;
            this.btUruchom.OffsetZdjecia = new System.Drawing.Point(0, 0);
            this.btUruchom.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
            this.btUruchom.PodswietlonyKolor1 = System.Drawing.Color.FromArgb(161, 161, 161);
            this.btUruchom.PodswietlonyKolor2 = System.Drawing.Color.FromArgb(161, 161, 161);
            this.btUruchom.PokazujPrzyciskZwiekszony = false;
            this.btUruchom.PosiadaFocus = true;
            this.btUruchom.PowiekszajFontPoKliknieciu = true;
            this.btUruchom.PowiekszajPrzyciskPoKliknieciu = false;
            this.btUruchom.RamkaGrubosc = 0;
            this.btUruchom.RozmiarZdjecia = new System.Drawing.Size(25, 14);
            this.btUruchom.Size = new System.Drawing.Size(70, 55);
            this.btUruchom.SkalujZdjecie = true;
            this.btUruchom.Skrot = "F6";
            this.btUruchom.StanPrzycisku = default(MiviNor.ForestButton.StanPrzyciskuEnum);
            this.btUruchom.TabIndex = 77;
            this.btUruchom.TabStop = false;
            this.btUruchom.Text = "Uruchom";
            this.btUruchom.WymuszajOdswiezanie = true;
            this.btUruchom.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
            this.btUruchom.WyswietlajTylkoZdjecieZamiastTekstu = false;
            this.btUruchom.Zainicjowana = false;
            this.btUruchom.ZaznaczonyKolorFont = System.Drawing.Color.White;
            this.btUruchom.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(102, 203, 79);
            this.btUruchom.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(102, 203, 79);
            this.btUruchom.Zdjecie = null;
            this.btUruchom.ZdjecieNajazd = null;
            this.btUruchom.Click += new System.EventHandler(this.btUruchom_Click);
            // 
            // btPopraw
            // 
            this.btPopraw.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
            this.btPopraw.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
            this.btPopraw.Aktywny = true;
            this.btPopraw.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btPopraw.BackColor = System.Drawing.Color.Transparent;
            this.btPopraw.Caption = "Przycisk - Popraw";
            this.btPopraw.CausesValidation = false;
            this.btPopraw.Cien = 1;
            this.btPopraw.CienKolor1 = System.Drawing.Color.Black;
            this.btPopraw.CienKolor2 = System.Drawing.Color.FromArgb(64, 64, 64);
            this.btPopraw.Font = new System.Drawing.Font("Arial", 9.75F);
            this.btPopraw.KatRysowania = 90;
            this.btPopraw.KliknietyKolorFont = System.Drawing.Color.White;
            this.btPopraw.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(0, 77, 130);
            this.btPopraw.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(0, 77, 130);
            this.btPopraw.KolorFont = System.Drawing.Color.White;
            this.btPopraw.KolorRamki = System.Drawing.Color.Black;
            this.btPopraw.KolorSkrotu = System.Drawing.Color.White;
            this.btPopraw.KolorTla1 = System.Drawing.Color.FromArgb(0, 106, 178);
            this.btPopraw.KolorTla2 = System.Drawing.Color.FromArgb(0, 106, 178);
            this.btPopraw.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
            this.btPopraw.Location = new System.Drawing.Point(585, 5);
            this.btPopraw.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
            this.btPopraw.Multiline = false;
            this.btPopraw.NadpiszCzcionke = false;
            this.btPopraw.Name = "btPopraw";
            this.btPopraw.NowaLokalizacjaSkrotu = null;
            this.btPopraw.OffsetZdjecia = new System.Drawing.Point(0, 0);
            this.btPopraw.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
            this.btPopraw.PodswietlonyKolor1 = System.Drawing.Color.FromArgb(161, 161, 161);
            this.btPopraw.PodswietlonyKolor2 = System.Drawing.Color.FromArgb(161, 161, 161);
            this.btPopraw.PokazujPrzyciskZwiekszony = false;
            this.btPopraw.PosiadaFocus = true;
            this.btPopraw.PowiekszajFontPoKliknieciu = false;
            this.btPopraw.PowiekszajPrzyciskPoKliknieciu = false;
            this.btPopraw.RamkaGrubosc = 0;
            this.btPopraw.RozmiarZdjecia = new System.Drawing.Size(25, 14);
            this.btPopraw.Size = new System.Drawing.Size(70, 55);
            this.btPopraw.SkalujZdjecie = true;
            this.btPopraw.Skrot = "Enter";
            this.btPopraw.StanPrzycisku = default(MiviNor.ForestButton.StanPrzyciskuEnum);
            this.btPopraw.TabIndex = 65;
            this.btPopraw.TabStop = false;
            this.btPopraw.Text = "Popraw";
            this.btPopraw.WymuszajOdswiezanie = true;
            this.btPopraw.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
            this.btPopraw.WyswietlajTylkoZdjecieZamiastTekstu = false;
            this.btPopraw.Zainicjowana = false;
            this.btPopraw.ZaznaczonyKolorFont = System.Drawing.Color.White;
            this.btPopraw.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(36, 142, 215);
            this.btPopraw.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(36, 142, 215);
            this.btPopraw.Zdjecie = null;
            this.btPopraw.ZdjecieNajazd = null;
            this.btPopraw.Click += new System.EventHandler(this.btPopraw_Click);
            // 
            // forestLabel1
            // 
            this.forestLabel1.BackColor = System.Drawing.Color.Transparent;
            this.forestLabel1.Enabled = false;
            this.forestLabel1.Font = new System.Drawing.Font("Arial", 15.75F);
            this.forestLabel1.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
            this.forestLabel1.Location = new System.Drawing.Point(6, 19);
            this.forestLabel1.MaskujTekst = false;
            this.forestLabel1.MaxLinii = 10;
            this.forestLabel1.Multiline = false;
            this.forestLabel1.NadpiszCzcionke = false;
            this.forestLabel1.Name = "forestLabel1";
            this.forestLabel1.Opaque = true;
            this.forestLabel1.Podswietlona = false;
            this.forestLabel1.RysujOdbicie = false;
            this.forestLabel1.Size = new System.Drawing.Size(351, 25);
            this.forestLabel1.SkalujFont = false;
            this.forestLabel1.TabIndex = 63;
            this.forestLabel1.TekstKolor = System.Drawing.Color.FromArgb(0, 106, 179);
            this.forestLabel1.TekstZaznaczonyKolor = System.Drawing.Color.White;
            this.forestLabel1.Text = "Synchronizacja / Zadania";
            this.forestLabel1.WyrownanieTekstu = default(MiviNor.ForestLabel.WyrownanieTekstuEnum);
            this.forestLabel1.Zaznaczona = false;
            this.forestLabel1.ZnakMaski = '•';
            // 
            // lbOpis
            // 
            this.lbOpis.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lbOpis.Location = new System.Drawing.Point(14, 86);
            this.lbOpis.Name = "lbOpis";
            this.lbOpis.Size = new System.Drawing.Size(711, 13);
            this.lbOpis.TabIndex = 15;
            this.lbOpis.Text = "Opis";
            this.lbOpis.Visible = false;
            // 
            // grid
            // 
            this.grid.AktywneKolumny = (System.Collections.Generic.List<int>)resources.GetObject("grid.AktywneKolumny");
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(238, 237, 228);
            this.grid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.grid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.grid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Id,
            this.Nazwa,
            this.Cykliczny,
            this.Aktywny,
            this.Ostatnio,
            this.Nastepne,
            this.Stan});
            this.grid.Location = new System.Drawing.Point(16, 113);
            this.grid.MultiSelect = false;
            this.grid.Name = "grid";
            this.grid.RowHeadersVisible = false;
            this.grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grid.Size = new System.Drawing.Size(708, 437);
            this.grid.StandardTab = true;
            this.grid.TabIndex = 23;
            this.grid.WybranoObiekt += new System.EventHandler<KontolerGridView.WybranoObiektEventArgs>(this.grid_WybranoObiekt);
            this.grid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellClick);
            this.grid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.grid_CellFormatting);
            // 
            // Id
            // 
            this.Id.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Id.DataPropertyName = "Id";
            this.Id.HeaderText = "Id";
            this.Id.Name = "Id";
            this.Id.ReadOnly = true;
            this.Id.Visible = false;
            // 
            // Nazwa
            // 
            this.Nazwa.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Nazwa.DataPropertyName = "Nazwa";
            this.Nazwa.FillWeight = 85.1212F;
            this.Nazwa.HeaderText = "Nazwa";
            this.Nazwa.Name = "Nazwa";
            this.Nazwa.ReadOnly = true;
            // 
            // Cykliczny
            // 
            this.Cykliczny.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Cykliczny.DataPropertyName = "C";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Cykliczny.DefaultCellStyle = dataGridViewCellStyle2;
            this.Cykliczny.FillWeight = 108.4346F;
            this.Cykliczny.HeaderText = "C";
            this.Cykliczny.Name = "Cykliczny";
            this.Cykliczny.ReadOnly = true;
            this.Cykliczny.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Cykliczny.ToolTipText = "Cykliczny";
            this.Cykliczny.Width = 30;
            // 
            // Aktywny
            // 
            this.Aktywny.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Aktywny.DataPropertyName = "Aktywny";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Aktywny.DefaultCellStyle = dataGridViewCellStyle3;
            this.Aktywny.FillWeight = 114.3744F;
            this.Aktywny.HeaderText = "A";
            this.Aktywny.Name = "Aktywny";
            this.Aktywny.ReadOnly = true;
            this.Aktywny.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Aktywny.ToolTipText = "Aktywny";
            this.Aktywny.Width = 30;
            // 
            // Ostatnio
            // 
            this.Ostatnio.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Ostatnio.DataPropertyName = "OstatnioData";
            dataGridViewCellStyle4.Format = "g";
            dataGridViewCellStyle4.NullValue = null;
            this.Ostatnio.DefaultCellStyle = dataGridViewCellStyle4;
            this.Ostatnio.FillWeight = 45.1212F;
            this.Ostatnio.HeaderText = "Ostatnio";
            this.Ostatnio.Name = "Ostatnio";
            this.Ostatnio.ReadOnly = true;
            this.Ostatnio.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // Nastepne
            // 
            this.Nastepne.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Nastepne.DataPropertyName = "NastepneWystapData";
            dataGridViewCellStyle5.Format = "g";
            dataGridViewCellStyle5.NullValue = null;
            this.Nastepne.DefaultCellStyle = dataGridViewCellStyle5;
            this.Nastepne.FillWeight = 45.1212F;
            this.Nastepne.HeaderText = "Następne";
            this.Nastepne.Name = "Nastepne";
            this.Nastepne.ReadOnly = true;
            this.Nastepne.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // Stan
            // 
            this.Stan.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Stan.DataPropertyName = "Działa";
            this.Stan.FillWeight = 121.8274F;
            this.Stan.HeaderText = "S";
            this.Stan.Name = "Stan";
            this.Stan.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Stan.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Stan.Width = 30;
            // 
            // timer1
            // 
            this.timer1.Interval = 10000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // parametryPanel1
            // 
            this.parametryPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parametryPanel1.Location = new System.Drawing.Point(0, 0);
            this.parametryPanel1.Name = "parametryPanel1";
            this.parametryPanel1.Size = new System.Drawing.Size(737, 573);
            this.parametryPanel1.TabIndex = 16;
            this.parametryPanel1.Visible = false;
            this.parametryPanel1.DodanoElement += new System.EventHandler<ParametrEdycjaPanel.ParametryEventAgrs>(this.parametryPanel1_DodanoElement);
            this.parametryPanel1.PoprawionoElement += new System.EventHandler<ParametrEdycjaPanel.ParametryEventAgrs>(this.parametryPanel1_PoprawionoElement);
            // 
            // HarmonogramyPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Controls.Add(this.panelSrodek);
            this.Controls.Add(this.parametryPanel1);
            this.Name = "HarmonogramyPanel";
            this.Size = new System.Drawing.Size(737, 573);
            this.panelSrodek.ResumeLayout(false);
            this.panelSrodek.PerformLayout();
            this.panelPrzyjecia1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
