using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Xml.Schema;
using System.Net.Cache;
using System.Reflection;
using System.Runtime.CompilerServices;

using Wintellect.PowerCollections;
using Enumerable = System.Linq.Enumerable;

namespace Garratia.Rdf
{
/// <summary>
/// Base class for a Datasource object. The primary method that has
/// to be processed is the GetStatements method which returns
/// all the statements in the datasource that match a certain pattern.
/// 
/// The GetStatements method has to match the semantics of triple patterns.
/// For most datasources, the arity of a RDF triple (the number of ordered
/// values in an RDF statement) is three. However, it is concievable to
/// store lists with arity of two or greater as RDF values.
/// </summary>
public abstract class DataSource : IRdfSerializable
{
    #region Protected members
    protected RdfUri m_context = null;
    protected int m_nBatch;
    protected long m_BatchSize;
    #endregion

    #region Event engine
    public virtual long BatchSize { get { return m_BatchSize; } set { m_BatchSize = value; } }

    private EventHandler<DataSourceChangeEventArgs> m_ChangedRows;
    /// <summary>
    /// Raised when the datasource changes
    /// </summary>
    public event EventHandler<DataSourceChangeEventArgs> ChangedRows
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { m_ChangedRows += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { m_ChangedRows -= value; }
    }

    public RdfNode this[RdfUri subject]
    {
        get { return new RdfNode(this, subject); }
    }


    public virtual int Arity
    {
        get
        {
            if (m_context != null)
                return 3;
            return 4;
        }
    }

    public virtual RdfUri Context
    {
        get { return m_context; }
    }

    public virtual bool UseBulkMatches
    {
        get
        {
            return false;
        }
        set {}
    }

    public virtual bool SupportsRemoteQuery { get { return false; } }

    public virtual IEnumerable<string> GetSupportedConstraints()
    {
        yield break;
    }

    protected virtual Table TrackedTable { get { return null; } }

    public virtual long Count { get { return TrackedTable != null ? TrackedTable.RowCount : 0; } }

    #endregion

    #region Virtual methods
    public virtual IEnumerable<Statement> GetStatements()
    {
        return GetStatements(null, null, null, null);
    }

    public virtual IEnumerable<Statement> BulkMatch(IEnumerable<Statement> statements, ColumnSelector colmask, QueryContext parameters)
    {
        foreach (Statement st in statements)
            foreach (Statement res in GetStatements(st))
                yield return res;
    }

    public virtual IEnumerable<RdfNode> GetSubjects()
    {
        Wintellect.PowerCollections.Set<RdfNode> subjects = new Wintellect.PowerCollections.Set<RdfNode>();
        foreach (Statement st in GetStatements(null, null, null))
            subjects.Add(new RdfNode(this, st.Subject));
        return subjects;
    }

