/*
 * TableRow is a fixed-width array of RdfValue cells with a Timestamp and an owning Table. It can
 * be compared over all cells, over a list of column indices, or over those indices with a
 * direction for each. Statement is a four-cell row (context, subject, predicate, object) with XML
 * serialization, and its context defaults to a fixed null-context URI. Statements and
 * StatementEnumerator wrap a sequence of rows and turn each three- or four-column row into a
 * Statement as it is read. ResultTable builds a table from a source, applying an ORDER BY column
 * list, OFFSET and LIMIT. It also drops trailing hidden sort columns and removes rows that become
 * duplicates.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Wintellect.PowerCollections;
using System.Linq;

namespace Garratia.Rdf
{
	public class TableRow : IComparable<TableRow>, IEnumerable<RdfValue>
    {
		/// <summary>
		/// Assigned in sequence from the owning table's counter, for example by
		/// UpdateTimestampOrder. Clone does not copy it.
		/// </summary>
		public int Timestamp;
		
		RdfValue[] m_cells;
        public Table Table;
		
		
		public TableRow(int numberOfColumns)
		{
			m_cells = new RdfValue [numberOfColumns];
		}
		
		public RdfValue[] Cells
		{
			get
			{
				return m_cells;
			}
		}
		
		/// <summary>
		/// A shallow copy of the cells only: Timestamp, Table and the initializer position of the
		/// copy keep their defaults.
		/// </summary>
		public TableRow Clone()
		{
			TableRow	r = new TableRow(m_cells.Length);
			
			for (int i = 0; i < m_cells.Length; i++)
			{
				r [i] = m_cells [i];
			}
			
			return r;
		}

        public override string ToString()
        {
            string str = "{";
            for (int i = 0; i < m_cells.Length; i++)
                str += (i > 0 ? " " : "") + (m_cells[i] == null ? "null" : m_cells[i].ToString());

            return str + "}";
        }

        public int Count
        {
            get { return m_cells.Length; }
        }

        public RdfValue this[int index]
        {
            get
            {
                return m_cells[index];
            }
            set
            {
                m_cells[index] = value;
            }
        }

		/// <summary>
		/// Compares position by position up to the shorter row's length. The first null on either
		/// side stops the loop and returns the result so far, so {a,b} against {a,null} gives 0.
		/// </summary>
		public int CompareTo(TableRow row)
		{
			int cmp = 0;
			int l = Math.Min(row.Count, m_cells.Length);
			for (int i = 0; i < l; i++)
			{
				if (m_cells [i] == null || row [i] == null)
					break;
				
				if ((cmp = m_cells [i].CompareTo(row [i])) != 0)
					break;
			}
			
			return cmp;
		}
		
		/// <summary>
		/// pattern lists the column indices to compare, in priority order. With {2,0}, column 2
		/// decides first and column 0 breaks ties. Cells that are the same instance skip CompareTo,
		/// and a null ends the comparison.
		/// </summary>
		public int CompareTo(TableRow row, int[] pattern)
		{
			int cmp = 0;
			int l = pattern.Length;
			
			for (int i = 0; i < l; i++)
			{
				RdfValue	a = m_cells [pattern [i]];
				RdfValue	b = row.m_cells [pattern [i]];
				
				if ((object)a == null || (object)b == null)
					break;
				
				if (!ReferenceEquals(a, b))
				{
					if ((cmp = a.CompareTo(b)) != 0)
						break;
				}
			}
			
			return cmp;
		}
		
		/// <summary>
		/// Each column result is multiplied by -order[i]. With order[i] equal to 1, a cell that
		/// compares as smaller yields a positive result. The loop length is capped by both row
		/// widths and the pattern length, and order needs at least as many entries.
		/// </summary>
		public int CompareTo(TableRow row, int[] pattern, int[] order)
		{
			int cmp = 0;
			int l = Math.Min(Math.Min(row.Count, m_cells.Length), pattern.Length);
			
			for (int i = 0; i < l; i++)
			{

				if ((object)m_cells [pattern [i]] == null || (object)row [pattern [i]] == null)
					break;
				
				if ((cmp = -1 * order [i] * m_cells [pattern [i]].CompareTo(row [pattern [i]])) != 0)
					break;
			}
			return cmp;
		}
		
		/// <summary>
		/// Copies cells from ndx to the end: ndx 1 on a four-cell row gives a three-cell row, and
		/// ndx equal to Count gives an empty one.
		/// </summary>
		public TableRow SubRow(int ndx)
		{
			TableRow	r = new TableRow(Count - ndx);
			for (int j = ndx; j < Count; j++)
			{
				r [j - ndx] = this [j];
			}
			return r;
		}

        #region IEnumerable<RdfValue> Members

        public IEnumerator<RdfValue> GetEnumerator()
        {
            return new TypedEnumerator<RdfValue>(m_cells.GetEnumerator());
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_cells.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Next cell for Add to fill. It counts separately from writes made through the indexer.
        /// </summary>
        int _pos = 0;

        //This add method supports Collection initializers only
        public void Add(RdfValue v)
        {
            if (_pos >= m_cells.Length)
                throw new ArgumentException("Too many initializers");
            m_cells[_pos++] = v;
        }
	}

    #region TypedEnumerator
    /// <summary>
    /// Adapts a non-generic enumerator by casting each Current to T. Dispose is passed on only when
    /// the wrapped enumerator is disposable.
    /// </summary>
    public class TypedEnumerator<T> : IEnumerator<T>
    {
        IEnumerator m_e;

        public TypedEnumerator(IEnumerator enumerator)
        {
            this.m_e = enumerator;
        }

        #region IEnumerator Members

        bool IEnumerator.MoveNext()
        {
            return m_e.MoveNext();
        }

        void IEnumerator.Reset()
        {
            m_e.Reset();
        }

        T IEnumerator<T>.Current
        {
            get { return (T)(m_e.Current); }
        }

        object IEnumerator.Current
        {
            get { return m_e.Current; }
        }

        void IDisposable.Dispose()
        {
            if (m_e is IDisposable)
                ((IDisposable)m_e).Dispose();
        }

        #endregion
    }
    #endregion

    #region Statement/Statements
    /// <summary>
    /// Cell 0 is the context, and cells 1 to 3 are subject, predicate and object.
    /// </summary>
    public class Statement : TableRow, System.Xml.Serialization.IXmlSerializable
    {
        public const int m_ixContext = 0;

        public Statement()
            : base(4)
        {
            this[0] = new RdfUri(@"http://www.garratia.com/rdfserver#null", false);
        }

        /// <summary>
        /// A three-column row gets the null-context URI placed in front, so {s,p,o} becomes
        /// {null-context,s,p,o}. RdfNull cells become plain null, and any width other than 3 or 4
        /// throws ArgumentException.
        /// </summary>
        public Statement(TableRow row)
            : base(4)
        {
            if (row.Count == 3)
            {
                this[0] = (RdfUri)@"http://www.garratia.com/rdfserver#null";
                for (int i = 0; i < 3; i++)
                {
                    this[i + 1] = (row[i] is RdfNull) ? null : row[i];
                }
            }
            else if (row.Count == 4)
            {
                for (int i = 0; i < 4; i++)
                {
                    this[i] = (row[i] is RdfNull) ? null : row[i];
                }
            }
            else
            {
                throw new ArgumentException();
            }
        }

        public Statement(RdfUri subject, RdfUri predicate, RdfValue obj)
            : base(4)
        {
            this[0] = new RdfUri(@"http://www.garratia.com/rdfserver#null", false);
            this[1] = subject;
            this[2] = predicate;
            this[3] = obj;
        }

        public Statement(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
            : base(4)
        {
            this[0] = context;
            this[1] = subject;
            this[2] = predicate;
            this[3] = obj;
        }

        public RdfUri Context
        {
            // Throws InvalidCastException when the cell holds an RdfValue that is not an RdfUri.
            // IsValid checks for exactly that case.
            get { return (RdfUri)this[0]; }
            set { this[0] = value; }
        }

        public RdfUri Subject
        {
            get { return (RdfUri)this[1]; }
            set { this[1] = value; }
        }

        public RdfUri Predicate
        {
            get { return (RdfUri)this[2]; }
            set { this[2] = value; }
        }

        public RdfValue Object
        {
            get { return this[3]; }
            set { this[3] = value; }
        }

        /// <summary>
        /// Checks context, subject and predicate: each must be null or an RdfUri. The object may be
        /// any value.
        /// </summary>
        public bool IsValid()
        {
            if (this[0] != null && !(this[0] is RdfUri))
                return false;
            if (this[1] != null && !(this[1] is RdfUri))
                return false;
            if (this[2] != null && !(this[2] is RdfUri))
                return false;
            return true;
        }

        /// <summary>
        /// A lazy filter, so each IsValid check runs only as the result is enumerated.
        /// </summary>
        public static IEnumerable<Statement> ValidStatements(IEnumerable<Statement> stmts)
        {
            foreach (Statement st in stmts)
                if (st.IsValid())
                    yield return st;
        }


        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads four "v" elements in a row, then steps past the last node and consumes the
        /// wrapper's end tag.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            for (int i = 0; i < 4; i++)
                this[i] = ReadValue(reader);
            reader.Read();
            reader.ReadEndElement();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            for (int i = 0; i < 4; i++)
                WriteValue(this[i], writer);
        }

        /// <summary>
        /// A null cell is written as an empty "v" with no "r" attribute, and ReadValue turns that
        /// back into null. Other values round-trip through ToString and RdfValue.Parse.
        /// </summary>
        void WriteValue(RdfValue val, System.Xml.XmlWriter xw)
        {
            xw.WriteStartElement("v");
            if (val != null)
            {
                xw.WriteAttributeString("r", val.ToString());
            }
            xw.WriteEndElement();
        }

        /// <summary>
        /// First advances one node to reach the "v" element. It then takes its "r" attribute and
        /// moves past the content only when the element is not empty.
        /// </summary>
        RdfValue ReadValue(System.Xml.XmlReader xr)
        {
            string s = null;
            xr.Read(); //read whitespace

            bool bIsEmpty = xr.IsEmptyElement;

            s = xr.GetAttribute("r");
            if (!bIsEmpty)
            {
                xr.Read();
            }
            if (s != null)
            {
                return RdfValue.Parse(s);
            }
            return null;
        }

        #endregion

    }

    public class Statements : IEnumerable<Statement>
    {
        IEnumerable<TableRow> m_e;

        public Statements(IEnumerable<TableRow> rows)
        {
            m_e = rows;
        }

        #region IEnumerable<Statement> Members

        public IEnumerator<Statement> GetEnumerator()
        {
            return new StatementEnumerator(m_e.GetEnumerator());
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }

    public class StatementEnumerator : IEnumerator<Statement>
    {
        IEnumerator<TableRow> m_e;

        public StatementEnumerator(IEnumerator<TableRow> enumerator)
        {
            this.m_e = enumerator;
        }

        #region IEnumerator Members

        bool IEnumerator.MoveNext()
        {
            return m_e.MoveNext();
        }

        void IEnumerator.Reset()
        {
            m_e.Reset();
        }

        Statement IEnumerator<Statement>.Current
        {
            get
            {
                // A row that is not already a Statement is converted every time Current is read,
                // giving a new instance each time.
                return m_e.Current is Statement ? (Statement)m_e.Current : new Statement(m_e.Current);
            }
        }

        object IEnumerator.Current
        {
            get { return ((IEnumerator<Statement>)this).Current; }
        }

        void IDisposable.Dispose()
        {
            if (m_e != null)
                m_e.Dispose();
        }

        #endregion
    }
    #endregion

    public class ResultTable : Table
    {
        /// <summary>
        /// The result has source.ColumnCount - hidden columns. The hidden ones are the trailing
        /// source columns, because each row keeps only its first ColumnCount cells.
        /// </summary>
        public ResultTable(Table source, int limit, int offset, List<ColumnOrderDescription> order, int hidden)
            : base(source.ColumnCount - hidden)
        {
            int[] p = new int[source.ColumnCount];
            int[] o = null;
            for (int i = 0; i < ColumnCount; i++)
            {
                m_ColNames[i] = source.GetColumnName(i);
            }


            // Columns named in the ORDER BY list come first in p, each with its Direction in o,
            // and unknown names are skipped. The remaining visible columns follow with direction
            // 1. For source columns a,b,c ordered by c with direction d, p = {2,0,1} and o =
            // {d,1,1}.
            if (order.Count > 0)
            {
                //Defined Order: A separate pattern for ordering
                int offs = 0;
                Dictionary<string, int> colnames = new Dictionary<string, int>();
                for (int i = 0; i < source.ColumnCount; i++)
                {
                    colnames[source.GetColumnName(i)] = i;
                }
                o = new int[source.ColumnCount];
                Set<int> used = new Set<int>();
                for (int i = 0; i < order.Count; i++)
                {
                    if (colnames.ContainsKey(order[i].ColName))
                    {
                        int j = colnames[order[i].ColName];
                        used.Add(j);
                        p[offs] = j;
                        o[offs] = order[i].Direction;
                        offs++;
                    }
                }
                for (int i = 0; i < ColumnCount; i++)
                {
                    if (!used.Contains(i))
                    {
                        p[offs] = i;
                        o[offs] = 1;
                        offs++;
                    }
                }
            }
            else
            {
                //Generate the pattern
                for (int i = 0; i < ColumnCount; i++)
                {
                    p[i] = i;
                }
            }

            // The ordering pattern goes to SetIndexAll only when there are no hidden columns.
            // Otherwise the default index is used, because rows are shortened below.
            if (hidden == 0)
                SetIndexAll(p, o);
            else
                SetIndexAll();

            // The plain copy in the else branch is used only when there is no limit, no offset and
            // no hidden column.
            if (limit != -1 || offset != 0 || hidden > 0)
            {
                IEnumerable<TableRow> rows = null;
                // Without an ordering, rows are taken in timestamp order starting at 0. With one,
                // every source row is first loaded into an OrderedIndex built from p and o.
                if (o == null)
                {
                    rows = source.GetTimestampRangeFrom(0);
                }
                else
                {
                    IIndex sortedRows = (o == null) ? new OrderedIndex(p) : new OrderedIndex(p, o);
                    foreach (TableRow r in source.GetRows())
                        sortedRows.Add(r);
                    rows = sortedRows;
                }
                int counter = 0;
                // Indexes all visible columns so that shortened rows already emitted can be
                // recognised.
                IIndex seen = hidden == 0 ? null : new OrderedIndex(Enumerable.Range(0, ColumnCount).ToArray());
                foreach (TableRow r in rows)
                {
                    TableRow row = r;
                    if (hidden > 0)
                    {
                        //the hidden sort keys are dropped: rows that differed only in them are one row now
                        row = NewRow(r.Cells.Take(ColumnCount).ToArray());
                        if (seen.Contains(row))
                            continue;
                        seen.Add(row);
                    }
                    // Only distinct rows reach this point, so the offset and limit count rows
                    // after duplicates are removed. With offset 5 and limit 10, counter values 5
                    // to 14 are added, giving 10 rows, and the loop stops once counter reaches 15.
                    if (counter++ >= offset)
                    {
                        AddRow(row);
                    }
                    if (limit != -1 && counter >= (limit + offset))
                        break;
                }
            }
            else
            {
                foreach (TableRow r in source.GetRows())
                {
                    AddRow(r);
                }
            }
        }

        /// <summary>
        /// Gives rows new timestamps in the order of m_indexAll, continuing from the current
        /// counter, and rebuilds the timestamp index in that order. The index is copied to a list
        /// before m_TimeStampIndex is cleared.
        /// </summary>
        public void UpdateTimestampOrder()
        {
            List<TableRow> rows = new List<TableRow>(m_indexAll);
            m_TimeStampIndex.Clear();
            foreach (TableRow r in rows)
            {
                r.Timestamp = m_TimeStamp++;
                m_TimeStampIndex.Add(r);
            }
        }

        public ResultTable(int columnCount) : base(columnCount)
        {
            SetIndexAll();
        }

        /// <summary>
        /// Copies every row and the names of all columns, with no ordering, limit or hidden
        /// columns.
        /// </summary>
        public ResultTable(Table source) : base(source.ColumnCount)
        {
            SetIndexAll();

            foreach (TableRow r in source.GetRows())
            {
                AddRow(r);
            }
            for (int i = 0; i < source.ColumnCount; i++)
            {
                SetColumnName(i, source.GetColumnName(i));
            }
        }
    }
}
