using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MiviNor
{
    /// <summary>
    /// Kółko przycisku ForestRadioButton: wnętrze w kolorze KolorWnetrza z obwódką, a gdy
    /// Zaznaczony, w środku kropka z gradientem Kolor1 - Kolor2.
    /// </summary>
    public class ForestKolkoRadio : Control
    {
        private Color m_kolor1 = Color.LimeGreen;
        private Color m_kolor2 = Color.Lime;
        private Color m_kolorObwodki = Color.Black;
        private Color m_kolorWnetrza = Color.White;
        private bool m_zaznaczony;

        public ForestKolkoRadio()
        {
            // Double-buffered user painting avoids flicker on each repaint; a Transparent
            // BackColor lets the parent show around the circle.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            TabStop = false;
        }

        public Color Kolor1
        {
            get { return m_kolor1; }
            // Each setter repaints, even when the same value is assigned again.
            set { m_kolor1 = value; Invalidate(); }
        }

        public Color Kolor2
        {
            get { return m_kolor2; }
            set { m_kolor2 = value; Invalidate(); }
        }

        public Color KolorObwodki
        {
            get { return m_kolorObwodki; }
            set { m_kolorObwodki = value; Invalidate(); }
        }

        public Color KolorWnetrza
        {
            get { return m_kolorWnetrza; }
            set { m_kolorWnetrza = value; Invalidate(); }
        }

        public bool Zaznaczony
        {
            get { return m_zaznaczony; }
            set { m_zaznaczony = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Largest square side less 2, so the outline drawn from (1, 1) stays inside; at 2
            // pixels or less on either side nothing is drawn.
            int bok = System.Math.Min(Width, Height) - 2;
            if (bok <= 0)
            {
                return;
            }
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle kolo = new Rectangle(1, 1, bok - 1, bok - 1);
            using (SolidBrush wnetrze = new SolidBrush(m_kolorWnetrza))
            using (Pen obwodka = new Pen(m_kolorObwodki, 1.5f))
            {
                g.FillEllipse(wnetrze, kolo);
                g.DrawEllipse(obwodka, kolo);
            }
            // Kropka zajmuje połowę kółka, np. przy boku 32 jest to koło 16x16 od punktu (9, 9).
            Rectangle kropka = Rectangle.Inflate(kolo, -kolo.Width / 4, -kolo.Height / 4);
            // A gradient brush cannot be built on an empty rectangle, which a very small circle
            // gives.
            if (m_zaznaczony && kropka.Width > 0 && kropka.Height > 0)
            {
                // Angle 90 runs the gradient top to bottom, with Kolor1 at the top.
                using (LinearGradientBrush pedzel = new LinearGradientBrush(kropka, m_kolor1, m_kolor2, 90f))
                {
                    g.FillEllipse(pedzel, kropka);
                }
            }
        }
    }
}
