/*
 * Compiles a logic query into a network of tables. Starting from the query's result rule, each
 * rule reached is given a binding string ('b' bound, 'f' free) for its head arguments, its body is
 * reordered by estimated cost, and it is turned into fact, copy and join tables through abstract
 * methods that subclasses implement. Compile runs the adornment walk twice over the same rule
 * graph: the first pass only records the call patterns of each predicate, the recorded patterns
 * are then pruned by subsumption, and the second pass maps calls onto the surviving patterns and
 * builds the tables. Cost estimates come from GetCardinality and GetDefaultCardinality and drive a
 * search over predicate orders, with per-rule results cached by rule and binding string. The
 * per-rule statistics gathered on the way are stored in the query's compilation info at the end.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Wintellect.PowerCollections;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace Garratia.Rdf {
    /// <summary>
    /// Base class for compiling queries
    /// </summary>
    public abstract class AbstractQueryCompiler {
        /// <summary>
        /// Memo for GetRuleCardinality, keyed by the rule's hash code text followed by the binding
        /// string, holding the estimated rows, the structural bad count and the safety string.
        /// </summary>
        protected Dictionary<string, RuleCardinality> m_ruleCardinality = new Dictionary<string, RuleCardinality>();

        protected AbstractQuery m_Query;
        protected Model m_Model;

        /// <summary>
        /// Keys of rule hash code plus binding string already adorned in the current pass. This set
        /// stops recursive rules from being adorned forever, and Compile clears it between the two
        /// passes.
        /// </summary>
        private Set<string> m_setAdornedRules = new Set<string>();

        /// <summary>
        /// Per functor signature, the normalized call patterns seen in the first pass: constants
        /// are kept, bound variables become RdfVar("b") and free variables become RdfNull.
        /// </summary>
        private Dictionary<string, Set<Functor>> m_Bindings = new Dictionary<string, Set<Functor>>();

        /// <summary>
        /// Within this class it is only read, when GetCompilationInfo builds the CompilationInfo.
        /// </summary>
        protected Dictionary<string, FunctorCardinality> m_FunctorCardinality = new Dictionary<string, FunctorCardinality>();
        /// <summary>
        /// False during the first adornment pass, which only collects call patterns. True during
        /// the second pass, which reuses patterns and emits tables.
        /// </summary>
        protected bool m_bCreateTables = false;
        protected long m_flags;

        /// <summary>
        /// Flags that may be passed to the compiler.  These are compiled manually and are subject to change
        /// as this software is continually improved.
        /// </summary>
        [FlagsAttribute]
        public enum CompileFlags {
            /// <summary>
            /// Disables the noop optimization, which is pretty advanced.
            /// </summary>
            NoSup0 = 1
        }
        /// <summary>
        /// Compilation options that may be set, though they are mostly there for debugging purposes,
        /// controling what path the compiler takes.
        /// </summary>
        protected AbstractQueryCompilerOptions m_options = new AbstractQueryCompilerOptions();

        public AbstractQueryCompilerOptions CompilerOptions {
            get { return m_options; }
        }

        /// <summary>
        /// Each rule that had tables built, mapped to the head binding string it was compiled with.
        /// </summary>
        protected Dictionary<Rule, string> m_optimizedRules = new Dictionary<Rule, string>();
        /// <summary>
        /// Per-position estimates recorded by OptimizeRule. The keys are the reordered rule clones,
        /// and FixUnboundVarCoOccurence keeps their lists aligned when it inserts predicates.
        /// </summary>
        protected Dictionary<Rule, RuleCompilationInfo> m_ruleCompilationInfo = new Dictionary<Rule, RuleCompilationInfo>();

        public CompilationInfo GetCompilationInfo() {
            return new CompilationInfo(m_optimizedRules, m_ruleCompilationInfo, m_FunctorCardinality);
        }

        /// <summary>
        /// Builds the query compiler.
        /// </summary>
        /// <param name="model">Source model</param>
        /// <param name="query">Query that will be compiled</param>
        /// <param name="options">Options used for compiling (see notes about this parameter being there for debugging purposes)</param>
        public AbstractQueryCompiler(Model model, AbstractQuery query, AbstractQueryCompilerOptions options) {
            m_Model = model;
            m_Query = query;
            // A null options argument keeps the default options created by the field initializer.
            if (options != null)
                m_options = options;
        }

        /// <summary>
        /// Checks if a functor is built-in
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public virtual bool IsBuiltin(Functor f) {
            // The base class treats no functor as built-in.
            return false;
        }

        /// <summary>
        /// This does the actual work of compiling
        /// </summary>
        public virtual void Compile() {
            // The result rule is the root of the whole walk. It is entered with every head
            // argument free, so arity 3 gives "fff".
            Rule ResultRule = m_Query.GetRule(m_Query.ResultRuleIndex);

            // First pass: AdornRule only calls AddBinding, so no tables are emitted yet.
            m_bCreateTables = false;
            AdornRule(ResultRule, new String('f', ResultRule.Head.Arity));

            // Without clearing, the second pass would return at once for every rule already seen
            // in the first.
            m_setAdornedRules.Clear();
            // Pruning between the passes lets GetBinding in the second pass map each call onto a
            // surviving, more general pattern.
            ReduceBindings();

            m_bCreateTables = true;
            AdornRule(ResultRule, new String('f', ResultRule.Head.Arity));

            m_Query.CompilationInfo.SetCompilationInfo(GetCompilationInfo());
        }

        /// <summary>
        /// Convenience form with no value constraints; it discards the bad count and safety
        /// outputs.
        /// </summary>
        protected virtual double GetCardinality(Functor f, string bindings) {
            int badCount;
            string safety;
            return GetCardinality(f, bindings, null, out badCount, out safety);
        }

        /// <summary>
        /// Calculates the cardinality of a predicate, given information about the bindings of variables
        /// </summary>
        /// <param name="f"></param>
        /// <param name="bindings"></param>
        /// <param name="badCount"></param>
        /// <param name="safety"></param>
        /// <returns></returns>
        protected virtual double GetCardinality(Functor f, string bindings, ValueConstraintLists cons, out int badCount, out string safety) {
            // Defaults are no structural penalty and every position safe ('s'). This base
            // implementation never reports 'u', although the optimizer checks for it.
            badCount = 0;
            safety = new string('s', bindings.Length); //safe

            //if this is an rdf:nil, return 0
            if (f.Arity == 0)
                return 0.0;

            // A functor named after a model function is estimated at one row. Its binding string
            // must be fully matched by the function's BindingPattern regex, or it gets a penalty
            // of 10. Example: if the first match of the pattern in "bf" is only "b", badCount
            // becomes 10 and the estimate stays 1.
            Function fn = m_Model.GetFunction(f.Name);
            //if there is a function with a known arity, use that to improve cardinality estimation
            if (fn != null) {
                if (Regex.Match(bindings, fn.BindingPattern).Value != bindings) {
                    badCount = 10;
                }
                return 1;
            } else {
                // Anything else uses the default guess of a 1000-row table.
                return GetDefaultCardinality(f, bindings);
            }
        }
        protected virtual double GetDefaultCardinality(Functor f, string bindings) {
            return GetDefaultCardinality(1000, f, bindings);
        }
        /// <summary>
        /// Models a table of total rows (at least 1) in which each argument cuts the row count by
        /// the same factor, the (arity+1)-th root of the total. Every 'b' position, and every
        /// position holding a non-variable even when marked 'f', divides by that factor once.
        /// Example: total 1000 and arity 2 give a factor of 10, so "ff" gives 1000, "bf" gives 100
        /// and "bb" gives 10.
        /// </summary>
        protected virtual double GetDefaultCardinality(double total, Functor f, string bindings) {
            double LargestTable = Math.Max(total, 1);
            double arityRoot = Math.Pow(LargestTable, 1.0 / (f.Arity + 1));

            // The loop runs over the binding string and indexes the functor at the same position,
            // so both need the same length.
            for (int i = 0; i < bindings.Length; i++) {
                if (bindings[i] == 'b' || !(f[i] is RdfVar))
                    LargestTable /= arityRoot;
            }

            return LargestTable;
        }

        /// <summary>
        /// Selects the best ordering of predicates, ignoring which are not bound.
        /// </summary>
        /// <param name="r">The rule that will be optimized</param>
        /// <param name="bindings">Bindings of rule head (used for purpose of estimating cardinality)</param>
        /// <returns>The optimized rule</returns>
        protected virtual Rule OptimizeRule(Rule r, string bindings) {
            // Collects the rule's value constraints and runs the full optimizer, discarding its
            // row estimate, bad count and unsafe variables.
            double card;
            int badCount;
            ValueConstraintHelper vcHelper = new ValueConstraintHelper(m_Query, this);
            ValueConstraintLists consList = vcHelper.GetValueConstraints(r);
            return OptimizeRule(r, bindings, out card, out badCount, new Set<string>(), consList);
        }

        /// <summary>
        /// Selects the n-best ordering of predicates, ignoring which are not bound.
        /// </summary>
        /// <param name="r">The rule that will be optimized</param>
        /// <param name="offset">The offset at which to begin checking predicates</param>
        /// <param name="card">The product of all preceeding predicate cardinalities</param>
        /// <param name="numBranches">The positive number of predicates to select for each predicate offset</param>
        /// <param name="BoundVars">All so far bound predicates</param>
        /// <param name="allowReorder">Whether or not predicates can be reordered</param>
        /// <returns>A sorted list of all rules, where the first is the best ordering of predicates</returns>
        protected virtual List<PredScore> OptimizeRule(Rule r, int offset, double total, int numBranches, Set<RdfValue> BoundVars, bool allowReorder, ValueConstraintLists constraints) {
            // Recursive step of the search. It scores every predicate that could be placed at
            // offset, explores the best candidates by placing each one there and recursing on the
            // rest, and returns the candidates ranked by whole-chain totals. A null result marks
            // the end of the body.
            if (offset == r.Body.Count)
                return null;

            List<PredScore> Scores = new List<PredScore>();
            for (int i = offset; i < r.Body.Count; i++) {

                //Compute the binding string (note function symbols, variables are unbound
                string bindingString = "";
                int j;
                // A position counts as bound when it holds a constant, or a variable bound by the
                // head or by an earlier placed predicate. Example: p(X,"a",Y) with only X bound
                // gives "bbf".
                for (j = 0; j < r.Body[i].Arity; j++) {
                    bindingString += (r.Body[i][j] is RdfVar && BoundVars.Contains((RdfVar)r.Body[i][j]) || !(r.Body[i][j] is RdfVar)) ? 'b' : 'f';
                }

                //cardinality is for the predicate, only
                int bc;
                string safety;
                double cardinality = GetCardinality(r.Body[i], bindingString, constraints, out bc, out safety);

                //bad count is for the whole situation
                if (safety.IndexOf('u') != -1) {
                    // Each argument reported unsafe ('u') costs 10 for every occurrence of the
                    // same value in another remaining predicate, so orders that rely on such a
                    // variable rank later.
                    for (j = 0; j < safety.Length; j++) {
                        if (safety[j] == 'u') {
                            for (int k = offset; k < r.Body.Count; k++) {
                                if (k == i)
                                    continue;
                                for (int l = 0; l < r.Body[k].Arity; l++) {
                                    if (r.Body[k][l] == r.Body[i][j])
                                        bc += 10;
                                }
                            }
                        }
                    }
                }

                // The candidate is swapped into offset only while the running estimate is
                // computed, because GetIntermediateProductSize reads the predicate at offset and
                // those after it. The second swap restores the order so later candidates see the
                // original body.
                swap(r, offset, i);
                double BindingMultProdSize = GetIntermediateProductSize(r, offset, total, cardinality, BoundVars); //include variables AND RdfNils (exist patterns)
                swap(r, offset, i);

                Scores.Add(new PredScore() {
                    badCount = bc,
                    cardinality = cardinality,
                    index = i,
                    productSizeWithCardinality = BindingMultProdSize,
                    safety = safety
                });
            }

            // The first sort ranks candidates by this step alone (bad count, then row estimate),
            // which decides which ones get explored. With reordering off there is no sort, so the
            // predicate already at offset stays first.
            if (allowReorder)
                Scores.Sort(PredScore.Compare);

            // Only the first numBranches candidates get a rule clone and a recursive score; the
            // rest keep rule null. The top call passes 2 and every recursive call passes 1, so two
            // choices are tried for the first position and the remaining positions are chosen
            // greedily.
            for (int k = 0; k < Math.Min(numBranches, Scores.Count); k++) {
                Scores[k].unsafeVars = new Set<string>();
                Scores[k].rule = r.Clone();
                Functor f = Scores[k].rule.Body[offset];
                Scores[k].rule.Body[offset] = Scores[k].rule.Body[Scores[k].index];
                Scores[k].rule.Body[Scores[k].index] = f;

                // Every variable of the placed predicate counts as bound for the remaining
                // predicates, whatever that predicate's own binding string was.
                Set<RdfValue> newBoundVars = BoundVars.Clone();
                for (int i = 0; i < Scores[k].rule.Body[offset].Arity; i++) {
                    if (Scores[k].rule.Body[offset][i] is RdfVar) {
                        newBoundVars.Add((RdfVar)Scores[k].rule.Body[offset][i]);
                    }
                }

                for (int i = 0; i < Scores[k].safety.Length; i++) {
                    if (Scores[k].safety[i] == 'u') {
                        Scores[k].unsafeVars.Add((string)Scores[k].rule.Body[offset][i]);
                    }
                }

                // The child's running total starts from this candidate's row estimate, so product
                // sizes accumulate along the chain. The best child (index 0) supplies the total
                // bad count, the final row estimate and the merged unsafe variables.
                Scores[k].scores = OptimizeRule(Scores[k].rule, offset + 1, Scores[k].productSizeWithCardinality, 1, newBoundVars, allowReorder, constraints);
                if (Scores[k].scores != null) {
                    Scores[k].totalBadCount = Scores[k].badCount + Scores[k].scores[0].totalBadCount;
                    Scores[k].totalProductSize = Scores[k].scores[0].totalProductSize;

                    foreach (string s in Scores[k].scores[0].unsafeVars) {
                        Scores[k].unsafeVars.Add(s);
                    }
                } else {
                    Scores[k].totalProductSize = Scores[k].productSizeWithCardinality;
                    Scores[k].totalBadCount = Scores[k].badCount;
                }
            }

            // The second sort ranks by whole-chain bad count and then final row estimate, so
            // Scores[0] becomes the head of the best complete order.
            if (allowReorder)
                Scores.Sort(PredScore.CompareTotal);

            return Scores;
        }

        /// <summary>
        /// Exchanges two body predicates in place; the equal-index case returns early.
        /// </summary>
        private void swap(Rule r, int i, int j) {
            if (i == j)
                return;

            Functor f = r.Body[i];
            r.Body[i] = r.Body[j];
            r.Body[j] = f;
        }

        /// <summary>
        /// Selects the best ordering of predicates, ignoring which are not bound.
        /// </summary>
        /// <param name="r">The rule that will be optimized</param>
        /// <param name="bindings">Bindings of rule head (used for purpose of estimating cardinality)</param>
        /// <param name="card">Outputs the intermediate product of predicate cardinalities</param>
        /// <param name="badCount">Outputs the number of bad check (e.g. negations)</param>
        /// <param name="unsafeVars">Output the output variables that will be affected</param>
        /// <returns>The optimized rule</returns>
        protected virtual Rule OptimizeRule(Rule r, string bindings, out double card, out int badCount, Set<string> unsafeVars, ValueConstraintLists constraints) {
            // Starts at one row with no penalty. A rule with an empty body is returned unchanged
            // and records no compilation info.
            card = 1;
            badCount = 0;
            if (r.Body.Count == 0)
                return r;

            Set<RdfValue> BoundVars = new Set<RdfValue>();
            // One entry per body position is appended to each list while walking the chosen chain
            // below.
            RuleCompilationInfo RuleCompInfo = new RuleCompilationInfo() {
                CardinalityEstimate = new List<double>(),
                IntermediateProductRunningTotal = new List<double>(),
                StructuralScore = new List<int>(),
                Safety = new List<string>()
            };
            RuleCompInfo.TotalStructuralScore = 0;

            Rule rout = new Rule(r.Head);

            bool allowReorder = true;

            // The control predicates noopt, bound and unbound are dropped from the optimized rule,
            // and any one of them freezes the written order of the rest.
            for (int j = 0; j < r.Body.Count; j++) {
                if (r.Body[j].Name == "noopt") {
                    allowReorder = false;
                } else if (r.Body[j].Name == "bound") {
                    allowReorder = false;
                } else if (r.Body[j].Name == "unbound") {
                    allowReorder = false;
                } else {
                    rout.AddFunctor(r.Body[j]);
                }
            }

            // Only head variables whose binding character is 'b' start out bound.
            for (int i = 0; i < rout.Head.Arity; i++) {
                if (rout.Head[i] is RdfVar && bindings[i] == 'b') {
                    BoundVars.Add(rout.Head[i]);
                }
            }

            // If the body held only control predicates, the stripped rule is returned without
            // scoring.
            if (rout.Body.Count == 0)
                return rout;

            // The search starts at offset 0 with a running total of 1 row and two branches for the
            // first position.
            List<PredScore> Scores = OptimizeRule(rout, 0, 1, 2, BoundVars, allowReorder, constraints);
            Rule bestrule = null;

            Set<string> bestUnsafeVars = null;
            // Walks the best chain (Scores[0], then its scores[0], and so on), one score per body
            // position. card ends as the last running total, and badCount is the sum of the
            // per-position penalties. bestrule ends as the deepest clone, which carries every swap
            // made along the chain.
            for (PredScore score = Scores[0]; score != null; score = score.scores == null ? null : score.scores[0]) {
                RuleCompInfo.IntermediateProductRunningTotal.Add(score.productSizeWithCardinality);
                RuleCompInfo.CardinalityEstimate.Add(score.cardinality);
                RuleCompInfo.StructuralScore.Add(score.badCount);
                RuleCompInfo.Safety.Add(score.safety);

                card = score.productSizeWithCardinality;
                badCount += score.badCount;

                if (score.rule != null)
                    bestrule = score.rule;

                bestUnsafeVars = score.unsafeVars;
            }
            if (bestUnsafeVars != null) {
                foreach (string v in bestUnsafeVars) {
                    unsafeVars.Add(v);
                }
            }
            RuleCompInfo.TotalEstimatedRows = card;
            RuleCompInfo.TotalStructuralScore = badCount;
            // Statistics are keyed by the returned clone, so they can only be found through that
            // rule object.
            m_ruleCompilationInfo[bestrule] = RuleCompInfo;
            return bestrule;
        }

        /// <summary>
        /// Estimates the rows left after joining the predicate at current onto an intermediate
        /// result of total rows, keeping only the variables still needed. The current predicate's
        /// variables, plus earlier-bound ones still in use, are gathered into a dummy functor. Each
        /// gets 'f' if a later predicate or the head uses it and 'b' if it can be dropped, and
        /// GetDefaultCardinality then shrinks the product once per droppable column.
        /// </summary>
        private double GetIntermediateProductSize(Rule rout, int current, double total, double cardinality, Set<RdfValue> BoundVars) {
            Set<RdfVar> bound = new Set<RdfVar>();
            Set<RdfVar> thisPred = new Set<RdfVar>();
            Set<RdfVar> futureAndHead = new Set<RdfVar>();
            for (int i = current; i < rout.Body.Count; i++) {
                for (int j = 0; j < rout.Body[i].Arity; j++) {
                    if (rout.Body[i][j] is RdfVar) {
                        if (i == current) {
                            thisPred.Add((RdfVar)rout.Body[i][j]);
                        } else {
                            futureAndHead.Add((RdfVar)rout.Body[i][j]);
                        }
                    }
                }
            }
            for (int i = 0; i < rout.Head.Arity; i++) {
                if (rout.Head[i] is RdfVar)
                    futureAndHead.Add((RdfVar)rout.Head[i]);
            }
            // thisPred becomes every variable used from this position on, which filters BoundVars
            // down to the relevant ones.
            thisPred.AddMany(futureAndHead);

            foreach (RdfVar v in BoundVars) {
                if (thisPred.Contains(v))
                    bound.Add(v);
            }
            for (int i = 0; i < rout.Body[current].Arity; i++) {
                if (rout.Body[current][i] is RdfVar)
                    bound.Add((RdfVar)rout.Body[current][i]);
            }

            Functor x = new Functor("dummy", bound.Count);
            int xi = 0;
            foreach (RdfVar v in bound) {
                x[xi++] = v;
            }
            // Example: total 1, cardinality 1000, live variables {A,B} with only A used later
            // gives one 'b'. The factor is 1000^(1/3) = 10, so the estimate is 100.
            string binding = "";
            for (int i = 0; i < x.Arity; i++) {
                binding += futureAndHead.Contains((RdfVar)x[i]) ? "f" : "b";
            }

            // A running total already at double.MaxValue is left unchanged.
            if (total < double.MaxValue) {
                bool FullySafe = false;
                // A statement predicate that contains every still-relevant bound variable is
                // treated as a plain product of the running total and its own cardinality.
                if (rout.Body[current].Name.StartsWith("statement")) {
                    FullySafe = true;
                    Set<RdfValue> ccur = new Set<RdfValue>();
                    for (int i = 0; i < rout.Body[current].Arity; i++) {
                        if (rout.Body[current][i] is RdfVar)
                            ccur.Add(rout.Body[current][i]);
                    }
                    foreach (RdfValue v in bound) {
                        if (!ccur.Contains(v)) {
                            FullySafe = false;
                            break;
                        }
                    }
                }
                if (FullySafe) {
                    total *= cardinality;

                    for (int i = 0; i < rout.Body[current].Arity; i++) {
                        if (rout.Body[current][i] is RdfVar && !bound.Contains((RdfVar)rout.Body[current][i])) {
                            total /= GetStatementPartUniqueCount(i, rout.Body[current].Arity);
                        }
                    }
                } else {
                    total = GetDefaultCardinality(total * cardinality, x, binding);
                }
            }
            // NaN from the arithmetic above is mapped to 0 so the comparers receive an ordinary
            // number.
            if (double.IsNaN(total))
                total = 0;

            //penalize lack-of-sidedness
            if (current == 0 && BoundVars.Count > 0) {
                // When the head binds variables, a first predicate that shares none of them gets a
                // tenfold penalty. This steers the search toward orders that start from the bound
                // head arguments. Example: head binds X and the body starts with q(Y), so the
                // estimate is multiplied by 10.
                bool side = false;
                for (int i = 0; i < rout.Body[current].Arity; i++) {
                    if (rout.Body[current][i] is RdfVar && BoundVars.Contains(rout.Body[current][i])) {
                        side = true;
                        break;
                    }
                }
                if (!side)
                    total *= 10;
            }

            return total;
        }

        /// <summary>
        /// Ratio of a statement's all-free estimate to its estimate with only the given part bound,
        /// which is the number of distinct values expected at that position. With no model function
        /// named statement and the 1000-row default at arity 3, the ratio is 1000^(1/4), about
        /// 5.62.
        /// </summary>
        protected virtual double GetStatementPartUniqueCount(int part, int arity) {
            Functor rdfStatement = new Functor("statement", arity);
            string bindings = "";
            for (int j = 0; j < arity; j++) {
                bindings += (j == part) ? "b" : "f";
                rdfStatement[j] = new RdfVar("v" + j);
            }

            double partBound = GetCardinality(rdfStatement, bindings);
            double partUnbound = GetCardinality(rdfStatement, new string('f', arity));
            return partUnbound / partBound;
        }

        /// <summary>
        /// Estimates a derived predicate by summing the estimates of every query rule whose head
        /// matches the functor's signature without clashing on a constant. Example: two matching
        /// rules estimated at 100 and 50 give 150. Bad counts add up, and a position is unsafe if
        /// any matching rule marks it 'u'. Statement predicates with five or more matches skip the
        /// loop and return 0 with every position safe.
        /// </summary>
        protected virtual double GetRuleCardinality(Functor f, string bindings, out int badStructureCount, out string safety) {
            double card = 0;
            bool[] safetyArray = new bool[bindings.Length];
            for (int i = 0; i < safetyArray.Length; i++)
                safetyArray[i] = true;
            int sumBadCounts = 0;
            List<int> matches = new List<int>(m_Query.GetMatches(f.Signature));
            if (matches.Count < 5 || !f.Name.StartsWith("statement")) {
                //don't bother with this long-winded computation if there are only a couple rules
                foreach (int idx in matches) {
                    bool valid = true;
                    for (int j = 0; j < m_Query.Rules[idx].Head.Arity; j++) {
                        // A head constant and a call constant at the same position must be equal;
                        // a variable on either side matches anything.
                        if (!(m_Query.Rules[idx].Head[j] is RdfVar) && !(f[j] is RdfVar) && m_Query.Rules[idx].Head[j] != f[j]) {
                            valid = false;
                            break;
                        }
                    }
                    if (!valid)
                        continue;

                    int badCount;
                    string ruleSafety;
                    card += GetRuleCardinality(m_Query.Rules[idx], bindings, out badCount, out ruleSafety);
                    sumBadCounts += badCount;
                    for (int i = 0; i < ruleSafety.Length; i++) {
                        if (ruleSafety[i] != 's')
                            safetyArray[i] = false;
                    }
                }
            }
            safety = "";
            for (int i = 0; i < safetyArray.Length; i++)
                safety += (safetyArray[i]) ? "s" : "u";
            badStructureCount = sumBadCounts;
            return card;
        }

        protected double GetRuleCardinality(Rule r, string bindings, out int badCount, out string safety) {
            badCount = 0;

            string hash = r.GetHashCode().ToString() + bindings;
            if (m_ruleCardinality.ContainsKey(hash)) {
                badCount = m_ruleCardinality[hash].BadCount;
                safety = m_ruleCardinality[hash].Safety;

                return m_ruleCardinality[hash].Value;
            }

            // A provisional entry using the default guess for the head is stored before any
            // recursion. A recursive rule that reaches itself with the same bindings then reads
            // this value from the cache instead of looping.
            m_ruleCardinality[hash] = new RuleCardinality() {
                Value = GetDefaultCardinality(r.Head, bindings),
                BadCount = 0,
                Safety = new string('s', bindings.Length)
            }; //safe

            // A rule without a body returns 1 row and no penalty.
            if (r.Body == null || r.Body.Count == 0) {
                badCount = m_ruleCardinality[hash].BadCount;
                safety = m_ruleCardinality[hash].Safety;
                return 1;
            }

            double card;
            ValueConstraintHelper vcHelper = new ValueConstraintHelper(m_Query, this);
            ValueConstraintLists consList = vcHelper.GetValueConstraints(r);
            Set<string> unsafeVars = new Set<string>();
            // Optimizing the rule here also records its RuleCompilationInfo as a side effect.
            OptimizeRule(r, bindings, out card, out badCount, unsafeVars, consList);
            string safe;
            // Any unsafe head position adds one more to the bad count.
            if (!IsValidBinding(r, bindings, unsafeVars, out safe)) {
                badCount++;
            }

            safety = safe;

            m_ruleCardinality[hash] = new RuleCardinality() { Value = card, BadCount = badCount, Safety = safety };
            return m_ruleCardinality[hash].Value;
        }

        /// <summary>
        /// A head variable is unsafe ('u') when it is neither bound by the caller nor present in
        /// any body predicate, or when the optimizer listed it as unsafe; head constants are always
        /// safe. Example: head p(X,Y), body q(X) and bindings "ff" give "su" and false, while "fb"
        /// gives "ss" and true.
        /// </summary>
        protected bool IsValidBinding(Rule r, string bindings, Set<string> unsafeVars, out string safety) {
            Set<string> body = new Set<string>();
            for (int i = 0; i < r.Body.Count; i++) {
                for (int j = 0; j < r.Body[i].Arity; j++) {
                    if (r.Body[i][j] is RdfVar)
                        body.Add(r.Body[i][j].Value);
                }
            }
            safety = "";
            for (int i = 0; i < r.Head.Arity; i++) {
                if (r.Head[i] is RdfVar && ((!body.Contains(r.Head[i].Value) && bindings[i] != 'b') || unsafeVars.Contains(r.Head[i].Value))) {
                    safety += "u";
                } else {
                    safety += "s";
                }
            }

            return safety.IndexOf('u') == -1;
        }

        /// <summary>
        /// Visits a rule under a head binding string, reorders its body, and derives each body
        /// call's binding from left to right. A variable is bound if the head binds it or an
        /// earlier body predicate mentions it, and constants are always bound. Every matching rule
        /// of each call is adorned recursively with that string. Adornments[0] holds the head
        /// string and Adornments[i+1] holds the string for body predicate i, which is the layout
        /// CreateTables expects.
        /// </summary>
        private void AdornRule(Rule r, string bindings) {
            // Returning on a rule and binding pair already seen in this pass is what ends
            // recursion through recursive rules.
            if (m_setAdornedRules.Contains(r.GetHashCode() + bindings))
                return;
            m_setAdornedRules.Add(r.GetHashCode() + bindings);

            List<string> Adornments = new List<string>();

            // Ordering must happen before the call strings are derived, because which variables
            // are bound depends on the order.
            r = OptimizeRule(r, bindings);
            Adornments.Add(bindings);

            Set<RdfValue> boundVars = new Set<RdfValue>();
            for (int i = 0; i < r.Head.Arity; i++) {
                if (bindings[i] == 'b')
                    boundVars.Add(r.Head[i]);
            }

            List<List<Rule>> CalledRules = new List<List<Rule>>();

            foreach (Functor f in r.Body) {
                List<Rule> list = new List<Rule>();
                CalledRules.Add(list);

                string bs = "";
                for (int i = 0; i < f.Arity; i++) {
                    if (f[i] is RdfVar) {
                        bs += boundVars.Contains(f[i]) ? "b" : "f";
                    } else {
                        bs += "b";
                    }
                }

                // In the second pass bs may be replaced by the binding of a more general recorded
                // pattern. The callee is then adorned and called with fewer bound positions than
                // are actually known.
                if (m_bCreateTables)
                    bs = GetBinding(f, bs);
                else
                    AddBinding(f, bs);
                ICollection<int> matches = m_Query.GetMatches(f.Signature);
                foreach (int idx in matches) {
                    Rule fr = m_Query.GetRule(idx);
                    bool match = true;

                    for (int j = 0; j < fr.Head.Arity; j++) {
                        // Same head compatibility test as in GetRuleCardinality.
                        if (!(fr.Head[j] is RdfVar) && !(f[j] is RdfVar) && fr.Head[j] != f[j]) {
                            match = false;
                        }
                    }

                    if (!match)
                        continue;

                    AdornRule(fr, bs);

                    list.Add(fr);
                }

                // After the call every argument counts as bound for later predicates, constants
                // included.
                for (int i = 0; i < f.Arity; i++) {
                    boundVars.Add(f[i]);
                }

                Adornments.Add(bs);
            }

            if (m_bCreateTables) {
                m_optimizedRules[r] = bindings;
                CreateTables(r, Adornments, CalledRules);
            }
        }

        /// <summary>
        /// Records the call's normalized shape under its signature during the first pass.
        /// </summary>
        protected void AddBinding(Functor f, string binding) {
            Functor normal = GetNormalizedFunctor(f, binding);
            if (!m_Bindings.ContainsKey(f.Signature))
                m_Bindings[f.Signature] = new Set<Functor>();
            m_Bindings[f.Signature].Add(normal);
        }

        /// <summary>
        /// Returns the binding of the first stored pattern, in the set's enumeration order, that
        /// subsumes this call. Otherwise it returns the call's own binding, which is always the
        /// case when pattern subsumption is switched off.
        /// </summary>
        protected string GetBinding(Functor f, string binding) {
            if (m_Bindings.ContainsKey(f.Signature)) {
                Set<Functor> set = m_Bindings[f.Signature];
                Functor normal = GetNormalizedFunctor(f, binding);

                foreach (Functor g in set) {
                    if (Subsumes(g, normal)) {
                        return GetNormalizedFunctorBinding(g);
                    }
                }
            }

            return binding;
        }

        /// <summary>
        /// RdfNull positions are free; constants and bound placeholders become 'b'.
        /// </summary>
        private string GetNormalizedFunctorBinding(Functor f) {
            string b = "";
            for (int i = 0; i < f.Arity; i++) {
                b += (f[i] is RdfNull) ? "f" : "b";
            }
            return b;
        }

        /// <summary>
        /// Example: f(X,"a",Y) with "bbf" becomes f(RdfVar "b", "a", RdfNull). Every bound variable
        /// shares the name "b", so patterns compare by shape rather than by variable names.
        /// </summary>
        private Functor GetNormalizedFunctor(Functor f, String binding) {
            Functor g = new Functor(f.Name, f.Arity);
            g.Metadata = f.Metadata;
            g.SourceOffset = f.SourceOffset;

            for (int i = 0; i < f.Arity; i++) {
                if (!(f[i] is RdfVar))
                    g[i] = f[i];
                else if (binding[i] == 'b')
                    g[i] = new RdfVar("b");
                else
                    g[i] = new RdfNull();
            }

            return g;
        }

        /// <summary>
        /// f1 subsumes f2 when both have the same arity and every position of f1 is free (RdfNull)
        /// or a constant equal to f2's. A bound placeholder on either side blocks it unless f1 is
        /// free there. Example: (null,"a") subsumes (b,"a") and (null,"a"), but (b,"a") subsumes
        /// nothing.
        /// </summary>
        private bool Subsumes(Functor f1, Functor f2) {
            if (!m_options.AllowPatternSubsumption) {
                return false;
            }

            if (f1 == null || f2 == null)
                return false;
            if (f1.Arity != f2.Arity)
                return false;
            for (int i = 0; i < f1.Arity; i++) {
                if (f1[i] is RdfNull)
                    continue;
                else if (f1[i] is RdfVar || f2[i] is RdfVar || f1[i] != f2[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The keys are copied first because the loop assigns into the dictionary.
        /// </summary>
        private void ReduceBindings() {
            foreach (string k in new List<string>(m_Bindings.Keys)) {
                m_Bindings[k] = ReduceSet(m_Bindings[k]);
            }
        }

        /// <summary>
        /// Repeatedly picks the member that subsumes the most members (the first one reached on
        /// ties) and removes every other member it subsumes, until a round removes nothing. If no
        /// member subsumes anything, maxFunctor stays null and Subsumes returns false, so the set
        /// is returned unchanged.
        /// </summary>
        private Set<Functor> ReduceSet(Set<Functor> set) {
            bool bChanged = false;
            do {
                bChanged = false;
                int maxCount = 0;
                Functor maxFunctor = null;
                foreach (Functor f in set) {
                    int count = GetSubsumptionCount(set, f);
                    if (count > maxCount) {
                        maxCount = count;
                        maxFunctor = f;
                    }
                }

                foreach (Functor g in new List<Functor>(set)) {
                    if (g != maxFunctor && Subsumes(maxFunctor, g)) {
                        set.Remove(g);
                        bChanged = true;
                    }
                }
            } while (bChanged);

            return set;
        }

        /// <summary>
        /// Hook for subclasses. Returning true lets CreateTables skip the supplementary table
        /// before the second body predicate when the head has no bound argument, so the first two
        /// subgoal tables are joined directly.
        /// </summary>
        protected virtual bool CanOptimizeSuppl(Functor f) {
            return false;
        }

        private int GetSubsumptionCount(Set<Functor> set, Functor f) {
            int count = 0;
            foreach (Functor g in set) {
                if (Subsumes(f, g))
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Hash of the head's text, used in table names. With the default MapFunctorName, a
        /// caller's input table for a called rule and that rule's own input table get the same
        /// name.
        /// </summary>
        private uint GetRuleSignature(Rule r) {
            return (uint)r.Head.ToString().GetHashCode();
        }

        /// <summary>
        /// Hook run before the tables are built; the rule it returns is the one that gets compiled.
        /// </summary>
        protected virtual Rule PreCreateTables(Rule r, List<string> Adornments, List<List<Rule>> CalledRules) {
            return r;
        }

        private void FixUnboundVarCoOccurence(Rule r, List<string> adornments, List<List<Rule>> calledRules) {
            for (int i = 0; i < r.Body.Count; i++) {
                Set<string> vars = new Set<string>();
                List<Functor> additions = new List<Functor>();
                for (int j = 0; j < r.Body[i].Arity; j++) {
                    // adornments[i + 1] holds predicate i's binding, because entry 0 is the head.
                    if (r.Body[i][j] is RdfVar && adornments[i + 1][j] == 'f') {
                        if (vars.Contains(r.Body[i][j].Value)) {
                            // A repeated free variable inside one predicate is renamed and tied
                            // back with an equality. Example: q(X,X) with "ff" becomes q(X,v_h_1)
                            // followed by equal(X,v_h_1), where h is the hash code of q's functor.
                            RdfVar var = new RdfVar(string.Format("v_{0}_{1}", r.Body[i].GetHashCode(), j));
                            Functor f = new Functor("equal", 2);
                            f[0] = r.Body[i][j];
                            f[1] = var;
                            r.Body[i][j] = var;
                            additions.Add(f);
                        } else {
                            vars.Add(r.Body[i][j].Value);
                        }
                    }
                }
                // Each equality is inserted right after its source with an all-'b' binding, no
                // called rules and neutral statistics (cardinality 1, the source's running total,
                // safe, score 0), keeping the parallel lists aligned. Because its binding is all
                // 'b', the outer loop leaves it untouched when it reaches it.
                for (int j = 0; j < additions.Count; j++) {
                    r.Body.Insert(i + 1, additions[j]);
                    adornments.Insert(i + 2, new string('b', additions[j].Arity));
                    calledRules.Insert(i + 1, new List<Rule>());
                    if (m_ruleCompilationInfo.ContainsKey(r)) {
                        RuleCompilationInfo ri = m_ruleCompilationInfo[r];
                        ri.CardinalityEstimate.Insert(i + 1, 1.0);
                        ri.IntermediateProductRunningTotal.Insert(i + 1, ri.IntermediateProductRunningTotal[i]);
                        ri.Safety.Insert(i + 1, new string('s', additions[j].Arity));
                        ri.StructuralScore.Insert(i + 1, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one adorned rule's pipeline as a list in which supplementary and subgoal tables
        /// alternate. The list holds the head's input table (sup0) if any argument is bound, then
        /// for each body predicate an optional supplementary table of the carried variables
        /// followed by the subgoal table, and finally the head table. The list is consumed from its
        /// end in steps of two, each pair joined into the table after it, so an extra or missing
        /// entry would shift every join.
        /// </summary>
        private void CreateTables(Rule r, List<string> Adornments, List<List<Rule>> CalledRules) {
            r = PreCreateTables(r, Adornments, CalledRules);
            FixUnboundVarCoOccurence(r, Adornments, CalledRules);

            ValueConstraintHelper vcHelper = new ValueConstraintHelper(m_Query, this);
            ValueConstraintLists constraints = vcHelper.GetValueConstraints(r);

            // vars maps each bound head variable to whether it has already been placed in a table.
            Dictionary<string, bool> vars = new Dictionary<string, bool>();
            Set<RdfValue> sup0Vars = new Set<RdfValue>();

            //sup0 has all head variables that are bound
            int count = 0;
            for (int i = 0; i < r.Head.Arity; i++) {
                if (Adornments[0][i] == 'b') {
                    vars[r.Head[i].Value] = false;
                    count++;
                }
            }

            List<Functor> body = r.Body;
            Functor sup0 = null;
            List<Functor> tables = new List<Functor>();
            // The input table is named from the head name, head signature and head binding, and
            // its arguments are the bound head arguments in order.
            if (Adornments[0].Contains("b")) { //there is at least one binding
                string name = "_" + r.Head.Name + "_" + GetRuleSignature(r) + "_" + Adornments[0];
                sup0 = new Functor(name, count);
                sup0.SourceOffset = r.Head.SourceOffset;
                sup0.Metadata = r.Head.Metadata;
                count = 0;
                for (int j = 0; j < r.Head.Arity; j++) {
                    if (Adornments[0][j] == 'b') {
                        sup0[count++] = (RdfValue)r.Head[j];
                    }
                }
                Set<string> allVars = new Set<string>();
                for (int j = 0; j < body.Count; j++) {
                    for (int k = 0; k < body[j].Arity; k++) {
                        if (body[j][k] is RdfVar) {
                            allVars.Add(body[j][k].Value);
                        }
                    }
                }
                // Bound head variables that no body predicate uses are marked as placed at once.
                foreach (string v in new List<string>(vars.Keys)) {
                    if (!allVars.Contains(v))
                        vars[v] = true;     //set the head bound variables to output
                }
            }

            bool supDefined = false;

            for (int i = 0; i < body.Count; i++) {
                Functor sup = null;
                if (i > 0) {
                    //simple heuristic for statements to reduce memory consumption (large sup's of statements can cause problems)
                    string supName = "_" + r.Head.Name + "_" + (uint)r.GetHashCode() + "_" + i;

                    // Before predicate i (i > 0) a supplementary table is built from the variables
                    // carried so far.
                    if ((i > (CanOptimizeSuppl(r.Body[i]) ? 1 : 0)) || Adornments[0].Contains("b")) {
                        sup = new Functor(supName, sup0Vars.Count);
                        sup.SourceOffset = r.Body[i].SourceOffset;
                        sup.Metadata = r.Body[i].Metadata;
                        count = 0;
                        foreach (RdfValue v in sup0Vars) {
                            sup[count++] = (RdfValue)v;
                        }
                        tables.Add(sup);
                    }
                }

                string Name = MapFunctorName(body[i]);
                bool SetSup0 = (i == 0 && Adornments[0].Contains("b"));

                string sAdornment = "";
                // The subgoal table name is the mapped predicate name plus its binding, for
                // example "q_bf".
                Functor subgoal = new Functor(Name + "_" + Adornments[i + 1], body[i].Arity);
                subgoal.Metadata = body[i].Metadata;
                subgoal.SourceOffset = body[i].SourceOffset;
                for (int j = 0; j < body[i].Arity; j++) {
                    subgoal[j] = body[i][j];
                    // The first occurrence of a bound head variable is marked 'f' in sAdornment
                    // and added to the carried variables.
                    if (body[i][j] is RdfVar && vars.ContainsKey(body[i][j].Value) && !vars[body[i][j].Value]) {
                        sAdornment += "f";
                        vars[body[i][j].Value] = true;
                        sup0Vars.Add(body[i][j]);
                    } else {
                        sAdornment += Adornments[i + 1][j];
                    }
                }

                //these are used just to update the m_FunctorCardinality info
                GetCardinality(body[i], Adornments[i + 1]);
                GetCardinality(body[i], sAdornment);

                // For the first predicate, the input table goes in front of the subgoal and all of
                // its variables become carried.
                if (SetSup0) {
                    tables.Add(sup0);
                    for (int j = 0; j < sup0.Arity; j++) {
                        vars[sup0[j].Value] = true;
                        sup0Vars.Add(sup0[j]);
                    }
                    SetSup0 = false;
                    supDefined = true;
                    //this is an optimization to reduce memory by warning the query engine
                    //that the supplementary table will be the same size as its body (i.e. it is essentially a noop)
                    if (tables.Count > 1) {
                        string suppName = "_" + r.Head.Name + "_" + (uint)r.GetHashCode() + "_" + i + "a";
                        sup = new Functor(suppName, sup0Vars.Count);
                        sup.Metadata = r.Head.Metadata;
                        sup.SourceOffset = r.Head.SourceOffset;
                        int j = 0;
                        foreach (RdfValue v in sup0Vars) {
                            sup[j++] = (RdfValue)v;
                        }
                        tables.Add(sup);
                    }
                }

                tables.Add(subgoal);
                // Arguments with 'b' in the call binding, constants included, form the columns of
                // the callee's input table.
                List<RdfValue> boundVars = new List<RdfValue>();
                for (int j = 0; j < body[i].Arity; j++) {
                    if (Adornments[i + 1][j] == 'b')
                        boundVars.Add(body[i][j]);
                }
                // Each called rule with a body gets its input. If every input column is a
                // constant, the input is a single fact. Otherwise it is copied from the current
                // supplementary table, or from tables[0] when none exists for this step.
                for (int k = 0; k < CalledRules[i].Count; k++) {
                    if (CalledRules[i][k].Body.Count == 0)
                        continue;

                    Functor sub0 = new Functor(string.Format("_{0}_{1}_{2}", Name, GetRuleSignature(CalledRules[i][k]), Adornments[i + 1]), boundVars.Count);
                    int arg = 0;
                    for (int j = 0; j < boundVars.Count; j++) {
                        sub0[j] = boundVars[j];
                        arg += (boundVars[j] is RdfVar) ? 0 : 1;
                    }
                    if (arg == boundVars.Count) {
                        //this is only supported because of rdf:nil
                        if (sub0.Arity > 0)
                            AddFact(sub0);
                    } else {
                        if (sup == null)
                            sup = tables[0];

                        AddCopyTable(sup, sub0, constraints);
                    }
                }

                //if these are builtin functions
                if (CalledRules[i].Count == 0) {
                    // With no matching rules, a model function named by Name (minus any trailing
                    // <...> part) also gets an input table, named without a rule signature.
                    Match m = Regex.Match(Name, "([^<]*)(<[^>]*>)?$");
                    Function f = m_Model.GetFunction(m.Groups[1].Value);
                    if (f != null) {
                        Functor sub0 = new Functor(string.Format("_{0}_{1}", Name, Adornments[i + 1]), boundVars.Count);
                        int arg = 0;
                        for (int j = 0; j < boundVars.Count; j++) {
                            sub0[j] = boundVars[j];
                            arg += (boundVars[j] is RdfVar) ? 0 : 1;
                        }

                        if (arg == boundVars.Count) {
                            //this is only supported because of rdf:nil
                            AddFact(sub0);
                        } else {
                            if (sup == null)
                                sup = tables[0];

                            AddCopyTable(sup, sub0, constraints);
                        }
                    }
                }

                // The carried variables grow by this predicate's variables and are then cut to
                // those a later predicate or the head still uses, so the next supplementary table
                // holds only live columns.
                for (int j = 0; j < body[i].Arity; j++) {
                    if (body[i][j] is RdfVar)
                        sup0Vars.Add(body[i][j]);
                }

                Set<RdfValue> suppSucc = new Set<RdfValue>();
                for (int j = i + 1; j < body.Count; j++) {
                    for (int k = 0; k < body[j].Arity; k++) {
                        if (body[j][k] is RdfVar)
                            suppSucc.Add(body[j][k]);
                    }
                }
                for (int k = 0; k < r.Head.Arity; k++) {
                    suppSucc.Add(r.Head[k]);
                }
                foreach (RdfValue s in ((Set<RdfValue>)sup0Vars.Clone())) {
                    if (!suppSucc.Contains(s))
                        sup0Vars.Remove(s);
                }
                if (SetSup0 && supDefined) {
                    string suppName = "_" + r.Head.Name + "_" + (uint)r.GetHashCode() + "_" + i + "a";
                    sup = new Functor(suppName, sup0Vars.Count);
                    int j = 0;
                    foreach (RdfValue v in sup0Vars) {
                        sup[j++] = (RdfValue)v;
                    }
                    tables.Add(sup);
                    tables.Add(MakeSup0(sup0, vars));
                }
            }

            if (vars.Count > 0 && sup0 != null) {
                foreach (string s in vars.Keys) {
                    if (vars[s] == false) {
                        tables.Add(sup0);
                        break;
                    }
                }
            }

            Functor output = null;
            // When the last subgoal table has the head table's name and InputCanBeOutput is off,
            // the chain ends in a separate table "_head_supp_hash". That table is copied into the
            // head table afterwards, so the head is not written by a step that reads it.
            if (!m_options.InputCanBeOutput && tables.Count > 0 && r.Head.Name + "_" + Adornments[0] == tables[tables.Count - 1].Name) {
                output = new Functor(string.Format("_{0}_supp_{1}", r.Head.Name, r.GetHashCode()), r.Head.Arity);
                output.Metadata = r.Head.Metadata;
                output.SourceOffset = r.Head.SourceOffset;
                for (int i = 0; i < r.Head.Arity; i++) {
                    output[i] = r.Head[i];
                }
                tables.Add(output);
            }

            Functor head = new Functor(r.Head.Name + "_" + Adornments[0], r.Head.Arity);
            for (int i = 0; i < r.Head.Arity; i++) {
                head[i] = r.Head[i];
            }
            if (output == null)
                tables.Add(head);

            // A lone head table, as for a rule without a body and without bound arguments, becomes
            // a fact.
            if (tables.Count == 1) {
                AddFact(head);
            } else {
                // Example with five tables [sup0, q_b, sup1, r_bf, p_b]: sup1 and r_bf are joined
                // into p_b, then sup0 and q_b into sup1. With four tables the last step copies
                // tables[0] into tables[1].
                for (int i = tables.Count; i > 1; i -= 2) {
                    if (i > 2) {
                        AddJoinTable(tables[i - 3], tables[i - 2], tables[i - 1], constraints);
                    } else {
                        AddCopyTable(tables[i - 2], tables[i - 1], constraints);
                    }
                }
            }

            if (output != null) {
                AddCopyTable(output, head, constraints);
            }
        }

        private Functor MakeSup0(Functor sup0, Dictionary<string, bool> vars) {
            Functor sup = new Functor(sup0.Name, sup0.Arity);
            for (int i = 0; i < sup0.Arity; i++) {
                if (sup0[i] is RdfVar) {
                    if (vars.ContainsKey(sup0[i].Value) && vars[sup0[i].Value]) {
                        sup[i] = sup0[i];
                    } else {
                        sup[i] = new RdfVar(RdfUri.NewBlankNode().Value);
                    }
                } else {
                    sup[i] = sup0[i];
                }
            }
            return sup;
        }

        /// <summary>
        /// Subclass contract: AddFact emits dst as a fact, AddCopyTable fills dst from src, and
        /// AddJoinTable fills dst from the join of src1 and src2. The copy and join methods also
        /// receive the rule's value constraints.
        /// </summary>
        protected abstract void AddFact(Functor dst);
        protected abstract void AddCopyTable(Functor src, Functor dst, ValueConstraintLists vcs);
        protected abstract void AddJoinTable(Functor src1, Functor src2, Functor dst, ValueConstraintLists vcs);
        /// <summary>
        /// The name used for subgoal tables and input table names; the default keeps the predicate
        /// name.
        /// </summary>
        protected virtual string MapFunctorName(Functor f) {
            return f.Name;
        }

        /// <summary>
        /// Score for placing one predicate at a body position. index is its original slot, and
        /// badCount and productSizeWithCardinality describe this step. The total fields add the
        /// best continuation, rule is the reordered clone (set only for explored candidates), and
        /// scores holds the ranked continuations, or null at the end of the body.
        /// </summary>
        public class PredScore {
            public int index;
            public double cardinality;
            public int badCount, totalBadCount;
            public double productSizeWithCardinality, totalProductSize;
            public string safety;
            public Rule rule;
            public Set<string> unsafeVars;

            public List<PredScore> scores;

            /// <summary>
            /// Step ranking: fewer penalties first, then fewer estimated rows.
            /// </summary>
            public static int Compare(PredScore a, PredScore b) {
                int ret = Math.Sign(a.badCount - b.badCount);
                if (ret != 0)
                    return ret;

                return Math.Sign(a.productSizeWithCardinality - b.productSizeWithCardinality);
            }

            /// <summary>
            /// Chain ranking: explored candidates (those with a rule) come first, then fewer total
            /// penalties, then the smaller final row estimate.
            /// </summary>
            public static int CompareTotal(PredScore a, PredScore b) {
                if (a.rule != null && b.rule == null)
                    return -1;
                if (a.rule == null && b.rule != null)
                    return 1;

                int ret = Math.Sign(a.totalBadCount - b.totalBadCount);
                if (ret != 0)
                    return ret;

                return Math.Sign(a.totalProductSize - b.totalProductSize);
            }
        }
    }
}
