/*
 * Shows a single IRC channel as a chat window built on ChatWindow. The ChatWindow constructor
 * calls HookIrcEvents, so this class's subscriptions go onto the server's IrcClient before its own
 * constructor body runs. Users and modes are not kept here: they are looked up by Target through
 * Server.IrcClient each time they are needed, so they reflect what the client knows at that
 * moment. Closing asks the user to confirm, the context menu adds channel actions and mode
 * toggles, and nick completion draws on the channel's user list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Welsabex.Forms;
using WeifenLuo.WinFormsUI.Docking;
using LannoDor;
using Welsabex.Plugins;
using LannoDor.Plugins;
using LannoDor.Settings;
using LannoDor.UI;
using System.Diagnostics;

namespace LannoDor.Forms
{
	public class ChannelWindow : ChatWindow, IServerChildWindow
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region Designer Code
		private void InitializeComponent()
		{
			this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = "ChannelWindow";
			this.Name = "ChannelWindow";
			this.Closed += new System.EventHandler(this.ChannelWindow_Closed);
			this.Load += new System.EventHandler(this.ChannelWindow_Load);
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		
		/// <summary>
		/// Counts the users of the channel the client tracks under Target, and returns 0 when the
		/// client has no channel by that name.
		/// </summary>
		public int NumUsers
		{
			get
			{
				IrcChannel c = Server.IrcClient.GetChannel(Target);
				return (c == null ? 0 : c.Users.Count);
			}
		}
		#endregion

		#region Init/Load/Closing

		public ChannelWindow()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Runs the ChatWindow constructor first, which stores Server and Target and hooks the IRC
		/// events. It then exports this window to scripts as "chan", using the same target delegate
		/// the base exports as "target".
		/// </summary>
		public ChannelWindow(ServerWindow server, string target)
			: base(server, target)
		{
			InitializeComponent();
			base.Icon = Icons.Channel;
			ConfirmClose = true;
			m_xScript.Export("chan", this, new XScript_TargetDelegate(XScript_Target));
			this.TabText = this.Text = target;
		}

		private void ChannelWindow_Load(object sender, EventArgs e)
		{
			// The handler is attached on Load rather than in the constructor, so the confirmation
			// below is only asked once the form has loaded.
			BaseWindowClosing += new EventHandler<BaseWindowClosingEventArgs>(ChannelWindow_BaseWindowClosing);
		}

		void ChannelWindow_BaseWindowClosing(object sender, BaseWindowClosingEventArgs e)
		{
			try
			{
				//prevent tab from closing
				String m = "Leave channel " + Target + " @ " + Server.GetNetwork() + "?";
				// Answering No sets Cancel, which keeps the tab open, and Yes leaves Cancel false
				// so closing goes on. If the dialog throws, the exception is only traced and
				// Cancel keeps its earlier value.
				e.Cancel = MessageBox.Show(this, m, "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		private void ChannelWindow_Closed(object sender, EventArgs e)
		{

		}
		#endregion

		public override void CompleteNick(string text, List<string> suggestions)
		{
			IrcChannel c = m_server.IrcClient.GetChannel(Target);
			if (c != null)
			{
				foreach (IrcChannelUser user in c.Users.Values)
				{
					// Case-insensitive prefix match over the first text.Length characters. With
					// text "jo", nicks "John" and "joe" match, but "j" does not, because it is
					// shorter than text.
					if (String.Compare(user.Nick, 0, text, 0, text.Length, true) == 0)
					{
						suggestions.Add(user.Nick);
					}
				}
			}

			// The base adds only the window target itself, so it is consulted only when no channel
			// user matched.
			if (suggestions.Count < 1)
				base.CompleteNick(text, suggestions);
		}


		#region IServerChildWindow Members

		public string Id
		{
			get
			{
				return Target;
			}
		}

		public Type BaseType
		{
			get
			{
				return typeof(ChannelWindow);
			}
		}

		public IServerWindow ServerWindow
		{
			get { return Server; }
		}

		#endregion

		#region Events
		protected override void HookIrcEvents()
		{
			IrcClient irc = m_server.IrcClient;
			// Called from the ChatWindow constructor. Each handler added here has a matching
			// removal in UnHookIrcEvents, which ChatWindow calls when the form closes.
			irc.Registered += new RegisteredEventHandler(IrcClient_OnRegistered);
			irc.Disconnected += new EventHandler(IrcClient_OnDisconnected);
			irc.IrcQuit += new QuitEventHandler(irc_OnQuit);
			irc.ChannelPart += new PartEventHandler(irc_ChannelPart);
			irc.NickChanged += new NickChangedEventHandler(irc_NickChanged);
		}

		protected override void UnHookIrcEvents()
		{
			IrcClient irc = m_server.IrcClient;
			// Fresh delegate instances still remove the earlier ones, because delegates compare
			// equal by target object and method.
			irc.Registered -= new RegisteredEventHandler(IrcClient_OnRegistered);
			irc.Disconnected -= new EventHandler(IrcClient_OnDisconnected);
			irc.IrcQuit -= new QuitEventHandler(irc_OnQuit);
			irc.ChannelPart -= new PartEventHandler(irc_ChannelPart);
			irc.NickChanged -= new NickChangedEventHandler(irc_NickChanged);
		}

		private void irc_NickChanged(object sender, NickChangedEventArgs e)
		{
			// The check uses NewNick, so a change is printed only when the client lists the new
			// nick in this channel and the nick activity option has the Channel bit.
			if (e.IrcClient.GetChannelUser(Target, e.NewNick) != null)
			{
				if (ActivityOptions.BitCheck(ActivityOptions.GetNickOption(), ActivityOption.Channel))
				{
					PrintNickChanged(e);
				}
			}
		}

		private void irc_ChannelPart(object sender, PartEventArgs e)
		{
		}

		void irc_OnQuit(object sender, QuitEventArgs e)
		{
			// Printed only when the quitting user is still listed in this channel and the quit
			// option has the Channel bit, so quits by users who are not in this channel are
			// ignored here.
			if (e.IrcClient.GetChannelUser(Target, e.Who) != null)
			{
				ActivityOption o = ActivityOptions.GetQuitOption();
				if (ActivityOptions.BitCheck(o, ActivityOption.Channel))
				{
					PrintQuit(e);
				}
			}
		}

		private void IrcClient_OnRegistered(object sender, RegisteredEventArgs e)
		{
			// Every Registered event from the client joins this window's channel again.
			Server.Join(Target);
		}

		private void IrcClient_OnDisconnected(object sender, EventArgs e)
		{

		}
		#endregion

		protected override void OnContextMenuCreated(ContextMenuCreatedEventArgs e)
		{
			try
			{
				ToolStripMenuItem submenu, subitem;
				ContextMenuStrip menu = e.Menu;
				
				subitem = (ToolStripMenuItem) menu.Items.Add(_L.Get("Properties") + "...", null, ChannelProperties_Click);
				menu.Items.Add("-");
				subitem = (ToolStripMenuItem) menu.Items.Add(_L.Get("Show topic"), null, ChannelTopic_Click);
				menu.Items.Add("-");
				
				//modes
				subitem = (ToolStripMenuItem) menu.Items.Add(_L.Get("Modes"));
				// The Modes submenu gets one entry per mode in ChannelModesD, checked when the
				// channel has that mode set. When the client does not know the channel, Modes is
				// shown disabled and empty.
				IrcChannel c = Server.IrcClient.GetChannel(Target);
				if (c != null)
				{
					foreach (char mode in Server.IrcClient.ChannelModesD)
					{
						submenu = (ToolStripMenuItem) subitem.DropDownItems.Add(mode.ToString());
						submenu.Checked = c.GetMode(mode);
						submenu.Click += new EventHandler(ChannelModeD_Click);
						submenu.Tag = mode;
					}
				}
				else
				{
					subitem.Enabled = false;
				}
				// CreateBotsMenu may return null, and then no bots entry is added.
				subitem = Server.CreateBotsMenu(Target);
				if (subitem != null)
					menu.Items.Add(subitem);

				menu.Items.Add("-");
				subitem = (ToolStripMenuItem) menu.Items.Add(_L.Get("Rejoin"), null, ChannelRejoin_Click);
				
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
			finally
			{
				// Runs in finally, so the base menu items are added even if building the channel
				// items failed part way.
				base.OnContextMenuCreated(e);
			}
		}

		void ChannelModeD_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			char mode = (char) item.Tag;

			// The check mark shows the current state, so a click asks for the opposite: with mode
			// 'n' checked this sends "-n", and when unchecked it sends "+n".
			if (item.Checked)
			{
				Server.IrcClient.Rfc.Mode(Target, "-" + mode);
			}
			else
			{
				Server.IrcClient.Rfc.Mode(Target, "+" + mode);
			}
		}

		private void ChannelProperties_Click(object sender, EventArgs e)
		{
			try
			{
				IrcChannel c = m_server.IrcClient.GetChannel(Target);
				// The dialog is shown modally and disposed on return. Any exception is only
				// traced.
				using (ChannelProperties p = new ChannelProperties(Server.IrcClient, c))
					p.ShowDialog();
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		private void ChannelTopic_Click(object sender, EventArgs e)
		{
			Server.IrcClient.GetTopic(Target);
		}

		private void ChannelRejoin_Click(object sender, EventArgs e)
		{
			// Part is sent before Join for the same target, so the server sees a leave followed by
			// a fresh join.
			PrintNotice(_L.Get("Rejoining") + "...");
			Server.Part(Target);
			Server.Join(Target);
		}
	}
}
