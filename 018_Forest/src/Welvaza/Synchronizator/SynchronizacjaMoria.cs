/*
 * Lets the Synchronizacja base class stand in wherever an IApplication object is expected. Name
 * and product id are fixed, the container, launch message and mode only store what callers assign,
 * and the resource, skin, window and change-notification members are stubs, so callers can use
 * only the former.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Markup;
using Application = System.Windows.Application;
using MessageBox = System.Windows.Forms.MessageBox;

using ZenleZa.Mox.UIFramework;
using ZenleZa.Mox.Launcher;
using InsERT.Moria.ModelDanych;
using ZenleZa.Mox.Product;
using ZenleZa.Mox.Runtime;
using Forest.Synchronizator.Interfejsy;

namespace Forest.Synchronizator
{
    public class SynchronizacjaMoria : Synchronizacja, IApplication
    {
        public SynchronizacjaMoria() : base()
        {
        }

        /// <summary>
        /// Passes both database handlers to the base constructor with a fixed true flag; the
        /// parameterless constructor keeps the base defaults instead.
        /// </summary>
        public SynchronizacjaMoria(ForestDB welvazaBD, ISystemZewnetrznyDbHandler sysZewnBD) : base(welvazaBD, sysZewnBD, true)
        {
        }

        public string FriendlyName => "Konektor Sprint";

        public IInjectionContainer InjectionContainer { get; set; }

        public LaunchMessage LaunchMessage { get; set; }

        public ProductId ProductId => ProductIds.Synchronizator;

        public System.Windows.ResourceDictionary Resources => throw new NotSupportedException();

        public string Skin { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        /// <summary>
        /// Empty accessors drop every subscription, so no handler is ever called.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }

        public IWindowManager WindowManager => null;

        public string DefaultSkin => throw new NotSupportedException();

        public ApplicationMode Mode { get; set; }
    }
}
