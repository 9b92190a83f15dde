/*
 * TableOp is the base for one step of a compiled query. A step holds up to two input
 * IntermediateTables, a result table, functors that bind their columns to variables or constants,
 * column patterns and the data sources it reads. Subclasses override Execute, Abort,
 * DirtyDataSources and FreeResources. The base class supplies shared helpers: Matches filters rows
 * against functor constants, GetPattern and Map build projection patterns, and Project builds
 * output rows from them. GetRequiredColumns works out which C/S/P/O columns a data-source read
 * must return. IsEquivalent finds duplicate steps by comparing tables by reference and functors
 * and patterns by text. GetDataSources turns the query's data-source descriptions into DataSource
 * instances and their contexts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
    internal abstract class TableOp
    {
        /// <summary>
        /// Collected through AddTrace and read as a single string through Trace.
        /// </summary>
        StringBuilder _trace = new StringBuilder();

        protected IntermediateTable m_t1;
        protected IntermediateTable m_t2;
        protected IntermediateTable m_result;
        
        protected Functor m_f1;
        protected Functor m_f2;
        protected Functor m_fresult;

        protected int[] m_pat1;
        protected int[] m_pat2;
        protected int[] m_proj;

        protected int m_TimeStamp1;
        protected int m_TimeStamp2;

        /// <summary>
        /// Read by DataSourceMatches for the model's parser options, so it must be set before that
        /// is called.
        /// </summary>
        protected CompiledClientQuery m_CompiledQuery;

        /// <summary>
        /// Disposed and cleared by FreeResources.
        /// </summary>
        protected IEnumerator<TableRow> _resultEnum;

        internal int ExecutionCount { get; set; }
        internal TimeSpan ExecutionTime { get; set; }
        internal bool LimitReached { get; set; }

        internal TableOp()
        {
            this.ExecutionCount = 0;
            this.ExecutionTime = new TimeSpan();
        }

        public string Trace
        {
            get
            {
                return _trace.ToString();
            }
        }

        public void AddTrace(string s)
        {
            _trace.AppendLine(s);
        }

        public virtual void Abort()
        {
        }

        protected int m_limitCount = 0;
        internal int LimitCount { get { return m_limitCount; } }

        internal IntermediateTable Table1
        {
            get { return m_t1; }
        }
        
        internal IntermediateTable Table2
        {
            get { return m_t2; }
        }

        internal IntermediateTable TableResult
        {
            get { return m_result; }
        }

        internal Functor Table1Functor
        {
            get { return m_f1; }
        }

        internal Functor Table2Functor
        {
            get { return m_f2; }
        }

        internal Functor TableResultFunctor
        {
            get { return m_fresult; }
        }
        
        /// <summary>
        /// The base step does nothing and reports false, so subclasses override it.
        /// </summary>
        internal virtual bool Execute(CompiledClientQuery ec)
        {
            return false;
        }

        protected ValueConstraintLists m_vcs;
        internal ValueConstraintLists ValueConstraints
        {
            get { return m_vcs; }
        }

        /// <summary>
        /// A row matches when every functor position is a variable, the row cell is RdfNull, or the
        /// values are equal. With functor f(?x, k), the row {a, k} matches and {a, m} does not. The
        /// row needs at least Arity cells.
        /// </summary>
        protected bool Matches(TableRow row, Functor f)
        {
            for (int i = 0; i < f.Arity; i++)
            {
                if (!(f[i] is RdfVar) && !(row[i] is RdfNull) && f[i] != row[i])
                    return false;
            }
            
            return true;
        }

        protected bool m_t1IsDataSource = false;
        protected bool m_t2IsDataSource = false;
        protected List<DataSource> m_datasources = null;
        protected Dictionary<DataSource, RdfUri> m_datasourceContext = null;

        protected bool m_usesBulk = false;

        internal virtual void FreeResources()
        {
            if (_resultEnum != null)
                _resultEnum.Dispose();
            _resultEnum = null;
        }

        /// <summary>
        /// When the option is off, every context matches. When it is on, only the null-context
        /// graph is filtered, and it is visible only to three-argument functors.
        /// </summary>
        protected bool DataSourceMatches(RdfUri context, Functor f)
        {
            if (!m_CompiledQuery.Model.ParserOptions.DisableQuadVisibilityOfTripleGraphs)
                return true;
            if ((string)context == "http://www.garratia.com/rdfserver#null")
            {
                if (f.Arity == 3)
                    return true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Two steps are equivalent only if they are the same concrete type and use the same table
        /// instances. Their functors must also give the same text and their patterns must be equal.
        /// </summary>
        internal virtual bool IsEquivalent(TableOp op)
        {
            if (op.GetType() != GetType())
                return false;

            if (!object.ReferenceEquals(op.m_t1, m_t1))
                return false;
            if (!object.ReferenceEquals(op.m_t2, m_t2))
                return false;
            if (!object.ReferenceEquals(op.m_result, m_result))
                return false;

            // Special case for copy steps. If the other step's source functor covers this one's
            // and it copies its input unchanged, the two count as equivalent whatever the
            // remaining fields hold.
            if (op.GetType() == typeof(Rdf.TableOpCopy) && Subsumes(op.m_f1, m_f1))
            {
                //result may be different copy operation
                if ((op.m_f1 != null ? op.m_f1.ToString() : "") == (op.m_fresult != null ? op.m_fresult.ToString() : "")) 
                    return true;
            }
            if ((op.m_f1 != null ? op.m_f1.ToString() : "") != (m_f1 != null ? m_f1.ToString() : ""))
                return false;
            if ((op.m_f2 != null ? op.m_f2.ToString() : "") != (m_f2 != null ? m_f2.ToString() : ""))
                return false;
            if ((op.m_fresult != null ? op.m_fresult.ToString() : "") != (m_fresult != null ? m_fresult.ToString() : ""))
                return false;
            if (!ComparePattern(op.m_pat1, m_pat1))
                return false;
            if (!ComparePattern(op.m_pat2, m_pat2))
                return false;
            if (!ComparePattern(op.m_proj, m_proj))
                return false;
            return true;
        }
        
        /// <summary>
        /// f1 covers f2 when name and arity agree and each constant in f1 equals f2 at the same
        /// position. t(?a, b) covers t(c, b) but not t(c, d).
        /// </summary>
        private bool Subsumes(Functor f1, Functor f2)
        {
            if (f1.Name != f2.Name)
                return false;
            if (f1.Arity != f2.Arity)
                return false;
            for (int i = 0; i < f1.Arity; i++)
                if (!(f1[i] is RdfVar) && f1[i] != f2[i])
                    return false;
            return true;
        }

        /// <summary>
        /// Two null patterns are equal, a null and a non-null pattern are not, and otherwise the
        /// entries are compared in order.
        /// </summary>
        private bool ComparePattern(int[] p1, int[] p2)
        {
            if (p1 == null || p2 == null)
                return p1 == p2;
            if (p1.Length != p2.Length)
                return false;
            for (int i = 0; i < p1.Length; i++)
                if (p1[i] != p2[i])
                    return false;
            return true;
        }

        internal virtual void DirtyDataSources()
        {
        }

        /// <summary>
        /// Each pattern entry is either a source column index or -1. For -1, the step takes f[i]
        /// when it is a constant and null when it is a variable. With pat {2,-1}, f(?x, k) and row
        /// {a,b,c}, the result is {c,k}. With bUseRdfNull, nulls become RdfNull.
        /// </summary>
        protected TableRow Project(TableRow row, int[] pat, Functor f, bool bUseRdfNull)
        {
            TableRow n = new TableRow(pat.Length);
            for (int i = 0; i < pat.Length; i++)
            {
                if (pat[i] == -1)
                {
                    n[i] = (f[i] is RdfVar ? null : f[i]);
                }
                else
                {
                    n[i] = row[pat[i]];
                }
                if (bUseRdfNull)
                {
                    if (n[i] == null)
                        n[i] = new RdfNull();
                }
            }
            return n;
        }

        /// <summary>
        /// The two rows are treated as one concatenated row. With a three-cell row1, entry 4 reads
        /// row2[1].
        /// </summary>
        protected TableRow Project(TableRow row1, TableRow row2, int[] pat, Functor f, bool bUseRdfNull)
        {
            TableRow n = new TableRow(pat.Length);
            for (int i = 0; i < pat.Length; i++)
            {
                if (pat[i] == -1)
                {
                    n[i] = (f[i] is RdfVar ? null : f[i]);
                }
                else if (pat[i] < row1.Count)
                {
                    n[i] = row1[pat[i]];
                }
                else
                {
                    n[i] = row2[pat[i] - row1.Count];
                }
                if (bUseRdfNull)
                {
                    if (n[i] == null)
                        n[i] = new RdfNull();
                }
            }
            return n;
        }

        /// <summary>
        /// Starts every column as -1, meaning a constant or null taken from the functor, until Map
        /// fills in column sources.
        /// </summary>
        protected int[] GetPattern(int nCount)
        {
            int[] pat = new int[nCount];
            //Initialize pattern as an instruction to populate columns with constants 
            for (int i = 0; i < nCount; i++)
            {
                pat[i] = -1;
            }
            return pat;
        }

        /// <summary>
        /// Each fTo position whose value also appears in fFrom gets that fFrom index plus nOffset.
        /// If a value repeats in fFrom, its last position wins. With fFrom (?a,?b), fTo (?b,k,?a)
        /// and offset 3, a fresh pattern becomes {4,-1,3}.
        /// </summary>
        protected void Map(Functor fFrom, Functor fTo, int[] pat, int nOffset)
        {
            Dictionary<RdfValue, int> names = new Dictionary<RdfValue, int>();
            for (int i = 0; i < fFrom.Arity; i++)
            {
                names[fFrom[i]] = i;
            }
            for (int i = 0; i < fTo.Arity; i++)
            {
                if (names.ContainsKey(fTo[i]))
                {
                    pat[i] = names[fTo[i]] + nOffset;
                }
            }
        }

        /// <summary>
        /// Uses f2 when table 2 is the data source and f1 otherwise. Constant positions are always
        /// required. A variable is required when the result uses it, or, for f2, when f1 also binds
        /// it so the two can be joined.
        /// </summary>
        internal ColumnSelector GetRequiredColumns()
        {
            ColumnSelector result = 0;
            if (m_t2IsDataSource)
            {
                for (int i = 0; i < m_f2.Arity; i++)
                {
                    if (!(m_f2[i] is RdfVar))
                    {
                        result |= GetColumnSelector(m_f2.Arity, i);
                    }
                    else
                    {
                        bool bExtern = false;
                        //See if the variable is available in the output of the operation
                        for (int j = 0; j < m_fresult.Arity; j++)
                        {
                            if (m_fresult[j] == m_f2[i])
                            {
                                bExtern = true;
                                break;
                            }
                        }
                        //See if the variable is available from the base relation
                        if (!bExtern)
                        {
                            for (int j = 0; j < m_f1.Arity; j++)
                            {
                                if (m_f1[j] == m_f2[i])
                                {
                                    bExtern = true;
                                    break;
                                }
                            }
                        }
                        //If its either, we're including it
                        if (bExtern)
                        {
                            result |= GetColumnSelector(m_f2.Arity, i);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_f1.Arity; i++)
                {
                    if (!(m_f1[i] is RdfVar))
                    {
                        result |= GetColumnSelector(m_f1.Arity, i);
                    }
                    else
                    {
                        bool bExtern = false;
                        //See if the variable is available in the output of the operation
                        for (int j = 0; j < m_fresult.Arity; j++)
                        {
                            if (m_fresult[j] == m_f1[i])
                            {
                                bExtern = true;
                                break;
                            }
                        }
                        if (bExtern)
                        {
                            result |= GetColumnSelector(m_f1.Arity, i);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// For arity 3, positions 0, 1 and 2 map to S, P and O. For other arities, 0 to 3 map to C,
        /// S, P and O, and any index of 3 or more gives O.
        /// </summary>
        internal ColumnSelector GetColumnSelector(int arity, int ndx)
        {
            switch (ndx)
            {
                case 0:
                    return (arity == 3 ? ColumnSelector.S : ColumnSelector.C);
                case 1:
                    return (arity == 3 ? ColumnSelector.P : ColumnSelector.S);
                case 2:
                    return (arity == 3 ? ColumnSelector.O : ColumnSelector.P);
                default:
                    return ColumnSelector.O;
            }
        }

        /// <summary>
        /// Builds a DataSource and context for every description in the query. usesBulk becomes
        /// true if any source uses bulk matches. A later description naming the same source
        /// overwrites its context entry.
        /// </summary>
        internal void GetDataSources(CompiledClientQuery ec, out bool usesBulk)
        {
            usesBulk = false;

            if (!m_f1.Name.StartsWith("statement_") && !m_f2.Name.StartsWith("statement_"))
            {
                m_datasources = null;
            }

            m_datasources = new List<DataSource>();
            m_datasourceContext = new Dictionary<DataSource, RdfUri>();
            
            for (int i = 0; i < ec.Query.DataSources.Count; i++)
            {
                DataSourceDescription ds = ec.Query.DataSources[i];

                DataSource src = ec.GetDataSource(ds.Functor.Name);
                // An empty context is stored as null, meaning the source is not bound to one
                // graph.
                RdfUri context = (string.IsNullOrEmpty((string)ds.Context) ? null : ds.Context);
                //translate context here
                if (context != null && ec.Resolver != null && src.GetResolver() != null)
                {
                    m_datasourceContext[src] = (RdfUri)src.GetResolver().GetHandle(context);
                }
                else
                {
                    m_datasourceContext[src] = context;
                }
                
                m_datasources.Add(src);
                if (src.UseBulkMatches)
                    usesBulk = true;
            }
        }
    }
}
