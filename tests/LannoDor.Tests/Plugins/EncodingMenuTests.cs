using System.Linq;
using System.Text;
using System.Windows.Forms;
using LannoDor.Forms;
using LannoDor.Tests.App;
using Xunit;

namespace LannoDor.Tests.Plugins
{
	[Collection("MainForm")]
	public class EncodingMenuTests
	{
		readonly MainFormFixture f;

		public EncodingMenuTests(MainFormFixture fixture)
		{
			f = fixture;
		}

		/// <summary>The Tools > Encoding menu of the window's context menu, as the plug-in built it.</summary>
		ToolStripMenuItem EncodingMenu(ChatWindow window)
		{
			return f.Ui(delegate
			{
				ToolStripMenuItem tools = null;
				// The event is static, so the handler is removed at once; it keeps the Tools menu
				// that the plugin filled.
				ContextMenuCreatedEventHandler grab = (s, e) => tools = e.Tools;
				BaseWindow.WindowContextMenuCreated += grab;
				// The plugin builds its items each time the menu is made, so a fresh menu shows
				// the current checks.
				window.CreateWindowContextMenuStrip();
				BaseWindow.WindowContextMenuCreated -= grab;
				return Item(tools, "Encoding");
			});
		}

		static ToolStripMenuItem Item(ToolStripMenuItem menu, string text)
		{
			return menu.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
		}

		void Run(string nick, System.Action<ServerWindow, ChannelWindow> test)
		{
			string channel = "#" + MainFormFixture.Unique("enc");
			ServerWindow server = f.Connect(nick);
			BuiltPlugins.Load(f, "EncodingMenu");
			try
			{
				f.Ui(() => server.Join(channel));
				f.WaitFor(() => server.GetChannelWindow(channel) != null);
				test(server, f.Ui(() => server.GetChannelWindow(channel)));
			}
			finally
			{
				BuiltPlugins.Unload(f, "EncodingMenu");
				f.Ui(() => server.Close(true));
			}
		}

		[Fact]
		public void PickedEncoderAndDecoderApplyToTheWindow()
		{
			Run(MainFormFixture.Unique("enc"), delegate(ServerWindow server, ChannelWindow window)
			{
				ToolStripMenuItem menu = EncodingMenu(window);
				f.Ui(delegate
				{
					// As the asserts show, position 1 in the drop-downs is latin1 and position 5
					// is ASCII.
					Item(menu, "Encoder").DropDownItems[1].PerformClick();
					Item(menu, "Decoder").DropDownItems[5].PerformClick();
				});

				Assert.Equal(Encoding.GetEncoding("latin1"), f.Ui(() => window.MessageEncoder));
				Assert.Equal(Encoding.ASCII, f.Ui(() => window.MessageDecoder));
				// The menu is built again, so the check reflects the pick above.
				menu = EncodingMenu(window);
				Assert.True(f.Ui(() => ((ToolStripMenuItem)Item(menu, "Encoder").DropDownItems[1]).Checked));
			});
		}

		[Fact]
		public void SavedEncodingsComeBackWithProfileDefault()
		{
			Run(MainFormFixture.Unique("enc"), delegate(ServerWindow server, ChannelWindow window)
			{
				ToolStripMenuItem menu = EncodingMenu(window);
				f.Ui(delegate
				{
					// Position 3, UTF-7, is saved; position 0, UTF-8, is then picked so that
					// Profile Default has something visible to undo.
					Item(menu, "Encoder").DropDownItems[3].PerformClick();
					Item(menu, "Save To Profile").PerformClick();
					Item(menu, "Encoder").DropDownItems[0].PerformClick();
				});
				Assert.Equal(Encoding.UTF8, f.Ui(() => window.MessageEncoder));

				// A fresh menu, so the click reaches the items built for the current state.
				f.Ui(() => Item(EncodingMenu(window), "Profile Default").PerformClick());

				Assert.Equal(Encoding.UTF7, f.Ui(() => window.MessageEncoder));
				LannoDor.Settings.Channel saved = f.Ui(() => f.Form.Profile.Channels.GetChannel(window.Target, server.GetNetwork(), true));
				Assert.Equal(Encoding.UTF7, saved.MessageEncoder);
			});
		}
	}
}
