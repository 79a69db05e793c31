using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Microsoft.Win32;
using LannoDor.Settings;

namespace LannoDor
{
	static class Program
	{
		/// <summary>
		/// Starts LannoDor, or brings the window of one already running to the front. The
		/// favourites marked to connect at startup are connected; an irc:// address given as the
		/// first argument is opened; without either an empty server window is opened.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Process running = Welsabex.Common.Program.CheckInstance();
			if (running != null)
			{
				Welsabex.Common.Program.ActivateWindow(running.MainWindowHandle);
				return;
			}

			Directory.CreateDirectory(Profile.DataFolder);
			Trace.Listeners.Add(new MyTraceListener("LannoDor", Path.Combine(Profile.DataFolder, "LannoDor.log")));

			Profile profile = new Profile("Default");
			profile.Load();

			bool client = profile.GetBool("VisualStyles.ClientAreaEnabled", true);
			bool nonClient = profile.GetBool("VisualStyles.NonClientAreaEnabled", true);
			if (client || nonClient)
				Application.EnableVisualStyles();
			Application.VisualStyleState = (client ? VisualStyleState.ClientAreaEnabled : VisualStyleState.NoneEnabled)
				| (nonClient ? VisualStyleState.NonClientAreaEnabled : VisualStyleState.NoneEnabled);
			Application.SetCompatibleTextRenderingDefault(false);

			if (profile.GetBool(Strings.Links.IrcUri.Register, false))
				RegisterIrcUri();

			MainForm form = new MainForm(profile);
			form.Shown += delegate(object sender, EventArgs e)
			{
				bool connected = false;
				foreach (FavoriteServer favorite in profile.Servers.GetFavorites())
				{
					if (favorite.AutoConnect)
					{
						form.NewServer(favorite);
						connected = true;
					}
				}
				if (args.Length > 0 && args[0].StartsWith("irc://", StringComparison.InvariantCultureIgnoreCase))
					form.OpenIrcUri(args[0]);
				else if (!connected)
					form.NewServer();
			};
			Application.Run(form);
		}

		/// <summary>
		/// Makes this program the handler of irc:// links for the current user.
		/// </summary>
		static void RegisterIrcUri()
		{
			try
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Classes\irc"))
				{
					key.SetValue("", "URL:IRC Protocol");
					key.SetValue("URL Protocol", "");
					using (RegistryKey command = key.CreateSubKey(@"shell\open\command"))
						command.SetValue("", "\"" + Application.ExecutablePath + "\" \"%1\"");
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}
	}
}
