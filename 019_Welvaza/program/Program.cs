using System;
using System.Windows.Forms;
using Forest.Common;

namespace Synchronizator.Kontroler
{
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded COM apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Global.Inicjalizuj();
            Application.Run(new OknoGlowne());
        }
    }
}
