/*
 * Builds a vertical stack of ForestButton controls whose count is set by IloscPrzyciskow, and
 * tracks one selected button. Each change of count clears the controls, rebuilds the buttons and
 * reapplies the stored names, and OnResize gives the buttons equal heights with 3-pixel gaps.
 * Colour, font and border settings are stored here and copied to every button by F_odswiez. A
 * click, or F_wybierzOpcje, returns the previous button to the normal look, highlights the new one
 * with the Wybrany colours and FontWybranegoElementu, and raises WybranoPrzycisk with its index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MiviNor
{
    [DefaultEvent("WybranoPrzycisk")]
    public partial class ForestGroupButtonsSOS : ForestUserControl
    {
        /// <summary>
        /// Carries a clicked item's text and index together with the menu that produced it, so a
        /// handler can select an item through Przejdz.
        /// </summary>
        public class MenuClickedEventArgs : EventArgs
        {
            /// <summary>
            /// The menu's item that's clicked
            /// </summary>
            private string m_item;
            /// <summary>
            /// The menu's item number that's clicked, index (.Net)
            /// </summary>
            private int m_itemNr;
            /// <summary>
            /// The menu object that's clicked
            /// </summary>
            private ForestGroupButtonsSOS m_menu;

            /// <summary>
            /// The menu's item that's clicked
            /// </summary>
            public string Item { get { return m_item; } }
            /// <summary>
            /// The menu's item number that's clicked, index (.Net)
            /// </summary>
            public int ItemNr { get { return m_itemNr; } }

            public MenuClickedEventArgs(string item, int itemNr, ForestGroupButtonsSOS menu)
            {
                m_item = item;
                m_itemNr = itemNr;
                m_menu = menu;
            }

            /// <summary>
            /// Switches to the panel sent as parameter.
            /// </summary>
            /// <param name="itemNr">the item (panel) number (index) that's switched</param>
            /// <param name="ustPanel">main panel or main control (usually a panel covering
            /// the whole form)</param>
            public void Przejdz(int itemNr, Control ustPanel)
            {
                // Selection goes through the menu passed to the constructor, so the item is
                // highlighted and WybranoPrzycisk is raised just as for a click.
                m_menu.F_wybierzOpcje(itemNr);
            }
        }

        public enum MenuOrientation { Horizontal, Vertical }

        private int m_zaokraglenie = 1;
        private int m_grubosc;

        private string[] m_nazwy;
        private string[] m_skroty;

        private List<ForestButton> m_przyciski = new List<ForestButton>();
        private Color m_kolorSkrotu = Color.White;
        private Color m_kolorTla1 = Color.LightSkyBlue;
        private Color m_kolorTla2 = Color.CornflowerBlue;
        private Color m_kolorFont = Color.Black;
        /// <summary>
        /// Has no initializer, so it stays Color.Empty until ZaznaczonyKolorTla1 is set.
        /// </summary>
        private Color m_zaznaczonyKolorTla1;
        private Color m_zaznaczonyKolorTla2 = Color.Wheat;
        private Color m_zaznaczonyKolorFont = Color.Black;
        private Color m_wybranyKolorTla1 = Color.LimeGreen;
        private Color m_wybranyKolorTla2 = Color.LimeGreen;
        private Color m_wybranyKolorFont = Color.Black;
        private Color m_kliknietyKolorTla1 = Color.SandyBrown;
        private Color m_kliknietyKolorTla2 = Color.DarkOrange;
        private Color m_kliknietyKolorFont = Color.White;
        /// <summary>
        /// Button currently shown with the Wybrany look; przycisk_Click uses it to restore the
        /// previous selection.
        /// </summary>
        private ForestButton m_zaznaczonyPrzycisk;
        private int m_ilePrzyciskow;
        /// <summary>
        /// Font given to the selected button; unselected buttons use this control's Font.
        /// </summary>
        private Font m_fontWybranegoElementu = new Font("Tahoma", 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)238);

        public delegate void WybranoPrzyciskDelegat(int index);

        /// <summary>
        /// Called when the user clicks a menu
        /// </summary>
        public event WybranoPrzyciskDelegat WybranoPrzycisk;


        /// <summary>
        /// InitializeComponent sets a 296x344 size first, so the three buttons are laid out for
        /// that size. The later Font assignment reaches the new buttons through OnFontChanged, and
        /// the Size assignment lays them out again at 100x200, giving (200 - 6) / 3 = 64 pixels per
        /// button.
        /// </summary>
        public ForestGroupButtonsSOS()
        {
            InitializeComponent();
            this.TabStop = false;
            
            this.DoubleBuffered = true;
            IloscPrzyciskow = 3;

            Font = new System.Drawing.Font("Tahoma", 12.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            Size = new Size(100, 200);

        }

        public int RamkaZaokraglenie
        {
            set
            {
                m_zaokraglenie = value;
                F_odswiez();
            }
            get { return m_zaokraglenie; }
        }

        public int RamkaGrubosc
        {
            set
            {
                m_grubosc = value;
                F_odswiez();
            }
            get { return m_grubosc; }
        }
        /// <summary>
        /// Tablica z teatami przyciskow nadrzednego
        /// </summary>
        public string[] NazwyPrzyciskow
        {
            get { return m_nazwy; }
            set
            {
                m_nazwy = value;
                // Names are applied by index: names beyond the number of buttons are ignored, and
                // buttons beyond the number of names keep their text. The array is kept, so
                // F_tworzPrzyciski can apply it again after a rebuild.
                if (m_nazwy != null && m_przyciski != null)
                {
                    for (int c1 = 0; c1 < m_nazwy.Length; c1++)
                    {
                        if (c1 < m_przyciski.Count)
                        {
                            m_przyciski[c1].Text = m_nazwy[c1];
                        }
                    }
                }
            }
        }

        public string[] SkrotyPrzyciskow
        {
            get { return m_skroty; }
            set
            {
                m_skroty = value;
                // Uses the same index matching as NazwyPrzyciskow, with surplus entries ignored.
                if (m_skroty != null && m_przyciski != null)
                {
                    for (int c1 = 0; c1 < m_skroty.Length; c1++)
                    {
                        if (c1 < m_przyciski.Count)
                        {
                            m_przyciski[c1].Skrot = m_skroty[c1];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live list, so changes made through it affect the buttons this control lays
        /// out and recolours.
        /// </summary>
        public List<ForestButton> Przyciski
        {
            get { return m_przyciski; }
        }

        /// <summary>
        /// Removes every child control, not only earlier buttons, then creates m_ilePrzyciskow
        /// buttons wired to przycisk_Click. It is only called with a count above zero, so
        /// m_przyciski[0] exists when the height is computed.
        /// </summary>
        private void F_tworzPrzyciski()
        {
            m_przyciski.Clear();
            Controls.Clear();
            for (int c1 = 0; c1 < m_ilePrzyciskow; c1++)
            {
                ForestButton btn = new ForestButton();
                btn.RamkaGrubosc = 0;
                btn.Margin = new Padding(4, 0, 0, 0);
                btn.PowiekszajFontPoKliknieciu = false;
                btn.PowiekszajPrzyciskPoKliknieciu = false;
                btn.KatRysowania = 0;
                Controls.Add(btn);
                m_przyciski.Add(btn);
                btn.Click += new System.EventHandler(przycisk_Click);
            }
            // Lays the new buttons out for the current height; the height set next triggers
            // another layout. For 3 buttons at height 344, each gets (344 - 6) / 3 = 112, the new
            // height is 3 * 112 + 100 + 4 = 440, and the second layout gives 144 each.
            OnResize(null);
            this.Height = m_przyciski.Count * m_przyciski[0].Height + 100 + (m_przyciski.Count - 1) * 2;
            F_odswiez();
            // Reassigning the stored names copies them onto the newly created buttons.
            NazwyPrzyciskow = m_nazwy;
        }

        /// <summary>
        /// Restores the previous selection to the normal colours, this control's Font and the
        /// 4-pixel left margin before the new button is marked.
        /// </summary>
        void przycisk_Click(object sender, EventArgs e)
        {
            if (m_zaznaczonyPrzycisk != null)
            {
                m_zaznaczonyPrzycisk.KolorFont = m_kolorFont;
                m_zaznaczonyPrzycisk.KolorTla1 = m_kolorTla1;
                m_zaznaczonyPrzycisk.KolorTla2 = m_kolorTla2;
                m_zaznaczonyPrzycisk.Font = Font;
                m_zaznaczonyPrzycisk.Margin = new Padding(4, 0, 0, 0);
            }
            // A null sender only clears the highlight and raises no event; F_wybierzOpcje uses
            // this for a negative index.
            if (sender == null) return;
            ForestButton naKtoryKlikneli = (ForestButton)sender;
            m_zaznaczonyPrzycisk = naKtoryKlikneli;
            m_zaznaczonyPrzycisk.Margin = new Padding(0, 0, 0, 0);
            naKtoryKlikneli.KolorFont = m_wybranyKolorFont;
            naKtoryKlikneli.KolorTla1 = m_wybranyKolorTla1;
            naKtoryKlikneli.KolorTla2 = m_wybranyKolorTla2;
            naKtoryKlikneli.Font = m_fontWybranegoElementu;            
            // The index is the button's position in m_przyciski, which matches its top-to-bottom
            // order.
            int index = m_przyciski.IndexOf(naKtoryKlikneli);
            if (WybranoPrzycisk != null) WybranoPrzycisk(index);
        }

        /// <summary>
        /// Gives every button the full width and an equal share of the height after 3-pixel gaps.
        /// For height 200 and 3 buttons, (200 - 6) / 3 = 64, so the tops are at 0, 67 and 134, and
        /// the 2 pixels left by integer division stay empty at the bottom. Size and Location are
        /// assigned only when they differ.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (m_przyciski != null && m_przyciski.Count > 0)
            {
                int width = this.Width;
                int height = (this.Height - (m_przyciski.Count - 1)*3) / m_przyciski.Count;
                for (int c1 = 0; c1 < m_przyciski.Count; c1++)
                {
                    ForestButton btn = m_przyciski[c1];
                    if (btn.Size != new Size(width, height))
                    {
                        btn.Size = new Size(width, height);
                    }
                    if (btn.Location != new System.Drawing.Point(0,(c1*height)+(c1*3)))
                    {
                        btn.Location = new System.Drawing.Point(0, (c1 * height) + (c1 * 3));
                    }
                }
            }
        }

        /// <summary>
        /// Values of zero or less are stored but leave the existing buttons in place. Any positive
        /// value rebuilds every button, even when the count is unchanged.
        /// </summary>
        public int IloscPrzyciskow
        {
            set
            {
                m_ilePrzyciskow = value;
                if (m_ilePrzyciskow > 0)
                {
                    F_tworzPrzyciski();
                }
            }
            get
            {
                return m_ilePrzyciskow;
            }
        }
        /// <summary>
        /// Unlike the other colours, this setter does not call F_odswiez, so the value reaches the
        /// buttons at the next refresh.
        /// </summary>
        public Color KolorSkrotu
        {
            get
            {
                return m_kolorSkrotu;
            }
            set
            {
                m_kolorSkrotu = value;
            }
        }

        public Color KolorTla1
        {
            get
            {
                return m_kolorTla1;
            }
            set
            {
                m_kolorTla1 = value;
                F_odswiez();
            }
        }

        public Color KolorTla2
        {
            get
            {
                return m_kolorTla2;
            }
            set
            {
                m_kolorTla2 = value;
                F_odswiez();
            }
        }

        public Color KolorFont
        {
            get
            {
                return m_kolorFont;
            }
            set
            {
                m_kolorFont = value;
                F_odswiez();
            }
        }

        public Color ZaznaczonyKolorTla1
        {
            get
            {
                return m_zaznaczonyKolorTla1;
            }
            set
            {
                m_zaznaczonyKolorTla1 = value;
                F_odswiez();
            }
        }

        public Color ZaznaczonyKolorTla2
        {
            get
            {
                return m_zaznaczonyKolorTla2;
            }
            set
            {
                m_zaznaczonyKolorTla2 = value;
                F_odswiez();
            }
        }

        public Color ZaznaczonyKolorFont
        {
            get
            {
                return m_zaznaczonyKolorFont;
            }
            set
            {
                m_zaznaczonyKolorFont = value;
                F_odswiez();
            }
        }

        public Color WybranyKolorTla1
        {
            get
            {
                return m_wybranyKolorTla1;
            }
            set
            {
                m_wybranyKolorTla1 = value;
                F_odswiez();
            }
        }

        public Color WybranyKolorTla2
        {
            get
            {
                return m_wybranyKolorTla2;
            }
            set
            {
                m_wybranyKolorTla2 = value;
                F_odswiez();
            }
        }

        public Color WybranyKolorFont
        {
            get
            {
                return m_wybranyKolorFont;
            }
            set
            {
                m_wybranyKolorFont = value;
                F_odswiez();
            }
        }

        public Color KliknietyKolorTla1
        {
            get
            {
                return m_kliknietyKolorTla1;
            }
            set
            {
                m_kliknietyKolorTla1 = value;
                F_odswiez();
            }
        }

        public Color KliknietyKolorTla2
        {
            get
            {
                return m_kliknietyKolorTla2;
            }
            set
            {
                m_kliknietyKolorTla2 = value;
                F_odswiez();
            }
        }

        public Color KliknietyKolorFont
        {
            get
            {
                return m_kliknietyKolorFont;
            }
            set
            {
                m_kliknietyKolorFont = value;
                F_odswiez();
            }
        }

        /// <summary>
        /// Refreshes before calling the base so the buttons take the new Font.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            F_odswiez();
            base.OnFontChanged(e);
        }


        /// <summary>
        /// Read only in przycisk_Click, so a new font shows on the next selection.
        /// </summary>
        public Font FontWybranegoElementu
        {
            get { return m_fontWybranegoElementu; }
            set { m_fontWybranegoElementu = value; }
        }

        /// <summary>
        /// Copies the stored colours, this control's Font and RamkaGrubosc to every button,
        /// assigning only values that differ. The normal colours and Font are set on the selected
        /// button as well, so any call here, such as a colour change, replaces that button's
        /// highlighted colours and font until it is selected again.
        /// </summary>
        private void F_odswiez()
        {
            if (m_przyciski != null)
            {
                foreach (ForestButton btn in m_przyciski)
                {
                    if (btn.KolorFont != KolorFont) btn.KolorFont = KolorFont;
                    if (btn.KolorTla1 != KolorTla1) btn.KolorTla1 = KolorTla1;
                    if (btn.KolorTla2 != KolorTla2) btn.KolorTla2 = KolorTla2;

                    if (btn.KliknietyKolorFont != KliknietyKolorFont) btn.KliknietyKolorFont = KliknietyKolorFont;
                    if (btn.KliknietyKolorTla1 != KliknietyKolorTla1) btn.KliknietyKolorTla1 = KliknietyKolorTla1;
                    if (btn.KliknietyKolorTla2 != KliknietyKolorTla2) btn.KliknietyKolorTla2 = KliknietyKolorTla2;

                    if (btn.ZaznaczonyKolorFont != ZaznaczonyKolorFont) btn.ZaznaczonyKolorFont = ZaznaczonyKolorFont;
                    if (btn.ZaznaczonyKolorTla1 != ZaznaczonyKolorTla1) btn.ZaznaczonyKolorTla1 = ZaznaczonyKolorTla1;
                    if (btn.ZaznaczonyKolorTla2 != ZaznaczonyKolorTla2) btn.ZaznaczonyKolorTla2 = ZaznaczonyKolorTla2;

                    if (btn.KolorSkrotu != m_kolorSkrotu) btn.KolorSkrotu = m_kolorSkrotu;

                    if (btn.Font != Font) btn.Font = Font;
                    if (btn.RamkaGrubosc != RamkaGrubosc) btn.RamkaGrubosc = RamkaGrubosc;
                }
            }            
        }

        /// <summary>
        /// Wybiera okreslona opcje
        /// </summary>
        /// <param name="index">index opcji, -1 wymusza "brak wyboru"</param>
        public void F_wybierzOpcje(int index)
        {
            // A negative index clears the highlight without raising WybranoPrzycisk, and an index
            // at or past the button count is ignored. A valid index follows the same path as a
            // click, including the event.
            if (index < 0)
            {
                przycisk_Click(null, null);
                return;
            }
            if (m_przyciski.Count > index)
            {
                przycisk_Click(m_przyciski[index], null);
            }
        }
    }
}
