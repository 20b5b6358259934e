/*
 * Contract for a login panel that collects a login and password, or a card code and PIN, from the
 * key, character and mouse-wheel input passed to it. The panel receives the employee list and
 * raises Loguj. The host then reads the entered data, the login type and the user returned by
 * F_czyDaneLogowaniaPoprawne back from it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Forest.Obiekty
{
    public delegate void HandlerDelegate(List<Object> list);

    public interface IPanelLogowania
    {

        String F_zwrocLogin();
        String F_zwrocHaslo();
        String F_zwrocKodKarty();
        String F_zwrocPin();

        void F_obsluzZnakSpecjalnyDown(Keys e);

        void F_obsluzZnakZwykly(char znak);

        void F_przyjmijPracownikow(List<Uzytkownik> pracownicy);

        void F_wyswietlBladLogowania();

        void F_resetuj();

        event EventHandler Loguj;

        ParametrySystemu.LogowanieTypEnum F_zwrocTypLogowania();

        void F_obsluzZnakSpecjalnyUp(Keys e);
        void F_obsluzKolkoMyszy(int delta);
        Uzytkownik F_czyDaneLogowaniaPoprawne();
    }
}
