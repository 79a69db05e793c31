using LannoDor;
using LannoDor.Forms;

public sealed class KickBanModule
{
	private KickBanModule()
	{
	}

	public static void Kick(CmdArgs e)
	{
		if (e.Argv.Length < 1)
		{
			e.Chat.PrintError(e.Name + ": <nickname> [message] [channel]");
			return;
		}
		string channel = e.Chat.Target;
		string nickname = e.Argv[0];
		// With no message given, the kicked nickname itself is used as the kick message.
		string message = nickname;
		if (e.Argv.Length > 1)
		{
			message = e.Argv[1];
			// The channel argument is read only when a message is also given, since it is the
			// third position.
			if (e.Argv.Length > 2) channel = e.Argv[2];
		}
		e.Server.IrcClient.Kick(channel, nickname, message);
	}

	public static void Ban(CmdArgs e)
	{
		if (e.Argv.Length < 1)
		{
			e.Chat.PrintError(e.Name + ": <hostmask / nickname> [channel] [tempban=0]");
			return;
		}
		string channel = e.Chat.Target;
		string ban = "?";
		int tempban = 0;
		// The user is looked up in the channel argument, else in the current window's channel; if
		// found, a mask is built from the profile's BanmaskId, otherwise the argument is used as
		// the mask itself.
		IrcChannelUser ircuser = e.Server.IrcClient.GetChannelUser(e.Argv.Length > 1 ? e.Argv[1] : channel, e.Argv[0]);
		if (ircuser != null)
		{
			int banmaskid = MainForm.Instance.Profile.GetInt("BanmaskId", 0);
			ban = Hostmask.Create(ircuser.IrcUser, banmaskid);
		}
		else ban = e.Argv[0];
		if (e.Argv.Length > 1)
		{
			channel = e.Argv[1];
			if (e.Argv.Length > 2) tempban = int.Parse(e.Argv[2]);
		}
		// A positive tempban is a duration in seconds; zero or negative sets a plain ban.
		if (tempban > 0)
		{
			e.Server.IrcClient.TempBan(channel, ban, tempban);
			e.Chat.PrintNotice("Tempban for hostmask " + ban + " added (" + tempban + " seconds)");
		}
		else
		{
			e.Server.IrcClient.Ban(channel, ban);
		}
	}
}
