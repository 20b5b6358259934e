// Stand-in for the nexo host's application contract (ZenleZa.Mox.Runtime, .UIFramework, .Product,
// .Launcher): what a program that hosts the nexo runtime implements (IApplication) and the message
// it is launched with. Only the members the synchroniser uses (not the WPF resources, which Mono
// lacks: a class implementing a member of a WPF type does not load there).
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
    /// <summary>The message the host's launcher starts a program with (the host keeps it; the synchroniser reads nothing from it).</summary>
    public class LaunchMessage
    {
    }
}
