namespace Forest.Obiekty
{
    /// <summary>
    /// Template stored as raw bytes; RodzajSzablonu decides whether those bytes are read as a
    /// graphic or a text template.
    /// </summary>
    public interface ISzablonWydruku
    {
        /// <summary>
        /// Binarne dane szablonu. Jeżeli obiekt jest zapisany w bazie danych, to znajdują się w niej również.
        /// </summary>
        byte[] Dane { get; set; }
        /// <summary>
        /// Rodzaj szablonu określający sposób jego wyświetlenia
        /// </summary>
        RodzajSzablonu RodzajSzablonu { get; set; }
        /// <summary>
        /// Id szablonu - o ile jest w bazie danych (w innym wypadku null)
        /// </summary>
        int? Id { get; set; }
    }
}
