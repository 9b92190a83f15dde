/*
 * Pairs a URI with a nested query that AbstractQuery clones and binds.
 */
using System;

namespace Garratia.Rdf
{
    public class SubQuery
    {

        public RdfUri Uri { get; set; }

        public AbstractQuery Query { get; set; }

        public SubQuery()
        {
        }
    }
}
