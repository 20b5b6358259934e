namespace Forest.Obiekty.BilansOpakowan
{
    /// <summary>
    /// Jednoznacznie identyfikuje operacje dodatnie bilansu opakowań (przyjęcie) i ujemne (wydanie).
    /// </summary>
    public enum TypOperacji
    {
        /// <summary>
        /// Operacja dodatnia (PZ, MMw)
        /// </summary>
        Przyjecie,
        /// <summary>
        /// Operacja ujemna (WZ, MM)
        /// </summary>
        Wydanie
    }
}
