using System.Xml.XPath;

namespace Forest.FormaterTekstowy
{
 /// <summary>
    /// Definiuje metody fabryki służącej do tworzenia komponentów tabeli tekstowej.
    /// </summary>
    public interface IFabrykaElementowTabeliTekstowej
    {
        /// <summary>
        /// Zwraca obiekt komórki tabeli tekstowej.
        /// </summary>
        /// <param name="ustawieniaKomorki">Ustawienia komórki.</param>
        /// <param name="node">Nawigator definicji komórki.</param>
        /// <returns>
        /// Obiekt komórki tabeli tekstowej.
        /// </returns>
        IKomorkaTabeliTekstowej ZwrocKomorkeTabeliTekstowej(IUstawieniaKomorkiTabeliTekstowej ustawieniaKomorki, IXPathNavigable node);

        /// <summary>
        /// Zwraca ustawienia komórki tabeli tekstowej.
        /// </summary>
        /// <param name="node">Wezeł przechowujący ustawienia komórki tabeli.</param>
        /// <returns>Obiekt ustawień komórki tabeli tekstowej.</returns>
        IUstawieniaKomorkiTabeliTekstowej ZwrocUstawieniaKomorkiTekstowej(IXPathNavigable node);
        
        /// <summary>
        /// Zwraca obiekt kolumny tabeli tekstowej na podstawie nawigatora kolumny w pliku XML opisującym tabelę.
        /// </summary>
        /// <param name="xmlNode">Nawigator kolumny w pliku XML opisującym tabelę.</param>
        /// <returns>Obiekt kolumny tabeli tekstowej.</returns>
        IKolumnaTabeliTekstowej ZwrocKolumneTabeliTekstowej(IXPathNavigable xmlNode);

        /// <summary>
        /// Zwraca obiekt wiersza tabeli tekstowej.
        /// </summary>
        /// <param name="node">Nawigator wezła przechowującego informację o wierszu tabeli.</param>
        /// <param name="tabela">Obiekt tabeli, której wiersz jest przetwarzany.</param>
        /// <returns>Obiekt wiersza tabeli tekstowej.</returns>
        IWierszTabeliTekstowej ZwrocWierszTabeliTekstowej(IXPathNavigable node, ITabelaTekstowa tabela);

        /// <summary>
        /// Zwraca obiekt ramki tekstowej.
        /// </summary>
        /// <param name="flagiRamki">Flagi ramki.</param>
        /// <param name="komponent">Komponent tekstowy mający obramowanie.</param>
        /// <returns>Obiekt ramki tekstowej.</returns>
        IRamkaTekstowa ZwrocRamkeTekstowa(FlagiRamki flagiRamki, IKomponentTekstowy komponent);
    }
}
