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
		public static event EventHandler<EventArgs> FormCreated;

		private TreeView m_tree = new TreeView();
		private Panel m_host = new Panel();
		private List<OptionsControl> m_pages = new List<OptionsControl>();

		public OptionsForm()
		{
			Text = Lang.GetString("Options");
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(700, 480);
			m_tree.SetBounds(10, 10, 180, 420);
			m_tree.HideSelection = false;
			m_tree.AfterSelect += new TreeViewEventHandler(Tree_AfterSelect);
			m_host.SetBounds(200, 10, 490, 420);
			Button ok = new Button();
			ok.Text = Lang.GetString("OK");
			ok.SetBounds(530, 445, 75, 24);
			ok.Click += new EventHandler(Ok_Click);
			Button cancel = new Button();
			cancel.Text = Lang.GetString("Cancel");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(615, 445, 75, 24);
			Controls.AddRange(new Control[] { m_tree, m_host, ok, cancel });
			CancelButton = cancel;

			if (FormCreated != null)
				FormCreated(this, EventArgs.Empty);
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
			m_host.Controls.Clear();
			m_host.Controls.Add(page);
		}

		private void Ok_Click(object sender, EventArgs e)
		{
			foreach (OptionsControl page in m_pages)
				page.SaveOptions(MainForm.Instance.Profile);
			IrcTextBox.LoadProfileForAll(MainForm.Instance.Profile);
			StyledControlMgr.Instance.LoadAll();
			DialogResult = DialogResult.OK;
		}
	}
}
