using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using LannoDor.Forms;
using LannoDor.Settings;
using LannoDor.Tests.App;
using Xunit;

namespace LannoDor.Tests.Plugins
{
	[Collection("MainForm")]
	public class QuakeNetTests
	{
		readonly MainFormFixture f;

		public QuakeNetTests(MainFormFixture fixture)
		{
			f = fixture;
		}

		/// <summary>
		/// Skips every other line the client sends until the Q auth message. Returns null if the
		/// stream ends first.
		/// </summary>
		static string NextAuth(StreamReader reader)
		{
			string line;
			while ((line = reader.ReadLine()) != null && !line.StartsWith("PRIVMSG q@cserve"))
			{
			}
			return line;
		}

		/// <summary>
		/// Auth is set on the options page; a scripted server on 127.0.0.1 says its network is
		/// QuakeNet, so the AUTH line goes out on connect, and again with /QuakeNet.Auth.
		/// </summary>
		[Fact]
		public void AuthIsSentOnConnectToQuakeNet()
		{
			string nick = MainFormFixture.Unique("qn");
			BuiltPlugins.Load(f, "QuakeNet");
			// Port 0 lets the OS pick a free port, which is read back from LocalEndpoint for the
			// server entry.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			ServerWindow server = null;
			try
			{
				BuiltPlugins.EditOptions(f, "QuakeNet", delegate(Control page)
				{
					// The page is expected to hold one check box, then the user name in the first
					// text box and the password in the second.
					page.Controls.OfType<CheckBox>().Single().Checked = true;
					TextBox[] boxes = page.Controls.OfType<TextBox>().ToArray();
					boxes[0].Text = "quser";
					// A password with a space shows it is sent as the rest of the AUTH line,
					// unquoted.
					boxes[1].Text = "secret pass";
				});
				// The profile stores the password, but never as the plain text entered.
				Assert.NotEqual("secret pass", f.Ui(() => f.Form.Profile.GetString("QuakeNet.Auth.Password")));

				server = f.Ui(delegate
				{
					// The identity is added first so that NewServer can use the nick as its
					// identity name.
					f.Form.Profile.Identities.Add(new Identity(nick, nick));
					return f.Form.NewServer(new LannoDor.Settings.Server(nick, "Temp", "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port), nick);
				});
				// Blocks until the client connects. NewServer must already have started
				// connecting.
				using (TcpClient client = listener.AcceptTcpClient())
				using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII))
				using (StreamWriter writer = new StreamWriter(client.GetStream(), Encoding.ASCII))
				{
					// Three lines: welcome (001), an ISUPPORT line (005) naming the network
					// QuakeNet, and end of MOTD (376). The AUTH is expected only after them.
					writer.Write(":q.test 001 " + nick + " :Welcome\r\n:q.test 005 " + nick + " NETWORK=QuakeNet :are supported\r\n:q.test 376 " + nick + " :End\r\n");
					writer.Flush();
					Assert.Equal("PRIVMSG q@cserve.quakenet.org :AUTH quser secret pass", NextAuth(reader));
					f.WaitFor(() => server.TextBox.Text.Contains("Q Auth sent"));

					// The command sends the same AUTH line again on demand.
					f.Ui(() => server.OnInput("/QuakeNet.Auth"));
					Assert.Equal("PRIVMSG q@cserve.quakenet.org :AUTH quser secret pass", NextAuth(reader));
				}
			}
			finally
			{
				if (server != null)
					f.Ui(() => server.Close(true));
				listener.Stop();
				BuiltPlugins.Unload(f, "QuakeNet");
			}
		}
	}
}
