/*
 * Names the display templates that F_wyswietlNaWyswietlaczu in IPresenterInterface receives along
 * with a list of objects.
 */
namespace Forest.Obiekty
{
    /// <summary>
    /// The first nine members take 0 to 8 implicitly, so PoPrzelaczeniuDokumentu is 8 and
    /// CenaOceniana is set to 9 explicitly.
    /// </summary>
    public enum WzorzecWyswietlaczaEnum
    {
        PoUruchomieniu,
        PoLogowaniu,
        Blokada,
        WprowadzenieKlienta,
        NowyDokument,
        NowaPozycja,
        PrzedPlatnoscia,
        PoPlatnosci,
        PoPrzelaczeniuDokumentu,
        // Kinds that the code names besides the ones above.
        CenaOceniana = 9,
        /// <summary>
        /// DodanoPozycje equals NowaPozycja (5) and Powitanie equals PoUruchomieniu (0); the
        /// numbers 10, 13, 14 and 20 have no name.
        /// </summary>
        DodanoPozycje = NowaPozycja,
        IdleMessage = 11,
        NASLUCH = 12,
        PoWyborzeKlienta = WprowadzenieKlienta,
        Powitanie = PoUruchomieniu,
        Pracownik = 15,
        TrwaPrzyjmowanieDokumentuZwrotuZwrotu = 16,
        TrwaPrzyjmowanieTowarow = 17,
        WartoscIlosciCena = 18,
        Wejscie = 19,
        WybranyKlient = WprowadzenieKlienta,
        WyswietleniePozycji = 21,
        ZakonczonoPrzyjmowanieDokumentuZwrotu = 22,
        ZmniejszonyDoSygnalizacji = 23,
    }
}
