using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace LannoDor.Forms
{
	/// <summary>
	/// A direct chat with one user: Listen offers it with a CTCP "DCC CHAT" and waits for the
	/// user to connect, Connect joins one offered by the user; lines then go over that connection
	/// instead of the server.
	/// </summary>
	public class DccChatWindow : ChatWindow, IServerChildWindow
	{
		private TcpListener m_listener;
		private TcpClient m_client;
		private StreamWriter m_writer;

		public DccChatWindow(ServerWindow server, string nick)
			: base(server, nick)
		{
			Name = "DccChatWindow";
			Icon = Icons.Query;
			TabText = Text = "=" + nick;
			FormClosed += delegate(object sender, FormClosedEventArgs e)
			{
				if (m_listener != null)
					m_listener.Stop();
				if (m_client != null)
					m_client.Close();
			};
		}

		public void Listen()
		{
			m_listener = LannoDor.Net.Helper.CreateTcpListener();
			int port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
			Server.IrcClient.SendCtcpRequest(Target, "DCC CHAT chat " + LannoDor.Net.Helper.IpToString(LannoDor.Net.Helper.GetPublicIPAddress()) + " " + port);
			PrintNotice(_L.Get("Waiting for %1 on port %2", Target, port));
			m_listener.BeginAcceptTcpClient(new AsyncCallback(Accepted), null);
		}

		/// <summary>
		/// Joins a chat offered with CTCP DCC CHAT by connecting to the end that listens.
		/// </summary>
		public void Connect(IPEndPoint remote)
		{
			TcpClient client = new TcpClient(remote.AddressFamily);
			PrintNotice(_L.Get("Connecting to %1 (%2)", Target, remote.ToString()));
			client.BeginConnect(remote.Address, remote.Port, delegate(IAsyncResult ar)
			{
				try
				{
					client.EndConnect(ar);
					Start(client);
				}
				catch (Exception ex)
				{
					PrintError(ex.Message);
				}
			}, null);
		}

		private void Accepted(IAsyncResult ar)
		{
			try
			{
				TcpClient client = m_listener.EndAcceptTcpClient(ar);
				m_listener.Stop();
				Start(client);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		private void Start(TcpClient client)
		{
			m_client = client;
			Encoding encoding = MessageEncoder ?? Encoding.UTF8;
			// Lines go out as the IRC client sends them, without a byte-order mark.
			if (encoding is UTF8Encoding)
				encoding = new UTF8Encoding(false);
			m_writer = new StreamWriter(m_client.GetStream(), encoding);
			m_writer.AutoFlush = true;
			m_writer.NewLine = "\n";
			PrintNotice(_L.Get("Connected to %1", Target));
			Thread thread = new Thread(new ThreadStart(Read));
			thread.IsBackground = true;
			thread.Start();
		}

		private void Read()
		{
			try
			{
				StreamReader reader = new StreamReader(m_client.GetStream(), MessageDecoder ?? Encoding.UTF8);
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					line = line.TrimEnd('\r');
					if (line.StartsWith("\u0001ACTION ") && line.EndsWith("\x01"))
						PrintAction(new QueryActionEventArgs(null, Target, Target, line.Substring(8, line.Length - 9)), false);
					else
						PrintMessage(Target, line, false);
				}
				PrintNotice(_L.Get("Disconnected from %1", Target));
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		public override void SendMessage(string text, bool silent)
		{
			m_writer.WriteLine(text);
			if (!silent)
				PrintMessage(Server.IrcClient.Nickname, text, true);
		}

		public override void SendAction(string text, bool silent)
		{
			m_writer.WriteLine("\u0001ACTION " + text + "\x01");
			if (!silent)
				PrintAction(new QueryActionEventArgs(null, Target, Server.IrcClient.Nickname, text), true);
		}

		#region IServerChildWindow Members
		public string Id
		{
			get { return Target; }
		}

		public Type BaseType
		{
			get { return typeof(DccChatWindow); }
		}

		public IServerWindow ServerWindow
		{
			get { return Server; }
		}
		#endregion
	}
}
