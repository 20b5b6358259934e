namespace Forest.Obiekty
{
    /// <summary>
    /// Rodzaj drukarki
    /// </summary>
    public enum RodzajWydruku
    {
        /// <summary>
        /// Wydruk przeznaczony na drukarkę graficzną (igłową itp.)
        /// </summary>
        Graficzny,
        /// <summary>
        /// Wydruk przeznaczony na drukarkę tekstową (fiskalną)
        /// </summary>
        Tekstowy,
    }
}
