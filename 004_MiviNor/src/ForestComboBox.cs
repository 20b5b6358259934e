/*
 * Drop-down selector made of a head row (c_pierwszy on c_tloPierwszy, with an arrow panel) and a
 * list panel c_wiersze that holds one row control per added item, tracked in the same order in
 * m_wiersze. A click on the head calls F_rozwin, which moves the control into its top-level
 * ancestor and lets c_zegarRozwijania grow its height tick by tick until the whole list shows.
 * Choosing a row by click, Enter, Tab or F_wybierzElement runs nowyWiersz_ZaznaczonoElement, which
 * highlights it, calls F_zwin to put the control back in its old parent, copies the row onto the
 * head and raises ZaznaczonoElement. m_stanRozwijania gates these steps: a selection made while
 * the height is still growing is ignored, and F_zwin does nothing until F_rozwin has recorded
 * m_rodzic. The key handlers only move the highlight; a row becomes the selection through Enter or
 * Tab.
 */
using System;
using System.Collections.Generic;

namespace MiviNor
{
    public partial class ForestComboBox : ForestUserControl
    {
        #region Zmienne

        #region prywatne

        private System.Drawing.Font m_czcionka;
        private System.Drawing.Color m_kolorZwiniety1 = System.Drawing.Color.White;
        private System.Drawing.Color m_kolorZwiniety2 = System.Drawing.Color.White;
        private System.Drawing.Color m_podswietlonyKolor = System.Drawing.Color.Gray;
        private System.Drawing.Color m_kolorZwinietyFont = System.Drawing.Color.Black;
        private System.Drawing.Color m_kolorRozwinietyFont = System.Drawing.Color.Black;
        /// <summary>
        /// Inset in pixels of the head row and of the list rows inside their background panels; it
        /// also enters every collapsed-height formula.
        /// </summary>
        private int m_ramka = 2;
        /// <summary>
        /// Extra pixels added to the font height to get m_wysokoscWiersza.
        /// </summary>
        private int m_powiekszenieWiersza = 2;
        /// <summary>
        /// Height of one row, set only by the Czcionka setter, so it stays 0 until a font is
        /// assigned.
        /// </summary>
        private int m_wysokoscWiersza;
        private DokowanieEnum m_dokowanie = DokowanieEnum.Gora;
        private List<ForestNewComboBoxWiersz> m_wiersze = new List<ForestNewComboBoxWiersz>();
        /// <summary>
        /// Parent and location saved by F_rozwin so that F_zwin can return the control there;
        /// m_rodzic stays null until the first expansion.
        /// </summary>
        private System.Windows.Forms.Control m_rodzic;
        private System.Drawing.Point m_oryginalnaLokalizacja;
        private System.Windows.Forms.Timer c_zegarRozwijania = new System.Windows.Forms.Timer();
        /// <summary>
        /// The one row whose Podswietlony is true; the key handlers move from it and Enter/Tab
        /// select it.
        /// </summary>
        private ForestNewComboBoxWiersz m_biezacyWiersz;
        /// <summary>
        /// Cycles Nierozwiniety to Rozwijany in F_rozwin, to Rozwiniety on the last timer tick, and
        /// back to Nierozwiniety in F_zwin.
        /// </summary>
        private StanRozwijaniaEnum m_stanRozwijania = StanRozwijaniaEnum.Nierozwiniety;
        private System.Drawing.Color m_kolorRamkiZwinietej;
        /// <summary>
        /// Last character handled by F_obsluzZnakZwykly, compared with the next one to tell a
        /// repeated press from a new character.
        /// </summary>
        private string m_znak;
        private System.Drawing.Color m_kolorRamkiRozwinietej;
        /// <summary>
        /// Target height and per-tick growth, both set in F_rozwin and read by
        /// c_zegarRozwijania_Tick.
        /// </summary>
        private int m_docelowaWysokosc;
        private int m_wysokoscKroku;
        /// <summary>
        /// Rows already highlighted for the repeated character, so each repeated press moves on to
        /// the next matching row.
        /// </summary>
        private List<ForestNewComboBoxWiersz> m_wierszeOdwiedzoneDlaZnaku = new List<ForestNewComboBoxWiersz>();
        private bool m_pokazujSymbolStrzalki = true;

        #endregion

        #region Delegaty

