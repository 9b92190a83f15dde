/*
 * A compiled rule base: the rules of one rule text, and that text. It is a List<Rule>, so it can
 * be registered and read wherever a plain rule list is expected, and it is saved with the rules
 * it holds.
 */
using System.Collections.Generic;

namespace Garratia.Rdf
{
	public class Rulebase : List<Rule>, IRdfSerializable
	{
		private string m_source;

		public Rulebase(string source, List<Rule> rules) : base(rules ?? new List<Rule>())
		{
			m_source = source;
		}

		public Rulebase(RdfSerializer serializer)
		{
			m_source = serializer.GetAttribute<string>("source");
			AddRange(serializer.GetListRelation<Rule>("rules"));
		}

		/// <summary>
		/// The rule text the rules were compiled from; null when not known.
		/// </summary>
		public string Source
		{
			get { return m_source; }
		}

		public void GetData(RdfSerializer serializer)
		{
			if (m_source != null)
				serializer.AddAttribute("source", m_source);
			serializer.AddRelation<Rule>("rules", this);
		}
	}
}
