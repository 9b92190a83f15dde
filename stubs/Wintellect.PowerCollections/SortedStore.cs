// Part of the stand-in for Wintellect.PowerCollections: the sorted storage behind its ordered collections, a list of
// sorted blocks, so that a lookup is a binary search and an insert moves at most one block; equal items keep the
// order they were added in.
using System;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    internal sealed class SortedStore<T>
    {
        private const int BlockSize = 256;   // a block is split in two when it reaches twice this size

        private readonly List<List<T>> m_blocks = new List<List<T>>();
        private readonly List<int> m_starts = new List<int>();   // index of each block's first item
        private readonly Comparison<T> m_comparison;
        private int m_count;
        private int m_version;

        public SortedStore(Comparison<T> comparison)
        {
            if (comparison == null) throw new ArgumentNullException("comparison");
            m_comparison = comparison;
        }

        public int Count { get { return m_count; } }

        /// <summary>
        /// Index of the first item that compares greater than or equal to key, or with upper, greater than key.
        /// </summary>
        public int Bound(T key, bool upper)
        {
            int bi = FindBlock(key, upper);
            if (bi == m_blocks.Count) return m_count;
            return m_starts[bi] + FindInBlock(m_blocks[bi], key, upper);
        }

        /// <summary>
        /// Index of an item equal to key (preferring key itself when it is stored), or -1.
        /// </summary>
        public int Find(T key)
        {
            int lo = Bound(key, false);
            int hi = Bound(key, true);
            if (lo >= hi) return -1;
            int index = lo;
            foreach (T item in Items(lo, hi))
            {
                if (ReferenceEquals(item, key)) return index;
                index++;
            }
            return lo;
        }

        public void Add(T item)
        {
            m_version++;
            m_count++;
            if (m_blocks.Count == 0)
            {
                m_blocks.Add(new List<T> { item });
                m_starts.Add(0);
                return;
            }
            int bi = Math.Min(FindBlock(item, true), m_blocks.Count - 1);
            List<T> block = m_blocks[bi];
            block.Insert(FindInBlock(block, item, true), item);
            ShiftStarts(bi + 1, 1);
            if (block.Count >= 2 * BlockSize)
            {
                m_blocks.Insert(bi + 1, block.GetRange(BlockSize, block.Count - BlockSize));
                m_starts.Insert(bi + 1, m_starts[bi] + BlockSize);
                block.RemoveRange(BlockSize, block.Count - BlockSize);
            }
        }

        public T this[int index]
        {
            get
            {
                int offset;
                return m_blocks[Locate(index, out offset)][offset];
            }
            set
            {
                int offset;
                m_blocks[Locate(index, out offset)][offset] = value;
                m_version++;
            }
        }

        public void RemoveAt(int index)
        {
            int offset;
            int bi = Locate(index, out offset);
            m_blocks[bi].RemoveAt(offset);
            ShiftStarts(bi + 1, -1);
            if (m_blocks[bi].Count == 0)
            {
                m_blocks.RemoveAt(bi);
                m_starts.RemoveAt(bi);
            }
            m_count--;
            m_version++;
        }

        public void Clear()
        {
            m_blocks.Clear();
            m_starts.Clear();
            m_count = 0;
            m_version++;
        }

        /// <summary>
        /// The items from index start up to (not including) end; throws if the store changes meanwhile.
        /// </summary>
        public IEnumerable<T> Items(int start, int end)
        {
            if (start >= end) yield break;
            int version = m_version;
            int offset;
            int bi = Locate(start, out offset);
            for (int n = end - start; n > 0; n--)
            {
                if (version != m_version) throw new InvalidOperationException("Collection was modified during enumeration.");
                if (offset == m_blocks[bi].Count)
                {
                    bi++;
                    offset = 0;
                }
                yield return m_blocks[bi][offset++];
            }
        }

        private int Locate(int index, out int offset)
        {
            if (index < 0 || index >= m_count) throw new ArgumentOutOfRangeException("index");
            int bi = m_starts.BinarySearch(index);
            if (bi < 0) bi = ~bi - 1;
            offset = index - m_starts[bi];
            return bi;
        }

        private void ShiftStarts(int from, int delta)
        {
            for (int i = from; i < m_starts.Count; i++) m_starts[i] += delta;
        }

        private int FindBlock(T key, bool upper)
        {
            int lo = 0, hi = m_blocks.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) >> 1;
                List<T> block = m_blocks[mid];
                int c = m_comparison(block[block.Count - 1], key);
                if (upper ? c > 0 : c >= 0) hi = mid; else lo = mid + 1;
            }
            return lo;
        }

        private int FindInBlock(List<T> block, T key, bool upper)
        {
            int lo = 0, hi = block.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) >> 1;
                int c = m_comparison(block[mid], key);
                if (upper ? c > 0 : c >= 0) hi = mid; else lo = mid + 1;
            }
            return lo;
        }
    }
}
