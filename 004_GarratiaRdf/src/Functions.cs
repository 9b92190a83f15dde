/*
 * Implements the built-in functions that a compiled query evaluates against tables of partial
 * bindings. Each scalar fn_ method receives a FunctionCallParams whose ArgRow holds the function's
 * result in slot 0 and its inputs in the later slots, with null meaning unbound. It computes a
 * value from the inputs and either binds slot 0 or checks it against an existing binding,
 * returning false to drop the row. CallFnOnRows drives such a method over every input row,
 * projecting each through ArgPattern and adding surviving rows to the Results table. The
 * set-producing functions (data source matching, result sets, subqueries) and the aggregates read
 * p.Rows and write Results themselves, and the aggregates also remove rows not refreshed during
 * the call, while OpState carries caches between calls that share it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garratia.Sparql;
using System.Text.RegularExpressions;
using Wintellect.PowerCollections;
using System.Security.Cryptography;
using Garratia.Rdf.FullText;

namespace Garratia.Rdf
{
    /// <summary>
    /// Static holder for the function implementations; the only fields are static, so all per-call
    /// state travels in the FunctionCallParams passed to each method.
    /// </summary>
    public class Functions
    {
        /// <summary>
        /// Folds one more numeric value into the running aggregate: d1 is the value so far and d2
        /// the next one, as Aggregate applies it per row.
        /// </summary>
        public delegate double RowAggregateFunc(double d1, double d2);

        /// <summary>
        /// Turns the folded value into the group's final result given the number of rows counted,
        /// for example dividing by cnt for an average or returning cnt for a count.
        /// </summary>
        public delegate double GroupAggregateFunc(double d1, int cnt);

        /// <summary>
        /// Upper bound on each regular-expression evaluation in fn_lang_matches, fn_regex and
        /// fn_regexp; when it expires the match throws RegexMatchTimeoutException, which those
        /// methods turn into a failed call.
        /// </summary>
        private static readonly TimeSpan RegexMatchTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Builds a row in function-argument order from an input row: position i takes input column
        /// pat[i], or stays null (unbound) when pat[i] is -1. For example pat [2,-1,0] over input
        /// (a,b,c) gives (c,null,a). The result is a new TableRow, so callers can write bindings
        /// into it without changing the input row.
        /// </summary>
        protected static TableRow Project(TableRow row, int[] pat, Functor f)
        {
            TableRow projected = new TableRow(pat.Length);
            for (int i = 0; i < pat.Length; i++)
            {
                if (pat[i] == -1)
                {
                    projected[i] = null;
                }
                else
                {
                    projected[i] = row[pat[i]];
                }
            }

            return projected;
        }

        /// <summary>
        /// Runs a single-row function over every input row. Each row is projected into
        /// parameters.ArgRow, the function may fill in unbound slots, and a successful row is added
        /// to Results together with its source row. Returns true when at least one AddRow call
        /// returned true, so false means either every call failed or no AddRow reported a change.
        /// </summary>
        public static bool CallFnOnRows(FunctionCallParams parameters, ClientFunction function)
        {
            bool any = false;
            foreach (TableRow row in parameters.Rows)
            {
                // ArgRow is rebuilt for each row because the function writes its bindings into it,
                // and those bindings must not carry over into the next row.
                parameters.ArgRow = Project(row, parameters.ArgPattern, parameters.Results.Functor);

                // Call the function
                if (function.Call(parameters))
                {
                    // Slots the function left unbound are replaced by RdfNull objects, so the row
                    // added to Results holds an explicit null value instead of a null reference in
                    // those positions.
                    for (int j = 0; j < parameters.ArgRow.Count; j++)
                    {
                        if (parameters.ArgRow[j] == null)
                        {
                            parameters.ArgRow[j] = new RdfNull();
                        }
                    }

                    // The |= keeps the flag true once any row has been added; a later AddRow
                    // returning false does not clear it.
                    any |=
                        parameters.Results.AddRow(
                            parameters.ArgRow,
                            row,
                            null,
                            parameters.Results.Functor.Metadata);
                }
            }

            return any;
        }

        /// <summary>
        /// Matches statement patterns against data sources. The result has five columns: slot 0
        /// names a data source by URI and slots 1 to 4 are the four statement positions. Bound
        /// positions act as constraints and unbound ones are filled from each matching statement.
        /// Sources that use bulk matching get all of their patterns in one BulkMatch call after the
        /// row loop; the others are queried row by row.
        /// </summary>
        public static bool fn_Datasource(FunctionCallParams p)
        {
            bool bAny = false;
            // Any other column count cannot map onto the data source reference plus four statement
            // positions, so the call produces nothing.
            if (p.Results.ColumnCount != 5)
            {
                return false;
            }

            // Patterns collected per bulk-matching data source, and the slot-0 value of the first
            // row that named each source, which becomes slot 0 of every bulk result for that
            // source.
            Dictionary<DataSource, List<Statement>> bulkMatchDatasources = new Dictionary<DataSource, List<Statement>>();
            Dictionary<DataSource, RdfValue> daCtxts = new Dictionary<DataSource, RdfValue>();
            foreach (TableRow row in p.Rows)
            {
                TableRow projected = Project(row, p.ArgPattern, p.Results.Functor);
                // Rows without a data source reference are skipped and contribute nothing.
                if (!RdfValue.IsNull(projected[0]))
                {
                    // Slot 0's value is used as the key into the model's data source registry; the
                    // null check below skips the row when the lookup yields no data source.
                    DataSource da = p.CompiledQuery.Model.DataSources[(RdfUri)projected[0].Value];
                    if (da != null)
                    {
                        Statement st = new Statement();
                        // Positions 1 to 4 of the projected row become statement positions 0 to 3;
                        // RdfNull is turned back into null so an explicitly null input is passed
                        // the same way as an unbound one.
                        for (int j = 0; j < 4; j++)
                        {
                            st[j] = (projected[j + 1] is RdfNull ? null : projected[j + 1]);
                        }

                        try
                        {
                            // Bulk sources only record the pattern here; the actual matching
                            // happens once per source after every row has been seen.
                            if (da.UseBulkMatches)
                            {
                                if (!bulkMatchDatasources.ContainsKey(da))
                                {
                                    bulkMatchDatasources[da] = new List<Statement>();
                                    daCtxts[da] = projected[0];
                                }

                                bulkMatchDatasources[da].Add(st);
                            }
                            else
                            {
                                foreach (Statement stOut in da.GetStatements(st))
                                {
                                    // Each matching statement becomes its own output row: slot 0
                                    // keeps the original data source reference and slots 1 to 4
                                    // take the statement's values, with RdfNull mapped back to an
                                    // unbound slot.
                                    TableRow projectedOut = new TableRow(projected.Count);
                                    projectedOut[0] = projected[0];
                                    for (int j = 0; j < 4; j++)
                                    {
                                        projectedOut[j + 1] = stOut[j];
                                        if (projectedOut[j + 1] is RdfNull)
                                        {
                                            projectedOut[j + 1] = null;
                                        }
                                    }

                                    bAny |=
                                        p.Results.AddRow(
                                            projectedOut,
                                            row,
                                            stOut,
                                            p.Results.Functor.Metadata);
                                }
                            }
                        }
                        catch (InvalidCastException)
                        {
                        }
                    }
                }
            }

            // Bulk results cannot be traced to a single input row, so they are added with no
            // source row and no statement.
            foreach (DataSource da in bulkMatchDatasources.Keys)
            {
                // Builds a column selector from which statement positions the input binds: 1, 2, 4
                // and 8 for argument positions 1 to 4 whose ArgPattern entry is not -1. For
                // example ArgPattern [0,3,-1,5,-1] gives 1 + 4 = 5. It is derived from the call's
                // single ArgPattern, so every bulk source receives the same selector.
                long sq = (p.ArgPattern[1] == -1 ? 0 : 1) +
                          (p.ArgPattern[2] == -1 ? 0 : 2) +
                          (p.ArgPattern[3] == -1 ? 0 : 4) +
                          (p.ArgPattern[4] == -1 ? 0 : 8);
                foreach (Statement stOut in da.BulkMatch(bulkMatchDatasources[da], (ColumnSelector)sq, null))
                {
                    // Bulk results are copied as the data source returns them, so unlike the
                    // row-by-row path an RdfNull value stays in the row.
                    TableRow projectedOut = new TableRow(5);
                    projectedOut[0] = daCtxts[da];
                    for (int j = 0; j < 4; j++)
                    {
                        projectedOut[j + 1] = stOut[j];
                    }

                    bAny |=
                        p.Results.AddRow(
                            projectedOut,
                            null,
                            null,
                            p.Results.Functor.Metadata);
                }
            }

            return bAny;
        }

        /// <summary>
        /// Estimates how many rows a resultset call will produce. A literal in the first argument
        /// is counted directly: text starting with "d3" is loaded as a WireTable and its Count
        /// returned, otherwise it is parsed with SparqlXmlReader and its RowCount returned. A URI,
        /// an unbound argument or text that fails to parse gives the fallback estimate of 1.
        /// </summary>
        public static double fn_resultset_cardinality(Functor f, string bindings, ValueConstraintLists vcls, AbstractQuery query)
        {
            if (f[0] is RdfLiteral)
            {
                string s = f[0].Value;
                if (s.StartsWith("d3"))
                {
                    WireTable wireTable = new WireTable();
                    wireTable.Load(f[0].Value);
                    return wireTable.Count;
                }

                // Parse failures are swallowed so that a bad literal only loses the estimate and
                // falls through to 1.
                try
                {
                    Table tblOut = SparqlXmlReader.Parse(s);
                    return tblOut.RowCount;
                }
                catch (Exception)
                {
                }
            }

            return 1;
        }

        /// <summary>
        /// Joins input rows with the rows of a result set named or carried by slot 0. A URI names
        /// one of the compiled query's stored result sets; a literal holds the table inline, either
        /// in wire format or as SPARQL XML. Slots 1 onward are matched column by column against the
        /// table, bound slots acting as filters, and each matching table row produces one output
        /// row.
        /// </summary>
        public static bool fn_resultset(FunctionCallParams p)
        {
            bool bAny = false;
            // Parsed inline tables are cached in OpState under "tables", keyed by the literal
            // text, so the same literal arriving on many input rows is parsed once per shared
            // OpState.
            if (!p.OpState.ContainsKey("tables"))
            {
                p.OpState["tables"] = new Dictionary<string, Table>();
            }

            Dictionary<string, Table> tables = p.OpState["tables"] as Dictionary<string, Table>;
            foreach (TableRow row in p.Rows)
            {
                TableRow projected = Project(row, p.ArgPattern, p.Results.Functor);
                if (!RdfValue.IsNull(projected[0]))
                {
                    Table tblOut = null;
                    if (projected[0] is RdfUri)
                    {
                        // An unknown result set name skips the row instead of failing the whole
                        // call.
                        if (!p.CompiledQuery.Resultsets.ContainsKey(projected[0] as RdfUri))
                        {
                            continue;
                        }

                        tblOut = p.CompiledQuery.Resultsets[projected[0] as RdfUri];
                    }
                    else
                    {
                        try
                        {
                            // The cache stores whatever was produced, including null when
                            // SparqlXmlReader fails or a wire table yields no rows, so such a
                            // literal is not parsed again on later rows.
                            if (!tables.ContainsKey(projected[0].Value))
                            {
                                string rsXml = projected[0].Value;

                                if (rsXml.StartsWith("d3"))
                                {
                                    // Wire-format rows are copied into a new Table whose width is
                                    // taken from the first row read.
                                    WireTable wireTable = new WireTable();
                                    wireTable.Load(projected[0].Value);
                                    foreach (TableRow wireTableRow in wireTable.GetRows())
                                    {
                                        if (tblOut == null)
                                        {
                                            tblOut = new Table(wireTableRow.Count);
                                        }

                                        tblOut.AddRow(wireTableRow);
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        tblOut = SparqlXmlReader.Parse(rsXml);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }

                                tables[projected[0].Value] = tblOut;
                            }
                            else
                            {
                                tblOut = tables[projected[0].Value];
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // The table must have exactly one column per slot after slot 0; a width
                    // mismatch produces no rows for this input row rather than an error.
                    if (tblOut != null && tblOut.ColumnCount == projected.Count - 1)
                    {
                        // bgf stays true only while every filter slot is unbound; in that case the
                        // table is read without a Find filter.
                        bool bgf = true;
                        TableRow filter = new TableRow(tblOut.ColumnCount);
                        for (int i = 0; i < filter.Count; i++)
                        {
                            filter[i] = projected[i + 1];
                            if (filter[i] != null)
                            {
                                bgf = false;
                            }
                        }

                        IEnumerable<TableRow> findResults = null;
                        if (bgf)
                        {
                            findResults = tblOut.GetTimestampRangeFrom(0);
                        }
                        else
                        {
                            findResults = tblOut.Find(filter);
                        }

                        foreach (TableRow tblRow in findResults)
                        {
                            // Output rows echo slot 0 and copy each table column one position to
                            // the right, turning RdfNull into an unbound slot.
                            TableRow projectedOut = new TableRow(projected.Count);
                            projectedOut[0] = projected[0];
                            for (int i = 0; i < tblRow.Count; i++)
                            {
                                projectedOut[i + 1] = tblRow[i];
                                if (projectedOut[i + 1] is RdfNull)
                                {
                                    projectedOut[i + 1] = null;
                                }
                            }

                            bAny |=
                                p.Results.AddRow(
                                    projectedOut,
                                    row,
                                    tblRow,
                                    p.Results.Functor.Metadata);
                        }
                    }
                }
            }

            return bAny;
        }

        /// <summary>
        /// Always returns false, so run through CallFnOnRows it adds no rows.
        /// </summary>
        public static bool fn_ds_subquery(FunctionCallParams p)
        {
            return false;
        }

        /// <summary>
        /// Lazily sends a subquery to each data source of the outer query and yields the rows
        /// returned. The first input row with a bound slot 0 supplies the subquery as base64 text;
        /// every input row from then on is reduced to the columns the subquery shares with the
        /// outer functor and sent along as bindings. Nothing runs until the result is enumerated,
        /// and each yielded row is also added to Results.
        /// </summary>
        internal static IEnumerable<TableRow> SubQuery(FunctionCallParams p)
        {
            string s2 = null;
            RdfValue dsr = null;
            List<TableRow> results = null;
            Dictionary<int, int> indeces = null;
            RemoteQueryExpression remoteQuery = null;
            foreach (TableRow row in p.Rows)
            {
                // The subquery is decoded only once, from the first row whose slot 0 is bound;
                // rows before it are skipped and later rows reuse the decoded query and the column
                // map.
                if (dsr == null)
                {
                    TableRow projected = Project(row, p.ArgPattern, p.Results.Functor);
                    if (RdfValue.IsNull(projected[0]))
                    {
                        continue;
                    }

                    dsr = projected[0];
                    // When the compiled query has a Resolver, slot 0 is first resolved to its
                    // stored value and that text is decoded.
                    s2 = (p.CompiledQuery.Resolver != null ? p.CompiledQuery.Resolver.GetValue(projected[0]).Value : projected[0].Value);
                    remoteQuery = new RemoteQueryExpression();
                    remoteQuery.FromBytes(Convert.FromBase64String(s2));

                    // check for short-circuit
                    if (remoteQuery.Functors.Count < 1 ||
                        remoteQuery.Functors[0].Name != "resultset")
                    {
                        // Without a leading resultset functor there are no shared columns to map,
                        // so collection of binding rows stops here; dsr is already set, so the
                        // data sources are still queried below.
                        break;
                    }

                    Functor subst = remoteQuery.Functors[0];
                    results = new List<TableRow>();
                    indeces = new Dictionary<int, int>();

                    // the subquery may or may not intersect the var set
                    // of the outer query
                    for (int i = 1; i < subst.Arity; i++)
                    {
                        // indeces maps subquery argument position i-1 (argument 0 of the resultset
                        // functor is not mapped) to the outer functor position j holding an equal
                        // term; if a term appears more than once in the outer functor, the last
                        // position wins.
                        for (int j = 0; j < p.Args.Functor.Arity; j++)
                        {
                            if (subst[i] == p.Args.Functor[j])
                            {
                                indeces[i - 1] = j;
                            }
                        }
                    }
                }

                // row2[i] reads indeces[i] for each i below indeces.Count, so the matched subquery
                // positions must run 0, 1, 2 and on without gaps for every key to exist.
                TableRow row2 = new TableRow(indeces.Count);
                for (int i = 0; i < row2.Count; i++)
                {
                    row2[i] = row[indeces[i]];
                }

                results.Add(row2);
            }

            if (dsr != null)
            {
                // Every data source listed in the outer query receives the same subquery and the
                // same binding rows, and their results are yielded one source after another.
                for (int i = 0; i < p.CompiledQuery.Query.DataSources.Count; i++)
                {
                    RdfUri duri = (RdfUri)p.CompiledQuery.Query.DataSources[i].Functor.Name;
                    DataSource ds = p.CompiledQuery.Model.DataSources[duri];

                    QueryContext qc = new QueryContext();
                    qc.Query = p.CompiledQuery;
                    qc.ValueConstraints = new ValueConstraints(p.Results.Functor, p.Constraints, null, null);

                    // RemoteQuery receives the decoded query, the collected binding rows and a
                    // context carrying the compiled query and the call's value constraints.
                    foreach (TableRow row in ds.RemoteQuery(remoteQuery, results, qc))
                    {
                        // Each returned row is shifted one position right to make room for slot 0,
                        // which repeats the subquery reference.
                        TableRow projected = new TableRow(p.Results.ColumnCount);

                        // add context
                        projected[0] = dsr;

                        for (int j = 0; j < row.Count; j++)
                        {
                            projected[j + 1] = row[j];
                        }

                        // HasChanges accumulates with |=, so one new row marks the compiled query
                        // as changed even if later rows were already present.
                        p.CompiledQuery.HasChanges |= p.Results.AddRow(
                            projected,
                            null,
                            null,
                            p.Results.Functor.Metadata);

                        yield return projected;
                    }
                }
            }
        }

        /// <summary>
        /// Always fails; used as a function it filters out every row.
        /// </summary>
        public static bool fn_Fail(FunctionCallParams p)
        {
            return false;
        }

        /// <summary>
        /// Unifies its two arguments: if both are bound they must be equal, if one is bound the
        /// other takes its value, and if neither is bound the call fails because there is nothing
        /// to propagate.
        /// </summary>
        public static bool fn_Equal(FunctionCallParams p)
        {
            // Assume binary unification: "="
            TableRow args = p.ArgRow;

            if (RdfValue.IsNull(args[0]) &&
                RdfValue.IsNull(args[1]))
            {
                return false;
            }
            else if (RdfValue.IsNull(args[0]))
            {
                args[0] = args[1];
            }
            else if (RdfValue.IsNull(args[1]))
            {
                args[1] = args[0];
            }
            else if (args[0] != args[1])
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Binds slot 0 to the boolean result of comparing slots 1 and 2 with ==. When only one
        /// operand is bound and the other has no input column (ArgPattern entry -1), that operand
        /// is first copied across, so eq(?r, ?x, 5) with ?x not coming from the input binds ?x to 5
        /// and ?r to true. An operand that stays unbound leaves the result null.
        /// </summary>
        public static bool fn_eq(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            // Exactly three slots are required both in the row and in the pattern, since the
            // pattern entries for slots 1 and 2 are read below.
            if (args.Count != 3 ||
                p.ArgPattern.Length != 3)
            {
                return false;
            }

            RdfLiteral val = null;

            // Don't overdetermine functions in the event of a constant return type. (ie. the
            // function does not _have_ to evaluate the return type).
            if (RdfValue.IsNull(args[1]) &&
                !RdfValue.IsNull(args[2]) &&
                p.ArgPattern[1] == -1)
            {
                // The copy happens only when slot 1 has no input column, so a value supplied by
                // the input row is never overwritten.
                args[1] = args[2];
            }
            if (RdfValue.IsNull(args[2]) &&
                !RdfValue.IsNull(args[1]) &&
                p.ArgPattern[2] == -1)
            {
                args[2] = args[1];
            }

            if (!RdfValue.IsNull(args[1]) && 
                !RdfValue.IsNull(args[2]))
            {
                // The bool produced by == is converted to an RdfLiteral implicitly.
                val = args[1] == args[2];
            }

            // The closing check used by most functions here: an unbound slot 0 takes val, even a
            // null val, and a bound slot 0 must compare equal to val or the row is rejected. A
            // null val with slot 0 unbound therefore still succeeds, and CallFnOnRows then stores
            // that slot as RdfNull.
            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Binds slot 0 to whether slots 1 and 2 differ. Two unbound operands count as different
        /// and give true, while exactly one unbound operand leaves the result null.
        /// </summary>
        public static bool fn_ne(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;

            if (!RdfValue.IsNull(args[1]) &&
                !RdfValue.IsNull(args[2]))
            {
                val = (args[1] != args[2]);
            }
            else if (RdfValue.IsNull(args[1]) &&
                RdfValue.IsNull(args[2]))
            {
                val = true;
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Binds slot 0 to whether slot 1 is greater than slot 2 according to CompareValue; either
        /// operand unbound leaves the result null. fn_lt, fn_gte and fn_lte follow the same shape
        /// with the other comparisons.
        /// </summary>
        public static bool fn_gt(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (!RdfValue.IsNull(args[1]) &&
                !RdfValue.IsNull(args[2]))
            {
                val = args[1].CompareValue(args[2]) > 0;
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same as fn_gt with CompareValue below zero, that is slot 1 strictly less than slot 2.
        /// </summary>
        public static bool fn_lt(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (!RdfValue.IsNull(args[1]) &&
                !RdfValue.IsNull(args[2]))
            {
                val = args[1].CompareValue(args[2]) < 0;
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same as fn_gt with CompareValue at or above zero.
        /// </summary>
        public static bool fn_gte(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (!RdfValue.IsNull(args[1]) &&
                !RdfValue.IsNull(args[2]))
            {
                val = args[1].CompareValue(args[2]) >= 0;
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same as fn_gt with CompareValue at or below zero.
        /// </summary>
        public static bool fn_lte(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (!RdfValue.IsNull(args[1]) &&
                !RdfValue.IsNull(args[2]))
            {
                val = args[1].CompareValue(args[2]) <= 0;
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// For MSSQL, see http://msdn.microsoft.com/en-us/library/ms186819.aspx
        /// </summary>
        public static bool fn_dateadd(FunctionCallParams p)
        {
            // Slot 1 is the interval count, slot 2 the unit name and slot 3 the starting
            // date-time, each read through RdfLiteral's implicit conversions; the shifted
            // date-time is bound to slot 0. Unit names are lowercased first, so "WK" works like
            // "wk". An unknown unit leaves the date-time unchanged, and an out-of-range result or
            // an argument that will not convert makes the call fail.
            TableRow args = p.ArgRow;

            RdfLiteral datetime = null;
            try
            {
                int interval = (RdfLiteral)args[1];
                string part = (string)(RdfLiteral)args[2];
                DateTime val = (DateTime)(RdfLiteral)args[3];
                part = part.ToLower();
                if (part == "y" || part == "yy" || part == "year")
                {
                    val = val.AddYears(interval);
                }
                else if (part == "m" || part == "mm" || part == "month")
                {
                    // AddMonths keeps the day of month where it can and clamps it to the target
                    // month's last day otherwise, so day 31 plus one month into a 30-day month
                    // gives day 30.
                    val = val.AddMonths(interval);
                }
                else if (part == "ww" || part == "wk" || part == "week")
                {
                    // Weeks are added as 7-day steps, so interval 2 with "ww" adds 14 days.
                    val = val.AddDays(7 * interval);
                }
                else if (part == "d" || part == "dd" || part == "day")
                {
                    val = val.AddDays(interval);
                }
                else if (part == "h" || part == "hh" || part == "hour")
                {
                    val = val.AddHours(interval);
                }
                else if (part == "n" || part == "mi" || part == "minute")
                {
                    val = val.AddMinutes(interval);
                }
                else if (part == "s" || part == "ss" || part == "second")
                {
                    val = val.AddSeconds(interval);
                }
                else if (part == "ms" || part == "millisecond")
                {
                    val = val.AddMilliseconds(interval);
                }

                datetime = val;
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }

            if (RdfValue.IsNull(args[0]) || args[0] == datetime)
            {
                args[0] = datetime;
            }
            else
            {
                return false;
            }

            return true;
        }

        public static bool fn_getdate(FunctionCallParams p)
        {
            // Binds slot 0 to the current local time; a bound slot 0 succeeds only if it equals
            // the time read on this very call.
            TableRow args = p.ArgRow;

            RdfLiteral val = DateTime.Now;
            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// For MSSQL, see http://msdn.microsoft.com/en-us/library/ms189794.aspx
        /// </summary>
        public static bool fn_datediff(FunctionCallParams p)
        {
            // Slot 1 is the unit, slot 2 the start and slot 3 the end; the integer bound to slot 0
            // counts units from start to end and is negative when end is earlier. Days and smaller
            // units truncate the TimeSpan total toward zero, so 36 hours gives 1 day. Unknown
            // units give 0.
            TableRow args = p.ArgRow;

            RdfLiteral datetime = null;
            try
            {
                string part = (string)(RdfLiteral)args[1];
                DateTime start = (DateTime)(RdfLiteral)args[2];
                DateTime endd = (DateTime)(RdfLiteral)args[3];
                // diff is end minus start, so its sign decides which direction the year and month
                // branches step in.
                TimeSpan diff = endd - start;
                int interval = 0;
                part = part.ToLower();
                if (part == "y" || part == "yy" || part == "year")
                {
                    // No year is longer than 366 days, so TotalDays / 366 is a starting count that
                    // is never too large; the loop then adds one more year while start plus the
                    // next year is still before the end. For 1000 days the estimate is 2, start
                    // plus 3 years is about 1095 days and not before the end, so the result is 2.
                    interval = (int)(diff.TotalDays / 366);
                    DateTime val = start.AddYears(interval);
                    if (start < endd)
                    {
                        // Positive difference
                        // Apply identity diff
                        while ((val = val.AddYears(1)) < endd)
                        {
                            interval++;
                        }
                    }
                    else
                    {
                        // Negative difference
                        // Apply identity diff
                        while ((val = val.AddYears(-1)) > endd)
                        {
                            // Counts down for each further year the stepped date is still after
                            // the end, mirroring the positive loop.
                            interval--;
                        }
                    }
                }
                else if (part == "m" || part == "mm" || part == "month")
                {
                    // Months use the same scheme with 31 days as the longest month, so the
                    // estimate never overshoots: for 100 days it starts at 3, start plus 4 months
                    // is already past the end, and the result is 3.
                    interval = (int)(diff.TotalDays / 31);
                    DateTime val = start.AddMonths(interval);
                    if (start < endd)
                    {
                        // Positive difference
                        // Apply identity diff
                        while ((val = val.AddMonths(1)) < endd)
                        {
                            interval++;
                        }
                    }
                    else
                    {
                        // Negative difference
                        // Apply identity diff
                        while ((val = val.AddMonths(-1)) > endd)
                        {
                            interval--;
                        }
                    }
                }
                else if (part == "ww" || part == "wk" || part == "week")
                {
                    // Weeks are whole 7-day blocks, truncated, so 20 days gives 2.
                    interval = (int)(diff.TotalDays / 7);
                }
                else if (part == "d" || part == "dd" || part == "day")
                {
                    interval = (int)diff.TotalDays;
                }
                else if (part == "h" || part == "hh" || part == "hour")
                {
                    interval = (int)diff.TotalHours;
                }
                else if (part == "n" || part == "mi" || part == "minute")
                {
                    interval = (int)diff.TotalMinutes;
                }
                else if (part == "s" || part == "ss" || part == "second")
                {
                    interval = (int)diff.TotalSeconds;
                }
                else if (part == "ms" || part == "millisecond")
                {
                    interval = (int)diff.TotalMilliseconds;
                }

                // The int converts to an RdfLiteral implicitly.
                datetime = interval;
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }

            if (RdfValue.IsNull(args[0]) || args[0] == datetime)
            {
                args[0] = datetime;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Binds slot 0 to the sum of slots 1 and 2 using RdfLiteral's + operator. If either
        /// operand is unbound or not a literal the result stays null, and the call still succeeds
        /// with slot 0 left unbound. fn_sub, fn_div and fn_mul follow the same shape with their
        /// operators.
        /// </summary>
        public static bool fn_add(FunctionCallParams p)
        {
            // Assume ternary unification: add(["val"], ["val2"], ["val3"])
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null &&
                args[2] != null)
            {
                if (args[1] is RdfLiteral &&
                    args[2] is RdfLiteral)
                {
                    val = (RdfLiteral)args[1] + (RdfLiteral)args[2];
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Difference slot 1 minus slot 2, with the same unbound handling as fn_add.
        /// </summary>
        public static bool fn_sub(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null && args[2] != null)
            {
                if (args[1] is RdfLiteral && args[2] is RdfLiteral)
                {
                    val = (RdfLiteral)args[1] - (RdfLiteral)args[2];
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Quotient slot 1 over slot 2 through RdfLiteral's / operator, with the same unbound
        /// handling as fn_add.
        /// </summary>
        public static bool fn_div(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null && args[2] != null)
            {
                if (args[1] is RdfLiteral && args[2] is RdfLiteral)
                {
                    val = (RdfLiteral)args[1] / (RdfLiteral)args[2];
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Product of slots 1 and 2, with the same unbound handling as fn_add.
        /// </summary>
        public static bool fn_mul(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null && args[2] != null)
            {
                if (args[1] is RdfLiteral && args[2] is RdfLiteral)
                {
                    val = (RdfLiteral)args[1] * (RdfLiteral)args[2];
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Absolute value of slot 1, taken as a double and converted back through RdfLiteral, so
        /// the result's literal form comes from a double whatever numeric type the input had.
        /// </summary>
        public static bool fn_abs(FunctionCallParams p)
        {
            // Assume binary unification: "val = abs(val2)"
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null && args[1] is RdfLiteral)
            {
                val = (RdfLiteral)Math.Abs((double)(RdfLiteral)args[1]);
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true for a unary square root of the form: fn_sqrt(? out, ? in),
        /// where ? in is a numeric value. If out is determined to be a different value,
        /// false is returned and no action has been performed.
        /// </summary>
        /// <param name="p">The parameters to the function, with the binding 
        /// pattern portion filled in</param>
        /// <returns>True of the function is unified with the results set,
        /// false otherwise</returns>
        public static bool fn_sqrt(FunctionCallParams p)
        {
            // Assume binary unification: "val = sqrt(val2)"
            TableRow args = p.ArgRow;

            // The math functions from here to fn_round share one shape: an exact slot count, every
            // input a numeric literal, and the result converted back to an RdfLiteral. Unlike the
            // arithmetic operators, a missing or non-numeric input makes the call fail instead of
            // leaving slot 0 unbound, and so does a bound slot 0 that differs.
            RdfLiteral val = null;
            if (args.Count == 2 &&
                args[1] != null &&
                args[1] is RdfLiteral &&
                ((RdfLiteral)args[1]).IsNumeric)
            {
                // Math.Sqrt of a negative input gives NaN rather than throwing, and that NaN is
                // what gets bound.
                val = (RdfLiteral)Math.Sqrt((RdfLiteral)args[1]);
                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sine of slot 1, taken in radians.
        /// </summary>
        public static bool fn_sin(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args.Count == 2 &&
                args[1] != null &&
                args[1] is RdfLiteral &&
                ((RdfLiteral)args[1]).IsNumeric)
            {
                val = (RdfLiteral)Math.Sin((RdfLiteral)args[1]);
                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Cosine of slot 1, taken in radians.
        /// </summary>
        public static bool fn_cos(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args.Count == 2 &&
                args[1] != null &&
                args[1] is RdfLiteral &&
                ((RdfLiteral)args[1]).IsNumeric)
            {
                val = (RdfLiteral)Math.Cos((RdfLiteral)args[1]);
                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tangent of slot 1 in radians; close to odd multiples of pi/2 the result is very large
        /// rather than an error.
        /// </summary>
        public static bool fn_tan(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args.Count == 2 &&
                args[1] != null &&
                args[1] is RdfLiteral &&
                ((RdfLiteral)args[1]).IsNumeric)
            {
                val = (RdfLiteral)Math.Tan((RdfLiteral)args[1]);
                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Arcsine in radians; inputs outside -1 to 1 give NaN.
        /// </summary>
        public static bool fn_asin(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args.Count == 2 &&
                args[1] != null &&
                args[1] is RdfLiteral &&
                ((RdfLiteral)args[1]).IsNumeric)
            {
                val = (RdfLiteral)Math.Asin((RdfLiteral)args[1]);
                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Arccosine in radians; inputs outside -1 to 1 give NaN.
        /// </summary>
        public static bool fn_acos(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args.Count == 2 &&
                args[1] != null &&
                args[1] is RdfLiteral &&
                ((RdfLiteral)args[1]).IsNumeric)
            {
                val = (RdfLiteral)Math.Acos((RdfLiteral)args[1]);
                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Arctangent in radians, in the range -pi/2 to pi/2.
        /// </summary>
        public static bool fn_atan(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args.Count == 2 &&
                args[1] != null &&
                args[1] is RdfLiteral &&
                ((RdfLiteral)args[1]).IsNumeric)
            {
                val = (RdfLiteral)Math.Atan((RdfLiteral)args[1]);
                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Angle of the point whose y is slot 1 and x is slot 2, since Math.Atan2 takes y first:
        /// atan2(?r, 1, 1) gives pi/4 and atan2(?r, 1, -1) gives 3pi/4.
        /// </summary>
        public static bool fn_atan2(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args.Count == 3 &&
                args[1] != null &&
                args[1] is RdfLiteral &&
                ((RdfLiteral)args[1]).IsNumeric &&
                args[2] != null &&
                args[2] is RdfLiteral &&
                ((RdfLiteral)args[2]).IsNumeric)
            {
                val = (RdfLiteral)Math.Atan2((RdfLiteral)args[1], (RdfLiteral)args[2]);
                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// e raised to the power in slot 1.
        /// </summary>
        public static bool fn_exp(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args.Count == 2 &&
                args[1] != null &&
                args[1] is RdfLiteral &&
                ((RdfLiteral)args[1]).IsNumeric)
            {
                val = (RdfLiteral)Math.Exp((RdfLiteral)args[1]);
                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Logarithm of slot 1 in the base given by slot 2, as Math.Log(value, base) computes it:
        /// log(?r, 8, 2) gives 3.
        /// </summary>
        public static bool fn_log(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args.Count == 3 &&
                args[1] != null &&
                args[1] is RdfLiteral &&
                ((RdfLiteral)args[1]).IsNumeric &&
                args[2] != null && 
                args[2] is RdfLiteral &&
                ((RdfLiteral)args[2]).IsNumeric)
            {
                val = (RdfLiteral)Math.Log((RdfLiteral)args[1], (RdfLiteral)args[2]);
                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Slot 1 raised to the power in slot 2, so pow(?r, 2, 10) gives 1024.
        /// </summary>
        public static bool fn_pow(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args.Count == 3 &&
                args[1] != null &&
                args[1] is RdfLiteral &&
                ((RdfLiteral)args[1]).IsNumeric &&
                args[2] != null &&
                args[2] is RdfLiteral &&
                ((RdfLiteral)args[2]).IsNumeric)
            {
                val = (RdfLiteral)Math.Pow((RdfLiteral)args[1], (RdfLiteral)args[2]);
                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Largest whole number not above slot 1, so -2.5 gives -3.
        /// </summary>
        public static bool fn_floor(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args.Count == 2 &&
                args[1] != null &&
                args[1] is RdfLiteral &&
                ((RdfLiteral)args[1]).IsNumeric)
            {
                val = (RdfLiteral)Math.Floor((double)(RdfLiteral)args[1]);
                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Smallest whole number not below slot 1, so -2.5 gives -2.
        /// </summary>
        public static bool fn_ceiling(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args.Count == 2 &&
                args[1] != null &&
                args[1] is RdfLiteral &&
                ((RdfLiteral)args[1]).IsNumeric)
            {
                val = (RdfLiteral)Math.Ceiling((double)(RdfLiteral)args[1]);
                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Math.Round(double) rounds halves to the even neighbour, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        public static bool fn_round(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args.Count == 2 &&
                args[1] != null &&
                args[1] is RdfLiteral &&
                ((RdfLiteral)args[1]).IsNumeric)
            {
                val = (RdfLiteral)Math.Round((double)(RdfLiteral)args[1]);
                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Effective boolean value of a term, with null standing for an error or unknown: a missing
        /// or non-literal value gives null, a boolean literal is returned as is, a plain or XML
        /// Schema string literal is true when non-empty, a numeric literal is true when non-zero,
        /// and any other datatype gives null. So the string "0" is true while the integer 0 is
        /// false.
        /// </summary>
        private static RdfLiteral Ebv(RdfValue val)
        {
            if (val == null)
            {
                return null;
            }

            if (!(val is RdfLiteral))
            {
                return null;
            }

            RdfLiteral cond = (RdfLiteral)val;
            if (cond.IsBoolean)
            {
                return cond;
            }

            if (cond.Datatype.Length == 0 || cond.Datatype == "http://www.w3.org/2001/XMLSchema#string")
            {
                // Only the lexical length matters here, so "false" as a plain string is non-empty
                // and therefore true.
                return cond.Value.Length > 0;
            }

            if (cond.IsNumeric)
            {
                return (double)cond != 0;
            }

            return null;
        }

        /// <summary>
        /// Negates the effective boolean value of slot 1; an unbound input, or one with no
        /// effective boolean value, leaves the result null.
        /// </summary>
        public static bool fn_not(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                val = Ebv(args[1]);
                if (val != null)
                {
                    val = !(bool)val;
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Three-valued OR over effective boolean values: when one side is unknown the result is
        /// true only if the other side is true, otherwise it stays null; with both sides known it
        /// is the ordinary OR. So true OR unknown is true, while false OR unknown is unknown.
        /// </summary>
        public static bool fn_logical_or(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            RdfLiteral c1 = Ebv(args[1]);
            RdfLiteral c2 = Ebv(args[2]);

            if (c1 == null || c2 == null)
            {
                if ((c1 != null && (bool)c1) || (c2 != null && (bool)c2))
                {
                    val = true;
                }
            }
            else
            {
                val = (bool)c1 || (bool)c2;
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Three-valued AND, the mirror of fn_logical_or: a known false on either side gives false
        /// even if the other side is unknown, so false AND unknown is false while true AND unknown
        /// stays null.
        /// </summary>
        public static bool fn_logical_and(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            RdfLiteral c1 = Ebv(args[1]);
            RdfLiteral c2 = Ebv(args[2]);

            if (c1 == null || c2 == null)
            {
                if ((c1 != null && !(bool)c1) || (c2 != null && !(bool)c2))
                {
                    val = false;
                }
            }
            else
            {
                val = (bool)c1 && (bool)c2;
            }
                        
            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lexical text of slot 1 as a plain literal, taken from Value, so a URI argument yields
        /// its text as well.
        /// </summary>
        public static bool fn_str(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                val = new RdfLiteral(args[1].Value);
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Language tag of a literal in slot 1, returned as a plain literal; a non-literal input
        /// leaves the result null.
        /// </summary>
        public static bool fn_lang(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfValue val = null;
            if (args[1] != null && args[1] is RdfLiteral)
            {
                val = new RdfLiteral(((RdfLiteral)args[1]).Lang);
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks slot 1, a language tag, against slot 2, a language range. "*" accepts any
        /// non-empty tag; any other range is used as a case-insensitive regular expression, so it
        /// matches wherever it occurs in the tag, and "en" matches "en-GB". Any exception,
        /// including a bad pattern or a timeout, makes the call fail.
        /// </summary>
        public static bool fn_lang_matches(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            try
            {
                if (args[1] != null &&
                    args[1] is RdfLiteral &&
                    args[2] != null &&
                    args[2] is RdfLiteral)
                {
                    if (args[2].Value == "*")
                    {
                        // For "*" only the presence of a tag matters, so a literal with an empty
                        // tag gives false.
                        val = args[1].Value.Length > 0;
                    }
                    else
                    {
                        val = Regex.IsMatch(args[1].Value, args[2].Value, RegexOptions.IgnoreCase, RegexMatchTimeout);
                    }
                }

                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                }
                else
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Datatype URI of a literal in slot 1: language-tagged literals give null, literals
        /// without a datatype give the XML Schema string datatype, and all others give their
        /// declared datatype as a URI.
        /// </summary>
        public static bool fn_datatype(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfValue val = null;
            if (args[1] != null && args[1] is RdfLiteral)
            {
                if (!String.IsNullOrEmpty(((RdfLiteral)args[1]).Lang))
                {
                    val = null;
                }
                else if (String.IsNullOrEmpty(((RdfLiteral)args[1]).Datatype))
                {
                    val = new RdfUri("http://www.w3.org/2001/XMLSchema#string", false);
                }
                else
                {
                    val = new RdfUri(((RdfLiteral)args[1]).Datatype);
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Regular-expression test of slot 1's text against the pattern in slot 2, with optional
        /// flag letters in slot 3. Unbound inputs leave the result null and the call still succeeds
        /// when slot 0 is unbound; an invalid pattern or a timeout throws, and the catch below
        /// turns that into failure.
        /// </summary>
        public static bool fn_regex(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            try
            {
                if (args[1] != null &&
                    args[1] is RdfLiteral &&
                    args[2] != null &&
                    args[2] is RdfLiteral)
                {
                    RegexOptions flags = RegexOptions.None;
                    if (args.Count == 4 && 
                        args[3] != null &&
                        args[3] is RdfLiteral)
                    {
                        // Each flag letter is looked for anywhere in the flags text, so "is" sets
                        // IgnoreCase and Singleline; other letters are ignored.
                        flags |= args[3].Value.Contains("i") ? RegexOptions.IgnoreCase : RegexOptions.None;
                        flags |= args[3].Value.Contains("s") ? RegexOptions.Singleline : RegexOptions.None;
                        flags |= args[3].Value.Contains("m") ? RegexOptions.Multiline : RegexOptions.None;
                        flags |= args[3].Value.Contains("x") ? RegexOptions.IgnorePatternWhitespace : RegexOptions.None;
                    }

                    val = Regex.IsMatch(args[1].Value, args[2].Value, flags, RegexMatchTimeout);
                    if (RdfValue.IsNull(args[0]) || args[0] == val)
                    {
                        args[0] = val;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Length of slot 1's text in UTF-16 code units, so a character outside the basic
        /// multilingual plane counts as 2.
        /// </summary>
        public static bool fn_strlen(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                val = args[1].Value.Length;
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Plain text replacement of every occurrence of slot 2 in slot 1 by slot 3, not a regular
        /// expression. Exactly four slots are required, and any unbound input leaves the result
        /// null.
        /// </summary>
        public static bool fn_replace(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;
            if (args.Count != 4)
            {
                return false;
            }

            RdfLiteral val = null;
            if (args[1] != null && args[2] != null && args[3] != null)
            {
                val = args[1].Value.Replace(args[2].Value, args[3].Value);
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Upper-cases slot 1 with ToUpper, which follows the current culture's casing rules.
        /// </summary>
        public static bool fn_ucase(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                val = args[1].Value.ToUpper();
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lower-cases slot 1 with ToLower, which follows the current culture's casing rules.
        /// </summary>
        public static bool fn_lcase(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                val = args[1].Value.ToLower();
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Strips leading spaces, tabs, carriage returns and line feeds only; other whitespace such
        /// as a non-breaking space stays.
        /// </summary>
        public static bool fn_ltrim(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;
            char[] trimChars = new char[4] {' ', '\t', '\r', '\n'};

            RdfLiteral val = null;
            if (args[1] != null)
            {
                val = args[1].Value.TrimStart(trimChars);
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Strips the same four characters from the end only.
        /// </summary>
        public static bool fn_rtrim(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;
            char[] trimChars = new char[4] { ' ', '\t', '\r', '\n' };

            RdfLiteral val = null;
            if (args[1] != null)
            {
                val = args[1].Value.TrimEnd(trimChars);
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Strips the same four characters from both ends.
        /// </summary>
        public static bool fn_trim(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;
            char[] trimChars = new char[4] { ' ', '\t', '\r', '\n' };

            RdfLiteral val = null;
            if (args[1] != null)
            {
                val = args[1].Value.Trim(trimChars);
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Substring of slot 1 starting at the zero-based index in slot 2, with an optional length
        /// in slot 3. The start is clamped to the text length and the length to what remains, so
        /// "hello" with start 1 and length 10 gives "ello" and with start 9 gives "". A negative
        /// start makes Substring throw, which is caught and leaves the result null.
        /// </summary>
        public static bool fn_substr(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null &&
                args[2] != null &&
                args[2] is RdfLiteral)
            {
                int start = (RdfLiteral)args[2];
                int length = -1;
                if (args.Count == 4 &&
                    args[3] != null &&
                    args[3] is RdfLiteral)
                {
                    length = (RdfLiteral)args[3];
                }

                try
                {
                    start = Math.Min(start, args[1].Value.Length);
                    if (length < 0)
                    {
                        // With no length slot, or a negative length, everything from start to the
                        // end is taken.
                        val = args[1].Value.Substring(start);
                    }
                    else
                    {
                        length = Math.Min(length, args[1].Value.Length - start);
                        val = args[1].Value.Substring(start, length);
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Zero-based position of slot 2 within slot 1, or -1 when absent, so "na" in "banana"
        /// gives 2. The string overload of IndexOf used here compares with the current culture.
        /// </summary>
        public static bool fn_instr(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null && 
                args[2] != null && 
                args[2] is RdfLiteral)
            {
                val = args[1].Value.IndexOf(args[2].Value);
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prefix test of slot 1 by slot 2, where slot 3 is a boolean switch: true compares
        /// exactly, false lower-cases both sides first. The string StartsWith overload used here is
        /// culture-sensitive.
        /// </summary>
        public static bool fn_startswith(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null &&
                args[2] != null &&
                args[3] != null &&
                args[3] is RdfLiteral)
            {
                if ((bool)(RdfLiteral)args[3])
                {
                    val = args[1].Value.StartsWith(args[2].Value);
                }
                else
                {
                    val = args[1].Value.ToLower().StartsWith(args[2].Value.ToLower());
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stems each word of the lower-cased text with the full-text Porter stemmer and joins the
        /// stems with single spaces; text that yields no stems leaves the result null.
        /// </summary>
        public static bool fn_stem(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] is RdfLiteral)
            {
                List<string> cf = new Garratia.Rdf.FullText.PorterStemmer().stemPhrase(args[1].Value.ToLower());

                if (cf.Count > 0)
                {
                    val = string.Join(" ", cf.ToArray());
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reduces text to its word-character runs, lower-cased and joined by one space, with
        /// punctuation and other separators dropped: "Hello, World!" gives "hello world". Text with
        /// no word characters leaves the result null.
        /// </summary>
        public static bool fn_strnormalize(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] is RdfLiteral)
            {
                Regex rx = new Regex(@"\s*(\w+)");
                List<string> cf = new List<string>();
                foreach (Match ku in rx.Matches(args[1].Value.ToLower()))
                {
                    cf.Add(ku.Groups[1].Value);
                }

                if (cf.Count > 0)
                {
                    val = string.Join(" ", cf.ToArray());
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Whole-string equality of slots 1 and 2, case-sensitive when slot 3 is true and comparing
        /// lower-cased text when it is false.
        /// </summary>
        public static bool fn_strmatch(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null &&
                args[2] != null &&
                args[3] != null &&
                args[3] is RdfLiteral)
            {
                if ((bool)(RdfLiteral)args[3])
                {
                    val = args[1].Value == args[2].Value;
                }
                else
                {
                    val = args[1].Value.ToLower() == args[2].Value.ToLower();
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Concatenates the text of slots 1 onward in order; with no inputs after slot 0 the result
        /// is the empty string.
        /// </summary>
        public static bool fn_concat(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;

            // Don't determine missing args (ie. only evaluate concat if all args are bound)
            bool bgf = true;
            // b collects the texts; bgf turns false at the first unbound input and the partial
            // text is then discarded.
            StringBuilder b = new StringBuilder();
            for (int i = 1; i < args.Count; i++)
            {
                if (args[i] == null)
                {
                    bgf = false;
                    break;
                }

                b.Append(args[i].Value);
            }

            if (bgf)
            {
                val = b.ToString();
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Full-text match of slot 1's text against the full-text expression in slot 2; exactly
        /// three slots are required.
        /// </summary>
        public static bool fn_contains(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;
            if (args.Count != 3)
            {
                return false;
            }

            RdfValue val = null;
            if (args[1] != null && args[2] != null)
            {
                string x = args[1].Value;
                string y = args[2].Value;

                // Compiled expressions are cached in OpState under "fn_contains", keyed by the
                // expression text, so an expression repeated across rows is parsed and compiled
                // once per shared OpState.
                Dictionary<string, FullTextCompiledExpression> cache = null;
                if (p.OpState.ContainsKey("fn_contains"))
                {
                    cache = (Dictionary<string, FullTextCompiledExpression>)p.OpState["fn_contains"];
                }
                else
                {
                    cache = new Dictionary<string, FullTextCompiledExpression>();
                    p.OpState["fn_contains"] = cache;
                }

                FullTextCompiledExpression q = null;
                // A new expression is parsed, compiled and stored here for later rows.
                if (cache.ContainsKey(y))
                {
                    q = cache[y];
                }
                else
                {
                    FullTextExpression ft = FullTextExpression.Parse(y);
                    q = new FullTextCompiledExpression(ft);
                    cache[y] = q;
                }

                val = q.IsMatch(x);
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when every input slot holds a value other than null or RdfNull, and true when there
        /// are no inputs. The result is always determined, so the call fails only when a bound slot
        /// 0 disagrees.
        /// </summary>
        public static bool fn_isbound(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            bool isBound = true;
            for (int i = 1; i < args.Count; i++)
            {
                if (args[i] == null || args[i] is RdfNull)
                {
                    isBound = false;
                    break;
                }
            }

            RdfLiteral val = isBound;
            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True for any RdfUri, blank nodes included, since blank nodes are RdfUri values flagged
        /// IsBlank.
        /// </summary>
        public static bool fn_isuri_or_blank(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                val = args[1] is RdfUri;
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only for an RdfUri that is not flagged IsBlank.
        /// </summary>
        public static bool fn_isuri(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                val = (args[1] is RdfUri && !((RdfUri)args[1]).IsBlank);
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only for an RdfUri flagged IsBlank.
        /// </summary>
        public static bool fn_isblank(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                val = (args[1] is RdfUri && ((RdfUri)args[1]).IsBlank);
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when slot 1 is an RdfLiteral.
        /// </summary>
        public static bool fn_isliteral(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                val = args[1] is RdfLiteral;
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reinterprets slot 1's text as an XML Schema boolean; text that does not read as a
        /// boolean, or a constructor exception, leaves the result null.
        /// </summary>
        public static bool fn_boolean(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                try
                {
                    val = new RdfLiteral(args[1].Value, "http://www.w3.org/2001/XMLSchema#boolean");
                    if (!val.IsBoolean)
                    {
                        val = null;
                    }
                }
                catch(Exception)
                {
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Exposes Ebv as a function; an input with no effective boolean value leaves the result
        /// null.
        /// </summary>
        public static bool fn_ebv(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = Ebv(args[1]);

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        public static bool fn_double(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                try
                {
                    val = Convert.ToDouble(args[1].Value);
                }
                catch (Exception)
                {
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses slot 1 as a double, narrows it to float and writes the float's text with the XML
        /// Schema float datatype, so digits beyond single precision are lost.
        /// </summary>
        public static bool fn_float(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                try
                {
                    val = new RdfLiteral(((float)Convert.ToDouble(args[1].Value)).ToString(), "http://www.w3.org/2001/XMLSchema#float");
                }
                catch (Exception)
                {
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses slot 1 as a decimal in the current culture; failure leaves the result null.
        /// </summary>
        public static bool fn_decimal(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                try
                {
                    val = Convert.ToDecimal(args[1].Value);
                }
                catch (Exception)
                {
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses slot 1 with Convert.ToInt32, so text with a fraction such as "3.5" or a value
        /// beyond the int range fails and leaves the result null.
        /// </summary>
        public static bool fn_integer(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                try
                {
                    val = Convert.ToInt32(args[1].Value);
                }
                catch (Exception)
                {
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reinterprets slot 1's text as an XML Schema dateTime; text that does not read as one
        /// leaves the result null.
        /// </summary>
        public static bool fn_datetime(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                try
                {
                    val = new RdfLiteral(args[1].Value, "http://www.w3.org/2001/XMLSchema#dateTime");
                    if (!val.IsDateTime)
                    {
                        val = null;
                    }
                }
                catch (Exception)
                {
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies slot 1's text into a literal typed as XML Schema string.
        /// </summary>
        public static bool fn_string(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                try
                {
                    val = new RdfLiteral(args[1].Value, "http://www.w3.org/2001/XMLSchema#string");
                }
                catch (Exception)
                {
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a URI from slot 1's text; a constructor exception leaves the result null.
        /// </summary>
        public static bool fn_uri(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfUri val = null;
            if (args[1] != null)
            {
                try
                {
                    val = new RdfUri(args[1].Value);
                }
                catch (Exception)
                {
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a typed literal from slot 1's text and the datatype in slot 2, or a plain literal
        /// when only two slots exist. Unlike most functions here, a null result makes the call
        /// fail.
        /// </summary>
        public static bool fn_datatypeliteral(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                try
                {
                    // With three or more slots a datatype is expected in slot 2; if it is unbound
                    // val stays null and the call fails.
                    if (args.Count > 2)
                    {
                        if (args[2] != null)
                        {
                            val = new RdfLiteral(args[1].Value, args[2].Value);
                        }
                    }
                    else
                    {
                        val = new RdfLiteral(args[1].Value);
                    }
                }
                catch (Exception)
                {
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                if (val != null)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same as fn_datatypeliteral except that slot 2 supplies a language tag, passed as the
        /// third constructor argument with a null datatype.
        /// </summary>
        public static bool fn_langliteral(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null)
            {
                try
                {
                    if (args.Count > 2)
                    {
                        if (args[2] != null)
                        {
                            val = new RdfLiteral(args[1].Value, null, args[2].Value);
                        }
                    }
                    else
                    {
                        val = new RdfLiteral(args[1].Value);
                    }
                }
                catch (Exception)
                {
                }
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                if (val != null)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The five aggregates differ only in their delegates; Min and Max fold with Math.Min or
        /// Math.Max and keep the folded value unchanged.
        /// </summary>
        public static bool fn_Min(FunctionCallParams p)
        {
            return Aggregate(p, (d1, d2) => Math.Min(d1, d2), (d1, cnt) => d1, true);
        }

        public static bool fn_Max(FunctionCallParams p)
        {
            return Aggregate(p, (d1, d2) => Math.Max(d1, d2), (d1, cnt) => d1, true);
        }

        /// <summary>
        /// Average: sums the values, then divides by the number of values folded; rows skipped as
        /// non-numeric are not counted, so 2, 4 and a non-numeric "x" give 6 / 2 = 3.
        /// </summary>
        public static bool fn_Avg(FunctionCallParams p)
        {
            return Aggregate(p, (d1, d2) => (d1 + d2), (d1, cnt) => d1 / cnt, true);
        }

        /// <summary>
        /// Sum: adds every numeric or date-time value in the group.
        /// </summary>
        public static bool fn_Sum(FunctionCallParams p)
        {
            return Aggregate(p, (d1, d2) => (d1 + d2), (d1, cnt) => d1, true);
        }

        /// <summary>
        /// Count: with the numeric flag off no value is read, so every row of the group counts, and
        /// the result keeps the default XML Schema int datatype.
        /// </summary>
        public static bool fn_Count(FunctionCallParams p)
        {
            return Aggregate(p, (d1, d2) => d1, (d1, cnt) => cnt, false);
        }

        /// <summary>
        /// Collects slot 1 of every row in each group into a NativeList, binds it as the group's
        /// aggregate value, then removes result rows left over from before this call.
        /// </summary>
        public static bool fn_ListOf(FunctionCallParams p)
        {
            if (p.Results.ColumnCount < 2)
            {
                return false;
            }
            // Timestamp captured before any row is written; the sweep at the end removes the rows
            // in the range up to it, while rows added during the call, or refreshed with
            // UpdateTimestamp, are kept.
            int ts = p.Results.Timestamp;

            OrderedMultiDictionary<TableRow, TableRow> res = GroupBy(p);
            foreach (TableRow row in res.Keys)
            {
                List<RdfValue> lst = new List<RdfValue>();
                foreach (TableRow row2 in res[row])
                {
                    // GetArguments gives the row in argument order; position 1 is the value being
                    // listed.
                    lst.Add(p.GetArguments(row2)[1]);
                }

                ApplyAggregateValue(row, res[row], new NativeList(lst.ToArray()), p);
            }

            // The range is copied into a list first so the table is not modified while it is being
            // enumerated.
            foreach (TableRow tr in new List<TableRow>(p.Results.GetTimestampRangeTo(ts)))
            {
                p.Results.RemoveRow(tr);
            }

            return true;
        }

        /// <summary>
        /// Groups input rows based upon row key (determined by ResultSetMetadata.GroupBy)
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private static OrderedMultiDictionary<TableRow, TableRow> GroupBy(FunctionCallParams p)
        {
            // Count of group by columns
            int gbc = 0;
            // Rows are grouped on the last GroupBy.Count positions of the projected argument row;
            // the leading positions (result and value) take no part. With 4 result columns and 2
            // group-by columns, v is 2 and the key positions are 2 and 3. Without metadata the key
            // is empty, so every row compares equal and lands in one group.
            if (p.Results.Functor.Metadata != null)
            {
                gbc = p.Results.Functor.Metadata.GroupBy.Count;
            }

            // Number of value columns (non-context, non-key) columns
            int v = p.Results.ColumnCount - gbc;

            // Aggregates have key column sets in order of GroupBy
            int[] pat = new int[p.Results.ColumnCount - v];
            for (int i = 0; i < p.Results.ColumnCount - v; i++)
            {
                pat[i] = i + v;
            }

            // Sort based upon above binding pattern (result rows will immediately follow aggregate rows)
            Comparison<TableRow> comparison = delegate(TableRow r1, TableRow r2)
                                                  {
                                                      return r1.CompareTo(r2, pat);
                                                  };
            // The false argument keeps a value from being stored twice under one key; each group's
            // values are the original input rows, while its key is a projected row.
            OrderedMultiDictionary<TableRow, TableRow> res = new OrderedMultiDictionary<TableRow, TableRow>(false, comparison);
            foreach (TableRow row in p.Rows)
            {
                res.Add(Project(row, p.ArgPattern, p.Results.Functor), row);
            }

            return res;
        }

        /// <summary>
        /// Sorts a group's rows for fn_RowNumber by the result metadata's OrderBy columns. Each
        /// ordering column is located by variable name among the function's arguments; columns
        /// whose variable is not an argument are ignored, and with none left the bag uses the
        /// default TableRow ordering. Rows that compare equal are all kept, since a bag allows
        /// duplicates.
        /// </summary>
        private static OrderedBag<TableRow> GetOrderedSet(FunctionCallParams p, ICollection<TableRow> rows)
        {
            // Create list of variables => variable indeces
            Dictionary<string, int> vars = new Dictionary<string, int>();
            for (int i = 0; i < p.Args.Functor.Arity; i++)
            {
                if (p.Args.Functor[i] is RdfVar)
                {
                    // A variable that appears more than once keeps its last position.
                    vars[p.Args.Functor[i].Value] = i;
                }
            }

            // Discover ordering variables
            List<int> os = new List<int>();
            List<int> ds = new List<int>();
            if (p.Results.Functor.Metadata != null)
            {
                for (int i = 0; i < p.Results.Functor.Metadata.OrderBy.Count; i++)
                {
                    ColumnOrderDescription cod = p.Results.Functor.Metadata.OrderBy[i];
                    if (vars.ContainsKey(cod.ColName))
                    {
                        os.Add(vars[cod.ColName]);
                        ds.Add(cod.Direction);
                    }
                }
            }

            // Create ordered bag
            OrderedBag<TableRow> ob;
            if (os.Count > 0)
            {
                int[] pat = os.ToArray();
                int[] order = ds.ToArray();
                Comparison<TableRow> comparison = delegate(TableRow r1, TableRow r2)
                                                      {
                                                          return r1.CompareTo(r2, pat, order);
                                                      };

                ob = new OrderedBag<TableRow>(comparison);
            }
            else
            {
                ob = new OrderedBag<TableRow>();
            }
            foreach (TableRow row in rows)
            {
                ob.Add(row);
            }

            return ob;
        }

        /// <summary>
        /// Numbers the rows of each group from 1 in the order GetOrderedSet gives and binds that
        /// number to slot 0. A row whose slot 0 is already bound to a different number is dropped,
        /// and rows not added or refreshed during the call are removed at the end, as in the
        /// aggregates.
        /// </summary>
        public static bool fn_RowNumber(FunctionCallParams p)
        {
            if (p.Results.ColumnCount < 1)
            {
                return false;
            }
            int ts = p.Results.Timestamp;

            OrderedMultiDictionary<TableRow, TableRow> res = GroupBy(p);
            foreach (TableRow row in res.Keys)
            {
                int cnt = 0;
                foreach (TableRow row2 in GetOrderedSet(p, res[row]))
                {
                    TableRow row3 = Project(row2, p.ArgPattern, p.Results.Functor);

                    cnt++;
                    // The count increases before the slot-0 check, so a skipped row still uses up
                    // its number.
                    RdfLiteral cntl = cnt;
                    if (row3[0] == null)
                    {
                        row3[0] = cntl;
                    }
                    else if (row3[0] != cntl)
                    {
                        continue;
                    }

                    // AddRow returning false means the row was not added; its timestamp is
                    // refreshed instead so the final sweep keeps it.
                    if (!p.Results.AddRow(row3, row2, null, p.Results.Functor.Metadata))
                    {
                        p.Results.UpdateTimestamp(row3);
                    }
                }
            }

            foreach (TableRow tr in new List<TableRow>(p.Results.GetTimestampRangeTo(ts)))
            {
                p.Results.RemoveRow(tr);
            }

            return true;
        }

        /// <summary>
        /// Shared driver for the numeric aggregates and Count. Input rows are grouped, each group's
        /// slot-1 values are folded with af and finished with gf, and the result becomes slot 0 of
        /// one projected row per input row in the group. Date-time values are folded as UTC OLE
        /// Automation dates and converted back afterwards. Finally every row the range up to the
        /// starting timestamp returns is removed, leaving the rows written or refreshed in this
        /// call.
        /// </summary>
        public static bool Aggregate(FunctionCallParams p, RowAggregateFunc af, GroupAggregateFunc gf, bool isNumericAggregate)
        {
            if (p.Results.ColumnCount < 2)
            {
                return false;
            }
            int ts = p.Results.Timestamp;

            OrderedMultiDictionary<TableRow, TableRow> res = GroupBy(p);
            foreach (TableRow row in res.Keys)
            {
                // NaN marks that no value has been folded yet, so the first numeric value is taken
                // as is; a group with no numeric values stays NaN.
                double d = double.NaN;
                // The result datatype defaults to XML Schema int and is otherwise taken from the
                // last value folded, so a group mixing integers and doubles is typed by whichever
                // came last.
                string type = "http://www.w3.org/2001/XMLSchema#int";
                int cnt = 0;
                bool isDateTime = false;

                // res[row] holds the original input rows of the group; each is projected again to
                // read its value from slot 1.
                foreach (TableRow row2 in res[row])
                {
                    TableRow row3 = Project(row2, p.ArgPattern, p.Results.Functor);
                    RdfLiteral val = null;
                    if (isNumericAggregate)
                    {
                        if (!(row3[1] is RdfLiteral))
                        {
                            continue;
                        }
                        val = (RdfLiteral)row3[1];

                        // Values that are neither numeric nor date-time are skipped and not
                        // counted.
                        if (!val.IsNumeric && !val.IsDateTime)
                        {
                            continue;
                        }
                        type = val.Datatype;

                        double val2;
                        if (val.IsDateTime)
                        {
                            DateTime dateTime = val;
                            // Converting to UTC first puts date-times with different offsets on
                            // one scale before Min, Max or Sum compare or add them.
                            val2 = dateTime.ToUniversalTime().ToOADate();
                            isDateTime = true;
                        }
                        else
                        {
                            val2 = (double)val;
                        }

                        if (double.IsNaN(d))
                        {
                            // Identity
                            d = val2;
                        }
                        else
                        {
                            // af folds each further value into the running result, so Sum over 2,
                            // 5 and 3 goes 2, 7, 10.
                            d = af(d, val2);
                        }
                    }

                    cnt++;
                }

                // For Count, d is still NaN here and gf ignores it in favour of cnt.
                d = gf(d, cnt);
                RdfValue vald;

                if (isDateTime)
                {
                    // The folded number is turned back into a DateTime; dateTime-typed results end
                    // in Z and keep milliseconds only when non-zero, while other date-time types
                    // are written as a date only.
                    DateTime dt = DateTime.FromOADate(d);
                    if (type == "http://www.w3.org/2001/XMLSchema#dateTime")
                    {
                        if (dt.Millisecond > 0)
                        {
                            vald = new RdfLiteral(dt.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"), type);
                        }
                        else
                        {
                            vald = new RdfLiteral(dt.ToString("yyyy-MM-ddTHH:mm:ssZ"), type);
                        }
                    }
                    else
                    {
                        vald = new RdfLiteral(dt.ToString("yyyy-MM-dd"), type);
                    }
                }
                else
                {
                    // Numbers are written with double.ToString in the current culture; an empty
                    // numeric group writes NaN.
                    vald = new RdfLiteral(d.ToString(), type);
                }

                ApplyAggregateValue(row, res[row], vald, p);
            }

            foreach (TableRow tr in new List<TableRow>(p.Results.GetTimestampRangeTo(ts)))
            {
                p.Results.RemoveRow(tr);
            }

            return true;
        }

        /// <summary>
        /// Writes the aggregate value into slot 0 of the projection of every row in the group and
        /// adds it to Results. A row whose slot 0 is already bound to a different value is dropped,
        /// and a row AddRow does not add has its timestamp refreshed instead.
        /// </summary>
        private static void ApplyAggregateValue(TableRow row, ICollection<TableRow> e, RdfValue val, FunctionCallParams p)
        {
            // Copy result row over
            foreach (TableRow row2 in e)
            {
                TableRow row3 = Project(row2, p.ArgPattern, p.Results.Functor);
                TableRow row4 = new TableRow(row3.Count);
                for (int i = 0; i < row3.Count; i++)
                {
                    row4[i] = row3[i];
                }
                // A bound slot 0 means the input already carried a value for the aggregate; the
                // row survives only if that value equals the computed one.
                if (row4[0] == null)
                {
                    row4[0] = val;
                }
                else if (row4[0] != val)
                {
                    continue;
                }

                if (!p.Results.AddRow(row4, row2, null, p.Results.Functor.Metadata))
                {
                    p.Results.UpdateTimestamp(row4);
                }
            }
        }

        /// <summary>
        /// Binds slot 0 to the first substring of slot 1 matched by the pattern in slot 2, or null
        /// when nothing matches; "abc123" with "[0-9]+" gives "123". An invalid pattern counts as
        /// no match, while a timeout makes the call fail.
        /// </summary>
        public static bool fn_regexp(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            if (args[1] != null && args[2] != null)
            {
                Match m;
                try
                {
                    m = Regex.Match(args[1].Value, args[2].Value, RegexOptions.None, RegexMatchTimeout);
                }
                catch (RegexMatchTimeoutException)
                {
                    return false;
                }
                catch (ArgumentException)
                {
                    m = Match.Empty;
                }

                if (m.Success)
                {
                    val = new RdfLiteral(m.Value);
                }

                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                }
                else
                {
                    return false;
                }
            }
            else if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds or takes apart an identifier URI. With slot 0 unbound, the text of each input is
        /// escaped and appended after "guid:_" with a leading "&amp;", so inputs whose text is a
        /// and b give "guid:_&amp;a&amp;b", and any unbound input fails the call. With slot 0
        /// bound, the identifier is split back into segments, which must number exactly one per
        /// input slot, and each is unescaped, parsed and then bound to its slot or checked against
        /// the value already there.
        /// </summary>
        public static bool fn_NewId(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            if (RdfValue.IsNull(args[0]))
            {
                // Generate guid
                string newGuid = "guid:_";
                // Slot 0 is known to be unbound in this branch, so the identifier is built from
                // inputs 1 onward in order.
                for (int i = 1; i < args.Count; i++)
                {
                    if (args[i] == null)
                    {
                        return false;
                    }
                    // Escaping turns an "&" inside a value into %26, so the reverse direction can
                    // split on "&" without ambiguity.
                    newGuid += "&" + Uri.EscapeDataString(args[i].ToString());
                }

                RdfUri val = new RdfUri(newGuid);
                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // The pattern starts each match at an "&", so the "guid:_" prefix is not taken as
                // a segment.
                MatchCollection mc = Regex.Matches(args[0].ToString(), @"&([^&]*)");
                if (mc.Count != args.Count - 1)
                {
                    return false;
                }

                for (int i = 0; i < mc.Count; i++)
                {
                    // RdfValue.Parse reads back text that ToString produced when the identifier
                    // was built, so the round trip depends on the two agreeing.
                    RdfValue rlv = RdfValue.Parse(Uri.UnescapeDataString(mc[i].Groups[1].Value));
                    if (args[i + 1] != null && args[i + 1] != rlv)
                    {
                        return false;
                    }

                    args[i + 1] = rlv;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the output of passing all of the body parts of the input
        /// to a well known hash function
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static bool fn_hash(FunctionCallParams p)
        {
            // Slots 1 onward are converted with ToString and concatenated with no separator, then
            // hashed with MD5 over their UTF-8 bytes; the 16 digest bytes become 32 lowercase hex
            // digits. Any unbound input fails the call, and because there is no separator only the
            // concatenated text affects the digest.
            TableRow args = p.ArgRow;

            RdfLiteral val = null;

            MD5 m = MD5.Create();
            string data = "";
            for (int i = 1; i < args.Count; i++)
            {
                if (args[i] == null)
                {
                    return false;
                }
                data += args[i].ToString();
            }

            byte[] hash = m.ComputeHash(new UTF8Encoding().GetBytes(data));
            string output = "";
            for (int i = 0; i < hash.Length; i++)
            {
                output += string.Format("{0:x2}", hash[i]);
            }

            val = new RdfLiteral(output);

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Produces a guid uri from a hash of the arguments
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static bool fn_genid(FunctionCallParams p)
        {
            // Computes the same digest as fn_hash over the same concatenation and prefixes it with
            // "guid:_", so equal inputs always produce the same URI.
            TableRow args = p.ArgRow;

            RdfUri val = null;

            MD5 m = MD5.Create();
            string data = "";
            for (int i = 1; i < args.Count; i++)
            {
                if (args[i] == null)
                {
                    return false;
                }
                data += args[i].ToString();
            }

            byte[] hash = m.ComputeHash(new UTF8Encoding().GetBytes(data));
            string output = "";
            for (int i = 0; i < hash.Length; i++)
            {
                output += string.Format("{0:x2}", hash[i]);
            }

            val = new RdfUri("guid:_" + output);

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Accumulates a list of tail elements (fifo)
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static bool fn_accumulator(FunctionCallParams p)
        {
            // Exactly three slots are required: a bound element in slot 1 and an existing
            // accumulator in slot 2, from which a new accumulator is built and bound to slot 0.
            TableRow args = p.ArgRow;

            RdfValue val = null;

            if (args.Count != 3 ||
                RdfValue.IsNull(args[1]) ||
                !(args[2] is NativeAccumulator))
            {
                return false;
            }

            val = new NativeAccumulator(args[1], (NativeAccumulator)args[2]);

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Binds slot 0 to the shared empty accumulator NativeAccumulator.Nil; only a single-slot
        /// call is accepted.
        /// </summary>
        public static bool fn_acc_nil(FunctionCallParams p)
        {
            // Assume unary unification: "="
            TableRow args = p.ArgRow;

            RdfValue val = null;
            if (args.Count != 1)
            {
                return false;
            }

            val = NativeAccumulator.Nil;

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// First element of the accumulator in slot 1; when First is null the call fails instead of
        /// binding nothing.
        /// </summary>
        public static bool fn_acc_first(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfValue val = null;
            if (args.Count != 2)
            {
                return false;
            }

            if (!(args[1] is NativeAccumulator))
            {
                return false;
            }

            val = ((NativeAccumulator)args[1]).First;

            if (val != null)
            {
                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Accumulator remaining after the first element; when Rest is null the call fails.
        /// </summary>
        public static bool fn_acc_rest(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfValue val = null;
            if (args.Count != 2)
            {
                return false;
            }

            if (!(args[1] is NativeAccumulator))
            {
                return false;
            }

            val = ((NativeAccumulator)args[1]).Rest;

            if (val != null)
            {
                if (RdfValue.IsNull(args[0]) || args[0] == val)
                {
                    args[0] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Converts the accumulator in slot 1 into a list with GetList and binds it.
        /// </summary>
        public static bool fn_acc_getlist(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfValue val = null;
            if (args.Count != 2)
            {
                return false;
            }

            if (!(args[1] is NativeAccumulator))
            {
                return false;
            }

            val = ((NativeAccumulator)args[1]).GetList();

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a list from a bound element in slot 1 and an existing list in slot 2; three slots
        /// are required and a tail that is not a NativeList fails the call.
        /// </summary>
        public static bool fn_list(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfValue val = null;

            if (args.Count != 3 ||
                RdfValue.IsNull(args[1]) ||
                !(args[2] is NativeList))
            {
                return false;
            }

            val = new NativeList(args[1], (NativeList)args[2]);

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Binds slot 0 to a new empty NativeList; a bound slot 0 must compare equal to an empty
        /// list.
        /// </summary>
        public static bool fn_list_nil(FunctionCallParams p)
        {
            // Assume unary unification: "="
            TableRow args = p.ArgRow;

            RdfValue val = null;
            if (args.Count != 1)
            {
                return false;
            }

            val = new NativeList();

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Joins the text of every element of the list in slot 1 using slot 2's text as separator,
        /// so elements a and b with "," give "a,b".
        /// </summary>
        public static bool fn_list_join(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfValue val = null;
            if (args.Count != 3)
            {
                return false;
            }

            if (!(args[1] is NativeList))
            {
                return false;
            }

            List<string> lst = new List<string>();
            // Each element contributes its Value text.
            for (int i = 0; i < ((NativeList)args[1]).Length; i++)
            {
                lst.Add(((NativeList)args[1])[i].Value);
            }

            val = new RdfLiteral(string.Join(args[2].Value, lst.ToArray()));

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// First element of the list in slot 1; the value is bound even when it is null.
        /// </summary>
        public static bool fn_list_first(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfValue val = null;
            if (args.Count != 2)
            {
                return false;
            }

            if (!(args[1] is NativeList))
            {
                return false;
            }

            val = ((NativeList)args[1]).First;

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rest of the list in slot 1; a null Rest fails the call.
        /// </summary>
        public static bool fn_list_rest(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfValue val = null;
            if (args.Count != 2)
            {
                return false;
            }

            if (!(args[1] is NativeList))
            {
                return false;
            }

            val = ((NativeList)args[1]).Rest;

            if (val == null)
            {
                return false;
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Element count of the list in slot 1, bound as a literal.
        /// </summary>
        public static bool fn_list_length(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfValue val = null;
            if (args.Count != 2)
            {
                return false;
            }

            if (!(args[1] is NativeList))
            {
                return false;
            }

            val = (RdfLiteral)((NativeList)args[1]).Length;
            if (val == null)
            {
                val = new NativeList();
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Element of the list in slot 1 at the index in slot 2, through NativeList's indexer; an
        /// IndexOutOfRangeException from that indexer makes the call fail.
        /// </summary>
        public static bool fn_list_member(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfValue val = null;
            if (args.Count != 3)
            {
                return false;
            }

            if (!(args[1] is NativeList) || !(args[2] is RdfLiteral))
            {
                return false;
            }

            // The index is read through RdfLiteral's implicit conversion to int.
            int ix = (RdfLiteral)args[2];

            try
            {
                val = ((NativeList)args[1])[ix];
            }
            catch (IndexOutOfRangeException)
            {
                return false;
            }

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Estimates how many statements match a pattern by summing GetCardinality over every data
        /// source of the query, truncated to an int. Four slots give subject, predicate and object;
        /// five slots add a context in front.
        /// </summary>
        public static bool fn_statcount(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;

            RdfLiteral val = null;
            double iSum = 0;
            if (args.Count < 4 || args.Count > 5)
            {
                return false;
            }

            // For each datasource, get the estimated cardinality
            for (int j = 0; j < p.CompiledQuery.Query.DataSources.Count; j++)
            {
                RdfUri dsu = (RdfUri)p.CompiledQuery.Query.DataSources[j].Functor.Name;
                DataSource currentDS = p.CompiledQuery.Model.DataSources[dsu];

                Statement st = new Statement();
                for (int i = 1; i < args.Count; i++)
                {
                    // 4 - args.Count + i aligns the last input with statement position 3: with 5
                    // slots inputs 1 to 4 land in positions 0 to 3, with 4 slots inputs 1 to 3
                    // land in positions 1 to 3 and position 0 stays null.
                    st[4 - args.Count + i] = (args[i] is RdfNull ? null : args[i]);
                }

                // The selector flags each bound position; the context flag is set only in the
                // five-slot form.
                ColumnSelector s = 0;
                if (st[0] != null && args.Count == 5)
                {
                    s |= ColumnSelector.C;
                }
                if (st[1] != null)
                {
                    s |= ColumnSelector.S;
                }
                if (st[2] != null)
                {
                    s |= ColumnSelector.P;
                }
                if (st[3] != null)
                {
                    s |= ColumnSelector.O;
                }

                // Each data source's estimate is added to the sum, so a query with no data sources
                // gives 0.
                iSum += currentDS.GetCardinality(st, s, null);
            }

            val = (int)iSum;

            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Binds slot 0 to null; with exactly one slot it succeeds when slot 0 is unbound or
        /// compares equal to null.
        /// </summary>
        public static bool fn_null(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;
            if (args.Count != 1)
            {
                return false;
            }

            RdfValue val = null;
            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires five slots and binds slot 0 to null as fn_null does; slots 1 to 4 are not read.
        /// </summary>
        public static bool fn_match(FunctionCallParams p)
        {
            TableRow args = p.ArgRow;
            if (args.Count != 5)
            {
                return false;
            }

            RdfValue val = null;
            if (RdfValue.IsNull(args[0]) || args[0] == val)
            {
                args[0] = val;
            }
            else
            {
                return false;
            }

            return true;
        }
    }
}
