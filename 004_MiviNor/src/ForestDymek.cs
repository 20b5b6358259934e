/*
 * Shows a borderless popup that draws a red speech bubble with a curved pointer along its top edge
 * and a header text, placed just under a given control. The public F_pokazDymek adds up the
 * control's ancestor offsets plus caller offsets to get a position, pushes it back inside the
 * owner form, sizes the height from the header's line count through F_rozszerz, and then shows it.
 * A 25 ms timer fades it in from zero opacity. The designer sets the background colour equal to
 * TransparencyKey, so only what OnPaint and the child panels draw stays visible; any key press
 * hides it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MiviNor
{
    public partial class ForestDymek : Form
    {
        /// <summary>
        /// Holds the topmost ancestor found by OnParentChanged, not the direct parent.
        /// </summary>
        Control m_rodzic = null;
        public Control Rodzic
        {
            get { return m_rodzic; }
            set { m_rodzic = value; }
        }

        /// <summary>
        /// Raised by F_pokazDymek only when a hidden bubble is shown, and by forestButton1_Click_1.
        /// </summary>
        public event RozwinDymekDelegat RozwinDymek = null;
        public delegate void RozwinDymekDelegat();

        /// <summary>
        /// Stores the description from F_pokazDymek; the default text replaces an empty string
        /// here.
        /// </summary>
        string m_opis = null;
        Form m_forma = null;
              

        //KONSTRUKTOR
        public ForestDymek()
        {
            InitializeComponent();

            this.CausesValidation = true;
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.CacheText, true);
            this.SetStyle(ControlStyles.Selectable, false);            
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);            

            // Runs before the Tick handler and interval are set and while m_forma is still null;
            // the bubble is then hidden straight away.
            F_pokazDymek();
            this.Visible = false;
            c_zegarWyswietlania.Tick += new EventHandler(c_zegarWyswietlania_Tick);
            c_zegarWyswietlania.Interval = 25;
        }
        
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Adds WS_EX_COMPOSITED, so the form and its child controls are painted together
                // with double buffering, which limits flicker while the opacity fades.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        int m_minimalnaWysokosc = 100;

        Timer c_zegarWyswietlania = new Timer();

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

        }
        
        /// <summary>
        /// Last computed height; F_pokazDymek reads it for the bottom overhang before F_rozszerz
        /// updates it.
        /// </summary>
        int m_wysokosc = 120;

        /// <summary>
        /// Przerysowanie dymka calkowite. Przesuniecie trojkata pionowego
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rt = new Rectangle(0, 28, this.Width - 4, this.Height - 28 - 3);
            Color kol1 = Color.FromArgb(206, 26, 30);
            Color kol2 = Color.FromArgb(206, 26, 30);

            // Integer division keeps this offset small: a height of 254 gives (254-100)/77 = 2,
            // while 120 or 90 both give 0 because the result truncates toward zero.
            int wysoL = (this.Height - 100) / 77;
            Point lokalizacja = new Point(this.Width / 2 - 29, 30 + wysoL);

            forestPanel2.Location = lokalizacja;
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // Both colours are the same, so the gradient fills as one solid colour.
            LinearGradientBrush br1 = new LinearGradientBrush(rt, kol1, kol2, 0.0f);

            //Wysokoc cienia, "szczytu" dymka
            int wysoC = (this.Height - 100) / 77;

            Pen p = new Pen(new SolidBrush(Color.Black));
            Point p0 = new Point(this.Width / 2 - 30, 30 + wysoC);
            Point p1 = new Point(this.Width / 2 - 37, 16);
            Point p2 = new Point(this.Width / 2 - 48, 0);
            Point p3 = new Point(this.Width / 2 - 1, 15);
            Point p4 = new Point(this.Width / 2 + 26, 30 + wysoC);
            Point p5 = new Point(this.Width / 2 - 30, 30 + wysoC);
            Point[] trojkat1 = { p0, p1, p2, p3, p4, p5 };

            
            // The six points form the bubble's pointer, and tension 0.4 rounds it into a curve;
            // the first and last points match, closing the shape at the bubble's top.
            e.Graphics.FillClosedCurve(brush: br1, points: trojkat1, fillmode: System.Drawing.Drawing2D.FillMode.Alternate, tension: 0.4F);

            p.Dispose();

            Pen p2z = new Pen(new SolidBrush(Color.Black));
            p2z.Width = 1.0F;
            Point p0z = new Point(this.Width / 2 - 30, 30 + wysoC);
            Point p1z = new Point(this.Width / 2 - 37, 16);
            Point p2z2 = new Point(this.Width / 2 - 48, 00);
            Point p3z = new Point(this.Width / 2 - 1, 15);
            Point p4z = new Point(this.Width / 2 + 28, 30 + wysoC);
            Point[] trojkat2 = { p0z, p1z, p2z2, p3z, p4z };

            // Draws the outline as an open curve over five points, so no line closes along the
            // bubble's top edge.
            e.Graphics.DrawCurve(pen: p2z, points: trojkat2, tension: 0.4F);
            p2z.Dispose();
        }

        public void F_rozszerz()
        {
            int ileLinii = this.c_naglowek.F_zwrocIloscLiniiTekstu();
            
            // Height depends on how many lines the header wraps to: 3 lines at a font height of 19
            // give 57, plus 50 makes 107; a single line gives 69, which the minimum below raises
            // to 90.
            this.m_wysokosc = (ileLinii * this.c_naglowek.Font.Height);

            this.m_wysokosc += 50;

            if (m_wysokosc < 90)
            {
                m_wysokosc = 90;
            }
            
            this.Height = m_wysokosc;
        }

        public void F_beep()
        {
            Forest.Obiekty.Kontekst.F_beep();
        }

        public void F_pokazDymek(Form forma, Point lokalizacjaStartowa, Control kontekst, string naglowek, string opis, bool beep, Point? korekta)
        {
            this.m_forma = forma;

            if (beep == true)
            {
                F_beep();
            }

            // Only an empty string is replaced; a null description passes through unchanged.
            if (opis == string.Empty)
            {
                opis = "Wprowadź poprawne dane";
            }

            m_opis = opis;
            
            this.c_naglowek.Text = naglowek;
            // Starts from the control's position within its parent and adds each ancestor's
            // offset, stopping before the topmost one; kontekst must have a parent, or reading
            // temp.Parent throws.
            Point nowaLok = new Point(kontekst.Location.X, kontekst.Location.Y);

            Control temp = kontekst.Parent;

            while (temp.Parent != null)
            {
                nowaLok.X += temp.Location.X;
                nowaLok.Y += temp.Location.Y;

                temp = temp.Parent;
            }

            nowaLok.X += lokalizacjaStartowa.X;
            nowaLok.Y += lokalizacjaStartowa.Y;
            
            nowaLok.X = nowaLok.X;
            // Adding the control's height places the bubble just below the control.
            nowaLok.Y = nowaLok.Y + kontekst.Height;

            if (korekta != null)
            {
                nowaLok.X += korekta.Value.X;
                nowaLok.Y += korekta.Value.Y;
            }
            
            this.Location = nowaLok;
            int szer = this.c_naglowek.F_zwrocSzerokoscTekstu();
            
            // Both overhangs use the position before the left and top clamps. For example, an
            // owner form at X 100 with width 500 ends at 600; a bubble at X 400 with width 348
            // ends at 748, so it moves 148 left to X 252.
            int poza_roznica_x = (this.Location.X + this.Width) - (forma.Location.X + forma.Width);
            int poza_roznica_y = (this.Location.Y + m_wysokosc) - (forma.Location.Y + forma.Height);
            
            if (this.Location.X < forma.Location.X)
            {
                this.Location = new Point(forma.Location.X, this.Location.Y);
            }

            if (this.Location.Y < forma.Location.Y)
            {
                this.Location = new Point(this.Location.X, forma.Location.Y);
            }

            if (poza_roznica_x > 0)
            {
                this.Location = new Point(this.Location.X - poza_roznica_x, this.Location.Y);
            }

            if (poza_roznica_y > 0)
            {
                this.Location = new Point(this.Location.X, this.Location.Y - poza_roznica_y);
            }

            this.F_rozszerz();
            F_pokazDymek();
        }

        private void c_zegarWyswietlania_Tick(object sender, EventArgs e)
        {
            if (this.Opacity < 1.0)
            {
                // Starting from 0, seven ticks (about 175 ms) reach 1.05, which Form.Opacity
                // limits to 1; the next tick stops the timer.
                this.Opacity += 0.15;
            }
            else
            {
                c_zegarWyswietlania.Enabled = false;
            }
        }

        private void F_pokazDymek()
        {
            // A call while the bubble is already visible only moves and resizes it, with no new
            // fade or RozwinDymek event.
            if (!this.Visible)
            {
                this.Opacity = 0.0;
                this.BringToFront();
                this.Show(m_forma);
                c_zegarWyswietlania.Enabled = true;

                if (this.RozwinDymek != null)
                {
                    RozwinDymek();
                }
            }           
        }

        public void F_zamknij()
        {
            this.Hide();
        }

        private void forestButton1_Click(object sender, EventArgs e)
        {
            F_zamknij();
        }

        protected override void OnParentChanged(EventArgs e)
        {
            Control c1 = this;

            // Climbs to the control with no parent and stores it as Rodzic.
            while (c1.Parent != null)
            {
                c1 = c1.Parent;
            }
            this.m_rodzic = c1;

            base.OnParentChanged(e);
        }

        private void forestButton1_Click_1(object sender, EventArgs e)
        {
            if (this.RozwinDymek != null)
            {
                RozwinDymek();
            }

            this.F_rozszerz();
        }
        
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData != Keys.Tab)
            {
                return base.ProcessDialogKey(keyData);
            }

            // Returning false leaves Tab unhandled here, so it does not move focus between
            // controls in the bubble.
            return false;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Any key press hides the bubble before the base class raises KeyDown.
            this.F_zamknij();
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            this.F_zamknij();
            base.OnKeyPress(e);
        }

        private void forestButton1_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void ForestDymek4_Load(object sender, EventArgs e)
        {

        }
    }
}
