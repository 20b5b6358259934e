/*
 * Lists the print kinds, each with a Polish display text. The numbers run from 0 to 16 and then
 * from 26 to 29. The names added after them reuse those numbers, except DokumentInformacyjny,
 * Rezerwacja and Zamowienie, which take the new values 34, 52 and 54 and have no display text.
 */
using System.ComponentModel;
using Forest.Obiekty.Narzedzia;

namespace Forest.Obiekty
{
    /// <summary>
    /// Lista dostępnych typów wydruków obsługiwana przez oprogramowanie
    /// </summary>
    [TypeConverter(typeof(EnumConverter<TypWydruku>))]
    public enum TypWydruku
    {
        [EnumName("Żaden")]
        Zaden = 0,
        [EnumName("Faktura sprzedaży")]
        FakturaSprzedazy = 1,
        [EnumName("Paragon")]
        Paragon = 2,
        [EnumName("Paragon imienny")]
        ParagonImienny = 3,
        [EnumName("Otwarcie sprzedaży")]
        OtwarcieSprzedazy = 4,
        [EnumName("Zamknięcie sprzedaży")]
        ZamkniecieSprzedazy = 5,
        [EnumName("Pobranie gotówki")]
        PobranieGotowki = 6,
        [EnumName("Inwentaryzacja")]
        Inwentaryzacja = 7,
        [EnumName("MM")]        
        MM = 8,        
        [EnumName("PZ")]        
        PZ = 9,
        [EnumName("Inwentaryzacja wewnętrzna")]
        IWW = 10,
        [EnumName("Zwrot do magazynu")]
        MMw = 11,
        [EnumName("Zwrot do dostawcy")]
        WZ = 12,
        [EnumName("Przyjęcie zewnętrzne automatyczne")]
        PZa = 13,
        [EnumName("Przyjęcie zewnętrzne VAT")]
        vPZ = 14,
        [EnumName("Przesort")]
        Przesort = 15,
        [EnumName("Zwrot")]
        Zwrot = 16,
        [EnumName("Faktura detaliczna")]
        FakturaDetaliczna = 26,
        [EnumName("Faktura uproszczona")]
        FakturaUproszczona = 27,
        [EnumName("Zestawienie opakowań - grupowane")]
        OpakowaniaGrupowane = 28,
        [EnumName("Zestawienie opakowań - pozycje")]
        OpakowaniaPozycje = 29,
        // Kinds that the code names besides the ones above.
        BilansOpakowanRaportRozszerzony = OpakowaniaGrupowane,
        BilansOpakowanRaportUproszczony = OpakowaniaPozycje,
        /// <summary>
        /// BilansOtwarcia and StanOtwarciaKasy both equal OtwarcieSprzedazy (4), while
        /// BilansZamkniecia and RaportKasyKoncowy equal ZamkniecieSprzedazy (5).
        /// </summary>
        BilansOtwarcia = OtwarcieSprzedazy,
        BilansZamkniecia = ZamkniecieSprzedazy,
        DokumentInformacyjny = 34,
        DokumentMagazynowyIWW = IWW,
        DokumentMagazynowyInwentaryzacja = Inwentaryzacja,
        DokumentMagazynowyMM = MM,
        DokumentMagazynowyMMw = MMw,
        DokumentMagazynowyPZ = PZ,
        DokumentMagazynowyPZa = PZa,
        DokumentMagazynowyPZv = vPZ,
        DokumentMagazynowyPrzesort = Przesort,
        DokumentMagazynowyWZ = WZ,
        DowodSprzedazyImienny = ParagonImienny,
        DowodSprzedazyParagon = Paragon,
        Faktura = FakturaSprzedazy,
        KasaWplataWyplata = PobranieGotowki,
        /// <summary>
        /// Paragon, DowodSprzedazyParagon, ParagonFiskalnyDuplikat and ParagonNiefiskalny all equal
        /// 2. A switch cannot list two of them as cases, and ToString of 2 may return any of these
        /// names.
        /// </summary>
        ParagonFiskalnyDuplikat = Paragon,
        ParagonNiefiskalny = Paragon,
        PobraniaKasa = PobranieGotowki,
        RaportKasyKoncowy = ZamkniecieSprzedazy,
        Rezerwacja = 52,
        StanOtwarciaKasy = OtwarcieSprzedazy,
        Zamowienie = 54,
    }
}
