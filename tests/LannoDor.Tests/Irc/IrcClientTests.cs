using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LannoDor;
using LannoDor.Net;
using Xunit;

namespace LannoDor.Tests.Irc
{
	public class IrcClientTests : IrcTestServer
	{
		[Fact]
		public void JoinShowsMembersWithPrefixesAndHosts()
		{
			// Unique names keep tests that share the server apart from each other's channels and
			// nicks.
			string chan = "#" + Unique("list"), aNick = Unique("alice"), bNick = Unique("bob");
			MyIrcClient alice = Connect(aNick), bob = Connect(bNick);
			Assert.Equal(ConnectionStatus.Online, alice.Status);
			Assert.Equal("TestNet", alice.Network);
			// IsMe ignores case.
			Assert.True(alice.IsRegistered && alice.IsMe(aNick.ToUpper()));
			// Alice joins first and so holds op.
			Join(alice, chan);
			bool listedAtJoin = false;
			var joins = new Events<JoinEventArgs>();
			// Added before joins.Add, and checks that the new member is already in the channel's
			// list when ChannelJoin is raised.
			alice.ChannelJoin += (s, e) => listedAtJoin = alice.GetChannelUser(e.Channel, e.Who) != null;
			alice.ChannelJoin += joins.Add;

			Join(bob, chan);

			Assert.Equal(bNick, joins.Next().Who);
			Assert.True(listedAtJoin);
			IrcChannelUser op = bob.GetChannelUser(chan, aNick);
			Assert.Equal(2, new List<IrcChannelUser>(bob.GetChannel(chan).Users.Values).Count);
			Assert.Equal("@", op.Prefix);
			Assert.True(op.IsOp);
			// A member with no modes has an empty prefix rather than null.
			Assert.Equal("", bob.GetChannelUser(chan, bNick).Prefix);
			Assert.True(op.IrcUser.IsSynced);
			// Bob learns alice's full hostmask from the channel, with the ~ before the user name.
			Assert.Equal(aNick + "!~" + aNick + "@127.0.0.1", op.IrcUser.Hostmask);
			Assert.Equal("*!*@127.0.0.*", Hostmask.Create(op, 4));
			// Every mask type from 0 to 9 built from a user must match that user's own hostmask.
			for (int id = 0; id < 10; id++)
				Assert.True(Hostmask.IsMatch(op.IrcUser.Hostmask, Hostmask.CreateRegex(op.IrcUser, id)), Hostmask.GetMask(id));
		}

		[Fact]
		public void MessagesActionsNoticesAndQueriesArriveAsTheirEvents()
		{
			string chan = "#" + Unique("msg"), aNick = Unique("alice"), bNick = Unique("bob");
			MyIrcClient alice = Connect(aNick), bob = Connect(bNick);
			Join(alice, chan);
			Join(bob, chan);
			var messages = new Events<ChannelMessageEventArgs>();
			var actions = new Events<ChannelActionEventArgs>();
			var notices = new Events<ChannelNoticeEventArgs>();
			var queries = new Events<QueryMessageEventArgs>();
			var outgoing = new Events<ChannelMessageEventArgs>();
			alice.ChannelMessage += messages.Add;
			alice.ChannelAction += actions.Add;
			alice.ChannelNotice += notices.Add;
			alice.QueryMessage += queries.Add;
			bob.OutgoingChannelMessage += outgoing.Add;

			// Non-ASCII text checks that encoding survives the round trip.
			bob.SendMessage(chan, "grüße ☺");
			bob.SendAction(chan, "waves");
			bob.SendNotice(chan, "note");
			bob.SendMessage(aNick, "psst");

			ChannelMessageEventArgs m = messages.Next();
			Assert.Equal(new[] { bNick, chan, "grüße ☺" }, new[] { m.Who, m.Channel, m.Message });
			// OutgoingChannelMessage fires on the sender for its own line.
			Assert.Equal(bNick, outgoing.Next().Who);
			ChannelActionEventArgs a = actions.Next();
			// The channel is read through the ChannelMessageEventArgs type that the action event
			// is cast to.
			Assert.Equal(new[] { bNick, chan, "waves" }, new[] { a.Who, ((ChannelMessageEventArgs)a).Channel, a.Action });
			Assert.Equal("note", notices.Next().Notice);
			QueryMessageEventArgs q = queries.Next();
			// The target of a query is the receiving nick.
			Assert.Equal(new[] { bNick, aNick, "psst" }, new[] { q.Who, q.Target, q.Message });
		}

