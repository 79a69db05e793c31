/*
 * Shows a profile's channel lists as a tree of categories, with the channels of the selected
 * category in a table, and lets the user add, edit and remove both. LoadInternal builds the tree
 * from nested ChannelList objects and stores each node's channels as a List<Channel> in the node's
 * Tag. All later edits change those tag lists, and each table row's Tag keeps the pair of its
 * owning list and its channel. SaveInternal clears the profile's channels and rebuilds them from
 * the first root node, so the tree is what gets saved.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using LannoDor.Settings;
using LannoDor.Forms;
using Welsabex.Common.Localization;

namespace LannoDor.Options.Connection
{
    public partial class Channels : OptionsControl
    {
        /// <summary>
        /// Only builds the controls; unlike the language-taking constructor, it adds no table
        /// columns.
        /// </summary>
        public Channels()
        {
            InitializeComponent();
        }

        public Channels(Language language)
            : base(language)
        {
            InitializeComponent();
            // The column order fixes the indexes LoadLanguage uses (0 name, 1 key, 2 auto-join)
            // and the order of the cells built in _TreeView_AfterSelect.
            m_columnModel.Columns.Add(new XPTable.Models.TextColumn("Name", 150));
            m_columnModel.Columns.Add(new XPTable.Models.TextColumn("Key", 80));
            m_columnModel.Columns.Add(new XPTable.Models.TextColumn("AutoJoin", 80));
            foreach (XPTable.Models.Column column in m_columnModel.Columns)
            {
                // Cells are read-only, so channels change only through the EditChannel dialog.
                column.Editable = false;
            }
        }

        public override void LoadLanguage()
        {
            Text = Lang.GetString("Channels");
            m_addBtn.Text = Lang.GetString("Add");
            m_addCategoryBtn.Text = "+";
            m_editBtn.Text = Lang.GetString("Edit");
            m_editCategoryBtn.Text = Lang.GetString("Edit");
            m_removeBtn.Text = Lang.GetString("Remove");
            m_removeCategoryBtn.Text = "-";
            m_table.NoItemsText = Lang.GetString("There are no items in this view");
            m_columnModel.Columns[0].Text = Lang.GetString("Name");
            m_columnModel.Columns[1].Text = Lang.GetString("Key");
            m_columnModel.Columns[2].Text = Lang.GetString("Auto-join");

            // The root node exists only after LoadInternal has run, so it is relabeled only when
            // the tree is already filled.
            if (m_treeView.Nodes.Count > 0)
            {
                m_treeView.Nodes[0].Text = Lang.GetString("All networks");
            }

            base.LoadLanguage();
        }

        /// <summary>
        /// Recursively adds a node for the list, tags it with a copy of the list's channels, and
        /// adds its channel total to counter for the whole subtree.
        /// </summary>
        private void ReadChannels(ChannelList list, TreeNodeCollection nodes, ref int counter)
        {
            TreeNode node = nodes.Add(list.Name, list.Name);

            List<Channel> channels = new List<Channel>();
            foreach (Channel channel in list.Channels.Values)
            {
                channels.Add(channel);
            }

            node.Tag = channels;
            counter += channels.Count;

            // Example: list A has 2 channels, child B has 3 and B's child C has 1, with counter
            // starting at 0. C gets "C (1/0)". In B, count is 5 and counter ends at 6, giving "B
            // (3/1)". In A, count is 2, giving "A (2/4)".
            int count = counter;
            foreach (ChannelList l in list.Values)
            {
                ReadChannels(l, node.Nodes, ref counter);
            }

            // The total keeps everything this subtree added, so the caller's own subtraction
            // counts the deeper lists too.
            int childcount = counter - count;
            // Name holds the bare list name, which Save and _EditCategory_Click read; Text also
            // carries the counts.
            node.Name = list.Name;
            node.Text = list.Name + " (" + channels.Count + "/" + childcount + ")";
        }

        protected override void LoadInternal(Profile profile)
        {
            TreeNode rootNode = m_treeView.Nodes.Add(Lang.GetString("All networks"));

            int counter;
            foreach (ChannelList list in profile.Channels.Values)
            {
                // Reset for each top-level list, so its counts cover only its own subtree.
                counter = 0;
                ReadChannels(list, rootNode.Nodes, ref counter);
            }

            // The root's tag holds the channels stored directly on profile.Channels rather than
            // inside a sub-list.
            List<Channel> channels = new List<Channel>();
            foreach (Channel channel in profile.Channels.Channels.Values)
            {
                channels.Add(channel);
            }
            rootNode.Tag = channels;

            // ContainsKey matches node Name, which is the list name, so a category that already
            // has a list is not added twice. The added nodes have no Tag; _Add_Click creates one
            // when needed.
            foreach (string category in profile.Servers.GetCategories())
            {
                if (!rootNode.Nodes.ContainsKey(category))
                {
                    rootNode.Nodes.Add(category, category);
                }
            }

            // Sorts by node Text at every level of the tree.
            m_treeView.Sort();
            rootNode.Expand();
        }

        /// <summary>
        /// Mirrors ReadChannels. A tagged node's channels go into the list, and each child node
        /// becomes a new ChannelList named after node.Name. A node without a tag still becomes an
        /// empty list.
        /// </summary>
        private void Save(TreeNode treeNode, ChannelList list)
        {
            if (treeNode.Tag is List<Channel>)
            {
                List<Channel> channels = (List<Channel>)treeNode.Tag;
                foreach (Channel channel in channels)
                {
                    list.AddChannel(channel);
                }
            }

            foreach (TreeNode node in treeNode.Nodes)
            {
                ChannelList newList = new ChannelList(node.Name);
                list.AddList(newList);
                Save(node, newList);
            }
        }

        protected override void SaveInternal(Profile profile)
        {
            // Both the sub-lists and the direct channels are cleared first; without this, saving
            // would append to the old contents.
            profile.Channels.Clear();
            profile.Channels.Channels.Clear();
            Save(m_treeView.Nodes[0], profile.Channels);
        }

        /// <summary>
        /// Edit needs exactly one selected row, while Remove works on any number.
        /// </summary>
        private void _ListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_editBtn.Enabled = m_table.SelectedItems.Length == 1;
            m_removeBtn.Enabled = m_table.SelectedItems.Length > 0;
        }

        /// <summary>
        /// Rebuilds the table from the selected node's tag. It reads SelectedNode rather than e,
        /// which is why the add and edit handlers can call it with null arguments.
        /// </summary>
        private void _TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            m_tableModel.Rows.Clear();
            TreeNode treeNode = m_treeView.SelectedNode;
            if (treeNode != null && treeNode.Tag is List<Channel>)
            {
                List<Channel> channels = treeNode.Tag as List<Channel>;
                foreach (Channel channel in channels)
                {
                    XPTable.Models.Row row = new XPTable.Models.Row();
                    row.Cells.Add(new XPTable.Models.Cell(channel.Name));
                    // The key is shown as asterisks of the same length, so an empty key gives an
                    // empty cell.
                    row.Cells.Add(new XPTable.Models.Cell(new string('*', channel.Key.Length)));
                    row.Cells.Add(new XPTable.Models.Cell(Lang.GetString(channel.AutoJoin.ToString())));
                    // The pair lets edit and remove change the owning list directly, without
                    // searching the tree.
                    row.Tag = new KeyValuePair<List<Channel>, Channel>(channels, channel);
                    m_tableModel.Rows.Add(row);
                }
            }
        }

        private void _AddCategory_Click(object sender, EventArgs e)
        {
            // With no selection, the new category goes under the root.
            TreeNode treeNode = m_treeView.SelectedNode;
            if (treeNode == null)
            {
                treeNode = m_treeView.Nodes[0];
            }

            InputDialog inputDialog = new InputDialog();
            if (inputDialog.ShowDialog(this, Lang.GetString("New category"), Lang.GetString("Category name")) != DialogResult.OK)
            {
                return;
            }

            // The new node gets Name set for Save and an empty tag list, but its Text has no count
            // suffix.
            TreeNode newNode = new TreeNode(inputDialog.Input);
            newNode.Name = inputDialog.Input;
            newNode.Tag = new List<Channel>();
            treeNode.Nodes.Add(newNode);
            treeNode.Expand();
        }

        private void _RemoveCategory_Click(object sender, EventArgs e)
        {
            TreeNode treeNode = m_treeView.SelectedNode;
            if (treeNode != null)
            {
                // The root cannot be removed or renamed because SaveInternal always starts from
                // it.
                if (treeNode == m_treeView.Nodes[0])
                {
                    ShowInfo(Lang.GetString("Category %1 cannot be deleted.", treeNode.Text));
                    return;
                }

                DialogResult result = MessageBox.Show(this, Lang.GetString("Delete category %1?", treeNode.Text),
                    Lang.GetString("Confirm"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result != DialogResult.Yes)
                {
                    return;
                }

                // Removing the node drops its channels and sub-categories from the next save. The
                // table is cleared because it was showing this node.
                treeNode.Remove();
                m_tableModel.Rows.Clear();
            }
            else
            {
                ShowInfo(Lang.GetString("No category selected"));
            }
        }

        private void _EditCategory_Click(object sender, EventArgs e)
        {
            TreeNode treeNode = m_treeView.SelectedNode;
            if (treeNode != null)
            {
                if (treeNode == m_treeView.Nodes[0])
                {
                    ShowInfo(Lang.GetString("Category %1 cannot be edited.", treeNode.Text));
                    return;
                }

                InputDialog inputDialog = new InputDialog();
                if (inputDialog.ShowDialog(this, treeNode.Name, Lang.GetString("Category name")) != DialogResult.OK)
                {
                    return;
                }

                // Keeps the count suffix: with Text "Foo (2/4)", Name "Foo" and input "Bar",
                // Substring(3) gives " (2/4)", so the result is "Bar (2/4)". Name must change
                // after this, because Substring uses the old name's length.
                treeNode.Text = inputDialog.Input + treeNode.Text.Substring(treeNode.Name.Length);
                treeNode.Name = inputDialog.Input;
            }
            else
            {
                ShowInfo(Lang.GetString("No category selected"));
            }
        }

        private void _Add_Click(object sender, EventArgs e)
        {
            TreeNode treeNode = m_treeView.SelectedNode;
            if (treeNode != null)
            {
                // Category nodes added from the server list have no tag, so a list is created to
                // hold the new channel.
                if (!(treeNode.Tag is List<Channel>))
                {
                    treeNode.Tag = new List<Channel>();
                }

                EditChannel edit = new EditChannel((treeNode.Tag as List<Channel>), Lang);
                if (edit.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                List<Channel> channels = (List<Channel>)treeNode.Tag;
                channels.Add(edit.Channel);

                _TreeView_AfterSelect(null, null);
            }
            else
            {
                ShowInfo(Lang.GetString("No category selected"));
            }
        }

        private void _Edit_Click(object sender, EventArgs e)
        {
            if (m_table.SelectedItems.Length == 1)
            {
                XPTable.Models.Row row = m_table.SelectedItems[0];
                KeyValuePair<List<Channel>, Channel> channelPair = (KeyValuePair<List<Channel>, Channel>)row.Tag;
                EditChannel edit = new EditChannel(channelPair.Key, channelPair.Value, Lang);
                if (edit.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // The old channel is removed and the edited one appended, so it moves to the end
                // of the list.
                channelPair.Key.Remove(channelPair.Value);
                channelPair.Key.Add(edit.Channel);

                _TreeView_AfterSelect(null, null);
            }
            else
            {
                MessageBox.Show(this, Lang.GetString("Select one channel"), Lang.GetString("Error"),
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void _Remove_Click(object sender, EventArgs e)
        {
            // Each pass removes the first selected row's channel from its owning list and the row
            // from the table, and the loop repeats while any row is selected.
            while (m_table.SelectedItems.Length > 0)
            {
                XPTable.Models.Row row = m_table.SelectedItems[0];
                KeyValuePair<List<Channel>, Channel> channelPair = (KeyValuePair<List<Channel>, Channel>)row.Tag;
                channelPair.Key.Remove(channelPair.Value);
                m_tableModel.Rows.Remove(row);
            }
        }
    }
}
