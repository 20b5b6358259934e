namespace Forest.Synchronizacja.Wspolne
{
    /// <summary>
    /// Statusy synchronizacji
    /// </summary>
    public enum SyncStatusEnum
    {
        /// <summary>
        /// Synchronizacja nie dotyczy
        /// </summary>
        NIE_DOTYCZY,

        /// <summary>
        /// Synchronizacja nie została rozpoczęta
        /// </summary>
        NIE_ROZPOCZETE,

        /// <summary>
        /// Wykonywana
        /// </summary>
        Wykonywane,

        /// <summary>
        /// Synchronizacja udana
        /// </summary>
        OK,

        /// <summary>
        /// Synchronizacja wykonana z błędem
        /// </summary>
        Błąd,

        /// <summary>
        /// Przerwana przez użytkownika
        /// </summary>
        Przerwane
    }
}
