/*
 * Dialog for creating or editing one key binding. The constructors build the controls, fill the
 * key, command and modifier lists, and can preload an existing binding. The Global checkbox
 * decides which modifier enum fills m_mod. OK validates the selections and closes the dialog with
 * an OK result. CreateBinding then turns the control state into a GlobalKeyBinding or a
 * KeyBinding.
 */
using System;

using System.Text;
using System.Windows.Forms;
using Welsabex.Common.Localization;
using LannoDor.Settings;

namespace LannoDor.Options.Other
{
	/// <summary>
	/// Dialog that creates or edits one key binding; the caller reads the result through
	/// CreateBinding after an OK result.
	/// </summary>
	public class EditKeyBinding : OptionsDialog
	{
		#region Controls

		private System.ComponentModel.IContainer components;
		private Label m_nameLabel;
		private ComboBox m_key;
		private Button m_helpBtn;
		private CheckBox m_globalCheck;
		private TextBox m_name;
		private Button m_cancelBtn;
		private Button m_okBtn;
		private Label m_keyLabel;
		private Label m_modLabel;
		private TextBox m_cmdEx;
		private ComboBox m_mod;
		private Label m_cmdLabel;
		private ComboBox m_cmd;
		private CheckBox m_enabled;
		
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.m_nameLabel = new System.Windows.Forms.Label();
			this.m_key = new System.Windows.Forms.ComboBox();
			this.m_helpBtn = new System.Windows.Forms.Button();
			this.m_globalCheck = new System.Windows.Forms.CheckBox();
			this.m_name = new System.Windows.Forms.TextBox();
			this.m_cancelBtn = new System.Windows.Forms.Button();
			this.m_okBtn = new System.Windows.Forms.Button();
			this.m_keyLabel = new System.Windows.Forms.Label();
			this.m_modLabel = new System.Windows.Forms.Label();
			this.m_cmdEx = new System.Windows.Forms.TextBox();
			this.m_mod = new System.Windows.Forms.ComboBox();
			this.m_cmdLabel = new System.Windows.Forms.Label();
			this.m_cmd = new System.Windows.Forms.ComboBox();
			this.m_enabled = new System.Windows.Forms.CheckBox();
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
			// m_key
			// 
			this.m_key.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_key.FormattingEnabled = true;
			this.m_key.Location = new System.Drawing.Point(77, 39);
			this.m_key.Name = "m_key";
			this.m_key.Size = new System.Drawing.Size(118, 21);
			this.m_key.TabIndex = 1;
			// 
			// m_helpBtn
			// 
			this.m_helpBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_helpBtn.Location = new System.Drawing.Point(6, 245);
			this.m_helpBtn.Name = "m_helpBtn";
			this.m_helpBtn.Size = new System.Drawing.Size(75, 23);
			this.m_helpBtn.TabIndex = 2;
			this.m_helpBtn.Text = "Help";
			this.m_helpBtn.UseVisualStyleBackColor = true;
			this.m_helpBtn.Click += new System.EventHandler(this.m_helpBtn_Click);
			// 
			// m_globalCheck
			// 
			this.m_globalCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_globalCheck.AutoSize = true;
			this.m_globalCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_globalCheck.Location = new System.Drawing.Point(231, 41);
			this.m_globalCheck.Name = "m_globalCheck";
			this.m_globalCheck.Size = new System.Drawing.Size(56, 17);
			this.m_globalCheck.TabIndex = 3;
			this.m_globalCheck.Text = "Global";
			this.m_globalCheck.UseVisualStyleBackColor = true;
			this.m_globalCheck.CheckedChanged += new System.EventHandler(this.m_globalCheck_CheckedChanged);
			// 
			// m_name
			// 
			this.m_name.Location = new System.Drawing.Point(77, 12);
			this.m_name.Name = "m_name";
			this.m_name.Size = new System.Drawing.Size(118, 20);
			this.m_name.TabIndex = 4;
			// 
			// m_cancelBtn
			// 
			this.m_cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelBtn.Location = new System.Drawing.Point(212, 245);
			this.m_cancelBtn.Name = "m_cancelBtn";
			this.m_cancelBtn.Size = new System.Drawing.Size(75, 23);
			this.m_cancelBtn.TabIndex = 5;
			this.m_cancelBtn.Text = "Cancel";
			this.m_cancelBtn.UseVisualStyleBackColor = true;
			// 
			// m_okBtn
			// 
			this.m_okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_okBtn.Location = new System.Drawing.Point(131, 245);
			this.m_okBtn.Name = "m_okBtn";
			this.m_okBtn.Size = new System.Drawing.Size(75, 23);
			this.m_okBtn.TabIndex = 6;
			this.m_okBtn.Text = "OK";
			this.m_okBtn.UseVisualStyleBackColor = true;
			this.m_okBtn.Click += new System.EventHandler(this.m_okBtn_Click);
			// 
			// m_keyLabel
			// 
			this.m_keyLabel.AutoSize = true;
			this.m_keyLabel.Location = new System.Drawing.Point(12, 41);
			this.m_keyLabel.Name = "m_keyLabel";
			this.m_keyLabel.Size = new System.Drawing.Size(25, 13);
			this.m_keyLabel.TabIndex = 7;
			this.m_keyLabel.Text = "Key";
			// 
			// m_modLabel
			// 
			this.m_modLabel.AutoSize = true;
			this.m_modLabel.Location = new System.Drawing.Point(12, 68);
			this.m_modLabel.Name = "m_modLabel";
			this.m_modLabel.Size = new System.Drawing.Size(49, 13);
			this.m_modLabel.TabIndex = 8;
			this.m_modLabel.Text = "Modifiers";
			// 
			// m_cmdEx
			// 
			this.m_cmdEx.Location = new System.Drawing.Point(6, 119);
			this.m_cmdEx.Multiline = true;
			this.m_cmdEx.Name = "m_cmdEx";
			this.m_cmdEx.Size = new System.Drawing.Size(281, 120);
			this.m_cmdEx.TabIndex = 9;
			// 
			// m_mod
			// 
			this.m_mod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_mod.FormattingEnabled = true;
			this.m_mod.Location = new System.Drawing.Point(77, 65);
			this.m_mod.Name = "m_mod";
			this.m_mod.Size = new System.Drawing.Size(210, 21);
			this.m_mod.TabIndex = 10;
			// 
			// m_cmdLabel
			// 
			this.m_cmdLabel.AutoSize = true;
			this.m_cmdLabel.Location = new System.Drawing.Point(12, 95);
			this.m_cmdLabel.Name = "m_cmdLabel";
			this.m_cmdLabel.Size = new System.Drawing.Size(54, 13);
			this.m_cmdLabel.TabIndex = 11;
			this.m_cmdLabel.Text = "Command";
			// 
			// m_cmd
			// 
			this.m_cmd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmd.FormattingEnabled = true;
			this.m_cmd.Location = new System.Drawing.Point(77, 92);
			this.m_cmd.Name = "m_cmd";
			this.m_cmd.Size = new System.Drawing.Size(210, 21);
			this.m_cmd.TabIndex = 12;
			this.m_cmd.SelectedIndexChanged += new System.EventHandler(this.m_cmd_SelectedIndexChanged);
			// 
			// m_enabled
			// 
			this.m_enabled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_enabled.AutoSize = true;
			this.m_enabled.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_enabled.Location = new System.Drawing.Point(222, 14);
			this.m_enabled.Name = "m_enabled";
			this.m_enabled.Size = new System.Drawing.Size(65, 17);
			this.m_enabled.TabIndex = 13;
			this.m_enabled.Text = "Enabled";
			this.m_enabled.UseVisualStyleBackColor = true;
			// 
			// EditKeyBinding
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Controls.Add(this.m_enabled);
			this.Controls.Add(this.m_cmd);
			this.Controls.Add(this.m_cmdLabel);
			this.Controls.Add(this.m_mod);
			this.Controls.Add(this.m_cmdEx);
			this.Controls.Add(this.m_modLabel);
			this.Controls.Add(this.m_keyLabel);
			this.Controls.Add(this.m_okBtn);
			this.Controls.Add(this.m_cancelBtn);
			this.Controls.Add(this.m_name);
			this.Controls.Add(this.m_globalCheck);
			this.Controls.Add(this.m_helpBtn);
			this.Controls.Add(this.m_key);
			this.Controls.Add(this.m_nameLabel);
			this.Name = "EditKeyBinding";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Must be set before InitStuff runs, because InitLang reads it to choose the window title.
		/// </summary>
		bool m_edit;

