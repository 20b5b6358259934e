/*
 * A scrollable, paged list control that shows a filtered subset of identifiable objects through a
 * fixed pool of reusable row controls. m_wszystkieObiekty holds every added object and
 * m_filtrowaneObiekty the shown subset. Scrolling never moves rows; F_scroll hands each row in
 * order the next filtered object, or null past the end. The row type must be set through
 * F_ustawKlaseWiersza before rows exist, because the pool is sized from a sample row's height and
 * nothing is built while that height is zero. Selection lives in m_biezacyWiersz;
 * F_obliczPozycjeIStrone mirrors it into the bottom panel labels and the scroll thumb.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Forest.Common;
using MiviNor.Properties;
using Forest.Obiekty;

namespace MiviNor
{
    public partial class ForestLista : UserControl
    {

        #region zmienne protected
        /// <summary>
        /// The objects currently shown, in the order they were kept from m_wszystkieObiekty or
        /// added; every index used for scrolling, paging and the position label refers to this
        /// list.
        /// </summary>
        protected List<IIdentyfikowalny> m_filtrowaneObiekty = new List<IIdentyfikowalny>();
        /// <summary>
        /// Every object added to the control; F_filtruj selects from it and OnResize re-adds all of
        /// it when rebuilding the rows.
        /// </summary>
        protected List<IIdentyfikowalny> m_wszystkieObiekty = new List<IIdentyfikowalny>();
        /// <summary>
        /// The row pool, also held as children of c_wiersze; its count is how many rows fit in the
        /// panel, and rows past the end of the filtered list hold a null object.
        /// </summary>
        protected List<ForestWierszListy> m_wiersze = new List<ForestWierszListy>();
        /// <summary>
        /// Instantiated by Activator.CreateInstance, so it must be a ForestWierszListy type with a
        /// public parameterless constructor.
        /// </summary>
        protected Type m_typWiersza;
        /// <summary>
        /// Height of the last row created; zero until a row type is set, and while zero neither
        /// F_inicjujKontrolki nor OnResize builds any rows.
        /// </summary>
        private int m_wysokoscWiersza;
        /// <summary>
        /// Width of the last row created, used by F_zmodyfikujWysokoscWierszy as the base width
        /// that is stretched to the panel.
        /// </summary>
        private int m_szerokoscWiersza;

        /// <summary>
        /// The selected row slot; because rows are reused, the object it shows changes whenever
        /// F_scroll reassigns rows.
        /// </summary>
        protected ForestWierszListy m_biezacyWiersz;


        /// <summary>
        /// When true, the bottom panel is hidden whenever all filtered objects fit into the rows at
        /// once.
        /// </summary>
        protected bool m_ukrywajDolnyPanel = true;

        #endregion

        #region zmienne prywatne
        //o ile pikseli powiększany jest wiersz po przytrzymaniu klawisza myszy
        int m_stopienZwiekszeniaPrzycisku = 20;

        /// <summary>
        /// When true the page label shows the manual Strona counter instead of a page computed from
        /// the selected object.
        /// </summary>
        bool ignorujPozycje = false;
        /// <summary>
        /// Start index last passed to F_scroll, recorded before clamping.
        /// </summary>
        int m_ostatniIndeks = -1;
        /// <summary>
        /// When true the rows take the full height of forestPanel1 and the bottom panel space is
        /// given to them.
        /// </summary>
        bool m_nigdyNieWyswietlajDolnegoPanela;

        /// <summary>
        /// Picture box that shows an enlarged snapshot of the row held under the mouse.
        /// </summary>
        ForestPictureBox m_wierszZwiekszony;

        /// <summary>
        /// Parent of the snapshotted row, recorded by F_pokazPowiekszonyWiersz and used by
        /// F_ukryjPowiekszonyWiersz to remove the snapshot.
        /// </summary>
        Control m_rodzic;

        bool m_pokazujPowiekszonyWiersz;

        //ostatni zaznaczony wiersz przed wciśnięciem backspace
        int m_nrOstatnioZaznaczonegoWiersza = -1;

        bool m_podswietlony = false;
        /// <summary>
        /// Raised at the start of every wiersz_ZaznaczonoWiersz call, before the selection changes.
        /// </summary>
        public event OddajFocusDelegat OddajFocus;

        bool m_pokazujScrolla = false;
        /// <summary>
        /// Filtered object count stored at the end of each F_filtruj that rebuilds the list.
        /// </summary>
        int m_iloscWylitrowanychObiektow;
        /// <summary>
        /// Page counter used only in IgnorujPozycje mode; F_ignorujPozycje starts it at 1 and the
        /// page methods step it.
        /// </summary>
        int strona = 0;
        /// <summary>
        /// When true, choosing a row with no object still raises WybranoWiersz.
        /// </summary>
        bool m_wierszeNieaktywneWywolujaZdarzenia;
        /// <summary>
        /// When true F_filtruj finds ids by binary search, so the id list it receives must be in
        /// ascending order.
        /// </summary>
        bool m_danePosortowane;
        /// <summary>
        /// Rows created while this is false are dimmed as soon as they are built.
        /// </summary>
        bool m_listaZapalona;
        Color m_kolorZapalony1 = Color.White;
        public Color m_kolorWygaszony1 = Color.White;
        public Color m_kolorWygaszony2 = Color.White;

        Color m_kolorDolnegoPanelu1 = Color.FromArgb(243, 243, 243);
        Color m_kolorDolnegoPanelu2 = Color.FromArgb(243, 243, 243);

        /// <summary>
        /// True while the scroll thumb is dragged; F_ustawScrolla then leaves the thumb where the
        /// mouse puts it.
        /// </summary>
        bool m_myszkaWcisnieta;
        /// <summary>
        /// Y offset within the thumb where the drag started.
        /// </summary>
        int m_y;
        /// <summary>
        /// Filtered index computed from the thumb position during a drag and applied when the mouse
        /// is released.
        /// </summary>
        int m_ktory;

        bool m_umozliwiajGest;

        bool m_gestPokazujStrzalke = true;

        /// <summary>
        /// Gesture overlay created by GestWlaczony and attached to the top-level ancestor.
        /// </summary>
        ForestGestListy m_gestListy;
        #endregion

        #region zdarzenia
        public delegate void OddajFocusDelegat();
        /// <summary>
        /// Raised with the selected row, or with null when the selection is cleared.
        /// </summary>
        public event ZaznaczonoWierszDelegat ZaznaczonoWiersz;
        public delegate void ZaznaczonoWierszDelegat(ForestWierszListy wiersz);
        /// <summary>
        /// Raised when a row with an object is chosen, or when Enter is released with a row
        /// selected.
        /// </summary>
        public event WybranoWierszDelegat WybranoWiersz;
        public delegate void WybranoWierszDelegat(ForestWierszListy wiersz);
        /// <summary>
        /// Raised after objects are added or removed through the add and remove methods.
        /// </summary>
        public event ZmianaIlosciWierszyDelegat ZmianaIlosciWierszy;
        public delegate void ZmianaIlosciWierszyDelegat();
        public event ZmienionoDaneWierszaDelegat ZmienionoDaneWiersza;
        public delegate void ZmienionoDaneWierszaDelegat(ForestWierszListy wiersz);
        public event PrzytrzymanoKlawiszMyszyDelegat PrzytrzymanoKlawiszMyszy;
        public delegate void PrzytrzymanoKlawiszMyszyDelegat(ForestWierszListy wiersz, MouseEventArgs e);
        public event PuszczonoKlawiszMyszyDelegat PuszczonoKlawiszMyszy;
        public delegate void PuszczonoKlawiszMyszyDelegat(ForestWierszListy wiersz, MouseEventArgs e);
        public event NajechanoMyszaDelegat NajechanoMysza;
        public delegate void NajechanoMyszaDelegat(ForestWierszListy wiersz);
        public event WyjechanoMyszaDelegat WyjechanoMysza;
        public delegate void WyjechanoMyszaDelegat(ForestWierszListy wiersz);
        #endregion

        #region konstruktor
        /// <summary>
        /// Builds the designer controls, then computes the labels with no rows yet, which gives "0
        /// / 0", and starts with the scroll panel and bottom panel hidden.
        /// </summary>
        public ForestLista()
        {
            InitializeComponent();
            IgnorujPozycje = false;
            DoubleBuffered = true;
            F_obliczPozycjeIStrone();
            c_pozycja.Height = Height;
            c_panelDolny.Visible = false;
            // Setting this to false also widens c_wiersze to the full width of forestPanel1.
            PokazujScrolla = false;
        }
        #endregion

        /// <summary>
        /// Returns the live row pool, not a copy.
        /// </summary>
        public List<ForestWierszListy> Wiersze
        {
            get { return m_wiersze; }
        }


        #region gettery settery
        public int WysokoscWiersza { get => m_wysokoscWiersza; }

        public bool UkrywajDolnyPanel { get => m_ukrywajDolnyPanel; set => m_ukrywajDolnyPanel = value; }

        #endregion

        #region tormetody
        /// <summary>
        /// Keeps the row panel's background in step with the control's.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            c_wiersze.BackColor = BackColor;



        }

        /// <summary>
        /// WS_EX_COMPOSITED makes Windows paint this window and its children bottom-up into one
        /// buffer, which cuts flicker when many rows repaint together.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                cp.ExStyle |= 0x02000000; // Turn on WS_EX_COMPOSITED
                return cp;
            }
        }

        #endregion

        private bool IgnorujPozycje
        {
            get { return ignorujPozycje; }
            set { ignorujPozycje = value; }
        }

        /// <summary>
        /// Switches to page-counter mode: the page label shows Strona starting at 1, and the row
        /// position label with its caption is hidden.
        /// </summary>
        public void F_ignorujPozycje()
        {
            Strona = 1;
            F_wylaczSelekcje();
            IgnorujPozycje = true;
        }

        private void F_wylaczSelekcje()
        {
            c_pozycja.Visible = false;
            forestLabel3.Visible = false;
        }

        #region metody publiczne

        /// <summary>
        /// Creates one row of the configured type and records its size as the template size for the
        /// pool; virtual so derived lists can build rows differently.
        /// </summary>
        protected virtual ForestWierszListy F_utworzWiersz()
        {
            ForestWierszListy wiersz =(ForestWierszListy)Activator.CreateInstance(m_typWiersza);
            m_wysokoscWiersza = wiersz.Height;
            m_szerokoscWiersza = wiersz.Width;
            return wiersz;
        }


        /// <summary>
        /// The sample row created here is only measured and never added to the panel;
        /// OnResize(null) then builds the pool for the current size without raising the Resize
        /// event.
        /// </summary>
        public void F_ustawKlaseWiersza(Type typWiersz)
        {
            m_typWiersza = typWiersz;
            F_utworzWiersz();
            OnResize(null);
        }

        /// <summary>
        /// ustawia zaznaczony wiersz na pierwszą wyświetlaną pozycję
        /// </summary>
        public void F_podpowiedzPierwszyObiekt()
        {
            // Scrolls to the top before selecting the first object so that it lands in the top
            // row.
            if (m_filtrowaneObiekty.Count > 0)
            {
                F_scroll(0);
                F_podpowiedzObiekt(m_filtrowaneObiekty[0]);
            }

        }


        /// <summary>
        /// Indexes past the end are clamped to the last object, so with 5 objects an index of 9
        /// selects index 4; an empty list does nothing.
        /// </summary>
        public void F_podpowiedzObiekt(int index)
        {
            if (m_filtrowaneObiekty.Count > 0)
            {
                if (index >= m_filtrowaneObiekty.Count)
                {
                    index = m_filtrowaneObiekty.Count - 1;
                }
                F_podpowiedzObiekt(m_filtrowaneObiekty[index], false);
            }
           
        }

        /// <summary>
        ///  ustawia zaznaczony wiersz na ostatnią wyświetlaną pozycję
        /// </summary>
        public void F_podpowiedzOstatniObiekt()
        {
            // Index 0 is passed for an empty list, and F_podpowiedzObiekt(int) ignores that case.
            int index = 0;
            if (m_filtrowaneObiekty.Count > 0)
            {
                index = m_filtrowaneObiekty.Count - 1;
            }

            F_podpowiedzObiekt(index);
        }

        /// <summary>
        /// Selects the object without raising WybranoWiersz, inside suspended layout.
        /// </summary>
        public void F_podpowiedzObiekt(IIdentyfikowalny obiekt)
        {
            this.SuspendLayout();
            F_podpowiedzObiekt(obiekt, false);
            // When the selected row is not the top one, every row is deactivated and the current
            // one reactivated, so exactly one row is drawn as active.
            if (m_biezacyWiersz != null && m_wiersze.IndexOf(m_biezacyWiersz) > 0)
            {
                foreach (ForestWierszListy wier in m_wiersze)
                {
                    wier.DezaktywujWiersz();
                }
                m_biezacyWiersz.AktywujWiersz();
            }
            this.ResumeLayout();
        }

        public bool NigdyNieWyswietlajDolnegoPanela
        {
            get { return m_nigdyNieWyswietlajDolnegoPanela; }
            set { m_nigdyNieWyswietlajDolnegoPanela = value; }
        }


        /// <summary>
        /// Moves the selection to the given object and raises ZaznaczonoWiersz; an object not in
        /// the filtered list, null included, clears the selection instead.
        /// </summary>
        public void F_podpowiedzObiekt(IIdentyfikowalny obiekt, bool wybierzWiersz)
        {
            if (m_filtrowaneObiekty.Contains(obiekt))
            {
                


                if (m_biezacyWiersz != null)
                {
                    m_biezacyWiersz.DezaktywujWiersz();
                }
                int pozycjaPodczanegoWiersza = m_filtrowaneObiekty.IndexOf(obiekt);
                // Quietly selects the top row first so the moves below start from row 0.
                wiersz_ZaznaczonoWiersz(m_wiersze[0], false, false);
                // The last object is placed on the bottom row of the last full page: with 25
                // objects and 10 rows the start index is 15.
                if (obiekt == m_filtrowaneObiekty[m_filtrowaneObiekty.Count-1])
                {
                    int nowyIndexStart = m_filtrowaneObiekty.Count - m_wiersze.Count;
                    if (nowyIndexStart < 0)
                    {
                        nowyIndexStart = 0;
                    }
                    F_scroll(nowyIndexStart, false);
                    wiersz_ZaznaczonoWiersz(m_wiersze[m_wiersze.Count - 1], true, false);
                }
                else
                {
                    this.SuspendLayout();
                    // Otherwise the upward path runs from row 0, which pages back, and the loop
                    // then moves the selection down one row per index before the object, scrolling
                    // once the bottom row is reached.
                    F_zmienWiersz(m_wiersze.Count - 1, 0,false, false);
                    for (int i = 0; i < m_filtrowaneObiekty.IndexOf(obiekt); i++)
                    {
                        F_zmienWiersz(i, i+1, false, false);
                    }
                    this.ResumeLayout();

                   

                }
                m_nrOstatnioZaznaczonegoWiersza = -1;
                if (ZaznaczonoWiersz != null)
                {
                    // The event gets the row slot at the object's list index, clamped to the
                    // bottom slot: index 2 with 10 rows gives row 2, index 25 gives row 9.
                    if (pozycjaPodczanegoWiersza >= m_wiersze.Count)
                    {
                        pozycjaPodczanegoWiersza = m_wiersze.Count - 1;
                    }
                    ZaznaczonoWiersz(m_wiersze[pozycjaPodczanegoWiersza]);
                }
                m_biezacyWiersz.AktywujWiersz();
            }
            else
            {
                // Remembers which row slot was selected so that the next navigation key can
                // restore it through F_pokazOstatnioZapamietanyWiersz.
                if (m_nrOstatnioZaznaczonegoWiersza == -1 || m_biezacyWiersz != null)
                {
                    m_nrOstatnioZaznaczonegoWiersza = m_wiersze.IndexOf(m_biezacyWiersz);
                }
                wiersz_ZaznaczonoWiersz(null, true);
                m_biezacyWiersz = null;
            }
            F_obliczPozycjeIStrone();
            
        }
        #endregion

        /// <summary>
        /// Adds rows until the panel is full, then rescrolls to the top, clears the selection and
        /// sizes rows and the bottom panel for the object count.
        /// </summary>
        private void F_inicjujKontrolki()
        {


            if (m_wysokoscWiersza == 0)
            {
                return;
            }
            
            SuspendLayout();
            if (m_wiersze == null)
            {
                m_wiersze = new List<ForestWierszListy>();
           
            }

            int wysokosc = c_wiersze.Size.Height;
            int kolumny = 1;
            // With a 404-pixel panel and 40-pixel rows, 10 rows fit; the existing count is
            // subtracted so only the missing rows are created.
            int ileWierszyMoze = ((wysokosc/ m_wysokoscWiersza)*kolumny) - m_wiersze.Count;


            // A shrunken panel gives a negative count and nothing is removed here; OnResize clears
            // the pool before rebuilding, so it starts from zero.
            if (ileWierszyMoze < 0)
            {
                ResumeLayout();
                return;
            }
            for (int i = 0; i < ileWierszyMoze; i++)
            {
               
                ForestWierszListy wiersz = F_utworzWiersz();
                // Each new row's events are routed into this control, which forwards them to its
                // own subscribers.
                wiersz.ZaznaczonoWiersz += new ForestWierszListy.ZaznaczonoWierszDelegat(wiersz_ZaznaczonoWiersz);
                wiersz.WybranoWiersz += new ForestWierszListy.WybranoWierszDelegat(wiersz_WybranoWiersz);
                wiersz.ZmienionoDaneWiersza += new ForestWierszListy.ZmienionoDaneWierszaDelegat(wiersz_ZmienionoDaneWiersza);
                wiersz.PrzytrzymanoKlawiszMyszy += new ForestWierszListy.PrzytrzymanoKlawiszMyszyDelegat(wiersz_PrzytrzymanoKlawiszMyszy);
                wiersz.PuszczonoKlawiszMyszy += new ForestWierszListy.PuszczonoKlawiszMyszyDelegat(wiersz_PuszczonoKlawiszMyszy);
                wiersz.WyjechanoMysza += new ForestWierszListy.WyjechanoMyszaDelegat(wiersz_WyjechanoMysza);
                wiersz.NajechanoMysza += new ForestWierszListy.NajechanoMyszaDelegat(wiersz_NajechanoMysza);
                m_wiersze.Add(wiersz);
                c_wiersze.Controls.Add(wiersz);

            }
            foreach (ForestWierszListy item in m_wiersze)
            {
                if (!m_listaZapalona)
                {
                    item.F_wygasWiersz();
                }
            }
            // Shows the first objects and raises ZaznaczonoWiersz with null, so every rebuild ends
            // with no selection.
            if (m_filtrowaneObiekty != null)
            {
                F_scroll(0);
                wiersz_ZaznaczonoWiersz(null, true);
            }

            // The rows are stretched over the whole of forestPanel1, ignoring the bottom panel.
            if (m_nigdyNieWyswietlajDolnegoPanela)
            {
                c_wiersze.Height = forestPanel1.Height;
                F_zmodyfikujWysokoscWierszy();
            }
            else if (m_filtrowaneObiekty.Count <= m_wiersze.Count)
            {

                if (c_pozycja.Height != this.Height - c_panelDolny.Height)
                {
                    c_pozycja.Height = this.Height - c_panelDolny.Height;
                }
                if (!c_panelDolny.Visible)
                {
                    
                    c_panelDolny.Visible = true;
                }




                    F_zmodyfikujWysokoscWierszy();
                if (m_ukrywajDolnyPanel)
                {
                    c_panelDolny.Visible = false;
                }

            }
            else
            {
                if (c_pozycja.Height != this.Height - c_panelDolny.Height)
                {
                 
                    c_pozycja.Height = this.Height - c_panelDolny.Height;
                }
                c_panelDolny.Visible = true;
                F_zmodyfikujWysokoscWierszy();
                c_panelDolny.Visible = true;
            }

            ResumeLayout();
        }

        /// <summary>
        /// Forwards the row's mouse-leave to subscribers.
        /// </summary>
        private void wiersz_WyjechanoMysza(ForestWierszListy wiersz)
        {
          

            if (WyjechanoMysza != null)
            {
                WyjechanoMysza(wiersz);
            }
        }

        /// <summary>
        /// Forwards the row's mouse-enter to subscribers.
        /// </summary>
        private void wiersz_NajechanoMysza(ForestWierszListy wiersz)
        {
    

            
            if (NajechanoMysza != null)
            {
                NajechanoMysza(wiersz);
               
            }
        }

        /// <summary>
        /// Ends any gesture and hides the enlarged snapshot before forwarding the release.
        /// </summary>
        private void wiersz_PuszczonoKlawiszMyszy(ForestWierszListy wiersz, MouseEventArgs e)
        {
            if (m_umozliwiajGest)
            {
                m_gestListy.Wlaczony = false;
            }
            if (m_pokazujPowiekszonyWiersz)
            {
                F_ukryjPowiekszonyWiersz();
            }
         
            if (PuszczonoKlawiszMyszy != null)
            {
                PuszczonoKlawiszMyszy(wiersz, e);
            }
        }

        /// <summary>
        /// pokazuje powiększony wiersz, wiersz po przytrzymaniu klawisza myszy jest powiększony o 20 pikseli
        /// </summary>
        public bool PokazujPowiekszonyWiersz
        {
            get { return m_pokazujPowiekszonyWiersz; }
            // Each true assignment creates a fresh picture box for the snapshot.
            set { m_pokazujPowiekszonyWiersz = value;
                if (value)
                {
                    m_wierszZwiekszony = new ForestPictureBox();
                    m_wierszZwiekszony.Skaluj = true;
                }

            }
        }

        /// <summary>
        /// Removes the snapshot only while it is visible, so repeated calls do nothing.
        /// </summary>
        private void F_ukryjPowiekszonyWiersz()
        {
            if (m_wierszZwiekszony != null)
            {
                if (m_wierszZwiekszony.Visible)
                {
                    m_rodzic.Controls.Remove(m_wierszZwiekszony);
                    m_wierszZwiekszony.Visible = false;
                }
            }
        }

        /// <summary>
        /// Draws the row into a bitmap and shows it in a picture box on the top-level ancestor,
        /// enlarged by m_stopienZwiekszeniaPrzycisku and centred over the row.
        /// </summary>
        private void F_pokazPowiekszonyWiersz(ForestWierszListy wiersz)
        {
            if (wiersz == null)
            {
                return;
            }

            if (m_wierszZwiekszony == null)
            {
                m_wierszZwiekszony = new ForestPictureBox();
            }
            m_wierszZwiekszony.Skaluj = true;
            Bitmap image = new Bitmap(wiersz.Width, wiersz.Height);
            wiersz.DrawToBitmap(image, wiersz.ClientRectangle);
            Control rodzic = wiersz;
            m_rodzic = rodzic.Parent;
            Point lokalizacja = new Point(0, 0);
            // Sums each ancestor's Location up to the top-level control to get the row's position
            // there: a row at (0,120) in panels at (0,0) inside a list at (10,50) ends at
            // (10,170).
            while (rodzic.Parent != null)
            {
                lokalizacja.X += rodzic.Location.X;
                lokalizacja.Y += rodzic.Location.Y;
                rodzic = rodzic.Parent;
            }
            // Shifts the snapshot up and left by half the enlargement, so with 20 pixels a row at
            // (10,170) is shown at (0,160) and grows evenly on every side.
            lokalizacja = new Point(lokalizacja.X - m_stopienZwiekszeniaPrzycisku / 2, lokalizacja.Y - m_stopienZwiekszeniaPrzycisku / 2);

            rodzic.Controls.Add(m_wierszZwiekszony);
            m_wierszZwiekszony.Size = new Size(wiersz.Width + m_stopienZwiekszeniaPrzycisku, wiersz.Height + m_stopienZwiekszeniaPrzycisku);
            m_wierszZwiekszony.Location = lokalizacja;
            m_wierszZwiekszony.Zdjecie = image;
            m_wierszZwiekszony.Visible = true;
            // Brought to the front so the snapshot overlays every sibling on the top-level
            // control.
            m_wierszZwiekszony.BringToFront();


        }

      
        /// <summary>
        /// A press makes the row current without raising ZaznaczonoWiersz, turns on the gesture and
        /// shows the enlarged row.
        /// </summary>
        private void wiersz_PrzytrzymanoKlawiszMyszy(ForestWierszListy wiersz,MouseEventArgs e)
        {
            m_biezacyWiersz = wiersz;

            if (m_umozliwiajGest)
            {
                m_gestListy.Wlaczony = true;
            }


            if (m_pokazujPowiekszonyWiersz)
            {
                F_pokazPowiekszonyWiersz(wiersz);
            }
            if (PrzytrzymanoKlawiszMyszy != null)
            {
                PrzytrzymanoKlawiszMyszy(wiersz,e);
            }

        }

        /// <summary>
        /// Forwards the row's data change to subscribers.
        /// </summary>
        private void wiersz_ZmienionoDaneWiersza(ForestWierszListy wiersz)
        {
            if (ZmienionoDaneWiersza != null)
            {
                ZmienionoDaneWiersza(wiersz);
            }

        }

        /// <summary>
        /// modyfikuje wysokość wierszy, tak by wykorzystać całą dostępną przestrzeń na liście, kiedy jest włączony dolny panel ze stroną i pozycją
        /// </summary>
        private void F_zmodyfikujWysokoscWierszy()
        {
            int kolumny = 1;
            int wysokosc, szerokosc,iterator;
            szerokosc = c_wiersze.Size.Width;
            wysokosc = c_wiersze.Size.Height;
            // With one column each row becomes the template width plus the remaining space, which
            // is the full panel width.
            szerokosc = (szerokosc - kolumny * m_szerokoscWiersza);
            szerokosc /= kolumny;
            foreach (Control item in c_wiersze.Wiersze)
            {
                item.Width = m_szerokoscWiersza + szerokosc;
            }
            Control.ControlCollection wiersze = c_wiersze.Wiersze;
            wysokosc = 0;
            foreach (Control forestWierszListy in wiersze)
            {
                wysokosc += forestWierszListy.Height;
            }
            wysokosc /= kolumny;
            // Spreads the leftover height one pixel at a time over the rows in turn: 10 rows of 40
            // in a 404-pixel panel leave 4, so the first four rows become 41 high.
            iterator = c_wiersze.Height - wysokosc;
            iterator *= kolumny;
            // Without rows the leftover could never reach zero, so the loop is skipped.
            if (wiersze.Count > 0)
            {
                while (iterator > 0)
                {
                    foreach (Control forestWierszListy in wiersze)
                    {
                        forestWierszListy.Height++;
                        iterator--;
                        if (iterator == 0)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// sprawdza czy bieżący wyswietlonany wiersz jest pierwszy, lub ewentualnie ostatni z wyswietlanych
        /// </summary>
        /// <returns>true-jest pierwszy/ostatni false-inaczej</returns>
        public bool F_czyZaznaczonyPierwszyLubOstatniWiersz()
        {

            // Compares the selected object by reference with the first and last filtered objects;
            // no selection or an empty row gives false.
            if (m_biezacyWiersz != null  && m_biezacyWiersz.ZwrocObiekt() != null)
            {
                if (m_filtrowaneObiekty != null && m_filtrowaneObiekty.Count > 0)
                {

                    if (m_filtrowaneObiekty[0] == m_biezacyWiersz.ZwrocObiekt() || m_filtrowaneObiekty[m_filtrowaneObiekty.Count-1] == m_biezacyWiersz.ZwrocObiekt())
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// ustawia podświetlony stan kontrolki, ta operacja powoduje przerysowanie listy
        /// </summary>
        public virtual bool Podswietlony
        {
            get
            {
                return m_podswietlony;
            }
            set
            {
                // Pushes the highlighted state to every row currently in the pool.
                m_podswietlony = value;
                if (m_wiersze != null)
                {
                    foreach (ForestWierszListy item in m_wiersze)
                    {
                        item.F_ustawPodswietlenie(m_podswietlony);
                    }
                }
            }
        }

        #region obsluga klawiatury
        /// <summary>
        /// funkcja służy do szybkiego wyszukania obiektu kontrolce 
        /// </summary>
        /// <param name="znak">wpisany znak zwykły</param> 
        public void F_obsluzZnakZwykly(char znak)
        {
            // Typed characters go to the selected row; nothing happens without one.
            if (m_biezacyWiersz != null)
            {
                m_biezacyWiersz.F_obsluzZnakZwykly(znak);
            }
        }

        
        public List<IIdentyfikowalny> F_zwrocFiltrowaneObiekty()
        {
            // Returns the list itself, so changes made by the caller change what the control
            // shows.
            return m_filtrowaneObiekty;
        }

        /// <summary>
        /// służy do odostania odpowiedniego reagowania na wciśnięcie k onkretnego odpowiedniego zdarzenia 
        /// </summary>
        /// <param name="klawisz">wciśnięty klawisz</param>
        public void F_obsluzZnakSpecjalnyUp(Keys klawisz)
        {
            // Enter raises WybranoWiersz for the selected row even when it holds no object, unlike
            // a choice made on the row itself.
            if (klawisz == Keys.Return)
            {//jeżeli enter
                if (m_biezacyWiersz != null)
                {
                    if (WybranoWiersz != null)
                    {
                        WybranoWiersz(m_biezacyWiersz);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the key was handled, so the caller can stop further processing;
        /// unknown keys give false.
        /// </summary>
        public bool F_obsluzZnakSpecjalnyDown(Keys klawisz)
        {
            switch (klawisz)
            {
                case Keys.Up:
                    // A remembered row from a cleared selection is restored first and the key
                    // stops there.
                    if (F_pokazOstatnioZapamietanyWiersz())
                    {
                        return true;
                    }
                    if (m_biezacyWiersz != null)
                    {
                        IIdentyfikowalny aktualny = m_biezacyWiersz.ZwrocObiekt();
                        if (aktualny != null)
                        {
                            int indeks = m_filtrowaneObiekty.IndexOf(aktualny);
                            F_zmienWiersz(indeks, indeks - 1);
                        }
                    }
                    return true;
                case Keys.Tab:
                    // Tab moves like Down, or like Up while shift is held according to Kontekst.
                    if (Kontekst.WcisnietyShift)
                    {
                        return F_obsluzZnakSpecjalnyDown(Keys.Up);
                    }

                    return F_obsluzZnakSpecjalnyDown(Keys.Down);
                case Keys.Down:
                    if (F_pokazOstatnioZapamietanyWiersz())
                    {
                        return true;
                    }
                    if (m_biezacyWiersz != null)
                    {
                        IIdentyfikowalny aktualny = m_biezacyWiersz.ZwrocObiekt();
                        if (aktualny != null)
                        {
                            int indeks = m_filtrowaneObiekty.IndexOf(aktualny);
                            F_zmienWiersz(indeks, indeks + 1);
                        }
                    }
                    return true;
                case Keys.Next://page down
                    F_nastepnaStrona();
                    return true;
                case Keys.Prior://page up
                    F_poprzedniaStrona();
                    return true;
                case Keys.Home:
                    if (F_pokazOstatnioZapamietanyWiersz())
                    {
                        return true;
                    }
                    F_scroll(0);
                    wiersz_ZaznaczonoWiersz(m_wiersze[0]);
                    return true;
                case Keys.End:
                    if (F_pokazOstatnioZapamietanyWiersz())
                    {
                        return true;
                    }
                    // Scrolling to the object count is clamped to the last full page; if the
                    // bottom row is empty, the selection walks up to the last filled row.
                    F_scroll(m_filtrowaneObiekty.Count);
                    wiersz_ZaznaczonoWiersz(m_wiersze[m_wiersze.Count - 1]);
                    return true;
                // Backspace and Delete are handled by the selected row, which reports whether it
                // consumed them.
                case Keys.Back:
                case Keys.Delete:
                    if (m_biezacyWiersz != null)
                    {
                        return m_biezacyWiersz.F_obsluzZnakSpecjalnyDown(klawisz);
                    }
                    return false;
                default:
                    return false;
            }
        }

        private void F_zmienWiersz(int staryIndeks, int nowyIndeks)
        {
            F_zmienWiersz(staryIndeks, nowyIndeks, true, true);
        }

        /// <summary>
        /// Raises selection events and lets the caller choose whether the new row is drawn active.
        /// </summary>
        private void F_zmienWiersz(int staryIndeks, int nowyIndeks, bool aktywujWiersz)
        {
            F_zmienWiersz(staryIndeks, nowyIndeks, true, aktywujWiersz);
        }

        /// <summary>
        /// zmienia indeks wiersza ze starego na podany(robi scroll jesli nie ma)
        /// </summary>
        /// <param name="staryIndeks">stary indeks</param>
        /// <param name="nowyIndeks">podany indeks</param>
        private void F_zmienWiersz(int staryIndeks, int nowyIndeks, bool wywolajZdarzenie,bool aktywujWiersz)
        {
            int ilosc = 1;
            if (nowyIndeks > staryIndeks)
            {
                //jest w dół
                int indeks = m_wiersze.IndexOf(m_biezacyWiersz);
                // With no selected row IndexOf gives -1, so moving down selects the top row.
                if (indeks < m_wiersze.Count - ilosc)
                {

                    wiersz_ZaznaczonoWiersz(m_wiersze[indeks + ilosc], wywolajZdarzenie, aktywujWiersz);
                }
                else
                {
                    // At the bottom row the view scrolls so that nowyIndeks lands in the bottom
                    // slot: 10 rows showing 0..9 and a move to 10 give F_scroll(1), showing 1..10.
                    F_scroll(nowyIndeks - m_wiersze.Count+1);
                    wiersz_ZaznaczonoWiersz(m_wiersze[indeks], wywolajZdarzenie, aktywujWiersz);
                }

            }
            else
            {
                int indeksBiezacego = m_wiersze.IndexOf(m_biezacyWiersz);
                // At the top row with no object above the first one, the page-up path runs, which
                // at the start of the list leaves the top row selected.
                if (indeksBiezacego == 0 && nowyIndeks <= 0)
                {
                    F_poprzedniaStrona();
                }
                else if (indeksBiezacego > 0)
                {
                    int indeksKasowany = indeksBiezacego - ilosc;
                    if (indeksKasowany < 0)
                    {
                        indeksKasowany = 0;
                    }

                    wiersz_ZaznaczonoWiersz(m_wiersze[indeksKasowany], wywolajZdarzenie, aktywujWiersz);
                }
                else
                {
                    // At the top row the view starts at nowyIndeks, so the same slot now shows the
                    // object above: with 5 at the top, a move to 4 gives F_scroll(4).
                    F_scroll(nowyIndeks);
                    if (indeksBiezacego >= 0)
                    {
                        wiersz_ZaznaczonoWiersz(m_wiersze[indeksBiezacego], wywolajZdarzenie, aktywujWiersz);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// service, do obsługi przypadku wybrania wiersza
        /// </summary>
        /// <param name="wiersz">wiersz wybrany</param>
        private void wiersz_WybranoWiersz(ForestWierszListy wiersz)
        {
            // Rows without an object are only forwarded when WierszeNieaktywneWywolujaZdarzenia is
            // set; the control's own Click is raised either way.
            if (wiersz.ZwrocObiekt() != null || m_wierszeNieaktywneWywolujaZdarzenia)
            {
                if (WybranoWiersz != null)
                {
                    WybranoWiersz(wiersz);
                }
            }

            base.OnClick(new EventArgs());
        }
        #region eventy
        /// <summary>
        /// zdarzenie wywoływane po resize kontrolki
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // A null argument comes from F_ustawKlaseWiersza and skips the base call, so no Resize
            // event is raised.
            if (e != null)
            {
                base.OnResize(e);
            }
            if (m_wysokoscWiersza > 0)
            {
                // All objects and the ids of the filtered ones are copied first, because the rows
                // and both lists are rebuilt for the new size.
                List<IIdentyfikowalny> nowyWszystkie = new List<IIdentyfikowalny>();
                List<int?> nowyFiltrowane = new List<int?>();
                foreach (IIdentyfikowalny item in m_wszystkieObiekty)
                {
                    nowyWszystkie.Add(item);
                }
                foreach (IIdentyfikowalny item in m_filtrowaneObiekty)
                {
                    nowyFiltrowane.Add(item.F_zwrocId());

                }
                F_wyczyscKontrolki();
                m_filtrowaneObiekty.Clear();
                // Both lists are replaced with new instances, so a list obtained earlier from
                // F_zwrocFiltrowaneObiekty no longer tracks the control.
                m_filtrowaneObiekty = new List<IIdentyfikowalny>();
            
                m_wszystkieObiekty.Clear();
                m_wszystkieObiekty = new List<IIdentyfikowalny>();
                // Re-adding builds the row pool for the new size and raises ZmianaIlosciWierszy;
                // the filter is then reapplied by id and the first object selected.
                F_dodajObiekty(nowyWszystkie);
                F_filtruj(nowyFiltrowane);
                F_podpowiedzObiekt(0);

            }
        }
        #endregion

        /// <summary>
        /// wyczyszenie kontrolek w liście
        /// </summary>
        private void F_wyczyscKontrolki()
        {
            // Rows are taken out of the panel before being disposed, and the pool is then emptied
            // for F_inicjujKontrolki to refill.
            c_wiersze.Wiersze.Clear();
            foreach (ForestWierszListy item in m_wiersze)
            {
                item.Dispose();
            }
            m_wiersze.Clear();

        }

        /// <summary>
        /// obliczenie pozycji i strony dla bieżącego wiersza wiersza (aktualizowanie dolnego panela)
        /// </summary>
        private void F_obliczPozycjeIStrone()
        {
            int strony = 0, pozycja = 0;

            if (m_wiersze.Count > 0)
            {
                // Page count rounds up with a minimum of one: 25 objects in 10 rows give 2, then 3
                // because 20 is less than 25; no objects give 1.
                strony = m_filtrowaneObiekty.Count / m_wiersze.Count;
                if (strony == 0)
                {
                    strony = 1;
                }
                else if (strony * m_wiersze.Count < m_filtrowaneObiekty.Count)
                {
                    strony++;
                }
            }

            if (m_wiersze.Count > 0 && m_biezacyWiersz != null)
            {
                int witrualnaPozycja = m_filtrowaneObiekty.IndexOf(m_biezacyWiersz.ZwrocObiekt());
           
                if (!IgnorujPozycje)
                {
                    // The page comes from the selected object's index, not from the scroll start:
                    // index 14 with 10 rows is page 2.
                    pozycja = witrualnaPozycja / m_wiersze.Count + 1;
                }
                else
                {
                    pozycja = Strona;
                }

            }
            c_strona.Text = pozycja.ToString() + " / " + strony.ToString();
            if (m_filtrowaneObiekty.Count == 0)
            {
                c_pozycja.Text = "0 / " + m_filtrowaneObiekty.Count.ToString();
                // With no objects the thumb goes back to the top.
                F_ustawScrolla(0, 0);
            }

            else if (m_biezacyWiersz == null)
            {

                c_pozycja.Text = "0 / " + m_filtrowaneObiekty.Count.ToString();

            }
            else
            {
                int index = m_filtrowaneObiekty.IndexOf(m_biezacyWiersz.ZwrocObiekt());

                c_pozycja.Text = (index + 1).ToString() + " / " + m_filtrowaneObiekty.Count.ToString();
                F_ustawScrolla(index, m_filtrowaneObiekty.Count);
            }
        }


        public bool PokazujScrolla
        {
            get { return m_pokazujScrolla; }
            set
            {
                m_pokazujScrolla = value;
                // Showing the scroll panel narrows the row panel by the scroll panel's width.
                c_panelScrolla.Visible = m_pokazujScrolla;
                if (!m_pokazujScrolla)
                {
                    c_wiersze.Width = forestPanel1.Width;
                }
                else
                {
                    c_wiersze.Width = forestPanel1.Width - c_panelScrolla.Width;
                }
            }
        }

        /// <summary>
        /// Places the thumb in proportion to the position over the thumb's free travel; skipped
        /// while the thumb is being dragged.
        /// </summary>
        private void F_ustawScrolla(int pozycja, int wszystkich)
        {
            if (m_myszkaWcisnieta)
            {
                return;
            }
            // The divisor is the last index, with a minimum of 1, so the last object puts the
            // thumb at the bottom and a single object leaves it at the top.
            wszystkich--;
            if (wszystkich <= 0)
            {
                wszystkich = 1;

            }

            // A 404-pixel panel and a 15-pixel thumb leave 389 pixels of travel; position 50 of
            // 101 objects gives 389 * 50 / 100 = 194.
            int wysokoscOdPoczatkuWszystkich = (c_panelScrolla.Height - c_scrollBar.Height) * pozycja / wszystkich;
            c_scrollBar.Location = new Point(c_scrollBar.Location.X, wysokoscOdPoczatkuWszystkich);
        }

        /// <summary>
        /// Returns null when nothing is selected or when the selected row holds no object.
        /// </summary>
        public IIdentyfikowalny F_zwrocBiezacyObiekt()
        {
            if (m_biezacyWiersz == null)
            {
                return null;
            }
            return m_biezacyWiersz.ZwrocObiekt();
        }

        private void wiersz_ZaznaczonoWiersz(ForestWierszListy wiersz)
        {
            // With nothing selected, any remembered row is dropped so navigation after this
            // selection is not redirected.
            if (m_biezacyWiersz == null)
            {
                m_nrOstatnioZaznaczonegoWiersza = -1;
            }
            wiersz_ZaznaczonoWiersz(wiersz, true);
        }

        private void wiersz_ZaznaczonoWiersz(ForestWierszListy wiersz, bool wywolajZdarzenie)
        {
            wiersz_ZaznaczonoWiersz(wiersz, wywolajZdarzenie, true);
        }
        /// <summary>
        /// Central selection step: deactivates rows, raises OddajFocus and makes the given row
        /// current when it holds an object.
        /// </summary>
        private void wiersz_ZaznaczonoWiersz(ForestWierszListy wiersz, bool wywolajZdarzenie, bool aktywujWiersz)
        {
            foreach (ForestWierszListy forestWierszListy in m_wiersze)
            {
                if (forestWierszListy.WierszAktywwny && aktywujWiersz)
                {
                    forestWierszListy.DezaktywujWiersz();
                }
            }

            if (OddajFocus != null)
            {
                OddajFocus();
            }

            // A null row leaves m_biezacyWiersz as it is and only reports the cleared selection.
            if (wiersz == null)
            {
                if (wywolajZdarzenie)
                {
                    if (ZaznaczonoWiersz != null)
                    {
                        ZaznaczonoWiersz(null);
                    }
                }
                return;
            }

            if (wiersz.ZwrocObiekt() != null)
            {
                m_biezacyWiersz = wiersz;
                if (aktywujWiersz)
                {
                    m_biezacyWiersz.AktywujWiersz();
                }
                F_obliczPozycjeIStrone();
            }
            else
            {
                // An empty row passes the selection to the row above, recursively, so a click
                // below the last object lands on the last filled row; if row 0 is empty nothing is
                // selected.
                int indeks = m_wiersze.IndexOf(wiersz);
                indeks--;
                if (indeks >= 0)
                {

                    wiersz_ZaznaczonoWiersz(m_wiersze[indeks]);
                }
            }
            // The event is raised here only for a row with an object; for an empty row it was
            // raised by the recursive call instead.
            if (wywolajZdarzenie)
            {
                if (wiersz.ZwrocObiekt() != null)
                {
                    if (ZaznaczonoWiersz != null)
                    {
                        ZaznaczonoWiersz(m_biezacyWiersz);
                    }
                }
            }
        }

        public bool WierszeNieaktywneWywolujaZdarzenia
        {
            get { return m_wierszeNieaktywneWywolujaZdarzenia; }
            set { m_wierszeNieaktywneWywolujaZdarzenia = value; }
        }

        public bool DanePosortowane
        {
            get { return m_danePosortowane; }
            set { m_danePosortowane = value; }
        }

        /// <summary>
        /// Binary search over an ascending id list: searching [2,5,9] for 9 checks index 1 (5 &lt;
        /// 9) and then index 2, which matches.
        /// </summary>
        private bool F_czyZawieraId(List<int?> tablica, int? id)
        {
            int l, r, m;
            l = -1;
            r = tablica.Count;
            m = 0;
            while (r > (l + 1))
            {
                m = (l + r) / 2;
                // Nullable comparisons are lifted: a null on either side makes the less-than test
                // false, so the search then moves left.
                if (tablica[m] == id)
                {
                    return true;
                }
                else if (tablica[m] < id)
                {
                    l = m;
                }
                else
                {
                    r = m;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares ids position by position, so an id list in a different order from the filtered
        /// objects always counts as changed.
        /// </summary>
        private bool F_czyTrzebaOdswiezac(List<int?> identyfikatoryObiektow)
        {
         
            if (identyfikatoryObiektow.Count != m_filtrowaneObiekty.Count)
            {
                return true;
            }
            if (identyfikatoryObiektow.Count > 0)
            {
                for (int i = 0; i < identyfikatoryObiektow.Count; i++)
                {
                    if (identyfikatoryObiektow[i] != m_filtrowaneObiekty[i].F_zwrocId())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public int IloscWylitrowanychObiektow
        {
            get { return m_iloscWylitrowanychObiektow; }
            set { m_iloscWylitrowanychObiektow = value; }
        }

        public bool PustaLista
        {
            get
            {
                if (m_filtrowaneObiekty == null)
                {
                    return true;
                }
                return m_filtrowaneObiekty.Count == 0;
            }
        }

        public void F_filtruj(List<int?> identyfikatoryObiektow)
        {
            F_filtruj(identyfikatoryObiektow, false);
        }

        /// <summary>
        /// Rebuilds the filtered list from ids, scrolls to the top and selects the first object, or
        /// clears the selection when nothing is left.
        /// </summary>
        public void F_filtruj(List<int?> identyfikatoryObiektow, bool wymusOdswiezenie)
        {
            if (!wymusOdswiezenie)
            {
                if (!F_czyTrzebaOdswiezac(identyfikatoryObiektow))
                {
                    return;
                }
            }
        
            m_filtrowaneObiekty.Clear();
            // An id list as long as the full list is treated as "everything", and its contents are
            // not checked.
            if (identyfikatoryObiektow.Count == m_wszystkieObiekty.Count)
            {
                foreach (IIdentyfikowalny item in m_wszystkieObiekty)
                {
                    m_filtrowaneObiekty.Add(item);
                }
            }
            else
            {
                // Kept objects follow the order of m_wszystkieObiekty, not the order of the ids;
                // the sorted path searches in logarithmic time, the other scans the id list for
                // each object.
                foreach (IIdentyfikowalny item in m_wszystkieObiekty)
                {
                    if (m_danePosortowane)
                    {
                        if (F_czyZawieraId(identyfikatoryObiektow, item.F_zwrocId()))
                        {
                            m_filtrowaneObiekty.Add(item);
                        }

                    }
                    else
                    {
                        if (identyfikatoryObiektow.Contains(item.F_zwrocId()))
                        {
                            m_filtrowaneObiekty.Add(item);
                        }

                    }

                }
            }
            // The bottom panel is shown first and hidden only when everything fits and
            // UkrywajDolnyPanel is set.
            c_panelDolny.Visible = true;
            if (m_filtrowaneObiekty.Count <= m_wiersze.Count && m_ukrywajDolnyPanel)
            {

                c_panelDolny.Visible = false;

            }
            if (m_filtrowaneObiekty.Count == 0)
            {
                if (m_biezacyWiersz != null)
                {
                    m_biezacyWiersz.DezaktywujWiersz();
                }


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
            // Stored only here, so the property reflects the last rebuild.
            m_iloscWylitrowanychObiektow = m_filtrowaneObiekty.Count;
        }

        /// <summary>
        /// Asks each row in the pool to reload its colours.
        /// </summary>
        public void F_przeladujKoloryWierszy()
        {
            if (m_wiersze == null)
            {
                return;
            }
            foreach (ForestWierszListy item in m_wiersze)
            {
                item.F_przeladujKolory();
            }
        }

        /// <summary>
        /// Removes the object from both lists with List.Remove, then refills the rows, scrolls to
        /// the top and clears the selection.
        /// </summary>
        public void F_usunObiekt(IIdentyfikowalny obiekt)
        {
                m_filtrowaneObiekty.Remove(obiekt);
                m_wszystkieObiekty.Remove(obiekt);
                F_inicjujKontrolki();
                F_obliczPozycjeIStrone();
                if (ZmianaIlosciWierszy != null)
                {
                    ZmianaIlosciWierszy();
                }
        }

        public void F_dodajObiekt(IIdentyfikowalny obiekt, bool naPoczatek)
        {
            // The object is put at the start of both lists, or at the end when naPoczatek is
            // false.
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
            // Refilling the pool also scrolls to the top and clears the selection.
            F_inicjujKontrolki();
            if (ZmianaIlosciWierszy != null)
            {
                ZmianaIlosciWierszy();
            }
        }

        /// <summary>
        /// Appends every object to both lists without filtering, then rebuilds the rows and raises
        /// ZmianaIlosciWierszy once.
        /// </summary>
        public void F_dodajObiekty(List<IIdentyfikowalny> obiekty)
        {
            foreach (IIdentyfikowalny item in obiekty)
            {
                m_filtrowaneObiekty.Add(item);
                m_wszystkieObiekty.Add(item);
            }
            F_inicjujKontrolki();
            if (ZmianaIlosciWierszy != null)
            {
                ZmianaIlosciWierszy();
            }
        }

        public void F_dodajObiekt(IIdentyfikowalny obiekt)
        {
            m_filtrowaneObiekty.Add(obiekt);
            m_wszystkieObiekty.Add(obiekt);
            // The recorded scroll start is reset before rows are refilled.
            m_ostatniIndeks = -1;
            F_inicjujKontrolki();
            if (ZmianaIlosciWierszy != null)
            {
                ZmianaIlosciWierszy();
            }
        }

        protected void F_scroll(int indeks)
        {
            F_scroll(indeks, true);
        }

        /// <summary>
        /// Fills the rows from the given start index; with sprawdzaj the start is clamped so the
        /// last page is full.
        /// </summary>
        protected void F_scroll(int indeks, bool sprawdzaj)
        {
            m_ostatniIndeks = indeks;
            if (sprawdzaj)
            {
                if (indeks + m_wiersze.Count > m_filtrowaneObiekty.Count)
                {
                    // 25 objects in 10 rows make F_scroll(20) start at 15 and show 15..24; fewer
                    // objects than rows start at 0.
                    indeks = m_filtrowaneObiekty.Count - m_wiersze.Count;
                }
                if (indeks < 0)
                {
                    indeks = 0;
                }
            }
            foreach (Control item in c_wiersze.Wiersze)
            {
                // Every row is made visible and gets the next object, or null past the end.
                if (item is ForestWierszListy)
                {
                    item.Visible = true;
                    IIdentyfikowalny elem = null;
                    if (indeks < m_filtrowaneObiekty.Count)
                    {
                        elem = m_filtrowaneObiekty[indeks++];
                        
                    }
                    IIdentyfikowalny pop = ((ForestWierszListy)item).ZwrocObiekt();
                    // A row is reassigned only when the id differs or either side is null, so rows
                    // already showing an object with the same id are not rebuilt.
                    if (pop == null || elem == null || elem.F_zwrocId() != pop.F_zwrocId())
                    {
                        ((ForestWierszListy)item).PrzyjmijObiekt(elem);
                    }
                    
                }
            }

        }

        /// <summary>
        /// Pages back one screen while keeping the selected row slot; a remembered row is restored
        /// instead when one exists.
        /// </summary>
        private void F_poprzedniaStrona()
        {
            if (F_pokazOstatnioZapamietanyWiersz())
            {
                return;
            }
            int indeks = m_filtrowaneObiekty.IndexOf(m_wiersze[m_wiersze.Count - 1].ZwrocObiekt());
            // The new start is the bottom object's index minus twice the row count plus one, one
            // screen above the top: showing 30..39 with 10 rows gives 20.
            indeks = indeks - 2 * m_wiersze.Count + 1;
            if (IgnorujPozycje)
            {
                if (indeks < 0)
                {
                    // A start between minus the row count and zero is a partial first page and
                    // scrolls to 0: showing 5..14 gives -5; at the top, 9 - 20 + 1 = -10 only
                    // moves nothing.
                    if (-indeks < m_wiersze.Count)
                    {
                        Strona--;
                        F_scroll(0);
                        int index = m_wiersze.IndexOf(m_biezacyWiersz);
                        if (index >= 0)
                            wiersz_ZaznaczonoWiersz(m_wiersze[index]);
                    }
                }
                else
                {
                    Strona--;
                    F_scroll(indeks);
                    int index = m_wiersze.IndexOf(m_biezacyWiersz);
                    if (index >= 0)
                        wiersz_ZaznaczonoWiersz(m_wiersze[index]);
                }

            }
            else
            {
                if (indeks < 0)
                {
                    if (-indeks < m_wiersze.Count)
                    {
                        F_scroll(0);
                        int i = m_wiersze.IndexOf(m_biezacyWiersz);
                        if (i >= 0)
                            wiersz_ZaznaczonoWiersz(m_wiersze[i]);
                    }
                    else
                    {
                        // Already at the top, so only the top row is selected.
                        wiersz_ZaznaczonoWiersz(m_wiersze[0]);
                    }
                }
                else
                {
                    F_scroll(indeks);
                    int i = m_wiersze.IndexOf(m_biezacyWiersz);
                    if (i >= 0)
                        wiersz_ZaznaczonoWiersz(m_wiersze[i]);
                }
            }
        }

        private void c_poprzedniaStrona_Click(object sender, EventArgs e)
        {
            F_poprzedniaStrona();
        }

        /// <summary>
        /// Restores the row slot remembered when a selection was cleared, then forgets it; returns
        /// true even when the slot no longer exists, so the triggering key is consumed.
        /// </summary>
        private bool F_pokazOstatnioZapamietanyWiersz()
        {
            if (m_nrOstatnioZaznaczonegoWiersza >= 0)
            {
                if (m_nrOstatnioZaznaczonegoWiersza < m_wiersze.Count)
                {
                    wiersz_ZaznaczonoWiersz(m_wiersze[m_nrOstatnioZaznaczonegoWiersza]);
                }
                m_nrOstatnioZaznaczonegoWiersza = -1;
                return true;
            }
            return false;

        }

        private int Strona
        {
            get { return strona; }
            set { strona = value; }
        }

        /// <summary>
        /// Pages forward one screen from the top row's object while keeping the selected row slot.
        /// </summary>
        private void F_nastepnaStrona()
        {
            if (F_pokazOstatnioZapamietanyWiersz())
            {
                return;
            }
            int indeks = m_filtrowaneObiekty.IndexOf(m_wiersze[0].ZwrocObiekt());

            // Showing 0..9 of 25 gives a start of 10; from 10..19 the start 20 is clamped by
            // F_scroll to 15.
            indeks = indeks + m_wiersze.Count;
            if (IgnorujPozycje)
            {
                if (indeks < m_filtrowaneObiekty.Count)
                {
                    Strona++;
                    F_scroll(indeks);
                    int index = m_wiersze.IndexOf(m_biezacyWiersz);
                    if (index >= 0)
                    {
                        wiersz_ZaznaczonoWiersz(m_wiersze[index]);
                    }
                }

            }
            else
            {
                // Past the end, only the bottom row is selected, which walks up to the last filled
                // row.
                if (indeks >= m_filtrowaneObiekty.Count)
                {
                    wiersz_ZaznaczonoWiersz(m_wiersze[m_wiersze.Count - 1]);

                }
                else
                {
                    F_scroll(indeks);
                    int index = m_wiersze.IndexOf(m_biezacyWiersz);
                    if (index >= 0)
                    {
                        wiersz_ZaznaczonoWiersz(m_wiersze[index]);
                    }
                }
            }
        }

        /// <summary>
        /// The paging buttons act on MouseDown, so these Click handlers wired in the designer do
        /// nothing.
        /// </summary>
        private void c_poprzedniaStrona_Click_1(object sender, EventArgs e)
        {

        }

        private void c_nastepnaStrona_Click_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Empties both lists and rebuilds the rows, which clears the selection; unlike the add and
        /// remove methods it does not raise ZmianaIlosciWierszy.
        /// </summary>
        public void F_usunWszystkieObiekty()
        {
            m_wszystkieObiekty.Clear();
            m_filtrowaneObiekty.Clear();
            F_inicjujKontrolki();
            F_obliczPozycjeIStrone();
        }

        /// <summary>
        /// odświeza obiekt
        /// </summary>
        /// <param name="obiektOdswiezany">obiekt odswieżany, porównywanie po referencji</param>
        public void F_odswiezWiersz(IIdentyfikowalny obiektOdswiezany)
        {
            foreach (ForestWierszListy wiersz in m_wiersze)
            {
                IIdentyfikowalny obiekt = wiersz.ZwrocObiekt();
                if (obiekt == obiektOdswiezany)
                {
                    wiersz.PrzyjmijObiekt(obiekt);
                    if (wiersz.WierszAktywwny)
                    {
                        wiersz.AktywujWiersz();
                    }
                    else
                    {
                        wiersz.DezaktywujWiersz();
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Redraws every row, empty ones included, keeping each row's active state.
        /// </summary>
        public void F_odswiezWiersze()
        {
            SuspendLayout();
            foreach (ForestWierszListy wiersz in m_wiersze)
            {
                IIdentyfikowalny obiekt = wiersz.ZwrocObiekt();
           
                    wiersz.PrzyjmijObiekt(obiekt);
                    if (wiersz.WierszAktywwny)
                    {
                        wiersz.AktywujWiersz();
                    }
                    else
                    {
                        wiersz.DezaktywujWiersz();
                    }
               
            }
            ResumeLayout();
        }

        /// <summary>
        /// Paints the list background with m_kolorZapalony1 on both gradient ends and lights every
        /// row; rows created later are then not dimmed.
        /// </summary>
        public void F_zapalListe()
        {
            forestPanel1.Kolor1 = m_kolorZapalony1;
            forestPanel1.Kolor2 = m_kolorZapalony1;
            m_listaZapalona = true;
            foreach (ForestWierszListy wiersz in m_wiersze)
            {
                wiersz.F_zapalWiersz();
            }
        }

        public Color KolorZapalony1
        {
            get { return m_kolorZapalony1; }
            set { m_kolorZapalony1 = value; }
        }

        public Color KolorWygaszony1
        {
            get { return m_kolorWygaszony1; }
            set { m_kolorWygaszony1 = value; }
        }

        public Color KolorWygaszony2
        {
            get { return m_kolorWygaszony2; }
            set { m_kolorWygaszony2 = value; }
        }

        /// <summary>
        /// Dims the list background and every row; rows created later are dimmed as well.
        /// </summary>
        public void F_wygasListe()
        {
            forestPanel1.Kolor1 = m_kolorWygaszony1;
            forestPanel1.Kolor2 = m_kolorWygaszony2;
            m_listaZapalona = false;
            foreach (ForestWierszListy wiersz in m_wiersze)
            {
                wiersz.F_wygasWiersz();
            }
        }

        /// <summary>
        /// Resets the filter to every non-null object, clears the selection and remembers slot 0,
        /// so the next navigation key selects the top row instead of moving.
        /// </summary>
        public void F_resetuj()
        {
            List<int?> identyfikatory = new List<int?>();
            foreach (IIdentyfikowalny item in m_wszystkieObiekty)
            {
                if (item != null)
                {
                    identyfikatory.Add(item.F_zwrocId());
                }
            }
            F_filtruj(identyfikatory);
            F_podpowiedzObiekt(null, true);
            m_nrOstatnioZaznaczonegoWiersza = 0;
        }

        private void c_nastepnaStrona_MouseDown(object sender, MouseEventArgs e)
        {
            // Paging on MouseDown reacts as soon as the button is pressed.
            F_nastepnaStrona();
        }

        private void c_poprzedniaStrona_MouseDown(object sender, MouseEventArgs e)
        {
            F_poprzedniaStrona();
        }

        /// <summary>
        /// A positive delta, the wheel turned away from the user, pages up; Keys.PageUp and
        /// Keys.Prior share one value, so the Prior case handles it.
        /// </summary>
        public void F_obsluzKolkoMyszy(int delta)
        {
            if (delta > 0)
            {
                F_obsluzZnakSpecjalnyDown(Keys.PageUp);
            }
            else
            {
                F_obsluzZnakSpecjalnyDown(Keys.PageDown);
            }
        }

        private void c_wiersze_Click(object sender, EventArgs e)
        {

            // Clicks on panel backgrounds surface as the control's own Click.
            base.OnClick(new EventArgs());
        }

        private void c_wiersze_MouseEnter(object sender, EventArgs e)
        {
            if (NajechanoMysza != null)
            {
                // Null tells subscribers the pointer is over the list background rather than over
                // a row.
                NajechanoMysza(null);

            }
        }

        private void c_wiersze_MouseLeave(object sender, EventArgs e)
        {
            if (WyjechanoMysza != null)
            {
                WyjechanoMysza(null);
            }
        }

        private void c_wiersze_SizeChanged(object sender, EventArgs e)
        {




        }

        /// <summary>
        /// The press offset is stored so that MouseMove can shift the thumb by how far the pointer
        /// has moved.
        /// </summary>
        private void forestPanel2_MouseDown(object sender, MouseEventArgs e)
        {
            m_y = e.Y;
            m_myszkaWcisnieta = true;
        }

        /// <summary>
        /// Applies the index chosen during the drag; if the thumb was pressed without moving,
        /// m_ktory keeps its last value, 0 at first.
        /// </summary>
        private void forestPanel2_MouseUp(object sender, MouseEventArgs e)
        {
            SuspendLayout();
            F_podpowiedzObiekt(m_ktory);
            // Steps one row down and, unless the selection is now on the last object, back up,
            // running the keyboard path's selection and scrolling.
            F_obsluzZnakSpecjalnyDown(Keys.Down);
            if (m_biezacyWiersz != null && m_biezacyWiersz.ZwrocObiekt() != null)
            {
                if (m_filtrowaneObiekty.IndexOf(m_biezacyWiersz.ZwrocObiekt()) < m_filtrowaneObiekty.Count - 1)
                {
                    F_obsluzZnakSpecjalnyDown(Keys.Up);
                }
            }
            // Cleared only after the steps above, so the thumb is not repositioned by
            // F_ustawScrolla while they run.
            m_myszkaWcisnieta = false;
            ResumeLayout();
        }

        private void forestPanel2_MouseMove(object sender, MouseEventArgs e)
        {
            if (!m_myszkaWcisnieta)
            {
                return;
            }
            int y = e.Y;
            y -= m_y;
            // Both Y values are relative to the thumb, so moving it by their difference keeps the
            // grip point under the pointer.
            int newPosition = c_scrollBar.Location.Y + y;
            if (newPosition < 0)
            {
                newPosition = 0;
            }
            if (newPosition > c_panelScrolla.Height - c_scrollBar.Height)
            {
                newPosition = c_panelScrolla.Height - c_scrollBar.Height;
            }
            c_scrollBar.Location = new Point(c_scrollBar.Location.X,newPosition);
      
            int wszystkich = m_filtrowaneObiekty.Count;
            
            int wysokoscDoZrobieniaScrolla = c_panelScrolla.Height - c_scrollBar.Height;
           
            // Maps thumb position to an index: 194 of 389 pixels with 101 objects gives 194 * 101
            // / 389 = 50; at the bottom the index equals the count and F_scroll clamps it to the
            // last page.
            int ktory = (int)((float)newPosition * (float)wszystkich / wysokoscDoZrobieniaScrolla);
           
            m_ktory = ktory;
            F_scroll(ktory);
        }

        #region focus
        /// <summary>
        /// Deactivates every row while keeping m_biezacyWiersz, so the selection survives losing
        /// focus.
        /// </summary>
        public void F_oddajFocus()
        {
            foreach (ForestWierszListy wiersz in m_wiersze)
            {
                wiersz.DezaktywujWiersz();
            }
        }

        public void F_przyjmijFocus()
        {
            
        }
        #endregion


        public Color KolorDolnegoPanelu1
        {
            get { return m_kolorDolnegoPanelu1; }
            // Applied to the bottom panel immediately.
            set { m_kolorDolnegoPanelu1 = value; c_panelDolny.Kolor1 = m_kolorDolnegoPanelu1; }
        }

        public Color KolorDolnegoPanelu2
        {
            get { return m_kolorDolnegoPanelu2; }
            set { m_kolorDolnegoPanelu2 = value; c_panelDolny.Kolor2 = m_kolorDolnegoPanelu2; }
        }

        public bool GestPokazujStrzalke
        {
            get
            {
                return m_gestPokazujStrzalke;
            }
            set
            {
                m_gestPokazujStrzalke = value;
                if (m_gestListy != null)
                {
                    // Passed on to the overlay once it exists.
                    m_gestListy.RysujStrzalke = value;
                }

            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
           
            // Reapplying the setting attaches a gesture overlay to the new top-level ancestor.
            GestWlaczony = m_umozliwiajGest;
        }

        /// <summary>
        /// False while no overlay exists; setting it without an overlay does nothing.
        /// </summary>
        public bool GestAktywny
        {
            get
            {
                if (m_gestListy == null)
                {
                    return false;
                }
                return m_gestListy.Wlaczony;
            }
            set
            {
                if (m_gestListy != null)
                    m_gestListy.Wlaczony = value;
            }
        }

        public bool GestWlaczony
        {
            get
            {
                return m_umozliwiajGest;
            }
            // True creates the overlay, subscribes to its gesture and adds it to the topmost
            // ancestor; false only clears the flag.
            set
            {
                m_umozliwiajGest = value;
                

                if (value)
                {
                    m_gestListy = new ForestGestListy();

                    m_gestListy.UczynionoGest += new ForestGestListy.UczynionoGestDelegat(m_gest_UczynionoGest);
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
        /// A gesture moves the selection one row without raising ZaznaczonoWiersz and draws the new
        /// row active.
        /// </summary>
        private void m_gest_UczynionoGest(bool wDol)
        {
                int ilosc = 1;
            if (wDol)
            {
                //jest w dół
                if (m_biezacyWiersz != null)
                {
                    IIdentyfikowalny aktualny = m_biezacyWiersz.ZwrocObiekt();


                    if (aktualny != null)
                    {
                        int indeks = m_filtrowaneObiekty.IndexOf(aktualny);
                      

                        F_zmienWiersz(indeks, indeks + ilosc, false, true);

                    }

                }




            }
            else
            {
                if (m_biezacyWiersz != null)
                {
                    IIdentyfikowalny aktualny = m_biezacyWiersz.ZwrocObiekt();

                    if (aktualny != null)
                    {
                        int indeks = m_filtrowaneObiekty.IndexOf(aktualny);
                        F_zmienWiersz(indeks, indeks - ilosc, false, true);
                    }
                }
            }
            // The gesture stops once the selection reaches the first or last filtered object.
            if (F_czyZaznaczonyPierwszyLubOstatniWiersz())
            {
                m_gestListy.Wlaczony = false;
            }
        }

        /// <summary>
        /// Returns the panel's live control collection, not a copy.
        /// </summary>
        public Control.ControlCollection PobierzWiersze()
        {
            return c_wiersze.Wiersze;
        }


        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created components; base.Dispose then disposes the child
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
