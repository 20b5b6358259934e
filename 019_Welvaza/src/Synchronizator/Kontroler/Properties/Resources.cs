using System.Drawing;

namespace Synchronizator.Kontroler.Properties
{
    /// <summary>
    /// Obrazy menedżera. Plików obrazów nie ma, więc każdy jest pustym (przezroczystym) obrazem zastępczym.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Each property call creates a new 32-bit transparent bitmap, so every caller gets its own
        /// instance to dispose.
        /// </summary>
        private static Bitmap F_pusty(int rozmiar)
        {
            return new Bitmap(rozmiar, rozmiar);
        }

        internal static Bitmap dialog_informacja2 { get { return F_pusty(48); } }
        internal static Bitmap dialog_blad2 { get { return F_pusty(48); } }
        internal static Bitmap blad { get { return F_pusty(16); } }
        internal static Bitmap nie_wykonane { get { return F_pusty(16); } }
        internal static Bitmap przerwane { get { return F_pusty(16); } }
        internal static Bitmap pusty { get { return F_pusty(16); } }
        internal static Bitmap synchronizacja { get { return F_pusty(16); } }
        internal static Bitmap tak { get { return F_pusty(16); } }
    }
}
