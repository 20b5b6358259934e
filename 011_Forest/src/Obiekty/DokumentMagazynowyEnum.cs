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
		ZPZ = 35
    }
}
