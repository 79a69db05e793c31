using System;
using System.Collections.Generic;
using System.Globalization;

namespace LannoDor
{
	/// <summary>
	/// Values by string key, stored as text (or as a list of text) and parsed on reading; a missing
	/// or unreadable value gives the default.
	/// </summary>
	public class ValueContainer
	{
		protected Dictionary<string, string> m_values = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
		protected Dictionary<string, List<string>> m_lists = new Dictionary<string, List<string>>(StringComparer.InvariantCultureIgnoreCase);

		public ValueContainer()
		{
		}

		public void Set(string key, object value)
		{
			lock (m_values)
			{
				IEnumerable<string> list = value as IEnumerable<string>;
				if (list != null && !(value is string))
				{
					m_values.Remove(key);
					m_lists[key] = new List<string>(list);
				}
				else
				{
					m_lists.Remove(key);
					m_values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
				}
			}
		}

		public string GetString(string key)
		{
			return GetString(key, null);
		}

		public string GetString(string key, string def)
		{
			lock (m_values)
			{
				string value;
				if (m_values.TryGetValue(key, out value) && value != null)
					return value;
				return def;
			}
		}

		public int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public int GetInt(string key, int def)
		{
			int value;
			if (int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
				return value;
			return def;
		}

		public bool GetBool(string key)
		{
			return GetBool(key, false);
		}

		public bool GetBool(string key, bool def)
		{
			bool value;
			if (bool.TryParse(GetString(key), out value))
				return value;
			return def;
		}

		public virtual string[] GetStringArray(string key)
		{
			return GetStringArray(key, null);
		}

		public string[] GetStringArray(string key, string[] def)
		{
			lock (m_values)
			{
				List<string> list;
				if (m_lists.TryGetValue(key, out list))
					return list.ToArray();
				return def;
			}
		}
	}
}
