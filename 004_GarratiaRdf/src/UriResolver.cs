/*
 * Keeps a two-way map between prefixes and namespace URIs, used to expand prefixed names into full
 * URIs and to shorten full URIs back, inventing ns{n} prefixes when needed. AddNamespace,
 * RemoveNamespace and ClearNamespaces update both maps and drop the cached PREFIX block, which
 * GetSparqlPrefix rebuilds on demand.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Garratia.Rdf
{
    public class UriResolver
    {
        #region Variab
        protected Dictionary<string, string> m_prefix2namespace;
        protected Dictionary<string, string> m_namespace2prefix;
        protected string m_sparqlPrefix;

        /// <summary>
        /// When false, Expand throws on a well-formed prefixed name with an unknown prefix instead
        /// of returning it unchanged.
        /// </summary>
        public bool AllowUnknownPrefix = true;
        #endregion

        #region Construct
        public UriResolver()
        {
            m_prefix2namespace = new Dictionary<string, string>();
            m_namespace2prefix = new Dictionary<string, string>();
        }
        /// <summary>
        /// The given dictionary itself becomes the prefix map. If two prefixes share a namespace,
        /// the one enumerated last is used for shortening.
        /// </summary>
        public UriResolver(Dictionary<string, string> namespaces)
        {
            m_prefix2namespace = namespaces;
            m_namespace2prefix = new Dictionary<string, string>();
            foreach (string prefix in namespaces.Keys)
            {
                m_namespace2prefix[namespaces[prefix]] = prefix;
            }
        }
        #endregion

        #region Operators
        /// <summary>
        /// Null gives null; otherwise Expand's string result is converted to RdfUri.
        /// </summary>
        public RdfUri this[string uri]
        {
            get
            {
                if (uri == null)
                    return null;
                return (RdfUri)Expand(uri);
            }
        }
        public RdfUri this[RdfUri uri]
        {
            get
            {
                if (uri == null)
                    return null;
                return (RdfUri)Expand(uri.Value);
            }
        }
        #endregion

        #region Virtual Methods
        virtual public string Expand(string uri)
        {
            if (uri == null)
                return null;
            int i = uri.IndexOf(':');
            if (i == -1)
                return uri;

            Match m = Regex.Match(uri, @"^(([A-Za-z][A-Za-z0-9\._\-]*)?:([A-Za-z_0-9]([A-Za-z0-9\._\-]*[A-Za-z0-9_\-])?)?)$");
            if (!m.Success)
                return uri;

            string prefix = uri.Substring(0, i);
            if (m_prefix2namespace.ContainsKey(prefix))
                return m_prefix2namespace[prefix] + uri.Substring(i + 1);

            if (!AllowUnknownPrefix)
                throw new ArgumentException(String.Format("Unknown prefix: {0}", prefix));

            return uri;
        }
        virtual public string GetShortName(string uri)
        {
            return GetShortName(uri, true);
        }
        /// <summary>
        /// Splits at the last '/', '\' or '#', keeping the separator in the namespace. Returns uri
        /// unchanged when there is no separator, when the name is not an XML name, or when the
        /// namespace is unknown and either generation is off or the name is empty. New prefixes
        /// start at ns{count} and count up to the first unused one; with two namespaces and ns2
        /// free, the result is ns2:name.
        /// </summary>
        virtual public string GetShortName(string uri, bool generateNamespace)
        {
            string ns, name;
            if (!BreakUri(uri, out ns, out name))
                return uri;

            if (!m_namespace2prefix.ContainsKey(ns))
            {
                if (!generateNamespace || name=="")
                    return uri;

                int n = m_namespace2prefix.Count;
                while (m_prefix2namespace.ContainsKey("ns" + n))
                    n++;
                AddNamespace("ns" + n, ns);
            }

            return m_namespace2prefix[ns] + ":" + name;
        }
        private bool BreakUri(string uri, out string ns, out string name)
        {
            ns = "";
            name = "";
            int i = uri.LastIndexOfAny(@"\/#".ToCharArray());
            if (i == -1)
                return false;
            ns = uri.Substring(0, i + 1);
            name = uri.Substring(i + 1);

            // check name for XML compliance
            if (name != "" && !Regex.Match(name,
                @"^([A-Z]|_|[a-z]|[\u00C0-\u00D6]|[\u00D8-\u00F6]|[\u00F8-\u02FF]|[\u0370-\u037D]|[\u037F-\u1FFF]|[\u200C-\u200D]|[\u2070-\u218F]|[\u2C00-\u2FEF]|[\u3001-\uD7FF]|[\uF900-\uFDCF]|[\uFDF0-\uFFFD])([A-Z]|_|[a-z]|[\u00C0-\u00D6]|[\u00D8-\u00F6]|[\u00F8-\u02FF]|[\u0370-\u037D]|[\u037F-\u1FFF]|[\u200C-\u200D]|[\u2070-\u218F]|[\u2C00-\u2FEF]|[\u3001-\uD7FF]|[\uF900-\uFDCF]|[\uFDF0-\uFFFD]|-|[0-9]|\u00B7|[\u0300-\u036F]|[\u203F-\u2040])*$").Success)
                return false;
            return true;
        }
        virtual public string GetNamespaceUri(string prefix)
        {
            if (!m_prefix2namespace.ContainsKey(prefix))
                return null;
            return m_prefix2namespace[prefix];
        }
        virtual public IEnumerable<string> GetNamespaces()
        {
            return m_prefix2namespace.Keys;
        }
        /// <summary>
        /// Overwrites both directions and invalidates the cached PREFIX block.
        /// </summary>
        virtual public void AddNamespace(string prefix, string uri)
        {
            m_prefix2namespace[prefix] = uri;
            m_namespace2prefix[uri] = prefix;
            m_sparqlPrefix = null;
        }
        virtual public void RemoveNamespace(string prefix)
        {
            if (m_prefix2namespace.ContainsKey(prefix))
                m_namespace2prefix.Remove(m_prefix2namespace[prefix]);
            m_prefix2namespace.Remove(prefix);
            m_sparqlPrefix = null;
        }
        virtual public void ClearNamespaces()
        {
            m_prefix2namespace.Clear();
            m_namespace2prefix.Clear();
            m_sparqlPrefix = null;
        }
        /// <summary>
        /// Produces one PREFIX p:&lt;uri&gt; line per prefix, kept until a namespace changes.
        /// </summary>
        virtual public string GetSparqlPrefix()
        {
            if (m_sparqlPrefix == null)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string prefix in m_prefix2namespace.Keys)
                {
                    string uri = m_prefix2namespace[prefix];
                    sb.AppendLine(String.Format(@"PREFIX {0}:<{1}>", prefix, uri));
                }
                m_sparqlPrefix = sb.ToString();
            }
            return m_sparqlPrefix;
        }
        #endregion
    }
}
