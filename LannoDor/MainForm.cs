using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Welsabex.Common.Localization;
using LannoDor.Forms;
using LannoDor.Settings;
using Welsabex.Win32;

namespace LannoDor
{
	/// <summary>
	/// The main window: the dock panel with the server windows as documents and the tool panels
	/// around them. There is one at a time (Instance); windows, panels and plug-ins reach the
	/// profile, the dock panel and the console through it.
	/// </summary>
	public class MainForm : Form
	{
		private static MainForm s_instance;
		public static MainForm Instance
		{
			get { return s_instance; }
		}

		private static readonly bool s_mono = Type.GetType("Mono.Runtime") != null;
		private static readonly string[] s_builtinCmds = { "NextDocument", "PrevDocument", "NextPane", "PrevPane" };

		private Profile m_profile;
		private MainDockPanel m_dockPanel;
		private ConsolePanel m_consolePanel;
		private CmdScheduler m_cmdScheduler;
		private MenuStrip m_menu;
		private ToolStripMenuItem m_fileMenu;
		private ToolStripItem m_newServerItem;
		private ToolStripMenuItem m_editMenu;
		private ToolStripMenuItem m_findItem;
		private ToolStripMenuItem m_viewMenu;
		private ToolStripMenuItem m_toolsMenu;
		private ToolStripItem m_optionsItem;
		private Timer m_titleTimer;
		private List<string> m_globalCommands = new List<string>();
		private int m_paneIndex;
		private string m_findText = "";

		public MainForm(Profile profile)
		{
			s_instance = this;
			m_profile = profile;
			IsMdiContainer = true;
			Text = "LannoDor";
			Icon = Icons.MainForm;
			ClientSize = new Size(1000, 700);

			LoadLanguage();
			IrcTextBox.LoadProfileForAll(profile);

			m_dockPanel = new MainDockPanel();
			m_dockPanel.Dock = DockStyle.Fill;
			m_dockPanel.Theme = new DockTheme.MinimalTheme();
			m_dockPanel.DocumentStyle = String.Compare(profile.GetString("DockPanel.DocumentStyle", DocumentStyle.DockingMdi.ToString()), DocumentStyle.SystemMdi.ToString(), true) == 0
				? DocumentStyle.SystemMdi : DocumentStyle.DockingMdi;
			// DockingMdi keeps the documents in Mono's MDI client, behind the dock panel; DockingWindow
			// shows them the same way without MDI.
			if (s_mono && m_dockPanel.DocumentStyle == DocumentStyle.DockingMdi)
				m_dockPanel.DocumentStyle = DocumentStyle.DockingWindow;
			m_dockPanel.ActiveContentChanged += new EventHandler(DockPanel_ActiveContentChanged);
			Controls.Add(m_dockPanel);

			m_menu = new MenuStrip();
			m_fileMenu = (ToolStripMenuItem)m_menu.Items.Add("");
			m_newServerItem = m_fileMenu.DropDownItems.Add("", null, delegate(object sender, EventArgs e) { NewServer(); });
			// Mono only keeps the shortcut of an item that has it when it is added.
			m_findItem = new ToolStripMenuItem("", null, delegate(object sender, EventArgs e) { Find(); });
			m_findItem.ShortcutKeys = Keys.Control | Keys.F;
			m_editMenu = (ToolStripMenuItem)m_menu.Items.Add("");
			m_editMenu.DropDownItems.Add(m_findItem);
			m_viewMenu = (ToolStripMenuItem)m_menu.Items.Add("");
			m_toolsMenu = (ToolStripMenuItem)m_menu.Items.Add("");
			m_optionsItem = m_toolsMenu.DropDownItems.Add("", null, delegate(object sender, EventArgs e)
			{
				using (LannoDor.Options.OptionsForm form = new LannoDor.Options.OptionsForm())
					form.ShowDialog(this);
			});
			LoadMenuLanguage(null, EventArgs.Empty);
			Language.Instance.Loaded += LoadMenuLanguage;
			Controls.Add(m_menu);
			MainMenuStrip = m_menu;

			m_cmdScheduler = new CmdScheduler("LannoDor");
			foreach (string name in s_builtinCmds)
				CmdManager.Instance.RegisterCmd(name, new CmdProc(BuiltinCmd), "MainForm", true, true);

			m_consolePanel = new ConsolePanel();
			AddPanel(new ServerListPanel(), DockState.DockLeft);
			AddPanel(new ContactListPanel(), DockState.DockRight);
			AddPanel(new ChannelUserListPanel(), DockState.DockRight);
			AddPanel(new ChannelMonitorPanel(), DockState.DockBottom);
			AddPanel(new QueryMonitorPanel(), DockState.DockBottom);
			AddPanel(new URLMonitorPanel(), DockState.DockBottom);
			AddPanel(m_consolePanel, DockState.DockBottom);

			// Plug-ins may BeginInvoke on the main form while loading (TrayIcon), which needs its handle.
			CreateHandle();
			PluginMgr.CreateInstance();
			foreach (string plugin in profile.GetPlugins())
			{
				try
				{
					PluginMgr.Instance.Load(plugin);
				}
				catch (Exception ex)
				{
					m_consolePanel.WriteError(_L.Get("Plugin %1 not loaded: %2", plugin, ex.Message), "PluginMgr");
				}
			}

			ScriptedEventMgr.Instance.LoadScripts(profile);

			AppHotKeyMgr.CreateInstance();
			RegisterKeyBindings();

			m_titleTimer = new Timer();
			m_titleTimer.Interval = 1000;
			m_titleTimer.Tick += delegate(object sender, EventArgs e) { UpdateTitle(); };
			m_titleTimer.Start();
		}

