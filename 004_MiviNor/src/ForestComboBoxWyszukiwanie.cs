/*
 * Implements a picture-based drop-down chooser: the picture box shows the image of the chosen row,
 * and pressing on it expands a bordered list of rows. F_rozwin moves the list panel onto the
 * top-level ancestor at the control's absolute position and grows it with a timer, and F_zwin puts
 * it back hidden. Rows are added with F_dodajElement and kept in m_wiersze, whose order gives the
 * index passed to ZaznaczonoElement. Keyboard helpers only move the highlight through
 * m_zaznaczonyWiersz, and Tab, Enter or Escape then commit through the same path as a row click.
 * WidocznaWysokosc and DocelowaIloscElementow must be set before rows are added, because they fix
 * the height of each new row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace MiviNor
{
    public class ForestComboBoxWyszukiwanie : UserControl, IPosiadaSkrot
    {
        #region Zdarzenia
        /// <summary>
        /// Raised with the row's index in m_wiersze and its value when a row is committed, with 0
        /// when the first row is added, and with -1 and null on Escape.
        /// </summary>
        public event ZaznaczonoElementDelegat ZaznaczonoElement;
        public delegate void ZaznaczonoElementDelegat(int index, object wartosc);
        /// <summary>
        /// Raised at the end of F_rozwin, right after the animation starts, not when it finishes.
        /// </summary>
        public event RozwinietoListeDelegat RozwinietoListe;
        public delegate void RozwinietoListeDelegat();
        #endregion

        public ForestComboBoxWyszukiwanie()
        {
            InitializeComponent();
            // The designer leaves the picture disabled, and a disabled control gets no mouse
            // input, so it is enabled here so that its MouseDown handler can open and close the
            // list.
            c_obrazPierwszego.Enabled = true;
            this.Cursor = Cursors.Hand;
            this.CausesValidation = true;
            c_zegarRozwijania.Interval = 30;
            c_zegarRozwijania.Tick += new EventHandler(c_Tick);
            this.DoubleBuffered = true;
        }

        #region Statusy rozwijania
        public bool Rozwiniety
        {
            get
            {
                // Only true once the timer has reached the target height; during the animation the
                // state is Rozwijany and this returns false.
                if (m_stanRozwijania == StanRozwijaniaEnum.Rozwiniety)
                    return true;
                else
                    return false;
            }
        } 
        #region Kod
        #region Zmienne operacyjne
        private enum StanRozwijaniaEnum
        {
            Rozwiniety = 0,
            Nierozwiniety = 1,
            Rozwijany = 2
        }
        /// <summary>
        /// Informacja o stanie rozwijania
        /// </summary>
        StanRozwijaniaEnum m_stanRozwijania = StanRozwijaniaEnum.Nierozwiniety;
        /// <summary>
        /// Timer rozwijania całej listy
        /// </summary>
        System.Windows.Forms.Timer c_zegarRozwijania = new System.Windows.Forms.Timer();
        /// <summary>
        /// Ile trzeba dodać co kroczek zegara
        /// </summary>
        int m_wysokoscKroku;
        /// <summary>
        /// Końcowa wysokość okienka z wszystkimi elemnetami
        /// </summary>
        int m_docelowaWysokosc;
        #endregion
        /// <summary>
        /// Zwija tę listę jeżeli rozwinięta
        /// </summary>
        public void F_zwin()
        {
            // m_rodzic is only set by F_rozwin, so a list that was never expanded has nothing to
            // collapse.
            if (m_rodzic == null)
                return;
            c_zegarRozwijania.Enabled = false;
            m_stanRozwijania = StanRozwijaniaEnum.Nierozwiniety;
            
            // Adding the panel back to this control takes it off the top-level ancestor it was
            // moved to in F_rozwin, and it stays here hidden until the next expansion.
            this.Controls.Add(c_tloListy);
            c_tloListy.Visible = false;
            
            // Shrinks the control to the picture alone, so the hidden list area below it takes no
            // space.
            this.Height = c_obrazPierwszego.Height;

        }

        #endregion

        protected override CreateParams CreateParams
        {
            get
            {
                return base.CreateParams;
            }
        }
        #endregion

        #region Właściwości
        public System.Drawing.Color PodswietlonyKolor
        {
            get
            {
                return m_podswietlonyKolor;
            }
            set
            {
                m_podswietlonyKolor = value;
            }
        }
        System.Drawing.Color m_podswietlonyKolor = System.Drawing.Color.Gray;
        #endregion
        #region Metody
        /// <summary>
        /// Dodaje separator
        /// </summary>
        public void F_dodajSeparator()
        {
            // The separator sits in c_lista but not in m_wiersze, so it does not shift the indices
            // reported by ZaznaczonoElement and keyboard moves skip it.
            ForestPanel forestpanel1 = new ForestPanel();
            forestpanel1.Enabled = false;
            forestpanel1.RysowanieBezGradientu = true;
            forestpanel1.Kolor1 = c_tloListy.KolorRamki;
            forestpanel1.Kolor2 = c_tloListy.KolorRamki;
            forestpanel1.Height = 2;
            forestpanel1.Width = this.Width;
            c_lista.Controls.Add(forestpanel1);
        }
        #region Kod
        /// <summary>
        /// Sums the heights of the list's rows, then adds the space the outer panel keeps around
        /// c_lista. With the designer sizes that space is 29 - 25 = 4, so three 48-pixel rows give
        /// 148.
        /// </summary>
        private int F_zwrocDocelowaWysokoscListyPoRozwinieciu()
        {
            int przewidywanaWysokosc = 0;

            foreach (Control kontrolka in c_lista.Wiersze)
            {
                przewidywanaWysokosc = przewidywanaWysokosc + kontrolka.Height;
            }
            przewidywanaWysokosc = przewidywanaWysokosc + (c_tloListy.Height - c_lista.Height);
            return przewidywanaWysokosc;
        }
        #endregion

        #region Właściwości
        public int WidocznaWysokosc
        {
            set
            {
                m_widocznaWysokosc = value;
            }
            get
            {
                return m_widocznaWysokosc;
            }
        }

        /// <summary>
        /// Derives the height of rows added later as WidocznaWysokosc divided by this count, capped
        /// at 48. For example 200 / 5 gives 40, and 300 / 5 gives 60, which is capped to 48. Rows
        /// that already exist keep their height, and a count of zero or less leaves the row height
        /// unchanged.
        /// </summary>
        public int DocelowaIloscElementow
        {
            set
            {
                m_docelowaIloscElementow = value;
                if (m_docelowaIloscElementow > 0)
                {
                    m_wysokoscWiersza = m_widocznaWysokosc / m_docelowaIloscElementow;
                    if (m_wysokoscWiersza > 48)
                        m_wysokoscWiersza = 48;
                }

            }
            get
            {
                return m_docelowaIloscElementow;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Repaints at once when the control is shown or hidden.
            Refresh();
        }

        /// <summary>
        /// Przewidywana wysokość pola wyboru usuległo zmianie
        /// </summary>
        private int m_widocznaWysokosc;
        /// <summary>
        /// Przewidziana iślość elementów jakie ma jednorazowo wyświetlać okienko
        /// </summary>
        private int m_docelowaIloscElementow;

        /// <summary>
        /// Dodaje nową opcję należy podać co ma być widoczne na polu wyboru oraz ewentualnie zdjęcie (praktycznie ma taką samà funkcjonalność jaką ma pole wnyboru)
        /// </summary>
        /// <param name="nazwa">Widoczny opis</param>
        /// <param name="zdjecie">Zdjęcie</param>
        public void F_dodajElement(string nazwa,object wartosc, Image zdjecie)
        {
            ForestComboBoxWiersz forestcomboboxwiersz = new ForestComboBoxWiersz();
            forestcomboboxwiersz.Wartosc = wartosc;
            forestcomboboxwiersz.Opis = nazwa;
            forestcomboboxwiersz.Zdjecie = zdjecie;
            forestcomboboxwiersz.PodswietlonyKolor2 = m_podswietlonyKolor;
            // The first highlight colour is a variant of PodswietlonyKolor made by
            // Funkcje.F_zwrocKolor with the offsets 20, 20, 20; the second is the colour itself.
            forestcomboboxwiersz.PodswietlonyKolor1 = Funkcje.F_zwrocKolor(m_podswietlonyKolor, 20, 20, 20);
            forestcomboboxwiersz.Height = m_wysokoscWiersza;
            m_wiersze.Add(forestcomboboxwiersz);
            // Clicking a row comes back through nowyWiersz_ZaznaczonoElement, which closes the
            // list and raises the public event.
            forestcomboboxwiersz.ZaznaczonoElement += new ForestComboBoxWiersz.ZaznaczonoElementDelegat(nowyWiersz_ZaznaczonoElement);
            c_lista.Controls.Add(forestcomboboxwiersz);

            // Keeps the resting panel height matched to the row total after each addition.
            c_tloListy.Height = F_zwrocDocelowaWysokoscListyPoRozwinieciu();

            // The first row added becomes the selection and its image is shown at once, so the
            // control never shows nothing once it has rows; later additions leave the selection
            // alone.
            if (c_lista.Wiersze.Count == 1)
            {
                c_obrazPierwszego.Zdjecie = zdjecie;
                m_zaznaczonyWiersz = forestcomboboxwiersz;
                m_pierwotnieZaznaczony = forestcomboboxwiersz;
                if (ZaznaczonoElement != null)
                    ZaznaczonoElement(0,wartosc);
            }

            F_obliczSzerokosc();
        }

        /// <summary>
        /// Every commit comes through here: row clicks, F_wybierzElement, and Tab, Enter and
        /// Escape. The list is closed first, then the picture, highlight and remembered selection
        /// are updated, and the event is raised last so that handlers see the closed list.
        /// </summary>
        private void nowyWiersz_ZaznaczonoElement(ForestComboBoxWiersz element)
        {
            F_zwin();
            if (element != null)
            {
                c_obrazPierwszego.Zdjecie = element.Zdjecie;
                m_zaznaczonyWiersz = element;
                F_ustawWierszPodswietlony(m_zaznaczonyWiersz);


                m_pierwotnieZaznaczony = m_zaznaczonyWiersz;

                if (ZaznaczonoElement != null)
                    ZaznaczonoElement(m_wiersze.IndexOf(element), element.Wartosc);
            }
            else
            {
                // A null row means a cancel: the previous selection and picture stay as they were,
                // and handlers get -1 and null.
                if (ZaznaczonoElement != null)
                    ZaznaczonoElement(-1, null);
            }

        }
        #endregion
        #endregion

        #region Podwłsności
        /// <summary>
        /// Kolor podświetlenia ramki całego okienka
        /// </summary>
        public System.Drawing.Color KolorRamki
        {
            set
            {
                c_tloListy.KolorRamki = value;
            }
            get
            {
                return c_tloListy.KolorRamki;
            }
        }
        
        #endregion

        #region Metody
        private void F_stworzPierwszyElement()
        {



        }

        /// <summary>
        /// Wartość przesunięcia tej kontrolki (czyli całego podwójnego pola), używajcie to jeżeli nie jesteście poinformowani skąd wartość tego pola do żadnych wyliczeń. Używajcie tylko żeby to odpowiednio przesunąć.
        /// </summary>
        public int PrzesunieciePoziomePoRozsunieciu
        {
            set
            {
                m_przesunieciePoziomePoRozsunieciu = value;
            }
            get
            {
                return m_przesunieciePoziomePoRozsunieciu;
            }
        }
        /// <summary>
        /// Rozwijanie pola
        /// </summary>
        public void F_rozwin()
        {
            c_zegarRozwijania.Enabled = false;
            m_stanRozwijania = StanRozwijaniaEnum.Rozwijany;

            Control rodzic = this;
            m_rodzic = rodzic.Parent;
            m_oryginalnaLokalizacja = rodzic.Location;
            Point lokalizacja = new Point(0, 0);

            // Adds up the Location of this control and of each ancestor below the top-level one,
            // which gives the position relative to that top-level control. The loop leaves rodzic
            // pointing at that control, which is where the panel is then added. This lets the list
            // show on top of everything instead of being clipped by this control's own bounds.
            while (rodzic.Parent != null)
            {
                lokalizacja.X = lokalizacja.X + rodzic.Location.X;
                lokalizacja.Y = lokalizacja.Y + rodzic.Location.Y;
                rodzic = rodzic.Parent;
            }
            lokalizacja.X = lokalizacja.X + m_przesunieciePoziomePoRozsunieciu;
            // Places the list just below the picture, shifted sideways by
            // PrzesunieciePoziomePoRozsunieciu, which is -2 by default.
            lokalizacja.Y = lokalizacja.Y + c_obrazPierwszego.Height;

            m_docelowaWysokosc = F_zwrocDocelowaWysokoscListyPoRozwinieciu();
            // The animation grows the panel in about six steps; for a target of 200 the step is
            // 33.
            m_wysokoscKroku = m_docelowaWysokosc / 6;
            c_tloListy.Location = lokalizacja;
            rodzic.Controls.Add(c_tloListy);
            c_tloListy.Height = 1;
            int szerokoscNajwiekszaOpisu = 0;
            foreach (var wiersz in m_wiersze)
            {
                if(Funkcje.F_zwrocSzerokoscTekstu(wiersz.Opis, wiersz.FontOpisu) > szerokoscNajwiekszaOpisu)
                    szerokoscNajwiekszaOpisu = Funkcje.F_zwrocSzerokoscTekstu(wiersz.Opis, wiersz.FontOpisu);
            }
                

            // Width is the widest row description plus 85 pixels, for example 120 + 85 = 205,
            // whatever the control's own width is.
            c_tloListy.Width = szerokoscNajwiekszaOpisu + 85;
            c_tloListy.Visible = true;
            c_tloListy.BringToFront();

            // Opening drops any highlight left by earlier keyboard browsing and highlights the
            // committed row again.
            F_ustawWierszPodswietlony(m_pierwotnieZaznaczony);
            if (m_pierwotnieZaznaczony != null)
                c_obrazPierwszego.Zdjecie = m_pierwotnieZaznaczony.Zdjecie;
            // Runs the first growth step at once instead of waiting the 30 ms interval.
            c_Tick(null, null);
            c_zegarRozwijania.Enabled = true;
            if (RozwinietoListe != null)
            {
                RozwinietoListe();
            }
        }

        /// <summary>
        /// Próbka animacji wzrostu na siłę
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void c_Tick(object sender, EventArgs e)
        {
            // Each tick adds m_wysokoscKroku, and the last step is cut so that the height lands
            // exactly on the target. With a target of 200 and a step of 33 the heights go 34, 67,
            // 100, 133, 166, 199, 200. The tick after that stops the timer and marks the list as
            // expanded.
            if (c_tloListy.Height < m_docelowaWysokosc)
            {
                if (c_tloListy.Height + m_wysokoscKroku <= m_docelowaWysokosc)
                    c_tloListy.Height = c_tloListy.Height + m_wysokoscKroku;
                else
                    c_tloListy.Height = c_tloListy.Height + (m_docelowaWysokosc - c_tloListy.Height);
            }
            else
            {
                c_zegarRozwijania.Enabled = false;
                m_stanRozwijania = StanRozwijaniaEnum.Rozwiniety;
             }
        }

        /// <summary>
        /// Ustawia element o podanym indeksie jako zaznaczony
        /// </summary>
        /// <param name="index">Index obiektu</param>
        public void F_wybierzElement(int index)
        {
            // Out-of-range indices are ignored without raising any event.
            if (index < 0 || index >= m_wiersze.Count)
                return;
            nowyWiersz_ZaznaczonoElement(m_wiersze[index]);

        }

        /// <summary>
        /// base.OnMouseDown is not called, so this control's own MouseDown event is not raised; the
        /// press is only passed on to a ForestPanel parent. OnClick and OnMouseLeave below work the
        /// same way.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Parent != null)
            {
                if (Parent is ForestPanel)
                    ((ForestPanel)Parent).F_zasymulujZdarzenieOnMouseDown();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            if (Parent != null)
            {
                if (Parent is ForestPanel)
                    ((ForestPanel)Parent).F_zasymulujZdarzenieOnClick();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (Parent != null)
            {
                if (Parent is ForestPanel)
                    ((ForestPanel)Parent).F_zasymulujZdarzenieOnMouseLeave();
            }
        }

        public void F_ustawStatusSkrotu(bool widoczny)
        {
            // Shows or hides the "[Ctrl]" label drawn over the picture.
            c_skrot.Visible = widoczny;
        }

        private void c_obrazPierwszego_MouseDown(object sender, MouseEventArgs e)
        {
            // Presses made while the list is still growing are ignored, because neither branch
            // matches Rozwijany.
            if (m_stanRozwijania == StanRozwijaniaEnum.Rozwiniety)
                F_zwin();
            else if (m_stanRozwijania == StanRozwijaniaEnum.Nierozwiniety)
                F_rozwin();
        }

        #endregion


        #region Wiersze
        /// <summary>
        /// Kolekcja w którekj przechowywane są wiersze należące do listy
        /// </summary>
        private List<ForestComboBoxWiersz> m_wiersze = new List<ForestComboBoxWiersz>();

        /// <summary>
        /// Wysokość wiersza
        /// </summary>
        private int m_wysokoscWiersza = 48;

        /// <summary>
        /// Wyznacza przesunięcie poziome po rozsunięciu (może być ujemne)
        /// </summary>
        private int m_przesunieciePoziomePoRozsunieciu = -2;
        #endregion

        #region Obsługa klawiszy przycisku "Ctrl"
        /// <summary>
        /// Przesuwający zakres liter używany do obsługi zwykłych znaków
        /// </summary>
        private String m_znak;
        /// <summary>
        /// Metoda obsługująca zwykłe wciśnięcie klawiszy
        /// </summary>
        /// <param name="znak">wciśnięty znak</param>
        public void F_obsluzZnakZwykly(Char znak)
        {
            // Pressing the same character again continues past the rows already visited for it. A
            // different character starts over from the top of the list.
            bool zpowrotem = false;
            if (znak.ToString() == m_znak)
                zpowrotem = true;
            m_znak = znak.ToString();
            ForestComboBoxWiersz wiersz_listy;
            bool czyWierszBylOdwiedzony = false;
            foreach (Control kontrolkaListy in m_wiersze)
            {
                czyWierszBylOdwiedzony = false;
                wiersz_listy = (ForestComboBoxWiersz)kontrolkaListy;
                if (zpowrotem)
                {
                    if (m_wierszeOdwiedzoneDlaZnaku.Contains(wiersz_listy))
                        czyWierszBylOdwiedzony = true;
                }
                else
                {
                    // The visited list is emptied for every row checked while a new character is
                    // being searched, so only the match that is then found stays in it.
                    m_wierszeOdwiedzoneDlaZnaku.Clear();
                }
                // The match is a case-insensitive ordinal prefix. With rows "Anna", "Adam" and
                // "Bob", pressing a highlights Anna, pressing a again gives Adam, and a third a
                // finds nothing new, so Adam stays highlighted. This only moves the highlight;
                // nothing is committed.
                if ((wiersz_listy.Opis.StartsWith(m_znak, StringComparison.OrdinalIgnoreCase)) && !czyWierszBylOdwiedzony)
                {
                    m_wierszeOdwiedzoneDlaZnaku.Add(wiersz_listy);
                    F_ustawWierszPodswietlony(wiersz_listy);
                    return;
                }
            }

        }
        /// <summary>
        /// Etapy wiersze które były pokazane używane gdy jeden znak obsługuje wiele wierszy, tak żeby to nie występowało w kółko to samo
        /// </summary>
        private List<ForestComboBoxWiersz> m_wierszeOdwiedzoneDlaZnaku = new List<ForestComboBoxWiersz>();
        /// <summary>
        /// Wiersz zaznaczony, zgodnie za ostatnim wciśniętym klawiszem
        /// </summary>
        private ForestComboBoxWiersz m_zaznaczonyWiersz;

        /// <summary>
        /// Wielki powrót do tego, która pozycja była zaznaczona pierwotnie
        /// </summary>
        private ForestComboBoxWiersz m_pierwotnieZaznaczony;
      
        /// <summary>
        /// Clears the highlight on every row in m_wiersze, then highlights the given row, if any,
        /// and makes it the target of the next Tab or Enter. Passing null leaves no row
        /// highlighted.
        /// </summary>
        private void F_ustawWierszPodswietlony(ForestComboBoxWiersz wiersz)
        {
            foreach (Control kontrolka in m_wiersze)
            {
                if (kontrolka is ForestComboBoxWiersz)
                {
                    ((ForestComboBoxWiersz)kontrolka).Podswietlony = false;
                }
            }
            m_zaznaczonyWiersz = wiersz;
            if (m_zaznaczonyWiersz != null)
                m_zaznaczonyWiersz.Podswietlony = true;
        }
        /// <summary>
        /// Metoda obsługująca wciśnięcia klawiszy specjalnych
        /// </summary>
        /// <param name="klawisz">Klawisz wciśnięty</param>
        public void F_obsluzZnakSpecjalny(Keys klawisz)
        {

            switch (klawisz)
            {
                case Keys.Up:


                    // IndexOf returns -1 when no row is highlighted, so Up does nothing both on
                    // the first row and when no row is highlighted.
                    int indeks = m_wiersze.IndexOf(m_zaznaczonyWiersz);
                    if (indeks <= 0)
                        break;

                    F_ustawWierszPodswietlony(m_wiersze[indeks - 1]);
                    break;
                case Keys.Down:
                    // With no row highlighted, the index -1 makes Down highlight row 0, unless the
                    // list is empty.
                    int indeks2 = m_wiersze.IndexOf(m_zaznaczonyWiersz);
                    if (indeks2 >= (m_wiersze.Count - 1))
                        break;

                    F_ustawWierszPodswietlony(m_wiersze[indeks2 + 1]);
                    break;
                case Keys.PageUp:
                    // Page keys repeat the single step five times and stop early at either end of
                    // the list.
                    for (int i = 0; i < 5; i++)
                    {
                        F_obsluzZnakSpecjalny(Keys.Up);
                    }
                    break;
                case Keys.PageDown:
                for(int i=0;i<5;i++)
                    {
                        F_obsluzZnakSpecjalny(Keys.Down);
                    }
                    break;
                case Keys.Tab:
                    // Tab and Enter commit the highlighted row; if none is highlighted, null is
                    // passed and the event reports -1.
                    nowyWiersz_ZaznaczonoElement(m_zaznaczonyWiersz);
                    break;
                case Keys.Enter:
                    nowyWiersz_ZaznaczonoElement(m_zaznaczonyWiersz);
                    break;
                case Keys.Escape:
                    nowyWiersz_ZaznaczonoElement(null);
                    break;
            }
        }
        #endregion

        #region Obsługa przyciągania

        /// <summary>
        /// Oblicza nową szerokość dla komponentu, tak żeby wszystkie elementy bez użycia poziomego przewijania zmieściły się
        /// </summary>
        private void F_obliczSzerokosc()
        {
            // Starts from 1, so an empty list gives a width of 1; otherwise it holds the widest
            // F_zwrocSzerokosc value of all rows.
            m_docelowaSzerokosc = 1;
            foreach (Control wiersz in m_wiersze)
            {
                if (wiersz is ForestComboBoxWiersz)
                {
                    int szerokoscElementu = (wiersz as ForestComboBoxWiersz).F_zwrocSzerokosc();
                    if (szerokoscElementu > m_docelowaSzerokosc)
                        m_docelowaSzerokosc = szerokoscElementu;
                }
            }
        }
        /// <summary>
        /// Docelowa szerokość wszystkich wierszy obliczona poprzez metodę F_obliczSzerokosc()
        /// </summary>
        private int m_docelowaSzerokosc;

        /// <summary>
        /// Parent at the time of the last expansion, and the sign that F_rozwin has run at least
        /// once.
        /// </summary>
        Control m_rodzic;
        Point m_oryginalnaLokalizacja; 

        #endregion

        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;
        private ForestPanel c_tloListy;
        private ForestFlowPanel c_lista;
        private ForestLabel c_skrot;
        private ForestPictureBox c_obrazPierwszego;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The list panel starts inside this control at y = 48, just under the 48-pixel-high
        /// picture. c_lista is set 2 pixels in from the panel's 2-pixel border, which gives the
        /// 4-pixel gap that the height calculation adds.
        /// </summary>
        private void InitializeComponent()
        {
            this.c_tloListy = new ForestPanel();
            this.c_lista = new ForestFlowPanel();
            this.c_obrazPierwszego = new ForestPictureBox();
            this.c_skrot = new ForestLabel();
            this.c_tloListy.SuspendLayout();
            this.c_obrazPierwszego.SuspendLayout();
            this.SuspendLayout();
            // 
            // c_tloListy
            // 
            this.c_tloListy.Aktywny = false;
            this.c_tloListy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.c_tloListy.BackColor = System.Drawing.Color.White;
            this.c_tloListy.CausesValidation = false;
            this.c_tloListy.Cien = 0;
            this.c_tloListy.CienKolor1 = System.Drawing.Color.DimGray;
            this.c_tloListy.CienKolor2 = System.Drawing.Color.DarkGray;
            this.c_tloListy.Controls.Add(this.c_lista);
            this.c_tloListy.DotykObrazKlawiatury = ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_tloListy.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_tloListy.KatRysowania = 0;
            this.c_tloListy.Kolor1 = System.Drawing.Color.White;
            this.c_tloListy.Kolor2 = System.Drawing.Color.White;
            this.c_tloListy.KolorKreskowany = null;
            this.c_tloListy.KolorNajechanoMyszkaTlo1 = null;
            this.c_tloListy.KolorNajechanoMyszkaTlo2 = null;
            this.c_tloListy.KolorOpuszczonoMyszkaTlo1 = null;
            this.c_tloListy.KolorOpuszczonoMyszkaTlo2 = null;
            this.c_tloListy.KolorRamki = System.Drawing.Color.Black;
            this.c_tloListy.Location = new System.Drawing.Point(0, 48);
            this.c_tloListy.Margin = new System.Windows.Forms.Padding(0);
            this.c_tloListy.Name = "c_tloListy";
            this.c_tloListy.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_tloListy.Podswietlony = false;
            this.c_tloListy.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.c_tloListy.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.c_tloListy.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.c_tloListy.PrzezroczystoscCienia = 100;
            this.c_tloListy.RamkaGrubosc = 2;
            this.c_tloListy.RamkaZaokraglenie = 1;
            this.c_tloListy.RysowanieBezGradientu = false;
            this.c_tloListy.Size = new System.Drawing.Size(268, 29);
            this.c_tloListy.TabIndex = 4;
            // 
            // c_lista
            // 
            this.c_lista.Aktywny = false;
            this.c_lista.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.c_lista.BackColor = System.Drawing.Color.White;
            this.c_lista.CausesValidation = false;
            this.c_lista.Cien = 0;
            this.c_lista.CienKolor1 = System.Drawing.Color.DimGray;
            this.c_lista.CienKolor2 = System.Drawing.Color.DarkGray;
            this.c_lista.DotykObrazKlawiatury = ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_lista.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_lista.KatRysowania = 0;
            this.c_lista.Kolor1 = System.Drawing.Color.White;
            this.c_lista.Kolor2 = System.Drawing.Color.White;
            this.c_lista.KolorKreskowany = null;
            this.c_lista.KolorNajechanoMyszkaTlo1 = null;
            this.c_lista.KolorNajechanoMyszkaTlo2 = null;
            this.c_lista.KolorOpuszczonoMyszkaTlo1 = null;
            this.c_lista.KolorOpuszczonoMyszkaTlo2 = null;
            this.c_lista.KolorRamki = System.Drawing.Color.Black;
            this.c_lista.Location = new System.Drawing.Point(2, 2);
            this.c_lista.Margin = new System.Windows.Forms.Padding(0);
            this.c_lista.Name = "c_lista";
            this.c_lista.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_lista.Podswietlony = false;
            this.c_lista.PodswietlonyKolor1 = System.Drawing.Color.Orange;
            this.c_lista.PodswietlonyKolor2 = System.Drawing.Color.Orange;
            this.c_lista.PodswietlonyKolorRamki = System.Drawing.Color.White;
            this.c_lista.PrzezroczystoscCienia = 100;
            this.c_lista.RamkaGrubosc = 0;
            this.c_lista.RamkaZaokraglenie = 0;
            this.c_lista.RysowanieBezGradientu = false;
            this.c_lista.Size = new System.Drawing.Size(264, 25);
            this.c_lista.TabIndex = 1;
            // 
            // c_obrazPierwszego
            // 
            this.c_obrazPierwszego.BackColor = System.Drawing.Color.White;
            this.c_obrazPierwszego.Controls.Add(this.c_skrot);
            this.c_obrazPierwszego.Enabled = false;
            this.c_obrazPierwszego.Location = new System.Drawing.Point(0, 0);
            this.c_obrazPierwszego.Name = "c_obrazPierwszego";
            this.c_obrazPierwszego.PlynnePrzejscie = true;
            this.c_obrazPierwszego.Size = new System.Drawing.Size(60, 48);
            this.c_obrazPierwszego.Skaluj = true;
            this.c_obrazPierwszego.TabIndex = 11;
            this.c_obrazPierwszego.Text = "forestPictureBox1";
            this.c_obrazPierwszego.Zdjecie = global::MiviNor.Properties.Resources.ForestInstynkt;
            this.c_obrazPierwszego.MouseDown += new System.Windows.Forms.MouseEventHandler(this.c_obrazPierwszego_MouseDown);
            // 
            // c_skrot
            // 
            this.c_skrot.BackColor = System.Drawing.Color.Transparent;
            this.c_skrot.Enabled = false;
            this.c_skrot.KolorZaznaczenia = System.Drawing.Color.Gainsboro;
            this.c_skrot.Location = new System.Drawing.Point(29, 34);
            this.c_skrot.MaskujTekst = false;
            this.c_skrot.MaxLinii = 10;
            this.c_skrot.Multiline = false;
            this.c_skrot.Name = "c_skrot";
            this.c_skrot.Opaque = true;
            this.c_skrot.Podswietlona = false;
            this.c_skrot.RysujOdbicie = false;
            this.c_skrot.Size = new System.Drawing.Size(31, 13);
            this.c_skrot.TabIndex = 10;
            this.c_skrot.TekstKolor = System.Drawing.Color.Black;
            this.c_skrot.TekstZaznaczonyKolor = System.Drawing.Color.White;
            this.c_skrot.Text = "[Ctrl]";
            this.c_skrot.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.c_skrot.Zaznaczona = false;
            this.c_skrot.ZnakMaski = '•';
            // 
            // ForestComboBoxWyszukiwanie
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.c_tloListy);
            this.Controls.Add(this.c_obrazPierwszego);
            this.Name = "ForestComboBoxWyszukiwanie";
            this.Size = new System.Drawing.Size(269, 76);
            this.c_tloListy.ResumeLayout(false);
            this.c_obrazPierwszego.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
