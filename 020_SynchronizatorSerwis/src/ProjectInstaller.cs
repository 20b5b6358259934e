/*
 * Installer run by the installation tools because of RunInstaller(true). After the service is
 * installed it adds a firewall exception for this assembly's file path, and after uninstall it
 * removes the exception for that same path.
 */
using System.ComponentModel;
using System.Configuration.Install;

namespace Synchronizator.Serwis
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }

        private void serviceInstaller1_AfterInstall(object sender, InstallEventArgs e)
        {
            Common.FirewallManager.DodajWyjatekZapory(System.Reflection.Assembly.GetExecutingAssembly().Location, "Nordvale Subiekt Sprint Serwer komunikacji");
        }

        private void serviceInstaller1_AfterUninstall(object sender, InstallEventArgs e)
        {
            Common.FirewallManager.UsunWyjatekZapory(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }
    }
}
