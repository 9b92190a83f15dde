/*
 * Rewrites rule bodies by pattern: each stored rule pairs a list of functors to find with a list
 * to put in their place. Matching binds pattern variables to the values in the body, and the
 * replacement is built from those bindings. Rules are applied in list order, and each one runs
 * until it no longer matches. The rule list can be written to and rebuilt from an RdfSerializer
 * under the relation "rules".
 */
using System;
using System.Collections.Generic;

namespace Garratia.Rdf
{
    public class RuleRewriter : IRdfSerializable
    {
        /// <summary>
        /// One find/replace pair, serialized under the relations "find" and "replace".
        /// </summary>
        private class RuleRewriterRule : IRdfSerializable
        {
            public List<Functor> Find;
            public List<Functor> Replace;

            public RuleRewriterRule()
            {
            }

            public RuleRewriterRule(RdfSerializer serializer)
            {
                Find = serializer.GetListRelation<Functor>("find");
                Replace = serializer.GetListRelation<Functor>("replace");
            }

            public void GetData(RdfSerializer serializer)
            {
                serializer.AddRelation<Functor>("find", Find);
                serializer.AddRelation<Functor>("replace", Replace);
            }
        }

        private List<RuleRewriterRule> _rewriteRules = new List<RuleRewriterRule>();

        public RuleRewriter()
        {
        }

        public RuleRewriter(RdfSerializer serializer)
        {
            _rewriteRules = serializer.GetListRelation<RuleRewriterRule>("rules");
        }

        public void GetData(RdfSerializer serializer)
        {
            serializer.AddRelation<RuleRewriterRule>("rules", _rewriteRules);
        }

        public void AddRewriteRule(List<Functor> find, List<Functor> replace)
        {
            _rewriteRules.Add(new RuleRewriterRule { Find = find, Replace = replace });
        }

        /// <summary>
        /// A later rule sees the body as the earlier rules left it.
        /// </summary>
        public void RewriteRule(Rule rin)
        {
            for (int i = 0; i < _rewriteRules.Count; i++)
            {
                RewriteRule(rin, _rewriteRules[i].Find, _rewriteRules[i].Replace);
            }
        }

        public void RewriteQuery(AbstractQuery query)
        {
            foreach (Rule rule in query.Rules)
            {
                RewriteRule(rule);
            }
        }

        /// <summary>
        /// Each pass matches every pattern functor to a distinct body functor, removes the matched
        /// ones and appends the mapped replacements, repeating until a pattern functor finds no
        /// match.
        /// </summary>
        private void RewriteRule(Rule rin, List<Functor> pattern, List<Functor> replace)
        {
            bool rewritten = true;
            // what a replacement adds is not matched again, else a replacement that holds the pattern never ends
            List<Functor> added = new List<Functor>();
            while (rewritten)
            {
                // Bindings start fresh on each pass, so one match's variables never carry into the
                // next.
                Dictionary<RdfValue, RdfValue> varmap = new Dictionary<RdfValue, RdfValue>();
                List<int> matchIndexes = new List<int>();
                for (int i = 0; i < pattern.Count; i++)
                {
                    for (int j = 0; j < rin.Body.Count; j++)
                    {
                        // Takes the first unused body functor that matches and keeps that choice;
                        // the bindings it makes constrain the later pattern functors.
                        if (!matchIndexes.Contains(j) && !added.Contains(rin.Body[j]) && Matches(pattern[i], rin.Body[j], varmap))
                        {
                            matchIndexes.Add(j);
                            break;
                        }
                    }
                    // The count lags i+1 only when pattern[i] found nothing, which ends the
                    // rewrite.
                    if (matchIndexes.Count != i + 1)
                    {
                        return;
                    }
                }

                // An empty pattern matches nothing here; without this return, the loop would keep
                // appending the replacement.
                if (matchIndexes.Count == 0)
                    return;

                // Removing from the highest index down keeps the lower indexes valid, so [1,3]
                // removes 3 and then 1.
                matchIndexes.Sort((a, b) => b - a);
                for (int i = 0; i < matchIndexes.Count; i++)
                {
                    rin.Body.RemoveAt(matchIndexes[i]);
                }

                for (int i = 0; i < replace.Count; i++)
                {
                    added.Add(MapFunctor(replace[i], varmap));
                    rin.Body.Add(added[added.Count - 1]);
                }
            }
        }

        /// <summary>
        /// Copies the functor and puts each bound variable's value in its place; unbound arguments
        /// stay as they are. With ?x=a and ?y=b, q(?y,?x) becomes q(b,a).
        /// </summary>
        private Functor MapFunctor(Functor f, Dictionary<RdfValue, RdfValue> varmap)
        {
            Functor retval = new Functor(f.Name, f.Arity);
            for (int i = 0; i < f.Arity; i++)
            {
                if (varmap.ContainsKey(f[i]))
                {
                    retval[i] = varmap[f[i]];
                }
                else
                {
                    retval[i] = f[i];
                }
            }
            return retval;
        }

        /// <summary>
        /// Matches when name and arity agree and each argument fits. A pattern variable binds to
        /// the body value or must equal its earlier binding, and a pattern constant must equal the
        /// body value.
        /// </summary>
        private bool Matches(Functor f1, Functor f2, Dictionary<RdfValue, RdfValue> varmap)
        {
            if (f1.Arity != f2.Arity || f1.Name != f2.Name)
                return false;
            // Binds into a copy, so a failed match leaves the caller's bindings untouched.
            Dictionary<RdfValue, RdfValue> bound = new Dictionary<RdfValue, RdfValue>(varmap);
            for (int j = 0; j < f1.Arity; j++)
            {
                if (f1[j] is RdfVar)
                {
                    if (bound.ContainsKey(f1[j]))
                    {
                        if (bound[f1[j]] != f2[j])
                            return false;
                    }
                    else
                    {
                        bound[f1[j]] = f2[j];
                    }
                }
                else
                {
                    // A variable in the body never matches a constant in the pattern.
                    if (f2[j] is RdfVar)
                        return false;
                    else if (f2[j] != f1[j])
                        return false;
                }
            }
            // The new bindings are committed only after every argument has matched.
            foreach (KeyValuePair<RdfValue, RdfValue> kv in bound)
                varmap[kv.Key] = kv.Value;
            return true;
        }

    }
}
