using System;
using System.Drawing;
using System.Windows.Forms;
using MiviNor;

namespace RaportBledow
{
  partial class Form1
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private WysylanieDialog wysylanieDialog;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if ( disposing && ( components != null ) ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.forestPanel1 = new MiviNor.ForestPanel();
			this.c_tlo = new MiviNor.ForestPanel();
			this.c_linia = new MiviNor.ForestPanel();
			this.forestLabel3 = new MiviNor.ForestLabel();
			this.c_info = new MiviNor.ForestLabel();
			this.forestPanel3 = new MiviNor.ForestPanel();
			this.forestLabel2 = new MiviNor.ForestLabel();
			this.forestPanel4 = new MiviNor.ForestPanel();
			this.c_email = new TextBox();
			this.forestPanel2 = new MiviNor.ForestPanel();
			this.c_opis = new TextBox();
			this.forestLabel11 = new MiviNor.ForestLabel();
			this.c_anuluj = new MiviNor.ForestButton();
			this.c_ok = new MiviNor.ForestButton();
			this.forestPanel1.SuspendLayout();
			this.c_tlo.SuspendLayout();
			this.forestPanel3.SuspendLayout();
			this.forestPanel4.SuspendLayout();
			this.forestPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// forestPanel1
			// 
			this.forestPanel1.Aktywny = false;
			this.forestPanel1.CausesValidation = false;
			this.forestPanel1.Cien = 0;
			this.forestPanel1.CienKolor1 = System.Drawing.Color.Black;
			this.forestPanel1.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.forestPanel1.Controls.Add(this.c_tlo);
			this.forestPanel1.Controls.Add(this.forestPanel3);
			this.forestPanel1.Controls.Add(this.c_anuluj);
			this.forestPanel1.Controls.Add(this.c_ok);
			this.forestPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.forestPanel1.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
			this.forestPanel1.DotykPogrubienieRamkiPoKliknieciu = -1;
			this.forestPanel1.KatRysowania = 90;
			this.forestPanel1.Kolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(226)))), ((int)(((byte)(202)))));
			this.forestPanel1.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(226)))), ((int)(((byte)(202)))));
			this.forestPanel1.KolorKreskowany = null;
			this.forestPanel1.KolorNajechanoMyszkaTlo1 = null;
			this.forestPanel1.KolorNajechanoMyszkaTlo2 = null;
			this.forestPanel1.KolorOpuszczonoMyszkaTlo1 = null;
			this.forestPanel1.KolorOpuszczonoMyszkaTlo2 = null;
			this.forestPanel1.KolorRamki = System.Drawing.Color.Black;
			this.forestPanel1.Location = new System.Drawing.Point(0, 0);
			this.forestPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.forestPanel1.Name = "forestPanel1";
			this.forestPanel1.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
			this.forestPanel1.Podswietlony = false;
			this.forestPanel1.PodswietlonyKolor1 = System.Drawing.Color.Orange;
			this.forestPanel1.PodswietlonyKolor2 = System.Drawing.Color.Orange;
			this.forestPanel1.PodswietlonyKolorRamki = System.Drawing.Color.White;
			this.forestPanel1.PrzezroczystoscCienia = 100;
			this.forestPanel1.RamkaGrubosc = 0;
			this.forestPanel1.RamkaZaokraglenie = 0;
			this.forestPanel1.RysowanieBezGradientu = false;
			this.forestPanel1.Size = new System.Drawing.Size(570, 482);
			this.forestPanel1.TabIndex = 1;
			// 
			// c_tlo
			// 
			this.c_tlo.Aktywny = false;
			this.c_tlo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.c_tlo.BackColor = Color.White;
			this.c_tlo.CausesValidation = false;
			this.c_tlo.Cien = 0;
			this.c_tlo.CienKolor1 = System.Drawing.Color.DimGray;
			this.c_tlo.CienKolor2 = System.Drawing.Color.DarkGray;
			this.c_tlo.Controls.Add(this.c_linia);
			this.c_tlo.Controls.Add(this.forestLabel3);
			this.c_tlo.Controls.Add(this.c_info);
			this.c_tlo.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
			this.c_tlo.DotykPogrubienieRamkiPoKliknieciu = -1;
			this.c_tlo.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.c_tlo.KatRysowania = 90;
			this.c_tlo.Kolor1 = System.Drawing.Color.White;
			this.c_tlo.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.c_tlo.KolorKreskowany = null;
			this.c_tlo.KolorNajechanoMyszkaTlo1 = null;
			this.c_tlo.KolorNajechanoMyszkaTlo2 = null;
			this.c_tlo.KolorOpuszczonoMyszkaTlo1 = null;
			this.c_tlo.KolorOpuszczonoMyszkaTlo2 = null;
			this.c_tlo.KolorRamki = System.Drawing.Color.Black;
			this.c_tlo.Location = new System.Drawing.Point(0, 0);
			this.c_tlo.Margin = new System.Windows.Forms.Padding(0);
			this.c_tlo.Name = "c_tlo";
			this.c_tlo.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
			this.c_tlo.Podswietlony = false;
			this.c_tlo.PodswietlonyKolor1 = System.Drawing.Color.Orange;
			this.c_tlo.PodswietlonyKolor2 = System.Drawing.Color.Orange;
			this.c_tlo.PodswietlonyKolorRamki = System.Drawing.Color.White;
			this.c_tlo.PrzezroczystoscCienia = 100;
			this.c_tlo.RamkaGrubosc = 0;
			this.c_tlo.RamkaZaokraglenie = 0;
			this.c_tlo.RysowanieBezGradientu = false;
			this.c_tlo.Size = new System.Drawing.Size(570, 120);
			this.c_tlo.TabIndex = 47;
			// 
			// c_linia
			// 
			this.c_linia.Aktywny = false;
			this.c_linia.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.c_linia.BackColor = Color.White;
			this.c_linia.CausesValidation = false;
			this.c_linia.Cien = 0;
			this.c_linia.CienKolor1 = System.Drawing.Color.DimGray;
			this.c_linia.CienKolor2 = System.Drawing.Color.DarkGray;
			this.c_linia.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
			this.c_linia.DotykPogrubienieRamkiPoKliknieciu = -1;
			this.c_linia.KatRysowania = 0;
			this.c_linia.Kolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(223)))), ((int)(((byte)(227)))));
			this.c_linia.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(223)))), ((int)(((byte)(227)))));
			this.c_linia.KolorKreskowany = null;
			this.c_linia.KolorNajechanoMyszkaTlo1 = null;
			this.c_linia.KolorNajechanoMyszkaTlo2 = null;
			this.c_linia.KolorOpuszczonoMyszkaTlo1 = null;
			this.c_linia.KolorOpuszczonoMyszkaTlo2 = null;
			this.c_linia.KolorRamki = System.Drawing.Color.Black;
			this.c_linia.Location = new System.Drawing.Point(5, 37);
			this.c_linia.Margin = new System.Windows.Forms.Padding(0);
			this.c_linia.Name = "c_linia";
			this.c_linia.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
			this.c_linia.Podswietlony = false;
			this.c_linia.PodswietlonyKolor1 = System.Drawing.Color.Orange;
			this.c_linia.PodswietlonyKolor2 = System.Drawing.Color.Orange;
			this.c_linia.PodswietlonyKolorRamki = System.Drawing.Color.White;
			this.c_linia.PrzezroczystoscCienia = 100;
			this.c_linia.RamkaGrubosc = 0;
			this.c_linia.RamkaZaokraglenie = 0;
			this.c_linia.RysowanieBezGradientu = false;
			this.c_linia.Size = new System.Drawing.Size(555, 1);
			this.c_linia.TabIndex = 35;
			// 
			// forestLabel3
			// 
			this.forestLabel3.BackColor = System.Drawing.Color.Transparent;
			this.forestLabel3.CausesValidation = false;
			this.forestLabel3.Enabled = false;
			this.forestLabel3.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.forestLabel3.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
			this.forestLabel3.Location = new System.Drawing.Point(5, 5);
			this.forestLabel3.MaskujTekst = false;
			this.forestLabel3.MaxLinii = 10;
			this.forestLabel3.Multiline = false;
			this.forestLabel3.Name = "forestLabel3";
			this.forestLabel3.Opaque = true;
			this.forestLabel3.Podswietlona = false;
			this.forestLabel3.RysujOdbicie = false;
			this.forestLabel3.Size = new System.Drawing.Size(300, 29);
			this.forestLabel3.SkalujFont = false;
			this.forestLabel3.TabIndex = 43;
			this.forestLabel3.TekstKolor = System.Drawing.Color.Black;
			this.forestLabel3.TekstZaznaczonyKolor = System.Drawing.Color.White;
			this.forestLabel3.Text = "Zgłoś problem";
			this.forestLabel3.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Lewo;
			this.forestLabel3.Zaznaczona = false;
			this.forestLabel3.ZnakMaski = '•';
			// 
			// c_info
			// 
			this.c_info.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.c_info.BackColor = System.Drawing.Color.Transparent;
			this.c_info.Enabled = false;
			this.c_info.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.c_info.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
			this.c_info.Location = new System.Drawing.Point(7, 36);
			this.c_info.MaskujTekst = false;
			this.c_info.MaxLinii = 10;
			this.c_info.Multiline = true;
			this.c_info.Name = "c_info";
			this.c_info.Opaque = true;
			this.c_info.Podswietlona = false;
			this.c_info.RysujOdbicie = false;
			this.c_info.Size = new System.Drawing.Size(553, 80);
			this.c_info.SkalujFont = false;
			this.c_info.TabIndex = 1;
			this.c_info.TekstKolor = System.Drawing.Color.Black;
			this.c_info.TekstZaznaczonyKolor = System.Drawing.Color.White;
			this.c_info.Text = resources.GetString("c_info.Text");
			this.c_info.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Lewo;
			this.c_info.Zaznaczona = false;
			this.c_info.ZnakMaski = '•';
			// 
			// forestPanel3
			// 
			this.forestPanel3.Aktywny = false;
			this.forestPanel3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.forestPanel3.CausesValidation = false;
			this.forestPanel3.Cien = 0;
			this.forestPanel3.CienKolor1 = System.Drawing.Color.Black;
			this.forestPanel3.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.forestPanel3.Controls.Add(this.forestLabel2);
			this.forestPanel3.Controls.Add(this.forestPanel4);
			this.forestPanel3.Controls.Add(this.forestPanel2);
			this.forestPanel3.Controls.Add(this.forestLabel11);
			this.forestPanel3.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
			this.forestPanel3.DotykPogrubienieRamkiPoKliknieciu = -1;
			this.forestPanel3.KatRysowania = 90;
			this.forestPanel3.Kolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(237)))), ((int)(((byte)(228)))));
			this.forestPanel3.Kolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(237)))), ((int)(((byte)(228)))));
			this.forestPanel3.KolorKreskowany = null;
			this.forestPanel3.KolorNajechanoMyszkaTlo1 = null;
			this.forestPanel3.KolorNajechanoMyszkaTlo2 = null;
			this.forestPanel3.KolorOpuszczonoMyszkaTlo1 = null;
			this.forestPanel3.KolorOpuszczonoMyszkaTlo2 = null;
			this.forestPanel3.KolorRamki = System.Drawing.Color.Black;
			this.forestPanel3.Location = new System.Drawing.Point(9, 127);
			this.forestPanel3.Margin = new System.Windows.Forms.Padding(0);
			this.forestPanel3.Name = "forestPanel3";
			this.forestPanel3.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
			this.forestPanel3.Podswietlony = false;
			this.forestPanel3.PodswietlonyKolor1 = System.Drawing.Color.Orange;
			this.forestPanel3.PodswietlonyKolor2 = System.Drawing.Color.Orange;
			this.forestPanel3.PodswietlonyKolorRamki = System.Drawing.Color.White;
			this.forestPanel3.PrzezroczystoscCienia = 100;
			this.forestPanel3.RamkaGrubosc = 0;
			this.forestPanel3.RamkaZaokraglenie = 25;
			this.forestPanel3.RysowanieBezGradientu = false;
			this.forestPanel3.Size = new System.Drawing.Size(550, 280);
			this.forestPanel3.TabIndex = 47;
			// 
			// forestLabel2
			// 
			this.forestLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.forestLabel2.BackColor = System.Drawing.Color.Transparent;
			this.forestLabel2.Enabled = false;
			this.forestLabel2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.forestLabel2.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
			this.forestLabel2.Location = new System.Drawing.Point(12, 223);
			this.forestLabel2.MaskujTekst = false;
			this.forestLabel2.MaxLinii = 10;
			this.forestLabel2.Multiline = false;
			this.forestLabel2.Name = "forestLabel2";
			this.forestLabel2.Opaque = true;
			this.forestLabel2.Podswietlona = false;
			this.forestLabel2.RysujOdbicie = false;
			this.forestLabel2.Size = new System.Drawing.Size(122, 15);
			this.forestLabel2.SkalujFont = false;
			this.forestLabel2.TabIndex = 48;
			this.forestLabel2.TekstKolor = System.Drawing.Color.Black;
			this.forestLabel2.TekstZaznaczonyKolor = System.Drawing.Color.White;
			this.forestLabel2.Text = "Twój adres e-mail:";
			this.forestLabel2.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Lewo;
			this.forestLabel2.Zaznaczona = false;
			this.forestLabel2.ZnakMaski = '•';
			// 
			// forestPanel4
			// 
			this.forestPanel4.Aktywny = false;
			this.forestPanel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.forestPanel4.CausesValidation = false;
			this.forestPanel4.Cien = 0;
			this.forestPanel4.CienKolor1 = System.Drawing.Color.Black;
			this.forestPanel4.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.forestPanel4.Controls.Add(this.c_email);
			this.forestPanel4.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
			this.forestPanel4.DotykPogrubienieRamkiPoKliknieciu = -1;
			this.forestPanel4.KatRysowania = 90;
			this.forestPanel4.Kolor1 = System.Drawing.Color.White;
			this.forestPanel4.Kolor2 = System.Drawing.Color.White;
			this.forestPanel4.KolorKreskowany = null;
			this.forestPanel4.KolorNajechanoMyszkaTlo1 = null;
			this.forestPanel4.KolorNajechanoMyszkaTlo2 = null;
			this.forestPanel4.KolorOpuszczonoMyszkaTlo1 = null;
			this.forestPanel4.KolorOpuszczonoMyszkaTlo2 = null;
			this.forestPanel4.KolorRamki = System.Drawing.Color.FromArgb(((int)(((byte)(188)))), ((int)(((byte)(186)))), ((int)(((byte)(162)))));
			this.forestPanel4.Location = new System.Drawing.Point(12, 244);
			this.forestPanel4.Margin = new System.Windows.Forms.Padding(0);
			this.forestPanel4.Name = "forestPanel4";
			this.forestPanel4.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
			this.forestPanel4.Podswietlony = false;
			this.forestPanel4.PodswietlonyKolor1 = System.Drawing.Color.Orange;
			this.forestPanel4.PodswietlonyKolor2 = System.Drawing.Color.Orange;
			this.forestPanel4.PodswietlonyKolorRamki = System.Drawing.Color.White;
			this.forestPanel4.PrzezroczystoscCienia = 100;
			this.forestPanel4.RamkaGrubosc = 3;
			this.forestPanel4.RamkaZaokraglenie = 1;
			this.forestPanel4.RysowanieBezGradientu = false;
			this.forestPanel4.Size = new System.Drawing.Size(526, 24);
			this.forestPanel4.TabIndex = 47;
			// 
			// c_email
			// 
			this.c_email.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.c_email.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.c_email.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.c_email.Location = new System.Drawing.Point(7, 5);
			this.c_email.Multiline = true;
			this.c_email.Name = "c_email";
			this.c_email.Size = new System.Drawing.Size(514, 14);
			this.c_email.TabIndex = 1;
			this.c_email.Text = "2112122112121212";
			// 
			// forestPanel2
			// 
			this.forestPanel2.Aktywny = false;
			this.forestPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.forestPanel2.CausesValidation = false;
			this.forestPanel2.Cien = 0;
			this.forestPanel2.CienKolor1 = System.Drawing.Color.Black;
			this.forestPanel2.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.forestPanel2.Controls.Add(this.c_opis);
			this.forestPanel2.DotykObrazKlawiatury = MiviNor.ForestPanel.ObrazKlawiaturyEnum.Brak;
			this.forestPanel2.DotykPogrubienieRamkiPoKliknieciu = -1;
			this.forestPanel2.KatRysowania = 90;
			this.forestPanel2.Kolor1 = System.Drawing.Color.White;
			this.forestPanel2.Kolor2 = System.Drawing.Color.White;
			this.forestPanel2.KolorKreskowany = null;
			this.forestPanel2.KolorNajechanoMyszkaTlo1 = null;
			this.forestPanel2.KolorNajechanoMyszkaTlo2 = null;
			this.forestPanel2.KolorOpuszczonoMyszkaTlo1 = null;
			this.forestPanel2.KolorOpuszczonoMyszkaTlo2 = null;
			this.forestPanel2.KolorRamki = System.Drawing.Color.FromArgb(((int)(((byte)(188)))), ((int)(((byte)(186)))), ((int)(((byte)(162)))));
			this.forestPanel2.Location = new System.Drawing.Point(12, 25);
			this.forestPanel2.Margin = new System.Windows.Forms.Padding(0);
			this.forestPanel2.Name = "forestPanel2";
			this.forestPanel2.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
			this.forestPanel2.Podswietlony = false;
			this.forestPanel2.PodswietlonyKolor1 = System.Drawing.Color.Orange;
			this.forestPanel2.PodswietlonyKolor2 = System.Drawing.Color.Orange;
			this.forestPanel2.PodswietlonyKolorRamki = System.Drawing.Color.White;
			this.forestPanel2.PrzezroczystoscCienia = 100;
			this.forestPanel2.RamkaGrubosc = 3;
			this.forestPanel2.RamkaZaokraglenie = 1;
			this.forestPanel2.RysowanieBezGradientu = false;
			this.forestPanel2.Size = new System.Drawing.Size(526, 185);
			this.forestPanel2.TabIndex = 44;
			// 
			// c_opis
			// 
			this.c_opis.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.c_opis.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.c_opis.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.c_opis.Location = new System.Drawing.Point(4, 5);
			this.c_opis.Multiline = true;
			this.c_opis.Name = "c_opis";
			this.c_opis.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.c_opis.ShortcutsEnabled = false;
			this.c_opis.Size = new System.Drawing.Size(516, 175);
			this.c_opis.TabIndex = 0;
			this.c_opis.Text = "1212121212";
			// 
			// forestLabel11
			// 
			this.forestLabel11.BackColor = System.Drawing.Color.Transparent;
			this.forestLabel11.Enabled = false;
			this.forestLabel11.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.forestLabel11.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
			this.forestLabel11.Location = new System.Drawing.Point(11, 5);
			this.forestLabel11.MaskujTekst = false;
			this.forestLabel11.MaxLinii = 10;
			this.forestLabel11.Multiline = false;
			this.forestLabel11.Name = "forestLabel11";
			this.forestLabel11.Opaque = true;
			this.forestLabel11.Podswietlona = false;
			this.forestLabel11.RysujOdbicie = false;
			this.forestLabel11.Size = new System.Drawing.Size(74, 15);
			this.forestLabel11.SkalujFont = false;
			this.forestLabel11.TabIndex = 46;
			this.forestLabel11.TekstKolor = System.Drawing.Color.Black;
			this.forestLabel11.TekstZaznaczonyKolor = System.Drawing.Color.White;
			this.forestLabel11.Text = "Opis błędu:";
			this.forestLabel11.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Lewo;
			this.forestLabel11.Zaznaczona = false;
			this.forestLabel11.ZnakMaski = '•';
			// 
			// c_anuluj
			// 
			this.c_anuluj.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
			this.c_anuluj.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
			this.c_anuluj.Aktywny = true;
			this.c_anuluj.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.c_anuluj.BackColor = System.Drawing.Color.Transparent;
			this.c_anuluj.Caption = "Przycisk - Anuluj";
			this.c_anuluj.CausesValidation = false;
			this.c_anuluj.Cien = 1;
			this.c_anuluj.CienKolor1 = System.Drawing.Color.Black;
			this.c_anuluj.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.c_anuluj.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.c_anuluj.KatRysowania = 90;
			this.c_anuluj.KliknietyKolorFont = System.Drawing.Color.White;
			this.c_anuluj.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(120)))), ((int)(((byte)(30)))));
			this.c_anuluj.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(120)))), ((int)(((byte)(30)))));
			this.c_anuluj.KolorFont = System.Drawing.Color.White;
			this.c_anuluj.KolorRamki = System.Drawing.Color.Black;
			this.c_anuluj.KolorSkrotu = System.Drawing.Color.White;
			this.c_anuluj.KolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(166)))), ((int)(((byte)(42)))));
			this.c_anuluj.KolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(54)))), ((int)(((byte)(139)))), ((int)(((byte)(35)))));
			this.c_anuluj.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
			this.c_anuluj.Location = new System.Drawing.Point(349, 413);
			this.c_anuluj.Margin = new System.Windows.Forms.Padding(0, 1, 1, 0);
			this.c_anuluj.Multiline = false;
			this.c_anuluj.Name = "c_anuluj";
			this.c_anuluj.NowaLokalizacjaSkrotu = null;
			this.c_anuluj.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
			this.c_anuluj.PokazujPrzyciskZwiekszony = false;
			this.c_anuluj.PosiadaFocus = true;
			this.c_anuluj.PowiekszajFontPoKliknieciu = true;
			this.c_anuluj.PowiekszajPrzyciskPoKliknieciu = false;
			this.c_anuluj.RamkaGrubosc = 0;
			this.c_anuluj.RozmiarZdjecia = new System.Drawing.Size(25, 14);
			this.c_anuluj.Size = new System.Drawing.Size(76, 64);
			this.c_anuluj.SkalujZdjecie = true;
			this.c_anuluj.Skrot = "Esc";
			this.c_anuluj.StanPrzycisku = MiviNor.ForestButton.StanPrzyciskuEnum.Zwykly;
			this.c_anuluj.TabIndex = 45;
			this.c_anuluj.TabStop = false;
			this.c_anuluj.Text = "Anuluj";
			this.c_anuluj.WymuszajOdswiezanie = false;
			this.c_anuluj.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
			this.c_anuluj.WyswietlajTylkoZdjecieZamiastTekstu = false;
			this.c_anuluj.Zainicjowana = false;
			this.c_anuluj.ZaznaczonyKolorFont = System.Drawing.Color.White;
			this.c_anuluj.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(203)))), ((int)(((byte)(79)))));
			this.c_anuluj.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(165)))), ((int)(((byte)(42)))));
			this.c_anuluj.Zdjecie = null;
			this.c_anuluj.ZdjecieNajazd = null;
			this.c_anuluj.Click += new EventHandler(this.c_anuluj_Click);
			// 
			// c_ok
			// 
			this.c_ok.AbsolutnaLokalizacjaTekstu = new System.Drawing.Point(-1, -1);
			this.c_ok.AbsolutnaLokalizacjaZdjecie = new System.Drawing.Point(-1, -1);
			this.c_ok.Aktywny = true;
			this.c_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.c_ok.BackColor = System.Drawing.Color.Transparent;
			this.c_ok.Caption = "Przycisk - Wyślij";
			this.c_ok.CausesValidation = false;
			this.c_ok.Cien = 1;
			this.c_ok.CienKolor1 = System.Drawing.Color.Black;
			this.c_ok.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.c_ok.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.c_ok.KatRysowania = 90;
			this.c_ok.KliknietyKolorFont = System.Drawing.Color.White;
			this.c_ok.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(120)))), ((int)(((byte)(30)))));
			this.c_ok.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(120)))), ((int)(((byte)(30)))));
			this.c_ok.KolorFont = System.Drawing.Color.White;
			this.c_ok.KolorRamki = System.Drawing.Color.Black;
			this.c_ok.KolorSkrotu = System.Drawing.Color.White;
			this.c_ok.KolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(166)))), ((int)(((byte)(42)))));
			this.c_ok.KolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(54)))), ((int)(((byte)(139)))), ((int)(((byte)(35)))));
			this.c_ok.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, -1);
			this.c_ok.Location = new System.Drawing.Point(434, 413);
			this.c_ok.Margin = new System.Windows.Forms.Padding(0, 1, 1, 0);
			this.c_ok.Multiline = false;
			this.c_ok.Name = "c_ok";
			this.c_ok.NowaLokalizacjaSkrotu = null;
			this.c_ok.OrientacjaGradientu = MiviNor.ForestPanel.OrientacjaGradientuEnum.Pionowy;
			this.c_ok.PokazujPrzyciskZwiekszony = false;
			this.c_ok.PosiadaFocus = true;
			this.c_ok.PowiekszajFontPoKliknieciu = true;
			this.c_ok.PowiekszajPrzyciskPoKliknieciu = false;
			this.c_ok.RamkaGrubosc = 0;
			this.c_ok.RozmiarZdjecia = new System.Drawing.Size(25, 14);
			this.c_ok.Size = new System.Drawing.Size(126, 64);
			this.c_ok.SkalujZdjecie = true;
			this.c_ok.Skrot = "";
			this.c_ok.StanPrzycisku = MiviNor.ForestButton.StanPrzyciskuEnum.Zwykly;
			this.c_ok.TabIndex = 43;
			this.c_ok.TabStop = false;
			this.c_ok.Text = "Wyślij";
			this.c_ok.WymuszajOdswiezanie = false;
			this.c_ok.WyrownanieTekstu = MiviNor.ForestLabel.WyrownanieTekstuEnum.Srodek;
			this.c_ok.WyswietlajTylkoZdjecieZamiastTekstu = false;
			this.c_ok.Zainicjowana = false;
			this.c_ok.ZaznaczonyKolorFont = System.Drawing.Color.White;
			this.c_ok.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(203)))), ((int)(((byte)(79)))));
			this.c_ok.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(165)))), ((int)(((byte)(42)))));
			this.c_ok.Zdjecie = null;
			this.c_ok.ZdjecieNajazd = null;
			this.c_ok.Click += new EventHandler(this.c_ok_Click);
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(570, 482);
			this.Controls.Add(this.forestPanel1);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Subiekt Sprint Raportuj Błąd";
			this.KeyDown += new KeyEventHandler(this.Form1_KeyDown);
			this.forestPanel1.ResumeLayout(false);
			this.c_tlo.ResumeLayout(false);
			this.forestPanel3.ResumeLayout(false);
			this.forestPanel4.ResumeLayout(false);
			this.forestPanel4.PerformLayout();
			this.forestPanel2.ResumeLayout(false);
			this.forestPanel2.PerformLayout();
			this.ResumeLayout(false);
		}

    #endregion
		private DaneBledu daneBledu;
		private TypOknaEnum typOkna;
		private ForestPanel forestPanel1;
		private ForestLabel c_info;
		private TextBox c_opis;
		private ForestPanel forestPanel2;
		private ForestButton c_ok;
		private ForestButton c_anuluj;
		private ForestLabel forestLabel11;
		private ForestPanel forestPanel3;
		private ForestPanel c_tlo;
		private ForestPanel c_linia;
		private ForestLabel forestLabel3;
		private ForestLabel forestLabel2;
		private ForestPanel forestPanel4;
		private TextBox c_email;
	}
}
