/*
 * A panel that paints one image stretched over its client area, with an optional cross-fade
 * between the previous image and the new one. Setting Zdjecie moves the current image into
 * c_poprzednieZdjecie. In fade mode it also starts a 40 ms timer that lowers the old image's
 * opacity and raises the new one's by 0.15 per tick, repainting each time. OnPaint draws both
 * images, applying alpha through a colour matrix. PlynnePrzejscie owns the timer's lifetime, and
 * m_rysowanieWlaczone lets the setter and visibility changes halt it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace MiviNor
{
    public class ForestPictureBox:Panel
    {

    
     
        public bool Skaluj
        {
            get { return m_skaluj; }
            set { m_skaluj = value; }
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }
        private bool m_skaluj = true;        
        /// <summary>
        /// The amount added to or taken from each opacity on every fade tick.
        /// </summary>
        private float m_zwiekszenie = 0.15f;
        public ForestPictureBox()
        {
            // Disabled, so the panel takes no mouse or keyboard input. Double buffering keeps the
            // per-tick repaints from flickering.
            this.Enabled = false;            
            this.DoubleBuffered = true;
            this.TabStop = false;
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }
        /// <summary>
        /// Adds an extended window style bit to the native window at run time only; in design mode
        /// the plain style is kept.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                var res = base.CreateParams.ExStyle;
                CreateParams cp = base.CreateParams;
                if (!this.DesignMode)
                    cp.ExStyle |= 0x02000000;
                return cp;
            }
        }
        /// <summary>
        /// Treats any null argument as a mismatch, then compares sizes and ten randomly chosen
        /// pixels on the main diagonal. Because only those pixels are checked, images that differ
        /// elsewhere count as identical. For a 30 by 40 bitmap, min is 30 and the indices fall in 0
        /// to 28, since Next excludes its upper bound.
        /// </summary>
        private bool F_czyZdjeciaIdentyczne(Bitmap zdjecie1, Bitmap zdjecie2)
        {
            if(zdjecie1==null&&zdjecie2!=null|| zdjecie1 != null && zdjecie2 == null ||zdjecie1 == null && zdjecie2 == null)
            {
                return false;
            }
            if (zdjecie2 == null && zdjecie2 == null) 
            {
                return true;
            }
            if(zdjecie1.Size!=zdjecie2.Size)                
            {
                return false;
            }
            if(m_random==null)
            {
                m_random = new Random();
            }
            int min = zdjecie1.Width;
            if(zdjecie1.Height<min)
            {
                min = zdjecie1.Height;
            }
            int index;
            for (int i = 0; i < 10; i++)
            {
                index = m_random.Next(0, min - 1);                
                if (zdjecie1.GetPixel(index,index)!=zdjecie2.GetPixel(index,index))
                {
                    return false;
                }
            }
            return true;
            
        }
        public Image Zdjecie
        {
            get
            {
                return c_zdjecie;
            }
            set
            {
                // In fade mode, an image that matches the current one by that sample is ignored,
                // so assigning it again does not restart the fade.
                if (m_plynnePrzejscie && F_czyZdjeciaIdentyczne((Bitmap)c_zdjecie, (Bitmap)value))
                {
                    return;
                }
                
                this.SuspendLayout();
                // If the setter leaves through the hidden-control path below, this flag stays
                // false, and a running timer stops itself on its next tick.
                if(m_zegarPlynnosci!=null)
                {
                    m_rysowanieWlaczone = false;
                }
                // Every fade restarts with the old image fully opaque and the new one invisible,
                // even if the previous fade was halfway through.
                m_przezroczystoscPoprzednie = 1;
                m_przezroczystoscNowe = 0;
                c_poprzednieZdjecie = c_zdjecie;
                c_zdjecie = value;
                // While hidden in fade mode, no timer starts. OnVisibleChanged later jumps the
                // opacities to their end values, so the new image appears at once.
                if (m_plynnePrzejscie && !this.Visible)
                {
                    this.ResumeLayout();
                    return;
                }
                if(!m_plynnePrzejscie)
                    this.Invalidate(false);
                if (m_zegarPlynnosci != null)
                {
                    if (!m_zegarPlynnosci.Enabled) 
                    {
                        m_zegarPlynnosci.Enabled = true;
                    }
                    m_rysowanieWlaczone = true;
                }
                this.ResumeLayout();
            }
        }
        /// <summary>
        /// Both size hooks invalidate because the image is stretched to the current client size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.Invalidate();
        }
        Image c_zdjecie;
        Image c_poprzednieZdjecie;
        float m_przezroczystoscPoprzednie;
        float m_przezroczystoscNowe;
        Timer m_zegarPlynnosci;
        Random m_random;
        bool m_rysowanieWlaczone;
        /// <summary>
        /// Showing the control in fade mode skips any pending fade: the previous image gets opacity
        /// 0 and the current one 1. Drawing is switched off, so the timer stops itself on its next
        /// tick.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if(m_plynnePrzejscie&&this.Visible)
            {
                m_rysowanieWlaczone = false;
                m_przezroczystoscPoprzednie = 0;
                m_przezroczystoscNowe = 1;
                this.Invalidate();
            }
        }
        bool m_plynnePrzejscie;
        public bool PlynnePrzejscie
        {
            get
            {
                return m_plynnePrzejscie;
            }
            set
            {
                m_plynnePrzejscie = value;
                // Each time this is set to true a new timer is created and subscribed. The earlier
                // timer is unsubscribed and disposed first.
                if (m_zegarPlynnosci != null)
                {
                    m_zegarPlynnosci.Tick -= M_zegarPlynnosci_Tick;
                    m_zegarPlynnosci.Dispose();
                    m_zegarPlynnosci = null;
                }
                if(m_plynnePrzejscie)
                {
                    m_zegarPlynnosci = new Timer();
                    m_zegarPlynnosci.Interval = 40;
                    m_zegarPlynnosci.Tick += M_zegarPlynnosci_Tick;
                }
            }
        }
        private void M_zegarPlynnosci_Tick(object sender, EventArgs e)
        {
            // With the flag off no fade is wanted, so the timer switches itself off instead of
            // repainting.
            if(!m_rysowanieWlaczone)
            {
                ((Timer)sender).Enabled = false;
                return;
            }
            // With steps of 0.15, the old opacity goes 1, 0.85, …, about 0.1, then drops below 0
            // on the seventh tick while the new one reaches about 1.05. The eighth tick finds
            // nothing left to change and stops the timer, so a fade lasts about eight 40 ms
            // intervals.
            bool czyDalej = false;
            if (m_przezroczystoscPoprzednie>0)
            {
                czyDalej = true;
                m_przezroczystoscPoprzednie -= m_zwiekszenie;
            }
            if (m_przezroczystoscNowe < 1)
            {
                czyDalej = true;
                m_przezroczystoscNowe += m_zwiekszenie;
                
            }
            // The fade is finished once the old image has reached 0 and the new one 1. The timer
            // is stopped until the next image is set.
            if (!czyDalej) 
            {
                m_rysowanieWlaczone = false;
                ((Timer)sender).Enabled = false;
                return;
            }
            this.Invalidate(false);
        }
        protected override void OnPaint(PaintEventArgs e)
        {            
            // Without a current image nothing is drawn over the background.
            if (c_zdjecie != null)
            {
                // Skaluj only chooses the interpolation quality; the image is stretched to the
                // client area either way.
                if (m_skaluj)
                {
                    e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic; 
                }
                else
                {
                    e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
                }
                if(!m_plynnePrzejscie)
                {
                    
                    e.Graphics.DrawImage(c_zdjecie, this.ClientRectangle);
                    
                    return;
                }
                // The old image is drawn first so the new one blends on top of it.
                if(c_poprzednieZdjecie!=null)
                {
                    F_rysujZdjecie(e.Graphics, c_poprzednieZdjecie, m_przezroczystoscPoprzednie);
                }
                F_rysujZdjecie(e.Graphics, c_zdjecie, m_przezroczystoscNowe);
            }
        }
        /// <summary>
        /// Skips draws with zero or negative opacity and clamps values above 1 to 1. It then draws
        /// a copy of the image through a colour matrix whose alpha entry scales each pixel's alpha;
        /// for example, 0.4 draws each pixel at 40 percent of its own alpha.
        /// </summary>
        private void F_rysujZdjecie(Graphics g, Image zdjecieOryginal,float przezroczystosc)    
        {
            if(przezroczystosc<=0)
            {
                return;
            }
            if(przezroczystosc==1)
            {                
                g.DrawImage(zdjecieOryginal, this.ClientRectangle);
            }
            // The copy is disposed after drawing, so the caller's image is left untouched.
            Image zdjecie = new Bitmap(zdjecieOryginal);       
            if(przezroczystosc>1)
            {
                przezroczystosc = 1;
            }
            ColorMatrix matrix = new ColorMatrix(new float[][]
    {
                            new float[]{1, 0, 0, 0, 0},
                            new float[]{0, 1, 0, 0, 0},
                            new float[]{0, 0, 1, 0, 0},
                            new float[]{0, 0, 0, przezroczystosc, 0},
                            new float[]{0, 0, 0, 0, 1} });
            
    // create ImageAttributes object and set its color matrix
            ImageAttributes attributes = new ImageAttributes();
            attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            g.DrawImage(zdjecie, new Rectangle(0, 0, this.Width,this.Height), 
                        0.0f, 0.0f, zdjecie.Width, zdjecie.Height, 
                        GraphicsUnit.Pixel, attributes);            
            attributes.Dispose();
            zdjecie.Dispose();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Invalidate(false);
        }

        /// <summary>
        /// Releases the fade timer the same way PlynnePrzejscie does when it replaces the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_zegarPlynnosci != null)
            {
                m_zegarPlynnosci.Tick -= M_zegarPlynnosci_Tick;
                m_zegarPlynnosci.Dispose();
                m_zegarPlynnosci = null;
            }
            base.Dispose(disposing);
        }

    }

}
