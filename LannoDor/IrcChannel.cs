using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LannoDor.Collections;

namespace LannoDor
{
	/// <summary>
	/// The value names are also icon keys ("Server" + Status).
	/// </summary>
	public enum ConnectionStatus
	{
		Offline,
		Connecting,
		Registering,
		Online
	}

	/// <summary>
	/// A user we share at least one channel with.
	/// </summary>
	public class IrcUser
	{
		internal readonly List<IrcChannel> channels = new List<IrcChannel>();

		internal IrcUser(string nick)
		{
			Nick = nick;
		}

		public string Nick { get; internal set; }
		public string Ident { get; internal set; }
		public string Host { get; internal set; }
		public string Hostmask { get { return Nick + "!" + Ident + "@" + Host; } }
		/// <summary>True once ident and host are known.</summary>
		public bool IsSynced { get { return Ident != null && Host != null; } }

		public IrcChannel[] Channels
		{
			get { lock (channels) return channels.ToArray(); }
		}
	}

	/// <summary>
	/// A user as a member of one channel, with its prefix modes.
	/// </summary>
	public class IrcChannelUser : IComparable
	{
		readonly IrcClient client;
		/// <summary>Prefix mode letters held, highest rank first.</summary>
		internal string modes = "";

		internal IrcChannelUser(IrcClient client, IrcUser user)
		{
			this.client = client;
			IrcUser = user;
		}

		public IrcUser IrcUser { get; private set; }
		public string Nick { get { return IrcUser.Nick; } }
		public string Prefix { get { return modes.Length > 0 ? client.prefixSymbols[client.prefixModes.IndexOf(modes[0])].ToString() : ""; } }
		public bool IsOp { get { return modes.IndexOfAny(new[] { 'q', 'a', 'o' }) >= 0; } }
		public bool IsHalfOp { get { return modes.IndexOf('h') >= 0; } }
		public bool IsVoice { get { return modes.IndexOf('v') >= 0; } }

		internal void SetMode(char mode, bool set)
		{
			string all = modes.Replace(mode.ToString(), "") + (set ? mode.ToString() : "");
			var sb = new StringBuilder();
			foreach (char c in client.prefixModes)
				if (all.IndexOf(c) >= 0)
					sb.Append(c);
			modes = sb.ToString();
		}

		/// <summary>By rank, then by nick.</summary>
		public int CompareTo(object obj)
		{
			var other = (IrcChannelUser)obj;
			int r = Rank.CompareTo(other.Rank);
			return r != 0 ? r : string.Compare(Nick, other.Nick, StringComparison.OrdinalIgnoreCase);
		}

		int Rank { get { return modes.Length > 0 ? client.prefixModes.IndexOf(modes[0]) : int.MaxValue; } }

		public override string ToString()
		{
			return Prefix + Nick;
		}
	}

	public class IrcChannel
	{
		readonly IrcClient client;
		readonly SortedDictionary<char, string> modes = new SortedDictionary<char, string>();
		/// <summary>Nicks of a NAMES reply in progress.</summary>
		internal HashSet<string> names;

		internal IrcChannel(IrcClient client, string name)
		{
			this.client = client;
			Name = name;
			Users = new SyncDictionary<string, IrcChannelUser>(new Dictionary<string, IrcChannelUser>(StringComparer.OrdinalIgnoreCase));
		}

		public string Name { get; private set; }
		public string Topic { get; internal set; }
		public SyncDictionary<string, IrcChannelUser> Users { get; private set; }

		public string ChannelMode
		{
			get
			{
				lock (modes)
				{
					var sb = new StringBuilder();
					foreach (char c in modes.Keys)
						sb.Append(c);
					return sb.Length > 0 ? "+" + sb : "";
				}
			}
		}

		public bool GetMode(char mode)
		{
			lock (modes) return modes.ContainsKey(mode);
		}

		internal void SetMode(char mode, bool set, string param)
		{
			lock (modes)
			{
				if (set)
					modes[mode] = param;
				else
					modes.Remove(mode);
			}
		}

		/// <summary>
		/// Asks for modes, members and their hosts again; ChannelSynced follows.
		/// </summary>
		public void Resync()
		{
			client.WriteLine("MODE " + Name);
			client.WriteLine("NAMES " + Name);
			client.WriteLine("WHO " + Name);
		}

		internal IrcChannelUser GetUser(string nick)
		{
			lock (Users.SyncRoot)
				return Users.ContainsKey(nick) ? Users[nick] : null;
		}
	}

	/// <summary>
	/// Ban and contact masks of a user by mask type 0-9:
	/// 0 *!user@host, 1 *!*user@host, 2 *!*@host, 3 *!*user@*.host, 4 *!*@*.host,
	/// 5-9 the same with the nick instead of the first *.
	/// </summary>
	public static class Hostmask
	{
		public static string Create(IrcChannelUser user, int maskId)
		{
			return Create(user.IrcUser, maskId);
		}

		public static string Create(IrcUser user, int maskId)
		{
			return Build(maskId, user.Nick, user.Ident ?? "*", user.Host ?? "*");
		}

		public static string GetMask(int maskId)
		{
			return Build(maskId, "nick", "user", "host");
		}

		/// <summary>
		/// A regex matching the hostmasks that the mask of this type matches.
		/// </summary>
		public static string CreateRegex(IrcUser user, int maskId)
		{
			string mask = Create(user, maskId);
			return "^" + System.Text.RegularExpressions.Regex.Escape(mask).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
		}

		public static bool IsMatch(string hostmask, string regex)
		{
			return System.Text.RegularExpressions.Regex.IsMatch(hostmask, regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		}

		static string Build(int maskId, string nick, string ident, string host)
		{
			int type = maskId % 5;
			if (maskId < 0 || maskId > 9)
				throw new ArgumentOutOfRangeException("maskId");
			string user = type == 0 ? ident : type == 2 || type == 4 ? "*" : "*" + ident.TrimStart('~');
			if (type >= 3)
				host = WildHost(host);
			return (maskId < 5 ? "*" : nick) + "!" + user + "@" + host;
		}

		/// <summary>1.2.3.4 becomes 1.2.3.*, a.b.example.com becomes *.b.example.com.</summary>
		static string WildHost(string host)
		{
			System.Net.IPAddress ip;
			if (System.Net.IPAddress.TryParse(host, out ip) && ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
				return host.Substring(0, host.LastIndexOf('.')) + ".*";
			int dot = host.IndexOf('.');
			return dot > 0 && host.IndexOf('.', dot + 1) > 0 ? "*" + host.Substring(dot) : host;
		}
	}
}
