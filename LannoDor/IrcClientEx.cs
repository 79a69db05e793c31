using System.Net;

namespace LannoDor
{
	public class IrcClientEx : IrcClient
	{
		public IrcClientEx()
		{
			// Rfc writes through this same client.
			Rfc = new RfcCommands(this);
		}

		public RfcCommands Rfc { get; private set; }

		/// <summary>
		/// A session that has quit counts as disconnected even while Current is still set.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				// Current is read once so the null test and the Quit test see the same session.
				Session s = Current;
				return s != null && !s.Quit;
			}
		}

		/// <summary>The server's address, or null when not connected.</summary>
		public EndPoint RemoteEndPoint
		{
			get
			{
				Session s = Current;
				return s == null ? null : s.Remote;
			}
		}

		public void Kick(string channel, string nick)
		{
			WriteLine("KICK " + channel + " " + nick);
		}

		public void Kick(string channel, string nick, string reason)
		{
			// The ':' marks the reason as the trailing parameter, so it may contain spaces.
			WriteLine("KICK " + channel + " " + nick + " :" + reason);
		}
	}

	/// <summary>
	/// RFC 2812 commands sent through the client.
	/// </summary>
	public class RfcCommands
	{
		readonly IrcClient client;

		internal RfcCommands(IrcClient client)
		{
			this.client = client;
		}

		public void Whois(string nick)
		{
			client.WriteLine("WHOIS " + nick);
		}

		public void Who(string mask)
		{
			client.WriteLine("WHO " + mask);
		}

		public void Mode(string target, string modes)
		{
			client.WriteLine("MODE " + target + " " + modes);
		}

		public void Join(string channel)
		{
			client.WriteLine("JOIN " + channel);
		}

		public void Join(string channel, string key)
		{
			client.WriteLine("JOIN " + channel + " " + key);
		}

		public void Part(string channel)
		{
			client.WriteLine("PART " + channel);
		}

		public void Part(string channel, string message)
		{
			client.WriteLine("PART " + channel + " :" + message);
		}

		public void Nick(string nick)
		{
			client.WriteLine("NICK " + nick);
		}
	}
}
