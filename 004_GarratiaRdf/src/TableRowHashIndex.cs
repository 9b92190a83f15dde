/*
 * Indexes table rows by their masked columns: each distinct key maps to a chain of rows, newest
 * first, whose head carries the chain length. The indexer walks one chain, and enumeration walks
 * every chain in turn.
 */
using System.Collections;
using System.Collections.Generic;

namespace Garratia.Rdf {
	public class TableRowHashIndex : IEnumerable<TableRow> {
		private class HashIndexEntry {
			public TableRow row;
			public HashIndexEntry next;
			/// <summary>
			/// Rows in the chain from this entry on, itself included; GetCount reads it from the
			/// head.
			/// </summary>
			public int count;
		}

		private Dictionary<TableRow,HashIndexEntry> _index;
		private int _keyCount;
		private int _count;

		public TableRowHashIndex(int ndx, int len, int initialSize) {
			_index = new Dictionary<TableRow,HashIndexEntry>(initialSize,new TableRowHashComparer(ndx, len));
		}

		public int KeyCount {
			get { return _keyCount; }
		}

		public int Count {
			get { return _count; }
		}
		
		public int GetCount(TableRow row) {
			HashIndexEntry head;
			if (_index.TryGetValue(row, out head)) {
				return head.count;
			}
			return 0;
		}

		public void Clear() {
			_index.Clear();
			_keyCount = 0;
			_count = 0;
		}

		public bool Contains(TableRow row) {
			// True if any row with the same masked columns was added, not only this exact row.
			return _index.ContainsKey(row);
		}

		public void Add(TableRow row) {
			HashIndexEntry head;
			if (_index.TryGetValue(row, out head)) {
				// A row equal on the masked columns joins the existing chain instead of making a
				// new key, so KeyCount stays the same.
				_index[row] = new HashIndexEntry() { row = row, next = head, count=head.count+1 };
			} else {
				_index.Add(row, new HashIndexEntry() { row = row, count=1 });
				_keyCount++;
			}
			_count++;
		}

		public void Remove(TableRow row) {
			HashIndexEntry head;
			if (_index.TryGetValue(row, out head)) {
				for (;head != null; head = head.next) {
				}
			}
		}
		
		public IEnumerable<TableRow> this[TableRow key] {
			get {
				HashIndexEntry head;
				if (_index.TryGetValue(key, out head)) {
					while (head != null) {
						yield return head.row;
						head = head.next;
					}
				}
				yield break;
			}
		}

		public IEnumerable<TableRow> GetRows() {
			// Each row sits in exactly one chain, so every added row is yielded once.
			foreach (TableRow tr in _index.Keys) {
				foreach (TableRow row in this[tr]) {
					yield return row;
				}
			}
		}

		#region IEnumerable<TableRow> Members

		public IEnumerator<TableRow> GetEnumerator() {
			return GetRows().GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator() {
			return GetRows().GetEnumerator();
		}

		#endregion
	}
}
