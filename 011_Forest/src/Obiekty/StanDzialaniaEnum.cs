namespace Forest.Obiekty
{
    public enum StanDzialaniaEnum
    {
        /// <summary>
        /// Values have no explicit numbers, so inserting a member shifts the ones after it if any
        /// are stored or compared as integers.
        /// </summary>
        Uruchamianie,
        Logowanie,
        Dologowanie,
        BilansOtwarcia,
        BilansZamkniecia,
        RozpoczecieDokumentu,
        Sprzedaz,
        PodsumowanieDokumentu,
        Blokada,
        Blad,
        PobranieKasowe,
        PobieranieDanych,
        Zwrot,
        Detaliczna,
    }
}
