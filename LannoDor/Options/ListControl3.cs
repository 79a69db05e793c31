/*
 * A reusable list panel with New, Edit and Delete buttons and a category drop-down in a strip
 * above an XPTable grid that fills the rest. The designer method builds the layout, and the
 * constructor then applies the category visibility flag. Callers reach the inner controls through
 * read-only properties, add columns and rows through the helper methods, and call LoadLanguage to
 * replace the fixed English captions. No button or combo handlers are attached here, so the host
 * wires them through the exposed controls.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace LannoDor.Options {
	public class ListControl3 : UserControl {
		#region Fields

		/// <summary>
		/// Backs CategoryVisible; starts true so the label and combo show unless a host hides them.
		/// </summary>
		bool m_categoryVisible = true;
		private System.ComponentModel.IContainer components;
		private XPTable.Models.TableModel m_tableModel;
		private XPTable.Models.ColumnModel m_columnModel;
		private XPTable.Models.Table m_table;
		private Panel m_topPanel;
		private Panel m_selectPanel;
		private ComboBox m_category;
		private Label m_categoryLabel;
		private FlowLayoutPanel flowLayoutPanel1;
		private Button m_newBtn;
		private Button m_editBtn;
		private Button m_deleteBtn;

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.m_tableModel = new XPTable.Models.TableModel();
			this.m_columnModel = new XPTable.Models.ColumnModel();
			this.m_table = new XPTable.Models.Table();
			this.m_topPanel = new System.Windows.Forms.Panel();
			this.m_selectPanel = new System.Windows.Forms.Panel();
			this.m_category = new System.Windows.Forms.ComboBox();
			this.m_categoryLabel = new System.Windows.Forms.Label();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.m_newBtn = new System.Windows.Forms.Button();
			this.m_editBtn = new System.Windows.Forms.Button();
			this.m_deleteBtn = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.m_table)).BeginInit();
			this.m_topPanel.SuspendLayout();
			this.m_selectPanel.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_table
			// 
			this.m_table.ColumnModel = this.m_columnModel;
			this.m_table.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_table.FullRowSelect = true;
			this.m_table.Location = new System.Drawing.Point(0, 31);
			this.m_table.Name = "m_table";
			this.m_table.Size = new System.Drawing.Size(434, 216);
			this.m_table.TabIndex = 6;
			this.m_table.TableModel = this.m_tableModel;
			// 
			// m_topPanel
			// 
			this.m_topPanel.Controls.Add(this.m_selectPanel);
			this.m_topPanel.Controls.Add(this.m_categoryLabel);
			this.m_topPanel.Controls.Add(this.flowLayoutPanel1);
			this.m_topPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_topPanel.Location = new System.Drawing.Point(0, 0);
			this.m_topPanel.Name = "m_topPanel";
			this.m_topPanel.Size = new System.Drawing.Size(434, 31);
			this.m_topPanel.TabIndex = 3;
			// 
			// m_selectPanel
			// 
			this.m_selectPanel.Controls.Add(this.m_category);
			this.m_selectPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_selectPanel.Location = new System.Drawing.Point(203, 0);
			this.m_selectPanel.Name = "m_selectPanel";
			this.m_selectPanel.Padding = new System.Windows.Forms.Padding(5);
			this.m_selectPanel.Size = new System.Drawing.Size(231, 31);
			this.m_selectPanel.TabIndex = 1;
			// 
			// m_category
			// 
			this.m_category.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_category.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_category.FormattingEnabled = true;
			this.m_category.Location = new System.Drawing.Point(5, 5);
			this.m_category.Margin = new System.Windows.Forms.Padding(4);
			this.m_category.Name = "m_category";
			this.m_category.Size = new System.Drawing.Size(221, 21);
			this.m_category.TabIndex = 5;
			// 
			// m_categoryLabel
			// 
			this.m_categoryLabel.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_categoryLabel.Location = new System.Drawing.Point(140, 0);
			this.m_categoryLabel.Name = "m_categoryLabel";
			this.m_categoryLabel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 2);
			this.m_categoryLabel.Size = new System.Drawing.Size(63, 31);
			this.m_categoryLabel.TabIndex = 2;
			this.m_categoryLabel.Text = "Category";
			this.m_categoryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel1.Controls.Add(this.m_newBtn);
			this.flowLayoutPanel1.Controls.Add(this.m_editBtn);
			this.flowLayoutPanel1.Controls.Add(this.m_deleteBtn);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(140, 31);
			this.flowLayoutPanel1.TabIndex = 3;
			this.flowLayoutPanel1.WrapContents = false;
			// 
			// m_newBtn
			// 
			this.m_newBtn.AutoSize = true;
			this.m_newBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.m_newBtn.Location = new System.Drawing.Point(3, 3);
			this.m_newBtn.Name = "m_newBtn";
			this.m_newBtn.Size = new System.Drawing.Size(39, 23);
			this.m_newBtn.TabIndex = 2;
			this.m_newBtn.Text = "New";
			this.m_newBtn.UseVisualStyleBackColor = true;
			// 
			// m_editBtn
			// 
			this.m_editBtn.AutoSize = true;
			this.m_editBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.m_editBtn.Location = new System.Drawing.Point(48, 3);
			this.m_editBtn.Name = "m_editBtn";
			this.m_editBtn.Size = new System.Drawing.Size(35, 23);
			this.m_editBtn.TabIndex = 3;
			this.m_editBtn.Text = "Edit";
			this.m_editBtn.UseVisualStyleBackColor = true;
			// 
			// m_deleteBtn
			// 
			this.m_deleteBtn.AutoSize = true;
			this.m_deleteBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.m_deleteBtn.Location = new System.Drawing.Point(89, 3);
			this.m_deleteBtn.Name = "m_deleteBtn";
			this.m_deleteBtn.Size = new System.Drawing.Size(48, 23);
			this.m_deleteBtn.TabIndex = 4;
			this.m_deleteBtn.Text = "Delete";
			this.m_deleteBtn.UseVisualStyleBackColor = true;
			// 
			// ListControl3
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_table);
			this.Controls.Add(this.m_topPanel);
			this.Name = "ListControl3";
			this.Size = new System.Drawing.Size(434, 247);
			((System.ComponentModel.ISupportInitialize)(this.m_table)).EndInit();
			this.m_topPanel.ResumeLayout(false);
			this.m_topPanel.PerformLayout();
			this.m_selectPanel.ResumeLayout(false);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion


		#region Ctor
		public ListControl3() {
			InitializeComponent();
			// Must follow InitializeComponent, because SetCategoryVisible touches the label and
			// combo, which are null until then.
			SetCategoryVisible(CategoryVisible);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Matches the field's initial value, so the designer only writes this property when it is
		/// set to false.
		/// </summary>
		[DefaultValue(true)]
		public bool CategoryVisible {
			get { return m_categoryVisible; }
			// Goes through SetCategoryVisible so the field and both controls' Visible flags stay
			// in step.
			set { SetCategoryVisible(value); }
		}

		public XPTable.Models.Table Table { get { return m_table; } }

		public XPTable.Models.TableModel TableRows { get { return m_tableModel; } }

		public XPTable.Models.ColumnModel TableCols { get { return m_columnModel; } }

		public XPTable.Models.RowCollection Rows { get { return m_tableModel.Rows; } }

		public XPTable.Models.ColumnCollection Cols { get { return m_columnModel.Columns; } }

		public Panel TopPanel { get { return m_topPanel; } }

		public Button NewBtn {
			get { return m_newBtn; }
		}

		public Button EditBtn {
			get { return m_editBtn; }
		}

		public Button DeleteBtn {
			get { return m_deleteBtn; }
		}

		public ComboBox CategoryBox {
			get { return m_category; }
		}

		public Label CategoryLabel {
			get { return m_categoryLabel; }
		}

		#endregion

		#region Public Methods

		public int AddColumn(XPTable.Models.Column col) {
			return TableCols.Columns.Add(col);
		}

		public int AddColumn(object obj, int width) {
			// Columns added this way are read-only.
			return AddColumn(obj, width, false);
		}

		/// <summary>
		/// The header text is obj.ToString(), so obj must not be null; the returned value is the
		/// new column's index.
		/// </summary>
		public int AddColumn(object obj, int width, bool editable) {
			XPTable.Models.Column col = new XPTable.Models.TextColumn(obj.ToString(), width);
			col.Editable = editable;
			return TableCols.Columns.Add(col);
		}

		public int AddRow(XPTable.Models.Row row) {
			return m_tableModel.Rows.Add(row);
		}

		public void RemoveRow(XPTable.Models.Row row) {
			m_tableModel.Rows.Remove(row);
		}

		#endregion

		private void SetCategoryVisible(bool visible) {
			CategoryLabel.Visible = visible;
			CategoryBox.Visible = visible;
			m_categoryVisible = visible;
		}

		/// <summary>
		/// Each string is looked up by its English text as the key; the last line sets the message
		/// the grid shows when it has no rows.
		/// </summary>
		public void LoadLanguage(Welsabex.Common.Localization.Language Lang) {
			NewBtn.Text = Lang.GetString("New");
			EditBtn.Text = Lang.GetString("Edit");
			DeleteBtn.Text = Lang.GetString("Delete");
			CategoryLabel.Text = Lang.GetString("Category");

			Table.NoItemsText = Lang.GetString("There are no items in this view");
		}
	}
}
