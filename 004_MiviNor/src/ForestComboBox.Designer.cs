namespace MiviNor
{
    partial class ForestComboBox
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
            this.c_wiersze = new MiviNor.ForestPanel();
            this.c_tloPierwszy = new MiviNor.ForestPanel();
            this.c_tloStrzalki = new MiviNor.ForestPanel();
            this.c_strzalka = new System.Windows.Forms.PictureBox();
            this.c_pierwszy = new MiviNor.ForestNewComboBoxWiersz();
            this.c_tloPierwszy.SuspendLayout();
            this.c_tloStrzalki.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c_strzalka)).BeginInit();
            this.SuspendLayout();
            // 
            // c_wiersze
            // 
            this.c_wiersze.Aktywny = false;
            this.c_wiersze.CausesValidation = false;
            this.c_wiersze.Cien = 0;
            this.c_wiersze.CienKolor1 = System.Drawing.Color.DimGray;
            this.c_wiersze.CienKolor2 = System.Drawing.Color.DarkGray;
            this.c_wiersze.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_wiersze.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_wiersze.KatRysowania = 90;
            this.c_wiersze.Kolor1 = System.Drawing.Color.Blue;
            this.c_wiersze.Kolor2 = System.Drawing.Color.Yellow;
            this.c_wiersze.KolorKreskowany = null;
            this.c_wiersze.KolorNajechanoMyszkaTlo1 = null;
            this.c_wiersze.KolorNajechanoMyszkaTlo2 = null;
            this.c_wiersze.KolorOpuszczonoMyszkaTlo1 = null;
            this.c_wiersze.KolorOpuszczonoMyszkaTlo2 = null;
            this.c_wiersze.KolorRamki = System.Drawing.Color.Red;
            this.c_wiersze.Location = new System.Drawing.Point(52, 119);
            this.c_wiersze.Margin = new System.Windows.Forms.Padding(0);
            this.c_wiersze.Name = "c_wiersze";
            this.c_wiersze.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_wiersze.Podswietlony = false;
            this.c_wiersze.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.c_wiersze.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.c_wiersze.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.c_wiersze.PrzezroczystoscCienia = 100;
            this.c_wiersze.RamkaGrubosc = 0;
            this.c_wiersze.RamkaZaokraglenie = 0;
            this.c_wiersze.RysowanieBezGradientu = false;
            this.c_wiersze.Size = new System.Drawing.Size(200, 100);
            this.c_wiersze.TabIndex = 1;
            // 
            // c_tloPierwszy
            // 
            this.c_tloPierwszy.Aktywny = false;
            this.c_tloPierwszy.CausesValidation = false;
            this.c_tloPierwszy.Cien = 0;
            this.c_tloPierwszy.CienKolor1 = System.Drawing.Color.DimGray;
            this.c_tloPierwszy.CienKolor2 = System.Drawing.Color.DarkGray;
            this.c_tloPierwszy.Controls.Add(this.c_tloStrzalki);
            this.c_tloPierwszy.Controls.Add(this.c_pierwszy);
            this.c_tloPierwszy.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_tloPierwszy.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_tloPierwszy.KatRysowania = 90;
            this.c_tloPierwszy.Kolor1 = System.Drawing.Color.Red;
            this.c_tloPierwszy.Kolor2 = System.Drawing.Color.Red;
            this.c_tloPierwszy.KolorKreskowany = null;
            this.c_tloPierwszy.KolorNajechanoMyszkaTlo1 = null;
            this.c_tloPierwszy.KolorNajechanoMyszkaTlo2 = null;
            this.c_tloPierwszy.KolorOpuszczonoMyszkaTlo1 = null;
            this.c_tloPierwszy.KolorOpuszczonoMyszkaTlo2 = null;
            this.c_tloPierwszy.KolorRamki = System.Drawing.Color.Blue;
            this.c_tloPierwszy.Location = new System.Drawing.Point(0, 0);
            this.c_tloPierwszy.Margin = new System.Windows.Forms.Padding(0);
            this.c_tloPierwszy.Name = "c_tloPierwszy";
            this.c_tloPierwszy.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_tloPierwszy.Podswietlony = false;
            this.c_tloPierwszy.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.c_tloPierwszy.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.c_tloPierwszy.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.c_tloPierwszy.PrzezroczystoscCienia = 100;
            this.c_tloPierwszy.RamkaGrubosc = 0;
            this.c_tloPierwszy.RamkaZaokraglenie = 0;
            this.c_tloPierwszy.RysowanieBezGradientu = false;
            this.c_tloPierwszy.Size = new System.Drawing.Size(332, 84);
            this.c_tloPierwszy.TabIndex = 0;
            // 
            // c_tloStrzalki
            // 
            this.c_tloStrzalki.Aktywny = false;
            this.c_tloStrzalki.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.c_tloStrzalki.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(104)))), ((int)(((byte)(104)))));
            this.c_tloStrzalki.CausesValidation = false;
            this.c_tloStrzalki.Cien = 0;
            this.c_tloStrzalki.CienKolor1 = System.Drawing.Color.Black;
            this.c_tloStrzalki.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.c_tloStrzalki.Controls.Add(this.c_strzalka);
            this.c_tloStrzalki.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_tloStrzalki.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_tloStrzalki.Enabled = false;
            this.c_tloStrzalki.KatRysowania = 90;
            this.c_tloStrzalki.Kolor1 = System.Drawing.Color.Transparent;
            this.c_tloStrzalki.Kolor2 = System.Drawing.Color.Transparent;
            this.c_tloStrzalki.KolorKreskowany = null;
            this.c_tloStrzalki.KolorNajechanoMyszkaTlo1 = null;
            this.c_tloStrzalki.KolorNajechanoMyszkaTlo2 = null;
            this.c_tloStrzalki.KolorOpuszczonoMyszkaTlo1 = null;
            this.c_tloStrzalki.KolorOpuszczonoMyszkaTlo2 = null;
            this.c_tloStrzalki.KolorRamki = System.Drawing.Color.Black;
            this.c_tloStrzalki.Location = new System.Drawing.Point(305, 2);
            this.c_tloStrzalki.Margin = new System.Windows.Forms.Padding(0);
            this.c_tloStrzalki.Name = "c_tloStrzalki";
            this.c_tloStrzalki.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_tloStrzalki.Podswietlony = false;
            this.c_tloStrzalki.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.c_tloStrzalki.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.c_tloStrzalki.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.c_tloStrzalki.PrzezroczystoscCienia = 100;
            this.c_tloStrzalki.RamkaGrubosc = 0;
            this.c_tloStrzalki.RamkaZaokraglenie = 0;
            this.c_tloStrzalki.RysowanieBezGradientu = true;
            this.c_tloStrzalki.Size = new System.Drawing.Size(24, 79);
            this.c_tloStrzalki.TabIndex = 3;
            this.c_tloStrzalki.SizeChanged += new System.EventHandler(this.c_tloStrzalki_SizeChanged);
            // 
            // c_strzalka
            // 
            this.c_strzalka.BackColor = System.Drawing.Color.Transparent;
            this.c_strzalka.Image = global::MiviNor.Properties.Resources.strzalka_mala_czarna21;
            this.c_strzalka.Location = new System.Drawing.Point(5, 3);
            this.c_strzalka.Name = "c_strzalka";
            this.c_strzalka.Size = new System.Drawing.Size(12, 7);
            this.c_strzalka.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.c_strzalka.TabIndex = 2;
            this.c_strzalka.TabStop = false;
            // 
            // c_pierwszy
            // 
            this.c_pierwszy.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.c_pierwszy.BackColor = System.Drawing.Color.Red;
            this.c_pierwszy.Caption = "";
            this.c_pierwszy.CausesValidation = false;
            this.c_pierwszy.ForeColor = System.Drawing.Color.Red;
            this.c_pierwszy.Index = 0;
            this.c_pierwszy.KolorFont = System.Drawing.Color.Black;
            this.c_pierwszy.KolorRamki = null;
            this.c_pierwszy.KolorTla1 = System.Drawing.Color.White;
            this.c_pierwszy.KolorTla2 = System.Drawing.Color.White;
            this.c_pierwszy.Location = new System.Drawing.Point(2, 2);
            this.c_pierwszy.Name = "c_pierwszy";
            this.c_pierwszy.Podswietlony = false;
            this.c_pierwszy.PodswietlonyKolor1 = System.Drawing.Color.Gray;
            this.c_pierwszy.PodswietlonyKolor2 = System.Drawing.Color.Gray;
            this.c_pierwszy.PosiadaFocus = true;
            this.c_pierwszy.Size = new System.Drawing.Size(327, 80);
            this.c_pierwszy.TabIndex = 0;
            this.c_pierwszy.Tekst = "ComboBox";
            this.c_pierwszy.Wartosc = null;
            this.c_pierwszy.Zainicjowana = false;
            this.c_pierwszy.Zdjecie = null;
            // 
            // ForestComboBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.c_wiersze);
            this.Controls.Add(this.c_tloPierwszy);
            this.Name = "ForestComboBox";
            this.PosiadaFocus = true;
            this.Size = new System.Drawing.Size(381, 259);
            this.c_tloPierwszy.ResumeLayout(false);
            this.c_tloStrzalki.ResumeLayout(false);
            this.c_tloStrzalki.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c_strzalka)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private ForestNewComboBoxWiersz c_pierwszy;
        private ForestPanel c_tloPierwszy;
        private ForestPanel c_wiersze;
        private System.Windows.Forms.PictureBox c_strzalka;
        private ForestPanel c_tloStrzalki;

    }
}
