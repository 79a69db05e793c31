/*
 * Shows channel messages and actions from every server in a borderless, topmost, translucent
 * window placed at the bottom-right of the working area. The form follows server add and remove
 * events from ServerMgr and, for each server, subscribes to its IRC client's channel events. Each
 * event is handled on the UI thread, where a bold timestamped line is appended and old lines are
 * trimmed. A user-activity hook drives visibility: the form hides while the reported mouse point
 * is over its remembered rectangle, and outside it opacity grows with distance up to the default.
 * Holding left control turns hiding off.
 */
#define TRACE

using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

using LannoDor;
using Welsabex.Win32;
using LannoDor.Forms;

[Serializable]
public class ChanMonExForm : System.Windows.Forms.Form {

	protected bool autoHide = true;
	protected Keys autoHideOverrideKey = Keys.LControlKey;

	protected IrcTextBox textBox = null;
	protected ContextMenu contextMenu = new ContextMenu();
	protected UserActivityHook userActivityHook = new UserActivityHook(true, true);
	protected ArrayList servers = new ArrayList();
	/// <summary>
	/// Last normal-state position and size, which form the rectangle the mouse handler tests. They
	/// stay Empty until the first location change.
	/// </summary>
	protected Point location = Point.Empty;
	protected Size size = Size.Empty;
	protected Button button = new Button();

	protected double defaultOpacity = 0.75;
	/// <summary>
	/// Number of lines AutoClear keeps, plus one extra allowed for a leading empty line.
	/// </summary>
	protected int lineCount = 16;
	protected Color transparencyKey = Color.Transparent;
	protected Point mouseDownPos = Point.Empty;
	
	public ChanMonExForm() : base() {
		// set these before width/height, so that if the form is placed against a border
		// it does not try to resize itself (win98)
		TransparencyKey = transparencyKey;
		Width = 600;
		Height = 200;

		Opacity = defaultOpacity;
		TopMost = true;
		
		Text = "ChanMonEx";
		FormBorderStyle = FormBorderStyle.None;
		ShowInTaskbar = false;

		// wire up events required to maintain the location/size memory
		LocationChanged += self_LocationChanged;
		SizeChanged += self_SizeChanged;

		Load += self_Load;
		Closed += self_Closed;
				
		#region Context Menu
		contextMenu.MenuItems.Add("Close", close_Click);
		#endregion
		
		#region Text Area
		textBox = new IrcTextBox();
		textBox.BackColor = SystemColors.Control;
		textBox.ForeColor = Color.Black;
		textBox.Font = new Font(SystemFonts.SmallCaptionFont, FontStyle.Bold );
		textBox.BorderStyle = BorderStyle.None;
		textBox.ReadOnly = true;
		textBox.ContextMenu = contextMenu;
		textBox.Dock = DockStyle.Fill;

		textBox.MouseEnter += textBox_MouseEnter;
		textBox.MouseLeave += textBox_MouseLeave;
		textBox.MouseDown += textBox_MouseDown;
		textBox.MouseMove += textBox_MouseMove;
		textBox.MouseUp += textBox_MouseUp;
		textBox.Enter += textBox_Enter;
		#endregion
		
		// The off-screen button serves only as a focus target for textBox_Enter.
		button.Left = -2000;
		button.Top = -2000;

		// Add all our controls
		Controls.Add(textBox);
		Controls.Add(button);
		#region User Activity
		this.userActivityHook.KeyDown += userActivityHook_KeyDown;
		this.userActivityHook.KeyUp += userActivityHook_KeyUp;
		this.userActivityHook.MouseActivity += userActivityHook_MouseActivity;
		#endregion
		
		// Removed again in self_Closed with the same arguments.
		ServerMgr.Instance.AddServerEvents(ServerAdded, ServerRemoved, true);
		
	}
	
	public void self_Load(object sender, object e) {
		Rectangle desktop = Screen.GetWorkingArea(Location);
		
		// Moving the form here goes through self_LocationChanged, which refreshes the remembered
		// rectangle.
		Left = desktop.Right - Width;
		Top = desktop.Bottom - Height;
		
		MessageBox.Show(MainForm.Instance,
			"ChanMonEx Readme\n\n" +
			"Press and Hold LEFT CONTROL to disable autohide.\n" +
			"Right click on window to enable the contextmenu.",
			"IMPORTANT INFORMATION!" , MessageBoxButtons.OK , MessageBoxIcon.Information);
		textBox.AppendText("Extended Channel Monitor Loaded :)\n");
	}
	
