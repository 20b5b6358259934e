using Forest.Ustawienia;

namespace Forest.InterfejsyKontrolek.Interfejsy
{
    /// <summary>
    /// The contract for the payment section of the document view. It uses the palette's Platnosc
    /// colours.
    /// </summary>
    public interface IDokumentPlatnosc
    {
        /*
         * Funkcja wywoływana przez PGM w celu zresetowania stanu kontrolki
         */
        void F_resetujKontrolke();

        /**
         * Funkcja sluzy inicjowaniu kontrolki udostepniajac jej wszystkie elementy
         * PGM, z ktorymi musi się wymieniać informacji
         */
        void F_inicjuj(IPresenter presenter, PaletaKolorow paleta);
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
