/*
 * Gives a class the short name the RdfSerializer writes for it instead of its full type name.
 */
using System;

namespace Garratia.Rdf
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class SerializeAsAttribute : Attribute
	{
		private string m_name;

		public SerializeAsAttribute(string name)
		{
			m_name = name;
		}

		public string Name
		{
			get { return m_name; }
		}
	}

	/// <summary>
	/// Raised by a deserializing constructor when an object cannot be restored; the serializer
	/// records it and leaves the object out instead of failing the whole load.
	/// </summary>
	[Serializable]
	public class RdfSerializationWarning : Exception
	{
		public RdfSerializationWarning(string message) : base(message) { }
	}
}
