/*
 * Shows a decimal value as a circular gauge. Setting Stan picks the index of the first Prog range
 * that holds the value. OnPaint divides that index by the last index and sweeps a pie of that
 * fraction of 360 degrees from the top. The pie's colour moves from a reddish tone at index 0
 * towards green at the last index. A zero value adds the text "brak" at the centre, and a negative
 * one adds "poniżej 0".
 */
using Obiekty;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MiviNor
{
   [DefaultEvent("Click")]
    public class ForestStanBar : Control
    {
        /// <summary>
        /// A range whose bounds are both inclusive.
        /// </summary>
        public class Prog
        {
            decimal m_minimum;
            decimal m_maksimum;

            public Prog(decimal minimum, decimal maksimum)
            {
                m_minimum = minimum;
                m_maksimum = maksimum;
            }

            public decimal Minimum
            {
                set
                {
                    m_minimum = value;
                }
                get
                {
                    return m_minimum;
                }
            }

            public decimal Maksimum
            {
                set
                {
                    m_maksimum = value;
                }
                get
                {
                    return m_maksimum;
                }
            }


        }


        /// <summary>
        /// The ranges, in order; a range's position in this list, not its bounds, sets how far the
        /// pie sweeps.
        /// </summary>
        List<Prog> m_progi;
        decimal m_stan;
        int m_prog = 1;
        int m_maksProgow = 5;
        Color m_kolor = Color.Green;
        public ForestStanBar()
        {
            this.TabStop = false;
            this.DoubleBuffered = true;
            this.Margin = new Padding(0, 0, 0, 0);
            
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.CacheText, true);
            DoubleBuffered = true;

            Prog p0 = new Prog(decimal.MinValue, 0);
            Prog p1 = new Prog(1, 10);
            Prog p2 = new Prog(11, 100);
            Prog p3 = new Prog(101, 1000);
            Prog p4 = new Prog(1001, decimal.MaxValue);

            m_progi = new List<Prog>();
            m_progi.Add(p0);
            m_progi.Add(p1);
            m_progi.Add(p2);
            m_progi.Add(p3);
            m_progi.Add(p4);
            m_maksProgow = m_progi.Count;
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }


        public Color Kolor
        {
            set
            {
                this.m_kolor = value;
                Invalidate(false);
            }
            get
            {
                return m_kolor;
            }

        }
        public decimal Stan
        {
            get
            {
                return m_stan;
            }
            set
            {               
                this.m_stan = value;
                // Reset first, so a value that matches no range ends at index 0. Values such as
                // 0.5 or 10.5 fall between the integer bounds and match none.
                this.m_prog = 0;
                if (m_stan < 0)
                {
                    m_ponizejZera = true;
                }
                else
                {
                    m_ponizejZera = false;
                }
                if (m_progi != null)
                {
                    int i = 0;
                    // The first matching range wins; with the defaults, 50 falls in 11–100 and
                    // gives index 2.
                    foreach (Prog p in m_progi)
                    {
                        if (this.m_stan >= p.Minimum && this.m_stan <= p.Maksimum)
                        {
                            m_prog = i;
                            Invalidate(false);
                            return;
                        }
                        i++;
                    }
                }
                Invalidate(false);
            }
        }

        

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);


        }
        bool m_ponizejZera;
        protected override void OnPaint(PaintEventArgs e)
        {

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            SolidBrush b1 = new SolidBrush(Color.White);
            SolidBrush b2 = new SolidBrush(Color.FromArgb(160, 160, 160));
            Pen p = new Pen(new SolidBrush(Color.FromArgb(20, 20, 20)));


            // Each stacked ellipse is shorter than the one before, so a shadow and a grey rim show
            // below the white face that the pie is drawn on.
            e.Graphics.FillEllipse(new SolidBrush(Color.FromArgb(100,Color.Black)), new Rectangle(0, 0, Width, Height-4));
            e.Graphics.FillEllipse(b2, new Rectangle(0, 0, Width, Height-7));
            e.Graphics.DrawEllipse(p, new Rectangle(0, 0, Width-1, Height-7));
            e.Graphics.FillEllipse(b1, new Rectangle(0, 0, Width, Height-10));

            //progi


            int m = 1;

            if(m_progi != null)
            {
                // Dividing by the last index makes the last range a full circle; m is clamped to 1
                // so that a list of one range or none does not divide by zero.
                m = m_progi.Count-1;
            }
            if(m < 1)
            {
                m = 1;
            }
            float prog = (float)(m_prog) / (float)m;
            
            // Keeps the sweep at 360 or less and keeps 255 * prog within the 0–255 range that
            // Color.FromArgb accepts.
            if(prog > 1)
            {
                prog = 1;
            }
            // With index 2 of 4, prog is 0.5, 255 * prog truncates to 127 and k is (73, 47, 1).
            // Index 0 gives (200, 80, 1), and index 4 gives (55, 175, 1). Math.Abs keeps each
            // component non-negative.
            Color k = Color.FromArgb(Math.Abs(200-(int)(255*prog)), Math.Abs((int)(255*prog)-80), 1);
            
            // The second gradient colour lightens red and green by 40, capped at 255, with blue
            // at 80.
            int zielonyGradientu2 = k.G + 40;
            if (zielonyGradientu2 > 255)
            {
                zielonyGradientu2 = 255;
            }
            int czerwonyGradientu2 = k.R + 40;
            if (czerwonyGradientu2 > 255)
            {
                czerwonyGradientu2 = 255;
            }
            int niebieskiGradientu2 = 80;
            Color kolorGradient2 = Color.FromArgb(czerwonyGradientu2, zielonyGradientu2, niebieskiGradientu2);
            LinearGradientBrush g = new LinearGradientBrush(new Rectangle(0, 0, Width, Height-10), k, kolorGradient2, LinearGradientMode.Horizontal);

            prog = prog * 360;

            e.Graphics.FillPie(g, new Rectangle(0, 0, Width, Height-10), -90, prog);
            // At a full 360 degrees the pie outline is skipped, and only the ellipse outline drawn
            // next marks the edge.
            if (prog < 360)
            {
                e.Graphics.DrawPie(p, new Rectangle(0, 0, Width, Height-10), -90, prog);
            }
            e.Graphics.DrawEllipse(p, new Rectangle(0, 0, Width-1, Height-10));
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
           
            // Both texts depend on m_stan directly. Each is centred by subtracting half its
            // measured width from the control's middle, then shifted a few pixels up to sit on the
            // white face.
            if (m_stan <= 0)
            {
                if (m_stan == 0)
                {
                    Font f = new Font("Tahoma", 8, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
                    int szerokosc = Funkcje.F_zwrocSzerokoscTekstu("brak", f);
                    Point punkt = new Point(Width/2 - szerokosc / 2 + 1, Height / 2 - f.Height / 2 -4);
                    
                    e.Graphics.DrawString("brak", f, new SolidBrush(Color.FromArgb(64, 64, 64)), punkt);
                  
                    f.Dispose();
                }
                else
                {
                    Font f = new Font("Tahoma", 7, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
                    int szerokosc = Funkcje.F_zwrocSzerokoscTekstu("poniżej 0", f);
                    Point p2 = new Point(Width / 2 -szerokosc/2+1, Height / 2 - f.Height / 2 - 3);
                    e.Graphics.DrawString("poniżej 0", f, new SolidBrush(Color.FromArgb(64, 64, 64)), p2);
                    f.Dispose();
                }
            }

            
             b1.Dispose();
            b2.Dispose();
            g.Dispose();
            p.Dispose();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate(false);
            
        }
    }
}
