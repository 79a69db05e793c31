using System;
using System.ComponentModel;
using System.Windows.Forms;
using LannoDor.Settings;

namespace LannoDor.Forms
{
	public delegate void ServerChildWindowEventHandler(object sender, IServerChildWindow window);
	public delegate void UserListMenuCreatedEventHandler(object sender, UserListMenuCreatedEventArgs e);
	public delegate void ContextMenuCreatedEventHandler(object sender, ContextMenuCreatedEventArgs e);

	/// <summary>
	/// Which window had activity and of which kind, e.g. Message or Highlight.
	/// </summary>
	public class BaseWindowActivityEventArgs : EventArgs
	{
		private BaseWindow m_window;
		private ActivityType m_type;

		public BaseWindowActivityEventArgs(BaseWindow window, ActivityType type)
		{
			m_window = window;
			m_type = type;
		}

		public BaseWindow Window { get { return m_window; } }
		public ActivityType Type { get { return m_type; } }
	}

	public class BaseWindowClosingEventArgs : CancelEventArgs
	{
	}

	/// <summary>
	/// Handlers add their items to Menu, or to Tools, which is shown only when it is not empty.
	/// </summary>
	public class ContextMenuCreatedEventArgs : EventArgs
	{
		private BaseWindow m_window;
		private ContextMenuStrip m_menu;
		private ToolStripMenuItem m_tools;

		public ContextMenuCreatedEventArgs(BaseWindow window, ContextMenuStrip menu, ToolStripMenuItem tools)
		{
			m_window = window;
			m_menu = menu;
			m_tools = tools;
		}

		public BaseWindow Window { get { return m_window; } }
		public ContextMenuStrip Menu { get { return m_menu; } }
		public ToolStripMenuItem Tools { get { return m_tools; } }
	}

	/// <summary>
	/// Raised for a line that matched a highlight. Target is the channel or query where it was
	/// said, and Action marks a /me line.
	/// </summary>
	public class HighlightEventArgs : EventArgs
	{
		private Highlight m_highlight;
		private string m_text;
		private string m_who;
		private string m_target;
		private bool m_action;

		public HighlightEventArgs(Highlight highlight, string text, string who, string target, bool action)
		{
			m_highlight = highlight;
			m_text = text;
			m_who = who;
			m_target = target;
			m_action = action;
		}

		public Highlight Highlight { get { return m_highlight; } }
		public string Text { get { return m_text; } }
		public string Who { get { return m_who; } }
		public string Target { get { return m_target; } }
		public bool Action { get { return m_action; } }
	}
}
