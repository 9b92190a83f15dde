/*
 * Holds the functions, rulebases and graph aliases a model resolves queries against, restores them
 * from an RdfSerializer and writes them back under the "rules", "aliases" and "functions"
 * relations. Subclasses supply GetGraphFunctor, which AddGraphAlias uses to check that the alias
 * is new and its target graph exists. Three built-in rulebases are compiled from embedded text
 * resources on demand: all three when Rules is first read, or one at a time through GetRuleBase.
 * Changing aliases, or replacing or removing a rulebase, clears the query cache.
 */
using System;
using System.Collections.Generic;
using Wintellect.PowerCollections;
using System.IO;
using System.Reflection;
using System.Collections;

namespace Garratia.Rdf
{
    public abstract class Model : IRdfSerializable
    {
        #region Properties

        internal QueryExecutionProfile LastQueryProfile
        {
            get 
            {
                // Created lazily, so reads never return null; assigning null makes the next read
                // start a fresh profile.
                if (_queryProfile == null)
                    _queryProfile = new QueryExecutionProfile();

                return _queryProfile; 
            }
            set { _queryProfile = value; }
        }

        #endregion

        protected Dictionary<string, Function> m_Functions = new Dictionary<string, Function>();
        protected Dictionary<string, List<Rule>> m_Rulebases = new Dictionary<string, List<Rule>>();
        /// <summary>
        /// Each alias maps to a set of graph names, so one alias can stand for several graphs and
        /// adding the same graph twice keeps one entry.
        /// </summary>
        protected Dictionary<string, Set<string>> m_GraphAlias = new Dictionary<string, Set<string>>();
		
		protected AbstractQueryCache m_QueryCache = new AbstractQueryCache();
		private bool _defaultRulesLoaded = false;

        private QueryExecutionProfile _queryProfile;
        
        public abstract Functor GetGraphFunctor(string graphUri);

        public Model()
		{

		}

		public Model(RdfSerializer serializer)
		{
			serializer.Register(this);
			
			List<DictionaryEntry<Rulebase>> rulebases = serializer.GetListRelation<DictionaryEntry<Rulebase>>((RdfUri)"rules");
			
			foreach(DictionaryEntry<Rulebase> entry in rulebases)
				m_Rulebases.Add(entry.Key, entry.Value);


            List<DictionaryEntry<RdfValueList>> aliases = serializer.GetListRelation<DictionaryEntry<RdfValueList>>((RdfUri)"aliases");
            foreach (DictionaryEntry<RdfValueList> entry in aliases)
            {
                var set = new Set<string>();

                // Only each value's string is kept; GetData writes the strings back as RdfLiteral
                // values.
                foreach (RdfValue value in entry.Value.RdfValues)
                    set.Add(value.Value);

                m_GraphAlias.Add(entry.Key, set);
            }
                
			List<DictionaryEntry<Function>> functions = serializer.GetListRelation<DictionaryEntry<Function>>((RdfUri)"functions");
			foreach(DictionaryEntry<Function> entry in functions)
				m_Functions.Add(entry.Key, entry.Value);
		}

		public virtual void GetData(RdfSerializer serializer)
		{
			List<DictionaryEntry<Rulebase>> rulebases = new List<DictionaryEntry<Rulebase>>();
			
			// Reads m_Rulebases directly rather than through Rules, so built-in rulebases are
			// saved only if they were already loaded.
			foreach(string key in m_Rulebases.Keys)
				rulebases.Add(new DictionaryEntry<Rulebase>(key, m_Rulebases[key] as Rulebase ?? new Rulebase(null, m_Rulebases[key])));

			serializer.AddRelation<DictionaryEntry<Rulebase>>((RdfUri)"rules", rulebases);


            List<DictionaryEntry<RdfValueList>> aliases = new List<DictionaryEntry<RdfValueList>>();

            foreach (string key in m_GraphAlias.Keys)
            {
                var rdfValues = new List<RdfValue>();
                foreach (string value in m_GraphAlias[key])
                    rdfValues.Add(new RdfLiteral(value));

                aliases.Add(new DictionaryEntry<RdfValueList>(key, new RdfValueList(rdfValues)));
            }
			
            serializer.AddRelation<DictionaryEntry<RdfValueList>>((RdfUri)"aliases", aliases);
			
			List<DictionaryEntry<Function>> functions = new List<DictionaryEntry<Function>>();
			foreach(string key in m_Functions.Keys)
				functions.Add(new DictionaryEntry<Function>(key, m_Functions[key]));
			
            
			serializer.AddRelation<DictionaryEntry<Function>>((RdfUri)"functions", functions);
		}
        
        public virtual AbstractQueryCache AbstractQueryCache
        {
            get { return m_QueryCache; }
            set { m_QueryCache = value; }
        }

        public virtual Dictionary<string, Function> Functions
        {
            get
            {
                return m_Functions;
            }
        }

        

        public virtual Dictionary<string, List<Rule>> Rules
        {
            get
            {
				// The first read registers the three built-in rulebases, replacing any entries
				// already stored under those names.
				LoadDefaultRules();
				
                return m_Rulebases;
            }
        }

        public virtual Dictionary<string, Set<string>> GraphAliases
        {
            get
            {
                return m_GraphAlias;
            }
        }

        public virtual void ClearQueryCache()
        {
            this.AbstractQueryCache.Clear();
        }

