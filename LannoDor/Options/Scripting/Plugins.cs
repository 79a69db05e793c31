/*
 * An options page that lists each plugin name reported by PluginMgr in a checkable table and shows
 * details of the selected plugin underneath. LoadInternal builds one row per name, checks it when
 * the profile already has that plugin added, and reads details from the plugin's XML file through
 * PluginInfo.Load. Each row carries the plugin name in its Tag and the loaded PluginInfo, which
 * may be null, in its first cell's Tag. m_plugins_SelectionChanged reads those two tags back to
 * fill the information panel. SaveInternal reads the row Tag and the first cell's check state to
 * rebuild the profile's plugin list.
 */
namespace LannoDor.Options.Scripting
{
    using System;
    using System.Windows.Forms;
    using XPTable.Editors;
    using XPTable.Events;
    using XPTable.Models;

    /// <summary>
    /// Options page control that overrides LoadInternal, SaveInternal and LoadLanguage of
    /// OptionsControl; the four table columns exist only when it is built through the OptionsForm
    /// constructor.
    /// </summary>
    public class Plugins : OptionsControl
    {
        #region " Dispose "

        /// <summary>
        /// Disposes the designer container only on explicit disposal (disposing true), then hands
        /// off to the base class for everything else.
        /// </summary>
        protected override void
            Dispose (bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }
        #endregion

        #region " Designer "

