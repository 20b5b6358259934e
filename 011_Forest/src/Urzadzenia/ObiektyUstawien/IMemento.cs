namespace Forest.Urzadzenia.ObiektyUstawien
{
    /// <summary>
    /// Zaproponowany przez gang czworga wzorzec służący do przywracania obiektu do żądanego stanu.
    /// </summary>
    public interface IMemento
    {
        /// <summary>
        /// Zwraca skopiowane dane obiektu, w celu późniejszego ich przywrócenia.
        /// </summary>
        object UtworzKopie();

        /// <summary>
        /// Przywraca uprzednio skopiowane dane do obiektu.
        /// </summary>
        /// <param name="kopia">Skopiowane wczesniej dane obiektu</param>
        void WczytajKopie(object kopia);
    }
}
