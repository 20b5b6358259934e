namespace Forest
{
	partial class FormaTestowa
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.button1 = new System.Windows.Forms.Button();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.c_opis = new MiviNor.ForestTextBox();
			this.forestButton5 = new MiviNor.ForestButton();
			this.xxx = new MiviNor.ForestTextBoxMulti();
			this.forestLabel2 = new MiviNor.ForestLabel();
			this.forestTextBox1 = new MiviNor.ForestTextBox();
			this.forestButton1 = new MiviNor.ForestButton();
			this.forestPanel5 = new MiviNor.ForestPanel();
			this.forestQuickBar1 = new MiviNor.ForestQuickBar();
			this.forestPanel2 = new MiviNor.ForestPanel();
			this.forestButton4 = new MiviNor.ForestButton();
			this.forestPanel3 = new MiviNor.ForestPanel();
			this.forestPanel4 = new MiviNor.ForestPanel();
			this.forestButton3 = new MiviNor.ForestButton();
			this.forestButton2 = new MiviNor.ForestButton();
			this.forestPanel1 = new MiviNor.ForestPanel();
			this.forestLabel1 = new MiviNor.ForestLabel();
			this.button2 = new System.Windows.Forms.Button();
			this.c_uprawnienie = new MiviNor.ForestLabel();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.forestPanel5.SuspendLayout();
			this.forestPanel2.SuspendLayout();
			this.forestPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(82, 109);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(90, 54);
			this.button1.TabIndex = 50;
			this.button1.Text = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = global::Forest.Properties.Resources.dokument_paragon;
			this.pictureBox2.Location = new System.Drawing.Point(380, 45);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(100, 50);
			this.pictureBox2.TabIndex = 49;
			this.pictureBox2.TabStop = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::Forest.Properties.Resources.Untitled;
			this.pictureBox1.Location = new System.Drawing.Point(127, 536);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(561, 22);
			this.pictureBox1.TabIndex = 2;
			this.pictureBox1.TabStop = false;
			// 
			// c_opis
			// 
			this.c_opis.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.c_opis.AutoSize = true;
			this.c_opis.BackColor = System.Drawing.Color.Transparent;
			this.c_opis.Caption = "";
			this.c_opis.CausesValidation = false;
			this.c_opis.Enabled = false;
			this.c_opis.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.c_opis.KaretkaKolor = System.Drawing.Color.Black;
			this.c_opis.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
			this.c_opis.Location = new System.Drawing.Point(281, 293);
			this.c_opis.MaksymalnieZnakow = -1;
			this.c_opis.Margin = new System.Windows.Forms.Padding(0);
			this.c_opis.MaskujTekst = false;
			this.c_opis.Name = "c_opis";
			this.c_opis.PosiadaFocus = true;
			this.c_opis.Size = new System.Drawing.Size(310, 30);
			this.c_opis.Stan = MiviNor.ForestTextBox.StanEnum.Brak;
			this.c_opis.TabIndex = 48;
			this.c_opis.TabStop = false;
			this.c_opis.Text = "forestTextBox1ggg";
			this.c_opis.WyrownanieTekstu = default(MiviNor.ForestLabel.WyrownanieTekstuEnum);
			this.c_opis.Zainicjowana = false;
			this.c_opis.ZnakMaski = '*';
			// 
			// forestButton5
			// 
			this.forestButton5.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
			this.forestButton5.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
			this.forestButton5.Aktywny = true;
			this.forestButton5.BackColor = System.Drawing.Color.Transparent;
			this.forestButton5.Caption = "Przycisk - forestButton5";
			this.forestButton5.CausesValidation = false;
			this.forestButton5.Cien = 0;
			this.forestButton5.CienKolor1 = System.Drawing.Color.Black;
			this.forestButton5.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.forestButton5.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.forestButton5.KatRysowania = 0;
			this.forestButton5.KliknietyKolorFont = System.Drawing.Color.White;
			this.forestButton5.KliknietyKolorTla1 = System.Drawing.Color.SandyBrown;
			this.forestButton5.KliknietyKolorTla2 = System.Drawing.Color.DarkOrange;
			this.forestButton5.KolorFont = System.Drawing.Color.Black;
			this.forestButton5.KolorRamki = System.Drawing.Color.Black;
			this.forestButton5.KolorSkrotu = System.Drawing.Color.White;
			this.forestButton5.KolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(5)))), ((int)(((byte)(255)))), ((int)(((byte)(251)))));
			this.forestButton5.KolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(53)))), ((int)(((byte)(150)))));
			this.forestButton5.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
			this.forestButton5.Location = new System.Drawing.Point(762, 193);
			this.forestButton5.Margin = new System.Windows.Forms.Padding(0);
			this.forestButton5.Multiline = false;
			this.forestButton5.Name = "forestButton5";
			this.forestButton5.NowaLokalizacjaSkrotu = null;
			this.forestButton5.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
			this.forestButton5.PokazujPrzyciskZwiekszony = false;
			this.forestButton5.PosiadaFocus = true;
			this.forestButton5.PowiekszajFontPoKliknieciu = false;
			this.forestButton5.PowiekszajPrzyciskPoKliknieciu = false;
			this.forestButton5.RamkaGrubosc = 2;
			this.forestButton5.RozmiarZdjecia = new System.Drawing.Size(25, 14);
			this.forestButton5.Size = new System.Drawing.Size(161, 73);
			this.forestButton5.SkalujZdjecie = true;
			this.forestButton5.Skrot = "";
			this.forestButton5.StanPrzycisku = default(MiviNor.ForestButton.StanPrzyciskuEnum);
			this.forestButton5.TabIndex = 9;
			this.forestButton5.TabStop = false;
			this.forestButton5.Text = "forestButton5";
			this.forestButton5.WymuszajOdswiezanie = true;
			this.forestButton5.WyrownanieTekstu = default(MiviNor.ForestLabel.WyrownanieTekstuEnum);
			this.forestButton5.WyswietlajTylkoZdjecieZamiastTekstu = false;
			this.forestButton5.Zainicjowana = false;
			this.forestButton5.ZaznaczonyKolorFont = System.Drawing.Color.White;
			this.forestButton5.ZaznaczonyKolorTla1 = System.Drawing.Color.Orange;
			this.forestButton5.ZaznaczonyKolorTla2 = System.Drawing.Color.Wheat;
			this.forestButton5.Zdjecie = null;
			this.forestButton5.ZdjecieNajazd = null;
			this.forestButton5.Click += new System.EventHandler(this.forestButton5_Click);
			// 
			// xxx
			// 
			this.xxx.BackColor = System.Drawing.Color.Transparent;
			this.xxx.Caption = "";
			this.xxx.CausesValidation = false;
			this.xxx.Enabled = false;
			this.xxx.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.xxx.KaretkaKolor = System.Drawing.Color.Black;
			this.xxx.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
			this.xxx.Location = new System.Drawing.Point(507, 23);
			this.xxx.MaksymalnieZnakow = -1;
			this.xxx.Margin = new System.Windows.Forms.Padding(0);
			this.xxx.MaskujTekst = false;
			this.xxx.MaxLinii = 10;
			this.xxx.MozliwePoprawianie = false;
			this.xxx.Multiline = true;
			this.xxx.Name = "xxx";
			this.xxx.Opaque = true;
			this.xxx.Podswietlona = false;
			this.xxx.PosiadaFocus = true;
			this.xxx.RysujOdbicie = false;
			this.xxx.Size = new System.Drawing.Size(216, 26);
			this.xxx.Stan = MiviNor.ForestTextBoxMulti.StanEnum.Brak;
			this.xxx.TabIndex = 8;
			this.xxx.TabStop = false;
			this.xxx.TekstKolor = System.Drawing.Color.Black;
			this.xxx.TekstZaznaczonyKolor = System.Drawing.Color.White;
			this.xxx.WyrownanieTekstu = default(MiviNor.ForestTextBoxMulti.WyrownanieTekstuEnum);
			this.xxx.Zainicjowana = false;
			this.xxx.Zaznaczona = false;
			this.xxx.ZnakMaski = '*';
			// 
			// forestLabel2
			// 
			this.forestLabel2.BackColor = System.Drawing.Color.Transparent;
			this.forestLabel2.Enabled = false;
			this.forestLabel2.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
			this.forestLabel2.Location = new System.Drawing.Point(79, 82);
			this.forestLabel2.MaskujTekst = false;
			this.forestLabel2.MaxLinii = 10;
			this.forestLabel2.Multiline = true;
			this.forestLabel2.Name = "forestLabel2";
			this.forestLabel2.Opaque = true;
			this.forestLabel2.Podswietlona = false;
			this.forestLabel2.RysujOdbicie = false;
			this.forestLabel2.Size = new System.Drawing.Size(332, 13);
			this.forestLabel2.TabIndex = 7;
			this.forestLabel2.TekstKolor = System.Drawing.Color.Black;
			this.forestLabel2.TekstZaznaczonyKolor = System.Drawing.Color.White;
			this.forestLabel2.Text = "forestLabel2 2323 2323 23 23 23 32 23 23 23 323 323";
			this.forestLabel2.WyrownanieTekstu = default(MiviNor.ForestLabel.WyrownanieTekstuEnum);
			this.forestLabel2.Zaznaczona = false;
			this.forestLabel2.ZnakMaski = '•';
			// 
			// forestTextBox1
			// 
			this.forestTextBox1.AutoSize = true;
			this.forestTextBox1.BackColor = System.Drawing.Color.Transparent;
			this.forestTextBox1.Caption = "";
			this.forestTextBox1.CausesValidation = false;
			this.forestTextBox1.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.forestTextBox1.KaretkaKolor = System.Drawing.Color.Black;
			this.forestTextBox1.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
			this.forestTextBox1.Location = new System.Drawing.Point(507, 137);
			this.forestTextBox1.MaksymalnieZnakow = -1;
			this.forestTextBox1.Margin = new System.Windows.Forms.Padding(0);
			this.forestTextBox1.MaskujTekst = false;
			this.forestTextBox1.Name = "forestTextBox1";
			this.forestTextBox1.PosiadaFocus = true;
			this.forestTextBox1.Size = new System.Drawing.Size(152, 26);
			this.forestTextBox1.Stan = MiviNor.ForestTextBox.StanEnum.Brak;
			this.forestTextBox1.TabIndex = 6;
			this.forestTextBox1.TabStop = false;
			this.forestTextBox1.Text = "forestTextBox1";
			this.forestTextBox1.WyrownanieTekstu = default(MiviNor.ForestLabel.WyrownanieTekstuEnum);
			this.forestTextBox1.Zainicjowana = false;
			this.forestTextBox1.ZnakMaski = '*';
			// 
			// forestButton1
			// 
			this.forestButton1.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
			this.forestButton1.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
			this.forestButton1.Aktywny = true;
			this.forestButton1.BackColor = System.Drawing.Color.Transparent;
			this.forestButton1.Caption = "Przycisk - forestButton1";
			this.forestButton1.CausesValidation = false;
			this.forestButton1.Cien = 0;
			this.forestButton1.CienKolor1 = System.Drawing.Color.Black;
			this.forestButton1.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.forestButton1.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.forestButton1.KatRysowania = 0;
			this.forestButton1.KliknietyKolorFont = System.Drawing.Color.White;
			this.forestButton1.KliknietyKolorTla1 = System.Drawing.Color.SandyBrown;
			this.forestButton1.KliknietyKolorTla2 = System.Drawing.Color.DarkOrange;
			this.forestButton1.KolorFont = System.Drawing.Color.Black;
			this.forestButton1.KolorRamki = System.Drawing.Color.Black;
			this.forestButton1.KolorSkrotu = System.Drawing.Color.White;
			this.forestButton1.KolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(5)))), ((int)(((byte)(255)))), ((int)(((byte)(251)))));
			this.forestButton1.KolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(53)))), ((int)(((byte)(150)))));
			this.forestButton1.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
			this.forestButton1.Location = new System.Drawing.Point(733, 109);
			this.forestButton1.Margin = new System.Windows.Forms.Padding(0);
			this.forestButton1.Multiline = false;
			this.forestButton1.Name = "forestButton1";
			this.forestButton1.NowaLokalizacjaSkrotu = null;
			this.forestButton1.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
			this.forestButton1.PokazujPrzyciskZwiekszony = false;
			this.forestButton1.PosiadaFocus = true;
			this.forestButton1.PowiekszajFontPoKliknieciu = false;
			this.forestButton1.PowiekszajPrzyciskPoKliknieciu = false;
			this.forestButton1.RamkaGrubosc = 2;
			this.forestButton1.RozmiarZdjecia = new System.Drawing.Size(25, 14);
			this.forestButton1.Size = new System.Drawing.Size(161, 73);
			this.forestButton1.SkalujZdjecie = true;
			this.forestButton1.Skrot = "";
			this.forestButton1.StanPrzycisku = default(MiviNor.ForestButton.StanPrzyciskuEnum);
			this.forestButton1.TabIndex = 1;
			this.forestButton1.TabStop = false;
			this.forestButton1.Text = "forestButton1";
			this.forestButton1.WymuszajOdswiezanie = true;
			this.forestButton1.WyrownanieTekstu = default(MiviNor.ForestLabel.WyrownanieTekstuEnum);
			this.forestButton1.WyswietlajTylkoZdjecieZamiastTekstu = false;
			this.forestButton1.Zainicjowana = false;
			this.forestButton1.ZaznaczonyKolorFont = System.Drawing.Color.White;
			this.forestButton1.ZaznaczonyKolorTla1 = System.Drawing.Color.Orange;
			this.forestButton1.ZaznaczonyKolorTla2 = System.Drawing.Color.Wheat;
			this.forestButton1.Zdjecie = null;
			this.forestButton1.ZdjecieNajazd = null;
			this.forestButton1.Click += new System.EventHandler(this.forestButton1_Click);
			// 
			// forestPanel5
			// 
			this.forestPanel5.Aktywny = false;
			this.forestPanel5.CausesValidation = false;
			this.forestPanel5.Cien = 0;
			this.forestPanel5.CienKolor1 = System.Drawing.Color.Black;
			this.forestPanel5.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.forestPanel5.Controls.Add(this.forestQuickBar1);
			this.forestPanel5.DotykObrazKlawiatury = default(MiviNor.ForestPanel.ObrazKlawiaturyEnum);
			this.forestPanel5.DotykPogrubienieRamkiPoKliknieciu = -1;
			this.forestPanel5.KatRysowania = 45;
			this.forestPanel5.Kolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(5)))), ((int)(((byte)(255)))), ((int)(((byte)(251)))));
			this.forestPanel5.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(53)))), ((int)(((byte)(150)))));
			this.forestPanel5.KolorKreskowany = null;
			this.forestPanel5.KolorNajechanoMyszkaTlo1 = null;
			this.forestPanel5.KolorNajechanoMyszkaTlo2 = null;
			this.forestPanel5.KolorOpuszczonoMyszkaTlo1 = null;
			this.forestPanel5.KolorOpuszczonoMyszkaTlo2 = null;
			this.forestPanel5.KolorRamki = System.Drawing.Color.Black;
			this.forestPanel5.Location = new System.Drawing.Point(380, 391);
			this.forestPanel5.Margin = new System.Windows.Forms.Padding(0);
			this.forestPanel5.Name = "forestPanel5";
			this.forestPanel5.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
			this.forestPanel5.Podswietlony = false;
			this.forestPanel5.PodswietlonyKolor1 = System.Drawing.Color.Orange;
			this.forestPanel5.PodswietlonyKolor2 = System.Drawing.Color.Orange;
			this.forestPanel5.PodswietlonyKolorRamki = System.Drawing.Color.White;
			this.forestPanel5.PrzezroczystoscCienia = 100;
			this.forestPanel5.RamkaGrubosc = 0;
			this.forestPanel5.RamkaZaokraglenie = 0;
			this.forestPanel5.RysowanieBezGradientu = false;
			this.forestPanel5.Size = new System.Drawing.Size(419, 337);
			this.forestPanel5.TabIndex = 5;
			// 
			// forestQuickBar1
			// 
			this.forestQuickBar1.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
			this.forestQuickBar1.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
			this.forestQuickBar1.Czcionka = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.forestQuickBar1.DodawanieElementow = MiviNor.ForestQuickBar.DodawanieElementowEnum.OdLewej;
			this.forestQuickBar1.KolorFontElementu = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.forestQuickBar1.KolorRamkiElemenu = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.forestQuickBar1.KolorTlaElementuAktywny = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.forestQuickBar1.KolorTlaElementuKliknietego = System.Drawing.Color.Green;
			this.forestQuickBar1.KolorTlaElementuNieaktywny = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.forestQuickBar1.Location = new System.Drawing.Point(-68, 154);
			this.forestQuickBar1.Multiline = false;
			this.forestQuickBar1.Name = "forestQuickBar1";
			this.forestQuickBar1.RozmiarZdjecia = new System.Drawing.Size(-1, -1);
			this.forestQuickBar1.Size = new System.Drawing.Size(347, 56);
			this.forestQuickBar1.SzerokoscPreferowana = 50;
			this.forestQuickBar1.TabIndex = 3;
			this.forestQuickBar1.WyrownanieTekstu = default(MiviNor.ForestLabel.WyrownanieTekstuEnum);
			// 
			// forestPanel2
			// 
			this.forestPanel2.Aktywny = false;
			this.forestPanel2.CausesValidation = false;
			this.forestPanel2.Cien = 0;
			this.forestPanel2.CienKolor1 = System.Drawing.Color.Black;
			this.forestPanel2.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.forestPanel2.Controls.Add(this.forestButton4);
			this.forestPanel2.Controls.Add(this.forestPanel3);
			this.forestPanel2.Controls.Add(this.forestPanel4);
			this.forestPanel2.Controls.Add(this.forestButton3);
			this.forestPanel2.Controls.Add(this.forestButton2);
			this.forestPanel2.DotykObrazKlawiatury = default(MiviNor.ForestPanel.ObrazKlawiaturyEnum);
			this.forestPanel2.DotykPogrubienieRamkiPoKliknieciu = -1;
			this.forestPanel2.KatRysowania = 90;
			this.forestPanel2.Kolor1 = System.Drawing.Color.White;
			this.forestPanel2.Kolor2 = System.Drawing.Color.White;
			this.forestPanel2.KolorKreskowany = null;
			this.forestPanel2.KolorNajechanoMyszkaTlo1 = null;
			this.forestPanel2.KolorNajechanoMyszkaTlo2 = null;
			this.forestPanel2.KolorOpuszczonoMyszkaTlo1 = null;
			this.forestPanel2.KolorOpuszczonoMyszkaTlo2 = null;
			this.forestPanel2.KolorRamki = System.Drawing.Color.Black;
			this.forestPanel2.Location = new System.Drawing.Point(71, 206);
			this.forestPanel2.Margin = new System.Windows.Forms.Padding(0);
			this.forestPanel2.Name = "forestPanel2";
			this.forestPanel2.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
			this.forestPanel2.Podswietlony = false;
			this.forestPanel2.PodswietlonyKolor1 = System.Drawing.Color.Orange;
			this.forestPanel2.PodswietlonyKolor2 = System.Drawing.Color.Orange;
			this.forestPanel2.PodswietlonyKolorRamki = System.Drawing.Color.White;
			this.forestPanel2.PrzezroczystoscCienia = 100;
			this.forestPanel2.RamkaGrubosc = 0;
			this.forestPanel2.RamkaZaokraglenie = 0;
			this.forestPanel2.RysowanieBezGradientu = false;
			this.forestPanel2.Size = new System.Drawing.Size(662, 258);
			this.forestPanel2.TabIndex = 4;
			// 
			// forestButton4
			// 
			this.forestButton4.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
			this.forestButton4.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(1, 1);
			this.forestButton4.Aktywny = true;
			this.forestButton4.BackColor = System.Drawing.Color.Transparent;
			this.forestButton4.Caption = "Przycisk - fore";
			this.forestButton4.CausesValidation = false;
			this.forestButton4.Cien = 0;
			this.forestButton4.CienKolor1 = System.Drawing.Color.Black;
			this.forestButton4.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.forestButton4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.forestButton4.KatRysowania = 0;
			this.forestButton4.KliknietyKolorFont = System.Drawing.Color.White;
			this.forestButton4.KliknietyKolorTla1 = System.Drawing.Color.SandyBrown;
			this.forestButton4.KliknietyKolorTla2 = System.Drawing.Color.DarkOrange;
			this.forestButton4.KolorFont = System.Drawing.Color.Black;
			this.forestButton4.KolorRamki = System.Drawing.Color.Black;
			this.forestButton4.KolorSkrotu = System.Drawing.Color.White;
			this.forestButton4.KolorTla1 = System.Drawing.Color.Silver;
			this.forestButton4.KolorTla2 = System.Drawing.Color.Silver;
			this.forestButton4.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
			this.forestButton4.Location = new System.Drawing.Point(38, 156);
			this.forestButton4.Margin = new System.Windows.Forms.Padding(0);
			this.forestButton4.Multiline = true;
			this.forestButton4.Name = "forestButton4";
			this.forestButton4.NowaLokalizacjaSkrotu = null;
			this.forestButton4.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
			this.forestButton4.PokazujPrzyciskZwiekszony = false;
			this.forestButton4.PosiadaFocus = true;
			this.forestButton4.PowiekszajFontPoKliknieciu = false;
			this.forestButton4.PowiekszajPrzyciskPoKliknieciu = false;
			this.forestButton4.RamkaGrubosc = 2;
			this.forestButton4.RozmiarZdjecia = new System.Drawing.Size(30, 30);
			this.forestButton4.Size = new System.Drawing.Size(122, 56);
			this.forestButton4.SkalujZdjecie = true;
			this.forestButton4.Skrot = "";
			this.forestButton4.StanPrzycisku = default(MiviNor.ForestButton.StanPrzyciskuEnum);
			this.forestButton4.TabIndex = 6;
			this.forestButton4.TabStop = false;
			this.forestButton4.Text = "fore";
			this.forestButton4.WymuszajOdswiezanie = true;
			this.forestButton4.WyrownanieTekstu = default(MiviNor.ForestLabel.WyrownanieTekstuEnum);
			this.forestButton4.WyswietlajTylkoZdjecieZamiastTekstu = false;
			this.forestButton4.Zainicjowana = false;
			this.forestButton4.ZaznaczonyKolorFont = System.Drawing.Color.White;
			this.forestButton4.ZaznaczonyKolorTla1 = System.Drawing.Color.Orange;
			this.forestButton4.ZaznaczonyKolorTla2 = System.Drawing.Color.Wheat;
			this.forestButton4.Zdjecie = global::Forest.Properties.Resources.dokument_faktura;
			this.forestButton4.ZdjecieNajazd = null;
			this.forestButton4.Click += new System.EventHandler(this.forestButton4_Click);
			// 
			// forestPanel3
			// 
			this.forestPanel3.Aktywny = false;
			this.forestPanel3.CausesValidation = false;
			this.forestPanel3.Cien = 0;
			this.forestPanel3.CienKolor1 = System.Drawing.Color.Black;
			this.forestPanel3.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.forestPanel3.DotykObrazKlawiatury = default(MiviNor.ForestPanel.ObrazKlawiaturyEnum);
			this.forestPanel3.DotykPogrubienieRamkiPoKliknieciu = -1;
			this.forestPanel3.KatRysowania = 90;
			this.forestPanel3.Kolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(130)))), ((int)(((byte)(200)))));
			this.forestPanel3.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(130)))), ((int)(((byte)(200)))));
			this.forestPanel3.KolorKreskowany = null;
			this.forestPanel3.KolorNajechanoMyszkaTlo1 = null;
			this.forestPanel3.KolorNajechanoMyszkaTlo2 = null;
			this.forestPanel3.KolorOpuszczonoMyszkaTlo1 = null;
			this.forestPanel3.KolorOpuszczonoMyszkaTlo2 = null;
			this.forestPanel3.KolorRamki = System.Drawing.Color.Black;
			this.forestPanel3.Location = new System.Drawing.Point(124, 53);
			this.forestPanel3.Margin = new System.Windows.Forms.Padding(0);
			this.forestPanel3.Name = "forestPanel3";
			this.forestPanel3.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
			this.forestPanel3.Podswietlony = false;
			this.forestPanel3.PodswietlonyKolor1 = System.Drawing.Color.Orange;
			this.forestPanel3.PodswietlonyKolor2 = System.Drawing.Color.Orange;
			this.forestPanel3.PodswietlonyKolorRamki = System.Drawing.Color.White;
			this.forestPanel3.PrzezroczystoscCienia = 100;
			this.forestPanel3.RamkaGrubosc = 0;
			this.forestPanel3.RamkaZaokraglenie = 0;
			this.forestPanel3.RysowanieBezGradientu = false;
			this.forestPanel3.Size = new System.Drawing.Size(130, 73);
			this.forestPanel3.TabIndex = 2;
			// 
			// forestPanel4
			// 
			this.forestPanel4.Aktywny = false;
			this.forestPanel4.CausesValidation = false;
			this.forestPanel4.Cien = 20;
			this.forestPanel4.CienKolor1 = System.Drawing.Color.Black;
			this.forestPanel4.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.forestPanel4.DotykObrazKlawiatury = default(MiviNor.ForestPanel.ObrazKlawiaturyEnum);
			this.forestPanel4.DotykPogrubienieRamkiPoKliknieciu = -1;
			this.forestPanel4.KatRysowania = 90;
			this.forestPanel4.Kolor1 = System.Drawing.Color.WhiteSmoke;
			this.forestPanel4.Kolor2 = System.Drawing.Color.WhiteSmoke;
			this.forestPanel4.KolorKreskowany = null;
			this.forestPanel4.KolorNajechanoMyszkaTlo1 = null;
			this.forestPanel4.KolorNajechanoMyszkaTlo2 = null;
			this.forestPanel4.KolorOpuszczonoMyszkaTlo1 = null;
			this.forestPanel4.KolorOpuszczonoMyszkaTlo2 = null;
			this.forestPanel4.KolorRamki = System.Drawing.Color.Black;
			this.forestPanel4.Location = new System.Drawing.Point(309, 0);
			this.forestPanel4.Margin = new System.Windows.Forms.Padding(0);
			this.forestPanel4.Name = "forestPanel4";
			this.forestPanel4.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
			this.forestPanel4.Podswietlony = false;
			this.forestPanel4.PodswietlonyKolor1 = System.Drawing.Color.Orange;
			this.forestPanel4.PodswietlonyKolor2 = System.Drawing.Color.Orange;
			this.forestPanel4.PodswietlonyKolorRamki = System.Drawing.Color.White;
			this.forestPanel4.PrzezroczystoscCienia = 10;
			this.forestPanel4.RamkaGrubosc = 0;
			this.forestPanel4.RamkaZaokraglenie = 0;
			this.forestPanel4.RysowanieBezGradientu = false;
			this.forestPanel4.Size = new System.Drawing.Size(200, 100);
			this.forestPanel4.TabIndex = 3;
			// 
			// forestButton3
			// 
			this.forestButton3.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
			this.forestButton3.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
			this.forestButton3.Aktywny = true;
			this.forestButton3.BackColor = System.Drawing.Color.Transparent;
			this.forestButton3.Caption = "Przycisk -  ";
			this.forestButton3.CausesValidation = false;
			this.forestButton3.Cien = 0;
			this.forestButton3.CienKolor1 = System.Drawing.Color.Black;
			this.forestButton3.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.forestButton3.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.forestButton3.KatRysowania = 90;
			this.forestButton3.KliknietyKolorFont = System.Drawing.Color.White;
			this.forestButton3.KliknietyKolorTla1 = System.Drawing.Color.SandyBrown;
			this.forestButton3.KliknietyKolorTla2 = System.Drawing.Color.DarkOrange;
			this.forestButton3.KolorFont = System.Drawing.Color.Black;
			this.forestButton3.KolorRamki = System.Drawing.Color.Black;
			this.forestButton3.KolorSkrotu = System.Drawing.Color.White;
			this.forestButton3.KolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(5)))), ((int)(((byte)(255)))), ((int)(((byte)(250)))));
			this.forestButton3.KolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.forestButton3.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
			this.forestButton3.Location = new System.Drawing.Point(124, 53);
			this.forestButton3.Margin = new System.Windows.Forms.Padding(0);
			this.forestButton3.Multiline = false;
			this.forestButton3.Name = "forestButton3";
			this.forestButton3.NowaLokalizacjaSkrotu = null;
			this.forestButton3.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
			this.forestButton3.PokazujPrzyciskZwiekszony = false;
			this.forestButton3.PosiadaFocus = true;
			this.forestButton3.PowiekszajFontPoKliknieciu = false;
			this.forestButton3.PowiekszajPrzyciskPoKliknieciu = false;
			this.forestButton3.RamkaGrubosc = 0;
			this.forestButton3.RozmiarZdjecia = new System.Drawing.Size(25, 14);
			this.forestButton3.Size = new System.Drawing.Size(161, 73);
			this.forestButton3.SkalujZdjecie = true;
			this.forestButton3.Skrot = "";
			this.forestButton3.StanPrzycisku = default(MiviNor.ForestButton.StanPrzyciskuEnum);
			this.forestButton3.TabIndex = 5;
			this.forestButton3.TabStop = false;
			this.forestButton3.Text = " ";
			this.forestButton3.WymuszajOdswiezanie = true;
			this.forestButton3.WyrownanieTekstu = default(MiviNor.ForestLabel.WyrownanieTekstuEnum);
			this.forestButton3.WyswietlajTylkoZdjecieZamiastTekstu = false;
			this.forestButton3.Zainicjowana = false;
			this.forestButton3.ZaznaczonyKolorFont = System.Drawing.Color.White;
			this.forestButton3.ZaznaczonyKolorTla1 = System.Drawing.Color.Orange;
			this.forestButton3.ZaznaczonyKolorTla2 = System.Drawing.Color.Wheat;
			this.forestButton3.Zdjecie = null;
			this.forestButton3.ZdjecieNajazd = null;
			// 
			// forestButton2
			// 
			this.forestButton2.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
			this.forestButton2.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
			this.forestButton2.Aktywny = true;
			this.forestButton2.BackColor = System.Drawing.Color.Transparent;
			this.forestButton2.Caption = "Przycisk -  ";
			this.forestButton2.CausesValidation = false;
			this.forestButton2.Cien = 0;
			this.forestButton2.CienKolor1 = System.Drawing.Color.Black;
			this.forestButton2.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.forestButton2.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.forestButton2.KatRysowania = 90;
			this.forestButton2.KliknietyKolorFont = System.Drawing.Color.White;
			this.forestButton2.KliknietyKolorTla1 = System.Drawing.Color.SandyBrown;
			this.forestButton2.KliknietyKolorTla2 = System.Drawing.Color.DarkOrange;
			this.forestButton2.KolorFont = System.Drawing.Color.Black;
			this.forestButton2.KolorRamki = System.Drawing.Color.Black;
			this.forestButton2.KolorSkrotu = System.Drawing.Color.White;
			this.forestButton2.KolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(53)))), ((int)(((byte)(150)))));
			this.forestButton2.KolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(73)))), ((int)(((byte)(160)))));
			this.forestButton2.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
			this.forestButton2.Location = new System.Drawing.Point(88, 53);
			this.forestButton2.Margin = new System.Windows.Forms.Padding(0);
			this.forestButton2.Multiline = false;
			this.forestButton2.Name = "forestButton2";
			this.forestButton2.NowaLokalizacjaSkrotu = null;
			this.forestButton2.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
			this.forestButton2.PokazujPrzyciskZwiekszony = false;
			this.forestButton2.PosiadaFocus = true;
			this.forestButton2.PowiekszajFontPoKliknieciu = false;
			this.forestButton2.PowiekszajPrzyciskPoKliknieciu = false;
			this.forestButton2.RamkaGrubosc = 0;
			this.forestButton2.RozmiarZdjecia = new System.Drawing.Size(25, 14);
			this.forestButton2.Size = new System.Drawing.Size(161, 73);
			this.forestButton2.SkalujZdjecie = true;
			this.forestButton2.Skrot = "";
			this.forestButton2.StanPrzycisku = default(MiviNor.ForestButton.StanPrzyciskuEnum);
			this.forestButton2.TabIndex = 4;
			this.forestButton2.TabStop = false;
			this.forestButton2.Text = " ";
			this.forestButton2.WymuszajOdswiezanie = true;
			this.forestButton2.WyrownanieTekstu = default(MiviNor.ForestLabel.WyrownanieTekstuEnum);
			this.forestButton2.WyswietlajTylkoZdjecieZamiastTekstu = false;
			this.forestButton2.Zainicjowana = false;
			this.forestButton2.ZaznaczonyKolorFont = System.Drawing.Color.White;
			this.forestButton2.ZaznaczonyKolorTla1 = System.Drawing.Color.Orange;
			this.forestButton2.ZaznaczonyKolorTla2 = System.Drawing.Color.Wheat;
			this.forestButton2.Zdjecie = null;
			this.forestButton2.ZdjecieNajazd = null;
			// 
			// forestPanel1
			// 
			this.forestPanel1.Aktywny = false;
			this.forestPanel1.CausesValidation = false;
			this.forestPanel1.Cien = 1;
			this.forestPanel1.CienKolor1 = System.Drawing.Color.Black;
			this.forestPanel1.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.forestPanel1.Controls.Add(this.forestLabel1);
			this.forestPanel1.DotykObrazKlawiatury = default(MiviNor.ForestPanel.ObrazKlawiaturyEnum);
			this.forestPanel1.DotykPogrubienieRamkiPoKliknieciu = -1;
			this.forestPanel1.KatRysowania = 90;
			this.forestPanel1.Kolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(177)))), ((int)(((byte)(232)))));
			this.forestPanel1.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(137)))), ((int)(((byte)(192)))));
			this.forestPanel1.KolorKreskowany = null;
			this.forestPanel1.KolorNajechanoMyszkaTlo1 = null;
			this.forestPanel1.KolorNajechanoMyszkaTlo2 = null;
			this.forestPanel1.KolorOpuszczonoMyszkaTlo1 = null;
			this.forestPanel1.KolorOpuszczonoMyszkaTlo2 = null;
			this.forestPanel1.KolorRamki = System.Drawing.Color.Black;
			this.forestPanel1.Location = new System.Drawing.Point(127, 487);
			this.forestPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.forestPanel1.Name = "forestPanel1";
			this.forestPanel1.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
			this.forestPanel1.Podswietlony = false;
			this.forestPanel1.PodswietlonyKolor1 = System.Drawing.Color.Orange;
			this.forestPanel1.PodswietlonyKolor2 = System.Drawing.Color.Orange;
			this.forestPanel1.PodswietlonyKolorRamki = System.Drawing.Color.White;
			this.forestPanel1.PrzezroczystoscCienia = 100;
			this.forestPanel1.RamkaGrubosc = 0;
			this.forestPanel1.RamkaZaokraglenie = 8;
			this.forestPanel1.RysowanieBezGradientu = true;
			this.forestPanel1.Size = new System.Drawing.Size(561, 24);
			this.forestPanel1.TabIndex = 0;
			this.forestPanel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.forestPanel1_MouseDown);
			// 
			// forestLabel1
			// 
			this.forestLabel1.BackColor = System.Drawing.Color.Transparent;
			this.forestLabel1.Enabled = false;
			this.forestLabel1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.forestLabel1.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
			this.forestLabel1.Location = new System.Drawing.Point(4, 5);
			this.forestLabel1.MaskujTekst = false;
			this.forestLabel1.MaxLinii = 10;
			this.forestLabel1.Multiline = false;
			this.forestLabel1.Name = "forestLabel1";
			this.forestLabel1.Opaque = true;
			this.forestLabel1.Podswietlona = false;
			this.forestLabel1.RysujOdbicie = false;
			this.forestLabel1.Size = new System.Drawing.Size(100, 14);
			this.forestLabel1.TabIndex = 0;
			this.forestLabel1.TekstKolor = System.Drawing.Color.White;
			this.forestLabel1.TekstZaznaczonyKolor = System.Drawing.Color.White;
			this.forestLabel1.Text = "Lokalizacja";
			this.forestLabel1.WyrownanieTekstu = default(MiviNor.ForestLabel.WyrownanieTekstuEnum);
			this.forestLabel1.Zaznaczona = false;
			this.forestLabel1.ZnakMaski = '•';
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(195, 109);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(90, 54);
			this.button2.TabIndex = 51;
			this.button2.Text = "button2";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// c_uprawnienie
			// 
			this.c_uprawnienie.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.c_uprawnienie.BackColor = System.Drawing.Color.Transparent;
			this.c_uprawnienie.Enabled = false;
			this.c_uprawnienie.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.c_uprawnienie.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
			this.c_uprawnienie.Location = new System.Drawing.Point(40, 9);
			this.c_uprawnienie.MaskujTekst = false;
			this.c_uprawnienie.MaxLinii = 10;
			this.c_uprawnienie.Multiline = false;
			this.c_uprawnienie.Name = "c_uprawnienie";
			this.c_uprawnienie.Opaque = true;
			this.c_uprawnienie.Podswietlona = false;
			this.c_uprawnienie.RysujOdbicie = false;
			this.c_uprawnienie.Size = new System.Drawing.Size(440, 29);
			this.c_uprawnienie.TabIndex = 52;
			this.c_uprawnienie.TekstKolor = System.Drawing.Color.Maroon;
			this.c_uprawnienie.TekstZaznaczonyKolor = System.Drawing.Color.White;
			this.c_uprawnienie.Text = "Podniesienie uprawnień";
			this.c_uprawnienie.WyrownanieTekstu = default(MiviNor.ForestLabel.WyrownanieTekstuEnum);
			this.c_uprawnienie.Zaznaczona = false;
			this.c_uprawnienie.ZnakMaski = '•';
			// 
			// FormaTestowa
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.ClientSize = new System.Drawing.Size(872, 617);
			this.Controls.Add(this.c_uprawnienie);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.c_opis);
			this.Controls.Add(this.forestButton5);
			this.Controls.Add(this.xxx);
			this.Controls.Add(this.forestLabel2);
			this.Controls.Add(this.forestTextBox1);
			this.Controls.Add(this.forestButton1);
			this.Controls.Add(this.forestPanel5);
			this.Controls.Add(this.forestPanel2);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.forestPanel1);
			this.Name = "FormaTestowa";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FormaTestowa";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.forestPanel5.ResumeLayout(false);
			this.forestPanel2.ResumeLayout(false);
			this.forestPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private MiviNor.ForestPanel forestPanel1;
		private MiviNor.ForestButton forestButton1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private MiviNor.ForestQuickBar forestQuickBar1;
		private MiviNor.ForestLabel forestLabel1;
		private MiviNor.ForestPanel forestPanel2;
		private MiviNor.ForestButton forestButton3;
		private MiviNor.ForestButton forestButton2;
		private MiviNor.ForestPanel forestPanel4;
		private MiviNor.ForestPanel forestPanel3;
		private MiviNor.ForestPanel forestPanel5;
		private MiviNor.ForestButton forestButton4;
		private MiviNor.ForestTextBox forestTextBox1;
		private MiviNor.ForestLabel forestLabel2;
		private MiviNor.ForestTextBoxMulti xxx;
		private MiviNor.ForestButton forestButton5;
		private MiviNor.ForestTextBox c_opis;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private MiviNor.ForestLabel c_uprawnienie;
	}
}
