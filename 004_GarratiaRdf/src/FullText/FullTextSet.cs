using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Garratia.Rdf.FullText
{
	/// <summary>
	/// Expression for a set of alternative word patterns.
	/// </summary>
	public class FullTextSet
	{
		/// <summary>
		/// Pattern options for this set.
		/// </summary>
		public FullTextSetOption Options { get; set; }
		/// <summary>
		/// Collection of patterns that are used to match values.
		/// </summary>
		public List<FullTextPattern> Patterns { get { return _patterns; } }
		private List<FullTextPattern> _patterns = new List<FullTextPattern>();

		/// <summary>
		/// Converts the pattern to a string representation.
		/// </summary>
		/// <returns>String representation of the pattern.</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			if (_patterns.Count > 0 && this.Options == FullTextSetOption.IsNotOneOf) sb.Append("!");
			if (_patterns.Count > 0) sb.Append("{");
			String sep = "";
			foreach (FullTextPattern pattern in _patterns)
			{
				sb.Append(sep);
				sb.Append(pattern);
				sep = " ";
			}
			if (_patterns.Count > 0) sb.Append("}");
			return sb.ToString();
		}
		/// <summary>
		/// Converts the expression to a SQL string.
		/// </summary>
		/// <returns>SQL string representation of expression.</returns>
		public string ToSqlString()
		{
			if (_patterns.Count == 0) return "";
			StringBuilder sb = new StringBuilder();
			if (_patterns.Count > 0 && this.Options == FullTextSetOption.IsNotOneOf) sb.Append("NOT ");
			if (_patterns.Count > 1) sb.Append("(");
			String sep = "";
			foreach (FullTextPattern pattern in _patterns)
			{
				sb.Append(sep);
				sb.Append(pattern.ToSqlString());
				sep = " OR ";
			}
			if (_patterns.Count > 1) sb.Append(")");
			return sb.ToString();
		}
	}
}
