/*
 * Contract for the summary control: it is initialised with the presenter and a main currency
 * string, takes positions and a total, toggles its closing panel and raises ShapeChanged.
 */
using System;
using Forest.Obiekty;

namespace Forest.InterfejsyKontrolek.Interfejsy
{
    public interface IPodsumowanie
    {
        void F_inicjuj(IPresenter i, String glownaWaluta);
        void F_dodajPozycje(Pozycja pozycja);
        void F_ustawSume(Decimal suma);
        void F_uaktywnijPanelZamkniecia(Boolean uaktywnij);
        event EventHandler ShapeChanged;
        void F_resetujKontrolke();
    }
}
