/*
 * Turns a parsed full-text expression into one case-insensitive regular expression per non-empty
 * set and tests strings against them. Compile rebuilds the set list from scratch. IsMatch requires
 * every compiled set to pass, so sets combine with AND, while patterns within a set combine with
 * OR.
 */
using System.Collections.Generic;

namespace Garratia.Rdf.FullText
{
    public class FullTextCompiledExpression
    {
        public FullTextExpression Expression { get; private set;} 
        public List<FullTextCompiledSet> Sets {
            get { return _sets; } 
        }

        List<FullTextCompiledSet> _sets = new List<FullTextCompiledSet>();

        public FullTextCompiledExpression() { }
        public FullTextCompiledExpression(FullTextExpression expr) { Compile(expr); }

        public void Compile(FullTextExpression expr) {

            _sets.Clear();
            Expression = expr;
            
            foreach(FullTextSet set in Expression.Sets) {
                // A set with no patterns is skipped and imposes no condition.
                if (set.Patterns.Count == 0) continue;

                FullTextCompiledSet fcs = new FullTextCompiledSet();

                // An IsNotOneOf set passes only when none of its patterns match.
                fcs.NegateResult = set.Options == FullTextSetOption.IsNotOneOf;

                // parse to regex
                System.Text.StringBuilder exprB = new System.Text.StringBuilder();
                string sepStr = "";
                foreach (FullTextPattern pattern in set.Patterns) {
                    // need this prefix match url:(site* blog*)
                    exprB.Append(sepStr);
                    exprB.Append("(\\b");
                    // Values need no regex escaping because FullTextPattern strips every non-word
                    // character. Example: prefix pattern "site" and exact pattern "blog" give
                    // (\bsite.*\b)|(\bblog\b).
                    exprB.Append(pattern.Value);
                    
                    if ((pattern.Options & FullTextPatternOption.PrefixMatch) != 0)
                        exprB.Append(".*");
                    exprB.Append("\\b)");
                    sepStr = "|";
                }

                fcs.RegularExpression = new System.Text.RegularExpressions.Regex(exprB.ToString(), System.Text.RegularExpressions.RegexOptions.IgnoreCase);

               _sets.Add(fcs);
            }
        }

        public bool IsMatch(string s) {
            // An expression whose sets were all empty matches nothing, rather than everything.
            if (_sets.Count == 0) return false;

            // evaluate 
            foreach(FullTextCompiledSet set in _sets)
                if (!set.IsMatch(s)) return false;
            return true;
        }
    }
}
