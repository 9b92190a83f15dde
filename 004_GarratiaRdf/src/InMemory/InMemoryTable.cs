/*
 * Stores fixed-width rows of handle ids in an indexed tree and keeps two structures that map
 * values to handles: _handles maps ids to value bytes and _handleHashTable maps bytes back to ids.
 * Each Add turns the values into handle ids, writes them plus the current timestamp into a scratch
 * buffer and inserts it, so rows can be read back by column pattern or by the timestamp they were
 * added at. Reads pick the first index pattern whose leading columns match the columns given, and
 * turn ids back into values. Save and Load write and read the timestamp, tree, handles and hash
 * table in one fixed order.
 */
using System;
using System.Collections.Generic;

using Wintellect.PowerCollections;

namespace Garratia.Rdf.InMemory
{
	/// <summary>
	/// Implements a table storing arrays of ints.
	/// The table is indexed by value.
	/// The values must be ID's of handles in the _handles list.
	/// </summary>
	public class InMemoryTable
	{
		/// <summary>
		/// Each stored row is _numColumns handle ids followed by one timestamp, 4 bytes each.
		/// </summary>
		private RBTree32 _data;
		/// <summary>
		/// Next timestamp to stamp on a row; it is advanced only after a successful insert and is
		/// persisted by Save and Load.
		/// </summary>
		private UInt32 _ts;
		private int _numColumns;
		/// <summary>
		/// Scratch buffers shared by every method, sized (_numColumns + 1) * 4; with 3 columns that
		/// is 16 bytes, with the timestamp at offset 12. Each call overwrites what the previous one
		/// left.
		/// </summary>
		private byte[] _row;
		private byte[] _top;
		
		/// <summary>
		/// Id-to-bytes store, paired with _handleHashTable for bytes-to-id lookups; both are built
		/// over the same StringTree.
		/// </summary>
		private StringTree _handles = new StringTree ();
		private InMemoryHashTable _handleHashTable;

		public InMemoryTable (int numColumns, int[][] indexPatterns)
		{
			// The first pattern must cover every column; GetIndex falls back to index 0 when no
			// columns are given.
			if (indexPatterns.Length == 0 || indexPatterns [0].Length != numColumns)
				throw new ArgumentException ("first index must include all columns");
				
			// Copies the caller's patterns and appends one extra index on the timestamp column
			// alone, so the last index is the one the timestamp-based GetRows enumerates.
			int[][] newIndexPatterns = new int [indexPatterns.Length + 1][];
			for (int n=0; n<indexPatterns.Length; n++)
				newIndexPatterns [n] = indexPatterns [n];
			newIndexPatterns [indexPatterns.Length] = new int [] {numColumns};

			_data = new RBTree32 (numColumns + 1, newIndexPatterns);
			_numColumns = numColumns;

			_row = new byte [(_numColumns + 1) * 4];
			_top = new byte [(_numColumns + 1) * 4];
			_handleHashTable = new InMemoryHashTable (_handles);
		}

		/// <summary>
		/// Load sets _numColumns, so the scratch buffers can only be sized after it returns.
		/// </summary>
		public InMemoryTable (System.IO.Stream str)
		{
			_handleHashTable = new InMemoryHashTable (_handles);
			Load (str);
			_row = new byte [(_numColumns + 1) * 4];
			_top = new byte [(_numColumns + 1) * 4];
		}

		public int ColumnCount
		{
			get { return _numColumns; }
		}

		public long Count
		{
			get { return _data.Count; }
		}

		public void BeginUpdateBatch ()
		{
			// Disable automatic rehash to avoid excessive time spent
			// reorganizing the hash table, which usually is very expensive
			// when using big datasets.
			_handleHashTable.EnableRehash (false);
		}

		public void EndUpdateBatch ()
		{
			// Enable rehash. When enabling it the table is rehashed immediatelly
			// if necesary.
			_handleHashTable.EnableRehash (true);
		}

		public void Load (System.IO.Stream str)
		{
			System.IO.BinaryReader br = new System.IO.BinaryReader (str);
			
			_numColumns = br.ReadInt32();
			_ts = br.ReadUInt32();
			// The tree is built from the pattern count and column count here; its contents come
			// from _data.Load.
			_data = new RBTree32 (br.ReadInt32(), _numColumns);
			_data.Load (str);
			_handles.Load (str);
			_handleHashTable.Load (str);
			
			// For compatibility with previous storage formats
			if (_handleHashTable.Count != _handles.Count) {
				_handleHashTable = new InMemoryHashTable (_handles);	// Rebuild the hash indexes
			}
		}

