#region Using Directives


using LannoDor.Settings;

#endregion

namespace LannoDor.Options.Other
{
	/// <summary>
	/// An options page with no controls and no settings. Loading and saving do nothing.
	/// </summary>
	public class AutoAway : OptionsControl
	{
		#region Designer Code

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
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		#endregion
		public AutoAway(OptionsForm form)
			: base(form)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Sets no text of its own and only passes through to the base class.
		/// </summary>
		public override void LoadLanguage()
		{
			base.LoadLanguage();
		}

		protected override void LoadInternal(Profile profile)
		{
		}

		protected override void SaveInternal(Profile profile)
		{
		}
	}
}
