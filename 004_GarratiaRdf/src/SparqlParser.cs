/*
 * Compiles a parsed SPARQL expression tree into an AbstractQuery made of rules, where each rule is
 * a head functor plus a body of functors, and caches the result in the model by query source.
 * Compile sets the shared instance state, then compiles the main command as result rules and any
 * extra rule commands as plain rules. It then pulls in named rulebases, compiles subexpressions on
 * separate parser instances, and turns default and named graphs into data sources. Last it records
 * limit, offset and ordering, adds rules linking triple-shaped and quad-shaped statement
 * predicates, and optimizes. Command conditions go through CompileExpression, which dispatches on
 * expression type and builds helper predicates whose names come from GetPredName. OPTIONAL, NOT,
 * FORALL and SWITCH are all encoded by BuildChoice as numbered alternatives plus a sysmin functor.
 * All helpers read m_SparqlQuery, m_Query and m_Model, so they work only after Compile has
 * assigned them.
 */
using System;
using System.Collections.Generic;

using System.IO;
using Garratia.Sparql;

using Wintellect.PowerCollections;

using System.Text.RegularExpressions;

namespace Garratia.Rdf
{
    /// <summary>
    /// Holds the state of a compilation in instance fields: the expression, the query being built,
    /// name counters, variable reference counts and the blank-node name map. The static Compile and
    /// CompileRulebase create a new instance for every call.
    /// </summary>
    public class SparqlParser : QueryParser
    {
        

        /// <summary>
        /// Assigned by Compile and read by Resolve, ResolveUri, ResolveQName and
        /// GetSubExpressionGraphFunctor for namespaces, base and subexpressions, so those helpers
        /// fail if called before Compile.
        /// </summary>
        private Garratia.Sparql.SparqlExpression m_SparqlQuery;
        /// <summary>
        /// Receives every rule generated while compiling, and its hash code is part of each
        /// generated predicate name.
        /// </summary>
        private AbstractQuery m_Query;


        /// <summary>
        /// Sequence number for generated predicate names, shared by the pred_ and nipred_ forms and
        /// never reset, so every command compiled by one instance gets distinct names.
        /// </summary>
        private int m_nHead = 0;
        /// <summary>
        /// Sequence number behind the fresh _var_N variables handed out by GetVar; never reset
        /// within an instance.
        /// </summary>
        private int m_nVar = 0;

        /// <summary>
        /// Accumulates the variables of every command condition compiled so far, leaving out those
        /// reachable only under NOT; count(*) expands into all of them.
        /// </summary>
        private Set<string> _allvars = new Set<string>();

        /// <summary>
        /// Variable reference counts for the command being compiled, rebuilt by each
        /// CompileCommand(cmd, name) call; GetNeededHead keeps an unbound variable in a helper head
        /// only when its count is not 1.
        /// </summary>
        private Dictionary<string, int> _counts;

        /// <summary>
        /// Model that supplies functions, graphs, rulebases and parser options; assigned by
        /// Compile.
        /// </summary>
        private Model m_Model;

        /// <summary>
        /// Current command and expression; BrandFunctor copies both into functor metadata when
        /// debug info is enabled.
        /// </summary>
        private SparqlExpressionDebugInfo m_DebugInfo = new SparqlExpressionDebugInfo();

        /// <summary>
        /// Maps each blank-node label to a variable name of the form _bnode_N, so the same label
        /// always yields the same variable within this instance.
        /// </summary>
        private Dictionary<string, string> m_mapBNodes = new Dictionary<string, string>();

        public SparqlParser()
        {
        }

        public override AbstractQuery Parse(TextReader textReader, Model model)
        {
            // Reads the whole reader into one string, parses it with the Options inherited from
            // QueryParser and compiles the tree against the model.
            SparqlExpressionParser parser = new SparqlExpressionParser();
            parser.Options = Options;
            return Compile(parser.Parse(textReader.ReadToEnd()), model);
        }

