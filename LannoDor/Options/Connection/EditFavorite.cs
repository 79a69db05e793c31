using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LannoDor.Settings;
using Welsabex.Common.Localization;

namespace LannoDor.Options.Connection
{
	/// <summary>
	/// Creates or edits a favourite: its name, one of the saved servers (by category), the
	/// identity and whether it connects at start. An edited favourite keeps its Guid.
	/// </summary>
	public class EditFavorite : OptionsDialog
	{
		private Guid m_guid = Guid.NewGuid();
		private Dictionary<string, List<Server>> m_servers;
		private TextBox m_name = new TextBox();
		private ComboBox m_category = new ComboBox();
		private ComboBox m_server = new ComboBox();
		private ComboBox m_identity = new ComboBox();
		private CheckBox m_autoConnect = new CheckBox();

		public EditFavorite(Dictionary<string, List<Server>> servers, Identity[] identities, Language language)
			: base(language)
		{
			m_servers = servers;
			ClientSize = new Size(320, 190);
			Text = Lang.GetString("New favorite");
			string[] labels = { "Name", "Category", "Server", "Identity" };
			Control[] boxes = { m_name, m_category, m_server, m_identity };
			for (int i = 0; i < labels.Length; i++)
			{
				Label label = new Label();
				label.Text = Lang.GetString(labels[i]);
				// Rows are 28 pixels apart and each label sits 3 lower than its box. The Identity
				// row (i = 3) has its box at y 94 and its label at 97.
				label.SetBounds(10, 13 + i * 28, 80, 20);
				boxes[i].SetBounds(95, 10 + i * 28, 215, 20);
				Controls.Add(label);
				Controls.Add(boxes[i]);
			}
			m_category.DropDownStyle = m_server.DropDownStyle = m_identity.DropDownStyle = ComboBoxStyle.DropDownList;
			// Categories without servers are left out, so any listed category fills the server
			// box.
			foreach (KeyValuePair<string, List<Server>> category in servers)
				if (category.Value.Count > 0)
					m_category.Items.Add(category.Key);
			m_category.Sorted = true;
			m_category.SelectedIndexChanged += new EventHandler(Category_SelectedIndexChanged);
			foreach (Identity identity in identities)
				m_identity.Items.Add(identity.Name);
			if (m_identity.Items.Count > 0)
				m_identity.SelectedIndex = 0;
			m_autoConnect.Text = Lang.GetString("Connect at startup");
			m_autoConnect.SetBounds(95, 122, 215, 20);
			Button ok = new Button();
			ok.Text = Lang.GetString("OK");
			ok.SetBounds(154, 155, 75, 23);
			ok.Click += new EventHandler(Ok_Click);
			Button cancel = new Button();
			cancel.Text = Lang.GetString("Cancel");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(235, 155, 75, 23);
			Controls.AddRange(new Control[] { m_autoConnect, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
			// Done after the handler is attached, so this selection also fills the server list for
			// the first category.
			if (m_category.Items.Count > 0)
				m_category.SelectedIndex = 0;
		}

		public EditFavorite(FavoriteServer fav, Dictionary<string, List<Server>> servers, Identity[] identities, Language language)
			: this(servers, identities, language)
		{
			Text = Lang.GetString("Edit favorite");
			m_guid = fav.Guid;
			m_name.Text = fav.Name;
			// Raises Category_SelectedIndexChanged, which refills m_server, so the server search
			// below must come after this line.
			m_category.SelectedItem = fav.Server.Category;
			// Matched by Guid rather than by reference, since the listed servers need not be the
			// same instances as fav.Server.
			foreach (Server server in m_server.Items)
				if (server.Guid == fav.Server.Guid)
					m_server.SelectedItem = server;
			m_identity.SelectedItem = fav.Identity;
			m_autoConnect.Checked = fav.AutoConnect;
		}

		public FavoriteServer CreateFavorite()
		{
			return new FavoriteServer(m_guid, m_name.Text.Trim(), (Server)m_server.SelectedItem, (string)m_identity.SelectedItem, m_autoConnect.Checked);
		}

		private void Category_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Cleared first so a category switch never mixes server lists. A category with no
			// servers leaves none selected, and Ok_Click rejects that.
			m_server.Items.Clear();
			List<Server> servers;
			if (m_category.SelectedItem != null && m_servers.TryGetValue((string)m_category.SelectedItem, out servers))
				m_server.Items.AddRange(servers.ToArray());
			if (m_server.Items.Count > 0)
				m_server.SelectedIndex = 0;
		}

		private void Ok_Click(object sender, EventArgs e)
		{
			if (m_name.Text.Trim().Length == 0)
				ShowError(Lang.GetString("Invalid name"));
			else if (m_server.SelectedItem == null)
				ShowError(Lang.GetString("No server selected"));
			else
				DialogResult = DialogResult.OK;
		}
	}
}
