/*
 * Joins two intermediate tables into a result table step by step, and pulls statements from data
 * sources when a side stands for raw statements. Execute drives an enumerator built from
 * GetMatches, which runs Join in both directions. Each Join reads only the driving side's rows
 * newer than its stored timestamp and looks up partner rows in the other table. When that other
 * side is a data source, statements are also fetched per row or, for bulk-capable sources, in one
 * batch after the loop. Matches go into m_result through AddRow, and the enumerator is kept across
 * Execute calls when the query limit stops it early.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using Wintellect.PowerCollections;
using Garratia;

namespace Garratia.Rdf
{
    // --------------------------------------------------------------------------
    internal class TableOpJoin : TableOp
    {
        // --------------------------------------------------------------
        private delegate IEnumerable<Statement> BulkMatchDelegate(IEnumerable<Statement> statements, ColumnSelector colmask, QueryContext parameters);

        // --------------------------------------------------------------
        internal TableOpJoin(IntermediateTable src1, IntermediateTable src2, IntermediateTable dst, Functor f1, Functor f2, Functor fresult, ValueConstraintLists vcs)
        {
            m_vcs = vcs;
            m_t1 = src1;
            m_t2 = src2;
            m_result = dst;
            m_f1 = f1;
            m_f2 = f2;
            m_fresult = fresult;
            // A side counts as a data source when its functor name starts with "statement_".
            // Execute clears these flags once the table reports the pattern as already copied.
            m_t1IsDataSource = m_f1.Name.StartsWith("statement_");
            m_t2IsDataSource = m_f2.Name.StartsWith("statement_");
            // The second Map call for m_proj is offset by m_t1.ColumnCount, and both Join
            // directions pass the t1 row before the t2 row to Project to match it. m_pat1 is sized
            // to t2 and built from f1 to f2, and m_pat2 the reverse.
            m_proj = GetPattern(m_result.ColumnCount);
            m_pat1 = GetPattern(m_t2.ColumnCount);
            m_pat2 = GetPattern(m_t1.ColumnCount);
            Map(m_f1, m_fresult, m_proj, 0);
            Map(m_f2, m_fresult, m_proj, m_t1.ColumnCount);
            Map(m_f1, m_f2, m_pat1, 0);
            Map(m_f2, m_f1, m_pat2, 0);
        }

        /// <summary>
        /// Returns true when every non-null argument is an RdfUri, so null acts as an unbound
        /// wildcard. Callers check this before casting positions 1 and 2 to RdfUri to build a
        /// Statement.
        /// </summary>
        bool CanCast(RdfValue context, RdfValue subject, RdfValue predicate)
        {
            if (context != null && !(context is RdfUri))
                return false;
            if (subject != null && !(subject is RdfUri))
                return false;
            if (predicate != null && !(predicate is RdfUri))
                return false;
            return true;
        }

        /// <summary>
        /// For example, the index pattern [0, 1, 2] becomes [1, 2, 3, 0]: subject, predicate and
        /// object are compared first, then context. The false flag keeps only one copy of a row
        /// added twice under the same key.
        /// </summary>
        OrderedMultiDictionary<Statement,TableRow> getPattern(int[] pat1)
        {
            // Turn a select pattern into a sorting pattern - if a pattern refers to 3 values (triple), add a context column also
            int[] pat;
            if (pat1.Length == 3)
            {
                pat = new int[4];
                for (int i = 0; i < 3; i++)
                    pat[i] = pat1[i] + 1;
                pat[3] = 0;
            }
            else
                pat = pat1;
            return new OrderedMultiDictionary<Statement, TableRow>(false,
                (r1, r2) => r1.CompareTo(r2, pat)
                );
        }
        
        IEnumerable<TableRow> QueryDataSources(ValueConstraints vcs, OrderedMultiDictionary<Statement,TableRow> bulkPatterns, Functor datasourceFunctor, int direction, CompiledClientQuery ec)
        {
            // bulk pattern lookup into data sources

            long mask = 0;
            // The bound-column mask comes from the first key only, because all keys share one
            // index pattern from Join. The bits are 1 context, 2 subject, 4 predicate and 8
            // object, so a key with context, subject and predicate set gives 7.
            foreach (Statement st in bulkPatterns.Keys)
            {
                mask = (st[0] != null ? 1 : 0) + (st[1] != null ? 2 : 0) + (st[2] != null ? 4 : 0) + (st[3] != null ? 8 : 0);
                break;
            }
            
            IAsyncResult[] asrs = new IAsyncResult[m_datasources.Count];
            BulkMatchDelegate[] dels = new BulkMatchDelegate[m_datasources.Count];
            RdfUri[] contexts = new RdfUri[m_datasources.Count];
            
            QueryContext pars = new QueryContext(ec, vcs, 0, 0, ec.Resolver != null);
            pars.RequiredColumns = GetRequiredColumns();
            // Each source gets whatever is left of the query timeout, measured from the query
            // start time.
            pars.Timeout = ec.QueryTimeout - (DateTime.Now - ec.QueryStartTime);
            for (int i = 0; i < m_datasources.Count; i++)
            {
                DataSource ds = m_datasources[i];
                RdfUri context = m_datasourceContext[ds];
                if (ds.UseBulkMatches && DataSourceMatches(context, datasourceFunctor))
                {
                    contexts[i] = context;
                    IEnumerable<Statement> sources = bulkPatterns.Keys;
                    // A fixed-context source with context as a bound column only gets patterns
                    // whose context is unset or equal to its own, sent with a null context.
                    // Patterns with a non-URI context, subject or predicate, or ones that throw
                    // InvalidCastException, are dropped.
                    if (context != null && (mask & 1) != 0)
                    {
                        List<Statement> filteredSources = new List<Statement>();
                        foreach (Statement pat in sources)
                        {
                            try
                            {
                                if (!CanCast(pat[0], pat[1], pat[2]))
                                    continue;
                                if (pat.Context == null || pat.Context == context)
                                    filteredSources.Add(new Statement(null, pat.Subject, pat.Predicate, pat.Object));
                            }
                            catch (InvalidCastException)
                            {
                            }
                        }
                        sources = filteredSources;
                    }
                    dels[i] = ds.BulkMatch;
                    // All matching bulk sources are started here, and the second loop collects
                    // them in index order, so they run concurrently.
                    asrs[i] = dels[i].BeginInvoke(sources, (ColumnSelector)mask, pars, null, null);
                    
                }
            }
            for (int i = 0; i < m_datasources.Count; i++)
            {
                if (dels[i] != null)
                {
                    RdfUri context = contexts[i];
                    foreach (Statement st in dels[i].EndInvoke(asrs[i]))
                    {
                        // Arity-3 functors drop the context column. A 4-column result from a
                        // fixed-context source gets that source's context put back.
                        TableRow res = datasourceFunctor.Arity == 3 ? st.SubRow(1) : st;
                        if (context != null && res.Count == 4)
                        {
                            if(!CanCast(context, res[1], res[2]))
                                continue;
                            res = new Statement(context, (RdfUri)res[1], (RdfUri)res[2], res[3]);
                        }
                        // The lookup key needs the context the pattern was stored under. That
                        // context is restored when filtering removed it, then turned into a
                        // resolver handle when a resolver exists.
                        Statement stKey = st;
                        if (context != null && (mask & 1) != 0)
                        {
                            stKey = new Statement(context, st.Subject, st.Predicate, st.Object);
                        }
                        stKey = EnsureHandlesIfNeeded(ec, stKey);
                        foreach (TableRow tr in bulkPatterns[stKey])
                        {
                            if (direction == 1)
                                ec.HasChanges |= m_result.AddRow(Project(tr, res, m_proj, m_fresult, true), tr, st, m_f1.Metadata);
                            else
                                ec.HasChanges |= m_result.AddRow(Project(res, tr, m_proj, m_fresult, true), tr, st, m_f1.Metadata);
                            // The input row is yielded, not the result row. Execute only counts
                            // these yields against the limit.
                            yield return tr;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is the per-row lookup for sources without bulk matching; the bulk overload serves
        /// the others, so each source goes through one path. With isLazy set, projected rows are
        /// yielded instead of being added to m_result.
        /// </summary>
        IEnumerable<TableRow> QueryDataSources(ValueConstraints vcs, TableRow row, Statement stSeekIn, Functor datasourceFunctor, int direction, CompiledClientQuery ec, bool isLazy)
        {
            if (!CanCast(stSeekIn[0], stSeekIn[1], stSeekIn[2]))
                yield break;

            for (int i = 0; i < m_datasources.Count; i++)
            {
                DataSource ds = m_datasources[i];
                RdfUri context = m_datasourceContext[ds];
                if (!ds.UseBulkMatches && DataSourceMatches(context, datasourceFunctor))
                {
                    Statement seek;
                    if (context != null)
                    {
                        // A fixed-context source is skipped when the seek asks for a different
                        // context or its subject or predicate is not a URI.
                        if ((stSeekIn.Context != null && stSeekIn.Context != context) ||
                            !CanCast(null, stSeekIn.Subject, stSeekIn.Predicate))
                            continue;

                        seek = new Statement(null, stSeekIn.Subject, stSeekIn.Predicate, stSeekIn.Object);
                    }
                    else
                        seek = stSeekIn;
                    QueryContext pars = new QueryContext(ec, vcs, 0, 0, ec.Resolver != null);
                    pars.RequiredColumns = GetRequiredColumns();
                    pars.Timeout = ec.QueryTimeout - (DateTime.Now - ec.QueryStartTime);
                    foreach (Statement st in ds.GetStatements(seek.Context, seek.Subject, seek.Predicate, seek.Object, pars))
                    {
                        TableRow res = datasourceFunctor.Arity == 3 ? st.SubRow(1) : st;
                        if (context != null && res.Count == 4)
                        {
                            if(!CanCast(context, res[1], res[2]))
                                continue;
                            res = new Statement(context, (RdfUri)res[1], (RdfUri)res[2], res[3]);
                        }

                        // let parent op know we have a cached result

                        if (isLazy)
                        {
                            if (direction == 1)
                                yield return Project(row, res, m_proj, m_fresult, true);
                            else
                                yield return Project(res, row, m_proj, m_fresult, true);
                        }
                        else
                        {
                            if (direction == 1)
                                ec.HasChanges |= m_result.AddRow(Project(row, res, m_proj, m_fresult, true), row, st, m_f1.Metadata);
                            else
                                ec.HasChanges |= m_result.AddRow(Project(res, row, m_proj, m_fresult, true), row, st, m_f1.Metadata);
                            yield return row;
                        }
                    }
                }
            }
        }

        

        IEnumerable<TableRow> GetMatches(CompiledClientQuery ec)
        {
            // This is read before Join(1) moves m_TimeStamp1, so it tells whether either side had
            // been read in an earlier pass.
            bool noDataInInputs = (m_TimeStamp1 == 0 && m_TimeStamp2 == 0);

            // t1 <join> t2 ;

            foreach (TableRow tr in Join(1, ec))
                yield return tr;

            // t1 <intersect t1> t2 <join> t2
            // Handles new/changed rows in t2 matching on all rows in t1, including t1's themselves. 
            // If t1 is empty there's nothing to join so don't bother doing the check, until t1 indexed
            if (!noDataInInputs || m_t1IsDataSource)
            {
                // Direction 2 matches t2's new rows against all of t1. Without this branch, t2's
                // timestamp just advances, and those rows are reached later from t1's side once t1
                // gets rows.
                foreach (TableRow tr in Join(2, ec))
                    yield return tr;
            }
            else
                m_TimeStamp2 = m_t2.Timestamp;

        }
        /// <summary>
        /// Direction 1 drives from t1 and seeks in t2. Direction 2 swaps the roles but still keeps
        /// the t1 row first when projecting.
        /// </summary>
        private IEnumerable<TableRow> Join(int direction, CompiledClientQuery ec)
        {
            Table tt1 = direction == 1 ? m_t1 : m_t2;
            Table tt2 = direction == 1 ? m_t2 : m_t1;
            int tt1TimeStamp = direction == 1 ? m_TimeStamp1 : m_TimeStamp2;
            int[] mt1 = direction == 1 ? m_pat1 : m_pat2;
            Functor f1 = direction == 1 ? m_f1 : m_f2;
            Functor f2 = direction == 1 ? m_f2 : m_f1;
            int[] matchingColumns = null;
            bool isSeekInDataSource = direction == 1 ? m_t2IsDataSource : m_t1IsDataSource;
            OrderedMultiDictionary<Statement,TableRow> bulkPatterns = null;
            ValueConstraints vcs = null;
            if (m_vcs != null && isSeekInDataSource)
                vcs = new ValueConstraints(f2, m_vcs, f1, tt1);

            // new and edited rows

            IEnumerable<TableRow> r = tt1.GetTimestampRangeFrom(tt1TimeStamp);

            // Record the table's current timestamp so the next pass starts its range from there.
            if (direction == 1)
                m_TimeStamp1 = m_t1.Timestamp;
            else
                m_TimeStamp2 = m_t2.Timestamp;

            // evaluate tt1 fully if tt1 is the result or has cycles (so kludge and implement temp tables :X )

            if (tt1 == m_result || ec.HasCycles)
                r = new List<TableRow>(r);

            // r was copied into a list above when tt1 is the result table or the query has cycles,
            // because the loop adds rows to m_result while reading.
            foreach (TableRow row in r)
            {
                if (!Matches(row, f1))
                    continue;

                TableRow rowPattern = Project(row, mt1, f2, false);
                // The index pattern is computed from the first matching row and reused for every
                // later row in this pass.
                if (matchingColumns == null)
                    matchingColumns = tt2.GetIndexPattern(rowPattern); // worry. patterns with conditional results (eg is_migration) remain the same after binding url's..

                IEnumerable<TableRow> r2 = tt2.Find(rowPattern, matchingColumns);

                // evaluate tt2 fully if tt2 is the result or has cycles (so kludge and implement temp tables :X )

                if (tt2 == m_result || ec.HasCycles)
                    r2 = new List<TableRow>(r2);

                foreach (TableRow row2 in r2)
                {
                    if (direction == 1)
                        ec.HasChanges |= m_result.AddRow(Project(row, row2, m_proj, m_fresult, true), row, row2, m_f1.Metadata);
                    else
                        ec.HasChanges |= m_result.AddRow(Project(row2, row, m_proj, m_fresult, true), row, row2, m_f1.Metadata);
                    // The input row is yielded once per match, as a progress tick for Execute's
                    // limit count.
                    yield return row;
                }
                // Only a data-source side needs a seek beyond the rows already held in tt2.
                if (!isSeekInDataSource)
                    continue;

                Statement stSeek = new Statement(rowPattern);
                // A 3-column pattern gets a context slot holding a fixed null-context URI, as a
                // handle when a resolver exists.
                if (rowPattern.Count == 3)
                {
                    stSeek[0] = ec.Resolver != null ? ec.Resolver.GetHandle((RdfUri)"http://www.garratia.com/rdfserver#null") : (RdfUri)"http://www.garratia.com/rdfserver#null";
                }
                    
                if (m_usesBulk)
                {
                    if(bulkPatterns == null)
                        bulkPatterns = getPattern(tt2.GetIndexPatternFull(rowPattern));
                    // Rows whose keys are equal under the sort pattern share one entry and are
                    // served by one bulk result.
                    bulkPatterns.Add(stSeek, row);
                }

                // Non-bulk sources are queried now for this row; bulk sources wait for the batch
                // below.
                foreach (TableRow row2 in QueryDataSources(vcs, row, stSeek, f2, direction, ec, false))
                    yield return row2;
                    
            }

            // After all rows are read, one batched query covers every pattern collected.
            if (m_usesBulk && bulkPatterns != null && bulkPatterns.Count > 0)
            {
                foreach (TableRow row2 in QueryDataSources(vcs, bulkPatterns, f2, direction, ec))
                    yield return row2;
            }

        }

        /// <summary>
        /// Without a resolver the statement is returned as it is. With one, only the context is
        /// converted, and only when it is not already an RdfHandle.
        /// </summary>
        Statement EnsureHandlesIfNeeded(CompiledClientQuery ec, Statement st)
        {
            if (ec.Resolver == null)
                return st;
            if (st.Context is RdfHandle)
                return st;

            return new Statement(ec.Resolver.GetHandle(st.Context), st.Subject, st.Predicate, st.Object);
            
        }

        internal override bool Execute(CompiledClientQuery ec)
        {
            // Returns whether any AddRow in this call reported a change.
            m_CompiledQuery = ec;
            ec.HasChanges = false;
            LimitReached = false;
            ExecutionCount++;

            DateTime start = DateTime.Now;

            // if the right hand operand has already been fully joined to the left hand operand, then
            // we don't need to scan the right hand side for new/edited rows - only the left hand side
            if (m_t1IsDataSource && m_t1.IsPatternCopied(m_f1, m_vcs))
                m_t1IsDataSource = false;
            if (m_t2IsDataSource && m_t2.IsPatternCopied(m_f2, m_vcs))
                m_t2IsDataSource = false;

            if (m_t1IsDataSource || m_t2IsDataSource)
            {
                // Data sources are looked up once and cached, along with whether bulk matching is
                // used.
                if(m_datasources == null)
                    GetDataSources(ec, out m_usesBulk);
            }

            // A non-null enumerator is one that stopped at the limit in an earlier call. It
            // resumes where it stopped instead of restarting GetMatches.
            if (_resultEnum == null)
                _resultEnum = GetMatches(ec).GetEnumerator();

            m_limitCount = 0;
            while (_resultEnum.MoveNext())
            {
                // Each yield counts once. With a Limit of 10, the tenth yield sets LimitReached
                // and stops the loop.
                if (ec.Query.Limit > 0 && ec.CanApplyLimitIncrementally)
                {
                    if (++m_limitCount >= ec.Query.Limit)
                    {
                        LimitReached = true; // special case for flex ops - need to return the iterator caller to force the cache
                        break;
                    }
                }
            }
            // A finished enumerator is dropped, so the next call starts fresh from the stored
            // timestamps.
            if (!LimitReached)
                _resultEnum = null;


            // ExecutionTime adds up across all calls.
            ExecutionTime+=DateTime.Now - start;
            return ec.HasChanges;

        }

    }

    
}
