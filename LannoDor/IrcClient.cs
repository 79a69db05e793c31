using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace LannoDor
{
	/// <summary>
	/// A connection to an IRC server with its channel and user state. Events are raised on the
	/// client's reader thread; sending is thread-safe and may be done from inside a handler.
	/// </summary>
	public class IrcClient
	{
		/// <summary>
		/// One connection's socket, stream and reader thread. A new Connect makes a new Session, so
		/// a late reader of an old one cannot clear the new state.
		/// </summary>
		internal class Session
		{
			public TcpClient Tcp;
			public Stream Stream;
			public Thread Thread;
			public IPEndPoint Local, Remote;
			/// <summary>
			/// Set by Disconnect on another thread and read by the reader loop.
			/// </summary>
			public volatile bool Quit;
			public bool Closed;
		}

		/// <summary>
		/// Read without a lock from any thread. Users take one local copy and use only that.
		/// </summary>
		volatile Session session;
		Settings.Server server;
		Settings.Identity identity;
		/// <summary>
		/// A null encoder or decoder means the stream encoding is used.
		/// </summary>
		Encoding encoding = Settings.Identity.DefaultStreamEncoding, encoder, decoder;
		bool autoDetectUTF8 = true;
		int nickIndex;
		string serverName;
		string[] chanModes;
		/// <summary>
		/// Modes and symbols pair by position. With "ov" and "@+", @ is o and + is v.
		/// </summary>
		internal string prefixModes, prefixSymbols;
		internal int maxModes;
		readonly Dictionary<string, IrcChannel> channels = new Dictionary<string, IrcChannel>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, IrcUser> users = new Dictionary<string, IrcUser>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Whois replies for each nick, gathered from 311 until 318.
		/// </summary>
		readonly Dictionary<string, WhoIsEventArgs> whois = new Dictionary<string, WhoIsEventArgs>(StringComparer.OrdinalIgnoreCase);

		public IrcClient()
		{
			// Defaults, so that parsing works before ISUPPORT arrives.
			ResetServerInfo();
		}

		#region Events
		public event JoinEventHandler ChannelJoin;
		public event PartEventHandler ChannelPart;
		public event KickEventHandler ChannelKick;
		public event QuitEventHandler IrcQuit;
		public event NickChangedEventHandler NickChanged;
		public event RegisteredEventHandler Registered;
		public event EventHandler Disconnected;
		public event EventHandler StatusChanged;
		public event EventHandler<EventArgs> NetworkSet;
		public event ChannelSyncedEventHandler ChannelSynced;
		public event ChannelUserModeChangedEventHandler ChannelUserModeChanged;
		public event ChannelModeChangedEventHandler ChannelModeChanged;
		public event EventHandler<ChannelTopicEventArgs> ChannelTopic;
		public event EventHandler<ChannelTopicChangedEventArgs> ChannelTopicChanged;
		public event EventHandler<ChannelTopicSetByEventArgs> ChannelTopicSetBy;
		public event EventHandler<IrcEventArgs> ChannelTopicNotSet;
		public event ChannelMessageEventHandler ChannelMessage;
		public event ChannelActionEventHandler ChannelAction;
		public event ChannelNoticeEventHandler ChannelNotice;
		public event QueryMessageEventHandler QueryMessage;
		public event QueryActionEventHandler QueryAction;
		public event QueryNoticeEventHandler QueryNotice;
		public event EventHandler<ChannelMessageEventArgs> OutgoingChannelMessage;
		public event EventHandler<ChannelActionEventArgs> OutgoingChannelAction;
		public event EventHandler<ChannelNoticeEventArgs> OutgoingChannelNotice;
		public event EventHandler<QueryMessageEventArgs> OutgoingQueryMessage;
		public event EventHandler<QueryActionEventArgs> OutgoingQueryAction;
		public event EventHandler<QueryNoticeEventArgs> OutgoingQueryNotice;
		public event CtcpEventHandler CtcpRequest;
		public event CtcpEventHandler CtcpReply;
		public event CtcpEventHandler OutgoingCtcpRequest;
		public event CtcpEventHandler OutgoingCtcpReply;
		public event EventHandler<WhoIsEventArgs> WhoIs;
		public event ReadLineEventHandler LineRead;
		public event WriteLineEventHandler LineWrite;
		#endregion

		#region Properties
		/// <summary>The owning ServerWindow.</summary>
		public object Tag { get; set; }
		public ConnectionStatus Status { get; private set; }
		/// <summary>Our nick; null until the first registration.</summary>
		public string Nickname { get; private set; }
		/// <summary>From ISUPPORT NETWORK, else the server settings or the server name; null until known.</summary>
		public string Network { get; private set; }
		public bool IsRegistered { get; private set; }
		/// <summary>ISUPPORT CHANTYPES.</summary>
		public string ChannelTypes { get; private set; }
		/// <summary>ISUPPORT CHANMODES type D: flags without a parameter.</summary>
		public string ChannelModesD { get { return chanModes[3]; } }
		/// <summary>The socket's read and write timeouts in seconds (0 = none), from the next Connect.</summary>
		public int ReadTimeout { get; set; }
		public int WriteTimeout { get; set; }

		/// <summary>
		/// The stream encoding. Setting it also drops the identity's message encoder and decoder,
		/// so it is used both ways.
		/// </summary>
		public Encoding Encoding
		{
			get { return encoding; }
			set { encoding = value; encoder = decoder = null; }
		}

		/// <summary>The joined channels by name; lock it to enumerate.</summary>
		public Dictionary<string, IrcChannel> Channels { get { return channels; } }
		/// <summary>Every user sharing a channel with us, by nick; lock it to enumerate.</summary>
		public Dictionary<string, IrcUser> IrcUsers { get { return users; } }

		internal Session Current { get { return session; } }
		#endregion

		#region Connection
		/// <summary>
		/// Connects (trying the server's ports in turn, with SSL if set) and starts registering;
		/// throws when no connection can be made. An open connection is closed first.
		/// </summary>
		public void Connect(Settings.Server server, Settings.Identity identity)
		{
			// The old session ends before the new one starts. Join is skipped when called from the
			// old reader itself, since waiting on itself would only time out. Closed raises
			// Disconnected now if the reader has not.
			Session old = session;
			if (old != null)
			{
				Disconnect();
				if (old.Thread != Thread.CurrentThread)
					old.Thread.Join(5000);
				Closed(old);
			}

			this.server = server;
			this.identity = identity;
			// Server settings first, then the identity, then the default.
			encoding = server.StreamEncoding ?? identity.StreamEncoding ?? Settings.Identity.DefaultStreamEncoding;
			encoder = server.MessageEncoder ?? identity.MessageEncoder;
			decoder = server.MessageDecoder ?? identity.MessageDecoder;
			autoDetectUTF8 = server.AutoDetectUTF8Set ? server.AutoDetectUTF8 : identity.AutoDetectUTF8;
			Network = null;
			nickIndex = 0;
			ResetServerInfo();
			SetStatus(ConnectionStatus.Connecting);

			var s = new Session();
			try
			{
				s.Tcp = Open(server);
				// Seconds to milliseconds, e.g. 30 gives 30000. 0 means no timeout.
				s.Tcp.ReceiveTimeout = ReadTimeout * 1000;
				s.Tcp.SendTimeout = WriteTimeout * 1000;
				s.Local = (IPEndPoint)s.Tcp.Client.LocalEndPoint;
				s.Remote = (IPEndPoint)s.Tcp.Client.RemoteEndPoint;
				s.Stream = s.Tcp.GetStream();
				if (server.UseSSL)
					s.Stream = Authenticate(s.Stream);
			}
			catch
			{
				// The session is never set on failure. The socket is closed and the status goes
				// back to Offline before rethrowing.
				if (s.Tcp != null)
					s.Tcp.Close();
				SetStatus(ConnectionStatus.Offline);
				throw;
			}

			// Set before the writes below, because WriteLine needs a session.
			session = s;
			SetStatus(ConnectionStatus.Registering);
			s.Thread = new Thread(() => Read(s));
			// A background thread does not keep the process alive.
			s.Thread.IsBackground = true;
			s.Thread.Name = "IrcClient " + server.Address;
			s.Thread.Start();

			if (!string.IsNullOrEmpty(server.Password))
				WriteLine("PASS " + server.Password);
			// multi-prefix makes NAMES show every prefix, e.g. "@+nick". The 353 case strips them
			// all.
			WriteLine("CAP REQ :multi-prefix");
			WriteLine("CAP END");
			WriteLine("NICK " + NextNick());
			// The user name falls back to the nick.
			WriteLine("USER " + (string.IsNullOrEmpty(identity.Username) ? identity.Nickname : identity.Username) + " 0 * :" + identity.Realname);
		}

		/// <summary>
		/// Sends QUIT and closes the connection; Disconnected follows from the reader thread.
		/// </summary>
		public void Disconnect()
		{
			Session s = session;
			if (s == null)
				return;
			// A failed QUIT is traced, so the socket still gets closed.
			try { WriteLine("QUIT"); }
			catch (Exception ex) { Trace.WriteLine(ex.Message); }
			// Quit stops the reader at its next byte, so lines after this point are not handled.
			s.Quit = true;
			s.Tcp.Close();
		}

		static TcpClient Open(Settings.Server server)
		{
			Exception error = null;
			// Ports are tried in order and the first that connects wins. Otherwise the last error
			// is thrown.
			foreach (int port in server.Ports)
			{
				var tcp = new TcpClient();
				try
				{
					tcp.Connect(server.Address, port);
					return tcp;
				}
				catch (Exception ex)
				{
					tcp.Close();
					error = ex;
				}
			}
			throw error;
		}

		Stream Authenticate(Stream stream)
		{
			// The callback uses this local copy, so it keeps this connection's settings after the
			// field changes.
			Settings.Server server = this.server;
			var ssl = new SslStream(stream, false, (sender, cert, chain, errors) => errors == SslPolicyErrors.None || server.AcceptInvalidSSL);
			var certs = new X509CertificateCollection();
			// The client certificate is found by serial in the current user's store. If none
			// matches, none is sent.
			if (!string.IsNullOrEmpty(identity.X509Serial))
			{
				var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
				store.Open(OpenFlags.ReadOnly);
				certs.AddRange(store.Certificates.Find(X509FindType.FindBySerialNumber, identity.X509Serial, false));
				store.Close();
			}
			ssl.AuthenticateAsClient(server.Address, certs, SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls, false);
			return ssl;
		}

		void Read(Session s)
		{
			// Bytes are gathered up to LF and decoded a whole line at a time, so a multi-byte
			// character split across reads stays intact. CR is dropped, so a bare LF also ends a
			// line.
			var buf = new byte[8192];
			var line = new MemoryStream();
			try
			{
				int n;
				while (!s.Quit && (n = s.Stream.Read(buf, 0, buf.Length)) > 0)
				{
					for (int i = 0; i < n && !s.Quit; i++)
					{
						if (buf[i] == '\n')
						{
							Handle(Decode(line.ToArray()));
							line.SetLength(0);
						}
						else if (buf[i] != '\r')
							line.WriteByte(buf[i]);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			// Reached at end of stream, on error and on Quit. A last line without LF is dropped.
			Closed(s);
		}

		/// <summary>
		/// Clears the state of an ended session and raises Disconnected, once per session.
		/// </summary>
		void Closed(Session s)
		{
			// The reader and Connect can both end a session. The flag, checked under the lock,
			// lets only the first through.
			lock (s)
			{
				if (s.Closed)
					return;
				s.Closed = true;
			}
			s.Tcp.Close();
			// A newer Connect may already have replaced the session.
			if (session == s)
				session = null;
			lock (channels)
				channels.Clear();
			lock (users)
				users.Clear();
			lock (whois)
				whois.Clear();
			// State is cleared before Offline and Disconnected, so handlers see no stale channels.
			IsRegistered = false;
			SetStatus(ConnectionStatus.Offline);
			Raise(Disconnected, EventArgs.Empty);
		}

		protected virtual string Decode(byte[] bytes)
		{
			return Decode(bytes, autoDetectUTF8, decoder);
		}

		/// <summary>UTF-8 when detection is on and the bytes are UTF-8, else the decoder or the stream encoding.</summary>
		protected string Decode(byte[] bytes, bool autoDetect, Encoding messageDecoder)
		{
			if (autoDetect && Welsabex.Common.Text.IsUTF8(bytes))
				return Encoding.UTF8.GetString(bytes);
			return (messageDecoder ?? encoding).GetString(bytes);
		}

		string NextNick()
		{
			string[] nicks = identity.Nicknames;
			if (nicks.Length == 0)
				nicks = new[] { identity.Nickname };
			int i = nickIndex++;
			// The nicks in order, then the first with a number appended. With {a, b}, calls give
			// a, b, a1, a2. An empty list uses Nickname alone.
			return i < nicks.Length ? nicks[i] : nicks[0] + (i - nicks.Length + 1);
		}

		void ResetServerInfo()
		{
			ChannelTypes = "#&";
			// CHANMODES types A to D. A always takes a parameter, B always, C only when set, D
			// never.
			chanModes = new[] { "b", "k", "l", "imnpst" };
			prefixModes = "ov";
			prefixSymbols = "@+";
			maxModes = 3;
		}

		void SetStatus(ConnectionStatus status)
		{
			// Raised only on a real change.
			if (Status == status)
				return;
			Status = status;
			Raise(StatusChanged, EventArgs.Empty);
		}

		void SetNetwork(string network)
		{
			if (network == Network)
				return;
			Network = network;
			Raise(NetworkSet, EventArgs.Empty);
		}
		#endregion

		#region Sending
		/// <summary>Sends one raw line; CRLF is added.</summary>
		public void WriteLine(string line)
		{
			Session s = session;
			if (s == null)
				throw new InvalidOperationException("Not connected");
			line = AddMessage(line);
			// CRLF is added after AddMessage and goes through the same encoder.
			byte[] bytes = Encode(line + "\r\n");
			// Locks per stream, so lines from several threads are never interleaved.
			lock (s.Stream)
			{
				s.Stream.Write(bytes, 0, bytes.Length);
				s.Stream.Flush();
			}
			// Raised on the sending thread, after the line is written.
			Raise(LineWrite, new WriteLineEventArgs(line));
		}

		/// <summary>Lets a subclass give a QUIT or PART sent without a message one.</summary>
		protected virtual string AddMessage(string line)
		{
			return line;
		}

		protected virtual byte[] Encode(string line)
		{
			return (encoder ?? encoding).GetBytes(line);
		}

		public void SendMessage(string target, string text)
		{
			SendMessage(target, text, false);
		}

		/// <summary>PRIVMSG; unless silent, the Outgoing event echoes it.</summary>
		public void SendMessage(string target, string text, bool silent)
		{
			WriteLine("PRIVMSG " + target + " :" + text);
			if (silent)
				return;
			// Which event fires depends on the target's first character. Nickname is null before
			// registration.
			if (IsChannel(target))
				Raise(OutgoingChannelMessage, new ChannelMessageEventArgs(Outgoing(target), target, Nickname, text));
			else
				Raise(OutgoingQueryMessage, new QueryMessageEventArgs(Outgoing(target), target, Nickname, text));
		}

		public void SendAction(string target, string text)
		{
			SendAction(target, text, false);
		}

		public void SendAction(string target, string text, bool silent)
		{
			WriteLine("PRIVMSG " + target + " :\x01" + "ACTION " + text + "\x01");
			if (silent)
				return;
			if (IsChannel(target))
				Raise(OutgoingChannelAction, new ChannelActionEventArgs(Outgoing(target), target, Nickname, text));
			else
				Raise(OutgoingQueryAction, new QueryActionEventArgs(Outgoing(target), target, Nickname, text));
		}

		public void SendNotice(string target, string text)
		{
			SendNotice(target, text, false);
		}

		public void SendNotice(string target, string text, bool silent)
		{
			WriteLine("NOTICE " + target + " :" + text);
			if (silent)
				return;
			if (IsChannel(target))
				Raise(OutgoingChannelNotice, new ChannelNoticeEventArgs(Outgoing(target), target, Nickname, text));
			else
				Raise(OutgoingQueryNotice, new QueryNoticeEventArgs(Outgoing(target), target, Nickname, text));
		}

		/// <summary>request is the CTCP body, e.g. "PING 123" or "VERSION".</summary>
		public void SendCtcpRequest(string target, string request)
		{
			WriteLine("PRIVMSG " + target + " :\x01" + request + "\x01");
			string[] cmd = request.Split(new[] { ' ' }, 2);
			// The command is upper-cased, e.g. "ping 123" gives PING with "123".
			Raise(OutgoingCtcpRequest, new CtcpEventArgs(Outgoing(target), Nickname, cmd[0].ToUpperInvariant(), cmd.Length > 1 ? cmd[1] : ""));
		}

		protected void SendCtcpReply(string target, string reply)
		{
			WriteLine("NOTICE " + target + " :\x01" + reply + "\x01");
			string[] cmd = reply.Split(new[] { ' ' }, 2);
			Raise(OutgoingCtcpReply, new CtcpEventArgs(Outgoing(target), Nickname, cmd[0], cmd.Length > 1 ? cmd[1] : ""));
		}

		/// <summary>Asks for the topic; it arrives as ChannelTopic or ChannelTopicNotSet.</summary>
		public void GetTopic(string channel)
		{
			WriteLine("TOPIC " + channel);
		}

		IrcMessageData Outgoing(string target)
		{
			return new IrcMessageData(this, Nickname, target);
		}
		#endregion

		#region State
		public bool IsMe(string nick)
		{
			return string.Equals(nick, Nickname, StringComparison.OrdinalIgnoreCase);
		}

		public bool IsChannel(string name)
		{
			// With the default "#&", "#a" and "&a" are channels. Empty or null never is.
			return !string.IsNullOrEmpty(name) && ChannelTypes.IndexOf(name[0]) >= 0;
		}

		/// <summary>True while we are in the channel.</summary>
		public bool IsOn(string channel)
		{
			return GetChannel(channel) != null;
		}

		public IrcChannel GetChannel(string channel)
		{
			IrcChannel c;
			lock (channels)
				return channel != null && channels.TryGetValue(channel, out c) ? c : null;
		}

		public IrcUser GetUser(string nick)
		{
			IrcUser u;
			lock (users)
				return nick != null && users.TryGetValue(nick, out u) ? u : null;
		}

		public IrcChannelUser GetChannelUser(string channel, string nick)
		{
			IrcChannel c = GetChannel(channel);
			return c == null ? null : c.GetUser(nick);
		}

		IrcChannelUser AddMember(IrcChannel c, string nick, string ident, string host)
		{
			IrcUser u;
			lock (users)
				if (!users.TryGetValue(nick, out u))
					users[nick] = u = new IrcUser(nick);
			// Ident and host from a message fill in only a user not marked synced.
			if (ident != null && !u.IsSynced)
			{
				u.Ident = ident;
				u.Host = host;
			}
			// An existing member is returned unchanged, so repeated NAMES replies add no
			// duplicates.
			IrcChannelUser cu = c.GetUser(nick);
			if (cu == null)
			{
				cu = new IrcChannelUser(this, u);
				c.Users[nick] = cu;
				lock (u.channels)
					u.channels.Add(c);
			}
			return cu;
		}

		void RemoveMember(IrcChannel c, string nick)
		{
			IrcChannelUser cu = c.GetUser(nick);
			if (cu == null)
				return;
			c.Users.Remove(nick);
			Forget(cu.IrcUser, c);
		}

		void RemoveChannel(IrcChannel c)
		{
			lock (channels)
				channels.Remove(c.Name);
			List<IrcChannelUser> list;
			lock (c.Users.SyncRoot)
				list = new List<IrcChannelUser>(c.Users.Values);
			c.Users.Clear();
			foreach (IrcChannelUser cu in list)
				Forget(cu.IrcUser, c);
		}

		void Forget(IrcUser u, IrcChannel c)
		{
			bool gone;
			lock (u.channels)
			{
				u.channels.Remove(c);
				// A user is forgotten once they share no channel with us.
				gone = u.channels.Count == 0;
			}
			if (gone)
				lock (users)
					users.Remove(u.Nick);
		}

		void Rename(string oldNick, string newNick)
		{
			IrcUser u;
			lock (users)
			{
				// An unknown old nick changes nothing.
				if (!users.TryGetValue(oldNick, out u))
					return;
				users.Remove(oldNick);
				u.Nick = newNick;
				users[newNick] = u;
			}
			foreach (IrcChannel c in u.Channels)
			{
				// Remove and add happen under one lock, so readers never see the member missing.
				lock (c.Users.SyncRoot)
				{
					IrcChannelUser cu = c.GetUser(oldNick);
					c.Users.Remove(oldNick);
					if (cu != null)
						c.Users[newNick] = cu;
				}
			}
		}
		#endregion

		#region Parsing
		/// <summary>
		/// Splits "[@tags] [:prefix] COMMAND params [:trailing]"; false for a line without a command.
		/// </summary>
		static bool Parse(string line, out string prefix, out string command, out List<string> p)
		{
			prefix = command = null;
			p = new List<string>();
			// i starts at the space after the tags. A line holding only tags gives -1 and no
			// command.
			int i = line.StartsWith("@") ? line.IndexOf(' ') : 0;
			bool first = true;
			while (i >= 0 && i < line.Length)
			{
				if (line[i] == ' ')
				{
					i++;
					continue;
				}
				// ':' starts the trailing part only after the command. It keeps its spaces and is
				// the last parameter. For example ":n!u@h PRIVMSG #c :hi there" gives prefix
				// "n!u@h", command PRIVMSG and p = ["#c", "hi there"].
				if (line[i] == ':' && command != null)
				{
					p.Add(line.Substring(i + 1));
					break;
				}
				int sp = line.IndexOf(' ', i);
				if (sp < 0)
					sp = line.Length;
				string word = line.Substring(i, sp - i);
				if (first && word[0] == ':')
					prefix = word.Substring(1);
				else if (command == null)
					command = word.ToUpperInvariant();
				else
					p.Add(word);
				first = false;
				i = sp;
			}
			return command != null;
		}

		void Handle(string line)
		{
			// A line that fails, for example from missing parameters, is traced and skipped so the
			// reader keeps going.
			try
			{
				// Raised for every line, before parsing, including lines that do not parse.
				Raise(LineRead, new ReadLineEventArgs(line));
				string prefix, command;
				List<string> p;
				if (Parse(line, out prefix, out command, out p))
					Dispatch(prefix, command, p);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("IrcClient: skipped \"" + line + "\": " + ex.Message);
			}
		}

		void Dispatch(string prefix, string command, List<string> p)
		{
			// Where the channel parameter sits. 353 ("me = #c ...") has it at p[2]; other numerics
			// at p[1], after our nick. QUIT and NICK have none, and other commands use p[0].
			int ci = command == "353" ? 2 : char.IsDigit(command[0]) ? 1 : command == "QUIT" || command == "NICK" ? -1 : 0;
			// Used only if it looks like a channel. A PRIVMSG to a nick gives null.
			string channel = ci >= 0 && ci < p.Count && IsChannel(p[ci]) ? p[ci] : null;
			var data = new IrcMessageData(this, prefix, channel);
			string nick = data.Nick;
			// Only a prefix with an ident looks up a user, so a server prefix never does.
			IrcUser source = data.Ident != null ? GetUser(nick) : null;
			if (source != null && !source.IsSynced)
			{
				source.Ident = data.Ident;
				source.Host = data.Host;
			}
			IrcChannel c = GetChannel(channel);
			WhoIsEventArgs w;

			switch (command)
			{
				case "PING":
					// The reply echoes the last parameter.
					WriteLine("PONG :" + p[p.Count - 1]);
					break;
				case "001":
					Nickname = p[0];
					serverName = prefix;
					IsRegistered = true;
					SetStatus(ConnectionStatus.Online);
					Raise(Registered, new RegisteredEventArgs(data));
					break;
				case "005":
					// p[0] (our nick) and the last parameter (the trailing text) are skipped.
					for (int i = 1; i < p.Count - 1; i++)
					{
						string[] kv = p[i].Split(new[] { '=' }, 2);
						string value = kv.Length > 1 ? kv[1] : "";
						switch (kv[0])
						{
							case "NETWORK": SetNetwork(value); break;
							case "CHANTYPES": ChannelTypes = value; break;
							// Guarantees at least four parts. "b,k,l" gives b, k, l, "", so type D
							// is empty.
							case "CHANMODES": chanModes = (value + ",,,").Split(','); break;
							case "MODES":
								int max;
								if (int.TryParse(value, out max) && max > 0)
									maxModes = max;
								break;
							case "PREFIX":
								// "(ov)@+" gives modes "ov" and symbols "@+".
								int close = value.IndexOf(')');
								if (value.StartsWith("(") && close > 0)
								{
									prefixModes = value.Substring(1, close - 1);
									prefixSymbols = value.Substring(close + 1);
								}
								break;
						}
					}
					break;
				case "376":
				case "422":
					// If no NETWORK arrived by the end of the MOTD or a missing MOTD, the settings
					// or the server name are used.
					if (Network == null)
						SetNetwork(string.IsNullOrEmpty(server.Network) ? serverName : server.Network);
					break;
				case "432":
				case "433":
					// A refused nick is replaced only during registration.
					if (!IsRegistered)
						WriteLine("NICK " + NextNick());
					break;
				case "JOIN":
					// The channel state is created before the member is added. MODE and WHO fill
					// it in.
					if (IsMe(nick))
					{
						c = new IrcChannel(this, channel);
						lock (channels)
							channels[channel] = c;
						WriteLine("MODE " + channel);
						WriteLine("WHO " + channel);
					}
					// Someone else's join to a channel we are not on is ignored.
					if (c == null)
						break;
					AddMember(c, nick, data.Ident, data.Host);
					Raise(ChannelJoin, new JoinEventArgs(data, c.Name, nick));
					break;
				case "PART":
					if (c == null)
						break;
					// Raised before the removal, so handlers still see the member. KICK and QUIT
					// do the same.
					Raise(ChannelPart, new PartEventArgs(data, c.Name, nick, p.Count > 1 ? p[1] : ""));
					if (IsMe(nick))
						RemoveChannel(c);
					else
						RemoveMember(c, nick);
					break;
				case "KICK":
					if (c == null)
						break;
					Raise(ChannelKick, new KickEventArgs(data, c.Name, nick, p[1], p.Count > 2 ? p[2] : ""));
					if (IsMe(p[1]))
						RemoveChannel(c);
					else
						RemoveMember(c, p[1]);
					break;
				case "QUIT":
					Raise(IrcQuit, new QuitEventArgs(data, nick, p.Count > 0 ? p[0] : ""));
					if (source != null)
						foreach (IrcChannel qc in source.Channels)
							RemoveMember(qc, nick);
					break;
				case "NICK":
					// Nickname is updated before Rename and the event, so IsMe(NewNick) holds in
					// handlers.
					if (IsMe(nick))
						Nickname = p[0];
					Rename(nick, p[0]);
					Raise(NickChanged, new NickChangedEventArgs(data, nick, p[0]));
					break;
				case "MODE":
					if (c != null)
						ApplyModes(c, p, 1, data, true);
					break;
				case "324":
					// "me #c +nt" has its mode string at p[2]. No event is raised for it.
					if (c != null)
						ApplyModes(c, p, 2, data, false);
					break;
				case "TOPIC":
					if (c != null)
						c.Topic = p[1];
					Raise(ChannelTopicChanged, new ChannelTopicChangedEventArgs(data, channel, nick, p[1]));
					break;
				case "331":
					if (c != null)
						c.Topic = "";
					Raise(ChannelTopicNotSet, new IrcEventArgs(data));
					break;
				case "332":
					if (c != null)
						c.Topic = p[2];
					Raise(ChannelTopic, new ChannelTopicEventArgs(data, channel, p[2]));
					break;
				case "333":
					Raise(ChannelTopicSetBy, new ChannelTopicSetByEventArgs(data, channel, p[2].Split('!')[0], Util.FromUnixTimeStamp(long.Parse(p[3]))));
					break;
				case "353":
					if (c == null)
						break;
					// Names are collected across several 353 replies until 366 arrives.
					if (c.names == null)
						c.names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
					foreach (string entry in p[3].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
					{
						int k = 0;
						// Every leading symbol is counted. "@+n" gives k = 2 and the modes o and
						// v.
						while (k < entry.Length && prefixSymbols.IndexOf(entry[k]) >= 0)
							k++;
						var member = new IrcMessageData(this, entry.Substring(k), null);
						IrcChannelUser cu = AddMember(c, member.Nick, member.Ident, member.Host);
						// Modes are reset so that the reply states them anew.
						cu.modes = "";
						for (int m = 0; m < k; m++)
							cu.SetMode(prefixModes[prefixSymbols.IndexOf(entry[m])], true);
						c.names.Add(member.Nick);
					}
					break;
				case "366":
					// Members missing from the collected names are removed. names is null if no
					// 353 came.
					if (c == null || c.names == null)
						break;
					List<IrcChannelUser> stale;
					lock (c.Users.SyncRoot)
						stale = new List<IrcChannelUser>(c.Users.Values);
					foreach (IrcChannelUser cu in stale)
						if (!c.names.Contains(cu.Nick))
							RemoveMember(c, cu.Nick);
					c.names = null;
					break;
				case "352":
					// "me #c user host server nick ..." gives the ident at p[2], the host at p[3]
					// and the nick at p[5].
					IrcUser wu = GetUser(p[5]);
					if (wu != null)
					{
						wu.Ident = p[2];
						wu.Host = p[3];
					}
					break;
				case "315":
					if (c != null)
						Raise(ChannelSynced, new IrcEventArgs(data));
					break;
				case "311":
					// A new 311 replaces any open record for that nick.
					lock (whois)
						whois[p[1]] = new WhoIsEventArgs(data, p[1]) { User = p[2], Hostname = p[3] };
					break;
				case "312":
					if ((w = PendingWhoIs(p[1])) != null)
						w.Server = p[2];
					break;
				case "313":
					if ((w = PendingWhoIs(p[1])) != null)
						w.IsOperator = true;
					break;
				case "317":
					if ((w = PendingWhoIs(p[1])) != null)
					{
						w.Idle = int.Parse(p[2]);
						// The sign-on time comes only when there are five parameters.
						if (p.Count > 4)
							w.SignOn = long.Parse(p[3]);
					}
					break;
				case "319":
					if ((w = PendingWhoIs(p[1])) != null)
						w.Channels = (w.Channels + " " + p[2]).Trim();
					break;
				case "318":
					if ((w = PendingWhoIs(p[1])) != null)
					{
						// The record is removed before WhoIs is raised, so it is raised once.
						lock (whois)
							whois.Remove(p[1]);
						Raise(WhoIs, w);
					}
					break;
				case "PRIVMSG":
				case "NOTICE":
					// p[0] is the target and p[1] the text.
					Message(data, command == "NOTICE", p[0], p[1]);
					break;
			}
		}

		WhoIsEventArgs PendingWhoIs(string nick)
		{
			WhoIsEventArgs w;
			lock (whois)
				return whois.TryGetValue(nick, out w) ? w : null;
		}

		void Message(IrcMessageData data, bool notice, string target, string text)
		{
			string who = data.Nick;
			bool channel = IsChannel(target);
			// A single "\x01" is plain text. Trim strips the markers at both ends.
			if (text.Length > 1 && text[0] == '\x01')
			{
				string[] ctcp = text.Trim('\x01').Split(new[] { ' ' }, 2);
				string command = ctcp[0].ToUpperInvariant();
				string args = ctcp.Length > 1 ? ctcp[1] : "";
				// A CTCP in a NOTICE is a reply. ACTION becomes a message event, and anything else
				// goes to the overridable OnCtcpRequest.
				if (notice)
					Raise(CtcpReply, new CtcpEventArgs(data, who, command, args));
				else if (command != "ACTION")
					OnCtcpRequest(new CtcpEventArgs(data, who, command, args));
				else if (channel)
					OnMessage(new ChannelActionEventArgs(data, target, who, args));
				else
					OnMessage(new QueryActionEventArgs(data, target, who, args));
			}
			else if (notice)
				OnMessage(channel ? (MessageEventArgs)new ChannelNoticeEventArgs(data, target, who, text) : new QueryNoticeEventArgs(data, target, who, text));
			else
				OnMessage(channel ? (MessageEventArgs)new ChannelMessageEventArgs(data, target, who, text) : new QueryMessageEventArgs(data, target, who, text));
		}

		/// <summary>
		/// Applies a mode string starting at p[start]; prefix modes change the members' prefixes.
		/// </summary>
		void ApplyModes(IrcChannel c, List<string> p, int start, IrcMessageData data, bool raise)
		{
			bool set = true;
			// Parameters are consumed left to right. In "+ov a b", o takes a and v takes b.
			int arg = start + 1;
			var changed = new List<string>();
			foreach (char m in p[start])
			{
				if (m == '+' || m == '-')
					set = m == '+';
				else if (prefixModes.IndexOf(m) >= 0)
				{
					// A prefix mode always consumes its parameter, even for an unknown nick.
					IrcChannelUser cu = c.GetUser(p[arg++]);
					if (cu != null)
					{
						cu.SetMode(m, set);
						changed.Add(cu.Nick);
					}
				}
				else if (chanModes[0].IndexOf(m) >= 0)
					arg++;
				else if (chanModes[1].IndexOf(m) >= 0)
					c.SetMode(m, set, p[arg++]);
				else if (chanModes[2].IndexOf(m) >= 0)
					c.SetMode(m, set, set ? p[arg++] : null);
				else
					c.SetMode(m, set, null);
			}
			if (!raise)
				return;
			// One event carries the whole mode text, then one more is raised per member whose
			// prefix changed.
			Raise(ChannelModeChanged, new ChannelModeChangedEventArgs(data, c.Name, data.Nick, string.Join(" ", p.GetRange(start, p.Count - start).ToArray())));
			foreach (string nick in changed)
				Raise(ChannelUserModeChanged, new ChannelUserModeChangedEventArgs(data, c.Name, nick));
		}
		#endregion

		#region Raising
		/// <summary>Raises the matching Channel*/Query* message, action or notice event.</summary>
		protected virtual void OnMessage(MessageEventArgs e)
		{
			if (e is ChannelActionEventArgs)
				Raise(ChannelAction, e);
			else if (e is ChannelNoticeEventArgs)
				Raise(ChannelNotice, e);
			else if (e is ChannelMessageEventArgs)
				Raise(ChannelMessage, e);
			else if (e is QueryActionEventArgs)
				Raise(QueryAction, e);
			else if (e is QueryNoticeEventArgs)
				Raise(QueryNotice, e);
			else
				Raise(QueryMessage, e);
		}

		protected virtual void OnCtcpRequest(CtcpEventArgs e)
		{
			Raise(CtcpRequest, e);
		}

		/// <summary>
		/// Calls each handler in turn; one that throws is traced and does not stop the others.
		/// </summary>
		protected void Raise(Delegate handlers, EventArgs e)
		{
			if (handlers == null)
				return;
			foreach (Delegate d in handlers.GetInvocationList())
			{
				try
				{
					// DynamicInvoke wraps a handler's exception, so the inner exception is the one
					// traced.
					d.DynamicInvoke(this, e);
				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex.InnerException ?? ex);
				}
			}
		}
		#endregion
	}
}
