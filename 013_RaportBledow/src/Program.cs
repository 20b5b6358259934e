using System;
using System.Windows.Forms;

namespace RaportBledow
{
    static class Program
    {
        /// <summary>
        /// RaportBledow.exe [Blad|Sugestia]: the till starts it with no argument, for an error report.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Form1.TypOknaEnum typOkna;
            if (args.Length == 0 || !Enum.TryParse(args[0], true, out typOkna))
                typOkna = Form1.TypOknaEnum.Blad;

            Application.EnableVisualStyles();
            Application.Run(new Form1(typOkna));
        }
    }
}
