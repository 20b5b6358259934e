/*
 * Contract for the client control: it is initialised with the presenter, then fed forwarded
 * key-down and character input, reset, or given focus.
 */
using System.Windows.Forms;

namespace Forest.InterfejsyKontrolek.Interfejsy
{
    public interface IKlient
    {
        void F_inicjuj(IPresenter presenter);
        void F_obsluzZnakSpecjalnyDown(Keys klawisz);
        void F_obsluzZnakZwykly(char znak);
        void F_resetujKontrolke();
        /**
         * Powoduje ustawienie focus'a na kontrolce w aplikacji
         */
        void F_oddajFocus();
    }
}
