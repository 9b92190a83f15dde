/*
 * Parses a SPARQL XML results document from an XmlReader into a Table in one forward pass. Each
 * static Parse or TryParse overload makes a fresh instance and calls Read. Read collects variable
 * names, builds the table when it reaches the first result, and hands each result element to
 * ReadResult, which reads its bindings through ReadBinding and GetBNode. A boolean element gives a
 * one-column table instead. If an error list was requested, a failing row is recorded with its
 * position and skipped; otherwise the exception propagates, and TryParse turns it into false with
 * a null table.
 */
namespace Garratia.Sparql
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Garratia.Rdf;
    using System.Xml.XPath;
    using System.Xml;


    public class SparqlXmlReader
    {
        /// <summary>
        /// Shared by Read and ReadResult, and reset at the start of each Read.
        /// </summary>
        private XmlReader m_xtr;
        /// <summary>
        /// Blank node labels seen in the current document; Read resets it, so a label maps to one
        /// blank node within a single document only.
        /// </summary>
        private Dictionary<string, RdfUri> m_BNodes;
        /// <summary>
        /// Null unless an overload with an out error list was used; when it is set, a failing row
        /// is collected instead of thrown.
        /// </summary>
        private List<SparqlXmlError> _errors;
        /// <summary>
        /// Index of the current result element in the document, counted even for rows that fail and
        /// are dropped.
        /// </summary>
        private int _row = 0;
        /// <summary>
        /// Number of binding elements read so far in the current result, reported as the error
        /// column.
        /// </summary>
        private int _col = 0;

        public SparqlXmlReader()
        {
        }

        /// <summary>
        /// Any exception, including malformed XML, gives false and a null table.
        /// </summary>
        public static bool TryParse(XmlReader xmlReader, out Garratia.Rdf.Table table)
        {
            try
            {
                table = Parse(xmlReader);
                return true;
            }
            catch (Exception)
            {
                table = null;
                return false;
            }
        }

        public static Table Parse(XmlReader xmlReader)
        {
            return new SparqlXmlReader().Read(xmlReader);
        }

        public static Table Parse(XmlReader xmlReader, out List<SparqlXmlError> errors)
        {
            return new SparqlXmlReader().Read(xmlReader, out errors);
        }

        public static Table Parse(TextReader textReader)
        {
            return new SparqlXmlReader().Read(XmlReader.Create(textReader));
        }

        public static Table Parse(TextReader textReader, out List<SparqlXmlError> errors)
        {
            return new SparqlXmlReader().Read(XmlReader.Create(textReader), out errors);
        }

        public static Table Parse(string input)
        {
            return Parse(new StringReader(input));
        }

        private Table Read(XmlReader xr, out List<SparqlXmlError> errors)
        {
            // Setting the field before Read is what makes Read collect row errors rather than
            // throw them.
            errors = _errors = new List<SparqlXmlError>();
            return Read(xr);
        }

        private Table Read(XmlReader xr)
        {
            m_BNodes = new Dictionary<string, RdfUri>();
            m_xtr = xr;
            List<string> cols = new List<string>();
            Table table = null;
            Dictionary<string, int> ColIndex = new Dictionary<string, int>();
            _row = 0;

            while (m_xtr.Read())
            {
                if (m_xtr.NodeType == XmlNodeType.Element)
                {
                    if (m_xtr.Name == "variable")
                    {
                        cols.Add(m_xtr.GetAttribute("name"));
                        // If a variable name appears twice, both copies stay in cols and so in the
                        // table width, but ColIndex keeps only the later position, so only that
                        // column receives values.
                        ColIndex[cols[cols.Count - 1]] = cols.Count - 1;
                    }
                    else if (m_xtr.Name == "result")
                    {
                        // The table is created lazily at the first result, and the variables read
                        // by then fix its width.
                        if (table == null)
                        {
                            table = new ResultTable(cols.Count);
                            for (int i = 0; i < cols.Count; i++)
                            {
                                table.SetColumnName(i, cols[i]);
                            }
                        }

                        try
                        {
                            // If ReadResult throws, AddRow is not reached, so the row is left out
                            // of the table.
                            table.AddRow(ReadResult(ColIndex));
                        }
                        catch (Exception ex)
                        {
                            // With no error list, the exception leaves Parse.
                            if (_errors == null)
                                throw ex;
                            else
                            {
                                _errors.Add(new SparqlXmlError 
                                    {
                                        RowIndex = _row,
                                        ColumnIndex = _col,
                                        Exception = new SparqlXmlParseException(ex.Message)
                                    });
                            }
                        }
                        // Incremented for failed rows too, so RowIndex counts result elements in
                        // the document, not rows in the table.
                        _row++;
                    }
                    else if (m_xtr.Name == "boolean")
                    {
                        // A boolean result replaces any table built so far with one column named
                        // "__ask" that holds a single literal.
                        table = new Table(1);
                        table.SetColumnName(0, "__ask");
                        TableRow row = new TableRow(1);
                        row[0] = (RdfLiteral)m_xtr.ReadElementContentAsBoolean();
                        table.AddRow(row);
                    }
                }
            }
            // A document with no result elements still yields a table with the declared columns
            // and zero rows.
            if (table == null)
            {
                // No rows
                table = new Table(cols.Count);

                for (int i = 0; i < cols.Count; i++)
                {
                    table.SetColumnName(i, cols[i]);
                }
            }
            return table;
        }

        private TableRow ReadResult(Dictionary<string, int> ColIndex)
        {
            // The row width is the number of distinct variable names.
            TableRow row = new TableRow(ColIndex.Count);
            // ReadSubtree limits reading to this result element, so the binding loops cannot run
            // on into the next result.
            XmlReader xrr = m_xtr.ReadSubtree();

            _col = 0;
            while (xrr.Read())
            {
                if (xrr.NodeType == XmlNodeType.Element)
                {
                    if (xrr.Name == "binding")
                    {
                        // An empty binding has no value: its cell stays null and becomes RdfNull
                        // below, but it still counts in _col.
                        if (!xrr.IsEmptyElement)
                        {
                            string col = xrr.GetAttribute("name");
                            // A binding name that was not declared as a variable throws
                            // KeyNotFoundException, which Read then records or rethrows.
                            row[ColIndex[col]] = ReadBinding(xrr);
                        }
                        _col++;
                    }
                }
            }
            // Unbound columns become nulls
            for (int i = 0; i < row.Count; i++)
            {
                if (row[i] == null)
                    row[i] = new RdfNull();
            }
            return row;
        }

        /// <summary>
        /// Returns the value of the first literal, uri or bnode child, or null if the binding
        /// element closes first.
        /// </summary>
        private RdfValue ReadBinding(XmlReader xr)
        {
            // Post-condition: the binding element (and thus xr) is closed.

            // Expected Input: element: (uri | bnode | literal)
            while (xr.Read())
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    if (xr.Name == "literal")
                    {
                        // A missing attribute comes back from GetAttribute as null and is passed
                        // on as null.
                        string cLang = xr.GetAttribute("xml:lang");
                        string cType = xr.GetAttribute("datatype");
                        return new RdfLiteral(xr.ReadElementContentAsString(), cType, cLang);
                    }
                    else if (xr.Name == "uri")
                    {
                        string URI = xr.ReadElementContentAsString();
                        // A URI with the "itdh:" prefix becomes an RdfHandle; any other URI
                        // becomes an RdfUri.
                        if (URI.StartsWith("itdh:"))
                        {
                            return new RdfHandle(URI);
                        }
                        else
                        {
                            return new RdfUri(URI);
                        }
                    }
                    else if (xr.Name == "bnode")
                    {
                        // Keep a dictionary of bnode ids to RdfUris
                        return GetBNode(xr.ReadElementContentAsString());
                    }
                }
                else if (xr.NodeType == XmlNodeType.EndElement)
                    break;
            }

            return null;
        }

        /// <summary>
        /// Example: the labels "b0", "b1", "b0" create two blank nodes, and the first and third
        /// bindings share the same one.
        /// </summary>
        private RdfUri GetBNode(string local)
        {
            if (!m_BNodes.ContainsKey(local))
                m_BNodes[local] = RdfUri.NewBlankNode();
            return m_BNodes[local];
        }
    }
}
