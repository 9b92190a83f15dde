/*
 * One lexical unit of a SPARQL text. The value is kept without its markers: a URI without the
 * angle brackets, a variable or parameter without ? or @, a blank node label without _:, a QName
 * and a literal as written (a literal with its quotes, language or datatype, for example
 * "5"^^<http://www.w3.org/2001/XMLSchema#int>). ToString puts the markers back.
 */
using System;

namespace Garratia.Sparql
{
	public class Token : ICloneable
	{
		private string m_value;
		private TokenType m_type;

		public Token(string value, TokenType type)
		{
			m_value = value;
			m_type = type;
		}

		public TokenType Type
		{
			get { return m_type; }
		}

		public string Value
		{
			get { return m_value; }
			set { m_value = value; }
		}

		public object Clone()
		{
			return new Token(m_value, m_type);
		}

		public override string ToString()
		{
			switch (m_type)
			{
				case TokenType.Uri:
					return "<" + m_value + ">";
				case TokenType.Variable:
					return m_value == "*" ? m_value : "?" + m_value;
				case TokenType.Parameter:
					return "@" + m_value;
				case TokenType.BNode:
					return m_value.StartsWith("[") ? m_value : "_:" + m_value;
				case TokenType.Comment:
					return "#" + m_value + "\r\n";
				default:
					return m_value;
			}
		}
	}
}
