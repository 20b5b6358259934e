/*
 * Entry point of the synchronization service. It picks a log4net configuration file from the
 * license's WersjaSprinta value and configures logging from the machine-wide application data
 * folder, watching that file for changes. It then hooks a logger for unhandled exceptions,
 * initializes Global, and hands one SerwisSynchronizacji instance to the service control manager.
 */
using System;
using System.Configuration.Install;
using System.ServiceProcess;
using System.Reflection;
using System.IO;
using Forest.Synchronizator;
using Forest.Common;
using Forest.Common.DB;
using static Forest.Licencje.DostawcaManageraLicencji;

namespace Synchronizator.Serwis
{
    static class Program
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        static void Main()
        {
            string file = null;

            // Only the GT value selects the gt logging file; every other value falls back to the
            // nv file.
            if (ManagerLicencji.WersjaSprinta == Forest.Licencje.WersjaSprintaEnum.GT)
            {
                file = "synchronizator-serwis.gt.config.log4net";
            }
            else
            {
                file = "synchronizator-serwis.nv.config.log4net";
            }

            string logDirectory = string.Format(@"Nordvale\{0}\{1}", Global.ApplicationName, file);
            // The file is resolved under CommonApplicationData in a subfolder named after
            // Global.ApplicationName, and ConfigureAndWatch reloads the logging setup whenever
            // that file changes.
            log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), logDirectory)));

            // obsługa niezłapanych wyjątków
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            // Runs before the service object is constructed, so the service's field initializers
            // that read Global paths run after it.
            Global.Inicjalizuj();

            ServiceBase[] ServicesToRun = new ServiceBase[] 
			{ 
				new SerwisSynchronizacji() 
			};

            // Blocks until the service control manager stops every service in the array.
            ServiceBase.Run(ServicesToRun);
            Console.ReadLine();
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            log.Fatal("Awaryjne zatrzymanie serwisu synchronizacji", (Exception)e.ExceptionObject);
        }
    }
}