		/// <summary>
		/// Index 0 of m_cmd is the "Custom" entry, so only then is the free text used. The modifier
		/// cast matches the Global state because m_mod is refilled each time the box changes.
		/// </summary>
		public KeyBindingBase CreateBinding() {
			// Items were added as boxed Keys values in InitStuff, so this cast unboxes them
			// directly.
			Keys key = (Keys)m_key.SelectedItem;
			string name = m_name.Text;
			// For a built-in entry, Text is the item's own string, for example "/NextPane".
			string command = m_cmd.SelectedIndex == 0 ? m_cmdEx.Text : m_cmd.Text;

			// The checkbox decides the binding type, and so which modifier enum the selected item
			// is cast to.
			if( m_globalCheck.Checked ) {
				HotKeyModifiers mod = (HotKeyModifiers)m_mod.SelectedItem;
				return new GlobalKeyBinding(name, key, mod, command, m_enabled.Checked);
			}
			else {
				AppHotKeyModifiers mod = (AppHotKeyModifiers)m_mod.SelectedItem;
				return new KeyBinding(name, key, mod, command, m_enabled.Checked);
			}
		}

		public EditKeyBinding() {
			InitializeComponent();
			InitStuff();
		}
		public EditKeyBinding(Language lang)
			: base( lang ) {
			InitializeComponent();
			InitStuff();
		}
		/// <summary>
		/// Preloads every control from the given binding after InitStuff has filled the lists.
		/// </summary>
		public EditKeyBinding(KeyBindingBase binding, Welsabex.Common.Localization.Language lang)
			: base(lang) {
			InitializeComponent();
			m_edit = true;
			InitStuff();

			m_name.Text = binding.Name;
			m_key.SelectedItem = binding.Key;
			m_enabled.Checked = binding.Enabled;
			// If no built-in command matches (ignoring case), the index stays 0, so the binding
			// opens as Custom with its text in m_cmdEx.
			int index = 0;
			for( int i = 0; i < m_cmd.Items.Count; i++ ) {
				if( String.Compare(m_cmd.Items[i].ToString(), binding.Command, true) == 0 ) {
					index = i;
					break;
				}
			}
			m_cmd.SelectedIndex = index;
			// The text is copied even when a built-in command matched. In that case m_cmdEx is
			// disabled and CreateBinding ignores it.
			m_cmdEx.Text = binding.Command;

			if( binding is GlobalKeyBinding ) {
				GlobalKeyBinding b = binding as GlobalKeyBinding;
				// Checked is set first because the change event refills m_mod with
				// HotKeyModifiers; selecting before that would be lost.
				m_globalCheck.Checked = true;
				m_mod.SelectedItem = b.Modifiers;
			}
			else {
				KeyBinding b = binding as KeyBinding;
				m_mod.SelectedItem = b.Modifiers;
				// Already false from InitStuff, so no event fires and the selection above is kept.
				m_globalCheck.Checked = false;
			}
		}

