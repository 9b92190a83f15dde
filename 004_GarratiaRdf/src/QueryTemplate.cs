using System;
using System.Collections.Generic;
using System.Text;
using Garratia.Sparql;

namespace Garratia.Rdf
{
	/// <summary>
	/// Query template with parameters
	/// </summary>
	public class QueryTemplate
	{
		/// <summary>
		/// Parameters
		/// </summary>
		public List<QueryParam> QueryParams;

		/// <summary>
		/// Parts of the query string
		/// </summary>
		public List<string> QuerySegments;

		/// <summary>
		/// Generate query text with parameters
		/// </summary>
		/// <param name="qps"></param>
		/// <returns></returns>
		public string GetQuery(out QueryParameters qps)
		{
			StringBuilder sb = new StringBuilder();
			qps = new QueryParameters();
			for (int i = 0; i < QuerySegments.Count; i++)
			{
				sb.Append(QuerySegments[i]);
				if (i < QueryParams.Count)
				{
					sb.AppendFormat("@p{0}", i);
					qps.Add("p" + i, GetRdfValue(QueryParams[i].token));
				}
			}
			return sb.ToString();
		}

		private RdfValue GetRdfValue(Token tk)
		{
			if (tk.Type == TokenType.Literal)
			{
				return RdfValue.Parse(tk.Value);
			}
			return new RdfUri(tk.Value, false);
		}
	}
}
