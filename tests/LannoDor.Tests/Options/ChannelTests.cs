using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LannoDor.Forms;
using LannoDor.Settings;
using LannoDor.Tests.App;
using LannoDor.Tests.Irc;
using Xunit;

namespace LannoDor.Tests.Options
{
	/// <summary>
	/// A channel of the running program against the test ngircd, with another client (bob) in
	/// it: what the logger, the highlights, the panels and the user list make of it.
	/// </summary>
	[Collection("MainForm")]
	public class ChannelTests : IrcTestServer, IDisposable
	{
		readonly MainFormFixture f;
		readonly string nick = Unique("me"), bobNick = Unique("bob"), channel = "#" + Unique("chan");
		ServerWindow server;
		ChannelWindow window;
		MyIrcClient bob;

		public ChannelTests(MainFormFixture fixture)
		{
			f = fixture;
		}

		/// <summary>We join first (and are op), then bob.</summary>
		void JoinBoth()
		{
			server = f.Connect(nick);
			f.Ui(() => server.Join(channel));
			// Waits for both the window and our own entry in the user list before the window is
			// read.
			f.WaitFor(() => server.GetChannelWindow(channel) != null && server.IrcClient.GetChannelUser(channel, nick) != null);
			window = f.Ui(() => server.GetChannelWindow(channel));
			bob = Connect(bobNick);
			Join(bob, channel);
			// Bob must be in our client's user list before a test sends as him.
			f.WaitFor(() => server.IrcClient.GetChannelUser(channel, bobNick) != null);
		}

		T Panel<T>()
		{
			// Single: each panel type is docked exactly once.
			return f.Ui(() => f.Form.DockPanel.Contents.OfType<T>().Single());
		}

		/// <summary>
		/// Closes our server window, if a test opened one, before the base class cleans up.
		/// </summary>
		public new void Dispose()
		{
			if (server != null)
				f.Ui(() => server.Close(true));
			base.Dispose();
		}

		[Fact]
		public void ChannelLinesGoToTheFileTheLoggingPageNames()
		{
			string folder = Path.Combine(f.DataFolder, "Logs");
			// $network and $name expand per channel, so each channel logs to its own file.
			f.Ui(() => f.Form.Profile.SetString("Logging.OutputFile", folder + "/$network/$name.log"));
			JoinBoth();
			bob.SendMessage(channel, "a line to log");
			// Logging.Trim (on by default) numbers the files: the first is name-0.
			string file = Path.Combine(folder, server.IrcClient.Network, channel + "-0.log");
			f.WaitFor(delegate
			{
				if (!File.Exists(file))
					return false;
				// The logger may still hold the file open for writing, so it is opened with
				// ReadWrite sharing.
				using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
					return reader.ReadToEnd().Contains(bobNick + ": a line to log");
			});
		}

		[Fact]
		public void HighlightColoursTheLineAndRunsItsCommand()
		{
			// The pattern is a regular expression: it matches both greylag and graylag.
			Highlight hl = new Highlight(new[] { "gr[ae]ylag" });
			hl.ForeColor = System.Drawing.Color.Lime;
			hl.Command = "/echo highlight ran";
			// No user32 here: the flash does nothing and the line is still printed.
			hl.Flash = true;
			f.Ui(() => f.Form.Profile.Highlights.Add(hl));
			try
			{
				JoinBoth();
				bob.SendMessage(channel, "a greylag goose");
				f.WaitFor(() => window.TextBox.Text.Contains("highlight ran"));
				f.Ui(delegate
				{
					// One character of the matched word is enough to read the line's colour.
					window.TextBox.Select(window.TextBox.Text.IndexOf("greylag"), 1);
					Assert.Equal(hl.ForeColor.ToArgb(), window.TextBox.SelectionColor.ToArgb());
				});
			}
			finally
			{
				// The form is shared by the collection, so the single default highlight on our
				// nick is restored.
				f.Ui(delegate
				{
					f.Form.Profile.Highlights.Clear();
					f.Form.Profile.Highlights.Add(new Highlight(new[] { Highlight.MyNickRegex }));
				});
			}
		}

