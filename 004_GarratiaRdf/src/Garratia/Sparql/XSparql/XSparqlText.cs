/*
 * A block that writes its stored text unchanged to the output, whatever the scope holds.
 */
using System.IO;

namespace Garratia.Sparql.XSparql
{
	public class XSparqlText
		: XSparqlBlock
	{
		#region Constructors
		public XSparqlText(string text)
		{
			_value = text;
		}
		#endregion
		#region Methods
		internal override void Execute(XSparqlScope scope, TextWriter writer)
		{
			writer.Write(_value);
		}
		/// <summary>
		/// The copy reuses the same string, which is immutable in C#, so nothing else needs
		/// duplicating.
		/// </summary>
		internal override XSparqlBlock Clone()
		{
			return new XSparqlText(_value);
		}
		#endregion
		#region Properties
		#endregion
		#region State
		string _value;
		#endregion
	}
}
