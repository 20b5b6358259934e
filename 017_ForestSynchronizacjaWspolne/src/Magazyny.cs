/*
 * Holds the warehouses an export task covers; the class is serializable and shows in a property
 * grid through MagazynyExpandableObjectConverter.
 */
using System;
using System.Collections.Generic;

namespace Forest.Synchronizacja.Wspolne
{
    /// <summary>
    /// Definiuje włanściwości opisujące magazyny jakie zostaną uwzględnione przy eksporcie.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(MagazynyExpandableObjectConverter))]
    public class Magazyny
    {
        /// <summary>
        /// Lista magazynów wysyłanych
        /// </summary>
        private List<Forest.Obiekty.Magazyn> m_magazyny;
        /// <summary>
        /// RefreshProperties.All makes the property grid redraw all properties after this one
        /// changes.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Magazyny:")]
        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Description("Magazyny, dla których zadanie jest uruchamiane.")]
        public List<Forest.Obiekty.Magazyn> Magazyn
        {
            get { return m_magazyny; }
            set 
            {
                // Null and empty input both become a fresh empty list, so after any set the getter
                // returns a non-null list.
                if (value == null || value.Count == 0)
                {
                    m_magazyny = new List<Obiekty.Magazyn>();
                }
                else
                    m_magazyny = value; 
            }
        }
        /// <summary>
        /// Tworzy instancję klasy Magazyny
        /// </summary>
        /// <param name="magazyny">lista magazynów</param>
        public Magazyny(List<Forest.Obiekty.Magazyn> magazyny)
        {
            m_magazyny = new List<Obiekty.Magazyn>();
            // The argument is stored as given, so passing null leaves the getter returning null
            // until the setter runs.
            m_magazyny = magazyny;
        }
    }
}
