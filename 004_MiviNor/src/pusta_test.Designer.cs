namespace MiviNor
{
    partial class pusta_test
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
            this.forestGestListy1 = new ForestGestListy();
            this.forestPanel1 = new ForestPanel();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.forestPictureBox1 = new ForestPictureBox();
            this.forestLabel1 = new ForestLabel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.c_przycisk = new ForestButton();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.forestPictureBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // forestGestListy1
            // 
            this.forestGestListy1.Location = new System.Drawing.Point(443, 144);
            this.forestGestListy1.Name = "forestGestListy1";
            this.forestGestListy1.RysujStrzalke = true;
            this.forestGestListy1.Size = new System.Drawing.Size(101, 87);
            this.forestGestListy1.TabIndex = 3;
            this.forestGestListy1.Text = "forestGestListy1";
            this.forestGestListy1.Visible = false;
            this.forestGestListy1.Wlaczony = false;
            // 
            // forestPanel1
            // 
            this.forestPanel1.Aktywny = false;
            this.forestPanel1.CausesValidation = false;
            this.forestPanel1.Cien = 0;
            this.forestPanel1.CienKolor1 = System.Drawing.Color.DimGray;
            this.forestPanel1.CienKolor2 = System.Drawing.Color.DarkGray;
            this.forestPanel1.DotykObrazKlawiatury = ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.forestPanel1.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.forestPanel1.KatRysowania = 90;
            this.forestPanel1.Kolor1 = System.Drawing.Color.WhiteSmoke;
            this.forestPanel1.Kolor2 = System.Drawing.Color.WhiteSmoke;
            this.forestPanel1.KolorKreskowany = null;
            this.forestPanel1.KolorNajechanoMyszkaTlo1 = null;
            this.forestPanel1.KolorNajechanoMyszkaTlo2 = null;
            this.forestPanel1.KolorOpuszczonoMyszkaTlo1 = null;
            this.forestPanel1.KolorOpuszczonoMyszkaTlo2 = null;
            this.forestPanel1.KolorRamki = System.Drawing.Color.Black;
            this.forestPanel1.Location = new System.Drawing.Point(175, 267);
            this.forestPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.forestPanel1.Name = "forestPanel1";
            this.forestPanel1.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.forestPanel1.Podswietlony = false;
            this.forestPanel1.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.forestPanel1.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.forestPanel1.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.forestPanel1.PrzezroczystoscCienia = 100;
            this.forestPanel1.RamkaGrubosc = 0;
            this.forestPanel1.RamkaZaokraglenie = 0;
            this.forestPanel1.RysowanieBezGradientu = false;
            this.forestPanel1.Size = new System.Drawing.Size(200, 232);
            this.forestPanel1.TabIndex = 2;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = global::MiviNor.Properties.Resources.widok_miniatury;
            this.pictureBox3.Location = new System.Drawing.Point(412, 462);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(112, 70);
            this.pictureBox3.TabIndex = 6;
            this.pictureBox3.TabStop = false;
            // 
            // forestPictureBox1
            // 
            this.forestPictureBox1.Controls.Add(this.forestLabel1);
            this.forestPictureBox1.Enabled = false;
            this.forestPictureBox1.Location = new System.Drawing.Point(412, 336);
            this.forestPictureBox1.Name = "forestPictureBox1";
            this.forestPictureBox1.PlynnePrzejscie = false;
            this.forestPictureBox1.Size = new System.Drawing.Size(112, 96);
            this.forestPictureBox1.Skaluj = true;
            this.forestPictureBox1.TabIndex = 5;
            this.forestPictureBox1.Text = "forestPictureBox1";
            this.forestPictureBox1.Zdjecie = global::MiviNor.Properties.Resources.ForestInstynkt;
            // 
            // forestLabel1
            // 
            this.forestLabel1.BackColor = System.Drawing.Color.Transparent;
            this.forestLabel1.Enabled = false;
            this.forestLabel1.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
            this.forestLabel1.Location = new System.Drawing.Point(12, 70);
            this.forestLabel1.MaskujTekst = false;
            this.forestLabel1.MaxLinii = 10;
            this.forestLabel1.Multiline = false;
            this.forestLabel1.Name = "forestLabel1";
            this.forestLabel1.Opaque = true;
            this.forestLabel1.Podswietlona = false;
            this.forestLabel1.RysujOdbicie = false;
            this.forestLabel1.Size = new System.Drawing.Size(100, 13);
            this.forestLabel1.SkalujFont = false;
            this.forestLabel1.TabIndex = 7;
            this.forestLabel1.TekstKolor = System.Drawing.Color.Black;
            this.forestLabel1.TekstZaznaczonyKolor = System.Drawing.Color.White;
            this.forestLabel1.Text = "forestLabel1";
            this.forestLabel1.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.forestLabel1.Zaznaczona = false;
            this.forestLabel1.ZnakMaski = '•';
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::MiviNor.Properties.Resources.ForestPlatnoscPtaszekAktywnyFinalNiebieski;
            this.pictureBox2.Location = new System.Drawing.Point(306, 249);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(100, 50);
            this.pictureBox2.TabIndex = 4;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::MiviNor.Properties.Resources.ForestPlatnoscPtaszekNieAktywnyFinal2;
            this.pictureBox1.Location = new System.Drawing.Point(264, 205);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 50);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // c_przycisk
            // 
            this.c_przycisk.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
            this.c_przycisk.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
            this.c_przycisk.Aktywny = true;
            this.c_przycisk.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.c_przycisk.BackColor = System.Drawing.Color.Transparent;
            this.c_przycisk.Caption = "Przycisk - ";
            this.c_przycisk.CausesValidation = false;
            this.c_przycisk.Cien = 1;
            this.c_przycisk.CienKolor1 = System.Drawing.Color.Black;
            this.c_przycisk.CienKolor2 = System.Drawing.Color.FromArgb(64, 64, 64);
            this.c_przycisk.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.c_przycisk.KatRysowania = 90;
            this.c_przycisk.KliknietyKolorFont = System.Drawing.Color.White;
            this.c_przycisk.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(176, 70, 12);
            this.c_przycisk.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(173, 69, 11);
            this.c_przycisk.KolorFont = System.Drawing.Color.White;
            this.c_przycisk.KolorRamki = System.Drawing.Color.Black;
            this.c_przycisk.KolorSkrotu = System.Drawing.Color.White;
            this.c_przycisk.KolorTla1 = System.Drawing.Color.FromArgb(255, 192, 255);
            this.c_przycisk.KolorTla2 = System.Drawing.Color.White;
            this.c_przycisk.KorektaPolozeniaTekstu = new System.Drawing.Point(-10, -12);
            this.c_przycisk.Location = new System.Drawing.Point(463, 242);
            this.c_przycisk.Margin = new System.Windows.Forms.Padding(0, 1, 1, 0);
            this.c_przycisk.Multiline = false;
            this.c_przycisk.Name = "c_przycisk";
            this.c_przycisk.NowaLokalizacjaSkrotu = null;
            this.c_przycisk.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_przycisk.PokazujPrzyciskZwiekszony = false;
            this.c_przycisk.PosiadaFocus = true;
            this.c_przycisk.PowiekszajFontPoKliknieciu = false;
            this.c_przycisk.PowiekszajPrzyciskPoKliknieciu = false;
            this.c_przycisk.RamkaGrubosc = 0;
            this.c_przycisk.RozmiarZdjecia = new System.Drawing.Size(26, 26);
            this.c_przycisk.Size = new System.Drawing.Size(33, 36);
            this.c_przycisk.SkalujZdjecie = true;
            this.c_przycisk.Skrot = "";
            this.c_przycisk.StanPrzycisku = ForestButton.StanPrzyciskuEnum.Zwykly;
            this.c_przycisk.TabIndex = 57;
            this.c_przycisk.TabStop = false;
            this.c_przycisk.WymuszajOdswiezanie = true;
            this.c_przycisk.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Srodek;
            this.c_przycisk.WyswietlajTylkoZdjecieZamiastTekstu = false;
            this.c_przycisk.Zainicjowana = false;
            this.c_przycisk.ZaznaczonyKolorFont = System.Drawing.Color.White;
            this.c_przycisk.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(255, 129, 51);
            this.c_przycisk.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(233, 93, 15);
            this.c_przycisk.Zdjecie = global::MiviNor.Properties.Resources.ForestPlatnoscPtaszekAktywnyFinal3;
            this.c_przycisk.ZdjecieNajazd = null;
            // 
            // pusta_test
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.c_przycisk);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.forestPictureBox1);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.forestGestListy1);
            this.Controls.Add(this.forestPanel1);
            this.Controls.Add(this.pictureBox1);
            this.Name = "pusta_test";
            this.Size = new System.Drawing.Size(712, 549);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.forestPictureBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private ForestPanel forestPanel1;
        private ForestGestListy forestGestListy1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private ForestPictureBox forestPictureBox1;
        private System.Windows.Forms.PictureBox pictureBox3;
        private ForestLabel forestLabel1;
        private ForestButton c_przycisk;
    }
}
