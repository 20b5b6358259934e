namespace Forest.SOS.Presentation
{
    partial class ParametrEdycjaPanel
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
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panelSrodek = new System.Windows.Forms.Panel();
            this.odznaczLink = new System.Windows.Forms.LinkLabel();
            this.zaznaczLink = new System.Windows.Forms.LinkLabel();
            this.welvazaPanel2 = new ForestPanelSOS();
            this.btZapisz = new MiviNor.ForestButton();
            this.lbTytul = new MiviNor.ForestLabel();
            this.btAnuluj = new MiviNor.ForestButton();
            this.lbOpis = new System.Windows.Forms.Label();
            this.propertyGrid = new Forest.Common.SOSPropertyGrid();
            this.tableLayoutPanel1.SuspendLayout();
            this.panelSrodek.SuspendLayout();
            this.welvazaPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panelSrodek, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 512F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(507, 512);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panelSrodek
            // 
            this.panelSrodek.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(237)))), ((int)(((byte)(228)))));
            this.panelSrodek.Controls.Add(this.odznaczLink);
            this.panelSrodek.Controls.Add(this.zaznaczLink);
            this.panelSrodek.Controls.Add(this.welvazaPanel2);
            this.panelSrodek.Controls.Add(this.lbOpis);
            this.panelSrodek.Controls.Add(this.propertyGrid);
            this.panelSrodek.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSrodek.Location = new System.Drawing.Point(0, 0);
            this.panelSrodek.Margin = new System.Windows.Forms.Padding(0);
            this.panelSrodek.Name = "panelSrodek";
            this.panelSrodek.Size = new System.Drawing.Size(507, 512);
            this.panelSrodek.TabIndex = 2;
            // 
            // odznaczLink
            // 
            this.odznaczLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.odznaczLink.AutoSize = true;
            this.odznaczLink.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(237)))), ((int)(((byte)(228)))));
            this.odznaczLink.ImageAlign = System.Drawing.ContentAlignment.TopRight;
            this.odznaczLink.Location = new System.Drawing.Point(392, 73);
            this.odznaczLink.Name = "odznaczLink";
            this.odznaczLink.Size = new System.Drawing.Size(95, 13);
            this.odznaczLink.TabIndex = 31;
            this.odznaczLink.TabStop = true;
            this.odznaczLink.Text = "Odznacz wszystko";
            this.odznaczLink.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.odznaczLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.odznaczLink_LinkClicked);
            // 
            // zaznaczLink
            // 
            this.zaznaczLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.zaznaczLink.AutoSize = true;
            this.zaznaczLink.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(237)))), ((int)(((byte)(228)))));
            this.zaznaczLink.ImageAlign = System.Drawing.ContentAlignment.TopRight;
            this.zaznaczLink.Location = new System.Drawing.Point(292, 73);
            this.zaznaczLink.Name = "zaznaczLink";
            this.zaznaczLink.Size = new System.Drawing.Size(94, 13);
            this.zaznaczLink.TabIndex = 30;
            this.zaznaczLink.TabStop = true;
            this.zaznaczLink.Text = "Zaznacz wszystko";
            this.zaznaczLink.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.zaznaczLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.zaznaczLink_LinkClicked);
            // 
            // welvazaPanel2
            // 
            this.welvazaPanel2.Aktywny = false;
            this.welvazaPanel2.CausesValidation = false;
            this.welvazaPanel2.Cien = 0;
            this.welvazaPanel2.CienKolor1 = System.Drawing.Color.DimGray;
            this.welvazaPanel2.CienKolor2 = System.Drawing.Color.DarkGray;
            this.welvazaPanel2.Controls.Add(this.btZapisz);
            this.welvazaPanel2.Controls.Add(this.lbTytul);
            this.welvazaPanel2.Controls.Add(this.btAnuluj);
            this.welvazaPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.welvazaPanel2.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.welvazaPanel2.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.welvazaPanel2.KatRysowania = 90;
            this.welvazaPanel2.Kolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(240)))), ((int)(((byte)(228)))));
            this.welvazaPanel2.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(240)))), ((int)(((byte)(228)))));
            this.welvazaPanel2.KolorKreskowany = null;
            this.welvazaPanel2.KolorNajechanoMyszkaTlo1 = null;
            this.welvazaPanel2.KolorNajechanoMyszkaTlo2 = null;
            this.welvazaPanel2.KolorOpuszczonoMyszkaTlo1 = null;
            this.welvazaPanel2.KolorOpuszczonoMyszkaTlo2 = null;
            this.welvazaPanel2.KolorRamki = System.Drawing.Color.Black;
            this.welvazaPanel2.Location = new System.Drawing.Point(0, 0);
            this.welvazaPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.welvazaPanel2.Name = "welvazaPanel2";
            this.welvazaPanel2.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.welvazaPanel2.PodswietlajDotykowo = true;
            this.welvazaPanel2.Podswietlony = false;
            this.welvazaPanel2.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.welvazaPanel2.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.welvazaPanel2.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.welvazaPanel2.PrzezroczystoscCienia = 100;
            this.welvazaPanel2.RamkaGrubosc = 0;
            this.welvazaPanel2.RamkaZaokraglenie = 0;
            this.welvazaPanel2.RysowanieBezGradientu = true;
            this.welvazaPanel2.Size = new System.Drawing.Size(507, 65);
            this.welvazaPanel2.TabIndex = 9;
            // 
            // btZapisz
            // 
            this.btZapisz.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
            this.btZapisz.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
            this.btZapisz.Aktywny = true;
            this.btZapisz.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btZapisz.BackColor = System.Drawing.Color.Transparent;
            this.btZapisz.Caption = "Przycisk - Zapisz";
            this.btZapisz.CausesValidation = false;
            this.btZapisz.Cien = 1;
            this.btZapisz.CienKolor1 = System.Drawing.Color.Black;
            this.btZapisz.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.btZapisz.Font = new System.Drawing.Font("Arial", 9.75F);
            this.btZapisz.KatRysowania = 90;
            this.btZapisz.KliknietyKolorFont = System.Drawing.Color.White;
            this.btZapisz.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(120)))), ((int)(((byte)(30)))));
            this.btZapisz.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(120)))), ((int)(((byte)(30)))));
            this.btZapisz.KolorFont = System.Drawing.Color.White;
            this.btZapisz.KolorRamki = System.Drawing.Color.Black;
            this.btZapisz.KolorSkrotu = System.Drawing.Color.White;
            this.btZapisz.KolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(166)))), ((int)(((byte)(42)))));
            this.btZapisz.KolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(166)))), ((int)(((byte)(42)))));
            this.btZapisz.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
            this.btZapisz.Location = new System.Drawing.Point(363, 5);
            this.btZapisz.Margin = new System.Windows.Forms.Padding(0, 1, 1, 0);
            this.btZapisz.Multiline = false;
            this.btZapisz.NadpiszCzcionke = false;
            this.btZapisz.Name = "btZapisz";
            this.btZapisz.NowaLokalizacjaSkrotu = null;
            this.btZapisz.OffsetZdjecia = new System.Drawing.Point(0, 0);
            this.btZapisz.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.btZapisz.PodswietlonyKolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(161)))), ((int)(((byte)(161)))));
            this.btZapisz.PodswietlonyKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(161)))), ((int)(((byte)(161)))));
            this.btZapisz.PokazujPrzyciskZwiekszony = false;
            this.btZapisz.PosiadaFocus = true;
            this.btZapisz.PowiekszajFontPoKliknieciu = true;
            this.btZapisz.PowiekszajPrzyciskPoKliknieciu = false;
            this.btZapisz.RamkaGrubosc = 0;
            this.btZapisz.RozmiarZdjecia = new System.Drawing.Size(25, 14);
            this.btZapisz.Size = new System.Drawing.Size(70, 55);
            this.btZapisz.SkalujZdjecie = true;
            this.btZapisz.Skrot = "Ctrl-S";
            this.btZapisz.StanPrzycisku = MiviNor.ForestButton.StanPrzyciskuEnum.Zwykly;
            this.btZapisz.TabIndex = 78;
            this.btZapisz.TabStop = false;
            this.btZapisz.Text = "Zapisz";
            this.btZapisz.WymuszajOdswiezanie = true;
            this.btZapisz.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
            this.btZapisz.WyswietlajTylkoZdjecieZamiastTekstu = false;
            this.btZapisz.Zainicjowana = false;
            this.btZapisz.ZaznaczonyKolorFont = System.Drawing.Color.White;
            this.btZapisz.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(203)))), ((int)(((byte)(79)))));
            this.btZapisz.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(203)))), ((int)(((byte)(79)))));
            this.btZapisz.Zdjecie = null;
            this.btZapisz.ZdjecieNajazd = null;
            this.btZapisz.Click += new System.EventHandler(this.btZapisz_Click);
            // 
            // lbTytul
            // 
            this.lbTytul.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbTytul.BackColor = System.Drawing.Color.Transparent;
            this.lbTytul.Enabled = false;
            this.lbTytul.Font = new System.Drawing.Font("Arial", 15.75F);
            this.lbTytul.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
            this.lbTytul.Location = new System.Drawing.Point(6, 19);
            this.lbTytul.MaskujTekst = false;
            this.lbTytul.MaxLinii = 10;
            this.lbTytul.Multiline = false;
            this.lbTytul.NadpiszCzcionke = false;
            this.lbTytul.Name = "lbTytul";
            this.lbTytul.Opaque = true;
            this.lbTytul.Podswietlona = false;
            this.lbTytul.RysujOdbicie = false;
            this.lbTytul.Size = new System.Drawing.Size(346, 25);
            this.lbTytul.SkalujFont = false;
            this.lbTytul.TabIndex = 63;
            this.lbTytul.TekstKolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(106)))), ((int)(((byte)(179)))));
            this.lbTytul.TekstZaznaczonyKolor = System.Drawing.Color.White;
            this.lbTytul.Text = "Zachęta po pozycji";
            this.lbTytul.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.lbTytul.Zaznaczona = false;
            this.lbTytul.ZnakMaski = '•';
            // 
            // btAnuluj
            // 
            this.btAnuluj.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
            this.btAnuluj.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
            this.btAnuluj.Aktywny = true;
            this.btAnuluj.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btAnuluj.BackColor = System.Drawing.Color.Transparent;
            this.btAnuluj.Caption = "Przycisk - Anuluj";
            this.btAnuluj.CausesValidation = false;
            this.btAnuluj.Cien = 1;
            this.btAnuluj.CienKolor1 = System.Drawing.Color.Black;
            this.btAnuluj.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.btAnuluj.Font = new System.Drawing.Font("Arial", 9.75F);
            this.btAnuluj.KatRysowania = 90;
            this.btAnuluj.KliknietyKolorFont = System.Drawing.Color.White;
            this.btAnuluj.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(77)))), ((int)(((byte)(130)))));
            this.btAnuluj.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(77)))), ((int)(((byte)(130)))));
            this.btAnuluj.KolorFont = System.Drawing.Color.White;
            this.btAnuluj.KolorRamki = System.Drawing.Color.Black;
            this.btAnuluj.KolorSkrotu = System.Drawing.Color.White;
            this.btAnuluj.KolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(106)))), ((int)(((byte)(178)))));
            this.btAnuluj.KolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(106)))), ((int)(((byte)(178)))));
            this.btAnuluj.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
            this.btAnuluj.Location = new System.Drawing.Point(435, 5);
            this.btAnuluj.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
            this.btAnuluj.Multiline = false;
            this.btAnuluj.NadpiszCzcionke = false;
            this.btAnuluj.Name = "btAnuluj";
            this.btAnuluj.NowaLokalizacjaSkrotu = null;
            this.btAnuluj.OffsetZdjecia = new System.Drawing.Point(0, 0);
            this.btAnuluj.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.btAnuluj.PodswietlonyKolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(161)))), ((int)(((byte)(161)))));
            this.btAnuluj.PodswietlonyKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(161)))), ((int)(((byte)(161)))));
            this.btAnuluj.PokazujPrzyciskZwiekszony = false;
            this.btAnuluj.PosiadaFocus = true;
            this.btAnuluj.PowiekszajFontPoKliknieciu = false;
            this.btAnuluj.PowiekszajPrzyciskPoKliknieciu = false;
            this.btAnuluj.RamkaGrubosc = 0;
            this.btAnuluj.RozmiarZdjecia = new System.Drawing.Size(25, 14);
            this.btAnuluj.Size = new System.Drawing.Size(70, 55);
            this.btAnuluj.SkalujZdjecie = true;
            this.btAnuluj.Skrot = "Ctrl-Z";
            this.btAnuluj.StanPrzycisku = MiviNor.ForestButton.StanPrzyciskuEnum.Zwykly;
            this.btAnuluj.TabIndex = 66;
            this.btAnuluj.TabStop = false;
            this.btAnuluj.Text = "Anuluj";
            this.btAnuluj.WymuszajOdswiezanie = true;
            this.btAnuluj.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
            this.btAnuluj.WyswietlajTylkoZdjecieZamiastTekstu = false;
            this.btAnuluj.Zainicjowana = false;
            this.btAnuluj.ZaznaczonyKolorFont = System.Drawing.Color.White;
            this.btAnuluj.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(142)))), ((int)(((byte)(215)))));
            this.btAnuluj.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(142)))), ((int)(((byte)(215)))));
            this.btAnuluj.Zdjecie = null;
            this.btAnuluj.ZdjecieNajazd = null;
            this.btAnuluj.Click += new System.EventHandler(this.btAnuluj_Click);
            // 
            // lbOpis
            // 
            this.lbOpis.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbOpis.Location = new System.Drawing.Point(14, 73);
            this.lbOpis.Name = "lbOpis";
            this.lbOpis.Size = new System.Drawing.Size(413, 28);
            this.lbOpis.TabIndex = 6;
            this.lbOpis.Text = "lbOpis";
            // 
            // propertyGrid
            // 
            this.propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGrid.BackColor = System.Drawing.Color.Gray;
            this.propertyGrid.CategoryForeColor = System.Drawing.Color.Black;
            this.propertyGrid.CommandsBackColor = System.Drawing.Color.Salmon;
            this.propertyGrid.CommandsVisibleIfAvailable = false;
            this.propertyGrid.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.propertyGrid.HelpBackColor = System.Drawing.Color.White;
            this.propertyGrid.LineColor = System.Drawing.Color.Silver;
            this.propertyGrid.Location = new System.Drawing.Point(14, 114);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.propertyGrid.Size = new System.Drawing.Size(478, 382);
            this.propertyGrid.TabIndex = 5;
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
            this.propertyGrid.SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(this.propertyGrid_SelectedGridItemChanged);
            // 
            // ParametrEdycjaPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ParametrEdycjaPanel";
            this.Size = new System.Drawing.Size(507, 512);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panelSrodek.ResumeLayout(false);
            this.panelSrodek.PerformLayout();
            this.welvazaPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panelSrodek;
        private System.Windows.Forms.Label lbOpis;
        private Forest.Common.SOSPropertyGrid propertyGrid;
        protected ForestPanelSOS welvazaPanel2;
        private MiviNor.ForestLabel lbTytul;
        private MiviNor.ForestButton btAnuluj;
        private MiviNor.ForestButton btZapisz;
        private System.Windows.Forms.LinkLabel odznaczLink;
        private System.Windows.Forms.LinkLabel zaznaczLink;
    }
}
