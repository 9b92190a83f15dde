using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics.Contracts;
	
namespace Garratia.Rdf
{
    /// <summary>
    /// Copy tuples from one IntermediateTable to another, filtered by a pattern.
    /// </summary>
    internal class TableOpCopy : TableOp
    {

        private delegate IEnumerable<Statement> GetStatementsDelegate(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj, QueryContext parameters);
        private bool m_queriedDataSources = false;


        internal TableOpCopy(IntermediateTable src, IntermediateTable dst, Functor f1, Functor fresult, ValueConstraintLists vcs)
        {
            m_vcs = vcs;
            m_t1 = src;
            m_f1 = f1;
            m_fresult = fresult;
            m_result = dst;
            m_t1IsDataSource = m_f1.Name.StartsWith("statement_");
            m_proj = GetPattern(m_result.ColumnCount);
            Map(m_f1, m_fresult, m_proj, 0);
        }

        internal override void DirtyDataSources()
        {
            m_queriedDataSources = false;
        }

        IEnumerable<TableRow> GetMatches(CompiledClientQuery ec)
        {
            // Transfer the matching rows from m_t1 to m_result.
            if (m_t1 != m_result || m_f1.ToString() != m_fresult.ToString())
            {
                IEnumerable<TableRow> rows = m_t1.GetTimestampRangeFrom(m_TimeStamp1);
                m_TimeStamp1 = m_t1.Timestamp;
                // We need to detect links that come back around to the same copy op. Easiest way
                // to do this is to buffer the set of rows that we are about to pass through
                // the same copy operation, in the case of a link back to itself.
                if (m_t1 == m_result || ec.HasCycles)
                {
                    rows = new List<TableRow>(rows);
                }
                int ii = 0;
                foreach (TableRow t in rows)
                {
                    ii++;
                    if (Matches(t, m_f1))
                    {
                        // Do a projection of the input table against the result.
                        ec.HasChanges |= m_result.AddRow(Project(t, m_proj, m_fresult, true), t, null, m_f1.Metadata);
                    }
                }
            }


            if (m_t1IsDataSource && !m_queriedDataSources)
            {
                // We need to trap when data sources are queried over subqueries and client side code.
                if (m_datasources == null)
                    GetDataSources(ec, out m_usesBulk);
                ValueConstraints vc = null;
                if (m_vcs != null)
                {
                    vc = new ValueConstraints(m_f1, m_vcs, null, null);
                }

                var operations = new IAsyncResult[m_datasources.Count];
                var getStatements = new GetStatementsDelegate[m_datasources.Count];
                var contexts = new RdfUri[m_datasources.Count];

                var parameters = new QueryContext(ec, vc, 0, 0, (ec.Resolver != null));
                parameters.RequiredColumns = GetRequiredColumns();
                // Apply default timeout.
                parameters.Timeout = ec.QueryTimeout - (DateTime.Now - ec.QueryStartTime);
                for (var dsIndex = 0; dsIndex < m_datasources.Count; dsIndex++)
                {
                    DataSource ds = m_datasources[dsIndex];
                    // Get the memoized data source context (constraints limiting
                    // the data returned from the data source).
                    RdfUri primarypatternvalue = m_datasourceContext[ds];
                    if (DataSourceMatches(primarypatternvalue, m_f1))
                    {
                        contexts[dsIndex] = primarypatternvalue;
                        // Generate a pattern for the data source from the fact.
                        Statement dsStatement = new Statement();
                        if (m_f1.Arity == 4)
                            dsStatement[Statement.m_ixContext] = null;
                        else
                            // Default graph "http://www.garratia.com/rdfserver#null".
                            dsStatement[Statement.m_ixContext] = (ec.Resolver != null) ? ec.Resolver.GetHandle((RdfUri)"http://www.garratia.com/rdfserver#null") : (RdfUri)"http://www.garratia.com/rdfserver#null";
                        for (int ix = 0; ix < m_f1.Arity; ix++)
                        {
                            if (!(m_f1[ix] is RdfVar))
                                dsStatement[ix + (m_f1.Arity == 3 ? 1 : 0)] = m_f1[ix];
                        }
                        if (primarypatternvalue != null)
                        {
                            // We must match on context, or ignore it completely, not ignore it in the subject,
                            // predicate or object.
                            if (dsStatement.Context != null && dsStatement.Context != primarypatternvalue) continue;
                            dsStatement.Context = null;
                        }
                        try
                        {
                            getStatements[dsIndex] = ds.GetStatements;
                            operations[dsIndex] = getStatements[dsIndex].BeginInvoke(dsStatement.Context, dsStatement.Subject, dsStatement.Predicate, dsStatement.Object, parameters, null, null);
                        }
                        catch (InvalidCastException)
                        { }
                    }
                }

                for (var dsIndex = 0; dsIndex < m_datasources.Count; dsIndex++)
                {
                    if (operations[dsIndex] == null) continue;
                    RdfUri contextConstraint = contexts[dsIndex];
                    IEnumerable<Statement> results = getStatements[dsIndex].EndInvoke(operations[dsIndex]);

                    foreach (Statement result in results)
                    {
                        TableRow realResult = (m_f1.Arity == 3) ? result.SubRow(1) : result;
                        // If the data source pattern ws constrained to a specific context, add it back in.
                        if (contextConstraint != null && realResult.Count == 4)
                            realResult = new Statement(contextConstraint, (RdfUri)realResult[1], (RdfUri)realResult[2], realResult[3]);
                        ec.HasChanges |= m_result.AddRow(Project(realResult, m_proj, m_fresult, true), result, null, m_f1.Metadata);
                        yield return realResult;
                    }
                }
                m_queriedDataSources = true;
            }
        }

        internal override bool Execute(CompiledClientQuery ec)
        {
            // There are only two kinds of copy functors -- pass through filtering
            // and data source queries. In the case of data source queries, we pass
            // the filter (or a subset of it) on to the data source to avoid fetching
            // lots of stuff from data sources that we're just going to throw away 
            // anyway. In both cases, we also retain the entire filter, so that we
            // can be sure that we're fetching what we want. Also, data source
            // queries don't have timestamps, so we only query the data sources
            // once.
            m_CompiledQuery = ec;
            ec.HasChanges = false;
            LimitReached = false;
            ExecutionCount++;
            DateTime startTime = DateTime.Now;

            if (m_t1IsDataSource)
            {
                // Don't do (unnecessary) data source queries, particularly over loopback sparql.
                // This situation arises through optimized rules, where immediate materialization
                // inserts a statement with a duplicate pattern into a data source table, and a 
                // subsequent rule magnifies this into exponential data source queries.
                if (!(m_fresult.Name.StartsWith("statement_")) && m_t1.IsPatternCopied(m_f1, m_vcs))
                    m_t1IsDataSource = false;
            }

            if (_resultEnum == null)
            {
                _resultEnum = GetMatches(ec).GetEnumerator();
            }
            m_limitCount = 0;

            while (_resultEnum.MoveNext())
            {
                if (ec.Query.Limit > 0 && ec.CanApplyLimitIncrementally)
                {
                    if ((m_limitCount += 1) >= ec.Query.Limit)
                    {
                        // We got all the rows we need.
                        LimitReached = true;
                        break;
                    }
                }
            }
            if (!LimitReached)
            {
                _resultEnum = null;
            }

            ExecutionTime += DateTime.Now - startTime;
            return ec.HasChanges;
        }
    }
}
