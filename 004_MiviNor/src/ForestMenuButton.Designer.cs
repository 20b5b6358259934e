namespace MiviNor
{
    partial class ForestMenuButton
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
            this.c_tlo = new MiviNor.ForestPanel();
            this.forestLabel1 = new MiviNor.ForestLabel();
            this.pictureBox1 = new MiviNor.ForestPictureBox();
            this.c_tlo.SuspendLayout();
            this.SuspendLayout();
            // 
            // c_tlo
            // 
            this.c_tlo.CausesValidation = false;
            this.c_tlo.Cien = 0;
            this.c_tlo.CienKolor1 = System.Drawing.Color.DimGray;
            this.c_tlo.CienKolor2 = System.Drawing.Color.DarkGray;
            this.c_tlo.Controls.Add(this.pictureBox1);
            this.c_tlo.Controls.Add(this.forestLabel1);
            this.c_tlo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c_tlo.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_tlo.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_tlo.Enabled = false;
            this.c_tlo.KatRysowania = 90;
            this.c_tlo.Kolor1 = System.Drawing.Color.Transparent;
            this.c_tlo.Kolor2 = System.Drawing.Color.Transparent;
            this.c_tlo.KolorKreskowany = null;
            this.c_tlo.KolorRamki = System.Drawing.Color.Black;
            this.c_tlo.Location = new System.Drawing.Point(0, 0);
            this.c_tlo.Margin = new System.Windows.Forms.Padding(0);
            this.c_tlo.Name = "c_tlo";
            this.c_tlo.Podswietlony = false;
            this.c_tlo.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.c_tlo.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.c_tlo.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.c_tlo.PrzezroczystoscCienia = 100;
            this.c_tlo.RamkaGrubosc = 0;
            this.c_tlo.RamkaZaokraglenie = 12;
            this.c_tlo.RysowanieBezGradientu = false;
            this.c_tlo.Size = new System.Drawing.Size(104, 40);
            this.c_tlo.TabIndex = 0;
            // 
            // forestLabel1
            // 
            this.forestLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.forestLabel1.BackColor = System.Drawing.Color.Transparent;
            this.forestLabel1.Enabled = false;
            this.forestLabel1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.forestLabel1.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
            this.forestLabel1.Location = new System.Drawing.Point(68, 22);
            this.forestLabel1.MaxLinii = 10;
            this.forestLabel1.Multiline = false;
            this.forestLabel1.Name = "forestLabel1";
            this.forestLabel1.Opaque = true;
            this.forestLabel1.Podswietlona = false;
            this.forestLabel1.RysujOdbicie = false;
            this.forestLabel1.Size = new System.Drawing.Size(44, 14);
            this.forestLabel1.TabIndex = 16;
            this.forestLabel1.TekstKolor = System.Drawing.Color.White;
            this.forestLabel1.TekstZaznaczonyKolor = System.Drawing.Color.White;
            this.forestLabel1.Text = "[F10]";
            this.forestLabel1.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.forestLabel1.Zaznaczona = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Enabled = false;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.PlynnePrzejscie = true;
            this.pictureBox1.Size = new System.Drawing.Size(100, 50);
            this.pictureBox1.Skaluj = true;
            this.pictureBox1.TabIndex = 17;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Text = "forestPictureBox1";
            this.pictureBox1.Zdjecie = null;
            // 
            // ForestMenuButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Turquoise;
            this.Controls.Add(this.c_tlo);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Name = "ForestMenuButton";
            this.Size = new System.Drawing.Size(104, 40);
            this.MouseLeave += new System.EventHandler(this.ForestPhotoButton_MouseLeave);
            this.c_tlo.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ForestPanel c_tlo;
        private ForestLabel forestLabel1;
        private ForestPictureBox pictureBox1;


    }
}
