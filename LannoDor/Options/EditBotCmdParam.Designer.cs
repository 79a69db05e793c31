#pragma warning disable 1591

namespace LannoDor.Options
{
    partial class EditBotCmdParam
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
            this.m_nameLabel = new System.Windows.Forms.Label();
            this.m_descLabel = new System.Windows.Forms.Label();
            this.m_opt = new System.Windows.Forms.CheckBox();
            this.m_okBtn = new System.Windows.Forms.Button();
            this.m_cancelBtn = new System.Windows.Forms.Button();
            this.m_name = new System.Windows.Forms.TextBox();
            this.m_desc = new System.Windows.Forms.TextBox();
            this.m_autoLabel = new System.Windows.Forms.Label();
            this.m_autoParam = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // m_nameLabel
            // 
            this.m_nameLabel.AutoSize = true;
            this.m_nameLabel.Location = new System.Drawing.Point(12, 15);
            this.m_nameLabel.Name = "m_nameLabel";
            this.m_nameLabel.Size = new System.Drawing.Size(35, 13);
            this.m_nameLabel.TabIndex = 0;
            this.m_nameLabel.Text = "Name";
            // 
            // m_descLabel
            // 
            this.m_descLabel.AutoSize = true;
            this.m_descLabel.Location = new System.Drawing.Point(12, 41);
            this.m_descLabel.Name = "m_descLabel";
            this.m_descLabel.Size = new System.Drawing.Size(60, 13);
            this.m_descLabel.TabIndex = 1;
            this.m_descLabel.Text = "Description";
            // 
            // m_opt
            // 
            this.m_opt.AutoSize = true;
            this.m_opt.Location = new System.Drawing.Point(85, 91);
            this.m_opt.Name = "m_opt";
            this.m_opt.Size = new System.Drawing.Size(65, 17);
            this.m_opt.TabIndex = 2;
            this.m_opt.Text = "Optional";
            this.m_opt.UseVisualStyleBackColor = true;
            // 
            // m_okBtn
            // 
            this.m_okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_okBtn.Location = new System.Drawing.Point(116, 117);
            this.m_okBtn.Name = "m_okBtn";
            this.m_okBtn.Size = new System.Drawing.Size(75, 23);
            this.m_okBtn.TabIndex = 3;
            this.m_okBtn.Text = "OK";
            this.m_okBtn.UseVisualStyleBackColor = true;
            // 
            // m_cancelBtn
            // 
            this.m_cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelBtn.Location = new System.Drawing.Point(197, 117);
            this.m_cancelBtn.Name = "m_cancelBtn";
            this.m_cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.m_cancelBtn.TabIndex = 4;
            this.m_cancelBtn.Text = "Cancel";
            this.m_cancelBtn.UseVisualStyleBackColor = true;
            // 
            // m_name
            // 
            this.m_name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_name.Location = new System.Drawing.Point(85, 12);
            this.m_name.Name = "m_name";
            this.m_name.Size = new System.Drawing.Size(187, 20);
            this.m_name.TabIndex = 5;
            // 
            // m_desc
            // 
            this.m_desc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_desc.Location = new System.Drawing.Point(85, 38);
            this.m_desc.Name = "m_desc";
            this.m_desc.Size = new System.Drawing.Size(187, 20);
            this.m_desc.TabIndex = 6;
            // 
            // m_autoLabel
            // 
            this.m_autoLabel.AutoSize = true;
            this.m_autoLabel.Location = new System.Drawing.Point(12, 67);
            this.m_autoLabel.Name = "m_autoLabel";
            this.m_autoLabel.Size = new System.Drawing.Size(41, 13);
            this.m_autoLabel.TabIndex = 7;
            this.m_autoLabel.Text = "Source";
            // 
            // m_autoParam
            // 
            this.m_autoParam.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_autoParam.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_autoParam.FormattingEnabled = true;
            this.m_autoParam.Location = new System.Drawing.Point(85, 64);
            this.m_autoParam.Name = "m_autoParam";
            this.m_autoParam.Size = new System.Drawing.Size(187, 21);
            this.m_autoParam.TabIndex = 8;
            // 
            // EditBotCmdParam
            // 
            this.ClientSize = new System.Drawing.Size(278, 146);
            this.Controls.Add(this.m_autoParam);
            this.Controls.Add(this.m_autoLabel);
            this.Controls.Add(this.m_desc);
            this.Controls.Add(this.m_name);
            this.Controls.Add(this.m_cancelBtn);
            this.Controls.Add(this.m_okBtn);
            this.Controls.Add(this.m_opt);
            this.Controls.Add(this.m_descLabel);
            this.Controls.Add(this.m_nameLabel);
            this.Name = "EditBotCmdParam";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label m_nameLabel;
        private System.Windows.Forms.Label m_descLabel;
        private System.Windows.Forms.CheckBox m_opt;
        private System.Windows.Forms.Button m_okBtn;
        private System.Windows.Forms.Button m_cancelBtn;
        private System.Windows.Forms.TextBox m_name;
        private System.Windows.Forms.TextBox m_desc;
        private System.Windows.Forms.Label m_autoLabel;
        private System.Windows.Forms.ComboBox m_autoParam;
    }
}

#pragma warning restore 1591
