/*
 * Turns a vertical drag of the cursor into repeated scroll steps for a list. Setting Wlaczony to
 * true stores the cursor as an anchor and starts a 10 ms timer. Each tick measures the cursor's
 * offset from the anchor, and F_wywolajZdarzenie raises UczynionoGest with a down or up flag, more
 * often the further the cursor has moved vertically. When RysujStrzalke is on, the control shows
 * itself as a 70x70 arrow centred on the anchor, and OnPaint draws the direction and speed level.
 * Sideways drift of 40 px or more, or a release without forced scrolling, hides the control and
 * stops the timer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

namespace MiviNor
{
    public class ForestGestListy : Control
    {
        public delegate void UczynionoGestDelegat(bool wDol);
        public event UczynionoGestDelegat UczynionoGest;
        /// <summary>
        /// Half a second in DateTime ticks (100 ns each). A fast vertical flick inside this window
        /// after enabling switches on forced scrolling.
        /// </summary>
        private int m_iloscTykniec = 5000000;
        /// <summary>
        /// Keeps the gesture running after Wlaczony goes false. It is set by a vertical move of
        /// more than 200 px within the half-second window.
        /// </summary>
        private bool m_wymuszajPrzesuwanie;
        /// <summary>
        /// Counts ticks since the last event. An event fires when the count reaches
        /// m_docelowyLicznik, so a larger target means slower scrolling.
        /// </summary>
        private int m_licznikOdpalenia;
        private int m_docelowyLicznik;
        private bool m_wDol;
        /// <summary>
        /// Speed level from 1 to 5, shown as the "x" label. It is reset to 1 when the gesture ends.
        /// </summary>
        private int m_prog;
        /// <summary>
        /// Time the gesture was enabled; null once it has ended.
        /// </summary>
        private Nullable<DateTime> m_czasWlaczenia;
        private Timer c_zegarGestu;
        private Point m_punktZaczepienia;
        private bool m_rysujStrzalke = true;
        private bool m_wlaczony;
        /// <summary>
        /// Becomes true on the first event, so that afterwards even offsets inside the 60 px dead
        /// zone keep scrolling.
        /// </summary>
        private bool m_rozpoczetoPrzesuwanie;
        private Font m_font = new Font("Tahoma", 10.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
        public ForestGestListy()
        {
            this.c_zegarGestu = new Timer();
            this.c_zegarGestu.Interval = 10;
            this.c_zegarGestu.Tick += this.c_zegarGestu_Tick;
            this.Size = new Size(70, 70);
            this.DoubleBuffered = true;

            // Outside design mode the control starts hidden and zero-sized, and only appears when
            // an arrow is drawn.
            if (!DesignMode)
            {
                this.Size = new Size(0, 0);
                this.Visible = false;
            }
        }
        private void c_zegarGestu_Tick(object sender, EventArgs e)
        {
            DateTime cza = DateTime.Now;
            Point ustKursora = Cursor.Position;
            int roznica = ustKursora.Y - this.m_punktZaczepienia.Y;
            long ile_czasu_w_tyknich = cza.Ticks - this.m_czasWlaczenia.Value.Ticks;
            // For example, a 250 px vertical move 0.3 s after enabling sets forcing, and that flag
            // outlasts the release handled in F_wylacz.
            if (Math.Abs(roznica) > 200 && ile_czasu_w_tyknich < m_iloscTykniec)
            {
                this.m_wymuszajPrzesuwanie = true;
            }
            int roznicaX = Math.Abs(ustKursora.X - this.m_punktZaczepienia.X);
            if (m_wlaczony || this.m_wymuszajPrzesuwanie)
            {
                // Moving 40 px or more sideways cancels the gesture, even while it is forced.
                if (roznicaX < 40)
                {
                    this.F_wywolajZdarzenie(roznica);
                }
                else
                {
                    // Resets the state, stops polling and hides the arrow.
                    this.m_wymuszajPrzesuwanie = false;
                    this.m_czasWlaczenia = null;
                    this.c_zegarGestu.Enabled = false;
                    this.Visible = false;
                    this.m_prog = 1;
                    return;
                }
            }
            else
            {
                // The gesture is neither held nor forced, so it has ended and is reset the same
                // way.
                this.m_wymuszajPrzesuwanie = false;
                this.m_czasWlaczenia = null;
                this.c_zegarGestu.Enabled = false;
                this.Visible = false;
                this.m_prog = 1;
                return;
            }
            // Keeps the arrow above sibling controls while the gesture runs.
            this.BringToFront();
        }
        private void F_wywolajZdarzenie(int roznica)
        {
            this.m_wDol = false;
            //tutaj się dzieje calosc zabawy

            if (roznica > 0)
            {
                this.m_wDol = true;
            }
            if (KontrolkiUstawienia.OdwroconyKierunekPrzewijaniaListy)
            {
                this.m_wDol = !this.m_wDol;
            }
            roznica = Math.Abs(roznica);
            // Offsets of 60 px or less are ignored until the first step has fired.
            if (roznica > 60 || this.m_rozpoczetoPrzesuwanie)
            {
                // The bands map distance to ticks per event. At 10 ms per tick, 100 px fires about
                // every 12th tick, 150 px every 10th, 200 px every 5th, 300 px every 3rd, and
                // anything beyond 320 px fires on every tick.
                if (roznica <= 130)
                {
                    this.m_docelowyLicznik = 12;
                    this.m_prog = 1;
                }
                else if (roznica > 130 && roznica <= 170)
                {
                    this.m_docelowyLicznik = 10;
                    this.m_prog = 2;
                }
                else if (roznica > 170 && roznica <= 220)
                {
                    this.m_docelowyLicznik = 5;
                    this.m_prog = 3;
                }
                else if (roznica > 220 && roznica <= 320)
                {
                    this.m_docelowyLicznik = 3;
                    this.m_prog = 4;
                }
                else
                {
                    this.m_docelowyLicznik = 1;
                    this.m_prog = 5;
                }
                this.m_licznikOdpalenia = this.m_licznikOdpalenia + 1;
                if (this.m_licznikOdpalenia >= this.m_docelowyLicznik)
                {
                    this.m_licznikOdpalenia = 0;
                    this.m_rozpoczetoPrzesuwanie = true;

                    if (this.UczynionoGest != null)
                    {
                        this.UczynionoGest(this.m_wDol);
                    }
                    if (this.m_rysujStrzalke)
                    {
                        // Moving to (0,0) first makes PointToClient return the anchor in the
                        // parent's client coordinates, which are then used to centre the 70x70
                        // control on it.
                        this.Location = new Point(0, 0);
                        Point relPos = this.PointToClient(this.m_punktZaczepienia);
                        Point aktKurs = Cursor.Position;
                        this.Location = new Point(relPos.X - (Width / 2), relPos.Y - (Height / 2));
                        this.Size = new Size(70, 70);
                        this.Visible = true;
                        this.BringToFront();
                    }
                }
            }
        }
        public bool RysujStrzalke
        {
            set
            {
                this.m_rysujStrzalke = value;
            }
            get
            {
                return this.m_rysujStrzalke;
            }
        }
        public bool Wlaczony
        {
            get
            {
                return this.m_wlaczony;
            }
            set
            {
                this.m_wlaczony = value;
                if (this.m_wlaczony)
                {
                    this.F_wlacz();
                }
                else
                {
                    this.F_wylacz();
                }
            }
        }
        private void F_wlacz()
        {
            this.m_wymuszajPrzesuwanie = false;
            this.m_czasWlaczenia = DateTime.Now;
            this.m_prog = 1;
            this.m_rozpoczetoPrzesuwanie = false;
            this.m_wymuszajPrzesuwanie = false;
            this.m_punktZaczepienia = Cursor.Position;
            this.c_zegarGestu_Tick(null, null);
            this.c_zegarGestu.Enabled = true;
        }
        private void F_wylacz()
        {
            DateTime cza = DateTime.Now;
            if (this.m_czasWlaczenia != null)
            {
                // A release more than half a second after enabling clears forcing, so the next
                // tick stops the gesture. A quicker release leaves any forcing set by the flick,
                // and scrolling continues until sideways drift ends it.
                if (cza.Ticks - this.m_czasWlaczenia.Value.Ticks > m_iloscTykniec)
                {
                    this.m_wymuszajPrzesuwanie = false;
                    return;
                }
            }
            else
            {
                this.m_wymuszajPrzesuwanie = false;
            }
        }
        /// <summary>
        /// Draws a beige square with a dashed border, an arc with the arrowhead at its start for
        /// down and at its end for up, and the speed label.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Color jasnaZielen = Color.FromArgb(65, 166, 42);
            jasnaZielen = Color.FromArgb(68, 68, 68);
            jasnaZielen = Color.Black;
            float grubosc1 = 3;
            int grubosc2 = 8;
            int PolKw = 3;
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(238, 237, 228)), new Rectangle(0, 0, 70, 70));
            Pen pioro1 = new Pen(ColorTranslator.FromHtml("#444444"), grubosc1);
            pioro1.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            e.Graphics.DrawRectangle(pioro1, (new Rectangle(0, 0, 69, 69)));
            pioro1.Dispose();

            LinearGradientBrush gradientBrush = new LinearGradientBrush(this.ClientRectangle,
                                                                                            jasnaZielen,

                                                                                            Color.FromArgb(120, 120, 120),
                                                                                            LinearGradientMode.ForwardDiagonal);

            Pen pioro2 = new Pen(gradientBrush, grubosc2);
            if (this.m_wDol)
            {
                pioro2.StartCap = LineCap.ArrowAnchor;
                pioro2.EndCap = LineCap.Triangle;
                e.Graphics.DrawArc(pioro2, new Rectangle(25, PolKw * 3, 40, 50), 80, 180);
            }
            else
            {
                pioro2.StartCap = LineCap.Triangle;
                pioro2.EndCap = LineCap.ArrowAnchor;
                e.Graphics.DrawArc(pioro2, new Rectangle(25, PolKw * 3, 40, 50), 95, 180);
            }
            e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            e.Graphics.DrawString("x" + this.m_prog.ToString(),
                                   this.m_font,
                                   new SolidBrush(ColorTranslator.FromHtml("#444444")),
                                   new PointF(44F, 30F));

            gradientBrush.Dispose();
            pioro2.Dispose();
        }
    }
}
