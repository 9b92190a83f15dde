/*
 * A resource named by a URI, or a blank node. Blank nodes are URIs in the private "bnode:" scheme
 * with a fresh id, so they pass through every table and index like other URIs. Validation refuses
 * the characters an IRI may not hold (spaces, controls and <>"{}|^`\); readers that have already
 * checked their input pass validate false. URIs sort by ordinal text and print as <uri>.
 */
using System;
using System.Runtime.Serialization;

namespace Garratia.Rdf
{
	[Serializable]
	public class RdfUri : RdfValue
	{
		public const string BlankPrefix = "bnode:";

		private const string InvalidChars = "<>\"{}|^`\\";

		public RdfUri() { }

		public RdfUri(string value) : this(value, true) { }

		public RdfUri(string value, bool validate) : base(value)
		{
			if (value == null) throw new ArgumentNullException("value");
			if (validate)
			{
				foreach (char c in value)
				{
					if (c <= ' ' || InvalidChars.IndexOf(c) >= 0)
						throw new ArgumentException("Invalid character in URI: " + value, "value");
				}
			}
		}

		public bool IsBlank
		{
			get { return m_strValue != null && m_strValue.StartsWith(BlankPrefix, StringComparison.Ordinal); }
		}

		public static RdfUri NewBlankNode()
		{
			return new RdfUri(BlankPrefix + "b" + Guid.NewGuid().ToString("N"), false);
		}

		/// <summary>
		/// A blank node with a given local id; the same id gives the same node.
		/// </summary>
		public static RdfUri NewBlankNode(string id)
		{
			return new RdfUri(BlankPrefix + id, false);
		}

		public override int CompareTo(RdfValue value)
		{
			if (value == null) return 1;
			if (!(value is RdfUri)) return base.CompareTo(value);
			return String.Compare(m_strValue, ((RdfValue)value).Value, StringComparison.Ordinal);
		}

		public override string ToString()
		{
			return "<" + m_strValue + ">";
		}

		public static implicit operator RdfUri(string value)
		{
			if (value == null) return null;
			return new RdfUri(value);
		}

		public static implicit operator string(RdfUri uri)
		{
			if ((object)uri == null) return null;
			return ((RdfValue)uri).Value;
		}
	}
}
