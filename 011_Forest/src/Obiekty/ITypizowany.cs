namespace Forest.Obiekty
{
    /// <summary>
    /// Obiekt której typ można również zapytać o nazwę.
    /// </summary>
    public interface ITypizowany
    {        
        /// <summary>
        /// Zwraca nazwę typu
        /// </summary>
        string NazwaTypu { get; }       
    }
}
