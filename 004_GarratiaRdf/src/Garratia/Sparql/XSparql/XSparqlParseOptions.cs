/*
 * Holds settings for parsing XSparql: compiler options, query parameters and two flags; querying
 * all data sources starts off and batch execution starts on.
 */
using Garratia.Rdf;

namespace Garratia.Sparql.XSparql
{
    public class XSparqlParseOptions
    {
        public AbstractQueryCompilerOptions SparqlQueryOptions { get; set; }
        public QueryParameters QueryParameters { get; set; }
        public bool QueryAllDataSources { get; set; }
        public bool BatchQueryExecution {get; set;}

        public XSparqlParseOptions()
        {
            QueryAllDataSources = false;
            BatchQueryExecution = true;
        }
    }

}
