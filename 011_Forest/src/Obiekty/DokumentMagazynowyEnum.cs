namespace Forest.Obiekty
{
    /// <summary>
    /// Typy dokumentów magazynowych używanych w systemie.
    /// </summary>
    public enum DokumentMagazynowyEnum
    {
        /// <summary>
        /// Przesunięcie między magazynami.
        /// </summary>
        MM = 0,
        /// <summary>
        /// Przyjęcie zewnętrzne towarów.
        /// </summary>
        PZ = 1,
        /// <summary>
        /// Zwrot Przesunięcia między magazynami.
        /// </summary>
        ZwrotMM = 2,
        /// <summary>
        /// Zwrot Wydania na postawie faktury zakupu.
        /// </summary>
        ZwrotWZ = 3,
        /// <summary>
        /// Inwentaryzacja częściowa.
        /// </summary>
        InwentaryzacjaCzesciowa = 4,
        /// <summary>
        /// Inwentaryzacja towarów w magazynie.
        /// </summary>
        Inwentaryzacja = 5,

        /// <summary>
        /// Inne przyjęcie magazynowe.
        /// </summary>
        PZa = 6,
        /// <summary>
        /// Przyjęcie wewnętrzne.
        /// </summary>
        PZv = 7,
        /// <summary>
        /// This member has no description, and the value 10 is not assigned. Stored values depend
        /// on these numbers, so existing ones must not be renumbered.
        /// </summary>
        PWauto = 8,
        /// <summary>
        /// Przesorotwanie opakowań zwrotnych.
        /// </summary>
        Przesort = 9,

		/// <summary>
		/// Przychód wewnętrzny.
		/// </summary>
		PW = 11,
		/// <summary>
		/// Rozchód wewnętrzny.
		/// </summary>
		RW = 12,
		/// <summary>
		/// Wydanie na podstawie faktury sprzedaży.
		/// </summary>
		WZa = 13,
		/// <summary>
		/// Zwrot przyjęcia z zakupu
		/// </summary>
		ZPZ = 35,
        // The same values under the other names that the code uses.
        IWW = InwentaryzacjaCzesciowa,
        MiedzymagazynowyRozchod = MM,
        PZAprowizacja = PZa,
        PrzesortAutomatyczny = Przesort,
        ZmianaStanu = Przesort, // the re-sort, written like a stock-taking
        PrzesunicieMiedzymagazynowe = MM,
        Przesuniecie = MM,
        PrzesuniecieMiedzymagazynowe = MM,
        PrzychodWewnetrzny = PWauto,
        PrzychodZewnatrzny = PZ,
        PrzychodZewnetrzny = PZ,
        PrzyjecieWewnetrzne = PW,
        PrzyjecieZewnetrzne = PZ,
        PrzyjecieZewnetrzneZVAT = PZv,
        WydanieWewnetrzne = RW,
        ZmniejszenieDostawyRW = RW,
        ZwiekszenieDostawyPW = PW,
        przesuniecieMM = MM,
        pz = PZ,
        rw = RW,
        wz = WZ,
        zaleznyPW = PW,
        zaleznyRW = RW,
        zwrotMM = ZwrotMM,
        // Kinds that the code names besides the ones above.
        Aprowizacja = 36,
        BuforowaAprowizacja = 37,
        Faktura_IN = 38,
        Faktura_Pre_IN = 39,
        Faktura_Pre_OUT = 40,
        IN = 41,
        InwentaryzacjaNadwyzka = 42,
        InwentaryzacjaNiedobor = 43,
        InwentaryzacjaZGt = 44,
        InwentaryzacjaZewnetrzna = 45,
        KW = 46,
        MMw = 47,
        MZ = 48,
        MiedzymagazynowePrzychod = 49,
        Nieokreslony = 50,
        PM = 51,
        PS = 52,
        ProdukcjaKartonPrzyjecie = 53,
        ProdukcjaPrzyjecie = 54,
        PrzychodSurowiecKonfekcja = 55,
        PrzychodZOdbioru = 56,
        PrzyjecieReklamacja = 57,
        RWPZ = 58,
        RozchodZewnetrzny = 59,
        WZ = 60,
        WydanieKorekcyjne = 61,
        ZwiekszenieBMP = 63,
        ZwiekszenieKPZ = 64,
        ZwiekszenieZFZ = 65,
        ZwiekszenieZWSP = 66,
        ZwrotWewnetrzny = 67,
        inny = 68,
        otwarcieRezerwacji = 69,
        pwo = 70,
    }
}
