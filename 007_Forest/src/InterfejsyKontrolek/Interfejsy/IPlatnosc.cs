/*
 * Contract for the payment control: after getting the presenter, it is filled with the available
 * FormaPlatnosci list and the decimal amount to pay.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Forest.Obiekty;

namespace Forest.InterfejsyKontrolek.Interfejsy
{
    public interface IPlatnosc
    {
        void F_inicjuj(IPresenter presenter);
        void F_ustawFormyPlatnosci(List<FormaPlatnosci> formyPlatnosci);
        void F_ustawWysokoscPlatnosci(Decimal kwota);
        void F_resetujKontrolke();
    }
}
