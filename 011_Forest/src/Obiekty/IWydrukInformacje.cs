using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Obiekty
{
    /// <summary>
    /// Składnia implementowana przez klasę, która zawiera informacje o wydruku.
    /// </summary>
    public interface IWydrukInformacje
    {
        /// <summary>
        /// Jest wydrukiem domyślnym?
        /// </summary>
        bool Domyslny { get; set; }
        /// <summary>
        /// Nazwa używanej drukarki
        /// </summary>
        string Drukarka { get; set; }
        /// <summary>
        /// Id wydruku
        /// </summary>
        int? IdWydruku { get; set; }
        /// <summary>
        /// Liczba kopii wydruku
        /// </summary>
        int LiczbaKopii { get; set; }
        /// <summary>
        /// Nazwa wydruku
        /// </summary>
        string Nazwa { get; set; }
        /// <summary>
        /// Stanowisko, do którego należy wydruk 
        /// </summary>
        StanowiskoUstawienia Stanowisko { get; set; }
        /// <summary>
        /// Jest wydrukiem systemowym?
        /// </summary>
        bool Systemowy { get; set; }
        /// <summary>
        /// Szablon, na podstawie którego będzie wydruk
        /// </summary>
        ISzablonWydruku Szablon { get; set; }
        /// <summary>
        /// Typ wydruku
        /// </summary>
        TypWydruku TypWydruku { get; set; }
        /// <summary>
        /// Źródło danych dla szablonu
        /// </summary>
        IZrodloDanych ZrodloDanych { get; set; }
    }
}
