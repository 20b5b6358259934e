namespace Forest.Obiekty
{
    /// <summary>
    /// Rodzaj szablonu wyliczanego do określenia sposobu jego interpretacji
    /// </summary>
    public enum RodzajSzablonu
    {
        /// <summary>
        /// Explicit values start at 1, so a default zero is not a valid template kind.
        /// </summary>
        Graficzny = 1,
        Tekstowy = 2
    }
}
