using System;
using System.Collections.Generic;

namespace Garratia.Rdf
{
    /// <summary>
    /// RdfUri extensions.
    /// </summary>
    public static class RdfUriExtension
    {
        public const string DefaultPrefixMapping = "http://www.w3.org/1999/xhtml/vocab#";

        /// <summary>
        /// Expands a RDFa (Uri - well formed or CURIE) into a well formed Uri.
        /// </summary>
        /// <param name="rdfUri"></param>
        /// <param name="baseUri">The context URI.</param>
        /// <param name="namespaces">A prefix to Uri mapping dictionary,
        /// defining the available prefixes and their corresponding URI.
        /// Per RDFa, the dictionary keys are case-sensitive.</param>
        /// <param name="value">The RDFa URI value (Uri - well formed or CURIE).</param>
        /// <param name="mode">The value can be 
        /// 0 - A term, a CURIE, or an absolute or relative URI.
        /// 1 - An absolute or relative URI.
        /// 2 - An XHTML+RDFa 1.0 term or CURIE.
        /// 3 - A CURIE.</param>
        /// <returns></returns>
        public static RdfUri ExpandRDFaUri(
            this RdfUri rdfUri, 
            RdfUri baseUri, 
            IDictionary<string, string> namespaces, 
            string value, 
            RDFaUriMode mode)
        {
            return ExpandRDFaUri(baseUri, namespaces, value, mode);
        }

        /// <summary>
        /// Expands a RDFa (Uri - well formed or CURIE) into a well formed Uri.
        /// </summary>
        /// <param name="baseUri">The context URI.</param>
        /// <param name="namespaces">A prefix to Uri mapping dictionary,
        /// defining the available prefixes and their corresponding URI.
        /// Per RDFa, the dictionary keys are case-sensitive.</param>
        /// <param name="value">The RDFa URI value (Uri - well formed or CURIE).</param>
        /// <param name="mode">The value can be 
        /// 0 - A term, a CURIE, or an absolute or relative URI.
        /// 1 - An absolute or relative URI.
        /// 2 - An XHTML+RDFa 1.0 term or CURIE.
        /// 3 - A CURIE.</param>
        /// <returns></returns>
        public static RdfUri ExpandRDFaUri(
            RdfUri baseUri, 
            IDictionary<string, string> namespaces, 
            string value,
            RDFaUriMode mode)
        {
            // Always evaluate and take action on a well formed URI as highest priority.
            //
            if (mode == RDFaUriMode.Uri)
                return getAbsUriFromString(baseUri, value);
            // RDFa treats all uri values as a CURIE.  This is normal behavior.
            //
            if (mode == RDFaUriMode.Curie)
                return getAbsUriFromCurie(namespaces, value);
            // If the value contains a colon, then treat as a CURIE, if not treat as XHMTL
            // See section 6.3.2 of http://www.w3.org/TR/2009/WD-xhtml-rdfa-20091203/#s_curies
            //
            if (mode == RDFaUriMode.XhtmlOrCurie)
            {
                if (value.Contains(":"))
                    return getAbsUriFromCurie(namespaces, value);
                else return new RdfUri(DefaultPrefixMapping + value);
            }
            // From http://www.w3.org/TR/rdfa-syntax/#s_intro
            //
            if (mode == RDFaUriMode.UriOrSafeCurie)
            {
                if (value.StartsWith("[") && value.EndsWith("]"))
                    return getAbsUriFromCurie(namespaces, value.Trim('[', ']'));
                else return getAbsUriFromString(baseUri, value);
            }
            throw new ArgumentException("Unable to process RDFa URI.", "value");
        }

        /// <summary>
        /// Adds CURIE Uri's to the specified rdfUri list.
        /// </summary>
        /// <param name="rdfUriList"></param>
        /// <param name="baseUri">The context URI.</param>
        /// <param name="namespaces">A prefix to Uri mapping dictionary,
        /// defining the available prefixes and their corresponding URI.
        /// Per RDFa, the dictionary keys are case-sensitive.</param>
        /// <param name="value">A space delimited CURIE Uri.</param>
        /// <param name="curieOnly">True indicates all values have a prefix, false is the
        /// value could possibly be an absolute or relative URI.</param>
        public static void AddRDFaCuries
            (this List<RdfUri> rdfUriList, RdfUri baseUri, IDictionary<string, string> namespaces, string value, bool curieOnly)
        {
            rdfUriList.AddRange(ExpandRDFaCuries(baseUri, namespaces, value, curieOnly));
        }