		[Fact]
		public void MonitorsCollectTheLineItsLinkAndAPrivateMessage()
		{
			JoinBoth();
			// Plain host names starting with ftp. or irc. count as links as well.
			bob.SendMessage(channel, "look at http://example.org/goose now, ftp.x.org irc.x.org");
			ChannelMonitorPanel channels = Panel<ChannelMonitorPanel>();
			URLMonitorPanel urls = Panel<URLMonitorPanel>();
			f.WaitFor(() => channels.TextBox.Text.Contains("look at http://example.org/goose now"));
			f.WaitFor(() => urls.TextBox.Text.Contains("http://example.org/goose") && urls.TextBox.Text.Contains("irc.x.org"));
			// What the URL monitor lists is drawn as a link.
			foreach (string host in new[] { "ftp.x.org", "irc.x.org" })
				Assert.Equal(System.Drawing.Color.Blue, f.Ui(delegate { urls.TextBox.Select(urls.TextBox.Text.IndexOf(host) + 1, 0); return urls.TextBox.SelectionColor; }));
			bob.SendMessage(nick, "psst");
			QueryMonitorPanel queries = Panel<QueryMonitorPanel>();
			f.WaitFor(() => queries.TextBox.Text.Contains("psst"));
			// A monitor panel that closes takes its handlers off the clients.
			QueryMonitorPanel closed = f.Ui(delegate
			{
				QueryMonitorPanel panel = new QueryMonitorPanel();
				f.Form.ShowDocument(panel);
				panel.Close();
				return panel;
			});
			// The event's backing field is read by reflection to see its handler list.
			Delegate handlers = (Delegate)typeof(IrcClient).GetField("QueryMessage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server.IrcClient);
			Assert.DoesNotContain(closed, handlers.GetInvocationList().Select(d => d.Target));
		}

		[Fact]
		public void ContactTurnsOnlineWhenSeen()
		{
			string name = Unique("friends");
			server = f.Connect(nick);
			GroupMgr groups = f.Form.Profile.GroupMgr;
			Group group = new Group(null, name, Guid.NewGuid());
			User user = null;
			f.Ui(delegate
			{
				group.Options[GroupOptions.IsFriend] = "True";
				groups.AddGroup(group, false);
				// Matches bob's nick at the start of a hostmask, up to the !.
				user = groups.CreateUser(bobNick, server.GetNetwork(), "^" + System.Text.RegularExpressions.Regex.Escape(bobNick) + "!");
				groups.AddUserToGroup(user, group);
			});
			f.Ui(() => server.Join(channel));
			f.WaitFor(() => server.IrcClient.GetChannelUser(channel, nick) != null);
			bob = Connect(bobNick);
			Join(bob, channel);
			TreeView tree = f.Ui(() => Panel<ContactListPanel>().Controls.OfType<TreeView>().Single());
			// An online contact reads "nick (Online as nick)" under its group.
			f.WaitFor(() => tree.Nodes.Cast<TreeNode>().Single(n => n.Text == name).Nodes[0].Text == bobNick + " (Online as " + bobNick + ")");
			// A contact shown online leaves the tree when it is taken out of its group.
			f.Ui(() => groups.RemoveUserFromGroup(user, group));
			f.WaitFor(() => tree.Nodes.Cast<TreeNode>().Single(n => n.Text == name).Nodes.Count == 0);
		}

		[Fact]
		public void OpAndKickFromTheUserListMenuReachTheServer()
		{
			JoinBoth();
			Events<ReadLineEventArgs> lines = new Events<ReadLineEventArgs>();
			bob.LineRead += lines.Add;
			ChannelUserListPanel users = Panel<ChannelUserListPanel>();
			f.Ui(() => f.Form.ShowDocument(window));
			f.WaitFor(() => users.ActiveChannelWindow == window && users.UserList.Items.Cast<IrcChannelUser>().Any(u => u.Nick == bobNick));
			Func<string, string, ToolStripItem> item = (menu, entry) => f.Ui(delegate
			{
				// Cleared first so only bob is selected when the menu is built.
				users.UserList.ClearSelected();
				users.UserList.SelectedItem = users.UserList.Items.Cast<IrcChannelUser>().Single(u => u.Nick == bobNick);
				// CreateUserMenu is private; it is invoked by reflection to get the menu the list
				// shows.
				ContextMenuStrip strip = (ContextMenuStrip)typeof(ChannelUserListPanel).GetMethod("CreateUserMenu", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(users, null);
				return strip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == menu).DropDownItems.Cast<ToolStripItem>().First(i => i.Text == entry);
			});
			f.Ui(() => item("Control", "Op").PerformClick());
			// Bob sees the MODE line as the server relays it.
			lines.Next(e => e.Line.Contains(" MODE " + channel + " +o " + bobNick));
			f.Ui(() => item("Kick", "Kick").PerformClick());
			lines.Next(e => e.Line.Contains(" KICK " + channel + " " + bobNick));
		}

		/// <summary>
		/// An encoding set on the channel window (as the EncodingMenu plug-in or the channel's
		/// settings do) is used for its lines both ways, instead of the identity's UTF-8.
		/// </summary>
		[Fact]
		public void WindowEncodingIsUsedBothWays()
		{
			JoinBoth();
			// Bob uses Latin-1 while the window uses ISO-8859-7, so the single byte sent for ι
			// reaches bob as é.
			bob.Encoding = System.Text.Encoding.GetEncoding("latin1");
			System.Text.Encoding greek = System.Text.Encoding.GetEncoding("iso-8859-7");
			Events<ChannelMessageEventArgs> messages = new Events<ChannelMessageEventArgs>();
			bob.ChannelMessage += messages.Add;
			f.Ui(delegate
			{
				window.MessageEncoder = greek;
				window.MessageDecoder = greek;
				window.SendMessage("\u03b9");
			});
			Assert.Equal("\u00e9", messages.Next().Message);
			bob.SendMessage(channel, "\u00e9 back");
			// The other way, é sent by bob under Latin-1 shows in the window as ι.
			f.WaitFor(() => window.TextBox.Text.Contains("\u03b9 back"));
		}
	}
}
