using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LannoDor.Settings;
using WeifenLuo.WinFormsUI.Docking;

namespace LannoDor.Forms
{
	/// <summary>
	/// Routes the client's events to the windows. Handlers are raised on the client's thread and
	/// re-post themselves to the window's thread, so windows are created and printed to in order.
	/// ChannelWindow and QueryWindow print quits, nick changes, parts and kicks themselves.
	/// </summary>
	public partial class ServerWindow
	{
		/// <summary>
		/// Numerics that reach the windows through events (whois, topic, modes); they are not
		/// printed as server lines.
		/// </summary>
		private static readonly int[] RoutedNumerics = { 311, 312, 313, 317, 318, 319, 324, 329, 331, 332, 333 };

		/// <summary>
		/// NAMES and WHO replies, printed unless they answer a join: a joined channel's are
		/// silent up to its end of WHO.
		/// </summary>
		private static readonly int[] JoinNumerics = { 315, 352, 353, 366 };
		/// <summary>
		/// Channels we joined whose end of WHO (315) has not arrived yet. Names are matched
		/// ignoring case.
		/// </summary>
		private HashSet<string> m_joining = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		private void HookIrcEvents()
		{
			// irc_NickChanged and irc_IrcQuit do not marshal, so they run on the client's thread.
			// Sending from that thread is allowed.
			MyIrcClient irc = m_ircClient;
			irc.StatusChanged += new EventHandler(irc_StatusChanged);
			irc.Registered += new RegisteredEventHandler(irc_Registered);
			irc.Disconnected += new EventHandler(irc_Disconnected);
			irc.LineRead += new ReadLineEventHandler(irc_LineRead);
			irc.ChannelJoin += new JoinEventHandler(irc_ChannelJoin);
			irc.ChannelPart += new PartEventHandler(irc_ChannelPart);
			irc.ChannelKick += new KickEventHandler(irc_ChannelKick);
			irc.IrcQuit += new QuitEventHandler(irc_IrcQuit);
			irc.NickChanged += new NickChangedEventHandler(irc_NickChanged);
			irc.ChannelTopic += new EventHandler<ChannelTopicEventArgs>(irc_ChannelTopic);
			irc.ChannelTopicChanged += new EventHandler<ChannelTopicChangedEventArgs>(irc_ChannelTopicChanged);
			irc.ChannelTopicSetBy += new EventHandler<ChannelTopicSetByEventArgs>(irc_ChannelTopicSetBy);
			irc.ChannelTopicNotSet += new EventHandler<IrcEventArgs>(irc_ChannelTopicNotSet);
			irc.ChannelModeChanged += new ChannelModeChangedEventHandler(irc_ChannelModeChanged);
			irc.ChannelMessage += new ChannelMessageEventHandler(irc_ChannelMessage);
			irc.ChannelAction += new ChannelActionEventHandler(irc_ChannelAction);
			irc.ChannelNotice += new ChannelNoticeEventHandler(irc_ChannelNotice);
			irc.OutgoingChannelMessage += new EventHandler<ChannelMessageEventArgs>(irc_OutgoingChannelMessage);
			irc.OutgoingChannelAction += new EventHandler<ChannelActionEventArgs>(irc_OutgoingChannelAction);
			irc.OutgoingChannelNotice += new EventHandler<ChannelNoticeEventArgs>(irc_OutgoingChannelNotice);
			irc.QueryMessage += new QueryMessageEventHandler(irc_QueryMessage);
			irc.QueryAction += new QueryActionEventHandler(irc_QueryAction);
			irc.QueryNotice += new QueryNoticeEventHandler(irc_QueryNotice);
			irc.OutgoingQueryMessage += new EventHandler<QueryMessageEventArgs>(irc_OutgoingQueryMessage);
			irc.OutgoingQueryAction += new EventHandler<QueryActionEventArgs>(irc_OutgoingQueryAction);
			irc.OutgoingQueryNotice += new EventHandler<QueryNoticeEventArgs>(irc_OutgoingQueryNotice);
			irc.CtcpRequest += new CtcpEventHandler(irc_CtcpRequest);
			irc.CtcpReply += new CtcpEventHandler(irc_CtcpReply);
			irc.OutgoingCtcpRequest += new CtcpEventHandler(irc_OutgoingCtcpRequest);
			irc.OutgoingCtcpReply += new CtcpEventHandler(irc_OutgoingCtcpReply);
			irc.WhoIs += new EventHandler<WhoIsEventArgs>(irc_WhoIs);
		}

