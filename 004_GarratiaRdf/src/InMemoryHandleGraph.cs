using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Wintellect.PowerCollections;
using System.Linq;
using System.IO;

namespace Garratia.Rdf
{
    /// <summary>
    /// This class provides a handle-based triple store implementation using the Table class.
    /// </summary>
    public class InMemoryHandleGraph : GraphDataSource
    {
        private InMemoryHandleGraphHandleResolver _resolver = null;

        /// <summary>
        /// This constructor creats an arity-3 handle mode.
        /// </summary>
        public InMemoryHandleGraph()
            : this(3)
        {
        }

        private OrderedDictionary<RdfValue, RdfValue> _handles = 
            new OrderedDictionary<RdfValue, RdfValue>();

        // The hashing function to use
        private MD5 _md5Hasher = MD5.Create();

        /// <summary>
        /// This constructor creates a table with the specified arity.
        /// </summary>
        /// <param name="arity">3 or 4</param>
        public InMemoryHandleGraph(int arity)
        {
            // just call the base class constructor, then add (build) the default indices
            if (arity == 3)
            {
                m_context = GetHandle(m_context);
            }
            else
            {
                m_context = null;
                base.Init(new Table(4), 4);
            }
        }

        /// <summary>
        /// Returns the set of Handle:Value bindings managed by this handle graph.
        /// </summary>
        public OrderedDictionary<RdfValue, RdfValue> Handles
        {
            get { return _handles; }
        }

        #region IDataSource
        /// <summary>
        /// Adds a statement to the graph.
        /// </summary>
        /// <param name="context">The context URI</param>
        /// <param name="subject">The subject URI</param>
        /// <param name="predicate">The predicate URI</param>
        /// <param name="obj">The object value</param>
        /// <returns>True if the statement does not already exist in the data store; False if it does</returns> 
        public override bool Add(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            return base.Add(
                (RdfUri)GetHandle(context),
                (RdfUri)GetHandle(subject),
                (RdfUri)GetHandle(predicate),
                GetHandle(obj));
        }
        /// <summary>
        /// Removes a statement from the graph.
        /// </summary>
        /// <param name="context">The context URI</param>
        /// <param name="subject">The subject URI</param>
        /// <param name="predicate">The predicate URI</param>
        /// <param name="obj">The object value</param>
        /// <returns>True if the statement exists in the graph; False if it does not.</returns>
        public override bool Remove(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            Statement s = new Statement();

            if ((s.Context = GetHandle(context)) == null) return false;
            if ((s.Subject = GetHandle(subject)) == null) return false;
            if ((s.Predicate = GetHandle(predicate)) == null) return false;
            if ((s.Object = GetHandle(obj)) == null) return false;

            return base.Remove(s.Context, s.Subject, s.Predicate, s.Object);
        }
        /// <summary>
        /// Performs a cardinality estimate for the specified parameters.
        /// </summary>
        /// <param name="statement"></param>
        /// <param name="colmask"></param>
        /// <param name="constraints"></param>
        /// <returns></returns>
        public override double GetCardinality(Statement statement, ColumnSelector colmask, ValueConstraintLists constraints)
        {
            return base.GetCardinality(
                new Statement(
                    (RdfUri)GetHandle(statement.Context),
                    (RdfUri)GetHandle(statement.Subject),
                    (RdfUri)GetHandle(statement.Predicate),
                    GetHandle(statement.Object)), colmask, constraints);
        }
        #endregion

