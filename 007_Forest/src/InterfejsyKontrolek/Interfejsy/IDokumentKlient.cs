using Forest.Ustawienia;

namespace Forest.InterfejsyKontrolek.Interfejsy
{
    /// <summary>
    /// The contract for the customer section of the document view. It is lit or dimmed with the
    /// palette's Klient colours.
    /// </summary>
    public interface IDokumentKlient
    {
        /**
         * Funkcja sluzy inicjowaniu kontrolki udostepniajac jej wszystkie elementy
         * PGM, z ktorymi musi się wymieniać informacji
         */
        void F_inicjuj(IPresenter presenter, PaletaKolorow paleta);
        /**
         * Funkcja wywoływana przez PGM w celu zresetowania stanu kontrolki
         */
        void F_resetujKontrolke();
        /**
         * Funkcja wywoływana przez PGM w celu zgaszenia sekcji naglowka
         */
        void F_wygasSekcje();
        /**
         * Funkcja wywoływana przez PGM w celu zapalenia sekcji naglowka
         */
        void F_zapalSekcje();
    }
}
