/*
 * Parses an XHTML document through an XPath navigator and walks its elements depth first, turning
 * RDFa attributes into statements added to the reader's data source. Parse picks the base address,
 * builds the root evaluation context and calls processNode. processNode then recurses, passing
 * each child a new context that carries the base, the parent subject and object, and any
 * statements still waiting for an object. The helpers all share one navigator: each may step onto
 * an attribute, but must step back to the owning element before returning. Every statement goes
 * through emitTriple, which adds it to the store and counts it; Parse returns the count.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Xml;
using System.IO;

namespace Garratia.Rdf
{
    /// <summary>
    /// RDFa reader; the statement count is the only state kept between the recursive calls of one
    /// parse.
    /// </summary>
    public class RdfaReader : RdfReader
    {
        /// <summary>
        /// Incremented only by emitTriple and returned by Parse.
        /// </summary>
        private int _StatementCount;

        public RdfaReader(DataSource ds) : base(ds) { }
        public RdfaReader(DataSource ds, RdfReaderOptions options) : base(ds, options) { }

        public override int Parse(TextReader textReader)
        {
            _StatementCount = 0;
            // The whole input is loaded into a read-only XPath document before any statement is
            // produced.
            XPathDocument xpDoc = new XPathDocument(textReader);
            XPathNavigator xpNav = xpDoc.CreateNavigator();
            // Positions on the root html element in no namespace, so the first processNode call
            // starts there.
            xpNav.MoveToChild("html", string.Empty);
            // The path is absolute, so it finds the head's base element wherever the navigator is;
            // without one, the configured base address is used.
            XPathNavigator baseHref = xpNav.SelectSingleNode("/html/head/base/@href");
            RdfUri uri;
            if (baseHref != null)
                uri = new RdfUri(baseHref.Value);
            else
                uri = m_options.BaseUri;

            // The root context takes the base address as its parent subject, so top-level
            // statements with no subject of their own are about the document itself.
            EvaluationContext context = new EvaluationContext
            {
                Base = uri,
                ParentSubject = new RdfUri(uri),
            };
            processNode(xpNav, context);
            
            return _StatementCount;
        }

        /// <summary>
        /// Handles one element in the RDFa processing order: subject, types, rel/rev, property,
        /// completing the parent's pending statements, then children. The navigator must be on the
        /// element on entry and on exit.
        /// </summary>
        private void processNode(XPathNavigator xpNav, EvaluationContext context)
        {
            bool recurse = true;
            bool skipElement = false;
            RdfUri currentObjectResource = null;
            List<IncompleteStatement> newIncompleteTriples = null;
            string currentLanguage = null;

            // Prefix mappings are read once here, while still on the element, and reused for every
            // CURIE expansion below.
            IDictionary<string, string> namespaces = xpNav.GetNamespacesInScope(XmlNamespaceScope.All);

            if (!string.IsNullOrEmpty(xpNav.XmlLang))
                currentLanguage = xpNav.XmlLang;

            RdfUri newSubject;
            // If rel is found, the second test is skipped; either way the navigator sits on an
            // attribute and must return to the element.
            if (xpNav.MoveToAttribute("rel", string.Empty) || xpNav.MoveToAttribute("rev", string.Empty))
            {
                xpNav.MoveToParent();
                // With rel or rev, resource or href supplies the object rather than the subject.
                newSubject = getNewSubjectWithRelOrRev(xpNav, namespaces, context, out currentObjectResource);
            }
            else
            {
                newSubject = getNewSubjectWithoutRelOrRev(xpNav, namespaces, context, ref skipElement);
            }

            // Types are only emitted when a subject exists; an element with typeof but no subject
            // gets no rdf:type statement.
            if (newSubject != null && xpNav.MoveToAttribute("typeof", string.Empty))
            {
                 RdfUriExtension.ExpandRDFaCuries(context.Base,
                                                 namespaces,
                                                 xpNav.Value,
                                                 true)
                                            .ForEach(delegate(RdfUri inst)
                                            {
                                                emitTriple(newSubject, new RdfUri("http://www.w3.org/1999/02/22-rdf-syntax-ns#type", false), inst);
                                            });
                xpNav.MoveToParent();
            }

            // If resource or href gave an object, rel/rev statements are emitted now. Otherwise a
            // fresh blank node becomes the object for the children, and the predicates are kept as
            // pending statements for the children to finish.
            if (currentObjectResource != null)
            {
                emitCurrentObjectResourceTriples(xpNav, namespaces, context, newSubject, currentObjectResource);
            }
            else if (xpNav.MoveToAttribute("rel", string.Empty) || xpNav.MoveToAttribute("rev", string.Empty))
            {
                xpNav.MoveToParent();
                currentObjectResource = RdfUri.NewBlankNode();
                newIncompleteTriples = getIncompleteTriples(xpNav, namespaces, context);
            }

            if (xpNav.MoveToAttribute("property", string.Empty))
            {
                // Returns false when the element's content was taken as an XML literal, which
                // stops recursion into its children.
                recurse = emitLiteralTriplesAndGetRecurse(xpNav, namespaces, context, newSubject, currentLanguage);
            }

            // Finishes the parent's pending rel/rev statements with this element's subject. A
            // forward entry gives parent subject, predicate, new subject; a reverse entry swaps
            // the two ends.
            if (!skipElement && newSubject != null)
            {
                context.IncompleteTriples.ForEach(delegate(IncompleteStatement inst)
                                                {
                                                    switch (inst.Direction)
                                                    {
                                                        case IncompleteStatementDirection.Forward:
                                                            emitTriple(context.ParentSubject, inst.Predicate, newSubject);
                                                            break;
                                                        case IncompleteStatementDirection.Reverse:
                                                            emitTriple(newSubject, inst.Predicate, context.ParentSubject);
                                                            break;
                                                    }
                                                });                
            }

            // recurse children
            foreach (XPathNavigator node in xpNav.SelectChildren(XPathNodeType.Element))
            {
                EvaluationContext newContext;

                // A skipped element adds nothing, so its children inherit the parent's subject,
                // object and pending statements unchanged. Only base and language are refreshed.
                if (skipElement)
                {
                    newContext = new EvaluationContext
                    {
                        Base = getBaseUri(context.Base, node),
                        ParentSubject = context.ParentSubject,
                        ParentObject = context.ParentObject,
                        IncompleteTriples = context.IncompleteTriples,
                        Language = currentLanguage,
                    };
                }
                else
                {
                    // Fallbacks for the object: with a new subject and no object resource,
                    // children see the new subject as their parent object. With neither, they keep
                    // the parent subject. Pending statements are this element's own, or an empty
                    // list.
                    newContext = new EvaluationContext
                    {
                        Base = getBaseUri(context.Base, node),
                        ParentSubject = newSubject ?? context.ParentSubject,
                        ParentObject = currentObjectResource ?? newSubject ?? context.ParentSubject,
                        IncompleteTriples = newIncompleteTriples ?? new List<IncompleteStatement>(),
                        Language = currentLanguage,
                    };
                }

                // When recurse is false, no child is visited at all.
                if (recurse)
                    processNode(node, newContext);
            }
        }

        /// <summary>
        /// Called with the navigator on the property attribute. It emits one literal per expanded
        /// property for the new subject, or else the parent subject, and tells the caller whether
        /// to descend.
        /// </summary>
        private bool emitLiteralTriplesAndGetRecurse(XPathNavigator xpNav, IDictionary<string, string> namespaces, 
            EvaluationContext context, RdfUri newSubject, string currentLanguage)
        {
            string content;
            List<RdfUri> predicates = RdfUriExtension.ExpandRDFaCuries(context.Base, namespaces, xpNav.Value, true);
            // Back on the element so datatype and content can be read.
            xpNav.MoveToParent();

            string datatype = null;
            bool recurse = true;
            if (xpNav.MoveToAttribute("datatype", string.Empty))
            {
                if (string.IsNullOrEmpty(xpNav.Value))
                    datatype = xpNav.Value;
                else
                    datatype = (string)RdfUriExtension.ExpandRDFaUri(context.Base, namespaces, xpNav.Value, RDFaUriMode.Curie);
                xpNav.MoveToParent();
            }

            // A content attribute overrides the element text. Otherwise, with no datatype or an
            // explicit XMLLiteral datatype, element children make the value markup. For example,
            // <span property="dc:title">Hi <b>you</b></span> gives the XMLLiteral "Hi <b>you</b>".
            if (xpNav.MoveToAttribute("content", string.Empty))
            {
                content = xpNav.Value;
                xpNav.MoveToParent();
            }
            else if ((datatype == null || datatype == "http://www.w3.org/1999/02/22-rdf-syntax-ns#XMLLiteral")
                     && xpNav.SelectChildren(XPathNodeType.Element).Count > 0)
            {
                datatype = "http://www.w3.org/1999/02/22-rdf-syntax-ns#XMLLiteral";
                content = xpNav.InnerXml.Trim();
                recurse = false;
            }
            else
            {
                // Value is the concatenated text of all descendants, trimmed.
                content = xpNav.Value.Trim();
            }

            predicates.ForEach(delegate(RdfUri inst)
                     {
                         emitTriple(
                             newSubject ?? context.ParentSubject,
                             inst,
                             new RdfLiteral(content, datatype, currentLanguage));
                     });

            return recurse;
        }

        /// <summary>
        /// Builds the pending statements for an element with rel or rev but no resource or href.
        /// Both attributes may contribute: rel entries are forward and rev entries are reverse. The
        /// navigator is left on the element.
        /// </summary>
        private static List<IncompleteStatement> getIncompleteTriples(XPathNavigator xpNav, IDictionary<string, string> namespaces, EvaluationContext context)
        {
            List<IncompleteStatement> incompleteTriples = new List<IncompleteStatement>();
            if (xpNav.MoveToAttribute("rel", string.Empty))
            {
                RdfUriExtension.ExpandRDFaCuries(context.Base, namespaces, xpNav.Value, false)
                                                .ForEach(delegate(RdfUri inst)
                                                {
                                                    incompleteTriples.Add(new IncompleteStatement
                                                    {
                                                        Predicate = inst,
                                                        Direction = IncompleteStatementDirection.Forward
                                                    });
                                                });
                xpNav.MoveToParent();
            }

            if (xpNav.MoveToAttribute("rev", string.Empty))
            {
                RdfUriExtension.ExpandRDFaCuries(context.Base, namespaces, xpNav.Value, false)
                                                .ForEach(delegate(RdfUri inst)
                                                {
                                                    incompleteTriples.Add(new IncompleteStatement
                                                    {
                                                        Predicate = inst,
                                                        Direction = IncompleteStatementDirection.Reverse
                                                    });
                                                });
                xpNav.MoveToParent();
            }
            return incompleteTriples;
        }

        /// <summary>
        /// Emits rel statements as subject, predicate, object and rev statements as object,
        /// predicate, subject. The subject falls back to the parent subject when this element has
        /// none.
        /// </summary>
        private void emitCurrentObjectResourceTriples(XPathNavigator xpNav, IDictionary<string, string> namespaces, EvaluationContext context, RdfUri newSubject, RdfUri currentObjectResource)
        {
            if (xpNav.MoveToAttribute("rel", string.Empty))
            {
                RdfUriExtension.ExpandRDFaCuries(context.Base, namespaces, xpNav.Value, false)
                                                .ForEach(delegate(RdfUri inst)
                                                {
                                                    emitTriple(
                                                        newSubject ?? context.ParentSubject,
                                                        inst,
                                                        currentObjectResource);
                                                });
                xpNav.MoveToParent();
            }
            if (xpNav.MoveToAttribute("rev", string.Empty))
            {
                RdfUriExtension.ExpandRDFaCuries(context.Base, namespaces, xpNav.Value, false)
                                                .ForEach(delegate(RdfUri inst)
                                                {
                                                    emitTriple(
                                                        currentObjectResource,
                                                        inst,
                                                        newSubject ?? context.ParentSubject);
                                                });
                xpNav.MoveToParent();
            }
        }

        /// <summary>
        /// Subject order is about, src, resource, then href. A typeof outside head and body gives a
        /// blank node. Otherwise the parent object is inherited, and without a property attribute
        /// the element is marked skipped.
        /// </summary>
        private static RdfUri getNewSubjectWithoutRelOrRev(XPathNavigator xpNav, IDictionary<string, string> namespaces, EvaluationContext context, ref bool skipElement)
        {
            RdfUri newSubject = getRdfUriFromAboutOrSrc(xpNav, namespaces, context.Base)
                                ?? getRdfUriFromResourceOrHref(xpNav, namespaces, context.Base);
            if (newSubject == null)
            {
                string nodeName = xpNav.LocalName.ToUpperInvariant();

                if (nodeName != "HEAD" && nodeName != "BODY" && xpNav.MoveToAttribute("typeof", string.Empty))
                {
                    newSubject = RdfUri.NewBlankNode();
                    xpNav.MoveToParent();
                }
                else if (context.ParentObject != null)
                {
                    newSubject = context.ParentObject;
                    // GetAttribute reads without moving the navigator.
                    if (string.IsNullOrEmpty(xpNav.GetAttribute("property", string.Empty)))
                    {
                        skipElement = true;
                    }
                }
            }
            return newSubject;
        }

        /// <summary>
        /// Only about or src can name the subject here. Head and body fall back to the base
        /// address, typeof gives a blank node, and otherwise the parent object is used. The result
        /// may be null when there is no parent object.
        /// </summary>
        private static RdfUri getNewSubjectWithRelOrRev(XPathNavigator xpNav, IDictionary<string, string> namespaces, EvaluationContext context, out RdfUri currentObjectResource)
        {
            // look for about or src
            RdfUri newSubject = getRdfUriFromAboutOrSrc(xpNav, namespaces, context.Base);
            if (newSubject == null)
            {
                string nodeName = xpNav.LocalName.ToUpperInvariant();

                if (nodeName == "HEAD" || nodeName == "BODY")
                {
                    newSubject = new RdfUri(context.Base);
                }
                else if (xpNav.MoveToAttribute("typeof", string.Empty))
                {
                    newSubject = RdfUri.NewBlankNode();
                    xpNav.MoveToParent();
                }
                else if (context.ParentObject != null)
                {
                    newSubject = context.ParentObject;
                }
            }

            // look for resource or href
            currentObjectResource = getRdfUriFromResourceOrHref(xpNav, namespaces, context.Base);
            return newSubject;
        }

        /// <summary>
        /// resource wins over href. resource may be a safe CURIE, while href is read only as an
        /// address. Returns null if neither attribute is present.
        /// </summary>
        private static RdfUri getRdfUriFromResourceOrHref(XPathNavigator xpNav, IDictionary<string, string> namespaces, RdfUri baseUri)
        {
            RdfUri rdfUri = null;
            if (xpNav.MoveToAttribute("resource", string.Empty))
            {
                rdfUri = RdfUriExtension.ExpandRDFaUri(baseUri, namespaces, xpNav.Value, RDFaUriMode.UriOrSafeCurie);
                xpNav.MoveToParent();
            }
            else if (xpNav.MoveToAttribute("href", string.Empty))
            {
                rdfUri = RdfUriExtension.ExpandRDFaUri(baseUri, namespaces, xpNav.Value, RDFaUriMode.Uri);
                xpNav.MoveToParent();
            }
            return rdfUri;
        }

        /// <summary>
        /// about wins over src, expanded the same way resource and href are. Returns null when
        /// neither is present.
        /// </summary>
        private static RdfUri getRdfUriFromAboutOrSrc(XPathNavigator xpNav, IDictionary<string, string> namespaces, RdfUri baseUri)
        {
            RdfUri rdfUri = null;
            if (xpNav.MoveToAttribute("about", string.Empty))
            {
                rdfUri = RdfUriExtension.ExpandRDFaUri(baseUri, namespaces, xpNav.Value, RDFaUriMode.UriOrSafeCurie);
                xpNav.MoveToParent();
            }
            else if (xpNav.MoveToAttribute("src", string.Empty))
            {
                rdfUri = RdfUriExtension.ExpandRDFaUri(baseUri, namespaces, xpNav.Value, RDFaUriMode.Uri);
                xpNav.MoveToParent();
            }
            return rdfUri;
        }


        /// <summary>
        /// Reads xml:base on the child element and leaves the navigator on that element. Without
        /// xml:base the parent's base carries through unchanged.
        /// </summary>
        private static RdfUri getBaseUri(RdfUri baseUri, XPathNavigator nav)
        {
            RdfUri currentBase = baseUri;
            if (nav.MoveToAttribute("base", "http://www.w3.org/XML/1998/namespace"))
            {
                currentBase = new RdfUri(nav.Value);
                nav.MoveToParent();
            }

            return currentBase;
        }

        private void emitTriple(RdfUri subj, RdfUri pred, RdfValue obj)
        {

            // A literal with a null or empty value is dropped and not counted, so empty elements
            // with a property attribute produce nothing.
            if (obj is RdfLiteral && string.IsNullOrEmpty(obj.Value)) return;

            // Every statement goes into the same store context, the one taken from the reader
            // options.
            m_ds.Add(m_options.Context, subj, pred, obj);
            _StatementCount++;
        }
    }
}
