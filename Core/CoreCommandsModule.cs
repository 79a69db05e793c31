#define TRACE

using System;
using System.Text.RegularExpressions;

using Welsabex.Common;
using LannoDor;

using LannoDor.Forms;

public sealed class CoreCommandsModule
{
	/// <summary>
	/// Each regex splits on a single space; Split with a count of 2 keeps the rest of the line,
	/// spaces included, as the last element.
	/// </summary>
	private static Regex joinSplitter = new Regex(" ");
	private static Regex noticeSplitter = new Regex(" ");
	private static Regex msgSplitter = new Regex(" ");
	private static Regex actionSplitter = new Regex(" ");
	private static Regex ctcpSplitter = new Regex(" ");
	private static Regex scheduleSplitter = new Regex(" ");

	private CoreCommandsModule()
	{
	}

	public static void Cmd(CmdArgs e)
	{
		// The parameter string goes to the server unchanged as a raw protocol line.
		e.Server.IrcClient.WriteLine(e.ParamStr);
	}

	public static void Echo(CmdArgs e)
	{
		e.Console.WriteLine(e.ParamStr);
	}

	public static void _Echo(CmdArgs e, string text)
	{
		e.Console.WriteLine(text);
	}

	public static void Join(CmdArgs e)
	{
		// Split always returns at least one element, so s[0] exists even for empty input; the key
		// stays empty unless a second part was given.
		string[] s = joinSplitter.Split(e.ParamStr, 2);
		string channel = s[0];
		string key = string.Empty;
		if (s.Length > 1) key = s[1];
		e.Server.Join(channel, key);
	}

	public static void Notice(CmdArgs e)
	{
		try
		{
			string[] s = noticeSplitter.Split(e.ParamStr, 2);
			string target = s[0];
			// With no space in the input, s has one element and s[1] throws; the catch turns that
			// into the usage notice.
			string text = s[1];
			e.Server.IrcClient.SendNotice(target, text);
		}
		catch (Exception)
		{
			e.Console.WriteNotice(e.Name + ": target notice");
		}
	}

	public static void Msg(CmdArgs e)
	{
		try
		{
			string[] s = msgSplitter.Split(e.ParamStr, 2);
			string target = s[0];
			string text = s[1];
			e.Server.IrcClient.SendMessage(target, text);
		}
		catch (Exception)
		{
			e.Console.WriteNotice(e.Name + ": target message");
		}
	}

	public static void Query(CmdArgs e)
	{
		try
		{
			e.Server.GetQueryWindow(e.ParamStr, true).Show();
		}
		catch (Exception)
		{
			e.Console.WriteNotice(e.Name + ": target");
		}
	}

	public static void Action(CmdArgs e)
	{
		try
		{
			string[] s = actionSplitter.Split(e.ParamStr, 2);
			string target = s[0];
			string text = s[1];
			e.Server.IrcClient.SendAction(target, text);
		}
		catch (Exception)
		{
			e.Console.WriteNotice(e.Name + ": target action");
		}
	}

	public static void Me(CmdArgs e)
	{
		e.Chat.SendAction(e.ParamStr);
	}

	public static void _Say(CmdArgs e, string target, string text)
	{
		e.Server.IrcClient.SendMessage(target, text);
	}

	public static void Say(CmdArgs e)
	{
		e.Chat.SendMessage(e.ParamStr);
	}

	public static void Ctcp(CmdArgs e)
	{
		string[] s = ctcpSplitter.Split(e.ParamStr, 2);
		if (s.Length == 2)
		{
			e.Server.IrcClient.SendCtcpRequest(s[0], s[1]);
		}
		else
		{
			_Echo(e, e.Name + " target cmd");
		}
	}

	public static void Ping(CmdArgs e)
	{
		if (e.ParamStr.Length > 0)
		{
			// The current tick count is sent as the ping payload; a reply carrying the same number
			// lets the round trip be measured.
			e.Server.IrcClient.SendCtcpRequest(e.ParamStr, "PING " + DateTime.Now.Ticks.ToString());
		}
		else
		{
			_Echo(e, e.Name + " target");
		}
	}

	public static void Forward(CmdArgs e)
	{
		e.Server.IrcClient.WriteLine(e.Name + " " + e.ParamStr);
	}

	public static void Encoding(CmdArgs e)
	{
		if (e.ParamStr.Length > 0)
		{
			// GetEncoding throws on an unknown name, leaving the previous encoding in place.
			e.Server.IrcClient.Encoding = System.Text.Encoding.GetEncoding(e.ParamStr);
		}
		_Echo(e, "Encoding = " + e.Server.IrcClient.Encoding.EncodingName);
	}