		/// <summary>
		/// The write order must match the read order in Load.
		/// </summary>
		public void Save (System.IO.Stream str)
		{
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter (str);
				
			bw.Write (_numColumns);
			bw.Write (_ts);
			bw.Write (_data.IndexPatterns.Length);
			_data.Save (str);
			_handles.Save (str);
			_handleHashTable.Save (str);
		}

		private int GetWriter ()
		{
			return 0;
		}

		private void ReleaseWriter (int generation)
		{
		}

		private int GetReader ()
		{
			return 0;
		}

		private void ReleaseReader (int generation)
		{
		}

		private UInt32 Insert (byte[] value, int generation)
		{
			UInt32 id;
			_handles.Insert (value, out id, generation);
			return id;
		}

		private UInt32 Insert (RdfValue value, int generation)
		{
			return Insert (RdfValue.ToBytes (value), generation);
		}

		// Retorna true si la fila fue agregada, false si la fila ya existia y no fue agregada
		public bool Add (UInt32[] row)
		{
			int generation = GetWriter ();
			try
			{
				for (int n=0; n<_numColumns; n++) {
					BufferUtil.SetBufferUint (_row, n*4, row[n]);
				}
				BufferUtil.SetBufferUint (_row, _numColumns*4, _ts);
				UInt32 i;
				if (_data.Insert (_row, out i, generation))
				{
					_ts++;
					return true;
				}
				return false;
			}
			finally
			{
				ReleaseWriter (generation);
			}
		}
		
		/// <summary>
		/// Each column is turned into an id through Insert, so handle entries are added even when
		/// the row itself is not.
		/// </summary>
		public bool Add (byte[][] row)
		{
			int generation = GetWriter ();
			try
			{
				for (int n=0; n<_numColumns; n++)
					BufferUtil.SetBufferUint (_row, n*4, Insert (row[n], generation));

				BufferUtil.SetBufferUint (_row, _numColumns*4, _ts);
				UInt32 i;
				if (_data.Insert (_row, out i, generation))
				{
					_ts++;
					return true;
				}
				return false;
			}
			finally
			{
				ReleaseWriter (generation);
			}
		}
		
		public bool Add (TableRow row)
		{
			int generation = GetWriter ();
			try
			{
				for (int n=0; n<_numColumns; n++)
					BufferUtil.SetBufferUint (_row, n*4, Insert (row[n], generation));

				BufferUtil.SetBufferUint (_row, _numColumns*4, _ts);
				UInt32 i;
				if (_data.Insert (_row, out i, generation))
				{
					_ts++;
					return true;
				}
				return false;
			}
			finally
			{
				ReleaseWriter (generation);
			}
		}
		
		/// <summary>
		/// Column values go through Insert, the buffer is stamped with the current _ts, and the
		/// result is whatever _data.Delete reports.
		/// </summary>
		public bool Remove (TableRow row)
		{
			int generation = GetWriter ();
			try
			{
				for (int n=0; n<_numColumns; n++)
					BufferUtil.SetBufferUint (_row, n*4, Insert (row[n], generation));

				BufferUtil.SetBufferUint (_row, _numColumns*4, _ts);
				UInt32 i;
				return _data.Delete (_row, generation, out i);
			}
			finally
			{
				ReleaseWriter (generation);
			}
		}
		
		/// <summary>
		/// Enumerates the timestamp index from timestamp up to Int32.MaxValue. Because each Add
		/// stamps rows with increasing _ts values, passing 5 yields rows stamped 5 or later. As an
		/// iterator, GetReader runs only when enumeration starts, and the finally runs when it ends
		/// or the enumerator is disposed.
		/// </summary>
		public IEnumerable<TableRow> GetRows (UInt32 timestamp, Dictionary<UInt32,RdfValue> id2val)
		{
			int generation = GetReader ();
			try
			{
				BufferUtil.SetBufferUint (_row, _numColumns*4, timestamp);
				BufferUtil.SetBufferUint (_top, _numColumns*4, Int32.MaxValue);
				IEnumerable<UInt32> en = _data.EnumerateRange (_row, true, _top, true, _data.IndexPatterns.Length-1, generation);
				foreach (UInt32 node in en)
				{
					byte[] row = _data.GetData (node, generation);
					TableRow tr = new TableRow (_numColumns);
					for (int n=0; n<_numColumns; n++) {
						tr [n] = GetValue (BufferUtil.GetBufferUint (row, n*4), generation);
					}
					yield return tr;
				}
			}
			finally
			{
				ReleaseReader (generation);
			}
		}
		