        public AbstractQuery Compile(SparqlExpression sparqlExpression, Model model)
        {

           
            
            // Cache key is the query source text, falling back to the tree's string form when no
            // source was kept. Two expressions with the same key therefore share one compiled
            // query.
            string sSource = sparqlExpression.Source ?? sparqlExpression.ToString();

            AbstractQuery query = model.AbstractQueryCache.Get(sSource);

            // On a cache hit the stored query object is returned as is, and none of the state
            // below is assigned or changed.
            if (query != null)
            {
                
                return query;
            }
                                  

            // These assignments must come before any compilation step, because every helper below
            // reads them.
            m_SparqlQuery = sparqlExpression;
            m_Query = new AbstractQuery(sSource);
            m_Model = model;

            // Prefixes from the parser options fill in only prefixes the query did not declare
            // itself, so a query-level PREFIX wins over an option with the same name.
            foreach (string prefix in Options.Namespaces.Keys)
            {
                if(!sparqlExpression.Namespaces.ContainsKey(prefix))
                    sparqlExpression.Namespaces[prefix] = Options.Namespaces[prefix];
            }

            //Compile sub expressions
            CompileCommand(m_SparqlQuery.Command, true);
            //Compile rules

            foreach (Garratia.Sparql.Command cmd in m_SparqlQuery.Rules)
            {
                // Rule commands become plain rules, not result rules; CompileCommand throws if one
                // of them is an INSERT or DELETE.
                CompileCommand(cmd, false);
            }

            foreach (string RuleBaseUri in m_SparqlQuery.RuleBases)
            {

                // A rulebase URI the model does not know aborts the whole compilation with a
                // format exception.
                List<Rule> rules = model.GetRuleBase(RuleBaseUri);
                
                if (rules == null)
                {
                    throw new SparqlQueryFormatException(String.Format("Unknown rulebase: {0}", RuleBaseUri));
                }

                foreach (Rule r in rules)
                {
                    // Each rule of the rulebase is added as its Clone() rather than the stored
                    // instance.
                    m_Query.AddRule(r.Clone());
                }
            }

            // Collects the bridging rules of the subexpressions compiled so far. Each later
            // subquery receives clones of all of them, so with three subexpressions the third
            // subquery gets the bridging rules of the first two.
            List<Rule> subrules = new List<Rule>();

            for (int i = 0; i < m_SparqlQuery.SubExpressions.Count; i++)
            {
                SubExpression se = m_SparqlQuery.SubExpressions[i];
                // Each subexpression compiles on a new SparqlParser, with its own name counters,
                // reference counts and blank-node map, and goes through the same cache lookup.
                SparqlParser p = new SparqlParser();
                AbstractQuery q = p.Compile(se.Expression, model);
                foreach (Rule r in subrules)
                {
                    q.AddRule(r.Clone());
                }
                m_Query.SubQueries.Add(new SubQuery()
                {
                    Uri = se.Uri,
                    Query = q
                });
                // Bridging predicate named by the subexpression URI, with as many columns as the
                // subquery's result head minus its hidden order columns. For example, a result
                // head of arity 5 with one hidden column gives columns c0 to c3.
                Functor f = new Functor(se.Uri, q.Rules[q.ResultRuleIndex].Head.Arity - q.HiddenColumns);
                for (int c = 0; c < f.Arity; c++)
                {
                    f[c] = new RdfVar("c" + c);
                }

                // Body functor resultset(uri, c0, ..., cn) repeats the same variables shifted by
                // one slot, after the subquery URI in slot 0. The rule added below is therefore
                // uri(c0..cn) :- resultset(uri, c0..cn).
                Functor res = new Functor("resultset", f.Arity + 1);
                for (int c = 1; c < res.Arity; c++)
                {
                    res[c] = new RdfVar("c" + (c - 1)); 
                }
                res[0] = new RdfUri(se.Uri);
                
                Rule rr = new Rule(f);
                rr.Body.Add(res);
                m_Query.AddRule(rr);
                subrules.Add(rr);
            }

            string[] sGraphs;
            Functor gf;

            foreach (string sGraph in m_SparqlQuery.Command.DefaultGraphs)
            {

                // A graph name may be an alias that the model expands into several graphs; a name
                // with no alias stands for itself.
                sGraphs = m_Model.GetGraphAlias(sGraph);
                if (sGraphs == null)
                {
                    sGraphs = new string[] { sGraph };
                }

                foreach (string g in sGraphs)
                {
                   // Graphs the model does not know may still be subexpressions with three or four
                   // result columns; anything else is reported as an unknown graph.
                   gf = model.GetGraphFunctor(g);
                   if (gf == null)
                   {
                       gf = GetSubExpressionGraphFunctor((RdfUri)g);
                   }
                   if (gf == null)
                   {
                       throw new SparqlQueryFormatException(String.Format("Unknown graph: {0}", g));
                   }

                   // Triple-shaped graph functors get the fixed URI constant that the statement
                   // bridging rules below also put in graph position 0; other shapes get no graph
                   // name.
                   m_Query.DataSources.Add(new DataSourceDescription(gf, (RdfUri)(gf.Arity == 3 ? "http://www.garratia.com/rdfserver#null" : null)));
                }

            }

            foreach (string sGraph in m_SparqlQuery.Command.NamedGraphs)
            {

                sGraphs = m_Model.GetGraphAlias(sGraph);
                if (sGraphs == null)
                {
                    sGraphs = new string[] { sGraph };
                }

                foreach (string g in sGraphs)
                {
                    gf = model.GetGraphFunctor(g);
                    if (gf == null)
                    {
                        gf = GetSubExpressionGraphFunctor((RdfUri)g);
                    }
                    if (gf == null)
                    {
                        throw new SparqlQueryFormatException(String.Format("Unknown graph: {0}", g));
                    }
                    // Every graph that a named-graph alias expands to is registered under the
                    // alias name sGraph, not under its own name g.
                    m_Query.DataSources.Add(new DataSourceDescription(gf, (RdfUri)sGraph));
                }
            }

            // Copied from the main command only; rule commands and subexpressions do not
            // contribute.
            m_Query.Limit = m_SparqlQuery.Command.Limit;
            m_Query.Offset = m_SparqlQuery.Command.Offset;

            for (int i = 0; i < m_SparqlQuery.Command.OrderExpressions.Count; i++)
            {
                OrderExpression oe = m_SparqlQuery.Command.OrderExpressions[i];
                ColumnOrderDescription cod = new ColumnOrderDescription();
                // DESC maps to 1, ASC and any other type to -1.
                cod.Direction = oe.Type == OrderExpression.OrderType.DESC ? 1 : -1;
                if (oe.Alias != null)
                {
                    cod.ColName = oe.Alias;
                }
                else
                {
                    // Non-term order expressions must already carry an alias, which CompileCommand
                    // assigns when it compiles them. This loop therefore has to run after the main
                    // command has been compiled.
                    cod.ColName = ((TermExpression)oe.Expression).Token.Value;
                }
                m_Query.Order.Add(cod);
            }

            bool ResultUsesTripleStatements = false;
            bool ResultUsesQuadStatements = false;

            bool QueryUsesTripleStatements = false;
            bool QueryUsesQuadStatements = false;

            // Scans every rule for statement functors. Heads show which statement shapes the rules
            // produce, bodies show which shapes the query reads; only arities 3 and 4 are
            // recorded.
            for (int i = 0; i < m_Query.Rules.Count; i++)
            {
                if (m_Query.Rules[i].Head.Name == "statement")
                {
                    if (m_Query.Rules[i].Head.Arity == 3)
                    {
                        ResultUsesTripleStatements = true;
                    }
                    else if (m_Query.Rules[i].Head.Arity == 4)
                    {
                        ResultUsesQuadStatements = true;
                    }
                }
                for (int j = 0; j < m_Query.Rules[i].Body.Count; j++)
                {
                    if (m_Query.Rules[i].Body[j].Name == "statement")
                    {
                        if (m_Query.Rules[i].Body[j].Arity == 3)
                        {
                            QueryUsesTripleStatements = true;
                        }
                        else if (m_Query.Rules[i].Body[j].Arity == 4)
                        {
                            QueryUsesQuadStatements = true;
                        }
                    }
                }
            }

            // When some body reads triples and some rule produces quads, a bridge statement(s,p,o)
            // :- statement(G,s,p,o) is added, with G the fixed graph URI constant. The bridge uses
            // variables _var_0 to _var_2, numbered by the local id.
            int id = 0;
            if (QueryUsesTripleStatements)
            {
                if (ResultUsesQuadStatements)
                {
                    Functor g1 = new Functor("statement", 3);
                    for (int i = 0; i < 3; i++)
                    {
                        g1[i] = new RdfVar("_var_" + id++);
                    }

                    Functor g4 = new Functor("statement", 4);
                    for (int i = 0; i < 3; i++)
                    {
                        g4[i + 1] = g1[i];
                    }
                    g4[0] = new RdfUri("http://www.garratia.com/rdfserver#null", false);
                    Rule r = new Rule(g1);
                    r.AddFunctor(g4);
                    m_Query.AddRule(r);
                }
            }

            // The reverse bridge statement(G,s,p,o) :- statement(s,p,o) makes produced triples
            // readable as quads in that fixed graph. Its variables continue from the local id, so
            // if both bridges are added this one uses _var_3 to _var_5.
            if (ResultUsesTripleStatements)
            {
                if (QueryUsesQuadStatements)
                {


                    // Any model that is not a ClientModel always gets the reverse bridge; a
                    // ClientModel can switch it off through DisableQuadVisibilityOfTripleGraphs.
                    if (!(model is ClientModel) || !((ClientModel)model).ParserOptions.DisableQuadVisibilityOfTripleGraphs)
                    {
                        Functor g4 = new Functor("statement", 4);
                        g4[0] = new RdfUri("http://www.garratia.com/rdfserver#null", false);
                        
                        for (int i = 0; i < 3; i++)
                        {
                            g4[i + 1] = new RdfVar("_var_" + id++);
                        }

                        Functor g1 = new Functor("statement", 3);
                        for (int i = 0; i < 3; i++)
                        {
                            g1[i] = g4[i + 1];
                        }
                        Rule r = new Rule(g4);
                        r.AddFunctor(g1);
                        m_Query.AddRule(r);
                    }


                }
            }

            // The update action and target graph are set only for DELETE and INSERT; any other
            // command leaves both at their defaults.
            if (m_SparqlQuery.Command is CommandDelete)
            {
                m_Query.UpdateAction = AbstractQuery.UpdateType.Delete;
                m_Query.UpdateTarget = m_SparqlQuery.Command.TargetGraph;
            }
            else if (m_SparqlQuery.Command is CommandInsert)
            {
                m_Query.UpdateAction = AbstractQuery.UpdateType.Insert;
                m_Query.UpdateTarget = m_SparqlQuery.Command.TargetGraph;
            }
   
            // Each command option's key is turned into a URI and its value into an RDF value, and
            // both are stored on the query.
            foreach (Expression et in m_SparqlQuery.Command.Options.Keys)
            {
                
                m_Query.Options[(RdfUri)GetRdfValue(et)] = GetRdfValue(m_SparqlQuery.Command.Options[et]);
            }

            // The query is optimized before it is cached, so later cache hits return the optimized
            // instance.
            m_Query.Optimize();

            model.AbstractQueryCache.Add(sSource, m_Query);

            return m_Query;
        }

        /// <summary>
        /// Builds a graph functor for a subexpression, used when a FROM or FROM NAMED URI names a
        /// subexpression instead of a model graph. It returns null when the URI matches no
        /// subexpression, or when the matching one does not select three or four columns.
        /// </summary>
        private Functor GetSubExpressionGraphFunctor(RdfUri graph)
        {
            for (int i = 0; i < m_SparqlQuery.SubExpressions.Count; i++)
            {
                if ((RdfValue)m_SparqlQuery.SubExpressions[i].Uri == (RdfValue)graph)
                {
                    // Column count is the number of select items. SELECT * counts as one item, the
                    // "*" term, so it never qualifies as a graph.
                    int columns = m_SparqlQuery.SubExpressions[i].Expression.Command.Variables.Count;

                    if (columns == 3 || columns == 4)
                    {
                        // Functor named by the graph URI, with variables c0 to c2 or c0 to c3,
                        // matching the names the bridging rule in Compile uses.
                        Functor f = new Functor(graph.Value, columns);
                        
                        for (int j = 0; j < columns; j++)
                        {
                            f[j] = new RdfVar("c" + j);
                        }


                        return f;
                    }
                }
               
            }

            return null;
        }

      
        /// <summary>
        /// Compiles rulebase text into a Rulebase that holds the text and the compiled rules. A
        /// ClientModel's parser options are used when the model is one.
        /// </summary>
        public static Rulebase CompileRulebase(string rulebase, Model model)
        {
            SparqlExpressionParser parser = new SparqlExpressionParser();
            if (model is ClientModel)
            {
                parser.Options = ((ClientModel)model).ParserOptions;
            }
            bool includeDebugInfo = parser.Options.IncludeDebugInfo;
            // Debug info is forced on while parsing and compiling, and the caller's setting is put
            // back in the finally block even when either step throws.
            parser.Options.IncludeDebugInfo = true;

            AbstractQuery q;
            try
            {
                SparqlExpression expression = parser.ParseRulebase(rulebase);
                SparqlParser sparqlParser = new SparqlParser();
                q = sparqlParser.Compile(expression, model);
            }
            finally
            {
                parser.Options.IncludeDebugInfo = includeDebugInfo;
            }


            return new Rulebase(rulebase, q.Rules);
        }

        /// <summary>
        /// Parses and compiles a query string on a new parser instance. Only a ClientModel passes
        /// its parser options; any other model uses the parser's default options.
        /// </summary>
        public static AbstractQuery Compile(string query, Model model)
        {
           
            SparqlExpressionParser parser = new SparqlExpressionParser();

            if (model is ClientModel)
            {
                parser.Options = ((ClientModel)model).ParserOptions;
            }

            SparqlExpression expression = parser.Parse(query);
            SparqlParser sparqlParser = new SparqlParser();
            return sparqlParser.Compile(expression, model);
        }