		/// <summary>
		/// "Custom" must stay the first m_cmd item; CreateBinding and m_cmd_SelectedIndexChanged
		/// depend on index 0.
		/// </summary>
		void InitStuff() {
			// The key list holds every value Enum.GetValues returns for Keys, in that order.
			foreach( Keys key in Enum.GetValues(typeof(Keys)) ) {
				m_key.Items.Add(key);
			}
			// Starting on the first key keeps SelectedIndex at 0 or more, so OK's key check
			// normally passes.
			m_key.SelectedIndex = 0;

			m_cmd.Items.Add(Lang.GetString("Custom"));
			m_cmd.Items.Add("/NextDocument");
			m_cmd.Items.Add("/PrevDocument");
			m_cmd.Items.Add("/NextPane");
			m_cmd.Items.Add("/PrevPane");
			// Moving from -1 to 0 raises SelectedIndexChanged, which leaves m_cmdEx enabled for
			// Custom.
			m_cmd.SelectedIndex = 0;

			// Fills m_mod for the starting unchecked state.
			m_globalCheck_CheckedChanged(null, null);

			InitLang();
		}
		/// <summary>
		/// Replaces the designer's fixed English texts with localized strings. The key label uses
		/// the "Button" string.
		/// </summary>
		void InitLang() {
			this.Text = (m_edit ? Lang.GetString( "Edit key-binding" ) : Lang.GetString( "New key-binding" ));
			m_okBtn.Text = Lang.GetString( "OK" );
			m_cancelBtn.Text = Lang.GetString( "Cancel" );
			m_helpBtn.Text = Lang.GetString( "Help" );
			m_enabled.Text = Lang.GetString( "Enabled" );
			m_globalCheck.Text = Lang.GetString( "Global" );

			m_nameLabel.Text = Lang.GetString( "Name" );
			m_keyLabel.Text = Lang.GetString( "Button" );
			m_cmdLabel.Text = Lang.GetString( "Command" );
			m_modLabel.Text = Lang.GetString( "Modifier" );
		}

