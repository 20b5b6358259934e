namespace Forest.Obiekty
{
    /// <summary>
    /// Obsługuje ilość możliwych typów obsługi numeru nabywcy. Wykorzystywane przy wystawianiu faktur.
    /// </summary>
    public enum TypNumeruIdNabywcy
    {
        /// <summary>
        /// Brak informacji
        /// </summary>
        Brak,
        /// <summary>
        /// NIP - numer identyfikacji podatkowej
        /// </summary>
        NIP,
        /// <summary>
        /// REGON - numer identyfikacji przedsiębiorstwa
        /// </summary>
        REGON,
        /// <summary>
        /// PESEL - numer identyfikacji osobistej
        /// </summary>
        PESEL,
        // Kinds that the code names besides the ones above.
        NIE = Brak,
        Paragon = 5,
        VAT = 6,
    }
}
