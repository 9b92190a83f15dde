// Stands for Wintellect.PowerCollections.Set<T>: an unordered set over a hash table. Add returns true when an equal
// item was already there (and puts the new one in its place), false when the item is new.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    public class Set<T> : ICollection<T>
    {
        private readonly IEqualityComparer<T> m_comparer;
        private readonly Dictionary<T, T> m_items;
        private bool m_hasNull;      // a null item is kept apart: the hash table takes no null keys
        private int m_version;

        public Set() : this(EqualityComparer<T>.Default)
        {
        }

        public Set(IEqualityComparer<T> equalityComparer)
        {
            if (equalityComparer == null) throw new ArgumentNullException("equalityComparer");
            m_comparer = equalityComparer;
            m_items = new Dictionary<T, T>(equalityComparer);
        }

        public Set(IEnumerable<T> collection) : this(EqualityComparer<T>.Default)
        {
            AddMany(collection);
        }

        public int Count
        {
            get { return m_items.Count + (m_hasNull ? 1 : 0); }
        }

        bool ICollection<T>.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Adds the item; returns true if an equal item was already in the set (it is replaced by this one).
        /// </summary>
        public bool Add(T item)
        {
            m_version++;
            if (item == null)
            {
                bool had = m_hasNull;
                m_hasNull = true;
                return had;
            }
            bool found = m_items.ContainsKey(item);
            m_items[item] = item;
            return found;
        }

        void ICollection<T>.Add(T item)
        {
            Add(item);
        }

        public void AddMany(IEnumerable<T> collection)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            if (ReferenceEquals(collection, this)) return;
            foreach (T item in collection) Add(item);
        }

        public bool Remove(T item)
        {
            m_version++;
            if (item == null)
            {
                bool had = m_hasNull;
                m_hasNull = false;
                return had;
            }
            return m_items.Remove(item);
        }

        public bool Contains(T item)
        {
            return item == null ? m_hasNull : m_items.ContainsKey(item);
        }

        /// <summary>
        /// Finds the stored item equal to item.
        /// </summary>
        public bool TryGetItem(T item, out T foundItem)
        {
            if (item == null)
            {
                foundItem = default(T);
                return m_hasNull;
            }
            return m_items.TryGetValue(item, out foundItem);
        }

        public void Clear()
        {
            m_version++;
            m_items.Clear();
            m_hasNull = false;
        }

        /// <summary>
        /// A shallow copy with the same equality comparer.
        /// </summary>
        public Set<T> Clone()
        {
            Set<T> clone = new Set<T>(m_comparer);
            clone.AddMany(this);
            return clone;
        }

        /// <summary>
        /// A new set (with this set's comparer) of the items of this set that are also in otherSet.
        /// </summary>
        public Set<T> Intersection(Set<T> otherSet)
        {
            if (otherSet == null) throw new ArgumentNullException("otherSet");
            Set<T> result = new Set<T>(m_comparer);
            foreach (T item in this)
            {
                if (otherSet.Contains(item)) result.Add(item);
            }
            return result;
        }

        public T[] ToArray()
        {
            T[] array = new T[Count];
            CopyTo(array, 0);
            return array;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            if (array == null) throw new ArgumentNullException("array");
            foreach (T item in this) array[arrayIndex++] = item;
        }

        public IEnumerator<T> GetEnumerator()
        {
            int version = m_version;
            if (m_hasNull) yield return default(T);
            foreach (T item in m_items.Values)
            {
                if (version != m_version) throw new InvalidOperationException("Collection was modified during enumeration.");
                yield return item;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
