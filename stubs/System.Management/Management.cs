// Stands in for System.Management's WMI queries (ManagementObjectSearcher, ManagementObjectCollection,
// ManagementObject), which only Windows has: "SELECT * FROM <class>" is answered by Win32Classes from this machine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
	public class ManagementObjectSearcher
	{
		private string m_className;

		public ManagementObjectSearcher(string queryString)
		{
			string[] words = queryString.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			m_className = words[words.Length - 1];
		}

		public ManagementObjectCollection Get()
		{
			return new ManagementObjectCollection(Win32Classes.Query(m_className));
		}
	}

	public class ManagementObjectCollection : IEnumerable
	{
		private List<ManagementObject> m_objects;

		internal ManagementObjectCollection(List<ManagementObject> objects)
		{
			m_objects = objects;
		}

		public IEnumerator GetEnumerator()
		{
			return m_objects.GetEnumerator();
		}
	}

	public class ManagementObject
	{
		internal Dictionary<string, object> Properties = new Dictionary<string, object>();

		/// <summary>A property this machine does not have is null.</summary>
		public object this[string propertyName]
		{
			get
			{
				object value;
				Properties.TryGetValue(propertyName, out value);
				return value;
			}
		}
	}
}
