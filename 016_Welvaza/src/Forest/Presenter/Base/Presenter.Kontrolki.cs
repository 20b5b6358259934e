using System;
using System.Windows.Forms;
using Forest.Obiekty;

namespace Forest.Presenter.Base
{
    public partial class Presenter : MiviNor.ForestDialog, IPresenterInterface, IMessageFilter
    {
            /// <summary>
            /// Tworzy obszar do operowania na kontrolkach okna f
            /// </summary>
            private void InitializeComponent()
            {
                this.components = new System.ComponentModel.Container();
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Presenter));
                this.forestPanel1 = new MiviNor.ForestPanel();
                this.c_logo = new MiviNor.ForestPictureBox();
                this.forestPanel2 = new MiviNor.ForestPanel();
                this.pictureBox2 = new System.Windows.Forms.PictureBox();
                this.forestSplitPanel1 = new MiviNor.ForestSplitPanel();
                this.c_trwa = new MiviNor.ForestLabel();
                this.c_nazwa = new MiviNor.ForestLabel();
                this.forestPanel3 = new MiviNor.ForestPanel();
                this.c_data = new MiviNor.ForestLabel();
                this.c_czas = new MiviNor.ForestLabel();
                this.c_zegar = new System.Windows.Forms.Timer(this.components);
                this.forestPanel4 = new MiviNor.ForestPanel();
                this.forestPanel5 = new MiviNor.ForestPanel();
                this.c_panelPaska = new MiviNor.ForestPanel();
                this.c_progressBar = new MiviNor.ForestProgressBar();
                this.forestPanel1.SuspendLayout();
                this.forestPanel2.SuspendLayout();
                ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.forestSplitPanel1)).BeginInit();
                this.forestSplitPanel1.SuspendLayout();
                this.forestPanel3.SuspendLayout();
                this.forestPanel4.SuspendLayout();
                this.forestPanel5.SuspendLayout();
                this.c_panelPaska.SuspendLayout();
                this.SuspendLayout();
                //
                // forestPanel1
                //
                this.forestPanel1.Aktywny = false;
                this.forestPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                            | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
                this.forestPanel1.CausesValidation = false;
                this.forestPanel1.Cien = 0;
                this.forestPanel1.CienKolor1 = System.Drawing.Color.DimGray;
                this.forestPanel1.CienKolor2 = System.Drawing.Color.DarkGray;
                this.forestPanel1.Controls.Add(this.c_logo);
                this.forestPanel1.Controls.Add(this.forestPanel2);
                this.forestPanel1.Controls.Add(this.forestSplitPanel1);
                this.forestPanel1.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
                this.forestPanel1.DotykPogrubienieRamkiPoKliknieciu = -1;
                this.forestPanel1.KatRysowania = 90;
                this.forestPanel1.Kolor1 = System.Drawing.Color.White;
                this.forestPanel1.Kolor2 = System.Drawing.Color.White;
                this.forestPanel1.KolorKreskowany = null;
                this.forestPanel1.KolorNajechanoMyszkaTlo1 = null;
                this.forestPanel1.KolorNajechanoMyszkaTlo2 = null;
                this.forestPanel1.KolorOpuszczonoMyszkaTlo1 = null;
                this.forestPanel1.KolorOpuszczonoMyszkaTlo2 = null;
                this.forestPanel1.KolorRamki = System.Drawing.Color.Black;
                this.forestPanel1.Location = new System.Drawing.Point(0, 0);
                this.forestPanel1.Margin = new System.Windows.Forms.Padding(0);
                this.forestPanel1.Name = "forestPanel1";
                this.forestPanel1.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Poziomy;
                this.forestPanel1.PodswietlajDotykowo = true;
                this.forestPanel1.Podswietlony = false;
                this.forestPanel1.PodswietlonyKolor1 = System.Drawing.Color.Orange;
                this.forestPanel1.PodswietlonyKolor2 = System.Drawing.Color.Orange;
                this.forestPanel1.PodswietlonyKolorRamki = System.Drawing.Color.White;
                this.forestPanel1.PrzezroczystoscCienia = 100;
                this.forestPanel1.RamkaGrubosc = 0;
                this.forestPanel1.RamkaZaokraglenie = 0;
                this.forestPanel1.RysowanieBezGradientu = true;
                this.forestPanel1.Size = new System.Drawing.Size(800, 228);
                this.forestPanel1.TabIndex = 0;
                //
                // c_logo
                //
                this.c_logo.Anchor = System.Windows.Forms.AnchorStyles.None;
                this.c_logo.BackColor = System.Drawing.Color.Transparent;
                this.c_logo.Enabled = false;
                this.c_logo.Location = new System.Drawing.Point(172, 50);
                this.c_logo.Name = "c_logo";
                this.c_logo.PlynnePrzejscie = true;
                this.c_logo.Size = new System.Drawing.Size(440, 168);
                this.c_logo.Skaluj = true;
                this.c_logo.TabIndex = 20;
                this.c_logo.Text = "forestPictureBox1";
                this.c_logo.Zdjecie = null;
                //
                // forestPanel2
                //
                this.forestPanel2.Aktywny = false;
                this.forestPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
                this.forestPanel2.BackColor = System.Drawing.Color.White;
                this.forestPanel2.CausesValidation = false;
                this.forestPanel2.Cien = 0;
                this.forestPanel2.CienKolor1 = System.Drawing.Color.DimGray;
                this.forestPanel2.CienKolor2 = System.Drawing.Color.DarkGray;
                this.forestPanel2.Controls.Add(this.pictureBox2);
                this.forestPanel2.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
                this.forestPanel2.DotykPogrubienieRamkiPoKliknieciu = -1;
                this.forestPanel2.KatRysowania = 0;
                this.forestPanel2.Kolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
                this.forestPanel2.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
                this.forestPanel2.KolorKreskowany = null;
                this.forestPanel2.KolorNajechanoMyszkaTlo1 = null;
                this.forestPanel2.KolorNajechanoMyszkaTlo2 = null;
                this.forestPanel2.KolorOpuszczonoMyszkaTlo1 = null;
                this.forestPanel2.KolorOpuszczonoMyszkaTlo2 = null;
                this.forestPanel2.KolorRamki = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
                this.forestPanel2.Location = new System.Drawing.Point(0, 0);
                this.forestPanel2.Margin = new System.Windows.Forms.Padding(0);
                this.forestPanel2.Name = "forestPanel2";
                this.forestPanel2.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Poziomy;
                this.forestPanel2.PodswietlajDotykowo = true;
                this.forestPanel2.Podswietlony = false;
                this.forestPanel2.PodswietlonyKolor1 = System.Drawing.Color.Orange;
                this.forestPanel2.PodswietlonyKolor2 = System.Drawing.Color.Orange;
                this.forestPanel2.PodswietlonyKolorRamki = System.Drawing.Color.White;
                this.forestPanel2.PrzezroczystoscCienia = 100;
                this.forestPanel2.RamkaGrubosc = 0;
                this.forestPanel2.RamkaZaokraglenie = 0;
                this.forestPanel2.RysowanieBezGradientu = true;
                this.forestPanel2.Size = new System.Drawing.Size(800, 40);
                this.forestPanel2.TabIndex = 16;
                //
                // pictureBox2
                //
                this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
                this.pictureBox2.Image = global::Forest.Properties.Resources.logo_new3;
                this.pictureBox2.Location = new System.Drawing.Point(8, 5);
                this.pictureBox2.Name = "pictureBox2";
                this.pictureBox2.Size = new System.Drawing.Size(101, 29);
                this.pictureBox2.TabIndex = 23;
                this.pictureBox2.TabStop = false;
                //
                // forestSplitPanel1
                //
                this.forestSplitPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                            | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
                this.forestSplitPanel1.Location = new System.Drawing.Point(0, 0);
                this.forestSplitPanel1.Name = "forestSplitPanel1";
                this.forestSplitPanel1.RysujPodzialke = true;
                this.forestSplitPanel1.Size = new System.Drawing.Size(800, 0);
                this.forestSplitPanel1.SplitterDistance = 348;
                this.forestSplitPanel1.TabIndex = 21;
                this.forestSplitPanel1.Visible = false;
                //
                // c_trwa
                //
                this.c_trwa.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
                this.c_trwa.BackColor = System.Drawing.Color.Transparent;
                this.c_trwa.Enabled = false;
                this.c_trwa.Font = new System.Drawing.Font("Arial", 15.75F);
                this.c_trwa.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
                this.c_trwa.Location = new System.Drawing.Point(3, 285);
                this.c_trwa.MaskujTekst = false;
                this.c_trwa.MaxLinii = 10;
                this.c_trwa.Multiline = false;
                this.c_trwa.NadpiszCzcionke = false;
                this.c_trwa.Name = "c_trwa";
                this.c_trwa.Opaque = true;
                this.c_trwa.Podswietlona = false;
                this.c_trwa.RysujOdbicie = false;
                this.c_trwa.Size = new System.Drawing.Size(797, 25);
                this.c_trwa.SkalujFont = false;
                this.c_trwa.TabIndex = 13;
                this.c_trwa.TekstKolor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
                this.c_trwa.TekstZaznaczonyKolor = System.Drawing.Color.White;
                this.c_trwa.Text = "Trwa pobieranie danych. Proszę czekać ...";
                this.c_trwa.Visible = false;
                this.c_trwa.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
                this.c_trwa.Zaznaczona = false;
                this.c_trwa.ZnakMaski = '•';
                //
                // c_nazwa
                //
                this.c_nazwa.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
                this.c_nazwa.BackColor = System.Drawing.Color.Transparent;
                this.c_nazwa.Enabled = false;
                this.c_nazwa.Font = new System.Drawing.Font("Arial", 48F);
                this.c_nazwa.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
                this.c_nazwa.Location = new System.Drawing.Point(57, 26);
                this.c_nazwa.MaskujTekst = false;
                this.c_nazwa.MaxLinii = 3;
                this.c_nazwa.Multiline = false;
                this.c_nazwa.NadpiszCzcionke = false;
                this.c_nazwa.Name = "c_nazwa";
                this.c_nazwa.Opaque = true;
                this.c_nazwa.Podswietlona = false;
                this.c_nazwa.RysujOdbicie = false;
                this.c_nazwa.Size = new System.Drawing.Size(687, 148);
                this.c_nazwa.SkalujFont = true;
                this.c_nazwa.TabIndex = 15;
                this.c_nazwa.TekstKolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(127)))), ((int)(((byte)(14)))));
                this.c_nazwa.TekstZaznaczonyKolor = System.Drawing.Color.White;
                this.c_nazwa.Text = "Stanowisko sprzedaży";
                this.c_nazwa.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Lewo;
                this.c_nazwa.Zaznaczona = false;
                this.c_nazwa.ZnakMaski = '•';
                //
                // forestPanel3
                //
                this.forestPanel3.Aktywny = false;
                this.forestPanel3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
                this.forestPanel3.BackColor = System.Drawing.Color.White;
                this.forestPanel3.CausesValidation = false;
                this.forestPanel3.Cien = 0;
                this.forestPanel3.CienKolor1 = System.Drawing.Color.DimGray;
                this.forestPanel3.CienKolor2 = System.Drawing.Color.DarkGray;
                this.forestPanel3.Controls.Add(this.c_data);
                this.forestPanel3.Controls.Add(this.c_czas);
                this.forestPanel3.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
                this.forestPanel3.DotykPogrubienieRamkiPoKliknieciu = -1;
                this.forestPanel3.KatRysowania = 0;
                this.forestPanel3.Kolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
                this.forestPanel3.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
                this.forestPanel3.KolorKreskowany = null;
                this.forestPanel3.KolorNajechanoMyszkaTlo1 = null;
                this.forestPanel3.KolorNajechanoMyszkaTlo2 = null;
                this.forestPanel3.KolorOpuszczonoMyszkaTlo1 = null;
                this.forestPanel3.KolorOpuszczonoMyszkaTlo2 = null;
                this.forestPanel3.KolorRamki = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
                this.forestPanel3.Location = new System.Drawing.Point(0, 333);
                this.forestPanel3.Margin = new System.Windows.Forms.Padding(0);
                this.forestPanel3.Name = "forestPanel3";
                this.forestPanel3.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Poziomy;
                this.forestPanel3.PodswietlajDotykowo = true;
                this.forestPanel3.Podswietlony = false;
                this.forestPanel3.PodswietlonyKolor1 = System.Drawing.Color.Orange;
                this.forestPanel3.PodswietlonyKolor2 = System.Drawing.Color.Orange;
                this.forestPanel3.PodswietlonyKolorRamki = System.Drawing.Color.White;
                this.forestPanel3.PrzezroczystoscCienia = 100;
                this.forestPanel3.RamkaGrubosc = 0;
                this.forestPanel3.RamkaZaokraglenie = 0;
                this.forestPanel3.RysowanieBezGradientu = true;
                this.forestPanel3.Size = new System.Drawing.Size(800, 40);
                this.forestPanel3.TabIndex = 17;
                //
                // c_data
                //
                this.c_data.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
                this.c_data.BackColor = System.Drawing.Color.Transparent;
                this.c_data.Enabled = false;
                this.c_data.Font = new System.Drawing.Font("Arial", 9.75F);
                this.c_data.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
                this.c_data.Location = new System.Drawing.Point(615, 19);
                this.c_data.MaskujTekst = false;
                this.c_data.MaxLinii = 10;
                this.c_data.Multiline = false;
                this.c_data.NadpiszCzcionke = false;
                this.c_data.Name = "c_data";
                this.c_data.Opaque = true;
                this.c_data.Podswietlona = false;
                this.c_data.RysujOdbicie = false;
                this.c_data.Size = new System.Drawing.Size(182, 15);
                this.c_data.SkalujFont = false;
                this.c_data.TabIndex = 1;
                this.c_data.TekstKolor = System.Drawing.Color.FromArgb(((int)(((byte)(143)))), ((int)(((byte)(143)))), ((int)(((byte)(143)))));
                this.c_data.TekstZaznaczonyKolor = System.Drawing.Color.White;
                this.c_data.Text = "  ";
                this.c_data.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Prawo;
                this.c_data.Zaznaczona = false;
                this.c_data.ZnakMaski = '•';
                this.c_data.Click += new System.EventHandler(this.c_data_Click);
                //
                // c_czas
                //
                this.c_czas.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
                this.c_czas.BackColor = System.Drawing.Color.Transparent;
                this.c_czas.Enabled = false;
                this.c_czas.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
                this.c_czas.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
                this.c_czas.Location = new System.Drawing.Point(685, 3);
                this.c_czas.MaskujTekst = false;
                this.c_czas.MaxLinii = 10;
                this.c_czas.Multiline = false;
                this.c_czas.NadpiszCzcionke = false;
                this.c_czas.Name = "c_czas";
                this.c_czas.Opaque = true;
                this.c_czas.Podswietlona = false;
                this.c_czas.RysujOdbicie = false;
                this.c_czas.Size = new System.Drawing.Size(112, 15);
                this.c_czas.SkalujFont = false;
                this.c_czas.TabIndex = 0;
                this.c_czas.TekstKolor = System.Drawing.Color.White;
                this.c_czas.TekstZaznaczonyKolor = System.Drawing.Color.White;
                this.c_czas.Text = "  ";
                this.c_czas.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Prawo;
                this.c_czas.Zaznaczona = false;
                this.c_czas.ZnakMaski = '•';
                //
                // c_zegar
                //
                this.c_zegar.Enabled = true;
                this.c_zegar.Interval = 1000;
                this.c_zegar.Tick += new System.EventHandler(this.c_zegar_Tick);
                //
                // forestPanel4
                //
                this.forestPanel4.Aktywny = false;
                this.forestPanel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
                this.forestPanel4.CausesValidation = false;
                this.forestPanel4.Cien = 0;
                this.forestPanel4.CienKolor1 = System.Drawing.Color.Black;
                this.forestPanel4.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
                this.forestPanel4.Controls.Add(this.forestPanel5);
                this.forestPanel4.Controls.Add(this.c_nazwa);
                this.forestPanel4.Controls.Add(this.c_trwa);
                this.forestPanel4.Controls.Add(this.forestPanel3);
                this.forestPanel4.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
                this.forestPanel4.DotykPogrubienieRamkiPoKliknieciu = -1;
                this.forestPanel4.KatRysowania = 90;
                this.forestPanel4.Kolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(213)))), ((int)(((byte)(213)))));
                this.forestPanel4.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(213)))), ((int)(((byte)(213)))));
                this.forestPanel4.KolorKreskowany = null;
                this.forestPanel4.KolorNajechanoMyszkaTlo1 = null;
                this.forestPanel4.KolorNajechanoMyszkaTlo2 = null;
                this.forestPanel4.KolorOpuszczonoMyszkaTlo1 = null;
                this.forestPanel4.KolorOpuszczonoMyszkaTlo2 = null;
                this.forestPanel4.KolorRamki = System.Drawing.Color.Black;
                this.forestPanel4.Location = new System.Drawing.Point(0, 228);
                this.forestPanel4.Margin = new System.Windows.Forms.Padding(0);
                this.forestPanel4.Name = "forestPanel4";
                this.forestPanel4.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Poziomy;
                this.forestPanel4.PodswietlajDotykowo = true;
                this.forestPanel4.Podswietlony = false;
                this.forestPanel4.PodswietlonyKolor1 = System.Drawing.Color.Orange;
                this.forestPanel4.PodswietlonyKolor2 = System.Drawing.Color.Orange;
                this.forestPanel4.PodswietlonyKolorRamki = System.Drawing.Color.White;
                this.forestPanel4.PrzezroczystoscCienia = 100;
                this.forestPanel4.RamkaGrubosc = 0;
                this.forestPanel4.RamkaZaokraglenie = 0;
                this.forestPanel4.RysowanieBezGradientu = true;
                this.forestPanel4.Size = new System.Drawing.Size(800, 373);
                this.forestPanel4.TabIndex = 1;
                //
                // forestPanel5
                //
                this.forestPanel5.Aktywny = false;
                this.forestPanel5.CausesValidation = false;
                this.forestPanel5.Cien = 2;
                this.forestPanel5.CienKolor1 = System.Drawing.Color.Black;
                this.forestPanel5.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
                this.forestPanel5.Controls.Add(this.c_panelPaska);
                this.forestPanel5.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
                this.forestPanel5.DotykPogrubienieRamkiPoKliknieciu = -1;
                this.forestPanel5.KatRysowania = 90;
                this.forestPanel5.Kolor1 = System.Drawing.Color.WhiteSmoke;
                this.forestPanel5.Kolor2 = System.Drawing.Color.WhiteSmoke;
                this.forestPanel5.KolorKreskowany = null;
                this.forestPanel5.KolorNajechanoMyszkaTlo1 = null;
                this.forestPanel5.KolorNajechanoMyszkaTlo2 = null;
                this.forestPanel5.KolorOpuszczonoMyszkaTlo1 = null;
                this.forestPanel5.KolorOpuszczonoMyszkaTlo2 = null;
                this.forestPanel5.KolorRamki = System.Drawing.Color.Black;
                this.forestPanel5.Location = new System.Drawing.Point(172, 242);
                this.forestPanel5.Margin = new System.Windows.Forms.Padding(0);
                this.forestPanel5.Name = "forestPanel5";
                this.forestPanel5.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Poziomy;
                this.forestPanel5.PodswietlajDotykowo = true;
                this.forestPanel5.Podswietlony = false;
                this.forestPanel5.PodswietlonyKolor1 = System.Drawing.Color.Orange;
                this.forestPanel5.PodswietlonyKolor2 = System.Drawing.Color.Orange;
                this.forestPanel5.PodswietlonyKolorRamki = System.Drawing.Color.White;
                this.forestPanel5.PrzezroczystoscCienia = 100;
                this.forestPanel5.RamkaGrubosc = 0;
                this.forestPanel5.RamkaZaokraglenie = 0;
                this.forestPanel5.RysowanieBezGradientu = true;
                this.forestPanel5.Size = new System.Drawing.Size(463, 20);
                this.forestPanel5.TabIndex = 25;
                this.forestPanel5.Visible = false;
                //
                // c_panelPaska
                //
                this.c_panelPaska.Aktywny = false;
                this.c_panelPaska.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                            | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
                this.c_panelPaska.CausesValidation = false;
                this.c_panelPaska.Cien = 0;
                this.c_panelPaska.CienKolor1 = System.Drawing.Color.DimGray;
                this.c_panelPaska.CienKolor2 = System.Drawing.Color.DarkGray;
                this.c_panelPaska.Controls.Add(this.c_progressBar);
                this.c_panelPaska.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
                this.c_panelPaska.DotykPogrubienieRamkiPoKliknieciu = -1;
                this.c_panelPaska.KatRysowania = 90;
                this.c_panelPaska.Kolor1 = System.Drawing.Color.White;
                this.c_panelPaska.Kolor2 = System.Drawing.Color.White;
                this.c_panelPaska.KolorKreskowany = null;
                this.c_panelPaska.KolorNajechanoMyszkaTlo1 = null;
                this.c_panelPaska.KolorNajechanoMyszkaTlo2 = null;
                this.c_panelPaska.KolorOpuszczonoMyszkaTlo1 = null;
                this.c_panelPaska.KolorOpuszczonoMyszkaTlo2 = null;
                this.c_panelPaska.KolorRamki = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(127)))), ((int)(((byte)(14)))));
                this.c_panelPaska.Location = new System.Drawing.Point(0, 0);
                this.c_panelPaska.Margin = new System.Windows.Forms.Padding(0);
                this.c_panelPaska.Name = "c_panelPaska";
                this.c_panelPaska.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Poziomy;
                this.c_panelPaska.PodswietlajDotykowo = true;
                this.c_panelPaska.Podswietlony = false;
                this.c_panelPaska.PodswietlonyKolor1 = System.Drawing.Color.Orange;
                this.c_panelPaska.PodswietlonyKolor2 = System.Drawing.Color.Orange;
                this.c_panelPaska.PodswietlonyKolorRamki = System.Drawing.Color.White;
                this.c_panelPaska.PrzezroczystoscCienia = 100;
                this.c_panelPaska.RamkaGrubosc = 3;
                this.c_panelPaska.RamkaZaokraglenie = 0;
                this.c_panelPaska.RysowanieBezGradientu = true;
                this.c_panelPaska.Size = new System.Drawing.Size(461, 18);
                this.c_panelPaska.TabIndex = 24;
                //
                // c_progressBar
                //
                this.c_progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                            | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
                this.c_progressBar.DlugoscSegmentu = 80;
                this.c_progressBar.Enabled = false;
                this.c_progressBar.KatRysowania = 0;
                this.c_progressBar.Kolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(127)))), ((int)(((byte)(14)))));
                this.c_progressBar.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(147)))), ((int)(((byte)(64)))));
                this.c_progressBar.KolorTlo = System.Drawing.Color.WhiteSmoke;
                this.c_progressBar.Location = new System.Drawing.Point(3, 3);
                this.c_progressBar.Maximum = 100;
                this.c_progressBar.Name = "c_progressBar";
                this.c_progressBar.RodzajPaska = MiviNor.ForestProgressBar.RodzajPaskaEnum.Liniowy;
                this.c_progressBar.Size = new System.Drawing.Size(455, 12);
                this.c_progressBar.SzerokoscSegmentu = 6;
                this.c_progressBar.TabIndex = 0;
                this.c_progressBar.TabStop = false;
                this.c_progressBar.Text = "forestProgressBar1";
                this.c_progressBar.Wartosc = 66;
                //
                // Presenter
                //
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.BackColor = System.Drawing.Color.Yellow;
                this.ClientSize = new System.Drawing.Size(800, 600);
                this.Controls.Add(this.forestPanel4);
                this.Controls.Add(this.forestPanel1);
                this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
                this.Name = "Presenter";
                this.Activated += new System.EventHandler(this.Presenter_Activated);
                this.Load += new System.EventHandler(this.Presenter_Load);
                this.Controls.SetChildIndex(this.forestPanel1, 0);
                this.Controls.SetChildIndex(this.forestPanel4, 0);
                this.forestPanel1.ResumeLayout(false);
                this.forestPanel2.ResumeLayout(false);
                ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.forestSplitPanel1)).EndInit();
                this.forestSplitPanel1.ResumeLayout(false);
                this.forestPanel3.ResumeLayout(false);
                this.forestPanel4.ResumeLayout(false);
                this.forestPanel5.ResumeLayout(false);
                this.c_panelPaska.ResumeLayout(false);
                this.ResumeLayout(false);
                this.PerformLayout();
        }
    }
}
