/*
 * Implements a date-picker control made of day, month and year text fields, a grid of 31 day
 * buttons, month arrows and a button that folds the control between 33 and 364 pixels high. The
 * selected date in m_wybranaData drives the display: F_ustawDate rewrites the fields and lays out
 * the grid from it, and F_odswiez reapplies colours and enabled state before calling F_ustawDate
 * and F_ustawRozmiar. Keyboard and touch input go through the active-field index m_aktywnePole.
 * Leaving a field via F_zmienPole parses its text into a new date and raises ZmianaDaty when the
 * date actually changes.
 */
using Forest.Obiekty;
using MiviNor.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MiviNor
{
    public partial class ForestKalendarz : ForestUserControl
    {
        /// <summary>
        /// Height used while folded, when only the text fields row shows; F_ustawRozmiar applies
        /// it.
        /// </summary>
        private const int m_zwinietyHeight = 33;
        /// <summary>
        /// Height used while unfolded, large enough for the header and six rows of day buttons.
        /// </summary>
        private const int m_rozwinietyHeight = 364;
        private DateTime m_wybranaData;
        /// <summary>
        /// Day buttons in day order, so index i-1 holds day i; F_ustawStanyPrzyciskow depends on
        /// this order for layout and highlighting.
        /// </summary>
        private List<ForestButton> m_dniPrzyciski;

        /// <summary>
        /// Index of the field taking input: -1 none, 0 day, 1 month, 2 year.
        /// </summary>
        private int m_aktywnePole;
        /// <summary>
        /// Highest field index; F_zmienPole wraps around past it in both directions.
        /// </summary>
        private const int MAX_POLE = 2;
        private Color m_zaznaczonyDzienKolor;
        private Color m_zaznaczonyDzienFontKolor;
        private Color m_kolorRamkiTextBoxow;
        private Color m_kolorRamki;

        private bool m_zwiniety;
        private bool m_aktywny;
        /// <summary>
        /// Public setting: move to the next field once a field's text reaches full length.
        /// </summary>
        private bool m_autoPrzeskakiwanie;
        /// <summary>
        /// Temporary guard that F_ustawDate clears while it writes the fields itself, so those
        /// writes do not trigger the auto-jump handlers.
        /// </summary>
        private bool m_autoPrzeskakiwanieAktywne;
        private bool m_niedzielaCzerwona;

        /// <summary>
        /// Raised with the new date by the WybranaData setter and by F_deaktywujPole, each time
        /// only when the date really differs from the previous one.
        /// </summary>
        public event KalendarzZmianaDaty ZmianaDaty;
        public delegate void KalendarzZmianaDaty(object sender, DateTime e);

        /// <summary>
        /// Registration order of the buttons matters (day 1 first). The closing F_odswiez draws
        /// today's date and sets the folded height.
        /// </summary>
        public ForestKalendarz()
        {
            InitializeComponent();
            m_dniPrzyciski = new List<ForestButton>();
            m_dniPrzyciski.Add(bt_01);
            m_dniPrzyciski.Add(bt_02);
            m_dniPrzyciski.Add(bt_03);
            m_dniPrzyciski.Add(bt_04);
            m_dniPrzyciski.Add(bt_05);
            m_dniPrzyciski.Add(bt_06);
            m_dniPrzyciski.Add(bt_07);
            m_dniPrzyciski.Add(bt_08);
            m_dniPrzyciski.Add(bt_09);
            m_dniPrzyciski.Add(bt_10);
            m_dniPrzyciski.Add(bt_11);
            m_dniPrzyciski.Add(bt_12);
            m_dniPrzyciski.Add(bt_13);
            m_dniPrzyciski.Add(bt_14);
            m_dniPrzyciski.Add(bt_15);
            m_dniPrzyciski.Add(bt_16);
            m_dniPrzyciski.Add(bt_17);
            m_dniPrzyciski.Add(bt_18);
            m_dniPrzyciski.Add(bt_19);
            m_dniPrzyciski.Add(bt_20);
            m_dniPrzyciski.Add(bt_21);
            m_dniPrzyciski.Add(bt_22);
            m_dniPrzyciski.Add(bt_23);
            m_dniPrzyciski.Add(bt_24);
            m_dniPrzyciski.Add(bt_25);
            m_dniPrzyciski.Add(bt_26);
            m_dniPrzyciski.Add(bt_27);
            m_dniPrzyciski.Add(bt_28);
            m_dniPrzyciski.Add(bt_29);
            m_dniPrzyciski.Add(bt_30);
            m_dniPrzyciski.Add(bt_31);

            m_aktywnePole = -1;
            m_aktywny = true;
            m_wybranaData = DateTime.Today;
            m_zaznaczonyDzienKolor = Color.Cyan;
            m_zaznaczonyDzienFontKolor = Color.White;
            m_kolorRamkiTextBoxow = Color.FromArgb(0, 0x6A, 0xB2);
            m_kolorRamki = Color.FromArgb(0, 0x6A, 0xB2);
            m_zwiniety = true;
            m_autoPrzeskakiwanie = true;
            m_autoPrzeskakiwanieAktywne = true;
            m_niedzielaCzerwona = true;

            F_odswiez();
        }

        /// <summary>
        /// Applies the composited extended style so the window and its child controls paint
        /// double-buffered, which limits flicker while the day grid is moved. It is left out in the
        /// designer.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;

                if (!this.DesignMode)
                {
                    cp.ExStyle |= (+0x02000000 /*WS_EX_COMPOSITED*/);
                }
                return cp;
            }
        }

        /// <summary>
        /// Setting an equal value does nothing. A new value redraws the fields and grid before
        /// subscribers are notified, so handlers already see the updated display.
        /// </summary>
        public DateTime WybranaData
        {
            get
            {
                return m_wybranaData;
            }
            set
            {
                if (m_wybranaData != value)
                {
                    m_wybranaData = value;
                    F_ustawDate(m_wybranaData);
                    if (ZmianaDaty != null)
                    {
                        ZmianaDaty(this, m_wybranaData);
                    }
                }
            }
        }

        /// <summary>
        /// Folding selects the day field and unfolding clears the active field; either change
        /// commits the text of the field being left. F_odswiez then applies the matching height.
        /// </summary>
        public bool Zwiniety
        {
            get
            {
                return m_zwiniety;
            }
            set
            {
                if (m_zwiniety != value)
                {
                    m_zwiniety = value;
                    if (m_zwiniety)
                    {
                        F_zmienPole(0);
                    }
                    else
                    {
                        F_zmienPole();
                    }
                    F_odswiez();
                }
            }
        }

        public Color ZaznaczonyDzienKolor
        {
            get
            {
                return m_zaznaczonyDzienKolor;
            }
            set
            {
                if (m_zaznaczonyDzienKolor != value)
                {
                    m_zaznaczonyDzienKolor = value;
                    F_odswiez();
                }
            }
        }

        /// <summary>
        /// The setter does not redraw, so a new font colour shows only at the next F_ustawDate, for
        /// example after the date changes.
        /// </summary>
        public Color ZaznaczonyDzienFontColor
        {
            get
            {
                return m_zaznaczonyDzienFontKolor;
            }
            set
            {
                m_zaznaczonyDzienFontKolor = value;
            }
        }

        public Color KolorRamkiTextBoxow
        {
            get
            {
                return m_kolorRamkiTextBoxow;
            }
            set
            {
                if (m_kolorRamkiTextBoxow != value)
                {
                    m_kolorRamkiTextBoxow = value;
                    F_odswiez();
                }
            }
        }

        public Color KolorRamki
        {
            get
            {
                return m_kolorRamki;
            }
            set
            {
                if (m_kolorRamki != value)
                {
                    m_kolorRamki = value;
                    F_odswiez();
                }
            }
        }

        public bool Aktywny
        {
            get
            {
                return m_aktywny;
            }
            set
            {
                if (m_aktywny != value)
                {
                    m_aktywny = value;
                    F_odswiez();
                }
            }
        }

        /// <summary>
        /// Read only by the two text-change handlers, together with m_autoPrzeskakiwanieAktywne.
        /// </summary>
        public bool AutoPrzeskakiwanieTekstBoxow
        {
            get
            {
                return m_autoPrzeskakiwanie;
            }
            set
            {
                m_autoPrzeskakiwanie = value;
            }
        }

        /// <summary>
        /// Takes effect at the next grid redraw, because the setter does not refresh.
        /// </summary>
        public bool NiedzielaCzerwona
        {
            get
            {
                return m_niedzielaCzerwona;
            }
            set
            {
                m_niedzielaCzerwona = value;
            }
        }

        /// <summary>
        /// Toggles the backing field directly rather than through Zwiniety, so no F_odswiez runs
        /// and the day field is not selected. Instead the active field is committed and cleared.
        /// base.OnClick raises the control's own Click event for its container.
        /// </summary>
        private void bt_Rozwin_Click(object sender, EventArgs e)
        {
            m_zwiniety = !m_zwiniety;
            F_ustawRozmiar(m_zwiniety);
            F_zmienPole();
            base.OnClick(e);
        }

        /// <summary>
        /// Only the height changes, while the width is kept. The arrow image points down while
        /// folded and up while unfolded.
        /// </summary>
        private void F_ustawRozmiar(bool zwiniety)
        {
            if (zwiniety)
            {
                bt_Rozwin.Zdjecie = Properties.Resources.ForestListaStrzalkaWDol;
                Size = new Size(Size.Width, m_zwinietyHeight);
            }
            else
            {
                bt_Rozwin.Zdjecie = Properties.Resources.ForestListaStrzalkaWGore;
                Size = new Size(Size.Width, m_rozwinietyHeight);
            }
        }

        /// <summary>
        /// Fields are zero-padded: day 5 gives "05" and year 987 gives "0987". The header uses the
        /// full month name from the current culture's "MMMM" format, followed by the year.
        /// </summary>
        private void F_ustawDate(DateTime data)
        {

            int dzien = data.Day;
            int miesiac = data.Month;
            int rok = data.Year;

            int dniWMiesiacu = DateTime.DaysInMonth(rok, miesiac);

            string slownieMiesiac = data.ToString("MMMM");
            string slownieMiesiacRok = string.Format("{0} {1}", slownieMiesiac, rok);

            // The finally block restores the guard even if a text-change handler throws, so
            // auto-jumping is never left switched off.
            try
            {
                m_autoPrzeskakiwanieAktywne = false;
                tb_Dzien.Text = string.Format("{0:00}", dzien);
                tb_Miesiac.Text = string.Format("{0:00}", miesiac);
                tb_Rok.Text = string.Format("{0:0000}", rok);
            }
            finally
            {
                m_autoPrzeskakiwanieAktywne = true;
            }

            // Visibility is set before layout, while F_ustawStanyPrzyciskow positions all 31
            // buttons, hidden ones included.
            F_ustawWidocznoscPrzyciskow(dniWMiesiacu);
            F_ustawStanyPrzyciskow(data);
            lb_MonthYear.Text = slownieMiesiacRok;
        }

        /// <summary>
        /// DateTime.DaysInMonth returns 28 to 31, so the default branch is not reached for real
        /// months. Buttons 1 to 28 are never hidden here.
        /// </summary>
        private void F_ustawWidocznoscPrzyciskow(int dniWMiesiacu)
        {
            switch (dniWMiesiacu)
            {
                default:
                    return;
                case 28:
                    bt_29.Visible = false;
                    bt_30.Visible = false;
                    bt_31.Visible = false;
                    break;
                case 29:
                    bt_29.Visible = true;
                    bt_30.Visible = false;
                    bt_31.Visible = false;
                    break;
                case 30:
                    bt_29.Visible = true;
                    bt_30.Visible = true;
                    bt_31.Visible = false;
                    break;
                case 31:
                    bt_29.Visible = true;
                    bt_30.Visible = true;
                    bt_31.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Places each day button in a Monday-first week grid. Each cell is bt_01.Width wide and
        /// tall, and the grid starts 54 pixels from the top.
        /// </summary>
        private void F_ustawStanyPrzyciskow(DateTime data)
        {
            int szerokoscPrzycisku = bt_01.Width;
            int dzien = data.Day;

            DateTime dataWMiesiacu = new DateTime(data.Year, data.Month, 1);
            // DayOfWeek counts Sunday as 0. The steps below remap it to a column where Monday is 0
            // and Sunday is 6. For a month starting on a Wednesday, 3 becomes column 2.
            int dzienTygodnia = (int)dataWMiesiacu.DayOfWeek;
            int wiersz = 0;
            if (dzienTygodnia == (int)DayOfWeek.Sunday)
            {
                dzienTygodnia = 6;
            }
            else
            {
                dzienTygodnia -= 1;
            }

            for (int i = 1; i <= m_dniPrzyciski.Count; ++i)
            {
                // Continuing the Wednesday example: day 1 sits at x = 2·width, day 5 lands in
                // column 6 (Sunday), and day 6 wraps to column 0 of row 1.
                m_dniPrzyciski[i - 1].Location = new Point(dzienTygodnia * szerokoscPrzycisku, wiersz * szerokoscPrzycisku + 54);
                // The selected day gets a bold font and flat highlight colours, with both gradient
                // ends and both hover ends set to the same colour.
                if (i == dzien)
                {
                    m_dniPrzyciski[i - 1].Font = new Font("Tahoma", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
                    m_dniPrzyciski[i - 1].KolorTla1 = m_zaznaczonyDzienKolor;
                    m_dniPrzyciski[i - 1].KolorTla2 = m_zaznaczonyDzienKolor;
                    m_dniPrzyciski[i - 1].PodswietlonyKolor1 = m_zaznaczonyDzienKolor;
                    m_dniPrzyciski[i - 1].PodswietlonyKolor2 = m_zaznaczonyDzienKolor;
                    m_dniPrzyciski[i - 1].KolorFont = m_zaznaczonyDzienFontKolor;
                }
                else
                {
                    m_dniPrzyciski[i - 1].Font = new Font("Tahoma", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 238);
                    m_dniPrzyciski[i - 1].KolorTla1 = Color.White;
                    m_dniPrzyciski[i - 1].KolorTla2 = Color.FromArgb(213, 213, 213);
                    m_dniPrzyciski[i - 1].PodswietlonyKolor1 = Color.FromArgb(161, 161, 161);
                    m_dniPrzyciski[i - 1].PodswietlonyKolor2 = Color.FromArgb(136, 136, 136);
                    // Unselected days in the Sunday column turn red only when NiedzielaCzerwona is
                    // set.
                    m_dniPrzyciski[i - 1].KolorFont = (dzienTygodnia == 6) && m_niedzielaCzerwona ? Color.Red : Color.FromArgb(68, 68, 68);
                }
                // After the Sunday column the layout returns to column 0 and moves down one row.
                if (dzienTygodnia == 6)
                {
                    dzienTygodnia = 0;
                    ++wiersz;
                }
                else
                {
                    ++dzienTygodnia;
                }
            }
        }

        /// <summary>
        /// Re-applies all appearance state. When active, the text panels take KolorRamkiTextBoxow
        /// and the outer panel takes KolorRamki. When inactive, every border becomes white,
        /// matching the white panel fill. The method then redraws the date and size and passes the
        /// enabled state to every button.
        /// </summary>
        private void F_odswiez()
        {
            Color color;
            if (m_aktywny == true)
            {
                panel_Dzien.KolorRamki = panel_Miesiac.KolorRamki = panel_Rok.KolorRamki = color = KolorRamkiTextBoxow;
                panel_Dzien.Kolor1 = panel_Miesiac.Kolor1 = panel_Rok.Kolor1 = color = Color.White;
                panel_Main.KolorRamki = KolorRamki;

            }
            else
            {
                panel_Dzien.Kolor1 = color = Color.White;
                panel_Dzien.KolorRamki = color;
                panel_Miesiac.Kolor1 = color = Color.White;
                panel_Miesiac.KolorRamki = color;
                panel_Rok.Kolor1 = color = Color.White;
                panel_Rok.KolorRamki = color;
                panel_Main.KolorRamki = Color.White;
            }
            panel_Dzien.Aktywny = panel_Miesiac.Aktywny = panel_Rok.Aktywny = m_aktywny;

            F_ustawDate(m_wybranaData);
            F_ustawRozmiar(m_zwiniety);
            foreach (ForestButton button in m_dniPrzyciski)
            {
                button.Aktywny = m_aktywny;
            }
            bt_Right.Aktywny = bt_Left.Aktywny = m_aktywny;
        }

        /// <summary>
        /// Ignored when the control is inactive. AddMonths clamps the day to the target month's
        /// length, so moving one month forward from a 31st into a 30-day month gives the 30th.
        /// </summary>
        private void F_zmienMiesiac(int inkrementacja)
        {
            if (m_aktywny == false)
            {
                return;
            }
            var data = WybranaData;
            // Going through the setter redraws the fields and raises ZmianaDaty.
            WybranaData = data.AddMonths(inkrementacja);
            // This runs after the date is set, so deactivating the current field parses the
            // freshly rewritten text and does not undo the change with stale input.
            F_zmienPole();
        }

        private void bt_Right_Click(object sender, EventArgs e)
        {
            F_zmienMiesiac(1);
        }

        private void bt_Left_Click(object sender, EventArgs e)
        {
            F_zmienMiesiac(-1);
        }

        /// <summary>
        /// Inside a field the right arrow moves to the next field, and from the year field
        /// F_zmienPole wraps to the day field. With no field active it moves one month forward.
        /// </summary>
        private void F_StrzalkaPrawo()
        {
            switch (m_aktywnePole)
            {
                case (0):
                case (1):
                case (2):
                    F_zmienPole(m_aktywnePole + 1);
                    break;
                case (-1):
                    F_zmienMiesiac(1);
                    break;
            }
        }

        /// <summary>
        /// This mirrors F_StrzalkaPrawo: from the day field F_zmienPole wraps to the year field,
        /// and with no field active it moves one month back.
        /// </summary>
        private void F_StrzalkaLewo()
        {
            switch (m_aktywnePole)
            {
                case (0):
                case (1):
                case (2):
                    F_zmienPole(m_aktywnePole - 1);
                    break;
                case (-1):
                    F_zmienMiesiac(-1);
                    break;
            }
        }

        /// <summary>
        /// Keeps the current year and month and replaces only the day. The active field is cleared
        /// afterwards, in the same order as F_zmienMiesiac.
        /// </summary>
        private void F_ustawDzien(int wybranyDzien)
        {
            if (m_aktywny == false)
            {
                return;
            }
            var data = WybranaData;
            DateTime nowaData = new DateTime(data.Year, data.Month, wybranyDzien);
            WybranaData = nowaData;
            F_zmienPole();
        }

        private void bt_01_Click(object sender, EventArgs e)
        {
            F_ustawDzien(1);
        }

        private void bt_02_Click(object sender, EventArgs e)
        {
            F_ustawDzien(2);
        }

        private void bt_03_Click(object sender, EventArgs e)
        {
            F_ustawDzien(3);
        }

        private void bt_04_Click(object sender, EventArgs e)
        {
            F_ustawDzien(4);
        }

        private void bt_05_Click(object sender, EventArgs e)
        {
            F_ustawDzien(5);
        }

        private void bt_06_Click(object sender, EventArgs e)
        {
            F_ustawDzien(6);
        }

        private void bt_07_Click(object sender, EventArgs e)
        {
            F_ustawDzien(7);
        }

        private void bt_08_Click(object sender, EventArgs e)
        {
            F_ustawDzien(8);
        }

        private void bt_09_Click(object sender, EventArgs e)
        {
            F_ustawDzien(9);
        }

        private void bt_10_Click(object sender, EventArgs e)
        {
            F_ustawDzien(10);
        }

        private void bt_11_Click(object sender, EventArgs e)
        {
            F_ustawDzien(11);
        }

        private void bt_12_Click(object sender, EventArgs e)
        {
            F_ustawDzien(12);
        }

        private void bt_13_Click(object sender, EventArgs e)
        {
            F_ustawDzien(13);
        }

        private void bt_14_Click(object sender, EventArgs e)
        {
            F_ustawDzien(14);
        }

        private void bt_15_Click(object sender, EventArgs e)
        {
            F_ustawDzien(15);
        }

        private void bt_16_Click(object sender, EventArgs e)
        {
            F_ustawDzien(16);
        }

        private void bt_17_Click(object sender, EventArgs e)
        {
            F_ustawDzien(17);
        }

        private void bt_18_Click(object sender, EventArgs e)
        {
            F_ustawDzien(18);
        }

        private void bt_19_Click(object sender, EventArgs e)
        {
            F_ustawDzien(19);
        }

        private void bt_20_Click(object sender, EventArgs e)
        {
            F_ustawDzien(20);
        }

        private void bt_21_Click(object sender, EventArgs e)
        {
            F_ustawDzien(21);
        }

        private void bt_22_Click(object sender, EventArgs e)
        {
            F_ustawDzien(22);
        }

        private void bt_23_Click(object sender, EventArgs e)
        {
            F_ustawDzien(23);
        }

        private void bt_24_Click(object sender, EventArgs e)
        {
            F_ustawDzien(24);
        }

        private void bt_25_Click(object sender, EventArgs e)
        {
            F_ustawDzien(25);
        }

        private void bt_26_Click(object sender, EventArgs e)
        {
            F_ustawDzien(26);
        }

        private void bt_27_Click(object sender, EventArgs e)
        {
            F_ustawDzien(27);
        }

        private void bt_28_Click(object sender, EventArgs e)
        {
            F_ustawDzien(28);
        }

        private void bt_29_Click(object sender, EventArgs e)
        {
            F_ustawDzien(29);
        }

        private void bt_30_Click(object sender, EventArgs e)
        {
            F_ustawDzien(30);
        }

        private void bt_31_Click(object sender, EventArgs e)
        {
            F_ustawDzien(31);
        }

        /// <summary>
        /// Selects the clicked field when active, then offers touch entry, which checks m_aktywny
        /// again itself. The same pattern is repeated for month and year.
        /// </summary>
        private void panel_Dzien_Click(object sender, EventArgs e)
        {
            if (m_aktywny == true)
            {
                F_zmienPole(0);
            }
            F_wprowadzTekstDotykowo(sender);
            base.OnClick(e);
        }

        private void panel_Miesiac_Click(object sender, EventArgs e)
        {
            if (m_aktywny == true)
            {
                F_zmienPole(1);
            }
            F_wprowadzTekstDotykowo(sender);
            base.OnClick(e);
        }

        private void panel_Rok_Click(object sender, EventArgs e)
        {
            if (m_aktywny == true)
            {
                F_zmienPole(2);
            }
            F_wprowadzTekstDotykowo(sender);
            base.OnClick(e);
        }

        /// <summary>
        /// A four-character year moves back to the day field, which also commits the year through
        /// F_deaktywujPole.
        /// </summary>
        private void tb_Rok_ZmianaTekstu(string tekst)
        {
            if ((m_autoPrzeskakiwanie == true) && (m_autoPrzeskakiwanieAktywne == true))
            {
                if (string.IsNullOrEmpty(tekst) == false)
                {
                    if (tekst.Length == 4)
                    {
                        F_zmienPole(0);
                    }
                }
            }
        }

        /// <summary>
        /// For the two-digit fields, a second character moves to the next field index. From the
        /// month field that is the year field.
        /// </summary>
        private void tb_DzienMiesiac_ZmianaTekstu(string tekst)
        {
            if ((m_autoPrzeskakiwanie == true) && (m_autoPrzeskakiwanieAktywne == true))
            {
                if (string.IsNullOrEmpty(tekst) == false)
                {
                    if (tekst.Length == 2)
                    {
                        F_zmienPole(m_aktywnePole + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Works only while active and when the touch interface setting is on. It asks the
        /// on-screen keyboard for text and forces it to the field's length: "7" becomes "07" for a
        /// day, and "20245" is cut to "2024" for a year. An empty answer leaves the field
        /// unchanged. The text is only written here, and it is parsed into a date when the field is
        /// left.
        /// </summary>
        private void F_wprowadzTekstDotykowo(object sender)
        {
            if ((m_aktywny == true) && (KontrolkiUstawienia.InterfejsDotykowy == true))
            {
                ForestPanel panel = null;
                ForestTextBox tb = null;
                string nazwaEdytowanegoPola = string.Empty;

                string wprowadzonyText = string.Empty;
                int dlugoscPola = 2;

                if (sender == panel_Dzien)
                {
                    panel = panel_Dzien;
                    tb = tb_Dzien;
                    nazwaEdytowanegoPola = "Dzień";
                }
                else if (sender == panel_Miesiac)
                {
                    panel = panel_Miesiac;
                    tb = tb_Miesiac;
                    nazwaEdytowanegoPola = "Miesiąc";
                }
                else if (sender == panel_Rok)
                {
                    panel = panel_Rok;
                    tb = tb_Rok;
                    nazwaEdytowanegoPola = "Rok";
                    dlugoscPola = 4;
                }
                if ((panel != null) && (tb != null))
                {
                    wprowadzonyText = Kontekst.IPresenter.WprowadzZklawiaturyEkranowej(nazwaEdytowanegoPola, string.Empty, -1, false, panel, false, false);
                    if (string.IsNullOrEmpty(wprowadzonyText) == false)
                    {
                        if (wprowadzonyText.Length > dlugoscPola)
                        {
                            wprowadzonyText = wprowadzonyText.Substring(0, dlugoscPola);
                        }
                        else if (wprowadzonyText.Length < dlugoscPola)
                        {
                            wprowadzonyText = new string('0', dlugoscPola - wprowadzonyText.Length) + wprowadzonyText;
                        }
                        tb.Text = wprowadzonyText;
                    }
                }
            }
        }

        private void text_panel_MouseDown(object sender, MouseEventArgs e)
        {
        }

        #region PRZYJMIJ ODDAJ FOCUS

        /// <summary>
        /// Selects the day field only if no field is active, so an existing selection is kept.
        /// </summary>
        public override void F_przyjmijFocus()
        {
            if (m_aktywnePole < 0)
            {
                F_zmienPole(0);
            }
        }

        /// <summary>
        /// Commits and clears the active field, then resets all three boxes to the no-selection
        /// state.
        /// </summary>
        public override void F_oddajFocus()
        {
            F_zmienPole();
            this.tb_Dzien.Stan = MiviNor.ForestTextBox.StanEnum.Brak;
            this.tb_Miesiac.Stan = MiviNor.ForestTextBox.StanEnum.Brak;
            this.tb_Rok.Stan = MiviNor.ForestTextBox.StanEnum.Brak;
        }

        #endregion

        #region AKTYWACJA DEAKTYWACJA PÓL

        /// <summary>
        /// Puts the chosen box into the whole-text-selected state, so the next digit replaces its
        /// content. For -1 no box changes, but the index is still recorded.
        /// </summary>
        private void F_aktywujPole(int numerPola)
        {
            switch (numerPola)
            {
                case (0):
                    tb_Dzien.Stan = ForestTextBox.StanEnum.Zaznaczenie;
                    break;
                case (1):
                    tb_Miesiac.Stan = ForestTextBox.StanEnum.Zaznaczenie;
                    break;
                case (2):
                    tb_Rok.Stan = ForestTextBox.StanEnum.Zaznaczenie;
                    break;
            }
            m_aktywnePole = numerPola;
        }

        /// <summary>
        /// Turns the leaving field's text into a date. Text that is not a number, or a number that
        /// makes an impossible date, falls back to the current date. For example, month "2" while
        /// the day is 30 makes the DateTime constructor throw, and the catch keeps the old date.
        /// </summary>
        private void F_deaktywujPole(int numerPola)
        {
            DateTime? nowaData = null;
            string wpisanaData = string.Empty;
            int intWartoscWpisana = 0;
            switch (numerPola)
            {
                case (0):
                    tb_Dzien.Stan = ForestTextBox.StanEnum.Brak;
                    if (int.TryParse(tb_Dzien.Text, out intWartoscWpisana) == false)
                    {
                        nowaData = m_wybranaData;
                    }
                    else
                    {
                        try
                        {
                            nowaData = new DateTime(m_wybranaData.Year, m_wybranaData.Month, intWartoscWpisana);
                        }
                        catch
                        {
                            nowaData = m_wybranaData;
                        }
                    }
                    break;
                case (1):
                    tb_Miesiac.Stan = ForestTextBox.StanEnum.Brak;
                    if (int.TryParse(tb_Miesiac.Text, out intWartoscWpisana) == false)
                    {
                        nowaData = m_wybranaData;
                    }
                    else
                    {
                        try
                        {
                            nowaData = new DateTime(m_wybranaData.Year, intWartoscWpisana, m_wybranaData.Day);
                        }
                        catch
                        {
                            nowaData = m_wybranaData;
                        }
                    }
                    break;
                case (2):
                    tb_Rok.Stan = ForestTextBox.StanEnum.Brak;
                    if (int.TryParse(tb_Rok.Text, out intWartoscWpisana) == false)
                    {
                        nowaData = m_wybranaData;
                    }
                    else
                    {
                        try
                        {
                            // Years are limited to 1753 through 9999, the SqlDateTime range named
                            // in the message. Other years are sent into the same catch fallback by
                            // the thrown exception.
                            if ((intWartoscWpisana >= 1753) && (intWartoscWpisana <= 9999))
                            {
                                nowaData = new DateTime(intWartoscWpisana, m_wybranaData.Month, m_wybranaData.Day);
                            }
                            else
                            {
                                throw new ArgumentException("Data w przedziale spoza SqlDateTime");
                            }
                        }
                        catch
                        {
                            nowaData = m_wybranaData;
                        }
                    }
                    break;
            }
            // nowaData stays null only when no field was active (-1), so clearing an empty
            // selection changes nothing.
            if (nowaData != null)
            {
                var staraData = m_wybranaData;
                // The backing field is written directly, not through the setter, so the old value
                // can be compared. F_ustawDate always runs, which rewrites any rejected input with
                // the current date's digits.
                m_wybranaData = nowaData.Value;
                F_ustawDate(nowaData.Value);
                if (((ZmianaDaty != null) && (staraData != m_wybranaData)))
                {
                    ZmianaDaty(this, m_wybranaData);
                }
            }
        }

        /// <summary>
        /// Out-of-range indices wrap: 3 becomes 0 and -1 becomes 2. To clear the selection use the
        /// parameterless overload. The old field is deactivated before the new one is activated, so
        /// its text is committed first.
        /// </summary>
        private void F_zmienPole(int numerPola)
        {
            int nowePole = numerPola;
            if (nowePole > MAX_POLE)
            {
                nowePole = 0;
            }
            else if (nowePole < 0)
            {
                nowePole = MAX_POLE;
            }
            F_deaktywujPole(m_aktywnePole);
            F_aktywujPole(nowePole);
        }

        /// <summary>
        /// Commits the active field, if any, and leaves no field selected.
        /// </summary>
        private void F_zmienPole()
        {
            int nowePole = -1;
            F_deaktywujPole(m_aktywnePole);
            F_aktywujPole(nowePole);
        }

        /// <summary>
        /// A click on the outer panel selects the day field only when nothing is selected, so it
        /// does not reset an existing choice.
        /// </summary>
        private void panel_Main_Click(object sender, EventArgs e)
        {
            if ((m_aktywny == true) && (m_aktywnePole < 0))
            {
                F_zmienPole(0);
            }
            base.OnClick(e);
        }

        /// <summary>
        /// Non-digits are dropped. A box whose whole text is selected is replaced by the digit, and
        /// a box showing a caret gets the digit inserted at the caret. Boxes in any other state
        /// ignore input.
        /// </summary>
        public void F_obsluzZnakZwykly(char znak)
        {
            if (Char.IsDigit(znak) == false)
            {
                return;
            }
            ForestTextBox wybranyTextBox = null;
            switch (m_aktywnePole)
            {
                case (0):
                    wybranyTextBox = tb_Dzien;
                    break;
                case (1):
                    wybranyTextBox = tb_Miesiac;
                    break;
                case (2):
                    wybranyTextBox = tb_Rok;
                    break;
                case -1:
                    break;
            }
            if (wybranyTextBox != null)
            {
                if (wybranyTextBox.Stan == ForestTextBox.StanEnum.Zaznaczenie)
                {
                    wybranyTextBox.Text = znak.ToString();
                }
                else if (wybranyTextBox.Stan == ForestTextBox.StanEnum.Karetka)
                {
                    wybranyTextBox.F_wstawZnak(znak);
                }
            }
        }
        /// <summary>
        /// Handled only while active. Space toggles folding through Zwiniety, and Back deletes the
        /// character before the caret in the active box. Left and Right go to the arrow handlers,
        /// and other keys are ignored.
        /// </summary>
        public void F_obsluzZnakSpecjalnyDown(Keys e)
        {
            if (m_aktywny == false)
            {
                return;
            }
            switch (e)
            {
                case (Keys.Space):
                    Zwiniety = !m_zwiniety;
                    break;
                case (Keys.Back):
                    switch (m_aktywnePole)
                    {
                        case (0):
                            tb_Dzien.F_usunZnakPrzedKaretka();
                            break;
                        case (1):
                            tb_Miesiac.F_usunZnakPrzedKaretka();
                            break;
                        case (2):
                            tb_Rok.F_usunZnakPrzedKaretka();
                            break;
                    }
                    break;
                case (Keys.Right):
                    F_StrzalkaPrawo();
                    break;
                case (Keys.Left):
                    F_StrzalkaLewo();
                    break;
            }
        }
        #endregion
    }
}
