using LannoDor.Forms;

namespace LannoDor
{
	/// <summary>
	/// One typed command: "name params", with a leading "/" dropped. Argv is ParamStr split with
	/// quotes and escapes. Chat is null when the command comes from a server window.
	/// </summary>
	public class CmdArgs
	{
		private string m_name;
		private string m_paramStr;
		private string[] m_argv;
		private ServerWindow m_server;
		private TextWindow m_window;
		private ChatWindow m_chat;

		public CmdArgs(ChatWindow window, string cmdLine)
			: this(window.Server, window, window, cmdLine)
		{
		}

		public CmdArgs(ServerWindow server, string cmdLine)
			: this(server, server, null, cmdLine)
		{
		}

		private CmdArgs(ServerWindow server, TextWindow window, ChatWindow chat, string cmdLine)
		{
			m_server = server;
			m_window = window;
			m_chat = chat;

			cmdLine = cmdLine.Trim();
			if (cmdLine.StartsWith("/"))
				cmdLine = cmdLine.Substring(1);
			string[] s = cmdLine.Split(new char[] { ' ' }, 2);
			m_name = s[0];
			m_paramStr = s.Length > 1 ? s[1].Trim() : "";
			m_argv = Welsabex.Common.Text.SplitString(m_paramStr);
		}

		public string Name { get { return m_name; } }
		public string ParamStr { get { return m_paramStr; } }
		public string[] Argv { get { return m_argv; } }
		public ServerWindow Server { get { return m_server; } }
		public TextWindow Window { get { return m_window; } }
		public ChatWindow Chat { get { return m_chat; } }
		public IConsole Console { get { return m_window; } }
		public IrcClient Irc { get { return m_server.IrcClient; } }

		public override string ToString()
		{
			return "/" + m_name + " " + m_paramStr;
		}
	}
}
