using System.Drawing;
using System.IO;

namespace MiviNor.Properties
{
    /// <summary>
    /// Obrazki kontrolek MiviNor, osadzone w zestawie z plików 004_MiviNor/Resources/*.png (puste
    /// obrazki w miejsce oryginalnych). Każde odczytanie daje nową bitmapę, jak ResourceManager.
    /// </summary>
    internal class Resources
    {
        private static Bitmap F_zwrocObrazek(string nazwa)
        {
            // A name with no matching embedded resource gives a null stream, and reading it then
            // throws.
            using (Stream strumien = typeof(Resources).Assembly.GetManifestResourceStream("MiviNor.Properties.Resources." + nazwa + ".png"))
            using (Image obrazek = Image.FromStream(strumien))
            {
                // Copying lets the stream and decoded image be disposed here; an image read
                // straight from a stream needs the stream kept open. The caller owns and disposes
                // the copy.
                return new Bitmap(obrazek);
            }
        }

        /// <summary>
        /// Each read decodes the file again; keep the result when it is used more than once.
        /// </summary>
        internal static Bitmap dokument_faktura { get { return F_zwrocObrazek("dokument_faktura"); } }
        internal static Bitmap ForestInstynkt { get { return F_zwrocObrazek("ForestInstynkt"); } }
        internal static Bitmap ForestListaStrzalkaWDol { get { return F_zwrocObrazek("ForestListaStrzalkaWDol"); } }
        internal static Bitmap ForestListaStrzalkaWGore { get { return F_zwrocObrazek("ForestListaStrzalkaWGore"); } }
        internal static Bitmap ForestPlatnoscPtaszekAktywnyFinal3 { get { return F_zwrocObrazek("ForestPlatnoscPtaszekAktywnyFinal3"); } }
        internal static Bitmap ForestPlatnoscPtaszekAktywnyFinalNiebieski { get { return F_zwrocObrazek("ForestPlatnoscPtaszekAktywnyFinalNiebieski"); } }
        internal static Bitmap ForestPlatnoscPtaszekNieAktywnyFinal2 { get { return F_zwrocObrazek("ForestPlatnoscPtaszekNieAktywnyFinal2"); } }
        internal static Bitmap ForestPlatnoscPtaszekNieAktywnyFinal2czarny { get { return F_zwrocObrazek("ForestPlatnoscPtaszekNieAktywnyFinal2czarny"); } }
        internal static Bitmap klawiatura_ekranowa2 { get { return F_zwrocObrazek("klawiatura_ekranowa2"); } }
        internal static Bitmap strzalka_mala_czarna21 { get { return F_zwrocObrazek("strzalka_mala_czarna21"); } }
        internal static Bitmap widok_miniatury { get { return F_zwrocObrazek("widok_miniatury"); } }
    }
}
