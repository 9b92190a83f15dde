/*
 * Compiles an abstract rule query against a client model into a CompiledClientQuery made of
 * intermediate tables and the copy, join, fact and function operations that fill them. On a
 * plan-cache miss, Compile totals data-source row counts and may fold runs of same-subject
 * statement functors into ds_subquery functors (PreCreateTables). It then runs the base
 * compilation, logs each accepted operation in QueryPlan, unbinds the query parameters and stores
 * the plan in the model cache. On a hit, ReplayPlan binds the parameters and pushes the stored
 * operations through the same Add methods. GetTable creates one table per functor signature and
 * puts builtin function evaluation in front of it, the cardinality overrides memoize their
 * estimates, and subqueries are compiled recursively and shared through a CompilerContext.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
    /// <summary>
    /// Each constructor compiles at once, so a finished compiler only exposes results through
    /// CompiledQuery and QueryPlan.
    /// </summary>
    public class ClientCompiler : AbstractQueryCompiler
    {
        /// <summary>
        /// The query under construction. It is created before the base Compile() or ReplayPlan
        /// runs, because GetTable registers every new table in it and GetHandle reads its Resolver.
        /// </summary>
        protected                   CompiledClientQuery   m_CompiledQuery;

        /// <summary>
        /// Sum of Count over the resolved data sources, plus 1000 for each source the model cannot
        /// resolve. It is only accumulated on a cache miss and scales CostFactor-based function
        /// estimates.
        /// </summary>
        protected                   long                    m_RowCount;
 
        /// <summary>
        /// One tenth of m_RowCount, using integer division because m_RowCount is a long (2,345 rows
        /// gives 234). GetDatasourceCardinality sets it to zero for the duration of its rule
        /// estimate.
        /// </summary>
        protected                   double                  _defaultCardinalityBase;

        /// <summary>
        /// Maps a functor Signature string to its table, so each signature gets exactly one
        /// IntermediateTable per compilation.
        /// </summary>
        private Dictionary<string,IntermediateTable      >  m_mapTables = new Dictionary<string,IntermediateTable      >();
  

        /// <summary>
        /// Data sources resolved during a full compile. It stays empty when none resolve or when
        /// the plan is replayed from cache.
        /// </summary>
        private                     List<DataSource         >  m_Sources = new List<DataSource         >();

        private                     bool                        m_TrackDependencies = true;

        private Dictionary<string,double        >               m_cache = new Dictionary<string, double>();

        /// <summary>
        /// Cardinality overrides keyed as "name/arity_bindings", filled from the stat_hints query
        /// option and applied only to non-builtin, non-statement functors in GetCardinality.
        /// </summary>
        private Dictionary<string, double> _defaultCardinalityHints = new Dictionary<string, double>();

        /// <summary>
        /// Log of every accepted copy, join and fact operation. After a full compile this same
        /// instance is unbound and stored in the model's plan cache.
        /// </summary>
        public CompiledClientQueryPlan QueryPlan = new CompiledClientQueryPlan();

        /// <summary>
        /// Compiles immediately with a fresh CompilerContext, so subqueries are shared only within
        /// this compilation.
        /// </summary>
        public ClientCompiler(ClientModel model, AbstractQuery query, AbstractQueryCompilerOptions options) : base(model, query, options)
        {
            m_options = options;
            Compile(model, query, new CompilerContext());
        }

        /// <summary>
        /// Used for subqueries so they share the parent's context and each subquery URI is compiled
        /// at most once per top-level compile.
        /// </summary>
        protected ClientCompiler(ClientModel model, AbstractQuery query, AbstractQueryCompilerOptions options, CompilerContext ctx)
            : base(model, query, options)
        {
            m_options = options;
            Compile(model, query, ctx);
        }

        /// <summary>
        /// Uses default compiler options and leaves the m_options assignment to the base
        /// constructor.
        /// </summary>
        public ClientCompiler(ClientModel model, AbstractQuery query) : base(model, query, new AbstractQueryCompilerOptions())
        {
            Compile(model, query, new CompilerContext());
        }

        /// <summary>
        /// Parses a comma-separated list of key=value pairs. Keys are trimmed, a pair without
        /// exactly one '=' is skipped, and a later duplicate key overwrites an earlier one.
        /// double.Parse throws on a value that is not a number. For example,
        /// "statement/3_bff=50,foo/2_bb=3" yields two hints.
        /// </summary>
        private void LoadStatHints(string hints)
        {
            string[] parts = hints.Split(',');
            foreach (string p in parts)
            {
                string[] hint = p.Split('=');
                if (hint.Length == 2)
                {
                    _defaultCardinalityHints[hint[0].Trim()] = double.Parse(hint[1]);
                }
            }
        }

        /// <summary>
        /// Full pipeline: apply per-query options, then either compile from scratch or replay a
        /// cached plan, then attach the resolved result table and subqueries, and record the
        /// elapsed time in the model's last-query profile.
        /// </summary>
        private void Compile(ClientModel model, AbstractQuery query, CompilerContext ctx)
        {
            var sw = new ProfileTimer();

            if (query.Options.Count > 0)
            {
                // The options are cloned before per-query values are applied, so SetOption changes
                // only this compiler's copy and not the object the caller passed in.
                m_options = m_options.Clone();
                foreach (RdfUri uri in query.Options.Keys)
                {
                    // The stat_hints option is consumed here as cardinality hints and is never
                    // copied into the compiler options.
                    if (uri.Value == "http://www.garratia.com/rdfserver#stat_hints")
                    {
                        LoadStatHints(query.Options[uri].Value);
                    }
                    else
                    {
                        m_options.SetOption(uri, query.Options[uri]);
                    }
                }
            }

            var minQueryPlan = model.QueryPlanCache[query.GetCacheKey()];

            // && binds tighter than ||, so a cached plan is bypassed only when there is none or
            // when the Recompile option is present and equals the literal true.
            if (minQueryPlan == null || query.Options.ContainsKey((RdfUri)"http://www.garratia.com/rdfserver#Recompile") && query.Options[(RdfUri)"http://www.garratia.com/rdfserver#Recompile"] == (RdfLiteral)true)
            {
                for (int n = 0; n < m_Query.DataSources.Count; n++)
                {
                    DataSource ds = null;
                    
                    // Each data-source functor's name is treated as a URI and looked up in the
                    // model. A name the model does not have counts as a 1000-row source below.
                    if (model.DataSources.ContainsKey((RdfUri)m_Query.DataSources[n].Functor.Name))
                    {
                        var tDatasourceuri = (RdfUri)m_Query.DataSources[n].Functor.Name;

                        ds = model.DataSources[tDatasourceuri];
                    }

                    if (ds != null)
                    {
                        m_RowCount += ds.Count;
                        m_Sources.Add(ds);
                    }
                    else
                    {
                        m_RowCount += 1000;
                    }
                }

                // For example, two sources of 800 and 1200 rows give m_RowCount 2000 and a base of
                // 200; one unresolved source alone gives 1000 and a base of 100.
                _defaultCardinalityBase = m_RowCount / 10;

                // Clumping can only be switched off here, never on. When no per-query options
                // caused a clone, m_options is still the object passed to the constructor, and
                // this assignment writes to it.
                if (m_options.AllowEntityClumping)
                    m_options.AllowEntityClumping = CanClump();

                // Must exist before Compile(), because GetTable adds each table to it and the Add
                // methods read its Resolver.
                m_CompiledQuery = new CompiledClientQuery(model, m_Query);

                m_CompiledQuery.CanApplyUnsafeLimit = m_options.CanApplyUnsafeLimit;

                Compile();

                // Execution order is optimized only after every table and operation exists. The
                // plan is saved afterwards so the cached form reflects the optimized query.
                m_CompiledQuery.OptimizeExecutionOrder(m_options.RequiresDependencyGraph);

                DeparameterizeAndCachePlan(model);

                m_CompiledQuery.IsFromCache = false;

                model.LastQueryProfile.CachedQueryPlanUsed = false;
            }
            else
            {
                m_CompiledQuery = new CompiledClientQuery(model, m_Query);

                m_CompiledQuery.CanApplyUnsafeLimit = m_options.CanApplyUnsafeLimit;

                // Replay rebuilds the tables from the cached operations instead of running the
                // base compilation, and leaves m_RowCount and m_Sources untouched.
                ReplayPlan(minQueryPlan);

                m_CompiledQuery.IsFromCache = true;

                model.LastQueryProfile.CachedQueryPlanUsed = true;
            }

            // When a resolver is present and the caller has not asked for handles, an extra table
            // turns result handles back into values.
            if (m_CompiledQuery.Resolver != null && !m_options.ReturnHandles)
                m_CompiledQuery.AddResolvedResultTable();

            foreach (SubQuery sq in m_Query.SubQueries)
            {
                // A subquery URI already compiled in this context is reused. Otherwise it is
                // compiled once and stored, so later references to the same URI share one
                // CompiledQuery.
                if (ctx.SubQueries.ContainsKey(sq.Uri))
                {
                    m_CompiledQuery.SubQueries.Add(new CompiledSubQuery() { Uri = sq.Uri, SubQuery = ctx.SubQueries[sq.Uri] });
                }
                else
                {
                    ClientCompiler cc = GetCompiler(model, sq.Query, m_options, ctx);

                    m_CompiledQuery.SubQueries.Add(new CompiledSubQuery() { Uri = sq.Uri, SubQuery = cc.CompiledQuery });
                    ctx.SubQueries[sq.Uri] = cc.CompiledQuery;
                }
            }

            m_CompiledQuery.QueryTimeout = model.QueryTimeout;

            // Elapsed time in ticks since the timer was created at the start of this method,
            // covering cache lookup, compilation or replay, and subqueries.
            model.LastQueryProfile.CompiledQueryCompileTime = sw.Value.Ticks;
        }

        /// <summary>
        /// Factory for subquery compilers that subclasses can override. It passes this compiler's
        /// m_options and ignores the options argument.
        /// </summary>
        protected virtual ClientCompiler GetCompiler(ClientModel model, AbstractQuery query, AbstractQueryCompilerOptions options, CompilerContext ctx)
        {
            return new ClientCompiler(model, query, m_options, ctx);
        }

        /// <summary>
        /// Supplementary optimization is refused whenever the parser is set to include debug
        /// information.
        /// </summary>
        protected override bool CanOptimizeSuppl(Functor f)
        {
            if (((ClientModel)m_Model).ParserOptions.IncludeDebugInfo)
                return false;
            return true;
        }

        /// <summary>
        /// Operations are unbound against the query parameters before saving, so the cached plan
        /// does not carry this call's parameter values. The cache entry for the key is replaced,
        /// which also covers a forced Recompile.
        /// </summary>
        private void DeparameterizeAndCachePlan(ClientModel model)
        { 
            if (m_Query.Parameters != null)
            {
                for (int n = 0; n < QueryPlan.Operations.Count; n++)
                {
                    QueryPlan.Operations[n].Unbind(m_Query.Parameters);
                }
            }

            m_CompiledQuery.SaveToPlan(QueryPlan);

            model.QueryPlanCache[m_Query.GetCacheKey()] = QueryPlan;
        }

        /// <summary>
        /// Parameters are bound before the loop, so the functors cloned below are taken after
        /// binding.
        /// </summary>
        private void ReplayPlan(CompiledClientQueryPlan plan)
        {

            if (m_Query.Parameters != null)
            {
                for (int n = 0; n < plan.Operations.Count; n++)
                {
                    plan.Operations[n].Bind(m_Query.Parameters);
                }
            }

            
            //we take then plan and copy all the operations created from the cached query.
            //plan and say that these representthe temporary tables we created to produce the
            //main result we will (eventually) return to the user. With these result tables in
            //place we are ready to continue excuting the query.
            for (int n = 0; n < plan.Operations.Count; n++)
            {
                // Operations are replayed in their recorded order through the same Add methods
                // used by a full compile, so this compiler's own QueryPlan fills again. Cloning
                // keeps the new tables from holding the cached plan's functor objects.
                CompiledClientQueryPlan.PlanOp op = plan.Operations[n];
                if (op is CompiledClientQueryPlan.PlanOpCopy)
                {
                    AddCopyTable(((CompiledClientQueryPlan.PlanOpCopy)op).Source.Clone(),
                        ((CompiledClientQueryPlan.PlanOpCopy)op).Destination.Clone(),
                        ((CompiledClientQueryPlan.PlanOpCopy)op).ValueConstraints);
                }
                else if (op is CompiledClientQueryPlan.PlanOpJoin)
                {
                    AddJoinTable(((CompiledClientQueryPlan.PlanOpJoin)op).SourceLeft.Clone(),
                        ((CompiledClientQueryPlan.PlanOpJoin)op).SourceRight.Clone(),
                        ((CompiledClientQueryPlan.PlanOpJoin)op).Destination.Clone(), 
                        ((CompiledClientQueryPlan.PlanOpJoin)op).ValueConstraints);
                }
                else if (op is CompiledClientQueryPlan.PlanOpFact)
                {
                    AddFact(((CompiledClientQueryPlan.PlanOpFact)op).Fact.Clone());
                }
                else
                {
                    // Any operation type other than copy, join or fact aborts the replay.
                    throw new Exception("Unknown query plan operation type");
                }
            }

            // Loaded after the loop, so the plan's saved state is applied to tables that already
            // exist.
            m_CompiledQuery.LoadFromPlan(plan);

        }

        //Determine if in this case it makes sense to clump a series of statements
        //into a single decsendent class query. The way this currently works is that
        //we make sure the data source supports remote query (ds_subquery) and a few
        //optimzations are not turned on (has the ability for the caller to turn on slash off)
        //then clumping is disabled.
        protected bool CanClump()
        {
            // All of these must hold: the model is a ClientModel; there is a single data source
            // unless federation clumping is allowed; every data source resolves and supports
            // remote query; and no rule in the query has a head named "statement".
            if (m_Model == null || !(m_Model is ClientModel))
                return false;
            
            if (m_Query.DataSources.Count > 1 && !m_options.AllowEntityClumpingWithFederation)
                return false;

            ClientModel model = (ClientModel)m_Model;
            for (int n = 0; n < m_Query.DataSources.Count; n++)
            {
                DataSource ds = null;

                if (model.DataSources.ContainsKey((RdfUri)m_Query.DataSources[n].Functor.Name))
                {
                    var tDatasourceuri = (RdfUri)m_Query.DataSources[n].Functor.Name;

                    ds = model.DataSources[tDatasourceuri];
                }
                if (ds == null || !ds.SupportsRemoteQuery)
                    return false;
            }

            for (int n = 0; n < m_Query.Rules.Count; n++)
            {
                // A rule that defines statement itself would change what a statement functor
                // means, so its presence disables clumping.
                if (m_Query.Rules[n].Head.Name == "statement")
                    return false;
            }

            return true;
        }

        //Entity clumping is the process by which statement(x, p, o) and statement(x, 
        //p, o) can be restructured as a single resultset. These two statements can readily
        //become sql like queries and clumping is efficient because we can fire a single
        //query and off to the races instead of one query per functor.
        protected override Rule PreCreateTables(Rule r, List<string> Adornments, List<List<Rule>> CalledRules)
        {
            // With clumping off, the base class prepares the rule unchanged.
            if (!m_options.AllowEntityClumping)
                return base.PreCreateTables(r, Adornments, CalledRules);

            List<List<Functor>> clumps = new List<List<Functor>>();

            List<Functor> c;
            RdfValue s = null;
            //we need to know how many props we are using.Ityupically
            //this would be 3 but if we are loading a model we could be using 4
            //we need to pick up this hint from the data source functor.
            int adornmentArity = 3;
            // The loop leaves the arity of the last data-source functor. With no data sources it
            // stays 3.
            for (int n = 0; n < m_Query.DataSources.Count; n++)
            { 
                adornmentArity = m_Query.DataSources[n].Functor.Arity;
            }

            // The first clump starts empty, so it stays empty when the body begins with a
            // non-statement functor. ShouldClump then rejects it and it consumes no adornment.
            clumps.Add(c = new List<Functor>());
            for (int n = 0; n < r.Body.Count; n++)
            {
                if (r.Body[n].Name == "statement")
                {
                    // A statement opens a new clump when its subject differs from the previous
                    // statement's, or when a non-statement came just before it. For example,
                    // statement(?x,p1,?a), statement(?x,p2,?b), statement(?y,p3,?c) give the
                    // clumps [first, second] and [third].
                    if ((s != null && s != GetSubject(r.Body[n])) ||
                        (s == null && c.Count > 0))
                    {
                        clumps.Add(c = new List<Functor>());
                    }
                    else if (r.Body[n].Arity != adornmentArity)
                    {
                        clumps.Add(c = new List<Functor>());
                    }

                    c.Add(r.Body[n]);

                    s = GetSubject(r.Body[n]);
                }
                else if (IsBuiltin(r.Body[n]))
                {
                    // Builtins and every other functor each sit alone in a clump, and s is reset
                    // so that the next statement starts a fresh clump.
                    clumps.Add(c = new List<Functor>());
                    c.Add(r.Body[n]);
                    s = null;
                }
                else
                {
                    clumps.Add(c = new List<Functor>());
                    c.Add(r.Body[n]);
                    s = null;
                }
            }

           //from the clumped groups create a new rule whose body is same as head plus
           //an be a function for each clump of statements.
            Rule newRule = new Rule(r.Head);
            // Variables bound when the clump being processed starts. It begins with the head
            // variables adorned 'b' in Adornments[0] and grows as each clump is handled.
            Set<RdfValue> BoundVars = new Set<RdfValue>();
            List<RdfValue> BoundVarsSeq = new List<RdfValue>();
            for (int n = 0; n < r.Head.Arity; n++)
            {
                // Adornments[0] belongs to the head and Adornments[k+1] to body functor k, which
                // is why the body edits below are offset by one.
                if (r.Head[n] is RdfVar && Adornments[0][n] == 'b')
                {
                    BoundVars.Add(r.Head[n]);
                }
            }

			/*      Adornments = [A0,A1,A2.. An] where Ax is a string
			 * 
			 * CalledRules = [C0,C1,C2,.., Cn] where Cx is List<Rule>
			 */

            //If you step back a look at what we are doing here at a high level we are about to replace
            //some number of Adornments and some number of CalledRules with an equal number of the same
            //type. We need to do this because we are not about to replace a series of child functors 
            //in the body of the rule with a single functor (a ds_subquery functor) to do this we need
            //to calculate an adornment in stirng format for the new functor and take the place of old
            //the old adornments for the statements that were clumped into the newly created ds_subquery
            //functor. 
            int ai = 0;
            // ai tracks the body position of the clump being processed in the rewritten body, so
            // it indexes CalledRules directly and Adornments at ai + 1.
            for (int n = 0; n < clumps.Count; n++)
            {
                // BV collects the variables needed after this clump: every head variable plus
                // every variable of every later clump. With clumps [A,B] and [C], the first BV
                // holds the head variables and C's variables.
                Set<RdfValue> BV = new Set<RdfValue>();
                for (int i = 0; i < r.Head.Arity; i++)
                {
                    if (r.Head[i] is RdfVar)
                    {
                        BV.Add(r.Head[i]);
                    }
                }

                //this could be written as a technique to replace an big NxN algorith to calculate 
                //a one side hand relationship by a serius of NxN algorithms which the last iterations 
                //are growing increasingly shorter. AKA compute the columns with respect to the rows
                //and don't recompute the values that allready exist in the rchs of the array.
                for (int j = n + 1; j < clumps.Count; j++)
                {
                    for (int k = 0; k < clumps[j].Count; k++)
                    {                      
                        AddBoundVars(clumps[j][k], BV);
                    }
                }

                c = clumps[n];

                // Only clumps with two or more statements become a ds_subquery. Other clumps are
                // copied through unchanged.
                if (ShouldClump(c))
                {
                    Functor clump = GetClumpFunctor(c, BoundVars, BV);

                    newRule.AddFunctor(clump);

                    // The c.Count adornments and called-rule lists of the folded functors are
                    // replaced by one entry each, so both lists stay aligned with the new body.
                    // With ai = 1 and a clump of 3, Adornments[2..4] and CalledRules[1..3]
                    // collapse to single entries at positions 2 and 1.
                    for (int k = 0; k < c.Count; k++)
                    {
                        Adornments.RemoveAt(ai + 1);
                        CalledRules.RemoveAt(ai);
                    }
                    // A ds_subquery calls no rules, so its called-rule list is empty.
                    CalledRules.Insert(ai, new List<Rule>());

                    // The adornment gets 'b' for each constant and already-bound variable and 'f'
                    // otherwise. The leading SPARQL literal is always 'b'. For ds_subquery("…",
                    // ?x, ?y) with ?x bound, the adornment is "bbf".
                    string adornment = "";
                    for (int k = 0; k < clump.Arity; k++)
                    {
                        if (!(clump[k] is RdfVar) || BoundVars.Contains(clump[k]))
                        {
                            adornment += 'b';
                        }
                        else
                        {
                            adornment += 'f';
                        }
                    }
                    Adornments.Insert(ai + 1, adornment);
                    // After the clump runs, all its output variables count as bound for later
                    // clumps.
                    AddBoundVars(clump, BoundVars);

                    ai++;
                }
                else
                {
                    // Unclumped functors keep their existing adornments and called rules, so ai
                    // only advances past them.
                    for (int k = 0; k < c.Count; k++)
                    {
                        newRule.AddFunctor(c[k]);
                        AddBoundVars(c[k], BoundVars);
                    }

                    ai += c.Count;
                }
            }
            return newRule;
        }

        /// <summary>
        /// Adds each variable argument of f to the set. Constants and null arguments are ignored.
        /// </summary>
        private void AddBoundVars(Functor f, Set<RdfValue> BoundVars)
        {
            for (int n = 0; n < f.Arity; n++)
            {
                if (f[n] is RdfVar)
                {
                    BoundVars.Add(f[n]);
                }
            }
        }

        /// <summary>
        /// Builds ds_subquery(sparql, v1..vn). The outputs are the clump's variables that are
        /// already bound or needed later, so the arity is that count plus one, in the set's
        /// enumeration order. ClumpHelper turns the clump into SPARQL text using those bound and
        /// needed variables.
        /// </summary>
        private Functor GetClumpFunctor(List<Functor> clump, Set<RdfValue> BoundVars, Set<RdfValue> NeededVars)
        {
            //include all in clump bound vars and any vars needed upstream
            ClumpHelper ch = new ClumpHelper(clump);

            Set<RdfValue> internalVars = ch.GetVars();

            Set<RdfValue> boundVarsInClump = new Set<RdfValue>();
            Set<RdfValue> neededVarsInClump = new Set<RdfValue>();

            foreach (RdfValue v in internalVars)
            {
                if (BoundVars.Contains(v))
                    boundVarsInClump.Add(v);

                if (NeededVars.Contains(v))
                    neededVarsInClump.Add(v);
            }

            neededVarsInClump.AddMany(boundVarsInClump);

            string sparql = ch.ToSparqlQuery(boundVarsInClump, neededVarsInClump);

            Functor clumpFunctor = new Functor("ds_subquery", neededVarsInClump.Count + 1);
            int i = 0;
            clumpFunctor[i++] = new RdfLiteral(sparql);

            foreach (RdfValue v in neededVarsInClump)
            {
                clumpFunctor[i++] = v;
            }
            return clumpFunctor;
        }

        /// <summary>
        /// Counts only statement functors, so a clump qualifies only when it holds at least two
        /// statements.
        /// </summary>
        private bool ShouldClump(List<Functor> clump)
        {
            int count = 0;
            for (int n = 0; n < clump.Count; n++)
            {
                if (clump[n].Name == "statement")
                    count++;
            }
            return count > 1;
        }

        /// <summary>
        /// A 3-ary statement has its subject first. Any other arity, such as the 4-ary form with
        /// the context first, takes the second argument.
        /// </summary>
        private RdfValue GetSubject(Functor f)
        {
            if (f.Arity != 3)
                return f[1];

            return f[0];
        }

        /// <summary>
        /// The regex splits a name into a base and an optional trailing "&lt;…&gt;". When the base
        /// is a model function, the name becomes base&lt;N&gt;, with N the functor's hash code,
        /// giving each occurrence its own table name. Other names are returned unchanged.
        /// </summary>
        protected override string MapFunctorName(Functor f)
        {
            Match m = Regex.Match(f.Name, "([^<]*)(<[^>]*>)?$", _RegexOptionsCompiled);

            if (m_Model.GetFunction(m.Groups[1].Value) != null)
                return string.Format("{0}<{1}>", m.Groups[1].Value, f.GetHashCode());

            return f.Name;
        }

        /// <summary>
        /// Looks the function up by base name. A function that is not a ClientFunction makes the
        /// cast throw, while a missing one yields null.
        /// </summary>
        private ClientFunction GetClientFunction(Functor f)
        {
            Match m = Regex.Match(f.Name, "([^<]*)(<[^>]*>)?$");
            return (ClientFunction)m_Model.GetFunction(m.Groups[1].Value);
        }

        public override bool IsBuiltin(Functor f)
        {
            return (GetClientFunction(f) != null);
        }

        /// <summary>
        /// Uses the current base, which is zero while GetDatasourceCardinality is estimating rules.
        /// </summary>
        protected override double GetDefaultCardinality(Functor f, string bindings)
        {
            return GetDefaultCardinality(_defaultCardinalityBase, f, bindings);
        }

        public CompiledClientQuery CompiledQuery
        {
            get { return m_CompiledQuery; }
        }

        /// <summary>
        /// Adds one row of handles to the fact's table, or the raw values when there is no
        /// resolver. The plan records the original functor so replay can recompute the handles.
        /// </summary>
        protected override void AddFact(Functor dst)
        {
            IntermediateTable t = GetTable(dst);
            TableRow row = new TableRow(dst.Arity);

            for (int i = 0; i < dst.Arity; i++)
            {
                row[i] = GetHandle(dst[i]);
            }

            t.AddRow(row, null, null, null);

            QueryPlan.Operations.Add(new CompiledClientQueryPlan.PlanOpFact() { Fact = dst });

        }

        private RdfValue GetHandle(RdfValue v)
        {
            if (m_CompiledQuery.Resolver == null)
            {
                return v;
            }
            return m_CompiledQuery.Resolver.GetHandle(v);
        }

        /// <summary>
        /// Replaces constants with resolver handles and keeps variables and nulls. Without a
        /// resolver the same instance is returned rather than a copy.
        /// </summary>
        private Functor GetHandle(Functor f)
        {
            if (m_CompiledQuery.Resolver == null)
            {
                return f;
            }
            Functor ret = new Functor(f.Name, f.Arity);
            for (int n = 0; n < ret.Arity; n++)
            {
                if (f[n] != null && !(f[n] is RdfVar))
                    ret[n] = GetHandle(f[n]);
                else
                    ret[n] = f[n];
            }
            ret.Metadata = f.Metadata;
            return ret;
        }
     
        /// <summary>
        /// Tables are keyed on the plain functors, while the copy operation gets their handle
        /// forms. The plan entry and the follow-up steps happen only when the destination table
        /// accepts the operation.
        /// </summary>
        protected override void AddCopyTable(Functor src, Functor dst, ValueConstraintLists vcs)
        {
            IntermediateTable tSrc = GetTable(src, vcs);
            IntermediateTable tDst = GetTable(dst, vcs);

            if (tDst.AddOp(new TableOpCopy(tSrc, tDst, GetHandle(src), GetHandle(dst), vcs)))
            {
                QueryPlan.Operations.Add(new CompiledClientQueryPlan.PlanOpCopy() { Source = src, Destination = dst, ValueConstraints = vcs });
                // For a statement source, a copy into its own table records a copy pattern. A copy
                // into "_func<…>…", where func is a model function, also adds a self-copy of the
                // source. That recursive call ends because source and destination then share a
                // table. For example, "_concat<7>_bf" gives "concat".
                if (src.Name.StartsWith("statement_"))
                {
                    if (tSrc == tDst)
                    {
                        tSrc.AddCopyPattern(src, vcs);
                    }
                    else
                    {
                        if (dst.Name.StartsWith("_"))
                        {
                            string s = dst.Name.Substring(1);
                            int n = s.IndexOf("<");
                            if (n != -1)
                            {
                                s = s.Substring(0, n);
                                if (m_Model.Functions.ContainsKey(s))
                                {
                                    AddCopyTable(src, src, vcs);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records a join only when the destination accepts it. When both inputs are statement
        /// tables, the left input also gets a self-copy, which records its copy pattern.
        /// </summary>
        protected override void AddJoinTable(Functor src1, Functor src2, Functor dst, ValueConstraintLists vcs)
        {
            IntermediateTable tSrc1 = GetTable(src1, vcs);
            IntermediateTable tSrc2 = GetTable(src2, vcs);
            IntermediateTable tDst = GetTable(dst, vcs);

            if (tDst.AddOp(new TableOpJoin(tSrc1, tSrc2, tDst, GetHandle(src1), GetHandle(src2), GetHandle(dst), vcs)))
            {
                 QueryPlan.Operations.Add(new CompiledClientQueryPlan.PlanOpJoin() { SourceLeft = src1, SourceRight = src2, Destination = dst, ValueConstraints = vcs });
               if (src1.Name.StartsWith("statement_") && src2.Name.StartsWith("statement_"))
                {
                    AddCopyTable(src1, src1, vcs);
                }
            }
        }

        private IntermediateTable GetTable(Functor f)
        {
            return GetTable(f, null);
        }

        /// <summary>
        /// Creates the table for a new signature. Constant arguments become fresh variables _v0,
        /// _v1, …, so f(?x, "a", "b") yields f(?x, ?_v0, ?_v1), and tables are shared across
        /// constants.
        /// </summary>
        private IntermediateTable GetTable(Functor f, ValueConstraintLists vcs)
        {
            if ( !m_mapTables.ContainsKey(f.Signature) )
            {
                Functor signature = new Functor(f.Name, f.Arity);
                signature.Metadata = f.Metadata;
                signature.SourceOffset = f.SourceOffset;
                int varId = 0;
                for (int i = 0; i < f.Arity; i++)
                {
                    signature[i] = f[i] is RdfVar ? (RdfVar)f[i] : new RdfVar("_v" + varId++);
                }
                IntermediateTable t = new IntermediateTable(signature, m_TrackDependencies, m_CompiledQuery );
                m_mapTables[signature.Signature] = t;
                m_CompiledQuery.AddTable(t);

                // The name is read as func<id>_adornment or func_adornment. "concat<42>_bbf" gives
                // n = 6 and k = 10, so func is "concat" and the adornment is "bbf".
                // "statement_bbf" gives func "statement" and adornment "bbf".
                int n = signature.Name.IndexOf('<');
                int k = signature.Name.LastIndexOf('_');
                string adornment, func;
                if (n != -1)
                {
                    func = signature.Name.Substring(0, n);
                    string s = signature.Name.Substring(n + 1, k - n - 2);
                    adornment = signature.Name.Substring(k + 1);
                }
                else
                {
                    func = signature.Name.Substring(0, k);
                    adornment = signature.Name.Substring(k + 1);
                }

                ClientFunction rf;
                // For a builtin, the bound arguments feed an input table named "_" plus the
                // signature name, and the function's results fill t. With adornment "bbf" and
                // signature(?a,?b,?c), the input functor is "_concat<42>_bbf"(?a,?b).
                if ((rf = (ClientFunction)m_Model.GetFunction(func)) != null)
                {
                    List<RdfValue> realadornment = new List<RdfValue>();
                    for (int i = 0; i < signature.Arity; i++)
                    {
                        if (adornment[i] == 'b')
                        {
                            realadornment.Add(signature[i]);
                        }
                    }
                    Functor valuesFunctor = new Functor("_" + signature.Name,  realadornment.Count);
                    valuesFunctor.SourceOffset = signature.SourceOffset;
                    valuesFunctor.Metadata = signature.Metadata;
                    for (int i = 0; i < realadornment.Count; i++)
                    {
                        valuesFunctor[i] = realadornment[i];
                    }

                    // With a resolver, inputs go from handles to values, the function runs, and
                    // results go back to handles: input table, "_values" table, a result table
                    // named by a new blank node (unique per call), then t. With no bound inputs,
                    // the handle-to-value step is skipped.
                    if (m_CompiledQuery.Resolver != null && func != "ds_subquery")
                    {
                        Functor valuesHandlesFunctor = new Functor(valuesFunctor.Name + "_values", valuesFunctor.Arity);
                        int i2;
                        for (i2 = 0; i2 < valuesFunctor.Arity; i2++)
                        {
                            valuesHandlesFunctor[i2] = valuesFunctor[i2];
                        }
                        Functor valuesResultFunctor = new Functor(RdfUri.NewBlankNode().Value, f.Arity);
                        valuesResultFunctor.Metadata = f.Metadata;
                        valuesResultFunctor.SourceOffset = f.SourceOffset;
                        for (i2 = 0; i2 < f.Arity; i2++)
                        {
                            valuesResultFunctor[i2] = f[i2];
                        }

                        if (valuesFunctor.Arity > 0)
                        {
                            IntermediateTable tValues = GetTable(valuesFunctor);
                            IntermediateTable tValuesHandles = GetTable(valuesHandlesFunctor);
                            IntermediateTable tValuesResult = GetTable(valuesResultFunctor);      
                            tValuesHandles.AddOp(new TableOpFromHandle(tValues, tValuesHandles, valuesHandlesFunctor));
                            tValuesResult.AddOp(new TableOpFunction(tValuesHandles, tValuesResult, valuesHandlesFunctor, rf, vcs));
                            t.AddOp(new TableOpToHandle(tValuesResult, t, f));
                        }
                        else
                        {
                            IntermediateTable tValues = GetTable(valuesFunctor);                   
                            IntermediateTable tValuesResult = GetTable(valuesResultFunctor);  
                            tValuesResult.AddOp(new TableOpFunction(tValues, tValuesResult, valuesFunctor, rf, vcs ));
                            t.AddOp(new TableOpToHandle(tValuesResult, t, f));
                        }
                    }
                    else
                    {
                        // Without a resolver, or for ds_subquery, the function reads the input
                        // table and writes into t directly.
                        IntermediateTable tValues = GetTable(valuesFunctor);
                        t.AddOp(new TableOpFunction(tValues, t, valuesFunctor, rf, vcs));
                    }
                }

              
            }
            return m_mapTables[f.Signature];
        }

        /// <summary>
        /// Estimates the rows of a statement functor. A result of 1 is cached when every position
        /// is bound. Otherwise the estimate starts at 1, adds the default when no sources resolved,
        /// adds each source's estimate, and adds the rule estimate. Results are memoized under the
        /// same key shape as GetCardinality.
        /// </summary>
        protected double GetDatasourceCardinality(Functor f, string bindings, ValueConstraintLists vcl, out int badcount, out string safety)
        {
            double estimate = 1;
            badcount = 0;
            safety = new string('s', f.Arity);
            
            var itemkey = string.Format("{0}_{1}_{2}",GetCacheSig(f), bindings,(vcl == null || vcl.Count == 0)? "" : vcl.ToString());

            if (bindings.IndexOf('f') == -1)
                //unbound vars must be literals, therefore output == input, we can return, no need
                //to look at the rules for the datasoure, there won't be any
            {
                m_FunctorCardinality[itemkey] = new FunctorCardinality() { Value = 1, Bindings = bindings,Functor = f, BadCount = badcount, ValueConstraintLists = vcl, Safety= safety };
                return 1;
            }

            if (m_FunctorCardinality.ContainsKey(itemkey))
            {
                badcount = m_FunctorCardinality[itemkey].BadCount;
                safety = m_FunctorCardinality[itemkey].Safety;
                return m_FunctorCardinality[itemkey].Value;
            }

            if (m_Sources.Count == 0)
            {
                estimate += GetDefaultCardinality(f, bindings);
            }

            // A 3-character binding gets a leading 'b' for the context column, so "bfb" becomes
            // "bbfb" and selects C, S and O.
            if (bindings.Length == 3)
                bindings = "b" + bindings;

			ColumnSelector cs = (ColumnSelector)0;
            if (bindings[0] == 'b')
                cs |= ColumnSelector.C;
            if (bindings[1] == 'b')
                cs |= ColumnSelector.S;
            if (bindings[2] == 'b')
                cs |= ColumnSelector.P;
            if (bindings[3] == 'b')
                cs |= ColumnSelector.O;

            Statement st = new Statement();
            if (f.Arity == 4)
            {
                st.Context = null;
            }
            for (int i = 0; i < f.Arity; i++)
            {
                if (!(f[i] is RdfVar))
                {
                    // The constants of a 3-ary functor shift by one slot because Statement slot 0
                    // is the context.
                    st[i + (f.Arity == 3 ? 1 : 0)] = f[i];
                }
            }

            int count = 0;
            foreach (DataSource ds in m_Sources)
            {
                // Each call overwrites badcount, so count carries the sum across all sources.
                estimate += ds.GetCardinality(st, cs, vcl, out badcount);
                count += badcount;
            }

            // The default base is zero during the rule estimate, so any default reached through
            // GetDefaultCardinality there contributes nothing. It is restored afterwards.
            double mem = _defaultCardinalityBase;
            _defaultCardinalityBase = 0;
            estimate += GetRuleCardinality(f, f.Arity == 3 ? bindings.Substring(1) : bindings, out badcount, out safety);

            _defaultCardinalityBase = mem;

            // The cached bindings drop the added context letter for 3-ary functors, and BadCount
            // combines the rule and source counts.
            m_FunctorCardinality[itemkey] = new FunctorCardinality()
            {
                Value = estimate,
                Functor = f,
                Bindings = f.Arity == 3 ? bindings.Substring(1) : bindings,
                ValueConstraintLists = vcl,
                Safety = safety,
                BadCount = badcount + count
            };

            return estimate;
        }

        /// <summary>
        /// Builds a four-letter key with 'f' for each empty Statement slot and 'b' for each filled
        /// one, followed by the data source's hash code.
        /// </summary>
        private string GetStatementCacheKey(Statement st, DataSource ds)
        {
            string bindingSignature = "";
            for (int n = 0; n < 4; n++)
            {
                bindingSignature += st[n] == null ? "f" : "b";
            }
            return bindingSignature + ds.GetHashCode().ToString();
        }

        /// <summary>
        /// Builds the name plus one "_" per argument, with each constant's text appended and empty
        /// slots for variables and nulls. statement(?x, p, ?o) gives "statement__" + p + "_".
        /// </summary>
        private string GetCacheSig(Functor f)
        {
            string cacheVarSig = f.Name;
            for (int n = 0; n < f.Arity; n++)
            {
                cacheVarSig += "_";
                if (f[n] != null && !(f[n] is RdfVar))
                {
                    cacheVarSig += f[n].ToString();
                }
            }
            return cacheVarSig;
        }
         
        /// <summary>
        /// Dispatch: arity 0 gives 0, statement functors go to GetDatasourceCardinality with
        /// normalized constraints, builtins use their own estimates, and anything else uses rule
        /// estimates with defaults and hints. Memoized results are returned first.
        /// </summary>
        protected override double GetCardinality(Functor f, string bindings, ValueConstraintLists constraints, out int badCount, out string safety)
        {
            badCount = 0;
            safety = new string('s', bindings.Length);
            if (f.Arity == 0)
            {
                return 0;
            }

            ValueConstraintLists normalizedConstraints = constraints;
            if (normalizedConstraints != null)
                normalizedConstraints = ValueConstraintHelper.GetNormalizedConstraintLists(normalizedConstraints, f);

            var itemkey = string.Format("{0}_{1}_{2}", GetCacheSig(f), bindings, (constraints == null || constraints.Count == 0)?"":constraints.ToString());

            if (m_FunctorCardinality.ContainsKey(itemkey))
            {
                badCount = m_FunctorCardinality[itemkey].BadCount;
                safety = m_FunctorCardinality[itemkey].Safety;
                return m_FunctorCardinality[itemkey].Value;
            }

            if (f.Name == "statement")
            {
                return GetDatasourceCardinality(f, bindings, normalizedConstraints, out badCount, out safety);
            }
            
            double estimate = 0;
            Function rf = m_Model.GetFunction(f.Name);
            if (rf != null)
            {
                // The binding pattern must match the whole bindings string. A partial or missing
                // match sets a bad count of 100.
                if (Regex.Match(bindings, rf.BindingPattern).Value != bindings)
                {
                    badCount = 100;
                }

                // Precedence: the function's own callback, then a zero CostFactor giving 100 for
                // aggregates and 1 otherwise, then CostFactor × m_RowCount (0.5 × 2000 = 1000).
                if (rf.GetFunctionCardinality != null)
                {
                    estimate = rf.GetFunctionCardinality(f, bindings, constraints, m_Query);
                }
                else if (rf.CostFactor == 0)
                {
                    estimate = (rf.IsAggregate) ? 100: 1;
                }
                else
                {
                    estimate = rf.CostFactor * m_RowCount;
                }

                // Builtin estimates are stored under f.ToString() + "_" + bindings.
                m_FunctorCardinality[f.ToString() + "_" + bindings] = new FunctorCardinality() { Value = estimate, Bindings = bindings, Functor = f, ValueConstraintLists = constraints, BadCount = badCount, Safety = safety };
                return estimate;

            }
            else //must be a rule or datasource or a value object
            {
                estimate = GetRuleCardinality(f, bindings, out badCount, out safety);

                if (estimate == 0)
                {
                    // A zero rule estimate falls back to the default base, and a matching hint
                    // then overrides either value. With the hint "myrule/2_bf=25", myrule/2 with
                    // bindings "bf" always estimates 25.
                    estimate = GetDefaultCardinality(f, bindings);
                }

                var itemkeycache = string.Format("{0}_{1}_{2}", GetCacheSig(f), bindings, (constraints == null || constraints.Count == 0) ? "" : constraints.ToString());

                var hintkey = string.Format("{0}/{1}_{2}", f.Name, f.Arity, bindings);

                if (_defaultCardinalityHints.ContainsKey(hintkey))
                {
                    estimate = _defaultCardinalityHints[hintkey];
                }

                m_FunctorCardinality[itemkeycache] = new FunctorCardinality() { Value = estimate, Bindings = bindings, Functor = f, ValueConstraintLists = constraints, BadCount = badCount, Safety = safety };

                return estimate;
            }
        }

        /// <summary>
        /// Shared compiled-regex option, used only by MapFunctorName.
        /// </summary>
        private static RegexOptions _RegexOptionsCompiled = RegexOptions.Compiled;
    }



    /// <summary>
    /// Memoized estimate for one functor, binding string and constraint set, stored in
    /// m_FunctorCardinality by the cardinality methods.
    /// </summary>
    public class FunctorCardinality
    {
        public double Value { get; set; }
        public Functor Functor { get; set; }
        public ValueConstraintLists ValueConstraintLists { get; set; }
        public string Bindings { get; set; }
        public int BadCount { get; set; }
        public string Safety { get; set; }
    }

    /// <summary>
    /// Estimate, bad count and safety string for a rule.
    /// </summary>
    public class RuleCardinality
    {
        public double Value { get; set; }
        public int BadCount { get; set; }
        public string Safety { get; set; }
    }


    /// <summary>
    /// Per-rule totals plus per-step lists of estimates, running products, structural scores and
    /// safety strings.
    /// </summary>
    public class RuleCompilationInfo
    {
        public double TotalEstimatedRows { get; set; }
        public int TotalStructuralScore { get; set; }
        public List<double> IntermediateProductRunningTotal { get; set; }
        public List<double> CardinalityEstimate { get; set; }
        public List<int> StructuralScore { get; set; }
        public List<string> Safety { get; set; }
    }
}
