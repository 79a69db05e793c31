/*
 * Opens a modal clone scanner dialog from either the cscan command or a "Clone Scanner..." item
 * added to channel window context menus. Both paths end in ShowCloneScanner, which preselects the
 * chat's target only when it is a channel. Load subscribes to the static context-menu event, and
 * Unload removes the same handler.
 */
using System;
using System.Windows.Forms;
using LannoDor;
using LannoDor.Forms;
using Boo.Lang.Runtime;

[Serializable()]
public class CloneScanner : BooPlugin {
	public void ShowCloneScanner(IrcClient irc, ChatWindow chat) {
		// Stays null when there is no chat or its target is not a channel, so the form opens with
		// nothing selected and runs no scan.
		string channel = null;

		if (chat != null && irc.IsChannel(chat.Target)) {
			channel = chat.Target;
		}

		CloneScannerForm frm = new CloneScannerForm();
		frm.SelectChannel(irc, channel);
		frm.ShowDialog();
		frm.Dispose();
	}

	// Clone scanner command
	public void Cmd_CloneScanner(CmdArgs e) {
		this.ShowCloneScanner(e.Irc, e.Chat);
	}

	// Clone scanner handler
	public void CloneScanner_Click(object sender, object e) {
		object tag = RuntimeServices.GetProperty(sender, "Tag");
		// The menu item's Tag holds the window stored in WindowContextMenuCreated, which supplies
		// both the client, through its server, and the chat target.
		this.ShowCloneScanner((IrcClient)RuntimeServices.GetProperty(RuntimeServices.GetProperty(tag, "Server"), "IrcClient"), (ChatWindow)RuntimeServices.GetProperty(sender, "Tag"));
	}

	// Window menu handler
	public void WindowContextMenuCreated(object sender, ContextMenuCreatedEventArgs e) {
		if (!(sender is ChannelWindow)) return;

		ToolStripItem item = e.Tools.DropDownItems.Add("Clone Scanner...");
		item.Tag = e.Window;
		item.Click += CloneScanner_Click;
	}

	// Load plugin
	public override void Load() {
		this.RegisterCmd("cscan", new CmdProc(Cmd_CloneScanner));
		BaseWindow.WindowContextMenuCreated += new ContextMenuCreatedEventHandler(WindowContextMenuCreated);
	}

	// Unload plugin
	public override void Unload() {
		this.UnregisterAllCmds();
		BaseWindow.WindowContextMenuCreated -= new ContextMenuCreatedEventHandler(WindowContextMenuCreated);
	}
}
