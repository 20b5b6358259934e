/*
 * Remoting contract: a Notify event that carries a decimal amount, and F_ustawIlosc, which returns
 * an IPresenter.
 */
using System;
using System.Runtime.Remoting;
using Forest.InterfejsyKontrolek.Interfejsy;

namespace Forest.Presenter
{
    public interface IForestRemoting
    {
        event NotifyCallback Notify;
        IPresenter F_ustawIlosc(Decimal ilosc);
    }
}
