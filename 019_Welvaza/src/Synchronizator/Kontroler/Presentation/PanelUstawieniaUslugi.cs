/*
 * A WinForms panel for editing the synchronizer settings in a property grid. F_resetuj loads the
 * object returned by UtworzKopie into the grid. Clicking Zapisz or pressing Enter raises
 * WprowadzonoUstawieniaSynchronizatora with the grid's current object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Forest.Common;
using Forest.Common.DB;
using Forest.SOS.Presentation;
using Synchronizator.Kontroler.Kontrolki;
using Synchronizator.Kontroler;
using MiviNor;

namespace Synchronizator.Kontroler.Presentation {

    public class PanelUstawieniaUslugi : ForestKontrolerUserControl {

        public delegate void WprowadzonoUstawieniaSynchronizatoraDelegat(SyncUstawienia baza);
        /// <summary>
        /// Zdarzenie to zachodzi w momencie kliknięcia przycisku Zapisz (lub naciśnięcia Enter).
        /// </summary>
        public event WprowadzonoUstawieniaSynchronizatoraDelegat WprowadzonoUstawieniaSynchronizatora;

        private IContainer components;
        private ForestPanel forestPanel1;
        private BackgroundWorker bgwPodlacz;
        private SOSPropertyGrid c_grid;
        private ForestButton c_zapisz;
        private ForestPanelSOS panelPrzyjecia1;
        private ForestLabel lbTitle;


        public PanelUstawieniaUslugi() {
            InitializeComponent();
        }

        /// <summary>
        /// Call this before saving. Until it runs, SelectedObject is null, and saving passes null
        /// to subscribers.
        /// </summary>
        public override void F_resetuj() {
            c_grid.SelectedObject=KontekstKontrolera.SynchronizatorUstawienia.UtworzKopie();
        }

        /// <summary>
        /// Return is handled like a click on Zapisz, passing null sender and args, and reports the
        /// key as handled. Any other key returns false.
        /// </summary>
        public override bool F_NacisnietoKlawisze(Keys klawisz,bool ctrl) {
            if (klawisz==Keys.Return) {
                c_zapisz_Click(null,null);
                return true;
            } else {
                return false;
            }
        }

        #region --- Obsługa edytorów ---

        private void c_zapisz_Click(object sender,EventArgs e) {
            var ustawienia = (SyncUstawienia) c_grid.SelectedObject;
            // If there are no subscribers, the edits go nowhere.
            WprowadzonoUstawieniaSynchronizatora?.Invoke(ustawienia);
        }

        private void c_grid_SelectedGridItemChanged(object sender,SelectedGridItemChangedEventArgs e) {
            // On each selection change in the grid, passes the current shop's connection string,
            // the title label and the event args to ObsluzBlokadeFunkcjonalnosci.
            PropertyGridSettings.ObsluzBlokadeFunkcjonalnosci(KontekstKontrolera.BiezacySklep.DbUstawienia.ConnectionString,lbTitle,e);
        }
        #endregion

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.forestPanel1 = new ForestPanel();
            this.panelPrzyjecia1 = new ForestPanelSOS();
            this.lbTitle = new ForestLabel();
            this.c_zapisz = new ForestButton();
            this.c_grid = new SOSPropertyGrid();
            this.bgwPodlacz = new BackgroundWorker();
            this.forestPanel1.SuspendLayout();
            this.panelPrzyjecia1.SuspendLayout();
            this.SuspendLayout();
            // 
            // forestPanel1
            // 
            this.forestPanel1.Aktywny = false;
            this.forestPanel1.CausesValidation = false;
            this.forestPanel1.Cien = 0;
            this.forestPanel1.CienKolor1 = Color.Black;
            this.forestPanel1.CienKolor2 = Color.FromArgb(64, 64, 64);
            this.forestPanel1.Controls.Add(this.panelPrzyjecia1);
            this.forestPanel1.Controls.Add(this.c_grid);
            this.forestPanel1.Dock = DockStyle.Fill;
            this.forestPanel1.DotykObrazKlawiatury = default(ForestPanel.ObrazKlawiaturyEnum);
            this.forestPanel1.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.forestPanel1.KatRysowania = 90;
            this.forestPanel1.Kolor1 = Color.FromArgb(238, 237, 228);
            this.forestPanel1.Kolor2 = Color.FromArgb(238, 237, 228);
            this.forestPanel1.KolorKreskowany = null;
            this.forestPanel1.KolorNajechanoMyszkaTlo1 = null;
            this.forestPanel1.KolorNajechanoMyszkaTlo2 = null;
            this.forestPanel1.KolorOpuszczonoMyszkaTlo1 = null;
            this.forestPanel1.KolorOpuszczonoMyszkaTlo2 = null;
            this.forestPanel1.KolorRamki = Color.Black;
            this.forestPanel1.Location = new Point(0, 0);
            this.forestPanel1.Margin = new Padding(0);
            this.forestPanel1.Name = "forestPanel1";
            this.forestPanel1.OrientacjaGradientu = default(ForestPanel.OrientacjaGradientuEnum);
            this.forestPanel1.PodswietlajDotykowo = true;
            this.forestPanel1.Podswietlony = false;
            this.forestPanel1.PodswietlonyKolor1 = Color.Orange;
            this.forestPanel1.PodswietlonyKolor2 = Color.Orange;
            this.forestPanel1.PodswietlonyKolorRamki = Color.White;
            this.forestPanel1.PrzezroczystoscCienia = 100;
            this.forestPanel1.RamkaGrubosc = 0;
            this.forestPanel1.RamkaZaokraglenie = 0;
            this.forestPanel1.RysowanieBezGradientu = false;
            this.forestPanel1.Size = new Size(652, 385);
            this.forestPanel1.TabIndex = 29;
            // 
            // panelPrzyjecia1
            // 
            this.panelPrzyjecia1.Aktywny = false;
            this.panelPrzyjecia1.CausesValidation = false;
            this.panelPrzyjecia1.Cien = 0;
            this.panelPrzyjecia1.CienKolor1 = Color.DimGray;
            this.panelPrzyjecia1.CienKolor2 = Color.DarkGray;
            this.panelPrzyjecia1.Controls.Add(this.lbTitle);
            this.panelPrzyjecia1.Controls.Add(this.c_zapisz);
            this.panelPrzyjecia1.Dock = DockStyle.Top;
            this.panelPrzyjecia1.DotykObrazKlawiatury = default(ForestPanel.ObrazKlawiaturyEnum);
            this.panelPrzyjecia1.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.panelPrzyjecia1.KatRysowania = 90;
            this.panelPrzyjecia1.Kolor1 = Color.FromArgb(241, 240, 228);
            this.panelPrzyjecia1.Kolor2 = Color.FromArgb(228, 226, 203);
            this.panelPrzyjecia1.KolorKreskowany = null;
            this.panelPrzyjecia1.KolorNajechanoMyszkaTlo1 = null;
            this.panelPrzyjecia1.KolorNajechanoMyszkaTlo2 = null;
            this.panelPrzyjecia1.KolorOpuszczonoMyszkaTlo1 = null;
            this.panelPrzyjecia1.KolorOpuszczonoMyszkaTlo2 = null;
            this.panelPrzyjecia1.KolorRamki = Color.Black;
            this.panelPrzyjecia1.Location = new Point(0, 0);
            this.panelPrzyjecia1.Margin = new Padding(0);
            this.panelPrzyjecia1.Name = "panelPrzyjecia1";
            this.panelPrzyjecia1.OrientacjaGradientu = default(ForestPanel.OrientacjaGradientuEnum);
            this.panelPrzyjecia1.PodswietlajDotykowo = true;
            this.panelPrzyjecia1.Podswietlony = false;
            this.panelPrzyjecia1.PodswietlonyKolor1 = Color.Orange;
            this.panelPrzyjecia1.PodswietlonyKolor2 = Color.Orange;
            this.panelPrzyjecia1.PodswietlonyKolorRamki = Color.White;
            this.panelPrzyjecia1.PrzezroczystoscCienia = 100;
            this.panelPrzyjecia1.RamkaGrubosc = 0;
            this.panelPrzyjecia1.RamkaZaokraglenie = 0;
            this.panelPrzyjecia1.RysowanieBezGradientu = false;
            this.panelPrzyjecia1.Size = new Size(652, 65);
            this.panelPrzyjecia1.TabIndex = 80;
            // 
            // lbTitle
            // 
            this.lbTitle.BackColor = Color.Transparent;
            this.lbTitle.Enabled = false;
            this.lbTitle.Font = new Font("Tahoma", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.lbTitle.KolorZaznaczenia = Color.Gainsboro;
            this.lbTitle.Location = new Point(6, 19);
            this.lbTitle.MaskujTekst = false;
            this.lbTitle.MaxLinii = 10;
            this.lbTitle.Multiline = false;
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Opaque = true;
            this.lbTitle.Podswietlona = false;
            this.lbTitle.RysujOdbicie = false;
            this.lbTitle.Size = new Size(386, 26);
            this.lbTitle.SkalujFont = false;
            this.lbTitle.TabIndex = 63;
            this.lbTitle.TekstKolor = Color.FromArgb(0, 106, 179);
            this.lbTitle.TekstZaznaczonyKolor = Color.White;
            this.lbTitle.Text = "Ustawienia usługi";
            this.lbTitle.WyrownanieTekstu = default(ForestLabel.WyrownanieTekstuEnum);
            this.lbTitle.Zaznaczona = false;
            this.lbTitle.ZnakMaski = '•';
            // 
            // c_zapisz
            // 
            this.c_zapisz.AbsolutnaLokalizacjaTekstu = new Point(-1, -1);
            this.c_zapisz.AbsolutnaLokalizacjaZdjecie = new Point(-1, -1);
            this.c_zapisz.Aktywny = true;
            this.c_zapisz.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.c_zapisz.BackColor = Color.Transparent;
            this.c_zapisz.Caption = "Przycisk - Zapisz";
            this.c_zapisz.CausesValidation = false;
            this.c_zapisz.Cien = 1;
            this.c_zapisz.CienKolor1 = Color.Black;
            this.c_zapisz.CienKolor2 = Color.FromArgb(64, 64, 64);
            this.c_zapisz.Font = new Font("Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.c_zapisz.KatRysowania = 90;
            this.c_zapisz.KliknietyKolorFont = Color.White;
            this.c_zapisz.KliknietyKolorTla1 = Color.FromArgb(46, 120, 30);
            this.c_zapisz.KliknietyKolorTla2 = Color.FromArgb(46, 120, 30);
            this.c_zapisz.KolorFont = Color.White;
            this.c_zapisz.KolorRamki = Color.Black;
            this.c_zapisz.KolorSkrotu = Color.White;
            this.c_zapisz.KolorTla1 = Color.FromArgb(65, 166, 42);
            this.c_zapisz.KolorTla2 = Color.FromArgb(54, 139, 35);
            this.c_zapisz.KorektaPolozeniaTekstu = new Point(-1, -1);
            this.c_zapisz.Location = new Point(541, 4);
            this.c_zapisz.Margin = new Padding(0, 1, 1, 0);
            this.c_zapisz.Multiline = false;
            this.c_zapisz.Name = "c_zapisz";
            this.c_zapisz.NowaLokalizacjaSkrotu = null;
            this.c_zapisz.OffsetZdjecia = new Point(0, 0);
            this.c_zapisz.OrientacjaGradientu = default(ForestPanel.OrientacjaGradientuEnum);
            this.c_zapisz.PodswietlonyKolor1 = Color.FromArgb(161, 161, 161);
            this.c_zapisz.PodswietlonyKolor2 = Color.FromArgb(136, 136, 136);
            this.c_zapisz.PokazujPrzyciskZwiekszony = false;
            this.c_zapisz.PosiadaFocus = true;
            this.c_zapisz.PowiekszajFontPoKliknieciu = true;
            this.c_zapisz.PowiekszajPrzyciskPoKliknieciu = false;
            this.c_zapisz.RamkaGrubosc = 0;
            this.c_zapisz.RozmiarZdjecia = new Size(25, 14);
            this.c_zapisz.Size = new Size(105, 55);
            this.c_zapisz.SkalujZdjecie = true;
            this.c_zapisz.Skrot = "Enter";
            this.c_zapisz.StanPrzycisku = default(ForestButton.StanPrzyciskuEnum);
            this.c_zapisz.TabIndex = 76;
            this.c_zapisz.TabStop = false;
            this.c_zapisz.Text = "Zapisz";
            this.c_zapisz.WymuszajOdswiezanie = true;
            this.c_zapisz.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Srodek;
            this.c_zapisz.WyswietlajTylkoZdjecieZamiastTekstu = false;
            this.c_zapisz.Zainicjowana = false;
            this.c_zapisz.ZaznaczonyKolorFont = Color.White;
            this.c_zapisz.ZaznaczonyKolorTla1 = Color.FromArgb(102, 203, 79);
            this.c_zapisz.ZaznaczonyKolorTla2 = Color.FromArgb(65, 165, 42);
            this.c_zapisz.Zdjecie = null;
            this.c_zapisz.ZdjecieNajazd = null;
            this.c_zapisz.Click += new EventHandler(this.c_zapisz_Click);
            // 
            // c_grid
            // 
            this.c_grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.c_grid.BackColor = Color.Gray;
            this.c_grid.CategoryForeColor = Color.Black;
            this.c_grid.CommandsBackColor = Color.Salmon;
            this.c_grid.CommandsVisibleIfAvailable = false;
            this.c_grid.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.c_grid.HelpBackColor = Color.White;
            this.c_grid.LineColor = Color.Silver;
            this.c_grid.Location = new Point(11, 79);
            this.c_grid.Name = "c_grid";
            this.c_grid.PropertySort = PropertySort.NoSort;
            this.c_grid.Size = new Size(624, 290);
            this.c_grid.TabIndex = 74;
            this.c_grid.ToolbarVisible = false;
            this.c_grid.SelectedGridItemChanged += new SelectedGridItemChangedEventHandler(this.c_grid_SelectedGridItemChanged);
            // 
            // PanelUstawieniaUslugi
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.forestPanel1);
            this.Name = "PanelUstawieniaUslugi";
            this.Size = new Size(652, 385);
            this.forestPanel1.ResumeLayout(false);
            this.panelPrzyjecia1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
