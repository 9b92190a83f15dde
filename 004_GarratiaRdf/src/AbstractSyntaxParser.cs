using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

namespace Garratia.Rdf
{
	/// <summary>
	/// This class parses rules written in abstract syntax into an AbstractQuery.
	/// </summary>
	public class AbstractSyntaxParser : QueryParser
	{
		private TextReader m_tr;
		private string m_strLine;
		private int m_nPos;
		private int m_nCurLine;

		private Regex g_openp = new Regex(@"\G\(");
		private Regex g_closep = new Regex(@"\G\)");
		private Regex g_ws = new Regex(@"\G\s*");
		private Regex g_functorname = new Regex(@"\G([a-z]+[a-z0-9_-]*(<[^>]*>)?)", RegexOptions.IgnoreCase);
		private Regex g_var = new Regex(@"\G\?([a-z_]+[0-9a-z_-]*)", RegexOptions.IgnoreCase);
		private Regex g_uriref = new Regex(@"\G<([^>]*)>");
		private Regex g_string = new Regex(@"\G""(([^\r\n""]*(\\"")?[^\r\n""]*)*)""");
		private Regex g_datatype = new Regex(@"\G\^\^<([^>]*)>");
		private Regex g_lang = new Regex(@"\G@([a-z]+(-[a-z0-9]+)*)");

		/// <summary>
		/// Parses one rule per line; the rule on the first line is the result rule.
		/// </summary>
		/// <param name="query">A TextReader containing the rules</param>
		/// <param name="model">The model the query will be applied against</param>
		/// <returns>An AbstractQuery instance</returns>
		public override AbstractQuery Parse(TextReader query, Model model)
		{
			m_tr = query;
			m_nCurLine = 0;
			AbstractQuery q = new AbstractQuery();
			string line;
			while((line = m_tr.ReadLine()) != null)
			{
				m_nCurLine ++;
				Rule r = ParseLine(line);
				if(r != null)
				{
					if (m_nCurLine == 1)
					{
						q.AddResultRule(r);
					}
					else
					{
						q.AddRule(r);
					}
				}
			}
			return q;
		}

		private int ReportError(string desc)
		{
			throw new System.Exception("Error (line:" + m_nCurLine + " pos:" + m_nPos + ") " + desc);
		}

		private Rule ParseLine(string line)
		{
			m_strLine = line;
			m_nPos = 0;
			GetWhiteSpace();
			if (IsEOL())
				return null;
			Rule rule = GetRule();
			if (rule == null)
				ReportError("Rule expected");
			return rule;
		}

		private Functor GetFunctor()
		{
			int nPos = m_nPos;
			GetWhiteSpace();
			string name = GetMatch(g_functorname);

			if (name == null)
			{
				m_nPos = nPos;
				return null;
			}
			GetWhiteSpace();
			if (GetMatch(g_openp) == null)
			{
				m_nPos = nPos;
				return null;
			}
			GetWhiteSpace();
			List<RdfValue> args = new List<RdfValue>();
			RdfValue rdfValue;
			while ((rdfValue = GetRdfValue()) != null)
			{
				args.Add(rdfValue);
				GetWhiteSpace();
			}
			Functor functor = new Functor(name, args.Count);
			for (int i = 0; i < args.Count; i++)
			{
				functor[i] = args[i];
			}

			if (GetMatch(g_closep) == null)
			{
				ReportError("Closing paren expected");
			}
			return functor;
		}

		private bool GetWhiteSpace()
		{
			Match m = g_ws.Match(m_strLine, m_nPos);
			m_nPos += m.Length;
			return m.Success;
		}

		private string GetMatch(Regex re)
		{
			Match m = re.Match(m_strLine, m_nPos);
			if (m.Success == false)
				return null;
			m_nPos += m.Length;
			return m.Groups[1].Value;
		}

		private bool IsEOL()
		{
			return m_strLine.Length == m_nPos;
		}

		private Rule GetRule()
		{
			Functor head = GetFunctor();
			if (head == null)
				return null;
			Rule rule = new Rule(head);
			while((head = GetFunctor()) != null)
			{
				rule.AddFunctor(head);
			}
			GetWhiteSpace();
			if(!IsEOL())
			{
				ReportError("unexpected characters at end of line");
			}
			return rule;
		}

		private RdfValue GetRdfValue()
		{
			RdfValue r;
			if ((r = GetURI()) != null)
				return r;
			if ((r = GetLiteral()) != null)
				return r;
			if ((r = GetVar()) != null)
				return r;
			return null;
		}

		private RdfValue GetURI()
		{
			string s;
			if ((s = GetMatch(g_uriref)) != null)
			{
				return new RdfUri(s);
			}
			return null;
		}

		private RdfValue GetVar()
		{
			string var = GetMatch(g_var);
			if (var != null)
			{
				return new RdfVar(var);
			}
			return null;
		}

		private RdfValue GetLiteral()
		{
			string s;
			if ((s = GetMatch(g_string)) != null)
			{
				string d;
				if ((d = GetMatch(g_datatype)) != null)
				{
					return new RdfLiteral(s, d, "");
				}
				if ((d = GetMatch(g_lang)) != null)
				{
					return new RdfLiteral(s, "", d);
				}
				return new RdfLiteral(s, "", "");
			}
			return null;
		}
	}

