namespace Forest.Obiekty.BilansOpakowan
{
    /// <summary>
    /// Różne mechanizmy grupowania danych z bilansu
    /// </summary>
    public enum TypGrupowania
    {
        /// <summary>
        /// Grupowanie po typach dokumentów
        /// </summary>
        TypDokumentu = 1,
        /// <summary>
        /// Grupowanie po opakowaniach
        /// </summary>
        Opakowanie = 2,
        /// <summary>
        /// Pozycje dokumentów (pobranie kasowe, sprzedaż, zwrot, przesunięcie)
        /// </summary>
        PozycjeDokumentów = 3,
        // Kinds that the code names besides the ones above.
        PrzezAsortyment = Opakowanie,
    }
}
