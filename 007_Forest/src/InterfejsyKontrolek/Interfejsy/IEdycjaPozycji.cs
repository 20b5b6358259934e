/*
 * Contract for the position-editing control: it gets the presenter first, then sets, removes or
 * deselects the current Pozycja.
 */
namespace Forest.InterfejsyKontrolek.Interfejsy
{
    public interface IEdycjaPozycji
    {
        void F_inicjuj(IPresenter presenter);
        void F_ustawAktualnaPozycje(Obiekty.Pozycja pozycja);
        void F_usunAktualnaPozycje();
        void F_odznaczPozycje();
        void F_resetujKontrolke();
    }
}