    /// <summary>
    /// Returns an enumerable set of statements that match the given
    /// input. NULL parameters mean that they will match anything.
    /// </summary>
    /// <param name="subject">The subject of the Statement.</param>
    /// <param name="predicate">The predicate of the Statement.</param>
    /// <param name="obj">The object of the Statement.</param>
    /// <returns>A set of matching statements.</returns>
    public virtual IEnumerable<Statement> GetStatements(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
    {
        throw new NotSupportedException();
    }

    public virtual IEnumerable<Statement> GetStatements(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj, QueryContext parameters)
    {
        return GetStatements(context, subject, predicate, obj);
    }

    public virtual IEnumerable<Statement> GetStatements(RdfUri subject, RdfUri predicate, RdfValue obj)
    {
        return GetStatements(this.m_context == null ? new RdfUri("http://www.garratia.com/rdfserver#null") : m_context, subject, predicate, obj);
    }

    public virtual IEnumerable<Statement> GetStatements(Statement statement)
    {
        return GetStatements(statement.Context, statement.Subject, statement.Predicate, statement.Object);
    }

    public virtual IEnumerable<TableRow> RemoteQuery(RemoteQueryExpression query, IEnumerable<TableRow> bindings, QueryContext ctx)
    {
        yield break;
    }

    public virtual void Add(IEnumerable<Statement> statements)
    {
        this.BeginUpdateBatch();
        foreach (Statement st in statements)
            Add(st);
        this.EndUpdateBatch();
    }

    public virtual void Add(IEnumerable<Statement> statements, RdfUri context)
    {
        this.BeginUpdateBatch();
        foreach (Statement st in statements)
            this.Add(context, st.Subject, st.Predicate, st.Object);
        this.EndUpdateBatch();
    }

    public virtual bool Add(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
    {
        throw new NotSupportedException();
    }

    public virtual bool Add(RdfUri subject, RdfUri predicate, RdfValue obj)
    {
        return this.Add(this.m_context == null ? new RdfUri("http://www.garratia.com/rdfserver#null") : m_context, subject, predicate, obj);
    }

    public virtual bool Add(Statement statement)
    {
        return Add(statement.Context, statement.Subject, statement.Predicate, statement.Object);
    }

    /// <summary>
    /// Removes a statement from the datasource.
    /// </summary>
    /// <param name="subject">The subject of the Statement.</param>
    /// <param name="predicate">The predicate of the Statement.</param>
    /// <param name="obj">The object of the Statement.</param>
    /// <returns>True if a statement was removed, false otherwise</returns>
    public virtual bool Remove(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Removes a statement from the datasource.
    /// </summary>
    /// <param name="subject">The subject of the Statement.</param>
    /// <param name="predicate">The predicate of the Statement.</param>
    /// <param name="obj">The object of the Statement.</param>
    /// <returns>True if a statement was removed, false otherwise</returns>
    public virtual bool Remove(RdfUri subject, RdfUri predicate, RdfValue obj)
    {
        return Remove(this.m_context == null ? new RdfUri("http://www.garratia.com/rdfserver#null") : m_context, subject, predicate, obj);
    }

    public virtual void Remove(IEnumerable<Statement> statements)
    {
        this.BeginUpdateBatch();
        foreach (Statement st in statements)
            Remove(st);
        this.EndUpdateBatch();
    }

    public virtual bool Remove(Statement statement)
    {
        return Remove(statement.Context, statement.Subject, statement.Predicate, statement.Object);
    }


    /// <summary>
    /// Returns true if the data source contains the given triple.
    /// </summary>
    public virtual bool Contains(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
    {
        throw new NotSupportedException();
    }


    public virtual bool Contains(RdfUri subject, RdfUri predicate, RdfValue obj)
    {
        return Contains(this.m_context == null ? new RdfUri("http://www.garratia.com/rdfserver#null") : m_context, subject, predicate, obj);
    }

    public virtual bool Contains(Statement statement)
    {
        return Contains(statement.Context, statement.Subject, statement.Predicate, statement.Object);
    }

    /// <summary>
    /// Called when a datasource is added to a query model, before querying.
    /// </summary>
    public virtual void OnRegister(ClientModel clientModel)
    {
    }

    /// <summary>
    /// Called when a datasource is removed from a query model, before querying.
    /// </summary>
    public virtual void OnUnregister(ClientModel clientModel)
    {
    }

    public virtual void OnBeforeExecute(AbstractQuery query)
    {
    }

    public virtual long GetCount(Statement statement)
    {
        return GetCount(statement, null);
    }

    public virtual long GetCount(Statement statement, ValueConstraintLists constraints)
    {
        if (TrackedTable != null)
        {
            if (TrackedTable.ColumnCount == 3)
                return TrackedTable.GetCount(statement.SubRow(1));
            else
                return TrackedTable.GetCount(statement);
        }

        // has to make the inverse calculation
        return (long)(GetSelectivity(statement) * Count);
    }

    // These method signatures are a bit confusing in terms of ordering.  "colmask" describes *all* of the terms (like the result of a query) while "statement" contains the bound values to constrain the result.
    // It's also a bit wasteful to compute and return the RDF values of the items...
    public virtual double GetCardinality(Statement statement, ColumnSelector colmask, ValueConstraintLists constraints, out int penalty)
    {
        penalty = 0;
        return GetCardinality(statement, colmask, constraints);
    }

    public virtual double GetCardinality(Statement statement, ColumnSelector colmask, ValueConstraintLists constraints)
    {
        // compute the cardinality of this statement

        Statement all = new Statement(null, null, null, null);
        if ((colmask & ColumnSelector.C) != 0) all.Context = RdfUri.NewBlankNode();
        if ((colmask & ColumnSelector.S) != 0) all.Subject = RdfUri.NewBlankNode();
        if ((colmask & ColumnSelector.P) != 0) all.Predicate = RdfUri.NewBlankNode();
        if ((colmask & ColumnSelector.O) != 0) all.Object = RdfUri.NewBlankNode();

        double fullSelectivity = GetSelectivity(all);
        long fullCount = Count;
        
        double negotiatedCount = GetCount(statement, constraints);

        double querySelectivity = GetSelectivity(statement);

        // if the query didn't look like the full table then reduce the cardinality
        // by the "uniqueness" of the query.  E.g, if the query is a pattern like
        // foo(?, 53, 54, ?) then the cardinality is significantly less than the
        // average table row in foo
        if (statement.Context != null || statement.Subject != null || statement.Predicate != null || statement.Object != null)
            return fullSelectivity * fullCount * (negotiatedCount / (querySelectivity * fullCount));
        return fullSelectivity * fullCount;
    }

    /// <summary>
    /// Returns the statistical chance a statement exists in the datasource.
    /// for bnode values, the value for that column is therefore 1/count.
    /// </summary>
    public virtual double GetSelectivity(Statement statement)
    {
        if (TrackedTable != null)
            return TrackedTable.GetSelectivity(statement);

        double count = this.Count;
        if (count == 0)
            return 0; // no statements, and no chance for finding the statement

        double offset = count;
        double result = Math.Pow(offset, 1.0 / statement.Count);
        for (int i = 0; i < statement.Count; i++)
            if (statement[i] != null && !(statement[i] is RdfNull))
                offset = offset / result;

        return offset / count;
    }

    public virtual DataSource GetBulkLoadDataSource()
    {
        return null;
    }

    /// <summary>
    /// Formats the datasource into an RDF serialization format specified by
    /// the given RdfFormatter derivative.
    /// </summary>
    /// <typeparam name="T">The RdfFormatter used to serialize the datasource</typeparam>
    /// <returns></returns>
    public virtual string Format<T>()
        where T : RdfFormatter, new()
    {
        T h = new T();
        h.DataSource = this;
        h.Options = new RdfFormatterOptions();
        return h.Write();
    }

    /// <summary>
    /// Serializes the datasource into an RDF serialization format specified by
    /// the given RdfFormatter derivative.
    /// </summary>
    /// <typeparam name="T">The RdfFormatter used to serialize the datasource</typeparam>
    /// <param name="options">RdfFormatterOptions</param>
    public virtual string Format<T>(RdfFormatterOptions options)
        where T : RdfFormatter, new()
    {
        T h = new T();
        h.DataSource = this;
        h.Options = options;
        return h.Write();
    }

    /// <summary>
    /// Serializes the datasource into an RDF serialization format specified by
    /// the given RdfFormatter derivative.
    /// </summary>
    /// <typeparam name="T">The RdfFormatter used to serialize the datasource</typeparam>
    public virtual void Format<T>(TextWriter textWriter)
        where T : RdfFormatter, new()
    {
        T h = new T();
        h.DataSource = this;
        h.Options = new RdfFormatterOptions();
        h.Write(textWriter);
        textWriter.Flush();
    }

    /// <summary>
    /// Serializes the datasource into an RDF serialization format specified by
    /// the given RdfFormatter derivative.
    /// </summary>
    /// <typeparam name="T">The RdfFormatter used to serialize the datasource</typeparam>
    public virtual void Format<T>(TextWriter textWriter, RdfFormatterOptions options)
        where T : RdfFormatter, new()
    {
        T h = new T();
        h.DataSource = this;
        h.Options = options;
        h.Write(textWriter);
        textWriter.Flush();
    }

    /// <summary>
    /// Reads an Rdf serialization (RDF/XML, N-Triples, N-Quads or Turtle) and parses
    /// the information into the datasource.
    /// 
    /// The RDF parser is highly synthetic and directly generates datasource level calls.
    /// This caused some relatively high overheard for some data sources (like the relational
    /// based data sources.)
    /// For these types of datasources one may want to implement the ability to prebatch
    /// a load to bypass overhead during the load.
    /// </summary>
    public virtual int Read(string input)
    {
        if (AutoDetect.IsRdfXml(input))
            return this.Read<RdfXmlReader>(input);
        else if (AutoDetect.IsNTriples(input))
            return this.Read<NTriplesReader>(input);
        else if (AutoDetect.IsNQuads(input))
            return this.Read<QuadReader>(input);
        else
            return this.Read<TurtleReader>(input);
    }

    public virtual int Read<T>(TextReader textReader, RdfReaderOptions options)
        where T : RdfReader
    {
        // invoke this method message with the appropriate options (if supported)
        T h;
        ConstructorInfo ci = typeof(T).GetConstructor(new Type[] { typeof(DataSource), typeof(RdfReaderOptions) });
        if (ci != null)
        {
            h = (T)ci.Invoke(new object[] { this, options });
        }
        else
        {
            if (options != null)
                throw new ArgumentException("Specified reader does not have a constructor that takes options", "options");
            
            ci = typeof(T).GetConstructor(new Type[] { typeof(DataSource) });
            if (ci == null)
                throw new ArgumentException();

            h = (T)ci.Invoke(new object[] { this });
        }
        this.BeginUpdateBatch();
        try
        {
            return h.Parse(textReader);
        }
        finally
        {
            this.EndUpdateBatch();
        }
    }

    public virtual int Read<T>(TextReader textReader, RdfUri baseUri)
        where T : RdfReader
    {
        return Read<T>(textReader, new RdfReaderOptions { BaseUri = baseUri });
    }

    public virtual int Read<T>(TextReader textReader)
        where T : RdfReader
    {
        return Read<T>(textReader, null as RdfReaderOptions);
    }

    public virtual int Read<T>(string input, RdfUri baseUri)
        where T : RdfReader
    {
        using (StringReader reader = new StringReader(input))
            return Read<T>(reader, baseUri);
    }

    public virtual int Read<T>(string input, RdfReaderOptions options)
        where T : RdfReader
    {
        using (StringReader reader = new StringReader(input))
            return Read<T>(reader, options);
    }

    public virtual int Read<T>(string input)
        where T : RdfReader
    {
        return Read<T>(input, null as RdfReaderOptions);
    }

    public virtual int Read<T>(Uri uri, RdfUri baseUri)
        where T : RdfReader
    {
        if (uri.IsFile)
        {
            using (FileStream inputStream = File.Open(uri.LocalPath, FileMode.Open, FileAccess.Read))
            using (StreamReader reader = new StreamReader(inputStream))
                return Read<T>(reader, baseUri);
        }
        else
        {
            WebRequest request = WebRequest.Create(uri);
            using (StreamReader reader = new StreamReader(request.GetResponse().GetResponseStream()))
                return Read<T>(reader, baseUri);
        }
    }

    public virtual int Read<T>(Uri uri)
        where T : RdfReader
    {
        return Read<T>(uri, (RdfUri)(RdfValue)uri);
    }

    public virtual Table Query(string query)
    {
        return Query<SparqlParser>(query);
    }

    public virtual Table Query(string query, QueryParameters parameters)
    {
        return Query<SparqlParser>(query, parameters);
    }

    public virtual Table Query<T>(string query)
        where T : QueryParser, new()
    {
        return Query<T>(query, null);
    }

    public virtual Table Query<T>(string query, QueryParameters parameters)
        where T : QueryParser, new()
    {
        ClientModel cm = new ClientModel();
        cm.DataSources.Add("this", this);
        T qp = new T();
        AbstractQuery qo = qp.Parse(query, cm);
        if (parameters != null)
            qo.BindParameters(parameters);
        int arity = Context != null && Context.Value.CompareTo("http://www.garratia.com/rdfserver#null") == 0 ? 3 : 4;
        Functor cs = new Functor("this", arity);
        for (int i = 0; i < arity; i++)
            cs[i] = new RdfVar("c" + i);
        string graph = null;
        if (cs.Arity == 3)
            graph = Context == null ? "http://www.garratia.com/rdfserver#null" : Context.Value;
        UpdateQueryDataSource(qo, new DataSourceDescription(cs, graph));
        return cm.Query(qo);
    }

    public virtual Table Query(AbstractQuery query)
    {
        ClientModel cm = new ClientModel();
        cm.DataSources.Add("this", this);
        int arity = Context != null && Context.Value.CompareTo("http://www.garratia.com/rdfserver#null") == 0 ? 3 : 4;
        Functor cs = new Functor("this", arity);
        for (int i = 0; i < arity; i++)
            cs[i] = new RdfVar("c" + i);
        string graph = null;
        if (cs.Arity == 3)
            graph = Context == null ? "http://www.garratia.com/rdfserver#null" : Context.Value;
        UpdateQueryDataSource(query, new DataSourceDescription(cs, graph));
        return cm.Query(query);
    }

    private void UpdateQueryDataSource(AbstractQuery qo, DataSourceDescription dsd)
    {
        qo.DataSources.Clear();
        qo.DataSources.Add(dsd);
        if (qo.UpdateAction != AbstractQuery.UpdateType.None)
            qo.UpdateTarget = "this";
        foreach (SubQuery q in qo.SubQueries)
            UpdateQueryDataSource(q.Query, dsd);
    }

    public virtual RdfValue QueryScalar(string sparqlQuery)
    {
        return QueryScalar<SparqlParser>(sparqlQuery);
    }

    public virtual RdfValue QueryScalar(string sparqlQuery, QueryParameters parameters)
    {
        return QueryScalar<SparqlParser>(sparqlQuery, parameters);
    }

    public virtual RdfValue QueryScalar<T>(string query)
        where T : QueryParser, new()
    {
        return QueryScalar<T>(query, null);
    }

    public virtual RdfValue QueryScalar<T>(string query, QueryParameters parameters)
        where T : QueryParser, new()
    {
        Table t = Query<T>(query, parameters);
        if (t.RowCount > 0)
            return t[0][0];
        return null;
    }

    /// <summary>
    /// Merges two datasources into one.
    /// 
    /// Rather simple algorithm picks up all the statements in the other datasource
    /// and inserts them into this one.
    /// </summary>
    public virtual int Merge(DataSource datasource)
    {
        return Merge(datasource, false);
    }

    /// <summary>
    /// Optimized for being "lean," meaning it does not insert new anonymous bnodes
    /// if an equivalent one already exists in this datasource.
    /// </summary>
    public virtual int Merge(DataSource datasource, bool lean)
    {
        int result = 0;
        if (!lean)
        {
            this.BeginUpdateBatch();
            RdfHandleResolver resolver = datasource.GetResolver();
            foreach (Statement st in datasource.GetStatements())
            {
                result += this.Add(st) ? 1 : 0;
                if (resolver != null)
                    for (int i = 0; i < 4; i++)
                        AddHandle(resolver.GetHandle(st[i]), st[i]);
            }
            this.EndUpdateBatch();
            return result;
        }

        // lean merge
        OrderedSet<RdfValue> bnodes = new OrderedSet<RdfValue>();
        foreach (Statement st in datasource.GetStatements())
        {
            if (st.Subject.IsBlank)
                bnodes.Add(st.Subject);
            if (st.Object is RdfUri && ((RdfUri)st.Object).IsBlank)
                bnodes.Add((RdfUri)st.Object);
        }

        // take a pass through computing the bounded description for each statement
        // including subject and object
        // cache the results because they are saved
        Wintellect.PowerCollections.Set<RdfUri> sofar = new Wintellect.PowerCollections.Set<RdfUri>();
        foreach (RdfUri bnode in bnodes)
        {
            Wintellect.PowerCollections.Set<Statement> stmts = new Wintellect.PowerCollections.Set<Statement>();
            datasource.GetBoundedDescription(bnode, stmts, sofar);
            if (stmts.Count == 0)
                continue;
            // check if this datasource has an equivalent
            StringBuilder queryText = new StringBuilder();
            queryText.Append("q(\"1\") noopt(\"1\")");
            int arity = Context != null && Context.Value.CompareTo("http://www.garratia.com/rdfserver#null") == 0 ? 3 : 4;
            foreach (Statement st in stmts)
            {
                if (arity == 4)
                    queryText.Append(" statement("
                        + GetQueryVar(st.Context) + " " + GetQueryVar(st.Subject) + " " + GetQueryVar(st.Predicate) + " " + GetQueryVar(st.Object)
                        + ")");
                else
                    queryText.Append(" statement("
                        + GetQueryVar(st.Subject) + " " + GetQueryVar(st.Predicate) + " " + GetQueryVar(st.Object)
                        + ")");
            }
            AbstractSyntaxParser sap = new AbstractSyntaxParser();
            AbstractQuery q = sap.Parse(queryText.ToString(), new ClientModel());
            q.Limit = 1;
            Table tbl = this.Query(q);
            if (tbl.RowCount == 0)
                foreach (Statement st in stmts)
                    result += this.Add(st) ? 1 : 0;
        }

        this.BeginUpdateBatch();
        foreach (Statement st in datasource.GetStatements())
            if (!st.Subject.IsBlank && !(st.Object is RdfUri && ((RdfUri)st.Object).IsBlank))
                result += this.Add(st) ? 1 : 0;
        this.EndUpdateBatch();
        return result;
    }

    private string GetQueryVar(RdfValue value)
    {
        if (value is RdfUri && ((RdfUri)value).IsBlank)
            return "?" + value.Value.Substring(6); // bnode:
        else
            return value.ToString();
    }

    private void GetBoundedDescription(RdfUri bnode, Wintellect.PowerCollections.Set<Statement> stmts, Wintellect.PowerCollections.Set<RdfUri> sofar)
    {
        if (sofar.Contains(bnode))
            return;
        sofar.Add(bnode);
        // CBD is "any assertions in the graph whose subject is the subject"
        // symetric BD
        foreach (Statement st in this.GetStatements(null, bnode, null, null))
        {
            stmts.Add(st);
            if (st.Object is RdfUri && ((RdfUri)st.Object).IsBlank)
                GetBoundedDescription((RdfUri) st.Object, stmts, sofar);
        }
        foreach (Statement st in this.GetStatements(null, null, null, bnode))
        {
            stmts.Add(st);
            if (st.Subject.IsBlank)
                GetBoundedDescription(st.Subject, stmts, sofar);
        }
    }

    /// <summary>
    /// The datasource maintains the current Node/Object<->Handle associations once made. These associations
    /// are not removed ever.
    /// 
    /// An IntPtr handle is an identifier used to aliev storage mediums.
    /// Relational databases store row ids as handles.
    /// </summary>
    public virtual void AddHandle(RdfHandle handle, RdfValue value)
    {
    }

    /// <summary>
    /// For certain datasource implementations it is advisable to batch updates
    /// to avoid overhead during the update process.
    /// </summary>
    public virtual void BeginUpdateBatch()
    {
        if (m_nBatch++ == 0 && m_ChangedRows != null)
            BeginChangeTracking();
    }

    public virtual void BeginChangeTracking()
    {
        if (TrackedTable != null)
            TrackedTable.BeginChangeTracking();
    }

    public virtual void EndChangeTracking(out Table inserted, out Table deleted)
    {
        inserted = deleted = null;
        if (TrackedTable != null)
            TrackedTable.EndChangeTracking(out inserted, out deleted);
    }

    /// <summary>
    /// For certain datasource implementations it is advisable to batch updates
    /// to avoid overhead during the update process.
    /// </summary>
    public virtual void EndUpdateBatch()
    {
        Table inserted, deleted;
        if (--m_nBatch == 0 && m_ChangedRows != null)
        {
            EndChangeTracking(out deleted, out inserted);
            if ((inserted != null && deleted != null && (inserted.RowCount > 0 || deleted.RowCount > 0)))
                OnChange(deleted, inserted);
        }
        if (m_nBatch < 0)
            throw new Exception("EndUpdateBatch called without matching BeginUpdateBatch");
    }


    /// <summary>
    /// Raises the ChangedRows event.
    /// </summary>
    protected virtual void OnChange(Table inserted, Table deleted)
    {
        EventHandler<DataSourceChangeEventArgs> h = m_ChangedRows;
        if (h != null)
            h(this, new DataSourceChangeEventArgs(inserted, deleted));
    }

    public virtual RdfHandleResolver GetResolver()
    {
        return null;
    }

    public virtual void GetData(RdfSerializer serializer)
    {
    }

    public GraphCompareResults Compare(DataSource ds)
    {
        GraphCompare gc = new GraphCompare(this, ds);
        return gc.Results;
    }
    #endregion
}

public class HashDataSource : DataSource
{
    private Wintellect.PowerCollections.Set<Statement> _data;
    private StatementHashIndex[] _indexes = new StatementHashIndex[0x10];
    private int _initialSize = 10;
    private Wintellect.PowerCollections.Set<RdfValue> _values = new Wintellect.PowerCollections.Set<RdfValue>();

    public HashDataSource(int arity)
    {
        _data = new Wintellect.PowerCollections.Set<Statement>(new StatementHashComparer(arity == 3 ? 14 : 15));
        if (arity == 3)
            this.m_context = "http://www.garratia.com/rdfserver#null";
    }

    public HashDataSource(int arity, int initialSize) : this(arity)
    {
        _initialSize = initialSize;
    }

    public override long Count
    {
        get
        {
            return (long) _data.Count;
        }
    }

    public override bool Add(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
    {
        if (this.Arity == 3 && (string)(RdfValue)context != "http://www.garratia.com/rdfserver#null")
            return false;
        Statement st = new Statement((RdfUri) getSingle(context), (RdfUri) getSingle(subject), (RdfUri) getSingle(predicate), getSingle(obj));
        bool added = _data.Add(st);
        if (!added)
            AddToIndex(st);
        return !added;
    }

    public override IEnumerable<Statement> GetStatements(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
    {
        if (this.Arity == 3 && context != null && (string)(RdfValue)context != "http://www.garratia.com/rdfserver#null")
            yield break;
        int num = ((obj != null ? 8 : 0) + (((RdfValue)predicate) != null ? 4 : 0)) + (((RdfValue)subject) != null ? 2 : 0);
        int num2 = (((RdfValue)context) != null) && (Arity == 4) ? 1 : 0;
        int index = num + num2;
        if (index == 0)
        {
            foreach (Statement stored in _data)
            {
                yield return stored;
            }
            yield break;
        }
        if ((index == 14) && (Arity == 3))
        {
            Statement st = new Statement((RdfUri) getSingle(context), (RdfUri) getSingle(subject), (RdfUri) getSingle(predicate), getSingle(obj));
            Statement founded;
            if (_data.TryGetItem(st, out founded))
                yield return founded;
            yield break;
        }
        if ((index == 15) && (Arity == 4))
        {
            Statement key = new Statement((RdfUri) getSingle(context), (RdfUri) getSingle(subject), (RdfUri) getSingle(predicate), getSingle(obj));
            Statement found;
            if (_data.TryGetItem(key, out found))
                yield return found;
            yield break;
        }
        if (_indexes[index] == null)
            AddIndex((ColumnSelector)index);
        foreach (Statement match in this._indexes[index][new Statement((RdfUri) getSingle(context), (RdfUri) getSingle(subject), (RdfUri) getSingle(predicate), getSingle(obj))])
        {
            yield return match;
        }
    }

    public override double GetCardinality(Statement statement, ColumnSelector colmask, ValueConstraintLists constraints)
    {
        double perKey = 0.0;
        this.AddIndex(colmask);
        int index = (int) colmask;
        int keyCount = _indexes[index].KeyCount;
        if (keyCount != 0)
            perKey = ((double)_indexes[index].Count) / ((double)keyCount);
        int valueBits = ((statement.Object != null ? 8 : 0) + ((statement.Predicate != null ? 4 : 0))) + ((statement.Subject != null ? 2 : 0));
        int contextBit = ((statement.Context != null) && (Arity == 4)) ? 1 : 0;
        index = valueBits + contextBit;
        this.AddIndex((ColumnSelector)index);
        int matchCount = _indexes[index].GetCount(new Statement((RdfUri) getSingle(statement.Context), (RdfUri) getSingle(statement.Subject), (RdfUri) getSingle(statement.Predicate), getSingle(statement.Object)));
        return Math.Min(perKey, (double)matchCount);
    }

    public void AddIndex(ColumnSelector sel)
    {
        int index = (int) sel;
        if (_indexes[index] == null)
        {
            _indexes[index] = new StatementHashIndex(index, this._initialSize);
            foreach (Statement st in _data)
                _indexes[index].Add(st);
        }
    }

    private void AddToIndex(Statement st)
    {
        for (int i = 0; i < _indexes.Length; i++)
            if (_indexes[i] != null)
                _indexes[i].Add(st);
    }

    private RdfValue getSingle(RdfValue value)
    {
        if (value == null)
            return null;
        RdfValue inset;
        if (_values.TryGetItem(value, out inset))
            return inset;
        _values.Add(value);
        return value;
    }
}

}
