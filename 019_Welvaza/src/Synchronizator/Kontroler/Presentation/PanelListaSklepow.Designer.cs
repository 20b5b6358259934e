namespace Synchronizator.Kontroler.Presentation
{
  partial class PanelListaSklepow
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      this.forestPanel1 = new MiviNor.ForestPanel();
      this.panelPrzyjecia1 = new Forest.SOS.Presentation.ForestPanelSOS();
      this.forestButton3 = new MiviNor.ForestButton();
      this.c_dodajSklep = new MiviNor.ForestButton();
      this.forestButton2 = new MiviNor.ForestButton();
      this.forestButton1 = new MiviNor.ForestButton();
      this.c_usunSklep = new MiviNor.ForestButton();
      this.c_szczegoly = new MiviNor.ForestButton();
      this.forestLabel1 = new MiviNor.ForestLabel();
      this.c_grid = new System.Windows.Forms.DataGridView();
      this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.forestPanel1.SuspendLayout();
      this.panelPrzyjecia1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.c_grid)).BeginInit();
      this.SuspendLayout();
      // 
      // forestPanel1
      // 
      this.forestPanel1.Aktywny = false;
      this.forestPanel1.CausesValidation = false;
      this.forestPanel1.Cien = 0;
      this.forestPanel1.CienKolor1 = System.Drawing.Color.FromArgb(238, 237, 228);
      this.forestPanel1.CienKolor2 = System.Drawing.Color.FromArgb(238, 237, 228);
      this.forestPanel1.Controls.Add(this.panelPrzyjecia1);
      this.forestPanel1.Controls.Add(this.c_grid);
      this.forestPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.forestPanel1.DotykObrazKlawiatury = default(MiviNor.ForestPanel.ObrazKlawiaturyEnum);
      this.forestPanel1.DotykPogrubienieRamkiPoKliknieciu = -1;
      this.forestPanel1.KatRysowania = 90;
      this.forestPanel1.Kolor1 = System.Drawing.Color.FromArgb(238, 237, 228);
      this.forestPanel1.Kolor2 = System.Drawing.Color.FromArgb(238, 237, 228);
      this.forestPanel1.KolorKreskowany = null;
      this.forestPanel1.KolorNajechanoMyszkaTlo1 = null;
      this.forestPanel1.KolorNajechanoMyszkaTlo2 = null;
      this.forestPanel1.KolorOpuszczonoMyszkaTlo1 = null;
      this.forestPanel1.KolorOpuszczonoMyszkaTlo2 = null;
      this.forestPanel1.KolorRamki = System.Drawing.Color.Black;
      this.forestPanel1.Location = new System.Drawing.Point(0, 0);
      this.forestPanel1.Margin = new System.Windows.Forms.Padding(0);
      this.forestPanel1.Name = "forestPanel1";
      this.forestPanel1.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
      this.forestPanel1.PodswietlajDotykowo = true;
      this.forestPanel1.Podswietlony = false;
      this.forestPanel1.PodswietlonyKolor1 = System.Drawing.Color.Orange;
      this.forestPanel1.PodswietlonyKolor2 = System.Drawing.Color.Orange;
      this.forestPanel1.PodswietlonyKolorRamki = System.Drawing.Color.White;
      this.forestPanel1.PrzezroczystoscCienia = 100;
      this.forestPanel1.RamkaGrubosc = 0;
      this.forestPanel1.RamkaZaokraglenie = 0;
      this.forestPanel1.RysowanieBezGradientu = true;
      this.forestPanel1.Size = new System.Drawing.Size(786, 427);
      this.forestPanel1.TabIndex = 0;
      // 
      // panelPrzyjecia1
      // 
      this.panelPrzyjecia1.Aktywny = false;
      this.panelPrzyjecia1.CausesValidation = false;
      this.panelPrzyjecia1.Cien = 0;
      this.panelPrzyjecia1.CienKolor1 = System.Drawing.Color.DimGray;
      this.panelPrzyjecia1.CienKolor2 = System.Drawing.Color.DarkGray;
      this.panelPrzyjecia1.Controls.Add(this.forestButton3);
      this.panelPrzyjecia1.Controls.Add(this.c_dodajSklep);
      this.panelPrzyjecia1.Controls.Add(this.forestButton2);
      this.panelPrzyjecia1.Controls.Add(this.forestButton1);
      this.panelPrzyjecia1.Controls.Add(this.c_usunSklep);
      this.panelPrzyjecia1.Controls.Add(this.c_szczegoly);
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
      this.panelPrzyjecia1.Size = new System.Drawing.Size(786, 80);
      this.panelPrzyjecia1.TabIndex = 70;
      // 
      // forestButton3
      // 
      this.forestButton3.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
      this.forestButton3.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
      this.forestButton3.Aktywny = true;
      this.forestButton3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.forestButton3.BackColor = System.Drawing.Color.Transparent;
      this.forestButton3.Caption = "Przycisk - Sprawdź połączenia";
      this.forestButton3.CausesValidation = false;
      this.forestButton3.Cien = 1;
      this.forestButton3.CienKolor1 = System.Drawing.Color.Black;
      this.forestButton3.CienKolor2 = System.Drawing.Color.FromArgb(64, 64, 64);
      this.forestButton3.Font = new System.Drawing.Font("Arial", 9.75F);
      this.forestButton3.KatRysowania = 90;
      this.forestButton3.KliknietyKolorFont = System.Drawing.Color.White;
      this.forestButton3.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(0, 77, 130);
      this.forestButton3.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(0, 77, 130);
      this.forestButton3.KolorFont = System.Drawing.Color.White;
      this.forestButton3.KolorRamki = System.Drawing.Color.Black;
      this.forestButton3.KolorSkrotu = System.Drawing.Color.White;
      this.forestButton3.KolorTla1 = System.Drawing.Color.FromArgb(0, 106, 178);
      this.forestButton3.KolorTla2 = System.Drawing.Color.FromArgb(0, 106, 178);
      this.forestButton3.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
      this.forestButton3.Location = new System.Drawing.Point(475, 5);
      this.forestButton3.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
      this.forestButton3.Multiline = false;
      this.forestButton3.NadpiszCzcionke = false;
      this.forestButton3.Name = "forestButton3";
      this.forestButton3.NowaLokalizacjaSkrotu = null;
      this.forestButton3.OffsetZdjecia = new System.Drawing.Point(0, 0);
      this.forestButton3.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
      this.forestButton3.PodswietlonyKolor1 = System.Drawing.Color.FromArgb(161, 161, 161);
      this.forestButton3.PodswietlonyKolor2 = System.Drawing.Color.FromArgb(161, 161, 161);
      this.forestButton3.PokazujPrzyciskZwiekszony = false;
      this.forestButton3.PosiadaFocus = true;
      this.forestButton3.PowiekszajFontPoKliknieciu = false;
      this.forestButton3.PowiekszajPrzyciskPoKliknieciu = false;
      this.forestButton3.RamkaGrubosc = 0;
      this.forestButton3.RozmiarZdjecia = new System.Drawing.Size(25, 14);
      this.forestButton3.Size = new System.Drawing.Size(124, 55);
      this.forestButton3.SkalujZdjecie = true;
      this.forestButton3.Skrot = "Ins";
      this.forestButton3.StanPrzycisku = default(MiviNor.ForestButton.StanPrzyciskuEnum);
      this.forestButton3.TabIndex = 71;
      this.forestButton3.TabStop = false;
      this.forestButton3.Text = "Sprawdź połączenia";
      this.forestButton3.Visible = false;
      this.forestButton3.WymuszajOdswiezanie = true;
      this.forestButton3.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
      this.forestButton3.WyswietlajTylkoZdjecieZamiastTekstu = false;
      this.forestButton3.Zainicjowana = false;
      this.forestButton3.ZaznaczonyKolorFont = System.Drawing.Color.White;
      this.forestButton3.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(36, 142, 215);
      this.forestButton3.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(36, 142, 215);
      this.forestButton3.Zdjecie = null;
      this.forestButton3.ZdjecieNajazd = null;
      this.forestButton3.Click += new System.EventHandler(this.forestButton3_Click);
      // 
      // c_dodajSklep
      // 
      this.c_dodajSklep.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
      this.c_dodajSklep.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
      this.c_dodajSklep.Aktywny = true;
      this.c_dodajSklep.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.c_dodajSklep.BackColor = System.Drawing.Color.Transparent;
      this.c_dodajSklep.Caption = "Przycisk - Dodaj";
      this.c_dodajSklep.CausesValidation = false;
      this.c_dodajSklep.Cien = 1;
      this.c_dodajSklep.CienKolor1 = System.Drawing.Color.Black;
      this.c_dodajSklep.CienKolor2 = System.Drawing.Color.FromArgb(64, 64, 64);
      this.c_dodajSklep.Font = new System.Drawing.Font("Arial", 9.75F);
      this.c_dodajSklep.KatRysowania = 90;
      this.c_dodajSklep.KliknietyKolorFont = System.Drawing.Color.White;
      this.c_dodajSklep.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(0, 77, 130);
      this.c_dodajSklep.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(0, 77, 130);
      this.c_dodajSklep.KolorFont = System.Drawing.Color.White;
      this.c_dodajSklep.KolorRamki = System.Drawing.Color.Black;
      this.c_dodajSklep.KolorSkrotu = System.Drawing.Color.White;
      this.c_dodajSklep.KolorTla1 = System.Drawing.Color.FromArgb(0, 106, 178);
      this.c_dodajSklep.KolorTla2 = System.Drawing.Color.FromArgb(0, 106, 178);
      this.c_dodajSklep.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
      this.c_dodajSklep.Location = new System.Drawing.Point(638, 5);
      this.c_dodajSklep.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
      this.c_dodajSklep.Multiline = false;
      this.c_dodajSklep.NadpiszCzcionke = false;
      this.c_dodajSklep.Name = "c_dodajSklep";
      this.c_dodajSklep.NowaLokalizacjaSkrotu = null;
      this.c_dodajSklep.OffsetZdjecia = new System.Drawing.Point(0, 0);
      this.c_dodajSklep.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
      this.c_dodajSklep.PodswietlonyKolor1 = System.Drawing.Color.FromArgb(161, 161, 161);
      this.c_dodajSklep.PodswietlonyKolor2 = System.Drawing.Color.FromArgb(161, 161, 161);
      this.c_dodajSklep.PokazujPrzyciskZwiekszony = false;
      this.c_dodajSklep.PosiadaFocus = true;
      this.c_dodajSklep.PowiekszajFontPoKliknieciu = false;
      this.c_dodajSklep.PowiekszajPrzyciskPoKliknieciu = false;
      this.c_dodajSklep.RamkaGrubosc = 0;
      this.c_dodajSklep.RozmiarZdjecia = new System.Drawing.Size(25, 14);
      this.c_dodajSklep.Size = new System.Drawing.Size(70, 55);
      this.c_dodajSklep.SkalujZdjecie = true;
      this.c_dodajSklep.Skrot = "Ins";
      this.c_dodajSklep.StanPrzycisku = default(MiviNor.ForestButton.StanPrzyciskuEnum);
      this.c_dodajSklep.TabIndex = 66;
      this.c_dodajSklep.TabStop = false;
      this.c_dodajSklep.Text = "Dodaj";
      this.c_dodajSklep.WymuszajOdswiezanie = true;
      this.c_dodajSklep.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
      this.c_dodajSklep.WyswietlajTylkoZdjecieZamiastTekstu = false;
      this.c_dodajSklep.Zainicjowana = false;
      this.c_dodajSklep.ZaznaczonyKolorFont = System.Drawing.Color.White;
      this.c_dodajSklep.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(36, 142, 215);
      this.c_dodajSklep.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(36, 142, 215);
      this.c_dodajSklep.Zdjecie = null;
      this.c_dodajSklep.ZdjecieNajazd = null;
      this.c_dodajSklep.Click += new System.EventHandler(this.c_dodajSklep_Click);
      // 
      // forestButton2
      // 
      this.forestButton2.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
      this.forestButton2.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
      this.forestButton2.Aktywny = true;
      this.forestButton2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.forestButton2.BackColor = System.Drawing.Color.Transparent;
      this.forestButton2.Caption = "Przycisk - Wyniki";
      this.forestButton2.CausesValidation = false;
      this.forestButton2.Cien = 1;
      this.forestButton2.CienKolor1 = System.Drawing.Color.Black;
      this.forestButton2.CienKolor2 = System.Drawing.Color.FromArgb(64, 64, 64);
      this.forestButton2.Font = new System.Drawing.Font("Arial", 9.75F);
      this.forestButton2.KatRysowania = 90;
      this.forestButton2.KliknietyKolorFont = System.Drawing.Color.White;
      this.forestButton2.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(0, 77, 130);
      this.forestButton2.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(0, 77, 130);
      this.forestButton2.KolorFont = System.Drawing.Color.White;
      this.forestButton2.KolorRamki = System.Drawing.Color.Black;
      this.forestButton2.KolorSkrotu = System.Drawing.Color.White;
      this.forestButton2.KolorTla1 = System.Drawing.Color.FromArgb(0, 106, 178);
      this.forestButton2.KolorTla2 = System.Drawing.Color.FromArgb(0, 106, 178);
      this.forestButton2.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
      this.forestButton2.Location = new System.Drawing.Point(235, 2);
      this.forestButton2.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
      this.forestButton2.Multiline = false;
      this.forestButton2.NadpiszCzcionke = false;
      this.forestButton2.Name = "forestButton2";
      this.forestButton2.NowaLokalizacjaSkrotu = null;
      this.forestButton2.OffsetZdjecia = new System.Drawing.Point(0, 0);
      this.forestButton2.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
      this.forestButton2.PodswietlonyKolor1 = System.Drawing.Color.FromArgb(161, 161, 161);
      this.forestButton2.PodswietlonyKolor2 = System.Drawing.Color.FromArgb(161, 161, 161);
      this.forestButton2.PokazujPrzyciskZwiekszony = false;
      this.forestButton2.PosiadaFocus = true;
      this.forestButton2.PowiekszajFontPoKliknieciu = false;
      this.forestButton2.PowiekszajPrzyciskPoKliknieciu = false;
      this.forestButton2.RamkaGrubosc = 0;
      this.forestButton2.RozmiarZdjecia = new System.Drawing.Size(25, 14);
      this.forestButton2.Size = new System.Drawing.Size(70, 55);
      this.forestButton2.SkalujZdjecie = true;
      this.forestButton2.Skrot = "Ins";
      this.forestButton2.StanPrzycisku = default(MiviNor.ForestButton.StanPrzyciskuEnum);
      this.forestButton2.TabIndex = 70;
      this.forestButton2.TabStop = false;
      this.forestButton2.Text = "Wyniki";
      this.forestButton2.Visible = false;
      this.forestButton2.WymuszajOdswiezanie = true;
      this.forestButton2.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
      this.forestButton2.WyswietlajTylkoZdjecieZamiastTekstu = false;
      this.forestButton2.Zainicjowana = false;
      this.forestButton2.ZaznaczonyKolorFont = System.Drawing.Color.White;
      this.forestButton2.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(36, 142, 215);
      this.forestButton2.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(36, 142, 215);
      this.forestButton2.Zdjecie = null;
      this.forestButton2.ZdjecieNajazd = null;
      this.forestButton2.Click += new System.EventHandler(this.forestButton2_Click);
      // 
      // forestButton1
      // 
      this.forestButton1.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
      this.forestButton1.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
      this.forestButton1.Aktywny = true;
      this.forestButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.forestButton1.BackColor = System.Drawing.Color.Transparent;
      this.forestButton1.Caption = "Przycisk - Parametry";
      this.forestButton1.CausesValidation = false;
      this.forestButton1.Cien = 1;
      this.forestButton1.CienKolor1 = System.Drawing.Color.Black;
      this.forestButton1.CienKolor2 = System.Drawing.Color.FromArgb(64, 64, 64);
      this.forestButton1.Font = new System.Drawing.Font("Arial", 9.75F);
      this.forestButton1.KatRysowania = 90;
      this.forestButton1.KliknietyKolorFont = System.Drawing.Color.White;
      this.forestButton1.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(0, 77, 130);
      this.forestButton1.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(0, 77, 130);
      this.forestButton1.KolorFont = System.Drawing.Color.White;
      this.forestButton1.KolorRamki = System.Drawing.Color.Black;
      this.forestButton1.KolorSkrotu = System.Drawing.Color.White;
      this.forestButton1.KolorTla1 = System.Drawing.Color.FromArgb(0, 106, 178);
      this.forestButton1.KolorTla2 = System.Drawing.Color.FromArgb(0, 106, 178);
      this.forestButton1.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
      this.forestButton1.Location = new System.Drawing.Point(379, 2);
      this.forestButton1.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
      this.forestButton1.Multiline = false;
      this.forestButton1.NadpiszCzcionke = false;
      this.forestButton1.Name = "forestButton1";
      this.forestButton1.NowaLokalizacjaSkrotu = null;
      this.forestButton1.OffsetZdjecia = new System.Drawing.Point(0, 0);
      this.forestButton1.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
      this.forestButton1.PodswietlonyKolor1 = System.Drawing.Color.FromArgb(161, 161, 161);
      this.forestButton1.PodswietlonyKolor2 = System.Drawing.Color.FromArgb(161, 161, 161);
      this.forestButton1.PokazujPrzyciskZwiekszony = false;
      this.forestButton1.PosiadaFocus = true;
      this.forestButton1.PowiekszajFontPoKliknieciu = false;
      this.forestButton1.PowiekszajPrzyciskPoKliknieciu = false;
      this.forestButton1.RamkaGrubosc = 0;
      this.forestButton1.RozmiarZdjecia = new System.Drawing.Size(25, 14);
      this.forestButton1.Size = new System.Drawing.Size(70, 55);
      this.forestButton1.SkalujZdjecie = true;
      this.forestButton1.Skrot = "Ins";
      this.forestButton1.StanPrzycisku = default(MiviNor.ForestButton.StanPrzyciskuEnum);
      this.forestButton1.TabIndex = 69;
      this.forestButton1.TabStop = false;
      this.forestButton1.Text = "Parametry";
      this.forestButton1.Visible = false;
      this.forestButton1.WymuszajOdswiezanie = true;
      this.forestButton1.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
      this.forestButton1.WyswietlajTylkoZdjecieZamiastTekstu = false;
      this.forestButton1.Zainicjowana = false;
      this.forestButton1.ZaznaczonyKolorFont = System.Drawing.Color.White;
      this.forestButton1.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(36, 142, 215);
      this.forestButton1.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(36, 142, 215);
      this.forestButton1.Zdjecie = null;
      this.forestButton1.ZdjecieNajazd = null;
      this.forestButton1.Click += new System.EventHandler(this.forestButton1_Click);
      // 
      // c_usunSklep
      // 
      this.c_usunSklep.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
      this.c_usunSklep.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
      this.c_usunSklep.Aktywny = true;
      this.c_usunSklep.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.c_usunSklep.BackColor = System.Drawing.Color.Transparent;
      this.c_usunSklep.Caption = "Przycisk - Odłącz";
      this.c_usunSklep.CausesValidation = false;
      this.c_usunSklep.Cien = 1;
      this.c_usunSklep.CienKolor1 = System.Drawing.Color.Black;
      this.c_usunSklep.CienKolor2 = System.Drawing.Color.FromArgb(64, 64, 64);
      this.c_usunSklep.Font = new System.Drawing.Font("Arial", 9.75F);
      this.c_usunSklep.KatRysowania = 90;
      this.c_usunSklep.KliknietyKolorFont = System.Drawing.Color.White;
      this.c_usunSklep.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(0, 77, 130);
      this.c_usunSklep.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(0, 77, 130);
      this.c_usunSklep.KolorFont = System.Drawing.Color.White;
      this.c_usunSklep.KolorRamki = System.Drawing.Color.Black;
      this.c_usunSklep.KolorSkrotu = System.Drawing.Color.White;
      this.c_usunSklep.KolorTla1 = System.Drawing.Color.FromArgb(0, 106, 178);
      this.c_usunSklep.KolorTla2 = System.Drawing.Color.FromArgb(0, 106, 178);
      this.c_usunSklep.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
      this.c_usunSklep.Location = new System.Drawing.Point(713, 5);
      this.c_usunSklep.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
      this.c_usunSklep.Multiline = false;
      this.c_usunSklep.NadpiszCzcionke = false;
      this.c_usunSklep.Name = "c_usunSklep";
      this.c_usunSklep.NowaLokalizacjaSkrotu = null;
      this.c_usunSklep.OffsetZdjecia = new System.Drawing.Point(0, 0);
      this.c_usunSklep.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
      this.c_usunSklep.PodswietlonyKolor1 = System.Drawing.Color.FromArgb(161, 161, 161);
      this.c_usunSklep.PodswietlonyKolor2 = System.Drawing.Color.FromArgb(161, 161, 161);
      this.c_usunSklep.PokazujPrzyciskZwiekszony = false;
      this.c_usunSklep.PosiadaFocus = true;
      this.c_usunSklep.PowiekszajFontPoKliknieciu = false;
      this.c_usunSklep.PowiekszajPrzyciskPoKliknieciu = false;
      this.c_usunSklep.RamkaGrubosc = 0;
      this.c_usunSklep.RozmiarZdjecia = new System.Drawing.Size(25, 14);
      this.c_usunSklep.Size = new System.Drawing.Size(70, 55);
      this.c_usunSklep.SkalujZdjecie = true;
      this.c_usunSklep.Skrot = "del";
      this.c_usunSklep.StanPrzycisku = default(MiviNor.ForestButton.StanPrzyciskuEnum);
      this.c_usunSklep.TabIndex = 67;
      this.c_usunSklep.TabStop = false;
      this.c_usunSklep.Text = "Odłącz";
      this.c_usunSklep.WymuszajOdswiezanie = true;
      this.c_usunSklep.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
      this.c_usunSklep.WyswietlajTylkoZdjecieZamiastTekstu = false;
      this.c_usunSklep.Zainicjowana = false;
      this.c_usunSklep.ZaznaczonyKolorFont = System.Drawing.Color.White;
      this.c_usunSklep.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(36, 142, 215);
      this.c_usunSklep.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(36, 142, 215);
      this.c_usunSklep.Zdjecie = null;
      this.c_usunSklep.ZdjecieNajazd = null;
      this.c_usunSklep.Click += new System.EventHandler(this.c_usunSklep_Click);
      // 
      // c_szczegoly
      // 
      this.c_szczegoly.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
      this.c_szczegoly.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
      this.c_szczegoly.Aktywny = true;
      this.c_szczegoly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.c_szczegoly.BackColor = System.Drawing.Color.Transparent;
      this.c_szczegoly.Caption = "Przycisk - Zadania";
      this.c_szczegoly.CausesValidation = false;
      this.c_szczegoly.Cien = 1;
      this.c_szczegoly.CienKolor1 = System.Drawing.Color.Black;
      this.c_szczegoly.CienKolor2 = System.Drawing.Color.FromArgb(64, 64, 64);
      this.c_szczegoly.Font = new System.Drawing.Font("Arial", 9.75F);
      this.c_szczegoly.KatRysowania = 90;
      this.c_szczegoly.KliknietyKolorFont = System.Drawing.Color.White;
      this.c_szczegoly.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(0, 77, 130);
      this.c_szczegoly.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(0, 77, 130);
      this.c_szczegoly.KolorFont = System.Drawing.Color.White;
      this.c_szczegoly.KolorRamki = System.Drawing.Color.Black;
      this.c_szczegoly.KolorSkrotu = System.Drawing.Color.White;
      this.c_szczegoly.KolorTla1 = System.Drawing.Color.FromArgb(0, 106, 178);
      this.c_szczegoly.KolorTla2 = System.Drawing.Color.FromArgb(0, 106, 178);
      this.c_szczegoly.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
      this.c_szczegoly.Location = new System.Drawing.Point(307, 2);
      this.c_szczegoly.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
      this.c_szczegoly.Multiline = false;
      this.c_szczegoly.NadpiszCzcionke = false;
      this.c_szczegoly.Name = "c_szczegoly";
      this.c_szczegoly.NowaLokalizacjaSkrotu = null;
      this.c_szczegoly.OffsetZdjecia = new System.Drawing.Point(0, 0);
      this.c_szczegoly.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
      this.c_szczegoly.PodswietlonyKolor1 = System.Drawing.Color.FromArgb(161, 161, 161);
      this.c_szczegoly.PodswietlonyKolor2 = System.Drawing.Color.FromArgb(161, 161, 161);
      this.c_szczegoly.PokazujPrzyciskZwiekszony = false;
      this.c_szczegoly.PosiadaFocus = true;
      this.c_szczegoly.PowiekszajFontPoKliknieciu = false;
      this.c_szczegoly.PowiekszajPrzyciskPoKliknieciu = false;
      this.c_szczegoly.RamkaGrubosc = 0;
      this.c_szczegoly.RozmiarZdjecia = new System.Drawing.Size(25, 14);
      this.c_szczegoly.Size = new System.Drawing.Size(70, 55);
      this.c_szczegoly.SkalujZdjecie = true;
      this.c_szczegoly.Skrot = "Ins";
      this.c_szczegoly.StanPrzycisku = default(MiviNor.ForestButton.StanPrzyciskuEnum);
      this.c_szczegoly.TabIndex = 68;
      this.c_szczegoly.TabStop = false;
      this.c_szczegoly.Text = "Zadania";
      this.c_szczegoly.Visible = false;
      this.c_szczegoly.WymuszajOdswiezanie = true;
      this.c_szczegoly.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
      this.c_szczegoly.WyswietlajTylkoZdjecieZamiastTekstu = false;
      this.c_szczegoly.Zainicjowana = false;
      this.c_szczegoly.ZaznaczonyKolorFont = System.Drawing.Color.White;
      this.c_szczegoly.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(36, 142, 215);
      this.c_szczegoly.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(36, 142, 215);
      this.c_szczegoly.Zdjecie = null;
      this.c_szczegoly.ZdjecieNajazd = null;
      this.c_szczegoly.Click += new System.EventHandler(this.c_szczegoly_Click);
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
      this.forestLabel1.Size = new System.Drawing.Size(386, 26);
      this.forestLabel1.SkalujFont = false;
      this.forestLabel1.TabIndex = 63;
      this.forestLabel1.TekstKolor = System.Drawing.Color.FromArgb(0, 106, 179);
      this.forestLabel1.TekstZaznaczonyKolor = System.Drawing.Color.White;
      this.forestLabel1.Text = "Lista sklepów";
      this.forestLabel1.WyrownanieTekstu = default(MiviNor.ForestLabel.WyrownanieTekstuEnum);
      this.forestLabel1.Zaznaczona = false;
      this.forestLabel1.ZnakMaski = '•';
      // 
      // c_grid
      // 
      this.c_grid.AllowUserToAddRows = false;
      this.c_grid.AllowUserToDeleteRows = false;
      this.c_grid.AllowUserToResizeRows = false;
      dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(238, 237, 228);
      this.c_grid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
      this.c_grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.c_grid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      this.c_grid.BackgroundColor = System.Drawing.Color.White;
      this.c_grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.c_grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn4,
            this.dataGridViewTextBoxColumn5});
      this.c_grid.Location = new System.Drawing.Point(11, 93);
      this.c_grid.MultiSelect = false;
      this.c_grid.Name = "c_grid";
      this.c_grid.ReadOnly = true;
      this.c_grid.RowHeadersVisible = false;
      this.c_grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.c_grid.Size = new System.Drawing.Size(761, 321);
      this.c_grid.TabIndex = 71;
      this.c_grid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.c_grid_CellFormatting);
      this.c_grid.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.c_grid_CellMouseDoubleClick);
      this.c_grid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.c_grid_KeyDown);
      // 
      // dataGridViewTextBoxColumn1
      // 
      this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
      this.dataGridViewTextBoxColumn1.DataPropertyName = "lp";
      this.dataGridViewTextBoxColumn1.FillWeight = 6F;
      this.dataGridViewTextBoxColumn1.HeaderText = "L.p.";
      this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
      this.dataGridViewTextBoxColumn1.ReadOnly = true;
      this.dataGridViewTextBoxColumn1.Width = 30;
      // 
      // dataGridViewTextBoxColumn2
      // 
      this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.dataGridViewTextBoxColumn2.DataPropertyName = "nazwa";
      this.dataGridViewTextBoxColumn2.FillWeight = 40F;
      this.dataGridViewTextBoxColumn2.HeaderText = "Nazwa sklepu";
      this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
      this.dataGridViewTextBoxColumn2.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn4
      // 
      this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.dataGridViewTextBoxColumn4.DataPropertyName = "adres";
      this.dataGridViewTextBoxColumn4.FillWeight = 60F;
      this.dataGridViewTextBoxColumn4.HeaderText = "Adres";
      this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
      this.dataGridViewTextBoxColumn4.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn5
      // 
      this.dataGridViewTextBoxColumn5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.dataGridViewTextBoxColumn5.DataPropertyName = "bazadanych";
      this.dataGridViewTextBoxColumn5.FillWeight = 30F;
      this.dataGridViewTextBoxColumn5.HeaderText = "Baza danych";
      this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
      this.dataGridViewTextBoxColumn5.ReadOnly = true;
      // 
      // PanelListaSklepow
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.forestPanel1);
      this.Name = "PanelListaSklepow";
      this.Size = new System.Drawing.Size(786, 427);
      this.forestPanel1.ResumeLayout(false);
      this.panelPrzyjecia1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.c_grid)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    private MiviNor.ForestPanel forestPanel1;
    private MiviNor.ForestButton c_usunSklep;
    private MiviNor.ForestButton c_dodajSklep;
    private MiviNor.ForestButton c_szczegoly;
    private MiviNor.ForestButton forestButton1;
    private MiviNor.ForestButton forestButton2;
    private Forest.SOS.Presentation.ForestPanelSOS panelPrzyjecia1;
    private MiviNor.ForestLabel forestLabel1;
    private MiviNor.ForestButton forestButton3;
    private System.Windows.Forms.DataGridView c_grid;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
  }
}
