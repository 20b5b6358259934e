/*
 * Runs a COM scrambler's encode or decode on a freshly started single-threaded-apartment thread
 * while the calling thread waits on an event for the result. Both methods follow this pattern and
 * pass the same fixed argument of 16. A null input returns an empty string without starting a
 * thread.
 */
using DbManLib;
using System.Threading;

namespace Forest.Synchronizator.Sfera
{
    class Tools
    {
        public static string decryptRC4(string rc4)
        {
            if (rc4 != null)
            {
                string wynik = string.Empty;

                // The event makes the caller block until the worker has written wynik; the
                // captured local is read only after WaitOne returns.
                var are = new AutoResetEvent(false);
                var t = new Thread(() =>
                {
                    IScrambler k = new CoScramblerClass();
                    wynik = k.Decode(rc4, 16);
                    are.Set();
                });
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
                are.WaitOne();
                return wynik;
            }
            return "";
        }

        public static string encryptRC4(string data)
        {
            if (data != null)
            {
                string wynik = string.Empty;

                var are = new AutoResetEvent(false);
                var t = new Thread(() =>
                {
                    IScrambler k = new CoScramblerClass();
                    wynik = k.Encode(data, 16);
                    are.Set();
                });
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
                are.WaitOne();
                return wynik;
            }
            return "";
        }
    }
}
