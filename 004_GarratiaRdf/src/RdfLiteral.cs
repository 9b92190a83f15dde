/*
 * Holds a literal as its lexical text, an optional language tag and an optional datatype URI, and
 * prints it in the quoted form with an escaped body. When the datatype is one of the known XML
 * Schema numeric, date or boolean types, InitNativeTypes parses the text once into m_val and sets
 * the matching flag. The casts, the arithmetic operators and the comparisons then work from that
 * cached value. Arithmetic chooses its result type from the static base-type table. Binary and XML
 * serialization store only the three strings, and the flags are rebuilt after loading.
 */
using System;
using System.Collections.Generic;
using Wintellect.PowerCollections;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;

namespace Garratia.Rdf
{
	[Serializable]
	public class RdfLiteral : RdfValue, ISerializable, IXmlSerializable
	{
		/// <summary>
		/// Both strings are set to an empty string rather than null by every constructor here, so
		/// the Length checks in ToString never see null.
		/// </summary>
		protected string	m_strDatatype, 
							m_strLang;
		/// <summary>
		/// At most one of these flags is true, and a flag stays true only when the text actually
		/// parsed; m_val then holds a double, DateTime or bool to match.
		/// </summary>
		protected bool m_bDateTime = false;
		protected bool m_bNumeric = false;
		protected bool m_bBoolean = false;
		protected object m_val = null;

		/// <summary>
		/// Datatype URIs treated as numeric; every entry also has a key in g_NumericBaseTypes, so
		/// the table lookups in the operators cannot miss once IsNumeric is true.
		/// </summary>
		private static readonly Set<string> g_Numerics = new Set<string>();
		private static readonly Set<string> g_DateTimes = new Set<string>();
		/// <summary>
		/// Maps each numeric datatype to one of four families (integer, decimal, float, double),
		/// which decide the result type of arithmetic.
		/// </summary>
		private static readonly Dictionary<string, string> g_NumericBaseTypes = new Dictionary<string, string>();

		static RdfLiteral()
		{
			g_Numerics.Add("http://www.w3.org/2001/XMLSchema#byte");
			g_Numerics.Add("http://www.w3.org/2001/XMLSchema#integer");
			g_Numerics.Add("http://www.w3.org/2001/XMLSchema#double");
			g_Numerics.Add("http://www.w3.org/2001/XMLSchema#float");
			g_Numerics.Add("http://www.w3.org/2001/XMLSchema#decimal");
			g_Numerics.Add("http://www.w3.org/2001/XMLSchema#nonPositiveInteger");
			g_Numerics.Add("http://www.w3.org/2001/XMLSchema#negativeInteger");
			g_Numerics.Add("http://www.w3.org/2001/XMLSchema#long");
			g_Numerics.Add("http://www.w3.org/2001/XMLSchema#int");
			g_Numerics.Add("http://www.w3.org/2001/XMLSchema#short");
			g_Numerics.Add("http://www.w3.org/2001/XMLSchema#nonNegativeInteger");
			g_Numerics.Add("http://www.w3.org/2001/XMLSchema#unsignedLong");
			g_Numerics.Add("http://www.w3.org/2001/XMLSchema#unsignedInt");
			g_Numerics.Add("http://www.w3.org/2001/XMLSchema#unsignedShort");
			g_Numerics.Add("http://www.w3.org/2001/XMLSchema#unsignedByte");
			g_Numerics.Add("http://www.w3.org/2001/XMLSchema#positiveInteger");

			g_DateTimes.Add("http://www.w3.org/2001/XMLSchema#dateTime");
			g_DateTimes.Add("http://www.w3.org/2001/XMLSchema#date");

			g_NumericBaseTypes["http://www.w3.org/2001/XMLSchema#byte"] = "http://www.w3.org/2001/XMLSchema#integer";
			g_NumericBaseTypes["http://www.w3.org/2001/XMLSchema#integer"] = "http://www.w3.org/2001/XMLSchema#integer";
			g_NumericBaseTypes["http://www.w3.org/2001/XMLSchema#nonPositiveInteger"] = "http://www.w3.org/2001/XMLSchema#integer";
			g_NumericBaseTypes["http://www.w3.org/2001/XMLSchema#negativeInteger"] = "http://www.w3.org/2001/XMLSchema#integer";
			g_NumericBaseTypes["http://www.w3.org/2001/XMLSchema#long"] = "http://www.w3.org/2001/XMLSchema#integer";
			g_NumericBaseTypes["http://www.w3.org/2001/XMLSchema#int"] = "http://www.w3.org/2001/XMLSchema#integer";
			g_NumericBaseTypes["http://www.w3.org/2001/XMLSchema#short"] = "http://www.w3.org/2001/XMLSchema#integer";
			g_NumericBaseTypes["http://www.w3.org/2001/XMLSchema#nonNegativeInteger"] = "http://www.w3.org/2001/XMLSchema#integer";
			g_NumericBaseTypes["http://www.w3.org/2001/XMLSchema#unsignedLong"] = "http://www.w3.org/2001/XMLSchema#integer";
			g_NumericBaseTypes["http://www.w3.org/2001/XMLSchema#unsignedInt"] = "http://www.w3.org/2001/XMLSchema#integer";
			g_NumericBaseTypes["http://www.w3.org/2001/XMLSchema#unsignedShort"] = "http://www.w3.org/2001/XMLSchema#integer";
			g_NumericBaseTypes["http://www.w3.org/2001/XMLSchema#unsignedByte"] = "http://www.w3.org/2001/XMLSchema#integer";
			g_NumericBaseTypes["http://www.w3.org/2001/XMLSchema#positiveInteger"] = "http://www.w3.org/2001/XMLSchema#integer";
			g_NumericBaseTypes["http://www.w3.org/2001/XMLSchema#decimal"] = "http://www.w3.org/2001/XMLSchema#decimal";
			g_NumericBaseTypes["http://www.w3.org/2001/XMLSchema#float"] = "http://www.w3.org/2001/XMLSchema#float";
			g_NumericBaseTypes["http://www.w3.org/2001/XMLSchema#double"] = "http://www.w3.org/2001/XMLSchema#double";
		}

