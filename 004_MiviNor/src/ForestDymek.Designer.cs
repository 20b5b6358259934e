namespace MiviNor
{
    partial class ForestDymek
    {
        /// <summary>
        /// Wymagana zmienna projektanta.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ForestPanel forestPanel2;

        /// <summary>
        /// Wyczyść wszystkie używane zasoby.
        /// </summary>
        /// <param name="disposing">prawda, jeżeli zarządzane zasoby powinny zostać zlikwidowane; Fałsz w przeciwnym wypadku.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Kod generowany przez Projektanta formularzy systemu Windows

        /// <summary>
        /// Wymagana metoda obsługi projektanta — nie należy modyfikować
        /// zawartość tej metody z edytorem kodu.
        /// </summary>
        private void InitializeComponent()
        {
            this.forestPanel2 = new ForestPanel();
            this.forestPanel1 = new ForestPanel();
            this.forestPanel3 = new ForestPanel();
            this.forestLabel1 = new ForestLabel();
            this.c_naglowek = new ForestLabel();
            this.forestPanel1.SuspendLayout();
            this.forestPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // forestPanel2
            // 
            this.forestPanel2.Aktywny = false;
            this.forestPanel2.CausesValidation = false;
            this.forestPanel2.Cien = 0;
            this.forestPanel2.CienKolor1 = System.Drawing.Color.DimGray;
            this.forestPanel2.CienKolor2 = System.Drawing.Color.DarkGray;
            this.forestPanel2.DotykObrazKlawiatury = ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.forestPanel2.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.forestPanel2.KatRysowania = 90;
            this.forestPanel2.Kolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(26)))), ((int)(((byte)(30)))));
            this.forestPanel2.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(26)))), ((int)(((byte)(30)))));
            this.forestPanel2.KolorKreskowany = null;
            this.forestPanel2.KolorNajechanoMyszkaTlo1 = null;
            this.forestPanel2.KolorNajechanoMyszkaTlo2 = null;
            this.forestPanel2.KolorOpuszczonoMyszkaTlo1 = null;
            this.forestPanel2.KolorOpuszczonoMyszkaTlo2 = null;
            this.forestPanel2.KolorRamki = System.Drawing.Color.Black;
            this.forestPanel2.Location = new System.Drawing.Point(136, 29);
            this.forestPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.forestPanel2.Name = "forestPanel2";
            this.forestPanel2.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.forestPanel2.PodswietlajDotykowo = true;
            this.forestPanel2.Podswietlony = false;
            this.forestPanel2.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.forestPanel2.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.forestPanel2.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.forestPanel2.PrzezroczystoscCienia = 100;
            this.forestPanel2.RamkaGrubosc = 0;
            this.forestPanel2.RamkaZaokraglenie = 0;
            this.forestPanel2.RysowanieBezGradientu = false;
            this.forestPanel2.Size = new System.Drawing.Size(56, 2);
            this.forestPanel2.TabIndex = 1;
            // 
            // forestPanel1
            // 
            this.forestPanel1.Aktywny = false;
            this.forestPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.forestPanel1.CausesValidation = false;
            this.forestPanel1.Cien = 1;
            this.forestPanel1.CienKolor1 = System.Drawing.Color.Gray;
            this.forestPanel1.CienKolor2 = System.Drawing.Color.Gray;
            this.forestPanel1.Controls.Add(this.forestPanel3);
            this.forestPanel1.Controls.Add(this.c_naglowek);
            this.forestPanel1.DotykObrazKlawiatury = ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.forestPanel1.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.forestPanel1.KatRysowania = 90;
            this.forestPanel1.Kolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(26)))), ((int)(((byte)(30)))));
            this.forestPanel1.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(26)))), ((int)(((byte)(24)))));
            this.forestPanel1.KolorKreskowany = null;
            this.forestPanel1.KolorNajechanoMyszkaTlo1 = null;
            this.forestPanel1.KolorNajechanoMyszkaTlo2 = null;
            this.forestPanel1.KolorOpuszczonoMyszkaTlo1 = null;
            this.forestPanel1.KolorOpuszczonoMyszkaTlo2 = null;
            this.forestPanel1.KolorRamki = System.Drawing.Color.Black;
            this.forestPanel1.Location = new System.Drawing.Point(10, 30);
            this.forestPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.forestPanel1.Name = "forestPanel1";
            this.forestPanel1.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.forestPanel1.PodswietlajDotykowo = true;
            this.forestPanel1.Podswietlony = false;
            this.forestPanel1.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.forestPanel1.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.forestPanel1.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.forestPanel1.PrzezroczystoscCienia = 255;
            this.forestPanel1.RamkaGrubosc = 1;
            this.forestPanel1.RamkaZaokraglenie = 33;
            this.forestPanel1.RysowanieBezGradientu = true;
            this.forestPanel1.Size = new System.Drawing.Size(328, 187);
            this.forestPanel1.TabIndex = 0;
            // 
            // forestPanel3
            // 
            this.forestPanel3.Aktywny = false;
            this.forestPanel3.CausesValidation = false;
            this.forestPanel3.Cien = 1;
            this.forestPanel3.CienKolor1 = System.Drawing.Color.Black;
            this.forestPanel3.CienKolor2 = System.Drawing.Color.Black;
            this.forestPanel3.Controls.Add(this.forestLabel1);
            this.forestPanel3.DotykObrazKlawiatury = ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.forestPanel3.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.forestPanel3.KatRysowania = 90;
            this.forestPanel3.Kolor1 = System.Drawing.Color.White;
            this.forestPanel3.Kolor2 = System.Drawing.Color.White;
            this.forestPanel3.KolorKreskowany = null;
            this.forestPanel3.KolorNajechanoMyszkaTlo1 = null;
            this.forestPanel3.KolorNajechanoMyszkaTlo2 = null;
            this.forestPanel3.KolorOpuszczonoMyszkaTlo1 = null;
            this.forestPanel3.KolorOpuszczonoMyszkaTlo2 = null;
            this.forestPanel3.KolorRamki = System.Drawing.Color.Black;
            this.forestPanel3.Location = new System.Drawing.Point(7, 7);
            this.forestPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.forestPanel3.Name = "forestPanel3";
            this.forestPanel3.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.forestPanel3.PodswietlajDotykowo = true;
            this.forestPanel3.Podswietlony = false;
            this.forestPanel3.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.forestPanel3.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.forestPanel3.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.forestPanel3.PrzezroczystoscCienia = 100;
            this.forestPanel3.RamkaGrubosc = 0;
            this.forestPanel3.RamkaZaokraglenie = 33;
            this.forestPanel3.RysowanieBezGradientu = false;
            this.forestPanel3.Size = new System.Drawing.Size(35, 35);
            this.forestPanel3.TabIndex = 1;
            // 
            // forestLabel1
            // 
            this.forestLabel1.BackColor = System.Drawing.Color.Transparent;
            this.forestLabel1.Enabled = false;
            this.forestLabel1.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.forestLabel1.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
            this.forestLabel1.Location = new System.Drawing.Point(8, 2);
            this.forestLabel1.MaskujTekst = false;
            this.forestLabel1.MaxLinii = 10;
            this.forestLabel1.Multiline = false;
            this.forestLabel1.Name = "forestLabel1";
            this.forestLabel1.Opaque = true;
            this.forestLabel1.Podswietlona = false;
            this.forestLabel1.RysujOdbicie = false;
            this.forestLabel1.Size = new System.Drawing.Size(21, 29);
            this.forestLabel1.SkalujFont = false;
            this.forestLabel1.TabIndex = 0;
            this.forestLabel1.TekstKolor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(26)))), ((int)(((byte)(24)))));
            this.forestLabel1.TekstZaznaczonyKolor = System.Drawing.Color.White;
            this.forestLabel1.Text = "i";
            this.forestLabel1.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.forestLabel1.Zaznaczona = false;
            this.forestLabel1.ZnakMaski = '•';
            // 
            // c_naglowek
            // 
            this.c_naglowek.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.c_naglowek.BackColor = System.Drawing.Color.Transparent;
            this.c_naglowek.Enabled = false;
            this.c_naglowek.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.c_naglowek.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
            this.c_naglowek.Location = new System.Drawing.Point(45, 5);
            this.c_naglowek.MaskujTekst = false;
            this.c_naglowek.MaxLinii = 6;
            this.c_naglowek.Multiline = true;
            this.c_naglowek.Name = "c_naglowek";
            this.c_naglowek.Opaque = true;
            this.c_naglowek.Podswietlona = false;
            this.c_naglowek.RysujOdbicie = false;
            this.c_naglowek.Size = new System.Drawing.Size(269, 20);
            this.c_naglowek.SkalujFont = false;
            this.c_naglowek.TabIndex = 0;
            this.c_naglowek.TekstKolor = System.Drawing.Color.White;
            this.c_naglowek.TekstZaznaczonyKolor = System.Drawing.Color.White;
            this.c_naglowek.Text = "forestLabel1";
            this.c_naglowek.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.c_naglowek.Zaznaczona = false;
            this.c_naglowek.ZnakMaski = '•';
            // 
            // ForestDymek
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.ClientSize = new System.Drawing.Size(348, 225);
            this.Controls.Add(this.forestPanel2);
            this.Controls.Add(this.forestPanel1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ForestDymek";
            this.Opacity = 0.100000009313226D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.forestPanel1.ResumeLayout(false);
            this.forestPanel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ForestPanel forestPanel1;
        private ForestLabel c_naglowek;
        private ForestPanel forestPanel3;
        private ForestLabel forestLabel1;
    }
}
