using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Welsabex.Common.Localization;

namespace LannoDor.Options
{
	/// <summary>
	/// The options window: a tree of categories with their pages. A page is loaded from the
	/// profile when it is first shown, and every loaded page is saved on OK. Plug-ins add their
	/// pages from FormCreated, which is raised for each new form.
	/// </summary>
	public class OptionsForm : Form
	{
		/// <summary>
		/// Static, so one subscription is called for every OptionsForm created. It runs after the
		/// built-in pages are added and before the first page is selected.
		/// </summary>
		public static event EventHandler<EventArgs> FormCreated;

		/// <summary>
		/// Set by pages whose change takes effect after a restart (theme, document style).
		/// </summary>
		public static bool RestartNeeded { get; set; }

		private TreeView m_tree = new TreeView();
		private Panel m_host = new Panel();
		private List<OptionsControl> m_pages = new List<OptionsControl>();

		public OptionsForm()
		{
			Text = Lang.GetString("Options");
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(760, 480);
			m_tree.SetBounds(10, 10, 180, 420);
			m_tree.HideSelection = false;
			m_tree.AfterSelect += new TreeViewEventHandler(Tree_AfterSelect);
			m_host.SetBounds(200, 10, 550, 420);
			Button ok = new Button();
			ok.Text = Lang.GetString("OK");
			ok.SetBounds(590, 445, 75, 24);
			ok.Click += new EventHandler(Ok_Click);
			Button cancel = new Button();
			cancel.Text = Lang.GetString("Cancel");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(675, 445, 75, 24);
			Controls.AddRange(new Control[] { m_tree, m_host, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;

			TreeNode node = GetNode("Appearance");
			AddControl(node, new Appearance.General(this));
			AddControl(node, new Appearance.Activity(this));
			AddControl(node, new Appearance.Logging(this));
			AddControl(node, new Appearance.Highlights(this));
			node = GetNode("Connection");
			AddControl(node, new Connection.General(this));
			AddControl(node, new Connection.Connection(this));
			AddControl(node, new Connection.Servers(Lang));
			AddControl(node, new Connection.Identities(this));
			AddControl(node, new Connection.Certificates(this));
			AddControl(node, new Connection.Channels(Lang));
			AddControl(node, new Connection.FloodProtection(this));
			node = GetNode("Contact list");
			AddControl(node, new ContactList.Options(this));
			AddControl(node, new ContactList.Users(this));
			AddControl(node, new ContactList.Groups(this));
			node = GetNode("Direct connection");
			AddControl(node, new DirectConnection.DccChat(this));
			AddControl(node, new DirectConnection.FileTransfers(this));
			node = GetNode("Other");
			AddControl(node, new Other.AutoAway(this));
			AddControl(node, new Other.Messages(this));
			AddControl(node, new Other.KeyBindingList(this));
			node = GetNode("Scripting");
			AddControl(node, new Scripting.Plugins(this));
			AddControl(node, new Scripting.Script(Lang));
			// Created empty so plug-ins can find this category with GetNode("Plugins") from
			// FormCreated.
			GetNode("Plugins");

			if (FormCreated != null)
				FormCreated(this, EventArgs.Empty);

			m_tree.ExpandAll();
			// Assumes the first category has at least one page. The selection raises AfterSelect,
			// which loads that page and shows it.
			m_tree.SelectedNode = m_tree.Nodes[0].Nodes[0];
		}

		public Language Lang
		{
			get { return Language.Instance; }
		}

		/// <summary>
		/// The top-level node of the category, added when it is not there yet.
		/// </summary>
		public TreeNode GetNode(string categoryName)
		{
			// Searches by the untranslated key given to Nodes.Add below, not by the displayed
			// text, so lookups work in any language.
			TreeNode[] nodes = m_tree.Nodes.Find(categoryName, false);
			if (nodes.Length > 0)
				return nodes[0];
			return m_tree.Nodes.Add(categoryName, Lang.GetString(categoryName));
		}

		public void AddControl(TreeNode parent, OptionsControl page)
		{
			page.LoadLanguage();
			page.Dock = DockStyle.Fill;
			TreeNode node = parent.Nodes.Add(page.Text);
			node.Tag = page;
			m_pages.Add(page);
		}

		private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			OptionsControl page = e.Node.Tag as OptionsControl;
			if (page == null)
				return;
			page.LoadOptions(MainForm.Instance.Profile);
			// Clear only detaches the previous page. Every page is disposed with the form through
			// m_pages.
			m_host.Controls.Clear();
			m_host.Controls.Add(page);
		}

		private void Ok_Click(object sender, EventArgs e)
		{
			// The plug-in list and language are captured before any page saves, so the changes OK
			// makes can be detected afterwards.
			List<string> before = new List<string>(MainForm.Instance.Profile.GetPlugins());
			string language = MainForm.Instance.Profile.GetString("Language", Language.DefaultLanguageName);
			foreach (OptionsControl page in m_pages)
				page.SaveOptions(MainForm.Instance.Profile);
			if (language != MainForm.Instance.Profile.GetString("Language", Language.DefaultLanguageName))
				MainForm.Instance.LoadLanguage();
			// Plug-ins newly ticked on the Plugins page are loaded now, newly unticked ones unloaded.
			foreach (string name in PluginMgr.Instance.GetNames())
			{
				bool ticked = MainForm.Instance.Profile.IsPluginAdded(name);
				// Names are compared ignoring case. A plug-in whose ticked state has not changed
				// is skipped.
				if (ticked == before.Exists(delegate(string p) { return string.Compare(p, name, true) == 0; }))
					continue;
				try
				{
					if (ticked && !PluginMgr.Instance.IsLoaded(name))
						PluginMgr.Instance.Load(name);
					else if (!ticked && PluginMgr.Instance.IsLoaded(name))
						PluginMgr.Instance.Unload(name);
				}
				catch (Exception ex)
				{
					// A plug-in that fails to load or unload is only traced, and the remaining
					// plug-ins and the rest of OK still run.
					System.Diagnostics.Trace.WriteLine(_L.Get("Plugin %1 not loaded: %2", name, ex.Message));
				}
			}
			IrcTextBox.LoadProfileForAll(MainForm.Instance.Profile);
			MainForm.Instance.RegisterKeyBindings();
			StyledControlMgr.Instance.LoadAll();
			if (RestartNeeded)
				MessageBox.Show(this, Lang.GetString("Restart LannoDor for the changes to take effect."), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			// Cleared only here, so a flag set by the pages of a form closed with Cancel stays set
			// until the next OK.
			RestartNeeded = false;
			DialogResult = DialogResult.OK;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				foreach (OptionsControl page in m_pages)
					page.Dispose();
			base.Dispose(disposing);
		}
	}
}