		private void LoadDefaultRules()
		{
			// Only the first call compiles the resources; later calls return at once.
			if (_defaultRulesLoaded) return;
			
			RegisterRuleBase("http://www.w3.org/2000/01/rdf-schema#", SparqlParser.CompileRulebase(GetResource("Garratia.Rdf.rdfs.txt"), this));
			RegisterRuleBase("http://www.w3.org/2002/07/owl#", SparqlParser.CompileRulebase(GetResource("Garratia.Rdf.owl.txt"), this));
            RegisterRuleBase("http://www.w3.org/2002/07/owl#v2", SparqlParser.CompileRulebase(GetResource("Garratia.Rdf.owl2.txt"), this));
			
			_defaultRulesLoaded = true;
		}
		
        public virtual void RemoveGraphAlias(string aliasName)
        {
            RemoveGraphAlias(aliasName, null);
        }

        public virtual void RemoveGraphAlias(string aliasName, string graphName) 
        {
            lock (m_GraphAlias)
            {
                // A null graphName drops the whole alias; otherwise one target is removed and the
                // alias goes once its set is empty, e.g. "a" → {g1, g2}: removing g1 leaves {g2},
                // then removing g2 deletes "a".
                if (graphName == null)
                {
                    m_GraphAlias.Remove(aliasName);
                }
                else
                {
                    if (!m_GraphAlias.ContainsKey(aliasName))
                        return;

                    m_GraphAlias[aliasName].Remove(graphName);

                    if (m_GraphAlias[aliasName].Count == 0)
                        m_GraphAlias.Remove(aliasName);
                }
            }

            // Runs even when nothing was removed.
            ClearQueryCache();
        }

        public virtual void AddGraphAlias(string aliasName, string graphName)
        {
            // Both checks run before the lock, so an alias that names an existing graph, or points
            // at an unknown graph, is rejected before anything changes.
            if (GetGraphFunctor(aliasName) != null)
                throw new Exception(string.Format("Graph alias name can not be the same as existing graph: {0}", aliasName));

            if (GetGraphFunctor(graphName) == null)
                throw new Exception(string.Format("Target graph for alias does not exist: {0}", graphName));            

            lock (m_GraphAlias)
            {
                // The set is created on first use of an alias; adding a graph already in it has no
                // effect.
                if (!m_GraphAlias.ContainsKey(aliasName))
                    m_GraphAlias[aliasName] = new Set<string>();

                m_GraphAlias[aliasName].Add(graphName);
            }

            ClearQueryCache();
        }

        public virtual string[] GetGraphAlias(string aliasName)
        {
            lock (m_GraphAlias)
            {
                // Unknown aliases give null, not an empty array; known ones give a new array, so
                // callers cannot change the stored set.
                if (!m_GraphAlias.ContainsKey(aliasName))
                    return null;

                return m_GraphAlias[aliasName].ToArray();
            }
        }

        public virtual  string[] GetGraphAliasNames()
        {
            lock (m_GraphAlias)
            {
                List<string> result = new List<string>(m_GraphAlias.Keys);
                return result.ToArray();
            }
        }


        public virtual void RegisterFunction(string name, Function function)
        {
            // Overwrites any function already under this name, then stamps the key into the
            // function's Name so the two match.
            m_Functions[name] = function;
            function.Name = name;
        }

        public virtual void UnregisterFunction(string name)
        {
            if(m_Functions.ContainsKey(name))
                m_Functions.Remove(name);
        }

        public virtual Function GetFunction(string name)
        {
            if(m_Functions.ContainsKey(name))
                return m_Functions[name];

            return null;
        }

        public virtual void RegisterRuleBase(string name, List<Rule> rulebase)
        {
            // The cache is cleared only when an existing name is replaced; registering a new name
            // leaves it intact.
            if (m_Rulebases.ContainsKey(name))
                this.ClearQueryCache();

            m_Rulebases[name] = rulebase;
        }

        public virtual void UnregisterRuleBase(string name)
        {
            if (m_Rulebases.ContainsKey(name))
            {
                m_Rulebases.Remove(name);
                this.ClearQueryCache();
            }
        }

        public virtual List<Rule> GetRuleBase(string name)
        {
			
            // Each built-in is compiled only when asked for and missing, without LoadDefaultRules,
            // so _defaultRulesLoaded stays false and a later read of Rules compiles all three
            // again and replaces them.
            if (name.CompareTo("http://www.w3.org/2000/01/rdf-schema#") == 0 && !m_Rulebases.ContainsKey(name))
            {
                RegisterRuleBase("http://www.w3.org/2000/01/rdf-schema#", SparqlParser.CompileRulebase(GetResource("Garratia.Rdf.rdfs.txt"), this));
            }
            else if (name.CompareTo("http://www.w3.org/2002/07/owl#") == 0 && !m_Rulebases.ContainsKey(name))
            {
                RegisterRuleBase("http://www.w3.org/2002/07/owl#", SparqlParser.CompileRulebase(GetResource("Garratia.Rdf.owl.txt"), this));
            }
            else if (name.CompareTo("http://www.w3.org/2002/07/owl#v2") == 0 && !m_Rulebases.ContainsKey(name))
            {
                RegisterRuleBase("http://www.w3.org/2002/07/owl#v2", SparqlParser.CompileRulebase(GetResource("Garratia.Rdf.owl2.txt"), this));
            }
            
            // Names with no registered rulebase give null.
            if(m_Rulebases.ContainsKey(name))
                return m_Rulebases[name];

            return null;
        }

        protected string GetResource(string resourceName)
        {
            // A missing resource yields a null stream, which the StreamReader constructor rejects
            // with ArgumentNullException; disposing the reader also closes the stream.
            Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
            using (StreamReader sr = new StreamReader(resourceStream))
            {
                return sr.ReadToEnd();
            }
        }
    }
}
