using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using LannoDor;

namespace LannoDor.Tests.Irc
{
	/// <summary>
	/// Clients on the ngircd that CI starts with tests/ngircd/ngircd.sh start; disconnected after each test.
	/// </summary>
	public abstract class IrcTestServer : IDisposable
	{
		/// <summary>Must match the Ports in tests/ngircd/ngircd.conf.</summary>
		public const int Port = 16667, SslPort = 16697;
		static int s_counter;
		readonly List<MyIrcClient> m_clients = new List<MyIrcClient>();

		protected static string Unique(string name)
		{
			return name + System.Diagnostics.Process.GetCurrentProcess().Id % 1000 + "x" + Interlocked.Increment(ref s_counter);
		}

		protected MyIrcClient Connect(string nick, int port = Port)
		{
			var client = new MyIrcClient();
			var registered = new Events<RegisteredEventArgs>();
			client.Registered += registered.Add;
			m_clients.Add(client);
			client.Connect(new Settings.Server("test", "test", "127.0.0.1", port), new Settings.Identity(nick, nick));
			registered.Next();
			RoundTrip(client);
			return client;
		}

		/// <summary>Returns once every line the server sent before has been handled.</summary>
		protected static void RoundTrip(IrcClient client)
		{
			var lines = new Events<ReadLineEventArgs>();
			client.LineRead += lines.Add;
			client.WriteLine("PING :roundtrip");
			lines.Next(e => e.Line.Contains("PONG") && e.Line.EndsWith("roundtrip"));
			client.LineRead -= lines.Add;
		}

		/// <summary>Joins and waits until the member list is synced.</summary>
		protected static void Join(MyIrcClient client, string channel)
		{
			var synced = new Events<IrcEventArgs>();
			client.ChannelSynced += synced.Add;
			client.Rfc.Join(channel);
			synced.Next(e => e.Data.Channel == channel);
			client.ChannelSynced -= synced.Add;
		}

		public void Dispose()
		{
			foreach (MyIrcClient client in m_clients)
				client.Disconnect();
		}
	}

	/// <summary>Collects the events of one kind and waits for them.</summary>
	public class Events<T> where T : EventArgs
	{
		readonly BlockingCollection<T> m_queue = new BlockingCollection<T>();

		public void Add(object sender, T e)
		{
			m_queue.Add(e);
		}

		public T Next(Func<T, bool> match = null, int timeoutMs = 5000)
		{
			DateTime until = DateTime.Now.AddMilliseconds(timeoutMs);
			T e;
			while (m_queue.TryTake(out e, Math.Max(0, (int)(until - DateTime.Now).TotalMilliseconds)))
				if (match == null || match(e))
					return e;
			throw new TimeoutException("No " + typeof(T).Name);
		}
	}
}
