/*
 * Provides an on-screen numeric keypad that turns mouse presses on its cells into events rather
 * than typing into any control. Digit, decimal-separator and minus presses go through
 * F_wyslijKlawisz to NacisnietoZnak as characters, while backspace and delete presses raise
 * NacisnietoKlawisz with a Keys value. The public F_obsluz methods let a caller route physical
 * keyboard input through the same two events. PokazujZnakMinus switches whether the minus cell
 * shows its sign and reacts to presses.
 */
using System;
using System.Windows.Forms;

namespace MiviNor
{
    public partial class ForestKlawiaturaNumeryczna : ForestUserControl
    {
        #region Zdarzenia i delegaty

        public delegate void NacisnietoKlawiszZnak(Char znak);
        /// <summary>
        /// Raised with the character a cell stands for; subscribers decide what to do with it.
        /// </summary>
        public event NacisnietoKlawiszZnak NacisnietoZnak;

        public delegate void NacisnietoKlawiszDelegat(Keys klawisz);
        /// <summary>
        /// Raised only with Keys.Back or Keys.Delete, from the cells or from the F_obsluz methods.
        /// </summary>
        public event NacisnietoKlawiszDelegat NacisnietoKlawisz;

        #endregion

        #region Zmienne prywatne

        /// <summary>
        /// Defaults to false, but UsunMinus runs only from the property setter, so the constructor
        /// alone does not apply it to the minus cell.
        /// </summary>
        private Boolean m_pokazujZnakMinus;

        #endregion

        #region Właściwości

        public bool PokazujZnakMinus { get => m_pokazujZnakMinus; set { m_pokazujZnakMinus = value; UsunMinus(!m_pokazujZnakMinus); } }

        #endregion

        #region Nadpisania procedur systemowych

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams params1 = base.CreateParams;
                // Composited painting double-buffers the control and its children to cut flicker;
                // it is skipped in the designer.
                const int WS_EX_COMPOSITED = 0x2000000;
                if (DesignMode == false)
                {
                    params1.ExStyle = params1.ExStyle | WS_EX_COMPOSITED;
                }
                return params1;
            }
        }

        #endregion

        #region Metody prywatne

        private void UsunMinus(bool czyUsunac)
        {
            if (czyUsunac == true)
            {
                c_minus.Text = string.Empty;
                // Detaching the handler means a blank minus cell sends nothing when pressed.
                c_minus.MouseDown -= new MouseEventHandler(c_minus_MouseDown);
            }
            else
            {
                c_minus.Text = @"-";
                // Removing before adding keeps exactly one subscription even if the property is
                // set to true several times; removing a handler that is not attached does nothing.
                c_minus.MouseDown -= new MouseEventHandler(c_minus_MouseDown);
                c_minus.MouseDown += new MouseEventHandler(c_minus_MouseDown);
            }
        }

        #endregion

        #region Konstruktory

        public ForestKlawiaturaNumeryczna()
        {
            InitializeComponent();
        }

        #endregion

        #region Metody chronione

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            // Keeps the layout panel's background in step with the control's, since the panel
            // would otherwise cover it.
            tableLayoutPanel1.BackColor = BackColor;
        }

        #endregion

        #region Metody prywatne

        private void F_wyslijKlawisz(Char znak)
        {
            // With no subscribers the press is silently dropped.
            if (NacisnietoZnak != null) NacisnietoZnak(znak);
        }

        #endregion

        #region Metody publiczne

        /// <summary>
        /// Only Keys.Back is forwarded on key down; every other key is ignored.
        /// </summary>
        public new void F_obsluzZnakSpecjalnyDown(Keys e)
        {
            if (e == Keys.Back)
            {
                if (NacisnietoKlawisz != null) NacisnietoKlawisz(Keys.Back);
                return;
            }
        }

        /// <summary>
        /// Only Keys.Delete is forwarded, and on key up rather than down.
        /// </summary>
        public new void F_obsluzZnakSpecjalnyUp(Keys e)
        {
            if (e == Keys.Delete)
            {
                if (NacisnietoKlawisz != null) NacisnietoKlawisz(Keys.Delete);
                return;
            }
        }

        public new void F_obsluzZnakZwykly(Char znak)
        {
            F_wyslijKlawisz(znak);
        }

        #endregion

        #region Zdarzenia

        private void c_7_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('7');
        }

        private void c_8_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('8');
        }

        private void c_9_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('9');
        }

        private void c_4_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('4');
        }

        private void c_5_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('5');
        }

        private void c_6_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('6');
        }

        private void c_1_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('1');
        }

        private void c_2_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('2');
        }

        private void c_3_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('3');
        }

        private void c_back_MouseDown(object sender, MouseEventArgs e)
        {
            if (NacisnietoKlawisz != null) NacisnietoKlawisz(Keys.Back);
        }

        private void c_delete_MouseDown(object sender, MouseEventArgs e)
        {
            if (NacisnietoKlawisz != null) NacisnietoKlawisz(Keys.Delete);
        }

        private void c_przecinek_MouseDown(object sender, MouseEventArgs e)
        {
            // Sends just the first character of the current culture's separator, for example ','
            // under Polish settings or '.' under en-US.
            F_wyslijKlawisz(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]);
        }

        private void c_minus_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('-');
        }

        #endregion

        private void c_0_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('0');
        }

        private void c_0_Click(object sender, EventArgs e)
        {
        }
    }
}