		/// <summary>
		/// On the client's thread this queues the handler on the window's thread and returns true,
		/// so the caller stops there. On the window's thread it returns false and the caller
		/// carries on. BeginInvoke does not wait, so the reader thread never blocks on the UI, and
		/// queued calls keep their order.
		/// </summary>
		private bool Marshal<T>(EventHandler<T> handler, object sender, T e)
		{
			if (!InvokeRequired)
				return false;
			BeginInvoke(handler, sender, e);
			return true;
		}

		/// <summary>
		/// The windows an Activity.Events option sends an event to, each once: the channel's
		/// window, the nick's query window, this window and the active window.
		/// </summary>
		private List<TextWindow> GetTargets(ActivityOption option, string channel, string nick)
		{
			// The same window can come in twice, for example the active window is also the
			// channel's window. The loop below drops such repeats and nulls so nothing prints
			// twice.
			List<TextWindow> windows = new List<TextWindow>();
			if (ActivityOptions.BitCheck(option, ActivityOption.Channel))
				windows.Add(GetChannelWindow(channel));
			if (ActivityOptions.BitCheck(option, ActivityOption.Query))
				windows.Add(GetQueryWindow(nick, false));
			if (ActivityOptions.BitCheck(option, ActivityOption.Server))
				windows.Add(this);
			if (ActivityOptions.BitCheck(option, ActivityOption.Active))
				windows.Add(MainForm.Instance.DockPanel.ActiveDocument as TextWindow);
			List<TextWindow> result = new List<TextWindow>();
			foreach (TextWindow window in windows)
				if (window != null && !result.Contains(window))
					result.Add(window);
			return result;
		}

		private static bool IsAway(string text)
		{
			// Applies only while away messages are hidden. The pattern comes from the settings and
			// is matched ignoring case.
			return ActivityOptions.GetHideAwayMessages() && Regex.IsMatch(text, ActivityOptions.GetHideAwayRegex(), RegexOptions.IgnoreCase);
		}

		#region Connection
		private void irc_StatusChanged(object sender, EventArgs e)
		{
			UpdateStatusControl(m_ircClient.Status);
		}

		/// <summary>
		/// Channels marked join-on-connect for this network are joined; open channel windows
		/// rejoin by themselves.
		/// </summary>
		private void irc_Registered(object sender, RegisteredEventArgs e)
		{
			if (Marshal<RegisteredEventArgs>(irc_Registered, sender, e)) return;
			// A successful registration restarts the reconnect count.
			m_reconnects = 0;
			ChannelList channels = MainForm.Instance.Profile.Channels;
			List<LannoDor.Settings.Channel> autoJoin = channels.GetAllChannels(GetNetwork());
			// The global channel list is copied under its lock and added to this network's
			// channels.
			lock (channels.Channels.SyncRoot)
				autoJoin.AddRange(channels.Channels.Values);
			foreach (LannoDor.Settings.Channel channel in autoJoin)
				if (channel.AutoJoin && GetChannelWindow(channel.Name) == null)
					Join(channel.Name, channel.Key);
		}

		private void irc_Disconnected(object sender, EventArgs e)
		{
			if (Marshal<EventArgs>(irc_Disconnected, sender, e)) return;
			PrintError(_L.Get("Disconnected"));
			ScheduleReconnect();
		}

