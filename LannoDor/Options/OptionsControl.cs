/*
 * Base page for an options dialog whose constructors resolve a Language and derive the page's
 * Name, title and image key from the concrete type name. LoadOptions runs the subclass's
 * LoadInternal once, and SaveOptions runs SaveInternal only after that load, so a page that was
 * never loaded never writes to the profile. Both hooks must be overridden, because the base
 * versions throw.
 */
using System;
using LannoDor;
using System.Windows.Forms;
using LannoDor.Settings;
using System.ComponentModel;
using Welsabex.Common.Localization;

namespace LannoDor.Options
{
	public class OptionsControl : UserControl
	{
		protected string m_image;
		public string Image
		{
			get { return m_image; }
		}

		protected string KeyPrefix
		{
			// Full type name followed by a dot, e.g. "LannoDor.Options.Scripting.Script.".
			get { return GetType().ToString() + "."; }
		}
		
		protected OptionsControl() : base()
		{
			InitializeComponent();
		}
		
		protected OptionsControl(OptionsForm form) : this(form.Lang)
		{
		}

		protected OptionsControl(Language language): this(language, null)
		{

		}

		protected OptionsControl(Language language, string image)
		{
			InitializeComponent();
			// A null language falls back to the shared Language.Instance.
			if (language != null)
				m_lang = language;
			else
				m_lang = Language.Instance;
			// Name is the last segment of the full type name, e.g.
			// "LannoDor.Options.Scripting.Script" gives "Script"; underscores become spaces in the
			// title.
			Name = GetType().ToString().Split('.')[GetType().ToString().Split('.').Length-1];
			Text = Name.Replace('_', ' ');
			// Without an explicit image, the image key is the type-derived Name with any spaces
			// removed, e.g. "Script".
			if (image == null)			
				m_image = Name.Replace(" ", "");			
			else
				m_image = image;			
		}

		public void LoadOptions(Profile profile)
		{
			// Later calls are ignored, so the profile is read only once per instance.
			if (!m_loaded)
			{
				LoadInternal(profile);
				m_loaded = true;
			}		
		}

		public void SaveOptions(Profile profile)
		{
			// A page that was never loaded leaves the profile's existing values untouched.
			if (m_loaded)			
				SaveInternal(profile);
		}

		public virtual void LoadLanguage()
		{
		}

		private bool m_loaded = false;
		private Language m_lang;
		protected Language Lang
		{
			get { return m_lang; }
		}

		protected virtual void LoadInternal(Profile profile)
		{
			throw new Exception("OptionsControl.LoadInternal should be overridden!");
		}

		protected virtual void SaveInternal(Profile profile)
		{
			throw new Exception("OptionsControl.SaveInternal should be overridden!");
		}

		/// <summary>
		/// A stored value above Maximum widens the range, but one below Minimum is raised to
		/// Minimum: with range 1..100, a stored 150 sets Maximum and Value to 150, while a stored 0
		/// shows 1.
		/// </summary>
		protected void SetUpDown(NumericUpDown control, string key, int def, Profile profile)
		{
			int val = profile.GetInt(key, def);
			if (val > control.Maximum) control.Maximum = val;
			if (val < control.Minimum) val = (int)control.Minimum;
			control.Value = val;
		}

		protected void ShowError(string caption)
		{
			MessageBox.Show(this, caption, Lang.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		protected void ShowInfo(string caption)
		{
			MessageBox.Show(this, caption, Lang.GetString("Information"), MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		protected bool ShowConfirm(string caption)
		{
			DialogResult res = MessageBox.Show(this, caption, Lang.GetString("Confirm"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (res == DialogResult.Yes)
				return true;
			return false;
		}

		#region Designer Code		
		private IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Name = "OptionsControl";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
