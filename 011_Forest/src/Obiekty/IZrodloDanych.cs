namespace Forest.Obiekty
{
    /// <summary>
    /// Źródło danych do wydruku tekstowego i graficznego.
    /// </summary>
    public interface IZrodloDanych
    {
        /// <summary>
        /// Dane binarne źródła danych
        /// </summary>
        byte[] Dane { get; set; }
        /// <summary>
        /// Id źródła danych
        /// </summary>
        int? Id { get; set; }
        /// <summary>
        /// Nazwa źródła danych
        /// </summary>
        string Nazwa { get; set; }
    }
}
