/*
 * Ordered dictionary contract that joins the specialized ordered dictionary and the non-generic
 * dictionary with the generic IDictionary. It adds a typed Add, a positional Insert and an
 * index-based indexer that returns TValue.
 */
using System.Collections;
using System.Collections.Generic;

namespace CommonGenius.Collections
{
    public interface IOrderedDictionary<TKey, TValue> : System.Collections.Specialized.IOrderedDictionary,
                                                        IDictionary,
                                                        ICollection,
                                                        IEnumerable,
                                                        IDictionary<TKey, TValue>
    {
        int Add(TKey key, TValue value);

        void Insert(int index, TKey key, TValue value);

        new TValue this[int index] { get; set; }
    }
}
