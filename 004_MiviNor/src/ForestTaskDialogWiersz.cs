/*
 * Shows one element of a task dialog as a selectable list row: its name with value, a description
 * line and a picture. PrzyjmijObiekt binds an element or, given null, hides the content. Every
 * activation change (AktywujWiersz, DezaktywujWiersz, F_zapalWiersz, F_wygasWiersz) calls the base
 * class and then F_zmienKolor to repaint. Clicks on the background panel or on the row itself
 * report the row as selected.
 */
using Common;
using Common.Global;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MiviNor
{
    public class ForestTaskDialogWiersz : ForestWierszListy
    {
        private ForestTaskDialogElement m_element;
        private IContainer components;
        private ForestPanel forestPanel2;
        private PictureBox c_zdjecie;
        private ForestPanel c_linia;
        private ForestPanel c_tlo;
        private ForestLabel c_opis;
        private ForestLabel c_nazwa;

        public ForestTaskDialogWiersz()
        {
            InitializeComponent();
        }

        public override void PrzyjmijObiekt(IIdentyfikowalny obiekt)
        {
            // A non-null object of any other type throws InvalidCastException here; null is
            // accepted and stored.
            m_element = (ForestTaskDialogElement)obiekt;
            // Runs before the null check, so an empty row also hides its separator line.
            F_zmienKolor();

            if (obiekt != null)
            {
                c_nazwa.Visible = true;
                c_zdjecie.Visible = true;
                c_opis.Visible = true;

                c_nazwa.Text = m_element.Nazwa;
                // A null Wartosc gives null, which concatenates as an empty string: Nazwa "Abc"
                // with no value shows "Abc " and with value 5 shows "Abc 5".
                c_nazwa.Text = m_element.Nazwa + " " + m_element.Wartosc?.ToString();
                c_opis.Text = m_element.Opis;
                c_zdjecie.Image = m_element.Zdjecie;
            }
            else
            {
                c_nazwa.Visible = false;
                c_zdjecie.Visible = false;
                c_opis.Visible = false;
            }
        }

        public override void F_zapalWiersz()
        {
            base.F_zapalWiersz();
            F_zmienKolor();
        }

        /// <summary>
        /// The colours depend on m_wierszAktywny from the base row and on whether an element is
        /// bound. An active row gets a light-to-darker green gradient and an inactive one plain
        /// white. Without an element the separator line is hidden.
        /// </summary>
        private void F_zmienKolor()
        {
            c_linia.Visible = true;

            if (m_wierszAktywny)
            {
                c_tlo.Kolor1 = Color.FromArgb(144, 213, 123);
                c_tlo.Kolor2 = Color.FromArgb(123, 192, 107);
            }
            else
            {
                c_tlo.Kolor1 = Color.White;
                c_tlo.Kolor2 = Color.White;
            }

            if(m_element == null)
            {
                c_linia.Visible = false;
            }
        }

        public override void F_wygasWiersz()
        {
            base.F_wygasWiersz();
            F_zmienKolor();
        }

        public override IIdentyfikowalny ZwrocObiekt()
        {
            return m_element;
        }

        public override void AktywujWiersz()
        {
            c_tlo.Aktywny = true;
            base.AktywujWiersz();
            F_zmienKolor();
        }

        public override void DezaktywujWiersz()
        {
            // The panel flag is cleared before the base call, mirroring AktywujWiersz.
            c_tlo.Aktywny = false;
            base.DezaktywujWiersz();
            F_zmienKolor();
        }

        private void c_tlo_Click(object sender, EventArgs e)
        {
            // Both the c_tlo click and the row's own Click are wired to this handler in
            // InitializeComponent.
            UruchomZdarzenieWybrania(this);
        }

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
            forestPanel2 = new ForestPanel();
            c_zdjecie = new PictureBox();
            c_linia = new ForestPanel();
            c_tlo = new ForestPanel();
            c_opis = new ForestLabel();
            c_nazwa = new ForestLabel();
            forestPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)c_zdjecie).BeginInit();
            c_tlo.SuspendLayout();
            SuspendLayout();
            // 
            // forestPanel2
            // 
            forestPanel2.Aktywny = false;
            forestPanel2.BackColor = Color.White;
            forestPanel2.CausesValidation = false;
            forestPanel2.Cien = 0;
            forestPanel2.CienKolor1 = Color.DimGray;
            forestPanel2.CienKolor2 = Color.DarkGray;
            forestPanel2.Controls.Add(c_zdjecie);
            forestPanel2.DotykObrazKlawiatury = ForestPanel.ObrazKlawiaturyEnum.Brak;
            forestPanel2.DotykPogrubienieRamkiPoKliknieciu = -1;
            forestPanel2.KatRysowania = 90F;
            forestPanel2.Kolor1 = Color.Transparent;
            forestPanel2.Kolor2 = Color.Transparent;
            forestPanel2.KolorKreskowany = null;
            forestPanel2.KolorNajechanoMyszkaTlo1 = null;
            forestPanel2.KolorNajechanoMyszkaTlo2 = null;
            forestPanel2.KolorOpuszczonoMyszkaTlo1 = null;
            forestPanel2.KolorOpuszczonoMyszkaTlo2 = null;
            forestPanel2.KolorRamki = Color.FromArgb(166, 166, 166);
            forestPanel2.Location = new Point(6, 1);
            forestPanel2.Margin = new Padding(0, 0, 0, 0);
            forestPanel2.Name = "forestPanel2";
            forestPanel2.Podswietlony = false;
            forestPanel2.PodswietlonyKolor1 = Color.Orange;
            forestPanel2.PodswietlonyKolor2 = Color.Orange;
            forestPanel2.PodswietlonyKolorRamki = Color.White;
            forestPanel2.PrzezroczystoscCienia = 100;
            forestPanel2.RamkaGrubosc = 2;
            forestPanel2.RamkaZaokraglenie = 1;
            forestPanel2.RysowanieBezGradientu = false;
            forestPanel2.Size = new Size(50, 50);
            forestPanel2.TabIndex = 35;
            // 
            // c_zdjecie
            // 
            c_zdjecie.BackColor = Color.Transparent;
            c_zdjecie.Enabled = false;
            c_zdjecie.Location = new Point(1, 1);
            c_zdjecie.Name = "c_zdjecie";
            c_zdjecie.Size = new Size(48, 48);
            c_zdjecie.SizeMode = PictureBoxSizeMode.StretchImage;
            c_zdjecie.TabIndex = 23;
            c_zdjecie.TabStop = false;
            // 
            // c_linia
            // 
            c_linia.Aktywny = false;
            c_linia.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            c_linia.BackColor = Color.White;
            c_linia.CausesValidation = false;
            c_linia.Cien = 0;
            c_linia.CienKolor1 = Color.DimGray;
            c_linia.CienKolor2 = Color.DarkGray;
            c_linia.DotykObrazKlawiatury = ForestPanel.ObrazKlawiaturyEnum.Brak;
            c_linia.DotykPogrubienieRamkiPoKliknieciu = -1;
            c_linia.KatRysowania = 0F;
            c_linia.Kolor1 = Color.FromArgb(224, 223, 227);
            c_linia.Kolor2 = Color.FromArgb(224, 223, 227);
            c_linia.KolorKreskowany = null;
            c_linia.KolorNajechanoMyszkaTlo1 = null;
            c_linia.KolorNajechanoMyszkaTlo2 = null;
            c_linia.KolorOpuszczonoMyszkaTlo1 = null;
            c_linia.KolorOpuszczonoMyszkaTlo2 = null;
            c_linia.KolorRamki = Color.Black;
            c_linia.Location = new Point(4, 51);
            c_linia.Margin = new Padding(0, 0, 0, 0);
            c_linia.Name = "c_linia";
            c_linia.Podswietlony = false;
            c_linia.PodswietlonyKolor1 = Color.Orange;
            c_linia.PodswietlonyKolor2 = Color.Orange;
            c_linia.PodswietlonyKolorRamki = Color.White;
            c_linia.PrzezroczystoscCienia = 100;
            c_linia.RamkaGrubosc = 0;
            c_linia.RamkaZaokraglenie = 0;
            c_linia.RysowanieBezGradientu = false;
            c_linia.Size = new Size(454, 1);
            c_linia.TabIndex = 34;
            // 
            // c_tlo
            // 
            c_tlo.Aktywny = false;
            c_tlo.BackColor = Color.White;
            c_tlo.CausesValidation = false;
            c_tlo.Cien = 0;
            c_tlo.CienKolor1 = Color.DimGray;
            c_tlo.CienKolor2 = Color.DarkGray;
            c_tlo.Controls.Add(forestPanel2);
            c_tlo.Controls.Add(c_linia);
            c_tlo.Controls.Add(c_opis);
            c_tlo.Controls.Add(c_nazwa);
            c_tlo.Dock = DockStyle.Fill;
            c_tlo.DotykObrazKlawiatury = ForestPanel.ObrazKlawiaturyEnum.Brak;
            c_tlo.DotykPogrubienieRamkiPoKliknieciu = -1;
            c_tlo.KatRysowania = 0F;
            c_tlo.Kolor1 = Color.FromArgb(153, 222, 137);
            c_tlo.Kolor2 = Color.FromArgb(153, 222, 137);
            c_tlo.KolorKreskowany = null;
            c_tlo.KolorNajechanoMyszkaTlo1 = Color.FromArgb(228, 227, 218);
            c_tlo.KolorNajechanoMyszkaTlo2 = Color.FromArgb(208, 207, 198);
            c_tlo.KolorOpuszczonoMyszkaTlo1 = Color.White;
            c_tlo.KolorOpuszczonoMyszkaTlo2 = Color.White;
            c_tlo.KolorRamki = Color.Black;
            c_tlo.Location = new Point(0, 0);
            c_tlo.Margin = new Padding(0, 0, 0, 0);
            c_tlo.Name = "c_tlo";
            c_tlo.Podswietlony = false;
            c_tlo.PodswietlonyKolor1 = Color.Orange;
            c_tlo.PodswietlonyKolor2 = Color.Orange;
            c_tlo.PodswietlonyKolorRamki = Color.White;
            c_tlo.PrzezroczystoscCienia = 100;
            c_tlo.RamkaGrubosc = 0;
            c_tlo.RamkaZaokraglenie = 0;
            c_tlo.RysowanieBezGradientu = true;
            c_tlo.Size = new Size(455, 52);
            c_tlo.TabIndex = 3;
            c_tlo.Click += c_tlo_Click;
            // 
            // c_opis
            // 
            c_opis.BackColor = Color.Transparent;
            c_opis.Enabled = false;
            c_opis.Font = new Font("Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 238);
            c_opis.ForeColor = Color.FromArgb(68, 68, 68);
            c_opis.KolorZaznaczenia = Color.Gainsboro;
            c_opis.Location = new Point(66, 31);
            c_opis.MaxLinii = 10;
            c_opis.Multiline = false;
            c_opis.Name = "c_opis";
            c_opis.Opaque = true;
            c_opis.Podswietlona = false;
            c_opis.RysujOdbicie = false;
            c_opis.Size = new Size(74, 16);
            c_opis.TabIndex = 33;
            c_opis.TekstKolor = Color.FromArgb(68, 68, 68);
            c_opis.TekstZaznaczonyKolor = Color.White;
            c_opis.Text = "22%";
            c_opis.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Lewo;
            c_opis.Zaznaczona = false;
            // 
            // c_nazwa
            // 
            c_nazwa.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            c_nazwa.BackColor = Color.Transparent;
            c_nazwa.Enabled = false;
            c_nazwa.Font = new Font("Tahoma", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 238);
            c_nazwa.KolorZaznaczenia = Color.Gainsboro;
            c_nazwa.Location = new Point(61, 6);
            c_nazwa.MaxLinii = 10;
            c_nazwa.Multiline = false;
            c_nazwa.Name = "c_nazwa";
            c_nazwa.Opaque = true;
            c_nazwa.Podswietlona = false;
            c_nazwa.RysujOdbicie = false;
            c_nazwa.Size = new Size(398, 23);
            c_nazwa.TabIndex = 0;
            c_nazwa.TekstKolor = Color.Black;
            c_nazwa.TekstZaznaczonyKolor = Color.White;
            c_nazwa.Text = "Coś tam jakiś towar xxxx xxx";
            c_nazwa.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Lewo;
            c_nazwa.Zaznaczona = false;
            // 
            // ForestTaskDialogWiersz
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(c_tlo);
            Name = "ForestTaskDialogWiersz";
            PosiadaFocus = true;
            Size = new Size(455, 52);
            Click += c_tlo_Click;
            forestPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)c_zdjecie).EndInit();
            c_tlo.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
