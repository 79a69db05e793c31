/*
 * Shows and maintains the user list of whichever ChannelWindow is active in the main dock panel.
 * It keeps a sorted, owner-drawn list box and a case-insensitive nick dictionary in step. When the
 * active content switches to another ChannelWindow, it unhooks the old window's IRC client events,
 * hooks the new one's, and rebuilds the list from the client's channel state. Join, part, kick,
 * quit, nick and mode events then adjust single entries, while sync, disconnect and our own part
 * or kick trigger a full rebuild; the list-changing methods re-post themselves to the UI thread
 * when InvokeRequired. A right-click builds a fresh context menu each time, and its handlers act
 * on the current selection through the active client, the profile's group manager and the stored
 * mask ids.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using Welsabex.Forms;

using LannoDor;

using WeifenLuo.WinFormsUI.Docking;

namespace LannoDor.Forms
{
	public class ChannelUserListPanel : DockPanel
	{
		/// <summary>
		/// Raised at the end of CreateUserMenu with the active channel window and the hidden Tools
		/// item; if any handler adds drop-down items to it, Tools is made visible.
		/// </summary>
		public event UserListMenuCreatedEventHandler UserListMenuCreated;

		/// <summary>
		/// Colors read by _UserList_DrawItem on each paint; a Transparent back color is replaced by
		/// the list box's own BackColor at draw time, so by default only the fore colors tell the
		/// roles apart.
		/// </summary>
		private Color m_ignoredUserBackColor = Color.Transparent;
		private Color m_ignoredUserForeColor = Color.DarkRed;
		private Color m_operatorBackColor = Color.Transparent;
		private Color m_operatorForeColor = Color.Green;
		private Color m_halfOpBackColor = Color.Transparent;
		private Color m_halfOpForeColor = Color.DarkGreen;
		private Color m_voicedUserBackColor = Color.Transparent;
		private Color m_voicedUserForeColor = Color.Blue;
		private Color m_normalUserBackColor = Color.Transparent;
		private Color m_normalUserForeColor = SystemColors.ControlText;

		/// <summary>
		/// The setters only store the value and do not invalidate the list, so a new color shows on
		/// the next repaint.
		/// </summary>
		public Color IgnoredUserBackColor { get { return m_ignoredUserBackColor; } set { m_ignoredUserBackColor = value; } }
		public Color IgnoredUserForeColor { get { return m_ignoredUserForeColor; } set { m_ignoredUserForeColor = value; } }
		public Color OperatorBackColor { get { return m_operatorBackColor; } set { m_operatorBackColor = value; } }
		public Color OperatorForeColor { get { return m_operatorForeColor; } set { m_operatorForeColor = value; } }
		public Color HalfOpBackColor { get { return m_halfOpBackColor; } set { m_halfOpBackColor = value; } }
		public Color HalfOpForeColor { get { return m_halfOpForeColor; } set { m_halfOpForeColor = value; } }
		public Color VoicedUserBackColor { get { return m_voicedUserBackColor; } set { m_voicedUserBackColor = value; } }
		public Color VoicedUserForeColor { get { return m_voicedUserForeColor; } set { m_voicedUserForeColor = value; } }
		public Color NormalUserBackColor { get { return m_normalUserBackColor; } set { m_normalUserBackColor = value; } }
		public Color NormalUserForeColor { get { return m_normalUserForeColor; } set { m_normalUserForeColor = value; } }

		/// <summary>
		/// Builds a new menu from the current selection on every call and returns null when nothing
		/// is selected, which _UserList_MouseDown uses to show nothing. The handlers wired here
		/// read SelectedItems when clicked rather than capturing the selection now; only tagged
		/// items carry data from build time.
		/// </summary>
		private ContextMenuStrip CreateUserMenu()
		{
			if (m_userList.SelectedItems.Count == 0)
				return null;

			ContextMenuStrip menu = new ContextMenuStrip();

			// The profile supplies the theme images, the group manager, the stored mask ids and
			// the slap list used below.
			var p = MainForm.Instance.Profile;
			var theme = p.Theme;

			ToolStripMenuItem mnu;
			ToolStripMenuItem mnuTools;
			ToolStripMenuItem mnuSub;

			// Falls back to an empty header text when the selected item is not an IrcChannelUser.
			IrcChannelUser channelUser = m_userList.SelectedItem as IrcChannelUser;

			// Bold, disabled item used as the menu title.
			mnu = (ToolStripMenuItem)menu.Items.Add((channelUser != null ? channelUser.Nick : ""));
			mnu.Font = new Font(mnu.Font, FontStyle.Bold);
			mnu.Enabled = false;

			menu.Items.Add("-");


			mnu = (ToolStripMenuItem)menu.Items.Add(_L.Get("Chat"));

			mnu.Click += new EventHandler(Query_Click);
			mnu.Image = theme.GetImage("Query.ico", null);


			menu.Items.Add("-");

			mnu = (ToolStripMenuItem)menu.Items.Add("Who");
			mnu.Click += new EventHandler(Who_Click);

			mnu = (ToolStripMenuItem)menu.Items.Add("Whois");
			mnu.Click += new EventHandler(Whois_Click);

			menu.Items.Add("-");

			mnu = (ToolStripMenuItem)menu.Items.Add(_L.Get("Groups"));
			mnu.Image = theme.GetImage("Groups.ico", null);

			// Group editing is built only for exactly one selected user; with several selected the
			// Groups item stays but is disabled.
			if (m_userList.SelectedItems.Count == 1)
			{
				// Collects the groups that matching stored users already belong to, so "Add to
				// group" below offers only the remaining groups.
				List<Settings.Group> groups = new List<Settings.Group>();

				// Find matching users by selected user
				IrcUser user = channelUser.IrcUser;

				if (user != null)
				{
					// Looks up stored users on the current network whose hostmask pattern matches
					// this user's hostmask.
					Settings.User[] users = p.GroupMgr.GetUserByHostmask(ActiveServer.GetNetwork(), user.Hostmask);

					if (users.Length > 0)
					{
						mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(_L.Get("Matching users"));
						mnuSub.Font = new Font(mnuSub.Font, FontStyle.Bold);
						mnuSub.Enabled = false;

						foreach (Settings.User u in users)
						{
							mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(u.Name);

							ToolStripMenuItem mnuSub2 = (ToolStripMenuItem)mnuSub.DropDownItems.Add(_L.Get("Memberships"));
							mnuSub2.Font = new Font(mnuSub.Font, FontStyle.Bold);
							mnuSub2.Enabled = false;

							if (u.Groups.Length > 0)
							{
								foreach (Settings.Group g in u.Groups)
								{
									mnuSub2 = (ToolStripMenuItem)mnuSub.DropDownItems.Add(g.Name);

									ToolStripMenuItem mnuRemove = (ToolStripMenuItem)mnuSub2.DropDownItems.Add("Remove");
									// The user and group pair travels in the Tag and is unboxed
									// again in RemoveGroupFromUser_Click.
									mnuRemove.Tag = new KeyValuePair<Settings.User, Settings.Group>(u, g);
									mnuRemove.Click += new EventHandler(RemoveGroupFromUser_Click);

									if (!groups.Contains(g))
										groups.Add(g);
								}
								mnuSub.DropDownItems.Add("-");

								mnuSub2 = (ToolStripMenuItem)mnuSub.DropDownItems.Add(_L.Get("Remove all memberships"));
								mnuSub2.Enabled = false;
							}
							else
							{
								mnuSub2 = (ToolStripMenuItem)mnuSub.DropDownItems.Add(_L.Get("No memberships"));
								mnuSub2.Enabled = false;
							}
							mnuSub.DropDownItems.Add("-");

							mnuSub2 = (ToolStripMenuItem)mnuSub.DropDownItems.Add(_L.Get("Delete this user"));
							// The stored user is passed through the Tag to DeleteUser_Click.
							mnuSub2.Tag = u;
							mnuSub2.Click += new EventHandler(DeleteUser_Click);
						}
						mnu.DropDownItems.Add("-");
					}
				}

				// Disabled bold header; each group not already held appears below it, with the
				// group in its Tag for AddGroup_Click.
				mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(_L.Get("Add to group"));
				mnuSub.Font = new Font(mnuSub.Font, FontStyle.Bold);
				mnuSub.Enabled = false;

				foreach (Settings.Group g in p.GroupMgr.GetGroups())
				{
					if (!groups.Contains(g))
					{
						mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(g.Name);
						mnuSub.Click += new EventHandler(AddGroup_Click);
						mnuSub.Tag = g;
					}
				}

				mnu.DropDownItems.Add("-");

				// The submenu is given the stored UsermaskId (0 if unset); a click reaches
				// Usermask_Click, which saves the item's integer Tag.
				mnuSub = Util.CreateHostMaskMenu("Hostmask", new EventHandler(Usermask_Click), p.GetInt("UsermaskId", 0));
				mnu.DropDownItems.Add(mnuSub);
			}
			else
			{
				mnu.Enabled = false;
			}
			menu.Items.Add("-");

			mnu = (ToolStripMenuItem)menu.Items.Add(_L.Get("Control"));
			mnu.Image = theme.GetImage("Control.ico", null);

			// Each mode item sends one call covering all selected nicks.
			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add("Op");
			mnuSub.Click += new EventHandler(Op_Click);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add("DeOp");
			mnuSub.Click += new EventHandler(DeOp_Click);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add("HalfOp");
			mnuSub.Click += new EventHandler(HalfOp_Click);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add("DeHalfOp");
			mnuSub.Click += new EventHandler(DeHalfOp_Click);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add("Voice");
			mnuSub.Click += new EventHandler(Voice_Click);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add("DeVoice");
			mnuSub.Click += new EventHandler(DeVoice_Click);

			menu.Items.Add("-");

			mnu = (ToolStripMenuItem)menu.Items.Add("Slap");
			mnu.Image = theme.GetImage("Slap.ico", null);
			{
				// Each stored string is parsed with Settings.Slap.TryParse; unparsable entries are
				// listed disabled with their raw text so they stay visible.
				List<string> slaps = p.GetStringList("Slaps");
				Settings.Slap temp;

				if (slaps.Count > 0)
				{
					// The Random item's Tag is filled in by the loop with the slap at index
					// rndslap. Example: with three entries and rndslap 1, it gets the second
					// entry's parsed slap; if that entry fails to parse, the Tag stays null and
					// Slap_Click ignores the click.
					mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(_L.Get("Random"));
					mnuSub.Click += new EventHandler(Slap_Click);

					ToolStripItem slap = mnuSub;

					// Picked once per menu build, so Random is fixed for the life of this menu; i
					// counts every entry, parsed or not, so the index lines up with the stored
					// list.
					int rndslap = Util.Random.Next(slaps.Count);
					int i = 0;

					mnu.DropDownItems.Add("-");
					foreach (string s in slaps)
					{
						temp = null;

						if (Settings.Slap.TryParse(s, out temp))
						{
							mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(temp.Name);
							mnuSub.Tag = temp;

							mnuSub.Click += new EventHandler(Slap_Click);

							if (i == rndslap)
								slap.Tag = temp;
						}
						else
						{
							mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add("Parse error {" + s + "}");
							mnuSub.Enabled = false;
						}
						i++;
					}
				}
				else
				{
					mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add("No slaps found :(");
					mnuSub.Enabled = false;
				}
			}

			// Stays hidden unless UserListMenuCreated handlers add items to it.
			mnuTools = (ToolStripMenuItem)menu.Items.Add(_L.Get("Tools"));
			mnuTools.Visible = false; // created through event

			menu.Items.Add("-");

			mnu = (ToolStripMenuItem)menu.Items.Add("DCC");
			mnu.Image = theme.GetImage("Dcc.ico", null);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(_L.Get("Send"));
			mnuSub.Click += new EventHandler(DccSend_Click);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(_L.Get("Chat"));
			mnuSub.Click += new EventHandler(DccChat_Click);
			mnuSub.Image = theme.GetImage("Query.ico", null);

			mnu = (ToolStripMenuItem)menu.Items.Add("CTCP");
			mnu.Image = theme.GetImage("Ctcp.ico", null);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add("Ping");
			mnuSub.Click += new EventHandler(CtcpPing_Click);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add("Time");
			// The Tag holds the CTCP command that Ctcp_Click sends as is.
			mnuSub.Tag = "TIME";
			mnuSub.Click += new EventHandler(Ctcp_Click);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add("Version");
			mnuSub.Tag = "VERSION";
			mnuSub.Click += new EventHandler(Ctcp_Click);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add("Client Info");
			mnuSub.Tag = "CLIENTINFO";
			mnuSub.Click += new EventHandler(Ctcp_Click);

			menu.Items.Add("-");

			mnu = (ToolStripMenuItem)menu.Items.Add(_L.Get("Kick"));
			mnu.Image = theme.GetImage("Kick.ico", null);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(_L.Get("Kick"));
			mnuSub.Click += new EventHandler(Kick_Click);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(_L.Get("Kick") + "...");
			mnuSub.Click += new EventHandler(Kick2_Click);

			mnu = (ToolStripMenuItem)menu.Items.Add("Ban");
			mnu.Image = theme.GetImage("Ban.ico", null);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(_L.Get("Ban"));
			mnuSub.Click += new EventHandler(Ban_Click);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(_L.Get("Kick + Ban"));
			mnuSub.Click += new EventHandler(KickBan_Click);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(_L.Get("Kick + Ban") + "...");
			mnuSub.Click += new EventHandler(KickBan2_Click);

			mnu.DropDownItems.Add("-");

			// The Tag holds the duration in seconds that TempBan_Click passes on; the label is
			// built separately from its own number, so both must change together (for example "5"
			// minutes goes with 300).
			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(_L.Get("Tempban (%1 seconds)", "5"));
			mnuSub.Tag = 5;
			mnuSub.Click += new EventHandler(TempBan_Click);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(_L.Get("Tempban (%1 minutes)", "1"));
			mnuSub.Tag = 60;
			mnuSub.Click += new EventHandler(TempBan_Click);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(_L.Get("Tempban (%1 minutes)", "5"));
			mnuSub.Tag = 300;
			mnuSub.Click += new EventHandler(TempBan_Click);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(_L.Get("Tempban (%1 minutes)", "30"));
			mnuSub.Tag = 1800;
			mnuSub.Click += new EventHandler(TempBan_Click);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(_L.Get("Tempban (%1 hours)", "1"));
			mnuSub.Tag = 3600;
			mnuSub.Click += new EventHandler(TempBan_Click);

			mnuSub = (ToolStripMenuItem)mnu.DropDownItems.Add(_L.Get("Tempban") + "...");
			mnuSub.Enabled = false;

			mnu.DropDownItems.Add("-");

			// The chosen id is saved as BanmaskId, which Ban_Click and TempBan_Click read for
			// every ban.
			mnuSub = Util.CreateHostMaskMenu("Banmask", new EventHandler(Banmask_Click), p.GetInt("BanmaskId", 0));
			mnu.DropDownItems.Add(mnuSub);

			// Raised last so handlers see the finished menu; Tools becomes visible only if at
			// least one item was added.
			if (UserListMenuCreated != null)
			{
				UserListMenuCreated(this, new UserListMenuCreatedEventArgs(ActiveChannelWindow, mnuTools));
				if (mnuTools.DropDownItems.Count > 0)
					mnuTools.Visible = true;
			}

			return menu;
		}

		private void TempBan_Click(object sender, EventArgs e)
		{
			var mnu = sender as ToolStripItem;
			// The unboxing cast needs the Tag to be an int, as set in CreateUserMenu.
			int time = (int)mnu.Tag;

			// Every selected user gets a mask built from the stored BanmaskId (0 if unset), a
			// TempBan on the active channel, and a notice printed in the channel window.
			int sel = MainForm.Instance.Profile.GetInt("BanmaskId", 0);
			foreach (IrcChannelUser user in m_userList.SelectedItems)
			{
				string mask = Hostmask.Create(user, sel);
				ActiveServer.IrcClient.TempBan(ActiveTarget, mask, time);

				ActiveChannelWindow.PrintNotice("Tempban for hostmask " + mask + " added (" + time + " seconds)");
			}
		}

		/// <summary>
		/// One file is chosen for all selected users; with more than one user selected a
		/// confirmation is asked first. Each user gets its own DccWriter registered with the
		/// transfer manager, and any exception ends the loop and is shown in a message box.
		/// </summary>
		private void DccSend_Click(object sender, EventArgs e)
		{
			try
			{
				OpenFileDialog dlg = new OpenFileDialog();
				if (dlg.ShowDialog() != DialogResult.OK)
					return;

				if (m_userList.SelectedItems.Count > 1)
				{
					string question = _L.Get("Send %1 to all %2 selected users?", System.IO.Path.GetFileName(dlg.FileName), m_userList.SelectedItems.Count.ToString());

					if (MessageBox.Show(this,
						question,
						_L.Get("Warning"),
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Warning
						) != DialogResult.Yes)
						return;
				}

				foreach (IrcChannelUser user in m_userList.SelectedItems)
				{
					LannoDor.Net.FileTransfer ft = new LannoDor.Net.DccWriter(ActiveServer.IrcClient, user.Nick, dlg.FileName);

					LannoDor.Net.FileTransferMgr.Instance.Add(ft);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, _L.Get("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void DccChat_Click(object sender, EventArgs e)
		{
			try
			{
				// Only one target is allowed, so the loop below runs at most once.
				if (m_userList.SelectedItems.Count > 1)
				{
					MessageBox.Show(
						_L.Get("Please select only one user"),
						_L.Get("Error"),
						MessageBoxButtons.OK,
						MessageBoxIcon.Information
						);
					return;
				}

				foreach (IrcChannelUser user in m_userList.SelectedItems)
				{
					// The window is shown and registered with the server before Listen is called.
					DccChatWindow wnd = new DccChatWindow(ActiveServer, user.Nick);
					MainForm.Instance.ShowDocument(wnd);
					ActiveServer.AddDccChatWindow(wnd);
					wnd.Listen();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, _L.Get("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void DccXmit_Click(object sender, EventArgs e)
		{
			MessageBox.Show("The method or operation is not implemented.");
		}

		/// <summary>
		/// Works only on a single selection. It builds a pattern from the user with the stored
		/// UsermaskId, refuses if the user's own hostmask does not match it, then finds or creates
		/// a stored user named "&lt;pattern&gt; @ &lt;network&gt;" and adds it to the group from
		/// the Tag. Because the name is derived from pattern and network, repeating this for the
		/// same mask on the same network reuses one stored user.
		/// </summary>
		private void AddGroup_Click(object sender, EventArgs e)
		{
			if (m_userList.SelectedItems.Count != 1)
				return;

			IrcChannelUser channelUser = m_userList.SelectedItem as IrcChannelUser;

			IrcUser user = channelUser.IrcUser;
			ToolStripMenuItem mnu = sender as ToolStripMenuItem;
			Settings.Group group = mnu.Tag as Settings.Group;

			Settings.Profile p = MainForm.Instance.Profile;

			int mask = p.GetInt("UsermaskId", 0);
			string maskString = Hostmask.GetMask(mask);
			string regex = Hostmask.CreateRegex(user, mask);

			if (!Hostmask.IsMatch(user.Hostmask, regex))
			{
				ActiveChannelWindow.PrintError("Hostmask " + user.Hostmask + " doesn't match pattern " + maskString);
				return;
			}

			string network = ActiveServer.GetNetwork();
			string userName = regex + " @ " + network;
			Settings.User u = p.GroupMgr.GetUserByName(network, userName);

			if (u == null)
				u = p.GroupMgr.CreateUser(userName, network, regex);

			p.GroupMgr.AddUserToGroup(u, group);
		}

		private void RemoveGroupFromUser_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem mnu = sender as ToolStripMenuItem;
			// Unboxes the KeyValuePair stored in the Tag by CreateUserMenu.
			KeyValuePair<Settings.User, Settings.Group> pair = (KeyValuePair<Settings.User, Settings.Group>)mnu.Tag;

			MainForm.Instance.Profile.GroupMgr.RemoveUserFromGroup(pair.Key, pair.Value);
		}

		private void DeleteUser_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem mnu = sender as ToolStripMenuItem;
			// Removes the stored user passed in the Tag, not the channel member.
			Settings.User u = (Settings.User)mnu.Tag;

			MainForm.Instance.Profile.GroupMgr.RemoveUser(u);
		}

		private void Sync_Click(object sender, EventArgs e)
		{
			throw new Exception("Not implemented");
		}

		private void Whois_Click(object sender, EventArgs e)
		{
			// One WHOIS request per selected nick.
			foreach (IrcChannelUser user in m_userList.SelectedItems)
			{
				ActiveClient.Rfc.Whois(user.Nick);
			}
		}

		private void Who_Click(object sender, EventArgs e)
		{
			foreach (IrcChannelUser user in m_userList.SelectedItems)
			{
				// One WHO request per selected nick.
				ActiveClient.Rfc.Who(user.Nick);
			}
		}

		private void KickBan_Click(object sender, EventArgs e)
		{
			// Bans for the whole selection are sent before any kick.
			this.Ban_Click(sender, e);

			foreach (IrcChannelUser user in m_userList.SelectedItems)
			{
				ActiveClient.Kick(ActiveTarget, user.Nick);
			}
		}

		private void KickBan2_Click(object sender, EventArgs e)
		{
			// The message is asked for first; cancelling sends neither bans nor kicks.
			InputDialog dlg = new InputDialog();

			if (dlg.ShowDialog(this, _L.Get("Kick + Ban"), _L.Get("Enter a message")) != DialogResult.OK)
				return;

			this.Ban_Click(sender, e);

			foreach (IrcChannelUser user in m_userList.SelectedItems)
			{
				ActiveClient.Kick(ActiveTarget, user.Nick, dlg.Input);
			}
		}

		private void Ban_Click(object sender, EventArgs e)
		{
			// The mask style comes from the stored BanmaskId (0 if unset); each mask is sent as a
			// "+b" MODE on the active channel.
			int sel = MainForm.Instance.Profile.GetInt("BanmaskId", 0);
			foreach (IrcChannelUser user in m_userList.SelectedItems)
			{
				string mask = Hostmask.Create(user, sel);
				ActiveClient.Rfc.Mode(ActiveTarget, "+b " + mask);
			}
		}

		private void Usermask_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			int val = (int)item.Tag;

			// The integer id from the Tag is stored as a string and read back with GetInt
			// elsewhere.
			MainForm.Instance.Profile.SetString("UsermaskId", val.ToString());
		}

		private void Banmask_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			int val = (int)item.Tag;

			MainForm.Instance.Profile.SetString("BanmaskId", val.ToString());
		}

		private void CtcpPing_Click(object sender, EventArgs e)
		{
			// The timestamp is taken once, so every selected user gets the same PING payload.
			string time = "PING " + Util.GetUnixTimeStamp(DateTime.Now);
			foreach (IrcChannelUser user in m_userList.SelectedItems)
			{
				ActiveClient.SendCtcpRequest(user.Nick, time);
			}
		}

		private void Ctcp_Click(object sender, EventArgs e)
		{
			ToolStripItem mnu = (ToolStripItem)sender;
			string ctcpString = (string)mnu.Tag;

			// A null or empty Tag sends nothing.
			if (ctcpString != null && ctcpString.Length > 0)
			{
				foreach (IrcChannelUser user in m_userList.SelectedItems)
				{
					ActiveClient.SendCtcpRequest(user.Nick, ctcpString);
				}
			}
		}

		/// <summary>
		/// Returns an empty string when the user declines the multi-user warning or nothing is
		/// selected. Otherwise the nicks are joined with ", " and the last one with " and ": for A,
		/// B, C the loop gives "A", then "A, B", then "A, B and C"; a single nick is returned as
		/// is.
		/// </summary>
		private string GetNicknamesToSlap()
		{
			string nicks = "";

			if (m_userList.SelectedItems.Count > 1)
			{
				if (MessageBox.Show(this,
					_L.Get("You're about to slap %1 people, continue?", m_userList.SelectedItems.Count.ToString()),
					_L.Get("Warning"),
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Warning) != DialogResult.Yes)
					return "";
			}

			int i = 0;
			foreach (IrcChannelUser user in m_userList.SelectedItems)
			{
				if (nicks.Length > 0)
				{
					if (i == m_userList.SelectedItems.Count - 1)
						nicks += " and ";
					else
						nicks += ", ";
				}

				nicks += user.Nick;
				i++;
			}

			return nicks;
		}

		private void Slap_Click(object sender, EventArgs e)
		{
			ToolStripItem mnu = (ToolStripItem)sender;

			if (mnu.Tag != null)
			{
				Settings.Slap slap = (Settings.Slap)mnu.Tag;
				string nicks = GetNicknamesToSlap();

				if (nicks.Length > 0)
				{
					// Runs the slap's command as channel input with the joined nick string as its
					// only argument.
					ActiveChannelWindow.OnInput(slap.Command, new string[] { nicks });
				}
			}
		}

		private void Kick_Click(object sender, EventArgs e)
		{
			foreach (IrcChannelUser user in m_userList.SelectedItems)
			{
				ActiveClient.Kick(ActiveTarget, user.Nick);
			}
		}

		private void Kick2_Click(object sender, EventArgs e)
		{
			InputDialog dlg = new InputDialog();

			// Cancelling kicks nobody; otherwise the same message is used for every selected user.
			if (dlg.ShowDialog(this, "Bye", _L.Get("Enter a message")) != DialogResult.OK)
				return;

			foreach (IrcChannelUser user in m_userList.SelectedItems)
			{
				ActiveClient.Kick(ActiveTarget, user.Nick, dlg.Input);
			}
		}

		private void DeVoice_Click(object sender, EventArgs e)
		{
			// Collects all selected nicks so one DeVoice call covers them.
			List<string> nicks = new List<string>();
			foreach (IrcChannelUser user in m_userList.SelectedItems)
			{
				nicks.Add(user.Nick);
			}

			ActiveClient.DeVoice(ActiveTarget, nicks.ToArray());
		}

		private void Voice_Click(object sender, EventArgs e)
		{
			// Collects all selected nicks so one Voice call covers them.
			List<string> nicks = new List<string>();
			foreach (IrcChannelUser user in m_userList.SelectedItems)
			{
				nicks.Add(user.Nick);
			}

			ActiveClient.Voice(ActiveTarget, nicks.ToArray());
		}

		private void DeHalfOp_Click(object sender, EventArgs e)
		{
			// Collects all selected nicks so one DeHalfOp call covers them.
			List<string> nicks = new List<string>();
			foreach (IrcChannelUser user in m_userList.SelectedItems)
			{
				nicks.Add(user.Nick);
			}

			ActiveClient.DeHalfOp(ActiveTarget, nicks.ToArray());
		}

		private void HalfOp_Click(object sender, EventArgs e)
		{
			// Collects all selected nicks so one HalfOp call covers them.
			List<string> nicks = new List<string>();
			foreach (IrcChannelUser user in m_userList.SelectedItems)
			{
				nicks.Add(user.Nick);
			}

			ActiveClient.HalfOp(ActiveTarget, nicks.ToArray());
		}

		private void DeOp_Click(object sender, EventArgs e)
		{
			// Collects all selected nicks so one DeOp call covers them.
			List<string> nicks = new List<string>();
			foreach (IrcChannelUser user in m_userList.SelectedItems)
			{
				nicks.Add(user.Nick);
			}

			ActiveClient.DeOp(ActiveTarget, nicks.ToArray());
		}

		private void Op_Click(object sender, EventArgs e)
		{
			// Collects all selected nicks so one Op call covers them.
			List<string> nicks = new List<string>();
			foreach (IrcChannelUser user in m_userList.SelectedItems)
			{
				nicks.Add(user.Nick);
			}

			ActiveClient.Op(ActiveTarget, nicks.ToArray());
		}

		private void Query_Click(object sender, EventArgs e)
		{
			foreach (IrcChannelUser user in m_userList.SelectedItems)
			{
				// Gets a query window from the server for each selected nick and shows it.
				QueryWindow wnd = ActiveServer.GetQueryWindow(user.Nick, true);
				wnd.Show();
			}
		}

		#region Accessors

		/// <summary>
		/// Changed only by DockPanel_ActiveContentChanged and the Disposed handler.
		/// </summary>
		private ChannelWindow m_activeChannelWindow = null;
		public ChannelWindow ActiveChannelWindow { get { return m_activeChannelWindow; } }
		ListBox2 m_userList;
		[Theme("UserList")]
		public ListBox UserList { get { return m_userList; } }
		/// <summary>
		/// These return null when no channel window is active.
		/// </summary>
		public string ActiveTarget { get { if (ActiveChannelWindow == null) return null; return ActiveChannelWindow.Target; } }
		public ServerWindow ActiveServer { get { if (ActiveChannelWindow == null) return null; return ActiveChannelWindow.Server; } }
		/// <summary>
		/// Reaches the client through the active window's server.
		/// </summary>
		public MyIrcClient ActiveClient { get { if (ActiveChannelWindow == null) return null; return ActiveChannelWindow.Server.IrcClient; } }


		#endregion

		#region ChannelWindow Trackers

		public event EventHandler ActiveChannelWindowChanged;

		protected void OnActiveChannelWindowChanged(EventArgs e)
		{
			// The list is rebuilt before subscribers are told, so they see the new contents.
			ResetUserList();

			if (ActiveChannelWindowChanged != null)
				ActiveChannelWindowChanged(this, e);
		}

		private void DockPanel_ActiveContentChanged(object sender, EventArgs e)
		{
			// Only a switch to a ChannelWindow changes the tracked window; activating any other
			// content keeps showing the previous channel.
			ChannelWindow cw = MainForm.Instance.DockPanel.ActiveContent as ChannelWindow;

			if (cw != null && cw != m_activeChannelWindow)
			{
				if (m_activeChannelWindow != null)
				{
					// Detaching first stops the old window's client events and disposal from
					// reaching this panel after the switch; removing a newly created delegate
					// works because delegates compare equal by target and method.
					m_activeChannelWindow.Disposed -= new EventHandler(m_activeChannelWindow_Disposed);
					UnHookChannelEvents(m_activeChannelWindow);
				}

				m_activeChannelWindow = cw;
				m_activeChannelWindow.Disposed += new EventHandler(m_activeChannelWindow_Disposed);
				HookChannelEvents(m_activeChannelWindow);

				this.OnActiveChannelWindowChanged(null);
			}
		}

		private void m_activeChannelWindow_Disposed(object sender, EventArgs e)
		{
			// Reacts only if the disposed window is still the tracked one; the list then empties
			// and the tab text falls back to "Users".
			if (m_activeChannelWindow == sender)
			{
				UnHookChannelEvents(m_activeChannelWindow);
				m_activeChannelWindow = null;

				OnActiveChannelWindowChanged(null);
			}
		}

		public void UpdateText()
		{
			if (ActiveChannelWindow == null)
				TabText = _L.Get("Users");
			else
				TabText = ActiveChannelWindow.Target + " (" + NumUsers + ")";
		}

		#endregion

		#region Language

		protected override void LoadLanguage()
		{
			// Sets both the caption and the tab text before the base class runs.
			this.Text = TabText = _L.Get("Users");

			base.LoadLanguage();
		}

		#endregion


		ToolTip m_toolTip = new ToolTip();
		ContextMenuStrip m_userMenu;

		/// <summary>
		/// Keyed by nick, ignoring case with the invariant culture, so "Bob" and "bob" are one
		/// entry; it must hold the same users as the list box.
		/// </summary>
		Dictionary<string, IrcChannelUser> m_userDict = new Dictionary<string, IrcChannelUser>(StringComparer.InvariantCultureIgnoreCase);

		public ChannelUserListPanel()
		{
			InitializeComponent();

			this.Icon = Icons.Users;

			// Needs MainForm.Instance and its dock panel to exist already.
			MainForm.Instance.DockPanel.ActiveContentChanged += new EventHandler(DockPanel_ActiveContentChanged);

			// With no channel window tracked yet, this clears the list and sets the tab text to
			// "Users".
			OnActiveChannelWindowChanged(null);
		}

		#region Event Hooking

		/// <summary>
		/// Owner-drawn variable mode routes painting and sizing through _UserList_DrawItem and
		/// _UserList_MeasureItem; sorting uses IComparableComparer, and extended multi-selection is
		/// what the menu handlers loop over.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();

			m_userList = new ListBox2();
			m_userList.Dock = DockStyle.Fill;
			m_userList.Sorted = true;
			m_userList.SelectionMode = SelectionMode.MultiExtended;
			m_userList.MouseDown += new MouseEventHandler(_UserList_MouseDown);
			m_userList.MouseMove += new MouseEventHandler(m_userList_MouseMove);
			m_userList.DrawMode = DrawMode.OwnerDrawVariable;
			m_userList.DrawItem += new DrawItemEventHandler(_UserList_DrawItem);
			m_userList.MeasureItem += new MeasureItemEventHandler(_UserList_MeasureItem);
			m_userList.SelectedIndexChanged += new EventHandler(_UserList_SelectedIndexChanged);
			m_userList.IntegralHeight = false;
			m_userList.Comparer = new IComparableComparer();
			
			Controls.Add(m_userList);

			ResumeLayout(true);
		}

		private void HookChannelEvents(ChannelWindow wnd)
		{
			HookIrcEvents(wnd.Server.IrcClient);
		}

		private void UnHookChannelEvents(ChannelWindow wnd)
		{
			UnHookIrcEvents(wnd.Server.IrcClient);
		}

		/// <summary>
		/// Hook and unhook must name the same handlers, or the previous client's events would keep
		/// reaching this panel after a switch.
		/// </summary>
		protected void HookIrcEvents(IrcClient irc)
		{
			irc.Registered += new RegisteredEventHandler(IrcClient_OnRegistered);
			irc.Disconnected += new EventHandler(IrcClient_OnDisconnected);
			irc.IrcQuit += new QuitEventHandler(irc_OnQuit);

			irc.ChannelPart += new PartEventHandler(irc_ChannelPart);
			irc.ChannelJoin += new JoinEventHandler(irc_ChannelJoin);
			irc.ChannelSynced += new ChannelSyncedEventHandler(irc_ChannelSynced);
			irc.ChannelKick += new KickEventHandler(irc_ChannelKick);
			irc.NickChanged += new NickChangedEventHandler(irc_NickChanged);
			irc.ChannelUserModeChanged += new ChannelUserModeChangedEventHandler(irc_ChannelUserModeChanged);
		}

		protected void UnHookIrcEvents(IrcClient irc)
		{
			irc.Registered -= new RegisteredEventHandler(IrcClient_OnRegistered);
			irc.Disconnected -= new EventHandler(IrcClient_OnDisconnected);
			irc.IrcQuit -= new QuitEventHandler(irc_OnQuit);

			irc.ChannelPart -= new PartEventHandler(irc_ChannelPart);
			irc.ChannelJoin -= new JoinEventHandler(irc_ChannelJoin);
			irc.ChannelSynced -= new ChannelSyncedEventHandler(irc_ChannelSynced);
			irc.ChannelKick -= new KickEventHandler(irc_ChannelKick);
			irc.NickChanged -= new NickChangedEventHandler(irc_NickChanged);
			irc.ChannelUserModeChanged -= new ChannelUserModeChangedEventHandler(irc_ChannelUserModeChanged);
		}

		private void irc_ChannelJoin(object sender, JoinEventArgs e)
		{
			// Ignores other channels, comparing names without regard to case; with no active
			// window ActiveTarget is null and the compare is nonzero, so the event is dropped.
			if (String.Compare(ActiveTarget, e.Channel, true) != 0)
				return;

			IrcChannelUser user = ActiveClient.GetChannelUser(e.Channel, e.Who);
			if (user != null)
				AddUser(user);
		}

		private void irc_ChannelPart(object sender, PartEventArgs e)
		{
			if (String.Compare(ActiveTarget, e.Channel, true) != 0)
				return;

			// When we ourselves leave, the whole list is rebuilt from the client's channel state
			// instead of removing one entry.
			if (ActiveClient.IsMe(e.Who))
			{
				ResetUserList();
			}
			else
			{
				RemoveUser(e.Who);
			}
		}

		private void irc_OnQuit(object sender, QuitEventArgs e)
		{
			// Re-posted to the UI thread before the dictionary is read; there is no channel check,
			// and only nicks present in this list are removed.
			if (InvokeRequired)
			{
				BeginInvoke(new QuitEventHandler(irc_OnQuit), sender, e);
				return;
			}
			if (m_userDict.ContainsKey(e.Who))
			{
				RemoveUser(e.Who);
			}
		}

		private void IrcClient_OnRegistered(object sender, RegisteredEventArgs e)
		{

		}

		private void IrcClient_OnDisconnected(object sender, EventArgs e)
		{
			// Rebuilds the list, which empties or refreshes it from the client's state.
			ResetUserList();
		}

		private void irc_ChannelSynced(object sender, IrcEventArgs e)
		{
			// Rebuilds the whole list once the active channel reports it is synced; a null
			// ActiveTarget makes Equals false.
			if (e.Data.Channel.Equals(ActiveTarget, StringComparison.InvariantCultureIgnoreCase))
				ResetUserList();
		}

		private void irc_ChannelKick(object sender, KickEventArgs e)
		{
			if (String.Compare(ActiveTarget, e.Channel, true) != 0)
				return;

			// Our own kick rebuilds the list; anyone else is removed by nick.
			if (ActiveClient.IsMe(e.Whom))
				ResetUserList();
			else
				RemoveUser(e.Whom);
		}

		private void irc_NickChanged(object sender, NickChangedEventArgs e)
		{
			// Re-posted to the UI thread before the dictionary is read; nicks not in this list are
			// ignored.
			if (InvokeRequired)
			{
				BeginInvoke(new NickChangedEventHandler(irc_NickChanged), sender, e);
				return;
			}
			if (m_userDict.ContainsKey(e.OldNick))
			{
				UpdateUser(e.OldNick, e.NewNick);
			}
		}

		private void irc_ChannelUserModeChanged(object sender, ChannelUserModeChangedEventArgs e)
		{
			if (String.Compare(ActiveTarget, e.Channel, true) != 0)
				return;

			// Re-inserts the user so its sort position and colors reflect the new mode.
			UpdateUserMode(e.Who);
		}

		#endregion

		#region Gui stuff

		public int NumUsers { get { return m_userList.Items.Count; } }

		private void _UserList_DrawItem(object sender, DrawItemEventArgs e)
		{
			// Ignores the paint call for index -1.
			if (e.Index < 0)
				return;

			ListBox lb = sender as ListBox;
			Graphics g = e.Graphics;

			IrcChannelUser user = lb.Items[e.Index] as IrcChannelUser;
			string text = null;
			Color backcolor = NormalUserBackColor;
			Color forecolor = NormalUserForeColor;

			if (user != null)
			{
				text = user.ToString();

				// Colors are chosen in this order: ignored (only once the user is synced and
				// matches IgnoreChannels), then op, half-op, voice, else normal. Items that are
				// not IrcChannelUser are drawn with ToString in normal colors.
				if (user.IrcUser.IsSynced && ActiveClient.CheckUserOption(LannoDor.Settings.GroupOptions.IgnoreChannels, user.IrcUser.Hostmask))
				{
					backcolor = IgnoredUserBackColor;
					forecolor = IgnoredUserForeColor;
				}
				else if (user.IsOp)
				{
					backcolor = OperatorBackColor;
					forecolor = OperatorForeColor;
				}
				else if (user.IsHalfOp)
				{
					backcolor = HalfOpBackColor;
					forecolor = HalfOpForeColor;
				}
				else if (user.IsVoice)
				{
					backcolor = VoicedUserBackColor;
					forecolor = VoicedUserForeColor;
				}
			}
			else
			{
				text = lb.Items[e.Index].ToString();
			}

			if (backcolor == Color.Transparent)
				backcolor = lb.BackColor;

			// The rectangle is one pixel smaller than the bounds because GDI+ DrawRectangle draws
			// width+1 by height+1 pixels, which keeps the outline inside the item.
			Rectangle nb = e.Bounds;
			nb.Width -= 1;
			nb.Height -= 1;

			using (Brush back = new SolidBrush(backcolor))
			{
				g.FillRectangle(back, nb);
			}


			// Draw text

			using (Brush b = new SolidBrush(forecolor))
			{
				g.DrawString(text, lb.Font, b, new Point(e.Bounds.X, e.Bounds.Y + 1));
			}

			// Draw selection box

			if (lb.SelectedIndices.Contains(e.Index))
			{
				// Selection is shown as the fore color at alpha 32 out of 255 plus a fore-color
				// outline, drawn over the text instead of the system highlight.
				Color c = Color.FromArgb(32, forecolor);
				using (Brush b = new SolidBrush(c))
				{
					g.FillRectangle(b, nb);
				}

				using (Pen p = new Pen(forecolor))
				{
					g.DrawRectangle(p, nb);
				}
			}
		}

		private void _UserList_MeasureItem(object sender, MeasureItemEventArgs e)
		{
			var lb = sender as ListBox;

			if (sender == null || e.Index < 0)
				return;

			e.ItemWidth = lb.Width;
			// Each item is the font height plus 3 pixels tall, matching the text drawn one pixel
			// below the top.
			e.ItemHeight = lb.Font.Height + 3;
		}

		private void _UserList_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Repaints everything because the selection overlay is drawn in DrawItem, and items
			// that lost selection must be redrawn too.
			m_userList.Invalidate();
		}

		/// <summary>
		/// Index whose tooltip is shown; it is reset to -1 as soon as the pointer moves to a
		/// different index, so returning to an item shows its tooltip again.
		/// </summary>
		int m_lastUserListIdx = -1;
		private void m_userList_MouseMove(object sender, MouseEventArgs e)
		{
			try
			{
				// Uses the global cursor position rather than the event's location.
				Point p = m_userList.PointToClient(Control.MousePosition);

				int idx = m_userList.IndexFromPoint(p);

				if (idx == m_lastUserListIdx)
					return;

				m_lastUserListIdx = -1;

				if (idx < 0 || idx >= m_userList.Items.Count)
					return;

				IrcChannelUser user = m_userList.Items[idx] as IrcChannelUser;

				if (user == null)
					return;

				System.Text.StringBuilder str = new System.Text.StringBuilder();

				str.Append(user.Prefix);
				str.AppendLine(user.Nick);
				str.AppendLine(user.IrcUser.Hostmask);

				// Channel names wrap after the fifth name on the first line and after every four
				// on later lines; after the 42nd name "..." is appended and the loop stops.
				int iterations = 0;
				int length = 0;
				foreach (IrcChannel channel in user.IrcUser.Channels)
				{
					str.Append(channel.Name);
					str.Append(" ");

					if (iterations > 3)
					{
						str.AppendLine();
						iterations = 0;
					}

					if (length > 40)
					{
						str.AppendLine("...");
						break;
					}

					iterations++;
					length++;
				}

				// The tooltip is placed one cursor height below the pointer and stays for 5000 ms.
				p.Y += this.Cursor.Size.Height;

				m_toolTip.Show(str.ToString(), m_userList, p, 5000);
				m_lastUserListIdx = idx;
			}
			catch (Exception ex)
			{
				// Exceptions only go to the trace so mouse movement never raises an error dialog.
				Trace.WriteLine(ex);
			}
		}

		private void _UserList_MouseDown(object sender, MouseEventArgs e)
		{
			// Right-clicking an unselected item makes it the only selection; right-clicking inside
			// the selection keeps a multi-selection intact.
			if (e.Button == MouseButtons.Right)
			{
				var box = sender as ListBox;
				if (box != null)
				{
					int idx = box.IndexFromPoint(e.Location);

					if (idx > -1 && idx < box.Items.Count && (!box.SelectedIndices.Contains(idx)))
					{
						box.SelectedIndices.Clear();
						box.SelectedIndices.Add(idx);
					}
				}

				ContextMenuStrip ctxMenu = CreateUserMenu();

				// The menu shown before is closed by now and is released.
				if (m_userMenu != null)
					m_userMenu.Dispose();
				// Keeps the new menu so it can be disposed on the next right-click; a null menu
				// simply shows nothing.
				m_userMenu = ctxMenu;
				if (ctxMenu != null)
					ctxMenu.Show(m_userList, e.X, e.Y);
			}
		}

		#endregion

		#region User work

		void AddUser(IrcChannelUser user)
		{
			// Adds one user and refreshes the tab text.
			AddUser(user, true);
		}

		delegate void AddUserDelegate(IrcChannelUser user, bool update);
		/// <summary>
		/// If the dictionary already holds a different object under this nick, the old one is
		/// dropped from both dictionary and list; in every case the user itself is removed before
		/// being added, so it appears exactly once. update false skips the tab text, for bulk adds.
		/// </summary>
		void AddUser(IrcChannelUser user, bool update)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new AddUserDelegate(AddUser), user, update);
				return;
			}

			IrcChannelUser existing;

			if (m_userDict.ContainsKey(user.Nick))
			{
				existing = m_userDict[user.Nick];

				if (user != existing)
				{
					Trace.WriteLine("ChannelWindow.AddUser: Duplicate User " + user.Nick + " found in UserDict, removing old.");
					m_userDict.Remove(user.Nick);

					if (m_userList.Items.Contains(existing))
					{
						Trace.WriteLine("ChannelWindow.AddUser: Duplicate User " + user.Nick + " found in UserList, removing old.");
						m_userList.RemoveItem(existing);
					}
				}

				m_userList.RemoveItem(user);
			}

			m_userList.AddItem(user);
			// The dictionary key is the nick at the time of adding.
			m_userDict[user.Nick] = user;

			if (update)
				UpdateText();
		}

		delegate void AddUsersDelegate(ICollection<IrcChannelUser> users, bool locked);
		/// <summary>
		/// With locked true (called from ResetUserList on the UI thread while holding the channel's
		/// user lock), the users are copied, sorted and bulk-added without AddUser's duplicate
		/// checks, so the list must be empty first. Otherwise each user goes through AddUser with
		/// update false. Neither path refreshes the tab text; the caller does.
		/// </summary>
		void AddUsers(ICollection<IrcChannelUser> users, bool locked)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new AddUsersDelegate(AddUsers), users, locked);
				return;
			}

			m_userList.SuspendLayout();

			if (locked)
			{
				// Case we're on the same thread

				IrcChannelUser[] list = new IrcChannelUser[users.Count];
				users.CopyTo(list, 0);
				// Array.Sort relies on IrcChannelUser's IComparable ordering.
				Array.Sort(list); // In case the underlying listbox isn't sorted

				m_userList.Items.AddRange(list);

				foreach (IrcChannelUser user in list)
				{
					m_userDict[user.Nick] = user;
				}
			}
			else
			{
				// Foreign thread

				foreach (IrcChannelUser user in users)
				{
					AddUser(user, false);
				}
			}

			m_userList.ResumeLayout(true);
		}

		delegate void RemoveUserDelegate(string nick);
		/// <summary>
		/// An unknown nick is only traced; the tab text is refreshed either way.
		/// </summary>
		void RemoveUser(string nick)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new RemoveUserDelegate(RemoveUser), nick);
				return;
			}

			IrcChannelUser user;

			if (m_userDict.ContainsKey(nick))
			{
				user = m_userDict[nick];

				m_userList.RemoveItem(user);
				m_userDict.Remove(nick);
			}
			else
			{
				Trace.WriteLine("ChannelWindow.RemoveUser: User " + nick + " not found in ChannelWindow " + ActiveTarget);
			}

			UpdateText();
		}

		internal void RemoveUser(IrcChannelUser user)
		{
			// Removes by the user's current nick.
			RemoveUser(user.Nick);
		}

		delegate void UpdateUserModeDelegate(string nickname);
		/// <summary>
		/// Removing and re-adding the same object lets the sorted list place it again with its
		/// comparer and repaint it with its current colors.
		/// </summary>
		private void UpdateUserMode(string nickname)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new UpdateUserModeDelegate(UpdateUserMode), nickname);
				return;
			}

			IrcChannelUser user;
			if (m_userDict.ContainsKey(nickname))
			{
				user = m_userDict[nickname];

				m_userList.RemoveItem(user);
				m_userList.AddItem(user);
			}
			else
			{
				Trace.WriteLine("ChannelWindow.UpdateUserMode: Warning user {" + nickname + "} not found in channel " + ActiveTarget + " userlist");
			}
		}

		delegate void UpdateUserDelegate(string oldNick, string newNick);
		/// <summary>
		/// Re-adds the same object to re-sort it and moves its dictionary entry from the old nick
		/// to the new one; the count and tab text do not change.
		/// </summary>
		private void UpdateUser(string oldNick, string newNick)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new UpdateUserDelegate(UpdateUser), oldNick, newNick);
				return;
			}

			if (m_userDict.ContainsKey(oldNick))
			{
				IrcChannelUser user = m_userDict[oldNick];

				m_userList.RemoveItem(user);
				m_userList.AddItem(user);

				m_userDict.Remove(oldNick);
				m_userDict[newNick] = user;
			}
		}

		private void ResetUserList()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(ResetUserList));
				return;
			}

			// Clears first so the list ends up empty when no window is active or the client has no
			// such channel.
			ClearUsers();

			if (ActiveChannelWindow != null)
			{
				IrcChannel channel = this.ActiveClient.GetChannel(this.ActiveTarget);

				if (channel != null)
				{
					// The channel's user collection is locked while it is copied; clearing again
					// inside the lock leaves the list empty just before the bulk add, which skips
					// duplicate checks.
					lock (channel.Users.SyncRoot)
					{
						ClearUsers();
						AddUsers(channel.Users.Values, true);
					}
				}
			}
			UpdateText();
		}

		internal void ClearUsers()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(ClearUsers));
				return;
			}

			// Dictionary and list are cleared together to keep them matching.
			m_userDict.Clear();
			m_userList.ClearItems();
		}

		#endregion
	}
}
