/*
 * Keeps client models for reuse. Get hands out a free model, or a new one bound to this pool when
 * none is free; disposing the model gives it back through Release. At most Capacity free models
 * are kept; models given back beyond that are dropped.
 */
using System.Collections.Generic;

namespace Garratia.Rdf
{
	public class ClientModelPool
	{
		private readonly Stack<ClientModel> m_free = new Stack<ClientModel>();
		private int m_capacity = int.MaxValue;

		public ClientModelPool() { }

		public ClientModelPool(int capacity)
		{
			m_capacity = capacity;
		}

		public int Capacity
		{
			get { return m_capacity; }
			set { m_capacity = value; }
		}

		public int Count
		{
			get { lock (m_free) return m_free.Count; }
		}

		public ClientModel Get()
		{
			lock (m_free)
			{
				if (m_free.Count > 0)
					return m_free.Pop();
			}
			return new ClientModel(this);
		}

		public void Release(ClientModel model)
		{
			lock (m_free)
			{
				if (m_free.Count < m_capacity && !m_free.Contains(model))
					m_free.Push(model);
			}
		}
	}
}
