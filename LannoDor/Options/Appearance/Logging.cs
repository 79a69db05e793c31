/*
 * Shows a profile's logging settings in editable controls and writes them back. LoadInternal fills
 * the controls from five profile keys, each read with a default value; SaveInternal writes the
 * same five keys from the controls, all as strings. LoadLanguage replaces the designer captions
 * with localized text before handing on to the base class.
 */
using System.Windows.Forms;
using LannoDor.Settings;

namespace LannoDor.Options.Appearance {
	public partial class Logging : OptionsControl {
		public Logging( OptionsForm form ) : base( form ) {
			InitializeComponent();
		}

		public override void LoadLanguage() {
			this.Text = Lang.GetString( "Logging" );

			this.m_logFilenameLabel.Text = Lang.GetString( "Filename" );
			this.m_logFormatLabel.Text = Lang.GetString( "Format" );
			this.m_logFormatVarsLabel.Text = Lang.GetString( "Logformat variables" );
			this.m_trimFilesizeTo.Text = Lang.GetString( "Trim filesize to" );
			this.m_logFilenameVarsLabel.Text = Lang.GetString( "Logfilename variables" );
			this.m_logIgnored.Text = Lang.GetString( "Log ignored messages" );

			base.LoadLanguage();
		}
		protected override void LoadInternal( Profile profile ) {
			this.m_logFilename.Text = profile.GetString( "Logging.OutputFile", "$appData/LannoDor/Logs/$profile/$network/$name-$Y$m.log" );

			this.m_logFormat.Text = profile.GetString( "Logging.Format", "[$Y-$m-$d $H:$M:$S] $text" );
			// The trim size is read as an integer (default 10240) and shown as its decimal text.
			this.m_trimSize.Text = profile.GetInt( "Logging.TrimTo", 10240 ).ToString();
			this.m_trimFilesizeTo.Checked = profile.GetBool( "Logging.Trim", true );
			this.m_logIgnored.Checked = profile.GetBool( "Logging.LogIgnored", false );
		}
		protected override void SaveInternal( Profile profile ) {
			profile.SetString( "Logging.OutputFile", this.m_logFilename.Text );

			profile.SetString( "Logging.Format", this.m_logFormat.Text );
			// Stored as the unparsed text box contents; the booleans below are stored as
			// bool.ToString output, "True" or "False".
			profile.SetString( "Logging.TrimTo", this.m_trimSize.Text );
			profile.SetString( "Logging.Trim", this.m_trimFilesizeTo.Checked.ToString() );
			profile.SetString( "Logging.LogIgnored", this.m_logIgnored.Checked.ToString() );
		}
	}
}
