#pragma warning disable 1591

namespace LannoDor.Options
{
    partial class TableEditor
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
            this.m_table = new XPTable.Models.Table();
            this.m_cols = new XPTable.Models.ColumnModel();
            this.m_rows = new XPTable.Models.TableModel();
            this.m_toolStrip = new System.Windows.Forms.ToolStrip();
            this.m_newItemBtn = new System.Windows.Forms.ToolStripButton();
            this.m_editItemBtn = new System.Windows.Forms.ToolStripButton();
            this.m_delItemBtn = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_table)).BeginInit();
            this.m_toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_table
            // 
            this.m_table.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_table.ColumnModel = this.m_cols;
            this.m_table.FullRowSelect = true;
            this.m_table.Location = new System.Drawing.Point(3, 28);
            this.m_table.MultiSelect = true;
            this.m_table.Name = "m_table";
            this.m_table.Size = new System.Drawing.Size(463, 360);
            this.m_table.TabIndex = 0;
            this.m_table.TableModel = this.m_rows;
            // 
            // m_toolStrip
            // 
            this.m_toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_newItemBtn,
            this.m_editItemBtn,
            this.m_delItemBtn});
            this.m_toolStrip.Location = new System.Drawing.Point(0, 0);
            this.m_toolStrip.Name = "m_toolStrip";
            this.m_toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_toolStrip.Size = new System.Drawing.Size(469, 25);
            this.m_toolStrip.TabIndex = 1;
            // 
            // m_newItemBtn
            // 
            this.m_newItemBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_newItemBtn.Name = "m_newItemBtn";
            this.m_newItemBtn.Size = new System.Drawing.Size(32, 22);
            this.m_newItemBtn.Text = "New";
            this.m_newItemBtn.Click += new System.EventHandler(this.m_newItemBtn_Click);
            // 
            // m_editItemBtn
            // 
            this.m_editItemBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_editItemBtn.Name = "m_editItemBtn";
            this.m_editItemBtn.Size = new System.Drawing.Size(29, 22);
            this.m_editItemBtn.Text = "Edit";
            this.m_editItemBtn.Click += new System.EventHandler(this.m_editItemBtn_Click);
            // 
            // m_delItemBtn
            // 
            this.m_delItemBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_delItemBtn.Name = "m_delItemBtn";
            this.m_delItemBtn.Size = new System.Drawing.Size(42, 22);
            this.m_delItemBtn.Text = "Delete";
            this.m_delItemBtn.Click += new System.EventHandler(this.m_delItemBtn_Click);
            // 
            // TableEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_toolStrip);
            this.Controls.Add(this.m_table);
            this.Name = "TableEditor";
            this.Size = new System.Drawing.Size(469, 391);
            ((System.ComponentModel.ISupportInitialize)(this.m_table)).EndInit();
            this.m_toolStrip.ResumeLayout(false);
            this.m_toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private XPTable.Models.Table m_table;
        private XPTable.Models.ColumnModel m_cols;
        private XPTable.Models.TableModel m_rows;
        private System.Windows.Forms.ToolStrip m_toolStrip;
        private System.Windows.Forms.ToolStripButton m_newItemBtn;
        private System.Windows.Forms.ToolStripButton m_delItemBtn;
        private System.Windows.Forms.ToolStripButton m_editItemBtn;
    }
}

#pragma warning restore 1591
