namespace Forest.Obiekty
{
    // Codes that the shop database's queries take (@typobiektu, @typZestawu) to tell which kind of
    // object or set a row is about; the shop management uses the same codes (SOSDataProvider's
    // DlaObiektu and TypZestawuProwizji).

    /// <summary>The kind of object a synchronised set of ids is for.</summary>
    public enum TypObiektuSynchronizacji
    {
        Podmiot = 1
    }

    /// <summary>The kind of a synchronised set of ids.</summary>
    public enum TypZestawuDanychSync
    {
        IdyGrupyKontrahentow = 3
    }
}
