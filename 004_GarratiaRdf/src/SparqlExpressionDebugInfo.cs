using Garratia.Sparql;
namespace Garratia.Rdf
{
	/// <summary>
	/// Holds debugging information related to Sparql expression.
	/// </summary>
	public class SparqlExpressionDebugInfo
	{
		public Command CurrentCommand = null;
		public Expression CurrentExpression = null;
	}
}