        /// <summary>
        /// Expands a list of curieValue Uri's.
        /// </summary>
        /// <param name="baseUri">The context URI.</param>
        /// <param name="namespaces">A prefix to Uri mapping dictionary,
        /// defining the available prefixes and their corresponding URI.
        /// Per RDFa, the dictionary keys are case-sensitive.</param>
        /// <param name="value">A space delimited CURIE Uri.</param>
        /// <param name="curieOnly">True indicates all values have a prefix, false is the
        /// value could also be an XHTML term (rel, rev) or an absolute URI.</param>
        /// <returns></returns>
        public static List<RdfUri> ExpandRDFaCuries(
            RdfUri baseUri, 
            IDictionary<string, string> namespaces, 
            string value, 
            Boolean curieOnly)
        {
            var retVal = new List<RdfUri>();
            var uriArray = value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            foreach (var uri in uriArray)
                retVal.Add(ExpandRDFaUri(baseUri, namespaces, uri, curieOnly ? RDFaUriMode.Curie : RDFaUriMode.XhtmlOrCurie));
            return retVal;
        }

        /// <summary>
        /// Expands a CURIE Uri into a well formed Uri.
        /// </summary>
        /// <param name="namespaces">A prefix to Uri mapping dictionary,
        /// defining the available prefixes and their corresponding URI.
        /// Per RDFa, the dictionary keys are case-sensitive.</param>
        /// <param name="curieValue">The CURIE to expand.</param>
        /// <returns></returns>
        private static RdfUri getAbsUriFromCurie(IDictionary<string, string> namespaces, string curieValue)
        {
            int prefixTerminatorPos = curieValue.IndexOf(':');
            if (prefixTerminatorPos == -1)
                throw new CuriePrefixException("Cannot process a CURIE that contains no prefix.  RDFa does not define a 'no prefix' mapping.", "curieValue");
            string prefix = curieValue.Substring(0, prefixTerminatorPos);
            string uri = curieValue.Substring(prefixTerminatorPos + 1, curieValue.Length - prefixTerminatorPos - 1);
            // If the prefix is an empty string, the vocabulary should be the XHTML vocabulary.
            // http://www.w3.org/TR/2009/WD-rdfa-syntax-20090423/#s_curies
            //
            if (String.IsNullOrEmpty(prefix))
                return getAbsUriFromString(new RdfUri(DefaultPrefixMapping), uri.ToString());
            // "_" denotes a blank node per RDFa.
            //
            if (prefix == "_")
                return RdfUri.NewBlankNode(uri);
            // A value that does not contain a known prefix is treated
            // as an absolute or relative URI.
            //
            if (!namespaces.ContainsKey(prefix))
                return new RdfUri(curieValue);
            string prefixUri = namespaces[prefix];
            if (!String.IsNullOrEmpty(prefixUri))
                return new RdfUri(prefixUri + uri);
            throw new ArgumentException(String.Format("CURIE could not be processed.  " +
                "A namespace could not be found for the prefix; {0}", prefix));
        }

        /// <summary>
        /// Determines if the specified value is a absolute uri, and if not constructs an 
        /// absolute uri from the baseUri and value.
        /// </summary>
        /// <param name="baseUri"></param>
        /// <param name="value">A relative or absolute uri.</param>
        /// <returns></returns>
        private static RdfUri getAbsUriFromString(RdfUri baseUri, string value)
        {
            Uri uriResult;
            if (Uri.TryCreate(value, UriKind.RelativeOrAbsolute, out uriResult) && uriResult.IsAbsoluteUri)
                return new RdfUri(value);
            return new RdfUri(UriUtil.ToAbsolute((string)baseUri, value));
        }
    }
}
