/*
 * Implements IIndex over a sorted bag of rows. Rows are ordered by the columns in a pattern, by
 * those columns in a given order, or by row timestamp. Rows that compare equal are all kept, and
 * every lookup and range uses the same comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
    public class OrderedIndex : IIndex
    {
        private OrderedBag<TableRow> _index;
        public OrderedIndex(int[] pattern)
        {
            _index = new OrderedBag<TableRow>((r1, r2) => r1.CompareTo(r2, pattern));
        }
        public OrderedIndex(int[] pattern, int[] order)
        {
            _index = new OrderedBag<TableRow>((r1, r2) => r1.CompareTo(r2, pattern, order));
        }
        public OrderedIndex()
        {
            // Timestamp order; Table's timestamp ranges probe this index with an empty row that
            // carries only a timestamp.
            _index = new OrderedBag<TableRow>((r1, r2) => r1.Timestamp - r2.Timestamp);
        }

        /// <summary>
        /// Position is in sorted order, which matches insertion order only when the index sorts by
        /// timestamp.
        /// </summary>
        public TableRow this[int ndx]
        {            
            get
            {
                return _index[ndx];
            }
        }
        public int Count
        {
            get { return _index.Count; }
        }
        public void Add(TableRow row)
        {
            _index.Add(row);
        }
        public void Remove(TableRow row)
        {            
            _index.Remove(row);
        }
        /// <summary>
        /// Membership is decided by the comparer, so any row that is equal on the compared columns
        /// counts, not only the same object.
        /// </summary>
        public bool Contains(TableRow row)
        {
            return _index.Contains(row);
        }
        public IEnumerable<TableRow> Find(TableRow row)
        {
            // Both bounds are inclusive at the key, so this yields every row that compares equal
            // to it.
            return _index.Range(row, true, row, true);
        }
        public void Clear()
        {
            _index.Clear();
        }
        public IEnumerable<TableRow> RangeTo(TableRow row, bool inclusive)
        {
            return _index.RangeTo(row, inclusive);
        }
        public IEnumerable<TableRow> RangeFrom(TableRow row, bool inclusive)
        {
            return _index.RangeFrom(row, inclusive);
        }
        public IEnumerator<TableRow> GetEnumerator()
        {
            return _index.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _index.GetEnumerator();
        }
    }
}
