/*
 * Raised when a query text does not follow the grammar; Position is the character offset the
 * parser had reached, or -1 when not known.
 */
using System;

namespace Garratia.Sparql
{
	[Serializable]
	public class SparqlQueryFormatException : Exception
	{
		private int m_position = -1;

		public SparqlQueryFormatException(string message) : base(message) { }

		public SparqlQueryFormatException(string message, int position)
			: base(message + " (at position " + position + ")")
		{
			m_position = position;
		}

		public int Position
		{
			get { return m_position; }
		}
	}
}
