using System.Collections.Generic;
using System.Windows.Forms;
using LannoDor.Forms;

namespace LannoDor
{
	/// <summary>
	/// The text windows open, which scripted events bind to.
	/// </summary>
	public class ScriptedEventMgr
	{
		private static ScriptedEventMgr s_instance = new ScriptedEventMgr();
		public static ScriptedEventMgr Instance
		{
			get { return s_instance; }
		}

		private List<TextWindow> m_forms = new List<TextWindow>();

		public void AddForm(TextWindow form)
		{
			lock (m_forms)
				m_forms.Add(form);
			form.FormClosed += delegate(object sender, FormClosedEventArgs e)
			{
				lock (m_forms)
					m_forms.Remove(form);
			};
		}
	}
}
