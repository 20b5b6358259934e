/*
 * Serves as the base borderless dialog form: it fades itself in with a timer, keeps keyboard focus
 * on a tiny hidden text box, and sends chosen command keys to OnKeyDown. F_pokazDialog picks an
 * opacity step and starts the display timer. Each tick raises Opacity until it reaches 1, then
 * stops the timer and raises Wyswietlony. F_zamknijDialog, or the closing timer, closes the form,
 * and OnFormClosed then raises Closing. Activation hides the cursor if the setting asks for it and
 * moves focus back to the hidden box. Subclasses fill in the empty virtual F_ hooks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Forest.Obiekty;

namespace MiviNor
{
    public class ForestDialog : Form, IFocusable
    {
        public delegate void ClosingDelegat(ForestDialog dialog);

        public delegate void WyswietlonyDelegat(ForestDialog dialog);

        protected int m_wysokoscPaneluMultiDokumentow = 60;

        private bool m_zmienilStanDzialnia;

        protected int m_liczbaKrokowZamykania = 6;

        protected Timer c_zegarWyswietlania = new Timer(); // Te zegary steruj¹ efektami wyœwietlania 
                                                           // i zamykania okien dialogowych
        protected Timer c_zegarZamykania = new Timer();

        protected bool m_optymalizacjaRysowania = true;

        protected Image c_zdjecieDialogu;

        private Control c_kontrolkaNadrzedna;

        private bool m_subskrybujeZdarzenia;

        protected Point m_korektaLokalizacji;
        /// <summary>
        /// Opacity step per display tick, set by F_pokazDialog to 1 or 0.2; with 0.2 from 0 it
        /// takes about five ticks to reach 1, and the following tick ends the fade.
        /// </summary>
        protected double m_zwiekszeniePrzezroczystosci;

        protected bool m_wyswietlony;

        private IContainer components;

        public bool ZmienilStanDzialnia
        {
            get => m_zmienilStanDzialnia;
            set => m_zmienilStanDzialnia = value;
        }

        /// <summary>
        /// Takes ownership of the assigned image, disposing the previous one on each replacement;
        /// there is no getter.
        /// </summary>
        public Image ZdjecieDialogu
        {
            set
            {
                if (c_zdjecieDialogu != null)
                {
                    c_zdjecieDialogu.Dispose();
                }

                c_zdjecieDialogu = null;
                c_zdjecieDialogu = value;
            }
        }

        public Control KontrolkaNadrzedna
        {
            get => c_kontrolkaNadrzedna;
            set => c_kontrolkaNadrzedna = value;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }

        /// <summary>
        /// Raised from OnFormClosed after base processing, so handlers receive a dialog that has
        /// already closed.
        /// </summary>
        public event ClosingDelegat Closing;

        public event WyswietlonyDelegat Wyswietlony;

        public bool SubskrybujeZdarzenia
        {
            get => m_subskrybujeZdarzenia;
            set => m_subskrybujeZdarzenia = value;
        }

        public Point KorektaLokalizacji
        {
            get => m_korektaLokalizacji;
            set => m_korektaLokalizacji = value;
        }

        /// <summary>
        /// The form itself is not selectable, so focus lands on c_focus, which is sent behind any
        /// other controls; the timers are wired here but stay disabled until a show or close starts
        /// them.
        /// </summary>
        public ForestDialog()
        {
            InitializeComponent();

            CausesValidation = false;
            SetStyle(ControlStyles.Selectable, false);

            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            DoubleBuffered = true;

            c_focus.SendToBack();
            c_zegarZamykania.Interval = 30;
            c_zegarZamykania.Tick += c_zegarZamykania_Tick;
            c_zegarWyswietlania.Interval = 5;
            c_zegarWyswietlania.Tick += c_zegarWyswietlania_Tick;
        }

        /// <summary>
        /// Default closing effect: the first tick stops the timer and closes; overrides can run
        /// their own steps before doing so.
        /// </summary>
        protected virtual void F_obsluzZegarZamykania()
        {
            c_zegarZamykania.Enabled = false;
            Close();
        }

        private void c_zegarZamykania_Tick(object sender, EventArgs e)
        {
            F_obsluzZegarZamykania();
        }

        /// <summary>
        /// With a step of 1 the form is already at Opacity 1, so the first tick stops the timer and
        /// raises Wyswietlony.
        /// </summary>
        protected virtual void F_obsluzZegarWyswietlania()
        {
            if (Opacity < 1d)
            {
                Opacity += m_zwiekszeniePrzezroczystosci;
            }
            else
            {
                c_zegarWyswietlania.Enabled = false;
                if (Wyswietlony != null)
                {
                    Wyswietlony.Invoke(this);
                }
            }
        }

        private void c_zegarWyswietlania_Tick(object sender, EventArgs e)
        {
            F_obsluzZegarWyswietlania();
        }

        protected override void OnActivated(EventArgs e)
        {
            if (KontrolkiUstawienia.UkrywajKursor)
            {
                Cursor.Hide();
            }

            base.OnActivated(e);
            // Runs after base activation so focus is moved to c_focus on every activation, not
            // only the first.
            F_oddajFocus();
        }

        private TextBox c_focus;

        /// <summary>
        /// CreateParams is read when the window handle is created, so changing
        /// m_optymalizacjaRysowania later has no effect until the handle is recreated; the designer
        /// is excluded.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams t_parametry = base.CreateParams;

                if (m_optymalizacjaRysowania)
                {
                    if (DesignMode == false)
                    {
                        t_parametry.ExStyle = t_parametry.ExStyle | 0x2000000; // WS_EX_ COMPOSITED
                    }
                }

                return t_parametry;
            }
        }

        /// <summary>
        /// These keys are caught before the focused control gets them, so Tab does not move focus
        /// and Ctrl+V does not paste into c_focus; returning true marks them handled after the
        /// form's KeyDown handlers have seen them.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Capital)
            {
                var args = new KeyEventArgs(keyData);
                OnKeyDown(args);
                return true;
            }

            // keyData is passed as is, so handlers can tell Tab from Shift+Tab.
            if (keyData == Keys.Tab || keyData == (Keys.Tab | Keys.Shift))
            {
                var args = new KeyEventArgs(keyData);
                OnKeyDown(args);
                return true;
            }

            if (keyData == (Keys.M | Keys.Alt))
            {
                var args = new KeyEventArgs(Keys.M | Keys.Alt);
                OnKeyDown(args);
                return true;
            }

            if (keyData == (Keys.D | Keys.Alt))
            {
                var args = new KeyEventArgs(Keys.D | Keys.Alt);
                OnKeyDown(args);
                return true;
            }

            if (keyData == (Keys.V | Keys.Control))
            {
                var args = new KeyEventArgs(Keys.V | Keys.Control);
                OnKeyDown(args);
                return true;
            }

            if (keyData == (Keys.G | Keys.Control))
            {
                var args = new KeyEventArgs(Keys.G | Keys.Control);
                OnKeyDown(args);
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        public bool DialogAktualnieWyswietlony
        {
            get => m_wyswietlony;
            set => m_wyswietlony = value;
        }

        /// <summary>
        /// Clears the shown flag before Close, so Closing handlers already see
        /// DialogAktualnieWyswietlony as false.
        /// </summary>
        public virtual void F_zamknijDialog()
        {
            m_wyswietlony = false;
            Close();
        }

        /// <summary>
        /// Hides the form and starts the display timer in both branches, so Wyswietlony is always
        /// raised: after the fade, or on the first tick when effects are off.
        /// </summary>
        public virtual void F_pokazDialog()
        {
            m_wyswietlony = true;
            if (KontrolkiUstawienia.EfektyGraficzne == false)
            {
                m_zwiekszeniePrzezroczystosci = 1d;
            }
            else
            {
                m_zwiekszeniePrzezroczystosci = 0.2d;
            }

            Visible = false;
            if (KontrolkiUstawienia.EfektyGraficzne)
            {
                Opacity = 0d;
                c_zegarWyswietlania.Enabled = true;
            }
            else
            {
                Opacity = 1d;
                c_zegarWyswietlania.Enabled = true;
            }
        }

        public virtual void F_resetuj()
        {
        }

        public virtual void F_obsluzZnakSpecjalnyDown(Keys e)
        {
        }

        public virtual void F_obsluzZnakSpecjalnyUp(Keys e)
        {
        }

        public virtual void F_obsluzZnakZwykly(char znak)
        {
        }

        public virtual void F_obsluzKolkoMyszy(int delta)
        {
        }

        public virtual void F_inicjuj()
        {
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
        }

        /// <summary>
        /// Does nothing before the handle exists; otherwise it clears c_focus so it starts empty
        /// each time focus returns to it.
        /// </summary>
        public virtual void F_oddajFocus()
        {
            if (Created == true)
            {
                Kontekst.Dymek.F_wylaczDymek();
                ActiveControl = c_focus;
                c_focus.Text = string.Empty;
                c_focus.Focus();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (Closing != null)
            {
                Closing.Invoke(this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// c_focus is 1x10 pixels at x -3 with a 1.5-point font, so it stays almost invisible but
        /// can still take focus. KeyPreview lets the form see keys before its controls do. The
        /// manual start position leaves placement to the caller.
        /// </summary>
        private void InitializeComponent()
        {
            c_focus = new TextBox();
            SuspendLayout();
            // 
            // c_focus
            // 
            c_focus.BackColor = SystemColors.Control;
            c_focus.Font = new Font("Microsoft Sans Serif", 1.5f, FontStyle.Regular, GraphicsUnit.Point, 238);
            c_focus.Location = new Point(-3, 3);
            c_focus.Name = "c_focus";
            c_focus.Size = new Size(1, 10);
            c_focus.TabIndex = 0;
            // 
            // ForestDialog
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(292, 266);
            Controls.Add(c_focus);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Name = "ForestDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "Form1";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
