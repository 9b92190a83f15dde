/*
 * Holds compiled client queries keyed by their subquery URI.
 */
using System.Collections.Generic;

namespace Garratia.Rdf
{
    public class CompilerContext
    {
        public Dictionary<RdfUri, CompiledClientQuery> SubQueries = new Dictionary<RdfUri, CompiledClientQuery>();
    }
}
