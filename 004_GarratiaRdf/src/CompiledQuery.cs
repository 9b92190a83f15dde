/*
 * Declares two data holders marked with SerializeAs names: one pairs a compiled client sub-query
 * with a URI, and one pairs a URI with an RDF value.
 */
using Garratia.Sparql;
using System;
using System.Data.SqlTypes;
using System.Xml.Serialization;


namespace Garratia.Rdf
{
    [SerializeAs("compiledSubQuery")]
    public class CompiledSubQuery
    {
        public RdfUri Uri
        {
            get;
            set;
        }

        public CompiledClientQuery SubQuery
        {
            get;
            set;
        }
    }

    [SerializeAs("compiledQueryMessage")]
    public class CompiledQueryMessage
    {
        public RdfUri Uri;
        public RdfValue Value;
    }
}
