using System;
using System.Collections.Generic;
using Garratia.Sparql;
using System.IO;

namespace Garratia.Rdf
{
	/// <summary>
	/// Options which may be specified to the QueryParser Parse method.
	/// </summary>
	public class QueryParserOptions
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="QueryParserOptions"/> class.
		/// </summary>
		public QueryParserOptions()
		{
			Namespaces = new Dictionary<string, string>();
			SparqlParseMode = ParseMode.Extended;
			AllowAutoParameterization = false;
			IncludeDebugInfo = false;
			DisableQuadVisibilityOfTripleGraphs = false;
		}
		/// <summary>
		/// Collection of namespace prefix to Uri maps, which act in addition to, or with
		/// higher precidence than than Model.Namespaces.
		/// </summary>
		public Dictionary<string, string> Namespaces { get; private set; }

		/// <summary>
		/// Query parse mode. Default is ParseMode.Extended.
		/// </summary>
		public ParseMode SparqlParseMode { get; set; }

		/// <summary>
		/// Automatic Query Paramertization converts constants in the query into parameters,
		/// allowing the query plans to be reused, i.e.; increasing performance.
		/// </summary>
		public bool AllowAutoParameterization { get; set; }

		/// <summary>
		/// When set to true, information of the source location of an RDF value or other
		/// operator in the query is included in the AbstractQuery. This feature can be
		/// used to help detect the source of exceptions in queries. Note, enabling this
		/// option will increase the memory footprint of the AbstractQuery and will also
		/// slow down query evaluation. By default, this option is false.
		/// </summary>
		public bool IncludeDebugInfo { get; set; }

		/// <summary>
		/// By default RdfCore will populate the Graph associated with triples when the triple
		/// is added, updated or removed from a GraphContainer when the triple is in a Quad. This
		/// will lead to all quads being visisble inside and outside of Graph Containers. Setting
		/// this option to true will treat quads as triples, that is, quads contained in a
		/// GraphContainer will only be visible inside that container. Setting this value to true
		/// may have substantial performance improvments where there are large numbers of
		/// GraphContainers.
		/// </summary>
		public bool DisableQuadVisibilityOfTripleGraphs { get; set; }
	}
	/// <summary>
	/// This abstract class is a base class for SPARQL parsers
	/// </summary>
	public abstract class QueryParser
	{
		/// <summary>
		/// When overriden in a derived class, parses a sparql query and returns an AbstractQuery object
		/// </summary>
		/// <param name="query">A TextReader containing the sparql query</param>
		/// <param name="model">The model containing the data which the query will be applied against</param>
		/// <returns>An AbstractQuery instance</returns>
		public abstract AbstractQuery Parse(TextReader query, Model model);

		QueryParserOptions m_options;

		/// <summary>
		/// Additional options for query parser
		/// </summary>
		public QueryParserOptions Options
		{
			get
			{
				if (m_options == null)
				{
					m_options = new QueryParserOptions();
				}

				return m_options;
			}
			set
			{
				m_options = value;
			}
		}

		/// <summary>
		/// Parses a sparql query and returns an AbstractQuery object
		/// </summary>
		/// <param name="query">The SPARQL query string to parse</param>
		/// <param name="model">The model containing the data which the query will be applied against</param>
		/// <returns>An AbstractQuery instance</returns>
		public AbstractQuery Parse(string query, Model model)
		{
			ProfileTimer pt = new ProfileTimer();
			AbstractQuery q = model.AbstractQueryCache.Get(query); // Check query cache

			if (q == null)
			{
                q = Parse(new StringReader(query), model); // Parse query into an AbstractQuery
                model.AbstractQueryCache.Add(query, q); // Store it in query cache
				model.LastQueryProfile.CachedExpressionUsed = true;
				model.LastQueryProfile.ExpressionParseTime = 0;
				model.LastQueryProfile.CachedAbstractQueryUsed = false;
			}
			else
			{
				model.LastQueryProfile.CachedAbstractQueryUsed = true;
			}

			model.LastQueryProfile.AbstractQueryCompileTime = pt.Value.Ticks;
			model.LastQueryProfile.AbstractQueryCompileTime -= model.LastQueryProfile.ExpressionParseTime;

			return q;
		}
	}
}
