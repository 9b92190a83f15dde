using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
    public class GraphDataSource : DataSource
    {
        /// <summary>
        /// Constructs a new graph with the specified table initializer.
        /// </summary>
        /// <param name="table">The initializer, which must contain triples or quads.</param>
        public GraphDataSource(Table table)
        {
            // ensure the table has a 3 or 4 arity
            if (table.ColumnCount != 4 && table.ColumnCount != 3)
            {
                throw new ArgumentException("Table must have 3 or 4 columns","table");
            }
            
            m_context = "http://www.garratia.com/rdfserver#null";
            InitFromTable(table, 3);
        }
        /// <summary>
        /// Constructs a new triple graph with the specified context value.
        /// </summary>
        /// <param name="context">The context value.</param>
        public GraphDataSource(RdfUri context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            m_context = context;
            Init(new Table(4),3);
        }
        /// <summary>
        /// Constructs a new triple graph, with the null context.
        /// </summary>
        public GraphDataSource()
            : this("http://www.garratia.com/rdfserver#null")
        {
        }

        /// <summary>
        /// Constructs a new graph with the specified serializer (deserializing the object).
        /// </summary>
        /// <param name="serializer"></param>
        public GraphDataSource(RdfSerializer serializer)
        {
            serializer.Register(this);

            m_context = serializer.GetAttribute<string>("context");

            // if the context parameter is missing and this isn't a child class,
            // then provide the null context
            if (m_context == null && !(this is MultiGraphDataSource))
            {
                m_context = "http://www.garratia.com/rdfserver#null";
            }

            // init with the appropriate arity
            Init(new Table(4), (m_context == null)?4:3);

            // read in the statements
            string data = serializer.GetAttribute<string>("data");
            if (data != null)
            {
                byte[] bytes = Convert.FromBase64String(data);
                data = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                if (m_context == null)
                {
                    // read in as quads
                    this.Read<QuadReader>(data);
                }
                else
                {
                    // read in as RDF/XML
                    this.Read<RdfXmlReader>(data);
                }
            }
        }
        /// <summary>
        /// Serializes the graph.
        /// </summary>
        /// <param name="serializer">The serializer, acting as a sink.</param>
        public override void GetData(RdfSerializer serializer)
        {
            // if the context is there, then write it out
            if (m_context != null)
            {
                serializer.AddAttribute("context", m_context.Value);
            }
            if (Count > 0)
            {
                // use RDF/XML for graphs, quads otherwise
                string text = (m_context == null) ? Format<QuadFormatter>() : Format<RdfXmlFormatter>();

                // encode the text as a byte stream
                string encodedtext = Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
                serializer.AddAttribute("data", encodedtext);
            }
        }
        /// <summary>
        /// Initializes the graph with the specified table. If necessary, the context is extracted.
        /// </summary>
        /// <param name="table">The table, which must contain rows of length 3 or 4.
        /// For rows of length 3, the context parameter must be specified.</param>
        protected void InitFromTable(Table table, int arity)
        {
            // ensure that all elements except the literal one are URI only
            foreach (var row in table.GetRows())
            {
                for (int i = 0; i < row.Count - 1; i++)
                {
                    if (!(row[i] is RdfUri))
                    {
                        throw new ArgumentException(
                            $"The table contains an invalid value. Row: '{row.ToString()}' Column Index: '{i}' Cell Value: '{row[i]}' Value Type: '{row[i].GetType()}' Expected Type: '{ typeof(RdfUri)}'");
                    }
                }
            }
            if (table.ColumnCount == 4)
            {
                // take all the statements with matching contexts, if a context is specified
                var newTable = new Table(4);
                foreach (var row in table.GetRows())
                {
                    if (m_context == null || row[0] == m_context)
                    {
                        Statement s = new Statement();
                        s[0] = row[0];
                        s[1] = row[1];
                        s[2] = row[2];
                        s[3] = row[3];
                        newTable.AddRow(s);
                    }
                }
                Init(newTable, arity);
            }
            else if (table.ColumnCount == 3)
            {
                m_context = "http://www.garratia.com/rdfserver#null";
                // create a new table with the appropriate data
                var newTable = new Table(4);
                foreach (var row in table.GetRows())
                {
                    Statement s = new Statement();
                    s[0] = m_context;
                    s[1] = row[0];
                    s[2] = row[1];
                    s[3] = row[2];
                    newTable.AddRow(s);
                }
                Init(newTable, arity);
            }
        }

        /// <summary>
        /// Returns the table backing this data source. When subscribing to table events, use this property.
        /// This method is only used for the GraphDataSource, Generalized multi-graph data sources will 
        /// return null, indicating that table event tracking is not supported.
        /// </summary>
        protected override Table TrackedTable
        {
            get { return m_table; }
        }

        // the table backing this graph
        protected Table m_table;
        // statistics, may not exist
        protected TableStatistics _tableStats;

        /// <summary>
        /// Returns the table class used by the native storage.
        /// </summary>
        public virtual Table Table
        {
            get { return m_table; }
        }

        public static explicit operator GraphDataSource(Table table)
        {
            return new GraphDataSource(table);
        }
        public static explicit operator Table(GraphDataSource graphDatasource)
        {
            return graphDatasource.m_table;
        }

        /// <summary>
        /// Initializes this node with the specified table and adds the default indices.
        /// </summary>
        /// <param name="t">The backing table to create the indices from.</param>
        /// <param name="arity">The arity of the table's rows.</param>
        protected void Init(Table t, int arity)
        {
            m_table = t;

            if (arity == 4)
            {
                // add the default 4-arity indices
                m_table.AddIndex(new int[] { 1, 2, 3, 0 });
                m_table.AddIndex(new int[] { 2, 3, 0, 1 });
                m_table.AddIndex(new int[] { 3, 1, 0, 2 });
                m_table.AddIndex(new int[] { 0, 2, 1, 3 });
                m_table.AddIndex(new int[] { 0, 3, 1, 2 });
            }
            else
            {
                m_table.AddIndex(new int[] { 0, 2, 3, 1 });
                m_table.AddIndex(new int[] { 0, 3, 1, 2 });
            }
        }

        // Implementation of IDataSource
        #region IDataSource

        /// <summary>
        /// Adds a new statement to the data store.
        /// </summary>
        /// <param name="context">Statement context. Must not be null.</param>
        /// <param name="subject">Statement subject. Must not be null.</param>
        /// <param name="predicate">Statement predicate. Must not be null.</param>
        /// <param name="obj">Statement object. Must not be null.</param>
        /// <returns>True if the store was modified by the operation; false if the statement was already there.</returns>
        public override bool Add(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            if (subject == null || predicate == null || obj == null)
            {
                throw new ArgumentNullException(
                    subject == null ?
                    "subject" : (predicate == null ? "predicate" : "obj"));
            }
            if (m_context != null && context != m_context)
            {
                throw new ArgumentException();
            }
            Statement s = new Statement();
            s[0] = context;
            s[1] = subject;
            s[2] = predicate;
            s[3] = obj;

            // batch notifications while modifying the table.
            // Here, we don't need to check validity of a true return code, because we've
            // already done it above (throws an exception on bad values).
            BeginUpdateBatch();
            bool ret = m_table.AddRow(s);
            EndUpdateBatch();
            return ret;
        }
        /// <summary>
        /// Removes a statement from the data store.
        /// </summary>
        /// <param name="context">Statement context. Must not be null.</param>
        /// <param name="subject">Statement subject. Must not be null.</param>
        /// <param name="predicate">Statement predicate. Must not be null.</param>
        /// <param name="obj">Statement object. Must not be null.</param>
        /// <returns>True if the store was modified by the operation; false if the statement was not there.</returns>
        public override bool Remove(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            if (subject == null || predicate == null || obj == null)
            {
                throw new ArgumentNullException(
                    subject == null ?
                    "subject" : (predicate == null ? "predicate" : "obj"));
            }
            if (m_context != null && context != m_context)
            {
                return false;
            }
            Statement s = new Statement();
            s[0] = context;
            s[1] = subject;
            s[2] = predicate;
            s[3] = obj;

            // batch notifications while modifying the table.
            BeginUpdateBatch();
            bool ret = m_table.RemoveRow(s);
            EndUpdateBatch();
            return ret;
        }
        /// <summary>
        /// Returns whether or not the data source contains the specified statement.
        /// </summary>
        /// <param name="context">Statement context. May be null (wildcard).</param>
        /// <param name="subject">Statement subject. May be null (wildcard).</param>
        /// <param name="predicate">Statement predicate. May be null (wildcard).</param>
        /// <param name="obj">Statement object. May be null (wildcard).</param>
        /// <returns>True if the data store contains the statement; false if it does not.</returns>
        public override bool Contains(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            // if this returns at least 1, the element exists
            return GetStatements(context, subject, predicate, obj).FirstOrDefault() != null;
        }
       #endregion

        #region IRdfQueryable members

        /// <summary>
        /// Performs a statement search against the graph. This method will return a sequence of statements
        /// that match the specified parameters.
        /// </summary>
        /// <param name="context">The statement Context parameter. null acts as a wildcard.</param>
        /// <param name="subject">The statement Subject parameter. null acts as a wildcard.</param>
        /// <param name="predicate">The statement Predicate parameter. null acts as a wildcard.</param>
        /// <param name="obj">The statement Object parameter. null acts as a wildcard.</param>
        /// <returns>A sequence containing all of the statements in the data store that match the specified parameters.</returns>
        public override IEnumerable<Statement> GetStatements(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            Statement st = new Statement();

            st[0] = context; // wildcard if null
            st[1] = subject; // wildcard if null
            st[2] = predicate; // wildcard if null
            st[3] = obj; // wildcard if null

            // find gets the index that matches all the specified parameters - it returns an iterator over the inner dictionary
            foreach (TableRow tr in m_table.Find(st))
            {
                if (tr is Statement)
                {
                    yield return tr as Statement;
                }
                else
                {
                    yield return new Statement(tr);
                }
            }
        }
        /// <summary>
        /// Performs a statement search against the graph. This method will return a sequence of statements
        /// that match the specified parameters.
        /// </summary>
        /// <param name="context">The statement Context parameter. null acts as a wildcard.</param>
        /// <param name="subject">The statement Subject parameter. null acts as a wildcard.</param>
        /// <param name="predicate">The statement Predicate parameter. null acts as a wildcard.</param>
        /// <param name="obj">The statement Object parameter. null acts as a wildcard.</param>
        /// <param name="parameters">Optional query context object that provides a mechanism for the 
        /// caller to pass additional information about the request, such as how many rows will be 
        /// required and the resolution of complex values.</param>
        /// <returns>A sequence containing all of the statements in the data store that match the specified parameters.</returns>
        public override IEnumerable<Statement> GetStatements(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj, QueryContext parameters)
        {
            Statement st = new Statement();

            st[0] = context; // wildcard if null
            st[1] = subject; // wildcard if null
            st[2] = predicate; // wildcard if null
            st[3] = obj; // wildcard if null

            // use a hash to track rows
            var seenRows = new Set<Statement>(new StatementComparer(parameters != null ? (ColumnSelector)parameters.RequiredColumns : ColumnSelector.CSPO));

            // find gets the index that matches all the specified parameters - it returns an iterator over the inner dictionary
            foreach (TableRow tr in m_table.Find(st))
            {
                // only return distinct tuples
                if (parameters == null || IsDistinctRow((Statement)tr, parameters.RequiredColumns, seenRows))
                {
                    if (tr is Statement)
                    {
                        yield return tr as Statement;
                    }
                    else
                    {
                        yield return new Statement(tr);
                    }
                }
            }
        }
        internal class StatementComparer : IEqualityComparer<Statement>
        {
            private ColumnSelector _requiredColumns;
            internal StatementComparer(ColumnSelector requiredColumns)
            {
                _requiredColumns = requiredColumns;
            }
            public bool Equals(Statement x, Statement y)
            {
                if ((_requiredColumns & ColumnSelector.C) != 0)
                {
                    if (x.Context != y.Context) return false;
                }
                if ((_requiredColumns & ColumnSelector.S) != 0)
                {
                    if (x.Subject != y.Subject) return false;
                }
                if ((_requiredColumns & ColumnSelector.P) != 0)
                {
                    if (x.Predicate != y.Predicate) return false;
                }
                if ((_requiredColumns & ColumnSelector.O) != 0)
                {
                    if (x.Object != y.Object) return false;
                }
                return true;
            }

            public int GetHashCode(Statement obj)
            {
                int hash = 0;
                if ((_requiredColumns & ColumnSelector.C) != 0)
                {
                    hash = hash ^ obj.Context.GetHashCode();
                }
                if ((_requiredColumns & ColumnSelector.S) != 0)
                {
                    hash = hash ^ obj.Subject.GetHashCode();
                }
                if ((_requiredColumns & ColumnSelector.P) != 0)
                {
                    hash = hash ^ obj.Predicate.GetHashCode();
                }
                if ((_requiredColumns & ColumnSelector.O) != 0)
                {
                    hash = hash ^ obj.Object.GetHashCode();
                }
                return hash;
            }
        }
        
        // Cardinality, Selectivity

        /// <summary>
        /// Determines the cardinality of the statement against the data source.
        /// </summary>
        /// <param name="statement">The statement.</param>
        /// <param name="colmask">A mask of the columns that will be taken into account when
        /// calculating selectivity.</param>
        /// <param name="constraints">RDF constraint values that will be considered when 
        /// computing cardinality.</param>
        /// <returns>The estimated cardinality of the statement using the parameters.</returns>
        public override double GetCardinality(Statement statement, ColumnSelector colmask, ValueConstraintLists constraints)
        {
            // generate statistics for the graph, if none exist
            if (_tableStats == null) GenerateStatistics(500);

            if (Arity == 3)
            {
                string mask = "" + ((colmask & ColumnSelector.S) != 0 ? "b" : "f") + ((colmask & ColumnSelector.P) != 0 ? "b" : "f") + ((colmask & ColumnSelector.O) != 0 ? "b" : "f");

                // calculate the selectivity using the table class's method; this works equally well for 3 or 4 arity trees
                RdfValue[] values = new RdfValue[3];
                for (int i = 0; i < 3; i++)
                {
                    values[i] = statement.Cells[i + 1];
                }
                return _tableStats.GetCardinality(values, mask);
            }
            else
            {
                string mask = "" + ((colmask & ColumnSelector.C) != 0 ? "b" : "f") + ((colmask & ColumnSelector.S) != 0 ? "b" : "f") + ((colmask & ColumnSelector.P) != 0 ? "b" : "f") + ((colmask & ColumnSelector.O) != 0 ? "b" : "f");
                return _tableStats.GetCardinality(statement.Cells, mask);
            }
        }
        /// <summary>
        /// Calculates the selectivity of a statement within the data store.
        /// </summary>
        /// <param name="statement"></param>
        /// <returns></returns>
        public override double GetSelectivity(Statement statement)
        {
            return m_table.GetSelectivity(statement);
        }
        #endregion

        /// <summary>
        /// This function creates table statistics for this graph.
        /// </summary>
        /// <param name="histogramSize">The size of desired histograms. Must be &gt;= 100.</param>
        public void GenerateStatistics(int histogramSize)
        {
            // ignore context parameter if this is a 3-arity table (all values will come in
            // in that case). OK because we verify the size of the input, and the context defaults to the null context
            int firstCol = Arity == 3 ? 1 : 0;

            // create the table
            _tableStats = new TableStatistics(m_table.ColumnCount);

            // build table stats - column ordinal array
            int[] cols = new int[m_table.ColumnCount - firstCol];
            for (int i = 0; i < cols.Length; i++)
            {
                cols[i] = i + firstCol;
            }

            // build statistics - table iteration
            // create an index lookup dictionary
            var indexLookup = new Dictionary<TableStatistics.Stats, IIndex>();

            // iterate over all indexes
            foreach (int[] indexcols in m_table.Indexes.Keys)
            {
                // get the index
                IIndex index = m_table.Indexes[indexcols];

                // create a new array and cut off the context column, if it exists
                int[] stats = new int[indexcols.Length - firstCol];
                for (int j = firstCol; j < indexcols.Length; j++)
                    stats[j - firstCol] = indexcols[j];

                // create a stats object for this index
                TableStatistics.Stats newStat = _tableStats.CreateStats(stats);
                indexLookup[newStat] = index;

                int[] numRows = new int[stats.Length];
                TableRow[] lastRows = new TableRow[stats.Length];
                int[][] colMasks = new int[stats.Length][];

                for (int i2 = 0; i2 < stats.Length; i2++)
                {
                    colMasks[i2] = new int[i2 + 1];
                    for (int j2 = 0; j2 <= i2; j2++)
                    {
                        colMasks[i2][j2] = stats[j2];
                    }
                }
                // iterate from the root node
                foreach (TableRow row in index)
                {
                    // check for non-match
                    for (int i2 = 0; i2 < lastRows.Length; i2++)
                    {
                        if (lastRows[i2] == null || row.CompareTo(lastRows[i2], colMasks[i2]) != 0)
                        {
                            // row doesn't match, so increment numRows
                            numRows[i2]++;
                            lastRows[i2] = row;
                        }
                    }
                }

                // add col density
                for (int i2 = 0; i2 < numRows.Length; i2++)
                {
                    newStat.AddColDensity(colMasks[i2],
                        1.0 / (double)numRows[i2],
                        cols);
                }
                // set row count
                newStat.RowCount = m_table.RowCount;
            }

            // add histogram
            for (int i = firstCol; i < 4; i++)
            {
                TableStatistics.Stats stats = _tableStats.GetColumnStats(i);
                int[] colMask = new int[] { i };
                TableRow lastKey = null;

                // find an index that sorts the table by the column at hand, find that index, and
                // iterate over the items
                IIndex index = indexLookup[stats];
                int totalRowsInspected;

                int maxKeySize = (int)(1 / stats.GetColDensity(0));
                int minKeySize = maxKeySize / histogramSize;
                int perInterval = (int)(stats.RowCount / histogramSize);

                int distinctRows = 0;
                int cumulativeRows = 0;
                totalRowsInspected = 0;

                foreach (TableRow row in index)
                {
                    // check for unmatch
                    if (lastKey == null || row.CompareTo(lastKey, colMask) != 0)
                    {
                        // only create the new step if we've built enough in our accumulator
                        // or if there are a lot of rows in the accumulator
                        if (lastKey != null)
                        {
                            if ((cumulativeRows + totalRowsInspected >= perInterval && distinctRows > minKeySize)
                                || (cumulativeRows + totalRowsInspected > perInterval * 3))
                            {
                                stats.AddHistogramStep(lastKey[colMask[0]],
                                    cumulativeRows /* mRowCount */,
                                    totalRowsInspected /* #matching rows */,
                                    cumulativeRows / ((distinctRows > 1) ? distinctRows - 1 : 1) /* Density */,
                                    distinctRows - 1);
                                distinctRows = 0;
                                cumulativeRows = 0;
                            }
                            else
                            {
                                cumulativeRows += totalRowsInspected;
                            }
                        }
                        // reset variables
                        totalRowsInspected = 0;
                        distinctRows++;
                        lastKey = row;
                    }
                    totalRowsInspected++;
                }

                if (lastKey != null)
                {
                    stats.AddHistogramStep(lastKey[colMask[0]],
                        cumulativeRows /* mRowCount */,
                        totalRowsInspected /* #matching rows */,
                        cumulativeRows / ((distinctRows > 1) ? distinctRows - 1 : 1) /* Density */,
                        distinctRows - 1);
                }
            }


            // add P->O table stat
            // find the index that sorts by predicate, object, subject
            IIndex optimalIndex = null;
            // offset the index if there is a context column
            int[] optimalSortSelector = Arity == 3 ? new int[] { 0, 2, 3, 1 } : new int[] { 2, 3, 0, 1 };
            foreach (int[] sortSelector in m_table.Indexes.Keys)
            {
                optimalIndex = m_table.Indexes[sortSelector];
                for (int i = 0; i < optimalSortSelector.Length; i++)
                {
                    if (sortSelector[i] != optimalSortSelector[i])
                    {
                        optimalIndex = null;
                        break;
                    }
                }
                if (optimalIndex != null)
                {
                    break;
                }
            }

            int[] columns = new int[] { 2 };
            int[] matcher = new int[] { 2, 3 };
            TableRow row1 = null;
            TableRow row2 = null;
            int numDistinctObjects = 0;
            foreach (TableRow row in optimalIndex)
            {
                if ((row1 == null || row.CompareTo(row1, columns) != 0))
                {
                    // update P and reset C
                    if (row1 != null)
                    {
                        _tableStats.AddPoStat(row1[2], numDistinctObjects);
                    }
                    numDistinctObjects = 0;
                    row1 = row;
                    row2 = null;
                }
                if ((row2 == null || row.CompareTo(row2, matcher) != 0))
                {
                    numDistinctObjects++;
                    row2 = row;
                }
            }
            if (row1 != null)
            {
                _tableStats.AddPoStat(row1[2], numDistinctObjects);
            }
        }
        /// <summary>
        /// Returns true if the row is distinct. If the row is distinct, this
        /// method will add the row to the hashtable of seen rows.
        /// </summary>
        /// <param name="tr1">The row to examine.</param>
        /// <param name="seenRows">The set of rows seen.</param>
        /// <returns>True if the row hasn't been seen.</returns>
        private bool IsDistinctRow(Statement tr1, ColumnSelector requiredColumns, Set<Statement> seenRows)
        {
            if (requiredColumns == ColumnSelector.CSPO) return true;

            // column masking is handled in the IEqualityComparer custom class
            if (!seenRows.Contains(tr1))
            {
                // this is a new row; add it to the hash and return true
                seenRows.Add(tr1);
                return true;
            }
            return false;
        }

        public void Clear()
        {
            m_table.Clear();
        }
        /// <summary>
        /// Removes redundant indexes leftover from statistics creation from indexed tables.
        /// </summary>
        public void MinimizeIndexes()
        {
            m_table.MinimizeIndexes();
        }
    }
}
