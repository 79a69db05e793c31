namespace LannoDor.Options.ContactList
{
    partial class EditGroup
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_okBtn = new System.Windows.Forms.Button();
            this.m_cancelBtn = new System.Windows.Forms.Button();
            this.m_tabs = new System.Windows.Forms.TabControl();
            this.m_tabGeneral = new System.Windows.Forms.TabPage();
            this.m_desc = new System.Windows.Forms.TextBox();
            this.m_descLabel = new System.Windows.Forms.Label();
            this.m_name = new System.Windows.Forms.TextBox();
            this.m_nameLabel = new System.Windows.Forms.Label();
            this.m_tabMembers = new System.Windows.Forms.TabPage();
            this.m_memberTable = new XPTable.Models.Table();
            this.m_memberColumnModel = new XPTable.Models.ColumnModel();
            this.m_memberTableModel = new XPTable.Models.TableModel();
            this.m_userSelect = new System.Windows.Forms.ComboBox();
            this.m_addMemberBtn = new System.Windows.Forms.Button();
            this.m_removeMemberBtn = new System.Windows.Forms.Button();
            this.m_tabOptions = new System.Windows.Forms.TabPage();
            this.m_tabCmd = new System.Windows.Forms.TabPage();
            this.m_tabs.SuspendLayout();
            this.m_tabGeneral.SuspendLayout();
            this.m_tabMembers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_memberTable)).BeginInit();
            this.SuspendLayout();
            // 
            // m_okBtn
            // 
            this.m_okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_okBtn.Location = new System.Drawing.Point(229, 356);
            this.m_okBtn.Name = "m_okBtn";
            this.m_okBtn.Size = new System.Drawing.Size(75, 23);
            this.m_okBtn.TabIndex = 0;
            this.m_okBtn.Text = "OK";
            this.m_okBtn.UseVisualStyleBackColor = true;
            this.m_okBtn.Click += new System.EventHandler(this.m_okBtn_Click);
            // 
            // m_cancelBtn
            // 
            this.m_cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelBtn.Location = new System.Drawing.Point(310, 356);
            this.m_cancelBtn.Name = "m_cancelBtn";
            this.m_cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.m_cancelBtn.TabIndex = 1;
            this.m_cancelBtn.Text = "Cancel";
            this.m_cancelBtn.UseVisualStyleBackColor = true;
            // 
            // m_tabs
            // 
            this.m_tabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tabs.Controls.Add(this.m_tabGeneral);
            this.m_tabs.Controls.Add(this.m_tabMembers);
            this.m_tabs.Controls.Add(this.m_tabOptions);
            this.m_tabs.Controls.Add(this.m_tabCmd);
            this.m_tabs.Location = new System.Drawing.Point(7, 7);
            this.m_tabs.Name = "m_tabs";
            this.m_tabs.SelectedIndex = 0;
            this.m_tabs.Size = new System.Drawing.Size(378, 343);
            this.m_tabs.TabIndex = 2;
            // 
            // m_tabGeneral
            // 
            this.m_tabGeneral.Controls.Add(this.m_desc);
            this.m_tabGeneral.Controls.Add(this.m_descLabel);
            this.m_tabGeneral.Controls.Add(this.m_name);
            this.m_tabGeneral.Controls.Add(this.m_nameLabel);
            this.m_tabGeneral.Location = new System.Drawing.Point(4, 22);
            this.m_tabGeneral.Name = "m_tabGeneral";
            this.m_tabGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.m_tabGeneral.Size = new System.Drawing.Size(370, 317);
            this.m_tabGeneral.TabIndex = 0;
            this.m_tabGeneral.Text = "General";
            this.m_tabGeneral.UseVisualStyleBackColor = true;
            // 
            // m_desc
            // 
            this.m_desc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_desc.Location = new System.Drawing.Point(87, 36);
            this.m_desc.Multiline = true;
            this.m_desc.Name = "m_desc";
            this.m_desc.Size = new System.Drawing.Size(277, 78);
            this.m_desc.TabIndex = 3;
            // 
            // m_descLabel
            // 
            this.m_descLabel.AutoSize = true;
            this.m_descLabel.Location = new System.Drawing.Point(6, 39);
            this.m_descLabel.Name = "m_descLabel";
            this.m_descLabel.Size = new System.Drawing.Size(60, 13);
            this.m_descLabel.TabIndex = 2;
            this.m_descLabel.Text = "Description";
            // 
            // m_name
            // 
            this.m_name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_name.Location = new System.Drawing.Point(87, 10);
            this.m_name.Name = "m_name";
            this.m_name.Size = new System.Drawing.Size(277, 20);
            this.m_name.TabIndex = 1;
            // 
            // m_nameLabel
            // 
            this.m_nameLabel.AutoSize = true;
            this.m_nameLabel.Location = new System.Drawing.Point(6, 13);
            this.m_nameLabel.Name = "m_nameLabel";
            this.m_nameLabel.Size = new System.Drawing.Size(35, 13);
            this.m_nameLabel.TabIndex = 0;
            this.m_nameLabel.Text = "Name";
            // 
            // m_tabMembers
            // 
            this.m_tabMembers.Controls.Add(this.m_memberTable);
            this.m_tabMembers.Controls.Add(this.m_userSelect);
            this.m_tabMembers.Controls.Add(this.m_addMemberBtn);
            this.m_tabMembers.Controls.Add(this.m_removeMemberBtn);
            this.m_tabMembers.Location = new System.Drawing.Point(4, 22);
            this.m_tabMembers.Name = "m_tabMembers";
            this.m_tabMembers.Size = new System.Drawing.Size(370, 317);
            this.m_tabMembers.TabIndex = 2;
            this.m_tabMembers.Text = "Members";
            this.m_tabMembers.UseVisualStyleBackColor = true;
            // 
            // m_memberTable
            // 
            this.m_memberTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_memberTable.ColumnModel = this.m_memberColumnModel;
            this.m_memberTable.FullRowSelect = true;
            this.m_memberTable.Location = new System.Drawing.Point(3, 30);
            this.m_memberTable.Name = "m_memberTable";
            this.m_memberTable.Size = new System.Drawing.Size(364, 283);
            this.m_memberTable.TabIndex = 3;
            this.m_memberTable.TableModel = this.m_memberTableModel;
            this.m_memberTable.Text = "table1";
            // 
            // m_userSelect
            // 
            this.m_userSelect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_userSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_userSelect.FormattingEnabled = true;
            this.m_userSelect.Location = new System.Drawing.Point(3, 3);
            this.m_userSelect.Name = "m_userSelect";
            this.m_userSelect.Size = new System.Drawing.Size(205, 21);
            this.m_userSelect.TabIndex = 2;
            // 
            // m_addMemberBtn
            // 
            this.m_addMemberBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_addMemberBtn.Location = new System.Drawing.Point(214, 3);
            this.m_addMemberBtn.Name = "m_addMemberBtn";
            this.m_addMemberBtn.Size = new System.Drawing.Size(75, 23);
            this.m_addMemberBtn.TabIndex = 1;
            this.m_addMemberBtn.Text = "Add";
            this.m_addMemberBtn.UseVisualStyleBackColor = true;
            this.m_addMemberBtn.Click += new System.EventHandler(this.m_addMemberBtn_Click);
            // 
            // m_removeMemberBtn
            // 
            this.m_removeMemberBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_removeMemberBtn.Location = new System.Drawing.Point(292, 3);
            this.m_removeMemberBtn.Name = "m_removeMemberBtn";
            this.m_removeMemberBtn.Size = new System.Drawing.Size(75, 23);
            this.m_removeMemberBtn.TabIndex = 0;
            this.m_removeMemberBtn.Text = "Remove";
            this.m_removeMemberBtn.UseVisualStyleBackColor = true;
            this.m_removeMemberBtn.Click += new System.EventHandler(this.m_removeMemberBtn_Click);
            // 
            // m_tabOptions
            // 
            this.m_tabOptions.Location = new System.Drawing.Point(4, 22);
            this.m_tabOptions.Name = "m_tabOptions";
            this.m_tabOptions.Padding = new System.Windows.Forms.Padding(3);
            this.m_tabOptions.Size = new System.Drawing.Size(370, 317);
            this.m_tabOptions.TabIndex = 1;
            this.m_tabOptions.Text = "Options";
            this.m_tabOptions.UseVisualStyleBackColor = true;
            // 
            // m_tabCmd
            // 
            this.m_tabCmd.Location = new System.Drawing.Point(4, 22);
            this.m_tabCmd.Name = "m_tabCmd";
            this.m_tabCmd.Padding = new System.Windows.Forms.Padding(3);
            this.m_tabCmd.Size = new System.Drawing.Size(370, 317);
            this.m_tabCmd.TabIndex = 3;
            this.m_tabCmd.Text = "Commands";
            this.m_tabCmd.UseVisualStyleBackColor = true;
            // 
            // EditGroup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(390, 385);
            this.Controls.Add(this.m_tabs);
            this.Controls.Add(this.m_cancelBtn);
            this.Controls.Add(this.m_okBtn);
            this.Name = "EditGroup";
            this.Text = "Edit Group";
            this.m_tabs.ResumeLayout(false);
            this.m_tabGeneral.ResumeLayout(false);
            this.m_tabGeneral.PerformLayout();
            this.m_tabMembers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_memberTable)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button m_okBtn;
        private System.Windows.Forms.Button m_cancelBtn;
        private System.Windows.Forms.TabControl m_tabs;
        private System.Windows.Forms.TabPage m_tabGeneral;
        private System.Windows.Forms.TabPage m_tabOptions;
        private System.Windows.Forms.TabPage m_tabMembers;
        private XPTable.Models.Table m_memberTable;
        private XPTable.Models.ColumnModel m_memberColumnModel;
        private System.Windows.Forms.ComboBox m_userSelect;
        private System.Windows.Forms.Button m_addMemberBtn;
        private System.Windows.Forms.Button m_removeMemberBtn;
        private XPTable.Models.TableModel m_memberTableModel;
        private System.Windows.Forms.Label m_descLabel;
        private System.Windows.Forms.TextBox m_name;
        private System.Windows.Forms.Label m_nameLabel;
        private System.Windows.Forms.TextBox m_desc;
        private System.Windows.Forms.TabPage m_tabCmd;
    }
}
