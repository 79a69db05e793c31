namespace LannoDor.Options.DirectConnection
{
    partial class FileTransfers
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

        private void InitializeComponent()
        {
            this.m_autoAccept = new System.Windows.Forms.CheckBox();
            this.m_ignoreRequests = new System.Windows.Forms.CheckBox();
            this.m_autoSavePathLabel = new System.Windows.Forms.Label();
            this.m_autoSaveBrowseBtn = new System.Windows.Forms.Button();
            this.m_autoSavePath = new System.Windows.Forms.TextBox();
            this.m_autoSaveFriendsOnly = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_autoAccept
            // 
            this.m_autoAccept.AutoSize = true;
            this.m_autoAccept.Location = new System.Drawing.Point(3, 26);
            this.m_autoAccept.Name = "m_autoAccept";
            this.m_autoAccept.Size = new System.Drawing.Size(188, 17);
            this.m_autoAccept.TabIndex = 3;
            this.m_autoAccept.Text = "Auto accept incoming file transfers";
            this.m_autoAccept.UseVisualStyleBackColor = true;
            this.m_autoAccept.CheckedChanged += new System.EventHandler(this.m_autoAccept_CheckedChanged);
            // 
            // m_ignoreRequests
            // 
            this.m_ignoreRequests.AutoSize = true;
            this.m_ignoreRequests.Location = new System.Drawing.Point(3, 3);
            this.m_ignoreRequests.Name = "m_ignoreRequests";
            this.m_ignoreRequests.Size = new System.Drawing.Size(160, 17);
            this.m_ignoreRequests.TabIndex = 2;
            this.m_ignoreRequests.Text = "Ignore incoming file transfers";
            this.m_ignoreRequests.UseVisualStyleBackColor = true;
            // 
            // m_autoSavePathLabel
            // 
            this.m_autoSavePathLabel.AutoSize = true;
            this.m_autoSavePathLabel.Location = new System.Drawing.Point(20, 75);
            this.m_autoSavePathLabel.Name = "m_autoSavePathLabel";
            this.m_autoSavePathLabel.Size = new System.Drawing.Size(29, 13);
            this.m_autoSavePathLabel.TabIndex = 4;
            this.m_autoSavePathLabel.Text = "Path";
            // 
            // m_autoSaveBrowseBtn
            // 
            this.m_autoSaveBrowseBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_autoSaveBrowseBtn.Location = new System.Drawing.Point(384, 89);
            this.m_autoSaveBrowseBtn.Name = "m_autoSaveBrowseBtn";
            this.m_autoSaveBrowseBtn.Size = new System.Drawing.Size(75, 23);
            this.m_autoSaveBrowseBtn.TabIndex = 5;
            this.m_autoSaveBrowseBtn.Text = "Browse";
            this.m_autoSaveBrowseBtn.UseVisualStyleBackColor = true;
            this.m_autoSaveBrowseBtn.Click += new System.EventHandler(this.m_browseSavePathBtn_Click);
            // 
            // m_autoSavePath
            // 
            this.m_autoSavePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_autoSavePath.Location = new System.Drawing.Point(23, 91);
            this.m_autoSavePath.Name = "m_autoSavePath";
            this.m_autoSavePath.Size = new System.Drawing.Size(355, 20);
            this.m_autoSavePath.TabIndex = 6;
            // 
            // m_autoSaveFriendsOnly
            // 
            this.m_autoSaveFriendsOnly.AutoSize = true;
            this.m_autoSaveFriendsOnly.Location = new System.Drawing.Point(23, 49);
            this.m_autoSaveFriendsOnly.Name = "m_autoSaveFriendsOnly";
            this.m_autoSaveFriendsOnly.Size = new System.Drawing.Size(81, 17);
            this.m_autoSaveFriendsOnly.TabIndex = 7;
            this.m_autoSaveFriendsOnly.Text = "Only friends";
            this.m_autoSaveFriendsOnly.UseVisualStyleBackColor = true;
            // 
            // FileTransfers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_autoSaveFriendsOnly);
            this.Controls.Add(this.m_autoSavePath);
            this.Controls.Add(this.m_autoSaveBrowseBtn);
            this.Controls.Add(this.m_autoSavePathLabel);
            this.Controls.Add(this.m_autoAccept);
            this.Controls.Add(this.m_ignoreRequests);
            this.Name = "FileTransfers";
            this.Size = new System.Drawing.Size(500, 310);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox m_autoAccept;
        private System.Windows.Forms.CheckBox m_ignoreRequests;
        private System.Windows.Forms.Label m_autoSavePathLabel;
        private System.Windows.Forms.Button m_autoSaveBrowseBtn;
        private System.Windows.Forms.TextBox m_autoSavePath;
        private System.Windows.Forms.CheckBox m_autoSaveFriendsOnly;
    }
}
