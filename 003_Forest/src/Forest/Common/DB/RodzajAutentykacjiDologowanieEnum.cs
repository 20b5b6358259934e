using Forest.Obiekty.Narzedzia;

namespace Forest.Common.DB
{
    public enum RodzajAutentykacjiDologowanieEnum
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
        /// The value 2 is not used here, so Pin keeps the same number as in RodzajAutentykacjiEnum.
        /// </summary>
        Pin = 3
    }
}