		/// <summary>
		/// Registers the profile's enabled key bindings, dropping the earlier ones: in-program
		/// bindings with AppHotKeyMgr, global ones system-wide through RegisterHotKey (hotkey id =
		/// index in m_globalCommands + 1). Without user32 the global ones are left out.
		/// </summary>
		public void RegisterKeyBindings()
		{
			AppHotKeyMgr.Instance.UnregisterAllKeys();
			foreach (KeyBinding binding in m_profile.KeyBindings.Bindings)
			{
				if (!binding.Enabled)
					continue;
				string command = binding.Command;
				AppHotKeyMgr.Instance.RegisterKey(binding.Key, binding.Modifiers, delegate(object sender, AppHotKeyEventArgs e)
				{
					RunKeyBinding(command);
				});
			}
			try
			{
				for (int id = 1; id <= m_globalCommands.Count; id++)
					User32.UnregisterHotKey(Handle, id);
				m_globalCommands.Clear();
				foreach (GlobalKeyBinding binding in m_profile.KeyBindings.GlobalBindings)
				{
					if (binding.Enabled && User32.RegisterHotKey(Handle, m_globalCommands.Count + 1, (int)binding.Modifiers, (int)binding.Key))
						m_globalCommands.Add(binding.Command);
				}
			}
			catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
			{
				Trace.WriteLine(_L.Get("Global key bindings not registered: %1", ex.Message));
			}
		}

		private void RunKeyBinding(string command)
		{
			TextWindow window = m_dockPanel.ActiveDocument as TextWindow;
			if (window != null)
				window.OnInput(command);
		}

		protected override void WndProc(ref Message m)
		{
			const int WM_HOTKEY = 0x312;
			if (m.Msg == WM_HOTKEY && (long)m.WParam > 0 && (long)m.WParam <= m_globalCommands.Count)
				RunKeyBinding(m_globalCommands[(int)m.WParam - 1]);
			base.WndProc(ref m);
		}

		#region Properties
		public Profile Profile
		{
			get { return m_profile; }
		}

		public MainDockPanel DockPanel
		{
			get { return m_dockPanel; }
		}

		public ConsolePanel ConsolePanel
		{
			get { return m_consolePanel; }
		}

		public CmdScheduler CmdScheduler
		{
			get { return m_cmdScheduler; }
		}

		/// <summary>
		/// The program's folder, ending in a separator.
		/// </summary>
		public string RootPath
		{
			get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar; }
		}

		/// <summary>
		/// The user's data folder (where the profile is), ending in a separator.
		/// </summary>
		public string WorkingPath
		{
			get { return Profile.DataFolder + Path.DirectorySeparatorChar; }
		}

