/*
 * The per-model caches of compiled query plans, parsed SPARQL expressions and XSPARQL transforms,
 * each keyed by the query text (or the query's cache key). They keep the most recently used
 * entries.
 */
using Garratia.Sparql;
using Garratia.Sparql.XSparql;

namespace Garratia.Rdf
{
	public class QueryPlanCache : MruCache<CompiledClientQueryPlan>
	{
	}

	public class SparqlExpressionCache : MruCache<SparqlExpression>
	{
	}

	public class TransformationCache : MruCache<XSparqlTransform>
	{
	}
}
