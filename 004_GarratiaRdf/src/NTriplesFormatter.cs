/*
 * Writes N-Triples: one line a statement, subject, predicate and object separated by spaces and
 * ending with " .". URIs are written as <uri>, blank nodes as _:label and literals in their quoted,
 * escaped form. The statements are those given at construction or, if none, the data source's
 * statements in the graph the options name.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Garratia.Rdf
{
	public class NTriplesFormatter : RdfFormatter
	{
		protected IEnumerable<Statement> _statements;

		public NTriplesFormatter()
		{
		}

		public NTriplesFormatter(DataSource datasource, RdfFormatterOptions options)
			: base(datasource, options)
		{
		}

		public NTriplesFormatter(IEnumerable<Statement> statements)
		{
			_statements = statements;
		}

		public override void Write(TextWriter textWriter)
		{
			IEnumerable<Statement> statements = _statements ?? m_DataSource.GetStatements(GetContext(), null, null, null);
			foreach (Statement statement in statements)
			{
				Write(textWriter, statement.Subject);
				textWriter.Write(" ");
				Write(textWriter, statement.Predicate);
				textWriter.Write(" ");
				Write(textWriter, statement.Object);
				textWriter.WriteLine(" .");
			}
		}

		protected void Write(TextWriter textWriter, RdfValue value)
		{
			RdfUri uri = value as RdfUri;
			if ((object)uri != null && uri.IsBlank)
			{
				textWriter.Write("_:" + uri.Value.Substring(RdfUri.BlankPrefix.Length));
			}
			else if ((object)uri != null)
			{
				textWriter.Write("<" + EscapeUri(uri.Value) + ">");
			}
			else
			{
				textWriter.Write(value.ToString());
			}
		}

		private static string EscapeUri(string uri)
		{
			StringBuilder sb = new StringBuilder(uri.Length);
			foreach (char c in uri)
			{
				if (c <= ' ' || c == '<' || c == '>' || c == '"' || c == '\\')
					sb.AppendFormat("\\u{0:X4}", (int)c);
				else
					sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