		[Fact]
		public void NickChangeTopicAndModesUpdateTheChannel()
		{
			string chan = "#" + Unique("state"), aNick = Unique("alice"), bNick = Unique("bob"), newNick = Unique("robert");
			MyIrcClient alice = Connect(aNick), bob = Connect(bNick);
			Join(alice, chan);
			Join(bob, chan);
			var nicks = new Events<NickChangedEventArgs>();
			var bobNicks = new Events<NickChangedEventArgs>();
			var topics = new Events<ChannelTopicChangedEventArgs>();
			var topicReplies = new Events<ChannelTopicEventArgs>();
			var userModes = new Events<ChannelUserModeChangedEventArgs>();
			var modes = new Events<ChannelModeChangedEventArgs>();
			alice.NickChanged += nicks.Add;
			bob.NickChanged += bobNicks.Add;
			bob.ChannelTopicChanged += topics.Add;
			bob.ChannelTopic += topicReplies.Add;
			alice.ChannelUserModeChanged += userModes.Add;
			alice.ChannelModeChanged += modes.Add;

			bob.Rfc.Nick(newNick);
			NickChangedEventArgs n = nicks.Next();
			Assert.Equal(new[] { bNick, newNick }, new[] { n.OldNick, n.NewNick });
			// The old nick leaves the channel's user list and the new one takes its place.
			Assert.Null(alice.GetChannelUser(chan, bNick));
			Assert.NotNull(alice.GetChannelUser(chan, newNick));
			// Bob sees his own nick change as well.
			bobNicks.Next();
			Assert.Equal(newNick, bob.Nickname);

			alice.WriteLine("TOPIC " + chan + " :hello there");
			ChannelTopicChangedEventArgs t = topics.Next();
			Assert.Equal(new[] { aNick, "hello there" }, new[] { t.Who, t.Topic });
			Assert.Equal("hello there", bob.GetChannel(chan).Topic);
			// Asking for the topic answers through ChannelTopic, not ChannelTopicChanged.
			bob.GetTopic(chan);
			Assert.Equal("hello there", topicReplies.Next().Topic);

			alice.Voice(chan, new[] { newNick });
			// The mode text holds the mode letters and their argument.
			Assert.Equal("+v " + newNick, modes.Next().Mode);
			Assert.Equal(newNick, userModes.Next().Who);
			alice.Op(chan, new[] { newNick });
			userModes.Next();
			Assert.Equal("@", alice.GetChannelUser(chan, newNick).Prefix);
			alice.DeOp(chan, new[] { newNick });
			userModes.Next();
			IrcChannelUser voiced = alice.GetChannelUser(chan, newNick);
			// After the deop the voice remains, so the prefix falls back to +.
			Assert.True(voiced.IsVoice && !voiced.IsOp && voiced.Prefix == "+");

			alice.Rfc.Mode(chan, "+m");
			modes.Next(e => e.Mode == "+m");
			Assert.True(alice.GetChannel(chan).GetMode('m'));
			// A temporary ban shows up first as +b and later as -b.
			alice.TempBan(chan, "*!*@banned.example", 1);
			modes.Next(e => e.Mode == "+b *!*@banned.example");
			modes.Next(e => e.Mode == "-b *!*@banned.example");
		}

		[Fact]
		public void KickPartAndQuitRemoveTheUser()
		{
			string chan = "#" + Unique("leave"), aNick = Unique("alice"), bNick = Unique("bob");
			MyIrcClient alice = Connect(aNick), bob = Connect(bNick);
			Join(alice, chan);
			Join(bob, chan);
			var kicks = new Events<KickEventArgs>();
			var parts = new Events<PartEventArgs>();
			var quits = new Events<QuitEventArgs>();
			bool listedAtQuit = false;
			bob.ChannelKick += kicks.Add;
			alice.ChannelPart += parts.Add;
			// Added before quits.Add, and checks that the quitting user is still listed when
			// IrcQuit is raised.
			alice.IrcQuit += (s, e) => listedAtQuit = alice.GetChannelUser(chan, e.Who) != null;
			alice.IrcQuit += quits.Add;

			alice.Kick(chan, bNick, "out");
			KickEventArgs k = kicks.Next();
			// Bob's state is read only after RoundTrip.
			RoundTrip(bob);
			Assert.Equal(new[] { chan, aNick, bNick, "out" }, new[] { k.Channel, k.Who, k.Whom, k.Message });
			// Being kicked removes the channel from the kicked client's state.
			Assert.Null(bob.GetChannel(chan));
			Assert.False(bob.IsOn(chan));

			Join(bob, chan);
			bob.Rfc.Part(chan, "later");
			PartEventArgs p = parts.Next();
			Assert.Equal(new[] { bNick, "later" }, new[] { p.Who, p.Message });
			RoundTrip(alice);
			Assert.Null(alice.GetChannelUser(chan, bNick));

			Join(bob, chan);
			bob.Disconnect();
			Assert.Equal(bNick, quits.Next().Who);
			Assert.True(listedAtQuit);
			RoundTrip(alice);
			// After a quit the user is gone from alice's users, not just from the channel.
			Assert.Null(alice.GetUser(bNick));
		}

