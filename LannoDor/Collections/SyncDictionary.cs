using System.Collections.Generic;

namespace LannoDor.Collections
{
	/// <summary>
	/// Wraps a dictionary so that every call locks on SyncRoot; callers lock SyncRoot themselves
	/// while enumerating Values.
	/// </summary>
	public class SyncDictionary<TKey, TValue>
	{
		private readonly IDictionary<TKey, TValue> m_dict;
		private readonly object m_syncRoot = new object();

		/// <summary>
		/// The lock covers only calls made through this wrapper, so the inner dictionary should be
		/// reached through it alone.
		/// </summary>
		public SyncDictionary(IDictionary<TKey, TValue> inner)
		{
			m_dict = inner;
		}

		public object SyncRoot
		{
			get { return m_syncRoot; }
		}

		public TValue this[TKey key]
		{
			get { lock (m_syncRoot) return m_dict[key]; }
			set { lock (m_syncRoot) m_dict[key] = value; }
		}

		public int Count
		{
			get { lock (m_syncRoot) return m_dict.Count; }
		}

		public ICollection<TValue> Values
		{
			// The lock covers only fetching the collection. Enumeration happens after it is
			// released, so callers hold SyncRoot while enumerating.
			get { lock (m_syncRoot) return m_dict.Values; }
		}

		public bool ContainsKey(TKey key)
		{
			lock (m_syncRoot) return m_dict.ContainsKey(key);
		}

		public bool Remove(TKey key)
		{
			lock (m_syncRoot) return m_dict.Remove(key);
		}

		public void Clear()
		{
			lock (m_syncRoot) m_dict.Clear();
		}
	}
}
