/*
 * Records which table rows were derived from which other rows. Each Add stores one entry holding a
 * derived row and up to two source rows, and puts that same entry into three ordered bags, each
 * sorted on one slot. Looking up entries by derived row or by either source is then a range query
 * with a probe entry whose other slots are null. OnDelete uses the two source bags to drop entries
 * that depend on a deleted row and removes intermediate rows left with no derivation.
 * GetDerivations walks the derived-row bag recursively to list whole derivation chains.
 */
namespace Garratia.Rdf
{
    using System;
    using System.Collections.Generic;
    using Wintellect.PowerCollections;
    public class TableRowDependencyIndex
    {
        public Table ResultTable { get; set; }
        #region Public Classes

        /// <summary>
        /// One dependency entry: slot 0 is the derived row and slots 1 and 2 are its sources, with
        /// null marking an absent source.
        /// </summary>
        public class Row
        {
            private object m_metadata; // Parent rows must have same metadata as child rows

            /// <summary>
            /// The hash is cached on first use; base.GetHashCode is identity-based, so entries hash
            /// by reference while the bags order them by contents.
            /// </summary>
            private int m_hc = -1;
            private TableRow[] m_cells = new TableRow[3];
            public Row(TableRow r1, TableRow r2, TableRow r3, object metadata)
            {
                m_cells[0] = r1;
                m_cells[1] = r2;
                m_cells[2] = r3;
                this.m_metadata = metadata;


            }

            public override int GetHashCode()
            {
                if (m_hc != -1)
                    return m_hc;

                    return m_hc = base.GetHashCode();
            }


            public int Count
            {
                get { return m_cells.Length; }
            }

            public object Metadata
            {
                get { return m_metadata; }
            }

            public TableRow this[int index]
            {
                get { return m_cells[index]; }
                set { m_cells[index] = value; }
            }

            /// <summary>
            /// Compares only the slots listed in pattern, up to the smallest of this entry's size,
            /// the other's size and the pattern length; each bag passes one slot, so only that slot
            /// matters. A null cell sorts after a non-null one, and two nulls count as equal.
            /// Example: with pattern {1}, this slot 1 null and the other's slot 1 set, the result
            /// is 1.
            /// </summary>
            public int CompareTo(Row row, int[] pattern)
            {
                int cmp = 0;
                int cells = Math.Min(Math.Min(row.Count, m_cells.Length), pattern.Length);
                for (int i = 0; i < cells; i++)
                {
                    // Nulls at beginning
                    if (m_cells[pattern[i]] == null && row[pattern[i]] == null)
                        continue;
                    if (m_cells[pattern[i]] == null)
                        return 1;
                    if (row[pattern[i]] == null)
                        return -1;
                    // The first non-zero comparison decides the order.
                    if ((cmp = CompareRow(m_cells[pattern[i]], row[pattern[i]])) != 0)
                        break; // Non-PO terms
                }

                return cmp;
            }

            /// <summary>
            /// Rows from different tables are ordered by their tables' hash codes, with a null
            /// table first, and their cells are not compared. Rows of the same table are compared
            /// cell by cell, so distinct TableRow objects with equal cells compare as 0 and a range
            /// lookup matches rows by value.
            /// </summary>
            private int CompareRow(TableRow a, TableRow b)
            {
                int cmp = 0;
                if (!ReferenceEquals(a.Table, b.Table))
                {
                    // Nulls at beginning
                    if (a.Table == null)
                        return -1;
                    if (b.Table == null)
                        return 1;
                    return a.Table.GetHashCode().CompareTo(b.Table.GetHashCode());
                }
                int Count = Math.Min(a.Count, b.Count);
                for (int i = 0; i < Count; i++)
                {
                    // A null cell in either row ends the comparison, and the rows count as equal
                    // up to that point.
                    if (a[i] == null) // Assert b[i] null
                        break;
                    if (b[i] == null)
                        break;
                
                    if ((cmp = a[i].CompareTo(b[i])) != 0)
                        break; // Non-PO terms
                }

                // Handle case of same prefix but different lengths
                if (cmp == 0 && a.Count != b.Count)
                    return a.Count - b.Count;
                return cmp;
            }
        }

        #endregion
        private OrderedBag<Row> m_Index1;
        private OrderedBag<Row> m_Index2;
        private OrderedBag<Row> m_Index3;

        public TableRowDependencyIndex()
        {
            // The three bags sort on the derived row, the first source and the second source. Bags
            // allow duplicates, so several entries can share a slot value.
            m_Index1 = new OrderedBag<Row>((r1, r2) => { Row a = ((Row)r1); Row b = ((Row)r2); return a.CompareTo(b, new[] { 0 }); });
            m_Index2 = new OrderedBag<Row>((r1, r2) => r1.CompareTo(r2, new[] { 1 }));
            m_Index3 = new OrderedBag<Row>((r1, r2) => r1.CompareTo(r2, new[] { 2 }));
        }

        public void Add(TableRow row, TableRow row1, TableRow row2)
        {
            Add(row, row1, row2, null);
        }


        public void Add(TableRow row, TableRow row1, TableRow row2, object metadata)
        {
            // The same Row object goes into all three bags.
            Row r = new Row(row, row1, row2, metadata);
            m_Index1.Add(r);
            m_Index2.Add(r);
            m_Index3.Add(r);
        }

