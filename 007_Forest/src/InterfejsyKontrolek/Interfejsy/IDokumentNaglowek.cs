using Forest.Ustawienia;

namespace Forest.InterfejsyKontrolek.Interfejsy
{
    /// <summary>
    /// The contract for the document header section. It is lit or dimmed with the palette's
    /// Dokument colours.
    /// </summary>
    public interface IDokumentNaglowek
    {
        /**
         * Funkcja sluzy inicjowaniu kontrolki udostepniajac jej wszystkie elementy
         * PGM, z ktorymi musi sie wymieniac informacji
         */
        void F_inicjuj(IPresenter presenter, PaletaKolorow paleta);
        /*
         * Funkcja wywoływana przez PGM w celu zresetowania stanu kontrolki
         */
        void F_resetujKontrolke();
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