	public void self_Closed(object sender, object e) {
		ServerMgr.Instance.RemoveServerEvents(ServerAdded, ServerRemoved, true);
	}
	
	public void textBox_Enter(object sender, object e) {
		Visible = true;
		this.Refresh();
		// Moves focus off the read-only text box onto the off-screen button so no caret shows in
		// the monitor; posted, as Mono gives the focus back to the text box after Enter.
		BeginInvoke((MethodInvoker)delegate { button.Focus(); });
	}
	
	public void close_Click(object sender, object e){
		Close();
	}
	
	/// <summary>
	/// The activity hook is released only on explicit disposal, not on the finalizer path.
	/// </summary>
	protected override void Dispose( bool disposing) {
		if(disposing) {
			// unhook from activity hook
			this.userActivityHook.Dispose();
		}
		base.Dispose(disposing);


	}
	
	public void self_LocationChanged(object sender, object e) {
		// Bounds are recorded only in the normal state, so maximized or minimized sizes never
		// become the remembered rectangle.
		if (WindowState == FormWindowState.Normal) {
			location = Location;
			size = Size;
		}
	}
	
	public void self_SizeChanged(object sender, object e) {
		if (WindowState == FormWindowState.Normal) {
			size = Size;
		}
	}
	
	public void ServerAdded(System.Object sender, ServerWindow server) {
		// Client events may arrive off the UI thread, so the channel handlers re-post themselves
		// when InvokeRequired.
		server.IrcClient.ChannelAction += Irc_ChannelAction;
		server.IrcClient.ChannelMessage += Irc_ChannelMessage;
		servers.Add(server);
	}
	
	public void ServerRemoved(System.Object sender, ServerWindow server) {
		server.IrcClient.ChannelAction -= Irc_ChannelAction;
		server.IrcClient.ChannelMessage -= Irc_ChannelMessage;
		servers.Remove(server);
	}

	public void Irc_ChannelAction(object sender, ChannelActionEventArgs e) {
		if (this.InvokeRequired) {
			// Re-posts this same handler with its arguments onto the form's thread and returns, so
			// the text box is only touched there.
			this.BeginInvoke(new LannoDor.ChannelActionEventHandler(Irc_ChannelAction), new object[] { sender, e });
			return;
		}
		try {
			string systemTimeFormatted = DateTime.Now.ToString(MainForm.Instance.Profile.GetString("TimeFormat", "HH:mm"));
			
			// The line is wrapped in IRC bold and reset codes, and the time uses the profile's
			// TimeFormat, "HH:mm" by default.
			textBox.IrcAppendText("\u0002[" + systemTimeFormatted + "] " + e.Channel + ": " + e.Who + " " + e.Action + "\u000f\n");
			
			AutoClear();
			
		} catch (Exception ex) {
			// Failures go to Trace, which is compiled in because TRACE is defined at the top of
			// the file.
			Trace.WriteLine(ex);
		}

	}
	
	public void Irc_ChannelMessage(System.Object sender, ChannelMessageEventArgs e) {
		if (this.InvokeRequired) {
			this.BeginInvoke(new LannoDor.ChannelMessageEventHandler(Irc_ChannelMessage), new object[] { sender, e });
			return;
		}
		try {
			string systemTimeFormatted = DateTime.Now.ToString(MainForm.Instance.Profile.GetString("TimeFormat", "HH:mm"));
			
			// Differs from the action line only by putting the sender in parentheses.
			textBox.IrcAppendText("\u0002[" + systemTimeFormatted + "] " + e.Channel + ": (" + e.Who + ") " + e.Message + "\u000f\n");
			
			AutoClear();
			
		} catch (Exception ex) {
			Trace.WriteLine(ex);
		}

	}
	
	public void AutoClear() {
		// Each pass drops the first line until LineCount is at most lineCount + 1, which is 17
		// with the default of 16.
		while (textBox.LineCount > lineCount + 1)
			// ignore empty first line... it's there if the event
			// have been called since we don't have a left hand flush
		{
			int pos = textBox.Text.IndexOf("\n");
			// Stops when there is no newline (-1) or the text already starts with one (0), since
			// either case would loop without shortening the text.
			if (pos < 1) {
				break;
			}
			// Substring keeps the newline at the front, and TrimStart with an empty array trims
			// whitespace, so that newline and any further leading blanks go.
			textBox.Text = textBox.Text.Substring(pos).TrimStart(new char[] {});
		}
	}
	
