/*
 * Control for choosing the document type: it is initialised with the presenter and palette, and
 * can be reset.
 */
using Forest.Ustawienia;

namespace Forest.InterfejsyKontrolek.Interfejsy
{
    public interface IWyborTypuDokumentu
    {
        void F_inicjuj(IPresenter presenter, PaletaKolorow paleta);
        void F_resetujKontrolke();
    }
}
