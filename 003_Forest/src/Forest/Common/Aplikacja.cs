using Forest.Obiekty.Narzedzia;

namespace Forest.Common
{
    /// <summary>
    /// Aplikacja wykorzystuj¹ca ForeST.
    /// </summary>
    public enum Aplikacja
    {
        /// <summary>
        /// GT
        /// </summary>
        GT = 0,
        /// <summary>
        /// Nav
        /// </summary>
        Nav = 1
    }
}
