/*
 * Contract for the code-entry control, shaped like IKlient: presenter first, then forwarded
 * key-down and character input, focus and reset.
 */
using System.Windows.Forms;

namespace Forest.InterfejsyKontrolek.Interfejsy
{
    public interface IKod
    {
        void F_inicjuj(IPresenter presenter);
        void F_obsluzZnakSpecjalnyDown(Keys e);
        void F_obsluzZnakZwykly(char znak);
        /**
         * Powoduje ustawienie focus'a na kontrolce w aplikacji
         */
        void F_oddajFocus();
        void F_resetujKontrolke();
    }
}
