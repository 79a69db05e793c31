using System.Linq;
using System.Windows.Forms;
using LannoDor.Forms;
using LannoDor.Tests.App;
using LannoDor.Tests.Irc;
using Xunit;

namespace LannoDor.Tests.Plugins
{
	[Collection("MainForm")]
	public class CloneScannerTests : IrcTestServer
	{
		readonly MainFormFixture f;

		public CloneScannerTests(MainFormFixture fixture)
		{
			f = fixture;
		}

		[Fact]
		public void CscanListsTheChannelWithItsCloneCounts()
		{
			string nick = Unique("cs"), channel = "#" + Unique("clones");
			BuiltPlugins.Load(f, "CloneScanner");
			ServerWindow server = f.Connect(nick);
			Form scanner = null;
			try
			{
				// All three clients connect from this machine, so they share a host and count as
				// clones of each other.
				Join(Connect(Unique("bob")), channel);
				Join(Connect(Unique("eve")), channel);
				f.Ui(() => server.Join(channel));
				// The scan reads what is known of each user, so it waits until all three are
				// synced.
				f.WaitFor(() => server.IrcClient.GetChannel(channel) != null
					&& server.IrcClient.GetChannel(channel).Users.Values.Count(u => u.IrcUser.IsSynced) == 3);

				// The dialog is modal, so the command is posted rather than awaited.
				ChannelWindow window = f.Ui(() => server.GetChannelWindow(channel));
				f.Form.BeginInvoke((MethodInvoker)(() => window.OnInput("/cscan")));
				f.WaitFor(() => (scanner = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Text == "Clone Scanner")) != null);

				// All clones (4 columns) above, the selected group (3 columns) below.
				ListView[] lists = f.Ui(() => scanner.Controls.OfType<SplitContainer>().Single().Controls
					.Cast<Control>().Select(p => (ListView)p.Controls[0]).OrderBy(l => -l.Columns.Count).ToArray());
				string[][] rows = f.Ui(() => lists[0].Items.Cast<ListViewItem>()
					.Select(i => new[] { i.Text, i.SubItems[2].Text, i.SubItems[3].Text }).ToArray());
				Assert.Equal(3, rows.Length);
				Assert.Contains(rows, r => r[0] == nick);
				// Every row has the same host and a clone count of 3.
				Assert.All(rows, r => Assert.Equal(new[] { rows[0][1], "3" }, r.Skip(1)));

				// Selecting a row fills the lower list with that row's group.
				f.Ui(() => lists[0].Items[0].Selected = true);
				Assert.Equal(3, f.Ui(() => lists[1].Items.Count));

				// Clicking the Clones header sorts the counts as numbers, 9 before 10.
				f.Ui(delegate
				{
					// As text, "10" would sort before "3" and "9".
					lists[0].Items.Add("x").SubItems.AddRange(new[] { "", "", "10" });
					lists[0].Items.Add("y").SubItems.AddRange(new[] { "", "", "9" });
					// Column 3 holds the count; the handler is public, so it is called directly by
					// reflection.
					scanner.GetType().GetMethod("listView_ColumnClick").Invoke(scanner, new object[] { lists[0], new ColumnClickEventArgs(3) });
				});
				Assert.Equal(new[] { "3", "3", "3", "9", "10" }, f.Ui(() => lists[0].Items.Cast<ListViewItem>().Select(i => i.SubItems[3].Text).ToArray()));
			}
			finally
			{
				// Closing the dialog lets the posted /cscan call return.
				if (scanner != null)
					f.Ui(() => scanner.Close());
				f.Ui(() => server.Close(true));
				BuiltPlugins.Unload(f, "CloneScanner");
			}
		}
	}
}