        #region IRdfQueryable
        /// <summary>
        /// Performs a statement search against the graph. This method will return a sequence of statements
        /// that match the specified parameters.
        /// </summary>
        /// <param name="context">The statement Context parameter. null acts as a wildcard.</param>
        /// <param name="subject">The statement Subject parameter. null acts as a wildcard.</param>
        /// <param name="predicate">The statement Predicate parameter. null acts as a wildcard.</param>
        /// <param name="obj">The statement Object parameter. null acts as a wildcard.</param>
        /// <returns>A sequence containing all of the statements in the data store that match the specified parameters.</returns>
        public override IEnumerable<Statement> GetStatements(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            // don't need to resolve this data - leave as handles
            return base.GetStatements(context, subject, predicate, obj);
        }
        public override IEnumerable<Statement> GetStatements(RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            foreach (Statement st in base.GetStatements(
                (RdfUri)GetHandle(subject),
                (RdfUri)GetHandle(predicate),
                GetHandle(obj)))
                yield return new Statement(
                    (RdfUri)GetValue((RdfHandle)st.Context),
                    (RdfUri)GetValue((RdfHandle)st.Subject),
                    (RdfUri)GetValue((RdfHandle)st.Predicate),
                    GetValue((RdfHandle)st.Object));

        }
        /// <summary>
        /// Performs a statement search against the graph. This method will return a sequence of statements
        /// that match the specified parameters.
        /// </summary>
        /// <param name="context">The statement Context parameter. null acts as a wildcard.</param>
        /// <param name="subject">The statement Subject parameter. null acts as a wildcard.</param>
        /// <param name="predicate">The statement Predicate parameter. null acts as a wildcard.</param>
        /// <param name="obj">The statement Object parameter. null acts as a wildcard.</param>
        /// <param name="parameters">Optional query context object that provides a mechanism for the 
        /// caller to pass additional information about the request, such as how many rows will be 
        /// required and the resolution of complex values.</param>
        /// <returns>A sequence containing all of the statements in the data store that match the specified parameters.</returns>
        public override IEnumerable<Statement> GetStatements(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj, QueryContext parameters)
        {            
            // if the caller doesn't have delayed resolution enabled, then wrap the results
            foreach (Statement st in base.GetStatements((RdfUri)GetHandle(context), (RdfUri)GetHandle(subject), (RdfUri)GetHandle(predicate), GetHandle(obj), parameters))
            {
                if (parameters != null && parameters.DelayedResolution)
                {
                    yield return st;
                }
                else
                {
                    yield return new Statement(
                        (RdfUri)GetValue((RdfHandle)st.Context),
                        (RdfUri)GetValue((RdfHandle)st.Subject),
                        (RdfUri)GetValue((RdfHandle)st.Predicate),
                        GetValue((RdfHandle)st.Object));
                }
            }
        }
        #endregion

        public override long Count
        {
            get
            {
                return base.Count;
            }
        }

        public void DumpStatistics(string filename)
        {
            File.WriteAllText(filename, _tableStats.Dump());
        }
 
        #region IHandleManager

        /// <summary>
        /// This method adds a value to the backing storage.
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="value"></param>
        public override void AddHandle(RdfHandle handle, RdfValue value)
        {
            if (!_handles.ContainsKey(handle))
            {
                _handles[handle] = value;
            }
        }
        /// <summary>
        /// Gets a handle for the specified value.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public RdfHandle GetHandle(RdfValue val)
        {
            if (val == null) return (RdfHandle)val;
            RdfHandle handle;
            if (val is RdfHandle)
            {
                handle = (RdfHandle)val;
            }
            else
            {
                handle = Hash(val);
                if (!_handles.ContainsKey(handle))
                {
                    _handles[handle] = val;
                }
            }
            var handles = _handles.Range(handle, true, handle, true);
            if (handles.Count == 0) return null;
            return (RdfHandle)handles.First().Key;
        }
        /// <summary>
        /// Gets the value for the specified handle.
        /// </summary>
        /// <param name="handle"></param>
        /// <returns></returns>
        public RdfValue GetValue(RdfHandle handle)
        {
            if (_handles.ContainsKey(handle))
            {
                return _handles[handle];
            }
            return null;
        }
        /// <summary>
        /// Return the handle that represents the specified value.
        /// </summary>
        /// <param name="value">The value to create a hash for.</param>
        /// <returns>The hash of the value.</returns>
        private RdfHandle Hash(RdfValue value)
        {
            // hashing function: use the full 16-byte hash
            return new RdfHandle(
                _md5Hasher.ComputeHash(RdfValue.ToBytes(value)),
                GetResolver());
        }
        #endregion

