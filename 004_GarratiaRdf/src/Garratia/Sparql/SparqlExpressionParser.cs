/*
 * Turns SPARQL query text, including several non-standard extensions, into a SparqlExpression tree
 * using recursive descent over a SparqlTokenizer. Parse, ParseExpression and ParseRulebase each
 * reset the tokenizer with Init and then work down through the Get methods. Each Get method tries
 * to consume one grammar construct. It returns false or null when that construct is absent, and it
 * calls ParseError, which throws, once the construct has started but is malformed. Lookahead
 * depends on Mark and Rewind on the shared tokenizer. Other shared state is m_query, whose base
 * and prefixes Resolve uses, and m_BNodes, which names blank nodes. m_AllowExpressionAsTerms is
 * fixed at construction from the parse mode and lets function calls and expressions stand where
 * terms are expected.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Garratia.Rdf;
using Wintellect.PowerCollections;

namespace Garratia.Sparql
{
    /* Grammar Fri, 06 Jul 2007 18:16:11 GMT */
    public class SparqlExpressionParser
    {
        /// <summary>
        /// The tokenizer's position is the single parse cursor shared by every Get method. Each
        /// public entry point resets it with Init before parsing.
        /// </summary>
        private SparqlTokenizer m_tokens = new SparqlTokenizer();
        /// <summary>
        /// Maps blank-node labels to generated names. Anonymous nodes are stored under their own
        /// generated name. Nothing in this class clears it, so the counter and label mappings carry
        /// over from one parse call to the next on the same instance.
        /// </summary>
        private Dictionary<string, string> m_BNodes = new Dictionary<string, string>();
        /// <summary>
        /// True in every mode except Compatability. It lets GetVarOrTerm read a URI or name
        /// followed by "(" as a function call, and it lets GetVerb fall back to a full expression.
        /// </summary>
        private bool m_AllowExpressionAsTerms;
        /// <summary>
        /// The expression currently being built. Resolve reads its Base and Namespaces. A SET
        /// sub-query replaces it while the inner query is parsed, and GetSetExpression puts it back
        /// afterwards.
        /// </summary>
        private SparqlExpression m_query;
        /// <summary>
        /// Maps operator symbols and lowercase built-in names to internal function names. Callers
        /// lowercase the operator first, and GetSopFunction returns null for any key not listed
        /// here.
        /// </summary>
        private static readonly Dictionary<string, string> g_Functions = new Dictionary<string, string>();
        /// <summary>
        /// Function names taken from ClientModel's function table. A name found here is kept as
        /// written by GetVarOrTerm and GetFunctionCall instead of being expanded through Resolve.
        /// </summary>
        private static Set<string> m_Builtins = new Set<string>();

        /// <summary>
        /// The getter creates default options on first read. The setter also hands the same object
        /// to the tokenizer, so that the parser and the tokenizer share one parse mode and
        /// namespace set.
        /// </summary>
        public QueryParserOptions Options
        {
            get 
            {
                if (m_options == null)
                    m_options = new QueryParserOptions();
                return m_options;
            }
            set
            {
                m_options = value;
                m_tokens.Options = value;
            }
        }

        private QueryParserOptions m_options;
        public SparqlTokenizer Tokens
        {
            get { return m_tokens; }
        }

        /// <summary>
        /// Runs once per type, before first use, so the tables are filled before any instance
        /// parses. The keys are lowercase because every lookup lowercases its operator first.
        /// </summary>
        static SparqlExpressionParser()
        {
            g_Functions["=="] = "equiv";
            g_Functions["="] = "eq";
            g_Functions["!="] = "ne";
            g_Functions["<"] = "lt";
            g_Functions[">"] = "gt";
            g_Functions["<="] = "lte";
            g_Functions[">="] = "gte";
            g_Functions["+"] = "add";
            g_Functions["-"] = "sub";
            g_Functions["*"] = "mul";
            g_Functions["/"] = "div";
            g_Functions["!"] = "not";
            g_Functions["bound"] = "isbound";
            g_Functions["isuri"] = "isuri";
            g_Functions["isiri"] = "isiri";
            g_Functions["isblank"] = "isblank";
            g_Functions["isliteral"] = "isliteral";
            g_Functions["str"] = "str";
            g_Functions["lang"] = "lang";
            g_Functions["langmatches"] = "langmatches";
            g_Functions["datatype"] = "datatype";
            g_Functions["regex"] = "regex";
            g_Functions["boolean"] = "boolean";
            g_Functions["double"] = "double";
            g_Functions["float"] = "float";
            g_Functions["decimal"] = "decimal";
            g_Functions["integer"] = "integer";
            g_Functions["datetime"] = "datetime";
            g_Functions["string"] = "string";

            // A ClientModel is created only to read the keys of its Functions table into
            // m_Builtins.
            foreach ( string f in new ClientModel().Functions.Keys )
            {
                m_Builtins.Add( f );
            }
        }

        /// <summary>
        /// Defaults to Extended mode. GetFunctionCall checks for Extended in particular before it
        /// accepts a bare name such as foo(?x) as a function call.
        /// </summary>
        public SparqlExpressionParser()
        {
            Options.SparqlParseMode = ParseMode.Extended;
            m_AllowExpressionAsTerms = (Options.SparqlParseMode != ParseMode.Compatability);
        }

        /// <summary>
        /// With ParseMode.Compatability, every extension that tests the mode is switched off: SET,
        /// WITH/RULEBASE, INSERT, DELETE, OPTION, GROUP BY, NOT, FORALL, SWITCH, aliases and
        /// expressions used as terms.
        /// </summary>
        public SparqlExpressionParser(ParseMode parseMode)
        {
            Options.SparqlParseMode = parseMode;
            m_AllowExpressionAsTerms = (Options.SparqlParseMode != ParseMode.Compatability);
        }

        /// <summary>
        /// Top-level entry point. The false argument makes Parse reject any non-whitespace text
        /// left after the command.
        /// </summary>
        public SparqlExpression Parse(string query)
        {
            m_tokens.Init(query);
            return Parse(new SparqlExpression(query), false);
        }

        /* [1] Query ::= BaseDecl? PrefixDecl? WithDecl? ( SelectQuery | ConstructQuery | DescribeQuery | AskQuery ) */
        private SparqlExpression Parse(SparqlExpression qry, bool innerExpression)
        {
            // Set first so that Resolve, called from GetRules and the command parsers, expands
            // QNames against this query's own base and prefixes.
            m_query = qry;
            while (GetSetExpression(qry)) ;
            string uri = GetBaseDecl();
            if (uri != null)
                qry.Base = (RdfUri)uri;
            while (GetSetExpression(qry)) ;
            // Namespaces from the options are copied only where the query does not already define
            // the prefix. The PREFIX loop below then overwrites entries freely, so an explicit
            // PREFIX declaration always wins over an option namespace.
            foreach (string key in Options.Namespaces.Keys)
            {
                if (!qry.Namespaces.ContainsKey(key))
                    qry.Namespaces[key] = Options.Namespaces[key];
            }

            // Reads PREFIX declarations until none is left. A second declaration of the same
            // prefix replaces the first.
            NamespacePrefix prefix;
            while ((prefix = GetPrefixDecl()) != null)
                qry.Namespaces[prefix.Prefix] = prefix.Namespace;
            while (GetRules(qry) || GetSetExpression(qry)) ;
            // Exactly one command is required. When no keyword matches, GetCommand returns null
            // and parsing fails here.
            qry.Command = GetCommand();
            if (qry.Command == null)
                ParseError("Expected command");
            string chars;
            // A SET sub-query is parsed with innerExpression true because its text continues with
            // the closing ")" and the rest of the outer query. The trailing-text check therefore
            // applies only at the top level, where any run of non-whitespace characters is an
            // error.
            if (!innerExpression && (chars = m_tokens.GetChars(@"[^ \t\r\n]+")) != null)
                ParseError("Unexpected characters at end of command text: " + chars);
            return qry;
        }

        /* [3] Term */
        public Expression ParseExpression(string query)
        {
            // The input is tried first as a "{...}" group pattern, then as a FILTER, and finally
            // as a bare expression. The first two are collected in an AndExpression and
            // simplified. m_query is not set here, so Resolve sees whatever query an earlier call
            // on this instance left behind, and with none it returns QNames unchanged.
            m_tokens.Init(query);
            AndExpression exp = new AndExpression(m_tokens.Position);
            if (GetGroupGraphPattern(exp))
                return exp.Simplify();
            if (GetConstraint(exp))
                return exp.Simplify();
            return GetExpression();
        }

        /// <summary>
        /// Parses an optional BASE, PREFIX declarations and WITH/RULEBASE rules, with no command.
        /// Text after the rules is not checked.
        /// </summary>
        public SparqlExpression ParseRulebase(string rulebase)
        {
            m_tokens.Init(rulebase);
            SparqlExpression qry = new SparqlExpression();
            m_query = qry;
            string uri = GetBaseDecl();
            if (uri != null)
                qry.Base = (RdfUri)uri;
            foreach (string key in Options.Namespaces.Keys)
            {
                if (!qry.Namespaces.ContainsKey(key))
                    qry.Namespaces[key] = Options.Namespaces[key];
            }

            NamespacePrefix prefix;
            while ((prefix = GetPrefixDecl()) != null)
                qry.Namespaces[prefix.Prefix] = prefix.Namespace;
            // GetRules returns false at once in Compatability mode, so in that mode a rulebase
            // yields only its header.
            GetRules(qry);
            qry.Command = new Command();	// dummy command to appease ExecutionPlan.Validate()
            return qry;
        }		

        /// <summary>
        /// Always throws, attaching the tokenizer's current position. Callers rely on this: code
        /// after a ParseError call, such as reading val.Value, is never reached with a bad token.
        /// </summary>
        private void ParseError(string s)
        {
            throw new SparqlQueryFormatException(s, m_tokens.Position);
        }

        /// <summary>
        /// Syntax: SET &lt;uri&gt; = ( query ). The query inside is parsed recursively and stored
        /// as a named sub-expression of qry.
        /// </summary>
        private bool GetSetExpression(SparqlExpression qry)
        {
            if (!m_tokens.GetConstant("SET"))
                return false;
            Token expName;
            if ((expName = m_tokens.GetToken()) == null || expName.Type != TokenType.Uri)
                ParseError("URI expected");
            if (!m_tokens.GetConstant("="))
                ParseError("= expected");
            if (!m_tokens.GetConstant("("))
                ParseError("( expected");
            // The sub-query starts from a copy of the outer base, prefixes and rules. The
            // recursive Parse call sets m_query to that copy, which is why the next line restores
            // it for the rest of the outer query.
            SparqlExpression subExp = Parse(GetScopedCopy(qry), true);
            m_query = qry;
            // Only SELECT, CONSTRUCT and DESCRIBE are accepted as sub-expressions. ASK, INSERT and
            // DELETE are rejected.
            if (subExp.Command == null || (!(subExp.Command is CommandSelect) && !(subExp.Command is CommandConstruct) && !(subExp.Command is CommandDescribe)))
                ParseError("Invalid sub expression");
            qry.SubExpressions.Add( new SubExpression{ Uri = (RdfUri)expName.Value, Expression = subExp });
            if (!m_tokens.GetConstant(")"))
                ParseError(") expected");
            return true;
        }

        /// <summary>
        /// Builds a new expression carrying the source's Base, all its namespaces, rule-base names
        /// and rules. The copy's collections are new, so prefixes declared inside the sub-query
        /// stay out of the outer query.
        /// </summary>
        private SparqlExpression GetScopedCopy(SparqlExpression src)
        {
            SparqlExpression exp = new SparqlExpression();
            exp.Base = src.Base;
            foreach (String k in src.Namespaces.Keys)
            {
                exp.Namespaces.Add(k, src.Namespaces[k]);
            }
            foreach (String s in src.RuleBases)
            {
                exp.RuleBases.Add(s);
            }
            foreach (Command r in src.Rules)
            {
                exp.Rules.Add(r);
            }
            return exp;
        }

        /* [4] BaseDecl */
        private string GetBaseDecl()
        {
            // BASE must be followed by a URI token. The raw value is returned, and Parse stores it
            // as the query base.
            if (m_tokens.GetConstant("BASE"))
            {
                Token val;
                if ((val = m_tokens.GetToken()) == null || val.Type != TokenType.Uri)
                    ParseError("URI expected");
                return val.Value;
            }
            return null;
        }

        /* [5] PrefixDecl */
        private NamespacePrefix GetPrefixDecl()
        {
            // Syntax: PREFIX name: <uri>. Returns null without consuming anything when the keyword
            // is absent.
            if (!m_tokens.GetConstant("PREFIX"))
                return null;
            NamespacePrefix prefix = new NamespacePrefix();
            Token val;
            if ((val = m_tokens.GetToken()) == null || val.Type != TokenType.QName)
                ParseError("Prefix expected");
            // The QName token includes the colon. Only the text before the first colon is kept, so
            // "foaf:" is stored as "foaf".
            prefix.Prefix = val.Value.Contains(":") ? val.Value.Substring(0, val.Value.IndexOf(":")) : val.Value;
            if ((val = m_tokens.GetToken()) == null || val.Type != TokenType.Uri)
                ParseError("URI expected");
            prefix.Namespace = val.Value;
            return prefix;
        }


        /* [6] SelectQuery | ConstructQuery | DescribeQuery | AskQuery */
        private Command GetCommand()
        {
            // Tries each command keyword in a fixed order and returns the first match. DELETE and
            // INSERT return null in Compatability mode, so there they end the search with null.
            Command cmd;
            if ((cmd = GetSelect()) != null)
                return cmd;
            if ((cmd = GetConstruct()) != null)
                return cmd;
            if ((cmd = GetDescribe()) != null)
                return cmd;
            if ((cmd = GetAsk()) != null)
                return cmd;
            if ((cmd = GetDelete()) != null)
                return cmd;
            if ((cmd = GetInsert()) != null)
                return cmd;
            return null;
        }

        /* [7] UpdateClauses | WithDecl? */
        /* UpdateClauses ::= ('WITH' URI ('USING' URI)+)+ */
        /* WithDecl ::= 'WITH' URI */
        private bool GetRules(SparqlExpression qry)
        {
            // Accepts repeated WITH or RULEBASE clauses. A following "(" introduces inline rules,
            // meaning commands added to qry.Rules up to ")". Otherwise a single URI or QName
            // follows and is resolved into qry.RuleBases. The result is true when at least one
            // clause was found, which keeps Parse's loop running.
            if (Options.SparqlParseMode == ParseMode.Compatability)
                return false;
            bool foundFirstRuleBase = false;
            while (m_tokens.GetConstant("WITH") || m_tokens.GetConstant("RULEBASE"))
            {
                foundFirstRuleBase = true;
                if (m_tokens.GetConstant("("))
                {
                    Command c;
                    while ((c = GetCommand()) != null)
                        qry.Rules.Add(c);
                    if (!m_tokens.GetConstant(")"))
                        ParseError(") expected");
                }
                else
                {
                    Token val, tokTmp;
                    if ((val = m_tokens.GetToken()) == null || (val.Type != TokenType.Uri && val.Type != TokenType.QName))
                        ParseError("Expected URI");
                    tokTmp = val;
                    qry.RuleBases.Add(Resolve(tokTmp));
                }
            }
            return foundFirstRuleBase;
        }

        /* [8] Select */
        /* Select ::= 'SELECT' ( 'DISTINCT' | 'REDUCED' )? ( Var+ | '*' ) Dataset* WhereClause OrderClause? LimitClause? OffsetClause? AsClause? */
        private Command GetSelect()
        {
            Expression exp;
            // SELECT reads an optional DISTINCT or REDUCED, then either "*" or a list of
            // expressions. The dataset, WHERE and solution modifiers come after that.
            if (!m_tokens.GetConstant("SELECT"))
                return null;
            CommandSelect cmd = new CommandSelect();
            // REDUCED is consumed so that it does not reach the variable list, but it sets nothing
            // on the command.
            if (m_tokens.GetConstant("DISTINCT"))
                cmd.Distinct = true;
            else if (m_tokens.GetConstant("REDUCED")) { }
            // "*" is stored as a variable term named "*". Later code recognises select-all by that
            // token value.
            if (m_tokens.GetConstant("*"))
                cmd.Variables.Add(new TermExpression(new Token("*", TokenType.Variable)));
            else
                while ((exp = GetExpression()) != null)
                {
                    // Only function results can carry an alias. For example, "count(?x) AS ?n"
                    // becomes an AliasExpression on ?n whose single argument is the count
                    // function. A plain variable followed by AS leaves AS for the trailing
                    // command-name clause below.
                    if (Options.SparqlParseMode != ParseMode.Compatability && exp is FunctionExpression && m_tokens.GetConstant("AS"))
                    {
                        Token var;
                        if (!GetVar(out var))
                            ParseError("Expression alias expected");
                        AliasExpression alias = new AliasExpression(new TermExpression(var), m_tokens.Position);
                        alias.AddArg(exp);
                        exp = alias;
                    }
                    cmd.Variables.Add(exp);
                }
            // An empty projection is an error. It happens when SELECT is followed by neither "*"
            // nor any parsable expression.
            if (cmd.Variables.Count == 0)
                ParseError("Variable(s) expected");
            GetDatasetClause(cmd);
            // Outside Compatability mode the WHERE clause may be left out, and the condition is
            // then an empty AndExpression. For SELECT * the condition becomes the single pattern
            // ?s ?p ?o, so that "*" has variables to bind.
            if (!GetWhereClause(cmd))
            {
                if (Options.SparqlParseMode == ParseMode.Compatability)
                    ParseError("Where clause expected");
                cmd.Condition = new AndExpression(m_tokens.Position);
                if (cmd.Variables.Count == 1 && cmd.Variables[0] is TermExpression && ((TermExpression)cmd.Variables[0]).Token.Value == "*")
                {
                    TripleExpression t = new TripleExpression(m_tokens.Position);
                    t.AddArg(new TermExpression(new Token("s", TokenType.Variable)));
                    t.AddArg(new TermExpression(new Token("p", TokenType.Variable)));
                    t.AddArg(new TermExpression(new Token("o", TokenType.Variable)));
                    cmd.Condition.AddArg(t);
                }
            }
            // ORDER BY and GROUP BY are accepted in either order, and each is tried again after
            // the other.
            if (GetOrderClause(cmd))
            {
                GetGroupbyClause(cmd);
            }
            else if (GetGroupbyClause(cmd))
            {
                GetOrderClause(cmd);
            }	
            // LIMIT and OFFSET are accepted in either order.
            if (GetLimitClause(cmd))
                GetOffsetClause(cmd);
            else if (GetOffsetClause(cmd))
                GetLimitClause(cmd);
            while (GetOptions(cmd)) ;
            // A trailing "AS uri-or-qname" names the whole command. The token is stored
            // unresolved.
            if (Options.SparqlParseMode != ParseMode.Compatability && m_tokens.GetConstant("AS"))
            {
                Token tok;
                if ((tok = m_tokens.GetToken()) == null || (tok.Type != TokenType.QName && tok.Type != TokenType.Uri))
                    ParseError("URI or QNAME expected");
                cmd.Name = new TermExpression(tok);
            }
            return cmd;
        }


        /* [8] Construct */
        /* Construct ::= 'CONSTRUCT' ConstructTemplate Dataset* WhereClause OrderClause? LimitClause? OffsetClause? */
        private Command GetInsert()
        {
            // INSERT [INTO graph] followed by a triple template and the same clauses as CONSTRUCT.
            // Returns null in Compatability mode before any token is consumed.
            if (Options.SparqlParseMode == ParseMode.Compatability)
                return null;
            if (!m_tokens.GetConstant("INSERT"))
                return null;
            CommandInsert cmd = new CommandInsert();
            // INTO is optional. When present, its URI or QName is resolved and stored as
            // TargetGraph.
            GetTargetClause(cmd, "INTO");
            return GetTripleCommand(cmd);
        }

        /// <summary>
        /// DELETE [FROM graph] followed by a triple template, parsed like INSERT. The FROM here is
        /// taken by GetTargetClause before GetDatasetClause can read it as a dataset.
        /// </summary>
        private Command GetDelete()
        {
            if (Options.SparqlParseMode == ParseMode.Compatability)
                return null;
            if (!m_tokens.GetConstant("DELETE"))
                return null;
            CommandDelete cmd = new CommandDelete();
            GetTargetClause(cmd, "FROM");
            return GetTripleCommand(cmd);
        }

        /// <summary>
        /// CONSTRUCT has no target clause. It goes straight to the shared template parser.
        /// </summary>
        private Command GetConstruct()
        {
            if (!m_tokens.GetConstant("CONSTRUCT"))
                return null;
            CommandConstruct cmd = new CommandConstruct();
            return GetTripleCommand(cmd);
        }

        /// <summary>
        /// Reads the given keyword followed by a URI or QName. Returns true only when the keyword
        /// was present.
        /// </summary>
        private bool GetTargetClause(Command cmd, string kind)
        {
            Token tok;
            bool bFoundInto = false;
            if (m_tokens.GetConstant(kind))
            {
                if ((tok = m_tokens.GetToken()) == null || (tok.Type != TokenType.Uri && tok.Type != TokenType.QName))
                    ParseError("Expected URI");
                cmd.TargetGraph = Resolve(tok);
                bFoundInto = true;
            }
            return bFoundInto;
        }

        /// <summary>
        /// Syntax: OPTION ( key = value, ... ), where keys are URIs or QNames and values are URIs,
        /// QNames or literals. Only available outside Compatability mode.
        /// </summary>
        private bool GetOptions(Command cmd)
        {
            if (Options.SparqlParseMode == ParseMode.Compatability)
                return false;
            if (!m_tokens.GetConstant("OPTION"))
                return false;
            if (!m_tokens.GetConstant("("))
                ParseError("( expected");
            while (GetOption(cmd) && m_tokens.GetConstant(",")) ; // 0+
            if (!m_tokens.GetConstant(")"))
                ParseError(") expected");
            return true;
        }

        /// <summary>
        /// Reads one key = value pair. A missing "=" or value is an error once the key token has
        /// been read.
        /// </summary>
        private bool GetOption(Command cmd)
        {
            Token option;
            Token val;
            if ((option = m_tokens.GetToken()) == null || (option.Type != TokenType.Uri && option.Type != TokenType.QName))
                return false;
            if (!m_tokens.GetConstant("="))
                ParseError("= expected");
            if ((val = m_tokens.GetToken()) == null || (val.Type != TokenType.Uri && val.Type != TokenType.QName && val.Type != TokenType.Literal))
                ParseError("option value expected");
            // Entries are keyed by a new TermExpression, so a repeated key is stored as a separate
            // entry unless TermExpression defines equality.
            cmd.Options[new TermExpression(option)] = new TermExpression(val);
            return true;
        }

        /// <summary>
        /// Parses the template shared by CONSTRUCT, INSERT and DELETE. Accepted forms are "{
        /// triples }", "GRAPH g { triples }" and "{ GRAPH g { triples } }", followed by the
        /// dataset, WHERE, ordering, grouping, paging and option clauses.
        /// </summary>
        private Command GetTripleCommand(Command cmd)
        {
            Token graph = null;
            AndExpression node;
            bool hasOuterBracket = m_tokens.GetConstant("{");
            bool isGraph = GetGraph(out graph);
            // A second "{" is required unless an outer brace was already read and no GRAPH
            // followed. In that case the outer brace itself opens the template. Example: "{ ?s ?p
            // ?o }" reads the brace as outer, finds no GRAPH and no second brace, and raises no
            // error.
            if (!m_tokens.GetConstant("{") && (isGraph || !hasOuterBracket))
                ParseError("{ expected");
            node = new AndExpression(m_tokens.Position);
            // An empty template such as "{ }" falls back to the single pattern ?s ?p ?o.
            if (!GetTriplesBlock(node))
            {
                Expression t = new TripleExpression(m_tokens.Position);
                t.AddArg(new TermExpression(new Token("s", TokenType.Variable)));
                t.AddArg(new TermExpression(new Token("p", TokenType.Variable)));
                t.AddArg(new TermExpression(new Token("o", TokenType.Variable)));
                node = new AndExpression(m_tokens.Position);
                node.AddArg(t);
            }
            if (isGraph)
            {
                cmd.OutputPattern = new GraphExpression(graph, m_tokens.Position);
                cmd.OutputPattern.AddArg(node);
            }
            else
            {
                cmd.OutputPattern = node;
            }
            // Template commands always project every variable.
            cmd.Variables.Add( new TermExpression( new Token("*", TokenType.Variable) ) );
            if (!m_tokens.GetConstant("}"))
                ParseError("} expected");
            // The extra closing brace is needed only in the "{ GRAPH g { ... } }" form.
            if (hasOuterBracket && isGraph && !m_tokens.GetConstant("}"))
                ParseError("} expected");
            GetDatasetClause(cmd);
            // WHERE is optional for these commands. Without it the condition is an empty
            // AndExpression.
            if (!GetWhereClause(cmd))
                cmd.Condition = new AndExpression(m_tokens.Position);
            if (GetOrderClause(cmd))
            {
                GetGroupbyClause(cmd);
            }
            else if (GetGroupbyClause(cmd))
            {
                GetOrderClause(cmd);
            }	
            if (GetLimitClause(cmd))
                GetOffsetClause(cmd);
            else if (GetOffsetClause(cmd))
                GetLimitClause(cmd);
            GetOptions(cmd);
            return cmd;
        }

        /* [10] Describe */
        /* Describe ::= 'DESCRIBE' ( VarOrTerm+ | '*' ) Dataset* WhereClause? OrderClause? LimitClause? OffsetClause? */
        private Command GetDescribe()
        {
            // DESCRIBE takes variables, URIs, QNames or parameters until some other token appears.
            if (!m_tokens.GetConstant("DESCRIBE"))
                return null;
            CommandDescribe cmd = new CommandDescribe();
            // The mark is renewed after each accepted token, so the Rewind below backs up only the
            // one token that ended the list.
            m_tokens.Mark();
            Token tok;
            while ( (tok = m_tokens.GetToken()) != null
              && (tok.Type == TokenType.Variable || tok.Type == TokenType.Uri || tok.Type == TokenType.QName || tok.Type == TokenType.Parameter))
            {
                cmd.Variables.Add(new TermExpression(tok));
                m_tokens.Mark();
            }
            m_tokens.Rewind();
            if (cmd.Variables.Count == 0)
                ParseError("Variable or URI expected");
            GetDatasetClause(cmd);
            GetWhereClause(cmd);	// 0-1
            GetOrderClause(cmd);
            if (GetLimitClause(cmd))
                GetOffsetClause(cmd);
            else if (GetOffsetClause(cmd))
                GetLimitClause(cmd);
            GetOptions(cmd);
            return cmd;
        }

        /* [11] Ask */
        /* Ask ::= 'ASK' Dataset* WhereClause */
        private Command GetAsk()
        {
            // ASK takes an optional dataset and a WHERE clause, then options. A missing WHERE is
            // not reported here.
            if (!m_tokens.GetConstant("ASK"))
                return null;
            CommandAsk cmd = new CommandAsk();
            GetDatasetClause(cmd);
            GetWhereClause(cmd);		// (But it is required for this query form)
            GetOptions(cmd);
            return cmd;
        }

        /* [12] Dataset */
        /* Dataset ::= 'FROM' ( DefaultGraphClause | NamedGraphClause ) */
        /* DefaultGraphClause ::= 'FROM' URI */
        /* NamedGraphClause ::= 'FROM' 'NAMED' URI */
        private bool GetDatasetClause(Command cmd)
        {
            // Reads one or more FROM clauses. FROM NAMED adds to NamedGraphs, and a plain FROM
            // adds to DefaultGraphs. Each URI or QName is resolved first.
            if (!m_tokens.GetConstant("FROM"))
                return false;
            do
            {
                bool named = m_tokens.GetConstant("NAMED");
                Token val;
                if ((val = m_tokens.GetToken()) == null || (val.Type != TokenType.Uri && val.Type != TokenType.QName))
                    ParseError("Expected URI");
                if (named)
                    cmd.NamedGraphs.Add(Resolve(val));
                else
                    cmd.DefaultGraphs.Add(Resolve(val));
            }
            while (m_tokens.GetConstant("FROM"));	// 0+
            return false;
        }

        private string Resolve(Token tk)
        {
            string s = tk.Value;
            if (tk.Type != TokenType.QName)
                return m_query != null && m_query.Base != null
                    ? UriUtil.ToAbsolute((string)m_query.Base, s)
                    : s;
            if (m_query != null)
            {
                Match m = Regex.Match(s, @"^(([A-Za-z][A-Za-z0-9\._\-]*)?:([A-Za-z_0-9]([A-Za-z0-9\._\-]*[A-Za-z0-9_\-])?)?)$");
                // A QName that does not fit the pattern is returned unchanged rather than
                // rejected.
                if (!m.Success)
                    return s;
                // An undeclared prefix throws directly, without a token position, unlike
                // ParseError.
                if (!m_query.Namespaces.ContainsKey(m.Groups[2].Value))
                    throw new SparqlQueryFormatException(string.Format("Unknown prefix: {0}", m.Groups[2].Value));
                return m_query.Namespaces[m.Groups[2].Value] + m.Groups[3].Value;
            }
            return s;
        }

        /* [14] WhereClause */
        /* WhereClause ::= 'WHERE'? GroupGraphPattern */
        private bool GetWhereClause(Command cmd)
        {
            // The WHERE keyword is optional. An error is raised only when the keyword is present
            // but no "{" pattern follows.
            bool found;
            found = m_tokens.GetConstant("WHERE");
            AndExpression exp = new AndExpression(m_tokens.Position);
            if (GetGroupGraphPattern(exp))
            {
                cmd.Condition = exp;
                return true;
            }
            if (found)
                ParseError("Expected GroupGraphPattern");
            return false;
        }

        /* [15] GroupGraphPattern */
        /* GroupGraphPattern ::= '{' TriplesBlock? ( GraphPatternNotTriples '.'? TriplesBlock? )* ( Constraint '.'? TriplesBlock? )* '}' */
        private bool GetGroupGraphPattern(Expression exp)
        {
            // After "{", reads triples, then any number of non-triple patterns or filters. Each
            // may be followed by a "." and more triples. Everything is appended as an argument of
            // the same exp, whose AND semantics combine them.
            if (!m_tokens.GetConstant("{"))
                return false;
            GetTriplesBlock(exp);
            while (GetGraphPatternNotTriples(exp) || GetConstraint(exp))
            {
                m_tokens.GetConstant(".");	// 0-1
                GetTriplesBlock(exp);
            }
            if (!m_tokens.GetConstant("}"))
                ParseError("} expected");
            return true;
        }

        /* [16] TriplesBlock */
        /* TriplesBlock ::= TriplesSameSubject ( '.' TriplesBlock? )? */
        private bool GetTriplesBlock(Expression exp)
        {
            // Each "." triggers a recursive call for the next subject. A trailing "." before "}"
            // is accepted because the recursive call's false result is ignored.
            if (!GetTriplesSameSubject(exp))
                return false;
            if (m_tokens.GetConstant("."))	// 0-1
                GetTriplesBlock(exp);
            return true;
        }

        /* [17] TriplesSameSubject */
        private bool GetTriplesSameSubject(Expression exp)
        {
            // The subject is read as a variable or term and must be followed by a property list.
            // As an extension, a subject that parsed as a function call with no properties is
            // added as a rowset pattern instead.
            Expression token;
            if (GetVarOrTerm(out token))
            {
                if (!GetPropertyListNotEmpty(exp, token))
                {
                    if (token is FunctionExpression)
                        exp.AddArg(new RowsetExpression(m_tokens.Position).AddArg(token));
                    else
                        ParseError("Property list expected");
                }
                return true;
            }
            // A collection or "[...]" subject has already added its own triples to exp, so its
            // property list may be empty as long as exp is not empty. For example, "( ?a ?b )"
            // alone passes with just its rdf:first/rdf:rest triples.
            if (GetTriplesNode(exp, out token))
            {
                if (!GetPropertyList(exp, token) && exp.Count == 0)
                    ParseError("Property list expected");
                return true;
            }
            return false;
        }

        /* [18] PropertyListNotEmpty */
        private bool GetPropertyListNotEmpty(Expression exp, Expression subj)
        {
            // Reads a verb and its objects, repeating after each ";". A trailing ";" is accepted
            // because a failed GetVerb ends the loop.
            Expression verb;
            if (!GetVerb(out verb))
                return false;
            do
            {
                if (!GetObjectList(exp, subj, verb))
                    ParseError("Object list expected");
            }
            while (m_tokens.GetConstant(";") && GetVerb(out verb));
            return true;
        }

        /* [19] ObjectList */
        private bool GetObjectList(Expression exp, Expression subj, Expression pred)
        {
            // Each "," must be followed by another object, and every object shares the same
            // subject and predicate.
            if (!GetObject(exp, subj, pred))
                return false;
            while (m_tokens.GetConstant(","))
            {
                if (!GetObject(exp, subj, pred))
                    ParseError("Object expected");
            }
            return true;
        }

        /* [20] Object */
        private bool GetObject(Expression exp, Expression subj, Expression pred)
        {
            // Adds one triple per object. A nested collection or blank-node object adds its own
            // triples to exp before this one, and the triple links to that node's head.
            Expression token;
            if (GetVarOrTerm(out token) || GetTriplesNode(exp, out token))
            {
                exp.AddArg(MakeTriple(pred, subj, token));
                return true;
            }
            return false;
        }

        /* [21] TriplesNode */
        private bool GetTriplesNode(Expression exp, out Expression token)
        {
            // A triples node is either a "( ... )" collection or a "[ ... ]" blank-node property
            // list.
            if (GetCollection(exp, out token) || GetBlankPropertyList(exp, out token))
                return true;
            return false;
        }

        /* [22] Collection */
        private bool GetCollection(Expression exp, out Expression token)
        {
            // Expands "( x y )" into RDF list triples and returns the head node as the term.
            // Example with generated nodes b0, b1, b2: b0 rdf:first x, b0 rdf:rest b1, b1
            // rdf:first y, b1 rdf:rest rdf:nil, and the returned token is b0.
            token = null;
            if (!m_tokens.GetConstant("("))
                return false;
            Expression varOrTerm;
            Expression lastBNode = new TermExpression(new Token(GetBNode(), TokenType.BNode));
            token = lastBNode;
            Expression firstTerm = new TermExpression(new Token(
                    "http://www.w3.org/1999/02/22-rdf-syntax-ns#first",
                    TokenType.Uri));
            Expression restTerm = new TermExpression(new Token(
                    "http://www.w3.org/1999/02/22-rdf-syntax-ns#rest",
                    TokenType.Uri));
            var list = new List<Expression>();
            while (GetVarOrTerm(out varOrTerm) || GetTriplesNode(exp, out varOrTerm))
                list.Add(varOrTerm);
            // cur is created before the triples are written, so each node's rest points at the
            // node that holds the next element. The last element's rest is rdf:nil instead.
            for (int i = 0; i < list.Count; i++)
            {
                Expression cur = new TermExpression(new Token(GetBNode(), TokenType.BNode));
                exp.AddArg(MakeTriple(firstTerm, lastBNode, list[i]));
                if (i < list.Count - 1)
                    exp.AddArg(MakeTriple(restTerm, lastBNode, cur));
                else
                    exp.AddArg(MakeTriple(restTerm, lastBNode, new TermExpression(
                                new Token("http://www.w3.org/1999/02/22-rdf-syntax-ns#nil",
                                    TokenType.Uri))));
                lastBNode = cur;
            }

            // An empty "( )" yields rdf:nil as the term and adds no triples.
            if (list.Count == 0)	// 0-1
                token = new TermExpression(new Token(
                        "http://www.w3.org/1999/02/22-rdf-syntax-ns#nil",
                        TokenType.Uri));
            if (!m_tokens.GetConstant(")"))
                ParseError("Expecting )");
            return true;
        }

        /* [23] BlankPropertyList */
        private bool GetBlankPropertyList(Expression exp, out Expression token)
        {
            // "[" must be followed by at least one predicate-object pair and then "]". The fresh
            // blank node becomes the subject of those triples and is returned as the term.
            token = null;
            if (!m_tokens.GetConstant("["))
                return false;
            if (!GetPropertyList(exp, token = new TermExpression(new Token(GetBNode(), TokenType.BNode))))
                ParseError("Property list expected");
            if (!m_tokens.GetConstant("]"))
                ParseError("] expected");
            return true;
        }

        /* [24] PropertyList */
        /* PropertyList ::= PropertyListNotEmpty? */
        private bool GetPropertyList(Expression exp, Expression token)
        {
            // PropertyList is allowed to be empty in the grammar, but here it delegates to the
            // non-empty form, so callers see false for an empty list.
            return GetPropertyListNotEmpty(exp, token);
        }

        /* [26] Verb */
        // modified to support the shortcut 'a'
        // to denote: rdf:type
        private bool GetVerb(out Expression verb)
        {
            // The mark taken before the token lets the default branch put back a token that is not
            // a usable verb.
            m_tokens.Mark();
            Token tok = m_tokens.GetToken();
            if( tok == null )
            {
                verb = null;
                return false;
            }
            switch (tok.Type)
            {
                case TokenType.Uri:
                case TokenType.QName:
                case TokenType.Variable:
                case TokenType.Parameter:
                    verb = new TermExpression(tok);
                    return true;
                default:
                    m_tokens.Rewind();
                    // The keyword "a" stands for rdf:type. If it is not "a", an expression is
                    // tried as the verb, which succeeds only when m_AllowExpressionAsTerms is set.
                    if (m_tokens.GetConstant("a"))
                    {
                        verb = new TermExpression(new Token("http://www.w3.org/1999/02/22-rdf-syntax-ns#type", TokenType.Uri));
                        return true;
                    }
                    else if (GetExpression(out verb))
                        return true;
                    verb = null;
                    return false;
            }
        }

        /* [27] VarOrTerm */
        /* VarOrTerm ::= Var | GraphTerm */
        private bool GetVarOrTerm(out Expression tkexp)
        {
            // The cookie marks the start so that the fallback paths below can retry from the first
            // token.
            int cookie = m_tokens.Mark();
            Token tok;
            if ((tok = m_tokens.GetToken()) == null)
            {
                tkexp = null;
                return false;
            }
            switch (tok.Type)
            {
                case TokenType.BNode:
                    // Anonymous "[" nodes get a fresh generated name. Labelled nodes go through
                    // m_BNodes, so the same label maps to the same name every time on this
                    // instance.
                    if (tok.Value[0] == '[')
                        tok.Value = GetBNode();
                    else
                        tok.Value = GetBNode(tok.Value);
                    tkexp = new TermExpression(tok);
                    return true;
                case TokenType.Uri:
                case TokenType.QName:
                    // When expressions are allowed and "(" follows a URI or QName, the term is
                    // read as a function call. Rewind(mark) puts the "(" back for GetFunction, and
                    // names in m_Builtins are kept while others are expanded through Resolve.
                    int mark = m_tokens.Mark();
                    if (m_AllowExpressionAsTerms && m_tokens.GetConstant("("))
                    {
                        m_tokens.Rewind(mark);
                        if (!IsBuiltinFunction(tok.Value))
                            tok.Value = Resolve(tok);
                        tkexp = new FunctionExpression(tok.Value, m_tokens.Position);
                        if (GetFunction(tkexp, 0, 255))
                            return true;
                    }
                    tkexp = new TermExpression(tok);
                    return true;
                case TokenType.Literal: // fall through
                case TokenType.Variable: // fall through
                case TokenType.Parameter:
                    tkexp = new TermExpression(tok);
                    return true;
                // A bare name that is not a keyword and is followed by "(" is read as an extension
                // function call. Otherwise control falls through to the "()" check below.
                case TokenType.Name:	// Built-in extension function
                    mark = m_tokens.Mark();
                    if (m_AllowExpressionAsTerms && !m_tokens.IsKeyword(tok.Value) && m_tokens.GetConstant("("))
                    {
                        m_tokens.Rewind(mark);
                        tkexp = new FunctionExpression(tok.Value, m_tokens.Position);
                        if (GetFunction(tkexp, 0, 255))
                            return true;
                    }
                    break;
            }
            // Any other token is undone, and "()" alone is tried as the empty list rdf:nil before
            // giving up with nothing consumed.
            m_tokens.Rewind(cookie);
            if (m_tokens.GetConstant("(") && m_tokens.GetConstant(")"))	// empty LIST "()"
            {
                tok = new Token("http://www.w3.org/1999/02/22-rdf-syntax-ns#nil", TokenType.Uri);
                tkexp = new TermExpression(tok);
                return true;
            }
            m_tokens.Rewind(cookie);
            tkexp = null;
            return false;
        }

        /* [28] GraphPatternNotTriples */
        private bool GetGraphPatternNotTriples(Expression exp)
        {
            // The alternatives are tried in order, and the first that consumes input wins. Because
            // GetUnionGraphPattern also begins with "{", it claims every nested group, so a plain
            // "{...}" becomes a single-branch UnionExpression.
            if ( GetOptionalGraphPattern(exp)
              || GetUnionGraphPattern(exp)
              || GetGroupGraphPattern(exp)
              || GetGraphGraphPattern(exp)
              || GetRowsetGraphPattern(exp)
              || GetNotGraphPattern(exp)
              || GetForallGraphPattern(exp)
              || GetSwitchCaseGraphPattern(exp)
              || GetConstraint(exp) )
                return true;
            return false;
        }

        /* [29] OptionalGraphPattern */
        private bool GetOptionalGraphPattern(Expression exp)
        {
            // OPTIONAL must be followed by a group pattern, which is wrapped in an
            // OptionalExpression.
            if (!m_tokens.GetConstant("OPTIONAL"))
                return false;
            var option = new OptionalExpression(m_tokens.Position);
            AndExpression node = new AndExpression(m_tokens.Position);
            if (!GetGroupGraphPattern(node))
                ParseError("Graph pattern expected");
            option.AddArg(node);
            exp.AddArg(option);
            return true;
        }

        // This is very experimental, unlikely to be the final syntax
        private bool GetCaseExpression( Expression exp )
        {
            // Reads "CASE { pattern }". It is reached only from GetSwitchCaseGraphPattern.
            if (Options.SparqlParseMode == ParseMode.Compatability)
                return false;

            if (!m_tokens.GetConstant("CASE"))
                return false;
            var c = new CaseExpression(m_tokens.Position);
            AndExpression node = new AndExpression(m_tokens.Position);
            if (!GetGroupGraphPattern(node))
                ParseError("Graph pattern expected");
            c.AddArg(node);
            exp.AddArg(c);
            return true;
        }

        /* [30] GroupOrUnionGraphPattern */
        /* GraphGraphPattern ::= 'GRAPH' VarOrURI GroupGraphPattern */
        private bool GetUnionGraphPattern(Expression exp)
        {
            // Reads a group followed by any number of "UNION { ... }" branches. Every branch is
            // held in its own AndExpression under one UnionExpression.
            AndExpression node1 = new AndExpression(m_tokens.Position);
            if (!GetGroupGraphPattern(node1))
                return false;
            var un = new UnionExpression(m_tokens.Position);
            un.AddArg(node1);
            while (m_tokens.GetConstant("UNION"))	// 0+
            {
                AndExpression node = new AndExpression(m_tokens.Position);
                if (!GetGroupGraphPattern(node))
                    ParseError("Graph pattern expected");
                un.AddArg(node);
            }
            exp.AddArg(un);
            return true;
        }

        /// <summary>
        /// Reads "GRAPH designator { pattern }" into a GraphExpression. The designator token is
        /// stored as read, without resolution.
        /// </summary>
        private bool GetGraphGraphPattern(Expression exp)
        {
            Token token;
            if (!GetGraph(out token))
                return false;
            AndExpression node = new AndExpression(m_tokens.Position);
            if (!GetGroupGraphPattern(node))
                ParseError("Graph pattern expected");
            var graph = new GraphExpression(token, m_tokens.Position);
            graph.AddArg(node);
            exp.AddArg(graph);
            return true;
        }

        /* 'GRAPH' VarOrURI */
        private bool GetGraph(out Token token)
        {
            // The designator may be a blank node, URI, QName, variable or parameter. Blank nodes
            // are renamed the same way as in GetVarOrTerm, and anything else is an error.
            token = null;
            if (!m_tokens.GetConstant("GRAPH"))
                return false;
            m_tokens.Mark();
            if ((token = m_tokens.GetToken()) == null)
                ParseError("Graph designator expected");
            switch (token.Type)
            {
                case TokenType.BNode:
                    if (token.Value.StartsWith("["))
                        token.Value = GetBNode();
                    else
                        token.Value = GetBNode(token.Value);
                    break;
                case TokenType.Uri:
                case TokenType.QName:
                case TokenType.Variable:
                case TokenType.Parameter:
                    break;
                default:
                    m_tokens.Rewind();
                    ParseError("Graph designator expected");
                    break;
            }
            return true;
        }

        /* [31] GroupOrUnionGraphPattern */
        /* GraphGraphPattern ::= 'GRAPH' VarOrURI GroupGraphPattern */
        private bool GetNotGraphPattern(Expression exp)
        {
            // Reads "NOT (vars)? { pattern }". The variable list is optional because GetVarList
            // returns false without "(", which leaves varlist empty.
            if (Options.SparqlParseMode == ParseMode.Compatability)
                return false;
            if (!m_tokens.GetConstant("NOT"))
                return false;
            Expression varlist = new Expression(m_tokens.Position);
            GetVarList(varlist);
            AndExpression node = new AndExpression(m_tokens.Position);
            if (!GetGroupGraphPattern(node))
                ParseError("Graph pattern expected");
            var not = new NotExpression(varlist, m_tokens.Position);
            not.AddArg(node);
            exp.AddArg(not);
            return true;
        }

        /* [31] GroupOrUnionGraphPattern */
        /* GraphGraphPattern ::= 'GRAPH' VarOrURI GroupGraphPattern */
        private bool GetForallGraphPattern(Expression exp)
        {
            // Reads "FORALL (vars)? { pattern }", built the same way as NOT but as a
            // ForallExpression.
            if (Options.SparqlParseMode == ParseMode.Compatability)
                return false;
            if (!m_tokens.GetConstant("FORALL"))
                return false;
            var varlist = new Expression(m_tokens.Position);
            GetVarList(varlist);
            AndExpression node = new AndExpression(m_tokens.Position);
            if (!GetGroupGraphPattern(node))
                ParseError("Graph pattern expected");
            var all = new ForallExpression(varlist, m_tokens.Position);
            all.AddArg(node);
            exp.AddArg(all);
            return true;
        }

        /// <summary>
        /// Reads "SWITCH (vars)? { CASE {...} CASE {...} ... }". At least one CASE is required.
        /// </summary>
        private bool GetSwitchCaseGraphPattern( Expression exp )
        {
            if (Options.SparqlParseMode == ParseMode.Compatability)
                return false;
            if (!m_tokens.GetConstant("SWITCH"))
                return false;
            var varlist = new Expression(m_tokens.Position);
            GetVarList(varlist);
            var swh = new SwitchExpression(varlist);
            if(!m_tokens.GetConstant("{"))
                ParseError("{ expected");
            if( !GetCaseExpression(swh))
                ParseError("CASE expected");
            while(GetCaseExpression(swh));
            if(!m_tokens.GetConstant("}"))
                ParseError("} expected");
            exp.AddArg(swh);
            return true;	
        }

        /* Not valid SPARQL */
        private bool GetRowsetGraphPattern(Expression exp)
        {
            // As an extension, a function call standing alone as a pattern becomes a rowset
            // pattern. GetFunctionCall returns either a FunctionExpression or null, which makes
            // the cast hold.
            if (Options.SparqlParseMode == ParseMode.Compatability)
                return false;
            FunctionExpression fnexp = (FunctionExpression)GetFunctionCall();
            if (fnexp == null)
                return false;
            var rowset = new RowsetExpression(m_tokens.Position);
            rowset.AddArg(fnexp);
            exp.AddArg(rowset);
            return true;
        }

        /* [32] Constraint */
        /* Constraint ::= 'FILTER' ( BrackettedExpression | BuiltInCallExpression | FunctionCall ) */
        private bool GetConstraint(Expression exp)
        {
            // FILTER takes a bracketed expression, a built-in call or a function call, in that
            // order. Anything else is an error.
            if (!m_tokens.GetConstant("FILTER"))
                return false;
            Expression node;
            if ((node = GetBrackettedExpression()) == null
                && (node = GetBuiltinExpression()) == null
                && (node = GetFunctionCall()) == null)
                ParseError("Expression expected");
            var filter = new FilterExpression(m_tokens.Position);
            filter.AddArg(node);
            exp.AddArg(filter);
            return true;
        }

        /* [35] Expression */
        /* Expression ::= ConditionalOrExpression */
        private bool GetExpression(out Expression exp)
        {
            // Returns nothing when expressions as terms are disallowed, which keeps verbs to plain
            // terms in Compatability mode.
            exp = m_AllowExpressionAsTerms ? GetExpression() : null;
            return (exp != null);
        }

        /// <summary>
        /// Precedence from loosest to tightest is: "||", "&amp;&amp;", one comparison, "+" and "-",
        /// "*" and "/", unary operators, then calls and primaries.
        /// </summary>
        private Expression GetExpression()
        {
            return GetConditionalOrExpression();
        }

        /* [46] ValueLogical */
        /* ValueLogical ::= RelationalExpression */
        private Expression GetValueLogical()
        {
            // Grammar level that only delegates to the relational rule.
            return GetRelationalExpression();
        }


        /* [48] NumericExpression */
        /* NumericExpression ::= AdditiveExpression */
        private Expression GetNumericExpression()
        {
            // Grammar level that only delegates to the additive rule.
            return GetAdditiveExpression();
        }

        /* [49] AdditiveExpression */
        private Expression GetAdditiveExpression()
        {
            // Operators group to the left. For example, "?a - ?b + ?c" becomes add(sub(?a, ?b),
            // ?c).
            Expression n1;
            string op;
            if ((n1 = GetMultiplicativeExpression()) == null)
                return null;
            while ((op = m_tokens.GetChars(@"\+|\-", false)) != null)	// 0+
            {
                Expression n2;
                FunctionExpression fn;
                if ((n2 = GetMultiplicativeExpression()) == null)
                    ParseError("Multiplicative expression expected");
                (fn = new FunctionExpression(GetSopFunction(op.ToLower()), m_tokens.Position)).AddArg(n1);
                fn.AddArg(n2);
                n1 = fn;
            }
            return n1;
        }

        /* [50] MultiplicativeExpression */
        private Expression GetMultiplicativeExpression()
        {
            // Also groups to the left. For example, "?a / ?b * ?c" becomes mul(div(?a, ?b), ?c).
            Expression n1;
            string op;
            if ((n1 = GetUnaryExpression()) == null)
                return null;
            while ((op = m_tokens.GetChars(@"\*|\/", false)) != null)	// 0+
            {
                Expression n2;
                FunctionExpression fn;
                if ((n2 = GetUnaryExpression()) == null)
                    ParseError("Unary expression expected");
                (fn = new FunctionExpression(GetSopFunction(op.ToLower()), m_tokens.Position)).AddArg(n1);
                fn.AddArg(n2);
                n1 = fn;
            }
            return n1;
        }

        /* [51] UnaryExpression */
        private Expression GetUnaryExpression()
        {
            // "+" or "-" is first given back to GetPrimaryExpression, so that a signed term read
            // as one token keeps its sign. Otherwise the sign is consumed again and applied as an
            // operation. "!" always becomes not(x).
            string op=null;
            Expression exp;
            int cookie = m_tokens.Mark();
            if ((op = m_tokens.GetChars(@"\!|\+|\-", false)) == null)
                return GetCallExpression();
            if (op == "-" || op == "+")
            {
                m_tokens.Rewind(cookie);
                if ((exp = GetPrimaryExpression()) != null)
                    return exp;
                m_tokens.GetChars(@"\!|\+|\-", false);
            }
            if ((exp = GetCallExpression()) == null)
                ParseError("Call expression expected");
            FunctionExpression fn = new FunctionExpression(GetSopFunction(op.ToLower()), m_tokens.Position);
            // Unary minus and plus are expressed as binary operations on a typed integer zero. For
            // example, "-?x" becomes sub("0"^^xsd:int, ?x).
            if (op == "-" || op == "+")
                fn.AddArg( new TermExpression(new Token(string.Format("\"0\"^^<{0}>", "http://www.w3.org/2001/XMLSchema#int"), TokenType.Literal)));
            fn.AddArg(exp);
            return fn;
        }

        /* [52] PrimaryExpression */
        /* PrimaryExpression ::= BuiltInCallExpression | FunctionCall | BrackettedExpression */
        private Expression GetCallExpression()
        {
            // Built-in calls come first so that names like str are not read as plain terms, then
            // function calls, then terms or bracketed expressions.
            Expression exp;
            if ( (exp = GetBuiltinExpression()) != null
              || (exp = GetFunctionCall()) != null
              || (exp = GetPrimaryExpression()) != null
               )
                return exp;
            return null;
        }

        /// <summary>
        /// The alternatives list longer names before names they start with ("string" before "str",
        /// "langmatches" before "lang"), because the regex takes the first alternative that
        /// matches. The match is lowercased before lookup.
        /// </summary>
        private Expression GetBuiltinExpression()
        {
            int cookie = m_tokens.Mark();
            string op = m_tokens.GetChars((@"boolean|decimal|float|integer|datetime|string|double|str|langmatches|lang|"
                                                 + "datatype|regex|isuri|isblank|isliteral|bound|isiri"), true);
            if (op != null)
            {
                op = op.ToLower();
                FunctionExpression fn = new FunctionExpression(GetSopFunction(op), m_tokens.Position);
                // regex takes two or three arguments, langmatches exactly two, and every other
                // built-in exactly one.
                if (op.CompareTo("regex") == 0)
                {
                    if (!GetFunction(fn, 2, 3))
                        ParseError("( expected");
                }
                else if (op.CompareTo("langmatches") == 0)
                {
                    if (!GetFunction(fn, 2, 2))
                        ParseError("( expected");
                }
                else if (!GetFunction(fn, 1, 1))
                {
                    // When a one-argument built-in word is not followed by "(", the tokenizer is
                    // rewound and null returned, so the word can be parsed as something else.
                    m_tokens.Rewind(cookie);
                    return null;
                }

                return fn;
            }
            return null;
        }

        /// <summary>
        /// Reads "( expression )". An empty "()" or a missing ")" is an error once "(" has been
        /// read.
        /// </summary>
        private Expression GetBrackettedExpression()
        {
            if (m_tokens.GetConstant("("))
            {
                Expression exp;
                exp = GetExpression();
                if (exp == null)
                    ParseError("Expression expected");
                if (!m_tokens.GetConstant(")"))
                    ParseError(") expected");
                return exp;
            }
            return null;
        }

        /* [53] PrimaryExpression */
        /* PrimaryExpression ::= BrackettedExpression | FunctionCall */
        private Expression GetPrimaryExpression()
        {
            // Tries a variable or term first, then a bracketed expression.
            Expression pex;
            if (GetVarOrTerm(out pex))
                return pex;
            return GetBrackettedExpression();
        }

        /* [56] FunctionCall */
        /* FunctionCall ::= Function ArgList */
        /* Function ::= Iri */
        private Expression GetFunctionCall()
        {
            // The callee must be a URI or QName. In Extended mode only, a non-keyword bare name is
            // also accepted. Names in m_Builtins stay as written and the others are expanded
            // through Resolve.
            m_tokens.Mark();
            Token tok;
            if ((tok = m_tokens.GetToken()) == null)	// 1
                return null;
            if (tok.Type != TokenType.Uri && tok.Type != TokenType.QName)
            {
                if (Options.SparqlParseMode != ParseMode.Extended || tok.Type != TokenType.Name || m_tokens.IsKeyword(tok.Value))
                {
                    m_tokens.Rewind();
                    return null;
                }
            }
            if (!IsBuiltinFunction(tok.Value))
                tok.Value = Resolve(tok);
            FunctionExpression fnexp = new FunctionExpression(tok.Value, m_tokens.Position);
            // count(*) is handled separately because "*" is not an expression. Any capitalisation
            // of count is accepted.
            if (tok.Value.ToLower() == "count" && GetCountStar(fnexp))
                return fnexp;
            if (!GetFunction(fnexp, 0, 255))
            {
                m_tokens.Rewind();
                return null;
            }
            return fnexp;
        }

        /// <summary>
        /// On a match, the "*" is stored as a variable term, as in SELECT *.
        /// </summary>
        private bool GetCountStar(Expression expfn)
        {
            m_tokens.Mark();
            if (!m_tokens.GetConstant("("))
                return false;
            if (!m_tokens.GetConstant("*"))
            {
                m_tokens.Rewind();
                return false;
            }
            expfn.AddArg(new TermExpression(new Token("*", TokenType.Variable)));
            if (!m_tokens.GetConstant(")"))
                ParseError(") expected");
            return true;
        }

        /// <summary>
        /// Reads up to maxparams comma-separated expressions inside parentheses. Returns false only
        /// when there is no "(". At the limit it stops even if a comma follows, so regex(?a, ?b,
        /// ?c, ?d) fails with ") expected". Fewer than minparams arguments is also an error.
        /// </summary>
        private bool GetFunction(Expression expfn, int minparams, int maxparams)
        {
            if (!m_tokens.GetConstant("("))
                return false;
            int cnt;
            Expression exp;
            for (cnt = 0; cnt < maxparams && (exp = GetExpression()) != null; )
            {
                expfn.AddArg(exp);
                if (++cnt >= maxparams || !m_tokens.GetConstant(","))
                    break;
            }
            if (!m_tokens.GetConstant(")"))
                ParseError(") expected");
            if (cnt < minparams)
                ParseError("Wrong number of function parameters");
            return true;
        }

        /* [63] VarList */
        private bool GetVarList(Expression exp)
        {
            // Variables are separated by whitespace, not commas, and "()" is accepted as an empty
            // list.
            Token var;
            if (!m_tokens.GetConstant("("))
                return false;
            while (GetVar(out var))
                exp.AddArg(new TermExpression(var));
            if (!m_tokens.GetConstant(")"))
                ParseError(") expected");
            return true;
        }

        /* [73] RelationalExpression */
        private Expression GetRelationalExpression()
        {
            // Reads at most one comparison, so "?a < ?b < ?c" stops after the first. If no right
            // operand follows the operator, the tokenizer is rewound to before the operator and
            // the left side is returned alone.
            Expression exp = GetNumericExpression();
            if (exp == null)
                return null;
            int cookie = m_tokens.Mark();		// optional:
            Token tok = m_tokens.GetToken();
            if (tok == null || tok.Type != TokenType.Symbol || !Regex.IsMatch(tok.Value, "=|!=|<=|>=|<|>"))
            {
                m_tokens.Rewind(cookie);
                return exp;
            }				// optional
            string op = tok.Value;
            Expression exp2 = GetNumericExpression();
            if (exp2 == null)
            {
                m_tokens.Rewind(cookie);
                return exp;
            }				// optional					
            FunctionExpression fn = new FunctionExpression(GetSopFunction(op.ToLower()), m_tokens.Position);
            fn.AddArg(exp);
            fn.AddArg(exp2);
            return fn;
        }

        /* [74] ConditionalAndExpression */
        private Expression GetConditionalAndExpression()
        {
            // Chains of "&&" group to the left as nested logical-and calls.
            Expression n1;
            if ((n1 = GetValueLogical()) == null)
                return null;
            while (m_tokens.GetConstant("&&"))
            {
                Expression n2;
                FunctionExpression fn;
                if ((n2 = GetValueLogical()) == null)
                    ParseError("Logical value expected");
                (fn = new FunctionExpression("logical-and", m_tokens.Position)).AddArg(n1);
                fn.AddArg(n2);
                n1 = fn;
            }
            return n1;
        }

        /* [75] ConditionalOrExpression */
        internal Expression  GetConditionalOrExpression()
        {
            // Top of the expression grammar. Chains of "||" group to the left as nested logical-or
            // calls.
            Expression n1;
            if ((n1 = GetConditionalAndExpression()) == null)
                return null;
            while (m_tokens.GetConstant("||"))
            {
                Expression n2;
                FunctionExpression fn;
                if ((n2 = GetConditionalAndExpression()) == null)
                    ParseError("And expression expected");
                (fn = new FunctionExpression("logical-or", m_tokens.Position)).AddArg(n1);
                fn.AddArg(n2);
                n1 = fn;
            }
            return n1;
        }

        /* [64] OrderClause */
        private bool GetOrderClause(Command cmd)
        {
            // ORDER must be followed by BY and at least one condition. Further conditions are read
            // until none matches.
            if (!m_tokens.GetConstant("ORDER"))
                return false;
            if (!m_tokens.GetConstant("BY"))
                ParseError("Expecting BY");
            if (!GetOrderCondition(cmd))
                ParseError("Expecting order condition");
            while (GetOrderCondition(cmd)) ;// 0+
            return false;
        }

        private bool GetGroupbyClause(Command cmd)
        {
            // Outside Compatability mode, GROUP BY takes one or more variables only, not
            // expressions.
            if (Options.SparqlParseMode == ParseMode.Compatability)
                return false;
            if (!m_tokens.GetConstant("GROUP"))
                return false;
            if (!m_tokens.GetConstant("BY"))
                ParseError("Expecting BY");
            Token var;
            while (GetVar(out var))
                cmd.GroupByExpressions.Add(new TermExpression(var));
            if (cmd.GroupByExpressions.Count == 0)
                ParseError("Variable expected");
            return true;
        }

        /* [65] OrderCondition */
        private bool GetOrderCondition(Command cmd)
        {
            // ASC(expr) or DESC(expr) sets the direction. A bare bracketed expression, built-in,
            // function call or variable sorts ascending.
            Expression exp;
            string order = m_tokens.GetChars("asc|desc", true);
            if (order != null)
            {
                if ((exp = GetBrackettedExpression()) == null)
                    ParseError("Expecting order expression");
                cmd.OrderExpressions.Add(new OrderExpression(exp,
                                                             (OrderExpression.OrderType)
                                                             (order.ToLower().CompareTo("asc") == 0
                                                                  ? OrderExpression.OrderType.ASC
                                                                  : OrderExpression.OrderType.DESC)));
                return true;
            }
            if ((exp = GetConstraint()) != null || (exp = GetVar()) != null)
            {
                cmd.OrderExpressions.Add(new OrderExpression(exp, OrderExpression.OrderType.ASC));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same alternatives as the body of FILTER but without the keyword. Returns null instead of
        /// failing when none matches.
        /// </summary>
        private Expression GetConstraint()
        {
            Expression exp;
            if ((exp = GetBrackettedExpression()) == null
                && (exp = GetBuiltinExpression()) == null
                && (exp = GetFunctionCall()) == null)
                return null;
            return exp;
        }

        // LIMIT <num>
        private bool GetLimitClause(Command cmd)
        {
            // LIMIT must be followed by an integer, which is stored on the command.
            if (!m_tokens.GetConstant("LIMIT"))
                return false;
            int n;
            if (!m_tokens.GetInt(out n))
                ParseError("Expected integer");
            cmd.Limit = n;
            return true;
        }

        /// <summary>
        /// OFFSET must be followed by an integer, which is stored on the command.
        /// </summary>
        private bool GetOffsetClause(Command cmd)
        {
            if (!m_tokens.GetConstant("OFFSET"))
                return false;
            int n;
            if (!m_tokens.GetInt(out n))
                ParseError("Expected integer");
            cmd.Offset = n;
            return true;
        }

        private Expression GetVar()
        {
            Token tok;
            return GetVar(out tok) ? new TermExpression(tok) : null;
        }

        /// <summary>
        /// Consumes one token only if it is a variable. Otherwise the tokenizer is rewound and
        /// false returned.
        /// </summary>
        private bool GetVar(out Token token)
        {
            m_tokens.Mark();
            if ((token = m_tokens.GetToken()) == null)
                return false;
            if (token.Type == TokenType.Variable)
                return true;
            m_tokens.Rewind();
            return false;
        }

        private string GetBNode()
        {
            return GetBNode(null);
        }

        /// <summary>
        /// Generated names are "___bnode_" followed by the current entry count. Every new name adds
        /// exactly one entry, so names never repeat on an instance. Example: a first anonymous node
        /// gets "___bnode_0", then a label x gets "___bnode_1", and x maps to "___bnode_1" again on
        /// every later use.
        /// </summary>
        private string GetBNode(string p)
        {
            if (p != null && m_BNodes.ContainsKey(p))
                return m_BNodes[p];
            string bnode = "___bnode_" + m_BNodes.Count;
            if (p != null)
                m_BNodes[p] = bnode;
            else
                m_BNodes[bnode] = bnode;
            return bnode;
        }

        /// <summary>
        /// The parameters are taken as predicate, subject, object but stored as subject, predicate,
        /// object, which is the order every TripleExpression here uses.
        /// </summary>
        private Expression MakeTriple(Expression pred, Expression subj, Expression obj)
        {
            Expression exp = new TripleExpression(m_tokens.Position);
            exp.AddArg(subj);
            exp.AddArg(pred);
            exp.AddArg(obj);
            return exp;
        }

        /// <summary>
        /// Returns null for names that are not in the table.
        /// </summary>
        private string GetSopFunction(string p)
        {
            return g_Functions.ContainsKey(p) ? g_Functions[p] : null;
        }

        /// <summary>
        /// GetVarOrTerm and GetFunctionCall use this to keep built-in function names unexpanded.
        /// </summary>
        public static bool IsBuiltinFunction(string funcName)
        {
            return m_Builtins.Contains(funcName);
        }
    }
}
