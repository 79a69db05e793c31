/*
 * Puts a system tray icon beside the main form, shows balloon tips for private messages,
 * connection status changes and plugin loads and unloads, and lists each server with its status in
 * the icon's tooltip. Load subscribes to server and plugin manager events and queues creation of
 * the icon on the form's thread. Each server that is added gets its IRC client events hooked and
 * is kept for the tooltip. The balloon tip and minimize-to-tray settings are read from the profile
 * on load and written back whenever the context menu toggles them, and Unload reverses the
 * subscriptions and disposes the icon.
 */
using Welsabex.Plugins;
using LannoDor;
using LannoDor.Forms;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

[Serializable]
public class TrayIcon : LannoDor.BooPlugin
{
	private NotifyIcon _Icon = null;
	/// <summary>
	/// Server windows in the order they were added; UpdateIconText walks this list to build the
	/// tooltip.
	/// </summary>
	private ArrayList _Servers = new ArrayList();

	private bool _EnableBalloonTips = true;
	private bool _MinimizeToTray = false;

	public TrayIcon()
	{
	}

	/// <summary>
	/// Runs on the form's thread and converts the untyped arguments: timeout to int, text and
	/// message cast to string, icon unboxed to ToolTipIcon, so a value of another type throws
	/// there.
	/// </summary>
	public void __ShowBalloonTip(object timeout, object text, object message, object icon)
	{
		_Icon.ShowBalloonTip(Convert.ToInt32(timeout), (string)text, (string)message, (ToolTipIcon)icon);
	}

	public void ShowBalloonTip(object timeout, object text, object message, object icon)
	{
		// The tip is posted with BeginInvoke, so the caller does not wait for it, and nothing is
		// queued while tips are off or before the icon exists.
		if (_EnableBalloonTips && _Icon != null) {
			MainForm.Instance.BeginInvoke(
				new Action<object, object, object, object>(__ShowBalloonTip),
				timeout, text, message, icon
			);
		}
	}

	// IrcClient events
	public void OnQueryMessage(object sender, QueryMessageEventArgs e)
	{
		ShowBalloonTip(
			15,
			"Private message from " + e.Who,
			e.Message,
			ToolTipIcon.Info
		);
	}

	public void OnQueryAction(object sender, QueryActionEventArgs e)
	{
		ShowBalloonTip(
			15,
			"Private message from " + e.Who,
			e.Who + " " + e.Action,
			ToolTipIcon.Info
		);
	}

	public void OnStatusChanged(object sender, EventArgs e)
	{
		try {
			// The sender is taken as the IrcClient whose Tag holds its ServerWindow; if either
			// cast gives null, the resulting exception is caught and traced.
			IrcClient irc = sender as IrcClient;
			ServerWindow server = irc.Tag as ServerWindow;

			ShowBalloonTip(
				10,
				irc.Status.ToString(),
				server.Text,
				ToolTipIcon.Info
			);

			UpdateIconText();
		}
		catch (Exception ex) {
			Trace(ex);
		}
	}

	// PluginMgr events
	public void OnPluginLoaded(object sender, PluginEventArgs e)
	{
		ShowBalloonTip(
			15,
			"Plugin loaded",
			"Plugin " + e.Plugin.Name + " loaded",
			ToolTipIcon.Info
		);
	}

	public void OnPluginUnloaded(object sender, PluginEventArgs e)
	{
		ShowBalloonTip(
			15,
			"Plugin unloaded",
			"Plugin " + e.Plugin.Name + " unloaded",
			ToolTipIcon.Info
		);
	}

	// ServerMgr events
	public void OnServerAdded(object sender, ServerWindow server)
	{
		server.IrcClient.QueryMessage += OnQueryMessage;
		server.IrcClient.QueryAction += OnQueryAction;
		server.IrcClient.StatusChanged += OnStatusChanged;
		// The server appears in the tooltip from the next UpdateIconText call, which happens on
		// its first status change.
		_Servers.Add(server);
	}

	public void OnServerRemoved(object sender, ServerWindow server)
	{
		server.IrcClient.QueryMessage -= OnQueryMessage;
		server.IrcClient.QueryAction -= OnQueryAction;
		server.IrcClient.StatusChanged -= OnStatusChanged;
		_Servers.Remove(server);
	}

	// NotifyIcon events
	public void OnDoubleClick(object sender, object e)
	{
		ShowMainForm();
	}

	public void OnClick(object sender, object e)
	{
	}

	public void OnMouseClick(object sender, MouseEventArgs e)
	{
	}

	// ContextMenu events
	public void ToggleBalloonTipsClick(object sender, object e)
	{
		// The new value is stored as the text of bool.ToString under the same key that Load reads.
		_EnableBalloonTips = !_EnableBalloonTips;
		MainForm.Instance.Profile.SetString(
			"TrayIcon.EnableBalloonTips",
			_EnableBalloonTips.ToString()
		);
	}

	public void MinimizeToTrayClick(object sender, object e)
	{
		_MinimizeToTray = !_MinimizeToTray;
		MainForm.Instance.Profile.SetString(
			"TrayIcon.MinimizeToTray",
			_MinimizeToTray.ToString()
		);
	}

