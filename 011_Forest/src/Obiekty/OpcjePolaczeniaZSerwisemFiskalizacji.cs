/*
 * Holds the protocol name and port for the fiscalization service connection; only the port is
 * validated, and a bad port throws through its setter.
 */
using System;

namespace Forest.Obiekty
{
    public class OpcjePolaczeniaZSerwisemFiskalizacji
    {
        private string protokol;
        public string Protokol
        {
            get { return protokol; }
            set { protokol = value; }
        }
        private int port;
        public int Port
        {
            get { return port; }
            set { UstawPort(value); }
        }

        private void UstawPort(int port)
        {
            // Accepts 0 to 65535 inclusive. A value such as 70000 or -1 throws
            // ArgumentOutOfRangeException and leaves the earlier port in place.
            if (port < 0 || port > 65535)
                throw new ArgumentOutOfRangeException("port");
            this.port = port;
        }


        
    }

   

}
