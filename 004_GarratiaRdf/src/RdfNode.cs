/*
 * Represents an RDF subject as a URI value tied to a data source and a graph, reading and changing
 * its statements through that source. Reads ask the source for statements with this node as
 * subject in the node's graph, wrapping URI objects as further nodes on the same source. Writes
 * add or remove statements in the same graph. The Set methods wrap their removal and addition in
 * an update batch on the source.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Wintellect.PowerCollections;
using System.Data.Common;

using Garratia.Rdf;

namespace Garratia.Rdf
{
    [Serializable]
    public class RdfNode : RdfUri, IXmlSerializable, ISerializable
    {
        private DataSource m_ds;
        /// <summary>
        /// The graph used for every read and write of this node; it starts at a fixed default graph
        /// URI.
        /// </summary>
        private RdfUri _context = "http://www.garratia.com/rdfserver#null";
        

        /// <summary>
        /// The subject's string value becomes the URI of this node.
        /// </summary>
        public RdfNode(DataSource datasource, RdfUri subject) : base((string)(RdfValue)subject)
        {
            m_ds = datasource;
        }

        public RdfNode() : base() // required by IXmlSerializable
        {
        }

        // required for ISerializable
        public RdfNode(SerializationInfo info, StreamingContext context) : base("")
        {
            // Only the URI string is restored; the node has no data source after this constructor.
            m_strValue = (string)info.GetValue("value", typeof(string));
        }

        #region IXmlSerializable Members

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Stores the URI string under the same key the deserializing constructor reads.
            info.AddValue("value", Value);
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Reading is allowed only while the value is still null; otherwise it throws
            // InvalidOperationException.
            if (m_strValue != null)
                throw new InvalidOperationException();

            m_strValue = reader.ReadInnerXml();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteString(m_strValue);
        }
        #endregion

        public DataSource DataSource
        {
            get { return m_ds; }
        }

        public RdfUri Context
        {
            get { return _context; }
            set { _context = value; }
        }

        public RdfValueSet this[RdfUri predicate]
        {
            get
            {
                return Get(predicate);
            }
        }

        /// <summary>
        /// The first value of the predicate (a node for a URI), or null; this is what a value set
        /// of nodes reads for each member when it is indexed by a predicate.
        /// </summary>
        public override RdfValue this[string predicate]
        {
            get
            {
                return Get(predicate);
            }
        }


        public RdfValueSet Get(RdfUri predicate)
        {
            RdfValueSet valueSet = new RdfValueSet(this, predicate);
            IEnumerable<Statement> result = m_ds.GetStatements(_context, this, predicate, null);
            // URI objects are wrapped as nodes on the same source so the result can be navigated
            // further; other objects are added unchanged.
            foreach (Statement st in result)
            {
                // is the result an uri
                if (st.Object is RdfUri)
                    valueSet._Add(new RdfNode(m_ds, (RdfUri)st.Object));
                else
                    valueSet._Add(st.Object);
            }
            return valueSet;
        }

        public IEnumerable<RdfUri> GetPredicates()
        {
            // A set, so each predicate is listed once however many values it has.
            Set<RdfUri> result = new Set<RdfUri>();

            foreach (Statement s in m_ds.GetStatements(_context, this, null, null))
            {
                result.Add(s.Predicate);
            }
            return result;
        }

        public void Add(RdfUri predicate, RdfValue obj)
        {
 
            m_ds.Add(_context, this, predicate, obj);
        }

        public void RemoveAll()
        {
            // GetPredicates returns a finished set, so statements can be removed while iterating
            // over it.
            foreach (RdfUri predicate in GetPredicates())
                Remove(predicate);
        }

        public void Remove(RdfUri predicate)
        {
            IEnumerable<Statement> result = m_ds.GetStatements(_context, this, predicate, null);
            
            // The matching statements are copied into a list first, so the source is not changed
            // while its result is being enumerated.
            foreach (Statement st in new List<Statement>(result))
                m_ds.Remove(st);
        }

        public void Remove(RdfUri predicate, RdfValue obj)
        {
 
            m_ds.Remove(_context, this, predicate, obj);
        }

        /// <summary>
        /// Replaces all values of the predicate with newValue; removal and addition run between
        /// BeginUpdateBatch and EndUpdateBatch on the source.
        /// </summary>
        public void Set(RdfUri predicate, RdfValue newValue)
        {
            // remove all
            m_ds.BeginUpdateBatch();
            Remove(predicate);
            Add(predicate, newValue);
            m_ds.EndUpdateBatch();
        }

        /// <summary>
        /// Replaces only currentValue and leaves the predicate's other values in place.
        /// </summary>
        public void Set(RdfUri predicate, RdfValue newValue, RdfValue currentValue)
        {
            // remove specific value
            m_ds.BeginUpdateBatch();
            Remove(predicate, currentValue);
            Add(predicate, newValue);
            m_ds.EndUpdateBatch();
        }
    }
}
