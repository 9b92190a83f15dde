/*
 * Rewrites SPARQL query text so that constant URIs and literals become numbered @p parameters, and
 * caches the text between constants as templates. A new query is parsed once, ConstantFinder
 * locates its constants, and the remaining text is split into segments that form a QueryTemplate.
 * Later queries are matched against cached templates by string comparison alone, without
 * reparsing. Templates are bucketed by a prefix of their first segment, and all buckets share one
 * prefix length, guarded by a reader-writer lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Garratia.Sparql;

namespace Garratia.Rdf
{
	/// <summary>
	/// Class that runs on client to detect constants and replace with parameters
	/// </summary>
	public class AutoParameterizer
	{
		/// <summary>
		/// Buckets of templates keyed by the first _keyLength characters of each template's first
		/// segment.
		/// </summary>
		MruCache<List<QueryTemplate>> _templates = new MruCache<List<QueryTemplate>>();
		ReaderWriterLockSlim _lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
		/// <summary>
		/// Length of every bucket key. It stays int.MaxValue until the first template is added, so
		/// lookups fail until then, and it shrinks to the shortest first segment seen.
		/// </summary>
		int _keyLength = int.MaxValue;

		/// <summary>
		/// Change constants in the query to parameters to try and avoid creating 
		/// excessive query template names
		/// </summary>
		/// <param name="query"></param>
		/// <param name="qps"></param>
		/// <returns></returns>
		public string AutoParameterize(string query, out QueryParameters qps)
		{
			QueryTemplate qt = GetMatchingTemplate(query);
			if (qt != null)
			{
				return qt.GetQuery(out qps);
			}
			return Parameterize(query, out qps);
		}

		private string Parameterize(string query, out QueryParameters qps)
		{
			Garratia.Sparql.SparqlExpression expr = Garratia.Sparql.SparqlExpression.Parse(query);
			
			ConstantFinder cf = new ConstantFinder(query);

			if (expr.Command.OutputPattern != null)
				cf.Walk(expr.Command.OutputPattern);
			
			cf.Walk(expr.Command.Condition);

			int index = 0;
			int i = 0;
			List<string> strs = new List<string>();

			// Cuts the query around each constant's inclusive [start, end] span, sorted by start;
			// e.g. constants at 10..14 and 20..22 yield segments [0,10), [15,20) and the tail from
			// 23. If the last constant ends the query, no tail segment is added.
			while (index < query.Length)
			{
				if (i < cf.QueryParams.Count)
				{
					int len = cf.QueryParams[i].start - index;
					strs.Add(query.Substring(index, len));
					index = cf.QueryParams[i].end + 1;
					i++;
				}
				else
				{
					strs.Add(query.Substring(index));
					break;
				}
			}

			if (cf.QueryParams.Count > 0)
			{
				QueryTemplate qt = new QueryTemplate();
				qt.QueryParams = cf.QueryParams;
				qt.QuerySegments = strs;
				AddTemplate(qt);
				return qt.GetQuery(out qps);
			}

			// With no constants, the query is returned unchanged with no parameters and nothing is
			// cached.
			qps = null;
			return query;
		}

		private void AddTemplate(QueryTemplate qt)
		{
			int len = qt.QuerySegments[0].Length;
			_lock.EnterWriteLock();
			try
			{
				// A shorter first segment would not fit the current key length, so the key shrinks
				// and every stored template is rekeyed; e.g. 30-character keys become 20 when a
				// template with a 20-character first segment arrives.
				if (len < _keyLength)
				{
					_keyLength = len;
					MapTemplate(qt);
					Remap();
				}
				else
				{
					MapTemplate(qt);
				}
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		private void Remap()
		{
			List<QueryTemplate> list = new List<QueryTemplate>();
			// All templates are collected before clearing so none are lost while rekeying.
			foreach (string key in _templates.Keys)
			{
				foreach (QueryTemplate t in _templates[key])
				{
					list.Add(t);
				}
			}
			_templates.Clear();
			foreach (QueryTemplate t in list)
			{
				MapTemplate(t);
			}
		}

		private void MapTemplate(QueryTemplate qt)
		{
			string str = qt.QuerySegments[0].Substring(0, _keyLength);
			if(!_templates.ContainsKey(str))
			{
				_templates[str] = new List<QueryTemplate>();
			}
			_templates[str].Add(qt);
		}

		private QueryTemplate GetMatchingTemplate(string query)
		{
			// A query shorter than the key cannot share any bucket's prefix.
			if (query.Length < _keyLength)
				return null;
			string key = query.Substring(0, _keyLength);
			_lock.EnterReadLock();
			try
			{
				if (_templates.ContainsKey(key))
				{
					foreach (QueryTemplate tmpl in _templates[key])
					{
						QueryTemplate match = GetMatch(tmpl, query);
						if (match != null)
						{
							return match;
						}
					}
				}
			}
			finally
			{
				_lock.ExitReadLock();
			}
			return null;
		}

		private QueryTemplate GetMatch(QueryTemplate qt, string query)
		{
			QueryTemplate match = null;
			int i = 0;
			for (int n = 0; n < qt.QuerySegments.Count; n++)
			{
				string segment = qt.QuerySegments[n];
				// Each segment must start exactly where the previous text ended; the text up to
				// the next segment's first occurrence is taken as the constant.
				if (query.IndexOf(segment, i) != i)
				{
					return null;
				}
				if (match == null)
				{
					match = new QueryTemplate();
					match.QuerySegments = new List<string>();
					match.QueryParams = new List<QueryParam>();
				}
				match.QuerySegments.Add(segment);
				i += segment.Length;
				if (n < qt.QuerySegments.Count - 1)
				{
					int j = query.IndexOf(qt.QuerySegments[n + 1], i);
					if (j == -1)
					{
						return null;
					}
					Token tk = GetToken(query.Substring(i, j - i));
					match.QueryParams.Add(new QueryParam() { token = tk });
					i = j;
				}
			}
			// Characters left after the last segment mean the query is longer than the template.
			if (i != query.Length)
			{
				return null;
			}
			return match;
		}

		private Token GetToken(string s)
		{
			// Constant text is classified by shape: "<...>" becomes a URI without brackets, quoted
			// text stays a literal, true or false becomes an xsd:boolean literal, text without a
			// dot an xsd:int literal (42 gives "42"^^<...#int>), and anything else an xsd:double
			// literal.
			if (s.StartsWith("<"))
				return new Token(s.Substring(1, s.Length - 2), TokenType.Uri);
			if (s.StartsWith("\""))
				return new Token(s, TokenType.Literal);
			if(s == "true" || s == "false")
				return new Token("\"" + s.ToLower() + "\"^^<http://www.w3.org/2001/XMLSchema#boolean>", TokenType.Literal);

			if (s.IndexOf(".") == -1)
				return new Token("\"" + s.ToLower() + "\"^^<http://www.w3.org/2001/XMLSchema#int>", TokenType.Literal);
			return new Token("\"" + s.ToLower() + "\"^^<http://www.w3.org/2001/XMLSchema#double>", TokenType.Literal);
		}
	}
}
