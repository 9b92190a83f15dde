/*
 * Declares a collection of table rows with indexed access, add, remove and membership tests,
 * lookup by a key row, and range scans up to or from a row.
 */
using System.Collections.Generic;

namespace Garratia.Rdf
{
    public interface IIndex : IEnumerable<TableRow>
    {
        TableRow this[int ndx] { get; }
        
	      int Count { get; }

        void Add(TableRow row);
        void Remove(TableRow row);

        bool Contains(TableRow row);
        IEnumerable<TableRow> Find(TableRow row);

        void Clear();

        IEnumerable<TableRow> RangeTo(TableRow row, bool inclusive);
        IEnumerable<TableRow> RangeFrom(TableRow row, bool inclusive);
    }
}
