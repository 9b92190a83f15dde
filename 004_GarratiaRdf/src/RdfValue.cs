/*
 * The base of every value a table cell or a statement holds: URIs, literals, variables, parameters
 * and the null value. It keeps the lexical text in m_strValue, compares by kind first (null, then
 * variables, then URIs, then literals) and within a kind by the subclass's own CompareTo, and two
 * values are equal exactly when they compare as 0 and are of the same class. Parse reads the
 * printed forms back (<uri>, "x", "x"@lang, "x"^^<datatype>, ?var, @param, null), and ToBytes
 * gives a binary image whose byte order follows the value order, so it can key sorted indexes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Garratia.Rdf
{
	[Serializable]
	public abstract class RdfValue : IComparable<RdfValue>, IComparable
	{
		public const string IntXsdType = "http://www.w3.org/2001/XMLSchema#int";

		/// <summary>
		/// Null until a constructor or a reader sets it; the XML readers of the subclasses rely on
		/// that to refuse a second read.
		/// </summary>
		protected string m_strValue;

		protected RdfValue() { }

		protected RdfValue(string value)
		{
			m_strValue = value;
		}

		public virtual string Value
		{
			get { return m_strValue; }
		}

		/// <summary>
		/// Plain values have no properties; node values answer through their data source.
		/// </summary>
		public virtual RdfValue this[string predicate]
		{
			get { return null; }
		}

		#region Comparison

		/// <summary>
		/// The rank of each kind in the total order; null references sort before everything.
		/// </summary>
		private static int KindRank(RdfValue v)
		{
			if (v is RdfNull) return 0;
			if (v is RdfVar) return 1;
			if (v is RdfUri) return 2;
			if (v is RdfLiteral) return 3;
			return 4;
		}

		/// <summary>
		/// Orders by kind; subclasses refine the order within their own kind.
		/// </summary>
		public virtual int CompareTo(RdfValue value)
		{
			if (value == null) return 1;
			int n = KindRank(this).CompareTo(KindRank(value));
			if (n != 0) return n;
			return String.Compare(m_strValue, value.m_strValue, StringComparison.Ordinal);
		}

		/// <summary>
		/// The order used by the comparison operators of queries; literals override it so that
		/// numbers of different datatypes compare by value.
		/// </summary>
		public virtual int CompareValue(RdfValue value)
		{
			return CompareTo(value);
		}

		int IComparable.CompareTo(object obj)
		{
			return CompareTo(obj as RdfValue);
		}

		public override bool Equals(object obj)
		{
			RdfValue v = obj as RdfValue;
			if ((object)v == null) return false;
			if ((object)v == (object)this) return true;
			if (KindRank(this) != KindRank(v)) return false;
			return CompareTo(v) == 0 && v.CompareTo(this) == 0;
		}

		/// <summary>
		/// Literals that compare equal by native value (such as "1" and "01" typed int) hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			RdfLiteral lit = this as RdfLiteral;
			if (lit != null && lit.IsNumeric) return ((double)lit).GetHashCode() ^ lit.Datatype.GetHashCode();
			if (lit != null && lit.IsDateTime) return ((DateTime)lit).GetHashCode() ^ lit.Datatype.GetHashCode();
			if (lit != null && lit.IsBoolean) return ((bool)lit).GetHashCode() ^ lit.Datatype.GetHashCode();
			return KindRank(this) ^ (Value == null ? 0 : Value.GetHashCode());
		}

		/// <summary>
		/// The identity hash, for values whose text is derived from the object itself.
		/// </summary>
		protected int GetObjectHashCode()
		{
			return base.GetHashCode();
		}

		public static bool operator ==(RdfValue v1, RdfValue v2)
		{
			if ((object)v1 == null) return (object)v2 == null;
			return v1.Equals(v2);
		}

		public static bool operator !=(RdfValue v1, RdfValue v2)
		{
			return !(v1 == v2);
		}

		/// <summary>
		/// True for a null reference and for the RdfNull value alike.
		/// </summary>
		public static bool IsNull(RdfValue v)
		{
			return (object)v == null || v is RdfNull;
		}

		#endregion

		#region Conversions

		public static explicit operator string(RdfValue value)
		{
			if ((object)value == null) return null;
			return value.Value;
		}

		public static implicit operator RdfValue(bool value)
		{
			return (RdfLiteral)value;
		}

		public static implicit operator RdfValue(int value)
		{
			return (RdfLiteral)value;
		}

		public static explicit operator RdfValue(Uri uri)
		{
			if (uri == null) return null;
			return new RdfUri(uri.ToString());
		}

		#endregion

		#region Parse

		/// <summary>
		/// Reads one value in the form ToString prints it. Text in no known form is taken as a URI
		/// without brackets, so "http://a/b" and "&lt;http://a/b&gt;" give the same value.
		/// </summary>
		public static RdfValue Parse(string s)
		{
			if (s == null) return null;
			s = s.Trim();
			if (s.Length == 0) throw new FormatException("Empty value.");
			if (s == "null") return new RdfNull();
			if (s[0] == '<' && s[s.Length - 1] == '>') return new RdfUri(s.Substring(1, s.Length - 2), false);
			if (s[0] == '?' || s[0] == '$') return new RdfVar(s.Substring(1));
			if (s[0] == '@') return new RdfParameter(s.Substring(1));
			if (s.StartsWith("_:")) return new RdfUri(RdfUri.BlankPrefix + s.Substring(2), false);
			if (s[0] == '"' || s[0] == '\'') return ParseLiteral(s);
			return new RdfUri(s, false);
		}

		private static RdfValue ParseLiteral(string s)
		{
			char q = s[0];
			int start, end;
			string quote = new string(q, 3);
			if (s.Length >= 6 && s.StartsWith(quote))
			{
				start = 3;
				end = s.IndexOf(quote, 3, StringComparison.Ordinal);
				// a long string may end with quotes of its own before the closing three
				while (end >= 0 && end + 3 < s.Length && s[end + 3] == q) end++;
				if (end < 0) throw new FormatException("Unterminated literal: " + s);
				return MakeLiteral(Unescape(s.Substring(start, end - start)), s.Substring(end + 3));
			}
			start = 1;
			end = 1;
			while (end < s.Length && s[end] != q)
			{
				if (s[end] == '\\') end++;
				end++;
			}
			if (end >= s.Length) throw new FormatException("Unterminated literal: " + s);
			return MakeLiteral(Unescape(s.Substring(start, end - start)), s.Substring(end + 1));
		}

		private static RdfValue MakeLiteral(string text, string suffix)
		{
			suffix = suffix.Trim();
			if (suffix.Length == 0) return new RdfLiteral(text);
			if (suffix[0] == '@') return new RdfLiteral(text, "", suffix.Substring(1));
			if (suffix.StartsWith("^^"))
			{
				string dt = suffix.Substring(2).Trim();
				if (dt.Length > 1 && dt[0] == '<' && dt[dt.Length - 1] == '>') dt = dt.Substring(1, dt.Length - 2);
				if (dt == NativeList.ListDatatype) return new NativeList(text);
				return new RdfLiteral(text, dt);
			}
			throw new FormatException("Unexpected text after literal: " + suffix);
		}

		/// <summary>
		/// Undoes the escapes of N-Triples, Turtle and SPARQL strings.
		/// </summary>
		public static string Unescape(string s)
		{
			if (s.IndexOf('\\') < 0) return s;
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c != '\\' || i + 1 >= s.Length)
				{
					sb.Append(c);
					continue;
				}
				c = s[++i];
				switch (c)
				{
					case 't': sb.Append('\t'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						sb.Append((char)Convert.ToInt32(s.Substring(i + 1, 4), 16));
						i += 4;
						break;
					case 'U':
						sb.Append(Char.ConvertFromUtf32(Convert.ToInt32(s.Substring(i + 1, 8), 16)));
						i += 8;
						break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		#endregion

		#region Binary form

		// kind tags of the binary form, in the order of the kinds
		private const byte TagNull = 1, TagVar = 2, TagParameter = 3, TagUri = 4, TagNumeric = 5, TagDateTime = 6, TagLiteral = 7;

		/// <summary>
		/// A kind tag, then for numbers and times an order-preserving 8-byte key, then the UTF-8
		/// text. A literal with a language or datatype has a NUL byte after its text, followed by
		/// '@' and the language or '^' and the datatype, so a plain literal sorts before the tagged
		/// ones of the same text and a text prefix bounds a range of literals.
		/// </summary>
		public static byte[] ToBytes(RdfValue value)
		{
			MemoryStream ms = new MemoryStream();
			if (IsNull(value))
			{
				ms.WriteByte(TagNull);
				return ms.ToArray();
			}
			if (value is RdfParameter)
			{
				ms.WriteByte(TagParameter);
				WriteText(ms, ((RdfParameter)value).Value);
			}
			else if (value is RdfVar)
			{
				ms.WriteByte(TagVar);
				WriteText(ms, value.Value);
			}
			else if (value is RdfUri)
			{
				ms.WriteByte(TagUri);
				WriteText(ms, value.Value);
			}
			else
			{
				RdfLiteral lit = (RdfLiteral)value;
				if (lit.IsNumeric)
				{
					ms.WriteByte(TagNumeric);
					WriteKey(ms, OrderedBits((double)lit));
				}
				else if (lit.IsDateTime)
				{
					ms.WriteByte(TagDateTime);
					WriteKey(ms, (ulong)((DateTime)lit).Ticks);
				}
				else
				{
					ms.WriteByte(TagLiteral);
				}
				WriteText(ms, lit.Value);
				if (lit.Datatype.Length > 0)
				{
					ms.WriteByte(0);
					ms.WriteByte((byte)'^');
					WriteText(ms, lit.Datatype);
				}
				else if (lit.Lang.Length > 0)
				{
					ms.WriteByte(0);
					ms.WriteByte((byte)'@');
					WriteText(ms, lit.Lang);
				}
			}
			return ms.ToArray();
		}

		public static RdfValue FromBytes(byte[] bytes)
		{
			if (bytes == null || bytes.Length == 0) return null;
			int pos = 1;
			switch (bytes[0])
			{
				case TagNull: return new RdfNull();
				case TagVar: return new RdfVar(ReadText(bytes, ref pos));
				case TagParameter: return new RdfParameter(ReadText(bytes, ref pos));
				case TagUri: return new RdfUri(ReadText(bytes, ref pos), false);
				case TagNumeric:
				case TagDateTime:
					pos += 8;
					break;
				case TagLiteral:
					break;
				default:
					throw new FormatException("Unknown value kind " + bytes[0]);
			}
			string text = ReadText(bytes, ref pos);
			if (pos >= bytes.Length) return new RdfLiteral(text);
			char kind = (char)bytes[pos + 1];
			pos += 2;
			string tag = ReadText(bytes, ref pos);
			if (kind == '@') return new RdfLiteral(text, "", tag);
			if (tag == NativeList.ListDatatype) return new NativeList(text);
			return new RdfLiteral(text, tag);
		}

		private static void WriteText(Stream s, string text)
		{
			byte[] b = Encoding.UTF8.GetBytes(text ?? "");
			s.Write(b, 0, b.Length);
		}

		/// <summary>
		/// Reads UTF-8 up to the next NUL byte or the end, leaving pos on the NUL.
		/// </summary>
		private static string ReadText(byte[] bytes, ref int pos)
		{
			int end = Array.IndexOf(bytes, (byte)0, pos);
			if (end < 0) end = bytes.Length;
			string text = Encoding.UTF8.GetString(bytes, pos, end - pos);
			pos = end;
			return text;
		}

		private static void WriteKey(Stream s, ulong key)
		{
			for (int i = 7; i >= 0; i--)
				s.WriteByte((byte)(key >> (i * 8)));
		}

		/// <summary>
		/// Maps a double onto an unsigned key whose big-endian bytes sort in numeric order.
		/// </summary>
		private static ulong OrderedBits(double d)
		{
			ulong bits = (ulong)BitConverter.DoubleToInt64Bits(d);
			return ((bits & 0x8000000000000000UL) != 0) ? ~bits : bits | 0x8000000000000000UL;
		}

		#endregion
	}
}
