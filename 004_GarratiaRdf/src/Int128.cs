/*
 * Declares enums for statement direction, RDFa URI modes and the kinds of event.
 */
using System;
using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
	enum IncompleteStatementDirection
	{
		Forward,
		Reverse
	}

	public enum RDFaUriMode
	{
		UriOrSafeCurie,
		XhtmlOrCurie,
		Uri,
		Curie
	}

	public enum EventType
	{
		CREATE,
		CLEAR,
		FLUSH,
		EXPIRE,
		REDUCE,
		ADD,
		REMOVE
	}
}
