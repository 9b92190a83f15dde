/*
 * Holds the values found for one subject and predicate as an unordered PowerCollections set. Add
 * writes each new value through to the subject node, while _Add only fills the local set. Sets
 * made with the parameterless constructor, such as those returned by the string indexer, have no
 * subject and reject Add.
 */
using System;
using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
	public class RdfValueSet : Set<RdfValue>
	{

		private RdfNode _subject = null;
		private RdfUri _predicate = null;

		public RdfValueSet() { }
		public RdfValueSet(RdfNode node, RdfUri predicate)
		{
			_subject = node;
			_predicate = predicate;
		}

		internal void _Add(RdfValue v)
		{
			base.Add(v);
		}

		/// <summary>
		/// The subject node is updated before the local set, so if _subject.Add throws, the set is
		/// left unchanged.
		/// </summary>
		public new void Add(RdfValue v)
		{
			if (_subject == null || _predicate == null) throw new InvalidOperationException();
			_subject.Add(_predicate, v);
			base.Add(v);
		}

		/// <summary>
		/// Picks whichever element the set enumerates first; with several values, which one is
		/// returned follows the set's internal order, not the order of insertion.
		/// </summary>
		public static implicit operator RdfValue(RdfValueSet set)
		{
			if (set.Count == 0) return null;
			RdfValue ret = null;
			foreach (RdfValue val in set) { ret = val; break; }
			return ret;
		}

		public RdfValueSet this[string predicate]
		{
			get
			{
				RdfValueSet s = new RdfValueSet();
				RdfValue val;
				foreach (RdfValue v in this)
				{
					// Applies each member's own string indexer and keeps the non-null results;
					// equal results from different members collapse into one entry.
					val = v[predicate];
					if (val != null)
						s._Add(val);
				}
				return s;
			}
		}

		/// <summary>
		/// Copies the set to an array on every call, so position n follows the enumeration order;
		/// an index outside 0..Count-1 returns null instead of throwing.
		/// </summary>
		public RdfValue this[int n]
		{
			get
			{
				if (n < 0 || n >= Count) return null;
				return ToArray()[n];
			}
		}

		public RdfValue First
		{
			get
			{
				return this;
			}
		}

		public RdfValue Last
		{
			get
			{
				if (Count == 0) return null;
				return this[Count - 1];
			}
		}
	}
}
