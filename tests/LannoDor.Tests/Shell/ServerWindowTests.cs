using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using LannoDor.Forms;
using LannoDor.Tests.App;
using LannoDor.Tests.Irc;
using Xunit;

namespace LannoDor.Tests.Shell
{
	/// <summary>
	/// Server and chat windows of the running MainForm against the test ngircd; commands come
	/// from the Core plug-in that MainForm loads from its profile at start.
	/// </summary>
	[Collection("MainForm")]
	public class ServerWindowTests : IrcTestServer
	{
		readonly MainFormFixture f;

		public ServerWindowTests(MainFormFixture fixture)
		{
			f = fixture;
		}

		/// <summary>Types a line into the window's input box and presses Enter.</summary>
		void Type(TextWindow window, string line)
		{
			f.Ui(delegate
			{
				window.InputBox.Text = line;
				typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(window.InputBox, new object[] { new KeyEventArgs(Keys.Return) });
			});
		}

		void WaitForText(TextWindow window, string text)
		{
			f.WaitFor(() => window.TextBox.Text.Contains(text));
		}

		/// <summary>
		/// /server connects the window it is typed in; after /disconnect no reconnect follows.
		/// </summary>
		[Fact]
		public void ServerCommandConnectsAndDisconnectStaysOffline()
		{
			ServerWindow server = f.Ui(() => f.Form.NewServer());
			f.Ui(() => f.Form.Profile.SetString("Net.ReconnectDelay", 1));
			try
			{
				Type(server, "/server 127.0.0.1 " + MainFormFixture.IrcPort);
				f.WaitFor(() => server.IrcClient.Status == ConnectionStatus.Online);
				Assert.Equal("127.0.0.1", f.Ui(() => server.Text));
				Type(server, "/disconnect");
				f.WaitFor(() => server.IrcClient.Status == ConnectionStatus.Offline);
				System.Threading.Thread.Sleep(1500);
				Assert.Equal(ConnectionStatus.Offline, server.IrcClient.Status);
			}
			finally
			{
				f.Ui(delegate
				{
					f.Form.Profile.SetString("Net.ReconnectDelay", 10);
					server.Close(true);
				});
			}
		}

		/// <summary>
		/// A topic set over a window full of lines keeps the newest line in view.
		/// </summary>
		[Fact]
		public void TopicKeepsTheNewestLineInView()
		{
			ServerWindow server = f.Ui(() => f.Form.NewServer());
			try
			{
				f.Ui(delegate
				{
					for (int i = 0; i < 200; i++)
						server.TextBox.IrcAppendLine("line " + i);
					server.SetTopText("a topic");
				});
				Assert.InRange(f.Ui(() => server.TextBox.GetPositionFromCharIndex(server.TextBox.Text.LastIndexOf("line 199")).Y), 0, f.Ui(() => server.TextBox.ClientSize.Height));
			}
			finally
			{
				f.Ui(() => server.Close(true));
			}
		}

		[Fact]
		public void JoinTypedInTheServerWindowOpensTheChannelWithItsUsers()
		{
			string nick = Unique("sw"), channel = "#" + Unique("join");
			ServerWindow server = f.Connect(nick);
			try
			{
				Type(server, "/join " + channel);
				f.WaitFor(() => server.GetChannelWindow(channel) != null);
				ChannelWindow window = f.Ui(() => server.GetChannelWindow(channel));
				ChannelUserListPanel users = f.Ui(() => f.Form.DockPanel.Contents.OfType<ChannelUserListPanel>().Single());
				f.WaitFor(() => users.ActiveChannelWindow == window && users.UserList.Items.Cast<IrcChannelUser>().Any(u => u.Nick == nick));
			}
			finally
			{
				f.Ui(() => server.Close(true));
			}
		}

		[Fact]
		public void LineTypedInTheChannelReachesAnotherClient()
		{
			string nick = Unique("sw"), channel = "#" + Unique("say");
			ServerWindow server = f.Connect(nick);
			MyIrcClient bob = Connect(Unique("bob"));
			try
			{
				Join(bob, channel);
				Events<ChannelMessageEventArgs> messages = new Events<ChannelMessageEventArgs>();
				bob.ChannelMessage += messages.Add;
				f.Ui(() => server.Join(channel));
				f.WaitFor(() => server.GetChannelWindow(channel) != null);

				Type(f.Ui(() => server.GetChannelWindow(channel)), "hello there");

				ChannelMessageEventArgs m = messages.Next();
				Assert.Equal(new[] { nick, channel, "hello there" }, new[] { m.Who, m.Channel, m.Message });
			}
			finally
			{
				f.Ui(() => server.Close(true));
			}
		}

