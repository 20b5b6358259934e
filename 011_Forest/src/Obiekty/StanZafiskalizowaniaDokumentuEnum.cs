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
    }
}
