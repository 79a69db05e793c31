using LannoDor.Forms;
using LannoDor.Tests.App;
using LannoDor.Tests.Irc;
using Xunit;

namespace LannoDor.Tests.Plugins
{
	[Collection("MainForm")]
	public class AutoRejoinTests : IrcTestServer
	{
		readonly MainFormFixture f;

		public AutoRejoinTests(MainFormFixture fixture)
		{
			f = fixture;
		}

		[Fact]
		public void KickedUserIsToldAndRejoins()
		{
			string nick = Unique("ar"), channel = "#" + Unique("kick");
			// op joins first and so holds channel operator status, which KICK needs.
			MyIrcClient op = Connect(Unique("op"));
			Join(op, channel);
			ServerWindow server = f.Connect(nick);
			BuiltPlugins.Load(f, "AutoRejoin");
			try
			{
				f.Ui(() => server.Join(channel));
				f.WaitFor(() => server.IrcClient.IsOn(channel));
				Events<JoinEventArgs> joins = new Events<JoinEventArgs>();
				// Subscribed after our own join, so the join seen next is the rejoin after the
				// kick.
				op.ChannelJoin += joins.Add;

				op.Kick(channel, nick);

				f.WaitFor(() => server.TextBox.Text.Contains("Kicked from " + channel + ", Rejoining in "));
				// The 10 s wait covers the plugin's rejoin delay.
				Assert.Equal(nick, joins.Next(e => e.Channel == channel, 10000).Who);
			}
			finally
			{
				BuiltPlugins.Unload(f, "AutoRejoin");
				f.Ui(() => server.Close(true));
			}
		}
	}
}
