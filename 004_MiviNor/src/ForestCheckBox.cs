/*
 * Wraps one ForestButton as a toggle that shows a tick image when checked. A mouse press on the
 * inner button flips Zaznaczony, which raises Zaznaczono and calls F_odswiez. Aktywny also goes
 * through F_odswiez, which picks the image, colours and enabled state from both flags together. A
 * fresh check starts a 12 ms timer that widens the tick image from 1 pixel until it reaches its
 * full width. Colour setters store the value and push it to the button at once, and the active
 * state reapplies the background and font colours.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MiviNor
{
    public class ForestCheckBox:ForestUserControl
    {
        #region Wlasciwosci
        public enum KolorAktywnegoEnum
        {
            Czerwony,Niebieski
        }
        KolorAktywnegoEnum m_kolorAktywnego;
        /// <summary>
        /// Picks the image kept in m_zdjecieNieaktywne, which F_odswiez shows only while the box is
        /// checked and Aktywny is false. The button is not refreshed here, so the change appears on
        /// the next F_odswiez call.
        /// </summary>
        public KolorAktywnegoEnum KolorAktywnego
        {
            get { return m_kolorAktywnego; }
            set 
            { 
                m_kolorAktywnego = value;
                if(m_kolorAktywnego==KolorAktywnegoEnum.Czerwony)
                {
                    m_zdjecieNieaktywne = Properties.Resources.ForestPlatnoscPtaszekAktywnyFinal3;
                }
                else
                {
                    m_zdjecieNieaktywne = Properties.Resources.ForestPlatnoscPtaszekAktywnyFinalNiebieski;
                }
            }
        }
        public enum KolorPtaszkaEnum
        {
            Bialy,Czarny
        }
        KolorPtaszkaEnum m_kolorPtaszka;
        /// <summary>
        /// Picks m_zdjecieAktywne, the image used while checked and Aktywny is true. Its width is
        /// also the target the tick animation grows toward. Like KolorAktywnego, this setter does
        /// not refresh the button.
        /// </summary>
        public KolorPtaszkaEnum KolorPtaszka
        {
            get { return m_kolorPtaszka; }
            set 
            {
                m_kolorPtaszka = value;
                if(m_kolorPtaszka==KolorPtaszkaEnum.Bialy)
                {
                    m_zdjecieAktywne = Properties.Resources.ForestPlatnoscPtaszekNieAktywnyFinal2;
                }
                else
                {
                    m_zdjecieAktywne = Properties.Resources.ForestPlatnoscPtaszekNieAktywnyFinal2czarny;
                }
            }
        }
        string m_tekst = "Reszta";        
        Image m_zdjecieAktywne = Properties.Resources.ForestPlatnoscPtaszekNieAktywnyFinal2;
        Image m_zdjecieNieaktywne = Properties.Resources.ForestPlatnoscPtaszekAktywnyFinal3;
        Timer c_zegar = new Timer();        
        public string Tekst
        {
            get
            {
                return m_tekst;
            }
            set
            {
                // The constructor copies the default text to the button, so both start the same.
                m_tekst = value;
                c_przycisk.Text = m_tekst;
            }
        }        
        /// <summary>
        /// Raised only when Zaznaczony really changes, after the image has been refreshed, and it
        /// carries the new checked value.
        /// </summary>
        public event ZaznaczonoDelegat Zaznaczono;        
        bool m_moznaOdznaczyc = true;
        /// <summary>
        /// Any background colour, including the designer's Turquoise, is replaced with Transparent.
        /// The nested change call then sets the same value, so no further change is raised.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            this.BackColor = Color.Transparent;
        }
        bool m_zdjecieCentrujNaGorze;
        public bool ZdjecieCentrujNaGorze
        {
            get { return m_zdjecieCentrujNaGorze; }
            set 
            {
                m_zdjecieCentrujNaGorze = value;
                // Only the true case moves the text. Setting false keeps whatever offset was
                // applied before.
                if (value)
                {
                    c_przycisk.KorektaPolozeniaTekstu = new Point(-10,-12);
                    c_przycisk.Refresh();
                }
            }
        }
        bool m_aktywny;
        public bool Aktywny
        {
            get
            {
                return m_aktywny;
            }
            set
            {
                m_aktywny = value;
                // Passing the current checked state means an already checked box shows its tick at
                // full width at once instead of replaying the animation, unless an animation is
                // still running.
                F_odswiez(m_zaznaczony);

            }
        }
        bool m_zaznaczony;
        public bool Zaznaczony
        {
            get 
            {
                return m_zaznaczony;
            }
            set
            {
                // Assigning the same value does nothing, so neither the refresh nor the event runs
                // twice.
                if(m_zaznaczony!=value)
                {
                    m_zaznaczony = value;
                    // Passing false forces the animated path in F_odswiez, so a new check grows
                    // the tick from 1 pixel.
                    F_odswiez(false);
                    if (Zaznaczono!=null)
                    {
                        Zaznaczono(m_zaznaczony);
                        
                    }
                }
            }
        }
        #endregion
        public delegate void ZaznaczonoDelegat(bool zaznaczony);
        /// <summary>
        /// Image scaling is turned off over the designer setting, so RozmiarZdjecia controls the
        /// drawn size during the animation. F_odswiez is not called here, so the button keeps its
        /// designer colours and stays enabled until Aktywny is set or the box is checked.
        /// </summary>
        public ForestCheckBox()
        {
            InitializeComponent();
            c_przycisk.SkalujZdjecie = false;
            c_przycisk.Text = m_tekst;
            c_zegar.Interval = 12;
            c_zegar.Tick += c_zegar_Tick;
            this.Size = new Size(65, 65);
        }
        /// <summary>
        /// Widens the image by 2 pixels per tick, keeping its height, and stops the timer once the
        /// width reaches the active image width. For a 30-pixel image the widths run 1, 3, …, 29,
        /// 31, and the 16th tick disables the timer.
        /// </summary>
        private void c_zegar_Tick(object sender, EventArgs e)
        {
            if(c_przycisk.RozmiarZdjecia.Width<m_zdjecieAktywne.Width)
            {                
                c_przycisk.RozmiarZdjecia = new Size(c_przycisk.RozmiarZdjecia.Width + 2, c_przycisk.RozmiarZdjecia.Height);                
                c_przycisk.Zdjecie = c_przycisk.Zdjecie;
                return;
            }
            c_zegar.Enabled = false;
        }
        /// <summary>
        /// jestZaznaczony only chooses between showing the full image and restarting the animation;
        /// the branches themselves read m_aktywny and m_zaznaczony.
        /// </summary>
        private void F_odswiez(bool jestZaznaczony)
        {
            if(m_aktywny)
            {
                if(m_zaznaczony)
                {
                    // The full image appears only when the caller passes true and no animation is
                    // in progress. Otherwise the width restarts at 1 and the timer grows it again.
                    if (jestZaznaczony && !c_zegar.Enabled)
                    {
                        c_przycisk.Zdjecie = m_zdjecieAktywne;
                        c_przycisk.RozmiarZdjecia = m_zdjecieAktywne.Size;
                    }
                    else
                    {
                        c_przycisk.Zdjecie = m_zdjecieAktywne;
                        c_przycisk.RozmiarZdjecia = new Size(1, m_zdjecieAktywne.Height);
                        c_zegar.Enabled = true;
                    }
                }
                else
                {
                    c_przycisk.Zdjecie = null;
                }
                // The active state restores the stored background and font colours and re-enables
                // the button, so mouse presses can toggle it again.
                c_przycisk.KolorTla1 = m_kolorTla1;
                c_przycisk.KolorTla2 = m_kolorTla2;
                c_przycisk.Cien = 1;
                c_przycisk.KolorFont = m_kolorFont;
                c_przycisk.Enabled = true;
                
            }
            else
            {
                // The inactive state shows m_zdjecieNieaktywne without animation, clears both
                // backgrounds and the shadow, and uses a fixed orange font. It also disables the
                // button, which stops toggling by mouse; code can still set Zaznaczony.
                if(m_zaznaczony)
                {
                    c_przycisk.Zdjecie = m_zdjecieNieaktywne;
                }
                else
                {
                    c_przycisk.Zdjecie = null;
                }
                c_przycisk.KolorTla1 = Color.Transparent;
                c_przycisk.KolorTla2 = Color.Transparent;
                c_przycisk.Cien = 0;
                c_przycisk.KolorFont = Color.FromArgb(231, 93, 15);
                c_przycisk.Enabled = false;
                
            }
            
        }
        /// <summary>
        /// When false, a press on a checked box leaves it checked, so only code can clear it.
        /// </summary>
        public bool MoznaOdznaczyc 
        {
            get { return m_moznaOdznaczyc; }
            set { m_moznaOdznaczyc = value; }
        }
        #region Klicniecie
        /// <summary>
        /// Toggling happens on mouse down of any mouse button, not on click. The empty Click
        /// handler below takes no part in it.
        /// </summary>
        private void c_przycisk_MouseDown(object sender, MouseEventArgs e)
        {
            if (!m_zaznaczony)
            {
                Zaznaczony = true;
            }
            else
            {
                if (m_moznaOdznaczyc)
                {
                    Zaznaczony = false;
                }
            }
        }
        private void c_przycisk_Click(object sender, EventArgs e)
        {
            
        }
        #endregion
        #region Grafika
        /// <summary>
        /// F_odswiez reapplies only KolorTla1, KolorTla2 and KolorFont. The clicked and selected
        /// colours reach the button only through their setters, and until then the designer values
        /// apply, some of which differ from these field defaults.
        /// </summary>
        Color m_kolorTla1 = Color.FromArgb(232, 93, 15);
        public Color KolorTla1
        {
            get
            {
                return m_kolorTla1;
            }
            set
            {
                m_kolorTla1 = value;
                c_przycisk.KolorTla1 = value;
            }
        }
        Color m_kolorTla2 = Color.FromArgb(195, 78, 13);
        public Color KolorTla2
        {
            get
            {
                return m_kolorTla2;
            }
            set
            {
                m_kolorTla2 = value;
                c_przycisk.KolorTla2 = value;
            }
        }

        Color m_kolorFont = Color.White;
        public Color KolorFont
        {
            get
            {
                return m_kolorFont;
            }
            set
            {
                m_kolorFont = value;
                c_przycisk.KolorFont = value;
            }
        }
        Color m_kliknietyKolorTla1 = Color.FromArgb(176, 70, 12);
        public Color KliknietyKolorTla1
        {
            get
            {
                return m_kliknietyKolorTla1;
            }
            set
            {
                m_kliknietyKolorTla1 = value;
                c_przycisk.KliknietyKolorTla1 = value;
            }
        }
        Color m_kliknietyKolorTla2 = Color.FromArgb(173, 69, 11);
        public Color KliknietyKolorTla2
        {
            get
            {
                return m_kliknietyKolorTla2;
            }
            set
            {
                m_kliknietyKolorTla2 = value;
                c_przycisk.KliknietyKolorTla2 = value;
            }
        }
        Color m_kliknietyKolorFont = Color.White;
        public Color KliknietyKolorFont
        {
            get
            {
                return m_kliknietyKolorFont;
            }
            set
            {
                m_kliknietyKolorFont = value;
                c_przycisk.KliknietyKolorFont = value;
            }
        }
        Color m_zaznaczonyKolorTla1 = Color.FromArgb(255,129,51);
        public Color ZaznaczonyKolorTla1
        {
            get
            {
                return m_zaznaczonyKolorTla1;
            }
            set
            {
                m_zaznaczonyKolorTla1 = value;
                c_przycisk.ZaznaczonyKolorTla1 = value;
            }
        }
        Color m_zaznaczonyKolorTla2 = Color.FromArgb(233, 93, 15);
        public Color ZaznaczonyKolorTla2
        {
            get
            {
                return m_zaznaczonyKolorTla2;
            }
            set
            {
                m_zaznaczonyKolorTla2 = value;
                c_przycisk.ZaznaczonyKolorTla2 = value;
            }
        }
        Color m_zaznaczonyKolorFont = Color.White;
        public Color ZaznaczonyKolorFont
        {
            get
            {
                return m_zaznaczonyKolorFont;
            }
            set
            {
                m_zaznaczonyKolorFont = value;
                c_przycisk.ZaznaczonyKolorFont = value;
            }
        }
        #endregion

        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;
        private ForestButton c_przycisk;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the inner button anchored on all sides so it fills the 65 by 65 control. Image
        /// scaling is turned on here and then off again in the constructor, and MouseDown is wired
        /// to the toggle handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.c_przycisk = new ForestButton();
            this.SuspendLayout();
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
            this.c_przycisk.Caption = "Przycisk - coś tam";
            this.c_przycisk.CausesValidation = false;
            this.c_przycisk.Cien = 1;
            this.c_przycisk.CienKolor1 = System.Drawing.Color.Black;
            this.c_przycisk.CienKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.c_przycisk.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.c_przycisk.KatRysowania = 90;
            this.c_przycisk.KliknietyKolorFont = System.Drawing.Color.White;
            this.c_przycisk.KliknietyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(70)))), ((int)(((byte)(12)))));
            this.c_przycisk.KliknietyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(70)))), ((int)(((byte)(12)))));
            this.c_przycisk.KolorFont = System.Drawing.Color.White;
            this.c_przycisk.KolorRamki = System.Drawing.Color.Black;
            this.c_przycisk.KolorSkrotu = System.Drawing.Color.White;
            this.c_przycisk.KolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(93)))), ((int)(((byte)(15)))));
            this.c_przycisk.KolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(93)))), ((int)(((byte)(15)))));
            this.c_przycisk.KorektaPolozeniaTekstu = new System.Drawing.Point(-1, 3);
            this.c_przycisk.Location = new System.Drawing.Point(0, 0);
            this.c_przycisk.Margin = new System.Windows.Forms.Padding(0, 1, 1, 0);
            this.c_przycisk.Multiline = false;
            this.c_przycisk.NadpiszCzcionke = false;
            this.c_przycisk.Name = "c_przycisk";
            this.c_przycisk.NowaLokalizacjaSkrotu = null;
            this.c_przycisk.OffsetZdjecia = new System.Drawing.Point(0, 0);
            this.c_przycisk.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_przycisk.PodswietlonyKolor1 = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(161)))), ((int)(((byte)(161)))));
            this.c_przycisk.PodswietlonyKolor2 = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(161)))), ((int)(((byte)(161)))));
            this.c_przycisk.PokazujPrzyciskZwiekszony = false;
            this.c_przycisk.PosiadaFocus = true;
            this.c_przycisk.PowiekszajFontPoKliknieciu = false;
            this.c_przycisk.PowiekszajPrzyciskPoKliknieciu = false;
            this.c_przycisk.RamkaGrubosc = 0;
            this.c_przycisk.RozmiarZdjecia = new System.Drawing.Size(30, 30);
            this.c_przycisk.Size = new System.Drawing.Size(65, 65);
            this.c_przycisk.SkalujZdjecie = true;
            this.c_przycisk.Skrot = "";
            this.c_przycisk.StanPrzycisku = ForestButton.StanPrzyciskuEnum.Zwykly;
            this.c_przycisk.TabIndex = 56;
            this.c_przycisk.TabStop = false;
            this.c_przycisk.Text = "coś tam";
            this.c_przycisk.WymuszajOdswiezanie = true;
            this.c_przycisk.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Srodek;
            this.c_przycisk.WyswietlajTylkoZdjecieZamiastTekstu = false;
            this.c_przycisk.Zainicjowana = false;
            this.c_przycisk.ZaznaczonyKolorFont = System.Drawing.Color.White;
            this.c_przycisk.ZaznaczonyKolorTla1 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(129)))), ((int)(((byte)(51)))));
            this.c_przycisk.ZaznaczonyKolorTla2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(129)))), ((int)(((byte)(51)))));
            this.c_przycisk.Zdjecie = null;
            this.c_przycisk.ZdjecieNajazd = null;
            this.c_przycisk.Click += new System.EventHandler(this.c_przycisk_Click);
            this.c_przycisk.MouseDown += new System.Windows.Forms.MouseEventHandler(this.c_przycisk_MouseDown);
            // 
            // ForestCheckBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Turquoise;
            this.Controls.Add(this.c_przycisk);
            this.Name = "ForestCheckBox";
            this.Size = new System.Drawing.Size(65, 65);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
