/*
 * Makes statements equal and hash alike when they agree on the positions picked by a bit mask,
 * ignoring the rest, so a dictionary groups statements by those positions.
 */
using System.Collections.Generic;

namespace Garratia.Rdf {
	public class StatementHashComparer : IEqualityComparer<Statement> {
		/// <summary>
		/// Bit i selects position i; for example 6 (binary 110) compares positions 1 and 2.
		/// </summary>
		private int _ndx;

		public StatementHashComparer(int ndx) {
			_ndx = ndx;
		}

		#region IEqualityComparer<Statement> Members

		public bool Equals(Statement x, Statement y) {
			if ((_ndx & 8) != 0) {
				// The casts to object make this a reference comparison, not a call to Equals.
				if ((object)x[3] != (object)y[3]) return false;
			}
			if ((_ndx & 4) != 0) {
				if ((object)x[2] != (object)y[2]) return false;
			}
			if ((_ndx & 2) != 0) {
				if ((object)x[1] != (object)y[1]) return false;
			}
			if ((_ndx & 1) != 0) {
				if ((object)x[0] != (object)y[0]) return false;
			}
			return true;
		}

		public int GetHashCode(Statement st) {
			int hc = 0;
			if ((_ndx & 8) != 0) {
				hc ^= st[3].GetHashCode();
			}
			if ((_ndx & 4) != 0) {
				hc ^= st[2].GetHashCode();
			}
			if ((_ndx & 2) != 0) {
				hc ^= st[1].GetHashCode();
			}
			if ((_ndx & 1) != 0) {
				hc ^= st[0].GetHashCode();
			}
			return hc;
		}

		#endregion
	}
}
