/*
 * Names a query parameter by storing it as a URI: the fixed parameter namespace prefix followed by
 * the parameter name. Value strips the prefix and ToString prints the name after an at sign.
 * Binary serialization stores only the short name, and the serialization constructor adds the
 * prefix again.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Garratia.Rdf
{
	[Serializable]
	public class RdfParameter : RdfUri, ISerializable
	{
		public RdfParameter(string value) : base("http://www.garratia.com/rdfparameter#" + value) { }

		public RdfParameter(SerializationInfo info, StreamingContext context) : base("http://www.garratia.com/rdfparameter#")
		{
			m_strValue += (string)info.GetValue("value", typeof(string));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("value", Value);
		}

		public new string Value
		{
			get 
			{
				// The cut is at the first '#', which belongs to the prefix, so a name such as
				// "a#b" comes back whole as "a#b".
				return m_strValue.Substring(m_strValue.IndexOf('#') + 1);
			}
		}

		public override string ToString()
		{
			return "@" + Value;
		}
	}
}
