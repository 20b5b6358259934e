// Stand-in for the nexo host's application contract (ZenleZa.Mox.Runtime, .UIFramework, .Product,
// .Launcher): what a program that hosts the nexo runtime implements (IApplication) and the launch
// message that says where the nexo binaries are. Only the members the synchroniser uses.
using System.ComponentModel;

namespace ZenleZa.Mox.Runtime
{
    public enum ApplicationMode
    {
        Normal,
        Service
    }

    /// <summary>The host's container of registrations.</summary>
    public interface IInjectionContainer
    {
    }

    /// <summary>A program hosting the nexo runtime.</summary>
    public interface IApplication : INotifyPropertyChanged
    {
        string FriendlyName { get; }
        IInjectionContainer InjectionContainer { get; set; }
        Launcher.LaunchMessage LaunchMessage { get; set; }
        Product.ProductId ProductId { get; }
        System.Windows.ResourceDictionary Resources { get; }
        string Skin { get; set; }
        UIFramework.IWindowManager WindowManager { get; }
        string DefaultSkin { get; }
        ApplicationMode Mode { get; set; }
    }
}

namespace ZenleZa.Mox.UIFramework
{
    public interface IWindowManager
    {
    }
}

namespace ZenleZa.Mox.Product
{
    public struct ProductId
    {
        public ProductId(string nazwa) { Nazwa = nazwa; }
        public string Nazwa { get; private set; }
        public override string ToString() { return Nazwa; }
    }

    public static class ProductIds
    {
        public static readonly ProductId Synchronizator = new ProductId("Synchronizator");
        public static readonly ProductId Nexo = new ProductId("Nexo");
    }
}

namespace ZenleZa.Mox.Launcher
{
    /// <summary>Where a deployed product's binaries and configuration are, and how to reach its databases.</summary>
    public class LaunchMessage
    {
        public string BinariesDirectory { get; set; }
        public string ConfigDirectory { get; set; }
        public string DeploymentName { get; set; }
        public bool DistributionDatabaseEncryptedConnection { get; set; }
        public string DistributionDatabaseImpersonatedUserName { get; set; }
        public bool DistributionDatabaseIntegratedSecurity { get; set; }
        public string DistributionDatabaseLoginName { get; set; }
        public string DistributionDatabaseLoginPassword { get; set; }
        public string DistributionDatabaseName { get; set; }
        public string DistributionDatabaseServerName { get; set; }
        public string LauncherLocation { get; set; }
        public string LaunchScenarioName { get; set; }
        public string Product { get; set; }
        public bool ProductDatabaseEncryptedConnection { get; set; }
        public string ProductDatabaseImpersonatedUserName { get; set; }
        public bool ProductDatabaseIntegratedSecurity { get; set; }
        public string ProductDatabaseLoginName { get; set; }
        public string ProductDatabaseLoginPassword { get; set; }
        public string ProductDatabaseName { get; set; }
        public string ProductDatabaseServerName { get; set; }
        public string StartupFile { get; set; }
        public string WorkingDirectory { get; set; }
    }
}