        /// <summary>
        /// Builds the rule for one command: its head is named Name and holds the selected columns,
        /// and its body is the compiled condition followed by any function functors. Returns null
        /// when the command has no condition, which the callers treat as having no WHERE rule.
        /// </summary>
        private Rule CompileCommand(Command cmd, string Name)
        {
            if (cmd.Condition == null)
            {
                return null;
            }


            List<RdfValue> Columns = new List<RdfValue>();
            Set<string> CondVars = new Set<string>();
            
            
            List<Functor> functorsToAdd = new List<Functor>();

            Set<string> exprvars = new Set<string>();
            
            // Every command adds its condition variables to _allvars, converting blank nodes and
            // skipping NOT parts; the ordered list is thrown away.
            GetVars(cmd.Condition, _allvars, new List<string>(), true, false);

           
            // SELECT * projects the condition's variables in order of first appearance, blank-node
            // variables included and variables that occur only under NOT left out.
            if (cmd.Variables.Count == 1 &&
                cmd.Variables[0] is TermExpression &&
                ((TermExpression)cmd.Variables[0]).Token.Value == "*")
            {
                List<string> condvars = new List<string>();

                GetVars(cmd.Condition, CondVars, condvars, true, false);
                foreach (string s in condvars)
                {
                    Columns.Add(new RdfVar(s));
                }
                
            }
            else
            {
                // GROUP BY terms are added to the query-wide GroupVars as well, and are passed
                // down so aggregate functors get them as trailing arguments.
                Set<RdfValue> GroupVars = new Set<RdfValue>();
                foreach (Expression e in cmd.GroupByExpressions)
                {
                    GroupVars.Add(GetRdfValue(e));  
                }
                foreach (RdfValue g in GroupVars)
                {
                    m_Query.GroupVars.Add(g);
                }

                for (int i = 0; i < cmd.Variables.Count; i++)
                {
                    // A plain term in the select list becomes a column directly; anything else
                    // must be a function expression, with or without an alias.
                    if (cmd.Variables[i] is TermExpression)
                    {
                        Columns.Add(GetRdfValue(cmd.Variables[i]));

                    }
                    else
                    {
                        Expression e = cmd.Variables[i];
                        RdfVar alias = null;

                        if (e is AliasExpression)
                        {
                            // With "expr AS ?v" the alias variable becomes the function's result
                            // slot, so the column is named ?v rather than a fresh _var_N.
                            alias = (RdfVar)GetRdfValue(((AliasExpression)e).Alias);
                            e = e[0];
                        }

                        // Variables used inside select expressions are collected so their
                        // reference counts can be raised below.
                        GetVars(e, exprvars);

                        RdfVar v = (RdfVar)CompileFunctionExpression(
                            (FunctionExpression)e, functorsToAdd, GroupVars, alias);
                        Columns.Add(v);
                        
                    }
                }


            }

            // An ORDER BY over an expression is compiled into functors, and its result variable
            // becomes an extra column. The variable's name is written back as the alias, which
            // Compile later uses as the sort column name.
            if (cmd.OrderExpressions.Count > 0)
            {
                for (int i = 0; i < cmd.OrderExpressions.Count; i++)
                {
                    if (!(cmd.OrderExpressions[i].Expression is
                        TermExpression))
                    {
                        RdfVar v = (RdfVar)CompileFunctionExpression(
                            (FunctionExpression)cmd.OrderExpressions[i].Expression,
                            functorsToAdd);
                       
                        Columns.Add(v);

                        cmd.OrderExpressions[i].Alias = v.Value;
                    }
                }
            }

            // Only for the main command, order variables that are not selected are added as hidden
            // columns. For example, SELECT ?a ... ORDER BY ?b gives the head (?a, ?b) and one
            // hidden column, which Compile subtracts again for subexpression arity.
            if (cmd == m_SparqlQuery.Command)
            {
                foreach (OrderExpression oe in cmd.OrderExpressions)
                {
                    if (oe.Expression is TermExpression && !Columns.Contains(GetRdfValue(oe.Expression)))
                    {
                        Columns.Add(GetRdfValue(oe.Expression));
                        m_Query.HiddenColumns++;
                    }
                }
            }
            


            // Head arity equals the number of columns, and columns keep select-list order followed
            // by order-expression columns and hidden columns.
            Functor HeadFunctor = new Functor(Name, Columns.Count);
            int nVar = 0;
            for (int i = 0; i < Columns.Count; i++)
            {
                HeadFunctor[nVar++] = Columns[i];
            }

            Rule OutputRule = new Rule(HeadFunctor);

            Set<string> VarsBoundSoFar = new Set<string>();


            Expression re = cmd.Condition.Simplify();

            // Reference counts restart for each command: occurrences in the simplified condition
            // first, then one more for each column, then one more for select-expression variables
            // that the condition already counted.
            _counts = new Dictionary<string, int>();
            GetVarRefCount(re, _counts, true);

            // Counting projected variables makes them reach at least 2. For example, ?x seen once
            // in the condition and also selected ends with 2 and stays in helper heads, while an
            // unselected single-use ?y ends with 1 and is dropped unless bound.
            foreach (RdfValue val in Columns)
            {
                string s = (string)val;

                if (!_counts.ContainsKey(s))
                    _counts[s] = 0;

                _counts[s]++;

            }

            foreach (string s in exprvars)
            {
                if (_counts.ContainsKey(s))
                {
                    _counts[s]++;
                }
            }

            // The condition is compiled with an empty bound-variable set and no graph; it yields
            // at most one functor, which becomes the first body entry.
            Functor f = CompileExpression(re, VarsBoundSoFar, null);

            if (f != null)
            {
                OutputRule.AddFunctor(f);
            }

            // Function functors from the select list and ORDER BY are appended after the condition
            // functor.
            for (int i = 0; i < functorsToAdd.Count; i++)
            {
                OutputRule.AddFunctor(functorsToAdd[i]);
            }

            // One metadata object carrying the order and group-by descriptions is shared by the
            // head and every body functor of the rule.
            FunctorMetadata metadata = new FunctorMetadata();
            
            for (int i = 0; i < cmd.OrderExpressions.Count; i++)
            {

                metadata.OrderBy.Add(
                    (ColumnOrderDescription)cmd.OrderExpressions[i]);
            }

            for (int i = 0; i < cmd.GroupByExpressions.Count; i++)
            {

                metadata.GroupBy.Add(
                    GetRdfValue(cmd.GroupByExpressions[i]));
            }

            OutputRule.Head.Metadata = metadata;

            for (int i = 0; i < OutputRule.Body.Count; i++)
            {
                OutputRule.Body[i].Metadata = metadata;
            }
            
          
            return OutputRule;
        }

        /// <summary>
        /// Brands the head and body functors, then adds the rule as a result rule.
        /// CurrentExpression is not updated here, so the branding reuses whatever the last AddRule
        /// call set.
        /// </summary>
        private void AddResultRule(Rule r)
        {
            BrandFunctor(r.Head);
            for (int i = 0; i < r.Body.Count; i++) BrandFunctor(r.Body[i]);
            m_Query.AddResultRule(r);
        }

        /// <summary>
        /// Records the expression as current debug context before branding, then adds the rule as
        /// an ordinary rule.
        /// </summary>
        private void AddRule(Rule r, Expression exp)
        {
            m_DebugInfo.CurrentExpression = exp;
            BrandFunctor(r.Head);
            for (int i = 0; i < r.Body.Count; i++) BrandFunctor(r.Body[i]);
            m_Query.AddRule(r);
        }

        /// <summary>
        /// Attaches a snapshot of the current command and expression to the functor, only for a
        /// ClientModel with IncludeDebugInfo on. Later changes to m_DebugInfo do not alter debug
        /// info that was already attached.
        /// </summary>
        private void BrandFunctor(Functor f)
        {

            if (m_Model is ClientModel && ((ClientModel)m_Model).ParserOptions.IncludeDebugInfo)
            {
                if (f.Metadata == null) f.Metadata = new FunctorMetadata();
                f.Metadata.DebugInfo = new SparqlExpressionDebugInfo()
                {
                    CurrentCommand = m_DebugInfo.CurrentCommand,
                    CurrentExpression = m_DebugInfo.CurrentExpression
                };
            }
        }



        /// <summary>
        /// Builds names of the form pred_N_H or nipred_N_H, where N is the running counter and H
        /// the query's hash code. GetNeededHead asks for the nipred_ form for OPTIONAL, FORALL,
        /// NOT, SWITCH and CASE; for example the third name requested by an OPTIONAL is nipred_2_H.
        /// </summary>
        private string GetPredName(bool canBeInlined)
        {
            int id;
            if (canBeInlined)
            {
                return string.Format("pred_{0}_{1}", id = m_nHead++, m_Query.GetHashCode());
            }
            else
            {
                return string.Format("nipred_{0}_{1}", id = m_nHead++, m_Query.GetHashCode());
                
            }
        }

        /// <summary>
        /// Shorthand for the pred_ form, used for every helper predicate not built by
        /// GetNeededHead.
        /// </summary>
        private string GetPredName()
        {
            return GetPredName(true);
        }
            