		[Fact]
		public void PrivateMessageOpensAQueryWindow()
		{
			string nick = Unique("sw"), bNick = Unique("bob");
			ServerWindow server = f.Connect(nick);
			MyIrcClient bob = Connect(bNick);
			try
			{
				bob.SendMessage(nick, "psst");
				f.WaitFor(() => server.GetQueryWindow(bNick, false) != null);
				WaitForText(f.Ui(() => server.GetQueryWindow(bNick, false)), "psst");
			}
			finally
			{
				f.Ui(() => server.Close(true));
			}
		}

		/// <summary>
		/// A service bot's command from the channel menu goes to the bot, its automatic
		/// parameters filled in.
		/// </summary>
		[Fact]
		public void BotsMenuSendsTheCommandToTheBot()
		{
			string nick = Unique("sw"), botNick = Unique("bot"), channel = "#" + Unique("bots");
			ServerWindow server = f.Connect(nick);
			MyIrcClient bot = Connect(botNick);
			LannoDor.Settings.User user = null;
			try
			{
				Events<QueryMessageEventArgs> queries = new Events<QueryMessageEventArgs>();
				bot.QueryMessage += queries.Add;
				ToolStripMenuItem menu = f.Ui(delegate
				{
					user = f.Form.Profile.GroupMgr.CreateUser(botNick, "Temp", "^" + botNick + "!");
					user.ServiceBot = true;
					user.AddBotCommand(new LannoDor.Settings.BotCommand("op", "OP $chan $me", new[] {
						new LannoDor.Settings.BotParamInfo("chan", "", LannoDor.Settings.BotAutoParam.Channel, false),
						new LannoDor.Settings.BotParamInfo("me", "", LannoDor.Settings.BotAutoParam.Nickname, false) }));
					return server.CreateBotsMenu(channel);
				});

				f.Ui(() => ((ToolStripMenuItem)menu.DropDownItems[0]).DropDownItems[0].PerformClick());

				Assert.Equal("OP " + channel + " " + nick, queries.Next().Message);
			}
			finally
			{
				f.Ui(delegate
				{
					if (user != null)
						f.Form.Profile.GroupMgr.RemoveUser(user);
					server.Close(true);
				});
			}
		}

		[Fact]
		public void UnknownCommandPrintsAnError()
		{
			ServerWindow server = f.Ui(() => f.Form.NewServer());
			try
			{
				Type(server, "/nosuchcommand 1 2");
				WaitForText(server, "nosuchcommand");
			}
			finally
			{
				f.Ui(() => server.Close(true));
			}
		}

		/// <summary>
		/// Command names ignore case; arguments split on spaces outside quotes, with \ escaping.
		/// </summary>
		[Fact]
		public void ParseTestShowsTheArguments()
		{
			ServerWindow server = f.Ui(() => f.Form.NewServer());
			try
			{
				Type(server, "/PTEST one \"two three\" fo\\ ur");
				WaitForText(server, "Argv.Length = 3");
				string text = f.Ui(() => server.TextBox.Text);
				Assert.Contains("Argv[1] = two three", text);
				Assert.Contains("Argv[2] = fo ur", text);
			}
			finally
			{
				f.Ui(() => server.Close(true));
			}
		}

		[Fact]
		public void TimerRunsTheCommandLater()
		{
			string name = Unique("t"), marker = Unique("later");
			ServerWindow server = f.Ui(() => f.Form.NewServer());
			try
			{
				Type(server, "/timer now 1 1 " + name + " /echo " + marker);
				WaitForText(server, "Schedule " + name + " added");
				WaitForText(server, marker);
			}
			finally
			{
				f.Ui(() => server.Close(true));
			}
		}

