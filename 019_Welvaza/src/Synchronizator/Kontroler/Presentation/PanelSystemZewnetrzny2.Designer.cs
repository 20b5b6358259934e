namespace Synchronizator.Kontroler.Presentation
{
	partial class PanelSystemZewnetrzny2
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

		private void InitializeComponent()
		{
			this.forestPanel1 = new MiviNor.ForestPanel();
			this.panelPrzyjecia1 = new Forest.SOS.Presentation.ForestPanelSOS();
			this.forestLabel2 = new MiviNor.ForestLabel();
			this.c_zapisz = new MiviNor.ForestButton();
			this.c_grid = new Forest.Common.SOSPropertyGrid();
			this.bgwPodlacz = new System.ComponentModel.BackgroundWorker();
			this.forestPanel1.SuspendLayout();
			this.panelPrzyjecia1.SuspendLayout();
			this.SuspendLayout();
			// 
			// forestPanel1
			// 
			this.forestPanel1.Aktywny = false;
			this.forestPanel1.CausesValidation = false;
			this.forestPanel1.Cien = 0;
			this.forestPanel1.CienKolor1 = System.Drawing.Color.Black;
			this.forestPanel1.CienKolor2 = System.Drawing.Color.FromArgb(64, 64, 64);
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
			this.forestPanel1.Podswietlony = false;
			this.forestPanel1.PodswietlonyKolor1 = System.Drawing.Color.Orange;
			this.forestPanel1.PodswietlonyKolor2 = System.Drawing.Color.Orange;
			this.forestPanel1.PodswietlonyKolorRamki = System.Drawing.Color.White;
			this.forestPanel1.PrzezroczystoscCienia = 100;
			this.forestPanel1.RamkaGrubosc = 0;
			this.forestPanel1.RamkaZaokraglenie = 0;
			this.forestPanel1.RysowanieBezGradientu = false;
			this.forestPanel1.Size = new System.Drawing.Size(652, 385);
			this.forestPanel1.TabIndex = 29;
			// 
			// panelPrzyjecia1
			// 
			this.panelPrzyjecia1.Aktywny = false;
			this.panelPrzyjecia1.CausesValidation = false;
			this.panelPrzyjecia1.Cien = 0;
			this.panelPrzyjecia1.CienKolor1 = System.Drawing.Color.DimGray;
			this.panelPrzyjecia1.CienKolor2 = System.Drawing.Color.DarkGray;
			this.panelPrzyjecia1.Controls.Add(this.forestLabel2);
			this.panelPrzyjecia1.Controls.Add(this.c_zapisz);
			this.panelPrzyjecia1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelPrzyjecia1.DotykObrazKlawiatury = default(MiviNor.ForestPanel.ObrazKlawiaturyEnum);
			this.panelPrzyjecia1.DotykPogrubienieRamkiPoKliknieciu = -1;
			this.panelPrzyjecia1.KatRysowania = 90;
			this.panelPrzyjecia1.Kolor1 = System.Drawing.Color.FromArgb(241, 240, 228);
			this.panelPrzyjecia1.Kolor2 = System.Drawing.Color.FromArgb(228, 226, 203);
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
			this.panelPrzyjecia1.Podswietlony = false;
			this.panelPrzyjecia1.PodswietlonyKolor1 = System.Drawing.Color.Orange;
			this.panelPrzyjecia1.PodswietlonyKolor2 = System.Drawing.Color.Orange;
			this.panelPrzyjecia1.PodswietlonyKolorRamki = System.Drawing.Color.White;
			this.panelPrzyjecia1.PrzezroczystoscCienia = 100;
			this.panelPrzyjecia1.RamkaGrubosc = 0;
			this.panelPrzyjecia1.RamkaZaokraglenie = 0;
			this.panelPrzyjecia1.RysowanieBezGradientu = false;
			this.panelPrzyjecia1.Size = new System.Drawing.Size(652, 65);
			this.panelPrzyjecia1.TabIndex = 80;
			// 
			// forestLabel2
			// 
			this.forestLabel2.BackColor = System.Drawing.Color.Transparent;
			this.forestLabel2.Enabled = false;
			this.forestLabel2.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.forestLabel2.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
			this.forestLabel2.Location = new System.Drawing.Point(6, 19);
			this.forestLabel2.MaskujTekst = false;
			this.forestLabel2.MaxLinii = 10;
			this.forestLabel2.Multiline = false;
			this.forestLabel2.Name = "forestLabel2";
			this.forestLabel2.Opaque = true;
			this.forestLabel2.Podswietlona = false;
			this.forestLabel2.RysujOdbicie = false;
			this.forestLabel2.Size = new System.Drawing.Size(386, 26);
			this.forestLabel2.TabIndex = 63;
			this.forestLabel2.TekstKolor = System.Drawing.Color.FromArgb(0, 106, 179);
			this.forestLabel2.TekstZaznaczonyKolor = System.Drawing.Color.White;
			this.forestLabel2.Text = "Konfiguracja systemu zewnętrznego";
			this.forestLabel2.WyrownanieTekstu = default(MiviNor.ForestLabel.WyrownanieTekstuEnum);
			this.forestLabel2.Zaznaczona = false;
			this.forestLabel2.ZnakMaski = '•';
			// 
			// c_zapisz
			// 
			this.c_zapisz.Aktywny = true;
			this.c_zapisz.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.c_zapisz.BackColor = System.Drawing.Color.Transparent;
			this.c_zapisz.Caption = "Przycisk - Podłącz";
			this.c_zapisz.CausesValidation = false;
			this.c_zapisz.Cien = 1;
			this.c_zapisz.CienKolor1 = System.Drawing.Color.Black;
			this.c_zapisz.CienKolor2 = System.Drawing.Color.FromArgb(64, 64, 64);
			this.c_zapisz.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.c_zapisz.KatRysowania = 90;
			this.c_zapisz.KliknietyKolorFont = System.Drawing.Color.White;
			this.c_zapisz.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(46, 120, 30);
			this.c_zapisz.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(46, 120, 30);
			this.c_zapisz.KolorFont = System.Drawing.Color.White;
			this.c_zapisz.KolorRamki = System.Drawing.Color.Black;
			this.c_zapisz.KolorSkrotu = System.Drawing.Color.White;
			this.c_zapisz.KolorTla1 = System.Drawing.Color.FromArgb(65, 166, 42);
			this.c_zapisz.KolorTla2 = System.Drawing.Color.FromArgb(54, 139, 35);
			this.c_zapisz.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
			this.c_zapisz.Location = new System.Drawing.Point(541, 5);
			this.c_zapisz.Margin = new System.Windows.Forms.Padding(0, 1, 1, 0);
			this.c_zapisz.Multiline = false;
			this.c_zapisz.Name = "c_zapisz";
			this.c_zapisz.NowaLokalizacjaSkrotu = null;
			this.c_zapisz.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
			this.c_zapisz.PokazujPrzyciskZwiekszony = false;
			this.c_zapisz.PosiadaFocus = true;
			this.c_zapisz.PowiekszajFontPoKliknieciu = true;
			this.c_zapisz.PowiekszajPrzyciskPoKliknieciu = false;
			this.c_zapisz.RamkaGrubosc = 0;
			this.c_zapisz.RozmiarZdjecia = new System.Drawing.Size(25, 14);
			this.c_zapisz.Size = new System.Drawing.Size(105, 55);
			this.c_zapisz.SkalujZdjecie = true;
			this.c_zapisz.Skrot = "Enter";
			this.c_zapisz.StanPrzycisku = default(MiviNor.ForestButton.StanPrzyciskuEnum);
			this.c_zapisz.TabIndex = 76;
			this.c_zapisz.TabStop = false;
			this.c_zapisz.Text = "Podłącz";
			this.c_zapisz.WymuszajOdswiezanie = true;
			this.c_zapisz.WyswietlajTylkoZdjecieZamiastTekstu = false;
			this.c_zapisz.Zainicjowana = false;
			this.c_zapisz.ZaznaczonyKolorFont = System.Drawing.Color.White;
			this.c_zapisz.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(102, 203, 79);
			this.c_zapisz.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(65, 165, 42);
			this.c_zapisz.Zdjecie = null;
			this.c_zapisz.Click += new System.EventHandler(this.c_zapisz_Click);
			// 
			// c_grid
			// 
			this.c_grid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.c_grid.BackColor = System.Drawing.Color.Gray;
			this.c_grid.CategoryForeColor = System.Drawing.Color.Black;
			this.c_grid.CommandsBackColor = System.Drawing.Color.Salmon;
			this.c_grid.CommandsVisibleIfAvailable = false;
			this.c_grid.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.c_grid.HelpBackColor = System.Drawing.Color.White;
			this.c_grid.LineColor = System.Drawing.Color.Silver;
			this.c_grid.Location = new System.Drawing.Point(11, 79);
			this.c_grid.Name = "c_grid";
			this.c_grid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			this.c_grid.Size = new System.Drawing.Size(624, 292);
			this.c_grid.TabIndex = 74;
			this.c_grid.ToolbarVisible = false;
			// 
			// PanelSystemZewnetrzny2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.forestPanel1);
			this.Name = "PanelSystemZewnetrzny";
			this.Size = new System.Drawing.Size(652, 385);
			this.forestPanel1.ResumeLayout(false);
			this.panelPrzyjecia1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private MiviNor.ForestPanel forestPanel1;
		private System.ComponentModel.BackgroundWorker bgwPodlacz;
		private Forest.Common.SOSPropertyGrid c_grid;
		private MiviNor.ForestButton c_zapisz;
		private Forest.SOS.Presentation.ForestPanelSOS panelPrzyjecia1;
		private MiviNor.ForestLabel forestLabel2;
	}
}
