using System.Windows.Forms;
using LannoDor.Settings;

namespace LannoDor.Options.Other
{
	/// <summary>
	/// The key bindings of the profile, in-program and global, each edited with EditKeyBinding.
	/// They take effect at the next start.
	/// </summary>
	public class KeyBindingList : OptionsControl
	{
		private TableEditor m_editor = new TableEditor();

		public KeyBindingList(OptionsForm form)
			: base(form)
		{
			m_editor.Dock = DockStyle.Fill;
			m_editor.InitLang(Lang);
			m_editor.RowEditor = new KeyBindingRowEditor();
			Controls.Add(m_editor);
		}

		public override void LoadLanguage()
		{
			Text = Lang.GetString("Key bindings");
			base.LoadLanguage();
		}

		protected override void LoadInternal(Profile profile)
		{
			m_editor.ClearRows();
			// In-program bindings are listed before global ones. SaveInternal splits them again by
			// type, not by position.
			foreach (KeyBinding binding in profile.KeyBindings.Bindings)
				m_editor.AddRow(binding);
			foreach (GlobalKeyBinding binding in profile.KeyBindings.GlobalBindings)
				m_editor.AddRow(binding);
		}

		protected override void SaveInternal(Profile profile)
		{
			// Both lists are emptied and refilled from the table, so a row deleted there is gone
			// after saving. Each row goes back to the list that matches its runtime type.
			profile.KeyBindings.Bindings.Clear();
			profile.KeyBindings.GlobalBindings.Clear();
			foreach (KeyBindingBase binding in m_editor.RowData)
			{
				if (binding is GlobalKeyBinding)
					profile.KeyBindings.GlobalBindings.Add((GlobalKeyBinding)binding);
				else
					profile.KeyBindings.Bindings.Add((KeyBinding)binding);
			}
		}
	}
}
