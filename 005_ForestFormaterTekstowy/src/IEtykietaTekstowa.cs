namespace Forest.FormaterTekstowy
{
    /// <summary>
    /// Umożliwia reprezentację etykiety tekstowej.
    /// </summary>
    public interface IEtykietaTekstowa : IKomponentTekstowy
    {
        /// <summary>
        /// Pobiera lub ustawia wyrównanie tekstu w etykiecie tekstowej.
        /// </summary>
        WyrownanieTekstu WyrownanieTekstu { get; set; }
    }
}
