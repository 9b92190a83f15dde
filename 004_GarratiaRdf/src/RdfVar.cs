/*
 * Represents a query variable that holds only its name and prints it with a leading question mark.
 * Binary serialization stores the name under the key "value", and XML stores it as the element's
 * inner text. When sorting, variables come after null references and RdfNull values, come before
 * every other kind of RdfValue, and compare among themselves by ordinal name.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace Garratia.Rdf
{
	[Serializable]
	public class RdfVar : RdfValue, ISerializable, IXmlSerializable
	{
		public RdfVar(string value) : base(value) {}

		public RdfVar() { }

		public RdfVar(SerializationInfo info, StreamingContext context)
			: base("")
		{
			m_strValue = (string)info.GetValue("value", typeof(string));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("value", Value);
		}

		public XmlSchema GetSchema()
		{
			throw new NotImplementedException();
		}

		public void ReadXml(XmlReader reader)
		{
			// Reading only fills an instance whose name is still null, so reading a second time
			// into the same object throws.
			if (m_strValue != null) throw new InvalidOperationException();
			m_strValue = reader.ReadInnerXml();
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteString(m_strValue);
		}

		public override int CompareTo(RdfValue value)
		{
			if (value == null) return 1;
			if (value is RdfNull) return 1;
			if (!(value is RdfVar)) return -1;
			return String.Compare(m_strValue, value.Value, StringComparison.Ordinal);
		}

		public override string ToString()
		{
			return "?" + Value;
		}
	}
}
