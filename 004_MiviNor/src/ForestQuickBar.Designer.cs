namespace MiviNor
{ 
    public partial class ForestQuickBar 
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.forestButton1 = new MiviNor.ForestButton();
            this.forestButton2 = new MiviNor.ForestButton();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.Controls.Add(this.forestButton1);
            this.flowLayoutPanel1.Controls.Add(this.forestButton2);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, -8);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(347, 170);
            this.flowLayoutPanel1.TabIndex = 1;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // forestButton1
            // 
            this.forestButton1.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
            this.forestButton1.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
            this.forestButton1.Aktywny = true;
            this.forestButton1.BackColor = System.Drawing.Color.Transparent;
            this.forestButton1.Caption = "Przycisk - 1221\\rn212";
            this.forestButton1.CausesValidation = false;
            this.forestButton1.Cien = 1;
            this.forestButton1.CienKolor1 = System.Drawing.Color.Black;
            this.forestButton1.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.forestButton1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.forestButton1.KatRysowania = 90;
            this.forestButton1.KliknietyKolorFont = System.Drawing.Color.White;
            this.forestButton1.KliknietyKolorTla1 = System.Drawing.Color.SandyBrown;
            this.forestButton1.KliknietyKolorTla2 = System.Drawing.Color.DarkOrange;
            this.forestButton1.KolorFont = System.Drawing.Color.Black;
            this.forestButton1.KolorRamki = System.Drawing.Color.Black;
            this.forestButton1.KolorSkrotu = System.Drawing.Color.White;
            this.forestButton1.KolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(237)))), ((int)(((byte)(228)))));
            this.forestButton1.KolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(237)))), ((int)(((byte)(228)))));
            this.forestButton1.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
            this.forestButton1.Location = new System.Drawing.Point(248, 0);
            this.forestButton1.Margin = new System.Windows.Forms.Padding(0);
            this.forestButton1.Multiline = true;
            this.forestButton1.Name = "forestButton1";
            this.forestButton1.NowaLokalizacjaSkrotu = null;
            this.forestButton1.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.forestButton1.PokazujPrzyciskZwiekszony = false;
            this.forestButton1.PosiadaFocus = true;
            this.forestButton1.PowiekszajFontPoKliknieciu = true;
            this.forestButton1.PowiekszajPrzyciskPoKliknieciu = false;
            this.forestButton1.RamkaGrubosc = 0;
            this.forestButton1.RozmiarZdjecia = new System.Drawing.Size(25, 18);
            this.forestButton1.Size = new System.Drawing.Size(99, 60);
            this.forestButton1.SkalujZdjecie = true;
            this.forestButton1.Skrot = "";
            this.forestButton1.StanPrzycisku = MiviNor.ForestButton.StanPrzyciskuEnum.Zwykly;
            this.forestButton1.TabIndex = 0;
            this.forestButton1.TabStop = false;
            this.forestButton1.Text = "1221\\rn212";
            this.forestButton1.WymuszajOdswiezanie = true;
            this.forestButton1.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.forestButton1.WyswietlajTylkoZdjecieZamiastTekstu = false;
            this.forestButton1.Zainicjowana = false;
            this.forestButton1.ZaznaczonyKolorFont = System.Drawing.Color.White;
            this.forestButton1.ZaznaczonyKolorTla1 = System.Drawing.Color.Orange;
            this.forestButton1.ZaznaczonyKolorTla2 = System.Drawing.Color.Wheat;
            this.forestButton1.Zdjecie = null;
            this.forestButton1.ZdjecieNajazd = null;
            // 
            // forestButton2
            // 
            this.forestButton2.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(32, 17);
            this.forestButton2.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(5, 17);
            this.forestButton2.Aktywny = true;
            this.forestButton2.BackColor = System.Drawing.Color.Transparent;
            this.forestButton2.Caption = "Przycisk - 33311";
            this.forestButton2.CausesValidation = false;
            this.forestButton2.Cien = 1;
            this.forestButton2.CienKolor1 = System.Drawing.Color.Black;
            this.forestButton2.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.forestButton2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.forestButton2.KatRysowania = 90;
            this.forestButton2.KliknietyKolorFont = System.Drawing.Color.White;
            this.forestButton2.KliknietyKolorTla1 = System.Drawing.Color.SandyBrown;
            this.forestButton2.KliknietyKolorTla2 = System.Drawing.Color.DarkOrange;
            this.forestButton2.KolorFont = System.Drawing.Color.Black;
            this.forestButton2.KolorRamki = System.Drawing.Color.Black;
            this.forestButton2.KolorSkrotu = System.Drawing.Color.White;
            this.forestButton2.KolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(237)))), ((int)(((byte)(228)))));
            this.forestButton2.KolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(237)))), ((int)(((byte)(228)))));
            this.forestButton2.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
            this.forestButton2.Location = new System.Drawing.Point(108, 0);
            this.forestButton2.Margin = new System.Windows.Forms.Padding(0);
            this.forestButton2.Multiline = false;
            this.forestButton2.Name = "forestButton2";
            this.forestButton2.NowaLokalizacjaSkrotu = null;
            this.forestButton2.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.forestButton2.PokazujPrzyciskZwiekszony = false;
            this.forestButton2.PosiadaFocus = true;
            this.forestButton2.PowiekszajFontPoKliknieciu = true;
            this.forestButton2.PowiekszajPrzyciskPoKliknieciu = false;
            this.forestButton2.RamkaGrubosc = 0;
            this.forestButton2.RozmiarZdjecia = new System.Drawing.Size(22, 29);
            this.forestButton2.Size = new System.Drawing.Size(140, 60);
            this.forestButton2.SkalujZdjecie = true;
            this.forestButton2.Skrot = "";
            this.forestButton2.StanPrzycisku = MiviNor.ForestButton.StanPrzyciskuEnum.Zwykly;
            this.forestButton2.TabIndex = 1;
            this.forestButton2.TabStop = false;
            this.forestButton2.Tag = "2";
            this.forestButton2.Text = "33311";
            this.forestButton2.WymuszajOdswiezanie = true;
            this.forestButton2.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.forestButton2.WyswietlajTylkoZdjecieZamiastTekstu = false;
            this.forestButton2.Zainicjowana = false;
            this.forestButton2.ZaznaczonyKolorFont = System.Drawing.Color.White;
            this.forestButton2.ZaznaczonyKolorTla1 = System.Drawing.Color.Orange;
            this.forestButton2.ZaznaczonyKolorTla2 = System.Drawing.Color.Wheat;
            this.forestButton2.Zdjecie = global::MiviNor.Properties.Resources.dokument_faktura;
            this.forestButton2.ZdjecieNajazd = null;
            // 
            // ForestQuickBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "ForestQuickBar";
            this.Size = new System.Drawing.Size(347, 162);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private ForestButton forestButton1;
        private ForestButton forestButton2;
    }
}
