/*
 * Resolves a relative URI reference against a base URI using string operations. Each instance
 * wraps one URI; Parse matches it with RE, and the Get… and Is…Defined accessors read the scheme,
 * authority, path, query and fragment groups from that match. ToAbsolute handles the empty,
 * opaque, fragment-only and foreign-scheme cases first. It then merges paths, removes dot segments
 * with CanonicalizePath and reassembles the parts.
 */
using System;
using System.Text.RegularExpressions;

namespace Garratia.Rdf
{
    public class UriUtil
    {
        /// <summary>
        /// These are group numbers in RE. The group before each one (1, 3, 6, 8) includes the
        /// delimiter, which Is…Defined checks, so a bare '?' still counts as a query.
        /// </summary>
        private const int SCHEME = 2;
        private const int AUTH = 4;
        private const int PATH = 5;
        private const int QUERY = 7;
        private const int FRAG = 9;
        private string m_strUri;
        private Regex m_pr;
        private Match m_match;
        /// <summary>
        /// Every group is optional and the path takes any text without '?' or '#', so the pattern
        /// matches any string.
        /// </summary>
        private string RE = "^(([^:/?#]+):)?(//([^/?#]*))?([^?#]*)(\\?([^#]*))?(#(.*))?";
        public UriUtil(string uri)
        {
            // Null is treated as empty.
            m_strUri = uri ?? "";
            m_pr = null;
        }
        /// <summary>
        /// For example, /a/./b becomes /a/b, /a/b/../c becomes /a/c, ab/../c becomes c, and /a/b/..
        /// becomes /a/. Each search loop runs only while the match index is above zero, so a match
        /// at the very start stays.
        /// </summary>
        private static string CanonicalizePath(string szPath)
        {
            string result = szPath;

            if (result.Length == 0)
                return result;

            int index = 0;

            // Removes './' when it follows '/'; other matches, such as the tail of '../', are
            // stepped over.
            while ((index = result.IndexOf("./", index)) > 0)
            {
                if (result[index - 1].Equals('/') && (index > 0))
                    result = String.Format("{0}{1}", result.Substring(0, index), result.Substring(index + 2));
                else
                    index += 2;
            }

            if ((result.Length >= 2) && result.EndsWith("/."))
                result = result.Substring(0, result.Length - 1);

            index = 0;

            // Each '/../' removes the segment before it, and the search resumes at the kept slash.
            // So /a/b/c/../../d collapses to /a/b/../d and then to /a/d.
            while ((index = result.IndexOf("/../", index)) > 0)
            {
                if (index > 1)
                {
                    int lastSlashIndex = result.LastIndexOf("/", index - 1);

                    if (lastSlashIndex == -1)
                    {
                        result = result.Substring(index + 4);
                        index = 0;
                    }
                    else
                    {
                        result = result.Substring(0, lastSlashIndex + 1) + result.Substring(index + 4);
                        index -= (index - lastSlashIndex);
                    }
                }
                else
                    index++;
            }
            // Drops the segment before a trailing '/..' but keeps its slash; '/..' alone becomes
            // '/'.
            if ((result.Length >= 3) && result.Substring(result.Length - 3).Equals("/.."))
            {
                int index1 = (result.Length > 3) ? result.LastIndexOf("/", result.Length - 4) : 0;
                if (index1 == -1)
                    result = "";
                else
                    result = result.Substring(0, index1 + 1);
            }
            return result;
        }
        /// <summary>
        /// Adds '/' when both sides are non-empty and neither has a slash at the join, and returns
        /// whether it did.
        /// </summary>
        private static bool NeedsSlash(ref string soFar, string path)
        {
            if (!soFar.EndsWith("/") && !path.StartsWith("/") && (path.Length > 0) && (soFar.Length > 0))
            {
                soFar = String.Format("{0}/", soFar);
                return true;
            }
            return false;
        }
        public static string ToAbsolute(string baseUri, string relativeUri)
        {
            /*
             * http://www.ics.uci.edu/pub/ietf/uri/rfc2396.txt
                Section 5.2 (7) (b)
                    if the base URI is absolute, or a non-strict parser is
                        being used,
                            return <relative> concatenate "#" <fragment>
             */
            UriUtil bu = new UriUtil(baseUri);
            UriUtil ru = new UriUtil(relativeUri);
            string buf = "";

            // An empty reference yields the base rebuilt from scheme, authority and path; the
            // base's query and fragment are dropped.
            if ((relativeUri == null) || (relativeUri.Length == 0))
            {
                if (!bu.Parse())
                    return "";

                if (bu.IsSchemeDefined())
                    buf = String.Format("{0}{1}:", buf, bu.GetScheme());

                if (bu.IsAuthorityDefined())
                    buf = String.Format("{0}//{1}", buf, bu.GetAuthority());

                NeedsSlash(ref buf, bu.GetPath());

                buf = String.Format("{0}{1}", buf, bu.GetPath());

                return buf;
            }

            // Opaques first!
            if (bu.IsOpaque() || ru.IsOpaque())
                return ru.m_strUri;

            if (!bu.Parse() || !ru.Parse())
                return "";

            string path = "";

            // For a fragment-only reference, the result is the base minus its fragment plus the
            // new one; for example, base B?q with #f gives B?q#f.
            if (!ru.IsSchemeDefined() && !ru.IsAuthorityDefined() && !ru.IsQueryDefined() && (ru.GetPath().Length == 0))
            {
                if (bu.IsSchemeDefined())
                    buf = String.Format("{0}{1}:", buf, bu.GetScheme());

                if (bu.IsAuthorityDefined())
                    buf = String.Format("{0}//{1}", buf, bu.GetAuthority());

                NeedsSlash(ref buf, bu.GetPath());

                buf = String.Format("{0}{1}", buf, bu.GetPath());

                if (bu.IsQueryDefined())
                    buf = String.Format("{0}?{1}", buf, bu.GetQuery());

                buf = String.Format("{0}#{1}", buf, ru.GetFragment());

                return buf;
            }

            // A different scheme means the reference is returned as is. The same scheme falls
            // through and resolves like a scheme-less reference.
            string szTp = ru.GetScheme();
            if (szTp.Length > 0 && !szTp.Equals(bu.GetScheme()))
                return ru.m_strUri;

            string scheme = bu.GetScheme();

            string authority = ru.GetAuthority();
            if (authority.Length == 0)
            {
                authority = bu.GetAuthority();

                // For a relative or empty path, keeps the base path through its last '/', appends
                // the reference path and canonicalizes. For example, /a/b/c with ../d gives
                // /a/b/../d, then /a/d.
                if (ru.GetPath().Length == 0 || (ru.GetPath()[0] != '/'))
                {
                    // cut last segment of baseurl; merge paths
                    string mergedPath = CanonicalizePath(bu.GetPath());
                    mergedPath = mergedPath.Substring(0, mergedPath.LastIndexOf('/') + 1);

                    NeedsSlash(ref mergedPath, ru.GetPath());

                    mergedPath = String.Format("{0}{1}", mergedPath, ru.GetPath());

                    path = CanonicalizePath(mergedPath);
                }
            }

            // Reached when the reference has its own authority or an absolute path.
            if (path.Length == 0)
                path = CanonicalizePath(ru.GetPath());

            // Scheme and authority are written if either side defines them; query and fragment
            // come only from the reference.
            if (ru.IsSchemeDefined() || bu.IsSchemeDefined())
                buf = String.Format("{0}{1}:", buf, scheme);

            if (ru.IsAuthorityDefined() || bu.IsAuthorityDefined())
                buf = String.Format("{0}//{1}", buf, authority);

            NeedsSlash(ref buf, path);

            buf = String.Format("{0}{1}", buf, path);

            if (ru.IsQueryDefined())
                buf = String.Format("{0}?{1}", buf, ru.GetQuery());

            if (ru.IsFragmentDefined())
                buf = String.Format("{0}#{1}", buf, ru.GetFragment());

            return buf;
        }
        /// <summary>
        /// Must run before the Is…Defined methods, which read m_match without a null check.
        /// </summary>
        private bool Parse()
        {
            m_pr = new Regex(RE);

            m_match = m_pr.Match(m_strUri);

            if (m_match.Success)
                return true;

            return false;
        }
        /// <summary>
        /// Opaque when the first ':' is not followed by '/', as in mailto:x; a string with no colon
        /// at all is not opaque.
        /// </summary>
        private bool IsOpaque()
        {
            if (m_strUri.IndexOf(":/") == m_strUri.IndexOf(":"))
                return false;

            if (m_strUri.IndexOf(":") != -1)
                return true;

            return false;
        }
        private bool IsParsed()
        {
            return (m_match != null && m_match.Success);
        }
        /// <summary>
        /// ':' is outside the character class, so a match always lies at or before the first colon.
        /// The result is true exactly when the string has a ':' and no '/.'.
        /// </summary>
        private bool IsAbsolute()
        {

            Regex prHierarchical = new Regex("[^A-Za-z0-9\\.+\\-]");
            Match ma = prHierarchical.Match(m_strUri);

            if (ma.Success && (m_strUri.IndexOf(":") >= ma.Index))
            {
                if (m_strUri.IndexOf("/.") != -1)
                    return false;

                return true;
            }
            return false;
        }
        private string GetScheme()
        {
            if (!IsParsed() || m_match.Groups[SCHEME].Value.Equals(""))
                return "";
            else
                return m_match.Groups[SCHEME].Value;
        }
        /// <summary>
        /// System.Uri throws UriFormatException for strings it cannot parse as absolute.
        /// </summary>
        private string GetCanonical()
        {
            if (!IsParsed())
                return "";
            else
                return new System.Uri(m_strUri).AbsoluteUri;
        }
        /// <summary>
        /// Returns the text from the ':' ending the scheme onward, or an empty string when there is
        /// no scheme.
        /// </summary>
        private string GetOpaque()
        {
            if (!IsParsed() || m_match.Groups[SCHEME].Value.Equals(""))
                return "";

            return m_strUri.Substring(m_match.Groups[SCHEME].Index + m_match.Groups[SCHEME].Length);
        }
        private string GetPath()
        {
            if (!IsParsed() || m_match.Groups[PATH].Value.Equals(""))
                return "";
            else
                return m_match.Groups[PATH].Value;
        }
        private string GetAuthority()
        {
            if (!IsParsed() || m_match.Groups[AUTH].Value.Equals(""))
                return "";
            else
                return m_match.Groups[AUTH].Value;
        }
        private bool IsSchemeDefined()
        {
            if (m_match.Groups[SCHEME - 1].Value.Equals(""))
                return false;
            else
                return true;
        }
        private bool IsAuthorityDefined()
        {
            if (m_match.Groups[AUTH - 1].Value.Equals(""))
                return false;
            else
                return true;
        }
        private bool IsQueryDefined()
        {
            if (m_match.Groups[QUERY - 1].Value.Equals(""))
                return false;
            else
                return true;
        }
        private bool IsFragmentDefined()
        {
            if (m_match.Groups[FRAG - 1].Value.Equals(""))
                return false;
            else
                return true;
        }
        private string GetQuery()
        {
            if (!IsParsed() || m_match.Groups[QUERY].Value.Equals(""))
                return "";
            else
                return m_match.Groups[QUERY].Value;
        }
        private string GetFragment()
        {
            if (!IsParsed() || m_match.Groups[FRAG].Value.Equals(""))
                return "";
            else
                return m_match.Groups[FRAG].Value;
        }
    }
}
