using System;
using Forest.Obiekty.Narzedzia;

namespace Forest.Common
{
    /// <summary>
    /// Intereuj¹cy nas system zewnêtrzny.
    /// </summary>
    [Flags]
    public enum SystemZewnetrzny
    {
        /// <summary>
        /// Subiekt GT
        /// </summary>
        [EnumName("Subiekt GT")]
        Fram = 1,
        /// <summary>
        /// Navireo
        /// </summary>
        [EnumName("Navireo")]
        Katrina = 2,
        /// <summary>
        /// nexo
        /// </summary>
        [EnumName("Subiekt nexo")]
        Moria = 4
    }
}
