using System.Collections.Generic;

namespace Forest.Obiekty
{
    /// <summary>
    /// Klasy implementujące są rozszerzalne w polach własnych.
    /// </summary>
    public interface IRozszerzalny
    {
        /// <summary>
        /// Lista pol własnych. Klucz to nazwa pola, wartość to jego wartość.
        /// </summary>
        SortedDictionary<string, object> PolaWlasne { get; }
    }
}
