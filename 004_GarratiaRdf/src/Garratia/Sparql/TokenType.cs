/*
 * Names the ten kinds a token can have, such as Variable, Name and Symbol.
 */
using System;

namespace Garratia.Sparql
{
	public enum TokenType
	{
		Uri, Literal, Name,
		BNode, QName,
		Variable, Parameter,
		Comment, Keyword, Symbol
	}

}
