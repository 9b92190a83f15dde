/*
 * Parses SPARQL text into a SparqlExpression and holds the result: an optional base URI, a prefix
 * map, inline rules, named rulebases, named subexpressions and the main Command. Every Parse and
 * TryParse overload hands the text to a SparqlExpressionParser. The overloads that take a
 * ClientModel first look in the model's SparqlExpressionCache, keyed by the exact query text, and
 * store any new result there. The public ones also record the elapsed ticks and whether the cache
 * was hit in LastQueryProfile. ToString writes the parts back out as text, and ExpandUri turns
 * prefixed or bare names into full URIs using Base and Namespaces.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using Garratia.Rdf;
using System.Linq;

namespace Garratia.Sparql
{
	/// <summary>
	/// Pairs a URI with its own expression, which ToString writes as "set
	/// &lt;uri&gt;=(expression)".
	/// </summary>
	public class SubExpression
	{
        public RdfUri Uri { get; set; }
        public SparqlExpression Expression { get; set; }

        /// <summary>
        /// The expression is cloned when present, while the Uri reference is shared with the copy.
        /// </summary>
        public SubExpression Clone()
        {
            SubExpression exp = new SubExpression();
            if (Expression != null)
                exp.Expression = Expression.Clone();
            exp.Uri = this.Uri;
            return exp;
        }
    }

    public class SparqlExpression
    {
        RdfUri m_strBase;
        Command m_cmd = null;
        /// <summary>
        /// Inline rules, written inside a single "RULEBASE ( ... )" block by ToString.
        /// </summary>
        List<Command> m_rules = new List<Command>();
        /// <summary>
        /// Rulebase names, each written as its own "RULEBASE &lt;name&gt;" line.
        /// </summary>
        List<string> m_rulebases = new List<string>();
        Dictionary<string, string> m_Namespaces = new Dictionary<string, string>();
        List<SubExpression> m_subExpressions = new List<SubExpression>();

        public string Source { get; private set; }

        public SparqlExpression()
        {
        }

        public SparqlExpression(string source)
        {
            Source = source;
        }

        /// <summary>
        /// Command, rules and subexpressions are cloned one by one into new lists. The base URI,
        /// rulebase strings, namespace entries and Source are assigned as they are.
        /// </summary>
        public SparqlExpression Clone()
        {
            SparqlExpression exp = new SparqlExpression();
            exp.m_strBase = m_strBase;
            if (Command != null)
                exp.Command = Command.Clone();
            foreach (Command cmd in m_rules)
                exp.m_rules.Add(cmd.Clone());
            foreach (string base_ in m_rulebases)
                exp.m_rulebases.Add(base_);
            foreach (string ns in m_Namespaces.Keys)
                exp.m_Namespaces[ns] = m_Namespaces[ns];
            foreach (SubExpression sub in m_subExpressions)
                exp.m_subExpressions.Add(sub.Clone());
            exp.Source = Source;
            return exp;
        }

        /// <summary>
        /// Parses in ParseMode.Extended without any model, so nothing is cached or profiled.
        /// </summary>
        public static SparqlExpression Parse(string sparqlQuery)
        {
            return Parse(sparqlQuery, ParseMode.Extended);
        }

        public static SparqlExpression ParseRulebase(string sparqlQuery)
        {
            // Caching and profiling go to a newly created ClientModel.
            return ParseRulebase(sparqlQuery, new ClientModel());
        }

        public static SparqlExpression Parse(string sparqlQuery, ClientModel model)
        {
            // The timer starts before the cache lookup, so ExpressionParseTime also covers a cache
            // hit.
            ProfileTimer sw = new ProfileTimer();
            SparqlExpression p;
            // The lookup matches the exact text only, so two queries that differ just in
            // whitespace get separate entries.
            if (model.SparqlExpressionCache.ContainsKey(sparqlQuery))
            {
                p = model.SparqlExpressionCache.Get(sparqlQuery);
                model.LastQueryProfile.CachedExpressionUsed = true;
            }
            else
            {
                SparqlExpressionParser parser = new SparqlExpressionParser();
                parser.Options = model.ParserOptions;
                p = parser.Parse(sparqlQuery);
                //cache
                model.SparqlExpressionCache[sparqlQuery] = p;
                model.LastQueryProfile.CachedExpressionUsed = false;
            }

            //done
            model.LastQueryProfile.ExpressionParseTime = sw.Value.Ticks;
            return p;
        }

        public static SparqlExpression ParseRulebase(string sparqlQuery, ClientModel model)
        {
            ProfileTimer sw = new ProfileTimer();
            // A trailing "select 1" command is added to the text. The cache key includes this
            // suffix, so the entry stays apart from a plain Parse of the same text. The command it
            // yields is discarded below.
            sparqlQuery = sparqlQuery + "\r\nselect 1";
            SparqlExpression p;
            if (model.SparqlExpressionCache.ContainsKey(sparqlQuery))
            {
                p = model.SparqlExpressionCache.Get(sparqlQuery);
                model.LastQueryProfile.CachedExpressionUsed = true;
            }
            else
            {
                SparqlExpressionParser parser = new SparqlExpressionParser();
                parser.Options = model.ParserOptions;
                p = parser.Parse(sparqlQuery);
                model.SparqlExpressionCache[sparqlQuery] = p;
                model.LastQueryProfile.CachedExpressionUsed = false;
            }
            
            //done
            model.LastQueryProfile.ExpressionParseTime = sw.Value.Ticks;
            // This leaves only the prologue, rules and subexpressions. The object whose Command is
            // cleared is the same one held in the cache.
            p.Command = null;
            return p;
        }

        /// <summary>
        /// Sets the given mode on the parser's options after taking them from the model. Unlike the
        /// public model overload, it writes nothing to LastQueryProfile.
        /// </summary>
        static SparqlExpression Parse(string sparqlQuery, ClientModel model, ParseMode mode)
        {
            SparqlExpression p;
            if (model.SparqlExpressionCache.ContainsKey(sparqlQuery))
            {
                p = model.SparqlExpressionCache.Get(sparqlQuery);
            }
            else
            {
                SparqlExpressionParser parser = new SparqlExpressionParser();
                parser.Options = model.ParserOptions;
                parser.Options.SparqlParseMode = mode;
                p = parser.Parse(sparqlQuery);
                model.SparqlExpressionCache[sparqlQuery] = p;
            }
            
            return p;
        }

        public static SparqlExpression Parse(string expressionText, ParseMode parseMode)
        {
            SparqlExpressionParser p = new SparqlExpressionParser(parseMode);
            return p.Parse(expressionText);
        }

        public static bool TryParse(string sparqlQuery, out SparqlExpression expression)
        {
            return TryParse(sparqlQuery, ParseMode.Extended, out expression);
        }

        /// <summary>
        /// Only SparqlQueryFormatException is turned into false, with expression left null. Any
        /// other exception from the parser propagates.
        /// </summary>
        public static bool TryParse(string sparqlQuery, ParseMode parseMode, out SparqlExpression expression)
        {
            expression = null;
            try
            {
                SparqlExpressionParser p = new SparqlExpressionParser(parseMode);
                expression = p.Parse(sparqlQuery);
            }
            catch (SparqlQueryFormatException)
            {
                return false;
            }
            return true;
        }

        public RdfUri Base
        {
            get { return m_strBase; }
            set { m_strBase = value; }
        }

        public Command Command
        {
            get { return m_cmd; }
            set { m_cmd = value; }
        }

        public List<SubExpression> SubExpressions
        {
            get { return m_subExpressions; }
        }

        public List<Command> Rules
        {
            get { return m_rules; }
        }

        public List<string> RuleBases
        {
            get { return m_rulebases; }
        }

        public Dictionary<string, string> Namespaces
        {
            get { return m_Namespaces; }
        }

        /// <summary>
        /// The output order is subexpressions, BASE, one PREFIX line per namespace, the inline
        /// RULEBASE block, named rulebases, then the command. BASE and PREFIX lines end in CRLF,
        /// while the rest use AppendLine. Each subexpression must have a non-null Expression.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (SubExpression s in m_subExpressions)
            {
                sb.Append("set <");
                sb.Append((string)s.Uri);
                sb.Append(">=(");
                sb.Append(s.Expression.ToString());
                sb.AppendLine(")");
            }
            if (m_strBase != null)
            {
                sb.Append(string.Format("BASE <{0}>\r\n", m_strBase.Value.ToString()));
            }
            foreach (string k in m_Namespaces.Keys)
            {
                sb.Append(string.Format("PREFIX {0}: <{1}>\r\n", k, m_Namespaces[k]));
            }
            if (m_rules.Count > 0)
            {
                sb.AppendLine("RULEBASE (");
                foreach (Command c in m_rules)
                {
                    sb.AppendLine(c.ToString());
                }
                sb.AppendLine(")");
            }
            foreach (string r in m_rulebases)
            {
                sb.AppendLine(string.Format("RULEBASE <{0}>", r));
            }
            if (m_cmd != null)
                sb.Append(m_cmd.ToString());

            return sb.ToString();
        }

        /// <summary>
        /// An expression without a Command returns every URI unchanged, which covers what
        /// ParseRulebase returns.
        /// </summary>
        public RdfUri ExpandUri(RdfUri uri)
        {
            if (Command == null)
                return uri;
            // Accepts only "prefix:local", ":local", "prefix:" or a bare name with no colon.
            // Anything containing characters such as "/" or "#" is already a full URI and comes
            // back as is.
            if (!Regex.Match(uri.Value, @"^(([A-Za-z][A-Za-z0-9\._\-]*)?:([A-Za-z_0-9]([A-Za-z0-9\._\-]*[A-Za-z0-9_\-])?)?|[A-Za-z_0-9]([A-Za-z0-9\._\-]*[A-Za-z0-9_\-])?)$").Success)
            {
                return uri;
            }

            // The greedy groups split at the last colon. The check above allows at most one colon
            // anyway.
            Match uriMatch = Regex.Match(uri.Value, @"(.*):(.*)");
            if (!uriMatch.Success)
            {
                // For a bare name, Base takes priority over the default ("") namespace. With Base
                // b, the name "foo" becomes b followed by "foo".
                if (Base != null)
                {
                    return (RdfUri)((string)Base + uri.Value);
                }
                if (Namespaces.ContainsKey(""))
                {
                    return (RdfUri)(Namespaces[""] + uri.Value);
                }
                return uri;
            }
            else
            {
                // An unknown prefix leaves the name unchanged. With "ex" mapped to n, "ex:thing"
                // becomes n followed by "thing", and ":x" uses the "" entry.
                if (!Namespaces.ContainsKey(uriMatch.Groups[1].Value))
                {
                    return uri;
                }
                else
                {
                    return (RdfUri)(Namespaces[uriMatch.Groups[1].Value] + uriMatch.Groups[2].Value);
                }
            }
        }
    }
}
