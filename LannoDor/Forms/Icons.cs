using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace LannoDor.Forms
{
	/// <summary>
	/// Window icons, read from Images/&lt;name&gt;.ico under the theme paths. No icon files come with
	/// the program, so a missing one is a blank 16x16 placeholder.
	/// </summary>
	public static class Icons
	{
		/// <summary>
		/// Names are matched ignoring case. Placeholders are cached too, so each name is looked up
		/// on disk only once.
		/// </summary>
		private static Dictionary<string, Icon> s_icons = new Dictionary<string, Icon>(StringComparer.InvariantCultureIgnoreCase);

		public static Icon Get(string name)
		{
			// Holding the lock while loading means two first requests for one name build a single
			// icon.
			lock (s_icons)
			{
				Icon icon;
				if (s_icons.TryGetValue(name, out icon))
					return icon;
				// The first theme path that holds the file wins.
				foreach (string path in Theme.Paths)
				{
					string file = Path.Combine(Path.Combine(path, "Images"), name + ".ico");
					if (File.Exists(file))
					{
						icon = new Icon(file, 16, 16);
						break;
					}
				}
				if (icon == null)
					icon = Icon.FromHandle(new Bitmap(16, 16).GetHicon());
				s_icons[name] = icon;
				return icon;
			}
		}

		public static Icon MainForm { get { return Get("MainForm"); } }
		public static Icon Server { get { return Get("Server"); } }
		public static Icon Channel { get { return Get("Channel"); } }
		public static Icon Query { get { return Get("Query"); } }
		public static Icon ServerListPanel { get { return Get("ServerListPanel"); } }
		public static Icon ContactList { get { return Get("ContactList"); } }
		public static Icon Users { get { return Get("Users"); } }
		public static Icon URLMonitorPanel { get { return Get("URLMonitorPanel"); } }
		public static Icon QueryMonitor { get { return Get("QueryMonitor"); } }
		public static Icon ChannelMonitor { get { return Get("ChannelMonitor"); } }
		public static Icon Console { get { return Get("Console"); } }
	}
}
