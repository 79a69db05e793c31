using System;
using Boo.Lang;
using LannoDor;
using LannoDor.Forms;

/// <summary>
/// One plugin instance registers every basic command; Load adds them and Unload removes them all
/// together.
/// </summary>
[Serializable]
public class Core : BooPlugin
{
	public Core()
	{
	}

	public void Nick(CmdArgs e)
	{
		try
		{
			if (e.Argv.Length > 0)
			{
				string arg = e.Argv[0];
				bool takeover = false;
				if (e.Argv.Length > 1)
				{
					// bool.Parse accepts only "true" or "false" in any case; anything else throws
					// and is reported through the catch below.
					takeover = bool.Parse(e.Argv[1]);
				}
				e.Server.Nick(arg, takeover);
			}
			else
			{
				e.Window.PrintNotice(e.Name + ": <nickname> [takeover=false]");
			}
		}
		catch (Exception ex)
		{
			e.Window.PrintError(ex.Message);
			Trace(ex);
		}
	}

	public void ParseTest(CmdArgs e)
	{
		try
		{
			e.Window.PrintNotice(e.Name + ": Argv.Length = " + e.Argv.Length);
			int i = 0;
			string[] sa = e.Argv;
			foreach (string s in sa)
			{
				e.Window.PrintNotice("Argv[" + i + "] = " + s);
				++i;
			}
		}
		catch (Exception ex)
		{
			e.Window.PrintError(ex.Message);
			Trace(ex);
		}
	}

	public override void Load()
	{
		// Several handlers are registered under two names, such as Fav and Favorite, so both
		// spellings reach the same method.
		RegisterCmd("cmd", CoreCommandsModule.Cmd);
		RegisterCmd("echo", CoreCommandsModule.Echo);
		RegisterCmd("join", CoreCommandsModule.Join);
		RegisterCmd("me", CoreCommandsModule.Me);
		RegisterCmd("notice", CoreCommandsModule.Notice);
		RegisterCmd("say", CoreCommandsModule.Say);
		RegisterCmd("msg", CoreCommandsModule.Msg);
		RegisterCmd("action", CoreCommandsModule.Action);
		RegisterCmd("ctcp", CoreCommandsModule.Ctcp);
		RegisterCmd("ping", CoreCommandsModule.Ping);
		RegisterCmd("Ban", KickBanModule.Ban);
		RegisterCmd("Kick", KickBanModule.Kick);
		RegisterCmd("nick", Nick);
		RegisterCmd("Query", CoreCommandsModule.Query);
		RegisterCmd("Server", CoreCommandsModule.Server);
		RegisterCmd("NewServer", CoreCommandsModule.NewServer);
		RegisterCmd("Connect", CoreCommandsModule.Connect);
		RegisterCmd("Disconnect", CoreCommandsModule.Disconnect);
		RegisterCmd("Resync", CoreCommandsModule.Resync);
		RegisterCmd("Fav", CoreCommandsModule.Favorite);
		RegisterCmd("Favorite", CoreCommandsModule.Favorite);
		RegisterCmd("NoFav", CoreCommandsModule.RemoveFavorite);
		RegisterCmd("RemoveFavorite", CoreCommandsModule.RemoveFavorite);
		// These five share Forward, which sends the command name itself as the raw line's first
		// word, so the registered name must match the protocol verb.
		RegisterCmd("topic", CoreCommandsModule.Forward);
		RegisterCmd("whois", CoreCommandsModule.Forward);
		RegisterCmd("mode", CoreCommandsModule.Forward);
		RegisterCmd("part", CoreCommandsModule.Forward);
		RegisterCmd("names", CoreCommandsModule.Forward);
		RegisterCmd("encoding", CoreCommandsModule.Encoding);
		RegisterCmd("Timer", CoreCommandsModule.Schedule);
		RegisterCmd("Schedule", CoreCommandsModule.Schedule);
		RegisterCmd("PlaySound", CoreCommandsModule.PlaySound);
		RegisterCmd("ParseTest", ParseTest);
		RegisterCmd("PTest", ParseTest);
	}

	public override void Unload()
	{
		UnregisterAllCmds();
	}
}
