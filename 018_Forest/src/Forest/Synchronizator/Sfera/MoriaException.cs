/*
 * Exception type that carries a message and an optional inner cause, and is marked serializable.
 */
using System;

namespace Forest.Synchronizator.Sfera
{
    [Serializable]
    public class MoriaException : Exception
    {
        /// <summary>
        /// With no arguments, a fixed default message in Polish is used in place of the base
        /// class's generic text.
        /// </summary>
        public MoriaException() : base("Wystąpił nieznany błąd po stronie systemu Subiekt nexo.")
        {

        }
        public MoriaException(String message) : base(message)
        {
        }
        /// <summary>
        /// Keeps the underlying exception as the inner cause.
        /// </summary>
        public MoriaException(String message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
