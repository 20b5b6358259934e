namespace Forest.Obiekty
{
    /// <summary>
    /// Rodzaj zwrotu towaru
    /// </summary>
    public enum RodzajZwrotuEnum
    {
        /// <summary>
        /// Zero means unspecified, so default-initialised data reads as no return kind chosen.
        /// </summary>
        Nieokreslony = 0,
        ZwrotZeSprzedazy = 1,
        Reklamacja = 2,
        OczywistaPomylka = 3,
        // Kinds that the code names besides the ones above.
        Brak = Nieokreslony,
        Nieokreslono = Nieokreslony,
        Pomylka = OczywistaPomylka,
        ZeSprzedazy = ZwrotZeSprzedazy,
    }
}
