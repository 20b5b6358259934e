using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Synchronizator.Kontroler.Logika
{
    /// <summary>
    /// Dostawca usług siatki parametrów menedżera: po Install edytory właściwości (przez kontekst siatki)
    /// mogą pobrać z jej Site samą siatkę.
    /// </summary>
    public class MyServiceProvider : ISite
    {
        private readonly PropertyGrid m_siatka;

        private MyServiceProvider(PropertyGrid siatka)
        {
            m_siatka = siatka;
        }

        public static void Install(PropertyGrid siatka)
        {
            siatka.Site = new MyServiceProvider(siatka);
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(PropertyGrid)) return m_siatka;
            return null;
        }

        public IComponent Component { get { return m_siatka; } }
        public IContainer Container { get { return null; } }
        public bool DesignMode { get { return false; } }
        public string Name { get { return m_siatka.Name; } set { } }
    }
}
