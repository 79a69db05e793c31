using System.Text;

namespace LannoDor.Options.ContactList
{
	public partial class Options : OptionsControl
	{
		/// <summary>
		/// Create a new ContactList.Options control.
		/// </summary>
		/// <param name="form">the form to bind to.</param>
		public Options(OptionsForm form)
			: base(form)
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Load language strings.
		/// </summary>
		public override void LoadLanguage()
		{

			// Sets the page title from the language strings before the base class loads its own.
			this.Text = Lang.GetString("Options");

			base.LoadLanguage();
		}

		/// <summary>
		/// Load settings from the profile given to the form.
		/// </summary>
		/// <param name="profile">the profile.</param>
		protected override void LoadInternal(LannoDor.Settings.Profile profile)
		{
		}

		/// <summary>
		/// Save settings from the profile given to the form.
		/// </summary>
		/// <param name="profile">the profile.</param>
		protected override void SaveInternal(LannoDor.Settings.Profile profile)
		{
		}
	}
}
