namespace LannoDor.Options.Connection
{
    partial class Channels
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_treeView = new System.Windows.Forms.TreeView();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.m_addCategoryBtn = new System.Windows.Forms.Button();
            this.m_removeCategoryBtn = new System.Windows.Forms.Button();
            this.m_editCategoryBtn = new System.Windows.Forms.Button();
            this.m_table = new XPTable.Models.Table();
            this.m_columnModel = new XPTable.Models.ColumnModel();
            this.m_tableModel = new XPTable.Models.TableModel();
            this.m_topPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_addBtn = new System.Windows.Forms.Button();
            this.m_editBtn = new System.Windows.Forms.Button();
            this.m_removeBtn = new System.Windows.Forms.Button();
            this.m_hideEmptyCheck = new System.Windows.Forms.CheckBox();
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_table)).BeginInit();
            this.m_topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_splitContainer
            // 
            this.m_splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.m_splitContainer.Location = new System.Drawing.Point(0, 0);
            this.m_splitContainer.Name = "m_splitContainer";
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.Controls.Add(this.m_treeView);
            this.m_splitContainer.Panel1.Controls.Add(this.flowLayoutPanel1);
            this.m_splitContainer.Panel1MinSize = 140;
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.Controls.Add(this.m_table);
            this.m_splitContainer.Panel2.Controls.Add(this.m_topPanel);
            this.m_splitContainer.Size = new System.Drawing.Size(500, 300);
            this.m_splitContainer.SplitterDistance = 180;
            this.m_splitContainer.TabIndex = 2;
            // 
            // m_treeView
            // 
            this.m_treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_treeView.Location = new System.Drawing.Point(0, 30);
            this.m_treeView.Name = "m_treeView";
            this.m_treeView.Size = new System.Drawing.Size(180, 270);
            this.m_treeView.TabIndex = 4;
            this.m_treeView.Visible = true;
            this.m_treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this._TreeView_AfterSelect);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.m_addCategoryBtn);
            this.flowLayoutPanel1.Controls.Add(this.m_removeCategoryBtn);
            this.flowLayoutPanel1.Controls.Add(this.m_editCategoryBtn);
            this.flowLayoutPanel1.Controls.Add(this.m_hideEmptyCheck);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(180, 30);
            this.flowLayoutPanel1.TabIndex = 6;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // m_addCategoryBtn
            // 
            this.m_addCategoryBtn.Location = new System.Drawing.Point(3, 3);
            this.m_addCategoryBtn.Name = "m_addCategoryBtn";
            this.m_addCategoryBtn.Size = new System.Drawing.Size(23, 23);
            this.m_addCategoryBtn.TabIndex = 0;
            this.m_addCategoryBtn.Text = "+";
            this.m_addCategoryBtn.UseVisualStyleBackColor = true;
            this.m_addCategoryBtn.Click += new System.EventHandler(this._AddCategory_Click);
            // 
            // m_removeCategoryBtn
            // 
            this.m_removeCategoryBtn.Location = new System.Drawing.Point(32, 3);
            this.m_removeCategoryBtn.Name = "m_removeCategoryBtn";
            this.m_removeCategoryBtn.Size = new System.Drawing.Size(23, 23);
            this.m_removeCategoryBtn.TabIndex = 2;
            this.m_removeCategoryBtn.Text = "-";
            this.m_removeCategoryBtn.UseVisualStyleBackColor = true;
            this.m_removeCategoryBtn.Click += new System.EventHandler(this._RemoveCategory_Click);
            // 
            // m_editCategoryBtn
            // 
            this.m_editCategoryBtn.AutoSize = true;
            this.m_editCategoryBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_editCategoryBtn.Location = new System.Drawing.Point(61, 3);
            this.m_editCategoryBtn.Name = "m_editCategoryBtn";
            this.m_editCategoryBtn.Size = new System.Drawing.Size(35, 23);
            this.m_editCategoryBtn.TabIndex = 3;
            this.m_editCategoryBtn.Text = "Edit";
            this.m_editCategoryBtn.UseVisualStyleBackColor = true;
            this.m_editCategoryBtn.Click += new System.EventHandler(this._EditCategory_Click);
            // 
            // m_table
            // 
            this.m_table.ColumnModel = this.m_columnModel;
            this.m_table.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_table.FullRowSelect = true;
            this.m_table.Location = new System.Drawing.Point(0, 29);
            this.m_table.Name = "m_table";
            this.m_table.Size = new System.Drawing.Size(316, 271);
            this.m_table.TabIndex = 4;
            this.m_table.TableModel = this.m_tableModel;
            // 
            // m_topPanel
            // 
            this.m_topPanel.AutoSize = true;
            this.m_topPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_topPanel.Controls.Add(this.m_addBtn);
            this.m_topPanel.Controls.Add(this.m_editBtn);
            this.m_topPanel.Controls.Add(this.m_removeBtn);
            this.m_topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_topPanel.Location = new System.Drawing.Point(0, 0);
            this.m_topPanel.Name = "m_topPanel";
            this.m_topPanel.Size = new System.Drawing.Size(316, 29);
            this.m_topPanel.TabIndex = 5;
            this.m_topPanel.WrapContents = false;
            // 
            // m_addBtn
            // 
            this.m_addBtn.AutoSize = true;
            this.m_addBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_addBtn.Location = new System.Drawing.Point(3, 3);
            this.m_addBtn.Name = "m_addBtn";
            this.m_addBtn.Size = new System.Drawing.Size(36, 23);
            this.m_addBtn.TabIndex = 0;
            this.m_addBtn.Text = "Add";
            this.m_addBtn.UseVisualStyleBackColor = true;
            this.m_addBtn.Click += new System.EventHandler(this._Add_Click);
            // 
            // m_editBtn
            // 
            this.m_editBtn.AutoSize = true;
            this.m_editBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_editBtn.Location = new System.Drawing.Point(45, 3);
            this.m_editBtn.Name = "m_editBtn";
            this.m_editBtn.Size = new System.Drawing.Size(35, 23);
            this.m_editBtn.TabIndex = 2;
            this.m_editBtn.Text = "Edit";
            this.m_editBtn.UseVisualStyleBackColor = true;
            this.m_editBtn.Click += new System.EventHandler(this._Edit_Click);
            // 
            // m_removeBtn
            // 
            this.m_removeBtn.AutoSize = true;
            this.m_removeBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_removeBtn.Location = new System.Drawing.Point(86, 3);
            this.m_removeBtn.Name = "m_removeBtn";
            this.m_removeBtn.Size = new System.Drawing.Size(57, 23);
            this.m_removeBtn.TabIndex = 1;
            this.m_removeBtn.Text = "Remove";
            this.m_removeBtn.UseVisualStyleBackColor = true;
            this.m_removeBtn.Click += new System.EventHandler(this._Remove_Click);
            // 
            // m_hideEmptyCheck
            // 
            this.m_hideEmptyCheck.Location = new System.Drawing.Point(102, 3);
            this.m_hideEmptyCheck.Name = "m_hideEmptyCheck";
            this.m_hideEmptyCheck.Size = new System.Drawing.Size(172, 24);
            this.m_hideEmptyCheck.TabIndex = 4;
            this.m_hideEmptyCheck.Text = "Hide empty";
            this.m_hideEmptyCheck.UseVisualStyleBackColor = true;
            this.m_hideEmptyCheck.Visible = false;
            // 
            // Channels
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.m_splitContainer);
            this.Name = "Channels";
            this.Size = new System.Drawing.Size(500, 300);
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel1.PerformLayout();
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.Panel2.PerformLayout();
            this.m_splitContainer.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_table)).EndInit();
            this.m_topPanel.ResumeLayout(false);
            this.m_topPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer m_splitContainer;
        private System.Windows.Forms.Button m_editBtn;
        private System.Windows.Forms.Button m_removeBtn;
        private System.Windows.Forms.Button m_addBtn;
        private System.Windows.Forms.TreeView m_treeView;
        private System.Windows.Forms.Button m_removeCategoryBtn;
        private System.Windows.Forms.Button m_addCategoryBtn;
        private System.Windows.Forms.Button m_editCategoryBtn;
        private XPTable.Models.Table m_table;
        private XPTable.Models.ColumnModel m_columnModel;
        private XPTable.Models.TableModel m_tableModel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel m_topPanel;
        private System.Windows.Forms.CheckBox m_hideEmptyCheck;
    }
}
