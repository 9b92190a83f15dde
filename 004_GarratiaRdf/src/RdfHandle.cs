/*
 * Stands for a value by the 16-byte hash a handle graph keeps it under. The URI text is "itdh:"
 * and the bytes in hex, so a handle survives a trip through SPARQL XML results; the resolver, when
 * given, turns the handle back into its value. Handles compare and hash by their bytes.
 */
using System;
using System.Text;

namespace Garratia.Rdf
{
	[Serializable]
	public class RdfHandle : RdfUri
	{
		public const string HandlePrefix = "itdh:";

		private byte[] m_handle;
		[NonSerialized]
		private RdfHandleResolver m_resolver;

		/// <summary>
		/// Reads a handle from its "itdh:" text.
		/// </summary>
		public RdfHandle(string value) : base(value, false)
		{
			if (!value.StartsWith(HandlePrefix, StringComparison.Ordinal)) throw new ArgumentException("Not a handle: " + value, "value");
			string hex = value.Substring(HandlePrefix.Length);
			m_handle = new byte[hex.Length / 2];
			for (int i = 0; i < m_handle.Length; i++)
				m_handle[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
		}

		public RdfHandle(byte[] handle, RdfHandleResolver resolver) : base(ToText(handle), false)
		{
			m_handle = handle;
			m_resolver = resolver;
		}

		private static string ToText(byte[] handle)
		{
			StringBuilder sb = new StringBuilder(HandlePrefix, HandlePrefix.Length + handle.Length * 2);
			foreach (byte b in handle) sb.Append(b.ToString("x2"));
			return sb.ToString();
		}

		public byte[] Handle
		{
			get { return m_handle; }
		}

		public RdfHandleResolver Resolver
		{
			get { return m_resolver; }
		}

		public override int CompareTo(RdfValue value)
		{
			RdfHandle h = value as RdfHandle;
			if (h == null) return base.CompareTo(value);
			int n = m_handle.Length.CompareTo(h.m_handle.Length);
			for (int i = 0; n == 0 && i < m_handle.Length; i++)
				n = m_handle[i].CompareTo(h.m_handle[i]);
			return n;
		}
	}
}
