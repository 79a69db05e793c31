/*
 * Lists a channel's users and groups them by host, so users sharing a host show up as clones.
 * SelectChannel fills the channel box and must run before any scan, because it sets the client
 * that the scan reads; given a listed channel, it scans at once. Each scan row is tagged with the
 * shared list of users on its host, and the selection handler shows that list in the lower view.
 * Column clicks on either list sort it through ListViewItemComparer.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Boo.Lang.Runtime;
using LannoDor;
using LannoDor.Forms;

[Serializable]
public class CloneScannerForm : Form {
	protected Panel topPanel = new Panel();
	protected Label channelLabel = new Label();
	protected ComboBox channelSelect = new ComboBox();
	protected Button scanButton = new Button();
	protected SplitContainer splitContainer = new SplitContainer();
	protected ListView listView = new ListView();
	protected ListView selectedListView = new ListView();
	protected MyIrcClient ircClient = null;
	/// <summary>
	/// Holds the last column clicked and is shared by both list views; -1 means no click yet, so
	/// the first click always sorts ascending.
	/// </summary>
	protected int sortColumn = -1;

	public CloneScannerForm() {
		this.Text = "Clone Scanner";
		this.Width = 600;
		this.Height = 400;

		// List of all clones
		listView.Columns.Add("Nick", 100);
		listView.Columns.Add("Ident", 100);
		listView.Columns.Add("Host", 250);
		listView.Columns.Add("Clones", 50);
		listView.FullRowSelect = true;
		listView.MultiSelect = false;
		listView.View = View.Details;
		listView.Dock = DockStyle.Fill;
		listView.ColumnClick += new ColumnClickEventHandler(listView_ColumnClick);
		listView.SelectedIndexChanged += (sender, e) =>
			listView_SelectedIndexChanged(sender, e);

		// List of selected clones
		selectedListView.Columns.Add("Nick", 100);
		selectedListView.Columns.Add("Ident", 100);
		selectedListView.Columns.Add("Host", 300);
		selectedListView.FullRowSelect = true;
		selectedListView.View = View.Details;
		selectedListView.Dock = DockStyle.Fill;
		selectedListView.ColumnClick += new ColumnClickEventHandler(listView_ColumnClick);

		// Split container
		splitContainer.Orientation = Orientation.Horizontal;
		splitContainer.Dock = DockStyle.Fill;
		splitContainer.Panel2.Controls.Add(selectedListView);
		splitContainer.Panel1.Controls.Add(listView);
		this.Controls.Add(splitContainer);

		// Panel
		topPanel.Dock = DockStyle.Top;
		topPanel.Height = 21;
		this.Controls.Add(topPanel);

		// Scan button
		scanButton.Click += (sender, e) =>
			scanButton_Click(sender, e);
		scanButton.Text = "Scan";
		scanButton.Dock = DockStyle.Left;
		topPanel.Controls.Add(scanButton);

		// Channel select
		channelSelect.Dock = DockStyle.Left;
		topPanel.Controls.Add(channelSelect);

		// Channel label
		channelLabel.AutoSize = false;
		channelLabel.Width = 50;
		channelLabel.Text = "Channel: ";
		channelLabel.TextAlign = ContentAlignment.MiddleLeft;
		channelLabel.Dock = DockStyle.Left;
		topPanel.Controls.Add(channelLabel);
	}

	public void SelectChannel(object irc, string channel) {
		channelSelect.Items.Clear();

		foreach (object chan in RuntimeServices.GetEnumerable(RuntimeServices.GetProperty(RuntimeServices.GetProperty(irc, "Channels"), "Values"))) {
			channelSelect.Items.Add(RuntimeServices.GetProperty(chan, "Name"));
		}

		// A cast to the wrong type throws here; scanButton_Click later reads this field to look up
		// the channel.
		ircClient = (MyIrcClient)irc;

		if (channel != null) {
			int index = channelSelect.Items.IndexOf(channel);

			if (index > -1) {
				channelSelect.SelectedIndex = index;
				// Runs the scan directly with a null sender and args, which the handler never
				// reads.
				this.scanButton_Click(null, null);
			}
		}
	}

	public void listView_SelectedIndexChanged(object sender, object e) {
		try {
			selectedListView.Items.Clear();

			// MultiSelect is off, so this also returns when the selection is cleared, leaving the
			// lower list empty.
			if (listView.SelectedItems.Count != 1) {
				return;
			}

			// The Tag is the shared list of users on this row's host, set by scanButton_Click.
			ArrayList users = (ArrayList)listView.SelectedItems[0].Tag;
			foreach (IrcChannelUser user in users) {
				string ident = "?";
				string host = "?";

				if (user.IrcUser.Ident != null) {
					ident = user.IrcUser.Ident;
				}

				if (user.IrcUser.Host != null) {
					host = user.IrcUser.Host;
				}

				ListViewItem item = selectedListView.Items.Add(user.Nick);
				item.SubItems.Add(ident);
				item.SubItems.Add(host);
			}
		} catch (Exception ex) {
			MessageBox.Show(this, ex.Message, "Error");
		}
	}

	public void scanButton_Click(object sender, object e) {
		try {
			// The channel name is read from the box text below, so a selection is required first.
			if (channelSelect.SelectedIndex < 0) {
				MessageBox.Show(this, "No channel selected");
				return;
			}

			listView.Items.Clear();
			Hashtable clones = new Hashtable();
			ArrayList lstClones = null;

			IrcChannel channel = ircClient.GetChannel(channelSelect.Text);

			foreach (IrcChannelUser user in channel.Users.Values) {
				string nick = user.Nick;
				// A missing ident or host becomes "?", so all users with an unknown host fall into
				// a single "?" group.
				string ident = "?";
				string host = "?";

				if (user.IrcUser.Ident != null) {
					ident = user.IrcUser.Ident;
				}

				if (user.IrcUser.Host != null) {
					host = user.IrcUser.Host;
				}

				// Users on the same host share one ArrayList, and each row for that host is tagged
				// with the same instance. For example, three users on one host give three rows
				// that all point to one three-entry list.
				if (!clones.ContainsKey(host)) {
					lstClones = new ArrayList();
					clones[host] = lstClones;
				} else {
					lstClones = clones[host] as ArrayList;
				}

				lstClones.Add(user);

				ListViewItem item = listView.Items.Add(nick);
				item.SubItems.Add(ident);
				item.SubItems.Add(host);
				// This is a placeholder because a group's final size is only known after every
				// user has been added.
				item.SubItems.Add("?");
				item.Tag = lstClones;
			}

			foreach (ListViewItem item in listView.Items) {
				// Finds the group by the Host column text, which matches the key used in the first
				// loop.
				lstClones = clones[item.SubItems[2].Text] as ArrayList;
				item.SubItems[3].Text = lstClones.Count.ToString();
			}
		} catch (Exception ex) {
			MessageBox.Show(this, ex.Message, "Error");
		}
	}

	public void listView_ColumnClick(object sender, ColumnClickEventArgs e) {
		ListView listView = sender as ListView;
		// A new column starts ascending, and clicking the same column again toggles between
		// ascending and descending.
		if (e.Column != sortColumn) {
			sortColumn = e.Column;
			listView.Sorting = SortOrder.Ascending;
		} else {
			if (listView.Sorting == SortOrder.Ascending) {
				listView.Sorting = SortOrder.Descending;
			} else {
				listView.Sorting = SortOrder.Ascending;
			}
		}

		listView.Sort();
		// The comparer receives the clicked column and the order just chosen.
		listView.ListViewItemSorter = new ListViewItemComparer(e.Column, listView.Sorting);
	}
}
