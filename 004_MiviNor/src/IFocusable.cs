namespace MiviNor
{
    /// <summary>
    /// Okno, które trzyma fokus na własnym ukrytym polu (ForestDialog) i oddaje go na żądanie.
    /// </summary>
    public interface IFocusable
    {
        void F_oddajFocus();
    }
}
