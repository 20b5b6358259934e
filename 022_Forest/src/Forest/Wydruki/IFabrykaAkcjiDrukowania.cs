/*
 * Chooses the IAkcjaDrukowania to use for a given IWydrukInformacje record.
 */
using Forest.Obiekty;

namespace Forest.Wydruki
{
    public interface IFabrykaAkcjiDrukowania
    {
        IAkcjaDrukowania ZwrocAkcjeDrukowania(IWydrukInformacje wydruk);
    }
}
