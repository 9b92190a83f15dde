using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
    /// <summary>
    /// Represents a logical table (like a database relation) that contains 
    /// rows with an equal number of columns. 
    /// </summary>    
    public class Table
    {
        int m_nCols;
        Dictionary<int[], IIndex> m_indexes = new Dictionary<int[], IIndex>(new IndexPatternComparer());
        protected IIndex m_indexAll;
        protected IIndex m_TimeStampIndex = new OrderedIndex();
        protected int m_TimeStamp;
        protected List<string> m_ColNames = new List<string>();
        public CompiledClientQuery Query;
        /// <summary>
        /// Creates a <see cref="Table"/> instance with the specified number of columns. A single 
        /// index that contains every column is constructed by default.
        /// </summary>
        /// <param name="numberOfColumns">
        /// A <see cref="System.Int32"/> value indicating the number of columns in a <see cref="TableRow"/>
        /// instance contained within the instance.
        /// </param>
        public Table(int numberOfColumns)
            : this(numberOfColumns, true)
        {
        }
        protected Dictionary<string, double> m_Stats = new Dictionary<string, double>();
        protected bool m_useOrderedIndex = true;
        public Table(int numberOfColumns, bool useOrderedIndex)
        {
            m_useOrderedIndex = useOrderedIndex;
            m_nCols = numberOfColumns;
            m_ColNames = new List<string>();
            int n;
            for (n = 0; n < numberOfColumns; n++)
            {
                m_ColNames.Add("");
            }
            int[] pat = new int[numberOfColumns];
            for (int n1 = 0; n1 < numberOfColumns; n1++)
            {
                pat[n1] = n1;
            }
            m_indexAll = GetIndex(pat); // always include a primary index.
        }

        internal Dictionary<int[], IIndex> Indexes
        {
            get { return m_indexes; }
        }

        /// <summary>
        /// Returns an instance of a <see cref="TableRow"/> instance with the correct 
        /// number of columns (as specified in the constructor).
        /// </summary>
        /// <returns>
        /// A <see cref="TableRow"/> with the correct number of columns.
        /// </returns>
        public TableRow NewRow()
        {
            return new TableRow(ColumnCount);
        }
        public TableRow NewRow(params RdfValue[] values)
        {
            TableRow tr = new TableRow(ColumnCount);
            foreach (RdfValue rv in values)
            {
                tr.Add(rv);
            }
            return tr;
        }

        public static implicit operator DataTable(Table table)
        {
            return table.ToDataTable();
        }

        public DataTable ToDataTable()
        {
            return ToDataTable(false);
        }
        public DataTable ToDataTable(bool asStringValues)
        {
            DataTable table = new DataTable();
            for (int n = 0; n < this.ColumnCount; n++)
            {
                DataColumn column = new DataColumn();
                column.AllowDBNull = true;
                column.DataType = asStringValues ? typeof(string) : typeof(RdfValue);
                column.ColumnName = GetColumnName(n);
                table.Columns.Add(column);
            }
            foreach (TableRow row in GetRows())
            {
                DataRow dr = table.NewRow();
                for (int n = 0; n < this.ColumnCount; n++)
                {
                    if (row[n] == null || row[n] is RdfNull)
                    {
                        dr[n] = DBNull.Value;
                    }
                    else if(asStringValues)
                    {
                        dr[n] = row[n].Value;
                    }
                    else
                    {
                        dr[n] = row[n];
                    }
                }
                table.Rows.Add(dr);
            }
            return table;
        }

        public static Table FromDataTable(DataTable dataTable)
        {
            Table table = new Table(dataTable.Columns.Count);
            for (int n = 0; n < dataTable.Columns.Count; n++)
            {
                table.SetColumnName(n, dataTable.Columns[n].ColumnName);
            }
            foreach (DataRow row in dataTable.Rows)
            {
                TableRow tr = new TableRow(table.ColumnCount);
                for (int n = 0; n < table.ColumnCount; n++)
                {
                    object o = row[n];
                    if (o is RdfValue || o == null || o is DBNull)
                    {
                        tr[n] = o as RdfValue;
                    }
                    else
                    {
                        throw new ArgumentException("DataTable does not contain RdfValue instances", "dataTable");
                    }
                }
                table.AddRow(tr);
            }
            return table;
        }

        /// <summary>
        /// Returns the TableRow instance at the specified row number.
        /// </summary>
        /// <param name="row">
        /// A <see cref="System.Int32"/> indicating the row number.
        /// </param>
        /// <returns>
        /// A <see cref="TableRow"/> instance at the specified row.
        /// </returns>
        public TableRow this[int row]
        {
            get
            {
                return m_indexAll[row];
            }
        }
        /// <summary>
        /// The number of rows contained in the instance.
        /// </summary>
        public int RowCount
        {
            get
            {
                return m_indexAll.Count;
            }
        }
        /// <summary>
        /// Returns the number of columns in the instance.
        /// </summary>
        public int ColumnCount
        {
            get
            {
                return m_nCols;
            }
        }
        public string GetColumnName(int column)
        {
            return m_ColNames[column];
        }
        public void SetColumnName(int column, string name)
        {
            if (column < 0 || column >= m_ColNames.Count)
            {
                throw new ArgumentException("Column");
            }
            this.m_ColNames[column] = name;
        }
        public int Timestamp
        {
            get { return m_TimeStamp; }
        }
        IIndex GetIndex(int[] pat)
        {
            return GetIndex(pat, null);
        }
        IIndex GetIndex(int[] pat, int[] order)
        {
            if (!m_indexes.ContainsKey(pat))
            {
                IIndex index = order == null ? (m_useOrderedIndex ? (IIndex)new OrderedIndex(pat) : new UnorderedIndex(pat, m_nCols)) : new OrderedIndex(pat, order);
                m_indexes.Add(pat, index);
                if (m_indexAll != null)
                {
                    foreach (TableRow row in m_indexAll)
                    {
                        index.Add(row);
                    }
                }
            }
            return m_indexes[pat];
        }
        void AddToIndex(TableRow row)
        {
            foreach (IIndex index in m_indexes.Values)
            {
                index.Add(row);
            }
            m_TimeStampIndex.Add(row);
        }
        void RemoveFromIndex(TableRow row)
        {
            foreach (IIndex index in m_indexes.Values)
            {
                index.Remove(row);
            }
            m_TimeStampIndex.Remove(row);
        }

        protected void SetIndexAll(int[] pat, int[] order)
        {
            m_indexes.Clear();
            m_indexAll = GetIndex(pat, order);
        }

        protected void SetIndexAll()
        {
            m_indexAll = m_TimeStampIndex;
            if (m_TimeStamp == 0) m_TimeStamp++;
        }

        public void MinimizeIndexes()
        {
            m_indexes.Clear();
            this.SetIndexAll();
        }

        public IEnumerable<TableRow> GetRows()
        {
            return m_indexAll;
        }


        /// <summary>
        /// Adds an index to the table. 
        /// </summary>
        /// <param name="pattern">
        /// An array of integers containing a unique set of column-number bindings.
        /// </param>
        public void AddIndex(int[] pattern)
        {
            GetIndex(pattern);
        }
        public void AddIndex(int[] pattern, int[] order)
        {
            GetIndex(pattern, order);
        }

        /// <summary>
        /// Attempts to add the specified <see cref="TableRow"/> to the <see cref="Table"/>. 
        /// </summary>
        /// <param name="row">
        /// A <see cref="TableRow"/> instance representatuve of the row data to add. 
        /// </param>
        /// <returns>
        /// <b>true</b> if the row was added to the instance, or <b>false</b> if there is already
        /// such a record contained.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Occurs when the row columns do not contain the same number of columns as exists
        /// in the instance. 
        /// </exception>
        public bool AddRow(TableRow row)
        {
            if (row.Count != m_nCols)
            {
                throw new ArgumentException("row");
            }
            row.Timestamp = 0;
            bool exists;
            if (!(exists = this.Contains(row)))
            {
                row.Timestamp = m_TimeStamp++;                
                
                AddToIndex(row);                

                if (m_Inserted != null)
                {
                    m_Inserted.AddRow(row.Clone());
                }
            }
            return !exists;
        }
        public void UpdateTimestamp(TableRow row)
        {
            foreach (TableRow tr in Find(row))
            {
                m_TimeStampIndex.Remove(tr);
                tr.Timestamp = m_TimeStamp++;
                m_TimeStampIndex.Add(tr);
            }
        }


        /// <summary>
        /// Attempts to remove the specified instance of a <see cref="TableRow"/> from the 
        /// instance. 
        /// </summary>
        /// <param name="row">
        /// A <see cref="TableRow"/> representing the row to remove. 
        /// </param>
        /// <returns>
        /// <b>true</b> if the row was removed from the instance, or <b>false</b> if the 
        /// row does not exist in the instance.
        /// </returns>
        public bool RemoveRow(TableRow row)
        {            
            bool exists;
            if (exists = this.Contains(row))
            {
                RemoveFromIndex(row);

                if (m_Deleted != null)
                {
                    m_Deleted.AddRow(row.Clone());
                }
            }
            m_TimeStamp++;
            return exists;
        }
        /// <summary>
        /// Determins whether the instance contains rows that match the values within
        /// the specified <see cref="TableRow"/> instance. 
        /// </summary>
        /// <param name="row">
        /// A <see cref="TableRow"/> instance to use as a search criteria. 
        /// </param>
        public bool Contains(TableRow row)
        {
            if (row.Count != m_nCols) return false;
            return m_indexAll.Contains(row);
        }

        public double GetSelectivity(TableRow row)
        {
            return this.GetSelectivity(row, new int[row.Count]); // assume all rows are variables... no constants.
        }

        public double GetSelectivity(TableRow row, int[] constantMask)
        {
            string key = "";
            int nConstants = 0;
            bool hasConstants = false;
            for (int n = 0; n < row.Count; n++)
            {
                if (row[n] != null)
                {
                    if (constantMask[n] != 0)
                    {
                        key += row[n].ToString();
                    }
                    else
                    {
                        key += "b";
                    }
                    hasConstants = true;
                    nConstants++;
                }
                else
                {
                    key += "f";
                }
            }

            if ((RowCount - (m_StatRowCount * 1.0)) / RowCount >= 0.1)
            {
                m_Stats = new Dictionary<string, double>();
                m_StatRowCount = RowCount;
            }
            if (!m_Stats.ContainsKey(key))
            {
                if (hasConstants)
                {
                    TableRow trIndex = new TableRow(row.Count);
                    for (int n = 0; n < trIndex.Count; n++)
                    {
                        if (constantMask[n] != 0)
                        {
                            trIndex[n] = row[n];
                        }
                    }
                    int[] pat = GetIndexPattern(row); // every unique index pattern pattern constructed from the actual query
                    int[] pattern = GetIndexPattern(trIndex); // use only designated "constants" in the pattern used for stat look-up. (cannot include bound vars)

                    int[] universalPattern = new int[nConstants];
                    for (int z = 0; z < nConstants; z++)
                    {
                        universalPattern[z] = pat[z]; // the pattern that is consistent across all possiblities of constants vs bound variables
                    }
                    int nCount = 0;
                    // how many unique rows are there in the index that contains this specific set of "constants"?
                    if (pat != pattern)
                    {
                        System.Collections.BitArray bits = new System.Collections.BitArray(65536);
                        foreach (TableRow r in m_indexes[pat].Find(trIndex))
                        {
                            int hash = (int)((uint)GetRowHash(r, universalPattern) % 65521u);
                            if (!bits[hash])
                            {
                                nCount++;
                                bits[hash] = true;
                            }
                        }
                    }
                    else
                    {
                        TableRow last = null;
                        foreach (TableRow r in m_indexes[pat].Find(trIndex))
                        {
                            if (last == null || r.CompareTo(last, universalPattern) != 0)
                            {
                                nCount++;
                                last = r;
                            }
                        }
                    }
                    m_Stats[key] = nCount == 0 ? 1 : 1.0 / nCount;
                }
                else
                {
                    m_Stats[key] = RowCount;
                }
            }
            return m_Stats[key];
        }
        private int GetRowHash(TableRow tr, int[] pat)
        {
            int hash = 0;
            for (int n = 0; n < pat.Length; n++)
            {
                hash = hash ^ tr[pat[n]].GetHashCode();
            }
            return hash;
        }
        
        public int GetCount(TableRow row)
        {

            if ((RowCount - (m_StatRowCount * 1.0)) / RowCount >= 0.1)
            {
                m_Stats = new Dictionary<string, double>();
                m_StatRowCount = RowCount;
            }

            string rowKey = row.ToString();
            if (!m_Stats.ContainsKey(rowKey))
            {
                for (int n = 0; n < row.Count; n++)
                {
                    if (row[n] != null)
                    {
                        int nCount = 0;
                        foreach (TableRow r in this.Find(row))
                        {
                            nCount++;
                        }
                        m_Stats[rowKey] = nCount;
                        break;
                    }
                }
                if (!m_Stats.ContainsKey(rowKey))
                {
                    m_Stats[rowKey] = RowCount;
                }
            }
            return (int)m_Stats[rowKey];
        }
        /// <summary>
        /// Returns the rows that match the specified pattern. This method only 
        /// returns the rows that exactly match a row in the index of the correct
        /// pattern. 
        /// </summary>
        /// <param name="row">
        /// The key of interest used to match.
        /// </param>
        /// <returns>
        /// The index containg the result rows. 
        /// </returns>
        public IEnumerable<TableRow> Find(TableRow row)
        {
            // auto-create index pattern
            for (int n = 0; n < row.Count; n++)
            {
                if (row[n] != null)
                {
                    return this.Find(row, GetIndexPattern(row));
                }
            }
            return this.GetRows(); // all rows

        }
        public IEnumerable<TableRow> Find(TableRow row, int[] pattern)
        {
            return m_indexes[pattern].Find(row);
        }
        public IEnumerable<TableRow> GetTimestampRangeFrom(int nTimestamp)
        {
            TableRow tr = new TableRow(0);
            tr.Timestamp = nTimestamp;
            return m_TimeStampIndex.RangeFrom(tr, true);
        }
        public IEnumerable<TableRow> GetTimestampRangeTo(int nTimestamp)
        {
            TableRow tr = new TableRow(0);
            tr.Timestamp = nTimestamp;
            return m_TimeStampIndex.RangeTo(tr, false);
        }
        protected int m_StatRowCount;
        public int[] GetIndexPattern(TableRow row)
        {
            if (!m_useOrderedIndex)
            {
                Set<int> columnComponents = new Set<int>(); // sorted

                for (int n = 0; n < row.Count; n++)
                {
                    if (row[n] != null)
                    {
                        columnComponents.Add(n);
                    }
                }

                // best index contains enough members to make a maxiumum restriction...
                foreach (int[] pattern in m_indexes.Keys)
                {
                    if (pattern.Length == columnComponents.Count)
                    {
                        int n;
                        for (n = 0; n < pattern.Length && n < columnComponents.Count; n++)
                        {
                            if (!columnComponents.Contains(pattern[n]))
                            {
                                break;
                            }
                        }
                        if (n == columnComponents.Count)
                        {
                            return pattern;
                        }
                    }
                }
                int[] newPattern = new int[columnComponents.Count];
                int index = 0;
                foreach (int i in columnComponents)
                {
                    newPattern[index++] = i;
                }
                this.AddIndex(newPattern);
                return newPattern;
            }
            else
            {
                Set<int> columnComponents = new Set<int>(); // sorted

                for (int n = 0; n < row.Count; n++)
                {
                    if (row[n] != null)
                    {
                        columnComponents.Add(n);
                    }
                }

                // best index contains enough members to make a maxiumum restriction...
                foreach (int[] pattern in m_indexes.Keys)
                {
                    int n;
                    for (n = 0; n < pattern.Length && n < columnComponents.Count; n++)
                    {
                        if (!columnComponents.Contains(pattern[n]))
                        {
                            break;
                        }
                    }
                    if (n == columnComponents.Count)
                    {
                        return pattern;
                    }
                }
                // create an index based upon the pattern
                int[] newPattern1 = new int[m_nCols];
                int patIndex = 0;

                int c = columnComponents.Count;
                for (int n = 0; n < row.Count; n++)
                {
                    if (row[n] == null)
                    {
                        newPattern1[c++] = n;
                    }
                    else
                    {
                        newPattern1[patIndex++] = n;
                    }
                }
                this.AddIndex(newPattern1);
                return newPattern1;
            }
        }
        public int[] GetIndexPatternFull(TableRow row)
        {
            Set<int> columnComponents = new Set<int>(); // sorted

            for (int n = 0; n < row.Count; n++)
            {
                if (row[n] != null)
                {
                    columnComponents.Add(n);
                }
            }

            // create an index based upon the pattern
            int[] newPattern = new int[m_nCols];
            int index = 0;

            int c2 = columnComponents.Count;
            for (int n = 0; n < row.Count; n++)
            {
                if (row[n] == null)
                {
                    newPattern[c2++] = n;
                }
                else
                {
                    newPattern[index++] = n;
                }
            }
            return newPattern;
        }
        Table m_Deleted;
        Table m_Inserted;

        public void BeginChangeTracking()
        {
            m_Inserted = new Table(m_nCols);
            m_Deleted = new Table(m_nCols);
        }
        public void EndChangeTracking(out Table inserted, out Table deleted)
        {
            inserted = m_Inserted;
            deleted = this.m_Deleted;
            m_Deleted = null;
            m_Inserted = null;
        }

        public void Clear()
        {
            foreach (IIndex index in m_indexes.Values)
            {
                index.Clear();
            }
            m_TimeStampIndex.Clear();
            m_Stats = new Dictionary<string, double>();
            m_StatRowCount = this.RowCount;
            m_TimeStamp = 0;
        }
        // index patterns are equal when their columns are
        internal class IndexPatternComparer : IEqualityComparer<int[]>
        {
            public bool Equals(int[] x, int[] y)
            {
                return x.SequenceEqual(y);
            }
            public int GetHashCode(int[] pattern)
            {
                int hash = pattern.Length;
                foreach (int column in pattern)
                    hash = hash * 31 + column;
                return hash;
            }
        }
    }
}
