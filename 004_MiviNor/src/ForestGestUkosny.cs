/*
 * Detects a diagonal cursor gesture. Setting Wlaczony to true stores the cursor as an anchor and
 * polls it every 30 ms. When the cursor is more than 300 px away on both axes, the timer stops and
 * UczynionoGest is raised once; setting it false just stops polling.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MiviNor
{
    public class ForestGestUkosny : Control
    {
        public delegate void UczynionoGestDelegat();
        public event UczynionoGestDelegat UczynionoGest;
        private Timer c_zegarGestu;
        private Point m_punktZaczepienia;
        private bool m_wlaczony;

        public ForestGestUkosny()
        {
            this.c_zegarGestu = new Timer();
            this.c_zegarGestu.Interval = 30;
            this.c_zegarGestu.Tick += this.c_zegarGestu_Tick;
        }
        /// <summary>
        /// Draws nothing, so the control has no visual of its own.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
        }
        private void c_zegarGestu_Tick(object sender, EventArgs e)
        {
            if (this.m_wlaczony)
            {
                Point pkt = Cursor.Position;
                // Both axes must exceed 300 px, so a purely horizontal or vertical move never
                // fires. For example, (+310, -320) fires but (+500, +100) does not.
                if (Math.Abs(pkt.Y - this.m_punktZaczepienia.Y) > 300 && Math.Abs(pkt.X - this.m_punktZaczepienia.X) > 300)
                {
                    // Stopping the timer before raising the event keeps it from repeating while
                    // m_wlaczony stays true. Enabling again sets a new anchor.
                    this.F_wylacz();
                    if (this.UczynionoGest != null)
                    {
                        this.UczynionoGest();
                    }
                }
            }
            else
            {
                this.c_zegarGestu.Enabled = false;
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
        private void F_wylacz()
        {
            this.c_zegarGestu.Enabled = false;
        }
        private void F_wlacz()
        {
            this.c_zegarGestu.Enabled = true;
            this.m_punktZaczepienia = Cursor.Position;
        }
    }
}
