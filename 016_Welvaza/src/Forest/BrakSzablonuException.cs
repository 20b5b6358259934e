using System;

namespace Forest
{
    /// <summary>
    /// Brak szablonu (wzorca) wymaganego do wydruku lub wyświetlenia.
    /// </summary>
    public class BrakSzablonuException : Exception
    {
        public BrakSzablonuException() { }
        public BrakSzablonuException(string komunikat) : base(komunikat) { }
    }
}