	public static void Server(CmdArgs e)
	{
		try
		{
			if (e.Argv.Length < 1)
			{
				// Default port 6667 and plain connection apply when the optional arguments are
				// left out; an empty identity name is passed through to GetIdentity as it stands.
				e.Window.PrintError(e.Name + ": address [port=6667] [ssl=false] [password] [identity]");
				return;
			}
			string address = e.Argv[0];
			string name = address;
			string network = "Temp";
			int port = 6667;
			bool ssl = false;
			string password = string.Empty;
			string identity = string.Empty;
			// int.Parse and bool.Parse throw on malformed values and the whole command is
			// abandoned with the message printed.
			if (e.Argv.Length > 1) port = int.Parse(e.Argv[1]);
			if (e.Argv.Length > 2) ssl = bool.Parse(e.Argv[2]);
			if (e.Argv.Length > 3) password = e.Argv[3];
			if (e.Argv.Length > 4) identity = e.Argv[4];
			LannoDor.Settings.Server settings = new LannoDor.Settings.Server(name, network, address, port, ssl, password);
			LannoDor.Settings.Identity i = MainForm.Instance.Profile.Identities.GetIdentity(identity);
			e.Server.Connect(settings, i);
		}
		catch (Exception ex)
		{
			e.Window.PrintError(ex.Message);
			System.Diagnostics.Trace.WriteLine(ex);
		}
	}

	public static void NewServer(CmdArgs e)
	{
		try
		{
			if (e.Argv.Length < 1)
			{
				e.Console.WriteLine(e.Name + ": address [port=6667] [ssl=false] [password] [identity]");
				return;
			}
			string address = e.Argv[0];
			string name = address;
			string network = "Temp";
			int port = 6667;
			bool ssl = false;
			string password = string.Empty;
			string identity = string.Empty;
			if (e.Argv.Length > 1) port = int.Parse(e.Argv[1]);
			if (e.Argv.Length > 2) ssl = bool.Parse(e.Argv[2]);
			if (e.Argv.Length > 3) password = e.Argv[3];
			if (e.Argv.Length > 4) identity = e.Argv[4];
			LannoDor.Settings.Server settings = new LannoDor.Settings.Server(name, network, address, port, ssl, password);
			MainForm.Instance.NewServer(settings, identity);
		}
		catch (Exception ex)
		{
			e.Console.WriteError(ex.Message);
		}
	}

	public static void Connect(CmdArgs e)
	{
		try
		{
			e.Server.Connect();
		}
		catch (Exception ex)
		{
			e.Console.WriteError(ex.Message);
		}
	}

	public static void Disconnect(CmdArgs e)
	{
		try
		{
			e.Server.Disconnect();
		}
		catch (Exception ex)
		{
			e.Console.WriteError(ex.Message);
		}
	}

	public static void Resync(CmdArgs e)
	{
		try
		{
			IrcChannel ircchannel = e.Server.IrcClient.GetChannel(e.Chat.Target);
			if (ircchannel != null)
			{
				e.Chat.PrintNotice("Resyncing...");
				ircchannel.Resync();
			}
			else
			{
				e.Chat.PrintError("Cannot get IrcChannel " + e.Chat.Target);
			}
		}
		catch (Exception ex)
		{
			e.Console.WriteError(ex.Message);
		}
	}

	/// <summary>
	/// Returns the default when the text is not a whole number, so callers can tell "0" apart from
	/// non-numeric input by picking a default other than 0.
	/// </summary>
	public static int ParseInt(object obj, int @default)
	{
		int value;
		if (int.TryParse(obj.ToString(), out value)) return value;
		else return @default;
	}

