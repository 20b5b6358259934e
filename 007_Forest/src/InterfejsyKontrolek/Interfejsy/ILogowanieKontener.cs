/*
 * Login host: it logs in or cancels, takes focus, and finds a Pracownik by card code.
 */
using System;
using Forest.Obiekty;

namespace Forest.InterfejsyKontrolek.Interfejsy
{
    public interface ILogowanieKontener
    {
        void F_loguj();
        Pracownik F_podpowiedzPracownikaOKodzie(String kodKarty);
        void F_anulujLogowanie();
        void F_oddajFocus();
    }
}
