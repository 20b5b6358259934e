using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MiviNor
{
    /// <summary>
    /// Przycisk dotykowy rysowany w całości przez siebie: tło z gradientem (KolorTla1 - KolorTla2
    /// pod kątem KatRysowania), cień, ramka, zdjęcie i tekst oraz skrót klawiszowy w prawym dolnym
    /// rogu. Ma trzy wyglądy: zwykły, zaznaczony (kursor nad przyciskiem) i kliknięty (wciśnięty).
    /// Nie przejmuje fokusu, więc klawiatury ekranowe piszą dalej do pola, które go ma.
    /// </summary>
    [DefaultEvent("Click")]
    public class ForestButton : ForestUserControl, IPosiadaSkrot
    {
        public enum StanPrzyciskuEnum
        {
            Zwykly,
            Zaznaczony,
            Klikniety
        }

        private static readonly Point m_brakLokalizacji = new Point(-1, -1);

        private StanPrzyciskuEnum m_stan = StanPrzyciskuEnum.Zwykly;
        private bool m_aktywny = true;

        private Color m_kolorTla1 = Color.FromArgb(243, 243, 243);
        private Color m_kolorTla2 = Color.FromArgb(243, 243, 243);
        private Color m_kolorFont = Color.FromArgb(68, 68, 68);
        private Color m_zaznaczonyKolorTla1 = Color.FromArgb(198, 198, 198);
        private Color m_zaznaczonyKolorTla2 = Color.FromArgb(198, 198, 198);
        private Color m_zaznaczonyKolorFont = Color.FromArgb(68, 68, 68);
        private Color m_kliknietyKolorTla1 = Color.FromArgb(141, 141, 141);
        private Color m_kliknietyKolorTla2 = Color.FromArgb(141, 141, 141);
        private Color m_kliknietyKolorFont = Color.White;
        private Color m_podswietlonyKolor1 = Color.FromArgb(161, 161, 161);
        private Color m_podswietlonyKolor2 = Color.FromArgb(161, 161, 161);
        private Color m_kolorRamki = Color.Black;
        private Color m_cienKolor1 = Color.Black;
        private Color m_cienKolor2 = Color.FromArgb(64, 64, 64);

        private int m_cien;
        private int m_katRysowania = 90;
        private int m_ramkaGrubosc;
        private ForestPanel.OrientacjaGradientuEnum m_orientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
        private ForestLabel.WyrownanieTekstuEnum m_wyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Srodek;

        private Image m_zdjecie;
        private Image m_zdjecieNajazd;
        private Size m_rozmiarZdjecia = new Size(19, 11);
        private bool m_skalujZdjecie = true;
        private bool m_wyswietlajTylkoZdjecie;
        private Point m_offsetZdjecia = new Point(0, 0);
        private Point m_absolutnaLokalizacjaZdjecie = m_brakLokalizacji;
        private Point m_absolutnaLokalizacjaTekstu = m_brakLokalizacji;
        private Point m_korektaPolozeniaTekstu = m_brakLokalizacji;
        private bool m_multiline;

        private bool m_wymuszajOdswiezanie = true;
        private bool m_powiekszajFont;
        private bool m_powiekszajPrzycisk;
        private bool m_pokazujPrzyciskZwiekszony;
        private Rectangle m_granicePrzedPowiekszeniem;
        private ForestButton c_przyciskZwiekszony;

        private ForestSkrot c_skrot;
        private Point? m_nowaLokalizacjaSkrotu;
        private bool m_skrotWidoczny = true;

        public ForestButton()
        {
            // Klikanie przycisku nie zabiera fokusu z pola, do którego pisze klawiatura ekranowa.
            SetStyle(ControlStyles.Selectable, false);
            // SupportsTransparentBackColor must be set before BackColor = Transparent below,
            // otherwise that setter throws.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
            Size = new Size(100, 40);
            // Jak ForestLabel ("Forest Label"), nowy przycisk ma tekst: grupy przycisków uznają
            // przycisk z pustym tekstem za separator, a opisy nadają dopiero po ułożeniu.
            Text = "Forest Button";

            // c_skrot is created last. The Size and Text assignments above already run OnResize
            // and OnTextChanged, which reach F_ulozSkrot while c_skrot is still null.
            c_skrot = new ForestSkrot();
            c_skrot.Skrot = string.Empty;
            c_skrot.Visible = false;
            Controls.Add(c_skrot);
        }

        #region Stan

        public StanPrzyciskuEnum StanPrzycisku
        {
            get { return m_stan; }
            // This setter does not check Aktywny, so code can set any state even on an inactive
            // button.
            set { m_stan = value; F_odswiez(); }
        }

        /// <summary>
        /// Nieaktywny przycisk nie zmienia wyglądu pod kursorem ani po wciśnięciu; zdarzenia myszy
        /// i Click dalej dochodzą, o reakcji decyduje właściciel (np. ForestKalendarz).
        /// </summary>
        public bool Aktywny
        {
            get { return m_aktywny; }
            set
            {
                m_aktywny = value;
                if (!m_aktywny)
                {
                    // m_stan is set directly so that only one refresh follows, on the next line.
                    m_stan = StanPrzyciskuEnum.Zwykly;
                }
                F_odswiez();
            }
        }

        /// <summary>
        /// Gdy ustawione, każda zmiana wyglądu jest od razu rysowana (Refresh), a nie dopiero przy
        /// najbliższym malowaniu okna.
        /// </summary>
        public bool WymuszajOdswiezanie
        {
            get { return m_wymuszajOdswiezanie; }
            set { m_wymuszajOdswiezanie = value; }
        }

        private void F_odswiez()
        {
            F_ulozSkrot();
            // Refresh paints synchronously and needs a window handle. Before the handle exists,
            // only Invalidate is used.
            if (m_wymuszajOdswiezanie && IsHandleCreated)
            {
                Refresh();
            }
            else
            {
                Invalidate();
            }
        }

        #endregion

        #region Kolory

        public Color KolorTla1 { get { return m_kolorTla1; } set { m_kolorTla1 = value; F_odswiez(); } }
        public Color KolorTla2 { get { return m_kolorTla2; } set { m_kolorTla2 = value; F_odswiez(); } }
        public Color KolorFont { get { return m_kolorFont; } set { m_kolorFont = value; F_odswiez(); } }
        public Color ZaznaczonyKolorTla1 { get { return m_zaznaczonyKolorTla1; } set { m_zaznaczonyKolorTla1 = value; F_odswiez(); } }
        public Color ZaznaczonyKolorTla2 { get { return m_zaznaczonyKolorTla2; } set { m_zaznaczonyKolorTla2 = value; F_odswiez(); } }
        public Color ZaznaczonyKolorFont { get { return m_zaznaczonyKolorFont; } set { m_zaznaczonyKolorFont = value; F_odswiez(); } }
        public Color KliknietyKolorTla1 { get { return m_kliknietyKolorTla1; } set { m_kliknietyKolorTla1 = value; F_odswiez(); } }
        public Color KliknietyKolorTla2 { get { return m_kliknietyKolorTla2; } set { m_kliknietyKolorTla2 = value; F_odswiez(); } }
        public Color KliknietyKolorFont { get { return m_kliknietyKolorFont; } set { m_kliknietyKolorFont = value; F_odswiez(); } }

        /// <summary>
        /// Kolory tła powiększonej kopii przycisku pokazywanej nad nim przy wciśnięciu
        /// (PokazujPrzyciskZwiekszony).
        /// </summary>
        public Color PodswietlonyKolor1 { get { return m_podswietlonyKolor1; } set { m_podswietlonyKolor1 = value; } }
        /// <summary>
        /// The PodswietlonyKolor setters do not repaint, since the colours are read only when the
        /// next copy is made.
        /// </summary>
        public Color PodswietlonyKolor2 { get { return m_podswietlonyKolor2; } set { m_podswietlonyKolor2 = value; } }

        public Color KolorRamki { get { return m_kolorRamki; } set { m_kolorRamki = value; F_odswiez(); } }
        public Color CienKolor1 { get { return m_cienKolor1; } set { m_cienKolor1 = value; F_odswiez(); } }
        public Color CienKolor2 { get { return m_cienKolor2; } set { m_cienKolor2 = value; F_odswiez(); } }

        public Color KolorSkrotu
        {
            get { return c_skrot.KolorSkrotu; }
            set { c_skrot.KolorSkrotu = value; c_skrot.Invalidate(); }
        }

        /// <summary>
        /// Szerokość cienia w pikselach, rysowanego pod przyciskiem z prawej i u dołu.
        /// </summary>
        public int Cien { get { return m_cien; } set { m_cien = Math.Max(0, value); F_odswiez(); } }

        /// <summary>
        /// Kąt gradientu tła jak w ForestPanel: 90 z góry na dół, 0 z lewej do prawej. Wartości
        /// spoza 0..360 są pomijane.
        /// </summary>
        public int KatRysowania
        {
            get { return m_katRysowania; }
            set
            {
                // A value outside the range keeps the previous angle, but the button still
                // repaints.
                if (value >= 0 && value <= 360)
                {
                    m_katRysowania = value;
                }
                F_odswiez();
            }
        }

        public ForestPanel.OrientacjaGradientuEnum OrientacjaGradientu
        {
            get { return m_orientacjaGradientu; }
            set { m_orientacjaGradientu = value; }
        }

        public int RamkaGrubosc { get { return m_ramkaGrubosc; } set { m_ramkaGrubosc = Math.Max(0, value); F_odswiez(); } }

        #endregion

        #region Tekst i zdjęcie

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            F_odswiez();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            F_odswiez();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Repainting on resize comes from ResizeRedraw, so only the shortcut is moved here.
            F_ulozSkrot();
        }

        public ForestLabel.WyrownanieTekstuEnum WyrownanieTekstu
        {
            get { return m_wyrownanieTekstu; }
            set { m_wyrownanieTekstu = value; F_odswiez(); }
        }

        /// <summary>
        /// Tekst łamany na wiersze w obrębie przycisku; bez tego jest jeden wiersz skracany "...".
        /// </summary>
        public bool Multiline { get { return m_multiline; } set { m_multiline = value; F_odswiez(); } }

        /// <summary>
        /// Przesunięcie tekstu względem położenia wyliczonego; -1 na osi oznacza brak przesunięcia.
        /// </summary>
        public Point KorektaPolozeniaTekstu { get { return m_korektaPolozeniaTekstu; } set { m_korektaPolozeniaTekstu = value; F_odswiez(); } }

        /// <summary>
        /// Stałe położenie lewego górnego rogu tekstu; (-1, -1) to położenie wyliczane.
        /// </summary>
        public Point AbsolutnaLokalizacjaTekstu { get { return m_absolutnaLokalizacjaTekstu; } set { m_absolutnaLokalizacjaTekstu = value; F_odswiez(); } }

        public Image Zdjecie { get { return m_zdjecie; } set { m_zdjecie = value; F_odswiez(); } }

        /// <summary>
        /// Zdjęcie pokazywane zamiast Zdjecie, gdy kursor jest nad przyciskiem.
        /// </summary>
        public Image ZdjecieNajazd { get { return m_zdjecieNajazd; } set { m_zdjecieNajazd = value; F_odswiez(); } }

        /// <summary>
        /// Obszar zdjęcia. Przy SkalujZdjecie zdjęcie jest do niego skalowane, bez tego z jego
        /// lewej górnej części widać tyle, ile się mieści (ForestCheckBox odsłania tak ptaszek).
        /// </summary>
        public Size RozmiarZdjecia { get { return m_rozmiarZdjecia; } set { m_rozmiarZdjecia = value; F_odswiez(); } }

        public bool SkalujZdjecie { get { return m_skalujZdjecie; } set { m_skalujZdjecie = value; F_odswiez(); } }

        public bool WyswietlajTylkoZdjecieZamiastTekstu { get { return m_wyswietlajTylkoZdjecie; } set { m_wyswietlajTylkoZdjecie = value; F_odswiez(); } }

        public Point OffsetZdjecia { get { return m_offsetZdjecia; } set { m_offsetZdjecia = value; F_odswiez(); } }

        /// <summary>
        /// Stałe położenie lewego górnego rogu zdjęcia; (-1, -1) to położenie wyliczane.
        /// </summary>
        public Point AbsolutnaLokalizacjaZdjecie { get { return m_absolutnaLokalizacjaZdjecie; } set { m_absolutnaLokalizacjaZdjecie = value; F_odswiez(); } }

        #endregion

        #region Skrót

        /// <summary>
        /// Skrót klawiszowy pokazywany w prawym dolnym rogu jako "[F5]" (zapis jak w ForestSkrot).
        /// </summary>
        public string Skrot
        {
            get { return c_skrot.Skrot; }
            set { c_skrot.Skrot = value; F_odswiez(); }
        }

        /// <summary>
        /// Położenie skrótu w przycisku; null to prawy dolny róg.
        /// </summary>
        public Point? NowaLokalizacjaSkrotu
        {
            get { return m_nowaLokalizacjaSkrotu; }
            set { m_nowaLokalizacjaSkrotu = value; F_ulozSkrot(); }
        }

        public void F_ustawStatusSkrotu(bool widoczny)
        {
            m_skrotWidoczny = widoczny;
            F_ulozSkrot();
        }

        private void F_ulozSkrot()
        {
            // This guard is reached from the constructor, before c_skrot exists.
            if (c_skrot == null)
            {
                return;
            }
            bool widoczny = m_skrotWidoczny && KontrolkiUstawienia.SkrotyWidoczne && !string.IsNullOrEmpty(c_skrot.Skrot);
            if (widoczny)
            {
                // For a 100x40 button with Cien 0 and a 30x14 shortcut, the default position is
                // (68, 25): 2 px from the right and 1 px from the bottom, inside the shadow.
                Point lokalizacja = m_nowaLokalizacjaSkrotu ?? new Point(Width - m_cien - c_skrot.Width - 2, Height - m_cien - c_skrot.Height - 1);
                // Location and Visible are set only on change, since every refresh passes through
                // here.
                if (c_skrot.Location != lokalizacja)
                {
                    c_skrot.Location = lokalizacja;
                }
            }
            if (c_skrot.Visible != widoczny)
            {
                c_skrot.Visible = widoczny;
            }
        }

        #endregion

        #region Mysz

        /// <summary>
        /// Przy wciśnięciu czcionka tekstu rośnie o 2 punkty.
        /// </summary>
        public bool PowiekszajFontPoKliknieciu { get { return m_powiekszajFont; } set { m_powiekszajFont = value; } }

        /// <summary>
        /// Przy wciśnięciu przycisk rośnie o 3 piksele z każdej strony i wraca po puszczeniu.
        /// </summary>
        public bool PowiekszajPrzyciskPoKliknieciu { get { return m_powiekszajPrzycisk; } set { m_powiekszajPrzycisk = value; } }

        /// <summary>
        /// Przy wciśnięciu nad przyciskiem pojawia się jego półtora raza większa kopia w kolorach
        /// PodswietlonyKolor1/2, widoczna mimo palca na ekranie dotykowym.
        /// </summary>
        public bool PokazujPrzyciskZwiekszony { get { return m_pokazujPrzyciskZwiekszony; } set { m_pokazujPrzyciskZwiekszony = value; } }

        protected override void OnMouseEnter(EventArgs e)
        {
            // Hovering in and out never overrides the pressed state; only OnMouseUp ends it.
            if (m_aktywny && m_stan != StanPrzyciskuEnum.Klikniety)
            {
                StanPrzycisku = StanPrzyciskuEnum.Zaznaczony;
            }
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (m_aktywny && m_stan != StanPrzyciskuEnum.Klikniety)
            {
                StanPrzycisku = StanPrzyciskuEnum.Zwykly;
            }
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (m_aktywny && e.Button == MouseButtons.Left)
            {
                if (m_powiekszajPrzycisk)
                {
                    m_granicePrzedPowiekszeniem = Bounds;
                    // A 100x40 button at (10, 10) becomes 106x46 at (7, 7). BringToFront keeps the
                    // grown part above its neighbours.
                    Bounds = Rectangle.Inflate(Bounds, 3, 3);
                    BringToFront();
                }
                StanPrzycisku = StanPrzyciskuEnum.Klikniety;
                if (m_pokazujPrzyciskZwiekszony)
                {
                    F_pokazPrzyciskZwiekszony();
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Only a press that set Klikniety is undone, so an inactive button or a right-button
            // press changes nothing here.
            if (m_stan == StanPrzyciskuEnum.Klikniety)
            {
                F_ukryjPrzyciskZwiekszony();
                // The IsEmpty check covers PowiekszajPrzyciskPoKliknieciu being switched on
                // between press and release. In that case nothing was saved, and Bounds must not
                // become empty.
                if (m_powiekszajPrzycisk && !m_granicePrzedPowiekszeniem.IsEmpty)
                {
                    Bounds = m_granicePrzedPowiekszeniem;
                    m_granicePrzedPowiekszeniem = Rectangle.Empty;
                }
                // The release can happen outside the button, because the control captures the
                // mouse on press. The state after release follows where the pointer is.
                StanPrzycisku = ClientRectangle.Contains(e.Location) ? StanPrzyciskuEnum.Zaznaczony : StanPrzyciskuEnum.Zwykly;
            }
            base.OnMouseUp(e);
        }

        private void F_pokazPrzyciskZwiekszony()
        {
            Form forma = FindForm();
            if (forma == null || !IsHandleCreated)
            {
                return;
            }
            // This drops any earlier copy first, so at most one exists.
            F_ukryjPrzyciskZwiekszony();
            c_przyciskZwiekszony = new ForestButton();
            c_przyciskZwiekszony.NadpiszCzcionke = true;
            // The copy reacts to no mouse input, so the release still reaches the original button,
            // which hides the copy.
            c_przyciskZwiekszony.Aktywny = false;
            c_przyciskZwiekszony.Enabled = false;
            c_przyciskZwiekszony.Text = Text;
            c_przyciskZwiekszony.Font = new Font(Font.FontFamily, Font.Size * 1.5f, Font.Style);
            c_przyciskZwiekszony.KolorTla1 = m_podswietlonyKolor1;
            c_przyciskZwiekszony.KolorTla2 = m_podswietlonyKolor2;
            c_przyciskZwiekszony.KolorFont = m_kolorFont;
            c_przyciskZwiekszony.KolorRamki = m_kolorRamki;
            // The copy always has a frame of at least 1 px.
            c_przyciskZwiekszony.RamkaGrubosc = Math.Max(1, m_ramkaGrubosc);
            c_przyciskZwiekszony.Zdjecie = m_zdjecie;
            c_przyciskZwiekszony.RozmiarZdjecia = m_rozmiarZdjecia;
            c_przyciskZwiekszony.WyswietlajTylkoZdjecieZamiastTekstu = m_wyswietlajTylkoZdjecie;
            // Kopia stoi nad przyciskiem, wyśrodkowana, i nie wychodzi poza okno: dla przycisku
            // 80x75 w (80, 150) okna ma 120x112 i lewy górny róg w (60, 38).
            Size rozmiar = new Size(Width * 3 / 2, Height * 3 / 2);
            Point wOknie = forma.PointToClient(PointToScreen(Point.Empty));
            // Math.Max is applied last, so a copy wider than the form starts at x 0. y is clamped
            // only at the top, so near the top edge the copy overlaps the button.
            int x = Math.Max(0, Math.Min(wOknie.X - (rozmiar.Width - Width) / 2, forma.ClientSize.Width - rozmiar.Width));
            int y = Math.Max(0, wOknie.Y - rozmiar.Height);
            c_przyciskZwiekszony.Bounds = new Rectangle(new Point(x, y), rozmiar);
            forma.Controls.Add(c_przyciskZwiekszony);
            c_przyciskZwiekszony.BringToFront();
            c_przyciskZwiekszony.Refresh();
        }

        private void F_ukryjPrzyciskZwiekszony()
        {
            if (c_przyciskZwiekszony != null)
            {
                if (c_przyciskZwiekszony.Parent != null)
                {
                    c_przyciskZwiekszony.Parent.Controls.Remove(c_przyciskZwiekszony);
                }
                c_przyciskZwiekszony.Dispose();
                c_przyciskZwiekszony = null;
            }
        }

        #endregion

        #region Rysowanie

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;

            Color tlo1 = m_kolorTla1, tlo2 = m_kolorTla2, kolorTekstu = m_kolorFont;
            Image zdjecie = m_zdjecie;
            Font czcionka = Font;
            if (m_stan == StanPrzyciskuEnum.Zaznaczony)
            {
                tlo1 = m_zaznaczonyKolorTla1;
                tlo2 = m_zaznaczonyKolorTla2;
                kolorTekstu = m_zaznaczonyKolorFont;
                if (m_zdjecieNajazd != null)
                {
                    zdjecie = m_zdjecieNajazd;
                }
            }
            else if (m_stan == StanPrzyciskuEnum.Klikniety)
            {
                tlo1 = m_kliknietyKolorTla1;
                tlo2 = m_kliknietyKolorTla2;
                kolorTekstu = m_kliknietyKolorFont;
                if (m_powiekszajFont)
                {
                    czcionka = new Font(Font.FontFamily, Font.Size + 2f, Font.Style);
                }
            }

            // Cień to pas szerokości Cien pod przyciskiem przesuniętym w lewo i w górę o Cien.
            Rectangle przycisk = new Rectangle(0, 0, Width - m_cien, Height - m_cien);
            // LinearGradientBrush throws for a zero-size rectangle. This return also covers a Cien
            // as large as the control, and then nothing is drawn.
            if (przycisk.Width <= 0 || przycisk.Height <= 0)
            {
                return;
            }
            if (m_cien > 0)
            {
                // The shadow is a copy of the button rectangle moved right and down by Cien. The
                // button painted next covers all of it but a strip of width Cien on the right and
                // bottom.
                Rectangle cien = new Rectangle(m_cien, m_cien, przycisk.Width, przycisk.Height);
                using (LinearGradientBrush pedzel = new LinearGradientBrush(cien, m_cienKolor1, m_cienKolor2, 45f))
                {
                    g.FillRectangle(pedzel, cien);
                }
            }
            using (LinearGradientBrush pedzel = new LinearGradientBrush(przycisk, tlo1, tlo2, (float)m_katRysowania))
            {
                g.FillRectangle(pedzel, przycisk);
            }
            if (m_ramkaGrubosc > 0)
            {
                using (Pen pioro = new Pen(m_kolorRamki, m_ramkaGrubosc))
                {
                    // Inset keeps a thick frame inside the rectangle. The -1 is there because
                    // DrawRectangle covers width + 1 pixels.
                    pioro.Alignment = PenAlignment.Inset;
                    g.DrawRectangle(pioro, przycisk.X, przycisk.Y, przycisk.Width - 1, przycisk.Height - 1);
                }
            }

            // The text is hidden only when there is an image to show instead. Image-only mode
            // without an image still draws the text.
            bool jestTekst = !string.IsNullOrEmpty(Text) && !(m_wyswietlajTylkoZdjecie && zdjecie != null);
            int wysokoscTekstu = jestTekst ? F_wysokoscTekstu(g, czcionka, przycisk.Width) : 0;
            int wysokoscZdjecia = zdjecie != null ? m_rozmiarZdjecia.Height : 0;

            // Zdjęcie i tekst stoją jeden pod drugim, razem wyśrodkowane w pionie: dla przycisku
            // 140x60, zdjęcia 22x29 i tekstu 17 px zdjęcie stoi w (59, 7), tekst od y 36.
            int gora = (przycisk.Height - wysokoscZdjecia - wysokoscTekstu) / 2;
            if (zdjecie != null && m_rozmiarZdjecia.Width > 0 && m_rozmiarZdjecia.Height > 0)
            {
                Point miejsce = m_absolutnaLokalizacjaZdjecie;
                if (miejsce == m_brakLokalizacji)
                {
                    miejsce = new Point((przycisk.Width - m_rozmiarZdjecia.Width) / 2, gora);
                }
                Rectangle cel = new Rectangle(miejsce.X + m_offsetZdjecia.X, miejsce.Y + m_offsetZdjecia.Y, m_rozmiarZdjecia.Width, m_rozmiarZdjecia.Height);
                if (m_skalujZdjecie)
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.DrawImage(zdjecie, cel);
                }
                else
                {
                    // Without scaling, only the top-left part of the image, of the size of cel in
                    // pixels, is copied.
                    g.DrawImage(zdjecie, cel, new Rectangle(0, 0, cel.Width, cel.Height), GraphicsUnit.Pixel);
                }
            }

            if (jestTekst)
            {
                Rectangle obszar = new Rectangle(0, gora + wysokoscZdjecia, przycisk.Width, wysokoscTekstu);
                if (m_absolutnaLokalizacjaTekstu != m_brakLokalizacji)
                {
                    // The width shrinks by X, so the text area still ends at the button's right
                    // edge.
                    obszar = new Rectangle(m_absolutnaLokalizacjaTekstu, new Size(przycisk.Width - m_absolutnaLokalizacjaTekstu.X, wysokoscTekstu));
                }
                // -1 on an axis means "no correction", so a correction of exactly -1 px cannot be
                // set.
                if (m_korektaPolozeniaTekstu.X != -1)
                {
                    obszar.X += m_korektaPolozeniaTekstu.X;
                }
                if (m_korektaPolozeniaTekstu.Y != -1)
                {
                    obszar.Y += m_korektaPolozeniaTekstu.Y;
                }
                TextRenderer.DrawText(g, Text, czcionka, obszar, kolorTekstu, F_formatTekstu());
            }
            // This disposes only the enlarged font created above, never the control's own Font.
            if (czcionka != Font)
            {
                czcionka.Dispose();
            }
        }

        private TextFormatFlags F_formatTekstu()
        {
            // NoPrefix draws "&" literally instead of as a mnemonic underline.
            TextFormatFlags format = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;
            // ?: binds looser than |, so the single-line branch yields SingleLine | EndEllipsis as
            // a pair.
            format |= m_multiline ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
            if (m_wyrownanieTekstu == ForestLabel.WyrownanieTekstuEnum.Srodek)
            {
                format |= TextFormatFlags.HorizontalCenter;
            }
            else if (m_wyrownanieTekstu == ForestLabel.WyrownanieTekstuEnum.Prawo)
            {
                format |= TextFormatFlags.Right;
            }
            return format;
        }

        private int F_wysokoscTekstu(Graphics g, Font czcionka, int szerokosc)
        {
            if (!m_multiline)
            {
                return czcionka.Height;
            }
            return TextRenderer.MeasureText(g, Text, czcionka, new Size(szerokosc, int.MaxValue), F_formatTekstu()).Height;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The copy sits in the form's Controls, not in this control's, so it would outlive
                // the button without this.
                F_ukryjPrzyciskZwiekszony();
            }
            base.Dispose(disposing);
        }
    }
}