		/// <summary>
		/// A timer typed in a channel runs its command in that channel; /timer lists its command line.
		/// </summary>
		[Fact]
		public void TimerInAChannelRunsThereAndIsListed()
		{
			string channel = "#" + Unique("tmr"), name = Unique("t"), marker = Unique("hi");
			ServerWindow server = f.Connect(Unique("sw"));
			try
			{
				f.Ui(() => server.Join(channel));
				f.WaitFor(() => server.GetChannelWindow(channel) != null);
				ChannelWindow window = f.Ui(() => server.GetChannelWindow(channel));
				Type(window, "/timer now 60 2 " + name + " /say " + marker);
				WaitForText(window, marker);
				Type(window, "/timer");
				WaitForText(window, "/say " + marker);
			}
			finally
			{
				f.Ui(delegate
				{
					f.Form.CmdScheduler.RemoveSchedule(name);
					server.Close(true);
				});
			}
		}

		/// <summary>
		/// Typed NAMES and WHO are answered in the server window; those of the join are not.
		/// </summary>
		[Fact]
		public void NamesAndWhoArePrintedExceptOnJoin()
		{
			string channel = "#" + Unique("nw");
			ServerWindow server = f.Connect(Unique("sw"));
			try
			{
				f.Ui(() => server.Join(channel));
				f.WaitFor(() => server.GetChannelWindow(channel) != null);
				Type(f.Ui(() => server.GetChannelWindow(channel)), "/names " + channel);
				Type(server, "WHO " + channel);
				WaitForText(server, "End of WHO");
				string text = f.Ui(() => server.TextBox.Text);
				Assert.Single(Regex.Matches(text, "End of NAMES"));
				Assert.Single(Regex.Matches(text, "End of WHO"));
			}
			finally
			{
				f.Ui(() => server.Close(true));
			}
		}

		/// <summary>
		/// /query opens the query in front, and brings it to the front when it is open already.
		/// </summary>
		[Fact]
		public void QueryBringsItsWindowToTheFrontAndWithoutANickPrintsItsUsage()
		{
			ServerWindow server = f.Connect(Unique("sw"));
			try
			{
				Type(server, "/query");
				WaitForText(server, "query: target");
				Assert.Null(f.Ui(() => server.GetQueryWindow("", false)));
				for (int i = 0; i < 2; i++)
				{
					f.Ui(() => server.Activate());
					Assert.Same(server, f.Ui(() => f.Form.DockPanel.ActiveDocument));
					Type(server, "/query bob");
					Assert.Same(f.Ui(() => server.GetQueryWindow("bob", false)), f.Ui(() => f.Form.DockPanel.ActiveDocument));
				}
			}
			finally
			{
				f.Ui(() => server.Close(true));
			}
		}

		/// <summary>
		/// Join-on-connect channels of the network and of the root ("All networks") are joined on
		/// registration; a dropped connection (a raw QUIT typed in the server window) is made
		/// again after Net.ReconnectDelay and the channel windows rejoin.
		/// </summary>
		[Fact]
		public void ReconnectsAndRejoinsItsChannels()
		{
			string channel = "#" + Unique("auto");
			string rootChannel = "#" + Unique("root");
			LannoDor.Settings.Channel favorite = new LannoDor.Settings.Channel(channel);
			LannoDor.Settings.Channel rootFavorite = new LannoDor.Settings.Channel(rootChannel);
			favorite.AutoJoin = rootFavorite.AutoJoin = true;
			LannoDor.Settings.ChannelList list = f.Ui(() => f.Form.Profile.Channels.GetChannelList("Temp", true));
			f.Ui(delegate
			{
				list.AddChannel(favorite);
				f.Form.Profile.Channels.AddChannel(rootFavorite);
				f.Form.Profile.SetString("Net.ReconnectDelay", 1);
			});
			ServerWindow server = null;
			try
			{
				server = f.Connect(Unique("sw"));
				f.WaitFor(() => server.IrcClient.IsOn(channel) && server.IrcClient.IsOn(rootChannel));
				Type(server, "QUIT :bye");
				f.WaitFor(() => !server.IrcClient.IsConnected);
				f.WaitFor(() => server.IrcClient.IsOn(channel) && server.IrcClient.IsOn(rootChannel));
				Assert.Equal(2, f.Ui(() => server.ChildWindows.ToArray()).Length);
			}
			finally
			{
				f.Ui(delegate
				{
					list.RemoveChannel(favorite);
					f.Form.Profile.Channels.RemoveChannel(rootFavorite);
					f.Form.Profile.SetString("Net.ReconnectDelay", 10);
					if (server != null)
						server.Close(true);
				});
			}
		}
	}
}
