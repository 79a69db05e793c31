using System;

namespace LannoDor
{
	public delegate void JoinEventHandler(object sender, JoinEventArgs e);
	public delegate void PartEventHandler(object sender, PartEventArgs e);
	public delegate void KickEventHandler(object sender, KickEventArgs e);
	public delegate void QuitEventHandler(object sender, QuitEventArgs e);
	public delegate void NickChangedEventHandler(object sender, NickChangedEventArgs e);
	public delegate void RegisteredEventHandler(object sender, RegisteredEventArgs e);
	/// <summary>
	/// Channel sync passes only the message data, with no channel field of its own.
	/// </summary>
	public delegate void ChannelSyncedEventHandler(object sender, IrcEventArgs e);
	public delegate void ChannelUserModeChangedEventHandler(object sender, ChannelUserModeChangedEventArgs e);
	public delegate void ChannelModeChangedEventHandler(object sender, ChannelModeChangedEventArgs e);
	public delegate void ChannelMessageEventHandler(object sender, ChannelMessageEventArgs e);
	public delegate void ChannelActionEventHandler(object sender, ChannelActionEventArgs e);
	public delegate void ChannelNoticeEventHandler(object sender, ChannelNoticeEventArgs e);
	public delegate void QueryMessageEventHandler(object sender, QueryMessageEventArgs e);
	public delegate void QueryActionEventHandler(object sender, QueryActionEventArgs e);
	public delegate void QueryNoticeEventHandler(object sender, QueryNoticeEventArgs e);
	public delegate void CtcpEventHandler(object sender, CtcpEventArgs e);
	public delegate void ReadLineEventHandler(object sender, ReadLineEventArgs e);
	public delegate void WriteLineEventHandler(object sender, WriteLineEventArgs e);

	/// <summary>
	/// The source and channel of the line an event came from.
	/// </summary>
	public class IrcMessageData
	{
		public IrcMessageData(IrcClient client, string prefix, string channel)
		{
			IrcClient = client;
			// Hostmask keeps the unsplit prefix, which is also Nick when no split happens.
			Hostmask = prefix;
			Channel = channel;
			// at is -1 for a null prefix or one without '@', which also makes ex -1.
			int at = prefix == null ? -1 : prefix.IndexOf('@');
			// The '!' is searched backward from the '@', so the last '!' before the host splits
			// nick from ident. For "bob!~b@h", at is 6 and ex is 3, giving Nick "bob", Ident "~b"
			// and Host "h".
			int ex = at < 0 ? -1 : prefix.LastIndexOf('!', at);
			// Requiring ex above zero sends a prefix with an empty nick, one starting with '!', to
			// the else branch.
			if (ex > 0)
			{
				Nick = prefix.Substring(0, ex);
				Ident = prefix.Substring(ex + 1, at - ex - 1);
				Host = prefix.Substring(at + 1);
			}
			else
				Nick = prefix;
		}

		public IrcClient IrcClient { get; private set; }
		/// <summary>The channel, or for outgoing CTCP the target.</summary>
		public string Channel { get; private set; }
		internal string Nick { get; private set; }
		public string Ident { get; private set; }
		public string Host { get; private set; }
		/// <summary>The whole source prefix, nick!ident@host.</summary>
		public string Hostmask { get; private set; }
	}

	public class IrcEventArgs : EventArgs
	{
		public IrcEventArgs(IrcMessageData data)
		{
			Data = data;
		}

		public IrcMessageData Data { get; private set; }
		/// <summary>
		/// This needs a non-null Data, since it reads through it.
		/// </summary>
		public IrcClient IrcClient { get { return Data.IrcClient; } }
	}

	public class RegisteredEventArgs : IrcEventArgs
	{
		public RegisteredEventArgs(IrcMessageData data) : base(data) { }
	}

	public class JoinEventArgs : IrcEventArgs
	{
		public JoinEventArgs(IrcMessageData data, string channel, string who) : base(data)
		{
			Channel = channel;
			Who = who;
		}

		public string Channel { get; private set; }
		public string Who { get; private set; }
	}

	public class PartEventArgs : IrcEventArgs
	{
		public PartEventArgs(IrcMessageData data, string channel, string who, string message) : base(data)
		{
			Channel = channel;
			Who = who;
			Message = message;
		}

		public string Channel { get; private set; }
		public string Who { get; private set; }
		public string Message { get; private set; }
	}

	public class KickEventArgs : IrcEventArgs
	{
		public KickEventArgs(IrcMessageData data, string channel, string who, string whom, string message) : base(data)
		{
			Channel = channel;
			Who = who;
			Whom = whom;
			Message = message;
		}

		public string Channel { get; private set; }
		/// <summary>The kicker.</summary>
		public string Who { get; private set; }
		/// <summary>The one kicked.</summary>
		public string Whom { get; private set; }
		public string Message { get; private set; }
	}

	public class QuitEventArgs : IrcEventArgs
	{
		public QuitEventArgs(IrcMessageData data, string who, string message) : base(data)
		{
			Who = who;
			Message = message;
		}

		public string Who { get; private set; }
		public string Message { get; private set; }
	}

	public class NickChangedEventArgs : IrcEventArgs
	{
		public NickChangedEventArgs(IrcMessageData data, string oldNick, string newNick) : base(data)
		{
			OldNick = oldNick;
			NewNick = newNick;
		}

		public string OldNick { get; private set; }
		public string NewNick { get; private set; }
	}

	/// <summary>
	/// This is the shared base for channel and query text; the derived classes only rename Target
	/// or Message.
	/// </summary>
	public class MessageEventArgs : IrcEventArgs
	{
		public MessageEventArgs(IrcMessageData data, string target, string who, string message) : base(data)
		{
			Target = target;
			Who = who;
			Message = message;
		}

