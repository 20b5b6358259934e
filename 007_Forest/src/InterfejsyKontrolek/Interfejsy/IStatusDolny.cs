/*
 * Contract for the bottom status bar: it only needs initialising with the presenter and the colour
 * palette.
 */
using Forest.Ustawienia;

namespace Forest.InterfejsyKontrolek.Interfejsy
{
    public interface IStatusDolny
    {
        void F_inicjuj(IPresenter presenter, PaletaKolorow paleta);
    }
}
