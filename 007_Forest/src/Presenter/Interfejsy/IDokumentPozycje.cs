using Forest.Ustawienia;
using System.Windows.Forms;
using Forest.Obiekty;
using Forest.InterfejsyKontrolek.Interfejsy;

namespace Forest.Presenter.Interfejsy
{
    /// <summary>
    /// The contract for the receipt line list. It takes raw keyboard events and can be lit or
    /// dimmed like the other sections.
    /// </summary>
    public interface IDokumentPozycje
    {
        void F_inicjuj(Forest.InterfejsyKontrolek.Interfejsy.IPresenter presenter, Forest.Ustawienia.PaletaKolorow paleta);
        void F_usunPozycje(Pozycja pozycja);
        void F_resetujKontrolke();
        void F_obsluzZdarzenieKlawiatury(KeyEventArgs e);
        /*
         * Funkcja wywoływana przez PGM w celu zgaszenia sekcji naglowka
         */
        void F_wygasSekcje();
        /*
         * Funkcja wywoływana przez PGM w celu zapalenia sekcji naglowka
         */
        void F_zapalSekcje();
    }
}
