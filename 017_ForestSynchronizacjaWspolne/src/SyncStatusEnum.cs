/*
 * Defines six synchronization statuses with implicit values 0 to 5, from NIE_DOTYCZY = 0 to
 * Przerwane = 5, then adds alias names that reuse those values. Because an alias shares its value,
 * a status compared or parsed under any alias equals its base member, for example Sukces == OK ==
 * 3.
 */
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
        Przerwane,

        // The same statuses under the other names that the code uses.
        Ignorowana = NIE_DOTYCZY,
        /// <summary>
        /// Pominieto, brak and Nieuruchomiona all hold 0, so Enum.Parse of any of them gives
        /// NIE_DOTYCZY.
        /// </summary>
        Pominieto = NIE_DOTYCZY,
        brak = NIE_DOTYCZY,
        Nieuruchomiona = NIE_DOTYCZY,
        /// <summary>
        /// These aliases hold 1, so a stored 1 cannot show which of these names was meant.
        /// </summary>
        Nieokreslony = NIE_ROZPOCZETE,
        BrakStatusu = NIE_ROZPOCZETE,
        NieZarejestrowany = NIE_ROZPOCZETE,
        Oczekuje = NIE_ROZPOCZETE,
        Oczekiwanie = NIE_ROZPOCZETE,
        oczekujacy = NIE_ROZPOCZETE,
        /// <summary>
        /// Sixteen names here map to 2, and ToString on such a value returns one of the names
        /// sharing it, so the displayed text need not be the name that was assigned.
        /// </summary>
        Pracuje = Wykonywane,
        Wykonywanie = Wykonywane,
        WTrakcie = Wykonywane,
        TrwaWykonywanie = Wykonywane,
        Running = Wykonywane,
        Przetwarzanie = Wykonywane,
        Przetwarzany = Wykonywane,
        SynchronizujeSie = Wykonywane,
        WToku = Wykonywane,
        W_toku = Wykonywane,
        W_realizacji = Wykonywane,
        TrwaSynchronizacja = Wykonywane,
        SynchronizacjaTrwa = Wykonywane,
        ZlecenieWykonania = Wykonywane,
        START = Wykonywane,
        synchronizowany = Wykonywane,
        /// <summary>
        /// Ok and OK differ only in case, and both give 3.
        /// </summary>
        Zakonczona = OK,
        Zakonczono = OK,
        Ok = OK,
        Sukces = OK,
        Success = OK,
        Wykonano = OK,
        Wykonany = OK,
        Poprawny = OK,
        Prawidlowo = OK,
        KONIEC = OK,
        zsynchronizowany = OK,
        /// <summary>
        /// These aliases give 4, the value of Błąd, so they parse to it without the Polish letter.
        /// </summary>
        Blad = Błąd,
        BLAD = Błąd,
        Error = Błąd,
        Bledy = Błąd,
        Bledny = Błąd,
        ZakonczonaBledem = Błąd,
        zablokowany = Błąd,
        Zablokowana = Błąd,
        /// <summary>
        /// Przerwany and przerwany are distinct, case-sensitive identifiers with the same value 5.
        /// </summary>
        Przerwana = Przerwane,
        Przerwano = Przerwane,
        Przerwany = Przerwane,
        przerwany = Przerwane,
        PrzerwaneRecznie = Przerwane,
        Anulowano = Przerwane,
        Zatrzymana = Przerwane,
        ZatrzymanaReczineBlad = Przerwane,
    }
}
