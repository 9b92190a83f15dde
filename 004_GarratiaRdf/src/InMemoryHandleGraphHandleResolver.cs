/*
 * Adapts an InMemoryHandleGraph to the resolver interface by forwarding every handle and value
 * lookup to that graph's single handle table, so the graph-URI overloads ignore the URI.
 */
using System.Collections.Generic;

namespace Garratia.Rdf
{
    public class InMemoryHandleGraphHandleResolver : RdfHandleResolver
    {
        private InMemoryHandleGraph _graph;

        public InMemoryHandleGraphHandleResolver(InMemoryHandleGraph graph)
        {
            this._graph = graph;
        }

        public override RdfHandle GetHandle(RdfValue v)
        {
            return _graph.GetHandle(v);
        }

        public override RdfValue GetValue(RdfValue v)
        {
            // Non-handle values pass through unchanged, and a handle missing from the graph's
            // table resolves to null.
            if (v is RdfHandle)
            {
                return _graph.GetValue((RdfHandle)v);
            }
            return v;
        }
        public override RdfHandle GetGraphHandle(RdfValue v, RdfUri graphUri)
        {
            return GetHandle(v);
        }
        public override RdfValue GetGraphValue(RdfValue v, RdfUri graphUri)
        {
            return GetValue(v);
        }
        public override void CreateGraphHandles(IEnumerable<RdfValue> values, RdfUri graphUri)
        {
            foreach (RdfValue v in values)
            {
                // Called only to register each value under its hash; the returned handle is
                // discarded.
                _graph.GetHandle(v);
            }
        }
    }
}