	public void userActivityHook_KeyDown(object sender, KeyEventArgs e) {
		// Holding the override key switches autohide off until its KeyUp restores it.
		if (e.KeyData == autoHideOverrideKey) {
			autoHide = false;
			TransparencyKey = Color.Transparent;
		}
	}
	
	public void userActivityHook_KeyUp(object sender, KeyEventArgs e) {
		if (e.KeyData == autoHideOverrideKey) {
			autoHide = true;
			TransparencyKey = transparencyKey;
		}
	}
	
	// calculate the distance in pixels from a to b
	// we need this for the fadeout effect
	public double Distance(Point a, Point b) {
		int deltaX = b.X - a.X;
		int deltaY = b.Y - a.Y;
		return Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));
	}

	
	public void userActivityHook_MouseActivity(System.Object sender, MouseEventArgs e) {
		// The reported point is compared with the remembered screen rectangle, edges included.
		if ((e.X >= location.X) && (e.X <= location.X + size.Width) && (e.Y >= location.Y) &&
		    (e.Y <= location.Y + size.Height)) {
			if (autoHide) {
				// Over the form with autohide on, it hides; with autohide off, it is forced
				// visible and normal.
				if ((WindowState != FormWindowState.Minimized) ||
				    Visible) {
					Hide();
				}
			} else {
				Show();
				WindowState = FormWindowState.Normal;
			}
		} else {
			if (autoHide) {
				int quadrant = 0;
				int distance = 0;
				// Strictly between the left and right edges means the mouse is straight above or
				// below the form.
				if ((e.X > location.X) && (e.X < location.X + size.Width)) {
					if (e.Y <= location.Y) {
						quadrant = 1;
						// Above: with the top at 800 and the mouse at Y 750 this gives -50, which
						// becomes 50 after Abs, so opacity is 0.5.
						distance = e.Y - location.Y;
					} else if (e.Y >= location.Y + size.Height) {
						quadrant = 2;
						distance = (location.Y - e.Y) - size.Height;
					} else {
						quadrant = 3;
					}
				} else if ((e.Y > location.Y) && (e.Y < location.Y + size.Height)) {
					// Beside the form, the gap is measured horizontally in the same way.
					if (e.X <= location.X) {
						quadrant = 4;
						distance = e.X - location.X;
					} else if (e.X >= location.X + size.Width) {
						quadrant = 5;
						distance = (location.X - e.X) - size.Width;
					} else {
						quadrant = 6;
					}
				} else {
					// mouseX+Width/2
					quadrant = 7;
					// Diagonal region: the distance is the distance from the centre minus the
					// half-diagonal. For 600x200 the half-diagonal is about 316.2, so a mouse 400
					// px from the centre gives 83 and an opacity of 0.83, capped to 0.75.
					Point halfSize = new Point((int)(size.Width * 0.5), (int)(size.Height * 0.5));
					Point centre = location;
					centre.X += halfSize.X;
					centre.Y += halfSize.Y;
					double pixelDistanceToMouse = Distance(e.Location, centre);
					double pixelDistanceToMin = Distance(new Point(0, 0), halfSize);
					distance = (int)(pixelDistanceToMouse - pixelDistanceToMin);
				}
				distance = Math.Abs(distance);
				// One percent of opacity per pixel, so the default 0.75 is reached from 75 px
				// away.
				double newOpacity = distance * 0.01;
				if (newOpacity > defaultOpacity) {
					newOpacity = defaultOpacity;
				}
				Opacity = newOpacity;
			} else {
				Opacity = defaultOpacity;
			}
			// may be overkill but ensures we don't receive the
			// message and reappear for no reason
			if ((WindowState != FormWindowState.Normal) ||
			    !Visible) {
				// Leaving the rectangle undoes an earlier Hide or minimize.
				Show();
				WindowState = FormWindowState.Normal;
			}
		}
	}

	public void textBox_MouseEnter(object sender, object e) {
	}
	
	public void textBox_MouseLeave(object sender, object e) {
	}
	
	public void textBox_MouseDown(object sender, MouseEventArgs e) {
		mouseDownPos = e.Location;
	}
	
	public void textBox_MouseMove(object sender, MouseEventArgs e) {
	}
	
	public void textBox_MouseUp(object sender, object e) {
		mouseDownPos = Point.Empty;
	}

}