		public UInt32 GetHandle (RdfValue val)
		{
			int generation = GetWriter ();
			try
			{
				// Goes through Insert, so the value gets a handle in _handles if that store adds
				// it.
				return Insert (val, generation);
			}
			finally
			{
				ReleaseWriter (generation);
			}
		}
		
		public UInt32 GetHandle (byte[] data, bool create)
		{
			int generation = GetWriter ();
			try
			{
				// Without create this is a lookup in the hash table only; the private GetHandle
				// overload treats a result of 0 as not found.
				if (!create) {
					UInt32 id = 0;
					id = _handleHashTable.Get (data, generation);
					return id;
				}
				return Insert (data, generation);
			}
			finally
			{
				ReleaseWriter (generation);
			}
		}

		public byte[] GetBytes (UInt32 id)
		{
			int generation = GetReader ();
			try
			{
				return _handles.GetData (id, generation);
			}
			finally
			{
				ReleaseReader (generation);
			}
		}
		
		public TableRow GetRow (UInt32[] row)
		{
			int generation = GetReader ();
			try
			{
				TableRow r = new TableRow (_numColumns);
				for (int i=0; i<_numColumns; i++)
					r[i] = GetValue (row[i], generation);
				return r;
			}
			finally
			{
				ReleaseReader (generation);
			}
		}
		
		/// <summary>
		/// An entry of 0 in row means any value. If every entry is 0 the total count is returned.
		/// Otherwise the index for the nonzero columns is chosen, Find gives the lower and upper
		/// positions for the key, and their difference is the count. Any exception, including the
		/// one GetIndex throws when no pattern fits, also falls back to the total count.
		/// </summary>
		public int GetCount (UInt32[] row)
		{
			int generation = GetReader ();
			try
			{
				bool empty = false;
				byte[] data = new byte [row.Length * 4];
				for (int i=0; i<row.Length; i++) {
					BufferUtil.SetBufferUint (data, i*4, row[i]);
					// The flag is set as soon as any entry is nonzero; it stays false only when
					// all entries are 0.
					if (row[i] != 0)
						empty = true;
				}
				if (!empty)
					return _data.Count;
					
				UInt32 min, max, node;
				try {
					int index = GetIndex (row);
					_data.Find (data, true, out node, index, generation, out min, true);
					_data.Find (data, false, out node, index, generation, out max, true);
					return (int) (max - min);
				} catch (Exception) {
					return _data.Count;
				}
			}
			finally
			{
				ReleaseReader (generation);
			}
		}
		
		/// <summary>
		/// Same timestamp range as the other timestamp-based GetRows overload, but it returns raw
		/// handle ids instead of values.
		/// </summary>
		public IEnumerable<UInt32[]> GetRows (UInt32 timestamp)
		{
			int generation = GetReader ();
			try
			{
				BufferUtil.SetBufferUint (_row, _numColumns*4, timestamp);
				BufferUtil.SetBufferUint (_top, _numColumns*4, Int32.MaxValue);
				IEnumerable<UInt32> en = _data.EnumerateRange (_row, true, _top, true, _data.IndexPatterns.Length-1, generation);
				foreach (UInt32 node in en)
				{
					byte[] row = _data.GetData (node, generation);
					UInt32[] res = new UInt32 [_numColumns];
					for (int n=0; n<_numColumns; n++) {
						res[n] = BufferUtil.GetBufferUint (row, n*4);
					}
					yield return res;
				}
			}
			finally
			{
				ReleaseReader (generation);
			}
		}

		public UInt32 GetTimestamp (UInt32 rowId)
		{
			int generation = GetReader ();
			try
			{
				return GetTimestamp (rowId, generation);
			}
			finally
			{
				ReleaseReader (generation);
			}
		}

		public UInt32 GetTimestamp (UInt32 rowId, int generation)
		{
			byte[] data = _data.GetData (rowId, generation);
			// The timestamp sits right after the last column.
			return BufferUtil.GetBufferUint (data, _numColumns*4);
		}

