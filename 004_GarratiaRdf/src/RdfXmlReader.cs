/*
 * Parses RDF/XML from a text reader into statements added to a data source, returning how many
 * statements were emitted. Parse walks the document element by element. ProcessResourceElement
 * turns a node element into a subject, and ProcessPropertyElement turns each child into one or
 * more triples, recursing back for nested nodes and collections. Both read forward on the shared
 * XmlReader and stop on their own end tag, so each call leaves the reader where its caller expects
 * it. The current base URI is kept in the options, changed by xml:base in GetAttributes and
 * restored by each element handler when it finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
	public class RdfXmlReader : RdfReader {
		// This is a deliberately minimal list
		private const string RDF_RDF="http://www.w3.org/1999/02/22-rdf-syntax-ns#RDF";
		private const string RDF_DESC="http://www.w3.org/1999/02/22-rdf-syntax-ns#Description";
		private const string RDF_DATATYPE="http://www.w3.org/1999/02/22-rdf-syntax-ns#datatype";
		private const string RDF_RESOURCE="http://www.w3.org/1999/02/22-rdf-syntax-ns#resource";
		private const string RDF_PARSETYPE="http://www.w3.org/1999/02/22-rdf-syntax-ns#parseType";
		private const string RDF_LI="http://www.w3.org/1999/02/22-rdf-syntax-ns#li";
		private const string RDF_XMLLIT="http://www.w3.org/1999/02/22-rdf-syntax-ns#XMLLiteral";
 		private const string RDF_ABOUT="http://www.w3.org/1999/02/22-rdf-syntax-ns#about";
        private const string RDF_ID = "http://www.w3.org/1999/02/22-rdf-syntax-ns#ID";
		private const string RDF_NODEID="http://www.w3.org/1999/02/22-rdf-syntax-ns#nodeID";
		private const string RDF_FIRST="http://www.w3.org/1999/02/22-rdf-syntax-ns#first";
		private const string RDF_REST="http://www.w3.org/1999/02/22-rdf-syntax-ns#rest";
		private const string RDF_NIL="http://www.w3.org/1999/02/22-rdf-syntax-ns#nil";
		private const string RDF_PRED="http://www.w3.org/1999/02/22-rdf-syntax-ns#predicate";
		private const string RDF_SUBJ="http://www.w3.org/1999/02/22-rdf-syntax-ns#subject";
		private const string RDF_OBJ="http://www.w3.org/1999/02/22-rdf-syntax-ns#object";
		private const string RDF_STATEMENT="http://www.w3.org/1999/02/22-rdf-syntax-ns#Statement";
		private const string RDFNS="http://www.w3.org/1999/02/22-rdf-syntax-ns#";
		private const string XMLNS="http://www.w3.org/XML/1998/namespace";
		/// <summary>
		/// Attribute names are built as namespace URI plus local name with no separator, so
		/// xml:lang and xml:base are matched by these joined strings.
		/// </summary>
		private const string XML_LANG="http://www.w3.org/XML/1998/namespacelang";
		private const string XML_BASE="http://www.w3.org/XML/1998/namespacebase";

        private XmlReader m_xtr;
		/// <summary>
		/// Incremented once per triple added; reification adds five.
		/// </summary>
		private int m_numStatementsParsed = 0;

		/// <summary>
		/// Names that GetAttributes sorts apart from ordinary property attributes.
		/// </summary>
		private static readonly Set<string> g_ControlAttributes;
		/// <summary>
		/// Maps an rdf:nodeID value to the blank node created for it. It is kept for the reader's
		/// lifetime, not per Parse.
		/// </summary>
		private Dictionary<string,string> m_BNodes=new Dictionary<string, string>();
		static RdfXmlReader() {
			g_ControlAttributes = new Set<string>();
			g_ControlAttributes.Add(RDF_ABOUT);
			g_ControlAttributes.Add(RDF_ID);
			g_ControlAttributes.Add(RDF_RESOURCE);
			g_ControlAttributes.Add(RDF_PARSETYPE);
			g_ControlAttributes.Add(RDF_DATATYPE);
			g_ControlAttributes.Add(RDF_LI);
			g_ControlAttributes.Add(RDF_NODEID);
			g_ControlAttributes.Add(XML_LANG);
			g_ControlAttributes.Add(XML_BASE);
		}

		#region Constructors
		public RdfXmlReader(DataSource datasource, RdfReaderOptions options) : base(datasource, options) {}

		public RdfXmlReader(DataSource datasource) : base(datasource) {}

		#endregion

		#region Public Methods
		public override int Parse(TextReader textReader) {
			XmlReaderSettings settings = new XmlReaderSettings();
			// DTDs are allowed, but with no XmlResolver no external DTD or entity is fetched.
			settings.ProhibitDtd = false;
			settings.XmlResolver = null;

			m_xtr = XmlReader.Create(textReader, settings);
			// an xml:base holds for the element that carries it and what it holds
			RdfUri baseUri = m_options.BaseUri;
			// Top-level elements are handed to ProcessResourceElement. rdf:RDF returns without
			// reading its children, so this loop reaches them next.
			while (m_xtr.Read()) {
				if (m_xtr.NodeType == XmlNodeType.Element) {
					ProcessResourceElement();
				}
			}
			// Restores the base URI, which an xml:base on rdf:RDF may have changed, since
			// ProcessResourceElement returns before its own restore for that element.
			m_options.BaseUri = baseUri;
			return m_numStatementsParsed;
		}

		#endregion

		#region Private Parse Methods
		private string ProcessResourceElement() {
			string el = m_xtr.NamespaceURI + m_xtr.LocalName;
			bool singleton = m_xtr.IsEmptyElement;

			Dictionary<string,string> ControlAttributes = new Dictionary<string, string>();
			Dictionary<string,string> PropertyAttributes = new Dictionary<string, string>();
			RdfUri baseUri = m_options.BaseUri;
			// Arguments are passed crosswise to GetAttributes' parameters, so the local
			// PropertyAttributes receives names in g_ControlAttributes (rdf:about, rdf:ID and so
			// on) and ControlAttributes receives all others.
			GetAttributes(PropertyAttributes, ControlAttributes);

			if (el.CompareTo(RDF_RDF)==0) {
				return null;
			}

			string element;

			// Subject precedence: rdf:about, then rdf:ID, then rdf:nodeID, otherwise a fresh blank
			// node.
			if (PropertyAttributes.ContainsKey(RDF_ABOUT)) {
				element = GetResource(PropertyAttributes[RDF_ABOUT]);
			}
			else if (PropertyAttributes.ContainsKey(RDF_ID)) {
				element = GetID(PropertyAttributes[RDF_ID]);
			}
			else if (PropertyAttributes.ContainsKey(RDF_NODEID)) {
				element = GetBNode(PropertyAttributes[RDF_NODEID]);				
			}
			else {
                element = (string)RdfUri.NewBlankNode();
			}

			// A typed node element such as ex:Person yields an rdf:type triple with the element's
			// full name.
			if (el.CompareTo(RDF_DESC)!=0) {
				EmitTriple(element, (RdfUri)"http://www.w3.org/1999/02/22-rdf-syntax-ns#type", (RdfUri)el);
			}

			// Each ordinary attribute becomes a literal-valued property of the subject.
			foreach (string name in ControlAttributes.Keys) {
				EmitTriple(element, name, (RdfLiteral)ControlAttributes[name]);
			}

			// A new counter per node element, so rdf:li numbering restarts at 1 for each one.
			NodeState ns = new NodeState();
			// An empty element has no children or end tag to read. Each nested property call
			// consumes its own end tag, so the next EndElement seen here is this element's own.
			while (!singleton && m_xtr.Read()) {
				XmlNodeType nt = m_xtr.NodeType;
				if (nt == XmlNodeType.EndElement) break;
				if (nt == XmlNodeType.Element) {
					ProcessPropertyElement(element,ns);
				}
			}
			m_options.BaseUri = baseUri;
			return element;
		}

		/// <summary>
		/// reads a sub element of a resource node - equivalent of rdf:property
		/// </summary>
		/// <param name="subj"></param>
		/// <param name="ns"></param>
		private void ProcessPropertyElement(string subj,NodeState ns) {
			string el = m_xtr.NamespaceURI+m_xtr.LocalName;
			bool singleton = m_xtr.IsEmptyElement;

			if (el.CompareTo(RDF_LI)==0) {
				// The third rdf:li inside one node element becomes rdf:_3.
				el = RDFNS + "_"+(ns.el++);
			}

			Dictionary<string,string> ControlAttributes = new Dictionary<string, string>();
			Dictionary<string,string> PropertyAttributes = new Dictionary<string, string>();
			RdfUri baseUri = m_options.BaseUri;
			GetAttributes(PropertyAttributes, ControlAttributes);

			if (PropertyAttributes.ContainsKey(RDF_RESOURCE)) {
				// emit a triple of type subj el GetResource(PropertyAttributes[RDF_RESOURCE])
				EmitTriple(subj,el,(RdfUri)GetResource(PropertyAttributes[RDF_RESOURCE]));

				// Content is ignored; the reader is advanced to this element's end tag.
				while (!singleton && m_xtr.Read()) {
					XmlNodeType nt=m_xtr.NodeType;
					if (nt==XmlNodeType.EndElement) break;
				}
			}
			else if (PropertyAttributes.ContainsKey(RDF_NODEID)) {
				EmitTriple(subj,el,(RdfUri)GetBNode(PropertyAttributes[RDF_NODEID]));
				while (!singleton && m_xtr.Read()) {
					XmlNodeType nt=m_xtr.NodeType;
					if (nt==XmlNodeType.EndElement) break;
				}
			}
			else if (PropertyAttributes.ContainsKey(RDF_PARSETYPE)) {
				if (PropertyAttributes[RDF_PARSETYPE].CompareTo("Literal")==0) {
					string el2;
					m_xtr.MoveToElement();
					// The inner XML becomes the literal. Disposing the subtree reader leaves the
					// main reader on this element's end tag.
					using (XmlReader sub = m_xtr.ReadSubtree()) {
						sub.Read();
						el2=sub.ReadInnerXml();
					}

					EmitTriple(subj,el,new RdfLiteral(el2,RDF_XMLLIT));
					
				}
				else if (PropertyAttributes[RDF_PARSETYPE].CompareTo("Resource")==0) {
					// parseType Resource: the children become properties of a new blank node,
					// which is the object of this property.
					string element=(string)RdfUri.NewBlankNode();
					EmitTriple(subj,el,(RdfUri)element);
					NodeState mso = new NodeState();
					while (!singleton && m_xtr.Read()) {
						XmlNodeType nt=m_xtr.NodeType;
						if (nt==XmlNodeType.EndElement) break;
						if (nt==XmlNodeType.Element) {
							// A separate counter numbers any rdf:li children of the blank node.
							ProcessPropertyElement(element,mso);
						}
					}
				
				}
				else if (PropertyAttributes[RDF_PARSETYPE].CompareTo("Collection")==0) {
					List<string> items = new List<string>();
					while (!singleton && m_xtr.Read()) {
						XmlNodeType nt=m_xtr.NodeType;
						if (nt==XmlNodeType.EndElement) break;
						if (nt==XmlNodeType.Element) {
							// Each child node element yields one list member, which is its
							// subject.
							items.Add(ProcessResourceElement());
						}
					}
					if (items.Count==0) {
						EmitTriple(subj,el, (RdfUri)RDF_NIL);
					}
					else {
						// The list is built from the end. For [a, b]: node X gets first b, rest
						// nil; node Y gets first a, rest X; the subject links to Y. One unused
						// blank node is created after the last step.
						string last=RDF_NIL;
						string current=(string)RdfUri.NewBlankNode();
						for (int i=items.Count-1;i>=0;i--)
						{
							EmitTriple(current,RDF_FIRST,(RdfUri)items[i]);
							EmitTriple(current,RDF_REST,(RdfUri)last);
							last=current;
							current=(string)RdfUri.NewBlankNode();
						}
						EmitTriple(subj,el,(RdfUri)last);
					}
				}
				else {
					// Only Literal, Resource and Collection are accepted.
					throw new RdfReaderException(string.Format("Unknown rdf:parseType {0}",PropertyAttributes[RDF_PARSETYPE]));
				}
			}
			else {
				// Emit a triple of type subj el th
				string id=null;
				if (PropertyAttributes.ContainsKey(RDF_ID)) {
					// rdf:ID on a property element names a reification of each triple emitted
					// below.
					id=GetID(PropertyAttributes[RDF_ID]);
				}
				bool found = false;
				while (!singleton && m_xtr.Read()) {
					XmlNodeType nt=m_xtr.NodeType;
					if (nt==XmlNodeType.EndElement) break;
					if (nt==XmlNodeType.Element) {
						// Each child node element becomes an object. The loop continues, so
						// several children each add a triple.
						EmitTriple(id, subj,el, (RdfUri)ProcessResourceElement());
						found = true;
						continue;
					}
					else if (nt == XmlNodeType.Text || nt == XmlNodeType.CDATA) {
						// The literal takes rdf:datatype if present and the xml:lang in scope at
						// the text node.
						EmitTriple(id, subj, el, new RdfLiteral(m_xtr.Value, 
							PropertyAttributes.ContainsKey(RDF_DATATYPE) ? PropertyAttributes[RDF_DATATYPE] : null,
							m_xtr.XmlLang));
						found = true;
						continue;
					}
				}

				// An empty literal is emitted when nothing was found, but an empty element only
				// qualifies if it carries no ordinary attributes.
				if (!found && (singleton ? ControlAttributes.Count == 0 : m_xtr.NodeType == XmlNodeType.EndElement)) {
					EmitTriple(id, subj, el, new RdfLiteral("", PropertyAttributes.ContainsKey(RDF_DATATYPE) ? PropertyAttributes[RDF_DATATYPE] : null,
						m_xtr.XmlLang));
				}

				// Ordinary attributes make the object a blank node. Example: <ex:p ex:q="v"/>
				// gives subj ex:p _:b and _:b ex:q "v".
				if (ControlAttributes.Count > 0) {
                    RdfUri node = RdfUri.NewBlankNode();
					EmitTriple(subj, el, node);
					foreach (string name in ControlAttributes.Keys) {
						EmitTriple(node, name, (RdfLiteral)ControlAttributes[name]);
					}
				}
			}
			m_options.BaseUri = baseUri;
		}
		#endregion

		#region Output
		private void EmitTriple(RdfUri subj, RdfUri pred, RdfValue obj) {
			// Every triple goes into the context given in the reader options.
			m_ds.Add(this.m_options.Context, subj, pred, obj);
			m_numStatementsParsed++;

		}

		private void EmitTriple(RdfUri stmt, RdfUri subj, RdfUri pred, RdfValue obj)
		{
			// With a reification id, the plain triple is added and then described by four more:
			// type Statement, predicate, subject and object.
			if (stmt==null) {
				// This is the simple normal case
				EmitTriple(subj,pred,obj);
			}
			else {
				// This is the reified
				EmitTriple(subj,pred,obj);
				EmitTriple(stmt,(RdfUri)"http://www.w3.org/1999/02/22-rdf-syntax-ns#type",(RdfUri)RDF_STATEMENT);
				EmitTriple(stmt,RDF_PRED,pred);
				EmitTriple(stmt,RDF_SUBJ,subj);
				EmitTriple(stmt,RDF_OBJ,obj);
			}
		}
		#endregion

		#region Utility Methods
		/// <summary>
		/// The same nodeID within one reader always maps to the same generated blank node.
		/// </summary>
		private string GetBNode(string nodeid) {
			if (!m_BNodes.ContainsKey(nodeid)) {
                m_BNodes[nodeid] = (string)RdfUri.NewBlankNode();
			}
			return m_BNodes[nodeid];
		}

		private string GetResource(string id) {
			if (m_options.BaseUri == null) return id;
			// Resolves a possibly relative reference against the current base URI.
			return UriUtil.ToAbsolute(m_options.BaseUri, id);
		}

		private string GetID(string id) {
			if (m_options.BaseUri == null) return id;
			return UriUtil.ToAbsolute(m_options.BaseUri, "#" + id);		
		}

		private void GetAttributes(Dictionary<string, string> ControlAttributes,
            Dictionary<string, string> PropertyAttributes) {
			bool ok = m_xtr.MoveToFirstAttribute();
			while (ok) {
				if (m_xtr.NamespaceURI == "http://www.w3.org/2000/xmlns/") {
					// It's a namespace declaration
                    this.NamespacePrefixes[m_xtr.LocalName] = m_xtr.Value;
				}
				else {
					string name = m_xtr.NamespaceURI + m_xtr.LocalName;
                    if (g_ControlAttributes.Contains(name)) {
                        ControlAttributes[name] = m_xtr.Value;
                    } else {
                        PropertyAttributes[name] = m_xtr.Value;
                    }
				}
				ok = m_xtr.MoveToNextAttribute();
			}
			// A nested xml:base resolves against the base already in effect, and callers restore
			// the earlier base when the element ends.
			if (ControlAttributes.ContainsKey(XML_BASE)) {
				m_options.BaseUri = m_options.BaseUri == null ? new RdfUri(ControlAttributes[XML_BASE]) : 
					new RdfUri(UriUtil.ToAbsolute(m_options.BaseUri, (string)ControlAttributes[XML_BASE]));
			}
		}
		#endregion
	}

    /// <summary>
    /// Per-element counter for rdf:li numbering; el is the next member number, starting at 1.
    /// </summary>
    class NodeState
    {
		public int el = 1;
	}

}
