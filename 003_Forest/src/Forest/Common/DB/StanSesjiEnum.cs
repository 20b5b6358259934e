/*
 * Enumerates session states: one value for no session and four for a session that exists, numbered
 * 0 to 4.
 */
using Forest.Obiekty.Narzedzia;

namespace Forest.Common.DB
{
    public enum StanSesjiEnum
    {
        IstniejeOK = 0,
        Brak = 1,
        IstniejePoAwarii = 2,
        IstniejeZlodziej = 3,
        IstniejeZleStanowisko = 4
    }
}
