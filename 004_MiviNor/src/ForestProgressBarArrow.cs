/*
 * A round busy indicator that draws a gradient-filled circle with a white, black-outlined
 * 180-degree arrow arc that rotates. A WinForms timer fires every 40 ms while Animuj is on and
 * invalidates the control. Each paint advances the arc angle by 4 degrees, so the rotation is
 * driven by repaints, not by the timer directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MiviNor
{
    public class ForestProgressBarArrow : UserControl
    {
        private bool m_animuj;
        /// <summary>
        /// Turning this on or off resets the angle to 180 and the counter to 0, and starts or stops
        /// the timer.
        /// </summary>
        public bool Animuj
        {
            get
            {
                return m_animuj;
            }
            set
            {
                m_animuj = value;
                m_kat = 180;
                c_zegar.Enabled = value; 
                m_zaznaczony = 0;
            }
        }
        /// <summary>
        /// Ticks on the UI thread; 40 ms gives 25 repaints per second.
        /// </summary>
        private System.Windows.Forms.Timer c_zegar = new System.Windows.Forms.Timer(); 
        private List<Rectangle> m_kolka = new List<Rectangle>();
        private int m_zaznaczony;
        private int m_maks;

        private Color m_kolorWypelnienia1 = Color.FromArgb(65, 166, 42);
        private Color m_kolorWypelnienia2 = Color.FromArgb(68, 68, 68);
       

        private int m_gruboscStrzalki = 10;
        private int m_kat;

        private IContainer components;

        public ForestProgressBarArrow()
        {
            this.InitializeComponent();
            c_zegar.Interval = 40;
            c_zegar.Tick += new EventHandler(c_zegar_Tick); 
            this.DoubleBuffered = true; 
        }

        private void c_zegar_Tick(object sender, EventArgs e)
        {
            // Counter cycles from 0 up to m_maks and back to 0; with m_maks at its default 0 it
            // stays 0.
            if (m_zaznaczony < m_maks)
                m_zaznaczony++;
            else m_zaznaczony = 0;

            this.Invalidate(false); 
        }
       
        public Color KolorWypelnienia1
        {
            get { return m_kolorWypelnienia1; }
            set { m_kolorWypelnienia1 = value; }
        } 

        public Color KolorWypelnienia2
        {
            get { return m_kolorWypelnienia2; }
            set { m_kolorWypelnienia2 = value; }
        }
        
        public int GruboscStrzalki
        {
            get { return m_gruboscStrzalki; }
            set { m_gruboscStrzalki = value; }
        }

        /// <summary>
        /// Rysowanie
        /// </summary>
        /// <param name="g"></param>
        /// <param name="clr"></param>
        /// <param name="cx"></param>
        /// <param name="cy"></param>
        protected void DoPage(Graphics g, Color clr, int cx, int cy)
        {
            // Any repaint, such as a resize, also advances the angle. It wraps from 356 through
            // 360 to 0, so one turn is 91 frames, about 3.6 seconds at 40 ms per tick.
            if (m_kat < 360) m_kat += 4;
            else m_kat = 0;
             
            g.SmoothingMode = SmoothingMode.HighQuality;

            Rectangle rect = new Rectangle(0, 0, this.Width - 3, this.Height - 3); 
            // A dark grey ellipse offset by 1 pixel is drawn first and shows around the edge of
            // the gradient circle.
            g.FillEllipse(Brushes.DarkGray,
                new Rectangle(1, 1, this.Width - 2, this.Height - 2)); 

            // The vertical (90 degree) gradient runs from KolorWypelnienia1 at the top to
            // KolorWypelnienia2 at the bottom.
            g.FillEllipse(new LinearGradientBrush(rect, m_kolorWypelnienia1, m_kolorWypelnienia2, 90), rect);
            g.DrawEllipse(Pens.Black, rect);
            
            
            // Inset by 10 at the top left and 15 at the bottom right; a 100 by 100 control gives
            // 10, 10, 75, 75.
            Rectangle rect2 = new Rectangle(10, 10, this.Width - 25, this.Height - 25 );
            // The gradient is white to white, so the pen is solid white.
            Pen pio = new Pen(new LinearGradientBrush(new Point(0, 0), new Point(rect2.Width/2+15, rect2.Height / 2 + 15), Color.White,Color.White), m_gruboscStrzalki);
            pio.StartCap = LineCap.Triangle; 
            pio.EndCap = LineCap.ArrowAnchor;

            Pen pio1 = new Pen(Brushes.Black, m_gruboscStrzalki+2);
            pio1.StartCap = LineCap.Triangle;
            pio1.EndCap = LineCap.ArrowAnchor;
             
            // The black pen is 2 pixels wider and drawn first, 1 pixel offset, so it outlines the
            // white arc drawn over it. Both arcs span 180 degrees from m_kat, with the arrowhead
            // at the end.
            g.DrawArc(pio1, new Rectangle(rect2.X + 1, rect2.Y + 1, rect2.Width + 1, rect2.Height + 1), m_kat, 180); 
            g.DrawArc(pio, rect2, m_kat, 180);

            pio.Dispose(); pio1.Dispose(); 
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            DoPage(e.Graphics, this.ForeColor, this.Width, this.Height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        } 

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "Buba"; 
            this.Size = new System.Drawing.Size(100, 100);
            this.ResumeLayout(false);

        }
        #endregion 
    }
}