		/// <summary>
		/// Entries of 0 mean any value. The index is chosen from the nonzero columns and the same
		/// buffer is passed as both bounds of the range on that index.
		/// </summary>
		public IEnumerable<UInt32> GetRowIds (UInt32[] find)
		{
			int generation = GetReader ();
			try
			{
				for (int n=0; n<_numColumns; n++) {
					BufferUtil.SetBufferUint (_row, n*4, find[n]);
				}
				int ndx = GetIndex (find);
				IEnumerable<UInt32> en = _data.EnumerateRange (_row, true, _row, true, ndx, generation);
				foreach (UInt32 node in en)
				{
					yield return node;
				}
			}
			finally
			{
				ReleaseReader (generation);
			}
		}

		public UInt32[] GetRowFromId (UInt32 rowId)
		{
			int generation = GetReader ();
			try
			{
				return GetRowFromId (rowId, generation);
			}
			finally
			{
				ReleaseReader (generation);
			}
		}
		
		private UInt32[] GetRowFromId (UInt32 rowId, int generation)
		{
			byte[] row = _data.GetData (rowId, generation);
			UInt32[] res = new UInt32 [_numColumns];
			for (int n=0; n<_numColumns; n++) {
				res[n] = BufferUtil.GetBufferUint (row, n*4);
			}
			return res;
		}
		
		/// <summary>
		/// Each id from GetRowIds is read back through the public GetRowFromId, which calls
		/// GetReader again for every row.
		/// </summary>
		public IEnumerable<UInt32[]> GetRows (UInt32[] find)
		{
			foreach (UInt32 rowId in GetRowIds (find))
				yield return GetRowFromId (rowId);
		}
		
		public TableRow GetTableRow (UInt32[] row, int generation)
		{
			TableRow r = new TableRow (_numColumns);
			for (int i=0; i<_numColumns; i++)
				r[i] = GetValue (row[i], generation);
			return r;
		}
		
		/// <summary>
		/// Null columns match any value. A value with no entry in the hash table cannot appear in
		/// any stored row, so enumeration ends with no results.
		/// </summary>
		public IEnumerable<TableRow> GetRows (TableRow find)
		{
			int generation = GetReader ();
			try
			{
				UInt32[] ids = new UInt32 [_numColumns];
				for (int n=0; n<_numColumns; n++)
				{
					UInt32 id = 0;
					if (find [n] != null && !GetHandle (find [n], out id, generation))
						yield break;
					ids [n] = id;
				}
				foreach (UInt32 rowId in GetRowIds (ids))
				{
					yield return GetTableRow (GetRowFromId (rowId), generation);
				}
			}
			finally
			{
				ReleaseReader (generation);
			}
		}
		
		private int GetIndex (TableRow row)
		{
			Set<int> cols = new Set<int> ();
			for (int n=0; n<row.Count; n++)
			{
				if (row [n] != null)
					cols.Add (n);
			}
			return GetIndex (cols);
		}
		
		private int GetIndex (uint[] row)
		{
			Set<int> cols = new Set<int> ();
			for (int n=0; n<row.Length; n++)
			{
				if (row [n] != 0)
					cols.Add (n);
			}
			return GetIndex (cols);
		}
		
		/// <summary>
		/// Returns the first pattern whose leading columns are all in set, with count equal to
		/// set.Count. For set {0,2}, pattern [0,1,2] stops at column 1 with count 1, while [0,2,1]
		/// reaches count 2 and is chosen.
		/// </summary>
		private int GetIndex (Set<int> set)
		{
			for (int i=0; i<_data.IndexPatterns.Length; i++)
			{
				int[] index = _data.IndexPatterns [i];
				int count = 0;
				for (int n=0; n<index.Length && count < set.Count; count++, n++)
				{
					if (!set.Contains (index[n])) break;
				}
				// An empty set gives count 0 at once, so index 0 is chosen.
				if (count == set.Count)
					return i;
			}
			throw new Exception ("No index exists for this pattern");
		}
		
		private RdfValue GetValue (UInt32 id, int generation)
		{
			return RdfValue.FromBytes (_handles.GetData (id, generation));
		}
		
		private bool GetHandle (RdfValue val, out UInt32 id, int generation)
		{
			// An id of 0 means the bytes have no handle.
			id = _handleHashTable.Get (RdfValue.ToBytes(val), generation);
			return (id != 0);
		}
	}
}
