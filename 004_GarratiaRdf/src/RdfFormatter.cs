/*
 * Defines the options shared by RDF writers and an abstract writer base that holds a data source
 * and those options. Subclasses implement Write(TextWriter), and the parameterless Write collects
 * that output into a string.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Garratia.Rdf
{
    public class RdfFormatterOptions
    {
        /// <summary>
        /// Namespace map handed on to writers; the setter replaces the whole dictionary rather than
        /// merging into it.
        /// </summary>
        protected Dictionary<string, string> m_Namespaces = new Dictionary<string, string>();
        protected string m_BaseUri = null;
        protected bool m_PreserveBNodeIdentity = false;
        /// <summary>
        /// The graph to write; it starts at a fixed default graph URI rather than null.
        /// </summary>
        protected RdfUri m_context = "http://www.garratia.com/rdfserver#null";
   

        public Dictionary<string, string> Namespaces
        {
            get { return m_Namespaces; }
            set { m_Namespaces = value; }
        }

        public string BaseUri
        {
            get { return m_BaseUri; }
            set { m_BaseUri = value; }
        }

        public bool PreserveBNodeIdentity
        {
            get { return m_PreserveBNodeIdentity; }
            set { m_PreserveBNodeIdentity = value; }
        }

        public RdfUri Context
        {
            get { return m_context; }
            set { m_context = value; }
        }


    }

    /// <summary>
    /// The base of the writers: holds the data source and the options, and writes either to a
    /// TextWriter or, through Write(), to a string.
    /// </summary>
    public abstract class RdfFormatter
    {
        protected DataSource m_DataSource;
        protected RdfFormatterOptions m_Options = new RdfFormatterOptions();

        public RdfFormatter()
        {
        }

        public RdfFormatter(DataSource datasource, RdfFormatterOptions options)
        {
            m_DataSource = datasource;
            // A null options argument keeps the default instance created by the field initializer.
            if (options != null)
                m_Options = options;
        }

        public DataSource DataSource
        {
            get { return m_DataSource; }
            set { m_DataSource = value; }
        }

        public RdfFormatterOptions Options
        {
            get { return m_Options; }
            set { m_Options = value; }
        }

        /// <summary>
        /// The graph whose statements are written; null (every graph) when no options are set.
        /// </summary>
        protected RdfUri GetContext()
        {
            return m_Options != null ? m_Options.Context : null;
        }

        /// <summary>
        /// Runs the subclass's Write against an in-memory StringWriter and returns everything
        /// written.
        /// </summary>
        public string Write()
        {
            StringWriter sw = new StringWriter();
            Write(sw);
            return sw.ToString();
        }

        public abstract void Write(TextWriter textWriter);
    }

    /// <summary>
    /// Error type for writers to throw; it carries only a message.
    /// </summary>
    public class RdfFormatterException : Exception
    {
        public RdfFormatterException(string message) : base(message) { }
    }
}