		/// <summary>
		/// Prints ERROR and the numeric replies no event carries (welcome, MOTD unless
		/// Activity.HideMOTD, errors ...), without the leading nick.
		/// </summary>
		private void irc_LineRead(object sender, ReadLineEventArgs e)
		{
			if (Marshal<ReadLineEventArgs>(irc_LineRead, sender, e)) return;
			string line = e.Line;
			// Drops ":prefix " so that s[0] is the command. For example ":srv 001 me :Welcome"
			// gives "001" and "me :Welcome".
			if (line.StartsWith(":"))
				line = line.Substring(line.IndexOf(' ') + 1);
			string[] s = line.Split(new char[] { ' ' }, 2);
			string rest = s.Length > 1 ? s[1] : "";
			// This does not return. PING is not a three-digit numeric, so the check below ends it.
			if (s[0] == "PING" && !ActivityOptions.GetHidePing())
				Print(line);
			if (s[0] == "ERROR")
			{
				PrintError(rest.TrimStart(':'));
				return;
			}
			int numeric;
			// Only three-digit numerics go on. Routed ones are printed by their own events.
			if (s[0].Length != 3 || !int.TryParse(s[0], out numeric) || Array.IndexOf(RoutedNumerics, numeric) >= 0)
				return;
			string[] p = rest.Split(' ');
			// The channel is p[2] for 353 ("me = #c :names") and p[1] for the others ("me #c
			// ..."). p.Length > 2 guards both indexes.
			if (Array.IndexOf(JoinNumerics, numeric) >= 0 && p.Length > 2 && m_joining.Contains(p[numeric == 353 ? 2 : 1]))
			{
				// End of WHO ends the silence for that channel, so later NAMES or WHO replies for
				// it are printed.
				if (numeric == 315)
					m_joining.Remove(p[1]);
				return;
			}
			// 372 to 376 are the MOTD replies.
			if (numeric >= 372 && numeric <= 376 && MainForm.Instance.Profile.GetBool("Activity.HideMOTD", false))
				return;

			// Drops our nick and the colon that starts the trailing text. For example "me #c :No
			// such channel" gives "#c No such channel". Without " :" the colon index is 0, which
			// then holds no colon, so the text is left as is.
			string text = rest.IndexOf(' ') < 0 ? "" : rest.Substring(rest.IndexOf(' ') + 1);
			int colon = text.StartsWith(":") ? 0 : text.IndexOf(" :") + 1;
			if (colon >= 0 && colon < text.Length && text[colon] == ':')
				text = text.Remove(colon, 1);
			// 400 to 599 are error replies.
			if (numeric >= 400 && numeric < 600)
				PrintError(text);
			else
				Print(text);
		}
		#endregion

		#region Channels
		private void irc_ChannelJoin(object sender, JoinEventArgs e)
		{
			if (Marshal<JoinEventArgs>(irc_ChannelJoin, sender, e)) return;
			// Our own join starts the silent NAMES/WHO phase for the channel.
			if (m_ircClient.IsMe(e.Who))
				m_joining.Add(e.Channel);
			// The window is created only for our own join and only once. The join is printed
			// after, so the new window shows it.
			if (m_ircClient.IsMe(e.Who) && GetChannelWindow(e.Channel) == null)
			{
				ChannelWindow window = new ChannelWindow(this, e.Channel);
				AddChild(window);
				MainForm.Instance.ShowDocument(window);
			}
			foreach (TextWindow window in GetTargets(ActivityOptions.GetJoinOption(), e.Channel, e.Who))
				window.PrintJoin(e);
		}

		private void irc_ChannelPart(object sender, PartEventArgs e)
		{
			if (Marshal<PartEventArgs>(irc_ChannelPart, sender, e)) return;
			foreach (TextWindow window in GetTargets(ActivityOptions.GetPartOption(), e.Channel, null))
				window.PrintPart(e);
		}

		private void irc_ChannelKick(object sender, KickEventArgs e)
		{
			if (Marshal<KickEventArgs>(irc_ChannelKick, sender, e)) return;
			foreach (TextWindow window in GetTargets(ActivityOptions.GetKickOption(), e.Channel, null))
				window.PrintKick(e);
		}

		private void irc_ChannelTopic(object sender, ChannelTopicEventArgs e)
		{
			if (Marshal<ChannelTopicEventArgs>(irc_ChannelTopic, sender, e)) return;
			// The top text follows both the topic reply and a topic change.
			ChannelWindow channel = GetChannelWindow(e.Channel);
			if (channel != null)
				channel.SetTopText(e.Topic);
			foreach (TextWindow window in GetTargets(ActivityOptions.GetTopicOption(), e.Channel, null))
				window.PrintTopic(e);
		}

		private void irc_ChannelTopicChanged(object sender, ChannelTopicChangedEventArgs e)
		{
			if (Marshal<ChannelTopicChangedEventArgs>(irc_ChannelTopicChanged, sender, e)) return;
			ChannelWindow channel = GetChannelWindow(e.Channel);
			if (channel != null)
				channel.SetTopText(e.Topic);
			foreach (TextWindow window in GetTargets(ActivityOptions.GetTopicOption(), e.Channel, null))
				window.PrintTopicChanged(e);
		}

		private void irc_ChannelTopicSetBy(object sender, ChannelTopicSetByEventArgs e)
		{
			if (Marshal<ChannelTopicSetByEventArgs>(irc_ChannelTopicSetBy, sender, e)) return;
			foreach (TextWindow window in GetTargets(ActivityOptions.GetTopicOption(), e.Channel, null))
				window.PrintTopicSetBy(e);
		}