		/// <summary>
		/// Also called directly from InitStuff with null arguments. It ignores both arguments and
		/// reads only m_globalCheck.
		/// </summary>
		void m_globalCheck_CheckedChanged(object sender, EventArgs e) {
			m_mod.Items.Clear();
			if( m_globalCheck.Checked ) {
				foreach( HotKeyModifiers key in Enum.GetValues(typeof(HotKeyModifiers)) ) {
					m_mod.Items.Add(key);
				}
			}
			else {
				foreach( AppHotKeyModifiers key in Enum.GetValues(typeof(AppHotKeyModifiers)) ) {
					m_mod.Items.Add(key);
				}
			}
			// Switching Global drops the previous modifier choice.
			m_mod.SelectedIndex = 0;
		}

		/// <summary>
		/// Only the Custom entry lets the user type a free command.
		/// </summary>
		void m_cmd_SelectedIndexChanged(object sender, EventArgs e) {
			if( m_cmd.SelectedIndex == 0 ) {
				m_cmdEx.Enabled = true;
			}
			else {
				m_cmdEx.Enabled = false;
			}
		}

		/// <summary>
		/// A failed check shows an error and returns, so the dialog stays open. Cancel needs no
		/// handler because its DialogResult is set in the designer code.
		/// </summary>
		void m_okBtn_Click( object sender, EventArgs e ) {
			if( m_key.SelectedIndex < 0 ) {
				ShowError( _L.Get("No button selected.") );
				return;
			}
			if( m_mod.SelectedIndex < 0 ) {
				ShowError( _L.Get("You have to select a button-modifier.") );
				return;
			}


			// The OK result tells the caller that CreateBinding can now be read.
			DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Help only shows a message and changes nothing.
		/// </summary>
		void m_helpBtn_Click( object sender, EventArgs e ) {
			ShowInfo( Lang.GetString( "Not implemented" ) );
		}
	}
}
