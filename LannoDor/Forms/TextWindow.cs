using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using LannoDor;
using Welsabex.Forms;
using Welsabex.Scripting;

namespace LannoDor.Forms {
	public class TextWindow : BaseWindow, IConsole, ISearchable {
		#region Variables
		/// <summary>
		/// Single-line entry box; its KeyDown and Paste handlers feed OnInput and the send dialog.
		/// </summary>
		private Welsabex.Forms.TextBox2 m_inputBox;
		/// <summary>
		/// Second pane in Panel2 of the split container; it gets a copy of the main pane's lines
		/// when the split opens and is emptied when the split closes.
		/// </summary>
		private IrcTextBox m_ircTextBox2;
		private IrcTextBox m_topIrcTextBox;
		/// <summary>
		/// Sent lines, oldest first, capped at 100 entries by _InputBox_KeyDown.
		/// </summary>
		private List<string> inputHistory = new List<string>();
		/// <summary>
		/// Cursor into inputHistory; a value equal to Count means "past the newest entry", which
		/// shows an empty input box. It starts at -1 and is clamped on the first Up or Down.
		/// </summary>
		private int inputHistoryPos = -1;
		private Form m_creator;

		private IrcTextBox m_ircTextBox;
		private System.Windows.Forms.Panel m_topIrcTextBoxPanel;

		/// <summary>
		/// Per-window script engine; RunScript passes text through it before the shared engine.
		/// </summary>
		protected XScript m_xScript = new XScript();
		/// <summary>
		/// Shared global engine used by every Print method; its exported variables are overwritten
		/// by each call, so access goes through its SyncRoot lock.
		/// </summary>
		protected XScript _xs = XScriptMgr.Instance.XScript;
		private SplitContainer m_textBoxContainer;
		private ConnectionStatusControl m_connectionStatusControl;
		#endregion

		#region Constructors
		/// <summary>
		/// The status badge is created here rather than in InitializeComponent. It starts hidden
		/// and is raised above the main pane in Panel1. It is then pinned to Panel1's top-right
		/// corner, now and on every Panel1 resize.
		/// </summary>
		public TextWindow() {
			InitializeComponent();

			m_inputBox.Paste += new EventHandler<PasteEventArgs>(InputBox_Paste);

			ScriptedEventMgr.Instance.AddForm(this);

			m_connectionStatusControl = new ConnectionStatusControl();
			m_textBoxContainer.Panel1.Controls.Add(m_connectionStatusControl);
			m_connectionStatusControl.Visible = false;
			m_connectionStatusControl.Left = 8;
			m_connectionStatusControl.Top = 8;
			m_connectionStatusControl.BringToFront();

			m_textBoxContainer.Panel1.SizeChanged += new EventHandler(Panel1_SizeChanged);

			m_topIrcTextBox.AutoScroll = false;
			m_topIrcTextBox.ScrollBars = RichTextBoxScrollBars.Vertical;

			// Shift-click nick lookup is wired to all three panes. The right-click menu handler is
			// wired separately by InitializeComponent to the two lower panes only.
			m_ircTextBox.MouseDown += new MouseEventHandler(m_ircTextBox_MouseDown);
			m_ircTextBox2.MouseDown += new MouseEventHandler(m_ircTextBox_MouseDown);
			m_topIrcTextBox.MouseDown += new MouseEventHandler(m_ircTextBox_MouseDown);

			UpdateConnectionStatusPosition();
		}

		/// <summary>
		/// Accepts ASCII letters, ASCII digits and the punctuation in nonAlphaNick. Any other
		/// character, including whitespace and non-ASCII letters, ends a nick.
		/// </summary>
		bool IsNickChar(char c) {
			const string nonAlphaNick = "[]\\`^{|}_-";
			if ( Char.IsWhiteSpace(c) )
				return false;
			if ( c >= 'A' && c <= 'Z' )
				return true;
			if ( c >= 'a' && c <= 'z' )
				return true;
			if ( c >= '0' && c <= '9' )
				return true;
			return ( nonAlphaNick.IndexOf(c) > -1 );
		}

