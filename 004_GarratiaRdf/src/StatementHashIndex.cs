/*
 * Groups statements that agree on the masked positions into per-key chains held in a dictionary,
 * so every statement matching a pattern comes back from one lookup. Counts track distinct keys and
 * total statements added.
 */
using System.Collections;
using System.Collections.Generic;

namespace Garratia.Rdf {
	public class StatementHashIndex {
		private class HashIndexEntry {
			public Statement st;
			public HashIndexEntry next;
			/// <summary>
			/// Length of the chain from this entry on; only the head's value is read.
			/// </summary>
			public int count;
		}

		private Dictionary<Statement,HashIndexEntry> _index;
		private int _keyCount;
		private int _count;

		public StatementHashIndex(int ndx, int initialSize) {
			_index = new Dictionary<Statement,HashIndexEntry>(initialSize,new StatementHashComparer(ndx));
		}

		public int KeyCount {
			get { return _keyCount; }
		}

		public int Count {
			get { return _count; }
		}
		
		public int GetCount(Statement stmt) {
			HashIndexEntry head;
			if (_index.TryGetValue(stmt, out head)) {
				return head.count;
			}
			return 0;
		}

		public void Add(Statement stmt) {
			HashIndexEntry head;
			if (_index.TryGetValue(stmt, out head)) {
				// Pushes a new head in front of the old chain, so the indexer returns the newest
				// matching statement first.
				_index[stmt] = new HashIndexEntry() { st = stmt, next = head, count=head.count+1 };
			} else {
				_index.Add(stmt, new HashIndexEntry() { st = stmt, count=1 });
				_keyCount++;
			}
			_count++;
		}

		public IEnumerable<Statement> this[Statement key] {
			get {
				HashIndexEntry head;
				if (_index.TryGetValue(key, out head)) {
					while (head != null) {
						yield return head.st;
						head = head.next;
					}
				}
				yield break;
			}
		}
	}
}
