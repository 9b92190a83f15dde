/*
 * Stores an ordered list as a chain of nodes in a DataSource, where each node holds its value
 * under rdf:first and its successor under rdf:rest. CreateList builds the chain recursively, and
 * the chain ends at the rdf:nil URI. Enumeration reads the chain lazily from the store, following
 * Rest until it reaches nil or a missing link.
 */
using System.Collections;
using System.Collections.Generic;

namespace Garratia.Rdf
{
    /// <summary>
    /// Abstraction of list repesentation in RDF
    /// </summary>
    public class RdfList : RdfNode, IEnumerable<RdfValue>
    {        
        //link the constructor of the base class
        public RdfList(DataSource ds, RdfUri uri) : base(ds, uri){ }

        /// <summary>
        /// Create an RDF list from the values in RDF
        /// </summary>
        /// <param name="ds">Things about this list</param>
        /// <param name="uri">URI of this list</param>
        /// <param name="values">Values to add</param>
        /// <returns>List as RdfList</returns>
        public static RdfList CreateList(DataSource ds, RdfUri uri, params RdfValue[] values)
        {
            // Recursion depth equals the number of values; with an empty array the caller gets the
            // shared nil node rather than a node at uri.
            return Add(ds, uri, values, 0);
        }

        private static RdfList Add(DataSource ds, RdfUri uri, RdfValue[] values, int ndx)
        {
            // Once every value is used, the tail is rdf:nil itself, which carries no first or rest
            // of its own.
            if (ndx == values.Length)
                return new RdfList(ds, (RdfUri)"http://www.w3.org/1999/02/22-rdf-syntax-ns#nil");

            // For values a, b: node uri gets first=a and rest=blank1, blank1 gets first=b and
            // rest=nil; only the head uses the caller's URI.
            return new RdfList(ds, uri) 
            { 
                First = values[ndx],
                Rest  = Add(ds, RdfUri.NewBlankNode(), values, ndx + 1)
            };
        }

        #region Properties

        /// <summary>
        /// Gets or sets the value at the beginning of this list
        /// </summary>
        public RdfValue First
        {
            get { return this[(RdfUri)"http://www.w3.org/1999/02/22-rdf-syntax-ns#first"]; }
            set { Set((RdfUri)"http://www.w3.org/1999/02/22-rdf-syntax-ns#first", value); }
        }

        /// <summary>
        /// Gets or sets the rest of the list
        /// </summary>
        public RdfList Rest
        {
            get 
            {
                // A rest value that is absent or is not an RdfUri gives null here, so Rest returns
                // null instead of a node.
                var restUri = (RdfValue)this[(RdfUri)"http://www.w3.org/1999/02/22-rdf-syntax-ns#rest"] as RdfUri;

                return (RdfValue)restUri == (RdfValue)null ? null : new RdfList(DataSource, restUri);
            }
            set { Set((RdfUri)"http://www.w3.org/1999/02/22-rdf-syntax-ns#rest", (RdfValue)value); }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Get the enumerator
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.IEnumerator<RdfValue> GetEnumerator()
        {
            // The chain is walked afresh on every enumeration, so values reflect the store as it
            // stands then.
            return GetValues().GetEnumerator();
        }

        /// <summary>
        /// Get an enumerator
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetValues().GetEnumerator();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Get the list of values
        /// </summary>
        /// <returns></returns>
        private IEnumerable<RdfValue> GetValues()
        {
            RdfList list = this;

            // The walk stops at the nil terminator, or at a null Rest, so a chain without nil
            // still ends at its last linked node.
            while((string)(RdfValue)list != "http://www.w3.org/1999/02/22-rdf-syntax-ns#nil" && (RdfValue)list != (RdfValue)null)
            {
                yield return list.First;
                list = list.Rest;
            }
        }
        #endregion
    }
}
