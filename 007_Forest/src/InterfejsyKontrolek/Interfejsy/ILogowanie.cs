/*
 * Contract for the login control: the presenter and a parent ILogowanieKontener are set on it. It
 * then exposes the entered login, password, card code and PIN as strings, takes forwarded key
 * input, date and time, and an employee list, and shows login or permission errors.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Forest.Obiekty;

namespace Forest.InterfejsyKontrolek.Interfejsy
{
    public interface ILogowanie
    {
        void F_ustawDateICzas( DateTime data );
        void F_inicjuj(IPresenter presenter);
        String F_zwrocLogin();
        String F_zwrocHaslo();
        String F_zwrocKodKarty();
        String F_zwrocPin();
        void F_obsluzZnakSpecjalnyDown(Keys e);
        void F_obsluzZnakZwykly(char znak);
        /**
         * Ustwienia powoduje ustawienie focus logowania w aplikacji
         */
        void F_przyjmijFocus();

        void F_przyjmijPracownikow(List<Pracownik> pracownicy);
        void F_resetujKontrolke();
        void F_wyswietlBladLogowania();
        void F_ustawOknoLogowania( ILogowanieKontener oknoNadrzedne );
        void F_wyswietlBladUprawnienia();
    }
}
