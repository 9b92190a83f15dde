/*
 * Implements IIndex on a TableRowHashIndex keyed by the pattern's columns. This gives lookups by
 * key but no ordering, so range queries throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garratia.Rdf
{
    public class UnorderedIndex : IIndex
    {
        TableRowHashIndex _index;
        public UnorderedIndex(int[] pattern, int len)
        {
            // Each column number sets one bit; for example, the pattern 0, 2 gives 1 + 4 = 5.
            int mask = 0;
            for (int n = 0; n < pattern.Length; n++)
            {
                mask += (1 << pattern[n]);
            }
            _index = new TableRowHashIndex(mask, len, 10);
        }
        /// <summary>
        /// Walks the enumeration up to ndx, so the cost grows with the position; any ndx at or past
        /// Count returns null.
        /// </summary>
        public TableRow this[int ndx]
        {
            get
            {
                int n = 0;
                foreach (TableRow tr in _index)
                {
                    if (n++ == ndx)
                    {
                        return tr;
                    }
                }
                return null;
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
        public bool Contains(TableRow row)
        {
            return _index.Contains(row);
        }
        /// <summary>
        /// Returns the rows that TableRowHashIndex holds for the key row.
        /// </summary>
        public IEnumerable<TableRow> Find(TableRow row)
        {
            return _index[row];
        }
        public void Clear()
        {
            _index.Clear();
        }
        /// <summary>
        /// Table's own timestamp index is created as an OrderedIndex, so its timestamp range calls
        /// do not land here.
        /// </summary>
        public IEnumerable<TableRow> RangeTo(TableRow row, bool inclusive)
        {
            throw new NotSupportedException();
        }
        public IEnumerable<TableRow> RangeFrom(TableRow row, bool inclusive)
        {
            throw new NotSupportedException();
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
