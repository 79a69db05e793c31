using System;
using System.IO;
using System.Net.Sockets;
using LannoDor.Forms;
using LannoDor.Tests.App;
using LannoDor.Tests.Irc;
using Xunit;

namespace LannoDor.Tests.Plugins
{
	[Collection("MainForm")]
	public class DccServerTests : IrcTestServer
	{
		readonly MainFormFixture f;

		public DccServerTests(MainFormFixture fixture)
		{
			f = fixture;
		}

		/// <summary>Shares a file as the Winamp plug-in does (CreateShare, by its guid).</summary>
		string Share(string file)
		{
			// The plugin is loaded from its built file, so its members are reached by reflection.
			object plugin = PluginMgr.Instance.GetPlugin("DccServer");
			object share = plugin.GetType().GetMethod("CreateShare").Invoke(plugin, new object[] { file });
			return share.GetType().GetProperty("Guid").GetValue(share).ToString();
		}

		[Fact]
		public void DccGetOfASharedFileSendsIt()
		{
			string nick = Unique("dcc"), file = Path.GetTempFileName();
			File.WriteAllText(file, "shared content");
			f.Ui(() => f.Form.Profile.SetString("Net.UseCustomBindToIP", true));
			f.Ui(() => f.Form.Profile.SetString("Net.CustomBindToIP", "127.0.0.1"));
			ServerWindow server = f.Connect(nick);
			MyIrcClient bob = Connect(Unique("bob"));
			BuiltPlugins.Load(f, "DccServer");
			try
			{
				Events<CtcpEventArgs> requests = new Events<CtcpEventArgs>();
				bob.CtcpRequest += requests.Add;

				bob.SendCtcpRequest(nick, "DCC GET " + Share(file));

				string[] offer = requests.Next(e => e.Command == "DCC").Message.Split(' ');
				// The offer reads SEND, file name, address, port, size; offer[3] and offer[4] are
				// used below.
				Assert.Equal(new[] { "SEND", Path.GetFileName(file), "2130706433" }, new[] { offer[0], offer[1], offer[2] });
				using (TcpClient peer = new TcpClient("127.0.0.1", int.Parse(offer[3])))
				{
					byte[] data = new byte[int.Parse(offer[4])];
					NetworkStream stream = peer.GetStream();
					// Read can return fewer bytes than asked, so it loops until the size given in
					// the offer has arrived.
					for (int n = 0; n < data.Length; )
						n += stream.Read(data, n, data.Length - n);
					Assert.Equal("shared content", System.Text.Encoding.ASCII.GetString(data));
				}
			}
			finally
			{
				BuiltPlugins.Unload(f, "DccServer");
				f.Ui(() => server.Close(true));
				// Only the switch is turned off; the bind address is left as it was.
				f.Ui(() => f.Form.Profile.SetString("Net.UseCustomBindToIP", false));
				File.Delete(file);
			}
		}

		[Fact]
		public void RemovedShareIsNotSent()
		{
			string nick = Unique("dcc"), file = Path.GetTempFileName();
			ServerWindow server = f.Connect(nick);
			MyIrcClient bob = Connect(Unique("bob"));
			BuiltPlugins.Load(f, "DccServer");
			try
			{
				string guid = Share(file);
				f.Ui(() => server.OnInput("/DccServer.Remove " + guid));
				Assert.Contains("Share removed", f.Ui(() => server.TextBox.Text));
				Events<CtcpEventArgs> replies = new Events<CtcpEventArgs>(), requests = new Events<CtcpEventArgs>();
				bob.CtcpRequest += requests.Add;
				bob.CtcpReply += replies.Add;

				bob.SendCtcpRequest(nick, "DCC GET " + guid);
				// The PING follows the GET on the same connection, so once its reply is back, any
				// offer for the GET would already have arrived.
				bob.SendCtcpRequest(nick, "PING 1");

				replies.Next(e => e.Command == "PING");
				// With a wait of 0, Next only looks at what has already come in.
				Assert.Throws<TimeoutException>(() => requests.Next(null, 0));
			}
			finally
			{
				BuiltPlugins.Unload(f, "DccServer");
				f.Ui(() => server.Close(true));
				File.Delete(file);
			}
		}
	}
}
