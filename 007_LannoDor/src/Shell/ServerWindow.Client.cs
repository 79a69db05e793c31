using System.Text;
using LannoDor.Forms;

namespace LannoDor
{
	/// <summary>
	/// The part of MyIrcClient that needs its ServerWindow, which is held in Tag.
	/// </summary>
	public partial class MyIrcClient
	{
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

		private ChatWindow FindChat(string target)
		{
			ServerWindow server = Server;
			if (server == null)
				return null;
			return (ChatWindow)server.GetChannelWindow(target) ?? server.GetQueryWindow(target, false);
		}
	}
}
