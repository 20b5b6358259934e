namespace MiviNor
{
    /// <summary>
    /// Wiersz którego używa kontrolka Forest ComboBox
    /// </summary>
    partial class ForestNewComboBoxWiersz
    {
        /// <summary> 
        /// Wymagana zmienna projektanta.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Kod generowany przez Projektanta składników

        /// <summary> 
        /// Metoda wymagana do obsługi projektanta — nie należy modyfikować 
        /// jej zawartości w edytorze kodu.
        /// </summary>
        private void InitializeComponent()
        {
            this.c_tlo = new MiviNor.ForestPanel();
            this.c_zdjecie = new MiviNor.ForestPictureBox();
            this.c_opis = new MiviNor.ForestLabel();
            this.c_tlo.SuspendLayout();
            this.SuspendLayout();
            // 
            // c_tlo
            // 
            this.c_tlo.Aktywny = false;
            this.c_tlo.CausesValidation = false;
            this.c_tlo.Cien = 0;
            this.c_tlo.CienKolor1 = System.Drawing.Color.DimGray;
            this.c_tlo.CienKolor2 = System.Drawing.Color.DarkGray;
            this.c_tlo.Controls.Add(this.c_zdjecie);
            this.c_tlo.Controls.Add(this.c_opis);
            this.c_tlo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c_tlo.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_tlo.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_tlo.KatRysowania = 90;
            this.c_tlo.Kolor1 = System.Drawing.Color.White;
            this.c_tlo.Kolor2 = System.Drawing.Color.White;
            this.c_tlo.KolorKreskowany = null;
            this.c_tlo.KolorNajechanoMyszkaTlo1 = null;
            this.c_tlo.KolorNajechanoMyszkaTlo2 = null;
            this.c_tlo.KolorOpuszczonoMyszkaTlo1 = null;
            this.c_tlo.KolorOpuszczonoMyszkaTlo2 = null;
            this.c_tlo.KolorRamki = System.Drawing.Color.Red;
            this.c_tlo.Location = new System.Drawing.Point(0, 0);
            this.c_tlo.Margin = new System.Windows.Forms.Padding(0);
            this.c_tlo.Name = "c_tlo";
            this.c_tlo.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_tlo.Podswietlony = false;
            this.c_tlo.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.c_tlo.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.c_tlo.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.c_tlo.PrzezroczystoscCienia = 100;
            this.c_tlo.RamkaGrubosc = 2;
            this.c_tlo.RamkaZaokraglenie = 1;
            this.c_tlo.RysowanieBezGradientu = false;
            this.c_tlo.Size = new System.Drawing.Size(425, 47);
            this.c_tlo.TabIndex = 1;
            this.c_tlo.Click += new System.EventHandler(this.c_tloPierwszy_Click);
            this.c_tlo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.c_tlo_MouseDown);
            // 
            // c_zdjecie
            // 
            this.c_zdjecie.BackColor = System.Drawing.Color.Transparent;
            this.c_zdjecie.Enabled = false;
            this.c_zdjecie.Location = new System.Drawing.Point(245, 4);
            this.c_zdjecie.Name = "c_zdjecie";
            this.c_zdjecie.PlynnePrzejscie = true;
            this.c_zdjecie.Size = new System.Drawing.Size(52, 40);
            this.c_zdjecie.Skaluj = true;
            this.c_zdjecie.TabIndex = 2;
            this.c_zdjecie.Text = "forestPictureBox1";
            this.c_zdjecie.Visible = false;
            this.c_zdjecie.Zdjecie = null;
            // 
            // c_opis
            // 
            this.c_opis.BackColor = System.Drawing.Color.Transparent;
            this.c_opis.Enabled = false;
            this.c_opis.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.c_opis.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
            this.c_opis.Location = new System.Drawing.Point(1, 3);
            this.c_opis.MaskujTekst = false;
            this.c_opis.MaxLinii = 10;
            this.c_opis.Multiline = false;
            this.c_opis.Name = "c_opis";
            this.c_opis.Opaque = true;
            this.c_opis.Podswietlona = false;
            this.c_opis.RysujOdbicie = false;
            this.c_opis.Size = new System.Drawing.Size(421, 17);
            this.c_opis.TabIndex = 0;
            this.c_opis.TekstKolor = System.Drawing.Color.Black;
            this.c_opis.TekstZaznaczonyKolor = System.Drawing.Color.White;
            this.c_opis.Text = "forestLabel1";
            this.c_opis.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.c_opis.Zaznaczona = false;
            this.c_opis.ZnakMaski = '•';
            // 
            // ForestNewComboBoxWiersz
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.Controls.Add(this.c_tlo);
            this.ForeColor = System.Drawing.Color.Blue;
            this.Name = "ForestNewComboBoxWiersz";
            this.PosiadaFocus = true;
            this.Size = new System.Drawing.Size(425, 47);
            this.c_tlo.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private ForestPanel c_tlo;
        private ForestLabel c_opis;
        private ForestPictureBox c_zdjecie;
    }
}
