/*
 * Draws an animated busy indicator made of fifteen copies of one small ellipse, each rotated a
 * further 24 degrees around a fixed point. The ellipse whose index equals m_ktory is filled in
 * KolorAktywny, and the others get a Kolor1-to-Kolor2 gradient. While Animuj is on, a timer wired
 * in OnResize advances m_ktory every 100 ms and repaints, so the highlight walks round the wheel.
 * OnResize also rebuilds punkty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MiviNor
{
    public class ForestProgressBarWheel : Control
    {
        /// <summary>
        /// Pixels that ContainsPoint places on the ring; rebuilt on every resize by scanning the
        /// whole client area.
        /// </summary>
        List<Point> punkty;
        /// <summary>
        /// Index of the highlighted ellipse; the timer keeps it between 0 and m_ile inclusive.
        /// </summary>
        int m_ktory = 0;
        int m_ile = 1;
        bool m_animuj = false;
        Timer c_zegar = new Timer();

        Color m_kolor1 = Color.FromArgb(84, 185, 62);
        Color m_kolor2 = Color.FromArgb(20, 145, 12);
        Color m_kolorAktywny = Color.Black;

        public ForestProgressBarWheel()
        {
            this.Size = new Size(80, 80);
        }


        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            F_obliczPunkty();
            this.Invalidate(false);
            c_zegar.Interval = 100;
            // Removing the handler before adding it keeps exactly one Tick handler however many
            // resizes happen; the handler is attached only here, so a timer enabled through Animuj
            // before any resize changes nothing.
            c_zegar.Tick -= new EventHandler(c_zegar_Tick);
            c_zegar.Tick += new EventHandler(c_zegar_Tick);
            this.DoubleBuffered = true;
            // 14 gives m_ktory the fifteen values 0 to 14, one for each ellipse OnPaint draws.
            m_ile = 14;

        }

        private void c_zegar_Tick(object sender, EventArgs e)
        {
            // Counts up to m_ile and then wraps: with m_ile 14, 13 becomes 14 and 14 becomes 0.
            if (m_ktory < m_ile)
            {
                m_ktory++;
            }
            else
            {
                m_ktory = 0;
            }

           
            this.Invalidate(false);
        }


        private void F_obliczPunkty()
        {
            punkty = new List<Point>();

            for (int x = 0; x < this.Width; x++)
            {
                for (int y = 0; y < this.Height; y++)
                {
                    if (ContainsPoint(x, y))
                    {
                        punkty.Add(new Point(x, y));
                    }
                }
            }
        }
        public int Ktory
        {
            set
            {
                m_ktory = value;
            }
            get
            {
                return m_ktory;
            }
        }

        public Color Kolor1
        {
            set
            {
                m_kolor1 = value;
            }
            get
            {
                return m_kolor1;
            }
        }

        public Color Kolor2
        {
            set
            {
                m_kolor2 = value;
            }
            get
            {
                return m_kolor2;
            }
        }

        public Color KolorAktywny
        {
            set
            {
                m_kolorAktywny = value;
            }
            get
            {
                return m_kolorAktywny;
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics e = pe.Graphics;

            Rectangle r = this.ClientRectangle;
            LinearGradientBrush b = new LinearGradientBrush(new Rectangle(0, 0, this.Width, this.Height), Kolor1, Kolor2, LinearGradientMode.Horizontal);
            pe.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            GraphicsPath p = new GraphicsPath();
            p.AddEllipse(new Rectangle(10, 10, 10, 15));

            GraphicsPath g = new GraphicsPath();
            g = (GraphicsPath)p.Clone();
            Matrix x = new Matrix(1.0f, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f);
            Matrix y = new Matrix(1.0f,0.0f,0.0f,1.0f,0.0f,0.0f);
            PointF center = new PointF(39F, 39F);

            // k takes 0, 24, …, 336 (fifteen angles, because 360 fails k < 359), and i counts the
            // same passes, so i runs from 0 to 14.
            int i = 0;

            // wypełnienie
            for (float k=0; k < 359; k+=24F)
            {
                p.Transform(y);
                // On each pass x is a fresh identity matrix and p a fresh clone of the base
                // ellipse, so each rotation is k from the original and does not accumulate.
                x.RotateAt(k, center);
                p.Transform(x);
                Byte[] types = p.PathTypes;
                PointF[] points = new PointF[p.PathPoints.Length];


                // A copy shifted 2 px right and down is filled DimGray before the ellipse itself,
                // so it shows as the ellipse's shadow.
                for (int l = 0; l < p.PathPoints.Length; l++)
                {
                    PointF point = p.PathPoints[l];
                    point.X += 2.0F;
                    point.Y += 2.0F;
                    points[l] = point;
                }
                GraphicsPath cloneP = new GraphicsPath(points, types);
                cloneP.FillMode = p.FillMode;

                e.FillPath(Brushes.DimGray, cloneP);
                cloneP.Dispose();
                if (i == m_ktory)
                {
                    e.FillPath(new SolidBrush(m_kolorAktywny), p);
                }else
                {
                    e.FillPath(b, p);
                }
               
                e.DrawPath(new Pen(new SolidBrush(Color.FromArgb(60,60,60))), p);
                x.Dispose();
                x = new Matrix(1.0f, 0f, 0f, 1f, 0f, 0f);
                p = (GraphicsPath)g.Clone();
                i++;
            }

            x.Dispose();
            b.Dispose();
            y.Dispose();

            p.Dispose();
            g.Dispose();
        }

        public bool F_punktKola(int x, int y)
        {
            GraphicsPath p = new GraphicsPath();
            p.AddEllipse(new Rectangle(0, 0, Width, Height));
            return p.IsVisible(x, y);
        }

        public bool ContainsPoint(int x, int y)
        {       
            Point a = new Point(x, y);
            Point c = new Point(this.Width / 2, this.Height / 2);
            int r = this.Width / 2-10;

            int dx = a.X - c.X;
            int dy = a.Y - c.Y;
            int D = dx * dx + dy * dy;

            // Accepts points whose squared distance D from the centre lies within 3 of r². For an
            // 80 px wide control r is 30 and r² is 900, so (70, 40) with D 900 matches and (71,
            // 40) with D 961 does not.
            if (r * r == D || r * r == D - 1 || r * r == D + 1 || r * r == D + 2 || r * r == D - 3 || r * r == D + 3 || r*r == D-2)
            {
                return true;
            }
            return false;
        }

        public bool Animuj
        {
            get
            {
                return m_animuj;
            }
            set
            {
                this.m_animuj = value;
                // Turning this on starts the 100 ms timer; turning it off stops it and leaves the
                // last highlighted ellipse in place.
                c_zegar.Enabled = m_animuj;
            }
        }
    }
}
