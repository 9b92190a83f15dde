/*
 * Holds a compiled query as a list of rules, one of which may be marked as the result rule, plus
 * limit, offset, ordering, grouping, options, data sources and nested subqueries. It also keeps an
 * index from each head signature to the rules that define it. Rules must be added through AddRule
 * or AddResultRule so that this index stays in step with the list. BindParameters puts parameter
 * values into the rules, the subqueries and the options. Optimize splices single-use rule
 * definitions into the bodies that call them, starting from the result rule, so it does nothing
 * until a result rule exists.
 */
using System;
using System.Collections.Generic;
using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
    public class AbstractQuery
    {

        public AbstractQuery()
        {
            CompilationInfo = new CompilationInfo();
        }

        public AbstractQuery(string source)
        {
            CompilationInfo = new CompilationInfo();
            Source = source;
        }

        public Dictionary<RdfUri, RdfValue> Options
        {
            get
            {
                return _options;
            }
        }


        /// <summary>
        /// Rules in insertion order. Positions stay stable because inlining replaces a spent rule
        /// with a placeholder instead of removing it, so the indices held in m_MapRules stay valid.
        /// </summary>
        List<Rule> m_Rules = new List<Rule>();
        /// <summary>
        /// Stays -1 while no result rule has been added; AddResultRule refuses a second one.
        /// </summary>
        int m_ResultRuleIndex = -1;

        /// <summary>
        /// Maps each head signature to the indices of the rules with that head. Only AddRule fills
        /// it.
        /// </summary>
        MultiDictionary<string, int> m_MapRules = new MultiDictionary<string, int>(false);
        List<DataSourceDescription> m_DataSources = new List<DataSourceDescription>();


        int m_Limit = -1;
        string m_UpdateTarget;
        UpdateType m_UpdateAction;
        int m_Offset;
        List<ColumnOrderDescription> m_OrderVars = new List<ColumnOrderDescription>();
        List<SubQuery> m_subQueries = new List<SubQuery>();
        private List<RdfValue> _groupVars = new List<RdfValue>();
        private Dictionary<RdfUri, RdfValue> _options = new Dictionary<RdfUri, RdfValue>();
        private QueryParameters _parameters;

        public CompilationInfo CompilationInfo { get; private set; }

        /// <summary>
        /// Rebuilds the rules through AddRule and AddResultRule, so the clone gets its own
        /// signature index and the same result position. Rules, data sources and subquery queries
        /// are cloned, while order entries, group values and option values are added without
        /// cloning. Parameters are not carried over, so the clone stays unbound until
        /// BindParameters is called.
        /// </summary>
        public AbstractQuery Clone()
        {
            AbstractQuery ret = new AbstractQuery();

            for (int i = 0; i < m_Rules.Count; i++)
            {
                Rule r = m_Rules[i].Clone();
                if (i == m_ResultRuleIndex)
                    ret.AddResultRule(r);
                else
                    ret.AddRule(r);
            }
            for (int i = 0; i < m_DataSources.Count; i++)
                ret.m_DataSources.Add(m_DataSources[i].Clone());

            for (int i = 0; i < m_OrderVars.Count; i++)
                ret.m_OrderVars.Add(m_OrderVars[i]);

            ret._groupVars.AddRange(_groupVars);
            
            foreach (SubQuery subQuery in m_subQueries)
                ret.m_subQueries.Add(new SubQuery() { Uri = subQuery.Uri, Query = subQuery.Query.Clone() });

            foreach (RdfUri key in _options.Keys)
                ret._options[key] = _options[key];

            ret.UpdateAction = this.m_UpdateAction;
            ret.m_UpdateTarget = this.m_UpdateTarget;
            ret.m_Limit = m_Limit;
            ret.m_Offset = m_Offset;
            ret.Source = Source;
            ret.HiddenColumns = HiddenColumns;
            ret.CompilationInfo = CompilationInfo;
            return ret;
        }

        /// <summary>
        /// Returns how many parameter occurrences were found across rules, subqueries and options.
        /// Occurrences left unbound count as well as those given a value.
        /// </summary>
        public int BindParameters(QueryParameters parameters)
        {
            _parameters = parameters;

            int count = 0;
            for (int j = 0; j < m_Rules.Count; j++)
                count += m_Rules[j].BindParameters(parameters);

            foreach (SubQuery subQuery in m_subQueries)
                count += subQuery.Query.BindParameters(parameters);

            // Iterates over a copy of the keys, because assigning to the dictionary while
            // enumerating its own Keys throws InvalidOperationException.
            foreach (RdfUri uri in new List<RdfUri>(_options.Keys))
            {
                RdfValue boundVal;
                count += BindParameters(_options[uri], parameters, out boundVal);
                _options[uri] = boundVal;
            }

            return count;
        }

        /// <summary>
        /// A parameter with a non-null entry becomes that value. One that is missing or null
        /// becomes a variable with a ___ prefix, so a parameter named x with no value turns into
        /// the free variable ___x. Either way it counts 1; any other value passes through and
        /// counts 0.
        /// </summary>
        internal static int BindParameters(RdfValue val, QueryParameters parameters, out RdfValue boundVal)
        {
            int count = 0;
            if(val is RdfParameter)
            {
                RdfParameter param = (RdfParameter)val;
                if (parameters.ContainsKey(param.Value) && parameters[param.Value] != null)
                    boundVal = parameters[param.Value];
                else
                    boundVal = new RdfVar("___" + param.Value);
                count++;
            }
            else
                boundVal = val;
            return count;
        }

        /// <summary>
        /// Needs a result rule: with ResultRuleIndex still -1 the list indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string GetCacheKey()
        {
            return Source + GetRule(ResultRuleIndex).Head.Signature;
        }

        public QueryParameters Parameters
        {
            get
            {
                return _parameters;
            }
        }

        public int Limit
        {
            get
            {
                return m_Limit;
            }
            set
            {
                m_Limit = value;
            }
        }

        public List<Rule> Rules
        {
            get
            {
                return m_Rules;
            }
        }

        public List<SubQuery> SubQueries 
        {
            get
            {
                return m_subQueries;
            }
        }

        public int Offset
        {
            get
            {
                return m_Offset;
            }
            set
            {
                m_Offset = value;
            }
        }

        public string Source { get; set; }

        public int HiddenColumns { get; set; }

        public List<RdfValue> GroupVars
        {
            get
            {
                return _groupVars;
            }
        }

        public List<ColumnOrderDescription> Order
        {
            get
            {
                return m_OrderVars;
            }
        }

        public string UpdateTarget
        {
            get
            {
                return m_UpdateTarget;
            }
            set
            {
                m_UpdateTarget = value;
            }
        }

        public UpdateType UpdateAction
        {
            get
            {
                return m_UpdateAction;
            }
            set
            {
                m_UpdateAction = value;
            }
        }

        public int ResultRuleIndex
        {
            get
            {
                return m_ResultRuleIndex;
            }
            set
            {
                m_ResultRuleIndex = value;
            }
        }

        public List<DataSourceDescription> DataSources
        {
            get
            {
                return m_DataSources;
            }
        }

        public int Count
        {
            get
            {
                return m_Rules.Count;
            }
        }

        /// <summary>
        /// Returns the new rule's position, which is also recorded under its head signature.
        /// </summary>
        public int AddRule(Rule rule)
        {
            int cnt = m_Rules.Count;
            m_Rules.Add(rule);
            m_MapRules.Add(rule.Head.Signature, cnt);
            return cnt;
        }

        public void AddResultRule(Rule resultRule)
        {
            if (m_ResultRuleIndex != -1)
                throw new Exception("Only one result rule allowed");
            m_ResultRuleIndex = AddRule(resultRule);
        }

        public Rule GetRule(int index)
        {
            return m_Rules[index];
        }

        public ICollection<int> GetMatches(string signature)
        {
            return m_MapRules[signature];
        }

        /// <summary>
        /// Merged rules are all added as ordinary rules, so the other query's result rule is not
        /// marked as a result here.
        /// </summary>
        public void Merge(AbstractQuery query)
        {
            for (int i = 0; i < query.Count; i++)
                AddRule(query.GetRule(i).Clone());    // clone
        }

        /// <summary>
        /// This function rewrites the rule base in a way that so-called pred rules are eliminated (which is the 
        /// equivalent to setting expressions and subselects).
        /// </summary>
        public void Optimize()
        {

            Inline(true);
        }

        public void Optimize(bool inlineAll)
        {
            Inline(inlineAll);
        }
        /// <summary>
        /// Counts each head signature so that a count of exactly 1 means it can be inlined. The
        /// first defining rule sets 0 and each further definition adds 1. A head named statement,
        /// starting with nipred, or (when InlineAll is false) not starting with pred adds 1. Each
        /// body reference adds 1. A single pred rule called once ends at 0+1 = 1; called twice it
        /// ends at 2; a statement rule called once ends at 0+1+1 = 2.
        /// </summary>
        private void Inline(bool InlineAll)
        {
            if (ResultRuleIndex == -1)
                return;

            Dictionary<string, int> Heads = new Dictionary<string, int>();

            for (int i = 0; i < m_Rules.Count; i++)
            {
                if (Heads.ContainsKey(m_Rules[i].Head.Signature))
                    Heads[m_Rules[i].Head.Signature]++;
                else
                    Heads[m_Rules[i].Head.Signature] = 0;

                if (m_Rules[i].Head.Name.CompareTo("statement") == 0 || m_Rules[i].Head.Name.StartsWith("nipred")
                    || (!InlineAll && !m_Rules[i].Head.Name.StartsWith("pred")))
                    Heads[m_Rules[i].Head.Signature]++;
            }

            for (int i = 0; i < m_Rules.Count; i++)
            {
                Rule r = m_Rules[i];
                for (int j = 0; j < r.Body.Count; j++)
                    if (Heads.ContainsKey(r.Body[j].Signature))
                        Heads[r.Body[j].Signature]++;
            }

            // Signatures already visited. InlineRule returns at once on a signature it has seen,
            // which ends recursion through cyclic rules.
            Set<string> nonlinearRules = new Set<string>();

            InlineRule(m_Rules[ResultRuleIndex], Heads, nonlinearRules);
            // Rules whose head is used more than once were not spliced away, so each is taken out
            // of the visited set and inlined in its own right.
            for (int i = 0; i < m_Rules.Count; i++)
            {
                if (Heads.ContainsKey(m_Rules[i].Head.Signature) && Heads[m_Rules[i].Head.Signature] > 1)
                {
                    nonlinearRules.Remove(m_Rules[i].Head.Signature);
                    InlineRule(m_Rules[i], Heads, nonlinearRules);
                }
            }
        }

        /// <summary>
        /// Walks r's body and replaces each call to a signature counted 1 with the body of its
        /// single defining rule, after inlining that rule first. Calls to signatures counted above
        /// 1 are not replaced, but their definitions are inlined recursively.
        /// </summary>
        private void InlineRule(Rule r, Dictionary<string, int> Heads, Set<String> sofar)
        {
            if (sofar.Contains(r.Head.Signature))
                return;
            sofar.Add(r.Head.Signature);
            for (int j = 0; j < r.Body.Count; j++)
            {
                // function definition found
                if (Heads.ContainsKey(r.Body[j].Signature) && Heads[r.Body[j].Signature] == 1)
                {
                    // found it
                    if (m_MapRules[r.Body[j].Signature].Count == 1)
                    {
                        // A count of 1 alone is not enough: two definitions that are never called
                        // also end at 0 then 1. That is why only a signature with one defining
                        // rule reaches this point.
                        Rule f = null;
                        // Inlines the definition's own body before it is copied into r.
                        foreach (int cur1 in m_MapRules[r.Body[j].Signature])
                        {
                            InlineRule(m_Rules[cur1], Heads, sofar);
                            f = m_Rules[cur1];
                            break;
                        }

                        bool bOk = true;
                        Dictionary<RdfValue, RdfValue> map = new Dictionary<RdfValue, RdfValue>();
                        List<Functor> mapToEquals = new List<Functor>();
                        // Matches the call's arguments against the definition's head. A head
                        // variable is mapped to the call's argument. A constant in the head
                        // against a variable in the call becomes an equal(variable, constant) goal
                        // appended to the copied body. Two different constants mean the call can
                        // never match, so r's whole body becomes fail().
                        for (int k = 0; k < r.Body[j].Arity; k++)
                        {

                           if (r.Body[j][k] != f.Head[k])
                           {
                                if (f.Head[k] is RdfVar)
                                {
                                    map[f.Head[k]] = r.Body[j][k];
                                }
                                else if (r.Body[j][k] is RdfVar)
                                {
                                    Functor equal = new Functor("equal", 2);
                                    equal[0] = r.Body[j][k];
                                    equal[1] = f.Head[k];
                                    mapToEquals.Add(equal);
                                }
                                else
                                {
                                    r.Body.Clear();
                                    r.Body.Add(new Functor("fail()", 0));
                                    bOk = false;
                                    break;
                                }
                            }
                        }

                        if (bOk)
                        {
                            foreach (int cur in m_MapRules[r.Body[j].Signature])
                            {
                                f = m_Rules[cur];

                                // find name conflicts and solve them
                                Set<RdfValue> vars = new Set<RdfValue>();
                                // Collects r's variables, which could clash with f's local
                                // variables. f's head variables are excluded because they are
                                // either mapped through map or already carry the caller's name.
                                for (int k = 0; k < r.Body.Count; k++)
                                    for (int l = 0; l < r.Body[k].Arity; l++)
                                    {
                                        if (r.Body[k][l] is RdfVar)
                                            vars.Add(r.Body[k][l]);
                                    }
                                for (int k = 0; k < r.Head.Arity; k++)
                                    if (r.Head[k] is RdfVar)
                                        vars.Add(r.Head[k]);

                                for (int k = 0; k < f.Head.Arity; k++)
                                {
                                    if (f.Head[k] is RdfVar)
                                        vars.Remove(f.Head[k]);
                                }

                                // The call is removed and f's rewritten body, plus any equal
                                // goals, is inserted in its place; f's body itself is modified in
                                // place.
                                r.Body.RemoveAt(j);
                                for (int k = 0; k < f.Body.Count; k++)
                                {
                                    f.Body[k] = MapFunctor(f.Body[k], map, vars);
                                }
                                for (int k = 0; k < mapToEquals.Count; k++)
                                    f.Body.Add(mapToEquals[k]);
                                r.Body.InsertRange(j, f.Body);

                                // The spent definition becomes a zero-arity __nop rule instead of
                                // being removed, so the indices in m_MapRules keep pointing at the
                                // same positions.
                                m_Rules[cur] = new Rule(new Functor("__nop", 0));
                                break;
                            }
                        }

                    }
                }
                else if (Heads.ContainsKey(r.Body[j].Signature) && Heads[r.Body[j].Signature] > 1)
                {
                    foreach (int cur1 in m_MapRules[r.Body[j].Signature])
                    {
                        InlineRule(m_Rules[cur1], Heads, sofar);
                    }
                }
            }            
        }

        /// <summary>
        /// Returns a copy of f with mapped values substituted. Each variable found in vars is
        /// renamed to the first unused name among v0, v1, and so on. The new name goes into vars
        /// and map, so later functors of the same body rename it the same way. With vars {x, v0},
        /// an unmapped x becomes v1.
        /// </summary>
        private Functor MapFunctor(Functor f, Dictionary<RdfValue, RdfValue> map, Set<RdfValue> vars)
        {
            Functor ret = f.Clone();
            for (int i = 0; i < ret.Arity; i++)
            {
                if (ret[i] != null && map.ContainsKey(ret[i]))
                    ret[i] = map[ret[i]];
                else if (ret[i] is RdfVar && vars.Contains(ret[i]))
                {
                    RdfVar v1;
                    int cnt = 0;
                    do
                    {
                        v1 = new RdfVar(string.Format("v{0}", cnt++));
                    } while (vars.Contains(v1));

                    vars.Add(v1);
                    map[ret[i]] = v1;
                    ret[i] = v1;
                }
            }
            return ret;

        }
        /// <summary>
        /// The update kind of the query; a new query starts at None, the enum default.
        /// </summary>
        public enum UpdateType
        {
            None,
            Insert,
            Delete
        }
    }
}
