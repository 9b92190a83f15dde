/*
 * Plain data holders for a SPARQL result proof: a proof holds debug info and a list of entries,
 * each pairing one result TableRow with its own debug info.
 */
namespace Garratia.Rdf
{
    #region Using Directives

    using System.Collections.Generic;

    #endregion

    public class SparqlResultProof
    {
        #region Instance Fields (2)

        public SparqlExpressionDebugInfo DebugInfo;
        public List<SparqlResultProofRow> Rows = new List<SparqlResultProofRow>();

        #endregion Instance Fields

    }

    public class SparqlResultProofRow
    {
        #region Instance Fields (2)

        public SparqlExpressionDebugInfo DebugInfo;
        public TableRow Row;

        #endregion
    }
}
