/*
 * Static WinForms imaging helpers that capture controls or the primary screen into bitmaps, scale,
 * crop and gray images, shift colors by fixed offsets and measure text width. Controls are
 * captured in two ways: PaintControl sends WM_PRINT so the control paints itself into a bitmap's
 * device context, while F_zwrocZdjecieKontrolki copies the pixels already held by the control's
 * window device context with BitBlt. Text measurement reuses one hidden control's Graphics,
 * created on first use by F_inicjujPomiar. Each method that returns an image creates a new one for
 * the caller, except F_skalujMiniature, which may return its input.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace MiviNor
{
    public class Funkcje
    {

        [DllImport("USER32.DLL")]
                static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, Int32 lParam);
        const int WM_PRINT = 791;

        /// <summary>
        /// Print flags are bit values combined with OR; PaintControl passes only client and
        /// children (4 | 16 = 20), so the non-client frame is not drawn.
        /// </summary>
        const int PRF_CLIENT = 4;
        const int PRF_CHILDREN = 16;
        const int PRF_NON_CLIENT = 2;
        const int ERASE = 16;
        const int OWNED = 32;
        const int COMBINED_PRINTFLAGS = PRF_CLIENT | PRF_CHILDREN | PRF_NON_CLIENT;

        [DllImport("gdi32.dll")]
        private static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);



        /// <summary>
        /// Reading control.Handle forces the window handle to exist, and the HDC taken from the
        /// Graphics must be released before that Graphics is used or disposed again.
        /// </summary>
        static void PaintControl(Graphics graphics, Control control)
        {
            IntPtr controlHandle = control.Handle;
            IntPtr graphicsHandle = graphics.GetHdc();
            SendMessage(controlHandle, WM_PRINT, graphicsHandle, PRF_CLIENT | PRF_CHILDREN);
            graphics.ReleaseHdc(graphicsHandle);

        }

        public static Bitmap F_zwrocZdjecieWybranejKontrolki(Control c)
        {
            // The bitmap matches the control's outer size, and the disposed Graphics flushes the
            // WM_PRINT output into it before it is returned.
            Bitmap bmp = new Bitmap(c.Width, c.Height); using (Graphics g = Graphics.FromImage(bmp)) PaintControl(g, c); return bmp;
        }



        /// <summary>
        /// Adds signed offsets to each channel and clamps the result to 0..255, discarding the
        /// source alpha: (250,10,100) with (+20,-30,0) gives opaque (255,0,100).
        /// </summary>
        public static Color F_zwrocKolor(Color bazowy, int pomniejszR, int pomniejszG, int pomniejszB)
        {
            int ktoryR = bazowy.R;
            int ktoryB = bazowy.B;
            int ktoryG = bazowy.G;

            ktoryR = ktoryR + pomniejszR;
            ktoryG = ktoryG + pomniejszG;
            ktoryB = ktoryB + pomniejszB;

            if (ktoryR < 0)
            {
                ktoryR = 0;
            }

            if (ktoryB < 0)
            {
                ktoryB = 0;
            }

            if (ktoryG < 0)
            {
                ktoryG = 0;
            }

            if (ktoryR > 255)
            {
                ktoryR = 255;
            }

            if (ktoryG > 255)
            {
                ktoryG = 255;
            }

            if (ktoryB > 255)
            {
                ktoryB = 255;
            }

            return Color.FromArgb(255, ktoryR, ktoryG, ktoryB);

        }







        /// <summary>
        /// Fits the image into an 80-pixel box along its longer side, keeping the aspect ratio; for
        /// 300x200 the box is 80x53, the scale is min(80/300, 53/200) = 0.265, and the image is
        /// drawn 79x53 at x = 0 after ToInt16 rounds the 0.25 offset.
        /// </summary>
        public static Image F_skalujMiniature(Image imgPhoto)
        {
            if (imgPhoto == null) return null;

            int phWidth = 80;
            int phHeight;

            //Consider vertical pics
            int sourceWidth = imgPhoto.Width;
            int sourceHeight = imgPhoto.Height;

            // Images under 80 pixels in either dimension are not enlarged; the same instance comes
            // back, so the caller must not dispose it as if it were a copy.
            if (sourceWidth < phWidth || sourceHeight < phWidth) return imgPhoto;

            int thumbWidth;
            if (sourceWidth > sourceHeight)
            {
                thumbWidth = phWidth;
                phHeight = (int)(phWidth * ((float)sourceHeight / (float)sourceWidth));
            }
            else
            {
                phHeight = phWidth;
                thumbWidth = (int)(phWidth * ((float)sourceWidth / (float)sourceHeight));
            }

            int sourceX = 0;
            int sourceY = 0;
            int destX = 0;
            int destY = 0;

            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            nPercentW = ((float)thumbWidth / (float)sourceWidth);
            nPercentH = ((float)phHeight / (float)sourceHeight);

            // The smaller ratio wins so the whole source fits; truncating the box height to an
            // integer usually makes the height ratio the smaller one, and the leftover width is
            // centered through destX.
            if (nPercentH < nPercentW)
            {
                nPercent = nPercentH;
                destX = System.Convert.ToInt16((thumbWidth - (sourceWidth * nPercent)) / 2);
            }
            else
            {
                nPercent = nPercentW;
                destY = System.Convert.ToInt16((phHeight - (sourceHeight * nPercent)) / 2);
            }

            int destWidth = (int)(sourceWidth * nPercent);
            int destHeight = (int)(sourceHeight * nPercent);


            Bitmap bmPhoto = new Bitmap(thumbWidth, phHeight, PixelFormat.Format24bppRgb);
            bmPhoto.SetResolution(imgPhoto.HorizontalResolution, imgPhoto.VerticalResolution);

            Graphics grPhoto = Graphics.FromImage(bmPhoto);
            grPhoto.Clear(Color.Transparent);
            grPhoto.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            grPhoto.DrawImage(imgPhoto,
                new Rectangle(destX, destY, destWidth, destHeight),
                new Rectangle(sourceX, sourceY, sourceWidth, sourceHeight),
                GraphicsUnit.Pixel);

            grPhoto.Dispose();
            return (Image)bmPhoto;

        }

        /// <summary>
        /// Shared by every F_zwrocSzerokoscTekstu call; the control exists only to supply a
        /// Graphics with the same text-rendering settings each time.
        /// </summary>
        static Control m_kontrolkaOdSzerokosci;
        static Graphics m_grafikaOdSzerokosci;

        private static void F_inicjujPomiar()
        {
            // Creation happens only once, when the control is still null; later calls reuse the
            // same Graphics.
            if (m_kontrolkaOdSzerokosci == null)
            {
                m_kontrolkaOdSzerokosci = new Control();
                m_grafikaOdSzerokosci = m_kontrolkaOdSzerokosci.CreateGraphics();
                m_grafikaOdSzerokosci.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            }
        }

        /// <summary>
        /// NoPrefix makes '&amp;' count as a literal character instead of a mnemonic marker, so
        /// "A&amp;B" is measured as three characters.
        /// </summary>
        public static int F_zwrocSzerokoscTekstu(string tekst, Font font)
        {
            F_inicjujPomiar();

            return TextRenderer.MeasureText(
                m_grafikaOdSzerokosci,
                tekst,
                font,
                new Size(0, 0),
                TextFormatFlags.NoPrefix).Width;
        }

        /// <summary>
        /// Only shrinks: the chosen side (width when szerokosc is true) is set to wymiar and the
        /// other is scaled by the same ratio, truncated; 800x600 with width 400 gives 400x300, with
        /// height 300 gives 400x300, and any wymiar at or above the current side returns the size
        /// unchanged.
        /// </summary>
        public static Size F_zwrocWyskalowanyRozmiar(Size oryginalny, int wymiar, bool szerokosc)
        {
            if (!szerokosc)
            {
                if (wymiar >= oryginalny.Height) return oryginalny;
                float skalujPionowo = (float)wymiar / (float)oryginalny.Height;
                return new Size((int)(oryginalny.Width * skalujPionowo), wymiar);
            }
            else
            {
                if (wymiar >= oryginalny.Width) return oryginalny;
                float skalujPoziomo = (float)wymiar / (float)oryginalny.Width;
                return new Size(wymiar, (int)(oryginalny.Height * skalujPoziomo));
            }
        }

        /// <summary>
        /// Returns a single fully transparent pixel, usable wherever a non-null bitmap is required
        /// but nothing should show.
        /// </summary>
        public static Bitmap F_zwrocPustaBitmape()
        {
            Bitmap bmp = new Bitmap(1, 1);
            bmp.SetPixel(0, 0, Color.Transparent);
            return bmp;
        }

        /// <summary>
        /// Stretches to exactly the requested size without keeping the aspect ratio, into a
        /// premultiplied 32-bit ARGB bitmap.
        /// </summary>
        public static Bitmap F_skalujBitmape(Bitmap img, int szerokosc, int wysokosc)
        {
            Bitmap skalowanaBitmapa = new Bitmap(szerokosc, wysokosc, PixelFormat.Format32bppPArgb);
            Graphics g = Graphics.FromImage(skalowanaBitmapa);
            g.InterpolationMode = InterpolationMode.HighQualityBilinear;
            g.DrawImage(img, 0, 0, szerokosc, wysokosc);
            g.Dispose();

            return skalowanaBitmapa;
        }

        /// <summary>
        /// Copies the szerokosc x wysokosc region starting at (x, y) of the source, one to one; a
        /// 100x50 crop at (20,10) takes source columns 20..119 and rows 10..59.
        /// </summary>
        public static Bitmap F_wytnijObrazek(Bitmap img, int szerokosc, int wysokosc, int x, int y)
        {
            Bitmap bitmapa = new Bitmap(szerokosc, wysokosc);
            Graphics grafika = Graphics.FromImage(bitmapa);
            // White fill shows wherever the requested region extends past the source image's
            // edges.
            grafika.Clear(Color.White);



            grafika.DrawImage(
                img,
                new Rectangle(0, 0, bitmapa.Width, bitmapa.Height),
                x,
                y,
                szerokosc,
                wysokosc,
                GraphicsUnit.Pixel);
            grafika.Save();
            return bitmapa;
        }

        /// <summary>
        /// Zwraca bitmapę wybranej kontrolki
        /// </summary>
        /// <param name="kontrolka">Kontrolka o której obraz chcesz uzyskać</param>
        /// <returns>Bitmapa wybranej kontrolki</returns>
        public static Bitmap F_zwrocZdjecieKontrolki(Control kontrolka)
        {
            Control control = kontrolka;
            Bitmap windowBitmap;

            using (Graphics g1 = control.CreateGraphics())
            {

                // The bitmap takes its resolution from the control's Graphics so the copied pixels
                // map one to one.
                windowBitmap = new Bitmap(control.Width, control.Height, g1);

                using (Graphics g2 = Graphics.FromImage(windowBitmap))
                {
                    IntPtr dc1 = g1.GetHdc();
                    IntPtr dc2 = g2.GetHdc();

                    // Copies whatever the control's device context currently holds rather than
                    // asking the control to repaint, unlike the WM_PRINT path.
                    BitBlt(dc2, 0, 0, control.Width, control.Height, dc1, 0, 0, 13369376);

                    g1.ReleaseHdc(dc1);
                    g2.ReleaseHdc(dc2);
                }
            }

            return windowBitmap;
        }

        /// <summary>
        /// Zwraca zrzut głównego ekranu
        /// </summary>
        /// <returns>Zrzut / zdjęcie ekranu w miejscu wywołania funkcji</returns>
        public static Bitmap F_zrzucEkran()
        {
            // Sized to the primary screen and copied from its origin, so other monitors are not
            // included.
            Bitmap printscreen = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            Graphics graphics = Graphics.FromImage(printscreen as Image);
            graphics.CopyFromScreen(0, 0, 0, 0, printscreen.Size);

            return printscreen;
        }


        /// <summary>
        /// Wyszarza wybrany obraz
        /// </summary>
        /// <param name="zrodlo">Obraz, z którego ma zostac wyszarzony</param>
        /// <returns>Wyszarzony obraz</returns>
        public static Bitmap F_wyszarzObraz(Image zrodlo)
        {

            if (zrodlo == null) return null;

            Image nowyImage = ((Image)zrodlo.Clone());

            Bitmap bmp = new Bitmap(nowyImage.Width,
                nowyImage.Height,
                PixelFormat.Format32bppPArgb);

            // Each output R, G and B is the same weighted sum of the input channels and alpha
            // passes through; (200,100,50) becomes about 124 in all three channels.
            ColorMatrix clrMatrix = new ColorMatrix(new float[][]
                {
                                new float[] { 0.299f, 0.299f, 0.299f, 0, 0 },
                                new float[] { 0.587f, 0.587f, 0.587f, 0, 0 },
                                new float[] { 0.114f, 0.114f, 0.114f, 0, 0 },
                                new float[] { 0, 0, 0, 1, 0 },
                                new float[] { 0, 0, 0, 0, 1 }
                });

            ImageAttributes imgAttribute = new ImageAttributes();
            imgAttribute.SetColorMatrix(clrMatrix);

            Rectangle rctSurface = new Rectangle(0, 0, nowyImage.Width, nowyImage.Height);


            using (Graphics g = Graphics.FromImage(bmp))
            {
                // This first pass copies the clone unchanged into a premultiplied 32-bit bitmap,
                // so the color matrix is applied to a uniform pixel format in the second pass.
                g.DrawImage(nowyImage, rctSurface, 0, 0,
                    nowyImage.Width, nowyImage.Height, GraphicsUnit.Pixel);
            }

            Bitmap blackMask = new Bitmap(nowyImage.Width,
                nowyImage.Height,
                PixelFormat.Format32bppPArgb);

            //draw grayscale version
            using (Graphics g = Graphics.FromImage(blackMask))
            {
                // The grayscale conversion happens here, through the image attributes, into the
                // bitmap that is returned.
                g.DrawImage(bmp, rctSurface, 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, imgAttribute);
            }

            imgAttribute.Dispose();
            // Only the intermediate bitmap is released; the returned blackMask belongs to the
            // caller.
            bmp.Dispose();

            return blackMask;
        }


    }
}
