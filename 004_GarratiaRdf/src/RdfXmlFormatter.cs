/*
 * Serializes the statements of a data source in the current context as an RDF/XML document. Write
 * creates an indented XmlWriter and calls Configure to load namespace prefixes. WriteNodes then
 * collects prefixes for every predicate, counts how often each blank node appears as an object,
 * and writes one rdf:Description per subject. A blank node referenced once is nested inside the
 * property element that refers to it. Other blank nodes are referenced by generated rdf:nodeID
 * labels. m_SoFar records written subjects so that each subject is written only once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Wintellect.PowerCollections;

namespace Garratia.Rdf {
    /// <summary>
    /// Summary description for RdfXmlFormatter.
    /// </summary>
    public class RdfXmlFormatter : RdfFormatter {
        /// <summary>
        /// Writer for all output. The three-argument constructor sets it, and Write replaces it
        /// with a writer of its own.
        /// </summary>
        protected XmlWriter m_xtw;
        /// <summary>
        /// Maps a namespace URI to its prefix. Each entry except the xmlns namespace becomes an
        /// xmlns declaration on rdf:RDF.
        /// </summary>
        protected Dictionary<string, string> m_Namespaces = new Dictionary<string, string>();
        /// <summary>
        /// Counts the statements that have each blank node as object. A count of 1 allows nesting,
        /// and a count above 1 forces rdf:nodeID.
        /// </summary>
        protected Dictionary<string, int> m_BNodes = new Dictionary<string, int>();
        /// <summary>
        /// Subjects whose rdf:Description has already been started.
        /// </summary>
        protected Set<RdfValue> m_SoFar = new Set<RdfValue>();
        /// <summary>
        /// Maps a blank node to its nodeID label. WriteNodes never clears it, so labels keep
        /// counting across Write calls on one instance.
        /// </summary>
        protected Dictionary<string, string> m_BNodeIDs = new Dictionary<string, string>();

        public RdfXmlFormatter() {
        }
        public RdfXmlFormatter(DataSource datasource, RdfFormatterOptions options)
            : base(datasource, options) {
        }
        public RdfXmlFormatter(DataSource datasource, RdfFormatterOptions options, XmlWriter writer)
            : base(datasource, options) {
            m_xtw = writer;
            Configure();
        }
        /// <summary>
        /// Copies the prefixes from the options, then sets the rdf prefix last so it overrides any
        /// option entry for that namespace.
        /// </summary>
        public virtual void Configure() {
            foreach (string ns in m_Options.Namespaces.Keys) {
                m_Namespaces[ns] = m_Options.Namespaces[ns];
            }
            m_Namespaces["http://www.w3.org/1999/02/22-rdf-syntax-ns#"] = "rdf";
        }
        public override void Write(TextWriter textWriter) {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // Configure must run before WriteNodes, because GetShortName numbers new prefixes from
            // the current entry count.
            m_xtw = XmlWriter.Create(textWriter, settings);
            Configure();
            WriteNodes();
            m_xtw.Flush();
        }
        private void WriteNodes() {
            // Counts and written subjects are reset on each write, so a second Write emits
            // everything again.
            this.m_BNodes = new Dictionary<string, int>();
            this.m_SoFar = new Set<RdfValue>();
            // Prefixes must be known before rdf:RDF is opened, because the xmlns attributes have
            // to be written right after its start tag.
            GetNamespaces();
            m_xtw.WriteStartDocument();
            m_xtw.WriteStartElement("rdf", "RDF", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            foreach (string ns in m_Namespaces.Keys) {
                // This namespace gets the "xml" prefix in GetShortName but is never declared.
                if (ns != "http://www.w3.org/2000/xmlns/") {
                    m_xtw.WriteAttributeString("xmlns", m_Namespaces[ns], null, ns);
                }
            }
            // Counts must exist before any description is written, since WriteDescription and
            // WriteStatement choose between nesting and nodeID from them.
            FindBNodes();

            // First pass: named subjects, and blank subjects that never appear as an object. Blank
            // nodes used as objects are left to be nested under their referrer.
            foreach (Statement s in this.m_DataSource.GetStatements(GetContext(), null, null, null)) {
                if (!m_SoFar.Contains((RdfValue)s.Subject)) {
                    if (!s.Subject.IsBlank || (!m_BNodes.ContainsKey((string)s.Subject))) {
                        WriteDescription(s.Subject);
                    }
                }
            }

            // Get the rest
            foreach (Statement s in this.m_DataSource.GetStatements(GetContext(), null, null, null)) {
                // Second pass catches subjects still unwritten, such as blank nodes that refer to
                // each other. For _:a p _:b and _:b p _:a, both count 1 and both are skipped
                // above. Here _:a gets a nodeID, _:b is nested inside it, and the inner reference
                // back to _:a uses the nodeID.
                if (!m_SoFar.Contains((RdfValue)s.Subject)) {
                    WriteDescription(s.Subject);
                }
            }
            m_xtw.WriteEndElement();
            m_xtw.WriteEndDocument();
        }
        /// <summary>
        /// Writes one rdf:Description with rdf:about, rdf:nodeID or no identifier, then a property
        /// element for each statement with this subject.
        /// </summary>
        public void WriteDescription(RdfUri subject) {
            m_xtw.WriteStartElement("rdf", "Description", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            if (subject.IsBlank && !m_Options.PreserveBNodeIdentity) {
                // A count of 1 whose referring subject is not yet written means this node is being
                // written on its own. Raising the count makes it and the later reference both use
                // a nodeID.
                if (m_BNodes.ContainsKey((string)subject) && m_BNodes[(string)subject] == 1) {
                    //	It's a node that's only mentioned as the object of one triple
                    foreach (Statement s in m_DataSource.GetStatements(GetContext(), null, null, subject)) {
                        if (!m_SoFar.Contains((RdfValue)s.Subject)) {
                            m_BNodes[(string)subject] = m_BNodes[(string)subject] + 1;
                        }
                    }
                }
                // If the count is still 1, the node is nested under an already written referrer,
                // so it gets no identifying attribute.
                if (m_BNodes.ContainsKey((string)subject) && m_BNodes[(string)subject] > 1) {
                    //	Then it's a BNode and we don't need this description
                    m_xtw.WriteAttributeString("rdf", "nodeID", null, GetBNode((string)subject));
                }
            }
            else {
                // With PreserveBNodeIdentity set, blank nodes also come here and are written with
                // rdf:about holding their own string.
                m_xtw.WriteAttributeString("rdf", "about", null, (string)subject);
            }
            // Marked before its statements are written, so the nested descriptions they trigger
            // see this subject as written (see the check at 79).
            m_SoFar.Add((RdfValue)subject);
            foreach (Statement s in m_DataSource.GetStatements(GetContext(), subject, null, null)) {
                WriteStatement(s);
            }
            m_xtw.WriteEndElement();
        }

        public void WriteStatement(Statement s) {
            string ns;
            string name;
            if (BreakUri(s.Predicate, out ns, out name)) {
                // A predicate ending in '/', '#' or '\' leaves no local name to use as an element
                // name.
                if (name == "") throw new RdfFormatterException(string.Format("The predicate {0} can not be represented in rdfxml", s.Predicate));
                if (m_Namespaces.ContainsKey(ns)) {
                    m_xtw.WriteStartElement(m_Namespaces[ns], name, null);
                }
                else {
                    // The namespace is not in the map, so the XmlWriter chooses the prefix itself.
                    m_xtw.WriteStartElement(name, ns);
                }
            }
            else {
                // A predicate with no separator is written as a bare element name with no
                // namespace.
                m_xtw.WriteStartElement(s.Predicate, null);
            }
            if (s.Object is RdfUri) {
                if (((RdfUri)s.Object).IsBlank && !m_Options.PreserveBNodeIdentity) {
                    // A blank object referenced more than once becomes a nodeID reference;
                    // otherwise its full description is written inside this property element.
                    if (m_BNodes.ContainsKey((string)(RdfUri)s.Object) && m_BNodes[(string)(RdfUri)s.Object] > 1) {
                        m_xtw.WriteAttributeString("rdf", "nodeID", null, GetBNode((string)s.Object));
                    }
                    else {
                        WriteDescription((RdfUri)s.Object);
                    }
                }
                else {
                    // Non-blank objects, and blank ones when PreserveBNodeIdentity is set, become
                    // rdf:resource made relative to the base URI.
                    m_xtw.WriteAttributeString("rdf", "resource", null, ResolveToBase((string)s.Object));

                }
            }
            else {
                // Literal
                RdfLiteral lit = (RdfLiteral)s.Object;
                if (lit.Lang != "") m_xtw.WriteAttributeString("xml", "lang", null, lit.Lang);
                if (lit.Datatype != "") {
                    // An XMLLiteral is marked parseType Literal, and its text is written raw as
                    // markup rather than escaped.
                    if (lit.Datatype.CompareTo("http://www.w3.org/1999/02/22-rdf-syntax-ns#XMLLiteral") == 0) {
                        m_xtw.WriteAttributeString("rdf", "parseType", null, "Literal");
                    }
                    else {
                        m_xtw.WriteAttributeString("rdf", "datatype", null, lit.Datatype);
                    }
                }
                if (lit.Datatype.CompareTo("http://www.w3.org/1999/02/22-rdf-syntax-ns#XMLLiteral") == 0) {
                    m_xtw.WriteRaw((string)s.Object);
                }
                else {
                    m_xtw.WriteString((string)s.Object);
                }
            }
            m_xtw.WriteEndElement();
        }

        /// <summary>
        /// Counts object occurrences of each blank node across all statements in the context.
        /// </summary>
        private void FindBNodes() {
            foreach (Statement s in this.m_DataSource.GetStatements(GetContext(), null, null, null)) {
                if (s.Object is RdfUri) {
                    RdfUri uri;
                    if ((uri = (RdfUri)s.Object).IsBlank) {
                        if (m_BNodes.ContainsKey((string)uri)) {
                            m_BNodes[(string)uri] = m_BNodes[(string)uri] + 1;
                        }
                        else {
                            m_BNodes[(string)uri] = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the short names of all of the namespaces involved in the output for use as xml
        /// namespace declarations
        /// </summary>
        private void GetNamespaces() {
            // The ordered set drops duplicate predicates and keeps first-seen order, so prefixes
            // are numbered in the order predicates are met.
            OrderedSet<RdfValue> preds = new OrderedSet<RdfValue>();

            foreach (Statement s in m_DataSource.GetStatements(GetContext(), null, null, null)) {
                preds.Add(s.Predicate);
            }
            foreach (RdfUri pred in preds) {
                GetShortName(pred);
            }
        }

        private string GetShortName(string el) {
            string ns;
            string name;
            if (!BreakUri(el, out ns, out name)) {
                return el;
            }
            else {
                if (!m_Namespaces.ContainsKey(ns)) {
                    if (ns == "http://www.w3.org/2000/xmlns/") {
                        m_Namespaces[ns] = "xml";
                    }
                    else {
                        // The number is the current map size. With one option namespace plus rdf,
                        // the first new namespace gets "ns2".
                        m_Namespaces[ns] = "ns" + m_Namespaces.Count;
                    }
                }
                return m_Namespaces[ns] + ":" + name;
            }
        }

        /// <summary>
        /// Splits at the last '/', '#' or '\', keeping the separator in the namespace, and returns
        /// false when none is present.
        /// </summary>
        private bool BreakUri(string uri, out string ns, out string name) {
            ns = "";
            name = "";
            string sep = "\\/#";
            int slashindex = uri.LastIndexOfAny(sep.ToCharArray());
            if (slashindex == -1) {
                // This is a blank node or improper URI
                return false;
            }
            ns = uri.Substring(0, slashindex + 1);
            name = uri.Substring(slashindex + 1);
            return true;
        }
        private string ResolveToBase(string uri) {
            if (m_Options.BaseUri != null) {
                if (uri.StartsWith(m_Options.BaseUri)) {
                    return uri.Substring(m_Options.BaseUri.Length);
                }
            }
            return uri;
        }

        /// <summary>
        /// Labels are "n" plus the number of labels already issued, so the first blank node gets
        /// "n0", the next "n1".
        /// </summary>
        private string GetBNode(string uri) {
            if (!m_BNodeIDs.ContainsKey(uri)) {
                m_BNodeIDs[uri] = "n" + m_BNodeIDs.Count;
            }
            return m_BNodeIDs[uri];
        }


    }
}
