using LannoDor.Forms;

namespace LannoDor
{
	/// <summary>
	/// The part of MyIrcClient that needs its ServerWindow, which is held in Tag.
	/// </summary>
	public partial class MyIrcClient
	{
		public ServerWindow Server
		{
			get { return Tag as ServerWindow; }
		}

		partial void FindContacts(string hostmask, ref Settings.User[] contacts)
		{
			ServerWindow server = Server;
			if (server != null && hostmask != null)
				contacts = MainForm.Instance.Profile.GroupMgr.GetUserByHostmask(server.GetNetwork(), hostmask);
		}
	}
}
