// Stands for Wintellect.PowerCollections.MultiDictionary<TKey,TValue>: a hash dictionary from a key to several values.
// The indexer gives a live collection of the key's values, empty for a key that is not there.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    public class MultiDictionary<TKey, TValue>
    {
        private readonly bool m_allowDuplicateValues;
        private readonly Dictionary<TKey, List<TValue>> m_values = new Dictionary<TKey, List<TValue>>();
        private readonly IEqualityComparer<TValue> m_valueComparer = EqualityComparer<TValue>.Default;

        /// <summary>
        /// With allowDuplicateValues false, adding a value equal to one the key has replaces it.
        /// </summary>
        public MultiDictionary(bool allowDuplicateValues)
        {
            m_allowDuplicateValues = allowDuplicateValues;
        }

        public void Add(TKey key, TValue value)
        {
            List<TValue> values;
            if (!m_values.TryGetValue(key, out values))
            {
                m_values[key] = values = new List<TValue>();
            }
            if (!m_allowDuplicateValues)
            {
                for (int i = 0; i < values.Count; i++)
                {
                    if (m_valueComparer.Equals(values[i], value))
                    {
                        values[i] = value;
                        return;
                    }
                }
            }
            values.Add(value);
        }

        private bool Remove(TKey key, TValue value)
        {
            List<TValue> values;
            if (!m_values.TryGetValue(key, out values)) return false;
            int index = values.FindIndex(v => m_valueComparer.Equals(v, value));
            if (index < 0) return false;
            values.RemoveAt(index);
            if (values.Count == 0) m_values.Remove(key);
            return true;
        }

        public ICollection<TValue> this[TKey key]
        {
            get { return new ValuesView(this, key); }
        }

        private sealed class ValuesView : ICollection<TValue>
        {
            private readonly MultiDictionary<TKey, TValue> m_owner;
            private readonly TKey m_key;

            public ValuesView(MultiDictionary<TKey, TValue> owner, TKey key)
            {
                m_owner = owner;
                m_key = key;
            }

            private List<TValue> Values
            {
                get
                {
                    List<TValue> values;
                    return m_owner.m_values.TryGetValue(m_key, out values) ? values : new List<TValue>();
                }
            }

            public int Count { get { return Values.Count; } }
            public bool IsReadOnly { get { return false; } }
            public void Add(TValue item) { m_owner.Add(m_key, item); }
            public bool Remove(TValue item) { return m_owner.Remove(m_key, item); }
            public void Clear() { m_owner.m_values.Remove(m_key); }
            public bool Contains(TValue item) { return Values.Contains(item); }
            public void CopyTo(TValue[] array, int arrayIndex) { Values.CopyTo(array, arrayIndex); }
            public IEnumerator<TValue> GetEnumerator() { return Values.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        }
    }
}
