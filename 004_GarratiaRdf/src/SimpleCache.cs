using System;
using System.Collections.Generic;

namespace Garratia.Rdf
{
	/// <summary>
	/// Simple Cache
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public abstract class Cache<T>
	{
		/// <summary>
		/// Add an item to the cache
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public virtual string Add(T item)
		{
			return Add(System.Guid.NewGuid().ToString(), item);
		}
		/// <summary>
		/// Add an item to the cache
		/// </summary>
		/// <param name="key"></param>
		/// <param name="item"></param>
		/// <returns></returns>
		public abstract string Add(string key, T item);

		/// <summary>
		/// Remove an item from the cache
		/// </summary>
		/// <param name="key"></param>
		public abstract void Remove(string key);

		/// <summary>
		/// Get item from cache
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public abstract T Get(string key);

		/// <summary>
		/// Indexer
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public abstract T this[string key] { get; set; }

		/// <summary>
		/// List of keys
		/// </summary>
		public abstract List<string> Keys { get; }

		/// <summary>
		/// Check for key in cache
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public abstract bool ContainsKey(string key);

		/// <summary>
		/// Unload excess entries from cache (base on derived cache's capacity.
		/// </summary>
		/// <param name="force">True to force a flush</param>
		public abstract void Flush(bool force);

		/// <summary>
		/// Flush the cache
		/// </summary>
		public void Flush()
		{
			Flush(false);
		}

		/// <summary>
		/// Clear the cache
		/// </summary>
		public abstract void Clear();

		/// <summary>
		/// Number of items in the cache
		/// </summary>
		public virtual int Count { get { return Keys.Count; } }
	}

	/// <summary>
	/// Simple Cache.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class SimpleCache<T> : Cache<T>
	{
		private Dictionary<string, T> m_items = new Dictionary<string, T>();
		private int m_capacity = int.MaxValue;

		/// <summary>
		/// Capacity
		/// </summary>
		public int Capacity
		{
			get { return m_capacity; }
			set { m_capacity = value; }
		}

		/// <summary>
		/// List of Keys
		/// </summary>
		public override List<string> Keys
		{
			get
			{
				lock(m_items)
					return new List<string>(m_items.Keys);
			}
		}

		/// <summary>
		/// Count
		/// </summary>
		public int Count
		{
			get
			{
				lock(m_items)
					return m_items.Count;
			}
		}

		/// <summary>
		/// Create a Simple Cache
		/// </summary>
		public SimpleCache()
		{
		}


		/// <summary>
		/// Create a Simple Cache
		/// </summary>
		/// <param name="capacity">Max cache entries</param>
		public SimpleCache(int capacity)
		{
			m_capacity = capacity;
		}

		/// <summary>
		/// Add an item to the cache
		/// </summary>
		/// <param name="key"></param>
		/// <param name="item"></param>
		/// <returns></returns>
		public override string Add(string key, T item)
		{
			string s;
			lock(m_items)
			{
				Flush();
				m_items[key] = item;
				s = key;
			}
			return s;
		}

		/// <summary>
		/// Remove an item from the cache
		/// </summary>
		/// <param name="key"></param>
		public override void Remove(string key)
		{
			lock(m_items)
			{
				m_items.Remove(key);
			}
		}

		/// <summary>
		/// Get item from cache
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public override T Get(string key)
		{
			lock(m_items)
			{
				if(m_items.ContainsKey(key))
				{
					return m_items[key];
				}
				return default(T);
			}
		}

		/// <summary>
		/// Indexer
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public override T this[string key]
		{
			get { return Get(key); }
			set { Add(key, value); }
		}

		/// <summary>
		/// Check for key in cache
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public override bool ContainsKey(string key)
		{
			bool b;
			lock(m_items)
			{
				b = m_items.ContainsKey(key);
			}
			return b;
		}

        public override void Flush(bool force)
        {
		    lock(m_items)
            {
                if (force)
                {
                    if (m_items.Count <= m_capacity)
                        return;
                }
                else
                {
                    if ((float)m_items.Count / m_capacity <= 1.25)
                        return;
                }
                    
                List<string> keys = new List<string>(m_items.Keys);
                foreach (string key in keys)
                {
                    m_items.Remove(key);
				    if(m_items.Count <= (int)(.75 * m_capacity))
				    {
                        return;
				    }
                }
            }
        }

        public override void Clear()
        {
            lock(m_items)
                m_items.Clear();
        }
	}
}