        /// <summary>
        /// Compiles one command and registers its rules, as result rules when isResult is set and
        /// as ordinary rules otherwise. SELECT, CONSTRUCT, INSERT, DELETE, ASK and DESCRIBE each
        /// take their own branch, and any other command type adds nothing.
        /// </summary>
        private void CompileCommand(Command cmd, bool isResult)
        {
            m_DebugInfo.CurrentCommand = cmd;

            if (cmd is CommandSelect)
            {
                string name;
                // A named SELECT uses its name's value as the head predicate, so other rules can
                // refer to it by that name.
                if (((CommandSelect)cmd).Name != null)
                {
                    name = GetRdfValue(((CommandSelect)cmd).Name).Value;
                }
                else
                {
                    name = GetPredName();
                }
                Rule OutputRule = CompileCommand(cmd, name);
                if (isResult)
                    AddResultRule(OutputRule);
                else
                    AddRule(OutputRule, null);
                return;
            }
            else if (cmd is CommandConstruct || cmd is CommandDelete || cmd is CommandInsert)
            {
                // INSERT and DELETE are only accepted as the main command.
                if (cmd is CommandDelete || cmd is CommandInsert)
                {
                    if (!isResult)
                    {
                        throw new SparqlQueryFormatException("INSERT or DELETE commands may not be used as rules");
                    }
                }

                string head = GetPredName();

                Set<string> Vars = new Set<string>();
                // Template variables are collected without blank-node conversion, so template
                // blank nodes stay out of the head built here and are handled as new nodes further
                // down.
                GetVars(cmd.OutputPattern, Vars, false);

                Functor defaultOutput = new Functor(head, Vars.Count);
                int col = 0;
                foreach (string s in Vars)
                {
                    defaultOutput[col++] = new RdfVar(s);
                }


                // The condition is compiled under the same generated name; its body is then copied
                // under a head listing the template variables.
                Rule rule = CompileCommand(cmd, head);
                Rule defaultRule = new Rule(defaultOutput);

                for (int i = 0; rule != null && i < rule.Body.Count; i++)
                {
                    defaultRule.AddFunctor(rule.Body[i]);
                }

                // A default rule exists only if the condition produced body functors; template
                // function expressions below can switch it on too.
                bool HasDefaultRule = defaultRule.Body.Count > 0;

                // Starts as every template variable, and template function results are added
                // later. Any template variable outside this set is treated as a node to generate.
                Set<RdfValue> defaultBlankNodes = new Set<RdfValue>();

                for (int i = 0; i < defaultRule.Head.Arity; i++)
                {
                    if (defaultRule.Head[i] is RdfVar)
                    {
                        defaultBlankNodes.Add(defaultRule.Head[i]);
                    }
                }

                Dictionary<RdfValue, RdfValue> blankNodes = new Dictionary<RdfValue, RdfValue>();

                Expression pattern;

                RdfValue GraphPattern = null;

                // A GRAPH wrapper on the template adds a graph position in slot 0, so template
                // functors have arity 4 instead of 3.
                if (cmd.OutputPattern is GraphExpression)
                {
                    pattern = cmd.OutputPattern[0];
                    GraphPattern = GetRdfValue(new TermExpression(((GraphExpression)cmd.OutputPattern).Graph));
                }
                else
                {
                    pattern = cmd.OutputPattern;
                }
                int Arity = (GraphPattern == null ? 3 : 4);

                List<Functor> patternFunctors = new List<Functor>();

                Dictionary<Expression, RdfValue> substitutedVars = new Dictionary<Expression, RdfValue>();

                // Each function expression in a subject, predicate or object position is compiled
                // once. Its result variable is remembered for that expression node and counted as
                // a bound value.
                for (int i = 0; i < pattern.Count; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        if (pattern[i][j] is FunctionExpression)
                        {
                            RdfValue rp = CompileFunctionExpression((FunctionExpression)pattern[i][j],
                                patternFunctors);
                            defaultBlankNodes.Add(rp);

                            substitutedVars[pattern[i][j]] = rp;
                        }
                    }
                }
                
                if (patternFunctors.Count > 0)
                {
                    
                    for (int j = 0; j < patternFunctors.Count; j++)
                    {
                        defaultRule.Body.Add(patternFunctors[j]);
                    }
                    HasDefaultRule = true;
                }

                Rule defaultPredRule = null;
                //If a rule was generated and there are blank nodes to return.
                if (HasDefaultRule)
                {
                    
                    // The head of the default rule lists every bound value, template variables and
                    // function results alike, in set order.
                    Functor defaultHeadFunctor = new Functor(defaultRule.Head.Name, defaultBlankNodes.Count);
                    int k = 0;
                    foreach (RdfValue defaultBlankNode in defaultBlankNodes)
                    {
                        defaultHeadFunctor[k++] = defaultBlankNode;
                    }
                    defaultPredRule = new Rule(defaultHeadFunctor);

                    for (int i = 0; i < defaultRule.Body.Count; i++)
                    {
                        defaultPredRule.Body.Add(defaultRule.Body[i]);
                    }

                    
                    for (int i = 0; i < patternFunctors.Count; i++)
                    {
                        defaultPredRule.Body.Add(patternFunctors[i]);
                    }

                    

                    // The default rule is added as an ordinary rule, so each template triple can
                    // read the bindings back through its head.
                    AddRule(defaultPredRule, null);


                }

                

                for (int i = 0; i < pattern.Count; i++)
                {
                    // A result template produces construct_ functors that the final construct rule
                    // filters. A rule command produces statement functors, so other rules can
                    // match its output as data.
                    Functor output = new Functor(isResult ? "construct_" : "statement", Arity);

                    if (Arity == 4)
                    {
                        output[0] = GraphPattern;
                    }

                    for (int j = 0; j < 3; j++)
                    {
                        
                        if(pattern[i][j] is FunctionExpression) 
                        {
                            
                            
                            // Function positions use the result variable remembered earlier, so
                            // the triple and the default rule agree on its name.
                            output[j + (Arity - 3)] = substitutedVars[pattern[i][j]];

                        }
                        else
                        {
                            output[j + (Arity - 3)] = GetRdfValue(pattern[i][j]);
                        }
                    }

                    Rule constructRule = new Rule(output);

                    if (HasDefaultRule)
                    {

                        // Each template triple is joined with the default rule's head, so it is
                        // instantiated once for each binding row.
                        constructRule.AddFunctor(defaultPredRule.Head);
                    }

                    for (int j = 0; j < output.Arity; j++)
                    {
                        if (output[j] is RdfVar &&
                            !defaultBlankNodes.Contains(output[j]))
                        {

                            // Without a default rule or bound values, each unbound template
                            // variable is replaced by one new blank node. That node is shared by
                            // every triple of this template that uses the same variable.
                            if(defaultBlankNodes.Count == 0 || !HasDefaultRule)
                            {
                                
                                if (!blankNodes.ContainsKey(output[j]))
                                    blankNodes[output[j]] = RdfUri.NewBlankNode();
                                output[j] = blankNodes[output[j]];
                            }
                            else
                            {
                                // Otherwise the template node goes through a genid functor with
                                // arguments (var, literal "genid:" + var name, bound values...).
                                // For example, _:b with bound ?x gives genid(_bnode_0,
                                // "genid:_bnode_0", ?x).
                                Functor f = new Functor("genid", defaultBlankNodes.Count + 2);
                                f[0] = output[j];
                                f[1] = new RdfLiteral("genid:" + output[j].Value);
                                
                                int z = 2;
                                foreach(RdfValue val in defaultBlankNodes)
                                {
                                    f[z++] = val;   
                                }
                                constructRule.AddFunctor(f);
                            }

                            }
                    
                    }

                    AddRule(constructRule, null );
                }

                if (isResult)
                {
                    // The result rule is construct(c?, s, p, o) :- construct_(c?, s, p, o),
                    // isbound(true, c?, s, p, o). Slot c exists only in the quad form, and isbound
                    // is checked over every position.
                    Functor constructHead = new Functor("construct", Arity);

                    if (Arity == 4)
                    {
                        constructHead[0] = new RdfVar("c");
                    }

                    constructHead[Arity - 3] = new RdfVar("s");
                    constructHead[1 + (Arity - 3)] = new RdfVar("p");
                    constructHead[2 + (Arity - 3)] = new RdfVar("o");
                    
                    
                    Functor body = new Functor("construct_", Arity);

                    if (Arity == 4)
                    {
                        body[0] = new RdfVar("c");
                    }

                    body[Arity - 3] = new RdfVar("s");
                    body[1 + (Arity - 3)] = new RdfVar("p");
                    body[2 + (Arity - 3)] = new RdfVar("o");

                    Functor boundCheck = new Functor("isbound", Arity + 1);
                    boundCheck[0] = true;
                    
                    if (Arity == 4)
                    {
                        boundCheck[1] = new RdfVar("c");
                    }

                    boundCheck[1 + (Arity - 3)] = new RdfVar("s");
                    boundCheck[2 + (Arity - 3)] = new RdfVar("p");
                    boundCheck[3 + (Arity - 3)] = new RdfVar("o");

                    
                    
                    Rule r = new Rule(constructHead);
                    r.AddFunctor(body);
                    r.AddFunctor(boundCheck);

                    m_Query.AddResultRule(r);

                    // Without FROM clauses, the target graph becomes the default graph, so the
                    // command reads from the graph it writes to. The command is changed in place
                    // before Compile reads DefaultGraphs.
                    if (cmd.TargetGraph != null
                        && cmd.DefaultGraphs.Count == 0
                        && cmd.NamedGraphs.Count == 0)
                    {
                        cmd.DefaultGraphs.Add(cmd.TargetGraph);
                    }
                }
            }
            else if (cmd is CommandAsk)
            {
                string head = GetPredName();

                // The command is changed in place by appending the variable __ask to its select
                // list, so the ASK rule gets a head column.
                cmd.Variables.Add(
                    new TermExpression(
                        new Token("__ask", TokenType.Variable)));
                
                Rule rule = CompileCommand(cmd, head);

                // An ASK without a condition cannot form a rule and is rejected.
                if(rule == null)
                {
                    throw new SparqlQueryFormatException("Incomplete command");
                }

                if(isResult)
                    AddResultRule(rule);
                else
                    AddRule(rule, null);
                
                // One matching row is enough for ASK, so the limit is set on both the command and
                // the query.
                cmd.Limit = 1;
                m_Query.Limit = 1;
            }
            else if (cmd is CommandDescribe)
            {
               
                string head = GetPredName();

                

                // The WHERE part is optional for DESCRIBE; when it is missing, rule is null and
                // only constant terms are described.
                Rule rule = CompileCommand(cmd, head);




                if (rule != null)
                    AddRule(rule, null);
                

                // description(s, p, o, r) :- equal(r, s), statement(s, p, o) says each triple
                // describes its subject. It reads the triple form of statement, which Compile may
                // bridge to quad data afterwards.
                Functor f = new Functor("description", 4);
                f[0] = new RdfVar("s");
                f[1] = new RdfVar("p");
                f[2] = new RdfVar("o");
                f[3] = new RdfVar("r");

                Rule desc = new Rule(f);

                f = new Functor("equal", 2);
                f[0] = new RdfVar("r");
                f[1] = new RdfVar("s");
                desc.AddFunctor(f);

                f = new Functor("statement", 3);
                f[0] = new RdfVar("s");
                f[1] = new RdfVar("p");
                f[2] = new RdfVar("o");

                desc.AddFunctor(f);

                AddRule(desc, null);

                // For each described term, describe_ collects the triples whose described resource
                // is that term. A variable term is joined with the WHERE rule's head so it is
                // bound first.
                for (int i = 0; i < cmd.Variables.Count; i++)
                {
                    Functor describe = new Functor("describe_", 3);
                    describe[0] = new RdfVar("__s");
                    describe[1] = new RdfVar("__p");
                    describe[2] = new RdfVar("__o");

                    Functor descvar = new Functor("description", 4);
                    descvar[0] = new RdfVar("__s");
                    descvar[1] = new RdfVar("__p");
                    descvar[2] = new RdfVar("__o");
                    descvar[3] = GetRdfValue(cmd.Variables[i]);

                    Rule r = new Rule(describe);
                    r.AddFunctor(descvar);

                    if (rule != null && cmd.Variables[i] is TermExpression &&
                        ((TermExpression)cmd.Variables[i]).Token.Type == TokenType.Variable)
                    {
                        r.AddFunctor(rule.Head);
                    }

                    AddRule(r, null);
                }

                // The result rule copies describe_ into describe, which is the only result rule
                // registered for DESCRIBE.
                Functor result = new Functor("describe", 3);
                result[0] = new RdfVar("__s");
                result[1] = new RdfVar("__p");
                result[2] = new RdfVar("__o");

                Functor resultfunc = new Functor("describe_", 3);
                resultfunc[0] = new RdfVar("__s");
                resultfunc[1] = new RdfVar("__p");
                resultfunc[2] = new RdfVar("__o");

                Rule resultRule = new Rule(result);
                resultRule.AddFunctor(resultfunc);
                
                m_Query.AddResultRule(resultRule);

                return;
            }
        }
        

