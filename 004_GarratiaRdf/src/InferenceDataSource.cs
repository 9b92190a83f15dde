/*
 * Exposes the results of a rule-based query as a data source of inferred statements that is
 * refreshed as facts change. Construction copies the given source's statements into a private
 * multi-graph store, registers it in a client model as "source", compiles the query with a
 * dependency graph and executes it once. Add and Remove write to that private store, Remove also
 * reports the deleted row to the compiled query, and EndUpdateBatch re-executes the query. Lookups
 * read the three-column result table and answer only for a null context or the fixed null-context
 * URI.
 */
using System;
using System.Collections.Generic;
using Garratia.Rdf;

namespace Garratia.Rdf
{
    public class InferenceDataSource : DataSource
    {
        /// <summary>
        /// Compiled with RequiresDependencyGraph; Execute and OnRowDelete are called on it as facts
        /// change.
        /// </summary>
        private CompiledClientQuery     m_CompiledQuery;
        /// <summary>
        /// Result table of the compiled query; the lookups below fill columns 0, 1 and 2 with
        /// subject, predicate and object.
        /// </summary>
        private Table                   m_InferenceTable;
        /// <summary>
        /// Facts copied in Init from the constructor's source; later Add and Remove change only
        /// this copy, not that source.
        /// </summary>
        private MultiGraphDataSource    m_Source = new MultiGraphDataSource();
        /// <summary>
        /// Replaced by the model handed to the rulebase-list constructor; the query constructor
        /// keeps this new instance.
        /// </summary>
        private ClientModel             m_ClientModel = new ClientModel();

