using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LannoDor.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace LannoDor.Tests.App
{
	/// <summary>
	/// One MainFormFixture is shared by every test in this collection, and xUnit does not run tests
	/// in the same collection in parallel. All of them therefore drive the same form and server
	/// manager one after another.
	/// </summary>
	[Collection("MainForm")]
	public class MainFormTests
	{
		readonly MainFormFixture f;

		public MainFormTests(MainFormFixture fixture)
		{
			f = fixture;
		}

		TreeView ServerTree()
		{
			ServerListPanel panel = f.Form.DockPanel.Contents.OfType<ServerListPanel>().Single();
			return panel.Controls.OfType<TreeView>().Single();
		}

		TreeNode ServerNode(ServerWindow server)
		{
			return ServerTree().Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == server.Text);
		}

		[Fact]
		public void MainFormShowsItsPanels()
		{
			string[] shown = f.Ui(() => f.Form.DockPanel.Contents
				.Where(c => !c.DockHandler.IsHidden && c.DockHandler.DockState != DockState.Unknown)
				.Select(c => c.GetType().Name).ToArray());

			foreach (string panel in new[] { "ServerListPanel", "ChannelUserListPanel", "ContactListPanel", "ChannelMonitorPanel", "QueryMonitorPanel", "URLMonitorPanel", "ConsolePanel" })
				Assert.Contains(panel, shown);
			Assert.Same(f.Form, MainForm.Instance);
		}

		/// <summary>
		/// A plug-in's window is listed at the root of the server list until it closes, and
		/// then nothing of it is kept.
		/// </summary>
		[Fact]
		public void CustomWindowIsListedUntilItCloses()
		{
			ServerListPanel panel = f.Ui(() => f.Form.DockPanel.Contents.OfType<ServerListPanel>().Single());
			// Reads the panel's private m_nodeInfo by reflection. The tree alone would not show an
			// entry kept for a window that has closed.
			System.Collections.IDictionary infos = (System.Collections.IDictionary)typeof(ServerListPanel).GetField("m_nodeInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel);
			string title = MainFormFixture.Unique("custom");
			CustomWindow window = f.Ui(delegate
			{
				CustomWindow w = new CustomWindow { Text = title };
				f.Form.ShowDocument(w);
				return w;
			});
			// The node may appear only after ShowDocument returns, so this polls for it.
			f.WaitFor(() => ServerTree().Nodes.Cast<TreeNode>().Any(n => n.Text == title));
			f.Ui(() => window.Close(true));
			// No wait here: the node must already be gone once Close returns on the UI thread.
			Assert.False(f.Ui(() => ServerTree().Nodes.Cast<TreeNode>().Any(n => n.Text == title)));
			Assert.DoesNotContain(window, f.Ui(() => infos.Values.Cast<object>().Select(i => i.GetType().GetProperty("Window").GetValue(i)).ToArray()));
		}

		[Fact]
		public void NewServerConnectsAndComesToTheFront()
		{
			ServerWindow server = f.Connect(MainFormFixture.Unique("app"));
			try
			{
				Assert.Same(server, f.Ui(() => f.Form.GetActiveServer()));
				Assert.Contains(server, ServerMgr.Instance.Servers);
			}
			finally
			{
				// Closed in finally so a failed assertion does not leave a server open for the
				// next tests on the shared fixture.
				f.Ui(() => server.Close(true));
			}
			Assert.DoesNotContain(server, ServerMgr.Instance.Servers);
		}

		[Fact]
		public void ServerListHoldsTheServerAndItsChannel()
		{
			ServerWindow server = f.Connect(MainFormFixture.Unique("app"));
			string channel = "#" + MainFormFixture.Unique("list");
			try
			{
				f.Ui(() => server.Join(channel));
				f.WaitFor(() => ServerNode(server) != null && ServerNode(server).Nodes.Cast<TreeNode>().Any(n => n.Text.StartsWith(channel)));
			}
			finally
			{
				f.Ui(() => server.Close(true));
			}
			f.WaitFor(() => ServerNode(server) == null);
		}

		/// <summary>
		/// The user list follows the channel in front when a tab is switched, which the stock
		/// DockPanel does not report under Mono.
		/// </summary>
		[Fact]
		public void UserListFollowsTheChannelInFront()
		{
			string nick = MainFormFixture.Unique("app");
			ServerWindow server = f.Connect(nick);
			string first = "#" + MainFormFixture.Unique("one"), second = "#" + MainFormFixture.Unique("two");
			try
			{
				f.Ui(() => { server.Join(first); server.Join(second); });
				f.WaitFor(() => server.GetChannelWindow(first) != null && server.GetChannelWindow(second) != null);
				ChannelUserListPanel users = f.Ui(() => f.Form.DockPanel.Contents.OfType<ChannelUserListPanel>().Single());
				foreach (string channel in new[] { first, second, first })
				{
					ChannelWindow window = f.Ui(() => server.GetChannelWindow(channel));
					// Sets the pane's active content directly. The third pass, back to the first
					// channel, checks that the list follows a switch back as well as forward.
					f.Ui(() => { window.Pane.ActiveContent = window; });
					Assert.Same(window, f.Ui(() => f.Form.DockPanel.ActiveDocument));
					f.WaitFor(() => users.ActiveChannelWindow == window && users.UserList.Items.Cast<IrcChannelUser>().Any(u => u.Nick == nick));
				}
			}
			finally
			{
				f.Ui(() => server.Close(true));
			}
		}

		[Fact]
		public void IrcAddressOnTheCommandLineJoinsItsChannel()
		{
			string channel = MainFormFixture.Unique("uri");
			f.Ui(delegate
			{
				// With both set, the address opens without a prompt and the bare name is taken as
				// a channel, hence the "#" below.
				f.Form.Profile.SetString("Links.IrcUri.NoConfirm", true);
				f.Form.Profile.SetString("Links.IrcUri.AssumeChannel", true);
				f.Form.OpenIrcUri("irc://127.0.0.1:" + MainFormFixture.IrcPort + "/" + channel);
			});
			ServerWindow server = ServerMgr.Instance.Servers.Single(s => s.ServerInfo.Name == "127.0.0.1");
			try
			{
				f.WaitFor(() => server.GetChannelWindow("#" + channel) != null);
			}
			finally
			{
				f.Ui(() => server.Close(true));
			}
		}

		[Fact]
		public void NextDocumentCommandBringsTheNextWindowToTheFront()
		{
			ServerWindow one = f.Ui(() => f.Form.NewServer());
			ServerWindow two = f.Ui(() => f.Form.NewServer());
			try
			{
				IDockContent[] documents = f.Ui(() => f.Form.DockPanel.DocumentsToArray());
				int i = Array.IndexOf(documents, two);
				f.Ui(() => two.OnInput("/NextDocument"));
				// The next document wraps around. With three documents and two at index 2, the
				// expected one is documents[0].
				Assert.Same(documents[(i + 1) % documents.Length], f.Ui(() => f.Form.DockPanel.ActiveDocument));
			}
			finally
			{
				f.Ui(() => { one.Close(true); two.Close(true); });
			}
		}

		/// <summary>
		/// With notifyExisting, subscribing reports the servers already open as added and
		/// unsubscribing reports them as removed.
		/// </summary>
		[Fact]
		public void ServerEventsCoverTheServersAlreadyOpen()
		{
			ServerWindow server = f.Ui(() => f.Form.NewServer());
			List<string> seen = new List<string>();
			ServerEventHandler added = (s, w) => { if (w == server) seen.Add("added"); };
			ServerEventHandler removed = (s, w) => { if (w == server) seen.Add("removed"); };
			try
			{
				// With false, neither handler is called for the server already open. With true,
				// adding reports it once and removing reports it once, in that order.
				ServerMgr.Instance.AddServerEvents(added, removed, false);
				ServerMgr.Instance.RemoveServerEvents(added, removed, false);
				Assert.Empty(seen);
				ServerMgr.Instance.AddServerEvents(added, removed, true);
				ServerMgr.Instance.RemoveServerEvents(added, removed, true);
				Assert.Equal(new[] { "added", "removed" }, seen);
			}
			finally
			{
				f.Ui(() => server.Close(true));
			}
		}
	}
}