		private void irc_ChannelTopicNotSet(object sender, IrcEventArgs e)
		{
			if (Marshal<IrcEventArgs>(irc_ChannelTopicNotSet, sender, e)) return;
			foreach (TextWindow window in GetTargets(ActivityOptions.GetTopicOption(), e.Data.Channel, null))
				window.PrintTopicNotSet(e);
		}

		private void irc_ChannelModeChanged(object sender, ChannelModeChangedEventArgs e)
		{
			if (Marshal<ChannelModeChangedEventArgs>(irc_ChannelModeChanged, sender, e)) return;
			foreach (TextWindow window in GetTargets(ActivityOptions.GetModeOption(), e.Channel, null))
				window.PrintChannelMode(e);
		}

		private void irc_ChannelMessage(object sender, ChannelMessageEventArgs e)
		{
			if (Marshal<ChannelMessageEventArgs>(irc_ChannelMessage, sender, e)) return;
			ChannelWindow window = GetChannelWindow(e.Channel);
			// Incoming only; our own messages arrive through the Outgoing handlers. With no window
			// the message is dropped.
			if (window != null && !IsAway(e.Message))
				window.PrintMessage(e, false);
		}

		private void irc_ChannelAction(object sender, ChannelActionEventArgs e)
		{
			if (Marshal<ChannelActionEventArgs>(irc_ChannelAction, sender, e)) return;
			ChannelWindow window = GetChannelWindow(e.Channel);
			if (window != null && !IsAway(e.Action))
				window.PrintAction(e, false);
		}

		private void irc_ChannelNotice(object sender, ChannelNoticeEventArgs e)
		{
			if (Marshal<ChannelNoticeEventArgs>(irc_ChannelNotice, sender, e)) return;
			ChannelWindow window = GetChannelWindow(e.Channel);
			if (window != null)
				window.PrintNotice(e, false);
		}

		/// <summary>
		/// A message to a channel without a window (/msg #chan) is shown here.
		/// </summary>
		private void irc_OutgoingChannelMessage(object sender, ChannelMessageEventArgs e)
		{
			if (Marshal<ChannelMessageEventArgs>(irc_OutgoingChannelMessage, sender, e)) return;
			ChannelWindow window = GetChannelWindow(e.Channel);
			if (window != null)
				window.PrintMessage(e, true);
			else
				PrintMessage(e.Who, e.Channel + ": " + e.Message, true);
		}

		private void irc_OutgoingChannelAction(object sender, ChannelActionEventArgs e)
		{
			if (Marshal<ChannelActionEventArgs>(irc_OutgoingChannelAction, sender, e)) return;
			ChannelWindow window = GetChannelWindow(e.Channel);
			// An action to a channel without a window is not shown.
			if (window != null)
				window.PrintAction(e, true);
		}

		private void irc_OutgoingChannelNotice(object sender, ChannelNoticeEventArgs e)
		{
			if (Marshal<ChannelNoticeEventArgs>(irc_OutgoingChannelNotice, sender, e)) return;
			ChannelWindow window = GetChannelWindow(e.Channel);
			if (window != null)
				window.PrintNotice(e, true);
		}
		#endregion

		#region Users and queries
		/// <summary>
		/// Our own nick change is shown here; a nick asked for with takeover is asked for again
		/// when its holder changes nick.
		/// </summary>
		private void irc_NickChanged(object sender, NickChangedEventArgs e)
		{
			// Read once, so both checks use the same value.
			string takeover = m_takeoverNick;
			// Comparisons ignore case. Takeover ends once we hold the wanted nick; if its holder
			// renames instead, the nick is asked for again.
			if (takeover != null && m_ircClient.IsMe(e.NewNick) && String.Compare(e.NewNick, takeover, true) == 0)
				m_takeoverNick = null;
			else if (takeover != null && String.Compare(e.OldNick, takeover, true) == 0)
				m_ircClient.Rfc.Nick(takeover);
			if (m_ircClient.IsMe(e.NewNick))
				PrintNickChanged(e);
		}

		private void irc_IrcQuit(object sender, QuitEventArgs e)
		{
			string takeover = m_takeoverNick;
			if (takeover != null && String.Compare(e.Who, takeover, true) == 0)
				m_ircClient.Rfc.Nick(takeover);
		}

