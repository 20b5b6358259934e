/*
 * Shows an image stretched over the panel and, when PlynnePrzejscie is on, darkens it to black on
 * a 30 ms timer before raising ZdjecieWygaszono. Assigning Zdjecie moves the current image into
 * c_poprzednieZdjecie, resets both brightness factors to 1 and restarts the timer. Each tick
 * lowers both factors by m_zwiekszenie and repaints. OnPaint draws the previous image and then the
 * current one through F_rysujZdjecie, which scales red, green and blue by the factor. The timer
 * exists only once PlynnePrzejscie has been set to true, so that property has to be set before
 * images are assigned for the fade to run.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing;

namespace MiviNor
{
    public class ForestPictureFadeOut : Panel, IDisposable
    {
        /// <summary>
        /// Image drawn by OnPaint. Each assignment through Zdjecie first moves the old value into
        /// c_poprzednieZdjecie.
        /// </summary>
        private Image c_zdjecie;

        public delegate void ZdjecieWygaszonoDelegat();
        /// <summary>
        /// Raised from the timer tick in which the current image's factor reaches zero or below.
        /// The same tick stops the timer, so the event fires once per assigned image.
        /// </summary>
        public event ZdjecieWygaszonoDelegat ZdjecieWygaszono;

        private bool m_skaluj = true;
        /// <summary>
        /// Amount subtracted from both factors on every tick. Starting from 1, a factor reaches
        /// zero after about 25 ticks, which is roughly 750 ms at the 30 ms interval.
        /// </summary>
        private float m_zwiekszenie = 0.04f;
        /// <summary>
        /// Only selects the interpolation quality in OnPaint. The image is stretched to the
        /// control's size either way.
        /// </summary>
        public bool Skaluj
        {
            get
            {
                return m_skaluj;
            }
            set
            {
                m_skaluj = value;
            }
        }

        /// <summary>
        /// Image shown before the latest assignment. It is drawn under the current one while a fade
        /// runs.
        /// </summary>
        Image c_poprzednieZdjecie;

        public ForestPictureFadeOut()
        {
            // A disabled control receives no mouse or keyboard input, so the panel only displays
            // images.
            Enabled = false;
            DoubleBuffered = true;

            TabStop = false;
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                if (!DesignMode)
                    cp.ExStyle |= 0x02000000; //WS_EX_COMPOSITED;

                return cp;
            }
        }


        /// <summary>
        /// Brightness factors for the previous and current image, each starting at 1. The last tick
        /// can leave them slightly below zero, and F_rysujZdjecie clamps that when drawing.
        /// </summary>
        float m_przezroczystoscPoprzednie;
        float m_przezroczystoscNowe;
        Timer m_zegarPlynnosci;
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }

        Random m_random;
        /// <summary>
        /// Cheap similarity test. Any null argument, including both being null, gives false, and so
        /// do different sizes. Otherwise six random diagonal pixels (i, i) are compared, and any
        /// mismatch gives false. Because Random.Next excludes its upper bound, i lies in
        /// 0..min(width, height)-2. For a 100x40 image that is 0..38. A true result therefore means
        /// only that the samples matched.
        /// </summary>
        private bool F_czyZdjeciaIdentyczne(Bitmap zdjecie1, Bitmap zdjecie2)
        {
            if ((zdjecie1 == null && zdjecie2 != null) || (zdjecie1 != null && zdjecie2 == null) || (zdjecie1 == null && zdjecie2 == null))
                return false;

            if (zdjecie2 == null && zdjecie2 == null)
                return true;

            if (zdjecie1.Size != zdjecie2.Size)
                return false;

            if (m_random == null)
                m_random = new Random();

            int maxRozmiar = zdjecie1.Width;
            if (zdjecie1.Height < maxRozmiar)
                maxRozmiar = zdjecie1.Height;

            int randomPixel;
            for (int a = 0; a < 6; a++)
            {
                randomPixel = m_random.Next(0, maxRozmiar - 1);
                if (zdjecie1.GetPixel(randomPixel, randomPixel) != zdjecie2.GetPixel(randomPixel, randomPixel))
                    return false;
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
                // While fading, assigning an image judged identical to the current one is ignored,
                // so the running fade is not restarted. The casts need both the current image and
                // the new value to be Bitmap or null; any other Image type throws
                // InvalidCastException.
                if (m_plynnePrzejscie)
                {
                    if (F_czyZdjeciaIdentyczne((Bitmap)c_zdjecie, (Bitmap)value))
                        return;
                }

                this.SuspendLayout();
                // Stopping the timer first keeps a tick from running between the factor reset and
                // the image swap.
                if (m_zegarPlynnosci != null)
                    m_zegarPlynnosci.Enabled = false;

                m_przezroczystoscPoprzednie = 1f;
                m_przezroczystoscNowe = 1f;


                c_poprzednieZdjecie = c_zdjecie;
                c_zdjecie = value;


                // Without the fade, nothing else triggers a repaint, so it is requested here. With
                // the fade, the timer ticks repaint.
                if (!m_plynnePrzejscie)
                    Invalidate(false);

                // The timer is non-null once PlynnePrzejscie has ever been true, even if it was
                // set back to false afterwards, so it can be restarted here in either mode.
                if (m_zegarPlynnosci != null)
                    m_zegarPlynnosci.Enabled = true;


                ResumeLayout();
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Invalidate();
        }

        private bool m_plynnePrzejscie;
        /// <summary>
        /// Each time true is assigned, a new timer is created and subscribed; the earlier one is
        /// disposed first.
        /// </summary>
        public bool PlynnePrzejscie
        {
            get
            {
                return m_plynnePrzejscie;
            }
            set
            {
                m_plynnePrzejscie = value;
                if (m_plynnePrzejscie)
                {
                    if (m_zegarPlynnosci != null)
                        m_zegarPlynnosci.Dispose();
                    m_zegarPlynnosci = new Timer();
                    m_zegarPlynnosci.Interval = 30;
                    m_zegarPlynnosci.Tick += new EventHandler(m_zegarPlynnosci_Tick);
                }
            }
        }

        /// <summary>
        /// The two factors start together and fall by the same step, so they normally reach zero on
        /// the same tick. While either is still positive the control repaints. Once neither is, the
        /// timer stops. The final check raises ZdjecieWygaszono as soon as the current image's
        /// factor is used up.
        /// </summary>
        private void m_zegarPlynnosci_Tick(object sender, EventArgs e)
        {
            bool istnieja = false;
            if (m_przezroczystoscPoprzednie > ((float)0.0000))
            {
                istnieja = true;
                m_przezroczystoscPoprzednie -= m_zwiekszenie;
            }

            if (m_przezroczystoscNowe > ((float)0.0000))
            {
                istnieja = true;
                m_przezroczystoscNowe -= m_zwiekszenie;
            }


            if (!istnieja)
            {
                m_zegarPlynnosci.Enabled = false;

            }
            else
            {
                Invalidate(false);
            }

            if (m_przezroczystoscNowe <= ((float)0.0000))
            {
                m_zegarPlynnosci.Enabled = false;
                if (ZdjecieWygaszono != null)
                    ZdjecieWygaszono();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (c_zdjecie != null)
            {
                // Bicubic interpolation gives a smoother stretch at a higher cost per paint. Low
                // is the cheap alternative.
                if (m_skaluj)
                {
                    e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                }
                else
                {
                    e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
                }
                if (!m_plynnePrzejscie)
                {
                    // Plain stretched draw with no colour matrix, used when fading is off.
                    e.Graphics.DrawImage(c_zdjecie, this.ClientRectangle);
                    return;
                }
                else
                {
                    // The previous image is drawn first and the current one over it. The alpha row
                    // of the matrix stays 1, so an opaque current image fully covers the old one,
                    // and the visible effect is the current image growing darker.
                    if (c_poprzednieZdjecie != null)
                        F_rysujZdjecie(e.Graphics, c_poprzednieZdjecie, m_przezroczystoscPoprzednie);

                    F_rysujZdjecie(e.Graphics, c_zdjecie, m_przezroczystoscNowe);
                }

            }

        }

        /// <summary>
        /// Clamps the factor to 0..1 and draws a copy of the image stretched to Width x Height. The
        /// colour matrix multiplies red, green and blue by the factor and leaves alpha unchanged.
        /// For example, at 0.5 a pixel (200, 100, 50) is drawn as (100, 50, 25). The copy and the
        /// ImageAttributes are disposed after drawing.
        /// </summary>
        private void F_rysujZdjecie(Graphics g, Image zdjecieOryginal, float przezroczystosc)
        {
            if (przezroczystosc <= 0)
                przezroczystosc = 0;

            Image zdjecie = new Bitmap(zdjecieOryginal);

            if (przezroczystosc > ((float)1.0000))
                przezroczystosc = 1;

            ColorMatrix matrix = new ColorMatrix(new float[][] {
        new float[] {1*przezroczystosc,0,0,0,0},
        new float[] {0,1*przezroczystosc,0,0,0},
        new float[] {0,0,1*przezroczystosc,0,0},
        new float[] {0,0,0,1,0},
        new float[] {0,0,0,0,1}});



            ImageAttributes attributes = new ImageAttributes();
            attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            g.DrawImage(zdjecie, new Rectangle(0, 0, this.Width, this.Height), 0, 0, zdjecie.Width, zdjecie.Height, GraphicsUnit.Pixel, attributes);
            attributes.Dispose();
            zdjecie.Dispose();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate(false);
        }

        /// <summary>
        /// This is an explicit interface implementation, so it runs only when Dispose is called
        /// through an IDisposable reference. It disposes the fade timer before the base disposal.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            if (m_zegarPlynnosci != null)
            {
                m_zegarPlynnosci.Enabled = true;
                m_zegarPlynnosci.Dispose();
            }
            base.Dispose();
        }
    }
}
