/*
 * Declares delegates for client function calls and for estimating a functor's cardinality as a
 * double.
 */
using System.Data.Common;

using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
	public delegate bool ClientFunctionCall(FunctionCallParams parameters);

	public delegate double GetFunctionCardinalityDelegate(Functor f, string binding, ValueConstraintLists vcls, AbstractQuery query);
}
