/*
 * Serves as the base window for one IRC target hosted under a ServerWindow. The constructor sets
 * things up in order: it stores the server and target, calls the virtual HookIrcEvents so
 * subclasses subscribe to IrcClient, exports script values, subscribes to profile events, loads
 * the target's profile settings and enables logging. The FormClosed handler undoes the logging,
 * the IRC subscriptions and the profile subscriptions. Typed input is split into lines that become
 * commands or messages to Target. Incoming lines are formatted through the shared _xs script
 * object, and highlight rules decide their colours, whether the window flashes and whether the
 * Highlight event fires.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Welsabex.Forms;
using WeifenLuo.WinFormsUI.Docking;
using LannoDor;
using LannoDor.Settings;
using Welsabex.Plugins;
using LannoDor.Plugins;
using LannoDor.Scripting;
using LannoDor.UI;
using System.Diagnostics;

namespace LannoDor.Forms
{
	public class ChatWindow : TextWindow
	{
		private delegate string XScript_MeDelegate();
		protected delegate string XScript_TargetDelegate();

		public delegate void TargetChangedEventHandler(object sender, string oldTarget, string newTarget);
		public delegate void TargetChangingEventHandler(object sender, string oldTarget, string newTarget, out bool cancel);
		/// <summary>
		/// A handler sets cancel to veto a change of Target, and the Target setter then throws.
		/// </summary>
		public event TargetChangingEventHandler TargetChanging;
		public event TargetChangedEventHandler TargetChanged;
		public event EventHandler<HighlightEventArgs> Highlight;

		/// <summary>
		/// These are per-window encodings. When one is null, the getter returns the ServerWindow's
		/// encoding instead.
		/// </summary>
		private Encoding m_messageDecoder;
		private Encoding m_messageEncoder;
		/// <summary>
		/// m_autoDetectUTF8 only counts once m_autoDetectUTF8Set is true. Until then the server's
		/// setting applies.
		/// </summary>
		private bool m_autoDetectUTF8Set;
		private bool m_autoDetectUTF8;
		protected ServerWindow m_server;
		private string m_target;

		#region generated
		private void InitializeComponent()
		{
			this.SuspendLayout();
                         // 
			// ChatWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(651, 493);
			this.Name = "ChatWindow";
			this.Text = "ChatWindow";
			this.Load += new EventHandler(ChatWindow_Load);
			this.FormClosed += new FormClosedEventHandler(ChatWindow_FormClosed);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Handler exceptions are traced and swallowed, so a failing subscriber cannot stop
		/// GetLineStyle and the line from being printed.
		/// </summary>
		protected virtual void OnHighlight(HighlightEventArgs e)
		{
			try
			{
				if (Highlight != null)
				{
					Highlight(this, e);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		#region properties

		public ServerWindow Server
		{
			get
			{
				return m_server;
			}
		}

		public Encoding MessageDecoder
		{
			get
			{
				if (m_messageDecoder != null) return m_messageDecoder;
				return m_server.MessageDecoder;
			}
			set
			{
				m_messageDecoder = value;
			}
		}

		public Encoding MessageEncoder
		{
			get
			{
				if (m_messageEncoder != null) return m_messageEncoder;
				return m_server.MessageEncoder;
			}
			set
			{
				m_messageEncoder = value;
			}
		}
		public bool AutoDetectUTF8Set
		{
			get
			{
				return m_autoDetectUTF8Set;
			}
		}

		public bool AutoDetectUTF8
		{
			get
			{
				if (m_autoDetectUTF8Set)
					return m_autoDetectUTF8;
				return m_server.AutoDetectUTF8;
			}
			// Setting any value, even false, marks it as set for good, so the server's value is no
			// longer consulted for this window.
			set
			{
				m_autoDetectUTF8 = value;
				m_autoDetectUTF8Set = true;
			}
		}

		public string Target
		{
			get
			{
				return m_target;
			}
			set
			{
				// Assigning the same value does nothing. Otherwise TargetChanging may veto, which
				// throws InvalidOperationException and leaves Target unchanged. Next TargetChanged
				// fires while m_target still holds the old value, and only after that are the
				// field and the tab and form captions updated.
				if (m_target != value)
				{
					bool cancel = false;
					if (TargetChanging != null)
					{
						TargetChanging(this, m_target, value, out cancel);
					}
					if (cancel) throw new InvalidOperationException();
					
					if (TargetChanged != null)
					{
						TargetChanged(this, m_target, value);
					}
					m_target = value;
					this.TabText = this.Text = m_target;
				}
			}
		}

		public virtual string Type
		{
			get
			{
				return "Chat";
			}
		}

		public bool IsChannel
		{
			get
			{
				// True when the target's first character is one of the server's ChannelTypes, for
				// example "#dev" when '#' is listed.
				foreach (char c in Server.IrcClient.ChannelTypes)
				{
					if (m_target[0] == c) return true;
				}
				return false;
			}
		}
		
		#endregion

		public ChatWindow()
		{
			InitializeComponent();
		}

		public ChatWindow(ServerWindow server, string target)
		{
			InitializeComponent();

			m_server = server;
			m_target = target;
			this.TopTextBox.Tag = this;
			this.TextBox.Tag = this;
			this.TextBox2.Tag = this;

			// HookIrcEvents is virtual and runs inside this constructor, so a subclass override
			// executes before the subclass constructor body. At that point it can rely only on
			// m_server and m_target, which are set just above.
			if (m_server != null && m_server.IrcClient != null) HookIrcEvents();
			m_xScript.Export("target", this, new XScript_TargetDelegate(XScript_Target));
			m_xScript.Export("me", this, new XScript_MeDelegate(XScript_Me));

			MainForm.Instance.Profile.ProfileLoaded += new EventHandler<EventArgs>(Profile_ProfileLoaded);
			MainForm.Instance.Profile.ProfileReset += new EventHandler<EventArgs>(Profile_ProfileReset);
			// Profile settings are loaded before logging starts. The profile handlers added just
			// above are removed when the window closes.
			LoadProfileSettings();
			
			StartLogging();
		}

		private void ChatWindow_Load(object sender, EventArgs e)
		{
			// Tab completion is attached to the input box on Load.
			this.InputBox.KeyDown += new KeyEventHandler(_InputBox_KeyDown);
		}

		private void ChatWindow_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Reverses the constructor's setup. Logging is switched off for Target, IRC handlers
			// are unhooked under the same null check used when hooking, and the profile handlers
			// are removed.
			StopLogging();
			if (m_server != null && m_server.IrcClient != null) UnHookIrcEvents();
			MainForm.Instance.Profile.ProfileLoaded -= new EventHandler<EventArgs>(Profile_ProfileLoaded);
			MainForm.Instance.Profile.ProfileReset -= new EventHandler<EventArgs>(Profile_ProfileReset);
		}

		private void Profile_ProfileReset(object sender, EventArgs e)
		{
			LoadProfileSettings();
		}

		private void Profile_ProfileLoaded(object sender, EventArgs e)
		{
			LoadProfileSettings();
		}

		public void LoadProfileSettings()
		{
			Profile profile = MainForm.Instance.Profile;
			// Reads Target and Server, so this only works on windows built with a server; a null
			// channel keeps the current encodings and UTF-8 detection.
			LannoDor.Settings.Channel channel = profile.Channels.GetChannel(this.Target, Server.GetNetwork(), true);
			if (channel != null)
			{
				// Encodings are copied as the profile entry holds them, and a null makes the
				// getters fall back to the server again. UTF-8 detection is overridden only when
				// the entry marks it as set; otherwise the window keeps its current value.
				this.MessageEncoder = channel.MessageEncoder;
				this.MessageDecoder = channel.MessageDecoder;
				if (channel.AutoDetectUTF8Set)
					this.AutoDetectUTF8 = channel.AutoDetectUTF8;
			}
		}

		protected string XScript_Target()
		{
			return m_target;
		}

		private string XScript_Me()
		{
			// Evaluated on each script call, so it returns the nickname in use at that moment.
			return m_server.IrcClient.Nickname;
		}

		public void Part()
		{
			this.Server.Part(this.Target);
		}

		public void Part(string message)
		{
			this.Server.Part(this.Target, message);
		}

		#region input/output

		public override void OnInput(string input)
		{
			// Each line is handled on its own with its own try block, so one failing line does not
			// stop the rest, and lines that are blank after trimming are skipped. A leading "/"
			// makes a command: "/join #x" runs "join #x". A leading "//" first passes the rest
			// through RunScript and runs the result as a command. Any other line, such as "hello",
			// is sent to Target as a message.
			string[] inputs = input.Split('\n');
			foreach (string s in inputs)
			{
				try
				{
					String line = s.Trim();
					if (line.Length < 1) continue;

					if (line.StartsWith("/"))
					{
						line = line.Substring(1);
						if (line.StartsWith("/"))
						{
							line = line.Substring(1);
							line = RunScript(line);
						}
						CmdManager.Instance.RunCmd(new CmdArgs(this, line));
					}
					else
					{
						SendMessage(line);
					}
				}
				catch (CmdErrorException c)
				{
					// Command errors are shown to the user, while any other exception is only
					// traced.
					PrintError(_L.Get("Error: %1", c.Message));
				}
				catch (CmdNotFoundException c)
				{
					PrintError(_L.Get("Error: %1", c.Message));
				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex);
				}
			}
		}


		/// <summary>
		/// The one-argument forms send non-silently. The two-argument virtual forms are the ones
		/// subclasses can override.
		/// </summary>
		public void SendAction(string text)
		{
			this.SendAction(text, false);
		}

		public void SendNotice(string text)
		{
			this.SendNotice(text, false);
		}

		public void SendMessage(string text)
		{
			this.SendMessage(text, false);
		}

		public virtual void SendAction(string text, bool silent)
		{
			this.m_server.IrcClient.SendAction(this.Target, text, silent);
		}
		public virtual void SendNotice(string text, bool silent)
		{
			this.m_server.IrcClient.SendNotice(this.Target, text, silent);
		}

		public virtual void SendMessage(string text, bool silent)
		{
			this.m_server.IrcClient.SendMessage(this.Target, text, silent);
		}
		#endregion

		#region events
		protected virtual void StartLogging()
		{
			if (Server != null && Server.IrcLogger != null)
			{
				// The profile key is built from the form Name with "Window" removed, so Name
				// "ChatWindow" reads "Logging.Chat". A missing key counts as true.
				bool logging = MainForm.Instance.Profile.GetBool("Logging." + this.Name.Replace("Window", ""), true);
				Server.IrcLogger.SetTargetEnabled(this.Target, logging);
			}
		}

		protected virtual void StopLogging()
		{
			if (Server != null && Server.IrcLogger != null)
			{
				Server.IrcLogger.SetTargetEnabled(this.Target, false);
			}
		}

		protected virtual void HookIrcEvents()
		{
		}

		protected virtual void UnHookIrcEvents()
		{
		}
#endregion

		public virtual void CompleteNick(string text, List<string> suggestions)
		{
			// The base offers only the target itself, matched case-insensitively on the typed
			// prefix: text "ali" suggests target "Alice".
			if (String.Compare(Target, 0, text, 0, text.Length, true) == 0)
			{
				suggestions.Add(Target);
			}
		}

		#region editbox
		private void _InputBox_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				TextBox2 tBox = sender as TextBox2;
				if (e.KeyCode == Keys.Tab)
				{
					// Takes the word that ends at the caret. For text "hi jo" with the caret at 5,
					// p is "hi jo" and the last space is at 2. Substring then gives " jo", and
					// TrimStart leaves "jo". Text after the caret is not part of the word.
					int cursorPos = tBox.SelectionStart;
					String p = tBox.Text.Substring(0, cursorPos);
					int space = p.LastIndexOf(' ');
					if (space > -1)
						p = p.Substring(space);
					p = p.TrimStart();
					
					// With nothing typed before the caret, or with the caret right after a space,
					// there is no word and no completion.
					if (p.Length < 1)
						return;

					List<String> nicks = new List<String>();
					CompleteNick(p, nicks);

					if (nicks.Count > 0)
					{
						if (nicks.Count == 1)
						{
							String nick = nicks[0];

							// The word ends at cursorPos, so it is removed at cursorPos - p.Length
							// and the nick goes in at the same spot. The caret then goes right
							// after the nick.
							tBox.Text = tBox.Text.Remove(cursorPos - p.Length, p.Length);
							tBox.Text = tBox.Text.Insert(cursorPos - p.Length, nick);
							tBox.SelectionStart = cursorPos - p.Length + nick.Length;
							tBox.SelectionLength = 0;
						}
						else
						{
							// Several matches open a menu just below the box. The replacement is
							// done later, in SelectNick_Click, when an entry is chosen.
							ContextMenuStrip menu = new ContextMenuStrip();
							foreach (String nick in nicks)
							{
								ToolStripItem item = menu.Items.Add(nick);
								item.Tag = nick;
								item.Click += new EventHandler(SelectNick_Click);
							}
							menu.Show(tBox, 0, tBox.Height);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		void SelectNick_Click(object sender, EventArgs e)
		{
			try
			{
				ToolStripItem item = (ToolStripItem)sender;
				String nick = (String)item.Tag;

				// The word is found again from the caret as it is at click time, using the same
				// rule as the Tab handler. If the word is now empty, the whole input is replaced
				// by the nick.
				int cursorPos = InputBox.SelectionStart;
				String p = InputBox.Text.Substring(0, cursorPos);
				int space = p.LastIndexOf(' ');
				
				if (space > -1)
					p = p.Substring(space);
				
				p = p.TrimStart();
				if (p.Length < 1)
				{
					InputBox.Text = nick;
					return;
				}
				
				InputBox.Text = InputBox.Text.Remove(cursorPos - p.Length, p.Length);
				InputBox.Text = InputBox.Text.Insert(cursorPos - p.Length, nick);
				InputBox.SelectionStart = cursorPos - p.Length + nick.Length;
				InputBox.SelectionLength = 0;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}
		#endregion

		public string GetNickChanPrefix(string channel, string nick)
		{
			return GetNickChanPrefix(channel, nick, m_server.IrcClient);
		}

		#region Text Formatting

		protected Highlight GetHighlight(String text)
		{
			// Without registration or a nickname, no rule is evaluated and null is returned.
			if (!Server.IrcClient.IsRegistered || String.IsNullOrEmpty(Server.IrcClient.Nickname))
			{
				return null;
			}

			Profile profile = MainForm.Instance.Profile;
			
			// Rules are matched with "me" exported to the shared script object. Every matching
			// rule's command is then run, not only the first, but only the first match is returned
			// to set the style.
			_xs.Export("me", Server.IrcClient.Nickname);
			List<Highlight> highlights = profile.Highlights.GetHighlights(Server.GetNetwork(), Target, text, _xs);
			foreach (Highlight highlight in highlights)
			{
				//execute command
				if (!String.IsNullOrEmpty(highlight.Command))
				{
					CmdManager.Instance.RunCmd(new CmdArgs(this, highlight.Command));
				}
			}
			
			if (highlights.Count > 0)
				return highlights[0];

			return null;
		}
		public LineStyle GetLineStyle(String text, LineStyle def, String who)
		{
			return GetLineStyle(text, def, who, false, false);
		}

		public LineStyle GetLineStyle(String text, LineStyle def, String who, bool triggerEvent, bool action)
		{
			// Lines from our own nickname keep the default style and never trigger a highlight.
			if (who != null && Server.IrcClient.Nickname == who)
			{
				return def;
			}

			Highlight highlight = GetHighlight(text);
			if (highlight == null)
			{
				return def;
			}

			if (highlight.Flash)
			{
				this.Flash(5);
			}

			OnActivity(ActivityType.Highlight);
			if (triggerEvent) OnHighlight(new HighlightEventArgs(highlight, text, who, this.Target, action));

			// The returned style keeps the default line format but uses the highlight's colours.
			// The window flashes first when the highlight asks for it.
			return new LineStyle("Temp", def.Format, highlight.ForeColor, highlight.BackColor);
		}


		public void PrintQuit(QuitEventArgs e)
		{
			PrintQuit(e, Target);
		}

		public void PrintNotice(ChannelNoticeEventArgs e, bool outgoing)
		{
			// _xs is shared by the print methods, so the exports and the format Run happen under
			// its lock. This keeps another caller's exports from mixing into this line.
			lock (_xs.SyncRoot)
			{
				// Notices skip the highlight checks and use fixed styles. The text is exported as
				// both eNotice and eMessage.
				LineStyle style = outgoing ? LineStyles.OutgoingChannelNotice : LineStyles.ChannelNotice;
				_xs.Export("eWho", e.Who);
				_xs.Export("eWhoMode", GetNickChanPrefix(e.Channel, e.Who));
				_xs.Export("eNotice", e.Message);
				_xs.Export("eMessage", e.Message);
				_xs.Export("eChannel", e.Channel);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
			// Only incoming lines count as activity.
			if (!outgoing) OnActivity(ActivityType.Message);
		}

		public void PrintMessage(ChannelMessageEventArgs e, bool outgoing)
		{
			lock (_xs.SyncRoot)
			{
				// Highlight rules are checked on the message text with triggerEvent true, so a
				// match can flash the window and raise Highlight before the line is printed.
				LineStyle style = GetLineStyle(e.Message, outgoing ? LineStyles.OutgoingChannelMessage : LineStyles.ChannelMessage, e.Who, true, false);
				_xs.Export("eWho", e.Who);
				_xs.Export("eWhoMode", GetNickChanPrefix(e.Channel, e.Who));
				_xs.Export("eMessage", e.Message);
				_xs.Export("eChannel", e.Channel);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
			if (!outgoing) OnActivity(ActivityType.Message);
		}

		public void PrintAction(ChannelActionEventArgs e, bool outgoing)
		{
			lock (_xs.SyncRoot)
			{
				// Works like PrintMessage, but passes action as true to the Highlight event and
				// exports the text as eAction.
				LineStyle style = GetLineStyle(e.Action, outgoing ? LineStyles.OutgoingChannelAction : LineStyles.ChannelAction, e.Who, true, true);
				_xs.Export("eWho", e.Who);
				_xs.Export("eWhoMode", GetNickChanPrefix(e.Channel, e.Who));
				_xs.Export("eAction", e.Action);
				_xs.Export("eChannel", e.Channel);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
			if (!outgoing) OnActivity(ActivityType.Action);
		}
		#endregion

	}
}