		[Fact]
		public void CtcpPingIsAnsweredAndDccRequestsGoToTheirHandler()
		{
			string aNick = Unique("alice"), bNick = Unique("bob");
			MyIrcClient alice = Connect(aNick), bob = Connect(bNick);
			var replies = new Events<CtcpEventArgs>();
			var requests = new Events<CtcpEventArgs>();
			alice.CtcpReply += replies.Add;
			// DCC requests go to the handler registered for that command.
			bob.AddSpecificCtcpRequestHandler("DCC", requests.Add);

			alice.SendCtcpRequest(bNick, "PING 12345");
			CtcpEventArgs r = replies.Next();
			// The PING reply echoes its argument back.
			Assert.Equal(new[] { bNick, "PING", "12345" }, new[] { r.Who, r.Command, r.Message });

			alice.SendCtcpRequest(bNick, "DCC GET share");
			Assert.Equal("GET share", requests.Next().Message);
		}

		[Fact]
		public void DisconnectClearsStateAndReconnectRegistersAgain()
		{
			string chan = "#" + Unique("again"), aNick = Unique("alice");
			MyIrcClient alice = Connect(aNick);
			Join(alice, chan);
			var disconnected = new Events<EventArgs>();
			var registered = new Events<RegisteredEventArgs>();
			alice.Disconnected += disconnected.Add;
			alice.Registered += registered.Add;

			alice.Disconnect();
			disconnected.Next();
			Assert.Equal(ConnectionStatus.Offline, alice.Status);
			Assert.False(alice.IsConnected);
			Assert.Null(alice.GetChannel(chan));
			// Sending while offline throws rather than queueing.
			Assert.Throws<InvalidOperationException>(() => alice.SendMessage(chan, "lost"));

			// The same client object connects again after a disconnect.
			alice.Connect(new Settings.Server("test", "test", "127.0.0.1", Port), new Settings.Identity(aNick, aNick));
			registered.Next();
			Assert.True(alice.IsConnected);
			Assert.Equal(Port, ((IPEndPoint)alice.RemoteEndPoint).Port);
		}

		[Fact]
		public void SslConnectsOnlyWhenTheSelfSignedCertificateIsAccepted()
		{
			string nick = Unique("sec");
			var server = new Settings.Server("test", "test", "127.0.0.1", SslPort, true);
			var client = new MyIrcClient();
			var registered = new Events<RegisteredEventArgs>();
			client.Registered += registered.Add;

			// Without AcceptInvalidSSL the self-signed certificate fails the handshake and the
			// client stays offline.
			Assert.ThrowsAny<Exception>(() => client.Connect(server, new Settings.Identity(nick, nick)));
			Assert.Equal(ConnectionStatus.Offline, client.Status);
			server.AcceptInvalidSSL = true;
			client.Connect(server, new Settings.Identity(nick, nick));
			registered.Next();
			client.Disconnect();
		}

		[Fact]
		public void TakenNickFallsBackToTheNextNickname()
		{
			string aNick = Unique("alice");
			Connect(aNick);
			MyIrcClient second = Connect(aNick);
			// The second client falls back to the nick with 1 appended.
			Assert.Equal(aNick + "1", second.Nickname);
		}

		[Fact]
		public void UnreadableLinesAreSkippedWithoutDroppingTheConnection()
		{
			// Port 0 lets the system pick a free port.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var server = new Thread(() =>
			{
				using (TcpClient peer = listener.AcceptTcpClient())
				{
					// After the welcome come lines the parser must skip: prefix only, tags only,
					// commands without parameters, a short numeric reply and an empty line; the
					// query at the end must still arrive.
					byte[] lines = Encoding.ASCII.GetBytes(":srv 001 me :hi\r\n:onlyprefix\r\n@tags\r\nPRIVMSG\r\nPING\r\n:srv 311 me\r\n\r\n:x!y@z PRIVMSG me :still here\r\n");
					peer.GetStream().Write(lines, 0, lines.Length);
					// Holds the connection open while the client reads.
					Thread.Sleep(2000);
				}
			});
			// A background thread cannot keep the test process alive.
			server.IsBackground = true;
			server.Start();
			var client = new MyIrcClient();
			var queries = new Events<QueryMessageEventArgs>();
			client.QueryMessage += queries.Add;
			// A throwing LineRead handler must not drop the connection either.
			client.LineRead += (s, e) => { throw new Exception("handler fault"); };

			client.Connect(new Settings.Server("fake", "test", "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port), new Settings.Identity("me", "me"));

			Assert.Equal("still here", queries.Next().Message);
			Assert.Equal(ConnectionStatus.Online, client.Status);
			client.Disconnect();
			listener.Stop();
		}
	}
}
