/*
 * Contract for the top status bar: it only needs initialising with the presenter and the colour
 * palette.
 */
using Forest.Ustawienia;

namespace Forest.InterfejsyKontrolek.Interfejsy
{
    public interface IStatusGorny
    {
        void F_inicjuj(IPresenter presenter, PaletaKolorow paleta);
    }
}
