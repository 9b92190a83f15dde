/*
 * Declares a predicate delegate that tests an RdfValue and returns a bool.
 */
namespace  Garratia.Rdf
{
	public delegate bool ConstraintChecker(RdfValue v);

}