		public string Target { get; private set; }
		public string Who { get; private set; }
		public string Message { get; private set; }
	}

	public class ChannelMessageEventArgs : MessageEventArgs
	{
		public ChannelMessageEventArgs(IrcMessageData data, string channel, string who, string message) : base(data, channel, who, message) { }

		public string Channel { get { return Target; } }
	}

	/// <summary>
	/// This derives from ChannelMessageEventArgs, so a test for that base type also matches
	/// actions; test for the derived type first.
	/// </summary>
	public class ChannelActionEventArgs : ChannelMessageEventArgs
	{
		public ChannelActionEventArgs(IrcMessageData data, string channel, string who, string action) : base(data, channel, who, action) { }

		public string Action { get { return Message; } }
	}

	/// <summary>
	/// Notices match a ChannelMessageEventArgs test too.
	/// </summary>
	public class ChannelNoticeEventArgs : ChannelMessageEventArgs
	{
		public ChannelNoticeEventArgs(IrcMessageData data, string channel, string who, string notice) : base(data, channel, who, notice) { }

		public string Notice { get { return Message; } }
	}

	public class QueryMessageEventArgs : MessageEventArgs
	{
		public QueryMessageEventArgs(IrcMessageData data, string target, string who, string message) : base(data, target, who, message) { }
	}

	/// <summary>
	/// Query actions and notices derive from QueryMessageEventArgs and match a test for it, as on
	/// the channel side.
	/// </summary>
	public class QueryActionEventArgs : QueryMessageEventArgs
	{
		public QueryActionEventArgs(IrcMessageData data, string target, string who, string action) : base(data, target, who, action) { }

		public string Action { get { return Message; } }
	}

	public class QueryNoticeEventArgs : QueryMessageEventArgs
	{
		public QueryNoticeEventArgs(IrcMessageData data, string target, string who, string notice) : base(data, target, who, notice) { }

		public string Notice { get { return Message; } }
	}

	/// <summary>
	/// A CTCP request or reply, incoming or outgoing; Data.Channel holds its target.
	/// </summary>
	public class CtcpEventArgs : IrcEventArgs
	{
		public CtcpEventArgs(IrcMessageData data, string who, string command, string message) : base(data)
		{
			Who = who;
			Command = command;
			Message = message;
		}

		public string Who { get; private set; }
		public string Command { get; private set; }
		/// <summary>The parameters after the command.</summary>
		public string Message { get; private set; }
	}

	public class WhoIsEventArgs : IrcEventArgs
	{
		public WhoIsEventArgs(IrcMessageData data, string nick) : base(data)
		{
			Nick = nick;
		}

		public string Nick { get; private set; }
		/// <summary>
		/// These are set after construction from inside the assembly; until then they hold null,
		/// false or 0.
		/// </summary>
		public string User { get; internal set; }
		public string Hostname { get; internal set; }
		public string Server { get; internal set; }
		public string Channels { get; internal set; }
		public bool IsOperator { get; internal set; }
		/// <summary>Unix seconds.</summary>
		public long SignOn { get; internal set; }
		/// <summary>Seconds.</summary>
		public int Idle { get; internal set; }
	}

	public class ChannelTopicEventArgs : IrcEventArgs
	{
		public ChannelTopicEventArgs(IrcMessageData data, string channel, string topic) : base(data)
		{
			Channel = channel;
			Topic = topic;
		}

		public string Channel { get; private set; }
		public string Topic { get; private set; }
	}

	public class ChannelTopicChangedEventArgs : ChannelTopicEventArgs
	{
		/// <summary>
		/// This adds the setter's nick to ChannelTopicEventArgs, so a test for the base type also
		/// matches topic changes.
		/// </summary>
		public ChannelTopicChangedEventArgs(IrcMessageData data, string channel, string who, string topic) : base(data, channel, topic)
		{
			Who = who;
		}

		public string Who { get; private set; }
	}

	public class ChannelTopicSetByEventArgs : IrcEventArgs
	{
		public ChannelTopicSetByEventArgs(IrcMessageData data, string channel, string who, DateTime timeStamp) : base(data)
		{
			Channel = channel;
			Who = who;
			TimeStamp = timeStamp;
		}

		public string Channel { get; private set; }
		public string Who { get; private set; }
		public DateTime TimeStamp { get; private set; }
	}

	public class ChannelModeChangedEventArgs : IrcEventArgs
	{
		public ChannelModeChangedEventArgs(IrcMessageData data, string channel, string who, string mode) : base(data)
		{
			Channel = channel;
			Who = who;
			Mode = mode;
		}

		public string Channel { get; private set; }
		public string Who { get; private set; }
		public string Mode { get; private set; }
	}

	public class ChannelUserModeChangedEventArgs : IrcEventArgs
	{
		public ChannelUserModeChangedEventArgs(IrcMessageData data, string channel, string who) : base(data)
		{
			Channel = channel;
			Who = who;
		}

		public string Channel { get; private set; }
		/// <summary>The user whose prefix changed.</summary>
		public string Who { get; private set; }
	}

	/// <summary>
	/// Line events carry no IrcMessageData, so they derive from EventArgs rather than IrcEventArgs.
	/// </summary>
	public class ReadLineEventArgs : EventArgs
	{
		public ReadLineEventArgs(string line)
		{
			Line = line;
		}

		public string Line { get; private set; }
	}

	public class WriteLineEventArgs : EventArgs
	{
		public WriteLineEventArgs(string line)
		{
			Line = line;
		}

		public string Line { get; private set; }
	}
}

namespace LannoDor.IRC
{
	// Only named by a using in Options/ContactList/EditUser.cs.
}
