using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Forest.Obiekty;
using Forest.Ustawienia;

namespace Forest.InterfejsyKontrolek.Interfejsy
{
    /// <summary>
    /// The contract for the product grid: groups, products, search modes and the incremental search
    /// string.
    /// </summary>
    public interface ITowary
    {
        /**
         * Funkcja sluzy inicjowaniu kontrolki udostepniajac jej wszystkie elementy
         * PGM, z ktorymi musi się wymieniać informacji
         */
        void F_inicjuj( IPresenter presenter, PaletaKolorow paleta );
        void F_wypelnijGrupyTowarow( List<Forest.Obiekty.GrupaTowaru> grupa );
        void F_wypelnijTowary( List<Forest.Obiekty.Towar> towary );
        void F_wypelnijTrybyWyszukiwania(List<TrybWyszukiwania> listaTowarow);
        //funkcje do przyjmowania znakow odebranych po bezposrednim wcisnieciu klawisza
        void F_przyjmijZnakWyszukiwania( Char znak );
        void F_usunOstatniZnakWyszukiwania();
        void F_wyczyscCiagWyszukiwania();
        void F_obsluzZnakSpecjalnyDown(Keys klawisz);
        void F_obsluzZnakZwykly(Char znak);
        /// <summary>
        /// Mouse wheel events are passed in so the list can scroll without having focus.
        /// </summary>
        void F_obsluzZdarzenieKolkaMyszy(MouseEventArgs e);
        //Uaktywnia (ustawia focus), aby dzialal na niej focus
        void F_oddajFocus();
        //resetuje stan kontrolki do stanu poczatkowego,zmienia tez zaznaczone wybory
        void F_resetujKontrolke();
    }
}
