using System;
using BidirectionalShare;

namespace Forest
{
    /// <summary>
    /// Klasa ta implementuje interfejsy ICallsToServer.
    /// Obiekty tej klasy są używane do komunikacji w jedną stronę - 
    /// od klienta do serwera.
    /// </summary>
    public class ClientComms : MarshalByRefObject, ICallsToServer
    {
        #region Implementacja ICallsToServer.

        /// <summary>
        /// Ta funkcja przyjmuje int od klienta i zwraca odpowiedż, w tym przypadku zwraca stringa.
        /// </summary>
        /// <param name="n">Przykładowy integer przekazany do serwera</param>
        /// <returns>String będący odpowiedzią serwera.</returns>
        public String SomeSimpleFunction(Int32 n)
        {
            // The carriage return makes every call overwrite the same console line.
            Console.Write("  Client sent : {0}      \r", n);
            return ("Server says : " + n);
        }

        #endregion

        #region Zdarzenia
        private static event NotifyCallback s_notify;
        public event NotifyCallback Notify
        {
            // Each subscription is added to the list of handlers, which is
            // shared by all instances through the static field.
            add { s_notify += value; }
            remove { Console.WriteLine("TODO : Notify remove."); }
        }

        /// <summary>
        /// Does nothing while no handler is set.
        /// </summary>
        public static void FireNewBroadcastedMessageEvent(String s)
        {
            if (s_notify != null)
                s_notify(s);
        }


        #endregion

    }
}