		/// <summary>
		/// On Shift+click, takes the run of nick characters around the clicked character as a nick.
		/// For example, clicking the 'l' in "&lt;alice_&gt; hi" yields "alice_", because '&lt;' and
		/// '&gt;' stop the scan. With Ctrl also held, it sends a WHOIS for that nick. Otherwise it
		/// prints "nick: hostmask" as a notice when the client knows the user. Nothing happens when
		/// no client can be found.
		/// </summary>
		void m_ircTextBox_MouseDown(object sender, MouseEventArgs e) {
			if ( ( Control.ModifierKeys & Keys.Shift) == Keys.Shift ) {
				IrcTextBox textbox = (sender as IrcTextBox);
				int i = textbox.GetCharIndexFromPosition(e.Location);
				if ( i > -1 ) {
					string text = textbox.Text;
					if ( !IsNickChar(text[i]) )
						return;

					// start moves left and end moves right (exclusive) while the neighbouring
					// characters are nick characters.
					int start = i, end = i, len = text.Length;
					while ( start > 0 && IsNickChar(text[start-1]) ) start--;
					while ( end < len && IsNickChar(text[end]) ) end++;

					if ( start == end )
						return;

					text = text.Substring(start, end-start).Trim();
					if ( text.Length < 1 )
						return;

					IrcClientEx ircClient = null;
					// The client is taken from the main pane's Tag, whichever pane was clicked. A
					// ChatWindow gives it through its Server, which may be null; a ServerWindow
					// holds it directly.
					if ( m_ircTextBox.Tag is ChatWindow ) {
						ChatWindow chat = m_ircTextBox.Tag as ChatWindow;
						if ( chat.Server != null )
							ircClient = chat.Server.IrcClient;
					} else if ( m_ircTextBox.Tag is ServerWindow ) {
						ircClient = (m_ircTextBox.Tag as ServerWindow).IrcClient;
					}

					if ( ircClient != null ) {
						if ( ( Control.ModifierKeys & Keys.Control ) == Keys.Control ) {
							ircClient.Rfc.Whois(text);
						} else {
							IrcUser user = ircClient.GetUser(text);
							if ( user != null ) {
								WriteNotice(user.Nick + ": " + user.Hostmask);
							}
						}
					}
				}
			}
		}

		protected override void LoadLanguage() {
			base.LoadLanguage();
		}
		#endregion

		#region Methods (Public)
		void Panel1_SizeChanged(object sender, EventArgs e) {
			UpdateConnectionStatusPosition();
		}

		/// <summary>
		/// Keeps an 8-pixel margin from the top and right edges of Panel1; the constructor's Left
		/// value is replaced here.
		/// </summary>
		void UpdateConnectionStatusPosition() {
			m_connectionStatusControl.Top = 8;
			m_connectionStatusControl.Left = m_textBoxContainer.Panel1.Width - m_connectionStatusControl.Width - 8;
		}

		public void UpdateStatusControl(ConnectionStatus status) {
			// Posts the call to the UI thread and returns at once, so a caller on another thread
			// does not wait for the badge to update.
			if ( InvokeRequired ) {				
				BeginInvoke(new UpdateStatusControlDelegate(UpdateStatusControl), new object[] { status });
				return;
			}

			try {
				m_connectionStatusControl.Status = status;
			} catch(Exception ex) {
				Trace.WriteLine(ex);
			}
		}

		public void SetSplitEnabled(bool enabled) {
			if ( InvokeRequired ) {
				BeginInvoke(new SetSplitEnabledDelegate(SetSplitEnabled), new object[] { enabled } );
				return;
			}

			try {
				// Returns early when the panel is already in the requested state, so the second
				// pane is neither re-copied nor cleared for nothing.
				if ( m_textBoxContainer.Panel2Collapsed == !enabled ) return;
				m_textBoxContainer.Panel2Collapsed = !enabled;

				if ( m_textBoxContainer.Panel2Collapsed ) {
					m_ircTextBox2.Clear();
				} else {
					// Opening the split fills the second pane with the main pane's current lines,
					// so both panes start with the same content.
					m_ircTextBox.CopyLinesTo(m_ircTextBox2);
				}
			} catch(Exception ex) {
				Trace.WriteLine(ex);
			}
		}

		public bool SplitEnabled {
			get { return !m_textBoxContainer.Panel2Collapsed; }
		}

		public void ToggleSplit() {
			SetSplitEnabled(!SplitEnabled);
		}


		private delegate void ClearDelegate();
		/// <summary>
		/// Empties both panes and resets the window's activity state; calls from other threads are
		/// posted to the UI thread.
		/// </summary>
		public void Clear() {
			if ( InvokeRequired ) {
				BeginInvoke(new ClearDelegate(Clear));
				return;
			}

			TextBox.Clear();
			TextBox2.Clear();

			OnActivity(ActivityType.Reset);
		}

		private Color InvertColor(Color c) {
			byte r = unchecked((byte) ~c.R);
			byte g = unchecked((byte) ~c.G);
			byte b = unchecked((byte) ~c.B);
			return Color.FromArgb(c.A, r, g, b);
		}

		private delegate void SetTopTextDelegate(string text);
		/// <summary>
		/// Replaces the information pane's text and centres all of it. An empty or null text leaves
		/// the pane empty, and FixTopIrcTextBox then shrinks its panel to zero height.
		/// </summary>
		public void SetTopText(string text) {
			if ( InvokeRequired ) {
				BeginInvoke(new SetTopTextDelegate(SetTopText), new object[] { text });
				return;
			}
			
			TopTextBox.Clear();
			if ( !String.IsNullOrEmpty(text) ) {
				TopTextBox.IrcAppendText(text);
				TopTextBox.SelectAll();
				TopTextBox.SelectionAlignment = HorizontalAlignment.Center;
			}
			FixTopIrcTextBox(); //Yes, this is not a silly move, call this eval twice!
			FixTopIrcTextBox();			  
		}

