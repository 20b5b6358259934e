namespace MiviNor
{
    /// <summary>
    /// Okno, które trzyma fokus na własnym ukrytym polu (ForestDialog). Nikt nie woła przez ten
    /// typ żadnej metody, więc nie ma członków.
    /// </summary>
    public interface IFocusable
    {
    }
}
