/*
 * Shows a row of ForestButton elements inside a flow panel, each paired with a caller-supplied
 * value kept at the same index in two parallel lists. F_dodajElement removes the designer's sample
 * buttons on its first call, skips an element that would not fit the width limit, styles a new
 * button from this control's font and color settings, and then resizes the control to the total
 * width of its buttons. Button click, hover, leave and mouse-down events are mapped back to an
 * index and value and raised again as this control's own events. A click also returns the
 * previously chosen button to the inactive color and paints the new one in the clicked color. The
 * lookup methods find an element by comparing stored values with Equals and act only on the first
 * match.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MiviNor
{
    public partial class ForestQuickBar : UserControl
    {
        /// <summary>
        /// Button currently painted in the clicked color; F_kliknietoPrzycisk resets it to the
        /// inactive color before it is replaced.
        /// </summary>
        private ForestButton m_przyciskWybrany = null;

        public ForestQuickBar()
        {
            InitializeComponent();
        }

        private DodawanieElementowEnum m_dodawanieElementow = DodawanieElementowEnum.OdPrawej;
        public DodawanieElementowEnum DodawanieElementow
        {
            get { return m_dodawanieElementow; }
            // OdPrawej maps to RightToLeft and any other value to LeftToRight, so existing and
            // later buttons are laid out in the new direction.
            set
            { 
                m_dodawanieElementow = value;
                if (m_dodawanieElementow == DodawanieElementowEnum.OdPrawej)
                {
                    this.flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
                }
                else
                {
                    this.flowLayoutPanel1.FlowDirection = FlowDirection.LeftToRight;
                }
            }
        }
        
        /// <summary>
        /// True until the first F_dodajElement call, which then clears the designer's sample
        /// buttons and fixes the width limit.
        /// </summary>
        private bool m_usunZakladkiPrzykladowe = true;
        /// <summary>
        /// Width limit for F_czyZmiesciSieKolejnyElement; while it is -1 the control's current
        /// Width is used instead. The first add sets it to the Width at that moment, and it is not
        /// changed afterwards.
        /// </summary>
        private int m_szerokoscMaksymalna = -1;
        /// <summary>
        /// Copied into each button when it is added and used to measure text, so a new value
        /// affects only elements added later.
        /// </summary>
        private Font m_czcionka = new Font("Tahoma", 13.8f, FontStyle.Regular, GraphicsUnit.Point, (byte)238);
        public Font Czcionka
        {
            get { return m_czcionka; }
            set { m_czcionka = value; }
        }

        private Color m_kolorRamkiElemenu = Color.Black;
        public Color KolorRamkiElemenu
        {
            get { return m_kolorRamkiElemenu; }
            set { m_kolorRamkiElemenu = value; }
        }

        /// <summary>
        /// Read when an element is added and again whenever the selection moves away from a button,
        /// so a change shows on the next deselection.
        /// </summary>
        private Color m_kolorTlaElementuNieaktywny = Color.White;
        public Color KolorTlaElementuNieaktywny
        {
            get { return m_kolorTlaElementuNieaktywny; }
            set { m_kolorTlaElementuNieaktywny = value; }
        }

        /// <summary>
        /// Besides the selected colors, the clicked colors of new buttons are derived from it by
        /// passing offsets of -60 for each channel to Funkcje.F_zwrocKolor.
        /// </summary>
        private Color m_kolorTlaElementuAktywny = Color.White;
        public Color KolorTlaElementuAktywny
        {
            get { return m_kolorTlaElementuAktywny; }
            set { m_kolorTlaElementuAktywny = value; }
        }

        /// <summary>
        /// Read only in F_kliknietoPrzycisk, so it applies from the next click on.
        /// </summary>
        private Color m_kolorTlaElementuKliknietego = Color.Green;
        public Color KolorTlaElementuKliknietego
        {
            get { return m_kolorTlaElementuKliknietego; }
            set { m_kolorTlaElementuKliknietego = value; }
        }

        private Color m_kolorFontElementu = Color.Black;
        public Color KolorFontElementu
        {
            get { return m_kolorFontElementu; }
            set { m_kolorFontElementu = value; }
        }

        private int m_cien = 1;
        public int Cien
        {
            get { return m_cien; }
            set { m_cien = value; }
        }

        /// <summary>
        /// Clears both lists together with the panel so that indices in m_przyciski and m_wartosci
        /// stay aligned.
        /// </summary>
        public void F_usunWszystkieElementy()
        {
            m_wartosci.Clear();
            m_przyciski.Clear();
            this.flowLayoutPanel1.Controls.Clear();
        }

        /// <summary>
        /// Every element event passes the element's index in m_przyciski and the value stored at
        /// the same index in m_wartosci.
        /// </summary>
        public delegate void ZaznaczonoElementDelegat(int index, Object wartosc);
        public event ZaznaczonoElementDelegat ZaznaczonoElement = null;

        public delegate void ElementMouseHoverDelegat(object sender, int index, object wartosc);
        public event ElementMouseHoverDelegat ElementMouseHover = null;

        public delegate void ElementMouseLeaveDelegat(object sender, int index, object wartosc);
        public event ElementMouseLeaveDelegat ElementMouseLeave = null;
        
        public delegate void ElementMouseDownDelegat(object sender, int index, object wartosc);
        public event ElementMouseDownDelegat ElementMouseDown = null;

        /// <summary>
        /// Parallel lists: the button at index i belongs to the value at index i. Every add and
        /// remove touches both in the same step.
        /// </summary>
        private List<ForestButton> m_przyciski = new List<ForestButton>();
        private List<Object> m_wartosci = new List<object>();

        /// <summary>
        /// Returns the list this control itself searches in the lookup methods below.
        /// </summary>
        public List<Object> Wartosci
        {
            get { return m_wartosci; }
        }

        public ForestButton PrzyciskWybrany
        {
            get { return m_przyciskWybrany; }
        }

        private ForestLabel.WyrownanieTekstuEnum m_wyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Srodek;
        public ForestLabel.WyrownanieTekstuEnum WyrownanieTekstu
        {
            get { return m_wyrownanieTekstu; }
            set { m_wyrownanieTekstu = value; }
        }

        /// <summary>
        /// Returns the text width in m_czcionka, or the width of the image scaled to 26 pixels high
        /// if that is larger. Example: text 40 wide and an image scaled to 30 wide give 40.
        /// </summary>
        public int F_szerokoscNowegoElementu(string nazwa, Image bitmap)
        {
            int szerokosc = Funkcje.F_zwrocSzerokoscTekstu(nazwa, m_czcionka);
            int wysokoscZdjecia = 26;
            if (bitmap != null)
            {
                Size rozmiar = Funkcje.F_zwrocWyskalowanyRozmiar(bitmap.Size, wysokoscZdjecia, false);
                if (rozmiar.Width > szerokosc)
                {
                    szerokosc = rozmiar.Width;
                }
            }
            return szerokosc;
        }

        /// <summary>
        /// Adds each panel control's width plus 1; buttons 99 and 140 wide give 241.
        /// </summary>
        public int F_aktualnaSzerokoscElementow()
        {
            int szerokosc = 0;
            foreach (Control kontrolka in this.flowLayoutPanel1.Controls)
            {
                szerokosc += kontrolka.Width;
                szerokosc += 1;
            }
            return szerokosc;
        }

        public bool F_czyZmiesciSieKolejnyElement(string nazwa, Image bitmap)
        {
            int szer = F_szerokoscNowegoElementu(nazwa, bitmap);
            // Example: limit 347, current total 241 and a new element 120 wide give 361, which
            // exceeds 347, so the result is false.
            int limit = m_szerokoscMaksymalna >= 0 ? m_szerokoscMaksymalna : this.Width;
            if (F_aktualnaSzerokoscElementow() + szer <= limit)
            {
                return true;
            }
            else return false;
        }

        private Point m_absolutnaLokalizacjaZdjecie = new Point(-1, -1);
        public Point AbsolutnaLokalizacjaZdjecie
        {
            get { return m_absolutnaLokalizacjaZdjecie; }
            set { m_absolutnaLokalizacjaZdjecie = value; }
        }

        private Point m_absolutnaLokalizacjaTekstu = new Point(-1, -1);
        public Point AbsolutnaLokalizacjaTekstu
        {
            get { return m_absolutnaLokalizacjaTekstu; }
            set { m_absolutnaLokalizacjaTekstu = value; }
        }

        /// <summary>
        /// Added to every new button's width after the preferred minimum is applied.
        /// </summary>
        private int m_szerokoscZwiekszenie = 6;
        /// <summary>
        /// Minimum width for the measured part of a new button.
        /// </summary>
        private int m_szerokoscPreferowana = 50;
        public bool Multiline { get; set; } = false;

        public void F_dodajElement(string nazwa, Object wartosc, Image bitmap)
        {
            // Runs only on the first add, so the sample buttons never count toward the width
            // check, and the limit is fixed at this Width.
            if (m_usunZakladkiPrzykladowe)
            {
                this.flowLayoutPanel1.Controls.Clear();
                m_usunZakladkiPrzykladowe = false;
                m_szerokoscMaksymalna = this.Width;
            }

            // An element that does not fit is dropped without notice and without touching the
            // lists.
            if (!F_czyZmiesciSieKolejnyElement(nazwa, bitmap))
            {
                return;
            }

            // The button and its value are added to both lists before styling, keeping their
            // indices aligned.
            ForestButton elementGUI = new ForestButton();
            m_przyciski.Add(elementGUI);
            m_wartosci.Add(wartosc);

            elementGUI.AbsolutnaLokalizacjaTekstu = m_absolutnaLokalizacjaTekstu;
            elementGUI.AbsolutnaLokalizacjaZdjecie = m_absolutnaLokalizacjaZdjecie;
            elementGUI.WyrownanieTekstu = m_wyrownanieTekstu;
            elementGUI.Text = nazwa;
            elementGUI.Font = m_czcionka;
            int wysokoscFontu = m_czcionka.Height;

            elementGUI.Cien = m_cien;
            elementGUI.Click += new EventHandler(przycisk_Click);
            elementGUI.MouseHover += new EventHandler(przycisk_MouseHover);
            elementGUI.MouseLeave += new EventHandler(przycisk_MouseLeave);
            elementGUI.MouseDown += new MouseEventHandler(przycisk_MouseDown);
            elementGUI.RamkaGrubosc = 2;
            elementGUI.KolorRamki = m_kolorRamkiElemenu;
            elementGUI.PowiekszajFontPoKliknieciu = false;
            elementGUI.PowiekszajPrzyciskPoKliknieciu = false;
            elementGUI.Cursor = Cursors.Hand;

            // Start from the text width plus the button's left margin; an image may widen it and
            // sets the height.
            int szerokoscKlocka = Funkcje.F_zwrocSzerokoscTekstu(nazwa, m_czcionka) + elementGUI.Margin.Left;
            int wysokoscKlocka = 26;
            // With an image, the image is scaled to 26 pixels high, the text position is
            // corrected, and the block height becomes the scaled image height.
            if (bitmap != null)
            {
                Size rozmiarZdjecia = Funkcje.F_zwrocWyskalowanyRozmiar(bitmap.Size, wysokoscKlocka, false);
                elementGUI.KorektaPolozeniaTekstu = new Point(-1, 9);
                elementGUI.RozmiarZdjecia = rozmiarZdjecia;
                if (rozmiarZdjecia.Width > szerokoscKlocka)
                {
                    szerokoscKlocka = rozmiarZdjecia.Width;
                }
                wysokoscKlocka = rozmiarZdjecia.Height;
            }
            // A RozmiarZdjecia other than (-1, -1) overrides the computed image size, but the
            // block width and height stay as computed above.
            if (m_rozmiarZdjecia != new Size(-1, -1))
            {
                elementGUI.RozmiarZdjecia = m_rozmiarZdjecia;
            }
            elementGUI.KolorSkrotu = Color.Black;
            elementGUI.Zdjecie = bitmap;
            elementGUI.Multiline = this.Multiline;
            elementGUI.KolorFont = m_kolorFontElementu;
            elementGUI.KolorTla1 = m_kolorTlaElementuNieaktywny;
            elementGUI.KolorTla2 = m_kolorTlaElementuNieaktywny;
            elementGUI.ZaznaczonyKolorFont = m_kolorFontElementu;
            elementGUI.ZaznaczonyKolorTla1 = m_kolorTlaElementuAktywny;
            elementGUI.ZaznaczonyKolorTla2 = m_kolorTlaElementuAktywny;
            elementGUI.KliknietyKolorFont = m_kolorFontElementu;
            elementGUI.KliknietyKolorTla1 = Funkcje.F_zwrocKolor(m_kolorTlaElementuAktywny, -60, -60, -60);
            elementGUI.KliknietyKolorTla2 = Funkcje.F_zwrocKolor(m_kolorTlaElementuAktywny, -60, -60, -60);

            if (szerokoscKlocka < m_szerokoscPreferowana)
            {
                szerokoscKlocka = m_szerokoscPreferowana;
            }

            // Example without an image: text 30 wide with a left margin of 3 gives 33, which is
            // raised to 50, so the button is 56 wide. Its height is 26 plus this control's Font
            // height (not m_czcionka) plus 25.
            elementGUI.Size = new Size(szerokoscKlocka + m_szerokoscZwiekszenie, wysokoscKlocka + this.Font.Height + 25);
            this.flowLayoutPanel1.Controls.Add(elementGUI);
            elementGUI.Location = new Point(elementGUI.Location.X, 0);
            // The control takes the summed width of its buttons, while the limit set on the first
            // add stays fixed.
            this.Width = F_aktualnaSzerokoscElementow();
        }

        public int SzerokoscPreferowana
        {
            get { return m_szerokoscPreferowana; }
            set { m_szerokoscPreferowana = value; }
        }

        /// <summary>
        /// Buttons not in m_przyciski are ignored, so no event is raised with an invalid index.
        /// </summary>
        private void przycisk_MouseDown(object sender, MouseEventArgs e)
        {
            ForestButton przycisk = (ForestButton)sender;
            int index = m_przyciski.IndexOf(przycisk);

            if (index < 0)
            {
                return;
            }

            if (ElementMouseDown != null)
            {
                ElementMouseDown.Invoke(sender, index, m_wartosci[index]);
            }
        }

        private void przycisk_MouseLeave(object sender, EventArgs e)
        {
            ForestButton przycisk = (ForestButton)sender;
            int index = m_przyciski.IndexOf(przycisk);

            if (index < 0)
            {
                return;
            }

            if (ElementMouseLeave != null)
            {
                ElementMouseLeave.Invoke(sender, index, m_wartosci[index]);
            }
        }

        private void przycisk_MouseHover(object sender, EventArgs e)
        {
            ForestButton przycisk = (ForestButton)sender;
            int index = m_przyciski.IndexOf(przycisk);

            if (index < 0)
            {
                return;
            }

            if (ElementMouseHover != null)
            {
                ElementMouseHover.Invoke(sender, index, m_wartosci[index]);
            }
        }

        private void przycisk_Click(object sender, EventArgs e)
        {
            F_kliknietoPrzycisk((ForestButton)sender, true);
        }

        /// <summary>
        /// The previous selection is reset before the index check, so an unknown button leaves no
        /// button selected. wywolajZdarzenie set to false selects without raising
        /// ZaznaczonoElement, as F_wybierzElement allows.
        /// </summary>
        private void F_kliknietoPrzycisk(ForestButton przycisk, bool wywolajZdarzenie)
        {
            if (m_przyciskWybrany != null)
            {
                m_przyciskWybrany.KolorTla1 = m_kolorTlaElementuNieaktywny;
                m_przyciskWybrany.KolorTla2 = m_kolorTlaElementuNieaktywny;
            }

            int index = m_przyciski.IndexOf(przycisk);

            if (index < 0)
            {
                return;
            }

            przycisk.KolorTla1 = m_kolorTlaElementuKliknietego;
            przycisk.KolorTla2 = m_kolorTlaElementuKliknietego;
            m_przyciskWybrany = przycisk;

            // The non-short-circuit & evaluates both operands; the event is raised only when a
            // handler exists and wywolajZdarzenie is true.
            if (ZaznaczonoElement != null & wywolajZdarzenie)
            {
                ZaznaczonoElement(index, m_wartosci[index]);
            }
        }

        /// <summary>
        /// (-1, -1) means no fixed image size, so F_dodajElement keeps the size computed from the
        /// bitmap.
        /// </summary>
        private Size m_rozmiarZdjecia = new Size(-1, -1);
        public Size RozmiarZdjecia
        {
            get { return m_rozmiarZdjecia; }
            set { m_rozmiarZdjecia = value; }
        }

        /// <summary>
        /// Renames only the first element whose value Equals wartosc; without a match nothing
        /// changes.
        /// </summary>
        public void F_modyfikujNazwe(Object wartosc, string nowaNazwa)
        {
            for (int i = 0; i < (m_wartosci.Count); i++)
            {
                if (m_wartosci[i].Equals(wartosc))
                {
                    m_przyciski[i].Text = nowaNazwa;
                    return;
                }
            }
        }

        public void F_modyfikujZdjecie(Object wartosc, Image zdjecie)
        {
            for (int i = 0; i < (m_wartosci.Count); i++)
            {
                if (m_wartosci[i].Equals(wartosc))
                {
                    m_przyciski[i].Zdjecie = zdjecie;
                    return;
                }
            }
        }

        /// <summary>
        /// Removes the first match from the panel and both lists, then recomputes Width whether or
        /// not anything was removed.
        /// </summary>
        public void F_usunElement(Object wartosc)
        {
            for (int i = 0; i < (m_wartosci.Count); i++)
            {
                if (m_wartosci[i].Equals(wartosc))
                {
                    ForestButton przycisk = m_przyciski[i];
                    this.flowLayoutPanel1.Controls.Remove(przycisk);
                    m_przyciski.RemoveAt(i);
                    m_wartosci.RemoveAt(i);
                    break;
                }
            }

            this.Width = F_aktualnaSzerokoscElementow();
        }

        /// <summary>
        /// Selects the first element whose value Equals wartosc, through the same path as a click.
        /// </summary>
        public void F_wybierzElement(object wartosc, bool wywolajZdarzenie)
        {
            for (int i = 0; i < (m_wartosci.Count); i++)
            {
                if (m_wartosci[i].Equals(wartosc))
                {
                    F_kliknietoPrzycisk(m_przyciski[i], wywolajZdarzenie);
                    return;
                }
            }
        }

        public void F_przypiszSkrotDoPrzycisku(object wartosc, string skrot)
        {
            for (int i = 0; i < (m_wartosci.Count); i++)
            {
                if (m_wartosci[i].Equals(wartosc))
                {
                    m_przyciski[i].Skrot = skrot;
                    return;
                }
            }
        }

        /// <summary>
        /// Chosen through DodawanieElementow; OdPrawej, the default, lays out buttons from right to
        /// left.
        /// </summary>
        public enum DodawanieElementowEnum
        {
            OdLewej,
            OdPrawej
        }
    }
}