		/// <summary>
		/// Sets the panel's height to fit at most three lines of the top pane's font, plus the
		/// panel padding. With a font height of 13 and padding 4, two lines give 2*13+4+4 = 34
		/// pixels, and five lines are capped at 3*13+8 = 47. The height is first reset to 0, so an
		/// empty pane leaves the panel collapsed.
		/// </summary>
		void FixTopIrcTextBox() {
			m_topIrcTextBoxPanel.Height = 0;
			if (m_topIrcTextBox.TextLength > 0 ) {
				int lines = m_topIrcTextBox.LineCount;
				if (  lines > 3 ) {
					lines = 3;
				}
				int height = lines * m_topIrcTextBox.Font.Height;

				m_topIrcTextBoxPanel.Height = height + m_topIrcTextBoxPanel.Padding.Top + m_topIrcTextBoxPanel.Padding.Bottom;
				// The main text box is scrolled back to its newest line after the panel height
				// changes, because the change moves the top edge of the text box.
				m_ircTextBox.ScrollToBottom();
			}
		}


		/// <summary>
		/// Replaces "$0", "$1", … with the matching argv entry, in ascending index order, then
		/// forwards the result to OnInput(string). For example, "hi $0" with argv {"bob"} becomes
		/// "hi bob".
		/// </summary>
		public virtual void OnInput(string text, params string[] argv) {
			for (int i = 0; i < argv.Length; i++) {
				text = text.Replace("$" + i.ToString(), argv[i]);
			}

			OnInput(text);
		}

		/// <summary>
		/// Runs the script through this window's own engine, then runs that output through the
		/// shared engine while holding the shared engine's lock.
		/// </summary>
		public string RunScript(string script) {
			lock (XScriptMgr.Instance.XScript.SyncRoot) {
				return XScriptMgr.Instance.XScript.Run(m_xScript.Run(script));
			}
		}

		/// <summary>
		/// The base version only throws, so every subclass that accepts input has to override it.
		/// </summary>
		public virtual void OnInput(string text) {
			throw new Exception("Unimplemented function");
		}

		private void _TopIrcTextBox_TextChanged(object sender, EventArgs e) {
			FixTopIrcTextBox();
		}

		private void _TopIrcTextBox_SizeChanged(object sender, EventArgs e) {
			FixTopIrcTextBox();
		}

		public void ClearInputHistory() {
			this.inputHistory.Clear();
		}

		/// <summary>
		/// Trims the clipboard text and splits it on '\n'. If more than one line remains, the
		/// normal paste is cancelled and the text goes to the send dialog instead. Single-line and
		/// non-text pastes are left to the box.
		/// </summary>
		void InputBox_Paste(object sender, PasteEventArgs e) {
			if ( !e.DataObject.GetDataPresent(typeof(string)) )
				return;

			string data = (string)e.DataObject.GetData(typeof(string));
			data = data.Trim();
			string[] lines = data.Split('\n');

			if ( lines.Length > 1 ) {
				e.Cancel = true;
				ShowSendBox(data);
			}
		}

