/*
 * A SplitContainer whose splitter can be dragged only while the static UmozliwiajPrzesuwanie flag
 * is true; the flag is shared by every instance and is false until set. Background painting is
 * suppressed, and when RysujPodzialke is on OnPaint fills the clip area dark grey. The key
 * overrides skip the base calls, so KeyDown and KeyPress are not raised.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MiviNor
{
    public class ForestSplitPanel : SplitContainer
    {
        static bool m_umozliwiajPrzesuwanie;
        public static bool UmozliwiajPrzesuwanie
        {
            get
            {
                return m_umozliwiajPrzesuwanie;
            }
            set
            {
                m_umozliwiajPrzesuwanie = value;
            }
        }

        public bool RysujPodzialke
        {
            get
            {
                return m_rysujPodzialke;
            }
            set
            {
                m_rysujPodzialke = value;
            }
        }
        bool m_rysujPodzialke = true;

        public ForestSplitPanel()
        {
            this.DoubleBuffered = true;
            SplitterMoving += ForestSplitPanel_SplitterMoving;
        }

        private void ForestSplitPanel_SplitterMoving(object sender, SplitterCancelEventArgs e)
        {
            // Cancels each drag while the shared flag is off.
            e.Cancel = !m_umozliwiajPrzesuwanie;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_rysujPodzialke)
            {
                e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(68, 68, 68)), e.ClipRectangle);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
        }
    }
}
