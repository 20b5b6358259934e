namespace MiviNor
{
    partial class ForestLista
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.forestPanel1 = new MiviNor.ForestPanel();
            this.c_panelScrolla = new MiviNor.ForestPanel();
            this.c_scrollBar = new MiviNor.ForestPanel();
            this.c_linia = new MiviNor.ForestPanel();
            this.c_wiersze = new MiviNor.ForestFlowPanel();
            this.c_panelDolny = new MiviNor.ForestPanel();
            this.c_poprzedniaStrona = new MiviNor.ForestButton();
            this.c_strona = new MiviNor.ForestLabel();
            this.forestLabel4 = new MiviNor.ForestLabel();
            this.c_pozycja = new MiviNor.ForestLabel();
            this.forestLabel3 = new MiviNor.ForestLabel();
            this.c_nastepnaStrona = new MiviNor.ForestButton();
            this.forestPanel1.SuspendLayout();
            this.c_panelScrolla.SuspendLayout();
            this.c_panelDolny.SuspendLayout();
            this.SuspendLayout();
            // 
            // forestPanel1
            // 
            this.forestPanel1.Aktywny = false;
            this.forestPanel1.BackColor = System.Drawing.Color.White;
            this.forestPanel1.CausesValidation = false;
            this.forestPanel1.Cien = 0;
            this.forestPanel1.CienKolor1 = System.Drawing.Color.DimGray;
            this.forestPanel1.CienKolor2 = System.Drawing.Color.DarkGray;
            this.forestPanel1.Controls.Add(this.c_panelScrolla);
            this.forestPanel1.Controls.Add(this.c_wiersze);
            this.forestPanel1.Controls.Add(this.c_panelDolny);
            this.forestPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.forestPanel1.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.forestPanel1.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.forestPanel1.KatRysowania = 0;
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
            this.forestPanel1.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.forestPanel1.PodswietlajDotykowo = true;
            this.forestPanel1.Podswietlony = false;
            this.forestPanel1.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.forestPanel1.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.forestPanel1.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.forestPanel1.PrzezroczystoscCienia = 100;
            this.forestPanel1.RamkaGrubosc = 0;
            this.forestPanel1.RamkaZaokraglenie = 0;
            this.forestPanel1.RysowanieBezGradientu = true;
            this.forestPanel1.Size = new System.Drawing.Size(400, 459);
            this.forestPanel1.TabIndex = 0;
            this.forestPanel1.Click += new System.EventHandler(this.c_wiersze_Click);
            this.forestPanel1.MouseEnter += new System.EventHandler(this.c_wiersze_MouseEnter);
            this.forestPanel1.MouseLeave += new System.EventHandler(this.c_wiersze_MouseLeave);
            // 
            // c_panelScrolla
            // 
            this.c_panelScrolla.Aktywny = false;
            this.c_panelScrolla.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.c_panelScrolla.CausesValidation = false;
            this.c_panelScrolla.Cien = 0;
            this.c_panelScrolla.CienKolor1 = System.Drawing.Color.DimGray;
            this.c_panelScrolla.CienKolor2 = System.Drawing.Color.DarkGray;
            this.c_panelScrolla.Controls.Add(this.c_scrollBar);
            this.c_panelScrolla.Controls.Add(this.c_linia);
            this.c_panelScrolla.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_panelScrolla.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_panelScrolla.KatRysowania = 90;
            this.c_panelScrolla.Kolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
            this.c_panelScrolla.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
            this.c_panelScrolla.KolorKreskowany = null;
            this.c_panelScrolla.KolorNajechanoMyszkaTlo1 = null;
            this.c_panelScrolla.KolorNajechanoMyszkaTlo2 = null;
            this.c_panelScrolla.KolorOpuszczonoMyszkaTlo1 = null;
            this.c_panelScrolla.KolorOpuszczonoMyszkaTlo2 = null;
            this.c_panelScrolla.KolorRamki = System.Drawing.Color.Black;
            this.c_panelScrolla.Location = new System.Drawing.Point(387, 0);
            this.c_panelScrolla.Margin = new System.Windows.Forms.Padding(0);
            this.c_panelScrolla.Name = "c_panelScrolla";
            this.c_panelScrolla.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_panelScrolla.PodswietlajDotykowo = true;
            this.c_panelScrolla.Podswietlony = false;
            this.c_panelScrolla.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.c_panelScrolla.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.c_panelScrolla.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.c_panelScrolla.PrzezroczystoscCienia = 100;
            this.c_panelScrolla.RamkaGrubosc = 0;
            this.c_panelScrolla.RamkaZaokraglenie = 0;
            this.c_panelScrolla.RysowanieBezGradientu = true;
            this.c_panelScrolla.Size = new System.Drawing.Size(13, 404);
            this.c_panelScrolla.TabIndex = 7;
            // 
            // c_scrollBar
            // 
            this.c_scrollBar.Aktywny = false;
            this.c_scrollBar.CausesValidation = false;
            this.c_scrollBar.Cien = 1;
            this.c_scrollBar.CienKolor1 = System.Drawing.Color.DimGray;
            this.c_scrollBar.CienKolor2 = System.Drawing.Color.DarkGray;
            this.c_scrollBar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.c_scrollBar.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_scrollBar.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_scrollBar.Enabled = false;
            this.c_scrollBar.KatRysowania = 90;
            this.c_scrollBar.Kolor1 = System.Drawing.Color.LightGray;
            this.c_scrollBar.Kolor2 = System.Drawing.Color.LightGray;
            this.c_scrollBar.KolorKreskowany = null;
            this.c_scrollBar.KolorNajechanoMyszkaTlo1 = null;
            this.c_scrollBar.KolorNajechanoMyszkaTlo2 = null;
            this.c_scrollBar.KolorOpuszczonoMyszkaTlo1 = null;
            this.c_scrollBar.KolorOpuszczonoMyszkaTlo2 = null;
            this.c_scrollBar.KolorRamki = System.Drawing.Color.Silver;
            this.c_scrollBar.Location = new System.Drawing.Point(1, 0);
            this.c_scrollBar.Margin = new System.Windows.Forms.Padding(0);
            this.c_scrollBar.Name = "c_scrollBar";
            this.c_scrollBar.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_scrollBar.PodswietlajDotykowo = true;
            this.c_scrollBar.Podswietlony = false;
            this.c_scrollBar.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.c_scrollBar.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.c_scrollBar.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.c_scrollBar.PrzezroczystoscCienia = 100;
            this.c_scrollBar.RamkaGrubosc = 0;
            this.c_scrollBar.RamkaZaokraglenie = 0;
            this.c_scrollBar.RysowanieBezGradientu = true;
            this.c_scrollBar.Size = new System.Drawing.Size(11, 15);
            this.c_scrollBar.TabIndex = 37;
            this.c_scrollBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.forestPanel2_MouseDown);
            this.c_scrollBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.forestPanel2_MouseMove);
            this.c_scrollBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.forestPanel2_MouseUp);
            // 
            // c_linia
            // 
            this.c_linia.Aktywny = false;
            this.c_linia.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.c_linia.BackColor = System.Drawing.Color.White;
            this.c_linia.CausesValidation = false;
            this.c_linia.Cien = 0;
            this.c_linia.CienKolor1 = System.Drawing.Color.DimGray;
            this.c_linia.CienKolor2 = System.Drawing.Color.DarkGray;
            this.c_linia.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_linia.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_linia.KatRysowania = 0;
            this.c_linia.Kolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(223)))), ((int)(((byte)(227)))));
            this.c_linia.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(223)))), ((int)(((byte)(227)))));
            this.c_linia.KolorKreskowany = null;
            this.c_linia.KolorNajechanoMyszkaTlo1 = null;
            this.c_linia.KolorNajechanoMyszkaTlo2 = null;
            this.c_linia.KolorOpuszczonoMyszkaTlo1 = null;
            this.c_linia.KolorOpuszczonoMyszkaTlo2 = null;
            this.c_linia.KolorRamki = System.Drawing.Color.Black;
            this.c_linia.Location = new System.Drawing.Point(0, 0);
            this.c_linia.Margin = new System.Windows.Forms.Padding(0);
            this.c_linia.Name = "c_linia";
            this.c_linia.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_linia.PodswietlajDotykowo = true;
            this.c_linia.Podswietlony = false;
            this.c_linia.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.c_linia.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.c_linia.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.c_linia.PrzezroczystoscCienia = 100;
            this.c_linia.RamkaGrubosc = 0;
            this.c_linia.RamkaZaokraglenie = 0;
            this.c_linia.RysowanieBezGradientu = true;
            this.c_linia.Size = new System.Drawing.Size(1, 404);
            this.c_linia.TabIndex = 35;
            this.c_linia.Visible = false;
            // 
            // c_wiersze
            // 
            this.c_wiersze.Aktywny = false;
            this.c_wiersze.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.c_wiersze.BackColor = System.Drawing.Color.White;
            this.c_wiersze.CausesValidation = false;
            this.c_wiersze.Cien = 0;
            this.c_wiersze.CienKolor1 = System.Drawing.Color.DimGray;
            this.c_wiersze.CienKolor2 = System.Drawing.Color.DarkGray;
            this.c_wiersze.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_wiersze.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_wiersze.KatRysowania = 0;
            this.c_wiersze.Kolor1 = System.Drawing.Color.White;
            this.c_wiersze.Kolor2 = System.Drawing.Color.White;
            this.c_wiersze.KolorKreskowany = null;
            this.c_wiersze.KolorNajechanoMyszkaTlo1 = null;
            this.c_wiersze.KolorNajechanoMyszkaTlo2 = null;
            this.c_wiersze.KolorOpuszczonoMyszkaTlo1 = null;
            this.c_wiersze.KolorOpuszczonoMyszkaTlo2 = null;
            this.c_wiersze.KolorRamki = System.Drawing.Color.Black;
            this.c_wiersze.Location = new System.Drawing.Point(0, 0);
            this.c_wiersze.Margin = new System.Windows.Forms.Padding(0);
            this.c_wiersze.Name = "c_wiersze";
            this.c_wiersze.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_wiersze.PodswietlajDotykowo = true;
            this.c_wiersze.Podswietlony = false;
            this.c_wiersze.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.c_wiersze.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.c_wiersze.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.c_wiersze.PrzezroczystoscCienia = 100;
            this.c_wiersze.RamkaGrubosc = 0;
            this.c_wiersze.RamkaZaokraglenie = 0;
            this.c_wiersze.RysowanieBezGradientu = true;
            this.c_wiersze.Size = new System.Drawing.Size(298, 404);
            this.c_wiersze.TabIndex = 0;
            this.c_wiersze.SizeChanged += new System.EventHandler(this.c_wiersze_SizeChanged);
            this.c_wiersze.Click += new System.EventHandler(this.c_wiersze_Click);
            this.c_wiersze.MouseEnter += new System.EventHandler(this.c_wiersze_MouseEnter);
            this.c_wiersze.MouseLeave += new System.EventHandler(this.c_wiersze_MouseLeave);
            // 
            // c_panelDolny
            // 
            this.c_panelDolny.Aktywny = false;
            this.c_panelDolny.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.c_panelDolny.BackColor = System.Drawing.Color.White;
            this.c_panelDolny.CausesValidation = false;
            this.c_panelDolny.Cien = 0;
            this.c_panelDolny.CienKolor1 = System.Drawing.Color.DimGray;
            this.c_panelDolny.CienKolor2 = System.Drawing.Color.DarkGray;
            this.c_panelDolny.Controls.Add(this.c_poprzedniaStrona);
            this.c_panelDolny.Controls.Add(this.c_strona);
            this.c_panelDolny.Controls.Add(this.forestLabel4);
            this.c_panelDolny.Controls.Add(this.c_pozycja);
            this.c_panelDolny.Controls.Add(this.forestLabel3);
            this.c_panelDolny.Controls.Add(this.c_nastepnaStrona);
            this.c_panelDolny.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_panelDolny.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_panelDolny.KatRysowania = 0;
            this.c_panelDolny.Kolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
            this.c_panelDolny.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
            this.c_panelDolny.KolorKreskowany = null;
            this.c_panelDolny.KolorNajechanoMyszkaTlo1 = null;
            this.c_panelDolny.KolorNajechanoMyszkaTlo2 = null;
            this.c_panelDolny.KolorOpuszczonoMyszkaTlo1 = null;
            this.c_panelDolny.KolorOpuszczonoMyszkaTlo2 = null;
            this.c_panelDolny.KolorRamki = System.Drawing.Color.Black;
            this.c_panelDolny.Location = new System.Drawing.Point(0, 404);
            this.c_panelDolny.Margin = new System.Windows.Forms.Padding(0);
            this.c_panelDolny.Name = "c_panelDolny";
            this.c_panelDolny.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_panelDolny.PodswietlajDotykowo = true;
            this.c_panelDolny.Podswietlony = false;
            this.c_panelDolny.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.c_panelDolny.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.c_panelDolny.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.c_panelDolny.PrzezroczystoscCienia = 100;
            this.c_panelDolny.RamkaGrubosc = 0;
            this.c_panelDolny.RamkaZaokraglenie = 0;
            this.c_panelDolny.RysowanieBezGradientu = true;
            this.c_panelDolny.Size = new System.Drawing.Size(400, 55);
            this.c_panelDolny.TabIndex = 5;
            this.c_panelDolny.Click += new System.EventHandler(this.c_wiersze_Click);
            // 
            // c_poprzedniaStrona
            // 
            this.c_poprzedniaStrona.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
            this.c_poprzedniaStrona.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
            this.c_poprzedniaStrona.Aktywny = true;
            this.c_poprzedniaStrona.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.c_poprzedniaStrona.BackColor = System.Drawing.Color.Transparent;
            this.c_poprzedniaStrona.Caption = "Przycisk -  ";
            this.c_poprzedniaStrona.CausesValidation = false;
            this.c_poprzedniaStrona.Cien = 1;
            this.c_poprzedniaStrona.CienKolor1 = System.Drawing.Color.Black;
            this.c_poprzedniaStrona.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.c_poprzedniaStrona.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.c_poprzedniaStrona.KatRysowania = 270;
            this.c_poprzedniaStrona.KliknietyKolorFont = System.Drawing.Color.White;
            this.c_poprzedniaStrona.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(141)))), ((int)(((byte)(141)))));
            this.c_poprzedniaStrona.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(141)))), ((int)(((byte)(141)))));
            this.c_poprzedniaStrona.KolorFont = System.Drawing.Color.Black;
            this.c_poprzedniaStrona.KolorRamki = System.Drawing.Color.Black;
            this.c_poprzedniaStrona.KolorSkrotu = System.Drawing.Color.White;
            this.c_poprzedniaStrona.KolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(225)))), ((int)(((byte)(230)))));
            this.c_poprzedniaStrona.KolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(225)))), ((int)(((byte)(230)))));
            this.c_poprzedniaStrona.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
            this.c_poprzedniaStrona.Location = new System.Drawing.Point(190, 11);
            this.c_poprzedniaStrona.Margin = new System.Windows.Forms.Padding(0);
            this.c_poprzedniaStrona.Multiline = false;
            this.c_poprzedniaStrona.NadpiszCzcionke = false;
            this.c_poprzedniaStrona.Name = "c_poprzedniaStrona";
            this.c_poprzedniaStrona.NowaLokalizacjaSkrotu = null;
            this.c_poprzedniaStrona.OffsetZdjecia = new System.Drawing.Point(0, 0);
            this.c_poprzedniaStrona.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_poprzedniaStrona.PodswietlonyKolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(161)))), ((int)(((byte)(161)))));
            this.c_poprzedniaStrona.PodswietlonyKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(161)))), ((int)(((byte)(161)))));
            this.c_poprzedniaStrona.PokazujPrzyciskZwiekszony = false;
            this.c_poprzedniaStrona.PosiadaFocus = true;
            this.c_poprzedniaStrona.PowiekszajFontPoKliknieciu = true;
            this.c_poprzedniaStrona.PowiekszajPrzyciskPoKliknieciu = false;
            this.c_poprzedniaStrona.RamkaGrubosc = 0;
            this.c_poprzedniaStrona.RozmiarZdjecia = new System.Drawing.Size(19, 11);
            this.c_poprzedniaStrona.Size = new System.Drawing.Size(90, 35);
            this.c_poprzedniaStrona.SkalujZdjecie = true;
            this.c_poprzedniaStrona.Skrot = "";
            this.c_poprzedniaStrona.StanPrzycisku = MiviNor.ForestButton.StanPrzyciskuEnum.Zwykly;
            this.c_poprzedniaStrona.TabIndex = 5;
            this.c_poprzedniaStrona.TabStop = false;
            this.c_poprzedniaStrona.Text = " ";
            this.c_poprzedniaStrona.WymuszajOdswiezanie = true;
            this.c_poprzedniaStrona.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
            this.c_poprzedniaStrona.WyswietlajTylkoZdjecieZamiastTekstu = false;
            this.c_poprzedniaStrona.Zainicjowana = false;
            this.c_poprzedniaStrona.ZaznaczonyKolorFont = System.Drawing.Color.Black;
            this.c_poprzedniaStrona.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(198)))), ((int)(((byte)(198)))), ((int)(((byte)(198)))));
            this.c_poprzedniaStrona.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(198)))), ((int)(((byte)(198)))), ((int)(((byte)(198)))));
            this.c_poprzedniaStrona.Zdjecie = global::MiviNor.Properties.Resources.ForestListaStrzalkaWGore;
            this.c_poprzedniaStrona.ZdjecieNajazd = null;
            this.c_poprzedniaStrona.Click += new System.EventHandler(this.c_poprzedniaStrona_Click_1);
            this.c_poprzedniaStrona.MouseDown += new System.Windows.Forms.MouseEventHandler(this.c_poprzedniaStrona_MouseDown);
            // 
            // c_strona
            // 
            this.c_strona.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.c_strona.BackColor = System.Drawing.Color.Transparent;
            this.c_strona.Enabled = false;
            this.c_strona.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.c_strona.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
            this.c_strona.Location = new System.Drawing.Point(66, 32);
            this.c_strona.MaskujTekst = false;
            this.c_strona.MaxLinii = 10;
            this.c_strona.Multiline = false;
            this.c_strona.Name = "c_strona";
            this.c_strona.Opaque = true;
            this.c_strona.Podswietlona = false;
            this.c_strona.RysujOdbicie = false;
            this.c_strona.Size = new System.Drawing.Size(69, 14);
            this.c_strona.SkalujFont = false;
            this.c_strona.TabIndex = 10;
            this.c_strona.TekstKolor = System.Drawing.Color.Black;
            this.c_strona.TekstZaznaczonyKolor = System.Drawing.Color.White;
            this.c_strona.Text = "3333/3333";
            this.c_strona.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.c_strona.Zaznaczona = false;
            this.c_strona.ZnakMaski = '•';
            // 
            // forestLabel4
            // 
            this.forestLabel4.BackColor = System.Drawing.Color.Transparent;
            this.forestLabel4.Enabled = false;
            this.forestLabel4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.forestLabel4.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
            this.forestLabel4.Location = new System.Drawing.Point(10, 32);
            this.forestLabel4.MaskujTekst = false;
            this.forestLabel4.MaxLinii = 10;
            this.forestLabel4.Multiline = false;
            this.forestLabel4.Name = "forestLabel4";
            this.forestLabel4.Opaque = true;
            this.forestLabel4.Podswietlona = false;
            this.forestLabel4.RysujOdbicie = false;
            this.forestLabel4.Size = new System.Drawing.Size(63, 14);
            this.forestLabel4.SkalujFont = false;
            this.forestLabel4.TabIndex = 9;
            this.forestLabel4.TekstKolor = System.Drawing.Color.Black;
            this.forestLabel4.TekstZaznaczonyKolor = System.Drawing.Color.White;
            this.forestLabel4.Text = "Strona:";
            this.forestLabel4.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.forestLabel4.Zaznaczona = false;
            this.forestLabel4.ZnakMaski = '•';
            // 
            // c_pozycja
            // 
            this.c_pozycja.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.c_pozycja.BackColor = System.Drawing.Color.Transparent;
            this.c_pozycja.Enabled = false;
            this.c_pozycja.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.c_pozycja.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
            this.c_pozycja.Location = new System.Drawing.Point(66, 16);
            this.c_pozycja.MaskujTekst = false;
            this.c_pozycja.MaxLinii = 10;
            this.c_pozycja.Multiline = false;
            this.c_pozycja.Name = "c_pozycja";
            this.c_pozycja.Opaque = true;
            this.c_pozycja.Podswietlona = false;
            this.c_pozycja.RysujOdbicie = false;
            this.c_pozycja.Size = new System.Drawing.Size(69, 14);
            this.c_pozycja.SkalujFont = false;
            this.c_pozycja.TabIndex = 8;
            this.c_pozycja.TekstKolor = System.Drawing.Color.Black;
            this.c_pozycja.TekstZaznaczonyKolor = System.Drawing.Color.White;
            this.c_pozycja.Text = "22222 / 22222";
            this.c_pozycja.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.c_pozycja.Zaznaczona = false;
            this.c_pozycja.ZnakMaski = '•';
            // 
            // forestLabel3
            // 
            this.forestLabel3.BackColor = System.Drawing.Color.Transparent;
            this.forestLabel3.Enabled = false;
            this.forestLabel3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.forestLabel3.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
            this.forestLabel3.Location = new System.Drawing.Point(10, 16);
            this.forestLabel3.MaskujTekst = false;
            this.forestLabel3.MaxLinii = 10;
            this.forestLabel3.Multiline = false;
            this.forestLabel3.Name = "forestLabel3";
            this.forestLabel3.Opaque = true;
            this.forestLabel3.Podswietlona = false;
            this.forestLabel3.RysujOdbicie = false;
            this.forestLabel3.Size = new System.Drawing.Size(63, 14);
            this.forestLabel3.SkalujFont = false;
            this.forestLabel3.TabIndex = 7;
            this.forestLabel3.TekstKolor = System.Drawing.Color.Black;
            this.forestLabel3.TekstZaznaczonyKolor = System.Drawing.Color.White;
            this.forestLabel3.Text = "Wiersz:";
            this.forestLabel3.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.forestLabel3.Zaznaczona = false;
            this.forestLabel3.ZnakMaski = '•';
            // 
            // c_nastepnaStrona
            // 
            this.c_nastepnaStrona.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
            this.c_nastepnaStrona.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
            this.c_nastepnaStrona.Aktywny = true;
            this.c_nastepnaStrona.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.c_nastepnaStrona.BackColor = System.Drawing.Color.Transparent;
            this.c_nastepnaStrona.Caption = "Przycisk -  ";
            this.c_nastepnaStrona.CausesValidation = false;
            this.c_nastepnaStrona.Cien = 1;
            this.c_nastepnaStrona.CienKolor1 = System.Drawing.Color.Black;
            this.c_nastepnaStrona.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.c_nastepnaStrona.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.c_nastepnaStrona.KatRysowania = 270;
            this.c_nastepnaStrona.KliknietyKolorFont = System.Drawing.Color.White;
            this.c_nastepnaStrona.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(141)))), ((int)(((byte)(141)))));
            this.c_nastepnaStrona.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(141)))), ((int)(((byte)(141)))));
            this.c_nastepnaStrona.KolorFont = System.Drawing.Color.Black;
            this.c_nastepnaStrona.KolorRamki = System.Drawing.Color.Black;
            this.c_nastepnaStrona.KolorSkrotu = System.Drawing.Color.White;
            this.c_nastepnaStrona.KolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(225)))), ((int)(((byte)(230)))));
            this.c_nastepnaStrona.KolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(225)))), ((int)(((byte)(230)))));
            this.c_nastepnaStrona.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
            this.c_nastepnaStrona.Location = new System.Drawing.Point(296, 11);
            this.c_nastepnaStrona.Margin = new System.Windows.Forms.Padding(0);
            this.c_nastepnaStrona.Multiline = false;
            this.c_nastepnaStrona.NadpiszCzcionke = false;
            this.c_nastepnaStrona.Name = "c_nastepnaStrona";
            this.c_nastepnaStrona.NowaLokalizacjaSkrotu = null;
            this.c_nastepnaStrona.OffsetZdjecia = new System.Drawing.Point(0, 0);
            this.c_nastepnaStrona.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_nastepnaStrona.PodswietlonyKolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(161)))), ((int)(((byte)(161)))));
            this.c_nastepnaStrona.PodswietlonyKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(161)))), ((int)(((byte)(161)))));
            this.c_nastepnaStrona.PokazujPrzyciskZwiekszony = false;
            this.c_nastepnaStrona.PosiadaFocus = true;
            this.c_nastepnaStrona.PowiekszajFontPoKliknieciu = true;
            this.c_nastepnaStrona.PowiekszajPrzyciskPoKliknieciu = false;
            this.c_nastepnaStrona.RamkaGrubosc = 0;
            this.c_nastepnaStrona.RozmiarZdjecia = new System.Drawing.Size(19, 11);
            this.c_nastepnaStrona.Size = new System.Drawing.Size(90, 35);
            this.c_nastepnaStrona.SkalujZdjecie = true;
            this.c_nastepnaStrona.Skrot = "";
            this.c_nastepnaStrona.StanPrzycisku = MiviNor.ForestButton.StanPrzyciskuEnum.Zwykly;
            this.c_nastepnaStrona.TabIndex = 6;
            this.c_nastepnaStrona.TabStop = false;
            this.c_nastepnaStrona.Text = " ";
            this.c_nastepnaStrona.WymuszajOdswiezanie = true;
            this.c_nastepnaStrona.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
            this.c_nastepnaStrona.WyswietlajTylkoZdjecieZamiastTekstu = false;
            this.c_nastepnaStrona.Zainicjowana = false;
            this.c_nastepnaStrona.ZaznaczonyKolorFont = System.Drawing.Color.Black;
            this.c_nastepnaStrona.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(198)))), ((int)(((byte)(198)))), ((int)(((byte)(198)))));
            this.c_nastepnaStrona.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(198)))), ((int)(((byte)(198)))), ((int)(((byte)(198)))));
            this.c_nastepnaStrona.Zdjecie = global::MiviNor.Properties.Resources.ForestListaStrzalkaWDol;
            this.c_nastepnaStrona.ZdjecieNajazd = null;
            this.c_nastepnaStrona.Click += new System.EventHandler(this.c_nastepnaStrona_Click_1);
            this.c_nastepnaStrona.MouseDown += new System.Windows.Forms.MouseEventHandler(this.c_nastepnaStrona_MouseDown);
            // 
            // ForestLista
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.forestPanel1);
            this.DoubleBuffered = true;
            this.Name = "ForestLista";
            this.Size = new System.Drawing.Size(400, 459);
            this.forestPanel1.ResumeLayout(false);
            this.c_panelScrolla.ResumeLayout(false);
            this.c_panelDolny.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ForestPanel forestPanel1;
        private ForestFlowPanel c_wiersze;
        private ForestPanel c_panelDolny;
        private ForestLabel c_pozycja;
        private ForestLabel forestLabel3;
        private ForestButton c_nastepnaStrona;
        private ForestButton c_poprzedniaStrona;
        private ForestLabel c_strona;
        private ForestLabel forestLabel4;
        private ForestPanel c_panelScrolla;
        private ForestPanel c_linia;
        private ForestPanel c_scrollBar;
    }
}
