/*
 * Abstract base for readers whose Parse consumes a TextReader; every constructor stores the
 * DataSource, and subclasses share the options and NamespacePrefixes.
 */
using System.Collections.Generic;
using System.IO;

namespace Garratia.Rdf
{
public abstract class RdfReader
{
	protected DataSource m_ds;
	protected RdfReaderOptions m_options = new RdfReaderOptions();
    public Dictionary<string, string> NamespacePrefixes = new Dictionary<string, string>();

    public RdfReader(DataSource datasource)
    {
        m_ds = datasource;
        m_options = new RdfReaderOptions();
    }

    public RdfReader(DataSource datasource, RdfUri baseUri)
	{
		m_ds = datasource;
        // Sets BaseUri on the default options made by the field initializer.
        m_options.BaseUri = baseUri;
	}

    public RdfReader(DataSource datasource, RdfReaderOptions options)
	{
		m_ds = datasource;
        // A null argument keeps that default instance.
        if (options != null)
            m_options = options;
	}

    public abstract int Parse(TextReader textReader);
}
}
