// Stands for Wintellect.PowerCollections.OrderedMultiDictionary<TKey,TValue>: keys kept sorted by the comparison
// given, each with its values kept sorted by the values' default comparer. The indexer gives a live collection of
// the key's values, empty for a key that is not there.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    public class OrderedMultiDictionary<TKey, TValue>
    {
        private sealed class Entry
        {
            public TKey Key;
            public SortedStore<TValue> Values;
        }

        private readonly bool m_allowDuplicateValues;
        private readonly SortedStore<Entry> m_entries;
        private readonly Comparison<TValue> m_valueComparison = Comparer<TValue>.Default.Compare;

        /// <summary>
        /// With allowDuplicateValues false, adding a value equal to one the key has replaces it.
        /// </summary>
        public OrderedMultiDictionary(bool allowDuplicateValues, Comparison<TKey> keyComparison)
        {
            if (keyComparison == null) throw new ArgumentNullException("keyComparison");
            m_allowDuplicateValues = allowDuplicateValues;
            m_entries = new SortedStore<Entry>((a, b) => keyComparison(a.Key, b.Key));
        }

        /// <summary>
        /// The number of keys.
        /// </summary>
        public int Count
        {
            get { return m_entries.Count; }
        }

        /// <summary>
        /// The keys in order.
        /// </summary>
        public IEnumerable<TKey> Keys
        {
            get
            {
                foreach (Entry entry in m_entries.Items(0, m_entries.Count)) yield return entry.Key;
            }
        }

        public void Add(TKey key, TValue value)
        {
            Entry entry = Find(key);
            if (entry == null)
            {
                entry = new Entry { Key = key, Values = new SortedStore<TValue>(m_valueComparison) };
                m_entries.Add(entry);
            }
            if (!m_allowDuplicateValues)
            {
                int index = entry.Values.Find(value);
                if (index >= 0)
                {
                    entry.Values[index] = value;
                    return;
                }
            }
            entry.Values.Add(value);
        }

        private bool Remove(TKey key, TValue value)
        {
            Entry entry = Find(key);
            if (entry == null) return false;
            int index = entry.Values.Find(value);
            if (index < 0) return false;
            entry.Values.RemoveAt(index);
            if (entry.Values.Count == 0) m_entries.RemoveAt(m_entries.Find(entry));
            return true;
        }

        public ICollection<TValue> this[TKey key]
        {
            get { return new ValuesView(this, key); }
        }

        private Entry Find(TKey key)
        {
            int index = m_entries.Find(new Entry { Key = key });
            return index < 0 ? null : m_entries[index];
        }

        private sealed class ValuesView : ICollection<TValue>
        {
            private readonly OrderedMultiDictionary<TKey, TValue> m_owner;
            private readonly TKey m_key;

            public ValuesView(OrderedMultiDictionary<TKey, TValue> owner, TKey key)
            {
                m_owner = owner;
                m_key = key;
            }

            public int Count
            {
                get
                {
                    Entry entry = m_owner.Find(m_key);
                    return entry == null ? 0 : entry.Values.Count;
                }
            }

            public bool IsReadOnly { get { return false; } }
            public void Add(TValue item) { m_owner.Add(m_key, item); }
            public bool Remove(TValue item) { return m_owner.Remove(m_key, item); }

            public void Clear()
            {
                int index = m_owner.m_entries.Find(new Entry { Key = m_key });
                if (index >= 0) m_owner.m_entries.RemoveAt(index);
            }

            public bool Contains(TValue item)
            {
                Entry entry = m_owner.Find(m_key);
                return entry != null && entry.Values.Find(item) >= 0;
            }

            public void CopyTo(TValue[] array, int arrayIndex)
            {
                if (array == null) throw new ArgumentNullException("array");
                foreach (TValue item in this) array[arrayIndex++] = item;
            }

            public IEnumerator<TValue> GetEnumerator()
            {
                Entry entry = m_owner.Find(m_key);
                IEnumerable<TValue> values = entry == null ? new TValue[0] : entry.Values.Items(0, entry.Values.Count);
                return values.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
