using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using LannoDor.Settings;

namespace LannoDor.Forms
{
	/// <summary>
	/// The window of one server connection. It owns the client and its logger, opens the channel
	/// and query windows, routes the client's events to them (ServerWindow.Routing.cs) and
	/// reconnects as the Net.* settings say.
	/// </summary>
	public partial class ServerWindow : TextWindow, IServerWindow
	{
		private MyIrcClient m_ircClient;
		private IrcLogger m_ircLogger;
		private LannoDor.Settings.Server m_serverInfo;
		private Identity m_identity;
		private Guid m_favoriteGuid;
		private List<IServerChildWindow> m_children = new List<IServerChildWindow>();
		private Dictionary<string, string> m_channelKeys = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
		private Timer m_reconnectTimer = new Timer();
		private int m_reconnects;
		private bool m_disconnecting;
		private string m_takeoverNick;

		public event ServerChildWindowEventHandler ChildWindowAdded;
		public event ServerChildWindowEventHandler ChildWindowRemoved;

		public ServerWindow(LannoDor.Settings.Server settings, Identity identity)
			: this(settings, identity, Guid.Empty)
		{
		}

		public ServerWindow(LannoDor.Settings.Server settings, Identity identity, Guid favoriteGuid)
		{
			m_serverInfo = settings;
			m_identity = identity;
			m_favoriteGuid = favoriteGuid;
			Name = "ServerWindow";
			Icon = Icons.Server;
			TabText = Text = settings.Name;
			TopTextBox.Tag = this;
			TextBox.Tag = this;
			TextBox2.Tag = this;

			m_ircClient = new MyIrcClient();
			m_ircClient.Tag = this;
			HookIrcEvents();
			m_ircLogger = new IrcLogger(this);

			m_reconnectTimer.Tick += new EventHandler(ReconnectTimer_Tick);
			FormClosed += new FormClosedEventHandler(ServerWindow_FormClosed);
		}

		#region Properties
		public MyIrcClient IrcClient
		{
			get { return m_ircClient; }
		}

		public IrcLogger IrcLogger
		{
			get { return m_ircLogger; }
		}

		public LannoDor.Settings.Server ServerInfo
		{
			get { return m_serverInfo; }
		}

		public LannoDor.Settings.Server GetServerInfo()
		{
			return m_serverInfo;
		}

		public Guid ServerGuid
		{
			get { return m_serverInfo.Guid; }
		}

		/// <summary>
		/// Guid.Empty when the window was not opened from a favorite.
		/// </summary>
		public Guid FavoriteGuid
		{
			get { return m_favoriteGuid; }
		}

		/// <summary>
		/// The network of the server settings; an empty one means the category ("auto" network).
		/// </summary>
		public string GetNetwork()
		{
			return String.IsNullOrEmpty(m_serverInfo.Network) ? m_serverInfo.Category : m_serverInfo.Network;
		}

		public Encoding MessageEncoder
		{
			get { return m_serverInfo.MessageEncoder ?? m_identity.MessageEncoder; }
		}

		public Encoding MessageDecoder
		{
			get { return m_serverInfo.MessageDecoder ?? m_identity.MessageDecoder; }
		}

		public bool AutoDetectUTF8
		{
			get { return m_serverInfo.AutoDetectUTF8Set ? m_serverInfo.AutoDetectUTF8 : m_identity.AutoDetectUTF8; }
		}

		public IEnumerable<IServerChildWindow> ChildWindows
		{
			get
			{
				lock (m_children)
					return m_children.ToArray();
			}
		}

		public override string ToString()
		{
			return Text;
		}
		#endregion

		#region Connection
		public void Connect()
		{
			m_disconnecting = false;
			m_reconnects = 0;
			DoConnect();
		}

		public void Connect(LannoDor.Settings.Server settings, Identity identity)
		{
			m_serverInfo = settings;
			m_identity = identity;
			TabText = Text = settings.Name;
			Connect();
		}