        /// <summary>
        /// Dispatches on expression type and returns the functor standing for the expression, or
        /// null for types not listed. Every variable in the returned functor is then marked bound,
        /// so sibling expressions compiled later, such as a later conjunct, see it as bound.
        /// </summary>
        private Functor CompileExpression(Expression exp, Set<string> BoundVars, RdfValue Graph)
        {
            Functor f = null;

            if (exp is AndExpression) f = CompileAndExpression((AndExpression)exp, BoundVars, Graph);
            if (exp is UnionExpression) f = CompileUnionExpression((UnionExpression)exp, BoundVars, Graph);
            if (exp is TripleExpression) f = CompileTripleExpression((TripleExpression)exp, BoundVars, Graph);
            if (exp is OptionalExpression) f = CompileOptionalExpression((OptionalExpression)exp, BoundVars, Graph);
            if (exp is SwitchExpression) f = CompileSwitchExpression((SwitchExpression)exp, BoundVars, Graph);
            if (exp is NotExpression) f = CompileNotExpression((NotExpression)exp, BoundVars, Graph);
            if (exp is ForallExpression) f = CompileForallExpression((ForallExpression)exp, BoundVars, Graph);
            if (exp is GraphExpression) f = CompileGraphExpression((GraphExpression)exp, BoundVars, Graph);
            if (exp is CaseExpression) f = CompileCaseExpression((CaseExpression)exp, BoundVars, Graph);
            if (exp is FilterExpression) f = CompileFilterExpression((FilterExpression)exp);
            if (exp is RowsetExpression) f = CompileRowsetExpression((RowsetExpression)exp);
            if (f != null)
            {
                for (int i = 0; i < f.Arity; i++)
                {
                    if (f[i] is RdfVar) BoundVars.Add(f[i].Value);
                }
                f.SourceOffset = exp.SourceOffset;
            }
            return f;
        }

        /// <summary>
        /// Compiles a relation call into one functor plus any functors for nested function
        /// arguments. When there are several, they are wrapped in a helper rule whose head lists
        /// every variable of the expression.
        /// </summary>
        private Functor CompileRowsetExpression(RowsetExpression exp)
        {

            List<Functor> expressionFunctors = new List<Functor>();
            CompileRelationExpression((FunctionExpression)exp[0], expressionFunctors);


            if (expressionFunctors.Count > 0)
            {
                if (expressionFunctors.Count > 1)
                {
                    Rule f = new Rule(GetHead(exp));
                    for (int i = 0; i < expressionFunctors.Count; i++)
                    {
                        f.AddFunctor(expressionFunctors[i]);
                    }
                    AddRule(f, exp);

                    return f.Head;
                }
                else
                {
                    return expressionFunctors[0];
                }

            }

            return null;
        }

        /// <summary>
        /// Builds a helper rule, headed by the filter's variables, whose body holds the filter's
        /// functors. The helper head is returned for use as a condition functor.
        /// </summary>
        private Functor CompileFilterExpression(FilterExpression exp)
        {


            Rule r = new Rule(GetHead(exp));
            List<Functor> expressionFunctors = new List<Functor>();

            RdfValue f;

            bool returnsBoolean = false;

            if (exp[0] is FunctionExpression)
            {
                // Boolean functions take the constant true as their result slot; for example,
                // FILTER(?x > 3) compiles to gt(true, ?x, 3).
                if (returnsBoolean = IsBooleanFunction(((FunctionExpression)exp[0]).Name))
                {
                    f = CompileFunctionExpression((FunctionExpression)exp[0], expressionFunctors, 
                        new Set<RdfValue>(), true);
                }
                else
                {
                    f = CompileFunctionExpression((FunctionExpression)exp[0], expressionFunctors);
                }
            }
            else
            {
                f = GetRdfValue(exp[0]);
            }

            for (int i = 0; i < expressionFunctors.Count; i++)
            {
                r.AddFunctor(expressionFunctors[i]);
            }

            if (!returnsBoolean)
            {
                // Any other expression, including a bare variable, is tested through ebv(true,
                // value); for example, FILTER(?x) becomes ebv(true, ?x).
                Functor ebv = new Functor("ebv", 2);
                ebv[0] = true;
                ebv[1] = f;
                r.AddFunctor(ebv);
            }

            AddRule(r, exp);

            return r.Head;
        }

