namespace Forest.SOS.Presentation
{
    partial class MessageBoxForm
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
            this.button1 = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.buba = new MiviNor.ForestProgressBarArrow();
            this.label1 = new System.Windows.Forms.RichTextBox();
            this.welvazaPanel1 = new MiviNor.ForestPanel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.welvazaPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.button1.Location = new System.Drawing.Point(143, 133);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(109, 32);
            this.button1.TabIndex = 1;
            this.button1.Text = "Zamknij";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::Synchronizator.Kontroler.Properties.Resources.dialog_informacja2;
            this.pictureBox1.Location = new System.Drawing.Point(14, 31);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(80, 80);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // buba
            // 
            this.buba.Animuj = false;
            this.buba.BackColor = System.Drawing.Color.Transparent;
            this.buba.GruboscStrzalki = 10;
            this.buba.KolorWypelnienia1 = System.Drawing.Color.FromArgb(65, 166, 42);
            this.buba.KolorWypelnienia2 = System.Drawing.Color.FromArgb(68, 68, 68);
            this.buba.Location = new System.Drawing.Point(15, 31);
            this.buba.Name = "buba";
            this.buba.Size = new System.Drawing.Size(80, 80);
            this.buba.TabIndex = 4;
            this.buba.Visible = false;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.White;
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label1.Location = new System.Drawing.Point(109, 28);
            this.label1.Name = "label1";
            this.label1.ReadOnly = true;
            this.label1.Size = new System.Drawing.Size(281, 91);
            this.label1.TabIndex = 6;
            this.label1.Text = "";
            // 
            // welvazaPanel1
            // 
            this.welvazaPanel1.Aktywny = false;
            this.welvazaPanel1.CausesValidation = false;
            this.welvazaPanel1.Cien = 0;
            this.welvazaPanel1.CienKolor1 = System.Drawing.Color.Black;
            this.welvazaPanel1.CienKolor2 = System.Drawing.Color.FromArgb(64, 64, 64);
            this.welvazaPanel1.Controls.Add(this.label1);
            this.welvazaPanel1.Controls.Add(this.button1);
            this.welvazaPanel1.Controls.Add(this.buba);
            this.welvazaPanel1.Controls.Add(this.pictureBox1);
            this.welvazaPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.welvazaPanel1.DotykObrazKlawiatury = default(MiviNor.ForestPanel.ObrazKlawiaturyEnum);
            this.welvazaPanel1.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.welvazaPanel1.KatRysowania = 90;
            this.welvazaPanel1.Kolor1 = System.Drawing.Color.FromArgb(241, 240, 228);
            this.welvazaPanel1.Kolor2 = System.Drawing.Color.FromArgb(228, 226, 203);
            this.welvazaPanel1.KolorKreskowany = null;
            this.welvazaPanel1.KolorNajechanoMyszkaTlo1 = null;
            this.welvazaPanel1.KolorNajechanoMyszkaTlo2 = null;
            this.welvazaPanel1.KolorOpuszczonoMyszkaTlo1 = null;
            this.welvazaPanel1.KolorOpuszczonoMyszkaTlo2 = null;
            this.welvazaPanel1.KolorRamki = System.Drawing.Color.Black;
            this.welvazaPanel1.Location = new System.Drawing.Point(0, 0);
            this.welvazaPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.welvazaPanel1.Name = "welvazaPanel1";
            this.welvazaPanel1.OrientacjaGradientu = default(MiviNor.ForestPanel.OrientacjaGradientuEnum);
            this.welvazaPanel1.Podswietlony = false;
            this.welvazaPanel1.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.welvazaPanel1.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.welvazaPanel1.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.welvazaPanel1.PrzezroczystoscCienia = 100;
            this.welvazaPanel1.RamkaGrubosc = 0;
            this.welvazaPanel1.RamkaZaokraglenie = 0;
            this.welvazaPanel1.RysowanieBezGradientu = false;
            this.welvazaPanel1.Size = new System.Drawing.Size(400, 173);
            this.welvazaPanel1.TabIndex = 7;
            // 
            // MessageBoxForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(400, 173);
            this.ControlBox = false;
            this.Controls.Add(this.welvazaPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(398, 157);
            this.Name = "MessageBoxForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.welvazaPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private MiviNor.ForestProgressBarArrow buba;
        private System.Windows.Forms.RichTextBox label1;
        private MiviNor.ForestPanel welvazaPanel1;
    }
}
