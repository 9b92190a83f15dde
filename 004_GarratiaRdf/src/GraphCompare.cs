/*
 * Compares two statement sources and collects the statements found only in the first (Deleted) and
 * only in the second (Inserted). The results go into two fresh multi-graph sources. Each Compare
 * call replaces Results and stores the options. The constructors that take sources run the
 * comparison at once, while the parameterless one leaves Results null until Compare is called.
 */
namespace Garratia.Rdf
{
    public class GraphCompareResults
    {
        public DataSource Inserted { get; set; }
        public DataSource Deleted { get; set; }
        public GraphCompareResults()
        {
            Inserted = new MultiGraphDataSource();
            Deleted = new MultiGraphDataSource();
        }
        public bool AreDifferent
        {
            // Either side being non-empty means the graphs differ; AreSame is the exact negation.
            get { return Inserted.Count != 0 || Deleted.Count != 0; }
        }
        public bool AreSame
        {
            get { return Inserted.Count == 0 && Deleted.Count == 0; }
        }
    }
    
    public class GraphCompare
    {
        private DataSource _graphA;
        private DataSource _graphB;
        public GraphCompareOptions Options { get; set; }

        public GraphCompareResults Results { get; protected set; } 

        public GraphCompare() {}
        public GraphCompare(DataSource a, DataSource b)
        {
            Compare(a, b);
        }

        public GraphCompare(DataSource a, DataSource b, GraphCompareOptions options)
        {
            Compare(a, b, options);
        }

        public void Compare(DataSource a, DataSource b)
        {
            Compare(a, b, GraphCompareOptions.None);
        }

        public void Compare(DataSource a, DataSource b, GraphCompareOptions options)
        {
            Results = new GraphCompareResults();
            Options = options;
            // A null side is replaced by a new GraphDataSource, so StrictCompare needs no null
            // handling.
            _graphA = a ?? new GraphDataSource();
            _graphB = b ?? new GraphDataSource();
            StrictCompare();
        }

        
        /// <summary>
        /// Two passes, each testing every statement of one graph with Contains on the other. Each
        /// missing statement is re-added with its context, subject, predicate and object. A
        /// statement present in both is never recorded.
        /// </summary>
        void StrictCompare()
        {
            foreach (Statement statement in _graphA.GetStatements())
                if (!_graphB.Contains(statement))
                    Results.Deleted.Add(statement.Context, statement.Subject, statement.Predicate, statement.Object);

            foreach (Statement statement in _graphB.GetStatements())
                if (!_graphA.Contains(statement))
                    Results.Inserted.Add(statement.Context, statement.Subject, statement.Predicate, statement.Object);


        }
    }
}
