namespace Forest.Obiekty
{
    public enum WzorzecWyswietlaczaEnum
    {
        /// <summary>
        /// Key for the customer display content; the objects passed with it to
        /// F_wyswietlNaWyswietlaczu depend on the pattern.
        /// </summary>
        PoUruchomieniu,
        PoLogowaniu,
        Blokada,
        WprowadzenieKlienta,
        NowyDokument,
        NowaPozycja,
        PrzedPlatnoscia,
        PoPlatnosci,
        PoPrzelaczeniuDokumentu,
    }
}