		private delegate void ShowSendBoxDelegate(string text);
		/// <summary>
		/// Shows an editable dialog with the text. An empty or cancelled result sends nothing. Once
		/// trimmed, anything over 10 lines needs a further Yes before the whole text goes to
		/// OnInput in one call. Exceptions are traced, not rethrown.
		/// </summary>
		public void ShowSendBox(string text) {
			try {
				if ( InvokeRequired ) {					
					BeginInvoke(new ShowSendBoxDelegate(ShowSendBox), new object[] { text });
					return;
				}

				MultiLineInputBox box = MultiLineInputBox.Create(
											_L.Get("Send the following text to %1?", this.TabText),
											_L.Get("Send"),
											text);
				if ( box.ShowDialog(this) != DialogResult.OK )
					return;
				text = box.InputText.Trim();
				if ( text.Length < 1 )
					return;

				string[] lines = text.Split('\n');
				if ( lines.Length > 10 ) {
					if ( MessageBox.Show(this, _L.Get("You are going to send %1 lines of text, continue?", lines.Length.ToString()),
						_L.Get("Confirm"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes )
						return;
				}

				OnInput(text);
			} catch(Exception ex) {
				Trace.WriteLine(ex);
			}
		}

		/// <summary>
		/// Return sends the line, Up and Down walk the history, and a set of Ctrl shortcuts insert
		/// formatting characters at the caret. Ctrl+K inserts "\x03" followed by the colour
		/// dialog's result, and the caret is placed after all of it. Any other key, including Ctrl
		/// combined with another modifier, returns before the history code runs.
		/// </summary>
		private void _InputBox_KeyDown(object sender, KeyEventArgs e) {
			try {
				if ( e.KeyCode == Keys.Return ) {
					e.Handled = true;
					string input = m_inputBox.Text.Trim();
					m_inputBox.Text = "";
					if ( input.Length < 1 )
						return;

					inputHistory.Add(input);
					// Drops the oldest entry once 101 are stored, so the list holds at most 100.
					// The position is then set one past the newest entry.
					if ( inputHistory.Count > 100 ) {
						inputHistory.RemoveAt(0);
					}
					inputHistoryPos = inputHistory.Count;

					OnInput(input);
					return;
				} else if ( e.KeyCode == Keys.Up ) {
					inputHistoryPos--;
				} else if ( e.KeyCode == Keys.Down ) {
					inputHistoryPos++;
				} else if ( e.Modifiers == Keys.Control ) {
					// Inserting rebuilds Text, which moves the caret, so the caret is restored
					// from sel after the insertion.
					int sel = m_inputBox.SelectionStart;
					if ( e.KeyCode == Keys.K ) {
						Point p = m_inputBox.PointToScreen(Point.Empty);
						string s = ColorDialog.Show(m_inputBox, p, true);
						m_inputBox.Text = m_inputBox.Text.Insert(sel, "\x03" + s);
						sel += s.Length;
					} else if ( e.KeyCode == Keys.I ) {
						ShowSendBox(String.Empty);
						return;
					} else if ( e.KeyCode == Keys.R ) {
						m_inputBox.Text = m_inputBox.Text.Insert(sel, "\x16");
					} else if ( e.KeyCode == Keys.B ) {
						m_inputBox.Text = m_inputBox.Text.Insert(sel, "\x02");
					} else if ( e.KeyCode == Keys.N ) {
						m_inputBox.Text = m_inputBox.Text.Insert(sel, "\x0F");
					} else if ( e.KeyCode == Keys.U ) {
						m_inputBox.Text = m_inputBox.Text.Insert(sel, "\x1F");
					} else {
						return;
					}
					m_inputBox.SelectionStart = sel + 1;
					m_inputBox.SelectionLength = 0;
					return;
				} else {
					return; //Skip the inputHistoryPos change
				}

				// Clamps the position into 0..Count. With history {"a","b"} and position 2: Up
				// shows "b", then "a", and further Up stays on "a". Down goes back to "b", then
				// shows an empty box, which repeats at the end.
				if ( inputHistoryPos > inputHistory.Count )
					inputHistoryPos = inputHistory.Count;
				else if ( inputHistoryPos < 0 )
					inputHistoryPos = 0;

				if ( inputHistoryPos == inputHistory.Count ) {
					m_inputBox.Text = ""; //Input history used fully
				} else if ( inputHistoryPos < inputHistory.Count ) {
					m_inputBox.Text = inputHistory[inputHistoryPos];
				}
			} catch(Exception ex) {
				PrintError("Exception: " + ex.ToString());
			}
		}
		#endregion


		#region DesignerVariables
		/// <summary>
		/// The Fill-docked container is added before the bottom input box and the top panel.
		/// WinForms docks later-added controls first, so the container gets whatever space those
		/// two leave.
		/// </summary>
		private void InitializeComponent() {
      this.m_inputBox = new Welsabex.Forms.TextBox2();
      this.m_textBoxContainer = new System.Windows.Forms.SplitContainer();
      this.m_ircTextBox = new LannoDor.IrcTextBox();
      this.m_ircTextBox2 = new LannoDor.IrcTextBox();
      this.m_topIrcTextBoxPanel = new System.Windows.Forms.Panel();
      this.m_topIrcTextBox = new LannoDor.IrcTextBox();
      this.m_textBoxContainer.Panel1.SuspendLayout();
      this.m_textBoxContainer.Panel2.SuspendLayout();
      this.m_textBoxContainer.SuspendLayout();
      this.m_topIrcTextBoxPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_inputBox
      // 
      this.m_inputBox.CanPaste = true;
      this.m_inputBox.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.m_inputBox.Location = new System.Drawing.Point(0, 593);
      this.m_inputBox.Name = "m_inputBox";
      this.m_inputBox.Size = new System.Drawing.Size(704, 20);
      this.m_inputBox.TabIndex = 1;
      this.m_inputBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this._InputBox_KeyDown);
      // 
      // m_textBoxContainer
      // 
      this.m_textBoxContainer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_textBoxContainer.Location = new System.Drawing.Point(0, 42);
      this.m_textBoxContainer.Name = "m_textBoxContainer";
      this.m_textBoxContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // m_textBoxContainer.Panel1
      // 
      this.m_textBoxContainer.Panel1.Controls.Add(this.m_ircTextBox);
      // 
      // m_textBoxContainer.Panel2
      // 
      this.m_textBoxContainer.Panel2.Controls.Add(this.m_ircTextBox2);
      this.m_textBoxContainer.Size = new System.Drawing.Size(704, 551);
      this.m_textBoxContainer.SplitterDistance = 275;
      this.m_textBoxContainer.TabIndex = 106;
      // 
      // m_ircTextBox
      // 
      this.m_ircTextBox.AutoCopySelection = true;
      this.m_ircTextBox.BackColor = System.Drawing.SystemColors.Window;
      this.m_ircTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_ircTextBox.EnableRichTextBoxLinks = true;
      this.m_ircTextBox.Location = new System.Drawing.Point(0, 0);
      this.m_ircTextBox.MaxLines = 512;
      this.m_ircTextBox.Name = "m_ircTextBox";
      this.m_ircTextBox.Size = new System.Drawing.Size(704, 275);
      this.m_ircTextBox.TabIndex = 105;
      this.m_ircTextBox.Text = "";
      this.m_ircTextBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this._IrcTextBox_MouseDown);
      // 
      // m_ircTextBox2
      // 
      this.m_ircTextBox2.AutoCopySelection = true;
      this.m_ircTextBox2.BackColor = System.Drawing.SystemColors.Window;
      this.m_ircTextBox2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_ircTextBox2.EnableRichTextBoxLinks = true;
      this.m_ircTextBox2.Location = new System.Drawing.Point(0, 0);
      this.m_ircTextBox2.MaxLines = 512;
      this.m_ircTextBox2.Name = "m_ircTextBox2";
      this.m_ircTextBox2.Size = new System.Drawing.Size(704, 272);
      this.m_ircTextBox2.TabIndex = 0;
      this.m_ircTextBox2.Text = "";
      this.m_ircTextBox2.MouseDown += new System.Windows.Forms.MouseEventHandler(this._IrcTextBox_MouseDown);
      // 
      // m_topIrcTextBoxPanel
      // 
      this.m_topIrcTextBoxPanel.Controls.Add(this.m_topIrcTextBox);
      this.m_topIrcTextBoxPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_topIrcTextBoxPanel.Location = new System.Drawing.Point(0, 0);
      this.m_topIrcTextBoxPanel.Name = "m_topIrcTextBoxPanel";
      this.m_topIrcTextBoxPanel.Padding = new System.Windows.Forms.Padding(4);
      this.m_topIrcTextBoxPanel.Size = new System.Drawing.Size(704, 42);
      this.m_topIrcTextBoxPanel.TabIndex = 104;
      // 
      // m_topIrcTextBox
      // 
      this.m_topIrcTextBox.AutoCopySelection = true;
      this.m_topIrcTextBox.BackColor = System.Drawing.SystemColors.Control;
      this.m_topIrcTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.m_topIrcTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_topIrcTextBox.EnableRichTextBoxLinks = true;
      this.m_topIrcTextBox.Location = new System.Drawing.Point(4, 4);
      this.m_topIrcTextBox.MaxLines = 512;
      this.m_topIrcTextBox.Name = "m_topIrcTextBox";
      this.m_topIrcTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
      this.m_topIrcTextBox.Size = new System.Drawing.Size(696, 34);
      this.m_topIrcTextBox.TabIndex = 102;
      this.m_topIrcTextBox.Text = "";
      this.m_topIrcTextBox.TextChanged += new System.EventHandler(this._TopIrcTextBox_TextChanged);
      this.m_topIrcTextBox.SizeChanged += new System.EventHandler(this._TopIrcTextBox_SizeChanged);
      // 
      // TextWindow
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.BackColor = System.Drawing.SystemColors.Control;
      this.ClientSize = new System.Drawing.Size(704, 613);
      this.Controls.Add(this.m_textBoxContainer);
      this.Controls.Add(this.m_inputBox);
      this.Controls.Add(this.m_topIrcTextBoxPanel);
      this.Name = "TextWindow";
      this.TabText = "TextWindow";
      this.Text = "TextWindow";
      this.Load += new System.EventHandler(this.TextWindow_Load);
      this.Enter += new System.EventHandler(this.TextWindow_Enter);
      this.m_textBoxContainer.Panel1.ResumeLayout(false);
      this.m_textBoxContainer.Panel2.ResumeLayout(false);
      this.m_textBoxContainer.ResumeLayout(false);
      this.m_topIrcTextBoxPanel.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

		}
		#endregion

