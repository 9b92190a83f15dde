/*
 * Loads an ontology from an N-Triples file into a graph kept for the object's lifetime, then
 * answers "means" lookups against it. FileClassifier queries that ontology graph for what a file
 * extension means. GetMeanings builds a throwaway graph from caller-supplied triples and queries
 * that instead. Both rewrite every result as a triple whose subject is the given entity URI. A
 * static helper builds a machine-local URI for an entity, and GetOntologyGraph exposes the loaded
 * graph.
 */
using Garratia.Rdf;
using DaldaLor.ContextPlatform.Ontology;
using Garratia.Sparql;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DaldaLor.ContextPlatform.ContextProcessorService.Rules
{
    public class RuleProcessor
    {
        /// <summary>
        /// Filled once by the constructor and read by FileClassifier and GetOntologyGraph;
        /// GetMeanings never touches it.
        /// </summary>
        GraphDataSource m_gds;

        public RuleProcessor(bool runningFromWebService, string ontologyPath)
        {
            m_gds = new GraphDataSource();
            NTriplesReader reader = new NTriplesReader(m_gds);

            // This default path is resolved against the process working directory. It is replaced
            // only when the web-service flag is true and ontologyPath is non-empty; the
            // short-circuit means ontologyPath is not read otherwise.
            string relativeOntologyPath = "schema.n-triple";

            if (runningFromWebService && ontologyPath.Length > 0)
                relativeOntologyPath = ontologyPath;            

            // File.OpenText throws if the file is missing, so construction fails without a usable
            // graph.
            using (TextReader tr = File.OpenText(relativeOntologyPath))
            {
                reader.Parse(tr);
            }
        }

        /// <summary>
        /// This method will quickly check the file extension and return the meanings associated with it, by traversing the
        /// ontology graph. Currently, only the direct meanings are collected.
        /// </summary>
        /// <param name="extension"></param>
        /// <param name="entityUri"></param>
        /// <returns></returns>
        public List<TextTriple> FileClassifier(string extension, string entityUri)
        {
            List<TextTriple> triples = new List<TextTriple>();

            // Removes only one leading dot: ".PDF" becomes "PDF", but "..pdf" becomes ".pdf". An
            // empty extension skips the index check.
            if(extension.Length > 0 && extension[0] == '.')
            {
                extension = extension.Remove(0, 1);
            }

            // Lowercases the extension and drops characters that cannot sit inside the angle
            // brackets of the query, so "My Ext" becomes "myext".
            string safeExtension = new string(extension.ToLower().Where(c => "<>\"{}|^`\\ \r\n\t".IndexOf(c) < 0).ToArray());

            string extensionUri = Constants.DefaultNamespace + safeExtension;

            // Only ?o is selected, so each row holds a single cell and yields one triple. An
            // unknown extension gives no rows and an empty list.
            SparqlExpression expression = SparqlExpression.Parse(@"SELECT ?o  
                    WHERE { <" + extensionUri + "> <" + Constants.Means + "> ?o " +
                    "}");

            Table table = m_gds.Query(expression.ToString());

            foreach (TableRow row in table.GetRows())
            {
                foreach (RdfValue value in row.Cells)
                {
                    TextTriple triple = new TextTriple()
                    {
                        Subject = entityUri,
                        Predicate = Constants.Means,
                        Object = value.Value
                    };

                    triples.Add(triple);
                }
            }

            return triples;
        }

        /// <summary>
        /// This gets the meaning (intended goal, lifestyle) from the list of candidates in the context storage.
        /// The candidates is the entity's metadata.
        /// </summary>
        /// <param name="triples"></param>
        /// <param name="entityUri"></param>
        /// <returns></returns>
        public List<TextTriple> GetMeanings(List<TextTriple> triples, string entityUri)
        {
            List<TextTriple> returnTriples = new List<TextTriple>();

            GraphDataSource temporaryDataSource = new GraphDataSource();

            foreach (TextTriple triple in triples)
            {
                try
                {
                    // Trailing spaces are trimmed. Any triple whose parts throw, including null
                    // parts, is skipped silently by the catch.
                    RdfUri subject = new RdfUri(triple.Subject.TrimEnd(' '));
                    RdfUri predicate = new RdfUri(triple.Predicate.TrimEnd(' '));
                    RdfUri obj = new RdfUri(triple.Object.TrimEnd(' '));

                    temporaryDataSource.Add(subject, predicate, obj);
                }
                catch
                {
                    continue;
                }
            }

            // ?s is unbound, so a "means" object on any subject is returned, and each is
            // reassigned to entityUri.
            SparqlExpression expression = SparqlExpression.Parse(@"SELECT ?o  
                    WHERE { ?s <" + Constants.Means + "> ?o }");

            Table table = temporaryDataSource.Query(expression.ToString());

            foreach (TableRow row in table.GetRows())
            {
                foreach (RdfValue value in row.Cells)
                {
                    TextTriple triple = new TextTriple()
                    {
                        Subject = entityUri,
                        Predicate = Constants.Means,
                        Object = value.Value
                    };

                    returnTriples.Add(triple);
                }
            }

            return returnTriples;
        }

        public static string GenerateLocalUriForInformationEntity(string displayName, Guid entityId)
        {
            // A fixed culture keeps title casing independent of the machine's settings.
            System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("en-US");
            System.Globalization.TextInfo textInfo = cultureInfo.TextInfo;

            string stringWithTitleCase = textInfo.ToTitleCase(displayName);

            // Only spaces are removed, so "quarterly report" becomes "Quarterly Report" and then
            // "QuarterlyReport". Other characters pass through unchanged.
            string uriSafeFileName = stringWithTitleCase.Replace(" ", String.Empty);

            string localUri = "http://" + Environment.MachineName + "/ContextStorage/Entities/" + entityId + "/" + uriSafeFileName;

            return localUri;
        }

        /// <summary>
        /// Returns the live field instance, so callers share the graph that FileClassifier queries.
        /// </summary>
        public GraphDataSource GetOntologyGraph()
        {
            return m_gds;
        }
    }
}
