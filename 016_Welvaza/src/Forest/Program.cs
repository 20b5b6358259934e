/*
 * Entry point that either runs the test form alone or starts the full application. The full path
 * shows a splash, initialises global and database settings, configures log4net, hooks process exit
 * to release the licence manager connection, installs a global mouse-wheel filter, then runs the
 * presenter while its startup progress feeds the splash.
 */
using System;
using System.Windows.Forms;
using Forest.Presenter.Base;
using Forest.Common;
using Forest.Common.DB;
using BidirectionalShare;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting;
using System.IO;
using System.Timers;
using System.Drawing.Drawing2D;
using log4net;
using log4net.Config;

namespace Forest
{
    static class Program
    {
        private static string plikKonfiguracjiLog4Net = "pos.config.log4net"; 
        /// <summary>
        /// Resolved against the application base directory, so the file is found whatever the
        /// working directory.
        /// </summary>
        private static string sciezkaPlikuKonfiguracjiLog4Net = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, plikKonfiguracjiLog4Net);

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Unhandled exceptions on the UI thread propagate out of Application.Run instead of
            // showing the default Windows Forms error dialog.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);

            if (FormaTestowa.FormaAktywna)
            {
                Application.Run(new FormaTestowa());
            }
            else
            {
                SplashDialog.F_pokazSplash();
                Global.Inicjalizuj();
                Forest.Common.DB.DBUstawienia.Inicjalizuj();

                Logger.F_loguj("Trwa uruchamianie...");
                // The file is watched, so edits to it reload the logging settings while the
                // application runs.
                XmlConfigurator.ConfigureAndWatch(new FileInfo(sciezkaPlikuKonfiguracjiLog4Net));
                AppDomain.CurrentDomain.ProcessExit += new EventHandler(CurrentDomain_ProcessExit);

                Logger.F_loguj("Zakładanie filtru urządzenia wskazującego...");
                Application.AddMessageFilter(GlobalWheelMouseFilter.Instance);

                Logger.F_loguj("Tworzenie warstwy prezentacji...");
                Presenter.Base.Presenter presenter = new Presenter.Base.Presenter();
                // Subscribed before Application.Run so progress reported during startup reaches
                // the splash.
                presenter.TrwaUruchamianie += new Presenter.Base.Presenter.TrwaUruchamianieDelegat(presenter_TrwaUruchamianie);

                Application.Run(presenter);

                // Runs only after the presenter's message loop has returned.
                Application.RemoveMessageFilter(GlobalWheelMouseFilter.Instance);
            }
        }

        private static void presenter_TrwaUruchamianie(int procent)
        {
            SplashDialog.F_wyswietlPostep(procent);
        }

        private static void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            Licencje.DostawcaManageraLicencji.ManagerLicencji.ZwolnijPolaczenie();
        }
    }

    public class Temp
    {
        /// <summary>
        /// Process-wide static value, starting at 1 until something assigns it.
        /// </summary>
        private static int m_ileDublowanychDokumentow = 1;
        public static int IleDublowanychDokumentow
        {
            get { return Temp.m_ileDublowanychDokumentow; }
            set { Temp.m_ileDublowanychDokumentow = value; }
        }
    }
}
