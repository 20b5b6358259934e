namespace Forest.BazaDanych
{
    /// <summary>
    /// Rodzaj obiektu, którego zestaw identyfikatorów przekazuje się procedurze "zwrocnazwyzid".
    /// </summary>
    public enum TypObiektuSynchronizacji
    {
        Podmiot = 1
    }

    /// <summary>
    /// Zestaw identyfikatorów przekazywany procedurze "zwrocnazwyzid" (wartości rozłączne z TypZestawuProwizji zarządzania).
    /// </summary>
    public enum TypZestawuDanychSync
    {
        IdyGrupyKontrahentow = 3
    }
}