		public RdfLiteral(string value, string datatype, string lang) : base(value) 
		{
			m_strLang = (lang == null) ? "" : lang;
			m_strDatatype = (datatype == null) ? "" : datatype;
			InitNativeTypes(value);
		}

		/// <summary>
		/// With validate false no parsing happens, so all three flags stay false and the literal
		/// compares and prints as plain text; the numeric, boolean and DateTime casts then throw.
		/// </summary>
		public RdfLiteral(string value, string datatype, string lang, bool validate) : base(value)
		{
			m_strLang = (lang == null) ? "" : lang;
			m_strDatatype = (datatype == null) ? "" : datatype;

			if (validate) InitNativeTypes(value);	
		}

		/// <summary>
		/// An empty datatype leaves the literal untyped. Otherwise the datatype picks one kind of
		/// parse, and a failed parse clears that kind's flag. For example, "abc" with the XML
		/// Schema int type leaves IsNumeric false.
		/// </summary>
		private void InitNativeTypes(string value)
		{
			if (string.IsNullOrEmpty(m_strDatatype)) return;

			m_bNumeric = g_Numerics.Contains(m_strDatatype);
			m_bDateTime = g_DateTimes.Contains(m_strDatatype);
			m_bBoolean = string.Compare(m_strDatatype, "http://www.w3.org/2001/XMLSchema#boolean", StringComparison.Ordinal) == 0;

			double d;
			DateTime dt;
			bool b;

			if (m_bNumeric)
			{
				// Every numeric type, integers included, is cached as a double parsed with the
				// invariant culture's number format; for example, "42" typed int becomes 42.0.
				m_bNumeric = double.TryParse(value, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out d);
				if (m_bNumeric)
					m_val = d;
			}
			else if (m_bDateTime)
			{
				// The patterns are tried in order, and the first match wins: full timestamp with
				// Z, without a zone, with milliseconds, with milliseconds and Z, with a numeric
				// offset, and finally a bare date.
				if (DateTime.TryParseExact(value, "yyyy-MM-ddTHH:mm:ssZ", null, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal, out dt))
				{
					m_val = dt;
				}
				else if (DateTime.TryParseExact(value, "yyyy-MM-ddTHH:mm:ss", null, System.Globalization.DateTimeStyles.AdjustToUniversal, out dt))
				{
					m_val = dt;
				}
				else if (DateTime.TryParseExact(value, "yyyy-MM-ddTHH:mm:ss.fff", null, System.Globalization.DateTimeStyles.AdjustToUniversal, out dt))
				{
					m_val = dt;
				}
				else if (DateTime.TryParseExact(value, "yyyy-MM-ddTHH:mm:ss.fffZ", null, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal, out dt))
				{
					m_val = dt;
				}
				else if (DateTime.TryParseExact(value, "yyyy-MM-ddTHH:mm:sszzz", null, System.Globalization.DateTimeStyles.AdjustToUniversal, out dt))
				{
					m_val = dt;
				}
				else if (DateTime.TryParseExact(value, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.AdjustToUniversal, out dt))
				{
					m_val = dt;
				}
				else
				{
					m_bDateTime = false;
				}

				// For the date type only the calendar day is kept, so "2001-02-03T10:00:00"
				// becomes midnight of that day.
				if (m_bDateTime && m_strDatatype == "http://www.w3.org/2001/XMLSchema#date") m_val = new DateTime(dt.Year, dt.Month, dt.Day);
			}
			else if (m_bBoolean)
			{
				m_bBoolean = bool.TryParse(value, out b);
				if (!m_bBoolean && (value == "1" || value == "0"))
				{
					b = value == "1";
					m_bBoolean = true;
				}
				if (m_bBoolean)
				{
					m_val = b;
					value = b ? "true" : "false";
				}
			}
		}

