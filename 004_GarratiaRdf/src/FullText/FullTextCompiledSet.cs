/*
 * Tests one compiled set. XOR with NegateResult flips the regex result, so a negated set passes
 * only when no pattern matches.
 */
using System.Text.RegularExpressions;

namespace Garratia.Rdf.FullText
{
    public class FullTextCompiledSet
    {
        public bool NegateResult { get; set; }

        public Regex RegularExpression { get; set; }
        
        public bool IsMatch(string s) {
            return RegularExpression.IsMatch(s) ^ NegateResult;
        }

    }
}
