/*
 * Stands for an absent value: it holds no data, so its binary and XML serialization read and write
 * nothing, and it prints as the word null.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace Garratia.Rdf
{
	[Serializable]
	public class RdfNull : RdfValue, ISerializable, IXmlSerializable
	{
		public RdfNull() : base("") { }

		public RdfNull(SerializationInfo info, StreamingContext context)
			: base("")
		{
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		}

		public XmlSchema GetSchema()
		{
			throw new NotImplementedException();
		}

		public void ReadXml(XmlReader reader)
		{
			reader.Skip();
		}

		public void WriteXml(XmlWriter writer)
		{
		}

		/// <summary>
		/// All RdfNull instances compare equal to each other and sort before every other non-null
		/// RdfValue; only a null reference sorts lower.
		/// </summary>
		public override int CompareTo(RdfValue value)
		{
			if (value == null) return 1;
			if (value is RdfNull) return 0;
			return -1;
		}

		public override string ToString()
		{
			return "null";
		}
	}
}
