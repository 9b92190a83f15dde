using System;
using Garratia.Sparql;

namespace Garratia.Rdf {
    /// <summary>
    /// Represents a caching container for previous abstract queries
    /// </summary>
    public class AbstractQueryCache : MruCache<AbstractQuery> {

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractQueryCache"/> class.
        /// </summary>
        public AbstractQueryCache() 
            :base() {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractQueryCache"/> class.
        /// </summary>
        /// <param name="capacity">The capacity.</param>
        /// <param name="maxDuration">The max duration.</param>
        public AbstractQueryCache(int capacity, TimeSpan maxDuration) : base(capacity, (int)maxDuration.TotalSeconds) {
        }

        /// <summary>
        /// Gets the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>A clone of the query associated with this query key.</returns>
        public override AbstractQuery Get(string key) {
            AbstractQuery query = base.Get(key);
            if(query != null) {
                return query.Clone();
            }
            return null;
        }

        /// <summary>
        /// Adds a clone of the specified item under the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="item">The item.</param>
        /// <returns>The result of the underlying cache add.</returns>
        public override string Add(string key, AbstractQuery item) {
            return base.Add(key, item.Clone());
        }
    }
}
