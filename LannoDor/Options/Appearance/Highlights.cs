using System.Windows.Forms;
using LannoDor.Settings;

namespace LannoDor.Options.Appearance
{
	/// <summary>
	/// The highlight rules of the profile, each edited with EditHighlight.
	/// </summary>
	public class Highlights : OptionsControl
	{
		private TableEditor m_editor = new TableEditor();

		public Highlights(OptionsForm form)
			: base(form)
		{
			m_editor.Dock = DockStyle.Fill;
			m_editor.InitLang(Lang);
			m_editor.RowEditor = new HighlightRowEditor();
			Controls.Add(m_editor);
		}

		public override void LoadLanguage()
		{
			Text = Lang.GetString("Highlights");
			base.LoadLanguage();
		}

		protected override void LoadInternal(Profile profile)
		{
			m_editor.RowData = profile.Highlights.GetAll();
		}

		protected override void SaveInternal(Profile profile)
		{
			// The profile list is replaced wholesale, in table order, so rows removed in the
			// editor are dropped from the profile.
			profile.Highlights.Clear();
			foreach (Highlight hl in m_editor.RowData)
				profile.Highlights.Add(hl);
		}
	}
}