        /// <summary>
        /// Receives the Index and Wartosc of the chosen row.
        /// </summary>
        public delegate void ZaznaczonoElementDelegat(int index, object wartosc);
        public delegate void RozwinietoDelegat();

        #endregion

        #region Zdarzenia

        public event ZaznaczonoElementDelegat ZaznaczonoElement;
        /// <summary>
        /// Raised right after a head click starts the expansion, before the growth ticks have
        /// finished.
        /// </summary>
        public event RozwinietoDelegat Rozwinieto;

        #endregion

        #endregion

        public ForestComboBox()
        {
            // InitializeComponent must run first, because the Czcionka setter below resizes the
            // panels it creates.
            this.InitializeComponent();

            this.Cursor = System.Windows.Forms.Cursors.Hand;

            this.c_pierwszy.ZaznaczonoElement += c_pierwszy_ZaznaczonoElement;

            // Setting Czcionka here also sets m_wysokoscWiersza and the collapsed height; before
            // this line the row height is 0.
            this.Czcionka = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));

            // The timer stays disabled until F_rozwin; each 30 ms tick adds one growth step.
            this.c_zegarRozwijania.Interval = 30;
            this.c_zegarRozwijania.Tick += c_zegarRozwijania_Tick;
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                // Extended window style that makes Windows paint the window and all its children
                // bottom-up into one buffer, so the panels repaint together as the height changes.
                int WS_EX_COMPOSITED = 0x02000000;

                System.Windows.Forms.CreateParams cp = base.CreateParams;

                // Left out at design time, so the designer surface gets the base parameters.
                if (!this.DesignMode)
                {
                    cp.ExStyle |= WS_EX_COMPOSITED;
                }

