/*
 * Reads N-Triples: one statement a line, subject (<uri> or _:label), predicate (<uri>) and object
 * (<uri>, _:label or a literal with an optional @lang or ^^<datatype>), ending with a period.
 * Blank lines and # comment lines are skipped. Every statement goes into the graph the options
 * name (the null graph by default). Blank node labels map to fresh blank nodes, the same label to
 * the same node within one Parse. A malformed line throws RdfReaderException with its line number,
 * unless the options say to continue after errors, in which case the line is skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Garratia.Rdf
{
	public class NTriplesReader : RdfReader
	{
		private Dictionary<string, RdfUri> m_bnodes = new Dictionary<string, RdfUri>();
		private string m_line;
		private int m_pos;
		private int m_lineNumber;

		public NTriplesReader(DataSource datasource) : base(datasource) { }

		public NTriplesReader(DataSource datasource, RdfReaderOptions options) : base(datasource, options) { }

		/// <summary>
		/// Whether a fourth term, the graph, may follow the object.
		/// </summary>
		protected virtual bool AllowContext
		{
			get { return false; }
		}

		public override int Parse(TextReader textReader)
		{
			int count = 0;
			m_bnodes.Clear();
			m_lineNumber = 0;
			while ((m_line = textReader.ReadLine()) != null)
			{
				m_lineNumber++;
				m_pos = 0;
				SkipWhite();
				if (m_pos >= m_line.Length || m_line[m_pos] == '#') continue;
				try
				{
					RdfUri subject = ReadResource();
					SkipWhite();
					RdfUri predicate = ReadResource();
					if (predicate.IsBlank) Error("Predicate must be a URI.");
					SkipWhite();
					RdfValue obj = ReadObject();
					SkipWhite();
					RdfUri context = m_options.Context;
					if (AllowContext && m_pos < m_line.Length && m_line[m_pos] != '.')
					{
						context = ReadResource();
						SkipWhite();
					}
					if (m_pos >= m_line.Length || m_line[m_pos] != '.') Error("'.' expected.");
					m_pos++;
					SkipWhite();
					if (m_pos < m_line.Length && m_line[m_pos] != '#') Error("End of line expected.");
					m_ds.Add(context, subject, predicate, obj);
					count++;
				}
				catch (RdfReaderException)
				{
					if (!m_options.ContinueAfterError) throw;
				}
			}
			return count;
		}

		private void Error(string message)
		{
			throw new RdfReaderException(message, m_lineNumber, m_pos);
		}

		private void SkipWhite()
		{
			while (m_pos < m_line.Length && (m_line[m_pos] == ' ' || m_line[m_pos] == '\t')) m_pos++;
		}

		private RdfUri ReadResource()
		{
			if (m_pos < m_line.Length && m_line[m_pos] == '<')
			{
				int end = m_line.IndexOf('>', m_pos + 1);
				if (end < 0) Error("'>' expected.");
				string uri = RdfValue.Unescape(m_line.Substring(m_pos + 1, end - m_pos - 1));
				m_pos = end + 1;
				return new RdfUri(uri, false);
			}
			if (m_pos + 1 < m_line.Length && m_line[m_pos] == '_' && m_line[m_pos + 1] == ':')
			{
				int start = m_pos + 2;
				m_pos = start;
				while (m_pos < m_line.Length && (Char.IsLetterOrDigit(m_line[m_pos]) || m_line[m_pos] == '_' || m_line[m_pos] == '-' || m_line[m_pos] == '.'))
					m_pos++;
				// a period right after the label ends the statement
				while (m_pos > start && m_line[m_pos - 1] == '.') m_pos--;
				if (m_pos == start) Error("Blank node label expected.");
				string label = m_line.Substring(start, m_pos - start);
				RdfUri node;
				if (!m_bnodes.TryGetValue(label, out node))
					m_bnodes[label] = node = RdfUri.NewBlankNode();
				return node;
			}
			Error("URI or blank node expected.");
			return null;
		}

		private RdfValue ReadObject()
		{
			if (m_pos >= m_line.Length || m_line[m_pos] != '"')
				return ReadResource();
			int start = m_pos;
			m_pos++;
			while (m_pos < m_line.Length && m_line[m_pos] != '"')
			{
				if (m_line[m_pos] == '\\') m_pos++;
				m_pos++;
			}
			if (m_pos >= m_line.Length) Error("'\"' expected.");
			m_pos++;
			if (m_pos < m_line.Length && m_line[m_pos] == '@')
			{
				m_pos++;
				while (m_pos < m_line.Length && (Char.IsLetterOrDigit(m_line[m_pos]) || m_line[m_pos] == '-')) m_pos++;
			}
			else if (m_pos + 1 < m_line.Length && m_line[m_pos] == '^' && m_line[m_pos + 1] == '^')
			{
				m_pos += 2;
				if (m_pos >= m_line.Length || m_line[m_pos] != '<') Error("Datatype expected.");
				int end = m_line.IndexOf('>', m_pos);
				if (end < 0) Error("'>' expected.");
				m_pos = end + 1;
			}
			try
			{
				return RdfValue.Parse(m_line.Substring(start, m_pos - start));
			}
			catch (FormatException ex)
			{
				Error(ex.Message);
				return null;
			}
		}
	}
}
