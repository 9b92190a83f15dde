/*
 * Saves objects that implement IRdfSerializable as statements in a data source, and builds them
 * again from those statements. Each object becomes a node (a blank node unless a URI is given)
 * with its class name, and its GetData call adds attributes (literal values) and relations (links
 * to other object nodes, or RdfValues) to that node. Lists become rdf:first/rdf:rest chains. Names
 * given to AddAttribute and AddRelation are made absolute in the serializer namespace. Loading
 * finds the class of a node, and calls its constructor that takes an RdfSerializer while
 * CurrentUri is that node; an object saved twice is written once and loaded once. A constructor
 * that throws RdfSerializationWarning leaves its object out, and the warning is kept in Warnings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Garratia.Rdf
{
	public class RdfSerializer
	{
		public const string Namespace = "http://www.garratia.com/rdfserializer#";
		private const string RdfNs = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";

		private static readonly RdfUri ClassPredicate = new RdfUri(Namespace + "class");
		private static readonly RdfUri First = new RdfUri(RdfNs + "first");
		private static readonly RdfUri Rest = new RdfUri(RdfNs + "rest");
		private static readonly RdfUri Nil = new RdfUri(RdfNs + "nil");

		private readonly DataSource m_ds;
		private readonly Stack<RdfUri> m_current = new Stack<RdfUri>();
		private readonly Dictionary<RdfUri, object> m_loaded = new Dictionary<RdfUri, object>();
		private readonly Dictionary<object, RdfUri> m_saved = new Dictionary<object, RdfUri>(new ReferenceComparer());
		private readonly List<RdfSerializationWarning> m_warnings = new List<RdfSerializationWarning>();

		private class ReferenceComparer : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
		}

		public RdfSerializer(DataSource datasource)
		{
			m_ds = datasource;
		}

		public DataSource DataSource
		{
			get { return m_ds; }
		}

		/// <summary>
		/// The node of the object being saved or loaded.
		/// </summary>
		public RdfUri CurrentUri
		{
			get { return m_current.Count > 0 ? m_current.Peek() : null; }
		}

		public List<RdfSerializationWarning> Warnings
		{
			get { return m_warnings; }
		}

		#region Saving

		/// <summary>
		/// Saves the object under a new blank node and returns the node.
		/// </summary>
		public RdfUri Serialize(IRdfSerializable obj)
		{
			return Serialize(obj, null);
		}

		public RdfUri Serialize(IRdfSerializable obj, RdfUri uri)
		{
			RdfUri node;
			if (m_saved.TryGetValue(obj, out node)) return node;
			node = uri ?? RdfUri.NewBlankNode();
			m_saved[obj] = node;
			m_ds.Add(node, ClassPredicate, new RdfLiteral(GetClassName(obj.GetType())));
			m_current.Push(node);
			try
			{
				obj.GetData(this);
			}
			finally
			{
				m_current.Pop();
			}
			return node;
		}

		public void AddAttribute(RdfUri name, object value)
		{
			if (value == null) return;
			m_ds.Add(CurrentUri, GetPredicate(name), ToValue(value));
		}

		public void AddRelation(RdfUri name, IRdfSerializable value)
		{
			if (value == null) return;
			m_ds.Add(CurrentUri, GetPredicate(name), Serialize(value));
		}

		/// <summary>
		/// Relates the current node to a value: an object is saved as a node of its own, an
		/// RdfValue and a simple value are stored as they are.
		/// </summary>
		public void AddRelation<T>(RdfUri name, T value)
		{
			if (value == null) return;
			m_ds.Add(CurrentUri, GetPredicate(name), ToNode(value));
		}

		public void AddRelation<T>(RdfUri name, List<T> list)
		{
			if (list == null) return;
			RdfUri head = Nil;
			for (int i = list.Count - 1; i >= 0; i--)
			{
				RdfUri cell = RdfUri.NewBlankNode();
				m_ds.Add(cell, First, list[i] == null ? (RdfValue)new RdfNull() : ToNode(list[i]));
				m_ds.Add(cell, Rest, head);
				head = cell;
			}
			m_ds.Add(CurrentUri, GetPredicate(name), head);
		}

		private RdfValue ToNode(object value)
		{
			if (value is RdfValue) return (RdfValue)value;
			if (value is IRdfSerializable) return Serialize((IRdfSerializable)value);
			return ToValue(value);
		}

		private static RdfValue ToValue(object value)
		{
			if (value is RdfValue) return (RdfValue)value;
			if (value is string) return new RdfLiteral((string)value);
			if (value is bool) return (RdfLiteral)(bool)value;
			if (value is int) return (RdfLiteral)(int)value;
			if (value is long) return (RdfLiteral)(long)value;
			if (value is double) return new RdfLiteral(((double)value).ToString("R", CultureInfo.InvariantCulture), "http://www.w3.org/2001/XMLSchema#double");
			if (value is DateTime) return (RdfLiteral)(DateTime)value;
			return new RdfLiteral(Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		#endregion

		#region Loading

		/// <summary>
		/// Builds the object saved under the node.
		/// </summary>
		public T Deserialize<T>(RdfUri uri)
		{
			return (T)Load(uri);
		}

		/// <summary>
		/// Records the object being built for the current node, so that links back to the node
		/// made while it is still being built find it.
		/// </summary>
		public void Register(object obj)
		{
			if (CurrentUri != null)
				m_loaded[CurrentUri] = obj;
		}

		public RdfValue GetAttribute(RdfUri name)
		{
			foreach (Statement st in m_ds.GetStatements(null, CurrentUri, GetPredicate(name), null))
				return st.Object;
			return null;
		}

		/// <summary>
		/// The attribute converted to T, or T's default when the node has none.
		/// </summary>
		public T GetAttribute<T>(RdfUri name)
		{
			return (T)FromValue(GetAttribute(name), typeof(T));
		}

		public T GetRelation<T>(RdfUri name)
		{
			RdfValue v = GetAttribute(name);
			if (v == null) return default(T);
			return (T)FromNode(v, typeof(T));
		}

		/// <summary>
		/// The items of a list relation, in order; an empty list when the node has none.
		/// </summary>
		public List<T> GetListRelation<T>(RdfUri name)
		{
			List<T> list = new List<T>();
			RdfValue cell = GetAttribute(name);
			while (cell is RdfUri && cell != Nil)
			{
				RdfValue item = null, next = null;
				foreach (Statement st in m_ds.GetStatements(null, (RdfUri)cell, First, null)) item = st.Object;
				foreach (Statement st in m_ds.GetStatements(null, (RdfUri)cell, Rest, null)) next = st.Object;
				object o = FromNode(item, typeof(T));
				if (o != null || item is RdfNull)
					list.Add((T)o);
				cell = next;
			}
			return list;
		}

		private object FromNode(RdfValue v, Type type)
		{
			if (RdfValue.IsNull(v)) return null;
			if (type.IsAssignableFrom(v.GetType()) && !(v is RdfUri && HasClass((RdfUri)v))) return v;
			if (v is RdfUri && HasClass((RdfUri)v)) return Load((RdfUri)v);
			return FromValue(v, type);
		}

		private bool HasClass(RdfUri node)
		{
			foreach (Statement st in m_ds.GetStatements(null, node, ClassPredicate, null)) return true;
			return false;
		}

		private static object FromValue(RdfValue v, Type type)
		{
			if (RdfValue.IsNull(v))
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsAssignableFrom(v.GetType())) return v;
			if (type == typeof(string) || type == typeof(object)) return v.Value;
			if (type == typeof(bool)) return v.Value == "true" || v.Value == "1";
			if (type == typeof(DateTime)) return (DateTime)(RdfLiteral)v;
			return Convert.ChangeType(v.Value, type, CultureInfo.InvariantCulture);
		}

		private object Load(RdfUri node)
		{
			object obj;
			if (m_loaded.TryGetValue(node, out obj)) return obj;
			string className = null;
			foreach (Statement st in m_ds.GetStatements(null, node, ClassPredicate, null)) className = st.Object.Value;
			if (className == null) throw new ArgumentException("No object is saved under " + node, "node");
			Type type = LoadType(GetClassName(className));
			if (type == null) throw new TypeLoadException("Type not found: " + className);
			ConstructorInfo ci = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(RdfSerializer) }, null);
			if (ci == null) throw new MissingMethodException(type.FullName, ".ctor(RdfSerializer)");
			m_current.Push(node);
			try
			{
				obj = ci.Invoke(new object[] { this });
			}
			catch (TargetInvocationException ex)
			{
				if (!(ex.InnerException is RdfSerializationWarning)) throw;
				m_warnings.Add((RdfSerializationWarning)ex.InnerException);
				obj = null;
			}
			finally
			{
				m_current.Pop();
			}
			m_loaded[node] = obj;
			return obj;
		}

		#endregion

		#region Types

		/// <summary>
		/// The name a type is saved under: its SerializeAs name, or else its full name and assembly.
		/// </summary>
		public string GetClassName(Type type)
		{
			object[] attrs = type.GetCustomAttributes(typeof(SerializeAsAttribute), false);
			if (attrs.Length > 0) return ((SerializeAsAttribute)attrs[0]).Name;
			return type.FullName + ", " + type.Assembly.GetName().Name;
		}

		/// <summary>
		/// Turns a saved class name into a loadable type name: a SerializeAs name into the name of
		/// the type that carries it; any other name is returned as it is.
		/// </summary>
		public string GetClassName(string name)
		{
			if (name == null || name.IndexOf(',') >= 0 || name.IndexOf('.') >= 0) return name;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException ex) { types = ex.Types; }
				foreach (Type t in types)
				{
					if (t == null) continue;
					object[] attrs = t.GetCustomAttributes(typeof(SerializeAsAttribute), false);
					if (attrs.Length > 0 && ((SerializeAsAttribute)attrs[0]).Name == name)
						return t.FullName + ", " + t.Assembly.GetName().Name;
				}
			}
			return name;
		}

		public Type LoadType(string name)
		{
			Type t = Type.GetType(name, false);
			if (t != null) return t;
			string typeName = name.Split(',')[0].Trim();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = a.GetType(typeName, false);
				if (t != null) return t;
			}
			return null;
		}

		#endregion

		private static RdfUri GetPredicate(RdfUri name)
		{
			string s = name.Value;
			if (s.IndexOf(':') >= 0) return name;
			return new RdfUri(Namespace + s);
		}
	}
}
