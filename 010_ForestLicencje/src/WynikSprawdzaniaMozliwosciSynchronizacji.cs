using System.Runtime.InteropServices;

namespace Forest.Licencje
{
    /// <summary>
    /// Obiekt, w którym chcemy dostać informację o tym, czy i dlaczego
    /// nie można wykonać synchronizacji z daną bazą danych.
    /// </summary>
    [ComVisible(false)]
    public class WynikSprawdzaniaMozliwosciSynchronizacji
    {
        /// <summary>
        /// Czy da się synchronizować. True, jeśli tak.
        /// </summary>
        private readonly bool moznaSynchronizowac;

        /// <summary>
        /// Powód, dla którego nie udała się synchronizacja.
        /// </summary>
        private readonly string komentarz;

        /// <summary>
        /// Właściwość czy można wykonać synchronizację.
        /// </summary>
        public bool MoznaSynchronizowac
        {
            get { return moznaSynchronizowac; }
        }

        /// <summary>
        /// Właściwość powód który powoduje niemożność synchronizacji.
        /// </summary>
        public string Komentarz
        {
            get { return komentarz; }
        }

        public WynikSprawdzaniaMozliwosciSynchronizacji(bool moznaSynchronizowac):
            this(moznaSynchronizowac, "")
        {
        }

        public WynikSprawdzaniaMozliwosciSynchronizacji(bool moznaSynchronizowac, string komentarz)
        {
            this.moznaSynchronizowac = moznaSynchronizowac;
            this.komentarz = komentarz;
        }


    }
}
