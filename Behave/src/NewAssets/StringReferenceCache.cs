/*
 * Interns strings under integer ids and maps each reference object to the id of its current
 * string, so references with equal strings share one stored entry. UpdateReference assigns a new
 * id or reuses an existing one. Cleanup drops strings that no reference points to, and RemoveRange
 * forgets references without touching the strings.
 */
using System.Collections.Generic;

namespace Behave.NewAssets
{
	class StringReferenceCache<T> where T : class
	{
		Dictionary<int, string> m_Strings = new Dictionary<int, string>();
		Dictionary<T, int> m_References = new Dictionary<T, int>();
		/// <summary>
		/// Ids are issued by pre-increment, so the first new string gets 0; a GetID result of -1
		/// means not found.
		/// </summary>
		int m_LastID = -1;

		public StringReferenceCache()
		{ }

		public void Clear()
		{
			m_Strings.Clear();
			m_References.Clear();
		}

		public void RemoveRange(IEnumerable<T> targets)
		{
			// Copies targets first, so the References key collection can itself be passed in
			// without changing the dictionary while it is enumerated.
			List<T> list = new List<T>(targets);
			foreach(T target in list)
			{
				m_References.Remove(target);
			}
		}

		public void Cleanup()
		{
			// Unused ids are collected first because entries cannot be removed from m_Strings
			// while it is being enumerated.
			List<int> unused = new List<int>();
			foreach(KeyValuePair<int, string> s in m_Strings)
			{
				if(!m_References.ContainsValue(s.Key))
				{
					unused.Add(s.Key);
				}
			}
			foreach(int i in unused)
			{
				m_Strings.Remove(i);
			}
		}

		public ICollection<string> Strings
		{
			get { return m_Strings.Values; }
		}

		public ICollection<T> References
		{
			get { return m_References.Keys; }
		}
		string GetString(int id)
		{
			return m_Strings.ContainsKey(id) ? m_Strings[id] : null;
		}

		/// <summary>
		/// Lookup scans the values linearly. With create set, a missing value is stored under the
		/// id after the last one issued; for example, if ids 0 and 1 were issued, the new string
		/// gets 2.
		/// </summary>
		int GetID(string value, bool create = false)
		{
			if(m_Strings.ContainsValue(value))
			{
				foreach(KeyValuePair<int, string> p in m_Strings)
				{
					if(p.Value == value)
					{
						return p.Key;
					}
				}
			}
			if(create)
			{
				m_Strings[ ++m_LastID ] = value;
				return m_LastID;
			}
			return -1;
		}

		public void UpdateReference(T reference, string value)
		{
			m_References[reference] = GetID(value, true);
		}
	}
}
