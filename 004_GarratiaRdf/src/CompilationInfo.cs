/*
 * Holds the results of a rule compilation and serializes them to indented XML. These are each
 * optimized rule with its head binding pattern, per-rule estimates, and per-functor cardinality
 * statistics. GetXml writes a Rules section by calling WriteRule for each rule, and WriteRule
 * calls WriteFunctor for the head and for every body functor. It then writes a Stats section with
 * one Stat per cardinality entry. The three dictionaries are held by reference, so they are shared
 * with whoever supplied them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
    public class CompilationInfo
    {
        /// <summary>
        /// Maps each rule to its head binding string, one character per head argument, where 'b'
        /// marks a bound argument.
        /// </summary>
        Dictionary<Rule,string> m_optimizedRules = new Dictionary<Rule, string>();
        Dictionary<Rule,RuleCompilationInfo> m_ruleCompilationInfo = new Dictionary<Rule, RuleCompilationInfo>();
        /// <summary>
        /// Keyed by name; GetCardEstimate reads Value from here, and GetXml writes each entry as a
        /// Stat.
        /// </summary>
        Dictionary<string, FunctorCardinality> m_FunctorCardinality = new Dictionary<string, FunctorCardinality>();

        public CompilationInfo()
        {
        }

        /// <summary>
        /// Stores the given dictionaries themselves, so later changes made by the caller show up
        /// here.
        /// </summary>
        public CompilationInfo(Dictionary<Rule, string> optimizedRules, Dictionary<Rule, RuleCompilationInfo> ruleCompilationInfo, Dictionary<string, FunctorCardinality> functorCardinality)
        {
            m_optimizedRules = optimizedRules;
            m_ruleCompilationInfo = ruleCompilationInfo;
            m_FunctorCardinality = functorCardinality;
        }

        /// <summary>
        /// An unknown name gives 0 rather than an exception.
        /// </summary>
        public double GetCardEstimate(string name)
        {
            if (m_FunctorCardinality.ContainsKey(name))
                return m_FunctorCardinality[name].Value;
            return 0;
        }

        /// <summary>
        /// Takes over the other instance's dictionary references, so both instances then share the
        /// same data.
        /// </summary>
        public void SetCompilationInfo(CompilationInfo ci)
        {
            m_optimizedRules = ci.m_optimizedRules;
            m_ruleCompilationInfo = ci.m_ruleCompilationInfo;
            m_FunctorCardinality = ci.m_FunctorCardinality;
        }

        public string GetXml()
        {
            // Any null dictionary stops serialization. A default-constructed instance has empty
            // dictionaries and yields empty Rules and Stats sections.
            if (m_optimizedRules == null || m_ruleCompilationInfo == null || m_FunctorCardinality == null)
                throw new Exception("AbtractQuery has not been compiled");
            StringWriter sw = new StringWriter();
            XmlWriter xw = XmlWriter.Create(sw, new XmlWriterSettings { Indent = true });
            xw.WriteStartDocument();
            xw.WriteStartElement("CompilationInfo");
            xw.WriteStartElement("Rules");

            foreach (Rule r in m_optimizedRules.Keys)
            {
                // Head functors are written with empty safety, so they never get a safety
                // attribute.
                WriteRule(r, m_optimizedRules[r], "", xw);
            }
            
            xw.WriteEndElement();

            xw.WriteStartElement("Stats");
            foreach (string i in m_FunctorCardinality.Keys)
            {
                xw.WriteStartElement("Stat");
                // Rows is passed as -1, so Stat functors omit estimated_rows. BadCount fills the
                // structural-charge slot and is written only when positive.
                WriteFunctor(m_FunctorCardinality[i].Functor, m_FunctorCardinality[i].Bindings, m_FunctorCardinality[i].Value, -1, m_FunctorCardinality[i].BadCount, m_FunctorCardinality[i].Safety, xw);
                
                if (m_FunctorCardinality[i].ValueConstraintLists != null)
                {
                    xw.WriteStartElement("ValueConstraint");
                    string valueW = m_FunctorCardinality[i].ValueConstraintLists.ToString();
                    // Drops everything before the first '<' found after index 0, such as a leading
                    // declaration, and writes the rest unescaped. Without such a '<', IndexOf
                    // returns -1 and Substring throws.
                    xw.WriteRaw(valueW.Substring(valueW.IndexOf("<",1)));
                    xw.WriteEndElement();
                }
                xw.WriteEndElement();
            }
            xw.WriteEndElement();

            xw.WriteEndElement();
            xw.WriteEndDocument();
            xw.Flush();
            return sw.ToString();
        }

        private void WriteRule(Rule r, string bindings, string safety, XmlWriter xw)
        {
            RuleCompilationInfo ruleInfo = null;
            if (m_ruleCompilationInfo.ContainsKey(r))
                ruleInfo = m_ruleCompilationInfo[r];

            xw.WriteStartElement("Rule");
            xw.WriteStartElement("Head");
            // Cardinality is -1, so the head omits it. Without compile info, rows and structural
            // charge default to 0, and a zero structural charge is not written.
            WriteFunctor(r.Head, bindings, -1, (ruleInfo == null ? 0 : ruleInfo.TotalEstimatedRows), (ruleInfo == null ? 0 : ruleInfo.TotalStructuralScore), safety, xw);
            xw.WriteEndElement();

            Set<RdfValue> bound = new Set<RdfValue>();
            // Seeds the bound set from the head arguments marked 'b'; bindings must be at least
            // Head.Arity characters long.
            for (int j = 0; j < r.Head.Arity; j++)
            {
                if (bindings[j] == 'b')
                    bound.Add(r.Head[j]);
            }

            xw.WriteStartElement("Body");
            for (int i = 0; i < r.Body.Count; i++)
            {
                string bindingStr = "";
                for (int j = 0; j < r.Body[i].Arity; j++)
                {
                    // Only a variable not yet bound is free; constants are always 'b'. Example:
                    // head p(?x,?y) with bindings "bf" and body q(?x,?z) gives "bf".
                    if (r.Body[i][j] is RdfVar && !bound.Contains(r.Body[i][j]))
                        bindingStr += "f";
                    else
                        bindingStr += "b";

                }                

                // The estimate lists in ruleInfo are indexed by body position and need one entry
                // per body functor.
                WriteFunctor(r.Body[i], bindingStr, (ruleInfo == null ? 0 : ruleInfo.CardinalityEstimate[i]), (ruleInfo == null ? 0 : ruleInfo.IntermediateProductRunningTotal[i]), (ruleInfo == null ? 0 : ruleInfo.StructuralScore[i]), (ruleInfo == null ? "" : ruleInfo.Safety[i]), xw);
                // Marks all of this functor's arguments as bound, so functors later in the body
                // see them bound. Binding strings therefore depend on body order.
                for (int j = 0; j < r.Body[i].Arity; j++)
                    bound.Add(r.Body[i][j]);

            }
            xw.WriteEndElement();
            xw.WriteEndElement();
        }

        /// <summary>
        /// Each optional attribute is omitted when its value signals "none": cardinality or rows
        /// below 0, structural charge of 0 or less, or empty safety. Each argument becomes a Uri,
        /// Literal or Variable child carrying its value.
        /// </summary>
        private void WriteFunctor(Functor f, string bindings, double card, double rows, int structuralScore, string safety, XmlWriter xw)
        {
            xw.WriteStartElement("Functor");
            xw.WriteAttributeString("name", f.Name);
            if (card >= 0) xw.WriteAttributeString("cardinality", card.ToString());
            if (rows >= 0) xw.WriteAttributeString("estimated_rows", rows.ToString());
            if (structuralScore > 0) xw.WriteAttributeString("structural_charge", structuralScore.ToString());
            xw.WriteAttributeString("bindings", bindings);
            if (safety.Length > 0) xw.WriteAttributeString("safety", safety);
            for (int i = 0; i < f.Arity; i++)
            {

                if (f[i] is RdfUri)
                    xw.WriteStartElement("Uri");
                else if (f[i] is RdfLiteral)   
                {
                    xw.WriteStartElement("Literal");
                    if (!string.IsNullOrEmpty(((RdfLiteral)f[i]).Datatype))
                        xw.WriteAttributeString("datatype", ((RdfLiteral)f[i]).Datatype);
                    if (!string.IsNullOrEmpty(((RdfLiteral)f[i]).Lang))
                        xw.WriteAttributeString("lang", ((RdfLiteral)f[i]).Lang);
                }
                else if (f[i] is RdfVar)
                    xw.WriteStartElement("Variable");
                xw.WriteAttributeString("value", f[i].Value);
                xw.WriteEndElement();
            }
            xw.WriteEndElement();
        }
    }
}
