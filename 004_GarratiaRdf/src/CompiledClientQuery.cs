using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
    public class CompiledClientQuery
    {
        private ClientModel m_Model;
        private AbstractQuery m_Query;

        // Tables organized by execution layers. Each layer
        // can be executed independently of the others.
        // List<IntermediateTable> - tables in a single layer
        // List<List<IntermediateTable>> - all layers of execution
        private List<List<IntermediateTable>> m_ExecutionLayers;

        // The final table that is output to the user
        private Table m_resultTable;
        private IntermediateTable m_unorderedResultTable;

        /// <summary>
        /// Flag specifying if the query results have been modified
        /// by user (through Add and Remove methods) since last Execute
        /// </summary>
        public bool HasChanges { get; set; }
        /// <summary>
        /// Flag specifying if the query results are actually obtained from 
        /// serialized query
        /// </summary>
        public bool IsFromCache { get; set; }

        /// <summary>
        /// Flag specifying whether the limit may be applied incrementally
        /// even when the query has an order
        /// </summary>
        public bool CanApplyUnsafeLimit { get; set; }

        private Dictionary<TableOp, DebugOperationInfo> _debugInfo;
        private DateTime _queryStartTime;
        /// <summary>
        /// Gets the query start timestamp
        /// </summary>
        internal DateTime QueryStartTime { get { return _queryStartTime; } }
        
        /// <summary>
        /// Gets or sets the maximum query execution time
        /// </summary>
        public TimeSpan QueryTimeout { get; set; }


        private bool _abort;

        /// <summary>
        /// Occurs before query operation has been made
        /// </summary>
        public event EventHandler<BeforeOperationEventArgs> BeforeOperation;

        /// <summary>
        /// Gets a value indicating whether this query should enable row dependency index
        /// </summary>
        internal bool DependencyIndexEnabled { get { return m_DependencyIndexEnabled; } }

        /// <summary>
        /// Flag specifying if the query has had any cycles
        /// </summary>
        public bool HasCycles { get { return m_hasCycles; } }


        private List<IntermediateTable> m_tables = new List<IntermediateTable>();

        private TableRowDependencyIndex m_DependencyIndex = new TableRowDependencyIndex();
        private bool m_DependencyIndexEnabled = true;
        private bool m_hasCycles;


        private Dictionary<RdfUri, Table> m_resultsets = new Dictionary<RdfUri, Table>();
        private List<CompiledSubQuery> m_subQueries = new List<CompiledSubQuery>();

        public List<CompiledSubQuery> SubQueries { get { return m_subQueries; } }
        public Dictionary<RdfUri, Table> Resultsets { get { return m_resultsets; } }

        /// <summary>
        /// Gets a value indicating whether the limit can be applied incrementally
        /// </summary>
        internal bool CanApplyLimitIncrementally
        {
            get
            {
                if (CanApplyUnsafeLimit)
                    return !m_DependencyIndexEnabled;
                return !m_DependencyIndexEnabled && m_Query.Order.Count == 0;
            }
        }

        /// <summary>
        /// will be retrieved and cleared by the client on the next operation.
        /// </summary>
        public List<CompiledQueryMessage> Messages = new List<CompiledQueryMessage>();

        /// <summary>
        /// Gets a value indicating estimated complexity of this query execution. 
        /// This metric is an indication of the expected workload of query execution in cpu cycles - i.e. if this value is twice larger, the query is expected to spend twice as much time executing.
        /// The value is not absolute and depends on the number of queries executing at the same time and hardware resources etc., and no actual conversion is provided. 
        /// The usable pattern is to compare this indication metric to some user defined value and bail the query execution if it exceeds user allowance. 
        /// </summary>
        /// <remarks>This value does not incorporate the indirect costs incurred by using query results - such as generating rdf using returned results or further processing of query results.</remarks>
        private long _queryComplexity;
        /// <summary>
        /// Gets or sets the maximum allowed query complexity
        /// </summary>
        private long _maxQueryComplexity;

        private IntermediateTable _runningTable;

        /// <summary>
        /// Internal for debugging purpose only
        /// </summary>
        public SimpleCache<object> Cache = new SimpleCache<object>();

        private RdfHandleResolver m_resolver;
        internal RdfHandleResolver Resolver { get { return m_resolver; } }

        internal void SetResolver()
        {
            m_resolver = null;
            bool first = true;
            int hashSize = 0;
            foreach (DataSourceDescription ds in m_Query.DataSources)
            {
                DataSource dataSource = GetDataSource((RdfUri)ds.Functor.Name);

                if (dataSource == null)
                {
                    m_resolver = null;
                    first = false;
                    continue;
                }

                RdfHandleResolver res = dataSource.GetResolver();
                if (first)
                {
                    m_resolver = res;
                    first = false;
                    if (res != null)
                        hashSize = res.HashSize;
                }
                else if (m_resolver != res)
                {
                    if (res == null || res.HashSize != hashSize || hashSize != 16)
                    {
                        m_resolver = null;
                        break;
                    }
                }
            }

            // If all datasources are using the aggregating handle resolver make this real for the purpose of subsequent query ops.
            if (m_resolver != null && m_resolver.GetAggregator() != null)
                m_resolver = m_resolver.GetAggregator();

        }

        public CompiledClientQuery(ClientModel model, AbstractQuery query)
        {
            m_Model = model;
            m_Query = query;

            QueryTimeout = new TimeSpan(0, 0, 30);
            SetResolver();

            // Defautl aborter tells an execution plan if user asked to stop
            if (this.IsAborted == null)
                this.IsAborted = delegate() { return _abort; };
        }


        public ClientModel Model
        {
            get { return m_Model; }
        }

        public AbstractQuery Query
        {
            get { return m_Query; }
        }


        /// <summary>
        /// Callback to test if a user has asked to stop query execution.
        /// </summary>
        public IsAborted IsAborted { get; set; }

        /// <summary>
        /// Signals that execution plan must be gracefully stopped
        /// </summary>
        public void Abort()
        {
            lock (_lock)
            {
                _abort = true;
            }
            IntermediateTable runningTable = _runningTable;
            if (runningTable != null)
            {
                runningTable.Abort();
            }
        }

        /// <summary>
        /// Gets or sets the maximum allowed query complexity
        /// </summary>
        public long MaxQueryComplexity
        {
            get { return _maxQueryComplexity; }
            set { _maxQueryComplexity = value; }
        }
        /// <summary>
        /// Gets or sets the value indicating current status of query complexity
        /// </summary>
        public long ActualQueryComplexity
        {
            get { return _queryComplexity; }
            set
            {
                _queryComplexity = value;
                if (IsAborted())
                {
                    // Could drop this but this safety measure is likely cheaper than allowing query execution to continue.
                    throw new CompiledQueryException("Query aborted");
                }
                if (_maxQueryComplexity > 0 && _queryComplexity > _maxQueryComplexity)
                {
                    throw new CompiledQueryException("Max query complexity exceeded");
                }
            }
        }

        public TableRowDependencyIndex DependencyIndex
        {
            get { return m_DependencyIndex; }
        }

        public void AddTable(IntermediateTable table)
        {
            m_tables.Add(table);
        }

        public void SaveToPlan(CompiledClientQueryPlan plan)
        {
            plan.RequiresDependencyIndex = m_DependencyIndexEnabled;
            plan.HasCycles = m_hasCycles;

            Dictionary<Table, int> ids = new Dictionary<Table, int>();
            for (int i = 0; i < m_tables.Count; i++)
            {
                ids[m_tables[i]] = i;
            }
            for (int i = 0; i < m_ExecutionLayers.Count; i++)
            {
                List<int> layer = new List<int>();
                for (int j = 0; j < m_ExecutionLayers[i].Count; j++)
                {
                    layer.Add(ids[m_ExecutionLayers[i][j]]);
                }
                plan.ExecutionLayers.Add(layer);
            }
        }

        public void LoadFromPlan(CompiledClientQueryPlan plan)
        {
            m_DependencyIndexEnabled = plan.RequiresDependencyIndex;
            m_hasCycles = plan.HasCycles;

            m_ExecutionLayers = new List<List<IntermediateTable>>();
            for (int i = 0; i < plan.ExecutionLayers.Count; i++)
            {
                List<IntermediateTable> layer = new List<IntermediateTable>();
                for (int j = 0; j < plan.ExecutionLayers[i].Count; j++)
                {
                    layer.Add(m_tables[plan.ExecutionLayers[i][j]]);
                }
                m_ExecutionLayers.Add(layer);
            }

        }

        public Table Results
        {
            get
            {
                if (m_resultTable == null)
                {
                    IntermediateTable tbl = GetResultTable();
                    if (tbl != null && m_Query.Limit != -1 || m_Query.Offset != 0 || m_Query.Order.Count > 0)
                        return new ResultTable(tbl, m_Query.Limit, m_Query.Offset, m_Query.Order, m_Query.HiddenColumns);
                    m_resultTable = tbl;
                }
                return m_resultTable;
            }
        }

        private IntermediateTable GetResultTable()
        {
            if (m_unorderedResultTable == null)
            {
                string resultRuleSignature = m_Query.GetRule(m_Query.ResultRuleIndex).Head.Signature;
                for (int i = 0; i < m_tables.Count; i++)
                {
                    if (GetUnadornedSignature(m_tables[i].Functor) == resultRuleSignature)
                    {
                        m_unorderedResultTable = m_tables[i];
                        break;
                    }
                }
            }
            return m_unorderedResultTable;
        }

        /// <summary>
        /// Adds materialization of the results (unbound handles to bound values)
        /// </summary>
        internal void AddResolvedResultTable()
        {
            Functor unadornedResultFunctor = m_Query.GetRule(m_Query.ResultRuleIndex).Head;
            Functor resultFunctor = new Functor(unadornedResultFunctor.Name + "_values", unadornedResultFunctor.Arity);
            for (int i = 0; i < unadornedResultFunctor.Arity; i++)
                resultFunctor[i] = unadornedResultFunctor[i];
            IntermediateTable srcTable = GetResultTable();
            IntermediateTable dstTable = new IntermediateTable(resultFunctor, true, this);
            AddTable(dstTable);

            dstTable.AddOp(new TableOpFromHandle(srcTable, dstTable, resultFunctor));
            m_ExecutionLayers.Add(new List<IntermediateTable>(new [] {dstTable}));
            m_unorderedResultTable = dstTable;
        }


        internal void OptimizeExecutionOrder(bool requiresDependencyGraph)
        {
            LayeredGraph graph = new LayeredGraph();

            Set<IntermediateTable> tablesFeedingResult = new Set<IntermediateTable>();

            for (int i = 0; i < m_tables.Count; i++)
            {
                IntermediateTable table = m_tables[i];
                tablesFeedingResult.Add(table);

                LayeredGraph.Node targetNode = graph.GetNode(table);
                for (int j = 0; j < table.Ops.Count; j++)
                {
                    TableOp op = table.Ops[j];
                    // Skip self-refs to make those guys execute first
                    if (op is TableOpCopy && op.TableResult == op.Table1)
                        continue;
                    if (op.Table1 != null)
                        graph.AddArc(graph.GetNode(op.Table1), targetNode);
                    if (op.Table2 != null)
                        graph.AddArc(graph.GetNode(op.Table2), targetNode);
                }
            }

            List<List<LayeredGraph.Node>> order = graph.Order();

            m_ExecutionLayers = new List<List<IntermediateTable>>();

            for (int i = 0; i < order.Count; i++)
            {
                List<IntermediateTable> layer = new List<IntermediateTable>();
                List<LayeredGraph.Node> origLayer = order[(order.Count - 1) - i];
                for (int j = 0; j < origLayer.Count; j++)
                {
                    if (tablesFeedingResult.Contains((IntermediateTable)origLayer[(origLayer.Count - 1) - j].Obj))
                        layer.Add((IntermediateTable)origLayer[(origLayer.Count - 1) - j].Obj);
                }
                m_ExecutionLayers.Add(layer);
            }

            m_hasCycles = graph.HasCycles();

            if (!m_hasCycles || IsMonotonic())
                if (!requiresDependencyGraph)
                    m_DependencyIndexEnabled = false;
        }



        private bool IsMonotonic()
        {
            for (int i = 0; i < m_tables.Count; i++)
            {
                for (int j = 0; j < m_tables[i].Ops.Count; j++)
                {
                    TableOp op = m_tables[i].Ops[j];
                    if (op is TableOpFunction)
                    {
                        TableOpFunction op1 = (TableOpFunction)op;
                        if (op1.Function.IsAggregate)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private string GetUnadornedSignature(Functor f)
        {
            Match m = Regex.Match(f.Name, @"(.*)_[bf]*$", _RegexOptionsCompiled);
            if (!m.Success)
                return f.Name;
            return m.Groups[1].Value + "/" + f.Arity;
        }

        internal void AddRowDependency(TableRow r, TableRow r1, TableRow r2, object metadata)
        {
            if (m_DependencyIndexEnabled)
            {
                m_DependencyIndex.Add(r, r1, r2, metadata);
            }
        }

        internal void OnRowDelete(TableRow r)
        {
            m_DependencyIndex.OnDelete(r);
        }

        /// <summary>
        /// Call before an ablolute recompute
        /// </summary>
        public void DirtyDataSources()
        {
            for (int i = 0; i < m_tables.Count; i++)
            {
                m_tables[i].DirtyDataSources();
            }
        }

        public bool Execute()
        {
            return Execute(new CompileQueryContext());
        }

        internal bool Execute(CompileQueryContext ctx)
        {
            var resolveProfile = new ProfileTimer();
            if (this.BeforeOperation != null)
                GetDebugInfo();

            _queryStartTime = DateTime.Now;
            _abort = false;
            ExecuteSubQueries(ctx);

            m_DependencyIndex.ResultTable = Results;
            DirtyDataSources();

            bool hasChanged = false;
            bool retry = false;

            int startLayer = 0;
            bool firstTime = true;
            while (firstTime || retry)
            {
                firstTime = false;
                retry = false;

                for (int l = startLayer; l < m_ExecutionLayers.Count; l++)
                {
                    List<IntermediateTable> layer = m_ExecutionLayers[l];

                    for (int t = 0; t < layer.Count; t++)
                    {
                        _runningTable = layer[t];
                        try
                        {
                            firstTime |= layer[t].Execute(this);
                        }
                        finally
                        {
                            _runningTable = null;
                        }
                    }
                }
                hasChanged |= firstTime;

                // Optimize for the case when limit is small by iterating
                // query updates incrementally, until the limit is reached
                if (Query.Limit != -1)
                {
                    if (Results.RowCount >= Query.Limit)
                        break;

                    startLayer = 0;

                    // Find a table that has reached the limit
                    for (int i = m_ExecutionLayers.Count - 1; i >= startLayer && !retry; i--)
                    {
                        List<IntermediateTable> layer = m_ExecutionLayers[i];
                        for (int j = 0; j < layer.Count; j++)
                        {
                            if (layer[j].LimitReached)
                            {
                                // Since we only know the limit on the result table,
                                // must execute the entire query 
                                startLayer = i; 

                                retry = true;
                                break;
                            }
                        }
                    }
                }

                // If the query has no cycles, no need to do circirt refresh
                if (!m_hasCycles && Query.Limit == -1)
                    break;
            }
            if (Query.Limit != -1)
                EmitTotalNumberOfResultsMessage();

            // Notify the consumers of additional query output metadata
            Messages.Add(new CompiledQueryMessage{ Uri = (RdfUri)("http://www.garratia.com/rdfserver#" + "actualQueryComplexity"), Value = (RdfLiteral)ActualQueryComplexity});
            if (m_Query.UpdateAction == AbstractQuery.UpdateType.Insert)
            {
                if (m_Model.DataSources.ContainsKey((RdfUri)m_Query.UpdateTarget))
                {
                    if (Results.ColumnCount == 3)
                        m_Model.DataSources[(RdfUri)m_Query.UpdateTarget].Add(((GraphDataSource)Results).GetStatements());
                    else
                        m_Model.DataSources[(RdfUri)m_Query.UpdateTarget].Add(((MultiGraphDataSource)Results).GetStatements());
                }
            }
            if (m_Query.UpdateAction == AbstractQuery.UpdateType.Delete)
            {
                if (m_Model.DataSources.ContainsKey((RdfUri)m_Query.UpdateTarget))
                {
                    if (Results.ColumnCount == 3)
                        m_Model.DataSources[(RdfUri)m_Query.UpdateTarget].Remove(((GraphDataSource)Results).GetStatements());
                    else
                        m_Model.DataSources[(RdfUri)m_Query.UpdateTarget].Remove(((MultiGraphDataSource)Results).GetStatements());
                }   
            }
            

            FreeExecutionResources();

            this.Model.LastQueryProfile.ExecutionTime = resolveProfile.Value.Ticks;

            return hasChanged;
        }

        private void EmitTotalNumberOfResultsMessage()
        {
            // Find a table that has reached the limit
            for (int i = 0; i < m_ExecutionLayers.Count; i++)
            {
                List<IntermediateTable> layer = m_ExecutionLayers[i];
                for (int j = 0; j < layer.Count; j++)
                {
                    for (int k = 0; k < layer[j].Ops.Count; k++)
                    {
                        if (layer[j].Ops[k].LimitReached)
                        {
                            TableOp op = layer[j].Ops[k];
                            // find the root table of the limit, by searching back
                            IntermediateTable tbl = op.Table1;
                            string rootUri = tbl.Functor.Name;
                            string bindingPattern = "";
                            int underscoreIndex = rootUri.LastIndexOf('_');
                            if (underscoreIndex != -1)
                            {
                                bindingPattern = rootUri.Substring(underscoreIndex + 1);
                                rootUri = rootUri.Substring(0, underscoreIndex);
                            }

                            string constraintPattern = "";
                            if (op.ValueConstraints != null)
                            {
                                constraintPattern = ValueConstraintHelper.GetNormalizedConstraintLists(op.ValueConstraints, op.Table1.Functor).ToString();
                            }

                            string subQueryKey = op.Table1Functor.ToString().Replace(op.Table1.Functor.Name, rootUri) + "_" + bindingPattern + "_" + constraintPattern;
                            double subQueryCardEst = m_Query.CompilationInfo.GetCardEstimate(subQueryKey);
                            if (subQueryCardEst > 0)
                            {
                                try
                                {
                                    Messages.Add(new CompiledQueryMessage { Uri = (RdfUri)("http://www.garratia.com/rdfserver#" + "estimatedResultCount"), Value = (RdfLiteral)(double)(subQueryCardEst * Results.RowCount / op.LimitCount)});
                                    Messages.Add(new CompiledQueryMessage { Uri = (RdfUri)("http://www.garratia.com/rdfserver#" + "resultCount"), Value = (RdfLiteral)Results.RowCount });
                                }
                                catch (Exception)
                                {

                                }
                            }
                            return;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Should unload all overhead resources used during a query executed. 
        /// </summary>
        private void FreeExecutionResources()
        {
            for (int i = 0; i < m_ExecutionLayers.Count; i++)
            {
                List<IntermediateTable> layer = m_ExecutionLayers[i];
                for (int j = 0; j < layer.Count; j++)
                {
                    for (int k = 0; k < layer[j].Ops.Count; k++)
                    {
                        layer[j].Ops[k].FreeResources();
                    }
                }
            }
        }
        private object _lock = new object();
        internal void OnBeforeOperation(TableOp op)
        {
            if ((DateTime.Now - _queryStartTime) > QueryTimeout)
            {
                throw new CompiledQueryException("Query timeout exceeded");

            }

            if (this.BeforeOperation != null)
            {
                if (_debugInfo.ContainsKey(op))
                    this.BeforeOperation(this, new BeforeOperationEventArgs(_debugInfo[op]));
            }

            lock (_lock)
            {
                if (_abort)
                {
                    throw new CompiledQueryException("Query aborted");
                }

            }

        }

        /// <summary>
        /// Client model graph names can refer to other datasources from prior subqueries. 
        /// The default execution plan implementation mixes in those CDNA objects into the model so that they can be available to the query engine.
        /// This is undesireable for a client that requires multithreaded execution because adding those objects will not be thread safe. 
        /// </summary>
        public DataSource GetDataSource(RdfUri graph)
        {
            if (this.Model.DataSources.ContainsKey(graph))
                return this.Model.DataSources[graph];

            if (_subqueryGraphs.ContainsKey(graph))
                return _subqueryGraphs[graph];

            if (this.Resultsets.ContainsKey(graph))
            {

                int stmtSize = this.Resultsets[graph].ColumnCount;
                DataSource ds = null;
                switch (stmtSize)
                {
                    default:
                        ds = new HashDataSource(stmtSize);
                        break;
                }
                foreach (TableRow row in this.Resultsets[graph].GetRows())
                {
                    ds.Add(new Statement(row));
                }
                if (ds != null)
                    _subqueryGraphs[graph] = ds;
                return ds;
            }

            return null;

        }

        private void ExecuteSubQueries(CompileQueryContext ctx)
        {
            foreach (CompiledSubQuery sq in m_subQueries)
            {
                if (!ctx.SubQueryResults.ContainsKey(sq.Uri))
                {
                    foreach (RdfUri u in ctx.SubQueryResults.Keys)
                    {
                        sq.SubQuery.Resultsets[u] = ctx.SubQueryResults[u];
                    }
                    foreach (RdfUri u in this.Resultsets.Keys)
                    {
                        sq.SubQuery.Resultsets[u] = this.Resultsets[u];
                    }
                    sq.SubQuery.QueryTimeout = this.QueryTimeout;
                    sq.SubQuery.Execute(ctx);
                    ctx.SubQueryResults[sq.Uri] = sq.SubQuery.Results;
                }
                m_resultsets[sq.Uri] = ctx.SubQueryResults[sq.Uri];
            }
        }

        private Dictionary<RdfUri, DataSource> _subqueryGraphs = new Dictionary<RdfUri, DataSource>();
        public List<DebugOperationInfo> GetDebugInfo()
        {
            if (_debugInfo == null)
            {
                _debugInfo = new Dictionary<TableOp, DebugOperationInfo>();
                for (int i = 0; i < m_ExecutionLayers.Count; i++)
                {
                    for (int j = 0; j < m_ExecutionLayers[i].Count; j++)
                    {
                        IntermediateTable table = m_ExecutionLayers[i][j];
                        for (int k = 0; k < table.Ops.Count; k++)
                        {
                            _debugInfo.Add(table.Ops[k], new DebugOperationInfo(table.Ops[k], i));
                        }
                    }
                }
            }

            return new List<DebugOperationInfo>(_debugInfo.Values);
        }


        private static RegexOptions _RegexOptionsCompiled = RegexOptions.Compiled;
    }
}
