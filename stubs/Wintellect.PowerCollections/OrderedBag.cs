// Stands for Wintellect.PowerCollections.OrderedBag<T>: items kept sorted by a comparison, duplicates allowed (equal
// items stay in the order they were added), indexed access, and live range views found by binary search. With a
// comparison that stops at an unbound (null) cell, Range(p, true, p, true) gives every item matching the prefix p.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    public class OrderedBag<T> : IEnumerable<T>
    {
        private readonly SortedStore<T> m_store;

        public OrderedBag() : this(Comparer<T>.Default.Compare)
        {
        }

        public OrderedBag(Comparison<T> comparison)
        {
            m_store = new SortedStore<T>(comparison);
        }

        public int Count
        {
            get { return m_store.Count; }
        }

        public T this[int index]
        {
            get { return m_store[index]; }
        }

        public void Add(T item)
        {
            m_store.Add(item);
        }

        /// <summary>
        /// Removes one item equal to item: item itself when it is in the bag, else the first equal one.
        /// </summary>
        public bool Remove(T item)
        {
            int index = m_store.Find(item);
            if (index < 0) return false;
            m_store.RemoveAt(index);
            return true;
        }

        public bool Contains(T item)
        {
            return m_store.Bound(item, false) < m_store.Bound(item, true);
        }

        public void Clear()
        {
            m_store.Clear();
        }

        /// <summary>
        /// The items between from and to; each bound is included when its flag is true.
        /// </summary>
        public View Range(T from, bool fromInclusive, T to, bool toInclusive)
        {
            return new View(m_store, true, from, fromInclusive, true, to, toInclusive);
        }

        /// <summary>
        /// The items from "from" upwards (from included when inclusive is true).
        /// </summary>
        public View RangeFrom(T from, bool fromInclusive)
        {
            return new View(m_store, true, from, fromInclusive, false, default(T), false);
        }

        /// <summary>
        /// The items up to "to" (to included when inclusive is true).
        /// </summary>
        public View RangeTo(T to, bool toInclusive)
        {
            return new View(m_store, false, default(T), false, true, to, toInclusive);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_store.Items(0, m_store.Count).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// A live range of the bag: its bounds are searched again each time it is counted or enumerated.
        /// </summary>
        public class View : IEnumerable<T>
        {
            private readonly SortedStore<T> m_store;
            private readonly bool m_hasFrom, m_fromInclusive, m_hasTo, m_toInclusive;
            private readonly T m_from, m_to;

            internal View(SortedStore<T> store, bool hasFrom, T from, bool fromInclusive, bool hasTo, T to, bool toInclusive)
            {
                m_store = store;
                m_hasFrom = hasFrom;
                m_from = from;
                m_fromInclusive = fromInclusive;
                m_hasTo = hasTo;
                m_to = to;
                m_toInclusive = toInclusive;
            }

            public int Count
            {
                get
                {
                    int start, end;
                    GetBounds(out start, out end);
                    return Math.Max(0, end - start);
                }
            }

            /// <summary>
            /// The items of the range as a read-only list, copied when called.
            /// </summary>
            public IList<T> AsList()
            {
                return new List<T>(this).AsReadOnly();
            }

            public IEnumerator<T> GetEnumerator()
            {
                int start, end;
                GetBounds(out start, out end);
                return m_store.Items(start, end).GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            private void GetBounds(out int start, out int end)
            {
                start = m_hasFrom ? m_store.Bound(m_from, !m_fromInclusive) : 0;
                end = m_hasTo ? m_store.Bound(m_to, m_toInclusive) : m_store.Count;
            }
        }
    }
}
