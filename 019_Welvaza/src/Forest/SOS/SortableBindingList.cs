using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Forest.SOS
{
    /// <summary>
    /// Lista do wiązania z siatką, sortowana po kliknięciu nagłówka kolumny (po wartości właściwości).
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        private bool m_posortowana;
        private ListSortDirection m_kierunek;
        private PropertyDescriptor m_wlasciwosc;

        public SortableBindingList() { }

        /// <summary>
        /// Copies the given list, so later changes to the caller's list do not show in this one and
        /// the grid's changes do not reach it.
        /// </summary>
        public SortableBindingList(IList<T> lista) : base(lista.ToList()) { }

        protected override bool SupportsSortingCore { get { return true; } }
        protected override bool IsSortedCore { get { return m_posortowana; } }
        protected override ListSortDirection SortDirectionCore { get { return m_kierunek; } }
        protected override PropertyDescriptor SortPropertyCore { get { return m_wlasciwosc; } }

        protected override void ApplySortCore(PropertyDescriptor wlasciwosc, ListSortDirection kierunek)
        {
            List<T> elementy = Items.ToList();
            // Comparer.Default puts null before any value and throws ArgumentException when
            // neither value implements IComparable.
            Comparison<T> porownanie = (a, b) => System.Collections.Comparer.Default.Compare(wlasciwosc.GetValue(a), wlasciwosc.GetValue(b));
            elementy.Sort(kierunek == ListSortDirection.Ascending ? porownanie : (a, b) => porownanie(b, a));
            // Items is refilled directly, so no per-item events fire; the single Reset below
            // redraws the grid.
            Items.Clear();
            foreach (T element in elementy) Items.Add(element);
            m_wlasciwosc = wlasciwosc;
            m_kierunek = kierunek;
            m_posortowana = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            // The current order stays; only the sorted flag is cleared.
            m_posortowana = false;
        }
    }
}
