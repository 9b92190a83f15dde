// Stands for Wintellect.PowerCollections.OrderedSet<T>: a set kept sorted by the items' default comparer and
// enumerated in that order. Add returns true when an equal item was already there (and puts the new one in its place).
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    public class OrderedSet<T> : IEnumerable<T>
    {
        private readonly SortedStore<T> m_store = new SortedStore<T>(Comparer<T>.Default.Compare);

        /// <summary>
        /// Adds the item; returns true if an equal item was already in the set (it is replaced by this one).
        /// </summary>
        public bool Add(T item)
        {
            int index = m_store.Find(item);
            if (index >= 0)
            {
                m_store[index] = item;
                return true;
            }
            m_store.Add(item);
            return false;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_store.Items(0, m_store.Count).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