                return cp;
            }
        }

        /// <summary>
        /// Any font change puts the Font property back to a fixed Tahoma 14.25. The text of the
        /// rows follows Czcionka, not Font. The inner assignment raises the event again, but the
        /// new font then matches the old one, so the chain stops there (Mono's Font setter raises
        /// the event for any new Font object, hence the comparison).
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            var czcionka = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            if (!czcionka.Equals(this.Font))
                this.Font = czcionka;
        }

        /// <summary>
        /// Font of the rows and the head, separate from the control's Font property.
        /// </summary>
        public System.Drawing.Font Czcionka
        {
            get { return m_czcionka; }
            set
            {
                m_czcionka = value;
                // Example: a font 14 pixels high gives rows 16 pixels high; with m_ramka 2 the
                // head panel becomes 16 + 4 + 2 = 22 high and the control 22 - 2 - 1 = 19, so the
                // lower part of the panel falls outside the control.
                m_wysokoscWiersza = m_czcionka.Height + m_powiekszenieWiersza;

                c_tloPierwszy.Location = new System.Drawing.Point(0, 0);
                c_tloPierwszy.BringToFront();
                c_pierwszy.Location = new System.Drawing.Point(m_ramka, m_ramka);
                // The head panel is made 3 pixels wider than the control (with m_ramka 2), so its
                // right edge is clipped.
                c_tloPierwszy.Width = this.Width + m_ramka * 2 - 1;
                c_tloPierwszy.Height = m_wysokoscWiersza + m_ramka * 2 + 2;
                this.Height = c_tloPierwszy.Height - m_ramka - 1;
                // Only the head row gets the font here; rows already added keep the font and
                // height they had when created.
                this.c_pierwszy.Font = value;
            }
        }

        /// <summary>
        /// A click on the head expands the list only from the collapsed state; clicks during growth
        /// or when fully open do nothing here.
        /// </summary>
        private void c_pierwszy_ZaznaczonoElement(ForestNewComboBoxWiersz element)
        {
            if (m_stanRozwijania == StanRozwijaniaEnum.Nierozwiniety)
            {
                this.F_rozwin();

                if (this.Rozwinieto != null)
                {
                    this.Rozwinieto();
                }
            }
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);

            // The head background panel follows the control's BackColor in both gradient colors.
            c_tloPierwszy.Kolor1 = this.BackColor;
            c_tloPierwszy.Kolor2 = this.BackColor;
        }

        public System.Drawing.Color KolorZwinietyTlo1
        {
            get { return m_kolorZwiniety1; }

            set
            {
                m_kolorZwiniety1 = value;
                // The arrow panel shares the head's collapsed background so it blends into the
                // head row.
                this.c_pierwszy.KolorTla1 = this.m_kolorZwiniety1;
                this.c_tloStrzalki.Kolor1 = this.m_kolorZwiniety1;
            }
        }

        public System.Drawing.Color KolorZwinietyTlo2
        {
            get { return m_kolorZwiniety2; }
            set
            {
                m_kolorZwiniety2 = value;
                this.c_pierwszy.KolorTla2 = this.m_kolorZwiniety2;
                this.c_tloStrzalki.Kolor2 = this.m_kolorZwiniety2;
            }
        }

        /// <summary>
        /// Read only by F_dodajElement, so a change affects only rows added afterwards.
        /// </summary>
        public System.Drawing.Color KolorTloPodswietlony
        {
            get { return m_podswietlonyKolor; }
            set
            {
                m_podswietlonyKolor = value;
            }
        }

        public System.Drawing.Color KolorZwinietyFont
        {
            get { return m_kolorZwinietyFont; }
            set
            {
                m_kolorZwinietyFont = value;
                this.c_pierwszy.KolorFont = m_kolorZwinietyFont;
            }
        }

        /// <summary>
        /// Like KolorTloPodswietlony, this applies only to rows added after it is set.
        /// </summary>
        public System.Drawing.Color KolorRozwinietyFont
        {
            get { return m_kolorRozwinietyFont; }
            set
            {
                m_kolorRozwinietyFont = value;
            }
        }

        /// <summary>
        /// Selects the first row without raising ZaznaczonoElement, then restores the collapsed
        /// z-order and sizes; with no rows only the layout part runs.
        /// </summary>
        public void F_resetuj()
        {
            if (m_wiersze.Count > 0)
            {
                this.nowyWiersz_ZaznaczonoElement(m_wiersze[0], false);
            }

            this.c_pierwszy.BringToFront();
            this.c_tloStrzalki.BringToFront();
            this.BringToFront();
            c_tloPierwszy.Location = new System.Drawing.Point(0, 0);
            c_tloPierwszy.BringToFront();
            c_pierwszy.Location = new System.Drawing.Point(m_ramka, m_ramka);
            c_tloPierwszy.Width = this.Width + m_ramka * 2 - 1;
            c_tloPierwszy.Height = m_wysokoscWiersza + m_ramka * 2 + 2;
            this.Height = c_tloPierwszy.Height - m_ramka - 1;
        }

        /// <summary>
        /// Read on every timer tick: Gora grows the list downward, any other value grows it upward.
        /// </summary>
        public DokowanieEnum Dokowanie
        {
            get { return m_dokowanie; }
            set
            {
                m_dokowanie = value;
            }
        }

        public void F_zwin()
        {
            // Until F_rozwin has run there is no saved parent, so collapsing is skipped, for
            // example when F_resetuj selects a row before the first expansion.
            if (m_rodzic == null)
            {
                return;
            }

            // Stopping the timer first keeps a pending tick from growing the height again after
            // the collapse.
            c_zegarRozwijania.Enabled = false;

            // Adding the control to the saved parent takes it out of the top-level control it was
            // moved into.
            m_rodzic.Controls.Add(this);
            this.Location = m_oryginalnaLokalizacja;

            c_tloPierwszy.Location = new System.Drawing.Point(0, 0);
            // With the head panel in front again, the list panel c_wiersze is hidden behind it.
            c_tloPierwszy.BringToFront();

            c_tloStrzalki.BringToFront();
            c_pierwszy.Location = new System.Drawing.Point(m_ramka, m_ramka);

            c_tloPierwszy.Width = this.Width + m_ramka * 2 - 1;
            c_tloPierwszy.Height = m_wysokoscWiersza + m_ramka * 2 + 2;

            // Same collapsed height as in the Czcionka setter, so the control shrinks back from
            // its expanded height.
            this.Height = c_tloPierwszy.Height - m_ramka - 1;

            this.BringToFront();

            m_stanRozwijania = StanRozwijaniaEnum.Nierozwiniety;
        }

        public void F_rozwin()
        {
            // Starts only from the collapsed state, so repeated clicks while growing or open start
            // no second animation.
            if (m_stanRozwijania != StanRozwijaniaEnum.Nierozwiniety)
            {
                return;
            }

            m_stanRozwijania = StanRozwijaniaEnum.Rozwijany;

            System.Windows.Forms.Control kontrolkaTymczasowa = this;

            m_rodzic = kontrolkaTymczasowa.Parent;
            m_oryginalnaLokalizacja = kontrolkaTymczasowa.Location;

            System.Drawing.Point noweMiejsce = new System.Drawing.Point(0, 0);

            // Adds up Location of this control and each ancestor below the topmost one, giving its
            // position in the topmost control's coordinates.
            while (kontrolkaTymczasowa.Parent != null)
            {
                noweMiejsce.X = noweMiejsce.X + kontrolkaTymczasowa.Location.X;
                noweMiejsce.Y = noweMiejsce.Y + kontrolkaTymczasowa.Location.Y;
                kontrolkaTymczasowa = kontrolkaTymczasowa.Parent;
            }

            // Adding to the topmost control moves the control out of its parent, so the growing
            // list is no longer clipped by that parent's bounds.
            kontrolkaTymczasowa.Controls.Add(this);

            this.Location = noweMiejsce;

            this.BringToFront();

            c_wiersze.Location = new System.Drawing.Point(0, 0);
            // Example: 4 rows of 16 pixels with m_ramka 2 give 4 * 16 + 4 = 68, which becomes the
            // target height.
            c_wiersze.Height = m_wiersze.Count * m_wysokoscWiersza + m_ramka * 2;
            c_wiersze.Width = this.Width;

            m_docelowaWysokosc = c_wiersze.Height;

            // The list panel is placed at (0, 0) in front, covering the head row while expanded.
            c_wiersze.BringToFront();

            // Example: 4 rows give a step of 20, so from 19 the height goes 39, 59, then is capped
            // at 68; with no rows the target is 4, the current height already exceeds it, and the
            // first tick just marks the list as open.
            this.m_wysokoscKroku = m_wiersze.Count * 5;

            // The first step runs at once instead of waiting one timer interval.
            c_zegarRozwijania_Tick(null, null);

            c_zegarRozwijania.Enabled = true;
        }

        /// <summary>
        /// Handler for row clicks; it always raises ZaznaczonoElement.
        /// </summary>
        private void nowyWiersz_ZaznaczonoElement(ForestNewComboBoxWiersz element)
        {
            this.nowyWiersz_ZaznaczonoElement(element, true);
        }

        /// <summary>
        /// True only once growth has finished; during the growing state it returns false.
        /// </summary>
        public bool Rozwiniety
        {
            get
            {
                if (m_stanRozwijania == StanRozwijaniaEnum.Rozwiniety)
                {
                    return true;
                }

                return false;
            }
        }

        private void nowyWiersz_ZaznaczonoElement(ForestNewComboBoxWiersz element, bool odpalZdarzenie)
        {
            // A null row, such as Enter with nothing highlighted, is ignored.
            if (element == null)
            {
                return;
            }

            System.Diagnostics.Debug.Print("nowyWiersz_ZaznaczonoElement ");

            // Clicks and keys during the growth animation are dropped; F_wybierzElement(int)
            // collapses first to get past this check.
            if (m_stanRozwijania == StanRozwijaniaEnum.Rozwijany)
            {
                return;
            }

            F_ustawWierszPodswietlony(element);

            // Collapsing before copying makes the head show the new row's text once the list is
            // hidden.
            F_zwin();

            c_pierwszy.Wartosc = element.Wartosc;
            c_pierwszy.Zdjecie = element.Zdjecie;
            c_pierwszy.Tekst = element.Tekst;

            // The arrow panel moves to 5 pixels right of the head's text, so it follows the text
            // length.
            this.c_tloStrzalki.Location = new System.Drawing.Point(this.c_pierwszy.F_zwrocDlugoscTekstu() + 5, this.c_tloStrzalki.Location.Y);

            if (this.ZaznaczonoElement != null & odpalZdarzenie)
            {
                this.ZaznaczonoElement(element.Index, element.Wartosc);
            }
        }

        /// <summary>
        /// Keeps at most one row highlighted; element must not be null, since Podswietlony is set
        /// on it without a check.
        /// </summary>
        private void F_ustawWierszPodswietlony(ForestNewComboBoxWiersz element)
        {
            if (m_biezacyWiersz != null)
            {
                m_biezacyWiersz.Podswietlony = false;
            }

            m_biezacyWiersz = element;
            m_biezacyWiersz.Podswietlony = true;
        }

        /// <summary>
        /// Empties both row collections together so they stay in step; m_biezacyWiersz and the head
        /// row keep what they showed, and later rows are indexed from 0 again.
        /// </summary>
        public void F_usunWszystkieElementy()
        {
            c_wiersze.Controls.Clear();
            m_wiersze.Clear();
        }

        public void F_wybierzElement(object wartosc)
        {
            // A null value is not looked up.
            if (wartosc == null)
                return;

            int nr = 0;

            foreach (ForestNewComboBoxWiersz w in this.m_wiersze)
            {
                // Every match is selected in turn, so with duplicate values the last matching row
                // ends as the selection and the event fires once per match.
                if (object.Equals(w.Wartosc, wartosc))
                {
                    F_wybierzElement(nr);
                }

                nr++;
            }
        }

        public void F_wybierzElement(int index)
        {
            // Out-of-range indexes are ignored.
            if (index >= 0 && index < this.m_wiersze.Count)
            {
                // Collapsing here also leaves the growing state, which
                // nowyWiersz_ZaznaczonoElement would otherwise reject.
                if (m_stanRozwijania != StanRozwijaniaEnum.Nierozwiniety)
                {
                    F_zwin();
                }


                nowyWiersz_ZaznaczonoElement(this.m_wiersze[index]);
            }
        }

        /// <summary>
        /// Builds a row from the current Czcionka, row height and colors; later changes to those
        /// settings do not reach rows already added.
        /// </summary>
        public void F_dodajElement(string tekst, object wartosc, System.Drawing.Image zdjecie)
        {
            ForestNewComboBoxWiersz nowyWiersz = new ForestNewComboBoxWiersz();

            nowyWiersz.Width = c_wiersze.Width - m_ramka * 2;
            nowyWiersz.Height = m_wysokoscWiersza;
            nowyWiersz.Zdjecie = zdjecie;
            nowyWiersz.Tekst = tekst;
            nowyWiersz.Wartosc = wartosc;
            nowyWiersz.KolorRamki = null;
            nowyWiersz.KolorFont = m_kolorRozwinietyFont;
            nowyWiersz.PodswietlonyKolor2 = m_podswietlonyKolor;
            nowyWiersz.PodswietlonyKolor1 = Funkcje.F_zwrocKolor(m_podswietlonyKolor, 20, 20, 20);
            nowyWiersz.Font = this.Czcionka;
            nowyWiersz.ZaznaczonoElement += nowyWiersz_ZaznaczonoElement;

            // Index is the count before adding, so it equals the row's position in m_wiersze and
            // is what ZaznaczonoElement reports.
            nowyWiersz.Index = m_wiersze.Count;
            // Rows stack below each other inside the inset: the third row (count 2) with 16-pixel
            // rows sits at y = 2 + 32 = 34.
            nowyWiersz.Location = new System.Drawing.Point(m_ramka, m_ramka + m_wiersze.Count * m_wysokoscWiersza);

            c_wiersze.Controls.Add(nowyWiersz);
            m_wiersze.Add(nowyWiersz);

            // The first added row only puts its text on the head and resets the collapsed layout;
            // it is not highlighted and no value is copied.
            if (m_wiersze.Count == 1)
            {
                this.c_pierwszy.Tekst = nowyWiersz.Tekst;

                this.c_tloPierwszy.Location = new System.Drawing.Point(0, 0);
                this.c_tloPierwszy.BringToFront();

                this.c_pierwszy.Location = new System.Drawing.Point(m_ramka, m_ramka);
                this.c_tloPierwszy.Width = this.Width + m_ramka * 2 - 1;
                this.c_tloPierwszy.Height = m_wysokoscWiersza + m_ramka * 2 + 2;
                this.Height = c_tloPierwszy.Height - m_ramka - 1;
            }
        }

        public System.Drawing.Color KolorRamkiZwinietej
        {
            get { return m_kolorRamkiZwinietej; }
            set
            {
                m_kolorRamkiZwinietej = value;
                this.c_pierwszy.KolorRamki = value;
            }
        }

        /// <summary>
        /// Type-ahead highlighting: each press of the same character moves to the next row whose
        /// Tekst starts with it, ignoring case; a different character starts again from the top.
        /// </summary>
        public void F_obsluzZnakZwykly(char znak)
        {
            ForestNewComboBoxWiersz wiersz;

            bool tenZnakBylJuzTego = false;

            if (znak.ToString() == this.m_znak)
            {
                tenZnakBylJuzTego = true;
            }

            this.m_znak = znak.ToString();

            bool czyWierszBylOdwiedzony = false;

            // Walks rows in list order and casts each child, so c_wiersze must hold only row
            // controls.
            foreach (System.Windows.Forms.Control kontrolka in c_wiersze.Controls)
            {
                czyWierszBylOdwiedzony = false;

                wiersz = (ForestNewComboBoxWiersz)kontrolka;

                if (tenZnakBylJuzTego)
                {
                    if (this.m_wierszeOdwiedzoneDlaZnaku.Contains(wiersz))
                    {
                        czyWierszBylOdwiedzony = true;
                    }
                }
                else
                {
                    // A new character forgets the rows visited for the previous one.
                    this.m_wierszeOdwiedzoneDlaZnaku.Clear();
                }

                // When every matching row has been visited, nothing matches and the highlight
                // stays where it is until a different character is pressed.
                if (!czyWierszBylOdwiedzony)
                {
                    if (wiersz.Tekst.StartsWith(m_znak, StringComparison.OrdinalIgnoreCase))
                    {
                        this.m_wierszeOdwiedzoneDlaZnaku.Add(wiersz);
                        F_ustawWierszPodswietlony(wiersz);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the highlight or selects for navigation keys and returns true; any other key
        /// returns false and does nothing.
        /// </summary>
        public bool F_obsluzZnakSpecjalny(System.Windows.Forms.Keys klawisz)
        {
            int index;

            switch (klawisz)
            {
                case System.Windows.Forms.Keys.Up:
                    // With nothing highlighted IndexOf gives -1: Up then does nothing, while Down
                    // below moves to the first row.
                    index = c_wiersze.Controls.IndexOf(this.m_biezacyWiersz);

                    if (index > 0)
                    {
                        F_ustawWierszPodswietlony((ForestNewComboBoxWiersz)c_wiersze.Controls[index - 1]);
                    }

                    return true;

                case System.Windows.Forms.Keys.Down:
                    index = c_wiersze.Controls.IndexOf(this.m_biezacyWiersz);

                    if (index < c_wiersze.Controls.Count - 1)
                    {
                        F_ustawWierszPodswietlony((ForestNewComboBoxWiersz)c_wiersze.Controls[index + 1]);
                    }

                    return true;

                case System.Windows.Forms.Keys.Prior:
                    // Page Up and Page Down repeat the single step five times and stop at the
                    // first or last row.
                    for (int i = 0; i < 5; i++)
                    {
                        F_obsluzZnakSpecjalny(System.Windows.Forms.Keys.Up);
                    }

                    return true;

                case System.Windows.Forms.Keys.Next:
                    for (int i = 0; i < 5; i++)
                    {
                        F_obsluzZnakSpecjalny(System.Windows.Forms.Keys.Down);
                    }

                    return true;

                case System.Windows.Forms.Keys.Tab:
                    // Tab and Enter select the highlighted row the same way a click does, raising
                    // the event.
                    this.nowyWiersz_ZaznaczonoElement(this.m_biezacyWiersz, true);
                    return true;

                case System.Windows.Forms.Keys.Enter:
                    this.nowyWiersz_ZaznaczonoElement(this.m_biezacyWiersz, true);
                    return true;

                case System.Windows.Forms.Keys.Escape:
                    // Escape collapses without changing the selection.
                    F_zwin();
                    return true;
            }
            return false;
        }

        public System.Drawing.Color KolorRamkiRozwinietej
        {
            get { return m_kolorRamkiRozwinietej; }
            set
            {
                m_kolorRamkiRozwinietej = value;

                // The rows are inset by m_ramka, so this color shows as a frame around them in the
                // open list.
                c_wiersze.Kolor1 = value;
                c_wiersze.Kolor2 = value;

                this.Invalidate();
            }
        }

        private void c_zegarRozwijania_Tick(object sender, EventArgs e)
        {
            if (m_dokowanie == DokowanieEnum.Gora)
            {
                // Downward growth: only the height changes, by one step or by the remainder left
                // to the target.
                if (this.Height < m_docelowaWysokosc)
                {
                    if (this.Height + m_wysokoscKroku <= m_docelowaWysokosc)
                    {
                        this.Height = this.Height + m_wysokoscKroku;
                    }
                    else
                    {
                        this.Height = this.Height + (m_docelowaWysokosc - this.Height);
                    }
                }
                else
                {
                    // Height has reached the target, so the animation ends and the list counts as
                    // open.
                    c_zegarRozwijania.Enabled = false;
                    m_stanRozwijania = StanRozwijaniaEnum.Rozwiniety;
                }
            }
            else
            {
                if (this.Height < m_docelowaWysokosc)
                {
                    if (this.Height + m_wysokoscKroku <= m_docelowaWysokosc)
                    {
                        this.Height = this.Height + m_wysokoscKroku;
                        // Upward growth moves the top up by the same amount the height grows,
                        // keeping the bottom edge in place.
                        this.Location = new System.Drawing.Point(this.Location.X, this.Location.Y - m_wysokoscKroku);
                    }
                    else
                    {
                        // The last partial step moves the top by the remainder before the height
                        // is capped, keeping both steps equal.
                        this.Location = new System.Drawing.Point(this.Location.X, this.Location.Y - (m_docelowaWysokosc - this.Height));
                        this.Height = this.Height + (m_docelowaWysokosc - this.Height);
                    }
                }
                else
                {
                    c_zegarRozwijania.Enabled = false;
                    m_stanRozwijania = StanRozwijaniaEnum.Rozwiniety;
                }
            }
        }

        public bool PokazujSymbolStrzalki
        {
            get { return m_pokazujSymbolStrzalki; }
            set
            {
                m_pokazujSymbolStrzalki = value;
                c_tloStrzalki.Visible = value;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // The arrow panel takes the head height minus 4; the first Location is replaced at
            // once by the text-based X, keeping Y at 4.
            this.c_tloStrzalki.Size = new System.Drawing.Size(24, this.c_pierwszy.Height - 4);
            this.c_tloStrzalki.Location = new System.Drawing.Point(this.c_tloPierwszy.Width - this.c_tloStrzalki.Width - 7, 4);
            this.c_tloStrzalki.Location = new System.Drawing.Point(this.c_pierwszy.F_zwrocDlugoscTekstu() + 5, this.c_tloStrzalki.Location.Y);
            // Centres the arrow picture: a 24 x 76 panel and a 12 x 7 picture give (6, 34).
            c_strzalka.Location = new System.Drawing.Point(c_tloStrzalki.Width / 2 - c_strzalka.Width / 2, c_tloStrzalki.Height / 2 - c_strzalka.Height / 2);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // c_wiersze is created in InitializeComponent, so a size change raised before it runs
            // finds it null.
            if (this.c_wiersze != null)
            {
                this.c_wiersze.Width = this.Width;
            }
        }

        private void c_tloStrzalki_SizeChanged(object sender, EventArgs e)
        {
            // Setting Size inside its own SizeChanged handler raises the event again only if the
            // size changes, so the second pass finds the same size and stops.
            this.c_tloStrzalki.Size = new System.Drawing.Size(24, this.c_pierwszy.Height - 4);
            this.c_tloStrzalki.Location = new System.Drawing.Point(this.c_tloPierwszy.Width - this.c_tloStrzalki.Width - 7, 4);
            this.c_tloStrzalki.Location = new System.Drawing.Point(this.c_pierwszy.F_zwrocDlugoscTekstu() + 5, this.c_tloStrzalki.Location.Y);
            c_strzalka.Location = new System.Drawing.Point(c_tloStrzalki.Width / 2 - c_strzalka.Width / 2, c_tloStrzalki.Height / 2 - c_strzalka.Height / 2);
        }

        #region Enumy

        /// <summary>
        /// Gora opens the list downward from the head; Dol opens it upward.
        /// </summary>
        public enum DokowanieEnum { Gora, Dol }
        private enum StanRozwijaniaEnum { Rozwiniety, Nierozwiniety, Rozwijany }

        #endregion
    }
}
