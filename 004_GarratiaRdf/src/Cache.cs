/*
 * Defines the cache operations that concrete caches override. Every member here is a no-op that
 * returns null, default or zero. The keyless Add and the parameterless Flush forward to their
 * fuller overloads, so overriding those overloads is enough.
 */
using System;
using System.Collections.Generic;

namespace Garratia.Rdf
{
    //
    // Summary:
    //     The base class of all RDF cache operations
    public class Cache<T>
    {

        // *****************************************
        // Public: Methods
        // *****************************************
        public virtual string Add(T item) { return Add( Guid.NewGuid().ToString(), item ); }
        public virtual string Add(string key, T item) { return null; }
        public virtual T Get(string key) { return default(T); }
        public virtual T this[string key] { get { return default(T); } set { } }
        public virtual List<string> Keys { get { return null; } }
        public virtual bool ContainsKey(string key) { return false; }
        public virtual void Remove(string key) { ; }
        /// <summary>
        /// Passes force false, so the override of Flush(bool) decides whether a routine flush may
        /// be skipped.
        /// </summary>
        public virtual void Flush() { Flush( false ); }
        public virtual void Flush(bool force) { ; }
        public virtual void Clear() { ; }
        public virtual int Count { get { return 0; } }
    }
}