		#region Properties
		#region Themeable
		public Form Creator {
			get { return m_creator; }
			set { m_creator = value; }
		}

		/// <summary>
		/// The Theme attributes tag each exposed control with a key string; these getters only
		/// return the underlying control.
		/// </summary>
		[Theme("ConnectionStatusControl")]
		public ConnectionStatusControl ConnectionStatusControl {
			get { return m_connectionStatusControl; }
		}

		[Theme("TextBox")]
		public IrcTextBox TextBox {
			get { return m_ircTextBox; }
		}

		[Theme("TextBox2")]
		public IrcTextBox TextBox2 {
			get { return m_ircTextBox2; }
		}

		[Theme("TopTextBox")]
		public IrcTextBox TopTextBox {
			get { return m_topIrcTextBox; }
		}

		[Theme("InputBox")]
		public Welsabex.Forms.TextBox2 InputBox {
			get { return m_inputBox; }
		}

		[Theme("TextBoxContainer")]
		public SplitContainer TextBoxContainer {
			get { return m_textBoxContainer; }
		}

		[Theme("TopTextBoxPanel")]
		public Panel TopTextBoxPanel {
			get { return m_topIrcTextBoxPanel; }
		}
		#endregion
		#endregion

		#region Methods (private)
		protected override void OnResizeEnd(EventArgs e) {
			base.OnResizeEnd(e);
			// Both panes are scrolled back to their newest line once a resize is done.
			TextBox.ScrollToBottom();
			TextBox2.ScrollToBottom();
		}

