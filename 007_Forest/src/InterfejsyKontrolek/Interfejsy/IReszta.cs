/*
 * Contract for the change control: it is given the presenter, the payment forms and a change
 * amount, shows the used forms with their decimal amounts from a SortedDictionary, and can go back
 * to payment.
 */
using System;
using System.Collections.Generic;
using Forest.Obiekty;

namespace Forest.InterfejsyKontrolek.Interfejsy
{
    public interface IReszta
    {
        void F_inicjuj(IPresenter presenter);
        void F_ustawFormyPlatnosci( List<FormaPlatnosci> formyPlatnosci );
        void F_wrocDoPlatnosci();
        void F_ustawWysokoscReszty( Decimal reszta );
        void F_wypelnijWykorzystaneFormy(SortedDictionary<FormaPlatnosci, Decimal> wykorzystaneFormyPlatnosci);
        void F_resetujKontrolke();
    }
}