        /// <summary>
        /// Removes every entry that uses the row as its first or second source. After each removal,
        /// a derived row that has no entry left in the derived-row bag and belongs to an
        /// IntermediateTable is removed from that table.
        /// </summary>
        public void OnDelete(TableRow row) {
            // Delete rows in index2 that use this row.
            Row r1 = new Row(null, row, null, null);
            // The range is copied into a list before Remove runs, because Remove changes the bag
            // that the range comes from.
            foreach (Row r in new List<Row>(m_Index2.Range(r1, true, r1, true).AsList())) {
                Remove(r);
                if (!HasDerivation(r[0]) && r[0].Table is IntermediateTable)
                    ((IntermediateTable)r[0].Table).RemoveRow(r[0]);
                
            }

            // Delete rows in index3 that use this row.
            Row r2 = new Row(null, null, row, null);
            foreach (Row r in new List<Row>(m_Index3.Range(r2, true, r2, true).AsList())) {
                Remove(r);
                if (!HasDerivation(r[0]) && r[0].Table is IntermediateTable)
                    ((IntermediateTable)r[0].Table).RemoveRow(r[0]);
            }
        }

        public IEnumerable<List<TableRow>> GetDerivations(TableRow row)
        {
            // Each top-level call starts with an empty visited set.
            return GetDerivations(row, new Set<TableRow>());
        }


        /// <summary>
        /// Lazy. Each yielded list is one derivation in post-order, with sources before the row
        /// they derive and the requested row last. An empty list is yielded at the end as a marker,
        /// and recursive callers skip empty lists. A row already in Sofar yields nothing, which
        /// stops cycles. A source with no entry at all yields only the marker and so adds no
        /// derivation. Example: entries (C, A, B), (A, null, null) and (B, null, null) yield [A, B,
        /// C] and then [].
        /// </summary>
        public IEnumerable<List<TableRow>> GetDerivations(TableRow row, Set<TableRow> Sofar) // returns a tree of rows that derive the given row
        {
            if (!Sofar.Contains(row))
            {
                Sofar.Add(row);
                foreach (Row r in GetDerivation(row))
                {
                    List<TableRow> rows = new List<TableRow>();
                    // An entry with no first source is a base case: the row is its own derivation.
                    if (r[1] == null) // Is terminating -- no further derivations for left side
                    {
                        rows.Add(row);
                        yield return rows;
                    }
                    else
                    {
                        // Sofar is cloned for each branch, so a row visited on one side does not
                        // block the other side.
                        foreach (List<TableRow> rowlist in GetDerivations(r[1], Sofar.Clone()))
                        {
                            if (rowlist.Count == 0)
                                continue; // terminating leaf

                            rows = new List<TableRow>(rowlist);
                            if (r[2] == null)
                            {
                                rows.Add(row);
                                yield return rows; // Leaf is terminating for right side as well
                            }
                            else
                            {
                                // Each left-side derivation is combined with each right-side
                                // derivation, giving their cross product.
                                foreach (List<TableRow> rowlist2 in GetDerivations(r[2], Sofar.Clone()))
                                {
                                    if (rowlist2.Count == 0)
                                        continue; // terminating leaf

                                    List<TableRow> both = new List<TableRow>(rows);
                                    both.AddRange(rowlist2);
                                    both.Add(row);
                                    yield return both;
                                }
                            }
                        }
                    }
                }
                yield return new List<TableRow>();
            }
        }

        /// <summary>
        /// For each entry that derives the row, refreshes the timestamp of each source row still
        /// present in an IntermediateTable.
        /// </summary>
        private void DirtyDependencies(TableRow row)
        {
            Row r = new Row(row, null, null, null);
            foreach (Row rr in m_Index1.Range(r, true, r, true).AsList())
            {
                if (rr[1] != null && rr[1].Table != null && rr[1].Table is IntermediateTable &&
                    rr[1].Table.Contains(rr[1]))
                    ((IntermediateTable)rr[1].Table).UpdateTimestamp(rr[1]);
                if (rr[2] != null && rr[2].Table != null && rr[2].Table is IntermediateTable &&
                    rr[2].Table.Contains(rr[2]))
                    ((IntermediateTable)rr[2].Table).UpdateTimestamp(rr[2]);
            }
        }

        /// <summary>
        /// True when at least one entry derives the row, counting base-case entries that have no
        /// sources.
        /// </summary>
        private bool HasDerivation(TableRow row)
        {
             Row r = new Row(row, null, null, null);
             if (!m_Index1.Contains(r))
                 return false;
             return true;
        }
        /// <summary>
        /// Returns the dependency entries that derive the given row
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public List<Row> GetDerivation(TableRow row) 
        {
            // The probe has only slot 0 set; an inclusive range from it to itself returns every
            // entry whose derived row compares equal.
            Row r = new Row(row, null, null, null);
            return new List<Row>(m_Index1.Range(r, true, r, true));
        }

        private void Remove(Row row)
        {
            m_Index1.Remove(row);
            m_Index2.Remove(row);
            m_Index3.Remove(row);
        }
    }
}
