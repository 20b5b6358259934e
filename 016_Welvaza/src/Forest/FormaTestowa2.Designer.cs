namespace Forest
{
    partial class FormaTestowa2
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.c_zwaz = new MiviNor.ForestButton();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(48, 83);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // c_zwaz
            // 
            this.c_zwaz.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
            this.c_zwaz.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
            this.c_zwaz.Aktywny = true;
            this.c_zwaz.BackColor = System.Drawing.Color.Transparent;
            this.c_zwaz.Caption = "Przycisk - Odczytaj masę";
            this.c_zwaz.CausesValidation = false;
            this.c_zwaz.Cien = 1;
            this.c_zwaz.CienKolor1 = System.Drawing.Color.Black;
            this.c_zwaz.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.c_zwaz.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.c_zwaz.KatRysowania = 90;
            this.c_zwaz.KliknietyKolorFont = System.Drawing.Color.White;
            this.c_zwaz.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(77)))), ((int)(((byte)(130)))));
            this.c_zwaz.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(79)))), ((int)(((byte)(132)))));
            this.c_zwaz.KolorFont = System.Drawing.Color.White;
            this.c_zwaz.KolorRamki = System.Drawing.Color.Black;
            this.c_zwaz.KolorSkrotu = System.Drawing.Color.White;
            this.c_zwaz.KolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(106)))), ((int)(((byte)(178)))));
            this.c_zwaz.KolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(89)))), ((int)(((byte)(150)))));
            this.c_zwaz.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
            this.c_zwaz.Location = new System.Drawing.Point(25, 151);
            this.c_zwaz.Margin = new System.Windows.Forms.Padding(0, 1, 1, 0);
            this.c_zwaz.Multiline = false;
            this.c_zwaz.Name = "c_zwaz";
            this.c_zwaz.NowaLokalizacjaSkrotu = null;
            this.c_zwaz.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_zwaz.PokazujPrzyciskZwiekszony = false;
            this.c_zwaz.PosiadaFocus = true;
            this.c_zwaz.PowiekszajFontPoKliknieciu = true;
            this.c_zwaz.PowiekszajPrzyciskPoKliknieciu = false;
            this.c_zwaz.RamkaGrubosc = 0;
            this.c_zwaz.RozmiarZdjecia = new System.Drawing.Size(25, 14);
            this.c_zwaz.Size = new System.Drawing.Size(135, 60);
            this.c_zwaz.SkalujZdjecie = true;
            this.c_zwaz.Skrot = "Spacja";
            this.c_zwaz.StanPrzycisku = MiviNor.ForestButton.StanPrzyciskuEnum.Zwykly;
            this.c_zwaz.TabIndex = 76;
            this.c_zwaz.TabStop = false;
            this.c_zwaz.Text = "Odczytaj masę";
            this.c_zwaz.WymuszajOdswiezanie = false;
            this.c_zwaz.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
            this.c_zwaz.WyswietlajTylkoZdjecieZamiastTekstu = false;
            this.c_zwaz.Zainicjowana = false;
            this.c_zwaz.ZaznaczonyKolorFont = System.Drawing.Color.White;
            this.c_zwaz.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(142)))), ((int)(((byte)(215)))));
            this.c_zwaz.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(106)))), ((int)(((byte)(179)))));
            this.c_zwaz.Zdjecie = null;
            this.c_zwaz.ZdjecieNajazd = null;
            this.c_zwaz.Click += new System.EventHandler(this.c_zwaz_Click);
            // 
            // FormaTestowa2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.c_zwaz);
            this.Controls.Add(this.button1);
            this.Name = "FormaTestowa2";
            this.Text = "FormaTestowa2";
            this.Controls.SetChildIndex(this.button1, 0);
            this.Controls.SetChildIndex(this.c_zwaz, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button button1;
        private MiviNor.ForestButton c_zwaz;

    }
}
