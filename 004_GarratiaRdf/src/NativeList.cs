/*
 * Packs a list of RdfValue items into a single literal with its own list datatype. The lexical
 * value is the Base64 form of a binary image: an Int32 count, then for each item an Int32 byte
 * length followed by the bytes from RdfValue.ToBytes. The constructors build the item list and
 * keep the packed text in step with it, either at once or lazily through Value. NativeAccumulator
 * instead links values as cons cells and flattens them into a NativeList with GetList.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using System.IO;

namespace Garratia.Rdf
{
	[Serializable]
	public class NativeList : RdfLiteral, ISerializable, IEnumerable<RdfValue>
	{
		public const string ListDatatype = "http://www.garratia.com/rdfserver#List";

		List<RdfValue> List { get { return _list; } }
		List<RdfValue> _list = new List<RdfValue>();

		/// <summary>
		/// Copies rest's items after first rather than sharing them, and packs the text at once.
		/// </summary>
		public NativeList(RdfValue first, NativeList rest)
		{
			_list = new List<RdfValue>(rest.Length + 1);
			_list.Add(first);
			_list.AddRange(rest.List);
			m_strDatatype = ListDatatype;
			m_strValue = Save();
		}

		public NativeList(params RdfValue[] values)
		{
			_list = new List<RdfValue>(values);
			m_strDatatype = ListDatatype;
		}

		/// <summary>
		/// The text is unpacked before it is stored, so malformed Base64 or a truncated image
		/// throws and no list is created.
		/// </summary>
		public NativeList(string s)
		{
			m_strDatatype = ListDatatype;
			Load(s);
			m_strValue = s;
		}

		public NativeList() : base()
		{
			m_strDatatype = ListDatatype;
		}

		public NativeList(SerializationInfo info, StreamingContext context)
		{
			m_strValue = (string)info.GetValue("value", typeof(string));
			m_strDatatype = ListDatatype;
			Load(m_strValue);
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("value", Value);
		}

		/// <summary>
		/// When no packed text has been stored yet, the items are packed on first read and the
		/// result is cached; no member here changes _list after construction, so the cache stays in
		/// step with the items.
		/// </summary>
		public override string Value
		{
			get
			{
				if (m_strValue == null) m_strValue = Save();
				return base.Value;
			}
		}

		public RdfValue First
		{
			get
			{
				if (_list.Count > 0) return _list[0];
				return null;
			}
		}

		/// <summary>
		/// Copies items from index 1 onward into a new list, so an empty or single-item list gives
		/// an empty NativeList.
		/// </summary>
		public NativeList Rest
		{
			get
			{
				if (_list.Count <= 1) return new NativeList();
				return new NativeList(GetSubList(1));
			}
		}

		private RdfValue[] GetSubList(int from)
		{
			// Math.Max keeps the array length at zero when from is past the end.
			RdfValue[] sub = new RdfValue[Math.Max(0, _list.Count - from)];
			int j = 0;
			for (int i = from; i < _list.Count; i++)
				sub[j++] = _list[i];

			return sub;
		}

		public int Length
		{
			get
			{
				return _list.Count;
			}
		}

		public RdfValue this[int ndx]
		{
			get { return _list[ndx]; }
		}

		/// <summary>
		/// For example, two items of 3 and 5 bytes pack into 4 + (4 + 3) + (4 + 5) = 20 bytes
		/// before Base64.
		/// </summary>
		private void Save(Stream s)
		{
			BinaryWriter bw = new BinaryWriter(s);
			bw.Write(_list.Count);
			for (int i = 0; i < _list.Count; i++)
			{
				byte[] buf = RdfValue.ToBytes(_list[i]);
				bw.Write(buf.Length);
				bw.Write(buf);
			}
		}

		/// <summary>
		/// Reads the exact layout written by Save(Stream): the count, then length-prefixed item
		/// bytes, which are rebuilt in their original order.
		/// </summary>
		private void Load(Stream s)
		{
			BinaryReader br = new BinaryReader(s);
			int n = br.ReadInt32();
			_list = new List<RdfValue>(n);
			RdfValue val;

			for (int i = 0; i < n; i++)
			{
				int nLen = br.ReadInt32();
				byte[] buf = br.ReadBytes(nLen);
				val = RdfValue.FromBytes(buf);
				_list.Add(val);
			}
		}

		private string Save()
		{
			MemoryStream ms = new MemoryStream();
			Save(ms);
			return Convert.ToBase64String(ms.ToArray());
		}

		private void Load(string s)
		{
			MemoryStream ms = new MemoryStream(Convert.FromBase64String(s));
			Load(ms);
		}

		#region IEnumerable<RdfValue> Members

		public IEnumerator<RdfValue> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion

	}

	[Serializable]
	public class NativeAccumulator : RdfLiteral
	{
		/// <summary>
		/// Each cell holds one value and a link to the rest of the chain, and its lexical value is
		/// "na:" followed by GetObjectHashCode.
		/// </summary>
		public NativeAccumulator(RdfValue first, NativeAccumulator rest)
		{
			_first = first;
			_rest = rest;
			m_strValue = "na:" + GetObjectHashCode().ToString();
		}

		public static NativeAccumulator Nil = new NativeAccumulator(null, null);

		NativeAccumulator _rest;
		RdfValue _first;

		public RdfValue First { get { return _first; } }
		public NativeAccumulator Rest { get { return _rest; } }

		/// <summary>
		/// Walks the Rest links from this cell and skips cells whose First is null, such as Nil, so
		/// a → b → Nil gives a list of a and b in that order.
		/// </summary>
		public NativeList GetList()
		{
			List<RdfValue> l = new List<RdfValue>();
			for (NativeAccumulator na = this; na != null; na = na.Rest)
				if (na.First != null) l.Add(na.First);

			return new NativeList(l.ToArray());
		}

		/// <summary>
		/// Counts recursively along Rest: Nil gives 0, b → Nil gives 1, and a → b → Nil gives 2,
		/// with recursion depth equal to the chain's length.
		/// </summary>
		public int Length
		{
			get
			{
				if (_rest != null)
					return _rest.Length + 1;
				else if (_first == null)
					return 0;
				else
					return 1;
			}
		}
	}
}
