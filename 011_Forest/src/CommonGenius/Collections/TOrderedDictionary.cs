using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CommonGenius.Collections
{
    /// <summary>
    /// Dictionary that keeps its entries in the order they were added (or inserted); reached by key
    /// or by position.
    /// </summary>
    [Serializable]
    public class TOrderedDictionary<TKey, TValue> : IOrderedDictionary<TKey, TValue>
    {
        /// <summary>
        /// Both fields always hold the same keys: m_klucze gives the order and m_slownik the
        /// values. Every change must update both.
        /// </summary>
        private readonly Dictionary<TKey, TValue> m_slownik = new Dictionary<TKey, TValue>();
        private readonly List<TKey> m_klucze = new List<TKey>();

        public int Count { get { return m_klucze.Count; } }

        public bool IsReadOnly { get { return false; } }

        public ICollection<TKey> Keys { get { return m_klucze.AsReadOnly(); } }

        /// <summary>
        /// Builds a new read-only snapshot on each call, in key order, so it costs O(n) and later
        /// changes do not show in it.
        /// </summary>
        public ICollection<TValue> Values { get { return m_klucze.Select(k => m_slownik[k]).ToList().AsReadOnly(); } }

        public TValue GetValue(TKey key)
        {
            return m_slownik[key];
        }

        /// <summary>
        /// The dictionary is added to first, so a duplicate or null key throws before the order
        /// list changes and the two stay in step.
        /// </summary>
        public int Add(TKey key, TValue value)
        {
            m_slownik.Add(key, value);
            m_klucze.Add(key);
            return m_klucze.Count - 1;
        }

        /// <summary>
        /// An index equal to Count is allowed and appends at the end.
        /// </summary>
        public void Insert(int index, TKey key, TValue value)
        {
            if (index < 0 || index > m_klucze.Count)
                throw new ArgumentOutOfRangeException("index");
            // As in Add, a duplicate key throws here, before the order list is touched.
            m_slownik.Add(key, value);
            m_klucze.Insert(index, key);
        }

        public bool ContainsKey(TKey key)
        {
            return m_slownik.ContainsKey(key);
        }

        public bool Remove(TKey key)
        {
            if (!m_slownik.Remove(key))
                return false;
            // A linear search over the order list, so removal by key is O(n).
            m_klucze.Remove(key);
            return true;
        }

        public void RemoveAt(int index)
        {
            // An index out of range throws here, before anything is removed.
            TKey klucz = m_klucze[index];
            m_klucze.RemoveAt(index);
            m_slownik.Remove(klucz);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return m_slownik.TryGetValue(key, out value);
        }

        public void Clear()
        {
            m_slownik.Clear();
            m_klucze.Clear();
        }

        public TValue this[int index]
        {
            get { return m_slownik[m_klucze[index]]; }
            set { m_slownik[m_klucze[index]] = value; }
        }

        public TValue this[TKey key]
        {
            get { return m_slownik[key]; }
            set
            {
                // A new key is appended at the end. An existing key keeps its position and only
                // its value changes.
                if (!m_slownik.ContainsKey(key))
                    m_klucze.Add(key);
                m_slownik[key] = value;
            }
        }

        /// <summary>
        /// Follows m_klucze, so adding or removing a key during enumeration throws
        /// InvalidOperationException from the list's enumerator.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            foreach (TKey klucz in m_klucze)
                yield return new KeyValuePair<TKey, TValue>(klucz, m_slownik[klucz]);
        }

        #region Jawne implementacje interfejsów

        void IDictionary<TKey, TValue>.Add(TKey key, TValue value) { Add(key, value); }
        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) { Add(item.Key, item.Value); }
        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)m_slownik).Contains(item);
        }
        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            // Removes only when both the key and the value match the pair.
            return ((ICollection<KeyValuePair<TKey, TValue>>)m_slownik).Contains(item) && Remove(item.Key);
        }
        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            foreach (KeyValuePair<TKey, TValue> para in this)
                array[arrayIndex++] = para;
        }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        object System.Collections.Specialized.IOrderedDictionary.this[int index]
        {
            get { return this[index]; }
            set { this[index] = (TValue)value; }
        }
        void System.Collections.Specialized.IOrderedDictionary.Insert(int index, object key, object value) { Insert(index, (TKey)key, (TValue)value); }
        System.Collections.IDictionaryEnumerator System.Collections.Specialized.IOrderedDictionary.GetEnumerator() { return ((IDictionary)this).GetEnumerator(); }
        object IDictionary.this[object key]
        {
            // A missing key returns null instead of throwing. A key of another type throws
            // InvalidCastException.
            get { return m_slownik.ContainsKey((TKey)key) ? (object)m_slownik[(TKey)key] : null; }
            set { this[(TKey)key] = (TValue)value; }
        }
        /// <summary>
        /// The non-generic Keys and Values are copies taken at the time of the call.
        /// </summary>
        ICollection IDictionary.Keys { get { return m_klucze.ToList(); } }
        ICollection IDictionary.Values { get { return Values.ToList(); } }
        bool IDictionary.IsFixedSize { get { return false; } }
        void IDictionary.Add(object key, object value) { Add((TKey)key, (TValue)value); }
        /// <summary>
        /// A key of another type gives false, and Remove below ignores it, instead of throwing.
        /// </summary>
        bool IDictionary.Contains(object key) { return key is TKey && ContainsKey((TKey)key); }
        void IDictionary.Remove(object key) { if (key is TKey) Remove((TKey)key); }
        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return new OrderedDictionaryEnumerator(this);
        }
        bool ICollection.IsSynchronized { get { return false; } }
        /// <summary>
        /// SyncRoot is the inner dictionary. The class does no locking of its own.
        /// </summary>
        object ICollection.SyncRoot { get { return m_slownik; } }
        void ICollection.CopyTo(Array array, int index)
        {
            foreach (KeyValuePair<TKey, TValue> para in this)
                array.SetValue(new DictionaryEntry(para.Key, para.Value), index++);
        }

        /// <summary>
        /// Adapts the ordered generic enumerator to DictionaryEntry items. Reset on an iterator
        /// method's enumerator throws NotSupportedException, so Reset here does too.
        /// </summary>
        private class OrderedDictionaryEnumerator : IDictionaryEnumerator
        {
            private readonly IEnumerator<KeyValuePair<TKey, TValue>> m_wewn;
            public OrderedDictionaryEnumerator(TOrderedDictionary<TKey, TValue> slownik) { m_wewn = slownik.GetEnumerator(); }
            public DictionaryEntry Entry { get { return new DictionaryEntry(m_wewn.Current.Key, m_wewn.Current.Value); } }
            public object Key { get { return m_wewn.Current.Key; } }
            public object Value { get { return m_wewn.Current.Value; } }
            public object Current { get { return Entry; } }
            public bool MoveNext() { return m_wewn.MoveNext(); }
            public void Reset() { m_wewn.Reset(); }
        }

        #endregion
    }
}
