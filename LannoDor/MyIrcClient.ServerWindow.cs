using System;
using System.Collections.Generic;
using System.Text;
using LannoDor.Forms;
using LannoDor.Settings;

namespace LannoDor
{
	/// <summary>
	/// The part of MyIrcClient that needs its ServerWindow, which is held in Tag.
	/// </summary>
	public partial class MyIrcClient
	{
		private class Flood
		{
			public DateTime Start, IgnoredUntil;
			public int Lines, Chars;
		}

		private readonly Dictionary<string, Flood> m_floods = new Dictionary<string, Flood>(StringComparer.OrdinalIgnoreCase);

		public ServerWindow Server
		{
			get { return Tag as ServerWindow; }
		}

		partial void FindContacts(string hostmask, ref Settings.User[] contacts)
		{
			ServerWindow server = Server;
			if (server != null && hostmask != null)
				contacts = MainForm.Instance.Profile.GroupMgr.GetUserByHostmask(server.GetNetwork(), hostmask);
		}

		/// <summary>
		/// A message to a channel or query whose window has an encoding of its own (set on the
		/// window or in the channel's settings) goes out in it; others as the client says.
		/// </summary>
		protected override byte[] Encode(string line)
		{
			string[] s = line.Split(new char[] { ' ' }, 3);
			ChatWindow window = s.Length == 3 && (s[0] == "PRIVMSG" || s[0] == "NOTICE") ? FindChat(s[1]) : null;
			if (window == null || window.MessageEncoder == null || window.MessageEncoder == window.Server.MessageEncoder)
				return base.Encode(line);
			return window.MessageEncoder.GetBytes(line);
		}

		/// <summary>
		/// A message from a channel or query whose window has a decoder or UTF-8 detection of its
		/// own is read with them.
		/// </summary>
		protected override string Decode(byte[] bytes)
		{
			string[] s = Encoding.GetEncoding("latin1").GetString(bytes).Split(new char[] { ' ' }, 4);
			ChatWindow window = null;
			if (s.Length == 4 && s[0].StartsWith(":") && (s[1] == "PRIVMSG" || s[1] == "NOTICE"))
				window = FindChat(IsChannel(s[2]) ? s[2] : s[0].Substring(1).Split('!')[0]);
			if (window == null || (window.MessageDecoder == window.Server.MessageDecoder && !window.AutoDetectUTF8Set))
				return base.Decode(bytes);
			return Decode(bytes, window.AutoDetectUTF8, window.MessageDecoder);
		}

		/// <summary>
		/// A QUIT or PART sent without a message carries one of the profile's QuitMessages or
		/// PartMessages, picked at random.
		/// </summary>
		protected override string AddMessage(string line)
		{
			string[] s = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			string key = s.Length == 1 && s[0].ToUpperInvariant() == "QUIT" ? Strings.QuitMessages : s.Length == 2 && s[0].ToUpperInvariant() == "PART" ? Strings.PartMessages : null;
			string[] messages = key != null && Server != null ? MainForm.Instance.Profile.GetStringArray(key) : new string[0];
			return messages.Length == 0 ? line : line + " :" + messages[Util.Random.Next(messages.Length)];
		}

		/// <summary>
		/// Incoming flood protection (Flood.Incoming.*), on the reader thread: for the kinds ticked
		/// (key), a user who passes TriggerAfterLines lines or TriggerAfterChars characters within
		/// ResetAfter seconds is ignored for IgnoreFor seconds, which the server window says.
		/// </summary>
		private bool Flooding(string key, string nick, string text)
		{
			ServerWindow server = Server;
			Profile profile = server == null ? null : MainForm.Instance.Profile;
			if (profile == null || !profile.GetBool(Strings.Flood.Incoming.Enable, true) || !profile.GetBool(key, key == Strings.Flood.Incoming.EnableCtcp))
				return false;
			DateTime now = DateTime.Now;
			int ignore = profile.GetInt(Strings.Flood.Incoming.IgnoreFor, 30);
			Flood flood;
			if (!m_floods.TryGetValue(nick, out flood))
				m_floods[nick] = flood = new Flood();
			if (flood.IgnoredUntil > now)
				return true;
			if (flood.Start.AddSeconds(profile.GetInt(Strings.Flood.Incoming.ResetAfter, 5)) < now)
			{
				flood.Start = now;
				flood.Lines = flood.Chars = 0;
			}
			flood.Chars += text.Length;
			if (++flood.Lines <= profile.GetInt(Strings.Flood.Incoming.TriggerAfterLines, 10) && flood.Chars <= profile.GetInt(Strings.Flood.Incoming.TriggerAfterChars, 300))
				return false;
			flood.Start = DateTime.MinValue;
			flood.IgnoredUntil = now.AddSeconds(ignore);
			server.PrintNotice(_L.Get("Flood protection: ignoring %1 for %2 seconds", nick, ignore));
			return true;
		}

		private ChatWindow FindChat(string target)
		{
			ServerWindow server = Server;
			if (server == null)
				return null;
			return (ChatWindow)server.GetChannelWindow(target) ?? server.GetQueryWindow(target, false);
		}
	}
}
