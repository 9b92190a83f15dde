/*
 * Compares and hashes table rows on only those of the first len columns whose bit is set in a
 * mask.
 */
using System.Collections;
using System.Collections.Generic;

namespace Garratia.Rdf {
	public class TableRowHashComparer : IEqualityComparer<TableRow> {
		private int _ndx, _len;

		public TableRowHashComparer(int ndx, int len) {
			_ndx = ndx;
			_len = len;
		}

		#region IEqualityComparer<TableRow> Members

		public bool Equals(TableRow x, TableRow y) {
			for (int ct = 0; ct < _len; ct++) {
				if ((_ndx & (1<<ct)) != 0) {
					if (x[ct] != y[ct]) return false;
				}
			}
			return true;
		}

		public int GetHashCode(TableRow st) {
			int hc = 0;
			for (int ct = 0; ct < _len; ct++) {
				if ((_ndx & (1 << ct)) != 0) {
					// A null cell adds nothing to the hash, so it hashes like an excluded column.
					if ((object)st[ct] != null) hc ^= st[ct].GetHashCode();
				}
			}
			return hc;
		}

		#endregion
	}
}
