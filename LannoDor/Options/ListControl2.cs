/*
 * A base options page that lays out a top strip with New, Edit and Delete buttons and a category
 * label and dropdown, above a grid that fills the rest of the control. Subclasses reach these
 * controls only through the protected properties. They add grid columns with AddColumn and can
 * hide the category pair with SetCategoryVisible. Both constructors build the layout the same way;
 * the one that takes a form also passes it to the OptionsControl base. LoadLanguage sets the
 * shared captions before the base runs its own step.
 */
using Welsabex.Plugins;
using global::XPTable.Models;
using global::System.ComponentModel;
using global::System.Drawing;
using global::System.Windows.Forms;

namespace LannoDor.Options
{
    /// <summary>
    /// This is a special class for OptionsControl<br />
    /// It creates its own layout and comes with a table and main buttons
    /// </summary>
    public class ListControl2 : OptionsControl
    {
        private global::System.ComponentModel.IContainer components;
        private global::XPTable.Models.TableModel m_tableModel;
        private global::XPTable.Models.ColumnModel m_columnModel;
        /// <summary>
        /// The strip has five columns: four fixed 75-pixel cells for New, Edit, Delete and the
        /// category label, and a last auto-sized cell for the dropdown.
        /// </summary>
        private global::System.Windows.Forms.TableLayoutPanel m_tableLayoutPanel;
        private global::System.Windows.Forms.Button m_newBtn;
        /// <summary>
        /// DropDownList lets the user pick only an existing entry, not type free text.
        /// </summary>
        private global::System.Windows.Forms.ComboBox m_category;
        private global::System.Windows.Forms.Label m_categoryLabel;
        private global::System.Windows.Forms.Button m_editBtn;
        private global::System.Windows.Forms.Button m_deleteBtn;
        private global::XPTable.Models.Table m_table;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// m_table is added before the panel. WinForms docks the later-added control first, so the
        /// panel claims its 32-pixel top strip and the table fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_tableModel = new global::XPTable.Models.TableModel();
            this.m_columnModel = new global::XPTable.Models.ColumnModel();
            this.m_tableLayoutPanel = new global::System.Windows.Forms.TableLayoutPanel();
            this.m_newBtn = new global::System.Windows.Forms.Button();
            this.m_category = new global::System.Windows.Forms.ComboBox();
            this.m_categoryLabel = new global::System.Windows.Forms.Label();
            this.m_editBtn = new global::System.Windows.Forms.Button();
            this.m_deleteBtn = new global::System.Windows.Forms.Button();
            this.m_table = new global::XPTable.Models.Table();
            this.m_tableLayoutPanel.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.m_table)).BeginInit();
            this.SuspendLayout();
            this.m_tableLayoutPanel.ColumnCount = 5;
            this.m_tableLayoutPanel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 75F));
            this.m_tableLayoutPanel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 75F));
            this.m_tableLayoutPanel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 75F));
            this.m_tableLayoutPanel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 75F));
            this.m_tableLayoutPanel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
            this.m_tableLayoutPanel.Controls.Add(this.m_newBtn, 0, 0);
            this.m_tableLayoutPanel.Controls.Add(this.m_category, 4, 0);
            this.m_tableLayoutPanel.Controls.Add(this.m_categoryLabel, 3, 0);
            this.m_tableLayoutPanel.Controls.Add(this.m_editBtn, 1, 0);
            this.m_tableLayoutPanel.Controls.Add(this.m_deleteBtn, 2, 0);
            this.m_tableLayoutPanel.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.m_tableLayoutPanel.Location = new global::System.Drawing.Point(0, 0);
            this.m_tableLayoutPanel.Name = "m_tableLayoutPanel";
            this.m_tableLayoutPanel.Padding = new global::System.Windows.Forms.Padding(0, 0, 0, 3);
            this.m_tableLayoutPanel.RowCount = 1;
            this.m_tableLayoutPanel.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tableLayoutPanel.Size = new global::System.Drawing.Size(500, 32);
            this.m_tableLayoutPanel.TabIndex = 0;
            // 
            // m_newBtn
            // 
            this.m_newBtn.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.m_newBtn.Location = new global::System.Drawing.Point(3, 3);
            this.m_newBtn.Name = "m_newBtn";
            this.m_newBtn.Size = new global::System.Drawing.Size(69, 23);
            this.m_newBtn.TabIndex = 2;
            this.m_newBtn.Text = "New";
            this.m_newBtn.UseVisualStyleBackColor = true;
            // 
            // m_category
            // 
            this.m_category.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.m_category.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_category.FormattingEnabled = true;
            this.m_category.Location = new global::System.Drawing.Point(304, 4);
            this.m_category.Margin = new global::System.Windows.Forms.Padding(4);
            this.m_category.Name = "m_category";
            this.m_category.Size = new global::System.Drawing.Size(192, 21);
            this.m_category.TabIndex = 1;
            // 
            // m_categoryLabel
            // 
            this.m_categoryLabel.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.m_categoryLabel.Location = new global::System.Drawing.Point(228, 0);
            this.m_categoryLabel.Name = "m_categoryLabel";
            this.m_categoryLabel.Size = new global::System.Drawing.Size(69, 29);
            this.m_categoryLabel.TabIndex = 0;
            this.m_categoryLabel.Text = "Category";
            this.m_categoryLabel.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_editBtn
            // 
            this.m_editBtn.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.m_editBtn.Location = new global::System.Drawing.Point(78, 3);
            this.m_editBtn.Name = "m_editBtn";
            this.m_editBtn.Size = new global::System.Drawing.Size(69, 23);
            this.m_editBtn.TabIndex = 3;
            this.m_editBtn.Text = "Edit";
            this.m_editBtn.UseVisualStyleBackColor = true;
            // 
            // m_deleteBtn
            // 
            this.m_deleteBtn.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.m_deleteBtn.Location = new global::System.Drawing.Point(153, 3);
            this.m_deleteBtn.Name = "m_deleteBtn";
            this.m_deleteBtn.Size = new global::System.Drawing.Size(69, 23);
            this.m_deleteBtn.TabIndex = 4;
            this.m_deleteBtn.Text = "Delete";
            this.m_deleteBtn.UseVisualStyleBackColor = true;
            // 
            // m_table
            // 
            this.m_table.ColumnModel = this.m_columnModel;
            this.m_table.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.m_table.FullRowSelect = true;
            this.m_table.Location = new global::System.Drawing.Point(0, 32);
            this.m_table.Name = "m_table";
            this.m_table.Size = new global::System.Drawing.Size(500, 268);
            this.m_table.TabIndex = 2;
            this.m_table.TableModel = this.m_tableModel;
            // 
            // ListControl2
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_table);
            this.Controls.Add(this.m_tableLayoutPanel);
            this.Name = "ListControl2";
            this.m_tableLayoutPanel.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.m_table)).EndInit();
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Table - list of items to manage 
        /// </summary>
        protected global::XPTable.Models.Table Table
        {
            get { return m_table; }
        }
        /// <summary>
        /// Model class that manages rows
        /// </summary>
        protected global::XPTable.Models.TableModel TableRows
        {
            get { return m_tableModel; }
        }
        /// <summary>
        /// Model class that manages columns 
        /// </summary>
        protected global::XPTable.Models.ColumnModel TableCols
        {
            get { return m_columnModel; }
        }
        /// <summary>
        /// Table layout panel - a panel on top with buttons and category box
        /// </summary>
        protected global::System.Windows.Forms.TableLayoutPanel LayoutPanel
        {
            get { return m_tableLayoutPanel; }
        }
        /// <summary>
        /// A button to create new item
        /// </summary>
        protected global::System.Windows.Forms.Button NewBtn
        {
            get { return m_newBtn; }
        }
        /// <summary>
        /// A button to edit selected items
        /// </summary>
        protected global::System.Windows.Forms.Button EditBtn
        {
            get { return m_editBtn; }
        }
        /// <summary>
        /// A button to delete selected items
        /// </summary>
        protected global::System.Windows.Forms.Button DeleteBtn
        {
            get { return m_deleteBtn; }
        }
        /// <summary>
        /// Category box list
        /// </summary>
        protected global::System.Windows.Forms.ComboBox CategoryBox
        {
            get { return m_category; }
        }
        /// <summary>
        /// Category label
        /// </summary>
        protected global::System.Windows.Forms.Label CategoryLabel
        {
            get { return m_categoryLabel; }
        }
        /// <summary>
        /// Add a TextColumn to Table
        /// </summary>
        /// <param name="obj">Object, obj.ToString() is used as column name</param>
        /// <param name="width">Column width</param>
        /// <returns>id of inserted column</returns>
        protected int AddColumn(object obj, int width)
        {
            // Columns added through this overload cannot be edited.
            return AddColumn(obj, width, false);
        }
        /// <summary>
        /// Add a TextColumn to Table
        /// </summary>
        /// <param name="obj">Object, obj.ToString() is used as column name</param>
        /// <param name="width">Column width</param>
        /// <param name="editable">Allow editing</param>
        /// <returns>id of inserted column</returns>
        protected int AddColumn(object obj, int width, bool editable)
        {
            // The header text is obj.ToString(), so a null obj throws. The return value is
            // whatever ColumnModel.Columns.Add returns.
            Column column = new TextColumn(obj.ToString(), width);
            column.Editable = editable;
            return TableCols.Columns.Add(column);
        }
        /// <summary>
        /// Set the category controls (the upper right category choice) visibility
        /// </summary>
        /// <param name="visible">Visible?</param>
        protected void SetCategoryVisible(bool visible)
        {
            // The label and dropdown are toggled together. The label's cell has an absolute width,
            // so it keeps its 75 pixels even when hidden, and the buttons do not shift.
            CategoryLabel.Visible = visible;
            CategoryBox.Visible = visible;
        }
        /// <summary>
        /// Initializes a new instance of the ListControl2 class.
        /// </summary>
        public ListControl2() : base()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Initializes a new instance of the ListControl2 class.
        /// </summary>
        /// <param name="form">Form that the user control is on</param>
        public ListControl2(OptionsForm form) : base(form)
        {
            InitializeComponent();
        }
        /// <summary>
        /// The toolbar captions and the empty-table text are replaced first, then the base step
        /// runs. A subclass override should call this method to keep these captions localized.
        /// </summary>
        public override void LoadLanguage()
        {
            NewBtn.Text = Lang.GetString("New");
            EditBtn.Text = Lang.GetString("Edit");
            DeleteBtn.Text = Lang.GetString("Delete");
            CategoryLabel.Text = Lang.GetString("Category");
            Table.NoItemsText = Lang.GetString("There are no items in this view");
            base.LoadLanguage();
        }
    }
}
