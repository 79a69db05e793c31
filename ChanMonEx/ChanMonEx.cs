/*
 * Adds a "New Channel Monitor Ex..." item to each window's context menu and registers a ChanMonEx
 * command, and both open a new, separate monitor form. Load attaches the static context-menu event
 * and Unload detaches it, so the two must stay paired.
 */
using System;
using Welsabex.Forms;
using LannoDor;
using Welsabex.Win32;

[Serializable]
public class ChanMonEx : LannoDor.BooPlugin {
	
	public void CreateNewForm() {
		ChanMonExForm f = new ChanMonExForm();
		f.Show();
	}
	
	public void NewChanMon_Click(object sender, EventArgs e) {
		// Posting through the main form creates the monitor on that form's UI thread, whichever
		// thread raised the click or the command.
		LannoDor.MainForm.Instance.BeginInvoke(
			(System.Windows.Forms.MethodInvoker)delegate(){
				CreateNewForm();
			}
		);
	}
	
	// Happens when a context menu is created on a window
	public void WindowContextMenuCreated(object sender, LannoDor.Forms.ContextMenuCreatedEventArgs e) {
		System.Windows.Forms.ToolStripItem newChannelMonitor = e.Tools.DropDownItems.Add("New Channel Monitor Ex...");
		newChannelMonitor.Click += NewChanMon_Click;
	}
	
	// LannoDor - Plugin Load
	public override void Load() {
		RegisterCmd("ChanMonEx", new LannoDor.CmdProc(this.Cmd_ChanMonEx));
		LannoDor.Forms.BaseWindow.WindowContextMenuCreated += WindowContextMenuCreated;
	}

	// LannoDor - Plugin Unload
	public override void Unload() {
		UnregisterAllCmds();
		LannoDor.Forms.BaseWindow.WindowContextMenuCreated -= WindowContextMenuCreated;
	}
	
	public void Cmd_ChanMonEx(LannoDor.CmdArgs e) {
		NewChanMon_Click(null, null);
	}
}
