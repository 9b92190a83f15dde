/*
 * Defines combinable column flags and a description of sorting on a named column.
 */
using System;

namespace Garratia.Rdf
{
	[Flags]
	public enum ColumnSelector
	{
		None = 0, C = 1, S = 2, P = 4, O = 8, CSPO = C | S | P | O
	}

	public struct ColumnOrderDescription
	{
		public string ColName;
		public int Direction;
	}
}