        public override RdfHandleResolver GetResolver()
        {
            if (_resolver == null)
            {
                _resolver = new InMemoryHandleGraphHandleResolver(this);
            }
            return _resolver;
        }
        /// <summary>
        /// This function matches a series of statements against the provided data source. 
        /// This method will return one result per matched statement in the data source, and
        /// the matchings are cumulative.
        /// </summary>
        /// <param name="statements">The set of statements to match.</param>
        /// <param name="colmask">A mask to define which columns should be the basis for matching.</param>
        /// <param name="parameters">The parameter object. May be null.</param>
        /// <returns></returns>
        public override IEnumerable<Statement> BulkMatch(IEnumerable<Statement> statements, ColumnSelector colmask, QueryContext parameters)
        {
            if (parameters != null)
            {
                foreach (Statement st1 in statements)
                {
                    foreach (Statement st2 in GetStatements(st1.Context, st1.Subject, st1.Predicate, st1.Object, parameters))
                    {
                        if (MatchesConstraints(st2, parameters.ValueConstraints))
                        {
                            yield return st2;
                        }
                    }
                }
            }
            else
            {
                foreach (Statement st in statements)
                {
                    foreach (Statement st1 in GetStatements(st))
                    {
                        yield return st1;
                    }
                }
            }
        }

        private bool MatchesConstraints(Statement st, ValueConstraints vcs)
        {
            return true;
        }
    }
    /// <summary>
    /// An in-memory multi-graph.
    /// </summary>
    public class InMemoryHandleMultiGraph : InMemoryHandleGraph
    {
        /// <summary>
        /// Constructs an in-memory handle multigraph. The backing data store is initially empty.
        /// </summary>
        public InMemoryHandleMultiGraph()
            : base(4)
        {
        }
    }

    /// <summary>
    /// This class is the base class for all handle resolvers.
    /// </summary>
    public class RdfHandleResolver
    {
        /// <summary>
        /// Clears the resolver cache.
        /// </summary>
        public virtual void ClearCache()
        {
        }
        /// <summary>
        /// Resolves a handle into a value.
        /// </summary>
        /// <param name="v">The handle.</param>
        /// <returns>The value mapped to the particular handle.</returns>
        public virtual RdfValue GetValue(RdfValue v)
        {
            return v;
        }
        /// <summary>
        /// This method resolves a value into a handle.
        /// </summary>
        /// <param name="v">The value</param>
        /// <returns>The handle.</returns>
        public virtual RdfHandle GetHandle(RdfValue v)
        {
            return null;
        }
        public virtual void CacheValues(IEnumerable<RdfValue> values)
        {
        }
        public virtual void CacheHandles(IEnumerable<RdfValue> values)
        {
        }
        public virtual void CreateGraphHandles(IEnumerable<RdfValue> values, RdfUri graphUri)
        {
        }
        public virtual void CacheGraphValues(IEnumerable<RdfValue> values, RdfUri graphUri)
        {
        }
        public virtual void CacheGraphHandles(IEnumerable<RdfValue> values, RdfUri graphUri)
        {
        }

        public virtual RdfValue GetGraphValue(RdfValue v, RdfUri graphUri)
        {
            return v;
        }
        public virtual RdfHandle GetGraphHandle(RdfValue v, RdfUri graphUri)
        {
            return null;
        }
        /// <summary>
        /// This method returns an aggregating resolver if there is one available, 
        /// otherwise, this method returns null.
        /// </summary>
        /// <returns>An aggregating resolver.</returns>
        public virtual RdfHandleResolver GetAggregator()
        {
            return null;
        }
        /// <summary>
        /// This method returns the hashing size.
        /// </summary>
        public virtual int HashSize { get { return 8; } }
    }
}
