using System.Linq;
using System.Windows.Forms;
using LannoDor.Forms;
using LannoDor.Tests.App;
using LannoDor.Tests.Irc;
using Xunit;

namespace LannoDor.Tests.Plugins
{
	/// <summary>
	/// SysInfo, ChanMonEx and TrayIcon against the running MainForm.
	/// </summary>
	[Collection("MainForm")]
	public class MenuPluginTests : IrcTestServer
	{
		readonly MainFormFixture f;

		public MenuPluginTests(MainFormFixture fixture)
		{
			f = fixture;
		}

		/// <summary>
		/// Subscribes to the static event only while this one menu is built. Removing the handler
		/// stops later menus, in this test or others, from writing into this closure. Returns null
		/// if no menu was raised.
		/// </summary>
		ToolStripMenuItem Tools(BaseWindow window)
		{
			return f.Ui(delegate
			{
				ToolStripMenuItem tools = null;
				ContextMenuCreatedEventHandler grab = (s, e) => tools = e.Tools;
				BaseWindow.WindowContextMenuCreated += grab;
				window.CreateWindowContextMenuStrip();
				BaseWindow.WindowContextMenuCreated -= grab;
				return tools;
			});
		}

		/// <summary>
		/// Returns null when no item has the text. Throws when two items share it, so an item added
		/// twice also fails.
		/// </summary>
		static ToolStripItem Item(ToolStripMenuItem menu, string text)
		{
			return menu.DropDownItems.Cast<ToolStripItem>().SingleOrDefault(i => i.Text == text);
		}

		[Fact]
		public void SysInfoHddPostsTheDrivesToTheChannel()
		{
			string nick = Unique("si"), channel = "#" + Unique("info");
			ServerWindow server = f.Connect(nick);
			MyIrcClient bob = Connect(Unique("bob"));
			BuiltPlugins.Load(f, "SysInfo");
			try
			{
				Join(bob, channel);
				Events<ChannelMessageEventArgs> messages = new Events<ChannelMessageEventArgs>();
				bob.ChannelMessage += messages.Add;
				f.Ui(() => server.Join(channel));
				f.WaitFor(() => server.GetChannelWindow(channel) != null);
				// The plug-in's "System Info" submenu is looked up in the channel window's Tools
				// menu, not the server's.
				ToolStripMenuItem sysInfo = (ToolStripMenuItem)Item(Tools(f.Ui(() => server.GetChannelWindow(channel))), "System Info");

				f.Ui(() => Item(sysInfo, "HDD").PerformClick());

				// The click posts at least two lines to the channel: a "[HDD]" line, then a line
				// starting "[HDD] Total: ".
				Assert.StartsWith("[HDD]", messages.Next().Message);
				Assert.StartsWith("[HDD] Total: ", messages.Next().Message);
			}
			finally
			{
				BuiltPlugins.Unload(f, "SysInfo");
				f.Ui(() => server.Close(true));
			}
		}

		[Fact]
		public void ChanMonExAddsItsMenuItemAndCommandUntilUnloaded()
		{
			ServerWindow server = f.Ui(() => f.Form.NewServer());
			try
			{
				BuiltPlugins.Load(f, "ChanMonEx");
				Assert.NotNull(Item(Tools(server), "New Channel Monitor Ex..."));
				// The name is taken while the plug-in is loaded.
				Assert.Throws<System.ArgumentException>(() => CmdManager.Instance.RegisterCmd("ChanMonEx", null, "test"));

				BuiltPlugins.Unload(f, "ChanMonEx");
				Assert.Null(Item(Tools(server), "New Channel Monitor Ex..."));
				// With the plug-in unloaded, the command is no longer registered. Typing it still
				// puts a line naming it in the server window.
				f.Ui(() => server.OnInput("/ChanMonEx"));
				f.WaitFor(() => server.TextBox.Text.Contains("ChanMonEx"));
			}
			finally
			{
				f.Ui(() => server.Close(true));
			}
		}

		[Fact]
		public void ChanMonExMonitorOpensAndShowsChannelLines()
		{
			string channel = "#" + Unique("mon");
			ServerWindow server = f.Connect(Unique("cm"));
			MyIrcClient bob = Connect(Unique("bob"));
			Form monitor = null;
			BuiltPlugins.Load(f, "ChanMonEx");
			try
			{
				Join(bob, channel);
				f.Ui(() => server.Join(channel));
				f.WaitFor(() => server.GetChannelWindow(channel) != null);
				f.Ui(() => server.OnInput("/ChanMonEx"));
				// Its Load shows a modal readme first; the monitor then lists the channel's lines.
				Form readme = null;
				f.WaitFor(() => (readme = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Text == "IMPORTANT INFORMATION!")) != null);
				f.Ui(() => readme.Close());
				f.WaitFor(() => (monitor = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Text == "ChanMonEx")) != null);
				bob.SendMessage(channel, "monitored");
				f.WaitFor(() => monitor.Controls.OfType<IrcTextBox>().Single().Text.Contains("(" + bob.Nickname + ") monitored"));
			}
			finally
			{
				// monitor stays null if the test fails before the monitor form opens.
				if (monitor != null)
					f.Ui(() => monitor.Close());
				BuiltPlugins.Unload(f, "ChanMonEx");
				f.Ui(() => server.Close(true));
			}
		}

		[Fact]
		public void TrayIconLoadsAndUnloads()
		{
			BuiltPlugins.Load(f, "TrayIcon");
			// An empty call on the UI thread, made before the loaded state is checked.
			f.Ui(() => { });
			Assert.True(PluginMgr.Instance.IsLoaded("TrayIcon"));

			BuiltPlugins.Unload(f, "TrayIcon");
			Assert.False(PluginMgr.Instance.IsLoaded("TrayIcon"));
		}
	}
}
