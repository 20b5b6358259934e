/*
 * Carries amount notifications across remoting. ForestRemoting keeps its presenter and its Notify
 * handlers in static members, so every instance shares them, and handlers added on any instance
 * run when Notuj is called. FireNotifyCallback in IForestZdarzenia hands the decimal to the
 * derived OnZmianaIlosc. Both classes derive from MarshalByRefObject, so remote callers use them
 * by reference.
 */
using System;
using System.Runtime.Remoting;
using System.Windows.Forms;
using Forest.Obiekty;
using Forest.Ustawienia;
using Forest.Presenter.Interfejsy;
using System.Runtime.Remoting.Channels;
using Forest.InterfejsyKontrolek.Interfejsy;

namespace Forest.Presenter
{
    public class ForestRemoting : MarshalByRefObject, IForestRemoting
    {
        /// <summary>
        /// This field is static, so F_ustawIlosc on any instance returns it; it stays null until
        /// Presenter is set.
        /// </summary>
        private static IPresenter m_presenter;

        public static IPresenter Presenter { get { return m_presenter; } set { m_presenter = value; } }


        public Forest.InterfejsyKontrolek.Interfejsy.IPresenter F_ustawIlosc(decimal ilosc)
        {
            return m_presenter;
        }

        public event NotifyCallback Notify
        {
            add
            {
                // Subscribing through this event adds the handler to the static s_notify, so
                // Notuj reaches it.
                s_notify += value;
            }
            remove
            {
                Console.WriteLine("TODO : Notify remove.");
            }
        }

        public static event NotifyCallback s_notify;
        public static void Notuj(decimal s)
        {
            if (s_notify != null)
                s_notify(s);
        }
    }

    public abstract class IForestZdarzenia : MarshalByRefObject 
    {
       protected abstract void OnZmianaIlosc(decimal ilosc);

        public void FireNotifyCallback(decimal s)
        {
            OnZmianaIlosc(s);
        }
    }

    public delegate void NotifyCallback(decimal ilosc);
}