        /// <summary>
        /// Names of functions whose result is already boolean, so CompileFilterExpression can put
        /// true in their result slot and skip the ebv wrapper.
        /// </summary>
        private bool IsBooleanFunction(string name)
        {
            switch(name)
            {
                case "gt":
                case "gte":
                case "lt":
                case "lte":
                case "eq":
                case "ne":
                case "not":
                case "logical-or":
                case "logical-and":
                case "isbound":
                case "isblank":
                case "isuri":
                case "isuriorblank":
                case "isliteral":
                case "boolean":
                case "contains":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Appends one functor for a relation call, named by the resolved relation name, with one
        /// argument per call argument. Functors for nested function arguments are appended first,
        /// so they precede this one in the list.
        /// </summary>
        private void CompileRelationExpression(FunctionExpression exp, List<Functor> functors)
        {
            string s = exp.Name;


            int i = s.IndexOf('?');
            if (i != -1)
            {

                // A name containing '?' is split there, both halves are URL-unescaped, and the
                // result is rendered as "before<after>". Because '<' cannot match the
                // prefixed-name pattern, Resolve then treats such a name as a URI relative to the
                // base.
                s = Uri.UnescapeDataString(s.Substring(0, i)) + "<" + Uri.UnescapeDataString(s.Substring(i + 1)) + ">";
            }

            Functor f = new Functor(Resolve(s), exp.Count);
            int nVar = 0;


            // Nested function arguments compile to result variables; every other argument is
            // turned into an RDF value directly.
            for (int i2 = 0; i2 < exp.Count; i2++)
            {
                if (exp[i2] is FunctionExpression)
                {
                    f[nVar++] = CompileFunctionExpression(
                        (FunctionExpression)exp[i2], functors);
                }
                else
                {

                    f[nVar++] = GetRdfValue(exp[i2]);
                }
            }

            functors.Add(f);
        }

        /// <summary>
        /// Shorthand with no group-by variables and a fresh result variable.
        /// </summary>
        private RdfValue CompileFunctionExpression(
            FunctionExpression exp, List<Functor> functors)
        {
            return CompileFunctionExpression(exp, functors, new Set<RdfValue>(), null);
        }

        /// <summary>
        /// Compiles a || b into a helper predicate defined by two rules with the same head, one for
        /// each operand, and returns the shared result variable v. For ?a || ?b this gives head(?a,
        /// ?b, v) :- ebv(v, ?a) and head(?a, ?b, v) :- ebv(v, ?b).
        /// </summary>
        private RdfValue CompileLogicalOr(FunctionExpression exp, List<Functor> functors, Set<RdfValue> GroupVars, RdfValue Alias)
        {
            Function func = m_Model.GetFunction(exp.Name);

            List<Functor> f1 = new List<Functor>();
            List<Functor> f2 = new List<Functor>();

            RdfValue v;
            if (Alias == null)
            {
                v = GetVar();
            }
            else
            {
                v = Alias;
            }

            
            // A function operand writes its result into v, and ebv(true, v) then requires it to be
            // true. A term operand instead binds v to the term's effective boolean value through
            // ebv(v, term).
            if (exp[0] is FunctionExpression)
            {
                CompileFunctionExpression((FunctionExpression)exp[0], f1,
                    GroupVars, v);


                Functor ebv = new Functor("ebv", 2);
                ebv[0] = true;
                ebv[1] = v;
                
                f1.Add(ebv);


            }
            else
            {
                Functor ebv = new Functor("ebv", 2);
                ebv[0] = v;
                ebv[1] = GetRdfValue(exp[0]);
                f1.Add(ebv);

            }

            if (exp[1] is FunctionExpression)
            {
                CompileFunctionExpression((FunctionExpression)exp[1], f2,
                    GroupVars, v);
                Functor ebv = new Functor("ebv", 2);
                ebv[0] = true;
                ebv[1] = v;
                f2.Add(ebv);
            }
            else
            {
                Functor ebv = new Functor("ebv", 2);
                ebv[0] = v;
                ebv[1] = GetRdfValue(exp[1]);
                f2.Add(ebv);

            }

            Set<string> vars = new Set<string>();
            GetVars(exp, vars);
            // The helper head lists every variable of the whole expression, with v last; both
            // rules share this head functor object.
            Functor output = new Functor(GetPredName(), vars.Count + 1);
            int nVar = 0;
            foreach (string s in vars)
            {
                output[nVar++] = new RdfVar(s);

            }
            output[nVar++] = v;

            // Each operand's rule is registered only if that operand produced functors, and the
            // shared head is appended to the caller's functors.
            if (f1.Count > 0)
            {
                Rule r1 = new Rule(output);
                r1.Body.AddRange(f1);
                AddRule(r1, exp);
            }

            if (f2.Count > 0)
            {
                Rule r2 = new Rule(output);
                r2.Body.AddRange(f2);
                AddRule(r2, exp);
            }

            functors.Add(output);



            return v;
        }

        /// <summary>
        /// Compiles a function call into a functor (name, result, args..., group vars...), appends
        /// it after the functors of its nested arguments, and returns the result variable or the
        /// given alias. logical-or is handed to CompileLogicalOr.
        /// </summary>
        private RdfValue CompileFunctionExpression(FunctionExpression exp, 
            List<Functor> functors, Set<RdfValue> GroupVars, RdfValue Alias)
        {

            if (exp.Name == "logical-or")
            {
                return CompileLogicalOr(exp, functors, GroupVars, Alias); 
            }

            Function func = m_Model.GetFunction(exp.Name);

            bool IsAggregate = (func != null && func.IsAggregate);

            //count(*) is a special case because we don't want all rows of the 
            //query followed tested for groupby var bindings, just the ones from cond
            Functor f = new Functor(exp.Name, exp.Count + 1 + (IsAggregate ? GroupVars.Count : 0));
            RdfValue v;
            if (Alias == null)
            {
                v = GetVar();
            }
            else
            {
                v = Alias;
            }

            
            // count(*) replaces its single argument with every variable in _allvars. For example,
            // condition variables ?s ?p ?o with GROUP BY ?s give count(v, ?s, ?p, ?o, ?s), arity
            // 5.
            if (exp.Name.ToLower() == "count" && exp.Count == 1 
                && exp[0] is TermExpression && ((TermExpression)exp[0]).Token.Value == "*")
            {
                f = new Functor(exp.Name, _allvars.Count + 1 + (IsAggregate ? GroupVars.Count : 0));
                f[0] = v;

                int x = 1;
                foreach (string s in _allvars)
                {
                    f[x++] = new RdfVar(s);
                }
            }
            else
            {
                f[0] = v;
                for (int i = 0; i < exp.Count; i++)
                {
                    if (exp[i] is FunctionExpression)
                    {
                        f[i+1] = CompileFunctionExpression((FunctionExpression)exp[i],
                            functors, GroupVars, null);
                    }
                    else
                    {
                        f[i+1] = GetRdfValue(exp[i]);
                    }
                }
            }

            //if this is an aggregate function we've got to add the group by vars
            //such that if we have a query like
            //SELECT sum(?a + 5 + ?b) as ?o GROUP BY ?a
            //to get
           // sum(?o, '+'(?a, ?t, ?b), ?a)
            if (IsAggregate)
            {
                // Group-by values fill the last GroupVars.Count slots, after the result and the
                // arguments.
                int i1 = f.Arity - GroupVars.Count;
                foreach (RdfValue val in  GroupVars)
                {
                    f[i1++] = val;
                }
            }

            functors.Add(f);

            return v;
        }

        /// <summary>
        /// Passes the graph term down to the inner pattern; only triple patterns use it, and their
        /// statement functors gain a leading graph argument.
        /// </summary>
        private Functor CompileGraphExpression(GraphExpression exp, Set<string> BoundVars, RdfValue Graph)
        {
            //TripleExpressions are the only expression that use the graph
            Functor f = CompileExpression(exp[0], BoundVars, GetRdfValue(
                new TermExpression(exp.Graph)));

            return f;
        }

        /// <summary>
        /// A conjunction becomes one helper rule whose body has one functor per conjunct, in order.
        /// The shared BoundVars lets later conjuncts see variables bound by earlier ones. The head
        /// lists every variable of the expression plus a graph variable.
        /// </summary>
        private Functor CompileAndExpression(AndExpression exp, Set<string> BoundVars, RdfValue Graph)
        {
            Rule r = new Rule(GetHead(exp, Graph));
            for (int i = 0; i < exp.Count; i++)
            {
                r.AddFunctor(CompileExpression(exp[i], BoundVars, Graph));
            }
            AddRule(r, exp);
            return r.Head;
        }

        /// <summary>
        /// Each branch becomes a rule with the same needed head and its own copy of BoundVars, so a
        /// variable bound in one branch is not treated as bound in the next.
        /// </summary>
        private Functor CompileUnionExpression(UnionExpression exp, Set<string> BoundVars, RdfValue Graph)
        {
            Functor head = GetNeededHead(exp, BoundVars, Graph);

            for (int i = 0; i < exp.Count; i++)
            {
                Rule r = new Rule(head);
                r.AddFunctor(CompileExpression(exp[i], BoundVars.Clone(), Graph));
                AddRule(r, exp);
            }

            return head;

        }

        /// <summary>
        /// Only a single-branch CASE is compiled, as its one branch; any other CASE yields null.
        /// </summary>
        private Functor CompileCaseExpression(CaseExpression exp, Set<string> BoundVars, RdfValue Graph)
        {
            if (exp.Count == 1)
            {
                return CompileExpression(exp[0], BoundVars, Graph);
            }
            return null;
        }

        /// <summary>
        /// An OPTIONAL becomes a choice between the inner pattern and a default alternative. When
        /// the needed head shares no variable with those already bound, all bound variables are
        /// appended to the head; for example, head (?x) with bound {?a} becomes (?x, ?a).
        /// </summary>
        private Functor CompileOptionalExpression(OptionalExpression exp, Set<string> BoundVars, RdfValue Graph)
        {
            Functor optionalPred = GetNeededHead(exp, BoundVars, Graph);

            int CommonBound = 0;
            for (int i = 0; i < optionalPred.Arity; i++)
            {
                if (BoundVars.Contains((string)optionalPred[i]))
                {
                    CommonBound++;
                }
            }

            if (CommonBound == 0)
            {
                Functor newOptionalPred =
                     new Functor(optionalPred.Name, optionalPred.Arity + BoundVars.Count);
                for (int i = 0; i < optionalPred.Arity; i++)
                {
                    newOptionalPred[i] = optionalPred[i];
                }
                int j = optionalPred.Arity;
                foreach (string s in BoundVars)
                {
                    newOptionalPred[j++] = new RdfVar(s);
                }

                optionalPred = newOptionalPred;
            }

            Set<RdfValue> GroupVars = new Set<RdfValue>();
            // The snapshot is taken before the inner pattern is compiled, so variables bound only
            // inside the optional never become implicit group keys in BuildChoice.
            Set<string> BoundVarsCopy = BoundVars.Clone();

            BuildChoice(optionalPred, CompileExpression(exp[0], BoundVars, Graph), 0,
                    GroupVars, BoundVarsCopy);

            return optionalPred;


        }

        /// <summary>
        /// A NOT becomes a choice with Choice 2, grouped by the expression's listed variables.
        /// BuildChoice receives BoundVars after the inner pattern has already added its own
        /// variables.
        /// </summary>
        Functor CompileNotExpression(NotExpression exp, Set<string> BoundVars, RdfValue Graph)
        {
            Functor head = GetNeededHead(exp, BoundVars, Graph);
            Set<RdfValue> GroupVars = new Set<RdfValue>();
            for (int i = 0; i < exp.Variables.Count; i++)
            {
                GroupVars.Add(GetRdfValue((TermExpression)exp.Variables[i]));   
            }
            BuildChoice(head, CompileExpression(exp[0], BoundVars, Graph), 2, GroupVars, BoundVars);

            return head;
        }

        /// <summary>
        /// Every SWITCH branch becomes a numbered alternative, from 1 upward, with no default
        /// alternative. Branches share one BoundVars set, unlike UNION branches.
        /// </summary>
        Functor CompileSwitchExpression(SwitchExpression exp, Set<string> BoundVars, RdfValue Graph)
        {
            Functor swvar = GetNeededHead(exp, BoundVars, Graph);
            Set<RdfValue> GroupVars = new Set<RdfValue>();
            int i;
            for (i = 0; i < exp.Variables.Count; i++)
            {
                GroupVars.Add(GetRdfValue((TermExpression)exp.Variables[i]));
            }
            List<Functor> preds = new List<Functor>();
            for (i = 0; i < exp.Count; i++)
            {
                preds.Add(CompileExpression(exp[i], BoundVars, Graph));
            }
            BuildChoice(swvar, preds, 0, GroupVars, BoundVars, false);

            return swvar;
        }

        /// <summary>
        /// FORALL is built from two NOT-style choices. The first defines bnotPred as the negation
        /// of the inner pattern, and the second defines the result as the negation of bnotPred,
        /// grouped by the listed variables.
        /// </summary>
        Functor CompileForallExpression(ForallExpression exp, Set<string> BoundVars, RdfValue Graph)
        {
            Functor forallPred = GetNeededHead(exp, BoundVars, Graph);
            Functor bnotPred = new Functor(GetPredName(), forallPred.Arity);

            for (int i = 0; i < forallPred.Arity; i++)
            {
                bnotPred[i] = forallPred[i];
            }

            Set<RdfValue> GroupVars = new Set<RdfValue>();

            for (int i = 0; i < exp.Variables.Count; i++)
            {
                GroupVars.Add(GetRdfValue((TermExpression)exp.Variables[i]));   
            }

            BuildChoice(bnotPred, CompileExpression(exp[0], BoundVars, Graph), 2, new Set<RdfValue>(), BoundVars);
            BuildChoice(forallPred, bnotPred, 2, GroupVars, BoundVars);

            return forallPred;
        }

        /// <summary>
        /// Single-alternative form; it always adds the default alternative numbered 2.
        /// </summary>
        void BuildChoice(Functor head, Functor fChoice, int Choice, Set<RdfValue> GroupVars, Set<string> BoundVars)
        {
            BuildChoice(head, new List<Functor>() { fChoice }, Choice, GroupVars, BoundVars, true);
        }

        /// <summary>
        /// Defines head through a choice predicate: head(args) :- choice(args, cv), sysmin(first,
        /// cv, groups...). Each alternative i gives choice(args, cv) :- alternative, equal(cv,
        /// i+1), and a single alternative with addDefaultOption also gets choice(args, cv) :-
        /// equal(cv, 2).
        /// </summary>
        void BuildChoice(Functor head, List<Functor> fChoices, int Choice, 
            Set<RdfValue> GroupVars, Set<string> BoundVars, bool addDefaultOption)
        {

            Set<RdfValue> now = new Set<RdfValue>();

            int i;
            for (i = 0; i < head.Arity; i++)
            {
                if (head[i] is RdfVar)
                {
                    now.Add(head[i]);
                }
            }

            Functor choice = new Functor(GetPredName(), head.Arity + 1);
            // With no group variables supplied, every head variable already in BoundVars becomes a
            // group variable. The caller's set is filled in place.
            bool selfGroup = GroupVars.Count == 0;

            for (i = 0; i < head.Arity; i++)
            {
                choice[i] = head[i];
                if (selfGroup && head[i] is RdfVar && BoundVars.Contains(head[i].Value))
                {
                    GroupVars.Add(head[i]);
                }
            }

            
            // Only group variables that occur in the head are used as grouping columns for sysmin.
            Set<RdfValue> Groups = new Set<RdfValue>();
            foreach(RdfValue val in GroupVars)
            {
                if(now.Contains(val))
                {
                    Groups.Add(val);
                }
            }

            RdfVar choiceVar = GetVar();
            choice[head.Arity] = choiceVar;
            Functor sysmin = new Functor("sysmin", Groups.Count + 2);
            // For OPTIONAL and SWITCH (Choice 0), sysmin's first argument is the choice variable
            // itself. NOT and FORALL pass the constant 2, the number the default alternative
            // carries.
            if (Choice == 0)
            {
                sysmin[0] = choiceVar;
            }
            else
            {
                sysmin[0] = Choice;
            }
            sysmin[1] = choiceVar;
            int j = 2;
            foreach (RdfValue val in Groups)
            {
                sysmin[j++] = val;
            }

            sysmin.Metadata = new FunctorMetadata();

            foreach (RdfValue val in Groups)
            {
                sysmin.Metadata.GroupBy.Add(val);
            }

            Rule r1 = new Rule(head);
            r1.AddFunctor(choice);
            r1.AddFunctor(sysmin);
            AddRule(r1, null);

            for(i = 0; i < fChoices.Count; i++)
            {
                Functor eq = new Functor("equal", 2);
                eq[0] = choiceVar;
                eq[1] = i + 1;

                Rule r = new Rule(choice);
                r.AddFunctor(fChoices[i]);
                r.AddFunctor(eq);
                AddRule(r, null);

            }

            // The default alternative is numbered 2, which is free because it is added only when
            // there is exactly one real alternative, numbered 1.
            if (fChoices.Count == 1 && addDefaultOption)
            {
                Functor eq = new Functor("equal", 2);
                eq[0] = choiceVar;
                eq[1] = 2;
                Rule r = new Rule(choice);
                r.AddFunctor(eq);
                AddRule(r, null);
            }
        }

        /// <summary>
        /// Builds a statement functor from the pattern's terms, with the graph value in front when
        /// inside GRAPH; for example, GRAPH ?g { ?s ?p ?o } gives statement(?g, ?s, ?p, ?o).
        /// Marking variables as bound is left to CompileExpression.
        /// </summary>
        Functor CompileTripleExpression(TripleExpression exp, Set<string> BoundVars, RdfValue Graph)
        {
            Functor statement = new Functor("statement", exp.Count + (Graph == null ? 0 : 1));

            for (int i = 0; i < exp.Count; i++)
            {
                statement[i + (Graph == null ? 0 : 1)] = GetRdfValue(exp[i]);
            }
            if (Graph != null)
            {
                statement[0] = Graph;
            }

            return statement;
        }

        /// <summary>
        /// Builds the head for a non-conjunctive helper predicate from the expression's variables
        /// and a graph variable. It keeps only variables already bound, or referenced other than
        /// once in the command.
        /// </summary>
        Functor GetNeededHead(Expression exp, Set<string> BoundVars, RdfValue graph)
        {
            Set<string> vars = new Set<string>();
            GetVars(exp, vars);

            if(graph is RdfVar)
            {
                vars.Add(graph.Value);
            }

            Set<string> arg = new Set<string>();

            foreach (string s in vars)
            {
                // For example, an optional over ?x ?y, with ?x bound and ?y counted once, gets the
                // head (?x); a variable missing from _counts counts only if it is bound.
                if (BoundVars.Contains(s) || (_counts.ContainsKey(s) && _counts[s] != 1))
                {
                    arg.Add(s);
                }
            }


            Functor f = new Functor(GetPredName(!IsNonMon(exp)), arg.Count);

            int j = 0;
            foreach (string s in arg)
            {
                f[j++] = new RdfVar(s);
            }

            return f;
        }

        /// <summary>
        /// Expression types whose helper predicates get the nipred_ name prefix.
        /// </summary>
        bool IsNonMon(Expression exp)
        {
            if (exp is OptionalExpression) return true;
            if (exp is ForallExpression) return true;
            if (exp is NotExpression) return true;
            if (exp is SwitchExpression) return true;
            if (exp is CaseExpression) return true;
            
            return false;
        }


        Functor GetHead(Expression exp)
        {
            return GetHead(exp, null);
        }

        /// <summary>
        /// Unlike GetNeededHead, keeps every variable of the expression plus a graph variable,
        /// whatever its reference count.
        /// </summary>
        Functor GetHead(Expression exp, RdfValue graph)
        {
            Set<string> vars = new Set<string>();
            GetVars(exp, vars);

            if(graph is RdfVar)
            {
                vars.Add(graph.Value);
            }

            Functor f = new Functor(GetPredName(), vars.Count);

            int j = 0;
            foreach (string s in vars)
            {
                f[j++] = new RdfVar(s);
            }

            return f;
        }

        /// <summary>
        /// Convenience overloads that default to discarding the ordered list, converting blank
        /// nodes to variables and including NOT parts.
        /// </summary>
        void GetVars(Expression exp, Set<string> vars)
        {
            GetVars(exp, vars, new List<string>());
        }

        void GetVars(Expression exp, Set<string> vars, List<string> orderedVars)
        {
            GetVars(exp, vars, orderedVars, true);
        }

        void GetVars(Expression exp, Set<string> vars, bool convertBnodesToVars)
        {
            GetVars(exp, vars, new List<string>(), convertBnodesToVars);
        }

        void GetVars(Expression exp, Set<string> vars, List<string> orderedVars, bool convertBnodesToVars)
        {
            GetVars(exp, vars, orderedVars, convertBnodesToVars, true);
        }


        /// <summary>
        /// Adds each variable of the expression tree to vars once and appends it to orderedVars on
        /// first sight, so orderedVars keeps first-appearance order. Blank nodes map to their
        /// _bnode_N names when convertBnodesToVars is set.
        /// </summary>
        void GetVars(Expression exp, Set<string> vars, List<string> orderedVars, bool convertBnodesToVars, bool includeNegation)
        {
            if (exp is TermExpression)
            {
                Token e = ((TermExpression)exp).Token;
                if (e.Type == TokenType.Variable)
                {
                    if (!vars.Contains(e.Value))
                    {
                        vars.Add(e.Value);
                        orderedVars.Add(e.Value);
                    }
                }
                else if(convertBnodesToVars && e.Type == TokenType.BNode)
                {
                    var v = GetBNodeVar(e.Value);
                    if(!vars.Contains(v))
                    {
                        vars.Add(v);
                        orderedVars.Add(v);
                    }
                }
            }
            else if (exp is GraphExpression)
            {
                if (((GraphExpression)exp).Graph.Type == TokenType.Variable
                    && !vars.Contains(((GraphExpression)exp).Graph.Value))
                {
                    vars.Add(((GraphExpression)exp).Graph.Value);
                    orderedVars.Add(((GraphExpression)exp).Graph.Value);
                }
            }
            else if (exp is NotExpression)
            {
                // With includeNegation off, a NOT subtree contributes nothing, because the method
                // returns before visiting its children.
                if (!includeNegation)
                    return;
            }

            for (int i = 0; i < exp.Count; i++)
            {
                
                    GetVars(exp[i], vars, orderedVars, convertBnodesToVars, includeNegation);
            }
        }

        /// <summary>
        /// Counts how often each variable is referenced, including GRAPH variables, and blank nodes
        /// as their variables when converting. Negated parts are counted as well.
        /// </summary>
        void GetVarRefCount(Expression exp, Dictionary<string,int> counts, bool convertBnodesToVars)
        {
            if (exp == null) return;

            string s = null;
            if (exp is TermExpression)
            {
                Token t = ((TermExpression)exp).Token;
                if (t.Type == TokenType.Variable)
                {
                    s = t.Value;
                }
                else if(convertBnodesToVars && t.Type == TokenType.BNode)
                {
                    s = GetBNodeVar(t.Value);
                }
            }

            else if (exp is GraphExpression && ((GraphExpression)exp).Graph.Type == 
                TokenType.Variable)
            {
                s = ((GraphExpression)exp).Graph.Value;
                
            }

            if (s != null)
            {
                if (!counts.ContainsKey(s))
                    counts[s] = 0;
                counts[s]++;
            }

            // UNION and SWITCH branches are counted in a separate map, and each variable found
            // there adds only one to the total. For example, ?x used in both branches of a union
            // adds 1, not 2.
            if (exp is UnionExpression || exp is SwitchExpression)
            {
                Dictionary<string, int> temp = new Dictionary<string, int>();
                for (int i = 0; i < exp.Count; i++)
                {
                    GetVarRefCount(exp[i], temp, convertBnodesToVars);
                }
                foreach (string key in temp.Keys)
                {
                    if (!counts.ContainsKey(key))
                        counts[key] = 0;
                    counts[key]++;
                }
            }
            else
            {
                for (int i = 0; i < exp.Count; i++)
                {
                    GetVarRefCount(exp[i], counts, convertBnodesToVars);
                }
            }
        }

        /// <summary>
        /// The first new label gets _bnode_0, the next _bnode_1, and so on. The map lives on the
        /// instance, so the same label in different commands maps to the same variable.
        /// </summary>
        private string GetBNodeVar(string BNode)
        {
            if(!m_mapBNodes.ContainsKey(BNode))
            {
                m_mapBNodes[BNode] = "_bnode_" + m_mapBNodes.Count;
            }
            return m_mapBNodes[BNode];
        }

        /// <summary>
        /// Returns a new variable _var_N with N taken from this instance's counter.
        /// </summary>
        private RdfVar GetVar()
        {
            return new RdfVar("_var_" + (m_nVar++));
        }

        /// <summary>
        /// Turns a term into an RDF value: variables and blank nodes become variables, literals are
        /// parsed after datatype expansion, URIs are resolved against the base, and prefixed names
        /// are expanded. Any expression that is not a term, and any unlisted token type, yields
        /// null.
        /// </summary>
        private RdfValue GetRdfValue(Expression exp)
        {
            if (!(exp is TermExpression))
            {
                return null;
            }

            Token t = ((TermExpression)exp).Token;

            if (t.Type == TokenType.Variable)
            {
                return new RdfVar(t.Value);
            }
            else if (t.Type == TokenType.Literal)
            {
                return RdfValue.Parse(ExpandDatatype(t.Value));
            }
            else if (t.Type == TokenType.Uri)
            {
                return new RdfUri(ResolveUri(t.Value));
            }
            else if (t.Type == TokenType.QName)
            {
                // A prefixed name without a colon is treated as belonging to the empty prefix.
                if (t.Value.IndexOf(':') == -1)
                {
                    return new RdfUri(ResolveQName(":" + t.Value));
                }
                return new RdfUri(ResolveQName(t.Value));
            }
            else if (t.Type == TokenType.BNode)
            {
                return new RdfVar(GetBNodeVar(t.Value));
            }
            else if (t.Type == TokenType.Parameter)
            {
                return new RdfParameter(t.Value);
            }

            return null;

        }

        /// <summary>
        /// Rewrites a literal's datatype from a prefixed name to a full URI in angle brackets. A
        /// literal without ^^, or with a datatype that does not match the pattern (such as one
        /// already in angle brackets), is returned unchanged.
        /// </summary>
        private string ExpandDatatype(string s)
        {
            if (s.IndexOf("^^") == -1)
            {
                return s;
            }
            
            Match m;
            // Group 1 is greedy, so the last ^^ splits value from datatype; group 2 is the
            // prefixed datatype name that Resolve expands.
            if ((m = new Regex("^(.*)\\^\\^(([A-Za-z][A-Za-z0-9\\._\\-]*)?:[A-Za-z_]([A-Za-z0-9\\._\\-]*[A-Za-z0-9_\\-])?)$",
                System.Text.RegularExpressions.RegexOptions.Singleline).Match(s.ToString())).Success)
            {
                return String.Format("{0}^^<{1}>", m.Groups[1].Value,
                    Resolve(m.Groups[2].Value));
            }

            return s;

        }

        /// <summary>
        /// A string matching the prefixed-name pattern, with an optional prefix and optional local
        /// part, is expanded through the query's namespaces. Anything else is resolved as a URI
        /// against the base.
        /// </summary>
        private string Resolve(string uriOrQname)
        {


            Match m = Regex.Match(uriOrQname, @"^(([A-Za-z][A-Za-z0-9\._\-]*)?:([A-Za-z_0-9]([A-Za-z0-9\._\-]*[A-Za-z0-9_\-])?)?)$");


            if (!m.Success)
            {
                return ResolveUri(uriOrQname);
            }
            else
            {
                // An undeclared prefix aborts compilation instead of passing the name through.
                if (!m_SparqlQuery.Namespaces.ContainsKey(m.Groups[2].Value))
                {
                    throw new SparqlQueryFormatException(
                        String.Format("Unknown prefix: {0}",
                        m.Groups[2].Value));
                }

                return ResolveUri(m_SparqlQuery.Namespaces[m.Groups[2].Value] + m.Groups[3].Value);
            }
        }

        /// <summary>
        /// Without a query base the URI is returned unchanged; otherwise UriUtil.ToAbsolute
        /// resolves it against the base.
        /// </summary>
        private string ResolveUri(string uri)
        {
            if ((string)m_SparqlQuery.Base == null)
            {
                return uri;
            }
            return UriUtil.ToAbsolute((string)m_SparqlQuery.Base, uri);
        }

        /// <summary>
        /// Same expansion as Resolve, but a string that does not match the pattern is returned as
        /// is rather than resolved against the base.
        /// </summary>
        private string ResolveQName(string qname)
        {
            Match m = Regex.Match(qname, @"^(([A-Za-z][A-Za-z0-9\._\-]*)?:([A-Za-z_0-9]([A-Za-z0-9\._\-]*[A-Za-z0-9_\-])?)?)$");



            if (!m.Success)
            {
                return qname;
            }
            else
            {
                if (!m_SparqlQuery.Namespaces.ContainsKey(m.Groups[2].Value))
                {
                    throw new SparqlQueryFormatException(
                        String.Format("Unknown prefix: {0}",
                        m.Groups[2].Value));
                }

                return ResolveUri(m_SparqlQuery.Namespaces[m.Groups[2].Value] + m.Groups[3].Value);
            }
        }



    }
}
