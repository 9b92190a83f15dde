/*
 * A cell of a SPARQL XML result that could not be read, and the exception raised for a result
 * document that cannot be read at all.
 */
using System;

namespace Garratia.Sparql
{
	public class SparqlXmlError
	{
		public int RowIndex;
		public int ColumnIndex;
		public Exception Exception;

		public SparqlXmlError(int rowIndex, int columnIndex, Exception exception)
		{
			RowIndex = rowIndex;
			ColumnIndex = columnIndex;
			Exception = exception;
		}

		public SparqlXmlError() { }
	}

	[Serializable]
	public class SparqlXmlParseException : Exception
	{
		public SparqlXmlParseException(string message) : base(message) { }
	}
}
