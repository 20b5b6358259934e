/*
 * A touch-oriented list control that shows a grid of ForestWierszListy row controls inside a
 * wrapping FlowLayoutPanel and pages a longer list of IIdentyfikowalny objects through them. Two
 * lists hold the data: m_wszystkieObiekty keeps every added object and m_filtrowaneObiekty keeps
 * the subset left by F_filtruj; F_scroll copies a window of the filtered list into the rows, in
 * order. The selection is a row, m_biezacyWiersz, not an index. Keys, page buttons, thumb drags,
 * the wheel and gestures all end in wiersz_ZaznaczonoWiersz, which activates the row, refreshes
 * the page and position labels through F_obliczPozycjeIStrone and raises ZaznaczonoWiersz. Rows
 * exist only after F_ustawKlaseWiersza sets a row type; OnResize then rebuilds every row for the
 * available space, re-adds the objects and re-applies the filter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Forest;
using MiviNor.Properties;
using System.ComponentModel;

namespace MiviNor
{
    /// <summary>
    /// Prosta kontrolka List Dotykowych.
    /// </summary>
    public class ForestListaDotyk : UserControl
    {
        #region Pola
        #region Protected
        /// <summary>
        /// Typ wiersza wyświetlanego na liście.
        /// </summary>
        protected Type m_typWiersza = null;

        /// <summary>
        /// Filtrowane obiekty.
        /// </summary>
        protected List<IIdentyfikowalny> m_filtrowaneObiekty = new List<IIdentyfikowalny>();

        /// <summary>
        /// Wszystkie obiekty.
        /// </summary>
        protected List<IIdentyfikowalny> m_wszystkieObiekty = new List<IIdentyfikowalny>();

        /// <summary>
        /// Zbiór wierszy.
        /// </summary>
        protected List<ForestWierszListy> m_wiersze = new List<ForestWierszListy>();

        /// <summary>
        /// Zmienna określa czy dolny panel z tekstem "Strona: " oraz "Wiersz: " magu być niewidoczny.
        /// Na przykład wiemy, że mamy tylko dwa obiekty, więc trzeba ukryć ten panel.
        /// </summary>
        protected bool m_ukrywajDolnyPanel = true;

        /// <summary>
        /// Aktualnie zaznaczony wiersz,
        /// </summary>
        protected ForestWierszListy m_biezacyWiersz = null;
        #endregion

        #region Private
        /// <summary>
        /// Wysokość wiersza kontrolki.
        /// </summary>
        private int m_wysokoscWiersza;

        /// <summary>
        /// Szerokość wiersza kontrolki.
        /// </summary>
        private int m_szerokoscWiersza;

        /// <summary>
        /// Numer ostatnio zaznaczonego wiersza.
        /// </summary>
        private int m_nrOstatnioZaznaczonegoWiersza = -1;

        /// <summary>
        /// Zmienna informuje czy zawsze czy dolny panel ma zawsze być wyłączony.
        /// </summary>
        private bool m_nigdyNieWyswietlajDolnegoPanela;

        /// <summary>
        /// Stopien o jaki zostanie zwiekszony przycisk po jego przytrzymaniu.
        /// </summary>
        private int m_stopienZwiekszeniaPrzycisku = 20;

        /// <summary>
        /// Kontrolka wyświetlająca powiększoną zawartość wiersza.
        /// </summary>
        private ForestPictureBox m_wierszZwiekszony;

        /// <summary>
        /// Rodzic kontrolki wyświetlającej powiększoną zawartość wiersza.
        /// </summary>
        private Control m_rodzic;

        /// <summary>
        /// Zmienna określa czy program ma wyświetlać powiększoną zawartość kliknietego wiersza.
        /// </summary>
        private bool m_pokazujPowiekszonyWiersz;

        /// <summary>
        /// Zmienna określa dolny kolor dolengo panela.
        /// </summary>
        private Color m_kolorDolnegoPanelu1 = Color.FromArgb(238, 237, 228);

        /// <summary>
        /// Zmienna określa górny kolor dolengo panela.
        /// </summary>
        private Color m_kolorDolnegoPanelu2 = Color.FromArgb(238, 237, 228);

        /// <summary>
        /// Zmienna określa czy lista jest podswietlona.
        /// </summary>
        private bool m_podswietlony;

        /// <summary>
        /// Zmienna określa czy lista pokazuje panel scrolla.
        /// </summary>
        private bool m_pokazujScrolla;

        /// <summary>
        /// Zmienna określa czy lista należy do wierszy nieaktywnych.
        /// </summary>
        private bool m_wierszeNieaktywne;

        /// <summary>
        /// Zmienna określa czy lista filtrowanych danych wymaga resortowania.
        /// </summary>
        private bool m_danePosortowane;

        /// <summary>
        /// Zmienna określa ilość wylistrowanych obiektów.
        /// </summary>
        private int m_iloscWylitrowanychObiektow;

        /// <summary>
        /// Informacja czy lista jest zapalona.
        /// </summary>
        private bool m_listaZapalona;

        /// <summary>
        /// Informacja czy myszka jest wcisnięta.
        /// </summary>
        private bool m_myszkaWcisnieta;

        /// <summary>
        /// Pomocnicza zmienna.
        /// </summary>
        private int m_y;

        /// <summary>
        /// Informacja ostatniej pozycji.
        /// </summary>
        private int m_ktory;

        /// <summary>
        /// Informacja ostatniego uzytego indeksu.
        /// </summary>
        private int m_ostatniIndeks = -1;

        /// <summary>
        /// Kolor zapalonego panela.
        /// </summary>
        private Color m_kolorZapalony1 = Color.White;

        /// <summary>
        /// Kolor wygaszonego panela.
        /// </summary>
        private Color m_kolorWygaszony1 = Color.White;

        /// <summary>
        /// Kolor wygaszonego panela.
        /// </summary>
        private Color m_kolorWygaszony2 = Color.White;

        /// <summary>
        /// Przełącznik czy listę używamy gestami czy nie.
        /// </summary>
        private bool m_umozliwiajGest;

        /// <summary>
        /// Gest listy (używane jeżeli został włączony).
        /// </summary>
        private ForestGestListy m_gestListy;

        /// <summary>
        /// Zmienia czy pokazywać gestowi strzałkę wskazującą używanie.
        /// </summary>
        private bool m_gestPokazujStrzalke = true;

        /// <summary>
        /// Zdarzenie pojawiające się po najechaniu myszką na kontrolke.
        /// </summary>
        public event NajechanoMyszaDelegat NajechanoMysza;

        /// <summary>
        /// Zdarzenie używane przy oddawaniu focusa.
        /// </summary>
        public event OddajFocusDelegat OddajFocus;

        /// <summary>
        /// Zdarzenie wywoaływane podczas przytrzymywania myszką.
        /// </summary>
        public event PrzytrzymanoKlawiszMyszyDelegat PrzytrzymanoKlawiszMyszy;

        /// <summary>
        /// Zdarzenie wywoaływane podczas puszczania myszką.
        /// </summary>
        public event PuszczonoKlawiszMyszyDelegat PuszczonoKlawiszMyszy;

        /// <summary>
        /// Zdarzenie wywoaływane podczas zaznaczania wiersza.
        /// </summary>
        public event ZaznaczonoWierszDelegat ZaznaczonoWiersz;

        /// <summary>
        /// Zdarzenie wywoaływane podczas wybrania wiersza.
        /// </summary>
        public event WybranoWierszDelegat WybranoWiersz;

        /// <summary>
        /// Zdarzenie wywoaływane podczas zmiany ilości wierszy na liście.
        /// </summary>
        public event ZmianaIlosciWierszyDelegat ZmianaIlosciWierszy;

        /// <summary>
        /// Zdarzenie wywoaływane podczas zmiany danych w wierszu.
        /// </summary>
        public event ZmienionoDaneWierszaDelegat ZmienionoDaneWiersza;

        /// <summary>
        /// Zdarzenie wywoaływane podczas wyjścia myszką z kontrolki.
        /// </summary>
        public event WyjechanoMyszaDelegat WyjechanoMysza;
        #endregion

        #region Kontrolki
        private IContainer components;
        /// <summary>
        /// Docked to fill the control, it holds the rows area, the scroll panel, the bottom panel
        /// and the view-change notice; F_zapalListe and F_wygasListe change its Kolor1 and Kolor2.
        /// </summary>
        private ForestPanel forestPanel1;
        /// <summary>
        /// Holds the position and page labels, the page buttons and the view combo;
        /// F_inicjujKontrolki and F_filtruj decide whether it is visible.
        /// </summary>
        private ForestPanel c_panelDolny;
        private ForestLabel c_pozycja;
        private ForestLabel forestLabel3;
        private ForestButton c_nastepnaStrona;
        private ForestButton c_poprzedniaStrona;
        private ForestLabel c_strona;
        private ForestLabel forestLabel4;
        /// <summary>
        /// Track for the c_scrollBar thumb, which the drag handlers move and F_ustawScrolla
        /// positions from the current index.
        /// </summary>
        private ForestPanel c_panelScrolla;
        private ForestPanel c_linia;
        private ForestPanel c_scrollBar;
        /// <summary>
        /// A FlowLayoutPanel wraps its rows, so when the row width fits more than once across, rows
        /// form a grid and one visual line holds several rows; every step of wierszeWKolumnie in
        /// this class relies on this.
        /// </summary>
        private FlowLayoutPanel c_wiersze;
        private ForestComboBox c_widoki;
        private ForestPanel c_widokiInfo;
        private ForestLabel forestLabel1;
        #endregion
        #endregion
        #region Wlasciwosci
        /// <summary>
        /// Wysokość wiersza na liście.
        /// </summary>
        public int WysokoscWiersza
        {
            // Set by F_utworzWiersz from the most recently created row and zero until a row type
            // is set; F_inicjujKontrolki and OnResize do nothing while it is zero. Stretching rows
            // in F_zmodyfikujWysokoscWierszy does not change it.
            get { return m_wysokoscWiersza; }
        }

        /// <summary>
        /// Informacja czy lista powina chowac panel dolny.
        /// </summary>
        public bool UkrywajDolnyPanel
        {
            // Read by F_inicjujKontrolki and F_filtruj: when true and every filtered object fits
            // in the rows, the bottom panel is hidden.
            get { return m_ukrywajDolnyPanel; }
            set { m_ukrywajDolnyPanel = value; }
        }

        /// <summary>
        /// Informacja czy gest jest aktywny.
        /// </summary>
        public bool GestAktywny
        {
            // Reads false until gestures have been switched on, because no gesture object exists
            // before that, and in that case the setter is ignored.
            get { return (m_gestListy != null) && (m_gestListy.Wlaczony); }
            set
            {
                if (m_gestListy != null)
                    m_gestListy.Wlaczony = value;
            }
        }

        /// <summary>
        /// Konstruktor kontrolki FORESTListy.
        /// </summary>
        public ForestListaDotyk()
        {
            // Must run first, because every following line touches the child controls it creates.
            InitializeComponent();
            DoubleBuffered = true;
            // With no rows yet, this writes "0 / 0" into the page label and puts the scroll thumb
            // at the top.
            F_obliczPozycjeIStrone();
            c_pozycja.Height = Height;
            c_panelDolny.Visible = false;
            // Setting this to false also widens the rows area to the full panel width.
            PokazujScrolla = false;
        }

        /// <summary>
        /// Kolor tła kontrolki.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            // Keeps the rows area the same colour as the control, since c_wiersze shows through
            // around and between the rows.
            c_wiersze.BackColor = BackColor;
        }

        /// <summary>
        /// Parametry tworzenia kontrolki z włączonym składaniem rysowania.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // With this extended style Windows paints the control and all its children
                // together off screen, which reduces flicker when many rows repaint at once during
                // scrolling.
                cp.ExStyle = cp.ExStyle | (0x02000000); // WS_EX_COMPOSITED

                return cp;
            }
        }
        #endregion
        #region Metody

        /// <summary>
        /// Metoda przygotowuje odpowiedni wiersz.
        /// </summary>
        /// <returns>Wiersz utworzony na podstawie kontrolki ForestWierszListy.</returns>
        protected virtual ForestWierszListy F_utworzWiersz()
        {
            // The type needs a parameterless constructor and must derive from ForestWierszListy,
            // or Activator or the cast throws. Each call overwrites the stored row size, so the
            // size always follows the last created row.
            ForestWierszListy wiersz = (ForestWierszListy) Activator.CreateInstance(m_typWiersza);

            m_wysokoscWiersza = wiersz.Height;
            m_szerokoscWiersza = wiersz.Width;
            return wiersz;
        }

        /// <summary>
        /// Metoda ustawia wiersz wyświetlany w kontrolce.
        /// </summary>
        /// <param name="typWiersz">Klasa typu z którego dziedziczy wiersz.</param>
        public void F_ustawKlaseWiersza(Type typWiersz)
        {
            // The order matters: the type is stored, a row is created and discarded only to
            // measure its size, and OnResize(null) then replaces all rows with new ones of this
            // type and restores the objects and the filter.
            m_typWiersza = typWiersz;
            F_utworzWiersz();
            OnResize(null);
        }

        /// <summary>
        /// Metoda wybiera pierwszy wiersz na liście.
        /// </summary>
        public void F_podpowiedzPierwszyObiekt()
        {
            // Does nothing on an empty filtered list; otherwise the view goes back to the start
            // before selecting, so the first object sits in row 0.
            if (m_filtrowaneObiekty.Count > 0)
            {
                F_scroll(0);
                F_podpowiedzObiekt(m_filtrowaneObiekty[0]);
            }           
        }

        /// <summary>
        /// Metoda wywołuje podpowiedź dla wskazanego obiektu.
        /// </summary>
        /// <param name="index">Indeks obiektu.</param>
        public void F_podpowiedzObiekt(int index)
        {
            if (m_filtrowaneObiekty.Count > 0)
            {
                // Indexes past the end are clamped to the last filtered object: with 5 objects,
                // index 9 selects object 4.
                if(index >= m_filtrowaneObiekty.Count)
                    index = m_filtrowaneObiekty.Count - 1;

                F_podpowiedzObiekt(m_filtrowaneObiekty[index], false);
            }
        }

        /// <summary>
        /// Metoda wywoluje podpowiedź dla wskazanego obiektu.
        /// </summary>
        /// <param name="obiekt">Obiekt klasy <see cref="IIdentyfikowalny"/></param>
        public void F_podpowiedzObiekt(IIdentyfikowalny obiekt)
        {
            F_podpowiedzObiekt(obiekt, false);
        }

        /// <summary>
        /// Informuje czy lista ma wyświetlać dolny panel włączony zawsze.
        /// </summary>
        public bool NigdyNieWyswietlajDolnegoPanela
        {
            // When true, F_inicjujKontrolki gives the rows area the whole panel height, so the
            // space of the bottom panel is taken by rows.
            get { return m_nigdyNieWyswietlajDolnegoPanela; }
            set { m_nigdyNieWyswietlajDolnegoPanela = value; }
        }

        /// <summary>
        /// Metoda wywołuje podpowiedź dla wskazanego obiektu.
        /// </summary>
        /// <param name="obiekt">Obiekt klasy <see cref="IIdentyfikowalny"/></param>
        /// <param name="wybierzWiersz">Informacja czy zaznaczony wiersz powinien zostać wywołany.</param>
        public void F_podpowiedzObiekt(IIdentyfikowalny obiekt, bool wybierzWiersz)
        {
            // Membership uses List.Contains; an object outside the filtered list, including null
            // as passed by F_resetuj, takes the branch that clears the selection.
            if (m_filtrowaneObiekty.Contains(obiekt))
            {
                // The old row is deactivated first, because every move below passes aktywujWiersz
                // false and so leaves row states alone.
                if (m_biezacyWiersz != null)
                    m_biezacyWiersz.DezaktywujWiersz();

                int ostatniObiekt = m_filtrowaneObiekty.IndexOf(obiekt);
                // Row 0 is selected silently and without activation, so the moves below start from
                // a known row.
                wiersz_ZaznaczonoWiersz(m_wiersze[0], false, false);

                // The last object is handled apart: the view starts so that it fills the last row.
                // With 25 objects and 10 rows the start is 15, rows show objects 15 to 24 and the
                // last row is selected; with fewer objects than rows the start is clamped to 0.
                if (obiekt == m_filtrowaneObiekty[m_filtrowaneObiekty.Count - 1])
                {
                    int ostatniIndex = m_filtrowaneObiekty.Count - m_wiersze.Count;

                    if (ostatniIndex < 0)
                        ostatniIndex = 0;

                    // No clamping is asked for here, since the start was already clamped just
                    // above.
                    F_scroll(ostatniIndex, false);
                    wiersz_ZaznaczonoWiersz(m_wiersze[m_wiersze.Count - 1], true, false);
                }
                else
                {
                    // Layout is suspended while the selection is stepped: the first call moves
                    // backwards from row 0 through the previous-page path of F_zmienWiersz, then
                    // the loop steps forward once for each object before the target, raising no
                    // events and activating nothing.
                    SuspendLayout();
                    F_zmienWiersz(m_wiersze.Count - 1, 0, false, false);
                    for (int i = 0; i < m_filtrowaneObiekty.IndexOf(obiekt); i++)
                        F_zmienWiersz(i, i + 1, false, false);

                    ResumeLayout();
                }
                // The remembered row is cleared so the next navigation key moves from this new
                // selection instead of restoring an older one.
                m_nrOstatnioZaznaczonegoWiersza = -1;

                //WYWOŁANIE ZDARZENIE 
                if (ZaznaczonoWiersz != null)
                {
                    // The event gets a row chosen by the object's list index, clamped to the last
                    // row: with 10 rows and the object at index 14, m_wiersze[9] is passed.
                    if (ostatniObiekt >= m_wiersze.Count)
                        ostatniObiekt = m_wiersze.Count - 1;

                    ZaznaczonoWiersz(m_wiersze[ostatniObiekt]);
                }

                // Activation happens once here, after all the silent moves, on whichever row ended
                // up current.
                m_biezacyWiersz.AktywujWiersz();
            }
            else
            {
                // Remembers which row was current, so F_pokazOstatnioZapamietanyWiersz can restore
                // it on the next navigation key; with no current row IndexOf gives -1, which means
                // nothing is remembered.
                if (m_nrOstatnioZaznaczonegoWiersza == -1 || m_biezacyWiersz != null)
                    m_nrOstatnioZaznaczonegoWiersza = m_wiersze.IndexOf(m_biezacyWiersz);

                // ZaznaczonoWiersz is raised with null so listeners see that the selection was
                // cleared.
                wiersz_ZaznaczonoWiersz(null, true);
                m_biezacyWiersz = null;
            }

            // Labels and thumb are recalculated after either branch.
            F_obliczPozycjeIStrone();
        }

        /// <summary>
        /// Metoda inicjuje wiersze w liście.
        /// </summary>
        private void F_inicjujKontrolki()
        {
            // A zero height means no row type has been set yet, so there is nothing to size rows
            // by.
            if (m_wysokoscWiersza == 0)
                return;

            SuspendLayout();

            if (m_wiersze == null)
                m_wiersze = new List<ForestWierszListy>();

            // Rows that fit = lines by height times rows per line, minus rows already built. Area
            // 409x472 with 200x50 rows gives 2 per line and 9 lines, so 18 rows; with 18 present
            // none are added.
            int wysokoscKontrolki = c_wiersze.Size.Height;
            int ileWKolumnie = c_wiersze.Size.Width/m_szerokoscWiersza;
            int ileWierszy = (wysokoscKontrolki/m_wysokoscWiersza)*ileWKolumnie - m_wiersze.Count;

            // This only ever adds rows; when the area shrinks, OnResize removes all rows first and
            // this rebuilds them.
            if (ileWierszy < 0)
            {
                ResumeLayout();
                return;
            }

            for (int i = 0; i < ileWierszy; i++)
            {
                ForestWierszListy wiersz = F_utworzWiersz();

                // Each row's events go through this control's handlers, which add selection,
                // gesture and preview behaviour before re-raising them.
                wiersz.ZaznaczonoWiersz += wiersz_ZaznaczonoWiersz;
                wiersz.WybranoWiersz += wiersz_WybranoWiersz;
                wiersz.ZmienionoDaneWiersza += wiersz_ZmienionoDaneWiersza;
                wiersz.PrzytrzymanoKlawiszMyszy += wiersz_PrzytrzymanoKlawiszMyszy;
                wiersz.PuszczonoKlawiszMyszy += wiersz_PuszczonoKlawiszMyszy;
                wiersz.WyjechanoMysza += wiersz_WyjechanoMysza;
                wiersz.NajechanoMysza += wiersz_NajechanoMysza;

                c_wiersze.Controls.Add(wiersz);
                m_wiersze.Add(wiersz);

                // WierszeNieaktywne is applied only to rows created here.
                if (m_wierszeNieaktywne == true)
                    wiersz.Enabled = false;
            }

            // New rows must match the dimmed state set by F_wygasListe; m_listaZapalona starts
            // false, so rows start dimmed until F_zapalListe is called.
            foreach (ForestWierszListy wiersz in m_wiersze)
            {
                if (m_listaZapalona == false)
                    wiersz.F_wygasWiersz();
            }

            // Refills every row from the start of the filtered list and clears the selection with
            // an event, so each add, remove or rebuild returns the view to the top.
            if (m_filtrowaneObiekty != null)
            {
                F_scroll(0);
                wiersz_ZaznaczonoWiersz(null, true);
            }

            if (m_nigdyNieWyswietlajDolnegoPanela == true)
            {
                // The rows area takes the full panel height before the rows are stretched to fill
                // it.
                c_wiersze.Height = forestPanel1.Height;

                F_zmodyfikujWysokoscWierszy();
            }
            else if (m_filtrowaneObiekty.Count <= m_wiersze.Count)
            {
                // When every object fits, the panel is shown while the rows are stretched and is
                // hidden afterwards if UkrywajDolnyPanel is set.
                if (c_pozycja.Height != Height - c_panelDolny.Height)
                    c_pozycja.Height = Height - c_panelDolny.Height;

                if (c_panelDolny.Visible == false)
                    c_panelDolny.Visible = true;

                F_zmodyfikujWysokoscWierszy();

                if (m_ukrywajDolnyPanel == true)
                    c_panelDolny.Visible = false;
            }
            else
            {
                // More objects than rows: the bottom panel is always shown, because its page
                // buttons are needed to reach the rest.
                if (c_pozycja.Height != Height - c_panelDolny.Height)
                    c_pozycja.Height = Height - c_panelDolny.Height;

                c_panelDolny.Visible = true;

                F_zmodyfikujWysokoscWierszy();
                c_panelDolny.Visible = true;
            }

            ResumeLayout();
        }

        /// <summary>
        /// Metoda rozpowszechnia informacje o wyjściu myszką z kontrolki.
        /// </summary>
        /// <param name="wiersz">Wiersz z którego wyjechano myszką.</param>    
        private void wiersz_WyjechanoMysza(ForestWierszListy wiersz)
        {
            // Forwards the row's event unchanged to this control's listeners.
            if (WyjechanoMysza != null)
                WyjechanoMysza(wiersz);
        }

        /// <summary>
        /// Metoda rozpowszechnia informacje o najechanniu myszką na kontrolkę.
        /// </summary>
        /// <param name="wiersz">Wiersz kontrolki najechanej myszką.</param>    
        private void wiersz_NajechanoMysza(ForestWierszListy wiersz)
        {
            // Forwards the row's event unchanged to this control's listeners.
            if (NajechanoMysza != null)
                NajechanoMysza(wiersz);
        }

        /// <summary>
        /// Metoda wykonuje procedurę odpowiednią przy puszczeniu klawisza myszki, która była uprzednio przytrzymana.
        /// </summary>
        /// <param name="wiersz">Wiersz na którym puszczono wcześniej przytrzymany klawisz.</param>
        /// <param name="e">Argument zdarzenia.<see cref="MouseEventArgs"/></param>
        private void wiersz_PuszczonoKlawiszMyszy(ForestWierszListy wiersz, MouseEventArgs e)
        {
            // Releasing the press ends gesture tracking and removes the enlarged preview begun in
            // wiersz_PrzytrzymanoKlawiszMyszy, before listeners are told.
            if (m_umozliwiajGest == true)
            {
                // m_gestListy exists here, because setting GestWlaczony to true creates it
                // together with this flag.
                m_gestListy.Wlaczony = false;
            }

            if (m_pokazujPowiekszonyWiersz == true)
            {
                F_ukryjPowiekszonyWiersz();
            }

            if (PuszczonoKlawiszMyszy != null)
            {
                PuszczonoKlawiszMyszy(wiersz, e);
            }
        }

        /// <summary>
        /// Informacja czy lista ma puszczać powiekszony wiersz.
        /// </summary>
        public bool PokazujPowiekszonyWiersz
        {
            get { return m_pokazujPowiekszonyWiersz; }
            set
            {
                // Each time this is set to true a fresh preview box is created;
                // F_pokazPowiekszonyWiersz also creates one when none exists.
                m_pokazujPowiekszonyWiersz = value;

                if (value == true)
                {
                    m_wierszZwiekszony = new ForestPictureBox();
                    m_wierszZwiekszony.Skaluj = true;
                }
            }
        }

        /// <summary>
        /// Metoda ukrywająca powiększony wiersz.
        /// </summary>
        private void F_ukryjPowiekszonyWiersz()
        {
            // Acts only when a preview exists, is showing and a parent was recorded by
            // F_pokazPowiekszonyWiersz; it removes the box from m_rodzic and hides it.
            if (m_wierszZwiekszony != null && m_wierszZwiekszony.Visible == true && m_rodzic != null)
            {
                m_rodzic.Controls.Remove(m_wierszZwiekszony);
                m_wierszZwiekszony.Visible = false;
            }
        }

        /// <summary>
        /// Metoda pokazuje powiekszoną zawartość aktualnego wiersza.
        /// </summary>
        /// <param name="wiersz">Wiersz z którego należy wyświetlić powiekszony widok.</param>
        private void F_pokazPowiekszonyWiersz(ForestWierszListy wiersz)
        {
            if (wiersz == null) 
                return;

            if (m_wierszZwiekszony == null)
                m_wierszZwiekszony = new ForestPictureBox();

            m_wierszZwiekszony.Skaluj = true;
            // The row is drawn into a bitmap of its own size, so the preview is a still picture of
            // the row, not a live copy.
            Bitmap bmp = new Bitmap(wiersz.Width, wiersz.Height);
            wiersz.DrawToBitmap(bmp, wiersz.ClientRectangle);


            Control rodzic = wiersz;
            // Records the row's direct parent for F_ukryjPowiekszonyWiersz.
            m_rodzic = rodzic.Parent;

            Point punkt = new Point(0, 0);
            // Summing the Location of the row and of each ancestor below the top one gives the
            // row's position in the top control's coordinates, where the preview is added. A row
            // at (10,100) in panels at (0,0) inside this control at (50,40) gives (60,140).
            while (rodzic.Parent != null)
            {
                punkt.X = punkt.X + rodzic.Location.X;
                punkt.Y = punkt.Y + rodzic.Location.Y;

                rodzic = rodzic.Parent;
            }

            // Shifting by half the growth centres the bigger preview over the row: growth 20 moves
            // (60,140) to (50,130), and a 200x50 row becomes a 220x70 box.
            punkt = new Point(punkt.X - m_stopienZwiekszeniaPrzycisku / 2, punkt.Y - m_stopienZwiekszeniaPrzycisku / 2);

            rodzic.Controls.Add(m_wierszZwiekszony);

            m_wierszZwiekszony.Size = new Size(wiersz.Width + m_stopienZwiekszeniaPrzycisku, wiersz.Height + m_stopienZwiekszeniaPrzycisku);
            m_wierszZwiekszony.Location = punkt;
            m_wierszZwiekszony.Zdjecie = bmp;
            m_wierszZwiekszony.Visible = true;
            // Raised above all siblings so nothing covers the preview.
            m_wierszZwiekszony.BringToFront();
        }

        /// <summary>
        /// Metoda obsługuje przytrzymanie klawisza myszy.
        /// </summary>
        /// <param name="wiersz">Wiersz na którym przytrzymano klawisz myszki.</param>
        /// <param name="e">Argument zdarzenia <see cref="MouseEventArgs"/></param>    
        private void wiersz_PrzytrzymanoKlawiszMyszy(ForestWierszListy wiersz, MouseEventArgs e)
        {
            // Pressing a row makes it current at once, before any selection event, so keys and
            // gestures then move from this row.
            m_biezacyWiersz = wiersz;

            if (m_umozliwiajGest == true)
            {
                m_gestListy.Wlaczony = true;
            }

            if (m_pokazujPowiekszonyWiersz == true)
            {
                F_pokazPowiekszonyWiersz(wiersz);
            }

            if (PrzytrzymanoKlawiszMyszy != null)
            {
                PrzytrzymanoKlawiszMyszy(wiersz, e);
            }
        }

        /// <summary>
        /// Metoda obsługuje przypadek zmienienia danych w aktualnym wierszu.
        /// </summary>
        /// <param name="wiersz">Wiersz na którym dokonano zmian danych.</param>
        private void wiersz_ZmienionoDaneWiersza(ForestWierszListy wiersz)
        {
            // Forwards the row's data-change event unchanged.
            if (ZmienionoDaneWiersza != null)
                ZmienionoDaneWiersza(wiersz);
        }

        /// <summary>
        /// Metoda wykonuje przeskalowanie wysokości i szerokości wierszy w kontrolce,
        /// by cała dostępna przestrzeń została w pełni wykorzystana.
        /// </summary>
        private void F_zmodyfikujWysokoscWierszy()
        {
            // Rows per line from the measured row width, at least 1, so the divisions below work
            // even when a row is wider than the area.
            int wierszeWKolumnie = c_wiersze.Size.Width/m_szerokoscWiersza;
            if (wierszeWKolumnie == 0) 
                wierszeWKolumnie = 1;

            // Leftover width is split evenly across the rows of a line: area 409 and row 200 give
            // 2 per line and 9 px left, so each row widens by 4 (integer division drops 1 px).
            int zwiekszenieSzerokosci = (c_wiersze.Size.Width - wierszeWKolumnie * m_szerokoscWiersza)/wierszeWKolumnie;

            foreach (Control kontrolka in c_wiersze.Controls)
            {
                kontrolka.Width = m_szerokoscWiersza + zwiekszenieSzerokosci;
            }

            Control.ControlCollection wiersze = c_wiersze.Controls;
            // Total row height divided by rows per line gives the height one column of lines uses.
            int suma = 0;
            foreach (Control wiersz in wiersze)
            {
                suma += wiersz.Height;
            }
            suma /= wierszeWKolumnie;

            // This check must come before the loop: with no rows the loop below would never reduce
            // the count.
            if (wiersze.Count == 0)
                return;

            // Missing height per column times rows per line is the number of pixels handed out,
            // one per row per pass. Eighteen 50 px rows, 2 per line: 900/2 = 450, 472 - 450 = 22,
            // times 2 = 44; two full passes give every row 2 px and the first 8 rows get a third.
            int brakujaceWiersze = c_wiersze.Height - suma;
            brakujaceWiersze *= wierszeWKolumnie;
            while (brakujaceWiersze > 0)
            {
                foreach (Control wiersz in wiersze)
                {
                    {
                        wiersz.Height++;
                        brakujaceWiersze--;
                        if (brakujaceWiersze == 0)
                            return;
                    }
                }
            }
        }
        /// <summary>
        /// Metoda określa czy aktualnie wskazany jest element na pierwszej, lub ostatniej pozycji.
        /// </summary>
        /// <returns>Informacja czy zaznaczony jest pierwszy lub ostatni obiekt.</returns>
        public bool F_czyZaznaczonyPierwszyLubOstatniWiersz()
        {
            // Compares by reference with the first and last filtered object; false with no current
            // row, a row without an object or an empty list. The gesture handler uses it to stop
            // at either end.
            if (m_biezacyWiersz != null && m_biezacyWiersz.ZwrocObiekt() != null &&
                m_filtrowaneObiekty != null && m_filtrowaneObiekty.Count > 0)
            {
                if (m_filtrowaneObiekty[0] == m_biezacyWiersz.ZwrocObiekt() ||
                    m_filtrowaneObiekty[m_filtrowaneObiekty.Count - 1] == m_biezacyWiersz.ZwrocObiekt())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Metoda zwracająca lub ustawiająca podświetlenie wiersza listy.
        /// </summary>
        public virtual bool Podswietlony
        {
            get { return m_podswietlony; }
            set
            {
                // Applied only to the rows that exist now; rows built later by F_inicjujKontrolki
                // are not touched here.
                m_podswietlony = value;

                if (m_wiersze != null)
                    foreach (ForestWierszListy wiersz in m_wiersze)
                    {
                        wiersz.F_ustawPodswietlenie(m_podswietlony);
                    }
            }
        }

        /// <summary>
        /// Metoda obsłu ga znaki zwykłe.
        /// </summary>
        /// <param name="znak">Analizowany znak.</param>
        public void F_obsluzZnakZwykly(char znak)
        {
        }

        /// <summary>
        /// Metoda zwraca filtrowane obiekty.
        /// </summary>
        /// <returns>Zbiór filtrowanych obiektów.</returns>
        public List<IIdentyfikowalny> F_zwrocFiltrowaneObiekty()
        {
            // Returns the live list, so changes made by the caller alter what the control filters
            // and shows.
            return m_filtrowaneObiekty;
        }

        /// <summary>
        /// Metoda obsługuje znaki specjalne podczas puszczania klawisza.
        /// </summary>
        /// <param name="klawisz">Wciśnięty klawisz <see cref="Keys"/></param>
        public void F_obsluzZnakSpecjalnyUp(Keys klawisz)
        {
            // Releasing Enter with a current row raises WybranoWiersz; other keys, or no current
            // row, do nothing.
            if (klawisz == Keys.Return && m_biezacyWiersz != null)
            {
                if (WybranoWiersz != null)
                    WybranoWiersz(m_biezacyWiersz);
            }
        }

        /// <summary>
        /// Metoda obsługuje znaki specjalne podczas wciskania klawisza.
        /// </summary>
        /// <param name="klawisz">Wciśnięty klawisz <see cref="Keys"/></param>
        /// <returns>Informacja czy znak został poprawnie obsłużony.</returns>
        public bool F_obsluzZnakSpecjalnyDown(Keys klawisz)
        {
            // Returns true for every key it handles and false for the rest, so the caller can
            // process those itself.
            switch (klawisz)
            {
                case Keys.Up:
                    // A remembered row, set when the selection was cleared, is restored instead of
                    // moving, and the key counts as handled.
                    if (F_pokazOstatnioZapamietanyWiersz())
                        return true;

                    if (m_biezacyWiersz != null)
                    {
                        IIdentyfikowalny zaznaczony = m_biezacyWiersz.ZwrocObiekt();

                        if (zaznaczony != null)
                        {
                            int indeks = m_filtrowaneObiekty.IndexOf(zaznaczony);
                            // F_zmienWiersz picks the direction by comparing the two indexes;
                            // moving back from the first object leads to F_poprzedniaStrona.
                            F_zmienWiersz(indeks, indeks - 1);
                        }
                    }
                    return true;
                case Keys.Tab:
                    // Tab moves like Down and Shift+Tab like Up.
                    if (Forest.Obiekty.Kontekst.WcisnietyShift == true)
                        return F_obsluzZnakSpecjalnyDown(Keys.Up);

                    return F_obsluzZnakSpecjalnyDown(Keys.Down);
                case Keys.Down:
                    if (F_pokazOstatnioZapamietanyWiersz())
                        return true;

                    if (m_biezacyWiersz != null)
                    {
                        IIdentyfikowalny zaznaczony = m_biezacyWiersz.ZwrocObiekt();

                        if (zaznaczony != null)
                        {
                            int indeks = m_filtrowaneObiekty.IndexOf(zaznaczony);
                            F_zmienWiersz(indeks, indeks + 1);
                        }
                    }
                    return true;
                case Keys.Next:
                    F_nastepnaStrona();
                    return true;
                case Keys.Prior:
                    F_poprzedniaStrona();
                    return true;
                case Keys.Home:
                    if (F_pokazOstatnioZapamietanyWiersz())
                        return true;

                    // Home shows the start of the list and selects row 0.
                    F_scroll(0);
                    wiersz_ZaznaczonoWiersz(m_wiersze[0]);
                    return true;
                case Keys.End:
                    if (F_pokazOstatnioZapamietanyWiersz())
                        return true;

                    // Passing Count relies on F_scroll clamping the start so the last page is
                    // full: 25 objects and 10 rows start at 15. If the last row is empty,
                    // selection falls back to the last filled row.
                    F_scroll(m_filtrowaneObiekty.Count);
                    wiersz_ZaznaczonoWiersz(m_wiersze[m_wiersze.Count - 1]);
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Metoda zmienia wiersz przy zmianie indeksu na inny.
        /// </summary>
        /// <param name="staryIndeks">Stary indeks.</param>
        /// <param name="nowyIndeks">Nowy indeks.</param>    
        private void F_zmienWiersz(int staryIndeks, int nowyIndeks)
        {
            // Keyboard form: raises the selection event and activates the new row.
            F_zmienWiersz(staryIndeks, nowyIndeks, true, true);
        }

        /// <summary>
        /// Metoda zmienia wiersz przy zmianie indeksu na inny.
        /// </summary>
        /// <param name="staryIndeks">Stary indeks.</param>
        /// <param name="nowyIndeks">Nowy indeks.</param>
        /// <param name="aktywujWiersz">Informacja czy wiersz ma zostać aktywowany.</param>    
        private void F_zmienWiersz(int staryIndeks, int nowyIndeks, bool aktywujWiersz)
        {
            // Raises the event; the caller only chooses whether the row is activated.
            F_zmienWiersz(staryIndeks, nowyIndeks, true, aktywujWiersz);
        }

        /// <summary>
        /// Metoda zmienia wiersz przy zmianie indeksu na inny.
        /// </summary>
        /// <param name="staryIndeks">Stary indeks.</param>
        /// <param name="nowyIndeks">Nowy indeks.</param>
        /// <param name="wywolajZdarzenie">Informacja czy zdarzenia powinno zostać wywołane.</param>
        /// <param name="aktywujWiersz">Informacja czy wiersz powinien zostać aktywowany.</param>   
        private void F_zmienWiersz(int staryIndeks, int nowyIndeks, bool wywolajZdarzenie, bool aktywujWiersz)
        {
            Size rozmiarKontrolki = c_wiersze.Size;
            // Number of rows on one visual line, the step used when moving up or down a line.
            int wierszeWKolumnie = rozmiarKontrolki.Width/m_szerokoscWiersza;

            if (nowyIndeks > staryIndeks)
            {
                int indeksAktualnegoWiersza = m_wiersze.IndexOf(m_biezacyWiersz);

                // When the current row is not on the last visual line, moving forward selects the
                // row one line below without scrolling: with 2 rows per line, row 3 goes to row 5.
                if (indeksAktualnegoWiersza < m_wiersze.Count - wierszeWKolumnie)
                {
                    int indeksWiersza = indeksAktualnegoWiersza;

                    wiersz_ZaznaczonoWiersz(m_wiersze[indeksWiersza + wierszeWKolumnie], wywolajZdarzenie, aktywujWiersz);
                    return;
                }

                // On the last line the view scrolls so nowyIndeks lands in the last row, and the
                // same row position is reselected, now holding the next object. With 10 rows, one
                // per line, row 9 showing object 14 and nowyIndeks 15, the view starts at 6 and
                // row 9 shows 15.
                int indeksPrzewiniecia = nowyIndeks - m_wiersze.Count + 1;

                F_scroll(indeksPrzewiniecia);

                int indeksPoPrzewinieciu = indeksAktualnegoWiersza;
                wiersz_ZaznaczonoWiersz(m_wiersze[indeksPoPrzewinieciu], wywolajZdarzenie, aktywujWiersz);
                return;
            }
            int indeks = m_wiersze.IndexOf(m_biezacyWiersz);

            // Moving back from row 0 to index zero or below shows the whole previous page instead.
            if (indeks == 0 && nowyIndeks <= 0)
            {
                F_poprzedniaStrona();
                return;
            }

            // Anywhere else in the view, the selection moves one line up, clamped at row 0.
            if (indeks > 0)
            {
                int nowyIndeksWiersza = indeks - wierszeWKolumnie;

                if (nowyIndeksWiersza < 0)
                    nowyIndeksWiersza = 0;
                wiersz_ZaznaczonoWiersz(m_wiersze[nowyIndeksWiersza], wywolajZdarzenie, aktywujWiersz);
                return;
            }

            // Row 0 but not the start of the list: the view is made to begin at nowyIndeks and row
            // 0, now holding that object, is reselected. Row 0 on object 7 with nowyIndeks 6
            // scrolls to 6.
            int index = nowyIndeks;
            F_scroll(index);

            if (indeks >= 0)
                wiersz_ZaznaczonoWiersz(m_wiersze[indeks], wywolajZdarzenie, aktywujWiersz);
        }

        /// <summary>
        /// Metoda obsługuje zaznaczony wiersz.
        /// </summary>
        /// <param name="wiersz">Zaznaczony wiersz.</param>
        private void wiersz_WybranoWiersz(ForestWierszListy wiersz)
        {
            // The preview is hidden, the event is raised only for a row holding an object, and
            // base.OnClick then raises this control's Click, so choosing a row also counts as a
            // click on the list.
            F_ukryjPowiekszonyWiersz();

            if (wiersz.ZwrocObiekt() != null && WybranoWiersz != null)
                WybranoWiersz(wiersz);

            base.OnClick(new EventArgs());
        }

        /// <summary>
        /// Metoda zwracająca lub ustawiająca kolor górny dolnego panela.
        /// </summary>
        public Color KolorDolnegoPanelu1
        {
            get { return m_kolorDolnegoPanelu1; }
            set
            {
                // One colour goes to the panel's top and to the combo's background and border
                // colours, so the combo blends into the panel.
                m_kolorDolnegoPanelu1 = value;
                c_panelDolny.Kolor1 = m_kolorDolnegoPanelu1;
                c_widoki.BackColor = value;
                c_widoki.KolorZwinietyTlo1 = value;
                c_widoki.KolorZwinietyTlo2 = value;
                c_widoki.KolorRamkiZwinietej = value;
                c_widoki.KolorRamkiRozwinietej = value;
            }
        }

        /// <summary>
        /// Metoda zwracająca lub ustawiająca kolor dolny dolnego panela.
        /// </summary>
        public Color KolorDolnegoPanelu2
        {
            get { return m_kolorDolnegoPanelu2; }
            set
            {
                m_kolorDolnegoPanelu2 = value;
                c_panelDolny.Kolor2 = m_kolorDolnegoPanelu2;
            }
        }

        /// <summary>
        /// Metoda wykonywana po przeskalowaniu kontrolki.
        /// </summary>
        /// <param name="e">Argumenty zdarzenia.<see cref="EventArgs"/></param>
        
        protected override void OnResize(EventArgs e)
        {
            // e is null when F_ustawKlaseWiersza calls this directly; then only the rebuild runs.
            if (e != null)
                base.OnResize(e);

            // Nothing can be rebuilt until a row type has given a row height.
            if (m_wysokoscWiersza > 0)
            {
                // Copies of all objects and of the filtered ids are taken before the lists are
                // replaced, since they are needed to refill and refilter.
                List<IIdentyfikowalny> obiekty = new List<IIdentyfikowalny>();
                List<int?> identyfikatoryObiektow = new List<int?>();

                foreach (IIdentyfikowalny obiekt in m_wszystkieObiekty)
                {
                    obiekty.Add(obiekt);
                }

                foreach (IIdentyfikowalny obiekt in m_filtrowaneObiekty)
                {
                    identyfikatoryObiektow.Add(obiekt.F_zwrocId());
                }

                // Old rows are removed and disposed, so F_inicjujKontrolki builds a whole new set
                // for the current area.
                F_wyczyscKontrolki();

                m_wiersze = new List<ForestWierszListy>();
                m_filtrowaneObiekty.Clear();
                m_filtrowaneObiekty = new List<IIdentyfikowalny>();
                m_wszystkieObiekty.Clear();
                m_wszystkieObiekty = new List<IIdentyfikowalny>();

                // F_dodajObiekty puts every object in both lists, builds the rows and raises
                // ZmianaIlosciWierszy; F_filtruj then narrows the filtered list back to the saved
                // ids, doing nothing when they already match in order.
                F_dodajObiekty(obiekty);
                F_filtruj(identyfikatoryObiektow);

                // Ends with the first filtered object selected.
                F_podpowiedzObiekt(0);
            }
        }

        /// <summary>
        /// Metoda usuwająca wiersze z kontrolki.
        /// </summary>
        private void F_wyczyscKontrolki()
        {
            // Rows are detached from the panel before being disposed, and the list is emptied so
            // no later call indexes a disposed row.
            c_wiersze.Controls.Clear();

            foreach (ForestWierszListy wiersz in m_wiersze)
            {
                wiersz.Dispose();
            }

            m_wiersze.Clear();
        }

        /// <summary>
        /// Metoda oblicza pozycję zaznaczonego obiektu i numer strony.
        /// </summary>
        private void F_obliczPozycjeIStrone()
        {
            // Page count is objects over rows rounded up, at least 1: 25 objects and 10 rows give
            // 2, and since 2*10 < 25, 3; no objects give 1. The current page is the current
            // object's index over rows plus one: index 14 gives 2, shown as "2 / 3".
            int aktualnaStrona = 0;
            int zaznaczonyObiekt = 0;
            if (m_wiersze.Count > 0)
            {
                aktualnaStrona = m_filtrowaneObiekty.Count/m_wiersze.Count;

                if (aktualnaStrona == 0)
                    aktualnaStrona = 1;

                else if ((aktualnaStrona*m_wiersze.Count) < m_filtrowaneObiekty.Count)
                    aktualnaStrona++;

                if (m_biezacyWiersz != null)
                    zaznaczonyObiekt =
                        m_filtrowaneObiekty.IndexOf(m_biezacyWiersz.ZwrocObiekt())/m_wiersze.Count + 1;
            }

            // With no rows both numbers stay 0 and the label reads "0 / 0".
            c_strona.Text = string.Concat(zaznaczonyObiekt.ToString(), " / ", aktualnaStrona.ToString());

            // The position counts from 1: index 14 of 25 shows "15 / 25". With no current row in a
            // non-empty list the label and thumb keep their old values.
            if (m_filtrowaneObiekty.Count == 0)
            {
                c_pozycja.Text = string.Concat("0 / ", m_filtrowaneObiekty.Count.ToString());
                F_ustawScrolla(0, 0);
            }
            else if (m_biezacyWiersz != null)
            {
                int indeks = m_filtrowaneObiekty.IndexOf(m_biezacyWiersz.ZwrocObiekt());
                c_pozycja.Text = (indeks + 1).ToString() + " / " + m_filtrowaneObiekty.Count.ToString();
                F_ustawScrolla(indeks, m_filtrowaneObiekty.Count);
            }


            // The page buttons show only when there are more objects than rows.
            if (m_wiersze.Count < m_filtrowaneObiekty.Count)
            {
                c_poprzedniaStrona.Visible = true;
                c_nastepnaStrona.Visible = true;
                return;
            }

            c_poprzedniaStrona.Visible = false;
            c_nastepnaStrona.Visible = false;
        }

        /// <summary>
        /// Metoda pokazuje lub ukrywa panel scrolla.
        /// </summary>
        public bool PokazujScrolla
        {
            get { return m_pokazujScrolla; }
            set
            {
                // The rows area narrows by the scroll panel's width when it is shown;
                // F_inicjujKontrolki later reads this width to count rows per line.
                m_pokazujScrolla = value;
                c_panelScrolla.Visible = m_pokazujScrolla;

                if (!m_pokazujScrolla)
                    c_wiersze.Width = forestPanel1.Width;
                else
                    c_wiersze.Width = forestPanel1.Width - c_panelScrolla.Width;
            }
        }

        /// <summary>
        /// Metoda ustawia suwak na odpowiedniej pozycji.
        /// </summary>
        /// <param name="pozycja">Pozycja wiersza.</param>
        /// <param name="wszystkich">Ilość wszystkich wierszy.</param>
        
        private void F_ustawScrolla(int pozycja, int wszystkich)
        {
            // While the thumb is being dragged, position updates are skipped so the thumb stays
            // under the pointer.
            if (m_myszkaWcisnieta == true)
                return;

            // Index 0 to count-1 maps linearly onto the free track: a 472 px track with a 40 px
            // thumb leaves 432, so index 12 of 25 gives 432*12/24 = 216. A single object gives
            // divisor 1 and position 0.
            wszystkich--;
            if (wszystkich <= 0)
                wszystkich = 1;

            int nowaPozycja = ((c_panelScrolla.Height - c_scrollBar.Height)*pozycja)/wszystkich;
            c_scrollBar.Location = new Point(c_scrollBar.Location.X, nowaPozycja);


        }

        /// <summary>
        /// Metoda zwracająca aktualnie zaznaczony obiekt <see cref="IIdentyfikowalny"/>
        /// </summary>
        /// <returns>Aktualnie zaznaczony obiekt <see cref="IIdentyfikowalny"/>.</returns>
        public IIdentyfikowalny F_zwrocBiezacyObiekt()
        {
            // Null when nothing is selected.
            if (m_biezacyWiersz == null)
                return null;
            return m_biezacyWiersz.ZwrocObiekt();
        }

        /// <summary>
        /// Metoda wywoływana w momencie zaznaczenia wiersza.
        /// </summary>
        /// <param name="wiersz">Zaznaczony wiersz.</param>
        private void wiersz_ZaznaczonoWiersz(ForestWierszListy wiersz)
        {
            // Selecting directly while no row is current clears the remembered row, so it cannot
            // override this choice.
            if (m_biezacyWiersz == null)
                m_nrOstatnioZaznaczonegoWiersza = -1;

            wiersz_ZaznaczonoWiersz(wiersz, true);
        }

        /// <summary>
        /// Metoda wywoływana w momencie zaznaczenia wiersza.
        /// </summary>
        /// <param name="wiersz">Zaznaczony wiersz.</param>
        /// <param name="wywolajZdarzenie">Informacja czy zdarzenie powinno zostać wywołane.</param>
        private void wiersz_ZaznaczonoWiersz(ForestWierszListy wiersz, bool wywolajZdarzenie)
        {
            wiersz_ZaznaczonoWiersz(wiersz, wywolajZdarzenie, true);
        }

        /// <summary>
        /// Metoda wywoływana w momencie zaznaczenia wiersza.
        /// </summary>
        /// <param name="wiersz">Zaznaczony wiersz.</param>
        /// <param name="wywolajZdarzenie">Informacja czy zdarzenie powinno zostać wywołane.</param>
        /// <param name="aktywujWiersz">Informacja czy wiersz powinien zostać aktywowany.</param>
        private void wiersz_ZaznaczonoWiersz(ForestWierszListy wiersz, bool wywolajZdarzenie, bool aktywujWiersz)
        {
            // Rows are deactivated only when the new one will be activated; silent moves leave row
            // states to the caller.
            foreach (ForestWierszListy wierszWszystkie in m_wiersze)
            {
                if (wierszWszystkie.WierszAktywwny == true && aktywujWiersz)
                {
                    wierszWszystkie.DezaktywujWiersz();
                }
            }

            // OddajFocus is raised on every selection, even one with a null row.
            if (OddajFocus != null)
                OddajFocus();

            if (wiersz == null)
            {
                if (wywolajZdarzenie == true && ZaznaczonoWiersz != null)
                    ZaznaczonoWiersz(null);

                return;
            }

            // Only a row holding an object becomes current; counters and thumb are updated at
            // once.
            if (wiersz.ZwrocObiekt() != null)
            {
                m_biezacyWiersz = wiersz;

                if (aktywujWiersz)
                    m_biezacyWiersz.AktywujWiersz();

                F_obliczPozycjeIStrone();
            }
            else
            {
                // An empty row, past the end of the list, passes the selection to the row before
                // it, recursively, so tapping the blank area selects the last filled row; the
                // recursion stops at row 0.
                int indeks = m_wiersze.IndexOf(wiersz);
                indeks--;

                if (indeks >= 0)
                    wiersz_ZaznaczonoWiersz(m_wiersze[indeks]);
            }

            // Raised once and only for a row holding an object; for an empty row the recursive
            // call has already raised it.
            if (wywolajZdarzenie == true && wiersz.ZwrocObiekt() != null && ZaznaczonoWiersz != null)
                ZaznaczonoWiersz(m_biezacyWiersz);

            // Every selection also raises this control's Click.
            base.OnClick(new EventArgs());
        }

        /// <summary>
        /// Metoda zwraca lub ustawia informację czy wiersze w liście mają być nieaktywne.
        /// </summary>
        public bool WierszeNieaktywne
        {
            // Read only when F_inicjujKontrolki creates rows, so rows that already exist keep
            // their Enabled state.
            get { return m_wierszeNieaktywne; }
            set { m_wierszeNieaktywne = value; }
        }

        /// <summary>
        /// Metoda zwraca lub ustawia informację czy dane wyświetlane na liście mają być posortowane.
        /// </summary>
        public bool DanePosortowane
        {
            // When true, F_filtruj binary-searches the id list, so the ids passed to it must be in
            // ascending order.
            get { return m_danePosortowane; }
            set { m_danePosortowane = value; }
        }

        /// <summary>
        /// Metoda zwraca informację czy wskazane id zawiera się w tablicy.
        /// </summary>
        /// <param name="tablica">Posortowana tablica identyfikatorów.</param>
        /// <param name="id">Szukany identyfikator.</param>
        /// <returns>Informacja czy identyfikator został znaleziony.</returns>
        private bool F_czyZawieraId(List<int?> tablica, int? id)
        {
            // Binary search with exclusive bounds lewy and prawy over an ascending list. Searching
            // 9 in [2,5,9]: middle index 1 holds 5 < 9 so lewy becomes 1, next middle index 2
            // matches. A null entry is never "less", so it steers the search left, and a null id
            // matches only a null entry.
            int lewy = -1;
            int prawy = tablica.Count;
            int aktualny = 0;

            while (prawy > lewy + 1)
            {
                aktualny = (lewy + prawy)/2;

                if (tablica[aktualny] == id)
                    return true;

                if (tablica[aktualny] < id)
                    lewy = aktualny;
                else
                    prawy = aktualny;
            }

            return false;
        }

        /// <summary>
        /// Metoda określa czy należy odświeżać przefiltrowane obiekty.
        /// </summary>
        /// <param name="identyfikatoryObiektow">Tablica identyfikatorów obiektów.</param>
        /// <returns>Informacja czy należy odświeżać dane.</returns>
        private bool F_czyTrzebaOdswiezac(List<int?> identyfikatoryObiektow)
        {
            // A refresh is needed only when the count differs or some position holds a different
            // id; the same ids in the same order mean the filtered list already matches.
            if (identyfikatoryObiektow.Count != m_filtrowaneObiekty.Count)
                return true;

            if (identyfikatoryObiektow.Count > 0)
            {
                for (int i = 0; i < identyfikatoryObiektow.Count; i++)
                {
                    int? identyfikator = identyfikatoryObiektow[i];

                    if (identyfikator != m_filtrowaneObiekty[i].F_zwrocId())
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Metoda zwraca ilość wylistrowanych obiektów.
        /// </summary>
        public int IloscWylitrowanychObiektow
        {
            // Written at the end of every F_filtruj call that rebuilds the list.
            get { return m_iloscWylitrowanychObiektow; }
            set { m_iloscWylitrowanychObiektow = value; }
        }

        /// <summary>
        /// Metoda filtruje obiekty.
        /// </summary>
        /// <param name="identyfikatoryObiektow">Tablica id obiektów.</param>
        public void F_filtruj(List<int?> identyfikatoryObiektow)
        {
            // Skipping here keeps the current view and selection when the filter would not change
            // anything.
            if (!F_czyTrzebaOdswiezac(identyfikatoryObiektow))
                return;

            m_filtrowaneObiekty.Clear();

            // Equal counts are treated as showing everything: all objects are copied without
            // checking their ids.
            if (identyfikatoryObiektow.Count == m_wszystkieObiekty.Count)
            {
                foreach (IIdentyfikowalny obiekt in m_wszystkieObiekty)
                {
                    m_filtrowaneObiekty.Add(obiekt);
                }
            }
            else
            {
                // The result keeps the order of m_wszystkieObiekty, not that of the id list; with
                // DanePosortowane the ids are binary-searched, otherwise List.Contains scans them
                // for each object.
                foreach (IIdentyfikowalny obiekt in m_wszystkieObiekty)
                {
                    if (m_danePosortowane == true)
                    {
                        if (F_czyZawieraId(identyfikatoryObiektow, obiekt.F_zwrocId()) == true)
                            m_filtrowaneObiekty.Add(obiekt);
                    }
                    else if (identyfikatoryObiektow.Contains(obiekt.F_zwrocId()))
                        m_filtrowaneObiekty.Add(obiekt);
                }
            }

            // The bottom panel shows unless every object fits and hiding is allowed.
            c_panelDolny.Visible = true;

            if (m_filtrowaneObiekty.Count <= m_wiersze.Count && m_ukrywajDolnyPanel == true)
                c_panelDolny.Visible = false;

            // An empty result deactivates and forgets the current row, empties the rows through
            // F_scroll(0) and raises ZaznaczonoWiersz with null; otherwise the view returns to the
            // top with row 0 selected.
            if (m_filtrowaneObiekty.Count == 0)
            {
                if (m_biezacyWiersz != null)
                    m_biezacyWiersz.DezaktywujWiersz();
                m_biezacyWiersz = null;
                F_scroll(0);
                wiersz_ZaznaczonoWiersz(null);
            }
            else
            {
                F_scroll(0);
                wiersz_ZaznaczonoWiersz(m_wiersze[0]);
            }
            F_obliczPozycjeIStrone();

            // Kept for the IloscWylitrowanychObiektow property.
            m_iloscWylitrowanychObiektow = m_filtrowaneObiekty.Count;
        }

        /// <summary>
        /// Metoda przeładowująca kolory wiersza.
        /// </summary>
        public void F_przeladujKoloryWierszy()
        {
            if (m_wiersze == null)
                return;

            foreach (ForestWierszListy wiersz in m_wiersze)
            {
                // Each row reloads its own colours, as after a change of view.
                wiersz.F_przeladujKolory();
            }
        }

        /// <summary>
        /// Metoda usuwająca obiekt z listy.
        /// </summary>
        /// <param name="obiekt">Obiekt.</param>
        public void F_usunObiekt(IIdentyfikowalny obiekt)
        {
            // Removed from both lists; F_inicjujKontrolki then refills the rows from the top and
            // clears the selection, before ZmianaIlosciWierszy is raised.
            m_filtrowaneObiekty.Remove(obiekt);
            m_wszystkieObiekty.Remove(obiekt);

            F_inicjujKontrolki();
            F_obliczPozycjeIStrone();

            if (ZmianaIlosciWierszy != null)
                ZmianaIlosciWierszy();
        }

        /// <summary>
        /// Metoda dodająca obiekt do listy.
        /// </summary>
        /// <param name="obiekt">Obiekt.</param>
        /// <param name="naPoczatek">Informacja czy obiekt ma być dodany na początek.</param>
        public void F_dodajObiekt(IIdentyfikowalny obiekt, bool naPoczatek)
        {
            // The object goes to the front of both lists, or to the end when naPoczatek is false.
            if (naPoczatek)
            {
                m_filtrowaneObiekty.Insert(0, obiekt);
                m_wszystkieObiekty.Insert(0, obiekt);
            }
            else
            {
                m_filtrowaneObiekty.Add(obiekt);
                m_wszystkieObiekty.Add(obiekt);
            }

            // Rows are refilled from the top and the selection cleared; listeners then hear that
            // the count changed.
            F_inicjujKontrolki();

            if (ZmianaIlosciWierszy != null)
                ZmianaIlosciWierszy();
        }

        /// <summary>
        /// Metoda dodająca dodatkową listę elementów <see cref="IIdentyfikowalny"/>.
        /// </summary>
        /// <param name="obiekty">Element będący tabelą</param>
        public void F_dodajObiekty(List<IIdentyfikowalny> obiekty)
        {
            // New objects go straight into the filtered list too, whatever filter is set, and the
            // whole batch costs one rebuild and one event.
            foreach (IIdentyfikowalny obiekt in obiekty)
            {
                m_filtrowaneObiekty.Add(obiekt);
                m_wszystkieObiekty.Add(obiekt);
            }

            F_inicjujKontrolki();

            if (ZmianaIlosciWierszy != null)
                ZmianaIlosciWierszy();
        }

        /// <summary>
        /// Metoda dodająca obiekt do listy.
        /// </summary>
        /// <param name="obiekt">Obiekt.</param>
        public void F_dodajObiekt(IIdentyfikowalny obiekt)
        {
            m_filtrowaneObiekty.Add(obiekt);
            m_wszystkieObiekty.Add(obiekt);
            // Clears the stored scroll start for the single-object add.
            m_ostatniIndeks = -1;

            F_inicjujKontrolki();

            if (ZmianaIlosciWierszy != null)
                ZmianaIlosciWierszy();
        }

        /// <summary>
        /// Metoda przesuwająca listę.
        /// </summary>
        /// <param name="indeks">Nowy indeks, by od którego element na liście będzie wyświetlany.</param>
        protected void F_scroll(int indeks)
        {
            // The checked form, which clamps the start so the last page is full.
            F_scroll(indeks, true);
        }

        /// <summary>
        /// Metoda przesuwająca listę.
        /// </summary>
        /// <param name="indeks">Nowy indeks, by od którego element na liście będzie wyświetlany.</param>
        /// <param name="sprawdzaj">Informacja czy wartość nowego indeksu ma być sprawdzana czy zgadza się z limitami.</param>
        protected void F_scroll(int indeks, bool sprawdzaj)
        {
            // m_ostatniIndeks keeps the requested start, before any clamping.
            m_ostatniIndeks = indeks;
            if (sprawdzaj)
            {
                // Clamping: 25 objects, 10 rows and start 20 give 15; fewer objects than rows give
                // 0.
                if (indeks + m_wiersze.Count > m_filtrowaneObiekty.Count)
                    indeks = m_filtrowaneObiekty.Count - m_wiersze.Count;

                if (indeks < 0)
                    indeks = 0;
            }

            // Rows are filled in child order, one filtered object each from the start, and rows
            // past the end get null; every row is made visible.
            foreach (Control kontrola in c_wiersze.Controls)
            {
                if (kontrola is ForestWierszListy)
                {
                    kontrola.Visible = true;
                    IIdentyfikowalny nowyObiekt = null;

                    if (indeks < m_filtrowaneObiekty.Count)
                        nowyObiekt = m_filtrowaneObiekty[indeks++];

                    IIdentyfikowalny stary = ((ForestWierszListy) kontrola).ZwrocObiekt();

                    // A row is handed a new object only when the id changes or either side is
                    // null, so unchanged rows are not reloaded.
                    if (stary == null || nowyObiekt == null || nowyObiekt.F_zwrocId() != stary.F_zwrocId())
                        ((ForestWierszListy) kontrola).PrzyjmijObiekt(nowyObiekt);
                }
            }
        }

        /// <summary>
        /// Metoda cofająca liste do poprzedniego indeksu.
        /// </summary>
        private void F_poprzedniaStrona()
        {
            // A remembered row is restored instead, and that counts as the whole step.
            if (F_pokazOstatnioZapamietanyWiersz())
                return;

            // The last visible object's index minus (2*rows - 1) is the first index of the
            // previous page: with 10 rows and the last row on object 24, the view starts at 5 and
            // shows 5 to 14.
            int index = m_filtrowaneObiekty.IndexOf(m_wiersze[m_wiersze.Count - 1].ZwrocObiekt());
            index -= 2 * m_wiersze.Count - 1;

            if (index < 0)
            {
                // A value of -rows or less means the view already starts at 0: rows on 0 to 9 give
                // 9 - 19 = -10, and an empty last row gives -1 - 19 = -20; then the first row is
                // selected.
                if (-index >= m_wiersze.Count)
                {
                    wiersz_ZaznaczonoWiersz(m_wiersze[0]);
                    return;
                }

                // Less than a page to go back: the view starts at 0 and the same row position is
                // reselected.
                F_scroll(0);

                int indeks = m_wiersze.IndexOf(m_biezacyWiersz);
                
                if (indeks >= 0)
                    wiersz_ZaznaczonoWiersz(m_wiersze[indeks]);
            }
            else
            {
                F_scroll(index);

                int indeks1 = m_wiersze.IndexOf(m_biezacyWiersz);

                if (indeks1 >= 0)
                    wiersz_ZaznaczonoWiersz(m_wiersze[indeks1]);
            }
        }

        /// <summary>
        /// Metoda wykonywana po kliknięciu w kontrolkę poprzedniej strony.
        /// </summary>
        /// <param name="sender">Nadawca.</param>
        /// <param name="e">Argumenty zdarzenia.<see cref="EventArgs"/></param>
        private void c_poprzedniaStrona_Click(object sender, EventArgs e)
        {
            F_poprzedniaStrona();
        }


       /// <summary>
        /// Metoda pokazujua ostatnio zapamiętany wiersz.
        /// </summary>
        private bool F_pokazOstatnioZapamietanyWiersz()
        {
            // Set by the clearing branch of F_podpowiedzObiekt and by F_resetuj; restores that row
            // if it still exists, forgets it either way and returns true so the caller treats the
            // key as handled.
            if (m_nrOstatnioZaznaczonegoWiersza >= 0)
            {
                if(m_nrOstatnioZaznaczonegoWiersza < m_wiersze.Count)
                    wiersz_ZaznaczonoWiersz(m_wiersze[m_nrOstatnioZaznaczonegoWiersza]);

                m_nrOstatnioZaznaczonegoWiersza = -1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Metoda przełączająca na następną stronę.
        /// </summary>
        private void F_nastepnaStrona()
        {
            if (F_pokazOstatnioZapamietanyWiersz())
                return;

            // First visible object's index plus rows: with 25 objects, 10 rows and the view at 10
            // this gives 20, which F_scroll clamps to 15 so the last page is full.
            int pierwszyIndeks = m_filtrowaneObiekty.IndexOf(m_wiersze[0].ZwrocObiekt());
            pierwszyIndeks += m_wiersze.Count;

            // Past the end, e.g. view at 15 giving 25, the last row is selected; if it is empty
            // the selection falls back to the last filled row.
            if (pierwszyIndeks >= m_filtrowaneObiekty.Count)
            {
                wiersz_ZaznaczonoWiersz(m_wiersze[m_wiersze.Count - 1]);
                return;
            }

            F_scroll(pierwszyIndeks);

            // The same row position is reselected, now holding an object of the new page.
            int indeks = m_wiersze.IndexOf(m_biezacyWiersz);

            if (indeks >= 0)
                wiersz_ZaznaczonoWiersz(m_wiersze[indeks]);
        }

        private void c_poprzedniaStrona_Click_1(object sender, EventArgs e)
        {
        }
        private void c_nastepnaStrona_Click_1(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Metoda usuwająca wszystkie elementy.
        /// </summary>
        public void F_usunWszystkieObiekty()
        {
            // Rows are kept; F_inicjujKontrolki scrolls, which gives every row null, and clears
            // the selection.
            m_wszystkieObiekty.Clear();
            m_filtrowaneObiekty.Clear();
            F_inicjujKontrolki();
            F_obliczPozycjeIStrone();
        }

        /// <summary>
        /// Metoda odświeżająca wiersz.
        /// </summary>
        /// <param name="obiektOdswiezany">Obiekt odświeżany.</param>
        public void F_odswiezWiersz(IIdentyfikowalny obiektOdswiezany)
        {
            // The row is found by reference and given the same object again so it reloads its
            // display; its active state is then reapplied from WierszAktywwny. Only the first
            // matching row is refreshed.
            foreach (ForestWierszListy wiersz in m_wiersze)
            {
                IIdentyfikowalny obiekt = wiersz.ZwrocObiekt();

                if (obiekt == obiektOdswiezany)
                {
                    wiersz.PrzyjmijObiekt(obiekt);
                    if (wiersz.WierszAktywwny)
                        wiersz.AktywujWiersz();
                    else
                        wiersz.DezaktywujWiersz();
                    break;
                }
            }
        }

        /// <summary>
        /// Metoda odświeżająca liste.
        /// </summary>
        public void F_odswiezWiersze()
        {
            // Same reload for every row, inside one layout suspension.
            SuspendLayout();

            foreach (ForestWierszListy wiersz in m_wiersze)
            {
                IIdentyfikowalny obiekt = wiersz.ZwrocObiekt();

                wiersz.PrzyjmijObiekt(obiekt);

                if (wiersz.WierszAktywwny)
                    wiersz.AktywujWiersz();
                else
                    wiersz.DezaktywujWiersz();
            }

            ResumeLayout();
        }

        /// <summary>
        /// Metoda zapalająca listę.
        /// </summary>
        public void F_zapalListe()
        {
            // Both gradient colours use KolorZapalony1; m_listaZapalona is recorded so rows
            // created later are not dimmed.
            forestPanel1.Kolor1 = m_kolorZapalony1;
            forestPanel1.Kolor2 = m_kolorZapalony1;
            m_listaZapalona = true;

            foreach (ForestWierszListy wiersz in m_wiersze)
            {
                wiersz.F_zapalWiersz();
            }
        }

        /// <summary>
        /// Metoda zwraca lub ustawia kolor zapalonej listy.
        /// </summary>
        public Color KolorZapalony1
        {
            get { return m_kolorZapalony1; }
            set { m_kolorZapalony1 = value; }
        }

        /// <summary>
        /// Metoda zwraca lub ustawia dolny kolor gradientu wygaszonej listy.
        /// </summary>
        public Color KolorWygaszony1
        {
            get { return m_kolorWygaszony1; }
            set { m_kolorWygaszony1 = value; }
        }

        /// <summary>
        /// Metoda zwraca lub ustawia górny kolor gradientu wygaszonej listy.
        /// </summary>
        public Color KolorWygaszony2
        {
            get { return m_kolorWygaszony2; }
            set { m_kolorWygaszony2 = value; }
        }

        /// <summary>
        /// Metoda wygaszająca listę.
        /// </summary>
        public void F_wygasListe()
        {
            // The flag set here makes F_inicjujKontrolki dim rows created later as well.
            forestPanel1.Kolor1 = m_kolorWygaszony1;
            forestPanel1.Kolor2 = m_kolorWygaszony2;
            m_listaZapalona = false;

            foreach (ForestWierszListy wiersz in m_wiersze)
            {
                wiersz.F_wygasWiersz();
            }
        }

        /// <summary>
        /// Metoda resetująca listę do pierwszego indeksu i pierwszego obiektu.
        /// </summary>
        public void F_resetuj()
        {
            // Ids of all non-null objects are passed to F_filtruj, which restores the full list,
            // or does nothing if it already matches.
            List<int?> tablica = new List<int?>();

            foreach (IIdentyfikowalny wszystkie in m_wszystkieObiekty)
            {
                if (wszystkie != null)
                    tablica.Add(wszystkie.F_zwrocId());
            }

            F_filtruj(tablica);
            // A null object takes the clearing branch, which remembers the current row and clears
            // the selection.
            F_podpowiedzObiekt((IIdentyfikowalny) null, true);

            // Forcing the remembered row to 0 makes the next navigation key select row 0 instead
            // of moving.
            m_nrOstatnioZaznaczonegoWiersza = 0;
        }

        /// <summary>
        /// The page buttons act on MouseDown, not on Click.
        /// </summary>
        private void c_nastepnaStrona_MouseDown(object sender, MouseEventArgs e)
        {
            F_nastepnaStrona();
        }

        private void c_poprzedniaStrona_MouseDown(object sender, MouseEventArgs e)
        {
            F_poprzedniaStrona();
        }

        /// <summary>
        /// Metoda obsługuje obrót kółka myszy.
        /// </summary>
        /// <param name="delta">Delta ruchu kółka myszy.</param>
        public void F_obsluzKolkoMyszy(int delta)
        {
            // Wheel up (positive delta) goes to the previous page; down or zero goes to the next.
            if (delta > 0)
            {
                F_obsluzZnakSpecjalnyDown(Keys.Prior);
            }
            else
            {
                F_obsluzZnakSpecjalnyDown(Keys.Next);
            }
        }

        private void c_wiersze_Click(object sender, EventArgs e)
        {
            // Clicks on the background panel or the bottom panel are raised as this control's
            // Click.
            base.OnClick(new EventArgs());
        }

        private void c_wiersze_MouseEnter(object sender, EventArgs e)
        {
            // A null row tells listeners the pointer entered the list area rather than a given
            // row.
            if (NajechanoMysza != null)
                NajechanoMysza(null);
        }

        private void c_wiersze_MouseLeave(object sender, EventArgs e)
        {
            if (WyjechanoMysza != null)
                WyjechanoMysza(null);
        }

        private void c_wiersze_SizeChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Metoda obsługuje zdarzenie przy wcisnięciu klawisza myszy.
        /// </summary>
        /// <param name="sender">Nadawca zdarzenia.</param>
        /// <param name="e">Argumenty zdarzenia <see cref="MouseEventArgs"/></param>  
        private void forestPanel2_MouseDown(object sender, MouseEventArgs e)
        {
            // Wired to the thumb's events; records the press point in thumb coordinates and marks
            // the drag, which stops F_ustawScrolla from moving the thumb.
            m_y = e.Y;
            m_myszkaWcisnieta = true;
        }

        /// <summary>
        /// Metoda obsługuje zdarzenie przy puszczeniu klawisza myszy.
        /// </summary>
        /// <param name="sender">Nadawca zdarzenia.</param>
        /// <param name="e">Argumenty zdarzenia <see cref="MouseEventArgs"/></param>    
        private void forestPanel2_MouseUp(object sender, MouseEventArgs e)
        {
            SuspendLayout();
            // On release, the object the drag scrolled to is selected (clamped to the last), then
            // Down is sent and, unless the selection is on the last object, Up; the drag flag is
            // cleared only afterwards, so the thumb stays where it was dropped.
            F_podpowiedzObiekt(m_ktory);
            F_obsluzZnakSpecjalnyDown(Keys.Down);

            if (m_biezacyWiersz != null && m_biezacyWiersz.ZwrocObiekt() != null && m_filtrowaneObiekty.IndexOf(m_biezacyWiersz.ZwrocObiekt()) < m_filtrowaneObiekty.Count - 1)
                F_obsluzZnakSpecjalnyDown(Keys.Up);

            m_myszkaWcisnieta = false;
            ResumeLayout();
        }

        /// <summary>
        /// Metoda obsługuje zdarzenie przy ruszaniu myszką.
        /// </summary>
        /// <param name="sender">Nadawca zdarzenia.</param>
        /// <param name="e">Argumenty zdarzenia <see cref="MouseEventArgs"/></param>    
        private void forestPanel2_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_myszkaWcisnieta == false)
                return;

            // The offset from the press point is added to the thumb's top and clamped to the
            // track; as e.Y is relative to the moving thumb, the grabbed point stays under the
            // pointer.
            int pozycja = e.Y;
            pozycja -= m_y;

            int nowaPozycja = c_scrollBar.Location.Y + pozycja;

            if (nowaPozycja < 0)
                nowaPozycja = 0;

            if (nowaPozycja > c_panelScrolla.Height - c_scrollBar.Height)
                nowaPozycja = c_panelScrolla.Height - c_scrollBar.Height;

            c_scrollBar.Location = new Point(c_scrollBar.Location.X, nowaPozycja);

            int ilosc = m_filtrowaneObiekty.Count;
            int maksymalnaPozycja = c_panelScrolla.Height - c_scrollBar.Height;

            // Thumb position maps to an object index: track 432 px, 25 objects, thumb at 216 gives
            // 12; at 432 it gives 25, which F_scroll clamps.
            int ktory = (int) ((float) nowaPozycja*(float) ilosc/maksymalnaPozycja);
            m_ktory = ktory;
            F_scroll(ktory);
        }

        #region Widoki
        /// <summary>
        /// Metoda wklepująca focusa do okna.
        /// </summary>
        public void F_oddajFocus()
        {
            // Collapses the views combo.
            c_widoki.F_zwin();
        }

        /// <summary>
        /// Metoda ustawia rodzaje widoków wierszy.
        /// </summary>
        /// <param name="widoki">Zbiór widoków wierza kontrolki.</param>
        public void F_ustawWidokiWierszy(List<ForestListaDotykWidok> widoki)
        {
            // An empty list leaves the combo hidden; otherwise each view's row type is stored as
            // the item value and item 0 is selected.
            if (widoki.Count > 0)
            {
                c_widoki.Visible = true;
                foreach (ForestListaDotykWidok widok in widoki)
                {
                    c_widoki.F_dodajElement(widok.Nazwa, widok.TypWiersza, widok.Zdjecie);
                }

                c_widoki.F_wybierzElement(0);
            }
        }

        /// <summary>
        /// Metoda ustawia widok kontrolki.
        /// </summary>
        /// <param name="index">Indeks widoku.</param>
        public void F_ustawWidok(int index)
        {
            // Selecting an item here goes through the same combo as a user choice.
            c_widoki.F_wybierzElement(index);
        }

        /// <summary>
        /// Metoda pokazuje informację o zmianie widoku.
        /// </summary>
        /// <param name="indeks">Indeks.</param>
        /// <param name="wartosc">Obiekt.</param>
        private void c_widoki_ZaznaczonoElement(int indeks, object wartosc)
        {
            // The notice is centred on the control, raised by half the bottom panel's height:
            // 511x527 with a 257x147 notice and a 55 px panel gives (127,163).
            c_widokiInfo.Location = new Point(Width/2 - c_widokiInfo.Width/2, Height/2 - c_widokiInfo.Height/2 - c_panelDolny.Height/2);
            c_widokiInfo.Visible = true;
            c_widokiInfo.BringToFront();
            // Update paints the notice at once, because the rebuild that follows runs without
            // painting in between.
            Update();

            // The item value is the row Type stored by F_ustawWidokiWierszy.
            Type typWiersza = (Type) wartosc;

            F_ustawKlaseWiersza(typWiersza);
            F_przeladujKoloryWierszy();

            c_widokiInfo.Visible = false;
        }
        #endregion
        #region Gesty
        /// <summary>
        /// Metoda zwraca lub ustawia czy kontrolka ma pokazywać gestową strzałkę.
        /// </summary>
        public bool GestPokazujStrzalke
        {
            get { return m_gestPokazujStrzalke; }
            set
            {
                m_gestPokazujStrzalke = value;

            // Also passed to a gesture object that already exists.
            if(m_gestListy != null)
                m_gestListy.RysujStrzalke = value;
            }
        }

        /// <summary>
        /// Metoda zwraca lub ustawia czy gesty do listy mają być używane.
        /// </summary>
        public bool GestWlaczony
        {
            get { return m_umozliwiajGest; }
            set
            {
                // True creates a new gesture object each time, subscribes to it and adds it to the
                // top-most ancestor at this moment, or to this control if it has no parent yet;
                // false only clears the flag the row handlers check.
                m_umozliwiajGest = value;

                if (value == true)
                {
                    m_gestListy = new ForestGestListy();
                    m_gestListy.UczynionoGest += m_gest_UczynionoGest;
                    m_gestListy.RysujStrzalke = m_gestPokazujStrzalke;

                    Control rodzic = this;

                    while (rodzic.Parent != null)
                    {
                        rodzic = rodzic.Parent;
                    }

                    rodzic.Controls.Add(m_gestListy);
                }
            }
        }

        /// <summary>
        /// Metoda obsługuje gest.
        /// </summary>
        /// <param name="wDol">Informacja czy gest ma być wykonany w dół.</param>
        private void m_gest_UczynionoGest(bool wDol)
        {
            // The gesture moves one visual line, i.e. this many objects.
            int wierszeWKolumnie = c_wiersze.Size.Width / m_szerokoscWiersza;

            if (wDol)
            {
                if (m_biezacyWiersz != null)
                {
                    IIdentyfikowalny zaznaczony = m_biezacyWiersz.ZwrocObiekt();

                    if (zaznaczony != null)
                    {
                        int indeks = m_filtrowaneObiekty.IndexOf(zaznaczony);

                        // Moves without raising events, but activates the new row.
                        F_zmienWiersz(indeks, indeks + wierszeWKolumnie, false, true);
                    }
                }
            }
            else
            {
                if (m_biezacyWiersz != null)
                {
                    IIdentyfikowalny zaznaczony = m_biezacyWiersz.ZwrocObiekt();

                    if (zaznaczony != null)
                    {
                        int indeks = m_filtrowaneObiekty.IndexOf(zaznaczony);
                        F_zmienWiersz(indeks, indeks - wierszeWKolumnie, false, true);
                    }
                }
            }

            // Gesture tracking stops once the selection reaches either end of the list.
            if (F_czyZaznaczonyPierwszyLubOstatniWiersz())
                m_gestListy.Wlaczony = false;
        }
        #endregion
        #endregion

        #region Projektant
        /// <summary>
        /// Zwalnia zasoby używane przez kontrolkę.
        /// </summary>
        /// <param name="disposing">Informacja czy zwalniać zasoby zarządzane.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only when disposing managed resources and when
            // it exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Tworzy i rozmieszcza kontrolki podrzędne.
        /// </summary>
        private void InitializeComponent()
        {
            this.forestPanel1 = new ForestPanel();
            this.c_widokiInfo = new ForestPanel();
            this.forestLabel1 = new ForestLabel();
            this.c_wiersze = new FlowLayoutPanel();
            this.c_panelScrolla = new ForestPanel();
            this.c_scrollBar = new ForestPanel();
            this.c_linia = new ForestPanel();
            this.c_panelDolny = new ForestPanel();
            this.c_widoki = new ForestComboBox();
            this.c_poprzedniaStrona = new ForestButton();
            this.c_strona = new ForestLabel();
            this.forestLabel4 = new ForestLabel();
            this.c_pozycja = new ForestLabel();
            this.forestLabel3 = new ForestLabel();
            this.c_nastepnaStrona = new ForestButton();
            this.forestPanel1.SuspendLayout();
            this.c_widokiInfo.SuspendLayout();
            this.c_panelScrolla.SuspendLayout();
            this.c_panelDolny.SuspendLayout();
            this.SuspendLayout();
            // 
            // forestPanel1
            // 
            this.forestPanel1.Aktywny = false;
            this.forestPanel1.BackColor = Color.White;
            this.forestPanel1.CausesValidation = false;
            this.forestPanel1.Cien = 0;
            this.forestPanel1.CienKolor1 = Color.DimGray;
            this.forestPanel1.CienKolor2 = Color.DarkGray;
            this.forestPanel1.Controls.Add(this.c_widokiInfo);
            this.forestPanel1.Controls.Add(this.c_wiersze);
            this.forestPanel1.Controls.Add(this.c_panelScrolla);
            this.forestPanel1.Controls.Add(this.c_panelDolny);
            this.forestPanel1.Dock = DockStyle.Fill;
            this.forestPanel1.DotykObrazKlawiatury = ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.forestPanel1.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.forestPanel1.KatRysowania = 0;
            this.forestPanel1.Kolor1 = Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(237)))), ((int)(((byte)(228)))));
            this.forestPanel1.Kolor2 = Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(237)))), ((int)(((byte)(228)))));
            this.forestPanel1.KolorKreskowany = null;
            this.forestPanel1.KolorNajechanoMyszkaTlo1 = null;
            this.forestPanel1.KolorNajechanoMyszkaTlo2 = null;
            this.forestPanel1.KolorOpuszczonoMyszkaTlo1 = null;
            this.forestPanel1.KolorOpuszczonoMyszkaTlo2 = null;
            this.forestPanel1.KolorRamki = Color.Black;
            this.forestPanel1.Location = new Point(0, 0);
            this.forestPanel1.Margin = new Padding(0);
            this.forestPanel1.Name = "forestPanel1";
            this.forestPanel1.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.forestPanel1.Podswietlony = false;
            this.forestPanel1.PodswietlonyKolor1 = Color.Orange;
            this.forestPanel1.PodswietlonyKolor2 = Color.Orange;
            this.forestPanel1.PodswietlonyKolorRamki = Color.White;
            this.forestPanel1.PrzezroczystoscCienia = 100;
            this.forestPanel1.RamkaGrubosc = 0;
            this.forestPanel1.RamkaZaokraglenie = 0;
            this.forestPanel1.RysowanieBezGradientu = false;
            this.forestPanel1.Size = new Size(511, 527);
            this.forestPanel1.TabIndex = 0;
            this.forestPanel1.MouseLeave += new EventHandler(this.c_wiersze_MouseLeave);
            this.forestPanel1.Click += new EventHandler(this.c_wiersze_Click);
            this.forestPanel1.MouseEnter += new EventHandler(this.c_wiersze_MouseEnter);
            // 
            // c_widokiInfo
            // 
            this.c_widokiInfo.Aktywny = false;
            this.c_widokiInfo.CausesValidation = false;
            this.c_widokiInfo.Cien = 0;
            this.c_widokiInfo.CienKolor1 = Color.Silver;
            this.c_widokiInfo.CienKolor2 = Color.Silver;
            this.c_widokiInfo.Controls.Add(this.forestLabel1);
            this.c_widokiInfo.DotykObrazKlawiatury = ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_widokiInfo.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_widokiInfo.Enabled = false;
            this.c_widokiInfo.KatRysowania = 90;
            this.c_widokiInfo.Kolor1 = Color.White;
            this.c_widokiInfo.Kolor2 = Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(213)))), ((int)(((byte)(213)))));
            this.c_widokiInfo.KolorKreskowany = null;
            this.c_widokiInfo.KolorNajechanoMyszkaTlo1 = null;
            this.c_widokiInfo.KolorNajechanoMyszkaTlo2 = null;
            this.c_widokiInfo.KolorOpuszczonoMyszkaTlo1 = null;
            this.c_widokiInfo.KolorOpuszczonoMyszkaTlo2 = null;
            this.c_widokiInfo.KolorRamki = Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.c_widokiInfo.Location = new Point(224, 262);
            this.c_widokiInfo.Margin = new Padding(0);
            this.c_widokiInfo.Name = "c_widokiInfo";
            this.c_widokiInfo.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_widokiInfo.Podswietlony = false;
            this.c_widokiInfo.PodswietlonyKolor1 = Color.Orange;
            this.c_widokiInfo.PodswietlonyKolor2 = Color.Orange;
            this.c_widokiInfo.PodswietlonyKolorRamki = Color.White;
            this.c_widokiInfo.PrzezroczystoscCienia = 1;
            this.c_widokiInfo.RamkaGrubosc = 3;
            this.c_widokiInfo.RamkaZaokraglenie = 1;
            this.c_widokiInfo.RysowanieBezGradientu = false;
            this.c_widokiInfo.Size = new Size(257, 147);
            this.c_widokiInfo.TabIndex = 10;
            this.c_widokiInfo.Visible = false;
            // 
            // forestLabel1
            // 
            this.forestLabel1.BackColor = Color.Transparent;
            this.forestLabel1.Enabled = false;
            this.forestLabel1.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.forestLabel1.KolorZaznaczenia = Color.Gainsboro;
            this.forestLabel1.Location = new Point(31, 67);
            this.forestLabel1.MaskujTekst = false;
            this.forestLabel1.MaxLinii = 10;
            this.forestLabel1.Multiline = false;
            this.forestLabel1.Name = "forestLabel1";
            this.forestLabel1.Opaque = true;
            this.forestLabel1.Podswietlona = false;
            this.forestLabel1.RysujOdbicie = false;
            this.forestLabel1.Size = new Size(197, 20);
            this.forestLabel1.TabIndex = 9;
            this.forestLabel1.TekstKolor = Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.forestLabel1.TekstZaznaczonyKolor = Color.White;
            this.forestLabel1.Text = "Trwa ładowanie widoku...";
            this.forestLabel1.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.forestLabel1.Zaznaczona = false;
            this.forestLabel1.ZnakMaski = '•';
            // 
            // c_wiersze
            // 
            this.c_wiersze.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.c_wiersze.BackColor = Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(237)))), ((int)(((byte)(228)))));
            this.c_wiersze.Location = new Point(0, 0);
            this.c_wiersze.Name = "c_wiersze";
            this.c_wiersze.Size = new Size(409, 472);
            this.c_wiersze.TabIndex = 8;
            // 
            // c_panelScrolla
            // 
            this.c_panelScrolla.Aktywny = false;
            this.c_panelScrolla.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Right)));
            this.c_panelScrolla.CausesValidation = false;
            this.c_panelScrolla.Cien = 0;
            this.c_panelScrolla.CienKolor1 = Color.DimGray;
            this.c_panelScrolla.CienKolor2 = Color.DarkGray;
            this.c_panelScrolla.Controls.Add(this.c_scrollBar);
            this.c_panelScrolla.Controls.Add(this.c_linia);
            this.c_panelScrolla.DotykObrazKlawiatury = ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_panelScrolla.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_panelScrolla.KatRysowania = 90;
            this.c_panelScrolla.Kolor1 = Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(237)))), ((int)(((byte)(228)))));
            this.c_panelScrolla.Kolor2 = Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(237)))), ((int)(((byte)(228)))));
            this.c_panelScrolla.KolorKreskowany = null;
            this.c_panelScrolla.KolorNajechanoMyszkaTlo1 = null;
            this.c_panelScrolla.KolorNajechanoMyszkaTlo2 = null;
            this.c_panelScrolla.KolorOpuszczonoMyszkaTlo1 = null;
            this.c_panelScrolla.KolorOpuszczonoMyszkaTlo2 = null;
            this.c_panelScrolla.KolorRamki = Color.Black;
            this.c_panelScrolla.Location = new Point(498, 0);
            this.c_panelScrolla.Margin = new Padding(0);
            this.c_panelScrolla.Name = "c_panelScrolla";
            this.c_panelScrolla.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_panelScrolla.Podswietlony = false;
            this.c_panelScrolla.PodswietlonyKolor1 = Color.Orange;
            this.c_panelScrolla.PodswietlonyKolor2 = Color.Orange;
            this.c_panelScrolla.PodswietlonyKolorRamki = Color.White;
            this.c_panelScrolla.PrzezroczystoscCienia = 100;
            this.c_panelScrolla.RamkaGrubosc = 0;
            this.c_panelScrolla.RamkaZaokraglenie = 0;
            this.c_panelScrolla.RysowanieBezGradientu = false;
            this.c_panelScrolla.Size = new Size(13, 472);
            this.c_panelScrolla.TabIndex = 7;
            // 
            // c_scrollBar
            // 
            this.c_scrollBar.Aktywny = false;
            this.c_scrollBar.CausesValidation = false;
            this.c_scrollBar.Cien = 1;
            this.c_scrollBar.CienKolor1 = Color.DimGray;
            this.c_scrollBar.CienKolor2 = Color.DarkGray;
            this.c_scrollBar.Cursor = Cursors.Hand;
            this.c_scrollBar.DotykObrazKlawiatury = ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_scrollBar.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_scrollBar.KatRysowania = 90;
            this.c_scrollBar.Kolor1 = Color.White;
            this.c_scrollBar.Kolor2 = Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(213)))), ((int)(((byte)(213)))));
            this.c_scrollBar.KolorKreskowany = null;
            this.c_scrollBar.KolorNajechanoMyszkaTlo1 = null;
            this.c_scrollBar.KolorNajechanoMyszkaTlo2 = null;
            this.c_scrollBar.KolorOpuszczonoMyszkaTlo1 = null;
            this.c_scrollBar.KolorOpuszczonoMyszkaTlo2 = null;
            this.c_scrollBar.KolorRamki = Color.Silver;
            this.c_scrollBar.Location = new Point(1, 0);
            this.c_scrollBar.Margin = new Padding(0);
            this.c_scrollBar.Name = "c_scrollBar";
            this.c_scrollBar.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_scrollBar.Podswietlony = false;
            this.c_scrollBar.PodswietlonyKolor1 = Color.Orange;
            this.c_scrollBar.PodswietlonyKolor2 = Color.Orange;
            this.c_scrollBar.PodswietlonyKolorRamki = Color.White;
            this.c_scrollBar.PrzezroczystoscCienia = 100;
            this.c_scrollBar.RamkaGrubosc = 1;
            this.c_scrollBar.RamkaZaokraglenie = 1;
            this.c_scrollBar.RysowanieBezGradientu = true;
            this.c_scrollBar.Size = new Size(11, 40);
            this.c_scrollBar.TabIndex = 37;
            this.c_scrollBar.MouseMove += new MouseEventHandler(this.forestPanel2_MouseMove);
            this.c_scrollBar.MouseDown += new MouseEventHandler(this.forestPanel2_MouseDown);
            this.c_scrollBar.MouseUp += new MouseEventHandler(this.forestPanel2_MouseUp);
            // 
            // c_linia
            // 
            this.c_linia.Aktywny = false;
            this.c_linia.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left)));
            this.c_linia.BackColor = Color.White;
            this.c_linia.CausesValidation = false;
            this.c_linia.Cien = 0;
            this.c_linia.CienKolor1 = Color.DimGray;
            this.c_linia.CienKolor2 = Color.DarkGray;
            this.c_linia.DotykObrazKlawiatury = ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_linia.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_linia.KatRysowania = 0;
            this.c_linia.Kolor1 = Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(223)))), ((int)(((byte)(227)))));
            this.c_linia.Kolor2 = Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(223)))), ((int)(((byte)(227)))));
            this.c_linia.KolorKreskowany = null;
            this.c_linia.KolorNajechanoMyszkaTlo1 = null;
            this.c_linia.KolorNajechanoMyszkaTlo2 = null;
            this.c_linia.KolorOpuszczonoMyszkaTlo1 = null;
            this.c_linia.KolorOpuszczonoMyszkaTlo2 = null;
            this.c_linia.KolorRamki = Color.Black;
            this.c_linia.Location = new Point(0, 0);
            this.c_linia.Margin = new Padding(0);
            this.c_linia.Name = "c_linia";
            this.c_linia.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_linia.Podswietlony = false;
            this.c_linia.PodswietlonyKolor1 = Color.Orange;
            this.c_linia.PodswietlonyKolor2 = Color.Orange;
            this.c_linia.PodswietlonyKolorRamki = Color.White;
            this.c_linia.PrzezroczystoscCienia = 100;
            this.c_linia.RamkaGrubosc = 0;
            this.c_linia.RamkaZaokraglenie = 0;
            this.c_linia.RysowanieBezGradientu = false;
            this.c_linia.Size = new Size(1, 472);
            this.c_linia.TabIndex = 35;
            this.c_linia.Visible = false;
            // 
            // c_panelDolny
            // 
            this.c_panelDolny.Aktywny = false;
            this.c_panelDolny.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.c_panelDolny.BackColor = Color.White;
            this.c_panelDolny.CausesValidation = false;
            this.c_panelDolny.Cien = 0;
            this.c_panelDolny.CienKolor1 = Color.DimGray;
            this.c_panelDolny.CienKolor2 = Color.DarkGray;
            this.c_panelDolny.Controls.Add(this.c_widoki);
            this.c_panelDolny.Controls.Add(this.c_poprzedniaStrona);
            this.c_panelDolny.Controls.Add(this.c_strona);
            this.c_panelDolny.Controls.Add(this.forestLabel4);
            this.c_panelDolny.Controls.Add(this.c_pozycja);
            this.c_panelDolny.Controls.Add(this.forestLabel3);
            this.c_panelDolny.Controls.Add(this.c_nastepnaStrona);
            this.c_panelDolny.DotykObrazKlawiatury = ForestPanel.ObrazKlawiaturyEnum.Brak;
            this.c_panelDolny.DotykPogrubienieRamkiPoKliknieciu = -1;
            this.c_panelDolny.KatRysowania = 0;
            this.c_panelDolny.Kolor1 = Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(237)))), ((int)(((byte)(228)))));
            this.c_panelDolny.Kolor2 = Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(237)))), ((int)(((byte)(228)))));
            this.c_panelDolny.KolorKreskowany = null;
            this.c_panelDolny.KolorNajechanoMyszkaTlo1 = null;
            this.c_panelDolny.KolorNajechanoMyszkaTlo2 = null;
            this.c_panelDolny.KolorOpuszczonoMyszkaTlo1 = null;
            this.c_panelDolny.KolorOpuszczonoMyszkaTlo2 = null;
            this.c_panelDolny.KolorRamki = Color.Black;
            this.c_panelDolny.Location = new Point(0, 472);
            this.c_panelDolny.Margin = new Padding(0);
            this.c_panelDolny.Name = "c_panelDolny";
            this.c_panelDolny.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_panelDolny.Podswietlony = false;
            this.c_panelDolny.PodswietlonyKolor1 = Color.Orange;
            this.c_panelDolny.PodswietlonyKolor2 = Color.Orange;
            this.c_panelDolny.PodswietlonyKolorRamki = Color.White;
            this.c_panelDolny.PrzezroczystoscCienia = 100;
            this.c_panelDolny.RamkaGrubosc = 0;
            this.c_panelDolny.RamkaZaokraglenie = 0;
            this.c_panelDolny.RysowanieBezGradientu = false;
            this.c_panelDolny.Size = new Size(511, 55);
            this.c_panelDolny.TabIndex = 5;
            this.c_panelDolny.Click += new EventHandler(this.c_wiersze_Click);
            // 
            // c_widoki
            // 
            this.c_widoki.BackColor = Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(237)))), ((int)(((byte)(228)))));
            this.c_widoki.Caption = "";
            this.c_widoki.CausesValidation = false;
            this.c_widoki.Cursor = Cursors.Hand;
            this.c_widoki.Czcionka = new Font("Tahoma", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.c_widoki.Dokowanie = ForestComboBox.DokowanieEnum.Dol;
            this.c_widoki.Font = new Font("Tahoma", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.c_widoki.KolorRamkiRozwinietej = Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(213)))), ((int)(((byte)(213)))));
            this.c_widoki.KolorRamkiZwinietej = Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(213)))), ((int)(((byte)(213)))));
            this.c_widoki.KolorRozwinietyFont = Color.Black;
            this.c_widoki.KolorTloPodswietlony = Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(213)))), ((int)(((byte)(213)))));
            this.c_widoki.KolorZwinietyFont = Color.Black;
            this.c_widoki.KolorZwinietyTlo1 = Color.White;
            this.c_widoki.KolorZwinietyTlo2 = Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(213)))), ((int)(((byte)(213)))));
            this.c_widoki.Location = new Point(5, 16);
            this.c_widoki.Margin = new Padding(4);
            this.c_widoki.Name = "c_widoki";
            this.c_widoki.PokazujSymbolStrzalki = true;
            this.c_widoki.PosiadaFocus = true;
            this.c_widoki.Size = new Size(155, 28);
            this.c_widoki.TabIndex = 37;
            this.c_widoki.Visible = false;
            this.c_widoki.Zainicjowana = false;
            this.c_widoki.ZaznaczonoElement += new ForestComboBox.ZaznaczonoElementDelegat(this.c_widoki_ZaznaczonoElement);
            // 
            // c_poprzedniaStrona
            // 
            this.c_poprzedniaStrona.Aktywny = true;
            this.c_poprzedniaStrona.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.c_poprzedniaStrona.BackColor = Color.Transparent;
            this.c_poprzedniaStrona.Caption = "Przycisk -  ";
            this.c_poprzedniaStrona.CausesValidation = false;
            this.c_poprzedniaStrona.Cien = 1;
            this.c_poprzedniaStrona.CienKolor1 = Color.Black;
            this.c_poprzedniaStrona.CienKolor2 = Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.c_poprzedniaStrona.Font = new Font("Tahoma", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.c_poprzedniaStrona.KatRysowania = 270;
            this.c_poprzedniaStrona.KliknietyKolorFont = Color.White;
            this.c_poprzedniaStrona.KliknietyKolorTla1 = Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(141)))), ((int)(((byte)(141)))));
            this.c_poprzedniaStrona.KliknietyKolorTla2 = Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(141)))), ((int)(((byte)(141)))));
            this.c_poprzedniaStrona.KolorFont = Color.Black;
            this.c_poprzedniaStrona.KolorRamki = Color.Black;
            this.c_poprzedniaStrona.KolorSkrotu = Color.White;
            this.c_poprzedniaStrona.KolorTla1 = Color.White;
            this.c_poprzedniaStrona.KolorTla2 = Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(213)))), ((int)(((byte)(213)))));
            this.c_poprzedniaStrona.KorektaPolozeniaTekstu = new Point(-1, -1);
            this.c_poprzedniaStrona.Location = new Point(319, 6);
            this.c_poprzedniaStrona.Margin = new Padding(0);
            this.c_poprzedniaStrona.Multiline = false;
            this.c_poprzedniaStrona.Name = "c_poprzedniaStrona";
            this.c_poprzedniaStrona.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_poprzedniaStrona.PokazujPrzyciskZwiekszony = false;
            this.c_poprzedniaStrona.PosiadaFocus = true;
            this.c_poprzedniaStrona.PowiekszajFontPoKliknieciu = true;
            this.c_poprzedniaStrona.PowiekszajPrzyciskPoKliknieciu = false;
            this.c_poprzedniaStrona.RamkaGrubosc = 0;
            this.c_poprzedniaStrona.RozmiarZdjecia = new Size(19, 11);
            this.c_poprzedniaStrona.Size = new Size(90, 47);
            this.c_poprzedniaStrona.SkalujZdjecie = true;
            this.c_poprzedniaStrona.Skrot = "";
            this.c_poprzedniaStrona.StanPrzycisku = ForestButton.StanPrzyciskuEnum.Zwykly;
            this.c_poprzedniaStrona.TabIndex = 5;
            this.c_poprzedniaStrona.TabStop = false;
            this.c_poprzedniaStrona.Text = " ";
            this.c_poprzedniaStrona.WymuszajOdswiezanie = true;
            this.c_poprzedniaStrona.WyswietlajTylkoZdjecieZamiastTekstu = false;
            this.c_poprzedniaStrona.Zainicjowana = false;
            this.c_poprzedniaStrona.ZaznaczonyKolorFont = Color.Black;
            this.c_poprzedniaStrona.ZaznaczonyKolorTla1 = Color.FromArgb(((int)(((byte)(198)))), ((int)(((byte)(198)))), ((int)(((byte)(198)))));
            this.c_poprzedniaStrona.ZaznaczonyKolorTla2 = Color.FromArgb(((int)(((byte)(162)))), ((int)(((byte)(162)))), ((int)(((byte)(162)))));
            this.c_poprzedniaStrona.Zdjecie = Resources.ForestListaStrzalkaWGore;
            this.c_poprzedniaStrona.Click += new EventHandler(this.c_poprzedniaStrona_Click_1);
            this.c_poprzedniaStrona.MouseDown += new MouseEventHandler(this.c_poprzedniaStrona_MouseDown);
            // 
            // c_strona
            // 
            this.c_strona.BackColor = Color.Transparent;
            this.c_strona.Enabled = false;
            this.c_strona.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.c_strona.KolorZaznaczenia = Color.Gainsboro;
            this.c_strona.Location = new Point(66, 32);
            this.c_strona.MaskujTekst = false;
            this.c_strona.MaxLinii = 10;
            this.c_strona.Multiline = false;
            this.c_strona.Name = "c_strona";
            this.c_strona.Opaque = true;
            this.c_strona.Podswietlona = false;
            this.c_strona.RysujOdbicie = false;
            this.c_strona.Size = new Size(112, 14);
            this.c_strona.TabIndex = 10;
            this.c_strona.TekstKolor = Color.Black;
            this.c_strona.TekstZaznaczonyKolor = Color.White;
            this.c_strona.Text = "3333/3333";
            this.c_strona.Visible = false;
            this.c_strona.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.c_strona.Zaznaczona = false;
            this.c_strona.ZnakMaski = '•';
            // 
            // forestLabel4
            // 
            this.forestLabel4.BackColor = Color.Transparent;
            this.forestLabel4.Enabled = false;
            this.forestLabel4.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.forestLabel4.KolorZaznaczenia = Color.Gainsboro;
            this.forestLabel4.Location = new Point(10, 32);
            this.forestLabel4.MaskujTekst = false;
            this.forestLabel4.MaxLinii = 10;
            this.forestLabel4.Multiline = false;
            this.forestLabel4.Name = "forestLabel4";
            this.forestLabel4.Opaque = true;
            this.forestLabel4.Podswietlona = false;
            this.forestLabel4.RysujOdbicie = false;
            this.forestLabel4.Size = new Size(63, 14);
            this.forestLabel4.TabIndex = 9;
            this.forestLabel4.TekstKolor = Color.Black;
            this.forestLabel4.TekstZaznaczonyKolor = Color.White;
            this.forestLabel4.Text = "Strona:";
            this.forestLabel4.Visible = false;
            this.forestLabel4.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.forestLabel4.Zaznaczona = false;
            this.forestLabel4.ZnakMaski = '•';
            // 
            // c_pozycja
            // 
            this.c_pozycja.BackColor = Color.Transparent;
            this.c_pozycja.Enabled = false;
            this.c_pozycja.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.c_pozycja.KolorZaznaczenia = Color.Gainsboro;
            this.c_pozycja.Location = new Point(66, 16);
            this.c_pozycja.MaskujTekst = false;
            this.c_pozycja.MaxLinii = 10;
            this.c_pozycja.Multiline = false;
            this.c_pozycja.Name = "c_pozycja";
            this.c_pozycja.Opaque = true;
            this.c_pozycja.Podswietlona = false;
            this.c_pozycja.RysujOdbicie = false;
            this.c_pozycja.Size = new Size(112, 14);
            this.c_pozycja.TabIndex = 8;
            this.c_pozycja.TekstKolor = Color.Black;
            this.c_pozycja.TekstZaznaczonyKolor = Color.White;
            this.c_pozycja.Text = "22222 / 22222";
            this.c_pozycja.Visible = false;
            this.c_pozycja.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.c_pozycja.Zaznaczona = false;
            this.c_pozycja.ZnakMaski = '•';
            // 
            // forestLabel3
            // 
            this.forestLabel3.BackColor = Color.Transparent;
            this.forestLabel3.Enabled = false;
            this.forestLabel3.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.forestLabel3.KolorZaznaczenia = Color.Gainsboro;
            this.forestLabel3.Location = new Point(10, 16);
            this.forestLabel3.MaskujTekst = false;
            this.forestLabel3.MaxLinii = 10;
            this.forestLabel3.Multiline = false;
            this.forestLabel3.Name = "forestLabel3";
            this.forestLabel3.Opaque = true;
            this.forestLabel3.Podswietlona = false;
            this.forestLabel3.RysujOdbicie = false;
            this.forestLabel3.Size = new Size(63, 14);
            this.forestLabel3.TabIndex = 7;
            this.forestLabel3.TekstKolor = Color.Black;
            this.forestLabel3.TekstZaznaczonyKolor = Color.White;
            this.forestLabel3.Text = "Wiersz:";
            this.forestLabel3.Visible = false;
            this.forestLabel3.WyrownanieTekstu = ForestLabel.WyrownanieTekstuEnum.Lewo;
            this.forestLabel3.Zaznaczona = false;
            this.forestLabel3.ZnakMaski = '•';
            // 
            // c_nastepnaStrona
            // 
            this.c_nastepnaStrona.Aktywny = true;
            this.c_nastepnaStrona.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.c_nastepnaStrona.BackColor = Color.Transparent;
            this.c_nastepnaStrona.Caption = "Przycisk -  ";
            this.c_nastepnaStrona.CausesValidation = false;
            this.c_nastepnaStrona.Cien = 1;
            this.c_nastepnaStrona.CienKolor1 = Color.Black;
            this.c_nastepnaStrona.CienKolor2 = Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.c_nastepnaStrona.Font = new Font("Tahoma", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.c_nastepnaStrona.KatRysowania = 270;
            this.c_nastepnaStrona.KliknietyKolorFont = Color.White;
            this.c_nastepnaStrona.KliknietyKolorTla1 = Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(141)))), ((int)(((byte)(141)))));
            this.c_nastepnaStrona.KliknietyKolorTla2 = Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(141)))), ((int)(((byte)(141)))));
            this.c_nastepnaStrona.KolorFont = Color.Black;
            this.c_nastepnaStrona.KolorRamki = Color.Black;
            this.c_nastepnaStrona.KolorSkrotu = Color.White;
            this.c_nastepnaStrona.KolorTla1 = Color.White;
            this.c_nastepnaStrona.KolorTla2 = Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(213)))), ((int)(((byte)(213)))));
            this.c_nastepnaStrona.KorektaPolozeniaTekstu = new Point(-1, -1);
            this.c_nastepnaStrona.Location = new Point(415, 6);
            this.c_nastepnaStrona.Margin = new Padding(0);
            this.c_nastepnaStrona.Multiline = false;
            this.c_nastepnaStrona.Name = "c_nastepnaStrona";
            this.c_nastepnaStrona.OrientacjaGradientu = ForestPanel.OrientacjaGradientuEnum.Pionowy;
            this.c_nastepnaStrona.PokazujPrzyciskZwiekszony = false;
            this.c_nastepnaStrona.PosiadaFocus = true;
            this.c_nastepnaStrona.PowiekszajFontPoKliknieciu = true;
            this.c_nastepnaStrona.PowiekszajPrzyciskPoKliknieciu = false;
            this.c_nastepnaStrona.RamkaGrubosc = 0;
            this.c_nastepnaStrona.RozmiarZdjecia = new Size(19, 11);
            this.c_nastepnaStrona.Size = new Size(90, 47);
            this.c_nastepnaStrona.SkalujZdjecie = true;
            this.c_nastepnaStrona.Skrot = "";
            this.c_nastepnaStrona.StanPrzycisku = ForestButton.StanPrzyciskuEnum.Zwykly;
            this.c_nastepnaStrona.TabIndex = 6;
            this.c_nastepnaStrona.TabStop = false;
            this.c_nastepnaStrona.Text = " ";
            this.c_nastepnaStrona.WymuszajOdswiezanie = true;
            this.c_nastepnaStrona.WyswietlajTylkoZdjecieZamiastTekstu = false;
            this.c_nastepnaStrona.Zainicjowana = false;
            this.c_nastepnaStrona.ZaznaczonyKolorFont = Color.Black;
            this.c_nastepnaStrona.ZaznaczonyKolorTla1 = Color.FromArgb(((int)(((byte)(198)))), ((int)(((byte)(198)))), ((int)(((byte)(198)))));
            this.c_nastepnaStrona.ZaznaczonyKolorTla2 = Color.FromArgb(((int)(((byte)(162)))), ((int)(((byte)(162)))), ((int)(((byte)(162)))));
            this.c_nastepnaStrona.Zdjecie = Resources.ForestListaStrzalkaWDol;
            this.c_nastepnaStrona.Click += new EventHandler(this.c_nastepnaStrona_Click_1);
            this.c_nastepnaStrona.MouseDown += new MouseEventHandler(this.c_nastepnaStrona_MouseDown);
            // 
            // ForestListaDotyk
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.White;
            this.Controls.Add(this.forestPanel1);
            this.DoubleBuffered = true;
            this.Name = "ForestListaDotyk";
            this.Size = new Size(511, 527);
            this.forestPanel1.ResumeLayout(false);
            this.c_widokiInfo.ResumeLayout(false);
            this.c_panelScrolla.ResumeLayout(false);
            this.c_panelDolny.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Zdarzenie używane przy najechaniu myszką.
        /// </summary>
        /// <param name="wiersz">Obiekt wiersza.<see cref="ForestWierszListy"/></param>
        public delegate void NajechanoMyszaDelegat(ForestWierszListy wiersz);

        /// <summary>
        /// Zdarzenie używane przy oddawaniu focusa.
        /// </summary>
        public delegate void OddajFocusDelegat();

        /// <summary>
        /// Zdarzenie wywoaływane podczas przytrzymywania myszką.
        /// </summary>
        /// <param name="wiersz">Obiekt wiersza.<see cref="ForestWierszListy"/></param>
        /// <param name="e">Argumenty zdarzenia <see cref="MouseEventArgs"/></param>  
        public delegate void PrzytrzymanoKlawiszMyszyDelegat(ForestWierszListy wiersz, MouseEventArgs e);

        /// <summary>
        /// Zdarzenie wywoaływane podczas puszczania myszką.
        /// </summary>
        /// <param name="wiersz">Obiekt wiersza.<see cref="ForestWierszListy"/></param>
        /// <param name="e">Argumenty zdarzenia <see cref="MouseEventArgs"/></param>  
        public delegate void PuszczonoKlawiszMyszyDelegat(ForestWierszListy wiersz, MouseEventArgs e);

        /// <summary>
        /// Zdarzenie wywoaływane podczas zaznaczania wiersza.
        /// </summary>
        /// <param name="wiersz">Obiekt wiersza.<see cref="ForestWierszListy"/></param>
        public delegate void ZaznaczonoWierszDelegat(ForestWierszListy wiersz);

        /// <summary>
        /// Zdarzenie wywoaływane podczas wybrania wiersza.
        /// </summary>
        /// <param name="wiersz">Obiekt wiersza.<see cref="ForestWierszListy"/></param>
        public delegate void WybranoWierszDelegat(ForestWierszListy wiersz);

        /// <summary>
        /// Zdarzenie wywoaływane podczas wyjścia myszką z kontrolki.
        /// </summary>
        /// <param name="wiersz">Obiekt wiersza.<see cref="ForestWierszListy"/></param>
        public delegate void WyjechanoMyszaDelegat(ForestWierszListy wiersz);

        /// <summary>
        /// Signature of ZmianaIlosciWierszy, raised after objects are added or removed.
        /// </summary>
        public delegate void ZmianaIlosciWierszyDelegat();

        /// <summary>
        /// Signature of ZmienionoDaneWiersza, forwarded from a row whose data changed.
        /// </summary>
        public delegate void ZmienionoDaneWierszaDelegat(ForestWierszListy wiersz);
    }
}
