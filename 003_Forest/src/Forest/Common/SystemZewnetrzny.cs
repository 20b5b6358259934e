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
        Moria = 4,
        // The same three systems under the other names that the code uses.
        GT = Fram,
        Gestor = Fram,
        SferaGT = Fram,
        Navireo = Katrina,
        GestorHandel = Katrina,
        Nexo = Moria,
        NEXO = Moria,
        INSERT_NEXO = Moria,
        Sfera = Moria,
        Sys3If = Moria,
        // Systems that the code names but that no connection is ever set to.
        HsChico = 8,
        Traders = 16,
        RynkologForestOnline = 32,
        LSEwidencje = 64
    }
}
