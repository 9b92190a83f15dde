/*
 * Pools reusable objects under string names, where each registered name pairs a factory with an
 * MruCache of idle objects. GetResource hands out a cached idle object if there is one, or else
 * creates one through the factory, wrapping either in a Resource. Disposing that Resource puts its
 * object back into the cache for its name. Every operation on the registrations locks the
 * dictionary, and cache change events and object creation are raised as PoolChanged.
 */
using System;
using System.Collections.Generic;

namespace Garratia.Rdf
{
    public class PoolChangeEventArgs : EventArgs
    {
        public EventType EventType;
    }

    public class Pool
    {
        public event EventHandler<PoolChangeEventArgs> PoolChanged;
        public class Factory : IFactory
        {
            /// <summary>
            /// Create just calls this delegate, so a lambda or method can serve as the factory.
            /// </summary>
            public delegate object CreateHandler();
            CreateHandler m_handler;

            public Factory(CreateHandler handler)
            {
                m_handler = handler;
            }

            #region IFactory Members

            public object Create()
            {
                return m_handler();
            }

            #endregion
        }

        public class Resource : IDisposable
        {
            /// <summary>
            /// FactoryName and Pool decide where Dispose returns Data; ResourceId names the cache
            /// entry the object came from.
            /// </summary>
            public string FactoryName { get; set; }
            public string ResourceId { get; set; }
            public object Data { get; set; }
            public Pool Pool { get; set; }

            public T GetData<T>() where T : class
            {
                // The as cast yields null when Data is not a T instead of throwing.
                return (Data as T);
            }

            #region IDisposable Members

            public void Dispose()
            {
                Pool.FreeResource(this);
            }

            #endregion

        }

        public interface IFactory
        {
            object Create();
        }

        class FactoryPool
        {
            public MruCache<object> Available { get; set; }
            public IFactory Factory { get; set; }
        }

        Dictionary<string, FactoryPool> m_pools = new Dictionary<string, FactoryPool>();

        public void Register(string name, IFactory factory)
        {
            // int.MaxValue for capacity and age is passed straight to MruCache.
            Register(name, factory, int.MaxValue, int.MaxValue);
        }

        public void Register(string name, IFactory factory, int capacity)
        {
            Register(name, factory, capacity, int.MaxValue);
        }

        public void Register(string name, IFactory factory, int capacity, int maxAge)
        {
            lock (m_pools)
            {
                // Re-registering a name first unregisters it, clearing its cached objects and
                // detaching the old handler.
                if (m_pools.ContainsKey(name))
                    Unregister(name);

                m_pools[name] = new FactoryPool { Factory = factory, Available = new MruCache<object>(capacity, maxAge) };

                m_pools[name].Available.CacheChanged += new EventHandler<CacheChangeEventArgs>(Available_CacheChanged);
            }
        }

        void Available_CacheChanged(object sender, CacheChangeEventArgs e)
        {
            FireEvent(e.EventType);
        }

        public void Unregister(string name)
        {
            lock (m_pools)
            {
                if (!m_pools.ContainsKey(name))
                    return;

                FactoryPool fp = m_pools[name];
                fp.Available.Clear();
                m_pools.Remove(name);

                // A new delegate over the same method and target compares equal, so this detaches
                // the handler added in Register.
                fp.Available.CacheChanged -= new EventHandler<CacheChangeEventArgs>(Available_CacheChanged);
            }
        }

        public Resource this[string name]
        {
            get { return GetResource(name); }
        }

        public Resource GetResource(string name)
        {
            return GetFromPool(name);
        }

        public void FreeResource(Resource res)
        {
            ReturnToPool(res);
        }

        /// <summary>
        /// Counts only idle cached objects, not resources currently handed out; unknown names give
        /// 0.
        /// </summary>
        public int GetCount(string name)
        {
            lock (m_pools)
            {
                if (!m_pools.ContainsKey(name))
                    return 0;
                else
                    return m_pools[name].Available.Count;
            }
        }

        private Resource GetFromPool(string name)
        {
            lock (m_pools)
            {

                Resource resource;

                // An unknown name gives null rather than creating anything.
                if (!m_pools.ContainsKey(name))
                    return null;
                else
                {
                    resource = null;

                    FactoryPool fp = m_pools[name];
                    // Takes the first cached entry with a non-null value; its removal from the
                    // cache happens after the loop, outside the enumeration of Keys.
                    foreach (string resid in fp.Available.Keys)
                    {
                        object val = fp.Available[resid];
                        if (val != null)
                        {
                            resource = new Resource { FactoryName = name, ResourceId = resid, Data = val, Pool = this };
                            break;
                        }
                    }

                    if (resource == null)
                    {
                        object res = fp.Factory.Create();
                        // Fresh objects get a new GUID string as id; only creation raises CREATE
                        // here, and other events come from the cache.
                        string resourceid = Guid.NewGuid().ToString();
                        resource = new Resource { FactoryName = name, ResourceId = resourceid, Data = res, Pool = this };

                        FireEvent(EventType.CREATE);
                    }
                    else
                        fp.Available.Remove(resource.ResourceId);
                }

                return resource;
            }
        }

        private void FireEvent(EventType et)
        {
            // When called from GetFromPool, handlers run while m_pools is still locked.
            if (PoolChanged != null)
            {
                PoolChanged(this, new PoolChangeEventArgs { EventType = et });
            }
        }

        private void ReturnToPool(Resource res)
        {
            // Resources from another pool, or whose name has since been unregistered, are dropped
            // without being cached.
            if (res.Pool != this)
                return;

            lock (m_pools)
            {
                if (!m_pools.ContainsKey(res.FactoryName))
                    return;
                else
                {
                    FactoryPool fp = m_pools[res.FactoryName];
                    // The cache assigns the key on Add, so ResourceId changes each time the object
                    // is returned.
                    res.ResourceId = fp.Available.Add(res.Data);
                }

            }
        }

        public void Clear()
        {
            lock (m_pools)
            {
                // Drops every registration without clearing caches or detaching handlers, unlike
                // Unregister.
                m_pools.Clear();
            }
        }

        public void ClearCache()
        {
            lock (m_pools)
            {
                foreach (FactoryPool fp in m_pools.Values)
                {
                    fp.Available.Clear();
                }
            }
        }

        public void FlushCache()
        {
            lock (m_pools)
            {
                foreach (FactoryPool fp in m_pools.Values)
                {
                    fp.Available.Flush(true);
                }
            }
        }
    }
}
