/*
 * A base for dockable document windows: each instance hides rather than disposes on close,
 * attaches to the main form as MDI parent, and announces its creation and closing through static
 * events. On load it registers a style callback with StyledControlMgr and applies the profile
 * theme, and it re-runs LoadLanguage whenever the language reloads. Both registrations are undone
 * when the window closes. Context menus are built by letting static-event subscribers fill the
 * menu and a Tools submenu before a Close item is appended. Closing can ask for confirmation,
 * either through BaseWindowClosing handlers or a Yes/No box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Welsabex.Common.Localization;

namespace LannoDor.Forms {
	public class BaseWindow : DockContent, IBaseWindow {
		#region Public Events

		public event EventHandler<BaseWindowActivityEventArgs> Activity;
		public event EventHandler<BaseWindowClosingEventArgs> BaseWindowClosing;

		public static event EventHandler BaseWindowCreated;
		public static event EventHandler BaseWindowClosed;

		/// <summary>
		/// Handler exceptions are caught and traced, so a failing subscriber cannot break
		/// construction of the window.
		/// </summary>
		private static void OnBaseWindowCreated(object sender, EventArgs e) {
			try {
				if (BaseWindowCreated != null)
					BaseWindowCreated(sender, e);
			} catch (Exception ex) {
				Trace.WriteLine(ex);
			}
		}
		private static void OnBaseWindowClosed(object sender, EventArgs e) {
			try {
				if (BaseWindowClosed != null) BaseWindowClosed(sender, e);
			} catch (Exception ex) {
				Trace.WriteLine(ex);
			}
		}

		/// <summary>
		/// Occurs when creating a context menu
		/// </summary>
		public static event ContextMenuCreatedEventHandler ContextMenuCreated;

		/// <summary>
		/// Occurs when creating a window context menu.
		/// </summary>
		public static event ContextMenuCreatedEventHandler WindowContextMenuCreated;

		/// <summary>
		/// Both static events receive the same args, so subscribers of either add to the same strip
		/// and Tools item. Exceptions here are not caught.
		/// </summary>
		protected virtual void OnContextMenuCreated(ContextMenuCreatedEventArgs e) {
			if (ContextMenuCreated != null)
				ContextMenuCreated(this, e);
			if (WindowContextMenuCreated != null)
				WindowContextMenuCreated(this, e);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Default tab colours, each exposed through a property tagged with a Theme key name.
		/// </summary>
		private Color m_unreadTabForeColor = Color.Blue;
		[Theme("UnreadTabForeColor")]
		public Color UnreadTabForeColor {
			get { return m_unreadTabForeColor; }
			set { m_unreadTabForeColor = value; }
		}

		private Color m_unreadTabBackColor = Color.Transparent;
		[Theme("UnreadTabBackColor")]
		public Color UnreadTabBackColor {
			get { return m_unreadTabBackColor; }
			set { m_unreadTabBackColor = value; }
		}

		private Color m_highlightTabForeColor = Color.Black;
		[Theme("HighlightTabForeColor")]
		public Color HighlightTabForeColor {
			get { return m_highlightTabForeColor; }
			set { m_highlightTabForeColor = value; }
		}

		private Color m_highlightTabBackColor = Color.Red;
		[Theme("HighlightTabBackColor")]
		public Color HighlightTabBackColor {
			get { return m_highlightTabBackColor; }
			set { m_highlightTabBackColor = value; }
		}

		private Color m_messageTabForeColor = Color.Red;
		[Theme("MessageTabForeColor")]
		public Color MessageTabForeColor {
			get { return m_messageTabForeColor; }
			set { m_messageTabForeColor = value; }
		}

		private Color m_messageTabBackColor = Color.Transparent;
		[Theme("MessageTabBackColor")]
		public Color MessageTabBackColor {
			get { return m_messageTabBackColor; }
			set { m_messageTabBackColor = value; }
		}

		private Color m_actionTabForeColor = Color.Red;
		[Theme("ActionTabForeColor")]
		public Color ActionTabForeColor {
			get { return m_actionTabForeColor; }
			set { m_actionTabForeColor = value; }
		}

		private Color m_actionTabBackColor = Color.Transparent;
		[Theme("ActionTabBackColor")]
		public Color ActionTabBackColor {
			get { return m_actionTabBackColor; }
			set { m_actionTabBackColor = value; }
		}

		// The tab colours while the window is not in front, set from its activity by the server
		// list (stock DockPanelSuite 3.1.1 has no such members; the theme's tab strip reads them).
		private Color m_inactiveTabForeColor;
		public Color InactiveTabForeColor {
			get { return m_inactiveTabForeColor; }
			// Invalidate(true) repaints the pane and its child controls, so a new colour shows at
			// once.
			set { m_inactiveTabForeColor = value; if ( Pane != null ) Pane.Invalidate(true); }
		}

		private Color m_inactiveTabBackColor;
		public Color InactiveTabBackColor {
			get { return m_inactiveTabBackColor; }
			set { m_inactiveTabBackColor = value; if ( Pane != null ) Pane.Invalidate(true); }
		}

		/// <summary>
		/// When true, FormClosing asks before closing; it is cleared after a confirmed close or by
		/// Close(true).
		/// </summary>
		private bool m_confirmClose = false;
		protected bool ConfirmClose {
			get { return m_confirmClose; }
			set { m_confirmClose = value; }
		}

		#endregion

		private System.ComponentModel.Container components;

		public BaseWindow() {
			InitializeComponent();

			// With HideOnClose the window is hidden instead of disposed, so the instance can be
			// shown again.
			HideOnClose = true;

			MdiParent = MainForm.Instance;

			// The event args are null, so subscribers must not read them.
			OnBaseWindowCreated(this, null);
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent() {
			this.SuspendLayout();
			// 
			// BaseWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(648, 453);
			this.Name = "BaseWindow";
			this.TabText = "BaseWindow";
			this.Text = "BaseWindow";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BaseWindow_FormClosed);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BaseWindow_FormClosing);
			this.Load += new System.EventHandler(this.BaseWindow_Load);
			this.ResumeLayout(false);

		}

		public void Flash() {
			// Calls from other threads are queued onto the UI thread with BeginInvoke and return
			// without waiting. Under an MDI parent the parent is flashed, otherwise this window.
			if (InvokeRequired) {
				BeginInvoke(new FlashDelegate(Flash));
			} else {
				if (MdiParent == null) {
					Util.FlashWindow(this, false);
				} else {
					Util.FlashWindow(MdiParent, false);
				}
			}
		}
		private delegate void FlashDelegate();

		/// <summary>
		/// Like Flash(), but passes the count, a zero rate and FlashOptions.All to
		/// Util.FlashWindowEx.
		/// </summary>
		public void Flash(int count) {
			if (InvokeRequired) {
				BeginInvoke(new FlashDelegate2(Flash), count);
			} else {
				if (MdiParent == null) {
					Util.FlashWindowEx(this, count, 0, FlashOptions.All);
				} else {
					Util.FlashWindowEx(MdiParent, count, 0, FlashOptions.All);
				}
			}
		}
		private delegate void FlashDelegate2(int count);

		public virtual ContextMenuStrip CreateWindowContextMenuStrip() {
			return CreateContextMenuStrip();
		}

		public virtual ContextMenuStrip CreateContextMenuStrip() {
			ContextMenuStrip strip = new ContextMenuStrip();
			ToolStripMenuItem tools = new ToolStripMenuItem(
				_L.Get("Tools")
			);

			OnContextMenuCreated(new ContextMenuCreatedEventArgs(this, strip, tools));

			// A separator is appended only when subscribers added items and the last one is not
			// already a separator. For example, two items added to the strip and one to Tools
			// give: item, item, separator, Tools, separator, Close. With nothing added, the menu
			// holds only Close.
			if (strip.Items.Count > 0 && !(strip.Items[strip.Items.Count - 1] is ToolStripSeparator))
				strip.Items.Add("-");

			if (tools != null && tools.DropDownItems.Count > 0) {
				strip.Items.Add(tools);
				strip.Items.Add("-");
			}

			ToolStripMenuItem it = (ToolStripMenuItem)strip.Items.Add(
				_L.Get("Close")
			);
			it.Click += new EventHandler(Close_Click);

			return strip;
		}

		private void Close_Click(object sender, EventArgs e) {
			Close();
		}

		public void Close(bool force) {
			// Clearing the flag first makes FormClosing skip the confirmation.
			if (force) m_confirmClose = false;
			Close();
		}

		public virtual void SetActive() {
			OnActivity(ActivityType.Reset);
		}

		/// <summary>
		/// Exceptions from Activity handlers are traced, not rethrown.
		/// </summary>
		protected virtual void OnActivity(ActivityType type) {
			try {
				if (Activity != null) Activity(this, new BaseWindowActivityEventArgs(this, type));
			} catch (Exception ex) {
				Trace.WriteLine(ex);
			}
		}

		private void LoadStyleInternal() {
			// Reads the theme at each call, so a callback from StyledControlMgr applies the
			// current profile theme.
			Theme t = MainForm.Instance.Profile.Theme;
			t.LoadComponentStyle(this);
		}

		private void BaseWindow_FormClosed(object sender, FormClosedEventArgs e) {
			// Removes the callback added in BaseWindow_Load, so a closed window is no longer
			// restyled.
			StyledControlMgr.Instance.Remove(LoadStyleInternal);
			OnBaseWindowClosed(this, null);
		}

		private void BaseWindow_Load(object sender, EventArgs e) {
			if (MainForm.Instance == null) return;
			StyledControlMgr.Instance.Add(LoadStyleInternal);
			LoadStyleInternal();
		}

		private void BaseWindow_FormClosing(object sender, FormClosingEventArgs e) {
			if (!m_confirmClose) return;
			// Closing because the MDI parent or owner is closing never prompts.
			if (e.CloseReason == CloseReason.MdiFormClosing || e.CloseReason == CloseReason.FormOwnerClosing)
				return;
			bool cancel = false;
			// When BaseWindowClosing has subscribers, they decide through ev.Cancel and no message
			// box is shown. Otherwise answering No cancels.
			if (BaseWindowClosing != null) {
				BaseWindowClosingEventArgs ev = new BaseWindowClosingEventArgs();
				BaseWindowClosing(this, ev);
				cancel = ev.Cancel;
			} else {
				cancel = (MessageBox.Show(
					this,
					_L.Get("Close this window?"),
					_L.Get("Confirm"),
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question) == DialogResult.No);
			}
			if (cancel) {
				e.Cancel = true;
				return;
			}
			// Cleared so that, after a confirmed close, the hidden window does not ask again the
			// next time it is closed.
			m_confirmClose = false;
		}

		protected virtual void LoadLanguage() {
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// Paired with the removal in OnClosed. Removing a new delegate works because delegates
			// with the same target and method compare equal.
			Language.Instance.Loaded += new EventHandler(Language_Loaded);
			LoadLanguage();
		}

		protected override void OnClosed(EventArgs e) {
			Language.Instance.Loaded -= new EventHandler(Language_Loaded);
			base.OnClosed(e);
		}

		void Language_Loaded(object sender, EventArgs e) {
			LoadLanguage();
		}

		/// <summary>
		/// Marks the window active once it is shown, raising Activity with Reset.
		/// </summary>
		public void ShowDocument(WeifenLuo.WinFormsUI.Docking.DockPanel dockPanel) {
			MainForm.Instance.ShowDocument(this, dockPanel);
			SetActive();
		}

		#region IBaseWindow Members

		void IBaseWindow.Close() {
			Close();
		}

		#endregion
	}
}
