using System.Threading;
using LannoDor.Forms;
using LannoDor.Settings;
using LannoDor.Tests.App;
using LannoDor.Tests.Irc;
using Xunit;

namespace LannoDor.Tests.Shell
{
	/// <summary>Profile options a server window's client reads: flood protection, quit and part messages.</summary>
	[Collection("MainForm")]
	public class ServerOptionsTests : IrcTestServer
	{
		readonly MainFormFixture f;

		public ServerOptionsTests(MainFormFixture fixture)
		{
			f = fixture;
		}

		/// <summary>
		/// Lines up to the trigger are shown, counting again after ResetAfter seconds; the line
		/// passing it is ignored, the server window says so, and after IgnoreFor seconds the user
		/// is shown again.
		/// </summary>
		[Fact]
		public void FloodingUserIsIgnoredForAWhile()
		{
			string bNick = Unique("bob"), channel = "#" + Unique("flood");
			Profile p = f.Form.Profile;
			// With a trigger of 2, a reset of 3 seconds and an ignore of 1 second, "two3" is the
			// line that passes the trigger.
			f.Ui(delegate
			{
				p.SetString(Strings.Flood.Incoming.EnableChannel, true);
				p.SetString(Strings.Flood.Incoming.TriggerAfterLines, 2);
				p.SetString(Strings.Flood.Incoming.ResetAfter, 3);
				p.SetString(Strings.Flood.Incoming.IgnoreFor, 1);
			});
			ServerWindow server = f.Connect(Unique("sw"));
			MyIrcClient bob = Connect(bNick);
			try
			{
				Join(bob, channel);
				f.Ui(() => server.Join(channel));
				f.WaitFor(() => server.GetChannelWindow(channel) != null);
				ChannelWindow window = f.Ui(() => server.GetChannelWindow(channel));
				bob.SendMessage(channel, "one1");
				bob.SendMessage(channel, "one2");
				f.WaitFor(() => window.TextBox.Text.Contains("one2"));
				// This waits half a second longer than ResetAfter (3 seconds), so the count starts
				// again before "two1".
				Thread.Sleep(3500);
				foreach (string line in new[] { "two1", "two2", "two3" })
					bob.SendMessage(channel, line);
				f.WaitFor(() => server.TextBox.Text.Contains("ignoring " + bNick));
				// This is longer than IgnoreFor (1 second), so "three" must be shown again.
				Thread.Sleep(1500);
				bob.SendMessage(channel, "three");
				f.WaitFor(() => window.TextBox.Text.Contains("three"));
				string text = f.Ui(() => window.TextBox.Text);
				Assert.Contains("two2", text);
				Assert.DoesNotContain("two3", text);
			}
			finally
			{
				// The profile belongs to the shared fixture, so flood protection is turned back
				// off for later tests.
				f.Ui(delegate
				{
					p.SetString(Strings.Flood.Incoming.EnableChannel, false);
					p.SetString(Strings.Flood.Incoming.TriggerAfterLines, 10);
					server.Close(true);
				});
			}
		}

		/// <summary>A /part or /disconnect without a message carries one from the profile's lists.</summary>
		[Fact]
		public void PartAndQuitWithoutMessageCarryOneOfTheList()
		{
			string channel = "#" + Unique("bye");
			Profile p = f.Form.Profile;
			f.Ui(delegate
			{
				p.SetStringList(Strings.PartMessages, new[] { "part one", "part two" });
				p.SetStringList(Strings.QuitMessages, new[] { "quit one" });
			});
			ServerWindow server = f.Connect(Unique("sw"));
			MyIrcClient bob = Connect(Unique("bob"));
			Events<PartEventArgs> parts = new Events<PartEventArgs>();
			Events<QuitEventArgs> quits = new Events<QuitEventArgs>();
			// Handlers are attached before joining so that no part or quit is missed.
			bob.ChannelPart += parts.Add;
			bob.IrcQuit += quits.Add;
			try
			{
				Join(bob, channel);
				f.Ui(() => server.Join(channel));
				f.WaitFor(() => server.GetChannelWindow(channel) != null);
				f.Ui(() => server.GetChannelWindow(channel).OnInput("/part " + channel));
				// The message is picked from the list, so either entry is accepted.
				Assert.Contains(parts.Next().Message, new[] { "part one", "part two" });
				// IRC sends QUIT only to users who share a channel, so bob has to be joined again
				// before the disconnect.
				f.Ui(() => server.Join(channel));
				f.WaitFor(() => server.IrcClient.IsOn(channel));
				f.Ui(() => server.OnInput("/disconnect"));
				Assert.Contains("quit one", quits.Next().Message);
			}
			finally
			{
				f.Ui(delegate
				{
					// The lists are emptied so later tests in the shared fixture do not carry
					// these messages.
					p.SetStringList(Strings.PartMessages, new string[0]);
					p.SetStringList(Strings.QuitMessages, new string[0]);
					server.Close(true);
				});
			}
		}
	}
}
