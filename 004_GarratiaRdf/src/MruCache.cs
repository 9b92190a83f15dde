/*
 * Keeps keyed items in a dictionary, each with its own lifetime in seconds, and trims the least
 * recently read items once the count reaches Capacity. Add runs Flush before every insert. Flush
 * is gated by an interval that shrinks toward the shortest live lifetime, so expiry and trimming
 * happen lazily during calls rather than on a timer. Get refreshes an item's access time, and
 * trimming uses that order. Every member locks on the item dictionary, and CacheChanged is raised
 * while that lock is held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Garratia.Rdf
{
    public class MruCache<T> : Cache<T>
    {
        /// <summary>
        /// Sorts ascending by LastAccessTime, so the item read longest ago comes first and is
        /// trimmed first.
        /// </summary>
        private class CacheItemSort<T> : IComparer<CacheItem<T>>
        {
            public int Compare(CacheItem<T> a, CacheItem<T> b)
            {
                return a.LastAccessTime.CompareTo( b.LastAccessTime );
            }
        }

        /// <summary>
        /// A snapshot of one entry's timing, copied out so callers cannot change the live entry.
        /// </summary>
        public class ItemDetails
        {
            public DateTime CreateTime { get; set; }
            public DateTime LastAccessTime { get; set; }
            public int MaxAge { get; set; }
        }

        /// <summary>
        /// Raised inside the dictionary lock, and once per expired or trimmed item during a flush,
        /// so a single Add can raise it many times.
        /// </summary>
        public event EventHandler<CacheChangeEventArgs> CacheChanged;

        private void FireEvent(EventType et)
        {
            if (CacheChanged != null 
                )CacheChanged( this, new CacheChangeEventArgs {EventType = et} );
        }


        // *****************************************
        // Private: Fields
        // *****************************************

        private Dictionary<String, CacheItem<T>> m_items = new Dictionary<String, CacheItem<T>>();
        /// <summary>
        /// Together with m_flushInterval, this decides when a routine (non-forced) flush may run
        /// again.
        /// </summary>
        private DateTime m_lastFlush = DateTime.Now;
        /// <summary>
        /// Seconds between routine flushes. Each flush resets it to 300 and then lowers it to the
        /// shortest surviving lifetime, but never below 30. Example: live items aged 10 and 120
        /// give min(max(10,30),300)=30, then min(max(120,30),30)=30.
        /// </summary>
        private int m_flushInterval = 300;

        /// <summary>
        /// int.MaxValue means no practical limit; the fill ratio in Flush then stays near zero.
        /// </summary>
        private int m_capacity = int.MaxValue;
        private int m_maxAge = int.MaxValue;
        //
        // Summary:
        //     The maximum number of items the cache can hold
        public int Capacity { get { return m_capacity; } set { m_capacity = value; } }

        //
        // Summary:
        //     A collection of the Keys in the current cache
        public override List<string> Keys { get { lock ( m_items ) return new List<string>(m_items.Keys); } }

        //
        // Summary:
        //     The number of items currently contained in the cache
        public int Count { get { lock ( m_items ) return m_items.Count; } }
            
        //
        // Summary:
        //     The maximum number of seconds an item should remain in the cache
        //     The default item timeout for all items added to the cache
        public int MaxAge
        {
            get { return m_maxAge; }
            set
            {
                bool increasedAge = value > m_maxAge;
                // New value becomes the lifetime for items added later through Add(key, item) and
                // the indexer setter.
                m_maxAge = value;
                if (!increasedAge) // best effort to update current items in the cache
                {
                    lock(m_items) foreach(CacheItem<T> item in m_items.Values)
                    {
                        item.MaxAge = Math.Min( m_maxAge, item.MaxAge );
                    }
                }
            }
        }

        
        // *****************************************
        // Public: Constructors
        // *****************************************

        //
        // Summary:
        //     Create a MRU cache with an unlimited capacity
        public MruCache() { }

        //
        // Summary:
        //     Create a MRU cache specifying the cache capacity
        public MruCache(int capacity) { m_capacity = capacity; }

        //
        // Summary:
        //     Create a MRU cache specifying the cache capacity and the maximum item age
        public MruCache(int capacity, int maxAge) { m_capacity = capacity; m_maxAge = maxAge; }


        // *****************************************
        // Public: Methods
        // *****************************************

        //
        // Summary:
        //     Add an item to the cache with a randomly assigned key
        //
        // Parameters:
        //   data: the item to add to the cache
        //
        public string Add(T item, int maxAge) {
            // A fresh GUID string is used as the key and returned, since the caller needs it to
            // read the item back.
            return Add( Guid.NewGuid().ToString(), item, maxAge );
        }
        public override string Add(string key, T item)
        {
            // Uses the cache-wide MaxAge as this item's lifetime.
            return Add(key, item, m_maxAge);
        }
        //
        // Summary:
        //     Add an item to the cache with a specified key
        //
        // Parameters:
        //   key:  the key of the item to add to the cache
        //   data: the item to add to the cache
        //
        public string Add(string key, T item, int maxAge )
        {
            lock ( m_items )
            {
                // Maintenance runs before the insert, so a full cache is trimmed first. The lock
                // is re-entrant on the same thread, so Flush's own lock does not block here.
                Flush();
                // A short-lived item pulls the next routine flush closer. Example: maxAge 10 with
                // the interval at 300 gives min(max(10,30),300)=30 seconds.
                m_flushInterval = Math.Min(Math.Max( maxAge, 30 ), m_flushInterval);
                // An existing key is overwritten, which also resets its create time and access
                // time.
                m_items[key] = new CacheItem<T>(key, item, maxAge);
                FireEvent( EventType.ADD );
                return key;
            }
        }

        //
        // Summary:
        //     Get an item from the cache by its key
        //
        // Parameters:
        //   key: the key of the item to retrieve from the cache
        //
        public override T Get( string key )
        {
            lock ( m_items )
            {
                // Expired entries are not removed here; they stay until a flush.
                if ( m_items.ContainsKey( key ) )
                {
                    CacheItem<T> item = m_items[key];
                    if ( !item.IsExpired )
                    {
                        // Updating the access time moves this item to the back of the trimming
                        // order.
                        item.Touch();
                        return item.Data;
                    }
                }
            }
            // A missing key and an expired one both return default(T), which cannot be told apart
            // from a stored default value.
            return default(T);
        }

        //
        // Summary:
        //     Get an item from the cache by its key
        //
        // Parameters:
        //   key: the key of the item to retrieve from the cache
        //
        public override T this[ string key ]
        {
            get { return Get( key ); }
            // The setter adds with the cache-wide MaxAge, replacing any item under that key.
            set { Add( key, value ); }
        }

        //
        // Summary:
        //     Get the details of an item in the cache by its key
        //
        // Parameters:
        //   key: the key of the item
        //
        public ItemDetails GetItemDetails(string key)
        {
            lock ( m_items )
            {
                // Details are returned even for expired entries; null means only that the key is
                // absent.
                if ( m_items.ContainsKey( key ) )
                {
                    CacheItem<T> item = m_items[key];
                    return new ItemDetails
                    {
                        CreateTime = item.CreateTime,
                        LastAccessTime = item.LastAccessTime,
                        MaxAge = item.MaxAge
                    };
                }
            }
            return null;
        }

        //
        // Summary:
        //     Checks an item exists in the cache - It could still be expired/stale
        //
        // Parameters:
        //   key: the key of the item to check
        public override bool ContainsKey( string key )
        {
            lock ( m_items ) return m_items.ContainsKey( key );
        }

        //
        // Summary:
        //     Remove an item from the cache
        //
        // Parameters:
        //   key: the key of the item to remove
        //
        public override void Remove( string key )
        {
            lock ( m_items )
            {
                m_items.Remove( key );
                // REMOVE is raised whether or not the key was present.
                FireEvent( EventType.REMOVE );
            }
        }

        //
        // Summary:
        //     Flush all the expired and excess cache items
        //
        public override void Flush( bool force )
        {
            lock ( m_items )
            {
                // A routine flush runs only when the count exceeds 125% of capacity or the
                // interval has passed. Example: capacity 100 with 125 items gives a ratio of
                // exactly 1.25, so the time gate still applies; 126 items bypass it.
                if ( !force && (((float)m_items.Count / (float)m_capacity) <= 1.25) )
                {
                    if ( ( DateTime.Now - m_lastFlush ).TotalSeconds < m_flushInterval )
                        return; // only perform cache flush maintenance once per flush interval
                }
                FireEvent( EventType.FLUSH );
                m_lastFlush = DateTime.Now;
                m_flushInterval = 300;

                // Works on a copy, so removing entries from m_items does not break the
                // enumeration.
                List<CacheItem<T>> items = new List<CacheItem<T>>(m_items.Values);

                foreach(CacheItem<T> item in items)
                {
                    if ( item.IsExpired )
                    {
                        m_items.Remove( item.Key );
                        FireEvent( EventType.EXPIRE );
                    }
                    else
                    {
                        // The next interval follows the shortest lifetime among survivors, floored
                        // at 30 seconds.
                        m_flushInterval = Math.Min( Math.Max( item.MaxAge, 30 ), m_flushInterval );
                    }
                }
                // Trimming starts only once the count has reached capacity.
                if ( m_items.Count < m_capacity )
                    return;

                // cache is at, or over, capacity
                // sort is O(n.log n) - very next item to remove will be at the front
                items.Sort(new CacheItemSort<T>());

                // remove least recently used items
                foreach(CacheItem<T> item in items)
                {
                    // Removes the least recently read entries until at most 75% of capacity
                    // remains. Example: with capacity 100 it stops at 75 items, which leaves room
                    // before the next trim.
                    m_items.Remove( item.Key );
                    FireEvent( EventType.REDUCE );
                    if ( m_items.Count <= (int)(0.75 * m_capacity) )
                        return;

                }
            }
        }

        //
        // Summary:
        //     Clear all the items from the cache
        //
        public override void Clear()
        {
            lock ( m_items )
            {
                // Raises a single CLEAR event rather than one event per item.
                m_items.Clear();
                FireEvent( EventType.CLEAR );                                 
            }
        }


        // *****************************************
        // Private: Classes
        // *****************************************
        private class CacheItem<T>
        {
            /// <summary>
            /// Create time and last access time start equal, so an item that is never read is
            /// trimmed by insertion age.
            /// </summary>
            public CacheItem( string key, T data, int maxAge ) { Key = key; Data = data; MaxAge = maxAge; CreateTime = DateTime.Now; LastAccessTime = CreateTime; }
            public string Key { get; private set; }
            public DateTime CreateTime { get; private set; }
            public DateTime LastAccessTime { get; private set; }
            public int MaxAge { get; set; }
            /// <summary>
            /// Whole seconds, truncated; an item 9.9 seconds old has Age 9.
            /// </summary>
            public int Age { get { return (int)(DateTime.Now-CreateTime).TotalSeconds; } }
            /// <summary>
            /// A maxAge of 0 or less is expired at once. An item with maxAge 30 turns expired once
            /// 30 whole seconds have passed.
            /// </summary>
            public bool IsExpired { get { return Age >= MaxAge; } }
            public void Touch() { LastAccessTime = DateTime.Now; }
            public T Data { get; private set; }

        }
    }
}