	class AutoDetect
	{
		internal static bool IsRdfXml(string input)
		{
			string rdfXmlPattern = @"<[a-zA-Z]+:RDF[^>]*>|<[a-zA-Z]+:Description[^>]*>";
			return new Regex(rdfXmlPattern).Match(input).Success ? true : false;
		}

		internal static bool IsNTriples(string input)
		{
		    string charPattern = @"[\x20-\x7E]"; // charPattern matches a printable US ASCII character
		    string whiteSpacePattern = @"\x20"; // whiteSpacePattern matches a space
            string unEscapedURIChars = string.Format(@"([\x21-\x7E-[<>{1}]]+)", charPattern, whiteSpacePattern); // unEscapedURIChars matches the characters between '<' and '>'

            string aToZ = @"[A-Za-z][A-Za-z0-9]*"; //aToZ matches [A-Za-z][A-Za-z0-9]*
			string quotedString = string.Format(@"({0}*)", charPattern); // quotedString matches QuotedString
			string tab = @"\x09"; // tab matches the ASCII character for tab

		    string whiteSpacesPattern = string.Format(@"[{0}{1}]", whiteSpacePattern, tab); // whiteSpacesPattern corresponds to [#x20#x09]+
            string quotedStringPattern = string.Format("\"{0}\"(@[A-Za-z0-9-]+|\\^\\^<[^<> ]+>)?", quotedString); // quotedStringPattern corresponds to QuotedString
            string blankNode = String.Format(@"_:{0}", aToZ); // blankNode corresponds to the '_:' BlankNodeLabel pattern
            string uri = String.Format("<{0}>", unEscapedURIChars); // uri corresponds to '<' followed by URI characters and '>'
            string literalPattern = string.Format("(?:{0}|{1}|{2})", uri, blankNode, quotedStringPattern); // literalPattern corresponds to URI or BlankNode or QuotedString
            string predicatePattern = uri; // predicatePattern corresponds to URI
		    string subjectPattern = string.Format("(?:{0}|{1})", uri, blankNode); // subjectPattern corresponds to URI or BlankNode

		    string tripleOrQuadPattern = String.Format(
				@"\A(\s|#[^\n]*\n)*{1}({0}+){2}({0}+){3}({0}*)\.({0}*)(\r?\n|\z)", // subject, predicate and object separated by white space and ended by '.'
		                whiteSpacesPattern, // whiteSpacesPattern corresponds to [#x20#x09]+
                subjectPattern, // subjectPattern corresponds to URI or BlankNode
                predicatePattern, // predicatePattern corresponds to URI
		                literalPattern // literalPattern corresponds to URI or BlankNode or QuotedString
                        ); 

            return new Regex(tripleOrQuadPattern).Match(input).Success ? true : false;
		}

		internal static bool IsNQuads(string input)
		{
			string charPattern = @"[\x20-\x7E]"; // charPattern matches a printable US ASCII character
			string dontEscape = @"\x20"; // dontEscape matches a space, which is excluded from URIs
            // unEscapedURIChars matches the characters between '<' and '>'
            string unEscapedURIChars = string.Format(@"([\x21-\x7E-[<>{1}]]+)", charPattern, dontEscape);
            
            string aToZ = @"[A-Za-z][A-Za-z0-9]*"; //aToZ matches [A-Za-z][A-Za-z0-9]*
			string quotedString = string.Format(@"({0}*)", charPattern); // quotedString matches QuotedString
			string tab = @"\x09"; // tab matches the ASCII character for tab

		    string whiteSpacesPattern = string.Format(@"[{0}{1}]", dontEscape, tab); // whiteSpacesPattern corresponds to [#x20#x09]+
            string quotedStringPattern = string.Format("\"{0}\"(@[A-Za-z0-9-]+|\\^\\^<[^<> ]+>)?", quotedString); // quotedStringPattern corresponds to QuotedString
            string blankNode = String.Format(@"_:{0}", aToZ); // blankNode corresponds to the '_:' BlankNodeLabel pattern
            string uri = String.Format("<{0}>", unEscapedURIChars); // uri corresponds to '<' followed by URI characters and '>'
		  
            string literalPattern = string.Format("(?:{0}|{1}|{2})", uri, blankNode, quotedStringPattern); // literalPattern corresponds to URI or BlankNode or QuotedString
            string predicatePattern = uri; // predicatePattern corresponds to URI
		    string subjectPattern = string.Format("(?:{0}|{1})", uri, blankNode); // subjectPattern corresponds to URI or BlankNode

		    string tripleOrQuadPattern = string.Format(@"\A(\s|#[^\n]*\n)*{1}({0}+){2}({0}+){3}({0}+){1}({0}*)\.({0}*)(\r?\n|\z)", whiteSpacesPattern, subjectPattern, predicatePattern, literalPattern);

			return new Regex(tripleOrQuadPattern).Match(input).Success ? true : false;
		}
	}
}
