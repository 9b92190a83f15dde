/*
 * Parses and compiles the expression on every call, then tests one string; for many strings,
 * keeping a FullTextCompiledExpression avoids repeating that work.
 */
namespace Garratia.Rdf.FullText
{
    public class FullTextExpressionEvaluator
    {
        public static bool IsMatch(string expressionString, string s)
        {
            FullTextExpression expr = FullTextExpression.Parse(expressionString);

            FullTextCompiledExpression compiled = new FullTextCompiledExpression(expr);

            return compiled.IsMatch(s);
        }
    }
}