		public RdfLiteral(string value, string datatype) : this(value, datatype, "")
		{
		}

		public RdfLiteral(string value)
			: this(value, "", "")
		{
		}

		public RdfLiteral()
		{
			m_strDatatype = "";
			m_strLang = "";
		}

		/// <summary>
		/// Only the three strings are read back, and InitNativeTypes runs again to restore the
		/// flags and m_val.
		/// </summary>
		public RdfLiteral(SerializationInfo info, StreamingContext context): base("")
		{
			m_strValue = (string)info.GetValue("value", typeof(string));
			m_strLang = (string)info.GetValue("lang", typeof(string));
			m_strDatatype = (string)info.GetValue("datatype", typeof(string));

			InitNativeTypes(m_strValue);
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("value", Value);
			info.AddValue("lang", Lang);
			info.AddValue("datatype", Datatype);
		}

		public XmlSchema GetSchema()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The elements must arrive in the order WriteXml writes them (Value, Lang, Datatype);
		/// ReadElementString consumes each one and moves on to the next.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			if (m_strValue != null) throw new InvalidOperationException();

			reader.ReadToDescendant("Value");
			m_strValue = reader.ReadElementString();
			m_strLang = reader.ReadElementString();
			m_strDatatype = reader.ReadElementString();
			reader.ReadEndElement();
			InitNativeTypes(m_strValue);
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteElementString("Value", m_strValue);
			writer.WriteElementString("Lang", m_strLang);
			writer.WriteElementString("Datatype", m_strDatatype);
		}

		public string Lang
		{
			get { return m_strLang; }
		}

		public string Datatype
		{
			get { return m_strDatatype; }
		}

		public bool IsNumeric
		{
			get
			{
				return m_bNumeric;
			}
		}

		public bool IsBoolean
		{
			get
			{
				return m_bBoolean;
			}
		}

		public bool IsDateTime
		{
			get
			{
				return m_bDateTime;
			}
		}

		private string UnicodeEscape(System.Text.RegularExpressions.Match m)
		{
			uint cp = Convert.ToUInt32(m.Value[0]);
			return string.Format(@"\u{0:x4}", cp);
		}

