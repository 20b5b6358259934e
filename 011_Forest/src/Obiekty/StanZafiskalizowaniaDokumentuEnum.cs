namespace Forest.Obiekty
{
    /// <summary>
    /// Wynik zafiskalizowania dokumentu
    /// </summary>
    public enum StanZafiskalizowaniaDokumentuEnum
    {
        /// <summary>
        /// Zero is success, so only the non-zero values need error handling.
        /// </summary>
        Poprawny = 0,
        BladFiskalizacjaWlaczona = 1,
        BladFiskalizacjaWylaczona = 2,
        Niemozliwy = 3,
        // Kinds that the code names besides the ones above.
        Blad = 4,
        Brak = 5,
        NieZapisuj = 6,
        Niefiskalizowany = 7,
        Rozpoczety = 8,
        Wszystko = 9,
        Zakonczony = Poprawny,
    }
}