		#region ContextMenu handlers
		/// <summary>
		/// Adds items to the window menu before the base class handles it. These are a toggle that
		/// shows or hides the information panel (ticked while hidden), the split toggle, relative
		/// zoom steps of ±0.1, fixed zoom levels, and Clear.
		/// </summary>
		protected override void OnContextMenuCreated(ContextMenuCreatedEventArgs e) {
			ContextMenuStrip cms = e.Menu;

			cms.Items.Add("-");
			ToolStripMenuItem toolStripMenuItem;

			toolStripMenuItem = (ToolStripMenuItem) cms.Items.Add(_L.Get("Hide information panel"), null,
				 delegate(object _s, EventArgs _e) { TopTextBoxPanel.Visible = !TopTextBoxPanel.Visible;
			 });
			toolStripMenuItem.Checked = !TopTextBoxPanel.Visible;


			toolStripMenuItem = (ToolStripMenuItem) cms.Items.Add(_L.Get("Split"), null,
				 delegate(object _s, EventArgs _e) {
					 ToggleSplit();
				 });
			toolStripMenuItem.Checked = SplitEnabled;

			toolStripMenuItem = (ToolStripMenuItem) cms.Items.Add(_L.Get("Zoom"));
			toolStripMenuItem.DropDownItems.Add(_L.Get("Zoom in"), null, delegate(object _s, EventArgs _e) {
				Zoom(0.1f);
			});
			toolStripMenuItem.DropDownItems.Add(_L.Get("Zoom out"), null, delegate(object _s, EventArgs _e) {
				Zoom(-0.1f);
			});
			toolStripMenuItem.DropDownItems.Add("-");

			// Ten fixed levels from 25% to 250% in steps of 25. The item matching the main pane's
			// zoom, truncated to a whole percent, is ticked; a factor of 1.0 ticks "100%".
			for ( int i=25; i <= 250; i += 25 ) {
				ToolStripMenuItem zoomMenuItem = (ToolStripMenuItem)toolStripMenuItem.DropDownItems.Add(i + "%", null, 
					new EventHandler(zoomMenuItem_Click));
				zoomMenuItem.Tag = i;
				zoomMenuItem.Checked = ( (int)( TextBox.ZoomFactor * 100.0f) == i );
			}

			cms.Items.Add("-");
			toolStripMenuItem = (ToolStripMenuItem) cms.Items.Add(_L.Get("Clear"), null,
				 delegate(object _s, EventArgs _e) {
					 Clear();
				 });

			base.OnContextMenuCreated(e);
		}

		private void zoomMenuItem_Click(object sender, EventArgs e) {
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			// The Tag holds the whole percent set above; for example, 75 becomes a zoom factor of
			// 0.75.
			int zoomAsInt = (int)menuItem.Tag;
			ZoomTo(zoomAsInt * 0.01f);
		}
		#endregion

		/// <summary>
		/// Right-click in either lower pane builds a fresh window menu and opens it at the click
		/// point inside the clicked pane.
		/// </summary>
		private void _IrcTextBox_MouseDown(object sender, MouseEventArgs e)
{
	if ( e.Button == MouseButtons.Right ) {
		ContextMenuStrip contextMenu = CreateWindowContextMenuStrip();
		if ( contextMenu != null ) {
			contextMenu.Show((sender as IrcTextBox), e.X, e.Y);
		}
	}
}

		private void TextWindow_Enter(object sender, EventArgs e) {
			OnActivity(ActivityType.Reset);
			TextBox.ScrollToBottom();
		}

		private void TextWindow_Load(object sender, EventArgs e) {
			// Starts every window with the split closed, whatever the designer layout says.
			m_textBoxContainer.Panel2Collapsed = true;
		}
		#endregion

		#region Methods (public)
		public void Zoom(float delta) {
			ZoomTo(TextBox.ZoomFactor + delta);
		}

		/// <summary>
		/// Zooms the main pane, then copies the factor it ended up with to the second pane so both
		/// panes match.
		/// </summary>
		public void ZoomTo(float zoom) {
			TextBox.ZoomTo(zoom);
			TextBox2.ZoomFactor = TextBox.ZoomFactor;
		}