		/// <summary>
		/// A failed attempt is printed and retried like a dropped connection.
		/// </summary>
		private void DoConnect()
		{
			m_reconnectTimer.Stop();
			PrintNotice(_L.Get("Connecting to %1:%2", m_serverInfo.Address, m_serverInfo.Port));
			m_ircClient.ReadTimeout = MainForm.Instance.Profile.GetInt(Strings.Net.SocketReadTimeout, 300);
			m_ircClient.WriteTimeout = MainForm.Instance.Profile.GetInt(Strings.Net.SocketWriteTimeout, 120);
			try
			{
				m_ircClient.Connect(m_serverInfo, m_identity);
			}
			catch (Exception ex)
			{
				PrintError(ex.Message);
				ScheduleReconnect();
			}
		}

		public void Disconnect()
		{
			m_disconnecting = true;
			m_reconnectTimer.Stop();
			m_ircClient.Disconnect();
		}

		/// <summary>
		/// Net.ConnectLimit attempts (0 = no limit), Net.ReconnectDelay seconds apart; the count
		/// starts again at each registration. Nothing is done after Disconnect or once a new
		/// connection (such as /server) has replaced the lost one.
		/// </summary>
		private void ScheduleReconnect()
		{
			if (m_disconnecting || m_ircClient.IsConnected)
				return;
			Profile profile = MainForm.Instance.Profile;
			int limit = profile.GetInt(Strings.Net.ReconnectLimit, 30);
			if (limit > 0 && m_reconnects >= limit)
			{
				PrintError(_L.Get("Reconnect limit reached"));
				return;
			}
			m_reconnects++;
			int delay = profile.GetInt(Strings.Net.ReconnectDelay, 10);
			PrintNotice(_L.Get("Reconnecting in %1 seconds", delay));
			m_reconnectTimer.Interval = Math.Max(delay, 1) * 1000;
			m_reconnectTimer.Start();
		}

		private void ReconnectTimer_Tick(object sender, EventArgs e)
		{
			DoConnect();
		}

		private void ServerWindow_FormClosed(object sender, FormClosedEventArgs e)
		{
			try
			{
				Disconnect();
				foreach (IServerChildWindow child in ChildWindows)
					((BaseWindow)child).Close(true);
				m_ircLogger.Dispose();
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}
		#endregion

		#region Commands
		public void Join(string channel)
		{
			Join(channel, GetCachedChannelKey(channel));
		}

		/// <summary>
		/// The key is remembered for later joins (after a reconnect) and for /fav.
		/// </summary>
		public void Join(string channel, string key)
		{
			if (String.IsNullOrEmpty(key))
			{
				m_ircClient.Rfc.Join(channel);
				return;
			}
			lock (m_channelKeys)
				m_channelKeys[channel] = key;
			m_ircClient.Rfc.Join(channel, key);
		}

		public string GetCachedChannelKey(string channel)
		{
			string key;
			lock (m_channelKeys)
				return m_channelKeys.TryGetValue(channel, out key) ? key : String.Empty;
		}

		public void Part(string channel)
		{
			m_ircClient.Rfc.Part(channel);
		}

		public void Part(string channel, string message)
		{
			m_ircClient.Rfc.Part(channel, message);
		}

		/// <summary>
		/// With takeover the nick is asked for again as soon as its holder quits or changes nick.
		/// </summary>
		public void Nick(string nick, bool takeover)
		{
			m_takeoverNick = takeover ? nick : null;
			m_ircClient.Rfc.Nick(nick);
		}

		/// <summary>
		/// Lines starting with "/" run as commands ("//" through XScript first); other lines go to
		/// the server as raw protocol lines.
		/// </summary>
		public override void OnInput(string input)
		{
			foreach (string s in input.Split('\n'))
			{
				try
				{
					string line = s.Trim();
					if (line.Length < 1) continue;

					if (line.StartsWith("/"))
					{
						line = line.Substring(1);
						if (line.StartsWith("/"))
							line = RunScript(line.Substring(1));
						CmdManager.Instance.RunCmd(new CmdArgs(this, line));
					}
					else
					{
						m_ircClient.WriteLine(line);
					}
				}
				catch (CmdErrorException c)
				{
					PrintError(_L.Get("Error: %1", c.Message));
				}
				catch (CmdNotFoundException c)
				{
					PrintError(_L.Get("Error: %1", c.Message));
				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex);
				}
			}
		}
		#endregion

