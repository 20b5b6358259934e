/*
 * Shows a vertical stack of ForestButton children that works as a single-choice group and reports
 * the chosen one through WybranoPrzycisk. Setting IloscPrzyciskow, directly or through
 * F_dodajElement, rebuilds every child from the stored labels, and empty labels become 1-pixel
 * disabled separators. OnResize then stacks the children top to bottom and shares the height among
 * the labelled ones. F_odswiez pushes the control's colours, font, images and shortcut placement
 * onto the children, and most appearance setters call it. Mouse-down or F_wybierzOpcje goes
 * through PrzyciskObslugaMyszy, which restores the previous selection's look, highlights the new
 * one and raises the event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace MiviNor
{
    /// <summary>
    /// Makes WybranoPrzycisk the event the Windows Forms designer binds by default.
    /// </summary>
    [DefaultEvent("WybranoPrzycisk")]
    public class ForestGroupButtons : ForestUserControl
    {
        /// <summary>
        /// Dispose releases this only when it is set; InitializeComponent here does not create it.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// InitializeComponent runs first, so the Size set here replaces the one it sets. Setting
        /// IloscPrzyciskow to 0 builds no buttons. The Font assignment reaches OnFontChanged, which
        /// refreshes an empty list.
        /// </summary>
        public ForestGroupButtons()
        {
            InitializeComponent();
            this.TabStop = false;
            this.DoubleBuffered = true;
            IloscPrzyciskow = 0;
            this.Font = new Font("Tahoma", 12.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Size = new Size(100, 200);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // WS_EX_COMPOSITED makes Windows paint the control and its children together in
                // one double-buffered pass, which limits flicker while many children are resized
                // or recoloured.
                cp.ExStyle |= 0x02000000;//WS_EX_COMPOSITED
                return cp;
            }
        }

        /// <summary>
        /// Określa zaokrąglenie
        /// </summary>
        private int m_zaokraglenie=0;
        public int RamkaZaokraglenie
        {
            get { return m_zaokraglenie; }
            set { m_zaokraglenie = value; F_odswiez(); }
        }

        /// <summary>
        /// Stylistyka ramki
        /// </summary>
        private int m_grubosc = 0;

        public int RamkaGrubosc
        {
            get { return m_grubosc; }
            set { m_grubosc = value; F_odswiez(); }
        }
        /// <summary>
        /// Nazwy przycisków
        /// </summary>
        private String[] m_nazwy;

        /// <summary>
        /// Assigning copies labels onto existing children by position and stops at the shorter of
        /// the two. It never adds or removes children, so extra labels wait for the next rebuild in
        /// F_tworzPrzyciski. OnResize and F_odswiez classify a child by its current Text, not by
        /// how it was created.
        /// </summary>
        public String[] EtykietyPrzyciskow
        {
            get { return m_nazwy; }
            set
            {
                m_nazwy = value;
                if(m_nazwy!=null&&m_przyciski!=null)
                {
                    for (int ii = 0; ii < m_nazwy.Length;ii++ )
                    {
                        if(ii<m_przyciski.Count)
                        {
                            m_przyciski[ii].Text = m_nazwy[ii];
                        }
                        
                    }
                }
            }
        }
        /// <summary>
        /// oddzielne kolory po najechaniu
        /// </summary>
        private Color[] m_koloryPrzyciskowNajechane;

        /// <summary>
        /// Stored per position. The setter refreshes only when both the array and the child list
        /// are non-null.
        /// </summary>
        public Color[] KoloryPrzyciskowNajechane
        {
            get { return m_koloryPrzyciskowNajechane; }
            set
            {
                m_koloryPrzyciskowNajechane = value;
                if(m_koloryPrzyciskowNajechane!=null&&m_przyciski!=null)
                {
                    F_odswiez();
                }
            }
        }

        private Boolean m_Multiline=false;

        /// <summary>
        /// Read only when F_tworzPrzyciski creates children, so a change reaches existing buttons
        /// only after the next rebuild.
        /// </summary>
        public Boolean Multiline
        {
            get { return m_Multiline; }
            set { m_Multiline = value; }
        }
        

        /// <summary>
        /// oddzielne kolory dla przycisków (wyłącza kolory tła i kliknięte)
        /// </summary>
        private Color[] m_koloryPrzyciskow;

        /// <summary>
        /// When non-null, entry i drives the normal and clicked backgrounds of child i in the full
        /// list, separators counted. It also drives the selection background, replacing KolorTla1,
        /// KliknietyKolorTla1 and the Wybrany colours. Children past the end of the array keep
        /// their current colours.
        /// </summary>
        public Color[] KoloryPrzyciskowZwykleIKlikniete
        {
            get { return m_koloryPrzyciskow; }
            set
            {
                m_koloryPrzyciskow = value;
                if (m_koloryPrzyciskow != null && m_przyciski != null)
                {
                    F_odswiez();
                }
            }
        }

        /// <summary>
        /// przesunięcie skrótu klawiszowego
        /// </summary>
        private Nullable<Point> m_przesuniecieSkrotu = null;
        /// <summary>
        /// When null, F_odswiez clears NowaLokalizacjaSkrotu on each child. Otherwise this offset
        /// is added to a bottom-right position computed per child.
        /// </summary>
        public Nullable<Point> przesuniecieSkrotu
        {
            get { return m_przesuniecieSkrotu; }
            set { m_przesuniecieSkrotu = value; F_odswiez(); }
        }

        private String[] m_skroty;
        /// <summary>
        /// Skróty w prawym dolnym rogu przycisku
        /// </summary>
        public String[] SkrotyPrzyciskow
        {
            get { return m_skroty; }
            // Matched to children by position, like the labels. No refresh runs here, so a
            // placement already computed from przesuniecieSkrotu keeps using the previous shortcut
            // text until the next F_odswiez.
            set
            {
                m_skroty = value;
                if (m_skroty != null && m_przyciski != null)
                {
                    for (int ii = 0; ii < m_skroty.Length; ii++)
                    {
                        if (ii < m_przyciski.Count)
                        {
                            m_przyciski[ii].Skrot = m_skroty[ii];
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Dostęp do wszystkich przycisków
        /// </summary>
        public List<ForestButton> Przyciski { get { return m_przyciski; } }
        /// <summary>
        /// Lista na przyciski
        /// </summary>
        private List<ForestButton> m_przyciski=new List<ForestButton>();

        /// <summary>
        /// The current selection, null until the first one. F_tworzPrzyciski does not reset it, so
        /// after a rebuild it can refer to a child no longer in Controls. The next selection
        /// restores that object's colours and then moves on.
        /// </summary>
        private ForestButton m_zaznaczonyPrzycisk;

        /// <summary>
        /// Discards every child control, not only the buttons, and rebuilds from m_ilePrzyciskow
        /// and m_nazwy. It is only called when the count is above zero, so m_przyciski[0] exists at
        /// the height calculation below.
        /// </summary>
        private void F_tworzPrzyciski()
        {
            m_przyciski.Clear();
            this.Controls.Clear();
            for (int ii = 0; ii < m_ilePrzyciskow;ii++ )
            {
                String nazwa=String.Empty;
                // When there are fewer labels than IloscPrzyciskow, or none yet, the extra slots
                // get an empty name and become disabled separators.
                if (m_nazwy != null && ii < m_nazwy.Length)
                {
                    nazwa = m_nazwy[ii];
                }
                // Separators get no mouse handlers and are disabled, so they can never become the
                // selection.
                if(nazwa==String.Empty)
                {
                    ForestButton separator=new ForestButton();
                    separator.RamkaGrubosc = 0;
                    separator.KatRysowania = 0;
                    separator.Enabled = false;
                    this.Controls.Add(separator);
                    m_przyciski.Add(separator);
                }
                else
                {
                    ForestButton przyk = new ForestButton();
                    przyk.RamkaGrubosc = 0;
                    przyk.Margin = new Padding(0, 0, 0, 0);
                    przyk.PowiekszajFontPoKliknieciu = false;
                    przyk.PowiekszajPrzyciskPoKliknieciu = false;
                    przyk.KatRysowania = 0;
                    przyk.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Poziomy;
                    przyk.Multiline = m_Multiline;
                    // Hover and selection handlers are attached only to labelled children.
                    przyk.MouseEnter += new EventHandler(przycisk_MouseEnter);
                    this.Controls.Add(przyk);
                    m_przyciski.Add(przyk);
                    przyk.MouseDown += new MouseEventHandler(przycisk_MouseDown);
                }
                
            }
            // Lays the children out at the current height. Assigning Height on the next line
            // resizes the control, which runs OnResize again.
            OnResize(null);
            // For 3 children whose first one is 40 pixels high: 3*40 + 100 + 2*2 = 224.
            // IloscPrzyciskow may overwrite this afterwards when WysokoscWiersza is positive.
            this.Height = (m_przyciski.Count) * m_przyciski[0].Height + 100 + (m_przyciski.Count - 1) * 2;
            F_odswiez();
            // Both assignments go through the setters. The labels reach the children only here,
            // after the first layout and refresh. When per-button colours are non-null, F_odswiez
            // runs once more with the labels in place.
            EtykietyPrzyciskow=m_nazwy;
            KoloryPrzyciskowZwykleIKlikniete=m_koloryPrzyciskow;
        }

        /// <summary>
        /// Copies the child's own normal background into its hover background, so hovering does not
        /// change that colour.
        /// </summary>
        private void przycisk_MouseEnter(Object sender, EventArgs e)
        {
            ForestButton przycisk = sender as ForestButton;
            if (przycisk != null)
            {
                przycisk.ZaznaczonyKolorTla1 = przycisk.KolorTla1;
            }
        }

        /// <summary>
        /// Selection happens on mouse-down, not on a full click, and always raises WybranoPrzycisk.
        /// </summary>
        private void przycisk_MouseDown(Object sender, MouseEventArgs e)
        {
            PrzyciskObslugaMyszy(sender, true);
        }


        /// <summary>
        /// Children with empty Text take 1 pixel. The remaining height, less 1-pixel gaps, is split
        /// evenly among labelled children. All children span the full width.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if(m_przyciski!=null&&m_przyciski.Count>0)
            {
                Int32 szerokosc = this.Width;
                Int32 nowaWysokoscLinii = 1;
                Int32 wysokoscOgolem = this.Height;
                Int32 ilePelnychPrzyciskow = 0;
                foreach (ForestButton przycisk in m_przyciski)
                {
                    if (przycisk.Text == String.Empty)
                    {
                        wysokoscOgolem -= nowaWysokoscLinii;
                    }
                    else
                    {
                        ilePelnychPrzyciskow++;
                    }
                }
                // Example: Height 200 with children A, separator, B, C. wysokoscOgolem is 199 and
                // ilePelnychPrzyciskow is 3, so (199 - 2) / 3 = 65 by integer division. A sits at
                // y 0, the separator at 66, B at 68 and C at 134.
                Int32 nowaWysokosc=(Int32)(wysokoscOgolem - ((ilePelnychPrzyciskow - 1) * nowaWysokoscLinii)) / ilePelnychPrzyciskow;
                Int32 nowaLokalizacjaY = 0;

                for (Int32 ii = 0; ii < m_przyciski.Count; ii++)
                {
                    ForestButton przycisk = m_przyciski[ii];
                    if (przycisk.Text == String.Empty)
                    {
                        Size nowyRozmiar = new Size(szerokosc, nowaWysokoscLinii);
                        // Size and Location are assigned only when they differ, so an unchanged
                        // layout does not resize or move the children again.
                        if (przycisk.Size != nowyRozmiar)
                        {
                            przycisk.Size = nowyRozmiar;
                        }

                        Point nowaLokalizacja = new Point(0, nowaLokalizacjaY);
                        if (przycisk.Location != nowaLokalizacja)
                        {
                            przycisk.Location = nowaLokalizacja;
                        }
                    }
                    else
                    {
                        Size nowyRozmiar = new Size(szerokosc, nowaWysokosc);
                        if (przycisk.Size != nowyRozmiar)
                        {
                            przycisk.Size = nowyRozmiar;
                        }

                        Point nowaLokalizacja = new Point(0, nowaLokalizacjaY);
                        if (przycisk.Location != nowaLokalizacja)
                        {
                            przycisk.Location = nowaLokalizacja;
                        }
                    }
                    // Reads back the child's actual position and height, so if a child does not
                    // take the requested size, the next one still starts 1 pixel below it.
                    nowaLokalizacjaY = przycisk.Location.Y + przycisk.Height + 1;//1 linia
                }
            }
        }

        private Int32 m_ilePrzyciskow;
        /// <summary>
        /// A value above zero rebuilds all children. Zero or less only stores the count and leaves
        /// the current children in place.
        /// </summary>
        public Int32 IloscPrzyciskow
        {
            get { return m_ilePrzyciskow; }
            set {
                m_ilePrzyciskow = value;
                if (m_ilePrzyciskow > 0)
                {
                    F_tworzPrzyciski();
                }
                if (m_wysokoscWiersza > 0)
                {
                    // With WysokoscWiersza 50 and 3 buttons the control becomes 150 pixels high,
                    // replacing the height F_tworzPrzyciski computed.
                    this.Height = m_ilePrzyciskow * m_wysokoscWiersza;
                }
            }
        }

        /// <summary>
        /// Konfiguracja kolorów
        /// </summary>
        private Color m_kolorSkrotu = Color.White;
        /// <summary>
        /// Does not refresh; children get the new colour on the next F_odswiez.
        /// </summary>
        public Color KolorSkrotu
        {
            get { return m_kolorSkrotu; }
            set { m_kolorSkrotu = value; }
        }

        private Color m_kolorTla1 = Color.Transparent;
        public Color KolorTla1
        {
            get { return m_kolorTla1; }
            set { m_kolorTla1 = value; F_odswiez(); } 
        }
        private Color m_kolorTla2 = Color.Transparent;
        /// <summary>
        /// The getter returns KolorTla1 and writes are discarded. F_odswiez and
        /// PrzyciskObslugaMyszy read the field m_kolorTla2, which stays Transparent.
        /// </summary>
        public Color KolorTla2
        {
            get { return m_kolorTla1; }
            set {  }
        }
        private Color m_kolorFont = Color.FromArgb(231, 231, 234);
        public Color KolorFont
        {
            get { return m_kolorFont; }
            set { m_kolorFont = value; F_odswiez(); }
        }

        private Color m_zaznaczonyKolorTla1 = Color.FromArgb(231, 231, 234);
        public Color ZaznaczonyKolorTla1
        {
            get { return m_zaznaczonyKolorTla1; }
            set { m_zaznaczonyKolorTla1 = value; F_odswiez(); }
        }
        private Color m_zaznaczonyKolorTla2 = Color.FromArgb(231, 231, 234);
        /// <summary>
        /// Mirrors ZaznaczonyKolorTla1 and discards writes. The hover background a child actually
        /// shows comes from przycisk_MouseEnter.
        /// </summary>
        public Color ZaznaczonyKolorTla2
        {
            get { return m_zaznaczonyKolorTla1; }
            set { }
        }
        private Color m_zaznaczonyKolorFont = Color.Black;
        public Color ZaznaczonyKolorFont
        {
            get { return m_zaznaczonyKolorFont; }
            set { m_zaznaczonyKolorFont = value; F_odswiez(); }
        }

        private Color m_wybranyKolorTla1 = Color.LimeGreen;
        public Color WybranyKolorTla1
        {
            get { return m_wybranyKolorTla1; }
            set { m_wybranyKolorTla1 = value; F_odswiez(); }
        }
        private Color m_wybranyKolorTla2 = Color.LimeGreen;
        /// <summary>
        /// Mirrors WybranyKolorTla1 and discards writes. PrzyciskObslugaMyszy reads the field
        /// m_wybranyKolorTla2, which keeps LimeGreen.
        /// </summary>
        public Color WybranyKolorTla2
        {
            get { return m_wybranyKolorTla1; }
            set { }
        }
        private Color m_wybranyKolorFont = Color.Black;
        public Color WybranyKolorFont
        {
            get { return m_wybranyKolorFont; }
            set { m_wybranyKolorFont = value; F_odswiez(); }
        }

        private Color m_kliknietyKolorTla1 = Color.FromArgb(231, 231, 234);
        public Color KliknietyKolorTla1
        {
            get { return m_kliknietyKolorTla1; }
            set { m_kliknietyKolorTla1 = value; F_odswiez(); }
        }
        private Color m_kliknietyKolorTla2 = Color.FromArgb(231, 231, 234);
        /// <summary>
        /// Mirrors KliknietyKolorTla1 and discards writes. F_odswiez reads this property, so both
        /// clicked gradient stops of a child get KliknietyKolorTla1.
        /// </summary>
        public Color KliknietyKolorTla2
        {
            get { return m_kliknietyKolorTla1; }
            set { }
        }
        private Color m_kliknietyKolorFont = Color.FromArgb(46, 46, 47);
        public Color KliknietyKolorFont
        {
            get { return m_kliknietyKolorFont; }
            set { m_kliknietyKolorFont = value; F_odswiez(); }
        }
        /// <summary>
        /// czcionka
        /// </summary>

        protected override void OnFontChanged(EventArgs e)
        {
            // Children receive the new font before base.OnFontChanged raises FontChanged.
            F_odswiez();
            base.OnFontChanged(e);
        }


        private Font m_fontWybranegoElementu = new Font("Tahoma", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
        public Font FontWybranegoElementu
        {
            get { return m_fontWybranegoElementu; }
            set { m_fontWybranegoElementu = value; }
        }

        /// <summary>
        /// odświeża kolory i czcionki klawiszy
        /// </summary>
        private void F_odswiez()
        {
            // Runs over every child, the selected one included. Without per-button colours, a
            // refresh gives the selected child the normal background and font colour while
            // m_zaznaczonyPrzycisk still points at it.
            if (m_przyciski != null)
            {
                foreach (ForestButton przycisk in m_przyciski)
                {
                    // Labelled children receive the configured appearance; separators only get
                    // transparent backgrounds.
                    if (przycisk.Text != String.Empty)//nie dotyczy przycisków pustych
                    {
                        //kolory
                        if (przycisk.KolorFont != KolorFont)
                        {
                            przycisk.KolorFont = KolorFont;
                        }


                        if (m_koloryPrzyciskow == null)
                        {
                            przycisk.KliknietyKolorTla1 = KliknietyKolorTla1;
                            przycisk.KliknietyKolorTla2 = KliknietyKolorTla2;
                            przycisk.KolorTla1 = m_kolorTla1;
                            przycisk.KolorTla2 = m_kolorTla2;
                        }
                        else
                        {
                            // IndexOf counts separators. With labels {"A","","B"}, B takes entry 2
                            // of the colour array.
                            Int32 index = m_przyciski.IndexOf(przycisk);
                            if (index < m_koloryPrzyciskow.Length)
                            {
                                przycisk.KliknietyKolorTla1 = m_koloryPrzyciskow[index];
                                // The second gradient stop is whatever Funkcje.F_zwrocKolor
                                // returns for the entry with 30, 30, 30. PrzyciskObslugaMyszy uses
                                // 20, 20, 20 for the selected child.
                                przycisk.KliknietyKolorTla2 = Funkcje.F_zwrocKolor(m_koloryPrzyciskow[index], 30, 30, 30);

                                przycisk.KolorTla1 = m_koloryPrzyciskow[index];
                                przycisk.KolorTla2 = Funkcje.F_zwrocKolor(m_koloryPrzyciskow[index], 30, 30, 30);

                            }
                        }
                        //zdjecie
                        if (m_zdjecia != null)
                        {
                            // Images are matched by position in the full list. A non-null image is
                            // scaled to 50x50 and shown in place of the text. A null entry or a
                            // missing position leaves the child's image settings unchanged.
                            Int32 index = m_przyciski.IndexOf(przycisk);
                            if (index < m_zdjecia.Count)
                            {
                                Image zdjecie = m_zdjecia[index];
                                if (zdjecie != null)
                                {
                                    przycisk.SkalujZdjecie = true;
                                    przycisk.RozmiarZdjecia = new Size(50, 50);
                                    przycisk.Zdjecie = zdjecie;
                                    przycisk.WyswietlajTylkoZdjecieZamiastTekstu = true;
                                }
                            }
                        }

                        if (przycisk.KliknietyKolorFont != KliknietyKolorFont)
                        {
                            przycisk.KliknietyKolorFont = KliknietyKolorFont;
                        }
                        if (przycisk.ZaznaczonyKolorFont != ZaznaczonyKolorFont)
                        {
                            przycisk.ZaznaczonyKolorFont = ZaznaczonyKolorFont;
                        }


                        //skrót klawiszowy
                        if (przycisk.KolorSkrotu != m_kolorSkrotu)
                        {
                            przycisk.KolorSkrotu = m_kolorSkrotu;
                        }

                        if (m_przesuniecieSkrotu != null)
                        {
                            // X is the child's width minus what Funkcje.F_zwrocSzerokoscTekstu
                            // returns for the shortcut, plus the offset. Y is the height minus the
                            // font height, plus the offset. Example: width 200, returned 30,
                            // offset (-5,-2), height 60, font height 20 gives (165, 38).
                            przycisk.NowaLokalizacjaSkrotu = new Nullable<Point>(new Point(przycisk.Width - Funkcje.F_zwrocSzerokoscTekstu(przycisk.Skrot, przycisk.Font) + m_przesuniecieSkrotu.Value.X,
                                przycisk.Height - przycisk.Font.Height + m_przesuniecieSkrotu.Value.Y));
                        }
                        else
                        {
                            przycisk.NowaLokalizacjaSkrotu = null;
                        }

                        //czcionka
                        if (przycisk.Font != this.Font)
                        {
                            przycisk.Font = this.Font;
                        }

                    }
                    else//puste pole to puste pole
                    {
                        // Separators are transparent in the normal, clicked and hover states.
                        przycisk.KolorTla1 = Color.Transparent;
                        przycisk.KolorTla2 = Color.Transparent;

                        przycisk.KliknietyKolorTla1 = Color.Transparent;
                        przycisk.KliknietyKolorTla2 = Color.Transparent;

                        przycisk.ZaznaczonyKolorTla1 = Color.Transparent;
                        przycisk.ZaznaczonyKolorTla2 = Color.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// -1 disables the fixed row height. The setter does not resize; the value is applied the
        /// next time IloscPrzyciskow is set.
        /// </summary>
        private int m_wysokoscWiersza=-1;
        public int WysokoscWiersza
        {
            get { return m_wysokoscWiersza; }
            set { m_wysokoscWiersza = value;}
        }

        /// <summary>
        /// Filled only by the image overload of F_dodajElement and read by position. A child gets
        /// an image only if its position in the full list matches an entry.
        /// </summary>
        private List<Image> m_zdjecia = new List<Image>();


        /// <summary>
        /// Resets the per-item data so F_dodajElement can start a new list from position 0.
        /// </summary>
        public void F_usunWszystkieElementy()
        {
            m_zdjecia.Clear();
            // Assigned to the fields directly, so no refresh runs against the children still
            // present.
            m_koloryPrzyciskow = null;
            m_koloryPrzyciskowNajechane = null;
            // Zero does not rebuild, so the old children stay visible until the next addition
            // rebuilds from the emptied data.
            IloscPrzyciskow = 0;
            EtykietyPrzyciskow = new String[0];
            SkrotyPrzyciskow = new String[0];
        }

        public void F_dodajElement(String nazwa, String skrot)
        {
            
            // The label array is copied one longer and reassigned. Its setter finds no child for
            // the new label yet, so the label appears only through the rebuild below.
            String[] etykiety=EtykietyPrzyciskow ?? new String[0];
            String[] nowaEtykieta =new String[etykiety.Length+1];
            for (int ii = 0; ii < etykiety.Length; ii++)
            {
                nowaEtykieta[ii] = etykiety[ii];
            }
            nowaEtykieta[etykiety.Length] = nazwa;

            EtykietyPrzyciskow = nowaEtykieta;

            // Each addition rebuilds every child, so adding n items builds 1 + 2 + ... + n
            // buttons.
            IloscPrzyciskow++;
        }


        /// <summary>
        /// Appends one label, one normal colour, one hover colour and one image, keeping all four
        /// aligned with the new child's position.
        /// </summary>
        public void F_dodajElement(String nazwa, String skrot, Color kolorPrzyciskuNieaktywny, Color kolorPrzyciskuAktywny, Image zdjecie)
        {
            

            String[] etykiety = EtykietyPrzyciskow ?? new String[0];
            String[] nowaEtykieta = new String[etykiety.Length + 1];
            Color[] kolory;
            Color[] noweKolory;
            for (int ii = 0; ii < etykiety.Length; ii++)
            {
                nowaEtykieta[ii] = etykiety[ii];
            }
            nowaEtykieta[etykiety.Length] = nazwa;

            EtykietyPrzyciskow = nowaEtykieta;




            // The colour setters refresh existing children on each assignment, while the arrays
            // are already one entry longer than the child list.
            if (KoloryPrzyciskowZwykleIKlikniete == null)
            {
                KoloryPrzyciskowZwykleIKlikniete = new Color[0];
            }
            kolory = KoloryPrzyciskowZwykleIKlikniete;
            noweKolory=new Color[kolory.Length+1];
            for (int ii = 0; ii < kolory.Length; ii++)
            {
                noweKolory[ii] = kolory[ii];
            }
            noweKolory[kolory.Length] = kolorPrzyciskuNieaktywny;
            KoloryPrzyciskowZwykleIKlikniete = noweKolory;




            if (KoloryPrzyciskowNajechane == null)
            {
                KoloryPrzyciskowNajechane = new Color[0];
            }
            kolory = KoloryPrzyciskowNajechane;
            noweKolory = new Color[kolory.Length + 1];
            for (int ii = 0; ii < kolory.Length; ii++)
            {
                noweKolory[ii] = kolory[ii];
            }
            noweKolory[kolory.Length] = kolorPrzyciskuAktywny;
            KoloryPrzyciskowNajechane = noweKolory;

            m_zdjecia.Add(zdjecie);

            // The rebuild creates the new child and applies its label, colour and image.
            IloscPrzyciskow++;
        }

        /// <summary>
        /// zaznaczenie przycisku programowo, informuje kontrolkę o zaznaczeniu danej opcji
        /// </summary>
        /// <param name="index"></param>
        public void F_wybierzOpcje(Int32 index)
        {
            // Raises WybranoPrzycisk, like a mouse selection.
            F_wybierzOpcje(index,true);
        }

        public void F_wybierzOpcje(Int32 index,Boolean handleEvent)
        {
            // A negative index restores the previous selection's look and clears nothing else. No
            // event is raised, whatever handleEvent is.
            if (index < 0)
            {
                PrzyciskObslugaMyszy(null, handleEvent);
                return;
            }
            // The index counts labelled children only. With labels {"A","","B"}, index 1 selects
            // B. An index past the labelled children leaves the selection unchanged.
            if (m_przyciski.Count>index)
            {
                List<ForestButton> przyciski = new List<ForestButton>();
                foreach (ForestButton przyk in m_przyciski)
                {
                    if (przyk.Text != String.Empty)
                    {
                        przyciski.Add(przyk);
                    }
                }
                
                if (index < przyciski.Count)
                {
                    PrzyciskObslugaMyszy(przyciski[index],handleEvent);
                }
            }
        }

        /// <summary>
        /// Ustawia kolorystykę
        /// </summary>
        /// <param name="sender"></param>
        private void PrzyciskObslugaMyszy(Object sender,Boolean handleEvent)
        {
            // Restores the previous selection's font, font colour and, without per-button colours,
            // its background. With per-button colours the background is left as the selection set
            // it until the next F_odswiez.
            if (m_zaznaczonyPrzycisk != null)
            {
                if (m_koloryPrzyciskow == null)
                {
                    m_zaznaczonyPrzycisk.KolorTla1 = m_kolorTla1;
                    m_zaznaczonyPrzycisk.KolorTla2 = m_kolorTla2;
                }
                m_zaznaczonyPrzycisk.KolorFont = m_kolorFont;
                m_zaznaczonyPrzycisk.Font = this.Font;
            }

            if (sender == null)
            {
                return;
            }

            // Callers pass only ForestButton instances; any other object fails the cast with
            // InvalidCastException.
            ForestButton przyk = (ForestButton)sender;
            m_zaznaczonyPrzycisk = przyk;
            m_zaznaczonyPrzycisk.Margin = new Padding(0, 0, 0, 0);
            przyk.KolorFont = m_wybranyKolorFont;

            if (m_koloryPrzyciskow == null)
            {
                przyk.KolorTla1 = m_wybranyKolorTla1;
                przyk.KolorTla2 = m_wybranyKolorTla2;
            }
            else if (m_przyciski.IndexOf(m_zaznaczonyPrzycisk) < m_koloryPrzyciskow.Length)
            {
                // With per-button colours, the selected child uses its own entry and a second stop
                // from Funkcje.F_zwrocKolor with 20, 20, 20. A child past the end of the array
                // keeps its background.
                przyk.KolorTla1 = m_koloryPrzyciskow[m_przyciski.IndexOf(m_zaznaczonyPrzycisk)];
                przyk.KolorTla2 = Funkcje.F_zwrocKolor(
                    m_koloryPrzyciskow[m_przyciski.IndexOf(m_zaznaczonyPrzycisk)],
                    20, 20, 20);
            }
            przyk.Font = this.Font;

            List<ForestButton> przyciski = new List<ForestButton>();
            foreach (ForestButton przyk2 in m_przyciski)
            {
                if (przyk2.Text != String.Empty)
                {
                    przyciski.Add(przyk2);
                }
            }

            if (handleEvent)
            {
                // The reported index counts labelled children only, matching F_wybierzOpcje.
                // Selecting the already selected child raises the event again.
                Int32 index = przyciski.IndexOf(przyk);
                if (WybranoPrzycisk != null)
                {
                    WybranoPrzycisk(index);
                }
            }

        }

        /// <summary>
        /// Designer pattern: the container is released only on explicit disposal, then the base
        /// class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup. The constructor later replaces this Size.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Transparent;
            this.Cursor = Cursors.Hand;
            this.Name = "ForestGroupButtons";
            this.PosiadaFocus = true;
            this.Size = new Size(296, 344);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Raised from PrzyciskObslugaMyszy with the position among labelled children. It is not
        /// raised when there are no subscribers or handleEvent is false.
        /// </summary>
        public event WybranoPrzyciskDelegat WybranoPrzycisk;
        public delegate void WybranoPrzyciskDelegat(int index);
    }
}