		public void WriteLine(string text) {
			Print(text);
		}

		public void WriteError(string text) {
			PrintError(text);
		}

		public void WriteNotice(string text) {
			PrintNotice(text);
		}

		public bool SearchFor(Regex regex) {
			return TextBox.SearchFor(regex);
		}
		#endregion

		#region Printing methods
		delegate void UpdateStatusControlDelegate(ConnectionStatus status);
		delegate void SetSplitEnabledDelegate(bool enabled);
		#region HelperFunctions
		/// <summary>
		/// Returns the user's channel prefix only when a channel is given, the profile option
		/// "Activity.PrefixNicks" is on (default true), and the client knows the user in that
		/// channel. Otherwise it returns an empty string, for example for a null channel.
		/// </summary>
		protected string GetNickChanPrefix(string channel, string nick, IrcClient ircClient) {
			if ( channel != null && MainForm.Instance.Profile.GetBool("Activity.PrefixNicks", true) ) {
				IrcChannelUser user = ircClient.GetChannelUser(channel, nick);
				if ( user != null ) {
					return user.Prefix;
				}
			}
			return "";
		}

		/// <summary>
		/// Get user@host from event
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		protected string GetShortMask(IrcEventArgs e) {
			// Any exception while reading the event data, such as missing Data, gives the fixed
			// fallback mask instead of an error.
			try {
				return e.Data.Ident + "@" + e.Data.Host;
			} catch {
				return "?!?@?";
			}
		}

		protected string GetShortMask(IrcUser user) {
			return user.Ident + "@" + user.Host;
		}
		#endregion
		public void Print(string message) {
			// Export and Run must happen under the same lock. Otherwise another thread's Export
			// could replace eMessage before this style's Format script reads it.
			lock ( _xs.SyncRoot ) {
				LineStyle style = LineStyles.Normal;
				_xs.Export("eMessage", message);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}

		public void PrintError(string message) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = LineStyles.Error;
				_xs.Export("eMessage", message);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}

		public void PrintNotice(string message) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = LineStyles.Notice;
				_xs.Export("eNotice", message);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}

		/// <summary>
		/// Prints the WHOIS reply as separate notice lines. SignOn is read as a Unix timestamp and
		/// Idle as seconds; for example, 3725 seconds prints as 01:02:05. Zero or negative values
		/// skip those two lines.
		/// </summary>
		public void PrintWhoIs(WhoIsEventArgs e) {
			PrintNotice("Whois " + e.Nick);
			PrintNotice("User: " + e.User);
			PrintNotice("Host: " + e.Hostname);
			PrintNotice("Server: " + e.Server);
			PrintNotice("Channels: " + e.Channels);
			if ( e.IsOperator )
				PrintNotice("Is an IRC operator");

			if ( e.SignOn > 0 ) {
				DateTime signonDT = Util.FromUnixTimeStamp(e.SignOn);
				PrintNotice("Signed on: " + signonDT.ToShortDateString() + " " + signonDT.ToShortTimeString());
			}
			if ( e.Idle > 0 ) {
				TimeSpan idle = new TimeSpan(0, 0, e.Idle);
				PrintNotice("Idle: " + idle.ToString());
			}
		}