		#region Child windows
		public ChannelWindow GetChannelWindow(string channel)
		{
			foreach (IServerChildWindow child in ChildWindows)
				if (child is ChannelWindow && String.Compare(child.Id, channel, true) == 0)
					return (ChannelWindow)child;
			return null;
		}

		/// <summary>
		/// With create, a missing window is opened and shown.
		/// </summary>
		public QueryWindow GetQueryWindow(string nick, bool create)
		{
			foreach (IServerChildWindow child in ChildWindows)
				if (child is QueryWindow && String.Compare(child.Id, nick, true) == 0)
					return (QueryWindow)child;
			if (!create)
				return null;
			if (nick.Length == 0)
				throw new ArgumentException("nick");
			QueryWindow window = new QueryWindow(this, nick);
			AddChild(window);
			MainForm.Instance.ShowDocument(window);
			return window;
		}

		public void AddDccChatWindow(DccChatWindow wnd)
		{
			AddChild(wnd);
		}

		private void AddChild(IServerChildWindow window)
		{
			lock (m_children)
				m_children.Add(window);
			((Form)window).FormClosed += new FormClosedEventHandler(Child_FormClosed);
			if (ChildWindowAdded != null)
				ChildWindowAdded(this, window);
		}

		/// <summary>
		/// Closing a channel window leaves the channel.
		/// </summary>
		private void Child_FormClosed(object sender, FormClosedEventArgs e)
		{
			IServerChildWindow window = (IServerChildWindow)sender;
			lock (m_children)
				m_children.Remove(window);
			if (ChildWindowRemoved != null)
				ChildWindowRemoved(this, window);
			try
			{
				if (window is ChannelWindow && m_ircClient.IsOn(window.Id))
					Part(window.Id);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// The service bots of this network with their commands; null when there are none. A
		/// command's parameters are filled in (asked for in BotCmdForm unless automatic) and its
		/// lines are sent to the bot.
		/// </summary>
		public ToolStripMenuItem CreateBotsMenu(string target)
		{
			ToolStripMenuItem menu = new ToolStripMenuItem(_L.Get("Bots"));
			foreach (User bot in MainForm.Instance.Profile.GroupMgr.GetUsers())
			{
				if (!bot.ServiceBot || String.Compare(bot.Network, GetNetwork(), true) != 0)
					continue;
				ToolStripMenuItem botItem = (ToolStripMenuItem)menu.DropDownItems.Add(bot.Name);
				foreach (BotCommand cmd in bot.GetAllBotCommands())
				{
					ToolStripItem item = botItem.DropDownItems.Add(cmd.Name, null, new EventHandler(BotCommand_Click));
					item.ToolTipText = cmd.Description;
					item.Tag = new object[] { bot, cmd, target };
				}
			}
			return menu.DropDownItems.Count > 0 ? menu : null;
		}

		private void BotCommand_Click(object sender, EventArgs e)
		{
			try
			{
				object[] tag = (object[])((ToolStripItem)sender).Tag;
				User bot = (User)tag[0];
				BotCommand cmd = (BotCommand)tag[1];

				Dictionary<string, string> parameters = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
				bool ask = false;
				foreach (BotParamInfo param in cmd.Parameters)
				{
					if (param.AutoParam == BotAutoParam.Channel)
						parameters[param.Name] = (string)tag[2];
					else if (param.AutoParam == BotAutoParam.Nickname)
						parameters[param.Name] = m_ircClient.Nickname;
					else
					{
						parameters[param.Name] = "";
						ask = true;
					}
				}
				if (ask)
				{
					BotCmdForm form = new BotCmdForm();
					form.SetParameters(parameters);
					if (form.ShowDialog(this) != DialogResult.OK)
						return;
					parameters = form.GetParameters();
				}

				string text = cmd.Command;
				foreach (KeyValuePair<string, string> param in parameters)
					text = text.Replace("$" + param.Key, param.Value);
				string nick = bot.Nicknames.Length > 0 ? bot.Nicknames[0] : bot.Name;
				foreach (string line in text.Split('\n'))
					if (line.Trim().Length > 0)
						m_ircClient.SendMessage(nick, line.Trim());
			}
			catch (Exception ex)
			{
				PrintError(ex.Message);
			}
		}
		#endregion
	}
}