	public void UnloadPluginClick(object sender, object e)
	{
		try {
			if (
					MessageBox.Show(
						null,
						"Unload TrayIcon script?",
						"Confirm",
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question) == DialogResult.Yes) {
				LannoDor.PluginMgr.Instance.Unload("TrayIcon");
			}
		}
		catch (Exception ex) {
			MessageBox.Show(
				null,
				ex.Message,
				"Error"
			);
		}
	}

	public void ExitClick(object sender, object e)
	{
		MainForm.Instance.Close();
	}

	public void ContextMenuOpening(ContextMenuStrip menu, object e)
	{
		ToolStripMenuItem item;

		// The menu is rebuilt on every opening so the check marks match the current flags, and
		// clearing first keeps items from piling up.
		menu.Items.Clear();

		item = menu.Items.Add("Show") as ToolStripMenuItem;
		// Show reuses the double-click handler.
		item.Click += OnDoubleClick;

		menu.Items.Add("-");

		item = menu.Items.Add("Enable Balloon Tips") as ToolStripMenuItem;
		item.Checked = _EnableBalloonTips;
		item.Click += ToggleBalloonTipsClick;

		item = menu.Items.Add("Minimize To Tray") as ToolStripMenuItem;
		item.Checked = _MinimizeToTray;
		item.Click += MinimizeToTrayClick;

		menu.Items.Add("-");

		item = menu.Items.Add("Disable Tray Icon") as ToolStripMenuItem;
		item.Click += UnloadPluginClick;

		menu.Items.Add("-");

		item = menu.Items.Add("Exit") as ToolStripMenuItem;
		item.Click += ExitClick;
	}

	public void __CreateIcon()
	{
		_Icon = new NotifyIcon();
		_Icon.Text = "LannoDor";
		_Icon.Icon = MainForm.Instance.Icon;
		_Icon.DoubleClick += OnDoubleClick;
		_Icon.Click += OnClick;
		_Icon.MouseClick += OnMouseClick;
		_Icon.Visible = true;

		ContextMenuStrip menu = new ContextMenuStrip();
		menu.Opening += (s, args) => ContextMenuOpening((ContextMenuStrip)s, args);
		_Icon.ContextMenuStrip = menu;
		// Built once up front so the menu already has items the first time it is opened.
		ContextMenuOpening(menu, null);

		MainForm.Instance.Resize += MainForm_Resize;

		UpdateIconText();
	}

	public void DestroyIcon()
	{
		// When called off the form's thread, the method re-posts itself there, because the icon
		// and the form's event are touched inside it.
		if (MainForm.Instance.InvokeRequired) {
			MainForm.Instance.BeginInvoke(new MethodInvoker(DestroyIcon));
		}
		else {
			MainForm.Instance.Resize -= MainForm_Resize;
			_Icon.Visible = false;
			_Icon.Dispose();
		}
	}

	public void ShowMainForm()
	{
		Form form = MainForm.Instance;

		form.ShowInTaskbar = true;
		form.Show();
		form.WindowState = FormWindowState.Normal;

		form.Focus();
		form.BringToFront();

		// Setting TopMost on and then back to its saved value lifts the window above others
		// without changing the setting.
		bool topmost = form.TopMost;
		form.TopMost = true;
		form.TopMost = topmost;
	}

	public void MainForm_Resize(object sender, EventArgs e)
	{
		Form form = sender as Form;
		if (_MinimizeToTray && form.WindowState == FormWindowState.Minimized) {
			// Only the taskbar button is hidden; ShowMainForm sets it back.
			form.ShowInTaskbar = false;
		}
	}

	public void UpdateIconText()
	{
		try {
			if (_Icon == null) {
				return;
			}

			// With two servers the text becomes "LannoDor", then one line per server holding its
			// name and status in parentheses.
			string text = "LannoDor";
			foreach (ServerWindow server in _Servers) {
				text += "\n";
				text += server.ServerInfo.Name + " (";
				text += server.IrcClient.Status.ToString();
				text += ")";
			}
			_Icon.Text = text;
		}
		catch (Exception) {
			// On any failure, such as text too long for a tooltip, the plain name is used.
			_Icon.Text = "LannoDor";
		}
	}

	public override void Load()
	{
		ServerMgr.Instance.AddServerEvents(OnServerAdded, OnServerRemoved, true);

		LannoDor.PluginMgr.Instance.PluginLoaded += OnPluginLoaded;
		LannoDor.PluginMgr.Instance.PluginUnloaded += OnPluginUnloaded;

		// The icon is created on the form's thread.
		MainForm.Instance.BeginInvoke(new MethodInvoker(__CreateIcon));

		_MinimizeToTray = MainForm.Instance.Profile.GetBool("TrayIcon.MinimizeToTray", false);
		_EnableBalloonTips = MainForm.Instance.Profile.GetBool("TrayIcon.EnableBalloonTips", true);
	}

	public override void Unload()
	{
		try {
			// A failure in any step skips the steps after it and is traced.
			ServerMgr.Instance.RemoveServerEvents(OnServerAdded, OnServerRemoved, true);

			LannoDor.PluginMgr.Instance.PluginLoaded -= OnPluginLoaded;
			LannoDor.PluginMgr.Instance.PluginUnloaded -= OnPluginUnloaded;

			DestroyIcon();
		}
		catch (Exception ex) {
			Trace(ex);
		}
	}
}
