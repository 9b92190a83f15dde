/*
 * Shares subquery results by URI so each subquery executes once per run.
 */
using System.Collections.Generic;

namespace Garratia.Rdf
{
    public class CompileQueryContext
    {
        public Dictionary<RdfUri, Table> SubQueryResults = new Dictionary<RdfUri, Table>();
    }
}