        /// <summary>
        /// Lays out a horizontal split with the plugin table in the top panel and an information
        /// group in the bottom one; the information group holds two fixed-height rows
        /// (name/version, author/webpage) above a fill area for the description.
        /// </summary>
        private void
            InitializeComponent ()
        {
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_pluginBox = new System.Windows.Forms.GroupBox();
            this.m_plugins = new XPTable.Models.Table();
            this.m_infoBox = new System.Windows.Forms.GroupBox();
            this.m_infoPanel3 = new System.Windows.Forms.Panel();
            this.m_description = new System.Windows.Forms.TextBox();
            this.m_descLabel = new System.Windows.Forms.Label();
            this.m_infoPanel2 = new System.Windows.Forms.Panel();
            this.m_webPage = new System.Windows.Forms.LinkLabel();
            this.m_webpageLabel = new System.Windows.Forms.Label();
            this.m_author = new System.Windows.Forms.Label();
            this.m_authorLabel = new System.Windows.Forms.Label();
            this.m_infoPanel1 = new System.Windows.Forms.Panel();
            this.m_version = new System.Windows.Forms.Label();
            this.m_versionLabel = new System.Windows.Forms.Label();
            this.m_name = new System.Windows.Forms.Label();
            this.m_nameLabel = new System.Windows.Forms.Label();
            this.m_rows = new XPTable.Models.TableModel();
            this.m_columns = new XPTable.Models.ColumnModel();
            // Layout is suspended on every container while properties are set and resumed at the
            // end, so docking is computed once rather than after each change.
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            this.m_pluginBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_plugins)).BeginInit();
            this.m_infoBox.SuspendLayout();
            this.m_infoPanel3.SuspendLayout();
            this.m_infoPanel2.SuspendLayout();
            this.m_infoPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_splitContainer
            // 
            this.m_splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_splitContainer.Location = new System.Drawing.Point(0, 0);
            this.m_splitContainer.Name = "m_splitContainer";
            // Horizontal orientation stacks Panel1 above Panel2, so the plugin list sits above the
            // details.
            this.m_splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.Controls.Add(this.m_pluginBox);
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.Controls.Add(this.m_infoBox);
            this.m_splitContainer.Size = new System.Drawing.Size(150, 150);
            // Of the 150-pixel height, 106 goes to the table; with the default 4-pixel splitter
            // that leaves 150 - 106 - 4 = 40 for the information group, matching its size below.
            this.m_splitContainer.SplitterDistance = 106;
            this.m_splitContainer.TabIndex = 0;
            // 
            // m_pluginBox
            // 
            this.m_pluginBox.Controls.Add(this.m_plugins);
            this.m_pluginBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pluginBox.Location = new System.Drawing.Point(0, 0);
            this.m_pluginBox.Name = "m_pluginBox";
            this.m_pluginBox.Size = new System.Drawing.Size(150, 106);
            this.m_pluginBox.TabIndex = 0;
            this.m_pluginBox.TabStop = false;
            this.m_pluginBox.Text = "Plugins";
            // 
            // m_plugins
            // 
            this.m_plugins.ColumnModel = m_columns;
            this.m_plugins.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_plugins.FullRowSelect = true;
            this.m_plugins.Location = new System.Drawing.Point(3, 16);
            this.m_plugins.Name = "m_plugins";
            this.m_plugins.Size = new System.Drawing.Size(144, 87);
            this.m_plugins.TabIndex = 0;
            // m_rows is the row store that LoadInternal fills and that SaveInternal and the
            // selection handler read.
            this.m_plugins.TableModel = this.m_rows;
            // Every selection change refreshes the information panel from the selected row's tags.
            this.m_plugins.SelectionChanged += new XPTable.Events.SelectionEventHandler(this.m_plugins_SelectionChanged);
            // 
            // m_infoBox
            // 
            this.m_infoBox.Controls.Add(this.m_infoPanel3);
            this.m_infoBox.Controls.Add(this.m_infoPanel2);
            this.m_infoBox.Controls.Add(this.m_infoPanel1);
            this.m_infoBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_infoBox.Location = new System.Drawing.Point(0, 0);
            this.m_infoBox.Name = "m_infoBox";
            this.m_infoBox.Size = new System.Drawing.Size(150, 40);
            this.m_infoBox.TabIndex = 0;
            this.m_infoBox.TabStop = false;
            this.m_infoBox.Text = "Information";
            // 
            // m_infoPanel3
            // 
            this.m_infoPanel3.Controls.Add(this.m_description);
            // Added after the text box, the label is docked first and takes the left 84 pixels;
            // the description then fills the remaining width.
            this.m_infoPanel3.Controls.Add(this.m_descLabel);
            this.m_infoPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_infoPanel3.Location = new System.Drawing.Point(3, 62);
            this.m_infoPanel3.Name = "m_infoPanel3";
            this.m_infoPanel3.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.m_infoPanel3.Size = new System.Drawing.Size(144, 0);
            this.m_infoPanel3.TabIndex = 12;
            // 
            // m_description
            // 
            this.m_description.BackColor = System.Drawing.SystemColors.Control;
            this.m_description.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_description.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_description.Location = new System.Drawing.Point(84, 5);
            this.m_description.Multiline = true;
            this.m_description.Name = "m_description";
            this.m_description.Size = new System.Drawing.Size(60, 0);
            this.m_description.TabIndex = 2;
            this.m_description.Text = "<description>";
            // 
            // m_descLabel
            // 
            this.m_descLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_descLabel.Location = new System.Drawing.Point(0, 5);
            this.m_descLabel.Name = "m_descLabel";
            this.m_descLabel.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.m_descLabel.Size = new System.Drawing.Size(84, 0);
            this.m_descLabel.TabIndex = 1;
            this.m_descLabel.Text = "Description";
            this.m_descLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_infoPanel2
            // 
            this.m_infoPanel2.Controls.Add(this.m_webPage);
            // Same last-added-first docking: m_authorLabel takes x = 0 to 84, m_author 84 to 209
            // (84 + 125), m_webpageLabel 209 to 281 (209 + 72), and m_webPage fills the rest.
            this.m_infoPanel2.Controls.Add(this.m_webpageLabel);
            this.m_infoPanel2.Controls.Add(this.m_author);
            this.m_infoPanel2.Controls.Add(this.m_authorLabel);
            this.m_infoPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_infoPanel2.Location = new System.Drawing.Point(3, 39);
            this.m_infoPanel2.Name = "m_infoPanel2";
            this.m_infoPanel2.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.m_infoPanel2.Size = new System.Drawing.Size(144, 23);
            this.m_infoPanel2.TabIndex = 11;
            // 
            // m_webPage
            // 
            this.m_webPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_webPage.Location = new System.Drawing.Point(281, 5);
            this.m_webPage.Name = "m_webPage";
            this.m_webPage.Size = new System.Drawing.Size(0, 13);
            this.m_webPage.TabIndex = 12;
            this.m_webPage.TabStop = true;
            // Placeholder text; LoadInternal calls the selection handler, which clears it before
            // the page is shown.
            this.m_webPage.Text = "linkLabel1";
            this.m_webPage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_webpageLabel
            // 
            this.m_webpageLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_webpageLabel.Location = new System.Drawing.Point(209, 5);
            this.m_webpageLabel.Name = "m_webpageLabel";
            this.m_webpageLabel.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.m_webpageLabel.Size = new System.Drawing.Size(72, 13);
            this.m_webpageLabel.TabIndex = 10;
            this.m_webpageLabel.Text = "Webpage";
            this.m_webpageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_author
            // 
            this.m_author.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_author.Location = new System.Drawing.Point(84, 5);
            this.m_author.Name = "m_author";
            this.m_author.Size = new System.Drawing.Size(125, 13);
            this.m_author.TabIndex = 9;
            this.m_author.Text = "<author>";
            this.m_author.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_authorLabel
            // 
            this.m_authorLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_authorLabel.Location = new System.Drawing.Point(0, 5);
            this.m_authorLabel.Name = "m_authorLabel";
            this.m_authorLabel.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.m_authorLabel.Size = new System.Drawing.Size(84, 13);
            this.m_authorLabel.TabIndex = 0;
            this.m_authorLabel.Text = "Author";
            this.m_authorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_infoPanel1
            // 
            this.m_infoPanel1.Controls.Add(this.m_version);
            // Mirrors the author/webpage row: name label 0 to 84, name 84 to 209, version label
            // 209 to 281, version value filling the rest.
            this.m_infoPanel1.Controls.Add(this.m_versionLabel);
            this.m_infoPanel1.Controls.Add(this.m_name);
            this.m_infoPanel1.Controls.Add(this.m_nameLabel);
            this.m_infoPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_infoPanel1.Location = new System.Drawing.Point(3, 16);
            this.m_infoPanel1.Name = "m_infoPanel1";
            this.m_infoPanel1.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.m_infoPanel1.Size = new System.Drawing.Size(144, 23);
            this.m_infoPanel1.TabIndex = 10;
            // 
            // m_version
            // 
            this.m_version.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_version.Location = new System.Drawing.Point(281, 5);
            this.m_version.Name = "m_version";
            this.m_version.Size = new System.Drawing.Size(0, 13);
            this.m_version.TabIndex = 10;
            this.m_version.Text = "<version>";
            this.m_version.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_versionLabel
            // 
            this.m_versionLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_versionLabel.Location = new System.Drawing.Point(209, 5);
            this.m_versionLabel.Name = "m_versionLabel";
            this.m_versionLabel.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.m_versionLabel.Size = new System.Drawing.Size(72, 13);
            this.m_versionLabel.TabIndex = 9;
            this.m_versionLabel.Text = "Version";
            this.m_versionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_name
            // 
            this.m_name.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_name.Location = new System.Drawing.Point(84, 5);
            this.m_name.Name = "m_name";
            this.m_name.Size = new System.Drawing.Size(125, 13);
            this.m_name.TabIndex = 8;
            this.m_name.Text = "<name>";
            this.m_name.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_nameLabel
            // 
            this.m_nameLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_nameLabel.Location = new System.Drawing.Point(0, 5);
            this.m_nameLabel.Name = "m_nameLabel";
            this.m_nameLabel.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.m_nameLabel.Size = new System.Drawing.Size(84, 13);
            this.m_nameLabel.TabIndex = 4;
            this.m_nameLabel.Text = "Name";
            this.m_nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Plugins
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.m_splitContainer);
            this.Name = "Plugins";
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.ResumeLayout(false);
            this.m_pluginBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_plugins)).EndInit();
            this.m_infoBox.ResumeLayout(false);
            this.m_infoPanel3.ResumeLayout(false);
            // Forces the description panel to lay out now, since it holds the fill-docked text
            // box.
            this.m_infoPanel3.PerformLayout();
            this.m_infoPanel2.ResumeLayout(false);
            this.m_infoPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region " Constructors "

        /// <summary>
        /// Builds only the designer layout; no columns are added and the link handler is not
        /// attached.
        /// </summary>
        public
            Plugins () : base()
        {
            this.InitializeComponent ();
        }

        /// <summary>
        /// The constructor meant for use inside an options form: after the layout it wires the link
        /// click and creates the four table columns.
        /// </summary>
        public 
            Plugins (OptionsForm form) : base (form)
        {
            this.InitializeComponent ();

            m_webPage.LinkClicked += new LinkLabelLinkClickedEventHandler (
                m_webPage_LinkClicked
            );

            // Column order here fixes the indexes used elsewhere: 0 Name, 1 Description, 2 Author,
            // 3 Version, and LoadInternal adds cells in the same order. The widths total 175 + 150
            // + 100 + 75 = 500 pixels.
            m_columns.Columns.Add (new CheckBoxColumn (
                "Name", 175
            ));

            m_columns.Columns.Add (new TextColumn (
                "Description", 150
            ));

            m_columns.Columns.Add (new TextColumn (
                "Author", 100
            ));

            m_columns.Columns.Add (new TextColumn (
                "Version", 75
            ));
        }

        #endregion

        #region " LoadLanguage "

        /// <summary>
        /// Replaces the designer's English texts with strings looked up by key, then lets the base
        /// class apply its own.
        /// </summary>
        public override void
            LoadLanguage ()
        {
            this.Text = Lang.GetString ("Plugins");

            m_authorLabel.Text = Lang.GetString ("Author");
            m_descLabel.Text = Lang.GetString ("Description");
            m_infoBox.Text = Lang.GetString ("Information");
            m_nameLabel.Text = Lang.GetString ("Name");
            m_pluginBox.Text = Lang.GetString ("Plugins");
            m_webpageLabel.Text = Lang.GetString ("Webpage");
            m_versionLabel.Text = Lang.GetString ("Version");

            // These indexes assume the four columns added by the form constructor; on an instance
            // built with the parameterless constructor the column collection is empty.
            m_columns.Columns [0].Text = Lang.GetString ("Name");
            m_columns.Columns [1].Text = Lang.GetString ("Description");
            m_columns.Columns [2].Text = Lang.GetString ("Author");
            m_columns.Columns [3].Text = Lang.GetString ("Version");

            base.LoadLanguage ();
        }

        #endregion

        #region " Event handlers "

        /// <summary>
        /// Launches whatever text the link label currently shows, which the selection handler sets
        /// to the plugin's WebPage value.
        /// </summary>
        private void
            m_webPage_LinkClicked (
                object sender,
                System.Windows.Forms.LinkLabelLinkClickedEventArgs e
            )
        {
            try {
                // Process.Start hands the string to the shell, so the link's display text itself
                // must be something the shell can open.
                System.Diagnostics.Process.Start (
                    (sender as LinkLabel).Text
                );
            }
            catch (Exception ex) {
                // Any failure to start is reported in a modal error box owned by this control
                // instead of propagating out of the click event.
                MessageBox.Show (
                    this,
                    ex.Message,
                    _L.Get (   "Error"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
            }
        }
        #endregion

        #region " LoadInternal "

        /// <summary>
        /// Adds one row per plugin name from PluginMgr, filling it from the plugin's descriptor
        /// when one loads and from the bare name when it doesn't.
        /// </summary>
        protected override void
            LoadInternal (LannoDor.Settings.Profile profile)
        {
            string [] plugins = PluginMgr.Instance.GetNames ();

            foreach (string plugin in plugins) {
                // The row's initial check state comes from whether the profile already lists this
                // plugin.
                bool isAdded = profile.IsPluginAdded (plugin);
                // The descriptor is looked up by the plugin name plus ".xml" in the Plugins
                // folder, e.g. plugin "Foo" looks for "Foo.xml".
                string file = MainForm.Instance.FindFile (
                    plugin + ".xml", "Plugins"
                );

                // A null result is handled by the else branch, so a plugin without a readable
                // descriptor still appears and can be checked.
                PluginInfo info = PluginInfo.Load (file);

                Row r = new Row ();

                if (info != null) {
                    // Only the first line of the description goes into the table; Trim also strips
                    // the trailing '\r' left by CRLF text, e.g. "Adds logging.\r\nMore text"
                    // becomes "Adds logging.".
                    string [] lines = info.Description.Split (new char [] { '\n' });
                    string line = (lines.Length > 0) ? lines [0].Trim () : string.Empty;
                    // This Cell constructor takes the check state, making the Name cell the
                    // checkable one.
                    r.Cells.Add (new Cell (info.Name, isAdded));
                    r.Cells.Add (new Cell (line));
                    r.Cells.Add (new Cell (info.Author));
                    r.Cells.Add (new Cell (info.Version.ToString ()));
                }
                else {
                    // Without a descriptor, the raw plugin name is shown and the other three cells
                    // are empty, so every row still has four cells for the four columns.
                    r.Cells.Add (new Cell (plugin, isAdded));
                    r.Cells.Add (new Cell (string.Empty));
                    r.Cells.Add (new Cell (string.Empty));
                    r.Cells.Add (new Cell (string.Empty));
                }

                // The row Tag holds the plugin name that SaveInternal writes back, independent of
                // the display name in the cell, which may differ.
                r.Tag = plugin;
                // The first cell's Tag holds the PluginInfo (or null) that the selection handler
                // shows; it is read as PluginInfo there.
                r.Cells [0].Tag = info;
                m_rows.Rows.Add (r);
            }

            // Rows are sorted by the Name column (index 0).
            m_plugins.Sort (0);
            // Called directly with nulls to clear the placeholder texts; the handler uses neither
            // argument.
            m_plugins_SelectionChanged (
                null,
                null
            );
        }
        #endregion

        #region " SaveInternal "

        /// <summary>
        /// Rebuilds the profile's plugin list from the table: after ClearPlugins, only rows whose
        /// Name cell is checked are added back, by the name stored in the row Tag.
        /// </summary>
        protected override void
            SaveInternal (LannoDor.Settings.Profile profile)
        {
            profile.ClearPlugins ();

            foreach (Row r in m_rows.Rows) {
                // Rows whose Tag isn't a string yield null here and are skipped by the check
                // below.
                string plugin = r.Tag as string;

                if (r.Cells [0].Checked && plugin != null)
                    profile.AddPlugin (plugin);
            }
        }
        #endregion

        #region "  Private members "

        #region " Events "

        #region " m_plugins_SelectionChanged "

        /// <summary>
        /// Clears all detail fields first, so an empty or multi-row selection leaves the panel
        /// blank; only exactly one selected row fills it.
        /// </summary>
        private void
            m_plugins_SelectionChanged (
                object sender,
                SelectionEventArgs e
            )
        {
            m_name.Text = string.Empty;
            m_webPage.Text = string.Empty;
            m_version.Text = string.Empty;
            m_author.Text = string.Empty;
            m_description.Text = string.Empty;

            if (m_plugins.SelectedItems.Length == 1) {
                // The two tags set in LoadInternal are read back here: the plugin name from the
                // row and the PluginInfo from its first cell.
                string plugin = m_plugins.SelectedItems [0].Tag as string;
                PluginInfo info = m_plugins.SelectedItems [0].Cells [0].Tag as PluginInfo;

                if (info != null) {
                    m_name.Text = info.Name;
                    // The web page lands in the link label's text, which is exactly what the click
                    // handler passes to Process.Start.
                    m_webPage.Text = info.WebPage;
                    m_version.Text = info.Version.ToString ();
                    m_author.Text = info.Author;
                    m_description.Text = info.Description;
                }
                else {
                    // Without a descriptor only the plugin name is shown; the other fields stay
                    // empty.
                    m_name.Text = plugin;
                }
            }
        }
        #endregion
        #endregion

        #region " Fields "

        /// <summary>
        /// Designer component container, released in Dispose when not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private SplitContainer m_splitContainer;
        private GroupBox m_pluginBox;
        private GroupBox m_infoBox;

        /// <summary>
        /// The plugin list; its rows come from m_rows and its columns from m_columns.
        /// </summary>
        private XPTable.Models.Table m_plugins;
        private Label m_nameLabel;
        private Label m_authorLabel;
        private Panel m_infoPanel1;
        private Panel m_infoPanel3;
        private Panel m_infoPanel2;
        private Label m_webpageLabel;
        private Label m_author;
        private Label m_versionLabel;
        private Label m_name;
        private TextBox m_description;
        private LinkLabel m_webPage;
        private Label m_version;
        private Label m_descLabel;

        /// <summary>
        /// Columns in fixed order Name, Description, Author, Version, created only by the
        /// OptionsForm constructor.
        /// </summary>
        private ColumnModel m_columns;
        /// <summary>
        /// One row per plugin, tagged with the plugin name, with the PluginInfo on its first cell.
        /// </summary>
        private TableModel m_rows;
        #endregion
        #endregion
    }
}
