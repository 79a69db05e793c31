/*
 * An options page with two tabs: favorite servers with their connection status, and servers
 * grouped by category. LoadInternal fills local lists with clones of the profile's favorites and
 * servers. The New, Edit and Delete buttons change only these copies. SaveInternal clears the
 * profile's server data and writes every local server and favorite back. An edit replaces the
 * object: the old entry is removed, the dialog builds a new one, and the new one is added.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using LannoDor.Settings;
using Welsabex.Common.Localization;
using XPTable.Models;
using Welsabex.Common;
using LannoDor.SupportClasses;
using System.Linq;

namespace LannoDor.Options.Connection
{
    public class Servers : OptionsControl
    {
	private System.ComponentModel.IContainer components = null;
	private Identity[] m_identities;
	private TabPage m_tabPage2;
	/// <summary>
	/// Keys are categories compared without case, so "Net" and "net" share one list. A list can
	/// become empty after deletes. Its key stays, so GetCategories still returns it, but
	/// UpdateCategoryBox does not show it.
	/// </summary>
	private Dictionary<string, List<Server>> m_servers =
	    new Dictionary<string, List<Server>>(StringComparer.InvariantCultureIgnoreCase);
	/// <summary>
	/// Guids of favorites that had a connected server window when LoadInternal ran. The list is not
	/// refreshed after that, and UpdateStatusCell reads it.
	/// </summary>
	private List<Guid> m_onlineFavorites = new List<Guid>();
	private TabPage m_tabPage1;
	/// <summary>
	/// Holds the same objects as the favorite row tags, so a favorite can be removed by reference
	/// when its row is deleted or edited.
	/// </summary>
	private List<FavoriteServer> m_favorites = new List<FavoriteServer>();
	private TabControl m_tabControl;
	private ListControl3 m_serverList;
	private ListControl3 m_favoriteList;

	public TabControl TabControl { get { return m_tabControl; } }
	/// <summary>
	/// Returns a favorite only when exactly one row is selected. With no selection, several
	/// selected rows, or a tag that is not a FavoriteServer, it returns null.
	/// </summary>
	public FavoriteServer SelectedFavorite
	{
	    get
	    {
		Row[] items = m_favoriteList.Table.SelectedItems;
		if (items.Length == 1) return items[0].Tag as FavoriteServer;
		return null;
	    }
	}

	/// <summary>
	/// Has one entry per selected row, in SelectedItems order. An entry is null when that row's tag
	/// is not a FavoriteServer.
	/// </summary>
	public FavoriteServer[] SelectedFavorites
	{
	    get
	    {
		Row[] items = m_favoriteList.Table.SelectedItems;
		FavoriteServer[] retval = new FavoriteServer[items.Length];
		for (int i = 0; i < retval.Length; i++)
		    retval[i] = items[i].Tag as FavoriteServer;
		return retval;
	    }
	}

	public ListControl3 FavoriteList { get { return m_favoriteList; } }

	public ListControl3 ServerList { get { return m_serverList; } }

	public Servers() : this(null) { }
	public Servers(Language language) : base(language)
	{
	    InitializeComponent();

	    // Column order must match the cell order in SetRowFavorite and the column indexes in
	    // LoadLanguage. Column 0 is the status column that UpdateStatusCell rewrites.
	    m_favoriteList.AddColumn(new ImageColumn("Status", 100));
	    m_favoriteList.AddColumn("Name", 100);
	    m_favoriteList.AddColumn("Server", 100);
	    m_favoriteList.AddColumn("Identity", 100);
	    m_favoriteList.AddColumn("Auto", 100);

	    // Column order must match the cell order in SetRowServer and the indexes in LoadLanguage.
	    m_serverList.AddColumn("Name", 150);
	    m_serverList.AddColumn("Address", 100);
	    m_serverList.AddColumn("SSL", 50);
	    m_serverList.AddColumn("Ports", 150);
	    // Any change of category rebuilds the server rows from m_servers.
	    m_serverList.CategoryBox.SelectedIndexChanged += new EventHandler(CategoryBox_SelectedIndexChanged);
	    m_serverList.NewBtn.Click += new EventHandler(m_serverList_NewBtn_Click);
	    m_serverList.EditBtn.Click += new EventHandler(m_serverList_EditBtn_Click);
	    m_serverList.DeleteBtn.Click += new EventHandler(m_serverList_DeleteBtn_Click);

	    m_favoriteList.NewBtn.Click += new EventHandler(m_favoriteList_NewBtn_Click);
	    m_favoriteList.EditBtn.Click += new EventHandler(m_favoriteList_EditBtn_Click);
	    m_favoriteList.DeleteBtn.Click += new EventHandler(m_favoriteList_DeleteBtn_Click);
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
	private void m_serverList_DeleteBtn_Click(object sender, EventArgs e)
	{
	    if (m_serverList.Table.SelectedItems.Length < 1) return;
	    if (!ShowConfirm(Lang.GetString("Delete selected items?"))) return;
	    // The loop always takes the first selected row. It relies on removing a row also removing
	    // it from SelectedItems, otherwise it would never end.
	    while (m_serverList.Table.SelectedItems.Length > 0)
	    {
		Row item = m_serverList.Table.SelectedItems[0];
		Server server = item.Tag as Server;
		// A server whose category has no list is skipped in the dictionary, but its row is still
		// removed.
		if (m_servers.ContainsKey(server.Category))
		    m_servers[server.Category].Remove(server);
		m_serverList.Rows.Remove(item);
	    }
	    // Keeps the current category if it still has servers. A category emptied by this delete
	    // drops out of the box, and the selection falls back to the first remaining category.
	    UpdateCategoryBox();
	}

	private string[] GetCategories()
	{
	    string[] retval = new string[m_servers.Keys.Count];
	    m_servers.Keys.CopyTo(retval, 0);
	    return retval;
	}

	private void AddServer(Server server)
	{
	    // Creates the list on the first server of a category.
	    if (!m_servers.ContainsKey(server.Category))
		m_servers[server.Category] = new List<Server>();
	    m_servers[server.Category].Add(server);
	}

	private void RemoveServer(Server server)
	{
	    if (m_servers.ContainsKey(server.Category))
		m_servers[server.Category].Remove(server);
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
	private void m_serverList_EditBtn_Click(object sender, EventArgs e)
	{
	    if (m_serverList.Table.SelectedItems.Length < 1) return;
	    if (m_serverList.Table.SelectedItems.Length != 1)
	    {
		ShowInfo(Lang.GetString("Please select only one item"));
		return;
	    }
	    Row item = m_serverList.Table.SelectedItems[0];
	    Server server = item.Tag as Server;
	    // The dialog receives every known category name, including empty ones, to offer as
	    // choices.
	    EditServer editDlg = new EditServer(server, GetCategories(), Lang);
	    if (editDlg.ShowDialog(this) != DialogResult.OK) return;
	    // The old server is removed only after OK, so Cancel leaves it untouched. Removing it from
	    // its old category lets the rebuilt server land under a new category.
	    RemoveServer(server);

	    server = editDlg.CreateServer();
	    AddServer(server);
	    // The same row is reused. The category box then switches to the server's category, which
	    // may have changed.
	    SetRowServer(item, server);
	    UpdateCategoryBox(server.Category);
	}

	private void m_serverList_NewBtn_Click(object sender, EventArgs e)
	{
	    // The dialog starts with the category shown now. No row is added here. The server appears
	    // once UpdateCategoryBox sets the selection and the category handler rebuilds the rows.
	    EditServer editDlg = new EditServer(m_serverList.CategoryBox.Text, GetCategories(), Lang);
	    if (editDlg.ShowDialog(this) != DialogResult.OK) return;
	    Server server = editDlg.CreateServer();
	    AddServer(server);
	    UpdateCategoryBox(server.Category);
	}

	private void SetRowServer(Row row, Server server)
	{
	    row.Cells.Clear();
	    row.Cells.Add(new Cell(server.Name));
	    row.Cells.Add(new Cell(server.Address));
	    row.Cells.Add(new Cell(server.UseSSL ? Lang.GetString("Yes") : Lang.GetString("No")));
	    PortCollection ports = new PortCollection(server.Ports);
	    row.Cells.Add(new Cell(ports.ToString()));
	    row.Tag = server;
	}

	private void CategoryBox_SelectedIndexChanged(object sender, EventArgs e)
	{
	    ComboBox box = sender as ComboBox;
	    m_serverList.Rows.Clear();
	    // Rows are cleared first, so no selection or an unknown category leaves an empty table.
	    if (box.SelectedIndex < 0) return;
	    string category = box.Text;
	    if (!m_servers.ContainsKey(category)) return;
	    foreach (Server server in m_servers[category])
	    {
		Row row = new Row();
		SetRowServer(row, server);
		m_serverList.AddRow(row);
	    }
	}

	private void UpdateCategoryBox()
	{
	    UpdateCategoryBox(m_serverList.CategoryBox.Text);
	}
	private void UpdateCategoryBox(string select)
	{
	    m_serverList.CategoryBox.Items.Clear();
	    foreach (KeyValuePair<string, List<Server>> kvp in m_servers)
		if (kvp.Value.Count > 0 && !m_serverList.CategoryBox.Items.Contains(kvp.Key))
		    m_serverList.CategoryBox.Items.Add(kvp.Key);
	    // Sorting is applied before the lookup, so the index found refers to the sorted order.
	    m_serverList.CategoryBox.Sorted = true;
	    int selected_index = -1;
	    if (select != null)
		selected_index = m_serverList.CategoryBox.FindStringExact(select);
	    // Example: the selected text "Net" is no longer present, so FindStringExact gives -1 and
	    // the first sorted category is chosen. With no categories at all the index stays -1 and
	    // the table stays empty.
	    if (selected_index < 0 && m_serverList.CategoryBox.Items.Count > 0)
		selected_index = 0;
	    m_serverList.CategoryBox.SelectedIndex = selected_index;
	}

	private void UpdateStatusCell(Row row)
	{
	    FavoriteServer fav = row.Tag as FavoriteServer;
	    // Rows without a favorite tag or without cells are left as they are.
	    if (fav == null || row.Cells.Count < 1) return;
	    bool online = m_onlineFavorites.Contains(fav.Guid);
	    row.Cells[0].Text = online ? Lang.GetString("Connected") : Lang.GetString("Disconnected");
	    row.Cells[0].Image = ResourceHelper.GetIconAsImage(online ? "Connected" : "Disconnected");
	}

	private void SetRowFavorite(Row row, FavoriteServer fav)
	{
	    row.Cells.Clear();
	    // The "Unknown" text is a placeholder that UpdateStatusCell overwrites at the end of this
	    // method.
	    row.Cells.Add(new Cell("Unknown"));
	    row.Cells.Add(new Cell(fav.Name));
	    row.Cells.Add(new Cell(fav.Server.Name));
	    row.Cells.Add(new Cell(fav.Identity));
	    row.Cells.Add(new Cell(fav.AutoConnect ? Lang.GetString("Yes") : Lang.GetString("No")));
	    row.Tag = fav;
	    UpdateStatusCell(row);
	}

	private void m_favoriteList_DeleteBtn_Click(object sender, EventArgs e)
	{
	    if (m_favoriteList.Table.SelectedItems.Length < 1) return;
	    if (!ShowConfirm(Lang.GetString("Delete selected items?"))) return;
	    while (m_favoriteList.Table.SelectedItems.Length > 0)
	    {
		Row item = m_favoriteList.Table.SelectedItems[0];
		FavoriteServer fav = item.Tag as FavoriteServer;
		// Removal is by reference, because the row tag is the object stored in m_favorites.
		m_favorites.Remove(fav);
		m_favoriteList.Rows.Remove(item);
	    }
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
	private void m_favoriteList_EditBtn_Click(object sender, EventArgs e)
	{
	    if (m_favoriteList.Table.SelectedItems.Length < 1) return;
	    if (m_favoriteList.Table.SelectedItems.Length != 1)
	    {
		ShowInfo(Lang.GetString("Please select only one item"));
		return;
	    }
	    Row item = m_favoriteList.Table.SelectedItems[0];
	    FavoriteServer fav = item.Tag as FavoriteServer;
	    EditFavorite editDlg = new EditFavorite(fav, m_servers, m_identities, Lang);
	    if (editDlg.ShowDialog(this) != DialogResult.OK) return;
	    // As with servers, the old favorite is dropped only after OK, and the dialog's new object
	    // replaces it in both the list and the row tag.
	    m_favorites.Remove(fav);

	    fav = editDlg.CreateFavorite();
	    m_favorites.Add(fav);
	    SetRowFavorite(item, fav);
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
	private void m_favoriteList_NewBtn_Click(object sender, EventArgs e)
	{
	    EditFavorite editDlg = new EditFavorite(m_servers, m_identities, Lang);
	    if (editDlg.ShowDialog(this) != DialogResult.OK) return;
	    FavoriteServer fav = editDlg.CreateFavorite();
	    m_favorites.Add(fav);

	    Row row = new Row();
	    SetRowFavorite(row, fav);
	    m_favoriteList.AddRow(row);
	}

	public override void LoadLanguage()
	{
	    base.LoadLanguage();

	    this.Text = Lang.GetString("Servers");
	    m_tabPage1.Text = Lang.GetString("Favorites");
	    m_tabPage2.Text = Lang.GetString("Edit servers");

	    m_favoriteList.LoadLanguage(Lang);
	    m_favoriteList.NewBtn.Text = Lang.GetString("New favorite");
	    m_favoriteList.TableCols.Columns[0].Text = Lang.GetString("Status");
	    m_favoriteList.TableCols.Columns[1].Text = Lang.GetString("Name");
	    m_favoriteList.TableCols.Columns[2].Text = Lang.GetString("Server");
	    m_favoriteList.TableCols.Columns[3].Text = Lang.GetString("Identity");
	    m_favoriteList.TableCols.Columns[4].Text = Lang.GetString("Connect at startup");

	    m_serverList.LoadLanguage(Lang);
	    m_serverList.NewBtn.Text = Lang.GetString("New server");
	    m_serverList.TableCols.Columns[0].Text = Lang.GetString("Name");
	    m_serverList.TableCols.Columns[1].Text = Lang.GetString("Address");
	    m_serverList.TableCols.Columns[2].Text = "SSL";
	    m_serverList.TableCols.Columns[3].Text = Lang.GetString("Ports");

	    // Status cells are rewritten so the Connected/Disconnected text uses the new language.
	    foreach (Row row in m_favoriteList.Rows) UpdateStatusCell(row);

	    m_favoriteList.Table.NoItemsText = Lang.GetString("To connect to a new server, simply click %1 and select " +
		"the server you want to connect to.",
		Lang.GetString("New favorite"));
	}

	protected override void LoadInternal(Profile profile)
	{
	    // Identities are kept for the favorite dialogs to offer.
	    m_identities = profile.Identities.GetAll();

	    m_onlineFavorites.Clear();
	    // A favorite counts as online only if some server window carries its Guid and that
	    // window's client is connected.
	    foreach (LannoDor.Forms.ServerWindow window in ServerMgr.Instance.Servers)
		if (window.FavoriteGuid != Guid.Empty && window.IrcClient.IsConnected)
		    m_onlineFavorites.Add(window.FavoriteGuid);

	    FavoriteServer[] favs = profile.Servers.GetFavorites();
	    m_favoriteList.Rows.Clear();
	    m_favorites.Clear();
	    foreach (FavoriteServer fav in favs)
	    {
		// Clones keep edits out of the profile until SaveInternal.
		FavoriteServer myfav = fav.Clone() as FavoriteServer;
		m_favorites.Add(myfav);
		Row row = new Row();
		SetRowFavorite(row, myfav);
		m_favoriteList.AddRow(row);
	    }
	    // Sorts by column 0, the status column.
	    m_favoriteList.Table.Sort(0);

	    m_serverList.Rows.Clear();
	    m_servers.Clear();
	    foreach (Server server in profile.Servers.GetAllServers())
	    {
		// No server rows are built here. UpdateCategoryBox selects a category, and its handler
		// fills the table.
		AddServer(server.Clone() as Server);
	    }
	    UpdateCategoryBox();
	    m_serverList.Table.Sort(0);
	}

	protected override void SaveInternal(Profile profile)
	{
	    // The profile's servers are replaced wholesale: servers are added category by category in
	    // dictionary order, then favorites. The local objects themselves are passed to the
	    // profile.
	    profile.Servers.Clear();
	    foreach (List<Server> category in m_servers.Values)
	    {
		foreach (Server server in category)
		{
		    profile.Servers.AddServer(server);
		}
	    }
	    foreach (FavoriteServer fav in m_favorites)
	    {
		profile.Servers.AddFavorite(fav);
	    }
	}

	protected override void Dispose(bool disposing)
	{
	    if (disposing && (components != null)) components.Dispose();
	    base.Dispose(disposing);
	}

	/// <summary>
	/// Builds two tab pages, favorites first, each filled by a docked ListControl3. The favorites
	/// list hides its category box.
	/// </summary>
	private void InitializeComponent()
	{
	    this.m_tabPage2 = new System.Windows.Forms.TabPage();
	    this.m_serverList = new LannoDor.Options.ListControl3();
	    this.m_tabPage1 = new System.Windows.Forms.TabPage();
	    this.m_favoriteList = new LannoDor.Options.ListControl3();
	    this.m_tabControl = new System.Windows.Forms.TabControl();
	    this.m_tabPage2.SuspendLayout();
	    this.m_tabPage1.SuspendLayout();
	    this.m_tabControl.SuspendLayout();
	    this.SuspendLayout();
	    // 
	    // m_tabPage2
	    // 
	    this.m_tabPage2.Controls.Add(this.m_serverList);
	    this.m_tabPage2.Location = new System.Drawing.Point(4, 22);
	    this.m_tabPage2.Name = "m_tabPage2";
	    this.m_tabPage2.Padding = new System.Windows.Forms.Padding(3);
	    this.m_tabPage2.Size = new System.Drawing.Size(492, 274);
	    this.m_tabPage2.TabIndex = 1;
	    this.m_tabPage2.Text = "Edit servers";
	    this.m_tabPage2.UseVisualStyleBackColor = true;
	    // 
	    // m_serverList
	    // 
	    this.m_serverList.Dock = System.Windows.Forms.DockStyle.Fill;
	    this.m_serverList.Location = new System.Drawing.Point(3, 3);
	    this.m_serverList.Name = "m_serverList";
	    this.m_serverList.Size = new System.Drawing.Size(486, 268);
	    this.m_serverList.TabIndex = 0;
	    // 
	    // m_tabPage1
	    // 
	    this.m_tabPage1.Controls.Add(this.m_favoriteList);
	    this.m_tabPage1.Location = new System.Drawing.Point(4, 22);
	    this.m_tabPage1.Name = "m_tabPage1";
	    this.m_tabPage1.Padding = new System.Windows.Forms.Padding(3);
	    this.m_tabPage1.Size = new System.Drawing.Size(492, 274);
	    this.m_tabPage1.TabIndex = 0;
	    this.m_tabPage1.Text = "Favorites";
	    this.m_tabPage1.UseVisualStyleBackColor = true;
	    // 
	    // m_favoriteList
	    // 
	    this.m_favoriteList.CategoryVisible = false;
	    this.m_favoriteList.Dock = System.Windows.Forms.DockStyle.Fill;
	    this.m_favoriteList.Location = new System.Drawing.Point(3, 3);
	    this.m_favoriteList.Name = "m_favoriteList";
	    this.m_favoriteList.Size = new System.Drawing.Size(486, 268);
	    this.m_favoriteList.TabIndex = 0;
	    // 
	    // m_tabControl
	    // 
	    this.m_tabControl.Controls.Add(this.m_tabPage1);
	    this.m_tabControl.Controls.Add(this.m_tabPage2);
	    this.m_tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
	    this.m_tabControl.Location = new System.Drawing.Point(0, 0);
	    this.m_tabControl.Name = "m_tabControl";
	    this.m_tabControl.SelectedIndex = 0;
	    this.m_tabControl.TabIndex = 0;
	    // 
	    // Servers
	    // 
	    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
	    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	    this.Controls.Add(this.m_tabControl);
	    this.MinimumSize = new System.Drawing.Size(0, 0);
	    this.Name = "Servers";
	    this.m_tabPage2.ResumeLayout(false);
	    this.m_tabPage1.ResumeLayout(false);
	    this.m_tabControl.ResumeLayout(false);
	    this.ResumeLayout(false);

	}
    }
}
