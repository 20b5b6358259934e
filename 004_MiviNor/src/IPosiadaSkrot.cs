namespace MiviNor
{
    /// <summary>
    /// Kontrolka z widocznym skrótem klawiszowym; okno główne przełącza widoczność skrótów naraz
    /// we wszystkich takich kontrolkach.
    /// </summary>
    public interface IPosiadaSkrot
    {
        void F_ustawStatusSkrotu(bool widoczny);
    }
}