		/// <summary>
		/// A private message or action opens the sender's query window behind the window in
		/// front, so that what is being typed there does not go to the sender.
		/// </summary>
		private QueryWindow GetIncomingQueryWindow(string nick)
		{
			QueryWindow window = GetQueryWindow(nick, false);
			if (window != null)
				return window;
			// The front document is kept before the query is created and activated again
			// afterwards. It is null when no document is open, and the new query then stays in
			// front.
			IDockContent front = MainForm.Instance.DockPanel.ActiveDocument;
			window = GetQueryWindow(nick, true);
			if (front != null)
				front.DockHandler.Activate();
			return window;
		}

		private void irc_QueryMessage(object sender, QueryMessageEventArgs e)
		{
			if (Marshal<QueryMessageEventArgs>(irc_QueryMessage, sender, e)) return;
			if (!IsAway(e.Message))
				GetIncomingQueryWindow(e.Who).PrintMessage(e, false);
		}

		private void irc_QueryAction(object sender, QueryActionEventArgs e)
		{
			if (Marshal<QueryActionEventArgs>(irc_QueryAction, sender, e)) return;
			if (!IsAway(e.Action))
				GetIncomingQueryWindow(e.Who).PrintAction(e, false);
		}

		/// <summary>
		/// Notices, the server's included, go to the sender's query window if open, else here.
		/// </summary>
		private void irc_QueryNotice(object sender, QueryNoticeEventArgs e)
		{
			if (Marshal<QueryNoticeEventArgs>(irc_QueryNotice, sender, e)) return;
			((TextWindow)GetQueryWindow(e.Who, false) ?? this).PrintNotice(e, false);
		}

		private void irc_OutgoingQueryMessage(object sender, QueryMessageEventArgs e)
		{
			if (Marshal<QueryMessageEventArgs>(irc_OutgoingQueryMessage, sender, e)) return;
			((TextWindow)GetQueryWindow(e.Target, false) ?? this).PrintMessage(e, true);
		}

		private void irc_OutgoingQueryAction(object sender, QueryActionEventArgs e)
		{
			if (Marshal<QueryActionEventArgs>(irc_OutgoingQueryAction, sender, e)) return;
			((TextWindow)GetQueryWindow(e.Target, false) ?? this).PrintAction(e, true);
		}

		private void irc_OutgoingQueryNotice(object sender, QueryNoticeEventArgs e)
		{
			if (Marshal<QueryNoticeEventArgs>(irc_OutgoingQueryNotice, sender, e)) return;
			((TextWindow)GetQueryWindow(e.Target, false) ?? this).PrintNotice(e, true);
		}

		private void irc_WhoIs(object sender, WhoIsEventArgs e)
		{
			if (Marshal<WhoIsEventArgs>(irc_WhoIs, sender, e)) return;
			((TextWindow)GetQueryWindow(e.Nick, false) ?? this).PrintWhoIs(e);
		}
		#endregion

		#region CTCP
		private void irc_CtcpRequest(object sender, CtcpEventArgs e)
		{
			if (Marshal<CtcpEventArgs>(irc_CtcpRequest, sender, e)) return;
			// Data.Channel is null for a private request, so only the sender's query can be a
			// target.
			foreach (TextWindow window in GetTargets(ActivityOptions.GetCtcpOption(), e.Data.Channel, e.Who))
				window.PrintCtcpRequest(e);
			// DCC requests are printed first and then handed on.
			if (e.Command == "DCC")
				OnDccRequest(e);
		}

		private void irc_CtcpReply(object sender, CtcpEventArgs e)
		{
			if (Marshal<CtcpEventArgs>(irc_CtcpReply, sender, e)) return;
			foreach (TextWindow window in GetTargets(ActivityOptions.GetCtcpOption(), e.Data.Channel, e.Who))
				window.PrintCtcpReply(e);
		}

		private void irc_OutgoingCtcpRequest(object sender, CtcpEventArgs e)
		{
			if (Marshal<CtcpEventArgs>(irc_OutgoingCtcpRequest, sender, e)) return;
			// Data.Channel holds the target, nick or channel, so it is passed for both.
			foreach (TextWindow window in GetTargets(ActivityOptions.GetCtcpOption(), e.Data.Channel, e.Data.Channel))
				window.PrintOutgoingCtcpRequest(e);
		}

		private void irc_OutgoingCtcpReply(object sender, CtcpEventArgs e)
		{
			if (Marshal<CtcpEventArgs>(irc_OutgoingCtcpReply, sender, e)) return;
			foreach (TextWindow window in GetTargets(ActivityOptions.GetCtcpOption(), e.Data.Channel, e.Data.Channel))
				window.PrintOutgoingCtcpReply(e);
		}
		#endregion
	}
}
