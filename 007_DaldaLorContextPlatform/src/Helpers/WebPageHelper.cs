/*
 * Finds an entity's web address: the object text of its first triple whose URI predicate equals
 * the web URL property and whose object is a URI, or an empty string when none matches.
 */
using DaldaLor.ContextPlatform.Ontology;
using DaldaLor.ContextPlatform.ContextProcessorService;
using System;
using System.Linq;
using System.Windows;


namespace DaldaLor.ContextPlatform.Helpers
{
    public static class WebPageHelper
    {
        /// <summary>
        /// Get the web page of an entity
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static string GetWebPage( this InformationEntity entity )
        {
            string webpage = string.Empty;
            
            var triples = entity.Triples;
            // Trailing spaces are trimmed from the predicate text before comparing.
            var webpages = triples.Where(t => t.Predicate.NodeType == TripleNodeType.Uri)
                                  .Where(t => t.Predicate.TextValue.TrimEnd(' ') == Constants.Properties.WebUrl)
                                  .Where(t => t.Object.NodeType == TripleNodeType.Uri).ToList();
            if (webpages.Count > 0)
            {
                // Only the first match in triple order counts; its trailing spaces are trimmed
                // too.
                webpage = webpages.First().Object.TextValue.TrimEnd(' ');
            }

            return webpage;
        }
    }
}