		private string Escape(string s)
		{
			// Backslashes are doubled first so that the backslashes added by the later
			// replacements are not doubled again; for example, a"b becomes a\"b.
			s = s.Replace(@"\", @"\\");
			s = s.Replace(@"""", @"\""");
			s = s.Replace("\t", @"\t");
			s = s.Replace("\n", @"\n");
			s = s.Replace("\r", @"\r");
			return s;
		}

		/// <summary>
		/// A datatype takes precedence over a language tag, so a literal with both prints only the
		/// datatype form, for example "5"^^&lt;datatype URI&gt;.
		/// </summary>
		public override string ToString()
		{
			if (Datatype.Length > 0)
				return '"' + Escape(Value) + @"""^^<" + Datatype + ">";
			else if (Lang.Length > 0)
				return @"""" + Escape(Value) + @"""@" + Lang;
			else
				return @"""" + Escape(Value) + @"""";
		}

		/// <summary>
		/// A null string converts to a null reference, not to an empty literal.
		/// </summary>
		public static implicit operator RdfLiteral(string value)
		{
			if (value == null) return null;
			return new RdfLiteral(value);
		}

		public static implicit operator RdfLiteral(int value)
		{
			return new RdfLiteral(value.ToString(), RdfValue.IntXsdType);
		}

		public static implicit operator RdfLiteral(long value)
		{
			return new RdfLiteral(value.ToString(), "http://www.w3.org/2001/XMLSchema#long");
		}

		public static implicit operator RdfLiteral(decimal value)
		{
			return new RdfLiteral(value.ToString(System.Globalization.CultureInfo.InvariantCulture), "http://www.w3.org/2001/XMLSchema#decimal");
		}

		public static implicit operator RdfLiteral(float value)
		{
			return new RdfLiteral(value.ToString(System.Globalization.CultureInfo.InvariantCulture), "http://www.w3.org/2001/XMLSchema#float");
		}

		public static implicit operator RdfLiteral(double value)
		{
			return new RdfLiteral(value.ToString(System.Globalization.CultureInfo.InvariantCulture), "http://www.w3.org/2001/XMLSchema#double");
		}

		public static implicit operator RdfLiteral(bool value)
		{
			return new RdfLiteral(value ? "true" : "false", "http://www.w3.org/2001/XMLSchema#boolean");
		}

		/// <summary>
		/// The time is first converted to UTC and written with a trailing Z, which matches the
		/// first pattern InitNativeTypes tries.
		/// </summary>
		public static implicit operator RdfLiteral(DateTime value)
		{
			return new RdfLiteral(value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"), "http://www.w3.org/2001/XMLSchema#dateTime");
		}

		/// <summary>
		/// The decimal, long and int casts parse the lexical text again with Convert, while the
		/// double and bool casts return the cached m_val. As a result, int and long throw on text
		/// that is not in integer form or that lies outside their range.
		/// </summary>
		public static explicit operator decimal (RdfLiteral literal)
		{
			if (!literal.IsNumeric) throw new InvalidCastException();
			return Convert.ToDecimal(literal.Value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static implicit operator double (RdfLiteral literal)
		{
			if (!literal.IsNumeric) throw new InvalidCastException();
			return (double)literal.m_val;
		}

		public static explicit operator bool (RdfLiteral literal)
		{
			if (!literal.IsBoolean) throw new InvalidCastException();
			return (bool)literal.m_val;
		}

		public static implicit operator DateTime(RdfLiteral literal)
		{
			if (!literal.IsDateTime) throw new InvalidCastException();
			return literal.m_val == null ? DateTime.MinValue : (DateTime)literal.m_val;
		}

		public static explicit operator long (RdfLiteral literal)
		{
			if (!literal.IsNumeric) throw new InvalidCastException();
			return Convert.ToInt64(literal.Value);
		}

		public static implicit operator int (RdfLiteral literal)
		{
			if (!literal.IsNumeric) throw new InvalidCastException();
			return Convert.ToInt32(literal.Value);
		}

		/// <summary>
		/// An integer result stays an Int32 when it fits in one, else it becomes an Int64.
		/// </summary>
		private static RdfLiteral IntOrLong(long value)
		{
			if (value >= int.MinValue && value <= int.MaxValue) return (int)value;
			return value;
		}

		/// <summary>
		/// If either operand is not numeric, the result is null. Otherwise the wider family wins,
		/// checked here in the order double, float, decimal, integer. For example, int 2 plus float
		/// 1.5 gives float 3.5, and int plus int gives an Int32 when the sum fits in one, else an Int64.
		/// </summary>
		public static RdfLiteral operator +(RdfLiteral val1, RdfLiteral val2)
		{
			if (val1.IsNumeric && val2.IsNumeric)
			{
				// The lookups are keyed by datatype and are safe here because IsNumeric is only
				// true for datatypes in g_Numerics.
				if (g_NumericBaseTypes[val1.Datatype] == "http://www.w3.org/2001/XMLSchema#double" || g_NumericBaseTypes[val2.Datatype] == "http://www.w3.org/2001/XMLSchema#double")
					return (double)(double)val1 + (double)(double)val2;
				else if (g_NumericBaseTypes[val1.Datatype] == "http://www.w3.org/2001/XMLSchema#float" || g_NumericBaseTypes[val2.Datatype] == "http://www.w3.org/2001/XMLSchema#float")
					return (float)((double)(double)val1 + (double)(double)val2);
				else if (g_NumericBaseTypes[val1.Datatype] == "http://www.w3.org/2001/XMLSchema#decimal" || g_NumericBaseTypes[val2.Datatype] == "http://www.w3.org/2001/XMLSchema#decimal")
					return (decimal)val1 + (decimal)val2;
				else if (g_NumericBaseTypes[val1.Datatype] == "http://www.w3.org/2001/XMLSchema#integer" || g_NumericBaseTypes[val2.Datatype] == "http://www.w3.org/2001/XMLSchema#integer")
					return IntOrLong((long)val1 + (long)val2);
			}

			return null;
		}

		public static RdfLiteral operator -(RdfLiteral val1, RdfLiteral val2)
		{
			if (val1.IsNumeric && val2.IsNumeric)
			{
				// The same order as addition: double, float, decimal, integer.
				if (g_NumericBaseTypes[val1.Datatype] == "http://www.w3.org/2001/XMLSchema#double" || g_NumericBaseTypes[val2.Datatype] == "http://www.w3.org/2001/XMLSchema#double")
					return (double)(double)val1 - (double)(double)val2;
				else if (g_NumericBaseTypes[val1.Datatype] == "http://www.w3.org/2001/XMLSchema#float" || g_NumericBaseTypes[val2.Datatype] == "http://www.w3.org/2001/XMLSchema#float")
					return (float)((double)(double)val1 - (double)(double)val2);
				else if (g_NumericBaseTypes[val1.Datatype] == "http://www.w3.org/2001/XMLSchema#decimal" || g_NumericBaseTypes[val2.Datatype] == "http://www.w3.org/2001/XMLSchema#decimal")
					return (decimal)val1 - (decimal)val2;
				else if (g_NumericBaseTypes[val1.Datatype] == "http://www.w3.org/2001/XMLSchema#integer" || g_NumericBaseTypes[val2.Datatype] == "http://www.w3.org/2001/XMLSchema#integer")
					return IntOrLong((long)val1 - (long)val2);
			}

			return null;
		}

		public static RdfLiteral operator *(RdfLiteral val1, RdfLiteral val2)
		{
			if (val1.IsNumeric && val2.IsNumeric)
			{
				if (g_NumericBaseTypes[val1.Datatype] == "http://www.w3.org/2001/XMLSchema#double" || g_NumericBaseTypes[val2.Datatype] == "http://www.w3.org/2001/XMLSchema#double")
					return (double)(double)val1 * (double)(double)val2;
				else if (g_NumericBaseTypes[val1.Datatype] == "http://www.w3.org/2001/XMLSchema#float" || g_NumericBaseTypes[val2.Datatype] == "http://www.w3.org/2001/XMLSchema#float")
					return (float)((double)(double)val1 * (double)(double)val2);
				else if (g_NumericBaseTypes[val1.Datatype] == "http://www.w3.org/2001/XMLSchema#decimal" || g_NumericBaseTypes[val2.Datatype] == "http://www.w3.org/2001/XMLSchema#decimal")
					return (decimal)val1 * (decimal)val2;
				else if (g_NumericBaseTypes[val1.Datatype] == "http://www.w3.org/2001/XMLSchema#integer" || g_NumericBaseTypes[val2.Datatype] == "http://www.w3.org/2001/XMLSchema#integer")
					return IntOrLong((long)val1 * (long)val2);
			}

			return null;
		}

		public static RdfLiteral operator /(RdfLiteral val1, RdfLiteral val2)
		{
			if (val1.IsNumeric && val2.IsNumeric)
			{
				// Two integer-family operands divide as decimals, so int 7 / int 2 gives decimal
				// 3.5, not 3. A zero divisor makes the decimal division throw.
				if (g_NumericBaseTypes[val1.Datatype] == "http://www.w3.org/2001/XMLSchema#double" || g_NumericBaseTypes[val2.Datatype] == "http://www.w3.org/2001/XMLSchema#double")
					return (double)(double)val1 / (double)(double)val2;
				else if (g_NumericBaseTypes[val1.Datatype] == "http://www.w3.org/2001/XMLSchema#float" || g_NumericBaseTypes[val2.Datatype] == "http://www.w3.org/2001/XMLSchema#float")
					return (float)((double)(double)val1 / (double)(double)val2);
				else if (g_NumericBaseTypes[val1.Datatype] == "http://www.w3.org/2001/XMLSchema#decimal" || g_NumericBaseTypes[val2.Datatype] == "http://www.w3.org/2001/XMLSchema#decimal")
					return (decimal)val1 / (decimal)val2;
				else if (g_NumericBaseTypes[val1.Datatype] == "http://www.w3.org/2001/XMLSchema#integer" || g_NumericBaseTypes[val2.Datatype] == "http://www.w3.org/2001/XMLSchema#integer")
					return (decimal)val1 / (decimal)val2;
			}

			return null;
		}

		/// <summary>
		/// Ordering by value only: two numerics compare by their double values, so int 1 and double
		/// 1.0 are equal here. Any other pair falls back to the full CompareTo, and a non-literal
		/// always makes this literal the greater one.
		/// </summary>
		public override int CompareValue(RdfValue value)
		{
			if (value == null) return 1;
			if (!(value is RdfLiteral)) return 1;

			RdfLiteral rl = (RdfLiteral)value;

			if (IsNumeric && rl.IsNumeric)
				return ((double)this).CompareTo((double)rl);
			else
				return CompareTo(value);
		}

		/// <summary>
		/// Gives a total order. Matching native kinds compare by value, with ties broken by ordinal
		/// datatype, so int 1 sorts before double 1.0 only through the datatype strings. Mixed or
		/// untyped pairs compare by text, then language, then datatype. Literals sort after every
		/// non-literal.
		/// </summary>
		public override int CompareTo(RdfValue value)
		{
			if (value == null) return 1;
			if (!(value is RdfLiteral)) return 1;

			RdfLiteral rl = (RdfLiteral)value;
			int n;

			if (IsNumeric && rl.IsNumeric)
			{
				n = ((double)this).CompareTo((double)rl);
				if (n == 0) return String.Compare(m_strDatatype, rl.Datatype, StringComparison.Ordinal);
				return n;
			}

			if (IsDateTime && rl.IsDateTime)
			{
				n = ((DateTime)this).CompareTo((DateTime)rl);
				if (n == 0) return String.Compare(m_strDatatype, rl.Datatype, StringComparison.Ordinal);
				return n;
			}

			if (IsBoolean && rl.IsBoolean)
			{
				n = ((bool)this).CompareTo((bool)rl);
				if (n == 0) return String.Compare(m_strDatatype, rl.Datatype, StringComparison.Ordinal);
				return n;
			}

			// A numeric and a non-numeric literal reach this point too, so "10" typed int and "9"
			// untyped compare as strings, and "10" sorts first.
			if ((n = String.Compare(m_strValue, rl.Value, StringComparison.Ordinal)) != 0) return n;
			if ((n = String.Compare(m_strLang, rl.Lang, StringComparison.Ordinal)) != 0) return n;
			if ((n = String.Compare(m_strDatatype, rl.Datatype, StringComparison.Ordinal)) != 0) return n;
			return 0;
		}
	}
}
