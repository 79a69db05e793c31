using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using LannoDor.Net;
using LannoDor.Settings;

namespace LannoDor.Forms
{
	/// <summary>
	/// Chats and files offered with CTCP DCC, handled as the Direct connection options say.
	/// </summary>
	public partial class ServerWindow
	{
		/// <summary>
		/// "CHAT chat ip port" opens a DCC chat window that connects to the offerer, unless
		/// DCC.Chat.Ignore; without DCC.Chat.AutoAccept the user is asked first.
		/// "SEND name ip port size" receives the file, unless DCC.FileTransfers.Ignore; with
		/// AutoAccept (from friends only, if so set) it goes to AutoAcceptPath, otherwise the user
		/// picks where to save it.
		/// </summary>
		private void OnDccRequest(CtcpEventArgs e)
		{
			Profile profile = MainForm.Instance.Profile;
			string[] argv = Welsabex.Common.Text.SplitString(e.Message, " ", "\"");
			try
			{
				if (argv.Length >= 4 && String.Compare(argv[0], "CHAT", true) == 0)
				{
					if (profile.GetBool("DCC.Chat.Ignore", false))
						return;
					if (!profile.GetBool("DCC.Chat.AutoAccept", false) &&
						MessageBox.Show(this, _L.Get("Accept a DCC chat with %1?", e.Who), _L.Get("DCC chat"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
						return;
					DccChatWindow window = new DccChatWindow(this, e.Who);
					MainForm.Instance.ShowDocument(window);
					AddDccChatWindow(window);
					window.Connect((IPEndPoint)Helper.GetEndPoint(argv[2], argv[3]));
				}
				else if (argv.Length >= 5 && String.Compare(argv[0], "SEND", true) == 0)
				{
					if (profile.GetBool("DCC.FileTransfers.Ignore", false))
						return;
					string name = Helper.MakeSafeFileName(argv[1]);
					long length = long.Parse(argv[4]);
					string path = profile.GetString("DCC.FileTransfers.AutoAcceptPath", "");
					string file = null;
					if (profile.GetBool("DCC.FileTransfers.AutoAccept", false) && path.Length > 0 &&
						(!profile.GetBool("DCC.FileTransfers.AutoAcceptOnlyFriends", true) || m_ircClient.CheckUserOption(GroupOptions.IsFriend, e.Data.Hostmask)))
						file = Path.Combine(path, name);
					else
					{
						using (SaveFileDialog dlg = new SaveFileDialog())
						{
							dlg.Title = _L.Get("%1 sends %2 (%3)", e.Who, name, Util.FormatSize(length));
							dlg.FileName = name;
							if (dlg.ShowDialog(this) != DialogResult.OK)
								return;
							file = dlg.FileName;
						}
					}
					FileTransferMgr.Instance.Add(new DccReader(e.Who, file, (IPEndPoint)Helper.GetEndPoint(argv[2], argv[3]), length));
					PrintNotice(_L.Get("Receiving %1 from %2", name, e.Who));
				}
			}
			catch (Exception ex)
			{
				PrintError(_L.Get("DCC: %1", ex.Message));
			}
		}
	}
}
