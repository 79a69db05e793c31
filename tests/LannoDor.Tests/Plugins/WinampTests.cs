using System.Linq;
using System.Windows.Forms;
using LannoDor.Tests.App;
using Xunit;

namespace LannoDor.Tests.Plugins
{
	/// <summary>Only the options page: the player itself is reached through user32, which is Windows only.</summary>
	[Collection("MainForm")]
	public class WinampTests
	{
		readonly MainFormFixture f;

		public WinampTests(MainFormFixture fixture)
		{
			f = fixture;
		}

		[Fact]
		public void OptionsPageEditsTheNowPlayingFormats()
		{
			BuiltPlugins.Load(f, "Winamp");
			try
			{
				string shown = null;
				BuiltPlugins.EditOptions(f, "Winamp", delegate(Control page)
				{
					// The default format box is found by its Tag, which matches the profile key
					// suffix "Default".
					TextBox format = page.Controls.OfType<TextBox>().Single(t => (string)t.Tag == "Default");
					shown = format.Text;
					format.Text = "//me np $title";
				});
				// shown is read before the edit, so it is the stored default.
				Assert.StartsWith("//me is listening to", shown);
				Assert.Equal("//me np $title", f.Ui(() => f.Form.Profile.GetString("Winamp.NowPlayingFormats.Default")));
			}
			finally
			{
				BuiltPlugins.Unload(f, "Winamp");
			}
		}
	}
}
