using Forest.Obiekty.Narzedzia;

namespace Forest.Common.DB
{
    /// <summary>
    /// Rodzaje autentykacji u¿ytkowników w POS
    /// </summary>
    public enum RodzajAutentykacjiEnum
    {
        /// <summary>
        /// Za pomoc¹ kodu
        /// </summary>
        Kod = 0,
        /// <summary>
        /// Za pomoc¹ loginu i has³a
        /// </summary>
        NazwaHaslo = 1,
        /// <summary>
        /// Login with a Windows account.
        /// </summary>
        Windows = 2,
        Pin = 3
    }
}
