using System;

namespace Forest.Fiskalizacja.Wspolne.Wyjatki
{
    /// <summary>
    /// Błąd usługi fiskalizacji (np. przy zwalnianiu zarezerwowanej drukarki).
    /// </summary>
    [Serializable]
    public class FiskalizacjaException : Exception
    {
        public FiskalizacjaException() { }
        public FiskalizacjaException(string komunikat) : base(komunikat) { }
        public FiskalizacjaException(string komunikat, Exception wewnetrzny) : base(komunikat, wewnetrzny) { }
        /// <summary>
        /// Deserialization constructor, so a [Serializable] exception can be rebuilt from
        /// serialized data.
        /// </summary>
        protected FiskalizacjaException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
