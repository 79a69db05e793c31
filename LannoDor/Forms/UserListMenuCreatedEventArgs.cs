/*
 * Event data that pairs a channel window with a tools menu item and exposes both read-only after
 * construction.
 */
using System;
using System.Windows.Forms;

namespace LannoDor.Forms {
	public class UserListMenuCreatedEventArgs : EventArgs {
		private ToolStripMenuItem m_tools;
		public ToolStripMenuItem Tools {
			get {
				return m_tools;
			}
		}
		private ChannelWindow m_channel;
		public ChannelWindow Channel {
			get {
				return m_channel;
			}
		}

		/// <summary>
		/// Arguments are stored without null checks, so either property returns null if given null.
		/// </summary>
		public UserListMenuCreatedEventArgs(ChannelWindow channel, ToolStripMenuItem tools) {
			m_tools = tools;
			m_channel = channel;
		}
	}
}
