/*
 * Contract for the quantity control: after F_inicjuj hands it the presenter, it takes a decimal
 * amount, forwarded key-down and character input, a reset, and focus.
 */
using System.Windows.Forms;

namespace Forest.InterfejsyKontrolek.Interfejsy
{
    public interface IIlosc
    {
        void F_inicjuj(IPresenter presenter);
        void F_ustawIlosc(decimal ilosc);
        void F_obsluzZnakSpecjalnyDown(Keys klawisz);
        void F_obsluzZnakZwykly(char znak);
        void F_resetujKontrolke();
        /**
         * Powoduje ustawienie focus'a na kontrolce w aplikacji
         */
        void F_oddajFocus();
    }
}
