/*
 * Singleton that holds style-loading delegates and, on LoadAll, invokes each of them in the order
 * they were added.
 */
using System.Collections;

namespace LannoDor
{
	/// <summary>
	/// Manages all the controls styled by the user
	/// </summary>
	public class StyledControlMgr
	{
		public static StyledControlMgr Instance { get { return instance; } }
		private static readonly StyledControlMgr instance = new StyledControlMgr();
		
		private StyledControlMgr()
		{
		}
		
		private ArrayList controls = new ArrayList();
		
		public void Add(LoadStyleDelegate c)
		{
			controls.Add(c);
		}
		
		public void Remove(LoadStyleDelegate c)
		{
			try {
				controls.Remove(c);
			} catch {}
		}
		
		public void LoadAll()
		{
			// The list is locked while the delegates are invoked.
			lock (controls)
			{
				foreach (LoadStyleDelegate d in controls)
					d.Invoke();
			}
		}
	}
}