        #region DataSource
        /// <summary>
        /// A query with no result rule (ResultRuleIndex -1) is rejected before anything is copied
        /// or compiled.
        /// </summary>
        public InferenceDataSource(DataSource datasource, AbstractQuery query)
        {
            if (query.ResultRuleIndex == -1)
                throw new ArgumentException("Invalid query", "query");
            
            Init(datasource, query);
        }
        public InferenceDataSource(DataSource datasource, RdfUri rulebase) : this(datasource, new ClientModel(), new List<RdfUri>(new RdfUri[]{rulebase})) { }
        /// <summary>
        /// The model must be a ClientModel, because the cast throws otherwise. Builds SPARQL text
        /// with one "rulebase" line per URI, followed by a rulebase rule that constructs every
        /// triple and a fixed select; two URIs, for example, give two rulebase lines ahead of that
        /// fixed text.
        /// </summary>
        public InferenceDataSource(DataSource datasource, Model model, List<RdfUri> rulebase)
        {
            m_ClientModel = (ClientModel)model;

            string sparql = "";
            for (int j = 0; j < rulebase.Count; j++)
                sparql += string.Format
                    (@"rulebase {0}
                    ", rulebase[j]);

            sparql += @"
                rulebase( construct {?s ?p ?o} where {?s ?p ?o})
                select <x>
                where {?s ?p ?o}
               ";

            AbstractQuery q = new SparqlParser().Compile(Garratia.Sparql.SparqlExpression.Parse(sparql), model);

            // The first rule whose head is statement/3 becomes the result rule; if none matches,
            // ResultRuleIndex stays as the parser left it.
            for (int j = 0; j < q.Count; j++)
            {
                Rule r = q.GetRule(j);
                if (r.Head.Signature == "statement/3")
                {
                    q.ResultRuleIndex = j;
                    break;
                }
            }

            Init(datasource, q);
        }
        protected void Init(DataSource datasource, AbstractQuery query)
        {
            this.m_context = "http://www.garratia.com/rdfserver#null";

            // Statements are copied here once; the source passed in is not kept afterwards.
            m_Source.Add(datasource.GetStatements());

            m_ClientModel.DataSources["source"] = m_Source;

            // Adds the "source" graph under the null-context URI to the query's data sources
            // before compiling, so the rules see the copied facts.
            query.DataSources.Add(new DataSourceDescription(m_ClientModel.GetGraphFunctor("source"), "http://www.garratia.com/rdfserver#null"));

            m_CompiledQuery = m_ClientModel.Compile(query, new AbstractQueryCompilerOptions() {RequiresDependencyGraph = true });
            m_InferenceTable = m_CompiledQuery.Results;
            // Two extra orderings, one leading with predicate and one leading with object, for
            // lookups that fix those columns.
            m_InferenceTable.AddIndex(new int[] { 1, 2, 0 });
            m_InferenceTable.AddIndex(new int[] { 2, 0, 1 });
            m_CompiledQuery.Execute();

            // Every lookup builds three-value rows, so a result table of any other width is
            // rejected.
            if (m_InferenceTable.ColumnCount != 3)
                throw new ArgumentException("Invalid defining query for InferenceDataSource");            
        }
        public DataSource Facts
        {
            get { return m_Source; }
        }
        protected override Table TrackedTable
        {
            get { return m_InferenceTable; }
        }
        #endregion

        #region Add Remove
        /// <summary>
        /// Wrapped in a batch so that closing it runs the compiled query and the results take the
        /// new fact into account.
        /// </summary>
        public override bool Add(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            BeginUpdateBatch();
            bool yes = m_Source.Add(context, subject, predicate, obj);
            EndUpdateBatch();
            return yes;
        }                
        /// <summary>
        /// One batch around all additions; each per-statement Add opens and closes its own batch
        /// inside it.
        /// </summary>
        public override void Add(IEnumerable<Statement> statements)
        {
            BeginUpdateBatch();
            foreach (Statement statement in statements)
                Add(statement);
            EndUpdateBatch();
        }
        /// <summary>
        /// Removes only the first stored statement matching the pattern, reports it to the compiled
        /// query through OnRowDelete, and returns true; returns false when nothing matches.
        /// </summary>
        public override bool Remove(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            foreach (Statement statement in m_Source.GetStatements(context, subject, predicate, obj))
            {
                BeginUpdateBatch();
                m_Source.Remove(statement);
                m_CompiledQuery.OnRowDelete(statement);
                EndUpdateBatch();
                return true;
            }
            return false;
        }
        public override void Remove(IEnumerable<Statement> statements)
        {
            BeginUpdateBatch();
            foreach (Statement statement in statements)
                Remove(statement);
            EndUpdateBatch();
        }

        /// <summary>
        /// Executes the compiled query while m_nBatch is still 1, before the base class closes the
        /// batch.
        /// </summary>
        public override void EndUpdateBatch()
        {
            if (m_nBatch == 1)
                m_CompiledQuery.Execute();

            base.EndUpdateBatch();
        }
        # endregion

        #region Search
        public override long GetCount(Statement statement)
        {
            // A context that is an RdfUri other than the null-context URI gives 0; a null context
            // is not an RdfUri, so it falls through and is looked up.
            if (statement.Context is RdfUri && (RdfUri)statement.Context != "http://www.garratia.com/rdfserver#null")
                return 0;

            // Subject, predicate and object go to columns 0 to 2, the layout the two extra indexes
            // in Init are built over.
            TableRow tr = new TableRow(3);
            tr[0] = statement.Subject;
            tr[1] = statement.Predicate;
            tr[2] = statement.Object;
            return this.m_InferenceTable.GetCount(tr);
        }
        public override double GetSelectivity(Statement statement)
        {
            if (statement.Context is RdfUri && (RdfUri)statement.Context != "http://www.garratia.com/rdfserver#null")
                return 0;

            TableRow tr = new TableRow(3);
            tr[0] = statement.Subject;
            tr[1] = statement.Predicate;
            tr[2] = statement.Object;
            return this.m_InferenceTable.GetSelectivity(tr);
        }
        public override bool Contains(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            if (context is RdfUri && (RdfUri)context != "http://www.garratia.com/rdfserver#null")
                return false;

            TableRow tr = new TableRow(3);
            tr[0] = subject;
            tr[1] = predicate;
            tr[2] = obj;
            return m_InferenceTable.Contains(tr);
        }
        public override IEnumerable<Statement> GetStatements(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            if (context is RdfUri && (RdfUri)context != "http://www.garratia.com/rdfserver#null")
                return new Statement[0];
                
            TableRow tr = new TableRow(3);
            tr[0] = subject;
            tr[1] = predicate;
            tr[2] = obj;
            return new Statements(m_InferenceTable.Find(tr));
        }
        /// <summary>
        /// Shorthand that fixes the context to the null-context URI.
        /// </summary>
        public bool IsInferred(RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            return IsInferred((RdfUri)"http://www.garratia.com/rdfserver#null", subject, predicate, obj);
        }
        /// <summary>
        /// True only for a triple that is in the result table and is not also a stored fact; a
        /// triple present in both counts as asserted, not inferred.
        /// </summary>
        public bool IsInferred(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            if (context != "http://www.garratia.com/rdfserver#null")
                return false;

            TableRow tr = new TableRow(3);
            tr[0] = subject;
            tr[1] = predicate;
            tr[2] = obj;
            
            if (m_InferenceTable.Contains(tr) && !m_Source.Contains(context, subject, predicate, obj))
                return true;
            else
                return false;
        }        
        #endregion Search
    }
    /// <summary>
    /// An inference source over the OWL rulebase, built through the single-rulebase constructor
    /// with a new ClientModel.
    /// </summary>
    public class OwlDataSource : InferenceDataSource
    {
        public OwlDataSource(DataSource datasource) : base(datasource, "http://www.w3.org/2002/07/owl#") { }
    }
}
