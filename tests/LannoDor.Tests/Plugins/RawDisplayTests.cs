using System.Linq;
using System.Windows.Forms;
using LannoDor.Forms;
using LannoDor.Tests.App;
using Xunit;

namespace LannoDor.Tests.Plugins
{
	[Collection("MainForm")]
	public class RawDisplayTests
	{
		readonly MainFormFixture f;

		public RawDisplayTests(MainFormFixture fixture)
		{
			f = fixture;
		}

		[Fact]
		public void ShowsTheLinesWrittenAndReadNewestFirst()
		{
			ServerWindow server = f.Connect(MainFormFixture.Unique("raw"));
			BuiltPlugins.Load(f, "RawDisplay");
			Form form = null;
			try
			{
				f.Ui(() => server.OnInput("/RawDisplay"));
				f.WaitFor(() => (form = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Name == "RawDisplayForm")) != null);
				TextBox text = f.Ui(delegate
				{
					// The form's only panel holds the combo box that picks whose traffic the text
					// box shows.
					ComboBox list = form.Controls.OfType<Panel>().Single().Controls.OfType<ComboBox>().Single();
					list.SelectedItem = server;
					return form.Controls.OfType<TextBox>().Single();
				});

				// Two lines written from one thread reach the form in the order written, whichever
				// thread raises the PONGs: the newer one must stand above the older one.
				server.IrcClient.WriteLine("PING :rawfirst");
				server.IrcClient.WriteLine("PING :rawsecond");

				// "<<< " marks lines read and ">>> " lines written. Both the reply and the sent
				// line for rawsecond must be shown before the order is checked.
				f.WaitFor(() => f.Ui(() => text.Lines).Any(l => l.StartsWith("<<< ") && l.EndsWith("rawsecond")));
				f.WaitFor(() => f.Ui(() => text.Lines).Contains(">>> PING :rawsecond"));
				var lines = f.Ui(() => text.Lines).ToList();
				// Only rawsecond is waited for. If rawfirst is absent, IndexOf gives -1 and the
				// assertion fails.
				Assert.True(lines.IndexOf(">>> PING :rawsecond") < lines.IndexOf(">>> PING :rawfirst"));
			}
			finally
			{
				f.Ui(delegate
				{
					if (form != null)
						form.Close();
					server.Close(true);
				});
				BuiltPlugins.Unload(f, "RawDisplay");
			}
		}
	}
}
