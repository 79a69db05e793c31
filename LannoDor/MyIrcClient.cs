using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace LannoDor
{
	/// <summary>
	/// The client a ServerWindow holds: contact-based ignoring, CTCP answers and channel
	/// operator commands. The part that needs the ServerWindow (Server, FindContacts, flood
	/// protection, quit and part messages) is in MyIrcClient.ServerWindow.cs.
	/// </summary>
	public partial class MyIrcClient : IrcClientEx
	{
		readonly Dictionary<string, CtcpEventHandler> ctcpHandlers = new Dictionary<string, CtcpEventHandler>(StringComparer.OrdinalIgnoreCase);
		readonly List<Timer> timers = new List<Timer>();

		public event EventHandler<ChannelMessageEventArgs> ChannelMessageIgnored;
		public event EventHandler<ChannelActionEventArgs> ChannelActionIgnored;
		public event EventHandler<ChannelNoticeEventArgs> ChannelNoticeIgnored;
		public event EventHandler<QueryMessageEventArgs> QueryMessageIgnored;
		public event EventHandler<QueryActionEventArgs> QueryActionIgnored;
		public event EventHandler<QueryNoticeEventArgs> QueryNoticeIgnored;

		/// <summary>
		/// Whether a contact matching the hostmask on this network has the boolean option set.
		/// </summary>
		public bool CheckUserOption(string option, string hostmask)
		{
			Settings.User[] contacts = null;
			FindContacts(hostmask, ref contacts);
			if (contacts != null)
				foreach (Settings.User contact in contacts)
					if (contact.GetBool(option))
						return true;
			return false;
		}

		/// <summary>The profile's contacts matching hostmask on this server's network.</summary>
		partial void FindContacts(string hostmask, ref Settings.User[] contacts);

		/// <summary>
		/// Traffic from a contact with the IgnoreChannels option, or from a user flood protection
		/// ignores, goes to the *Ignored events.
		/// </summary>
		protected override void OnMessage(MessageEventArgs e)
		{
			if (!CheckUserOption(Settings.GroupOptions.IgnoreChannels, e.Data.Hostmask) && !Flooding(IsChannel(e.Target) ? Settings.Strings.Flood.Incoming.EnableChannel : Settings.Strings.Flood.Incoming.EnablePrivate, e.Who, e.Message))
				base.OnMessage(e);
			else if (e is ChannelActionEventArgs)
				Raise(ChannelActionIgnored, e);
			else if (e is ChannelNoticeEventArgs)
				Raise(ChannelNoticeIgnored, e);
			else if (e is ChannelMessageEventArgs)
				Raise(ChannelMessageIgnored, e);
			else if (e is QueryActionEventArgs)
				Raise(QueryActionIgnored, e);
			else if (e is QueryNoticeEventArgs)
				Raise(QueryNoticeIgnored, e);
			else
				Raise(QueryMessageIgnored, e);
		}

		#region CTCP
		public void AddSpecificCtcpRequestHandler(string command, CtcpEventHandler handler)
		{
			lock (ctcpHandlers)
			{
				CtcpEventHandler h;
				ctcpHandlers.TryGetValue(command, out h);
				ctcpHandlers[command] = h + handler;
			}
		}

		public void RemoveSpecificCtcpRequestHandler(string command, CtcpEventHandler handler)
		{
			lock (ctcpHandlers)
			{
				CtcpEventHandler h;
				if (!ctcpHandlers.TryGetValue(command, out h))
					return;
				h -= handler;
				if (h == null)
					ctcpHandlers.Remove(command);
				else
					ctcpHandlers[command] = h;
			}
		}

		/// <summary>
		/// A command with its own handlers goes to them; PING, TIME, VERSION and CLIENTINFO are
		/// answered here. A request from a user flood protection ignores is dropped.
		/// </summary>
		protected override void OnCtcpRequest(CtcpEventArgs e)
		{
			if (Flooding(Settings.Strings.Flood.Incoming.EnableCtcp, e.Who, e.Command + " " + e.Message))
				return;
			base.OnCtcpRequest(e);
			CtcpEventHandler h;
			string commands = "ACTION CLIENTINFO PING TIME VERSION";
			lock (ctcpHandlers)
			{
				ctcpHandlers.TryGetValue(e.Command, out h);
				foreach (string command in ctcpHandlers.Keys)
					commands += " " + command.ToUpperInvariant();
			}
			if (h != null)
			{
				Raise(h, e);
				return;
			}
			switch (e.Command)
			{
				case "PING":
					SendCtcpReply(e.Who, (e.Message.Length > 0 ? "PING " + e.Message : "PING"));
					break;
				case "TIME":
					SendCtcpReply(e.Who, "TIME " + DateTime.Now.ToString("ddd MMM dd HH:mm:ss yyyy", CultureInfo.InvariantCulture));
					break;
				case "VERSION":
					var name = typeof(MyIrcClient).Assembly.GetName();
					SendCtcpReply(e.Who, "VERSION " + name.Name + " " + name.Version);
					break;
				case "CLIENTINFO":
					SendCtcpReply(e.Who, "CLIENTINFO " + commands);
					break;
			}
		}
		#endregion

		#region Channel operator commands
		public void Ban(string channel, string mask)
		{
			Rfc.Mode(channel, "+b " + mask);
		}

		/// <summary>Bans now and lifts the ban after the given seconds.</summary>
		public void TempBan(string channel, string mask, int seconds)
		{
			Ban(channel, mask);
			Timer timer = null;
			timer = new Timer(delegate
			{
				lock (timers)
					timers.Remove(timer);
				timer.Dispose();
				try
				{
					Rfc.Mode(channel, "-b " + mask);
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLine(ex.Message);
				}
			});
			lock (timers)
				timers.Add(timer);
			timer.Change(seconds * 1000, Timeout.Infinite);
		}

		public void Op(string channel, string[] nicks) { SetPrefixMode(channel, "+o", nicks); }
		public void DeOp(string channel, string[] nicks) { SetPrefixMode(channel, "-o", nicks); }
		public void HalfOp(string channel, string[] nicks) { SetPrefixMode(channel, "+h", nicks); }
		public void DeHalfOp(string channel, string[] nicks) { SetPrefixMode(channel, "-h", nicks); }
		public void Voice(string channel, string[] nicks) { SetPrefixMode(channel, "+v", nicks); }
		public void DeVoice(string channel, string[] nicks) { SetPrefixMode(channel, "-v", nicks); }

		/// <summary>One MODE line per ISUPPORT MODES nicks.</summary>
		void SetPrefixMode(string channel, string mode, string[] nicks)
		{
			for (int i = 0; i < nicks.Length; i += maxModes)
			{
				int n = Math.Min(maxModes, nicks.Length - i);
				Rfc.Mode(channel, mode[0] + new string(mode[1], n) + " " + string.Join(" ", nicks, i, n));
			}
		}
		#endregion
	}
}
