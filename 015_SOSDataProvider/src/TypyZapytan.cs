namespace SOSDataProvider
{
    /// <summary>
    /// Rodzaj obiektu w procedurze "zwrocnazwyzid" (te same wartości co TypObiektuSynchronizacji kasy).
    /// </summary>
    public enum DlaObiektu
    {
        Towar = 0,
        Kontrahent = 1
    }

    /// <summary>
    /// Zestaw identyfikatorów w procedurze "zwrocnazwyzid" (wartości rozłączne z TypZestawuDanychSync kasy).
    /// </summary>
    public enum TypZestawuProwizji
    {
        GrupaTowarowa = 1,
        CechyTowaru = 2
    }

    /// <summary>
    /// Rodzaj rozliczenia kasy w procedurze rozliczeń (jak w kasie: 1 otwarcie, 2 zamknięcie sesji).
    /// </summary>
    public enum RozliczeniaType
    {
        OtwarciaSesji = 1,
        ZamkniecieSesji = 2
    }
}
