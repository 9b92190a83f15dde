/*
 * A key and a value, saved as one node: the key as an attribute and the value as a relation (or
 * as the value itself when it is an RdfValue).
 */
namespace Garratia.Rdf
{
	public class DictionaryEntry<T> : IRdfSerializable
	{
		private string m_key;
		private T m_value;

		public DictionaryEntry(string key, T value)
		{
			m_key = key;
			m_value = value;
		}

		public DictionaryEntry(RdfSerializer serializer)
		{
			m_key = serializer.GetAttribute<string>("key");
			m_value = serializer.GetRelation<T>("value");
		}

		public string Key
		{
			get { return m_key; }
		}

		public T Value
		{
			get { return m_value; }
		}

		public void GetData(RdfSerializer serializer)
		{
			serializer.AddAttribute("key", m_key);
			serializer.AddRelation("value", m_value);
		}
	}
}
