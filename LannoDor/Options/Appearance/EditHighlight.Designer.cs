namespace LannoDor.Options.Appearance
{
    partial class EditHighlight
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button m_okBtn;
        private System.Windows.Forms.Button m_cancelBtn;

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
            this.m_ignoreCase = new System.Windows.Forms.CheckBox();
            this.m_networksLabel = new System.Windows.Forms.Label();
            this.m_networks = new System.Windows.Forms.TextBox();
            this.m_channelsLabel = new System.Windows.Forms.Label();
            this.m_regexLabel = new System.Windows.Forms.Label();
            this.m_allNetworks = new System.Windows.Forms.CheckBox();
            this.m_channels = new System.Windows.Forms.TextBox();
            this.m_allChannels = new System.Windows.Forms.CheckBox();
            this.m_regex = new System.Windows.Forms.TextBox();
            this.m_matchMyNickname = new System.Windows.Forms.CheckBox();
            this.m_textColorLabel = new System.Windows.Forms.Label();
            this.m_backColorLabel = new System.Windows.Forms.Label();
            this.m_textColorBtn = new System.Windows.Forms.Button();
            this.m_backColorBtn = new System.Windows.Forms.Button();
            this.m_commandsLabel = new System.Windows.Forms.Label();
            this.m_commands = new System.Windows.Forms.TextBox();
            this.m_flash = new System.Windows.Forms.CheckBox();
            this.m_enabled = new System.Windows.Forms.CheckBox();
            this.m_otherLabel = new System.Windows.Forms.Label();
            this.m_patterns = new System.Windows.Forms.ListBox();
            this.m_addRegexBtn = new System.Windows.Forms.Button();
            this.m_removeRegexBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_okBtn
            // 
            this.m_okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_okBtn.Location = new System.Drawing.Point(246, 334);
            this.m_okBtn.Name = "m_okBtn";
            this.m_okBtn.Size = new System.Drawing.Size(75, 23);
            this.m_okBtn.TabIndex = 16;
            this.m_okBtn.Text = "OK";
            this.m_okBtn.UseVisualStyleBackColor = true;
            // 
            // m_cancelBtn
            // 
            this.m_cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelBtn.Location = new System.Drawing.Point(330, 334);
            this.m_cancelBtn.Name = "m_cancelBtn";
            this.m_cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.m_cancelBtn.TabIndex = 17;
            this.m_cancelBtn.Text = "Cancel";
            this.m_cancelBtn.UseVisualStyleBackColor = true;
            // 
            // m_ignoreCase
            // 
            this.m_ignoreCase.AutoSize = true;
            this.m_ignoreCase.Location = new System.Drawing.Point(208, 301);
            this.m_ignoreCase.Name = "m_ignoreCase";
            this.m_ignoreCase.Size = new System.Drawing.Size(82, 17);
            this.m_ignoreCase.TabIndex = 14;
            this.m_ignoreCase.Text = "Ignore case";
            this.m_ignoreCase.UseVisualStyleBackColor = true;
            // 
            // m_networksLabel
            // 
            this.m_networksLabel.AutoSize = true;
            this.m_networksLabel.Location = new System.Drawing.Point(11, 15);
            this.m_networksLabel.Name = "m_networksLabel";
            this.m_networksLabel.Size = new System.Drawing.Size(52, 13);
            this.m_networksLabel.TabIndex = 3;
            this.m_networksLabel.Text = "Networks";
            this.m_networksLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_networks
            // 
            this.m_networks.Location = new System.Drawing.Point(93, 12);
            this.m_networks.Name = "m_networks";
            this.m_networks.Size = new System.Drawing.Size(267, 20);
            this.m_networks.TabIndex = 1;
            this.m_networks.TextChanged += new System.EventHandler(this._Networks_TextChanged);
            // 
            // m_channelsLabel
            // 
            this.m_channelsLabel.AutoSize = true;
            this.m_channelsLabel.Location = new System.Drawing.Point(12, 41);
            this.m_channelsLabel.Name = "m_channelsLabel";
            this.m_channelsLabel.Size = new System.Drawing.Size(51, 13);
            this.m_channelsLabel.TabIndex = 6;
            this.m_channelsLabel.Text = "Channels";
            this.m_channelsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_regexLabel
            // 
            this.m_regexLabel.AutoSize = true;
            this.m_regexLabel.Location = new System.Drawing.Point(12, 67);
            this.m_regexLabel.Name = "m_regexLabel";
            this.m_regexLabel.Size = new System.Drawing.Size(38, 13);
            this.m_regexLabel.TabIndex = 8;
            this.m_regexLabel.Text = "Regex";
            this.m_regexLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_allNetworks
            // 
            this.m_allNetworks.AutoSize = true;
            this.m_allNetworks.Location = new System.Drawing.Point(366, 15);
            this.m_allNetworks.Name = "m_allNetworks";
            this.m_allNetworks.Size = new System.Drawing.Size(37, 17);
            this.m_allNetworks.TabIndex = 2;
            this.m_allNetworks.Text = "All";
            this.m_allNetworks.UseVisualStyleBackColor = true;
            this.m_allNetworks.CheckedChanged += new System.EventHandler(this._AllNetworks_CheckedChanged);
            // 
            // m_channels
            // 
            this.m_channels.Location = new System.Drawing.Point(93, 38);
            this.m_channels.Name = "m_channels";
            this.m_channels.Size = new System.Drawing.Size(267, 20);
            this.m_channels.TabIndex = 3;
            this.m_channels.TextChanged += new System.EventHandler(this._Channels_TextChanged);
            // 
            // m_allChannels
            // 
            this.m_allChannels.AutoSize = true;
            this.m_allChannels.Location = new System.Drawing.Point(366, 41);
            this.m_allChannels.Name = "m_allChannels";
            this.m_allChannels.Size = new System.Drawing.Size(37, 17);
            this.m_allChannels.TabIndex = 4;
            this.m_allChannels.Text = "All";
            this.m_allChannels.UseVisualStyleBackColor = true;
            this.m_allChannels.CheckedChanged += new System.EventHandler(this._AllChannels_CheckedChanged);
            // 
            // m_regex
            // 
            this.m_regex.Location = new System.Drawing.Point(93, 64);
            this.m_regex.Name = "m_regex";
            this.m_regex.Size = new System.Drawing.Size(185, 20);
            this.m_regex.TabIndex = 5;
            this.m_regex.TextChanged += new System.EventHandler(this._Regex_TextChanged);
            // 
            // m_matchMyNickname
            // 
            this.m_matchMyNickname.AutoSize = true;
            this.m_matchMyNickname.Location = new System.Drawing.Point(284, 66);
            this.m_matchMyNickname.Name = "m_matchMyNickname";
            this.m_matchMyNickname.Size = new System.Drawing.Size(121, 17);
            this.m_matchMyNickname.TabIndex = 6;
            this.m_matchMyNickname.Text = "Match my nickname";
            this.m_matchMyNickname.UseVisualStyleBackColor = true;
            this.m_matchMyNickname.CheckedChanged += new System.EventHandler(this._MatchMyNickname_CheckedChanged);
            // 
            // m_textColorLabel
            // 
            this.m_textColorLabel.AutoSize = true;
            this.m_textColorLabel.Location = new System.Drawing.Point(12, 175);
            this.m_textColorLabel.Name = "m_textColorLabel";
            this.m_textColorLabel.Size = new System.Drawing.Size(54, 13);
            this.m_textColorLabel.TabIndex = 14;
            this.m_textColorLabel.Text = "Text color";
            this.m_textColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_backColorLabel
            // 
            this.m_backColorLabel.AutoSize = true;
            this.m_backColorLabel.Location = new System.Drawing.Point(205, 175);
            this.m_backColorLabel.Name = "m_backColorLabel";
            this.m_backColorLabel.Size = new System.Drawing.Size(91, 13);
            this.m_backColorLabel.TabIndex = 15;
            this.m_backColorLabel.Text = "Background color";
            this.m_backColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_textColorBtn
            // 
            this.m_textColorBtn.Location = new System.Drawing.Point(93, 170);
            this.m_textColorBtn.Name = "m_textColorBtn";
            this.m_textColorBtn.Size = new System.Drawing.Size(100, 23);
            this.m_textColorBtn.TabIndex = 10;
            this.m_textColorBtn.UseVisualStyleBackColor = true;
            this.m_textColorBtn.Click += new System.EventHandler(this._TextColorButton_Click);
            // 
            // m_backColorBtn
            // 
            this.m_backColorBtn.Location = new System.Drawing.Point(303, 170);
            this.m_backColorBtn.Name = "m_backColorBtn";
            this.m_backColorBtn.Size = new System.Drawing.Size(100, 23);
            this.m_backColorBtn.TabIndex = 11;
            this.m_backColorBtn.UseVisualStyleBackColor = true;
            this.m_backColorBtn.Click += new System.EventHandler(this._BackColorButton_Click);
            // 
            // m_commandsLabel
            // 
            this.m_commandsLabel.AutoSize = true;
            this.m_commandsLabel.Location = new System.Drawing.Point(12, 206);
            this.m_commandsLabel.Name = "m_commandsLabel";
            this.m_commandsLabel.Size = new System.Drawing.Size(59, 13);
            this.m_commandsLabel.TabIndex = 18;
            this.m_commandsLabel.Text = "Commands";
            this.m_commandsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_commands
            // 
            this.m_commands.Location = new System.Drawing.Point(93, 203);
            this.m_commands.Multiline = true;
            this.m_commands.Name = "m_commands";
            this.m_commands.Size = new System.Drawing.Size(310, 84);
            this.m_commands.TabIndex = 12;
            // 
            // m_flash
            // 
            this.m_flash.AutoSize = true;
            this.m_flash.Location = new System.Drawing.Point(93, 302);
            this.m_flash.Name = "m_flash";
            this.m_flash.Size = new System.Drawing.Size(51, 17);
            this.m_flash.TabIndex = 13;
            this.m_flash.Text = "Flash";
            this.m_flash.UseVisualStyleBackColor = true;
            // 
            // m_enabled
            // 
            this.m_enabled.AutoSize = true;
            this.m_enabled.Location = new System.Drawing.Point(338, 302);
            this.m_enabled.Name = "m_enabled";
            this.m_enabled.Size = new System.Drawing.Size(65, 17);
            this.m_enabled.TabIndex = 15;
            this.m_enabled.Text = "Enabled";
            this.m_enabled.UseVisualStyleBackColor = true;
            // 
            // m_otherLabel
            // 
            this.m_otherLabel.AutoSize = true;
            this.m_otherLabel.Location = new System.Drawing.Point(11, 302);
            this.m_otherLabel.Name = "m_otherLabel";
            this.m_otherLabel.Size = new System.Drawing.Size(33, 13);
            this.m_otherLabel.TabIndex = 22;
            this.m_otherLabel.Text = "Other";
            this.m_otherLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_patterns
            // 
            this.m_patterns.FormattingEnabled = true;
            this.m_patterns.Location = new System.Drawing.Point(93, 93);
            this.m_patterns.Name = "m_patterns";
            this.m_patterns.Size = new System.Drawing.Size(231, 69);
            this.m_patterns.TabIndex = 7;
            // 
            // m_addRegexBtn
            // 
            this.m_addRegexBtn.Location = new System.Drawing.Point(330, 93);
            this.m_addRegexBtn.Name = "m_addRegexBtn";
            this.m_addRegexBtn.Size = new System.Drawing.Size(75, 23);
            this.m_addRegexBtn.TabIndex = 8;
            this.m_addRegexBtn.Text = "Add";
            this.m_addRegexBtn.UseVisualStyleBackColor = true;
            this.m_addRegexBtn.Click += new System.EventHandler(this._AddRegexButton_Click);
            // 
            // m_removeRegexBtn
            // 
            this.m_removeRegexBtn.Location = new System.Drawing.Point(330, 122);
            this.m_removeRegexBtn.Name = "m_removeRegexBtn";
            this.m_removeRegexBtn.Size = new System.Drawing.Size(75, 23);
            this.m_removeRegexBtn.TabIndex = 9;
            this.m_removeRegexBtn.Text = "Remove";
            this.m_removeRegexBtn.UseVisualStyleBackColor = true;
            this.m_removeRegexBtn.Click += new System.EventHandler(this._RemoveRegexButton_Click);
            // 
            // EditHighlight
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancelBtn;
            this.ClientSize = new System.Drawing.Size(415, 367);
            this.ControlBox = false;
            this.Controls.Add(this.m_removeRegexBtn);
            this.Controls.Add(this.m_addRegexBtn);
            this.Controls.Add(this.m_patterns);
            this.Controls.Add(this.m_otherLabel);
            this.Controls.Add(this.m_enabled);
            this.Controls.Add(this.m_flash);
            this.Controls.Add(this.m_commands);
            this.Controls.Add(this.m_commandsLabel);
            this.Controls.Add(this.m_backColorBtn);
            this.Controls.Add(this.m_textColorBtn);
            this.Controls.Add(this.m_backColorLabel);
            this.Controls.Add(this.m_textColorLabel);
            this.Controls.Add(this.m_matchMyNickname);
            this.Controls.Add(this.m_regex);
            this.Controls.Add(this.m_allChannels);
            this.Controls.Add(this.m_channels);
            this.Controls.Add(this.m_allNetworks);
            this.Controls.Add(this.m_regexLabel);
            this.Controls.Add(this.m_channelsLabel);
            this.Controls.Add(this.m_networks);
            this.Controls.Add(this.m_networksLabel);
            this.Controls.Add(this.m_ignoreCase);
            this.Controls.Add(this.m_cancelBtn);
            this.Controls.Add(this.m_okBtn);
            this.Name = "EditHighlight";
            this.Text = "Edit Highlight";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox m_ignoreCase;
        private System.Windows.Forms.Label m_networksLabel;
        private System.Windows.Forms.TextBox m_networks;
        private System.Windows.Forms.Label m_channelsLabel;
        private System.Windows.Forms.Label m_regexLabel;
        private System.Windows.Forms.CheckBox m_allNetworks;
        private System.Windows.Forms.TextBox m_channels;
        private System.Windows.Forms.CheckBox m_allChannels;
        private System.Windows.Forms.TextBox m_regex;
        private System.Windows.Forms.CheckBox m_matchMyNickname;
        private System.Windows.Forms.Label m_textColorLabel;
        private System.Windows.Forms.Label m_backColorLabel;
        private System.Windows.Forms.Button m_textColorBtn;
        private System.Windows.Forms.Button m_backColorBtn;
        private System.Windows.Forms.Label m_commandsLabel;
        private System.Windows.Forms.TextBox m_commands;
        private System.Windows.Forms.CheckBox m_flash;
        private System.Windows.Forms.CheckBox m_enabled;
        private System.Windows.Forms.Label m_otherLabel;
        private System.Windows.Forms.ListBox m_patterns;
        private System.Windows.Forms.Button m_addRegexBtn;
        private System.Windows.Forms.Button m_removeRegexBtn;
    }
}