		public void PrintCtcpRequest(CtcpEventArgs e) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = LineStyles.CtcpRequest;
				_xs.Export("eWho", e.Who);
				_xs.Export("eCmd", e.Command);
				_xs.Export("eMessage", e.Message);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}

		public void PrintCtcpReply(CtcpEventArgs e) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = LineStyles.CtcpReply;
				_xs.Export("eWho",e.Who);
				_xs.Export("eCmd", e.Command);
				_xs.Export("eMessage", e.Message);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}

		public void PrintOutgoingCtcpRequest(CtcpEventArgs e) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = LineStyles.OutgoingCtcpRequest;
				_xs.Export("eWho", e.Who);
				_xs.Export("eTarget", e.Data.Channel);
				_xs.Export("eCmd", e.Command);
				_xs.Export("eMessage", e.Message);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}

		public void PrintOutgoingCtcpReply(CtcpEventArgs e) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = LineStyles.OutgoingCtcpReply;
				_xs.Export("eWho", e.Who);
				_xs.Export("eTarget", e.Data.Channel);
				_xs.Export("eCmd", e.Command);
				_xs.Export("eMessage", e.Message);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}

		/// <summary>
		/// Exports the message under both eNotice and eMessage, so the notice style's Format script
		/// can use either name.
		/// </summary>
		public void PrintNotice(QueryNoticeEventArgs e, bool outgoing) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = (outgoing) ? LineStyles.OutgoingQueryNotice : LineStyles.QueryNotice;
				_xs.Export("eWho", e.Who);
				_xs.Export("eNotice", e.Message);
				_xs.Export("eMessage", e.Message);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}

		/// <summary>
		/// Activity is raised after the lock is released, and only for incoming messages, so the
		/// user's own lines do not mark the window as active.
		/// </summary>
		public void PrintMessage(QueryMessageEventArgs e, bool outgoing) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = ( outgoing ) ? LineStyles.OutgoingQueryMessage : LineStyles.QueryMessage;
				_xs.Export("eWho", e.Who);
				_xs.Export("eMessage", e.Message);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}

			if ( !outgoing )
				OnActivity(ActivityType.Message);
		}

		public void PrintMessage(string who, string message, bool outgoing) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = ( outgoing ) ? LineStyles.OutgoingQueryMessage : LineStyles.QueryMessage;
				_xs.Export("eWho", who);
				_xs.Export("eMessage", message);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}

			if ( !outgoing )
				OnActivity(ActivityType.Message);
		}

		public void PrintAction(QueryActionEventArgs e, bool outgoing) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = ( outgoing ) ? LineStyles.OutgoingQueryAction : LineStyles.QueryAction;
				_xs.Export("eWho", e.Who);
				_xs.Export("eAction", e.Action);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}

			if ( !outgoing )
				OnActivity(ActivityType.Action);
		}

		/// <summary>
		/// target can be null, for example outside a channel; eWhoMode is then empty.
		/// </summary>
		public void PrintQuit(QuitEventArgs e, string target) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = LineStyles.Quit;
				_xs.Export("eWho", e.Who);
				_xs.Export("eWhoMode", GetNickChanPrefix(target, e.Who, e.IrcClient));
				_xs.Export("eHostmask", GetShortMask(e));
				_xs.Export("eMessage", e.Message);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}

		public void PrintKick(KickEventArgs e) {
			lock ( _xs.SyncRoot ) {
				// The kicked user's ident@host is used when the client knows them; otherwise
				// eHostmask falls back to the bare nick.
				IrcUser user = e.IrcClient.GetUser(e.Whom);

				LineStyle style = LineStyles.Kick;
				_xs.Export("eWho", e.Who);
				_xs.Export("eWhoMode", GetNickChanPrefix(e.Channel, e.Who, e.IrcClient));
				_xs.Export("eWhom", e.Whom);
				_xs.Export("eWhomMode", GetNickChanPrefix(e.Channel, e.Whom, e.IrcClient));
				_xs.Export("eChannel", e.Channel);
				_xs.Export("eHostmask", user != null ? GetShortMask(user) : e.Whom);
				_xs.Export("eMessage", e.Message);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}

		public void PrintPart(PartEventArgs e) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = LineStyles.Part;
				_xs.Export("eWho", e.Who);
				_xs.Export("eWhoMode", GetNickChanPrefix(e.Channel, e.Who, e.IrcClient));
				_xs.Export("eChannel", e.Channel);
				_xs.Export("eHostmask", GetShortMask(e));
				_xs.Export("eMessage", e.Message);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}

		public void PrintTopic(ChannelTopicEventArgs e) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = LineStyles.Topic;
				_xs.Export("eTopic", e.Topic);
				_xs.Export("eChannel", e.Channel);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}

		public void PrintTopicNotSet(IrcEventArgs e) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = LineStyles.TopicNotSet;
				_xs.Export("eChannel", e.Data.Channel);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}

		public void PrintTopicChanged(ChannelTopicChangedEventArgs e) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = LineStyles.TopicChanged;
				_xs.Export("eWho", e.Who);
				_xs.Export("eWhoMode", GetNickChanPrefix(e.Channel, e.Who, e.IrcClient));
				_xs.Export("eTopic", e.Topic);
				_xs.Export("eChannel", e.Channel);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}

		public void PrintTopicSetBy(ChannelTopicSetByEventArgs e) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = LineStyles.TopicSetBy;
				_xs.Export("eWho", e.Who);
				_xs.Export("eChannel", e.Channel);
				_xs.Export("eTimeStamp", e.TimeStamp.ToString());
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}

		public void PrintJoin(JoinEventArgs e) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = LineStyles.Join;
				_xs.Export("eWho", e.Who);
				_xs.Export("eHostmask", GetShortMask(e));
				_xs.Export("eChannel", e.Channel);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}

		public void PrintChannelMode(ChannelModeChangedEventArgs e) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = LineStyles.ChannelModeChanged;
				_xs.Export("eWho", e.Who);
				_xs.Export("eWhoMode", GetNickChanPrefix(e.Channel, e.Who, e.IrcClient));
				_xs.Export("eMode", e.Mode);
				_xs.Export("eChannel", e.Channel);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}

		public void PrintNickChanged(NickChangedEventArgs e) {
			lock ( _xs.SyncRoot ) {
				LineStyle style = LineStyles.NickChanged;
				_xs.Export("eOldNick", e.OldNick);
				_xs.Export("eNewNick", e.NewNick);
				TextBox.IrcAppendLine(_xs.Run(style.Format), style.ForeColor, style.BackColor);
			}
		}
		#endregion
	}
}
