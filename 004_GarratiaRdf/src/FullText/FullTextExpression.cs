using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Garratia.Rdf.FullText
{
	/// <summary>
	/// Exception for a failure to parse a full text expression.
	/// </summary>
	public class FullTextExpressionException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the FullTextExpressionException class.
		/// </summary>
		/// <param name="message">Description of exception.</param>
		public FullTextExpressionException(String message) : base(message) { }

		/// <summary>
		/// Creates a FullTextExpressionException exception for an invalid expression.
		/// </summary>
		/// <param name="description">Description of the error.</param>
		/// <param name="pos">Error position.</param>
		/// <returns>A FullTextExpressionException initialized with a description of the error.</returns>
		public static FullTextExpressionException InvalidExpression(String description, int pos)
		{
			return new FullTextExpressionException(String.Format("Invalid full text expression (offset:{0}): {1}", pos, description));
		}
		/// <summary>
		/// Creates a FullTextExpressionException exception for an invalid expression.
		/// </summary>
		/// <param name="description">Description of the error.</param>
		/// <returns>A FullTextExpressionException initialized with a description of the error.</returns>
		public static FullTextExpressionException InvalidExpression(String description)
		{
			return new FullTextExpressionException(String.Format("Invalid full text expression: {0}", description));
		}
	}

	/// <summary>
	/// An expression of one or more full text pattern sets.
	/// </summary>
	public class FullTextExpression
	{
		private List<FullTextSet> _sets = new List<FullTextSet>();

		/// <summary>
		/// Collection of sets that make up the expression.
		/// </summary>
		public List<FullTextSet> Sets { get { return _sets; } }

		/// <summary>
		/// Parses a full text expression and returns an expression object.
		/// </summary>
		/// <param name="expressionString">A full text expression string.</param>
		/// <returns>Full text expression object.</returns>
		public static FullTextExpression Parse(string expressionString)
		{
			FullTextExpressionParser parser = new FullTextExpressionParser();
			return parser.Parse(expressionString);
		}
		/// <summary>
		/// Converts the expression to a string representation.
		/// </summary>
		/// <returns>String representation of expression.</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			bool simpleExpression = true;
			foreach (FullTextSet set in _sets)
			{
				sb.Append(set);
				simpleExpression = simpleExpression && set.Patterns.Count <= 1 && set.Options == FullTextSetOption.IsOneOf;
			}
			if (simpleExpression)
			{
				sb = sb.Replace("}{", " ").Replace("{", "").Replace("}", "");
			}
			return sb.ToString();
		}
		/// <summary>
		/// Converts the expression to a SQL string.
		/// </summary>
		/// <returns>SQL string representation of expression.</returns>
		public string ToSqlString()
		{
			StringBuilder sb = new StringBuilder();
			string sep = "";
			foreach (FullTextSet set in _sets)
			{
				sb.Append(sep);
				sb.Append(set.ToSqlString());
				sep = " AND ";
			}
			return sb.ToString();
		}

	}
}
