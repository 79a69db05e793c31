/*
 * Edits one contact-list User across General, Options and Commands tabs. The Value setter copies a
 * user into the text fields and fills two TableEditor grids; the getter builds a fresh User back
 * from the controls and the grid rows. Value needs those grids, and only the language constructor
 * creates them. The OK button trims the name and refuses an empty one before it returns
 * DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using LannoDor.IRC;
using LannoDor.Forms;
using LannoDor.ObjectLists;
using LannoDor.Settings;

namespace LannoDor.Options.ContactList {
	#region EditUser

	public class EditUser : OptionsDialog 
	{
		/// <summary>
		/// The getter always returns a new User whose Guid is copied from m_guid, so an edited user
		/// keeps its identity.
		/// </summary>
		public User Value
		{
			get {
				User user = new User(null, m_name.Text, m_network.Text, m_hostmask.Text, m_description.Text, m_bot.Checked);
				user.Guid = m_guid;

				foreach(KeyValuePair<string, string> opt in m_optEditor.RowData)
					user.SetOption(opt.Key, opt.Value);

				foreach(BotCommand cmd in m_cmdEditor.RowData)
					user.BotCommands.Add(cmd.Name, cmd);

				return user;
			}
			set {
				// Both grids are cleared first, so rows from an earlier assignment do not linger
				// when the form is reused.
				m_optEditor.ClearRows();
				m_cmdEditor.ClearRows();

				// Assigning null resets the form to a blank user that gets a freshly generated
				// Guid.
				if (value == null) {
					m_name.Text = String.Empty;
					m_network.Text = string.Empty;
					m_description.Text = string.Empty;
					m_hostmask.Text = String.Empty;
					m_bot.Checked = false;
					m_guid = Guid.NewGuid();
				}
				else {
					m_name.Text = value.Name;
					m_network.Text = value.Network;
					m_description.Text = value.Description;
					m_hostmask.Text = value.HostmaskPattern;
					m_bot.Checked = value.ServiceBot;
					m_guid = value.Guid;

					foreach(BotCommand cmd in value.BotCommands.Values) 
						m_cmdEditor.AddRow(cmd);

					// Options are stored as plain key/value string pairs, which is the shape the
					// getter reads back through SetOption.
					foreach(GroupOption opt in value.GetOptions(false))
					{
						m_optEditor.AddRow(new KeyValuePair<string, string>(opt.Key, opt.Value));
					}

				}
			}
		}

		/// <summary>
		/// The field starts with a new Guid, so a form whose Value was never set still produces a
		/// user with an identity.
		/// </summary>
		private Guid m_guid = Guid.NewGuid();

		private TableEditor m_cmdEditor;
		private TableEditor m_optEditor;

		#region Windows Form Designer Stuff

		public EditUser()
		{
			InitializeComponent();
		}

		public EditUser(Welsabex.Common.Localization.Language language, String[] networks)
		{
			InitializeComponent();
			Text = language.GetString("Edit user");
			m_okButton.Text = language.GetString("OK");
			m_cancelButton.Text = language.GetString("Cancel");

			m_tabGeneral.Text = language.GetString("General");
			m_tabOptions.Text = language.GetString("Options");
			m_tabCmd.Text = language.GetString("Commands");

			m_nameLabel.Text = language.GetString("Name");
			m_netLabel.Text = language.GetString("Network");
			m_hostLabel.Text = language.GetString("Hostmask");
			m_descLabel.Text = language.GetString("Description");

			m_bot.Text = language.GetString("Service bot");

			m_cmdEditor = new TableEditor();
			m_optEditor = new TableEditor();

			m_optEditor.InitLang(language);
			m_cmdEditor.InitLang(language);

			// Each row editor fixes the row type: KeyValuePair<string, string> for options and
			// BotCommand for commands, which matches the casts used in the Value getter.
			m_optEditor.RowEditor = new KeyValueRowEditor();
			m_cmdEditor.RowEditor = new BotCmdRowEditor();
		
			m_tabOptions.Controls.Add(m_optEditor);
			m_tabCmd.Controls.Add(m_cmdEditor);
			// The grids are docked after being added, so each one fills its tab page.
			m_optEditor.Dock = DockStyle.Fill;
			m_cmdEditor.Dock = DockStyle.Fill;

			m_network.Items.AddRange(networks);
		}

		private void m_okButton_Click(object sender, System.EventArgs e)
		{
			// The trimmed name is written back to the box so the getter sees it, and a name made
			// only of whitespace is rejected while the dialog stays open.
			m_name.Text = m_name.Text.Trim();
			if (m_name.Text.Length < 1)
			{
				ShowError(Lang.GetString("Invalid name"));
				return;
			}
			
			// The OK button has no DialogResult set in the designer, so OK is set only here after
			// validation. Cancel carries DialogResult.Cancel and is the form's CancelButton, so
			// Escape cancels.
			DialogResult = DialogResult.OK;
			Close();
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		private void InitializeComponent()
		{
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_okButton = new System.Windows.Forms.Button();
			this.m_nameLabel = new System.Windows.Forms.Label();
			this.m_name = new System.Windows.Forms.TextBox();
			this.m_descLabel = new System.Windows.Forms.Label();
			this.m_netLabel = new System.Windows.Forms.Label();
			this.m_hostLabel = new System.Windows.Forms.Label();
			this.m_hostmask = new System.Windows.Forms.TextBox();
			this.m_description = new System.Windows.Forms.TextBox();
			this.m_network = new System.Windows.Forms.ComboBox();
			this.m_tabOptions = new System.Windows.Forms.TabPage();
			this.m_tabGeneral = new System.Windows.Forms.TabPage();
			this.m_bot = new System.Windows.Forms.CheckBox();
			this.m_tabControl = new System.Windows.Forms.TabControl();
			this.m_tabCmd = new System.Windows.Forms.TabPage();
			this.m_tabGeneral.SuspendLayout();
			this.m_tabControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_cancelButton
			// 
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Location = new System.Drawing.Point(238, 306);
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.Size = new System.Drawing.Size(75, 23);
			this.m_cancelButton.TabIndex = 31;
			this.m_cancelButton.Text = "Cancel";
			this.m_cancelButton.UseVisualStyleBackColor = true;
			// 
			// m_okButton
			// 
			this.m_okButton.Location = new System.Drawing.Point(157, 306);
			this.m_okButton.Name = "m_okButton";
			this.m_okButton.Size = new System.Drawing.Size(75, 23);
			this.m_okButton.TabIndex = 30;
			this.m_okButton.Text = "OK";
			this.m_okButton.UseVisualStyleBackColor = true;
			this.m_okButton.Click += new System.EventHandler(this.m_okButton_Click);
			// 
			// m_nameLabel
			// 
			this.m_nameLabel.AutoSize = true;
			this.m_nameLabel.Location = new System.Drawing.Point(7, 12);
			this.m_nameLabel.Name = "m_nameLabel";
			this.m_nameLabel.Size = new System.Drawing.Size(35, 13);
			this.m_nameLabel.TabIndex = 2;
			this.m_nameLabel.Text = "Name";
			// 
			// m_name
			// 
			this.m_name.Location = new System.Drawing.Point(90, 9);
			this.m_name.Name = "m_name";
			this.m_name.Size = new System.Drawing.Size(208, 20);
			this.m_name.TabIndex = 1;
			// 
			// m_descLabel
			// 
			this.m_descLabel.AutoSize = true;
			this.m_descLabel.Location = new System.Drawing.Point(7, 91);
			this.m_descLabel.Name = "m_descLabel";
			this.m_descLabel.Size = new System.Drawing.Size(60, 13);
			this.m_descLabel.TabIndex = 4;
			this.m_descLabel.Text = "Description";
			// 
			// m_netLabel
			// 
			this.m_netLabel.AutoSize = true;
			this.m_netLabel.Location = new System.Drawing.Point(7, 64);
			this.m_netLabel.Name = "m_netLabel";
			this.m_netLabel.Size = new System.Drawing.Size(47, 13);
			this.m_netLabel.TabIndex = 5;
			this.m_netLabel.Text = "Network";
			// 
			// m_hostLabel
			// 
			this.m_hostLabel.AutoSize = true;
			this.m_hostLabel.Location = new System.Drawing.Point(7, 38);
			this.m_hostLabel.Name = "m_hostLabel";
			this.m_hostLabel.Size = new System.Drawing.Size(54, 13);
			this.m_hostLabel.TabIndex = 6;
			this.m_hostLabel.Text = "Hostmask";
			// 
			// m_hostmask
			// 
			this.m_hostmask.Location = new System.Drawing.Point(90, 35);
			this.m_hostmask.Name = "m_hostmask";
			this.m_hostmask.Size = new System.Drawing.Size(208, 20);
			this.m_hostmask.TabIndex = 2;
			// 
			// m_description
			// 
			this.m_description.Location = new System.Drawing.Point(91, 88);
			this.m_description.Multiline = true;
			this.m_description.Name = "m_description";
			this.m_description.Size = new System.Drawing.Size(208, 63);
			this.m_description.TabIndex = 4;
			// 
			// m_network
			// 
			this.m_network.FormattingEnabled = true;
			this.m_network.Location = new System.Drawing.Point(90, 61);
			this.m_network.Name = "m_network";
			this.m_network.Size = new System.Drawing.Size(208, 21);
			this.m_network.TabIndex = 3;
			// 
			// m_tabOptions
			// 
			this.m_tabOptions.Location = new System.Drawing.Point(4, 22);
			this.m_tabOptions.Name = "m_tabOptions";
			this.m_tabOptions.Size = new System.Drawing.Size(305, 268);
			this.m_tabOptions.TabIndex = 1;
			this.m_tabOptions.Text = "Options";
			this.m_tabOptions.UseVisualStyleBackColor = true;
			// 
			// m_tabGeneral
			// 
			this.m_tabGeneral.Controls.Add(this.m_bot);
			this.m_tabGeneral.Controls.Add(this.m_nameLabel);
			this.m_tabGeneral.Controls.Add(this.m_network);
			this.m_tabGeneral.Controls.Add(this.m_name);
			this.m_tabGeneral.Controls.Add(this.m_description);
			this.m_tabGeneral.Controls.Add(this.m_descLabel);
			this.m_tabGeneral.Controls.Add(this.m_hostmask);
			this.m_tabGeneral.Controls.Add(this.m_netLabel);
			this.m_tabGeneral.Controls.Add(this.m_hostLabel);
			this.m_tabGeneral.Location = new System.Drawing.Point(4, 22);
			this.m_tabGeneral.Name = "m_tabGeneral";
			this.m_tabGeneral.Padding = new System.Windows.Forms.Padding(3);
			this.m_tabGeneral.Size = new System.Drawing.Size(305, 268);
			this.m_tabGeneral.TabIndex = 0;
			this.m_tabGeneral.Text = "General";
			this.m_tabGeneral.UseVisualStyleBackColor = true;
			// 
			// m_bot
			// 
			this.m_bot.AutoSize = true;
			this.m_bot.Location = new System.Drawing.Point(91, 157);
			this.m_bot.Name = "m_bot";
			this.m_bot.Size = new System.Drawing.Size(80, 17);
			this.m_bot.TabIndex = 7;
			this.m_bot.Text = "Service bot";
			this.m_bot.UseVisualStyleBackColor = true;
			// 
			// m_tabControl
			// 
			this.m_tabControl.Controls.Add(this.m_tabGeneral);
			this.m_tabControl.Controls.Add(this.m_tabOptions);
			this.m_tabControl.Controls.Add(this.m_tabCmd);
			this.m_tabControl.Location = new System.Drawing.Point(4, 6);
			this.m_tabControl.Name = "m_tabControl";
			this.m_tabControl.SelectedIndex = 0;
			this.m_tabControl.Size = new System.Drawing.Size(313, 294);
			this.m_tabControl.TabIndex = 10;
			// 
			// m_tabCmd
			// 
			this.m_tabCmd.Location = new System.Drawing.Point(4, 22);
			this.m_tabCmd.Name = "m_tabCmd";
			this.m_tabCmd.Size = new System.Drawing.Size(305, 268);
			this.m_tabCmd.TabIndex = 2;
			this.m_tabCmd.Text = "Commands";
			this.m_tabCmd.UseVisualStyleBackColor = true;
			// 
			// EditUser
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_cancelButton;
			this.ClientSize = new System.Drawing.Size(322, 337);
			this.Controls.Add(this.m_tabControl);
			this.Controls.Add(this.m_okButton);
			this.Controls.Add(this.m_cancelButton);
			this.Name = "EditUser";
			this.Text = "Edit User";
			this.m_tabGeneral.ResumeLayout(false);
			this.m_tabGeneral.PerformLayout();
			this.m_tabControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_cancelButton;
		private System.Windows.Forms.Button m_okButton;
		private System.Windows.Forms.Label m_nameLabel;
		private System.Windows.Forms.TextBox m_name;
		private System.Windows.Forms.Label m_descLabel;
		private System.Windows.Forms.Label m_netLabel;
		private System.Windows.Forms.Label m_hostLabel;
		private System.Windows.Forms.TextBox m_hostmask;
		private System.Windows.Forms.TextBox m_description;
		private System.Windows.Forms.ComboBox m_network;
		private System.Windows.Forms.TabPage m_tabOptions;
		private System.Windows.Forms.TabPage m_tabGeneral;
		private System.Windows.Forms.TabControl m_tabControl;
		private System.Windows.Forms.TabPage m_tabCmd;
		private System.Windows.Forms.CheckBox m_bot;

	}

	#endregion

}
