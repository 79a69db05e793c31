/*
 * Scripts options page in which a ScriptEditor fills the control and loading and saving the
 * profile are handed straight to it. When the editor's selected script changes, the page title
 * becomes the localized "Scripts" plus that script's file name, or its name when it has no file
 * name. It reverts to plain "Scripts" when nothing is selected.
 */
using System;
using System.Text;
using LannoDor.Settings;
using System.Windows.Forms;
using LannoDor.Forms;
using System.ComponentModel;
using System.Drawing;
using Welsabex.Common.Localization;

namespace LannoDor.Options.Scripting
{
	public class Script : OptionsControl
	{		
		public Script() : base()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Chains to the base constructor with no image, so the image key defaults to "Script".
		/// </summary>
		public Script(Language language) : base(language)
		{			
			InitializeComponent();
		}

		public override void LoadLanguage()
		{
			Text = Lang.GetString("Scripts");			
			base.LoadLanguage();
		}

		protected override void LoadInternal(Profile profile)
		{
			scriptEditor.LoadProfile(profile);
		}

		protected override void SaveInternal(Profile profile)
		{
			scriptEditor.SaveProfile(profile);
		}

		private void scriptEditor_CompilerResult(object sender, LannoDor.ScriptEditor.CompilerEventArgs e)
		{
		}

		private void scriptEditor_SelectedScriptChanged(object sender, EventArgs e)
		{
			if (scriptEditor.SelectedScript != null)
			{
				string fileName = scriptEditor.SelectedScript.fileName != null ? scriptEditor.SelectedScript.fileName : scriptEditor.SelectedScript.name;
				Text = Lang.GetString("Scripts") + " - " + fileName;
			}
			else
				this.Text = Lang.GetString("Scripts");
		}

		#region Designer Code
		private IContainer components = null;
		private ScriptEditor scriptEditor;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.scriptEditor = new ScriptEditor();
			this.SuspendLayout();
			// 
			// scriptEditor
			// 
			this.scriptEditor.Dock = DockStyle.Fill;
			this.scriptEditor.Location = new Point(0, 0);
			this.scriptEditor.Name = "scriptEditor";
			this.scriptEditor.Size = new Size(449, 355);
			this.scriptEditor.TabIndex = 0;
			this.scriptEditor.CompilerResult += new EventHandler<ScriptEditor.CompilerEventArgs>(this.scriptEditor_CompilerResult);
			this.scriptEditor.SelectedScriptChanged += new EventHandler(this.scriptEditor_SelectedScriptChanged);
			// 
			// Script
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.Controls.Add(this.scriptEditor);
			this.Name = "Script";
			this.Size = new Size(449, 355);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