		/// <summary>
		/// The folders searched for Languages, Themes, Scripts and plug-in files: the user's
		/// first, then the program's.
		/// </summary>
		public IEnumerable<string> Paths
		{
			get { return new string[] { WorkingPath, RootPath }; }
		}
		#endregion

		/// <summary>
		/// Loads the profile's language file into Language.Instance; open windows re-localise on
		/// its Loaded event.
		/// </summary>
		public void LoadLanguage()
		{
			string language = FindFile(m_profile.GetString("Language", Language.DefaultLanguageName) + ".xml", "Languages");
			try
			{
				if (language != null)
					Language.Instance.Load(language);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		/// <summary>
		/// The main menu's own items in the current language; the View menu's items follow their
		/// panels.
		/// </summary>
		private void LoadMenuLanguage(object sender, EventArgs e)
		{
			m_fileMenu.Text = _L.Get("File");
			m_newServerItem.Text = _L.Get("New server");
			m_editMenu.Text = _L.Get("Edit");
			m_findItem.Text = _L.Get("Find") + "...";
			m_viewMenu.Text = _L.Get("View");
			m_toolsMenu.Text = _L.Get("Tools");
			m_optionsItem.Text = _L.Get("Options") + "...";
		}

		/// <summary>
		/// subDir/fileName in the first of Paths that has it, else null.
		/// </summary>
		public string FindFile(string fileName, string subDir)
		{
			foreach (string path in Paths)
			{
				string file = path + subDir + Path.DirectorySeparatorChar + fileName;
				if (File.Exists(file))
					return file;
			}
			return null;
		}

		/// <summary>
		/// The script files of the profile (Scripts.FileNames) and the *.script files in each
		/// Scripts folder of Paths.
		/// </summary>
		public string[] GetUserScripts(Profile profile)
		{
			List<string> files = new List<string>(profile.GetStringArray("Scripts.FileNames"));
			foreach (string path in Paths)
			{
				if (Directory.Exists(path + "Scripts"))
				{
					foreach (string file in Directory.GetFiles(path + "Scripts", "*.script"))
						if (!files.Contains(file))
							files.Add(file);
				}
			}
			return files.ToArray();
		}

		/// <summary>
		/// The server of the document in front (itself or the server of its chat), or null.
		/// </summary>
		public ServerWindow GetActiveServer()
		{
			IDockContent document = m_dockPanel.ActiveDocument;
			if (document is ServerWindow)
				return (ServerWindow)document;
			if (document is ChatWindow)
				return ((ChatWindow)document).Server;
			return null;
		}

		#region Servers
		private delegate ServerWindow NewServerDelegate(LannoDor.Settings.Server settings, string identityName);

		/// <summary>
		/// Opens a server window and connects it (an empty identity name is the default identity).
		/// </summary>
		public ServerWindow NewServer(LannoDor.Settings.Server settings, string identityName)
		{
			if (InvokeRequired)
				return (ServerWindow)Invoke(new NewServerDelegate(NewServer), settings, identityName);
			ServerWindow server = OpenServer(settings, identityName);
			server.Connect();
			return server;
		}

		/// <summary>
		/// Opens a server window that is not connected, where /server can be typed.
		/// </summary>
		public ServerWindow NewServer()
		{
			return OpenServer(new LannoDor.Settings.Server(_L.Get("New server"), "Temp", "localhost"), null);
		}

		/// <summary>
		/// Opens a favourite's server window with its identity and connects it.
		/// </summary>
		public ServerWindow NewServer(LannoDor.Settings.FavoriteServer favorite)
		{
			ServerWindow server = OpenServer(favorite.Server, favorite.Identity, favorite.Guid);
			server.Connect();
			return server;
		}

		private ServerWindow OpenServer(LannoDor.Settings.Server settings, string identityName, Guid favoriteGuid = default(Guid))
		{
			ServerWindow server = new ServerWindow(settings, m_profile.Identities.GetIdentity(identityName), favoriteGuid);
			server.FormClosed += delegate(object sender, FormClosedEventArgs e) { ServerMgr.Instance.Remove(server); };
			ServerMgr.Instance.Add(server);
			ShowDocument(server);
			return server;
		}

		/// <summary>
		/// Opens an irc://host[:port]/[target] address as the Links.IrcUri settings say: a target
		/// with a channel prefix (or any target, with AssumeChannel) is joined, another one is
		/// opened as a query, once the server is registered.
		/// </summary>
		public void OpenIrcUri(string address)
		{
			if (!m_profile.GetBool(Strings.Links.IrcUri.Enable, true))
				return;
			if (!m_profile.GetBool(Strings.Links.IrcUri.NoConfirm, false) &&
				MessageBox.Show(this, _L.Get("Connect to %1?", address), _L.Get("Confirm"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;

			Uri uri = new Uri(address);
			string target = Uri.UnescapeDataString(uri.AbsolutePath.TrimStart('/') + uri.Fragment).Split(',')[0];
			bool channel = target.Length > 0 && "#&!+".IndexOf(target[0]) > -1;
			if (!channel && target.Length > 0 && m_profile.GetBool(Strings.Links.IrcUri.AssumeChannel, false))
			{
				target = m_profile.GetString(Strings.Links.IrcUri.ChannelPrefix, "#") + target;
				channel = true;
			}

			ServerWindow server = OpenServer(new LannoDor.Settings.Server(uri.Host, "Temp", uri.Host, uri.Port > 0 ? uri.Port : 6667), null);
			if (target.Length > 0)
			{
				RegisteredEventHandler registered = null;
				registered = delegate(object sender, RegisteredEventArgs e)
				{
					server.IrcClient.Registered -= registered;
					if (channel)
						server.Join(target);
					else
						server.BeginInvoke(new MethodInvoker(delegate { server.GetQueryWindow(target, true); }));
				};
				server.IrcClient.Registered += registered;
			}
			server.Connect();
		}

		/// <summary>
		/// Opens a link clicked in a text box (when Links.Enable is set): irc:// addresses here,
		/// others in the system's browser.
		/// </summary>
		public void OpenUrl(string url)
		{
			if (!m_profile.GetBool("Links.Enable", true))
				return;
			// A www., ftp. or irc. host without a scheme gets the one its name says.
			if (url.IndexOf("://") < 0)
				url = (url.StartsWith("www.", StringComparison.InvariantCultureIgnoreCase) ? "http" : url.Substring(0, 3).ToLower()) + "://" + url;
			if (url.StartsWith("irc://", StringComparison.InvariantCultureIgnoreCase))
				OpenIrcUri(url);
			else
				Process.Start(url);
		}
		#endregion

		#region Documents and panels
		public void ShowDocument(DockContent content)
		{
			ShowDocument(content, m_dockPanel);
		}

		public void ShowDocument(DockContent content, WeifenLuo.WinFormsUI.Docking.DockPanel dockPanel)
		{
			if (dockPanel.DocumentStyle == DocumentStyle.SystemMdi)
			{
				content.MdiParent = this;
				content.Show();
				content.Activate();
				return;
			}
			if (s_mono)
				DetachMdi(content);
			content.Show(dockPanel, DockState.Document);
		}

		/// <summary>
		/// Mono shows a form that has an MdiParent in the MDI client, not in its pane, and setting
		/// MdiParent back to null leaves the MDI window manager's handlers on the form, which
		/// fail once it is docked: they are removed too.
		/// </summary>
		private static void DetachMdi(Form form)
		{
			object manager = typeof(Form).GetField("window_manager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
			form.MdiParent = null;
			if (manager == null || manager.GetType().Name != "MdiWindowManager")
				return;
			foreach (string name in new string[] { "SizeChanged", "LocationChanged", "VisibleChanged", "TextChanged" })
				typeof(Control).GetEvent(name).RemoveEventHandler(form, Delegate.CreateDelegate(typeof(EventHandler), manager, "Form" + name + "Handler"));
			form.Closed -= (EventHandler)manager.GetType().GetField("form_closed_handler", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
		}

		private void AddPanel(DockContent panel, DockState state)
		{
			if (s_mono)
				DetachMdi(panel);
			panel.Show(m_dockPanel, state);
			ToolStripMenuItem item = (ToolStripMenuItem)m_viewMenu.DropDownItems.Add(panel.Text, panel.Icon.ToBitmap());
			item.Click += delegate(object sender, EventArgs e) { panel.Show(m_dockPanel); };
			panel.TextChanged += delegate(object sender, EventArgs e) { item.Text = panel.Text; };
		}

		private void BuiltinCmd(CmdArgs e)
		{
			switch (e.Name.ToLower())
			{
				case "nextdocument": ActivateDocument(1); break;
				case "prevdocument": ActivateDocument(-1); break;
				case "nextpane": ActivatePane(1); break;
				case "prevpane": ActivatePane(-1); break;
			}
		}

		private void ActivateDocument(int step)
		{
			IDockContent[] documents = m_dockPanel.DocumentsToArray();
			if (documents.Length == 0)
				return;
			int i = Array.IndexOf(documents, m_dockPanel.ActiveDocument);
			ShowDocument((DockContent)documents[i < 0 ? 0 : (i + step + documents.Length) % documents.Length]);
		}

		private void ActivatePane(int step)
		{
			List<DockPane> panes = new List<DockPane>();
			foreach (DockPane pane in m_dockPanel.Panes)
				if (!pane.IsHidden && pane.ActiveContent != null)
					panes.Add(pane);
			if (panes.Count == 0)
				return;
			m_paneIndex = (m_paneIndex + step + panes.Count) % panes.Count;
			IDockContent content = panes[m_paneIndex].ActiveContent;
			content.DockHandler.Activate();
			content.DockHandler.Form.Focus();
		}

		/// <summary>
		/// Asks for the text (offering the last one) and selects its next match in the window in
		/// front; each further Find steps on.
		/// </summary>
		private void Find()
		{
			TextWindow window = m_dockPanel.ActiveDocument as TextWindow;
			if (window == null)
				return;
			using (InputDialog dialog = new InputDialog())
			{
				if (dialog.ShowDialog(this, m_findText, _L.Get("Find")) != DialogResult.OK || dialog.Input.Length == 0)
					return;
				m_findText = dialog.Input;
			}
			// The selected match shows only while the box has the focus.
			window.TextBox.Focus();
			if (!window.SearchFor(new Regex(Regex.Escape(m_findText), RegexOptions.IgnoreCase)))
				MessageBox.Show(this, _L.Get("No more matches of %1", m_findText), _L.Get("Find"), MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void DockPanel_ActiveContentChanged(object sender, EventArgs e)
		{
			UpdateTitle();
		}

		protected override void OnMdiChildActivate(EventArgs e)
		{
			base.OnMdiChildActivate(e);
			if (m_dockPanel.DocumentStyle == DocumentStyle.SystemMdi)
				m_dockPanel.SetActiveDocument(ActiveMdiChild as IDockContent);
		}

		/// <summary>
		/// "LannoDor " and the MainForm.Text setting with $nick $server $address $port $target
		/// of the document in front.
		/// </summary>
		private void UpdateTitle()
		{
			string title = "LannoDor";
			ServerWindow server = GetActiveServer();
			if (server != null)
			{
				ChatWindow chat = m_dockPanel.ActiveDocument as ChatWindow;
				title += " " + m_profile.GetString("MainForm.Text", ":: $nick@$server $target")
					.Replace("$nick", server.IrcClient.Nickname)
					.Replace("$server", server.ServerInfo.Name)
					.Replace("$address", server.ServerInfo.Address)
					.Replace("$port", server.ServerInfo.Port.ToString())
					.Replace("$target", chat != null ? chat.Target : "");
			}
			if (Text != title)
				Text = title;
		}
		#endregion

		/// <summary>
		/// The server windows are closed (each says QUIT), the plug-ins unloaded and the profile
		/// saved.
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			m_titleTimer.Stop();
			foreach (ServerWindow server in ServerMgr.Instance.Servers)
				server.Close(true);
			try
			{
				PluginMgr.Instance.Clear();
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
			AppHotKeyMgr.DestroyInstance();
			foreach (string name in s_builtinCmds)
				CmdManager.Instance.UnregisterCmd(name);
			m_cmdScheduler.Dispose();
			Language.Instance.Loaded -= LoadMenuLanguage;
			try
			{
				m_profile.Save();
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
			base.OnFormClosed(e);
		}
	}
}
