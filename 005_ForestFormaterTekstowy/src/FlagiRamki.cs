using System;

namespace Forest.FormaterTekstowy
{
    /// <summary>
    /// Umożliwia określenie, gdzie powinna się znajdować ramka obiektu.
    /// </summary>
    [Flags]
    public enum FlagiRamki
    {
        /// <summary>
        /// Brak ramki wokół obiektu.
        /// </summary>
        Brak = 0,
        /// <summary>
        /// Ramka po lewej stronie obiektu.
        /// </summary>
        Lewa = 1,
        /// <summary>
        /// Ramka u góry obiektu.
        /// </summary>
        Gorna = 2,
        /// <summary>
        /// Ramka po prawej stronie obiektu.
        /// </summary>
        Prawa = 4,
        /// <summary>
        /// Ramka na dole obiektu.
        /// </summary>
        Dolna = 8
    }
}
