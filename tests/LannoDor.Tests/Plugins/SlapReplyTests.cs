using LannoDor.Forms;
using LannoDor.Tests.App;
using LannoDor.Tests.Irc;
using Xunit;

namespace LannoDor.Tests.Plugins
{
	[Collection("MainForm")]
	public class SlapReplyTests : IrcTestServer
	{
		readonly MainFormFixture f;

		public SlapReplyTests(MainFormFixture fixture)
		{
			f = fixture;
		}

		/// <summary>Another user slaps us in a channel we have open; returns the action we answer with.</summary>
		string ReplyTo(string slap)
		{
			string nick = Unique("slap"), channel = "#" + Unique("slap");
			BuiltPlugins.Load(f, "SlapReply");
			ServerWindow server = f.Connect(nick);
			try
			{
				MyIrcClient bob = Connect("bob" + Unique(""));
				Join(bob, channel);
				Events<ChannelActionEventArgs> actions = new Events<ChannelActionEventArgs>();
				bob.ChannelAction += actions.Add;
				f.Ui(() => server.Join(channel));
				f.WaitFor(() => server.GetChannelWindow(channel) != null);

				bob.SendAction(channel, string.Format(slap, nick));
				return actions.Next().Action.Replace(bob.Nickname, "bob");
			}
			finally
			{
				f.Ui(() => server.Close(true));
				BuiltPlugins.Unload(f, "SlapReply");
			}
		}

		[Fact]
		public void SlapWithAnItemIsAnsweredAndCounted()
		{
			Assert.Equal("takes the Rubber Duck out of bob's hands and puts it back where it belongs. (Rubber Duck's saved: 1)",
				ReplyTo("slaps {0} with a Rubber Duck"));
			// The count is stored under a lower-case key without spaces. The shared profile must
			// not already hold an earlier Rubber Duck count, or it will not be 1.
			Assert.Equal(1, f.Ui(() => f.Form.Profile.GetInt("Scripts.SlapReply.rubberduck", 0)));
		}

		[Fact]
		public void SwedishArticleIsStripped()
		{
			// "med några" is dropped, and only "fiskar" is kept as the item.
			Assert.Equal("takes the fiskar out of bob's hands and puts it back where it belongs. (fiskar's saved: 1)",
				ReplyTo("slaps {0} med några fiskar"));
		}
	}
}
