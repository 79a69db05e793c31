using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace LannoDor.Forms
{
	/// <summary>
	/// Ticks which servers and which channels a monitor follows; the selection is read back
	/// after OK.
	/// </summary>
	public class WindowSelector : Form
	{
		private CheckedListBox m_servers = new CheckedListBox();
		private CheckedListBox m_windows = new CheckedListBox();

		/// <summary>
		/// Each dictionary maps an item to its starting tick. Items are listed in the dictionary's
		/// enumeration order.
		/// </summary>
		public WindowSelector(Dictionary<ServerWindow, bool> servers, Dictionary<string, bool> windows)
		{
			Text = _L.Get("Select windows");
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(420, 280);
			m_servers.SetBounds(10, 10, 195, 225);
			m_windows.SetBounds(215, 10, 195, 225);
			m_servers.CheckOnClick = m_windows.CheckOnClick = true;
			foreach (KeyValuePair<ServerWindow, bool> server in servers)
				m_servers.Items.Add(server.Key, server.Value);
			foreach (KeyValuePair<string, bool> window in windows)
				m_windows.Items.Add(window.Key, window.Value);
			Button ok = new Button();
			ok.Text = _L.Get("OK");
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(250, 245, 75, 24);
			Button cancel = new Button();
			cancel.Text = _L.Get("Cancel");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(335, 245, 75, 24);
			Controls.AddRange(new Control[] { m_servers, m_windows, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// Holds every listed server, ticked or not. Unticked ones map to false, so callers can
		/// tell a removal from an absence.
		/// </summary>
		public Dictionary<ServerWindow, bool> SelectedServers
		{
			get
			{
				Dictionary<ServerWindow, bool> servers = new Dictionary<ServerWindow, bool>();
				for (int i = 0; i < m_servers.Items.Count; i++)
					servers[(ServerWindow)m_servers.Items[i]] = m_servers.GetItemChecked(i);
				return servers;
			}
		}

		public Dictionary<string, bool> SelectedWindows
		{
			get
			{
				// Keys are matched ignoring case, so window names differing only in case share one
				// entry.
				Dictionary<string, bool> windows = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
				for (int i = 0; i < m_windows.Items.Count; i++)
					windows[(string)m_windows.Items[i]] = m_windows.GetItemChecked(i);
				return windows;
			}
		}
	}
}
