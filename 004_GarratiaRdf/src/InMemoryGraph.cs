using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
	/// <summary>
	/// Stores statements in memory.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Internally, values are represented with 32-bit unsigned handles.
	/// </para>
	/// <para>
	/// Statements are kept as SPO triples (or CSPO quads if arity=4) of handles, in several sorted indexes.
	/// </para>
	/// <para>
	/// An optional full-text index on Literal values supports the contains functor; an optional
	/// case-insensitive index of all values supports startswith and strmatch.
	/// </para>
	/// <para>
	/// Non-blocking writes are supported via a copy-update procedure.
	/// Updates must be executed in update batches.
	/// </para>
	/// </remarks>
	public class InMemoryGraph : DataSource, IInMemoryGraph, IPersistDataSource
	{
		/// <summary>
		/// Only its write mode is used in this file: it serializes every writer, including
		/// SetFullTextIndex and CommitWrites, while readers never touch it and instead count
		/// themselves per generation.
		/// </summary>
		private ReaderWriterLockSlim _writerLock = new ReaderWriterLockSlim();
		/// <summary>
		/// Number of readers currently active in generation 0 and in generation 1; changed only
		/// under _readerCountLock, so each count and its _generationEmpty event move together.
		/// </summary>
		private int[] _readerCount = new int[2];
		/// <summary>
		/// One event per generation, set while that generation has no readers; both start set
		/// because no reader exists yet, and CommitWrites waits on them.
		/// </summary>
		private ManualResetEvent[] _generationEmpty = new[]
		                                              {new ManualResetEvent(true), new ManualResetEvent(true)};
		/// <summary>
		/// Generation that GetReader hands to new readers: 0 normally, 1 only between the two
		/// phases of CommitWrites.
		/// </summary>
		private int _newReaderGeneration = 0;
		/// <summary>
		/// Held around each count change so that the 0→1 Reset and the 1→0 Set of an event cannot
		/// interleave between two threads and leave the event out of step with its count.
		/// </summary>
		private readonly object _readerCountLock = new object();

		/// <summary>
		/// Statement rows: each row is Arity handles packed as 4-byte uints, kept in several sorted
		/// indexes that are chosen by index number.
		/// </summary>
		TripleTree _data;
		/// <summary>
		/// String pool mapping each value's byte form to a handle; the arity constructor replaces
		/// it so that it can carry the case-insensitive index.
		/// </summary>
		StringTree _handles = new StringTree();

		private SparqlExpressionCache _sparqlExpressionCache = new SparqlExpressionCache();

		internal StringTree Handles
		{
			get
			{
				return _handles;
			}
		}
		/// <summary>
		/// Working flag, separate from the public UseNonBlockingWrites setting:
		/// BeginNonBlockingWrites sets it only when the setting is on, and CommitWrites clears it
		/// at the end; GetWriter turns it into the generation that writers pass down.
		/// </summary>
		private bool _useNonBlockingWrites;
		private bool _useBulkMatches;

		/// <summary>
		/// Create an arity-3 in-memory graph
		/// </summary>
		public InMemoryGraph()
			: this(3)
		{
		}


		/// <summary>
		/// Create an in-memory graph of the given arity
		/// </summary>
		/// <param name="arity"></param>
		public InMemoryGraph(int arity)
			: this(arity, false)
		{ }

		/// <summary>
		/// Create an in-memory graph of the given arity.
		/// Optionally, included a case-insensitive suffix array
		/// of all handles.  This index can be used for strmatch
		/// and startswith, but will impact bulk loading time
		/// (about 5-10%)
		/// </summary>
		/// <param name="arity"></param>
		/// <param name="includeCaseInsensitiveIndex"></param>
		public InMemoryGraph(int arity, bool includeCaseInsensitiveIndex)
		{
			// This pool replaces the one from the field initializer, and _handleHashTable is built
			// from this instance below, so these two steps must stay in this order.
			_handles = new StringTree(includeCaseInsensitiveIndex);
            _data = new TripleTree(arity);
			// Arity-3 graphs have no context column, so a fixed null-context URI stands in for it;
			// Add, Remove and GetCount compare incoming contexts against it.
			if (arity == 3)
                m_context = (RdfUri)"http://www.garratia.com/rdfserver#null";
			// With AutoUpdateStats off, statistics are only built when none exist; update batches
			// use the copy-on-write path by default.
			AutoUpdateStats = false;
			UseNonBlockingWrites = true;
			_handleHashTable = new InMemoryHashTable(_handles);
		}

		/// <summary>
		/// Rebuilds a graph from the attributes GetData writes: the arity, the two settings and the
		/// Base64 text of Save's output. The pool keeps its field-initializer form, so no
		/// case-insensitive index is requested here; Load then fills the pool, the rows and any
		/// saved sections.
		/// </summary>
		public InMemoryGraph(RdfSerializer serializer)
		{
			// number of elements per statement
			var arity = serializer.GetAttribute<int>((RdfUri) "arity");
			
			// underlying storage for triple/quad data
			_data = new TripleTree(arity);
			// The hash table is created before Load, which may replace its contents from section 3
			// or rebuild it when its count disagrees with the pool.
			_handleHashTable = new InMemoryHashTable(_handles);

			// All arity-3 datasets implicitly have a context
			if (arity == 3)
                m_context = (RdfUri)"http://www.garratia.com/rdfserver#null";

			// Configure settings
			
			AutoUpdateStats = serializer.GetAttribute<bool>((RdfUri)"autoUpdateStats");
			UseNonBlockingWrites = serializer.GetAttribute<bool>((RdfUri)"useNonBlockingWrites");
			
			// Load data
			Load(new MemoryStream(Convert.FromBase64String((string)serializer.GetAttribute((RdfUri)"data"))));
		}

		/// <summary>
		/// Writes the same four attributes the serializer constructor reads, with the whole graph
		/// saved to memory and stored as one Base64 string.
		/// </summary>
		public override void GetData(RdfSerializer serializer)
		{
			serializer.AddAttribute((RdfUri)"arity", Arity);
			serializer.AddAttribute((RdfUri)"autoUpdateStats", AutoUpdateStats);
			serializer.AddAttribute((RdfUri)"useNonBlockingWrites", UseNonBlockingWrites);
			var ms = new MemoryStream();
			Save(ms);
			serializer.AddAttribute((RdfUri)"data", Convert.ToBase64String(ms.ToArray()));
		}

		/// <summary>
		/// If enabled, then stale table statistics will cause an on-the-fly update
		/// </summary>
		public bool AutoUpdateStats { get; set; }

		/// <summary>
		/// If true, then using a transaction (via multiple calls to BeginUpdateBatch and/or EndUpdateBatch) to
		/// add/remove/substitute large numbers of statements will temporarily generate a second allocation
		/// (effectively doubling memory usage) the indicated tables, and maintain concurrency: any
		/// concurrent readers will read the original data; updated data will not be available until
		/// the batch has completed (i.e., EndUpdateBatch called same number of times as BeginUpdateBatch).
		/// <para>
		/// </para>
		/// If false, copies will not be generated, and updates will proceed in-line, but with no
		/// guarantees of isolation from other readers (i.e., readers may see partial results, including
		/// "missing" statements after some removed, and no statements as all are removed prior to all
		/// being replaced), and no data savings from update batches.
		/// </summary>
		public bool UseNonBlockingWrites { get; set; }

		/// <summary>
		/// Returns a new hash table built over the pool, separate from the one the graph maintains
		/// itself.
		/// </summary>
		public InMemoryHashTable GetHashTable()
		{
			return new InMemoryHashTable(_handles);
		}
		public override bool SupportsRemoteQuery
		{
			get { return true; }
		}
        public override long Count
        {
	        get { return _data.Count; }
        }

        
	    /// <summary>
        /// Gets a list of the functors that are native to the RdfValueProvider and are supported in value constraints
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<string> GetSupportedConstraints()
        {
            // Functor names this graph handles natively; GetObjectIdsFromConstraints passes them
            // as a set to the constraints' GetSupportedConstraints.
            return new List<string>(new[] { "contains", "startswith", "strmatch", "gt", "gte", "lt", "lte", "logical-and"});
        }

        #region Value and handle management

        /// <summary>
        /// Interns a single value under the writer lock without adding any statement.
        /// </summary>
        public void AddValue(RdfValue value)
        {
	        int generation = GetWriter();
	        try
	        {
		        Insert(value, generation);
	        }
	        finally
	        {
		        ReleaseWriter(generation);
	        }
        }

		/// <summary>
		/// Inserts a value into the string pool, generating a handle for it
		/// </summary>
		/// <param name="value"></param>
		uint Insert(RdfValue value, int generation)
		{
			uint handle;
			var bytes = GetBytes(value);
            // The hash table and the full-text index are updated only when the pool's Insert
            // returns true; in either case the handle it gives back is returned.
            if (_handles.Insert(bytes, out handle, generation))
            {
				_handleHashTable.Add(handle, bytes, generation);
		        // Only literals enter the full-text index, and only while one is enabled.
		        if (value is RdfLiteral && _fullTextIndex != null)
			        _fullTextIndex.AddString(handle, value.Value, generation);
            }

            return handle;
		}

        /// <summary>
        /// Gets the internal handle for the given value.  If the value is not found and create is false,
        /// the method returns 0 (zero).  If the value is not found and create is true, then the value
        /// is added to the store and a non-zero handle is returned.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="create"></param>
        /// <returns></returns>
        public uint GetHandle(byte[] value, bool create)
        {
            // Without create the lookup takes a reader slot and never interns the value.
            if (!create)
                return GetHandle(value);
			int generation = GetWriter();
			try
			{
				return Insert(value, generation);
			}
			finally
			{
				ReleaseWriter(generation);
			}

        }


		/// <summary>
		/// Inserts a value into the string pool, generating a handle for it
		/// </summary>
		/// <param name="value"></param>
		uint Insert(byte[] value, int generation)
		{
			uint handle;
            if (_handles.Insert(value, out handle, generation)) 
            {
				_handleHashTable.Add(handle, value, generation);
				if (_fullTextIndex != null)
				{
					// Bytes are decoded only when a full-text index exists, since only then does
					// the kind of value matter.
					var val = GetValueFromBytes(value);
					if (val is RdfLiteral)
						_fullTextIndex.AddString(handle, val.Value, generation);
				}
            }
			return handle;
		}

		/// <summary>
		/// Joins the current reader generation and returns its number, which must be passed to
		/// ReleaseReader once. The generation is read again after counting in: if CommitWrites
		/// switched it meanwhile, the slot is handed back and the loop retries, so a reader that
		/// counted into a generation after the switch never proceeds on it.
		/// </summary>
		public int GetReader()
		{
			for (;;)
			{
				int lgen = Thread.VolatileRead(ref _newReaderGeneration);
				lock (_readerCountLock)
				{
					if (Interlocked.Increment(ref _readerCount[lgen]) == 1) // 0->1: not marked empty
						_generationEmpty[lgen].Reset();
				}
				if (Thread.VolatileRead(ref _newReaderGeneration) == lgen)
					return lgen;
				ReleaseReader(lgen);
			}
		}
		/// <summary>
		/// Leaves a generation; the last reader out sets that generation's event, which is what
		/// CommitWrites waits on.
		/// </summary>
		public void ReleaseReader(int generation)
		{
			lock (_readerCountLock)
			{
				if (Interlocked.Decrement(ref _readerCount[generation]) == 0) // 1->0: mark empty
					_generationEmpty[generation].Set();
			}
		}
		/// <summary>
		/// Every call must be paired with ReleaseWriter in a finally block, as each caller in this
		/// file does, or later writers and commits block forever.
		/// </summary>
		int GetWriter()
		{
			_writerLock.EnterWriteLock();
			return _useNonBlockingWrites ? 1 : 0; // 0 forces a lock on reader for copy (i.e., wait for log generation empty), 1 uses new copy directly
		}
		/// <summary>
		/// The generation argument is not used; only the lock is released.
		/// </summary>
		void ReleaseWriter(int generation)
		{
			_writerLock.ExitWriteLock();
		}
		/// <summary>
		/// The check runs before base.BeginUpdateBatch, so it sees the batch count as it stood
		/// before this call; copy-on-write starts only when that count was 0.
		/// </summary>
		public override void BeginUpdateBatch()
		{
			if (m_nBatch == 0)
				BeginNonBlockingWrites();
			base.BeginUpdateBatch();
		}
		/// <summary>
		/// Also checked before the base call: a count of 1 means this call ends the outermost
		/// batch, so pending writes are committed before the count drops.
		/// </summary>
		public override void EndUpdateBatch()
		{
			if (m_nBatch == 1)
				CommitWrites();
			base.EndUpdateBatch();
		}
		/// <summary>
		/// Copy-on-write starts only when UseNonBlockingWrites is on, with every structure told to
		/// begin; either way hash-table rehashing is switched off until CommitWrites switches it
		/// back on. The writer lock is not taken here.
		/// </summary>
		public void BeginNonBlockingWrites()
		{
			if (UseNonBlockingWrites)
			{
				_useNonBlockingWrites = true;
				
				_data.InitNonBlockingWrite();
                _handles.InitNonBlockingWrite();
				_handleHashTable.InitNonBlockingWrite();
				if(_fullTextIndex != null)
					_fullTextIndex.InitNonBlockingWrite();
			}
			_handleHashTable.EnableRehash(false);
		}
		/// <summary>
		/// Publishes copy-on-write changes in two phases while holding the writer lock, so no write
		/// runs while readers move between generations; with the flag off only rehashing is
		/// switched back on.
		/// </summary>
		public void CommitWrites()
		{
			if (!_useNonBlockingWrites)
			{
				_handleHashTable.EnableRehash(true);
				return;
			}

			// Taking the lock waits for any write still running inside the batch to finish.
			_writerLock.EnterWriteLock();

			// any new readers should use the new generation
			_newReaderGeneration = 1;

			// wait until all prevous-gen readers are done
			_generationEmpty[0].WaitOne();

			// With generation 0 empty, each structure's CommitDirtyBlocks runs while every reader
			// is on generation 1.
			_data.CommitDirtyBlocks();
            _handles.CommitDirtyBlocks();
			_handleHashTable.CommitDirtyBlocks();
			if (_fullTextIndex != null)
				_fullTextIndex.CommitDirtyBlocks();

			// new readers should use the previous generation
			_newReaderGeneration = 0;

			// wait for the new generation to be empty
			_generationEmpty[1].WaitOne();

			// commit by promoting generation 0 to 1
			_data.FreeDirtyBlocks();
            _handles.FreeDirtyBlocks();
			_handleHashTable.FreeDirtyBlocks();
			// Rehashing comes back on only after the hash table's FreeDirtyBlocks has run.
			_handleHashTable.EnableRehash(true);
			if (_fullTextIndex != null)
				_fullTextIndex.FreeDirtyBlocks();

			// back to base config
			_useNonBlockingWrites = false;
			// The flag is cleared before the lock is released, so the next writer gets generation
			// 0 unless a new batch begins.
			_writerLock.ExitWriteLock();
		}
		public override bool UseBulkMatches
		{
			get { return _useBulkMatches ; }
			set { _useBulkMatches = value; }
		}

		#endregion
		
        #region IDataSource Members

        /// <summary>
        /// Stops after the first match; disposing the enumerator runs the iterators' finally
        /// blocks, so their reader slots are released even though enumeration is cut short.
        /// </summary>
        public override bool Contains(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
        {
			return GetStatements(context, subject, predicate, obj).FirstOrDefault()!=null;
        }


        /// <summary>
        /// Inserts a row from handles the caller already holds, written as given with no lookup of
        /// the values; it returns the tree's Insert result.
        /// </summary>
        public bool Add(uint[] ids)
        {
	        int generation = GetWriter();
	        try
	        {
		        var bytes = new byte[4*ids.Length];
		        for (int i = 0; i < ids.Length; i++) BufferUtil.SetBufferUint(bytes, i*4, ids[i]);
		        uint handle;
		        return _data.Insert(bytes, out handle, generation);
	        }
	        finally
	        {
		        ReleaseWriter(generation);
	        }
        }
        /// <summary>
        /// Each element is interned first, creating handles for values not yet in the pool, and
        /// then the row of handles is inserted; the element order must match the row layout, S,P,O
        /// or C,S,P,O.
        /// </summary>
        public bool Add(byte[][] st)
        {
	        int generation = GetWriter();
	        try
	        {
		        // First, map any new values to handles
		        var handles = new uint[st.Length];
		        for (int i = 0; i < st.Length; i++)
			        handles[i] = Insert(st[i], generation);

		        // Now insert SPOx
		        var bytes = new byte[4*handles.Length];
		        for (int i = 0; i < handles.Length; i++) BufferUtil.SetBufferUint(bytes, i*4, handles[i]);
		        uint handle;
		        return _data.Insert(bytes, out handle, generation);
	        }
	        finally
	        {
		        ReleaseWriter(generation);
	        }
        }
        public override bool Add(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            // On graphs where m_context is set (arity 3), any context other than the null-context
            // URI makes the call return false without storing anything.
            if (m_context != null && (string)context != "http://www.garratia.com/rdfserver#null")
                return false;

            if (context == null)
                throw new ArgumentNullException("context");
            if (subject == null)
                throw new ArgumentNullException("subject");
            if (predicate == null)
                throw new ArgumentNullException("predicate");
            if (obj == null)
                throw new ArgumentNullException("object");

			int generation = GetWriter();
			try
			{
				// First, map any new values to handles
				uint id = 0;
				// The context is interned only for arity 4; on arity 3 it takes no part in the
				// row.
				if (Arity == 4)
					id = Insert(context, generation);
				uint subjId = Insert(subject, generation);
				uint predId = Insert(predicate, generation);
				// Values stay interned even when the row insert below returns false.
				uint objId = Insert(obj, generation);

				// Now insert SPOx
				byte[] bytes;
				// Packing example: subject handle 5, predicate 9 and object 12 give a 12-byte key
				// holding 5, 9 and 12 at offsets 0, 4 and 8.
				if (Arity == 3)
				{
					bytes = new byte[12];
					BufferUtil.SetBufferUint(bytes, 0, subjId);
					BufferUtil.SetBufferUint(bytes, 4, predId);
					BufferUtil.SetBufferUint(bytes, 8, objId);
				}
				else
				{
					bytes = new byte[16];
					BufferUtil.SetBufferUint(bytes, 0, id);
					BufferUtil.SetBufferUint(bytes, 4, subjId);
					BufferUtil.SetBufferUint(bytes, 8, predId);
					BufferUtil.SetBufferUint(bytes, 12, objId);
				}
				uint handle;
				return _data.Insert(bytes, out handle, generation);
			}
			finally
			{
				ReleaseWriter(generation);
			}
        }


        /// <summary>
        /// Values are only looked up, never interned, so removing a statement with an unknown value
        /// returns false without growing the pool.
        /// </summary>
        public override bool Remove(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
        {
			// When m_context is set, any other context value cannot match a stored statement.
			if (m_context != null && context != m_context)
				return false;
			uint ctx = 0, subj = 0, pred = 0, objHandle = 0;
			int generation = GetWriter();
			try
			{
				if (Arity == 4 && !GetHandle(null, context, out ctx, generation))
					return false;
				if (!GetHandle(null, subject, out subj, generation))
					return false;
				if (!GetHandle(null, predicate, out pred, generation))
					return false;
				if (!GetHandle(null, obj, out objHandle, generation))
					return false;
			
				byte[] bytes;
				// The row key is built exactly as in Add, so Delete looks up the same layout that
				// Insert stored.
				if (Arity == 3)
				{
					bytes = new byte[12];
					BufferUtil.SetBufferUint(bytes, 0, subj);
					BufferUtil.SetBufferUint(bytes, 4, pred);
					BufferUtil.SetBufferUint(bytes, 8, objHandle);
				}
				else
				{
					bytes = new byte[16];
					BufferUtil.SetBufferUint(bytes, 0, ctx);
					BufferUtil.SetBufferUint(bytes, 4, subj);
					BufferUtil.SetBufferUint(bytes, 8, pred);
					BufferUtil.SetBufferUint(bytes, 12, objHandle);
				}

				uint ndx;
				return _data.Delete(bytes, generation, out ndx);
			}
			finally
			{
				ReleaseWriter(generation);
			}
        }
        /// <summary>
        /// Query evaluation is handed to a RemoteQueryHelper over this graph, and rows are streamed
        /// as it yields them.
        /// </summary>
        public override IEnumerable<TableRow> RemoteQuery(RemoteQueryExpression query, IEnumerable<TableRow> bindings, QueryContext ctx)
        {
			var rq = new RemoteQueryHelper(this);
			foreach (var row in rq.RemoteQuery(query, bindings, ctx))
				yield return row;
        }

        public override IEnumerable<Statement> GetStatements(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            return GetStatements(context, subject, predicate, obj, null);
        }


		/// <summary>
		/// Returns the object handles to iterate; the default single 0 means one pass with the
		/// object left unbound. The supported constraints and their estimate are computed once and
		/// stored on the QueryContext, with double.MaxValue marking an estimate not made yet.
		/// </summary>
		IEnumerable<uint> GetObjectIdsFromConstraints(uint c, uint s, uint p, uint o, QueryContext parameters)
		{
			IEnumerable<uint> objectIds = new[]{0u};
			if (parameters.SupportedConstraints == null)
			{
				parameters.SupportedConstraints = ValueConstraintHelper.GetNormalizedConstraintLists(
					parameters.ValueConstraints.GetSupportedConstraints(false, new Set<string>(GetSupportedConstraints())),
					parameters.ValueConstraints.ConstraintFunctor);
			}
			if (parameters.SupportedConstraints.Count > 0)
			{
				// pick the strategy which gives us the smallest return set: filtering on s and p, with text scan on o; or walking the value constraint index to find matching o's
				if (parameters.SupportedConstraintCardinalityEstimate == double.MaxValue)
					parameters.SupportedConstraintCardinalityEstimate = GetConstraintEstimate(parameters.SupportedConstraints);
				// Example: a text estimate of 20 against a subject/predicate estimate of 1,000; at
				// 2 rows per bound object the product 40 wins and the constraint's object handles
				// are enumerated, but at 100 rows per object 2,000 loses and the single unbound
				// pass stays.
				var textEstimate = parameters.SupportedConstraintCardinalityEstimate;
				// Only S and P enter the mask, and only when bound (non-zero); C is never set, so
				// the context plays no part in this comparison.
				var colmask = (s == 0 ? ColumnSelector.None : ColumnSelector.S) |
				              (p == 0 ? ColumnSelector.None : ColumnSelector.P);
				var sqEstimate = GetCardinality(c, s, p, o, colmask, null);
				// If the text estimate alone already loses, the per-object factor is never
				// computed.
				if (textEstimate < sqEstimate)
				{
					colmask |= ColumnSelector.O;
					textEstimate = textEstimate * GetCardinality(c, s, p, o, colmask, null);
				}
				if (textEstimate < sqEstimate)
					objectIds = GetObjectIds(parameters.SupportedConstraints);
			}
			return objectIds;
		}

		/// <summary>
		/// The two handle caches live in the query's cache, keyed with this graph's hash code, so
		/// repeated calls within one query share lookups in both directions.
		/// </summary>
		public override IEnumerable<Statement> GetStatements(RdfUri context, RdfUri subject, RdfUri predicate,
		                                                     RdfValue obj, QueryContext parameters)
		{
			var handleCache = (Dictionary<RdfValue, uint>)null;
			var reverseHandleCache = (Dictionary<uint, RdfValue>) null;
			if (parameters != null && parameters.Query != null)
			{
				string k = "handleCache" + GetHashCode();
				if (parameters.Query.Cache.ContainsKey(k))
					handleCache = (Dictionary<RdfValue, uint>) parameters.Query.Cache[k];
				else
				{
					handleCache = new Dictionary<RdfValue, uint>();
					parameters.Query.Cache[k] = handleCache;
				}
				k = "reverseCache" + GetHashCode();
				if (parameters.Query.Cache.ContainsKey(k))
					reverseHandleCache = (Dictionary<uint, RdfValue>) parameters.Query.Cache[k];
				else
				{
					reverseHandleCache = new Dictionary<uint, RdfValue>();
					parameters.Query.Cache[k] = reverseHandleCache;
				}
			}
			// As this is an iterator, the reader slot is taken on the first MoveNext and released
			// when enumeration ends or the enumerator is disposed.
			var generation = GetReader();
			try
			{
				IEnumerable<uint> objectIds = new[] {0u};
				// Constraints are used only when the object is unbound.
				if (parameters != null && parameters.ValueConstraints != null && obj == null)
				{
					var c = 0u;
					var s = 0u;
					var p = 0u;
					var o = 0u;
					// An unknown context ends the enumeration, except on arity-3 graphs, where the
					// null-context URI is accepted even though it is not in the pool.
					if (context != null && !GetHandle(handleCache, context, out c, generation))
						if (Arity != 3 || (string)context != "http://www.garratia.com/rdfserver#null")
							yield break;
					if (subject != null && !GetHandle(handleCache, subject, out s, generation))
						yield break;
					if (predicate != null && !GetHandle(handleCache, predicate, out p, generation))
						yield break;
					if (obj != null && !GetHandle(handleCache, obj, out o, generation))
						yield break;
					objectIds = GetObjectIdsFromConstraints(c, s, p, o, parameters);
				}
				// Rows are deduplicated on the required columns only, since several object
				// handles, or several constraint lists yielding the same handle, can produce rows
				// that look equal once the other columns are dropped.
				var seen = new Set<Statement>(new StatementComparer(
				                              	parameters == null ? ColumnSelector.CSPO : parameters.RequiredColumns));
				foreach (var oid in objectIds)
				{
					// handle the case where one of the filters is being satisifed by a ranged object:
					// e.g. obj = 15 AND (contains(2, 'dog') OR strmatch(2,'^cat', 1))
					// when this happens, the spo filter will only do an exact-match get on O
					foreach (var st in GetStatements(context, subject, predicate, obj, oid, handleCache, reverseHandleCache,
					                                 parameters == null
					                                 	? ColumnSelector.CSPO
					                                 	: parameters.RequiredColumns))
					{
						if (parameters == null || IsDistinctRow(st, parameters.RequiredColumns, seen))
							yield return st;
					}
				}
			}
			finally
			{
				ReleaseReader(generation);
			}
		}

	    /// <summary>
	    /// With all four columns required no set is kept and every row passes; otherwise a row
	    /// passes only the first time its projection is seen.
	    /// </summary>
	    bool IsDistinctRow(Statement tr1, ColumnSelector requiredColumns,
	                       Set<Statement> seenRows)
	    {
	        if (requiredColumns == ColumnSelector.CSPO)
	            return true;
	        if (!seenRows.Contains(tr1))
	        {
	            seenRows.Add(tr1);
	            return true;
	        }
	        return false;
	    }

	    /// <summary>
	    /// Yields handles from the full-text index for each contains functor with three arguments
	    /// and a literal third argument, and nothing at all without a full-text index; the name
	    /// test is a lower-cased prefix test.
	    /// </summary>
	    IEnumerable<uint> GetFullTextMatches(List<Functor> functors, int generation)
	    {
			if (_fullTextIndex == null)
				yield break;
			for (var i=0;i<functors.Count;i++)
			{
				if (functors[i].Name.ToLower().StartsWith("contains"))
				{
					if (functors[i].Arity == 3 && functors[i][2] is RdfLiteral)
			            foreach (var id in _fullTextIndex.GetMatches(functors[i][2].Value, generation))
			                yield return id;
				}
			}
		}

	    /// <summary>
	    /// Enumerates pool handles inside a prefix range built from the third argument, with the
	    /// fourth argument read as the case-sensitivity flag. A case-insensitive request while the
	    /// pool has no such index stops the whole enumeration, including any later functors in the
	    /// list.
	    /// </summary>
	    IEnumerable<uint> GetStartsWithMatches(List<Functor> functors, int generation)
	    {
			for (var i=0;i<functors.Count;i++)
			{
				if (functors[i].Name.ToLower().StartsWith("startswith"))
				{
					if (functors[i].Arity == 4 && functors[i][3] is RdfLiteral)
					{
							var caseSensitive = (bool)(RdfLiteral) functors[i][3];
							if (!caseSensitive && !_handles.HasCaseInsensitiveIndex)
								yield break;
			    	// The range runs from the prefix bytes, inclusive, to the same bytes with the
			    	// last byte raised by one, exclusive: a prefix ending in byte 0x61 gets an
			    	// upper bound ending in 0x62. An empty byte form is left unchanged.
			    	var bFrom = RdfValue.ToBytes(functors[i][2]);
			    	var bTo = RdfValue.ToBytes(functors[i][2]);
			    	if (bTo.Length > 0)
						bTo[bTo.Length-1]++;
				    foreach (var ori in _handles.EnumerateRange(bFrom, true, bTo, false, caseSensitive ? (int) StringTree.IndexType.CaseSensitive : (int) StringTree.IndexType.CaseInsensitive, generation))
			            yield return ori;
					}
				}
			}
		}

		/// <summary>
		/// Same shape as GetStartsWithMatches, but the upper bound is the argument's bytes followed
		/// by one zero byte, exclusive, so the range starts at the argument itself and ends just
		/// before that extended form.
		/// </summary>
		IEnumerable<uint> GetStrMatchMatches(List<Functor> functors, int generation)
		{
			for (var i = 0; i < functors.Count; i++)
			{
				if (functors[i].Name.ToLower().StartsWith("strmatch"))
				{
					if (functors[i].Arity == 4 && functors[i][3] is RdfLiteral)
					{
						var caseSensitive = (bool) (RdfLiteral) functors[i][3];
			            if (!caseSensitive && !_handles.HasCaseInsensitiveIndex)
							yield break;
				    	var bFrom = RdfValue.ToBytes(functors[i][2]);
				    	var bTo = new byte[bFrom.Length + 1];
						Array.Copy(bFrom, bTo, bFrom.Length);
				    	bTo[bFrom.Length] = 0; // because we are replacing $ with a bulletproof nul byte
				    	
						foreach (var ori in _handles.EnumerateRange(bFrom, true, bTo, false, caseSensitive ? (int) StringTree.IndexType.CaseSensitive : (int) StringTree.IndexType.CaseInsensitive, generation))
				            yield return ori;
					}
				}
			}
		}

	    /// <summary>
	    /// Takes its own reader slot and yields candidate object handles for each constraint list
	    /// in turn: first the pool range from the list's bounds, then contains, startswith and
	    /// strmatch matches. A handle may be yielded more than once; GetStatements removes
	    /// duplicate rows only when not all columns are required.
	    /// </summary>
	    IEnumerable<uint> GetObjectIds(ValueConstraintLists vcls)
	    {
			var generation = GetReader();
			try
			{
				for (var i = 0; i < vcls.Count; i++)
				{
					byte[] lower, upper;
					bool lowerInclusive, upperInclusive;
					ValueConstraintHelper.GetBounds(vcls[i], out lower, out lowerInclusive, out upper, out upperInclusive, Arity);
					if (lower != null || upper != null)
					{
						// When only one bound exists, the other is passed as an empty array; the
						// range is read from pool index 0.
						if (lower == null)
							lower = new byte[] {};
						else if (upper == null)
							upper = new byte[] {};
						foreach (var sid in _handles.EnumerateRange(lower, lowerInclusive, upper, upperInclusive, 0, generation))
							yield return sid;
					}
					foreach (var sid in GetFullTextMatches(vcls[i], generation))
						yield return sid;
					foreach (var sid in GetStartsWithMatches(vcls[i], generation))
						yield return sid;
					foreach (var sid in GetStrMatchMatches(vcls[i], generation))
						yield return sid;
				}
			}
			finally
			{
				ReleaseReader(generation);
			}
	    }

	    #endregion

        #region private methods and helpers

		/// <summary>
		/// Compares and hashes statements on the columns in the mask only, by position: 0 context,
		/// 1 subject, 2 predicate, 3 object. The hash XORs the selected columns' hashes; with an
		/// empty mask every pair compares equal and every hash is 0.
		/// </summary>
		internal class StatementComparer : IEqualityComparer<Statement>
		{
			ColumnSelector _requiredColumns;

			internal StatementComparer(ColumnSelector requiredColumns)
			{
				_requiredColumns = requiredColumns;
			}

			#region IEqualityComparer<Statement> Members

			public bool Equals(Statement x, Statement y)
			{
				if ((_requiredColumns & ColumnSelector.C) != 0 && x[0] != y[0])
					return false;
				if ((_requiredColumns & ColumnSelector.S) != 0 && x[1] != y[1])
					return false;
				if ((_requiredColumns & ColumnSelector.P) != 0 && x[2] != y[2])
					return false;
				if ((_requiredColumns & ColumnSelector.O) != 0 && x[3] != y[3])
					return false;
				return true;
			}

			public int GetHashCode(Statement obj)
			{
				int h = 0;
				if ((_requiredColumns & ColumnSelector.C) != 0)
					h ^= obj[0].GetHashCode();
				if ((_requiredColumns & ColumnSelector.S) != 0)
					h ^= obj[1].GetHashCode();
				if ((_requiredColumns & ColumnSelector.P) != 0)
					h ^= obj[2].GetHashCode();
				if ((_requiredColumns & ColumnSelector.O) != 0)
					h ^= obj[3].GetHashCode();
				return h;
			}

			#endregion
		}

		/// <summary>
		/// Turns bound values into handles through the shared cache, and any unknown value ends the
		/// enumeration with no rows. On arity-3 graphs the context is never looked up and stays 0,
		/// and a non-null obj replaces the objId passed in.
		/// </summary>
		IEnumerable<Statement> GetStatements(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj, uint objId, Dictionary<RdfValue, uint> handleCache, Dictionary<uint, RdfValue> reverseHandleCache,
		                              
		                               ColumnSelector requiredCols)
		{
			var generation = GetReader();
			try
			{
				uint c = 0, s = 0, p = 0;
				if (Arity == 4 && context != null && !GetHandle(handleCache, context, out c, generation))
					yield break;
				if (subject != null && !GetHandle(handleCache, subject, out s, generation))
					yield break;
				if (predicate != null && !GetHandle(handleCache, predicate, out p, generation))
					yield break;
				if (obj != null && !GetHandle(handleCache, obj, out objId, generation))
					yield break;
				foreach (var st in GetStatements(c, s, p, objId, reverseHandleCache, requiredCols))
					yield return st;
			}
			finally
			{
				ReleaseReader(generation);
			}
		}
        #endregion



        #region IInMemoryGraph Members
        /// <summary>
        /// Handle-level query in which 0 means unbound. With constraints and an unbound object,
        /// each candidate handle gets its own lookup: o = 0 with candidates 7 and 9 gives lookups
        /// on object 7 and then 9, while a bound o = 4 leaves objectIds at {0}, so Math.Max keeps
        /// 4. Rows are not deduplicated here.
        /// </summary>
        public IEnumerable<uint[]> GetStatements(uint c, uint s, uint p, uint o, QueryContext parameters)
        {
			var generation = GetReader();
			try
			{
				IEnumerable<uint> objectIds = new[] { 0u };
				if (parameters != null && parameters.ValueConstraints != null && o==0)
					objectIds = GetObjectIdsFromConstraints(c, s, p, o, parameters);
					foreach (var oid in objectIds)
					{
						foreach (var st in GetStatements(c, s, p, Math.Max(o, oid), parameters== null ? ColumnSelector.CSPO : parameters.RequiredColumns))
							yield return st;
					}
			}
			finally
			{
				ReleaseReader(generation);
			}
        }

        /// <summary>
        /// Returns the byte-representation of the given value.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public byte[] GetBytes(uint id)
        {
			int generation = GetReader();
			try
			{
				return _handles.GetData(id, generation);
			}
			finally
			{
				ReleaseReader(generation);
			}
        }

        /// <summary>
        /// Gets the handle associated with the given value, or 0 (zero) if the value is not stored.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="generation"></param>
        /// <returns></returns>
		public uint GetHandle(byte[] data, int generation)
        {


              var t = _handleHashTable.Get(data, generation);
              return t;
        }
		/// <summary>
		/// Converts the value to bytes and looks it up under a fresh reader slot; it never interns.
		/// </summary>
		public uint GetHandle(RdfValue value)
		{
			return GetHandle(RdfValue.ToBytes(value));
		}
		public uint GetHandle(byte[] data)
		{
			int generation = GetReader();
			try
			{
				return GetHandle(data, generation);
			}
			finally
			{
				ReleaseReader(generation);
			}
		}


        /// <summary>
        /// Enumerates all statements that match the given handles.
        /// </summary>
        /// <returns></returns>
        IEnumerable<Statement> GetStatements(uint ctxId, uint subjId, uint predId, uint objId,
                                             Dictionary<uint, RdfValue> reverseHandleCache,
                                             ColumnSelector requiredCols)
        {
			int generation = GetReader();
			try
			{
				foreach (var row in GetStatementsAsBytes(ctxId, subjId, predId, objId, generation, requiredCols))
				{
					var st = new Statement();
					// Rows are decoded column by column through the reverse cache; on arity-3 rows
					// st[0] is never assigned.
					if (Arity == 3)
					{
						st[1] = GetValue(BufferUtil.GetBufferUint(row, 0), reverseHandleCache, generation);
						st[2] = GetValue(BufferUtil.GetBufferUint(row, 4), reverseHandleCache, generation);
						st[3] = GetValue(BufferUtil.GetBufferUint(row, 8), reverseHandleCache, generation);
					}
					else
					{
						st[0] = GetValue(BufferUtil.GetBufferUint(row, 0), reverseHandleCache, generation);
						st[1] = GetValue(BufferUtil.GetBufferUint(row, 4), reverseHandleCache, generation);
						st[2] = GetValue(BufferUtil.GetBufferUint(row, 8), reverseHandleCache, generation);
						st[3] = GetValue(BufferUtil.GetBufferUint(row, 12), reverseHandleCache, generation);
					}
					yield return st;
				}
			}
			finally
			{
				ReleaseReader(generation);
			}
		}

        /// <summary>
        /// Returns rows as arrays of Arity handles in stored order, without converting them to
        /// values.
        /// </summary>
        IEnumerable<uint[]> GetStatements(uint ctxId, uint subjId, uint predId, uint objId, ColumnSelector requiredCols)
        {
			int generation = GetReader();
			try
			{
				foreach (var row in GetStatementsAsBytes(ctxId, subjId, predId, objId, generation, requiredCols))
				{
					var res = new uint[Arity];
					for (int i = 0; i < res.Length; i++)
						res[i] = BufferUtil.GetBufferUint(row, i*4);
					yield return res;
				}
			}
			finally
			{
				ReleaseReader(generation);
			}
		}

        /// <summary>
        /// Walks one whole index of the tree, chosen by index number, under a reader slot.
        /// </summary>
        internal IEnumerable<uint[]> GetStatementsAsIds(int ndx)
        {
            int generation = GetReader();
            try
            {
                foreach (var ids in _data.WalkIndex(ndx, generation))
                    yield return ids;
            }
            finally
            {
                ReleaseReader(generation);
            }
        }

		/// <summary>
		/// Byte-form version of the handle query: a value absent from the pool (handle 0) ends the
		/// enumeration at once, and constraints apply only when no object bytes are given. It uses
		/// the generation passed in instead of taking its own reader slot.
		/// </summary>
		IEnumerable<uint[]> GetStatements(byte[] ctxData, byte[] subjData, byte[] predData, byte[] objData,
		                                                QueryContext parameters, int generation)
		{
			IEnumerable<uint> objectIds = new[] { 0u };
			var c = 0u;
			var s = 0u;
			var p = 0u;
			var o = 0u;
			if (ctxData != null && (c=GetHandle(ctxData, generation))==0u)
				yield break;
			if (subjData != null && (s = GetHandle(subjData, generation)) == 0u)
				yield break;
			if (predData != null && (p = GetHandle(predData, generation)) == 0u)
				yield break;
			if (objData != null && (o = GetHandle(objData, generation)) == 0u)
				yield break;
			if (parameters != null && parameters.ValueConstraints != null && objData==null)
				objectIds = GetObjectIdsFromConstraints(c, s, p, o, parameters);
			foreach (var oid in objectIds)
			{
				foreach (var st in GetStatements(c, s, p, Math.Max(o, oid), parameters==null ? ColumnSelector.CSPO : parameters.RequiredColumns))
					yield return st;
			}
		}

		/// <summary>
		/// Core lookup: the bound positions are added to requiredCols; if not every column is
		/// required, a skip scan over one index is tried, and otherwise every matching row comes
		/// from GetEnum. Each result node is turned into its packed row bytes.
		/// </summary>
		IEnumerable<byte[]> GetStatementsAsBytes(uint ctxId, uint subjId, uint predId, uint objId,int generation, ColumnSelector requiredCols)
        {
            // Choose the best index for our bindings
            // we can short-circuit some requirements: for example, if we have s,p,and o bound, then we don't need to pick
            // an index that matches our construction requirements.
			int binding = 0;
			int req = 0;
			// add requirement flags if value is requested
			if (ctxId != 0)
				requiredCols |= ColumnSelector.C;
			if (subjId != 0)
				requiredCols |= ColumnSelector.S;
			if (predId != 0)
				requiredCols |= ColumnSelector.P;
			if (objId != 0)
				requiredCols |= ColumnSelector.O;

			// can we take shortcuts?
			bool useDontCare = false;
			if (Arity == 3)
			{
				// Binding bits on arity 3 are S=4, P=2 and O=1, so subject and object bound gives
				// 5; req uses the same bits for required columns and always includes the bound
				// ones.
				binding = (subjId != 0 ? 4 : 0) + (predId != 0 ? 2 : 0) + (objId == 0 ? 0 : 1);
				// need to meet these binding: S required?, P Required?, O Required?
				req = (((requiredCols & ColumnSelector.S) == 0) ? 0 : 4) +
				             (((requiredCols & ColumnSelector.P) == 0) ? 0 : 2) +
				             (((requiredCols & ColumnSelector.O) == 0) ? 0 : 1);
				// With every column required, each matching row must be returned, so no rows can
				// be skipped.
				if (req != 7)
					useDontCare = true;
			}
			else
			{
				// Arity 4 adds C=8: context and predicate bound gives 10.
				binding = (ctxId != 0 ? 8 : 0) + (subjId != 0 ? 4 : 0) + (predId != 0 ? 2 : 0) +
				             (objId == 0 ? 0 : 1);

				// need to meet these binding: C Required?, S Required?, P Required?, O Required?
				req = (((requiredCols & ColumnSelector.C) == 0) ? 0 : 8) +
				             (((requiredCols & ColumnSelector.S) == 0) ? 0 : 4) +
				             (((requiredCols & ColumnSelector.P) == 0) ? 0 : 2) +
				             (((requiredCols & ColumnSelector.O) == 0) ? 0 : 1);
				if (req != 15)
					useDontCare = true;
			}


			Set<int> indexChoices=null;
			// if using dontcare, make sure we can do it
			if (useDontCare)
			{
				// The skip scan needs an index whose leading columns are the bound ones, followed
				// by the required ones, so the index sets for both masks are intersected. Arity 3
				// with subject bound and S,P required gives {0} for both, and the scan returns one
				// row per distinct predicate; with S,O required the sets are {0} and {2}, the
				// intersection is empty and GetEnum is used.
				var l1 = GetIndexChoicesForBinding(binding);
				var l2 = GetIndexChoicesForBinding(req);
				indexChoices = l1.Intersection(l2);
				if (indexChoices.Count == 0)
					useDontCare = false;
			}

			IEnumerable<uint> results;
			if (useDontCare)
				results = GetDontCareEnum(ctxId, subjId, predId, objId, generation, requiredCols, indexChoices);
			else
				results = GetEnum(ctxId, subjId, predId, objId, generation);

			foreach (var node in results)
			{
                var data = _data.GetData(node, generation);
                yield return data;
			}
        }

		/// <summary>
		/// Each returned index number has a column order (see GetIndexPattern) that begins with
		/// exactly the mask's columns, in some order, and masks with no columns or all columns
		/// accept every index. Arity-4 example: mask 14 (C,S,P) gives index 0 (C,S,P,O) and index 4
		/// (C,P,S,O).
		/// </summary>
		Set<int> GetIndexChoicesForBinding(int binding)
		{
			var indexChoices = new Set<int>();
			if (Arity == 3)
			{
				switch (binding)
				{
					case 1: indexChoices.Add(2); break;
					case 2: indexChoices.Add(1); break;
					case 4: indexChoices.Add(0); break;
					case 5: indexChoices.Add(2); break;
					case 3: indexChoices.Add(1); break;
					case 6: indexChoices.Add(0); break;
					case 7: indexChoices.Add(0); indexChoices.Add(1); indexChoices.Add(2); break;
					case 0: indexChoices.Add(0); indexChoices.Add(1); indexChoices.Add(2); break;
				}
			}
			else
			{
				switch (binding)
				{
					case 10: indexChoices.Add(4); break;
					case 8: indexChoices.Add(0); indexChoices.Add(4); indexChoices.Add(5); break;
					case 9: indexChoices.Add(5); break;
					case 12: indexChoices.Add(0); break;
					case 11: indexChoices.Add(2); break;
					case 14: indexChoices.Add(0); indexChoices.Add(4); break;
					case 13: indexChoices.Add(3); break;
					case 15: indexChoices.Add(0); indexChoices.Add(1); indexChoices.Add(2); indexChoices.Add(3); indexChoices.Add(4); indexChoices.Add(5); break;
					case 2: indexChoices.Add(2); break;
					case 4: indexChoices.Add(1); break;
					case 3: indexChoices.Add(2); break;
					case 5: indexChoices.Add(3); break;
					case 0: indexChoices.Add(0); indexChoices.Add(1); indexChoices.Add(2); indexChoices.Add(3); indexChoices.Add(4); indexChoices.Add(5); break;
					case 6: indexChoices.Add(1); break;
					case 7: indexChoices.Add(1); break;
					case 1: indexChoices.Add(3); break;
				}
			}
			return indexChoices;
		}
        /// <summary>
        /// Single-index lookup: GetIndex picks the index for the bound mask, and the key holds the
        /// handles in row order with 0 in unbound positions. With nothing bound the tree itself is
        /// enumerated, without a generation.
        /// </summary>
        IEnumerable<uint> GetEnum(uint ctxId, uint subjId, uint predId, uint objId, int generation)
        {
			// Get Index
            int index = 0;
			int binding = 0;
			// This 8-byte array is always replaced below by a 12- or 16-byte key.
			var startKey=new byte[8];
			if (Arity == 3)
			{
				binding = (subjId != 0 ? 4 : 0) + (predId != 0 ? 2 : 0) + (objId == 0 ? 0 : 1);
				index = GetIndex(binding);
				startKey = new byte[12];
			    BufferUtil.SetBufferUint(startKey, 0, subjId);
			    BufferUtil.SetBufferUint(startKey, 4, predId);
			    BufferUtil.SetBufferUint(startKey, 8, objId);
			}
			else
			{
				binding = (ctxId != 0 ? 8 : 0) + (subjId != 0 ? 4 : 0) + (predId != 0 ? 2 : 0) + (objId == 0 ? 0 : 1);
				index = GetIndex(binding);
				startKey = new byte[16];
			    BufferUtil.SetBufferUint(startKey, 0, ctxId);
			    BufferUtil.SetBufferUint(startKey, 4, subjId);
			    BufferUtil.SetBufferUint(startKey, 8, predId);
			    BufferUtil.SetBufferUint(startKey, 12, objId);
			}

            IEnumerable<uint> result;
            if (binding == 0)
            {
                result = _data;
            }
            else
            {
                result = _data.EnumerateRange(startKey, true, startKey, true, index, generation);
            }
            return result;
        }

	    /// <summary>
	    /// Skip scan over the first index in indexChoices that returns one row for each distinct
	    /// combination of the required columns, jumping over rows that differ only in columns
	    /// nobody asked for. The start key holds the bound handles and 0 elsewhere; the end key
	    /// holds the bound handles and uint.MaxValue elsewhere, so each probe stays inside the
	    /// bound prefix.
	    /// </summary>
	    IEnumerable<uint> GetDontCareEnum(uint ctxId, uint subjId, uint predId, uint objId,
	        int generation, ColumnSelector requiredCols, Set<int> indexChoices)
    	{
            // Only the first choice is used; any index in the set fits both masks.
            int ndx = indexChoices.First();
            // bound: requested and bound
            byte[] bufStart;
            byte[] bufEnd;
            int numBound = 0;
            int numRequired = 0;
            if (Arity == 3)
            {
                bufStart = new byte[12];
                bufEnd = new byte[12];
                BufferUtil.SetBufferUint(bufStart, 0, subjId);
                BufferUtil.SetBufferUint(bufStart, 4, predId);
                BufferUtil.SetBufferUint(bufStart, 8, objId);
                BufferUtil.SetBufferUint(bufEnd, 0, subjId == 0 ? uint.MaxValue : subjId);
                BufferUtil.SetBufferUint(bufEnd, 4, predId == 0 ? uint.MaxValue : predId);
                BufferUtil.SetBufferUint(bufEnd, 8, objId == 0 ? uint.MaxValue : objId);
                numBound = (subjId == 0 ? 0 : 1) + (predId == 0 ? 0 : 1) + (objId == 0 ? 0 : 1);
                numRequired = (((requiredCols & ColumnSelector.S) == 0) ? 0 : 1) +
                                    (((requiredCols & ColumnSelector.P) == 0) ? 0 : 1) +
                                    (((requiredCols & ColumnSelector.O) == 0) ? 0 : 1);
            }
            else
            {
                bufStart = new byte[16];
                bufEnd = new byte[16];
                BufferUtil.SetBufferUint(bufStart, 0, ctxId);
                BufferUtil.SetBufferUint(bufStart, 4, subjId);
                BufferUtil.SetBufferUint(bufStart, 8, predId);
                BufferUtil.SetBufferUint(bufStart, 12, objId);        
                BufferUtil.SetBufferUint(bufEnd, 0, ctxId == 0 ? uint.MaxValue : ctxId);
                BufferUtil.SetBufferUint(bufEnd, 4, subjId == 0 ? uint.MaxValue : subjId);
                BufferUtil.SetBufferUint(bufEnd, 8, predId == 0 ? uint.MaxValue : predId);
                BufferUtil.SetBufferUint(bufEnd, 12, objId == 0 ? uint.MaxValue : objId);
                numBound = (ctxId == 0 ? 0 : 1) + (subjId == 0 ? 0 : 1) + (predId == 0 ? 0 : 1) + (objId == 0 ? 0 : 1);
                numRequired = (((requiredCols & ColumnSelector.C) == 0) ? 0 : 1) +
                                    (((requiredCols & ColumnSelector.S) == 0) ? 0 : 1) +
                                    (((requiredCols & ColumnSelector.P) == 0) ? 0 : 1) +
                                    (((requiredCols & ColumnSelector.O) == 0) ? 0 : 1);
            }
            // index has bindings + gaps.  Gaps are at the end, and represent uint.MaxValue in our query key.
            // to skip, we set the next element starting at p1=1, try to get it, then set

            var numUnboundRequired = numRequired - numBound;
            // startReq to endReq are the pattern positions of the unbound required columns, which
            // follow the bound ones in the chosen index's column order.
            int startReq = numBound;
            int endReq = numBound + numUnboundRequired - 1;
            int curReq = endReq;
            var pat = GetIndexPattern(ndx);
            // Trace on arity 3 with subject 5 bound, S and P required, index 0: the start key is
            // (5,0,0). A probe finds (5,7,3), which is returned, and the start moves to (5,8,0);
            // the next probe finds (5,9,1) and the start becomes (5,10,0); when a probe finds
            // nothing with curReq back at the bound count, the scan ends.
            for(;;)
            {
                // A node id of 0 from FirstOrDefault is taken to mean that no row lies in range.
                var id = _data.EnumerateRange(bufStart, true, bufEnd, true, ndx, generation).FirstOrDefault();
                // if we didn't find a row
                if (id==0 && curReq <= numBound)
                    yield break;
                // Nothing lies beyond the current column's value, so the scan steps back one
                // required column and advances that one instead, like a carry.
                if (id == 0)
                    NextBufStart(bufStart, bufStart, --curReq, startReq, endReq, pat);
                else
                {
                    yield return id;
                    // With every required column bound, all rows in range look the same after
                    // projection, so the first one is enough.
                    if (numUnboundRequired == 0) // last element is bound
                        yield break;
                    // After a hit, the last required column is moved past the row's value and the
                    // earlier required columns are copied from the row.
                    curReq = endReq;
                    var data = _data.GetData(id, generation);
                    NextBufStart(bufStart, data, curReq, startReq, endReq, pat);
                }
            }
        }

        /// <summary>
        /// Column order of each index as row positions. Arity 3 uses 0 for S, 1 for P and 2 for O,
        /// so index 1 is P,O,S; arity 4 uses 0 for C, 1 for S, 2 for P and 3 for O, so index 3 is
        /// O,S,C,P. An unknown index number throws.
        /// </summary>
        int[] GetIndexPattern(int ndx)
        {
            if (Arity == 3)
            {
                switch (ndx)
                {
                    case 0: return new int[] { 0, 1, 2 };
                    case 1: return new int[] { 1, 2, 0 };
                    case 2: return new int[] { 2, 0, 1};
                }
            }
            else
            {
                switch (ndx)
                {
                    case 0: return new[]{0,1,2,3};
                    case 1: return new[]{1,2,3,0};
                    case 2: return new[]{2,3,0,1};
                    case 3: return new[]{3,1,0,2};
                    case 4: return new[]{0,2,1,3};
                    case 5: return new[]{0,3,1,2};
                }
            }
            throw new Exception("unknown index");
        }

	    /// <summary>
	    /// Sets pattern position cur of the start key to data's value there plus one, copies data's
	    /// values for positions start to cur-1, and zeroes positions cur+1 to end; positions before
	    /// start (the bound columns) and after end are left as they are. Example with pattern
	    /// {0,1,2}, cur 1, start 1, end 2, data (5,7,3) and subject 5 bound: the key becomes
	    /// (5,8,0).
	    /// </summary>
	    void NextBufStart(byte[] bufStart, byte[] data, int cur, int start, int end, int[] pat)
		{
			// set the current column past data's value
			BufferUtil.SetBufferUint(bufStart, pat[cur] * 4, BufferUtil.GetBufferUint(data, pat[cur] * 4) + 1);
			for (int i = start; i < cur; i++)
				BufferUtil.SetBufferUint(bufStart, pat[i] * 4, BufferUtil.GetBufferUint(data, pat[i] * 4));
			// set the following column starts to 0
			for (var i = cur + 1; i <= end; i++)
				BufferUtil.SetBufferUint(bufStart, pat[i] * 4, 0);
		}
	    /// <summary>
	    /// Walks index 0 and returns one row id per distinct value of its first column: after each
	    /// hit the skip key's first column moves past that value, and the loop ends when a probe
	    /// finds nothing. Both keys are 16 bytes even on arity 3, and only the first Arity columns
	    /// of the end key are set to uint.MaxValue.
	    /// </summary>
	    IEnumerable<uint> GetContextEnum(int generation)
	    {
			var fskip = new byte[16];
			var fstart = new byte[16];
			
			int pagecount = 0;
			for(int i = 0; i < Arity; i++)
				BufferUtil.SetBufferUint(fstart, i * 4, uint.MaxValue);
			while(true)
            {
				var id = _data.EnumerateRange(fskip, true, fstart, true, pagecount, generation).FirstOrDefault();
				if (id == 0)
					break;
				yield return id;
				var data = _data.GetData(id, generation);
				BufferUtil.SetBufferUint(fskip, 0, BufferUtil.GetBufferUint(data, 0) + 1);
	        }
	    }

       /// <summary>
       /// Decodes a handle's stored bytes into a value, remembering the result in the cache when
       /// one is given.
       /// </summary>
       public RdfValue GetValue(uint id, Dictionary<uint, RdfValue> cache, int generation)
        {
			if (cache != null)
			{
				RdfValue v;
				if (cache.TryGetValue(id, out v))
					return v;
				cache[id] = GetValueFromBytes(_handles.GetData(id, generation));
				return cache[id];
			}
            return GetValueFromBytes(_handles.GetData(id, generation));
        }

        #endregion

		/// <summary>
		/// Looks up the handle for the given value, using and filling the given cache if there is one
		/// </summary>
		/// <param name="handleCache"></param>
		/// <param name="val"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public bool GetHandle(Dictionary<RdfValue, uint> handleCache, RdfValue val, out uint id, int generation)
		{
			// Only found handles are cached, so a miss is looked up again on every call.
			if (handleCache != null)
			{
				if (handleCache.TryGetValue(val, out id))
					return true;
				id = _handleHashTable.Get(RdfValue.ToBytes(val), generation);
				if (id != 0)
					handleCache[val] = id;
				return id!=0;
			}
			id = _handleHashTable.Get(RdfValue.ToBytes(val), generation);
			return id!=0;
		}
		RdfValue GetValueFromBytes(byte[] buf)
		{
			return RdfValue.FromBytes(buf);
		}
		byte[] GetBytes(RdfValue value)
		{
			return RdfValue.ToBytes(value);
		}




		/// <summary>
		/// Compares two packed rows on the listed row positions only and returns the first nonzero
		/// difference cast to int; callers in this file only test the result against 0.
		/// </summary>
		static int CompareBytes(byte[] b1, byte[] b2, int[] pattern)
		{
			for (int i = 0; i < pattern.Length; i++)
			{
				var b1i = BufferUtil.GetBufferUint(b1, pattern[i] * 4);
				var b2i = BufferUtil.GetBufferUint(b2, pattern[i] * 4);
				var d = (int) (b1i - b2i);
				if (d != 0)
					return d;
			}
			return 0;
		}

		/// <summary>
		/// Byte-wise comparison in which a strict prefix yields the length difference; it is used
		/// here only to test for equality.
		/// </summary>
		static int CompareBytes(byte[] b1, byte[] b2)
		{
			for (int i = 0; i < Math.Min(b1.Length, b2.Length); i++)
			{
				int b = (int) (b1[i] - b2[i]);
				if (b != 0)
					return b;
			}
			return b1.Length - b2.Length;
		}

		/// <summary>
		/// Copies length bytes starting at offset; here it cuts one 4-byte column out of a row.
		/// </summary>
		static byte[] GetBufferPortion(byte[] buf, int offset, int length)
		{
			var res = new byte[length];
			for (int i = 0; i < length; i++)
				res[i] = buf[offset + i];
			return res;
		}

		/// <summary>
		/// Statistics used by GetCardinality and the constraint estimates; null until
		/// GenerateStatistics or Load sets them.
		/// </summary>
		protected InMemoryGraphStatistics _tableStats;
		/// <summary>
		/// Row count when statistics were last built or loaded, which is the base of the staleness
		/// test.
		/// </summary>
		long _lastStatsCount;
		/// <summary>
		/// Statistics must exist first, since _tableStats is dereferenced directly.
		/// </summary>
		public void DumpStatistics(string filename)
		{
			File.WriteAllText(filename, _tableStats.Dump());
		}

		#region Time additions
		/// <summary>
		/// Maps byte forms to handles for lookups; Insert adds to it whenever the pool takes a new
		/// value, and it gets the same generation calls as the pool during update batches.
		/// </summary>
		private InMemoryHashTable _handleHashTable;

		/// <summary>
		/// Null while full-text search is off; contains constraints then give neither matches nor
		/// an estimate.
		/// </summary>
		FullTextIndex _fullTextIndex;

		internal FullTextIndex FullTextIndex
		{
			get { return _fullTextIndex; }
		}

		/// <summary>
		/// Gets the number of rows in the index for the given row
		/// </summary>
		/// <param name="c"></param>
		/// <param name="s"></param>
		/// <param name="p"></param>
		/// <param name="o"></param>
		/// <returns></returns>
		public double GetCount(uint c, uint s, uint p, uint o)
		{
			int generation = GetReader();
			try
			{
				int index = 0;
				int d = 0;
				byte[] key;
				if (Arity == 3)
				{
					d = (s == 0 ? 0 : 4) + (p == 0 ? 0 : 2) + (o == 0 ? 0 : 1);
					index = GetIndex(d);
					key = new byte[12];
					BufferUtil.SetBufferUint(key, 0, s);
					BufferUtil.SetBufferUint(key, 4, p);
					BufferUtil.SetBufferUint(key, 8, o);
				}
				else
				{
					d = (c == 0 ? 0 : 8) + (s == 0 ? 0 : 4) + (p == 0 ? 0 : 2) + (o == 0 ? 0 : 1);
					index = GetIndex(d);
					key = new byte[16];
					BufferUtil.SetBufferUint(key, 0, c);
					BufferUtil.SetBufferUint(key, 4, s);
					BufferUtil.SetBufferUint(key, 8, p);
					BufferUtil.SetBufferUint(key, 12, o);
				}

				// With nothing bound, the row total is returned without any search.
				if (d == 0)
					return _data.Count;

				// The two Find calls on the chosen index differ only in their second argument, and
				// the count is the second position minus the first.
				uint cnt1,cnt2, ncolMask;
				_data.Find(key, true, out ncolMask, index, generation, out cnt1, true);
				_data.Find(key, false, out ncolMask, index, generation, out cnt2, true);
				return cnt2 - cnt1;
			}
			finally
			{
				ReleaseReader(generation);
			}
		}
		/// <summary>
		/// Any value absent from the pool gives 0 at once. On arity-3 graphs only a null context or
		/// the null-context value passes the first check, and the context is never looked up.
		/// </summary>
		public double GetCount(RdfValue context, RdfValue subject, RdfValue predicate, RdfValue obj)
		{
			if (m_context != null && context != null && context != m_context)
				return 0.0;
			int generation = GetReader();
			try
			{
				uint c = 0, s = 0, p = 0, o=0;
				if (Arity == 4 && context != null && !GetHandle(null, context, out c, generation))
					return 0.0;
				if (subject != null && !GetHandle(null, subject, out s, generation))
					return 0.0;
				if (predicate != null && !GetHandle(null, predicate, out p, generation))
					return 0.0;
				if (obj != null && !GetHandle(null, obj, out o, generation))
					return 0.0;
				return GetCount(c, s, p, o);
			}
			finally
			{
				ReleaseReader(generation);
			}
		}

		/// <summary>
		/// Enabling builds a new index over every literal already in the pool through
		/// SetFullTextIndex, enabling while one exists keeps it, and disabling drops it.
		/// </summary>
		public bool FullTextEnabled
		{
			get { return _fullTextIndex != null; }
			set
			{
			    if (value)
			    {
			        if (_fullTextIndex == null)
			            SetFullTextIndex(new FullTextIndex(false));
			    }
                else
			        _fullTextIndex = null;
			}
		}

		#endregion

		/// <summary>
		/// Maps a bound mask to the single index used by GetEnum and GetCount, whose leading
		/// columns are exactly the bound ones; masks not listed, namely none or all bound, fall
		/// back to index 0.
		/// </summary>
		int GetIndex(int binding)
		{
			int index = 0;
			if (Arity == 3)
			{
				switch (binding)
				{
					case 1:
					case 5:
						index = 2;
						break;
					case 2:
					case 3:
						index = 1;
						break;
					case 4:
					case 6:
					case 7:
						index = 0;
						break;
				}
			}
			else
			{
				switch (binding)
				{
					case 8:
					case 12:
					case 14:
						index = 0;
						break;
					case 4:
					case 6:
					case 7:
						index = 1;
						break;
					case 2:
					case 3:
					case 11:
						index = 2;
						break;
					case 1:
					case 5:
					case 13:
						index = 3;
						break;
					case 10:
						index = 4;
						break;
					case 9:
						index = 5;
						break;
				}
			}
			return index;
		}

		public bool IsCaseInsensitiveIndexEnabled
		{
			get { return _handles.HasCaseInsensitiveIndex; }
		}

		/// <summary>
		/// Replaces the full-text index and, while holding the writer lock, feeds it every literal
		/// already in the pool; passing null turns full-text search off.
		/// </summary>
		public void SetFullTextIndex(FullTextIndex fti)
		{
			_fullTextIndex = fti;
			if (_fullTextIndex != null)
			{
				int generation = GetWriter();
				try
				{
					foreach (var i in _handles)
					{
						var buf = _handles.GetData(i, generation);
						var val = GetValueFromBytes(buf);
						if (val is RdfLiteral)
							_fullTextIndex.AddString(i, val.Value, generation);
					}
				}
				finally
				{
					ReleaseWriter(generation);
				}
			}
		}

		/// <summary>
		/// Builds a fresh statistics object under one reader slot in four passes: distinct-prefix
		/// densities per index, distinct subjects per predicate, distinct objects per predicate,
		/// and a histogram of literal values in the pool. The graph's statistics are replaced only
		/// at the end.
		/// </summary>
		public void GenerateStatistics(int histogramSize)
		{
			var stats = new InMemoryGraphStatistics(this, Arity);
			// handle ColumnDensitySets for all indexes

			int generation = GetReader();
			try
			{
				// defaults: all columns dominant
				var allColsSorted = new int[Arity];
				for (int i = 0; i < allColsSorted.Length; i++)
					allColsSorted[i] = i;

				// dictionary to hold uniqe statistics, and their index coordinates (in _data.Indexes)
				var stat2index = new Dictionary<InMemoryGraphStatistics.Stats, int>();
				var indexPatterns = _data.IndexPatterns;
				// ROW DENSITY
				for(int i = 0; i < (Arity == 3 ? 3 : 6); i++)
				{
					var indexPattern = indexPatterns[i];
					var indexStats = stats.CreateStats(indexPattern);
					stat2index[indexStats] = i;

					// For each index, columnDensities[j] counts distinct prefixes of length j+1 in
					// that index's column order, and the density is its reciprocal. Example on
					// S,P,O rows (1,1,1), (1,1,2) and (1,2,1): prefix counts 1, 2 and 3 give
					// densities 1, 0.5 and about 0.33.
					var columnDensities = new int[indexPattern.Length];
					var curRow = new byte[indexPattern.Length][];
					var indexPatternGrowing = new int[indexPattern.Length][];
					for (int j = 0; j < indexPattern.Length; j++)
					{
						indexPatternGrowing[j] = new int[j + 1];
						for (int k = 0; k <= j; k++)
						{
							// init for use in ColumnDensitySets (growing)
							indexPatternGrowing[j][k] = indexPattern[k];
						}
					}
					var start = new byte[Arity == 3 ? 12 : 16]; // byte arrays initialize to 0s.
					foreach (var id in _data.EnumerateRange(start, true, start, true, i, generation))
					{
						// index cycle
						var buf = _data.GetData(id, generation);
						for (int j = 0; j < curRow.Length; j++)
						{
							// A prefix counts as new when it differs from the last new prefix
							// seen; because the index is sorted, equal prefixes are adjacent.
							if (curRow[j] == null || CompareBytes(buf, curRow[j], indexPatternGrowing[j]) != 0)
							{
								++columnDensities[j];
								curRow[j] = buf;
							}
						}
					}
					for (int j = 0; j < columnDensities.Length; j++)
					{
						indexStats.AddColDensity(indexPatternGrowing[j], 1.0 / columnDensities[j], allColsSorted);
					}
					indexStats.RowCount = Count;
				}
					// p density requires S,O view
				int olderSubjectDominantIndex = Arity == 3 ? 1 : 2;
				// Arity 3 walks index 1 (P,O,S in GetIndexPattern's terms) and arity 4 walks index
				// 2 (P,O,C,S); subjectDominant picks the predicate position, so rows are grouped
				// by predicate.
				var subjectDominant = Arity == 3 ? new int[] { 1} : new[] { 2 };
				var distinctSubjectObject = Arity == 3 ? new int[] { 1, 2 } : new[] { 2, 3 };
				byte[] curpso = null, curpos = null;
				int subjectCount = 0; 

				var subjects = new Set<uint>();
				// if we use arity-4 indexes, we could just walk the POS tables to get density, without having to track subject nodes seen.
				// but, it's not worth having three index sets in the 99% case.
				foreach (var id in _data.EnumerateRange(new byte[Arity == 3 ? 12 : 16], true, new byte[Arity == 3 ? 12 : 16], true, olderSubjectDominantIndex, generation))
				{
					var buf = _data.GetData(id, generation);
					// For each predicate group the set collects distinct subject handles (row
					// offset 0 or 4), and AddPsStat receives the predicate's 4 bytes with that
					// count.
					if (curpso == null || CompareBytes(buf, curpso, subjectDominant) != 0)
					{
						if(subjects.Count!=0)
							stats.AddPsStat(GetBufferPortion(curpso, Arity == 3 ? 4 : 8, 4), subjects.Count);
						curpso = buf;
						subjects = new Set<uint>();
					}
					subjects.Add(BufferUtil.GetBufferUint(buf, Arity == 3 ? 0 : 4));				
				}
				if (subjects.Count != 0)
					stats.AddPsStat(GetBufferPortion(curpso, Arity == 3 ? 4 : 8, 4), subjects.Count);

			// PO (aka PS)
				int olderPredicateSubjectDominantIndex = Arity == 3 ? 1 : 2;
				// A second walk of the same index: within each predicate group, subjectCount grows
				// whenever the predicate-object pair changes, so it ends as the number of distinct
				// objects for that predicate, which is passed to AddPoStat.
				var predicateDominant = Arity == 3 ? new int[] { 1} : new[] { 2 };
				curpos = null;
				subjectCount = 0;
				foreach (var id in _data.EnumerateRange(new byte[Arity == 3 ? 12 : 16], true, new byte[Arity == 3 ? 12 : 16], true, olderPredicateSubjectDominantIndex, generation))
				{
					var buf = _data.GetData(id, generation);
					if (curpos == null || CompareBytes(buf, curpos, predicateDominant) != 0)
					{
						if (curpos != null)
							stats.AddPoStat(GetBufferPortion(curpos, Arity == 3 ? 4 : 8, 4), subjectCount);
						subjectCount = 0;
						curpos = buf;
						// Clearing curpso makes the first row of each predicate count.
						curpso = null;
					}
					if (curpso == null || CompareBytes(buf, curpso, distinctSubjectObject) != 0)
					{
						++subjectCount;
						curpso = buf;
					}
				}
				if (curpos != null)
					stats.AddPoStat(GetBufferPortion(curpos, Arity == 3 ? 4 : 8, 4), subjectCount);


			//O level statistics, for the literal value histogram
				InMemoryGraphStatistics.Stats stBuilder = stats.ValueStats;

				// Counts literals in the pool's enumeration order; a literal counts as distinct
				// when its bytes differ from the previous literal's.
				byte[] lastBytes = null;
				int distinctCount = 0;
				int totalCount = 0;
				foreach (var id in _handles)
				{
					var data = _handles.GetData(id, generation);
					var value = GetValueFromBytes(data);
					if (value is RdfLiteral)
					{
						totalCount++;
						if (lastBytes == null || CompareBytes(lastBytes, data) != 0)
						{
							distinctCount++;
							lastBytes = data;
						}
					}
				}
				stBuilder.RowCount = totalCount;
				// Max with 1 keeps the density finite when there are no literals.
				stBuilder.SetDensity(0, 1.0 / Math.Max(distinctCount, 1));
				lastBytes = null;

				// Per-step targets; 10,000 literals, all distinct, with histogramSize 500 give 20
				// rows and 20 distinct values per step.
				int distinctPerStep = distinctCount / histogramSize;
				int rowsPerStep = totalCount / histogramSize;
				int chunks = 0;
				int cnt = 0;
				int cntSinceLastBoundary = 0;
				byte[] bytes = null;
				foreach (var id in _handles)
				{
					bytes = _handles.GetData(id, generation);
					var value = RdfValue.FromBytes(bytes);
					if (value is RdfLiteral)
					{
						if (lastBytes == null || CompareBytes(bytes, lastBytes) != 0)
						{
							if (lastBytes != null)
							{
								// insert a step once we have enough rows and enough distinct values since the last one,
								// or far too many rows
								if (cnt + cntSinceLastBoundary >= rowsPerStep && chunks > distinctPerStep ||
									cnt + cntSinceLastBoundary > rowsPerStep * 3)
								{
									// Trace for that example: each earlier literal adds 1 to cnt,
									// and when the 22nd arrives cnt + cntSinceLastBoundary is 21,
									// at least 20, and chunks is 21, above 20, so a step is
									// recorded at the 21st value with cnt 20, 1 row for that
									// value, average 20 / 20 = 1 and 20 chunks, and counting
									// restarts.
									stBuilder.AddHistogramStep(lastBytes, cnt, cntSinceLastBoundary,
										cnt / (chunks > 1 ? chunks - 1 : 1), chunks - 1);
									chunks = 0;
									cnt = 0;
								}
								else
									cnt += cntSinceLastBoundary;
							}
							cntSinceLastBoundary = 0;
							chunks++;
							lastBytes = bytes;
						}
						cntSinceLastBoundary++;
					}
				}
				// The values after the last step are recorded only when cnt is nonzero; the final
				// value's own count goes in as cntSinceLastBoundary.
				if (cnt > 0 && lastBytes != null)
					stBuilder.AddHistogramStep(lastBytes, cnt, cntSinceLastBoundary,
						cnt / (chunks > 1 ? chunks - 1 : 1), chunks - 1);
				// Recorded here so that AreStatsStale measures growth from this build.
				_lastStatsCount = Count;
				_tableStats = stats;
			}
			finally
			{
				ReleaseReader(generation);
			}
		}

		/// <summary>
		/// Statistics are stale when the row count has moved more than 25% from the last build,
		/// divided by last+1 so an empty base cannot divide by zero: 1,000 at build and 1,300 now
		/// gives 300 / 1,001 ≈ 0.30, which is stale. This is always false while AutoUpdateStats is
		/// off.
		/// </summary>
		private bool AreStatsStale()
		{
			if (!AutoUpdateStats)
				return false;
			var pctDiff = (double)Math.Abs(_lastStatsCount - Count) / (_lastStatsCount + 1);
			return pctDiff > 0.25;
		}
		/// <summary>
		/// Estimates matching rows from statistics, first building them with histogram size 500
		/// when none exist or they are stale. The pattern marks each column b (bound) or f (free)
		/// in C,S,P,O order, C only on arity 4, so subject and predicate bound on arity 3 gives
		/// bbf; the handles go along as 4-byte arrays in the same order.
		/// </summary>
		public double GetCardinality(uint c, uint s, uint p, uint o, ColumnSelector colmask,
                                               ValueConstraintLists constraints)
		{
			int generation = GetReader();
			try
			{
				// ought to keep text around for easier logging of statistic use
				if (_tableStats == null || AreStatsStale())
					GenerateStatistics(500);
				string pat = ((colmask & ColumnSelector.S)!=0 ? "b" : "f")
									+ ((colmask & ColumnSelector.P) != 0 ? "b" : "f")
									+ ((colmask & ColumnSelector.O) != 0 ? "b" : "f");
				if (Arity == 4)
					pat = ((colmask & ColumnSelector.C) != 0 ? "b" : "f") + pat;
                var rawValues = new byte[Arity][];
                int curval = 0;
                if (Arity == 4)
                {
                    rawValues[curval] = new byte[4];
                    BufferUtil.SetBufferUint(rawValues[curval++], 0, c);
                }
                rawValues[curval] = new byte[4];
                BufferUtil.SetBufferUint(rawValues[curval++], 0, s);
                rawValues[curval] = new byte[4];
                BufferUtil.SetBufferUint(rawValues[curval++], 0, p);
                rawValues[curval] = new byte[4];
                BufferUtil.SetBufferUint(rawValues[curval++], 0, o);
                var cardinality = _tableStats.GetCardinality(c, s, p, o, pat, rawValues);

                // should we also try to use the constraints to improve the estimate?
                if (constraints != null && constraints.Count > 0)
                {
                    // With constraints, their estimate times the rows per bound object is tried,
                    // and the smaller of that and the plain estimate is returned: a plain 1,000, a
                    // constraint estimate of 10 and 3 rows per object give 30.
                    var constraintCount = GetConstraintEstimate(constraints, generation);
                    if (constraintCount < cardinality)
                    {
                        pat = ((colmask & ColumnSelector.S) != 0 ? "b" : "f")
                                            + ((colmask & ColumnSelector.P) != 0 ? "b" : "f")
                                            + "b";    // osp index used for fulltext search, so O is always bound
                        if (Arity == 4)
                            pat = ((colmask & ColumnSelector.C)!=0 ? "b" : "f") + pat;
                        constraintCount *= _tableStats.GetCardinality(c, s, p, o, pat, rawValues);
                        if (constraintCount < cardinality)
                            cardinality = constraintCount;
                    }

                }
			    return cardinality;
			}
			finally
			{
				ReleaseReader(generation);
			}
		}

        /// <summary>
        /// Any value absent from the pool gives 0, since no row can contain it; on arity-3 graphs
        /// statement[0] is ignored.
        /// </summary>
        public override double GetCardinality(Statement statement, ColumnSelector colmask, ValueConstraintLists constraints)
        {
			int generation = GetReader();
			try
			{
				uint c=0, s = 0, p = 0, o = 0;
				if (Arity == 4 && statement[0] != null && !GetHandle(null, statement[0], out c, generation))
					return 0.0;
				if (statement[1]!=null && !GetHandle(null, statement[1], out s, generation))
					return 0.0;
				if (statement[2] != null && !GetHandle(null, statement[2], out p, generation))
					return 0.0;
				if (statement[3] != null && !GetHandle(null, statement[3], out o, generation))
					return 0.0;
				return GetCardinality(c, s, p, o, colmask, constraints);
			}
			finally
			{
				ReleaseReader(generation);
			}
		}

		/// <summary>
		/// Takes its own reader slot for callers that are not already reading.
		/// </summary>
		private double GetConstraintEstimate(ValueConstraintLists vcls)
		{
			var generation = GetReader();
			try
			{
				return GetConstraintEstimate(vcls, generation);
			}
			finally
			{
				ReleaseReader(generation);
			}
		}
		/// <summary>
		/// Sums the estimates of all lists; a list with no usable functor adds double.MaxValue.
		/// </summary>
		private double GetConstraintEstimate(ValueConstraintLists vcls, int generation)
		{
		    var constraintCount = 0.0;
			for (var i = 0; i < vcls.Count; i++)
			{
			    constraintCount += GetConstraintEstimate(vcls[i], generation);
			}
		    return constraintCount;
		}

        /// <summary>
        /// A list with range bounds is estimated from the value histogram alone; otherwise the
        /// smallest estimate among its contains, startswith and strmatch functors is used, with
        /// contains counted only while full-text search is enabled.
        /// </summary>
        private double GetConstraintEstimate(List<Functor> functors, int generation)
        {
			byte[] lower, upper;
			bool lowerInclusive, upperInclusive;
			ValueConstraintHelper.GetBounds(functors, out lower, out lowerInclusive, out upper, out upperInclusive, Arity);
			if ((lower != null || upper != null))
			{
                var r = _tableStats.ValueStats.GetRangeEstimateFromHistogram(lower, upper, lowerInclusive, upperInclusive);
                return  r;
			}
		    var minextrema = double.MaxValue;
            if (_fullTextIndex != null)
            {
                for (var i = 0; i < functors.Count; i++)
                {
                    if (functors[i].Name.ToLower().StartsWith("contains"))
                    {
                        minextrema = Math.Min(GetContainsEstimate(functors[i], generation), minextrema);
                    }
                }
            }
            for (var i = 0; i < functors.Count; i++)
            {
                if (functors[i].Name.ToLower().StartsWith("startswith"))
                {
                    minextrema = Math.Min(GetStartswithEstimate(functors[i], generation), minextrema);
                }
            }
            for (var i = 0; i < functors.Count; i++)
            {
                if (functors[i].Name.ToLower().StartsWith("strmatch"))
                {
                    minextrema = Math.Min(GetStrMatchEstimate(functors[i], generation), minextrema);
                }
            }
            return minextrema;
		}

        /// <summary>
        /// Only the form contains(variable, literal) counts, with the variable c2 on arity 3 and c3
        /// on arity 4; any other form returns double.MaxValue, so it never lowers the minimum.
        /// </summary>
        private double GetContainsEstimate(Functor f, int generation)
        {
            RdfVar colVar = Arity == 3 ? new RdfVar("c2") : new RdfVar("c3");
			// has our form: contains($2, 'string')
			if (((f.Arity != 3) || !(f[2] is RdfLiteral) || (f[1] != colVar))) 
				return double.MaxValue;
            return _fullTextIndex.GetCardinalityEstimate(f[2].Value, generation);
        }

        /// <summary>
        /// Estimates matches as the distance between two Find positions for the prefix bytes in the
        /// case-sensitive or case-insensitive pool index; unusable forms, or a case-insensitive
        /// request without that index, return double.MaxValue.
        /// </summary>
        private double GetStartswithEstimate(Functor f, int generation)
        {
            RdfVar colVar = Arity == 3 ? new RdfVar("c2") : new RdfVar("c3");
            if ((f.Arity != 4) || !(f[3] is RdfLiteral) || f[1] != colVar)
            {
                return double.MaxValue;
            }
	        var val = RdfValue.ToBytes(f[2]);
    		var caseSensitive = (bool)(RdfLiteral) f[3];
			if (!caseSensitive && !_handles.HasCaseInsensitiveIndex)
				return double.MaxValue;
	    	uint ndx;
			uint nfrom;
    		_handles.Find(val, true, out nfrom, caseSensitive ? (int) StringTree.IndexType.CaseSensitive : (int) StringTree.IndexType.CaseInsensitive, generation, out ndx, true);
		    uint nto;
    		_handles.Find(val, false, out nfrom, caseSensitive ? (int) StringTree.IndexType.CaseSensitive : (int) StringTree.IndexType.CaseInsensitive, generation, out nto, true);
	        return nto - ndx;
        }

		/// <summary>
		/// Uses the same bounds as GetStrMatchMatches, the argument and the argument plus a zero
		/// byte, and returns the distance between the positions Find reports for the two.
		/// </summary>
		private double GetStrMatchEstimate(Functor f, int generation)
		{
			RdfVar colVar = Arity == 3 ? new RdfVar("c2") : new RdfVar("c3");
			if ((f.Arity != 4) || !(f[3] is RdfLiteral) || f[1] != colVar)
			{
				return double.MaxValue;
			}
			var val = RdfValue.ToBytes(f[2]);
			var val2 = new byte[val.Length + 1];
			Array.Copy(val, val2, val.Length);
			val2[val.Length] = 0;
			var caseSensitive = (bool) (RdfLiteral) f[3];
			if (!caseSensitive && !_handles.HasCaseInsensitiveIndex)
				return double.MaxValue;
			uint ndx;
			uint ndx2;
			uint nfrom;
			_handles.Find(val, true, out nfrom, caseSensitive ? (int) StringTree.IndexType.CaseSensitive : (int) StringTree.IndexType.CaseInsensitive, generation, out ndx2, false);
			uint nto;
			_handles.Find(val2, true, out ndx, caseSensitive ? (int) StringTree.IndexType.CaseSensitive : (int) StringTree.IndexType.CaseInsensitive, generation, out nto, false);
			return nto - ndx2;
		}

		/// <summary>
        /// Saves data to the stream.
        /// </summary>
        /// <param name="stream"></param>
        public void Save(Stream stream)
        {
            // Layout: the pool, then the rows, then tagged sections: 1 for statistics and 2 for
            // the full-text index, each only when present, and 3 for the hash table always; Load
            // reads them back in this order.
            _handles.Save(stream);
            _data.Save(stream);
			if (_tableStats != null)
			{
				stream.WriteByte((byte) 1);
				_tableStats.Save(stream);
			}
			if (_fullTextIndex != null)
			{
				stream.WriteByte((byte)2);
				_fullTextIndex.Save(stream);
			}
			stream.WriteByte((byte)3);
			_handleHashTable.Save(stream);
        }

        /// <summary>
        /// Loads the pool and the rows, then reads tagged sections until the stream ends. If the
        /// loaded rows' arity differs from the graph's, the context and the indexes are reset for
        /// the loaded arity; a byte other than 1, 2 or 3 is passed over on its own, and the hash
        /// table is rebuilt from the pool whenever its count disagrees with the pool's.
        /// </summary>
        public void Load(Stream stream)
        {
            _handles.Load(stream);
            _data.Load(stream);
            var cmd = stream.ReadByte();
			if (Arity != _data.Arity)
			{
				if (_data.Arity == 3)
					m_context = (RdfUri)"http://www.garratia.com/rdfserver#null";
				else
					m_context = null;
				_data.InitIndexes(_data.Arity);
			}

			while (cmd != -1)
			{
				if (cmd == 1)
				{
					_tableStats = new InMemoryGraphStatistics(this, Arity);
					_tableStats.Load(stream);
					// The build-time row count comes from the loaded statistics, so staleness is
					// judged against them.
					_lastStatsCount = _tableStats.RowCount;
				}
				else if (cmd == 2)
				{
					_fullTextIndex = new FullTextIndex(false);
					_fullTextIndex.Load(stream);
				}
				else if (cmd == 3)
				{
					_handleHashTable.Load(stream);
				}
				cmd = stream.ReadByte();
			}
			if (_handleHashTable.Count != _handles.Count)
				_handleHashTable = new InMemoryHashTable(_handles);
        }

        /// <summary>
        /// Runs one lookup per pattern statement and concatenates the results; patterns whose
        /// context, subject or predicate is set but not a URI are skipped. Without parameters the
        /// single-argument GetStatements is used.
        /// </summary>
        public override IEnumerable<Statement> BulkMatch(IEnumerable<Statement> statements, ColumnSelector colmask, QueryContext parameters)
        {
            if (parameters == null)
                foreach (var s in statements)
                {
                    if (!CanCast(s[0], s[1], s[2]) )
                        continue;
                    foreach (var ss in GetStatements(s))
                        yield return ss;
                }
            else
                foreach (var s in statements)
                {
                    if (!CanCast(s[0],s[1],s[2]))
                        continue;
                    foreach (var st in GetStatements(s.Context, s.Subject, s.Predicate, s.Object, parameters))
                        if (MatchesConstraints(st, parameters.ValueConstraints))
                            yield return st;
                }
        }

        private bool MatchesConstraints(Statement st, ValueConstraints vcs)
        {
            return true;
        }

	    /// <summary>
	    /// A null position counts as a wildcard; any other value must be a URI.
	    /// </summary>
	    bool CanCast(RdfValue context, RdfValue subject, RdfValue predicate)
	    {
			if (context != null && !(context is RdfUri))
				return false;
	    	if (subject != null && !(subject is RdfUri))
	    		return false;
	    	if (predicate != null && !(predicate is RdfUri))
	    		return false;
	    	return true;
	    }
	}
}
