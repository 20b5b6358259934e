namespace Forest.Obiekty
{
    // Codes that the shop database's queries take (@typobiektu, @typZestawu, @typ) to tell which
    // kind of object or set a row is about.

    /// <summary>The object a commission or set entry is for.</summary>
    public enum DlaObiektu
    {
        Towar = 1,
        Kontrahent = 2
    }

    /// <summary>How the goods of a commission set are chosen.</summary>
    public enum TypZestawuProwizji
    {
        GrupaTowarowa = 1,
        CechyTowaru = 2
    }

    /// <summary>The kind of object a synchronised set of ids is for.</summary>
    public enum TypObiektuSynchronizacji
    {
        Podmiot = 1
    }

    /// <summary>The kind of a synchronised set of ids.</summary>
    public enum TypZestawuDanychSync
    {
        IdyGrupyKontrahentow = 1
    }

    /// <summary>The kind of a cash settlement of a session.</summary>
    public enum RozliczeniaType
    {
        OtwarciaSesji = 1,
        ZamkniecieSesji = 2
    }
}
