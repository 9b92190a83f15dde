/*
 * ProfileTimer measures wall-clock time since its construction; QueryExecutionProfile is a plain
 * record of query timings, row count, source, parameters and flags for whether a cached
 * expression, abstract query or plan was used.
 */
using System;

namespace Garratia.Rdf
{
    class ProfileTimer
    {
        DateTime _start = DateTime.Now;
        public TimeSpan Value { get { return DateTime.Now - _start; } }
    }

    public class QueryExecutionProfile
    {
        public long TotalTime { get; set; }

        public long RowCount { get; set; }

        public string Source { get; set; }
        public string Parameters { get; set; }

        public bool CachedExpressionUsed { get; set;}
        public long ExpressionParseTime { get; set;}

        public bool CachedAbstractQueryUsed { get; set;}
        public long AbstractQueryCompileTime { get; set;}


        public bool CachedQueryPlanUsed { get; set;}
        public long CompiledQueryCompileTime { get; set;}

        public long ExecutionTime { get; set;}
    }
}
