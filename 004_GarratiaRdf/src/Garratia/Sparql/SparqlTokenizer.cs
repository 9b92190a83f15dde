/*
 * Splits SPARQL text into tokens for the recursive descent parser. Whitespace and # comments are
 * skipped before every read. GetToken reads one token of any kind; GetConstant, GetChars and GetInt
 * read only when the text at the current position matches and otherwise leave the position where
 * it was (after the skipped whitespace). A word is never matched as the start of a longer word, so
 * GetConstant("a") does not match "abc" and GetChars("str|lang", true) does not match "strlen".
 * Mark stores the current position and returns it; Rewind goes back to the last mark, or to a given
 * position. Bare words come back as Name tokens, whether or not IsKeyword lists them; numbers and
 * true/false come back as typed literals.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Garratia.Rdf;

namespace Garratia.Sparql
{
	public class SparqlTokenizer
	{
		private const string XsdNs = "http://www.w3.org/2001/XMLSchema#";

		private static readonly Regex g_Uri = new Regex(@"\G<([^<>""{}|^`\\\s]*)>", RegexOptions.Compiled);
		private static readonly Regex g_Var = new Regex(@"\G[?$]([A-Za-z0-9_]+)", RegexOptions.Compiled);
		private static readonly Regex g_Param = new Regex(@"\G@([A-Za-z_][A-Za-z0-9_]*)", RegexOptions.Compiled);
		private static readonly Regex g_BNode = new Regex(@"\G_:([A-Za-z0-9_]([A-Za-z0-9_.\-]*[A-Za-z0-9_\-])?)", RegexOptions.Compiled);
		private static readonly Regex g_Anon = new Regex(@"\G\[\s*\]", RegexOptions.Compiled);
		private static readonly Regex g_Number = new Regex(@"\G[+\-]?([0-9]+(\.[0-9]+)?|\.[0-9]+)([eE][+\-]?[0-9]+)?", RegexOptions.Compiled);
		private static readonly Regex g_QName = new Regex(@"\G([A-Za-z][A-Za-z0-9_.\-]*)?:([A-Za-z0-9_]([A-Za-z0-9_.\-]*[A-Za-z0-9_\-])?)?", RegexOptions.Compiled);
		private static readonly Regex g_Name = new Regex(@"\G[A-Za-z_]([A-Za-z0-9_\-]*[A-Za-z0-9_])?", RegexOptions.Compiled);
		private static readonly Regex g_Lang = new Regex(@"\G@[A-Za-z]+(-[A-Za-z0-9]+)*", RegexOptions.Compiled);
		private static readonly Regex g_Int = new Regex(@"\G[0-9]+", RegexOptions.Compiled);
		private static readonly string[] g_Symbols = { "&&", "||", "!=", "<=", ">=", "^^", "==" };

		private static readonly Dictionary<string, bool> g_Keywords = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
		private static readonly Dictionary<string, Regex> g_Patterns = new Dictionary<string, Regex>();

		static SparqlTokenizer()
		{
			foreach (string k in new string[] {
				"BASE", "PREFIX", "SELECT", "CONSTRUCT", "DESCRIBE", "ASK", "INSERT", "DELETE", "INTO",
				"FROM", "NAMED", "WHERE", "OPTIONAL", "UNION", "GRAPH", "FILTER", "ORDER", "BY", "ASC",
				"DESC", "LIMIT", "OFFSET", "DISTINCT", "REDUCED", "WITH", "RULEBASE", "SET", "AS",
				"OPTION", "NOT", "FORALL", "SWITCH", "CASE", "GROUP", "a" })
				g_Keywords[k] = true;
		}

		private string m_text = "";
		private int m_pos;
		private int m_mark;
		private QueryParserOptions m_options;

		public SparqlTokenizer() { }

		public SparqlTokenizer(string text, int pos)
		{
			Init(text);
			m_pos = pos;
			m_mark = pos;
		}

		public void Init(string text)
		{
			m_text = text ?? "";
			m_pos = 0;
			m_mark = 0;
		}

		public QueryParserOptions Options
		{
			get { return m_options; }
			set { m_options = value; }
		}

		public int Position
		{
			get { return m_pos; }
		}

		public int Mark()
		{
			m_mark = m_pos;
			return m_pos;
		}

		public void Rewind()
		{
			m_pos = m_mark;
		}

		public void Rewind(int pos)
		{
			m_pos = pos;
		}

		public bool IsKeyword(string s)
		{
			return s != null && g_Keywords.ContainsKey(s);
		}

		private static bool IsWordChar(char c)
		{
			return Char.IsLetterOrDigit(c) || c == '_';
		}

		private void SkipWhite()
		{
			while (m_pos < m_text.Length)
			{
				char c = m_text[m_pos];
				if (Char.IsWhiteSpace(c))
					m_pos++;
				else if (c == '#')
				{
					while (m_pos < m_text.Length && m_text[m_pos] != '\n' && m_text[m_pos] != '\r') m_pos++;
				}
				else
					break;
			}
		}

		/// <summary>
		/// Matches the constant text, ignoring case, and moves past it.
		/// </summary>
		public bool GetConstant(string s)
		{
			SkipWhite();
			if (m_pos + s.Length > m_text.Length) return false;
			if (String.Compare(m_text, m_pos, s, 0, s.Length, StringComparison.OrdinalIgnoreCase) != 0) return false;
			int end = m_pos + s.Length;
			if (IsWordChar(s[s.Length - 1]) && end < m_text.Length && (IsWordChar(m_text[end]) || m_text[end] == ':' || m_text[end] == '-'))
				return false;
			m_pos = end;
			return true;
		}

		public string GetChars(string regex)
		{
			return GetChars(regex, false);
		}

		/// <summary>
		/// Matches the pattern at the current position and returns the text it covers, or null.
		/// </summary>
		public string GetChars(string regex, bool ignoreCase)
		{
			SkipWhite();
			string key = (ignoreCase ? "i" : "c") + regex;
			Regex r;
			lock (g_Patterns)
			{
				if (!g_Patterns.TryGetValue(key, out r))
				{
					// a match that ends in a letter may not be followed by another word character
					r = new Regex(@"\G(?:" + regex + @")(?(?<=[A-Za-z])(?![A-Za-z0-9_])|)",
						ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
					g_Patterns[key] = r;
				}
			}
			Match m = r.Match(m_text, m_pos);
			if (!m.Success || m.Length == 0) return null;
			m_pos += m.Length;
			return m.Value;
		}

		public bool GetInt(out int n)
		{
			SkipWhite();
			Match m = g_Int.Match(m_text, m_pos);
			n = 0;
			if (!m.Success || !Int32.TryParse(m.Value, out n)) return false;
			m_pos += m.Length;
			return true;
		}

		/// <summary>
		/// Reads the next token, or returns null at the end of the text.
		/// </summary>
		public Token GetToken()
		{
			SkipWhite();
			if (m_pos >= m_text.Length) return null;
			char c = m_text[m_pos];
			char next = m_pos + 1 < m_text.Length ? m_text[m_pos + 1] : '\0';
			Match m;

			if (c == '<' && (m = g_Uri.Match(m_text, m_pos)).Success)
				return Take(m, m.Groups[1].Value, TokenType.Uri);
			if ((c == '?' || c == '$') && (m = g_Var.Match(m_text, m_pos)).Success)
				return Take(m, m.Groups[1].Value, TokenType.Variable);
			if (c == '@' && (m = g_Param.Match(m_text, m_pos)).Success)
				return Take(m, m.Groups[1].Value, TokenType.Parameter);
			if (c == '_' && next == ':' && (m = g_BNode.Match(m_text, m_pos)).Success)
				return Take(m, m.Groups[1].Value, TokenType.BNode);
			if (c == '[' && (m = g_Anon.Match(m_text, m_pos)).Success)
				return Take(m, "[]", TokenType.BNode);
			if (c == '"' || c == '\'')
				return GetLiteral();
			if ((Char.IsDigit(c) || ((c == '+' || c == '-' || c == '.') && Char.IsDigit(next))) && (m = g_Number.Match(m_text, m_pos)).Success)
			{
				string type = (m.Value.IndexOfAny(new char[] { '.', 'e', 'E' }) >= 0) ? "double" : "int";
				return Take(m, "\"" + m.Value + "\"^^<" + XsdNs + type + ">", TokenType.Literal);
			}
			if ((Char.IsLetter(c) || c == ':') && (m = g_QName.Match(m_text, m_pos)).Success)
				return Take(m, m.Value, TokenType.QName);
			if ((Char.IsLetter(c) || c == '_') && (m = g_Name.Match(m_text, m_pos)).Success)
			{
				if (m.Value == "true" || m.Value == "false")
					return Take(m, "\"" + m.Value + "\"^^<" + XsdNs + "boolean>", TokenType.Literal);
				return Take(m, m.Value, TokenType.Name);
			}
			foreach (string s in g_Symbols)
			{
				if (String.CompareOrdinal(m_text, m_pos, s, 0, s.Length) == 0)
				{
					m_pos += s.Length;
					return new Token(s, TokenType.Symbol);
				}
			}
			m_pos++;
			return new Token(c.ToString(), TokenType.Symbol);
		}

		private Token Take(Match m, string value, TokenType type)
		{
			m_pos += m.Length;
			return new Token(value, type);
		}

		/// <summary>
		/// Reads a quoted string ('x', "x", '''x''' or """x""") with its escapes as written, and an
		/// optional language tag or datatype (a URI or a QName).
		/// </summary>
		private Token GetLiteral()
		{
			int start = m_pos;
			char q = m_text[m_pos];
			string quote3 = new string(q, 3);
			if (String.CompareOrdinal(m_text, m_pos, quote3, 0, 3) == 0)
			{
				int end = m_text.IndexOf(quote3, m_pos + 3, StringComparison.Ordinal);
				while (end >= 0 && end > m_pos + 3 && m_text[end - 1] == '\\')
					end = m_text.IndexOf(quote3, end + 1, StringComparison.Ordinal);
				if (end < 0) throw new SparqlQueryFormatException("Unterminated string", start);
				while (end + 3 < m_text.Length && m_text[end + 3] == q) end++;
				m_pos = end + 3;
			}
			else
			{
				int i = m_pos + 1;
				while (i < m_text.Length && m_text[i] != q)
				{
					if (m_text[i] == '\\') i++;
					else if (m_text[i] == '\n' || m_text[i] == '\r') throw new SparqlQueryFormatException("Unterminated string", start);
					i++;
				}
				if (i >= m_text.Length) throw new SparqlQueryFormatException("Unterminated string", start);
				m_pos = i + 1;
			}
			StringBuilder sb = new StringBuilder(m_text, start, m_pos - start, m_pos - start + 16);
			Match m;
			if (m_pos < m_text.Length && m_text[m_pos] == '@' && (m = g_Lang.Match(m_text, m_pos)).Success)
			{
				sb.Append(m.Value);
				m_pos += m.Length;
			}
			else if (String.CompareOrdinal(m_text, m_pos, "^^", 0, 2) == 0)
			{
				int save = m_pos;
				m_pos += 2;
				Token dt = GetToken();
				if (dt != null && dt.Type == TokenType.Uri)
					sb.Append("^^<" + dt.Value + ">");
				else if (dt != null && dt.Type == TokenType.QName)
					sb.Append("^^" + dt.Value);
				else
					throw new SparqlQueryFormatException("Datatype expected", save);
			}
			return new Token(sb.ToString(), TokenType.Literal);
		}
	}
}
