using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using LannoDor.Tests.App;
using Xunit;

namespace LannoDor.Tests.Plugins
{
	[Collection("MainForm")]
	public class IdentdTests
	{
		readonly MainFormFixture f;

		public IdentdTests(MainFormFixture fixture)
		{
			f = fixture;
		}

		/// <summary>
		/// Each query uses its own connection. ReadToEnd returns only once the server closes it,
		/// and the 5 s receive timeout makes a server that never answers fail the test instead of
		/// hanging it.
		/// </summary>
		static string Ask(string request)
		{
			using (TcpClient client = new TcpClient("127.0.0.1", 113))
			{
				client.ReceiveTimeout = 5000;
				StreamWriter writer = new StreamWriter(client.GetStream());
				writer.Write(request + "\r\n");
				writer.Flush();
				return new StreamReader(client.GetStream()).ReadToEnd();
			}
		}

		/// <summary>Port 113 needs root (or CAP_NET_BIND_SERVICE); the server starts on a background thread.</summary>
		[Fact]
		public void AnswersIdentQueriesUntilUnloaded()
		{
			BuiltPlugins.Load(f, "Identd");
			try
			{
				string answer = null;
				// The server starts on a background thread, so refused connections are retried 50
				// times, 100 ms apart (about 5 s). The SocketException on try 51 is not caught and
				// fails the test.
				for (int i = 0; answer == null; i++)
				{
					try
					{
						answer = Ask("6193, 23");
					}
					catch (SocketException) when (i < 50)
					{
						Thread.Sleep(100);
					}
				}
				Assert.Equal("6193, 23 : USERID : UNIX : FooBar\r\n", answer);
			}
			finally
			{
				BuiltPlugins.Unload(f, "Identd");
			}

			// After Unload the port can stay open briefly, so the test polls up to 5 s for it to
			// close before asserting.
			for (int i = 0; i < 50 && Listening(); i++)
				Thread.Sleep(100);
			Assert.False(Listening());
		}

		static bool Listening()
		{
			try
			{
				new TcpClient("127.0.0.1", 113).Close();
				return true;
			}
			catch (SocketException)
			{
				return false;
			}
		}
	}
}