	public static void Schedule(CmdArgs e)
	{
		try
		{
			CmdScheduler scheduler = MainForm.Instance.CmdScheduler;

			if (e.Argv.Length > 0)
			{
				try
				{
					// Splitting into at most 5 parts keeps the scheduled command's own spaces
					// intact. Example: "now 60 3 ping /say hi there" gives start "now", interval
					// 60 s, 3 repeats, name "ping", command "/say hi there".
					string[] s = scheduleSplitter.Split(e.ParamStr, 5);
					string sstart = s[0];
					string sinterval = s[1];
					string srepeats = s[2];
					string sname = s[3];
					string scmd = s[4];

					DateTime start;
					// A start of "0" or "now" (any case) means immediately; -1 as the default
					// keeps non-numeric text from matching and sends it to DateTime.Parse.
					if (ParseInt(sstart, -1) == 0 || sstart.ToLower() == "now")
						start = DateTime.Now;
					else
						start = DateTime.Parse(sstart);

					TimeSpan interval = TimeSpan.FromSeconds(int.Parse(sinterval));
					int repeats = int.Parse(srepeats);

					// Names must be unique; a duplicate is rejected and the existing schedule is
					// left untouched.
					if (scheduler.ScheduleExists(sname))
					{
						e.Window.PrintError(e.Name + ": a schedule with that name already exists");
					}
					else
					{
						scheduler.AddSchedule(sname, start, interval, repeats, e.Chat != null ? new CmdArgs(e.Chat, scmd) : new CmdArgs(e.Server, scmd));
						e.Window.PrintNotice(
							e.Name + ": Schedule " + sname + " added" +
							", start=" + start.ToString() +
							", interval=" + interval.ToString() +
							", repeats=" + repeats
						);
					}
				}
				catch (Exception ex)
				{
					e.Window.PrintError(e.Name + ": " + ex.Message);
					e.Window.PrintNotice(e.Name + ": start interval repeats name cmd");
				}
			}
			else
			{
				if (scheduler.Tasks.Length > 0)
				{
					foreach (Task s in scheduler.Tasks)
					{
						e.Window.PrintNotice(
							s.Name + ": " + s.Start.ToString() +
							" " + s.Interval.ToString() +
							" " + s.Repeats.ToString() +
							" " + s.Data.ToString()
						);
					}
				}
				else
				{
					e.Window.PrintNotice("No schedules active");
				}
			}
		}
		catch (Exception ex)
		{
			e.Console.WriteError(ex.Message);
		}
	}

	public static void Favorite(CmdArgs e)
	{
		try
		{
			if (e.Window is ChannelWindow)
			{
				string network = e.Server.GetNetwork();
				string target = e.Chat.Target;
				string key = e.ParamStr;
				// The network names the list the channel is stored under, so an empty one stops
				// the command before anything is added.
				if (string.IsNullOrEmpty(network))
					throw new ApplicationException("Server network is null or empty, channel can not be added.");
				LannoDor.Settings.ChannelList channellist = MainForm.Instance.Profile.Channels.GetChannelList(network, true);
				LannoDor.Settings.Channel channel = channellist.GetChannel(target, key);
				// An existing entry only gets autojoin switched on; its key is not changed.
				if (channel != null)
				{
					if (channel.AutoJoin)
					{
						e.Window.PrintNotice("Channel " + target + " is already added");
					}
					else
					{
						channel.AutoJoin = true;
						e.Window.PrintNotice("Channel " + target + " autojoin enabled");
					}
					return;
				}
				channel = new LannoDor.Settings.Channel(target);
				channel.AutoJoin = true;
				// The key is taken from the server's cached value for this channel, while the
				// typed parameter is passed to AddChannel separately.
				channel.Key = e.Server.GetCachedChannelKey(target);
				channellist.AddChannel(channel, key);
				e.Window.PrintNotice("Channel " + target + " added and autojoin enabled");
			}
			else if (e.Window is ChatWindow)
			{
				throw new ApplicationException("This window cannot be added as a favorite");
			}
			else
			{
				throw new ApplicationException(
					"Cannot add " + e.Window.GetType().Name + " to favorites (yet)"
				);
			}
		}
		catch (Exception ex)
		{
			System.Diagnostics.Trace.WriteLine(ex);
			e.Console.WriteError(ex.Message);
		}
	}

	public static void RemoveFavorite(CmdArgs e)
	{
		try
		{
			if (e.Window is ChannelWindow)
			{
				string network = e.Server.GetNetwork();
				string target = e.Chat.Target;
				// Every matching entry is switched off, so a channel stored more than once stops
				// autojoining in all of them.
				LannoDor.Settings.Channel[] channels = MainForm.Instance.Profile.Channels.GetChannels(network, target, true, -1);
				if (channels == null || channels.Length == 0)
					throw new ApplicationException("Channel " + target + " not found");
				foreach (LannoDor.Settings.Channel channel in channels)
					channel.AutoJoin = false;
				e.Console.WriteNotice("Channel " + target + " autojoin disabled");
			}
			else
			{
				throw new ApplicationException("Unsupported window: " + e.Window.GetType().Name);
			}
		}
		catch (Exception ex)
		{
			e.Console.WriteError(ex.Message);
		}
	}

	public static void PlaySound(CmdArgs e)
	{
		try
		{
			// An empty Argv throws here and is reported like any playback error.
			using (System.Media.SoundPlayer sp = new System.Media.SoundPlayer(e.Argv[0]))
			{
				// Loaded here: Play would load on another thread, where a missing file is no
				// longer caught.
				sp.Load();
				sp.Play();
			}
		}
		catch (Exception ex)
		{
			e.Console.WriteError(ex.Message);
		}
	}
}
