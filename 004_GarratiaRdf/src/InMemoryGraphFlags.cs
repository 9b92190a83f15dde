using System;

namespace Garratia.Rdf
{
	/// <summary>
	/// Enumeration used when creating an InMemoryGraph to set certain options
	/// </summary>
	[Flags]
	public enum InMemoryGraphFlags
	{
		/// <summary>
		/// Enables the full text index.  The full text will being partially maintained and used in queries
		/// </summary>
		FullTextIndex = 1,
		/// <summary>
		/// Creates a lower case index.  This will allow queries to support case insenstitive queries.
		/// </summary>
		CaseInsensitiveIndex = 2,
		ReadOnly = 4
	}
}
