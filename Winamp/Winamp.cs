/*
 * Controls a running Winamp from the IRC client and posts a "now playing" line to a chat window.
 * Each command finds the player window by class name and sends it a WM_COMMAND or WM_WA_IPC
 * message through User32. Title and file name come back as bytes from ReadProcessMemory and are
 * cut at the first zero byte. NowPlaying picks a format from the profile by channel mode and
 * encoding, fills its $ placeholders, and hands the text to the chat window's input, optionally
 * adding a DCC share line. Load wires up a command, a context menu entry and an options page, and
 * Unload removes them. WinampOptions edits the same profile keys.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Welsabex.Win32;
using LannoDor;
using Welsabex.Plugins;
using LannoDor.Forms;
using LannoDor.Settings;
using LannoDor.Options;

[Serializable()]
public partial class Winamp : LannoDor.BooPlugin
{
    /// <summary>
    /// Passed as FindWindow's first argument, so it is matched against the window class, not the
    /// caption.
    /// </summary>
    protected const string windowName  = "Winamp v1.x";
    protected const string titleEnd    = " - Winamp";
    protected const int WM_COMMAND     = 0x0111;
    protected const int WA_NOTHING     = 0;
    protected const int WA_PREVTRACK   = 40044;
    protected const int WA_PLAY        = 40045;
    protected const int WA_PAUSE       = 40046;
    protected const int WA_STOP        = 40047;
    protected const int WA_NEXTTRACK   = 40048;
    protected const int WA_VOLUMEUP    = 40058;
    protected const int WA_VOLUMEDOWN  = 40059;
    protected const int WINAMP_FFWD5S  = 40060;
    protected const int WINAMP_REW5S   = 40061;
    protected const int PROCESS_VM_READ= 0x0010;
    /// <summary>
    /// Equal to WM_USER (0x400); IPC requests pass their selector in lParam and their argument in
    /// wParam, the reverse of what the IPC_ names might suggest.
    /// </summary>
    protected const int WM_WA_IPC      = 1024;
    protected const int IPC_GETPLAYLISTFILE= 211;
    protected const int IPC_GETPLAYLISTTITLE= 212;
    protected const int IPC_GETLISTPOS = 125;
    protected const int IPC_GETINFO    = 126;
    protected const int IPC_GETOUTPUTTIME=105;

    public const string KeyEnableDccServer = "Winamp.DccServer";
    protected const string KeyNowPlayingFormats = "Winamp.NowPlayingFormats.";

	public bool EnableDccServer
	{
		get
		{
			// The value is stored as the text of a bool ("True"/"False"); a missing key reads as
			// false.
			return Profile.GetBool(KeyEnableDccServer, false);
		}
		set
		{
			Profile.SetString(KeyEnableDccServer, value.ToString());
		}
	}

	[Serializable()]
	public struct NowPlayingFormats
	{
		public const string Default = "//me is listening to \u0002$title\u000F :: $pos [$length] :: $kbpskbps";
		/// <summary>
		/// The colored variants hold the same text as the plain ones, so choosing by channel mode
		/// 'c' changes nothing unless the profile overrides them.
		/// </summary>
		public static readonly string DefaultColored = Default;
		public const string DefaultUnicode = "//me ♫♪♫ \u0002$title\u000F ↔ $pos [$length] ↔ $kbpskbps ♫♪♫";
		public static readonly string DefaultUnicodeColored = DefaultUnicode;
	}

	public static string GetNowPlayingDefaultFormat(string name)
	{
		// Matching ignores case, so "unicode" and "UNICODE" both give DefaultUnicode; any other
		// name gives an empty string.
		if (String.Compare(name, "Default", true) == 0)
		{
			return NowPlayingFormats.Default;
		}
		else if (String.Compare(name, "Colored", true) == 0)
		{
			return NowPlayingFormats.DefaultColored;
		}
		else if (String.Compare(name, "Unicode", true) == 0)
		{
			return NowPlayingFormats.DefaultUnicode;
		}
		else if (String.Compare(name, "UnicodeColored", true) == 0)
		{
			return NowPlayingFormats.DefaultUnicodeColored;
		}
		return String.Empty;
	}

	public static string GetNowPlayingFormat(Profile profile, string name)
	{
		// The profile key is the prefix plus the name, e.g. "Winamp.NowPlayingFormats.Colored".
		// The built-in default is used only when that key is missing.
		return profile.GetString(KeyNowPlayingFormats+name, GetNowPlayingDefaultFormat(name));
	}

	public static void SetNowPlayingFormat(Profile profile, string name, string value)
	{
		// A null value is refused before anything is written to the profile; an empty string is
		// stored as given.
		if (value == null) 
			throw new InvalidOperationException("Value cannot be null");
		profile.SetString(KeyNowPlayingFormats+name, value);
	}

	public string GetNowPlayingFormat(string name)
	{
		return GetNowPlayingFormat(Profile, name);
	}

	public void SetNowPlayingFormat(string name, string value)
	{
		SetNowPlayingFormat(Profile, name, value);
	}

    /** Commands **/
    public void Stop()
    {
        IntPtr			hWnd	= User32.FindWindow(windowName, null);
        User32.SendMessage(hWnd, WM_COMMAND, WA_STOP, 0);
    }

    public void Play()
    {
        IntPtr			hWnd	= User32.FindWindow(windowName, null);
        User32.SendMessage(hWnd, WM_COMMAND, WA_PLAY, 0);
    }

    public void Pause()
    {
        IntPtr			hWnd	= User32.FindWindow(windowName, null);
        User32.SendMessage(hWnd, WM_COMMAND, WA_PAUSE, 0);
    }

    public void PrevTrack()
    {
        IntPtr			hWnd	= User32.FindWindow(windowName, null);
        User32.SendMessage(hWnd, WM_COMMAND, WA_PREVTRACK, 0);
    }

    public void NextTrack()
    {
        IntPtr			hWnd	= User32.FindWindow(windowName, null);
        User32.SendMessage(hWnd, WM_COMMAND, WA_NEXTTRACK, 0);
    }

    public void VolumeUp()
    {
        IntPtr			hWnd	= User32.FindWindow(windowName, null);
        User32.SendMessage(hWnd, WM_COMMAND, WA_VOLUMEUP, 0);
    }

    public void VolumeDown()
    {
        IntPtr			hWnd	= User32.FindWindow(windowName, null);
        User32.SendMessage(hWnd, WM_COMMAND, WA_VOLUMEDOWN, 0);
    }

    public void Forward5Sec()
    {
        IntPtr			hWnd	= User32.FindWindow(windowName, null);
        User32.SendMessage(hWnd, WM_COMMAND, WINAMP_FFWD5S, 0);
    }

    public void Rewind5Sec()
    {
        IntPtr			hWnd	= User32.FindWindow(windowName, null);
        User32.SendMessage(hWnd, WM_COMMAND, WINAMP_REW5S, 0);
    }

    public int GetTime(int mode)
    {
        IntPtr hWnd  = User32.FindWindow(windowName, null);
        // Mode 0 returns the position, which NowPlaying treats as milliseconds; mode 1 returns the
        // length, which it treats as seconds.
        return User32.SendMessage(hWnd, WM_WA_IPC, mode, IPC_GETOUTPUTTIME);
    }

    public int GetPosition()
    {
        return GetTime(0);
    }

    public int GetSongLength()
    {
        return GetTime(1);
    }

	protected const int INFO_SAMPLERATE = 0;
	protected const int INFO_BITRATE    = 1;
	protected const int INFO_CHANNELS   = 2;

    public int GetInfo(int mode)
    {
        IntPtr hWnd  = User32.FindWindow(windowName, null);
        // The INFO_ constant goes in wParam and selects sample rate, bitrate or channel count.
        return User32.SendMessage(hWnd, WM_WA_IPC, mode, IPC_GETINFO);
    }

    public int GetSampleRate()
    {
        return GetInfo(INFO_SAMPLERATE);
    }

    public int GetBitRate()
    {
        return GetInfo(INFO_BITRATE);
    }

    public int GetChannels()
    {
        return GetInfo(INFO_CHANNELS);
    }

	public int GetPlayingTrack(IntPtr hWnd)
	{
        // Takes the handle from the caller, so GetWinampString can reuse the window it has already
        // found.
        return User32.SendMessage(hWnd, WM_WA_IPC, 0, IPC_GETLISTPOS);
	}

	/** Winamp **/
	/// <summary>
	/// Get one of the metadata strings from the playing song
	/// </summary>
	/// <param name="str">Returned metadata</param>
	/// <param name="id">Metadata to get</param>
	public bool GetWinampString(ref string str, int id)
	{
		return GetWinampString(ref str, id, -1);
	}

	public bool GetWinampString(ref string str, int id, int track)
	{
		// On every failure path the error text is returned through str, and NowPlaying prints it.
		IntPtr hWnd = User32.FindWindow(windowName, null);
		if (hWnd == IntPtr.Zero)
		{
			str = "Window not found";
			return false;
		}

		// Any negative track means "the one now playing", as the two-argument overload passes -1.
		if (track < 0)
			track = GetPlayingTrack(hWnd);

		string error = String.Empty;
		byte[] result = new byte[0];
		// The six-argument overload fills result with the bytes read from the player and error
		// with a message when it returns false.
		if (!ReadProcessMemory(hWnd, WM_WA_IPC, track, id, ref result, ref error))
		{
			str = error;
			return false;
		}

		// Find out how long the string is (0 terminated)
		int resultSize = result.Length;
		// If no zero byte occurs, the whole buffer is taken as the string.
		for (int j = 0; j != result.Length; j ++)
		{
			if (result[j] == 0)
			{
				resultSize = j;
				break;
			}
		}

		// A zero byte at index 0 means the player returned an empty string, which counts as
		// failure.
		if (resultSize < 1)
		{				
			str = "String empty";
			return false;
		}

		// Create a string from the result array
		str = Encoding.Default.GetString(result, 0, resultSize);
		return true;	
	}

	public bool ReadProcessMemory(IntPtr hWnd, int wMsg, int wParam, int lParam, ref byte[] result)
	{
		string error = String.Empty;
		if (!ReadProcessMemory(hWnd, wMsg, wParam, lParam, ref result, ref error))
			Trace(error);
		// The result is true whether or not the read succeeded; the error is only passed to Trace.
		return true;
	}

	public bool GetSongTitle(ref string title)
	{
		return GetWinampString(ref title, IPC_GETPLAYLISTTITLE);
	}

	public bool GetSongFilename(ref string filename)
	{
		return GetWinampString(ref filename, IPC_GETPLAYLISTFILE);
	}

	public string TimeSpanToString(TimeSpan ts)
	{
		string str = String.Empty;
		// Hours appear only when nonzero. For example, 3725 s gives "01:02:05" and 65 s gives
		// "01:05".
		if (ts.Hours > 0)		
			str = str + ts.Hours.ToString().PadLeft(2, '0') + ":";
		str = str + ts.Minutes.ToString().PadLeft(2, '0') + ":";
		str = str + ts.Seconds.ToString().PadLeft(2, '0');
		return str;
	}

    /** Events **/
    public void NowPlaying(ChatWindow ch)
    {
		string text		= String.Empty;
		string title	= String.Empty;

		if (GetSongTitle(ref title))
		{
			// Titles that contain a link are reported locally, and nothing is sent to the channel.
			if (title.IndexOf("http://") > -1 || title.IndexOf("https://") > -1)
			{
				ch.PrintError("Error: Song title looks like an uri and is will not be displayed");
			}
			else
			{
				IrcChannel	channel		= ch.Server.IrcClient.GetChannel(ch.Target);
				// A null encoder counts as multibyte, so the Unicode formats are chosen.
				bool		singleByte	= ch.MessageEncoder != null && ch.MessageEncoder.IsSingleByte;
				string		defaultFormat = String.Empty;
				int			pos;
				TimeSpan	ts;
				int			length;
				int			bitRate;

				// Get the default format
				if (channel.GetMode('c'))
				{
					// No colors mode
					defaultFormat = singleByte ? GetNowPlayingFormat("Default") : GetNowPlayingFormat("Unicode");
				}
				else
				{
					// Colors mode
					defaultFormat = singleByte ? GetNowPlayingFormat("Colored") : GetNowPlayingFormat("UnicodeColored");
				}

				// Fallback to a default now playing format
				if (defaultFormat == null || defaultFormat.Length < 1)
				{
					// Default to the normal format
					defaultFormat = GetNowPlayingFormat("Default");
					// Falls back twice: first to the profile's Default entry, then to the built-in
					// constant. This covers a profile entry that was saved as empty.
					if (defaultFormat == null || defaultFormat.Length < 1)
					{
						defaultFormat = NowPlayingFormats.Default;
					}
				}

				// Replace $title with the songname
				text = defaultFormat.Replace("$title", title);

				// Replace $pos with the current songposition
				pos		= GetPosition();
				// For example, a position of 83000 ms becomes "01:23".
				ts		= TimeSpan.FromMilliseconds(pos);
				text	= text.Replace("$pos", TimeSpanToString(ts));

				// Replace $length with the max songlenth
				length	= GetSongLength();
				// A length of zero or less is treated as having no known length; in that case "~"
				// or "∞" is used, matching the encoding chosen above.
				if (length > 0)
				{
					// Length was get
					ts		= TimeSpan.FromSeconds(length);
					text	= text.Replace("$length", TimeSpanToString(ts));
				}
				else
				{
					// No length. Stream?
					if (singleByte)
						text = text.Replace("$length", "~");
					else
						text = text.Replace("$length", "∞");
				}

				// Replace $kbps with the songs bitrate
				bitRate		= GetBitRate();
				// The number is inserted without units; the format text supplies "kbps".
				text		= text.Replace("$kbps", bitRate.ToString());

				// Check if we use the serverplugin
				if (LannoDor.PluginMgr.Instance.IsLoaded("DccServer"))
				{
					// Check that we are supposed to share it
					if (EnableDccServer)
					{
                        string filePath = String.Empty;
                        // The file must exist locally and must not be an http path before a share
                        // is created. A failed filename lookup skips sharing, but the now-playing
                        // line is still sent.
                        if (GetSongFilename(ref filePath) && !filePath.StartsWith("http") && File.Exists(filePath))
                        {
                            MyIrcClient irc = ch.Server.IrcClient;
                            // The DccServer plugin is reached through dynamic, so CreateShare and
                            // Guid are resolved only at run time.
                            dynamic server = LannoDor.PluginMgr.Instance.GetPlugin("DccServer");
                            dynamic share = server.CreateShare(filePath);
                            string guid = share.Guid.ToString();
                            // The second line starts with "//me" too, and OnInput runs each line
                            // on its own, so it goes out as its own action; the receiver requests
                            // the file by guid via CTCP.
                            text += Environment.NewLine + "//me type /ctcp " + irc.Nickname + " DCC GET " + guid + " to download.";
                            // Shown only in the local window, so the file path is not posted to
                            // the channel.
                            ch.PrintNotice("Sharing " + filePath + ", guid=" + guid + ", type /DccServer.Remove " + guid + " to remove share");
                        }
					}
				}

				// Send text
				ch.OnInput(text);
			}
		}
		else
		{
			// title holds the failure message set by GetWinampString here.
			ch.PrintError("Error: " + title);
		}
    }

	public void NowPlaying_Click(ToolStripItem sender, object e)
	{
		// The chat window was stored in the menu item's Tag when the menu was built.
		NowPlaying(sender.Tag as ChatWindow);
	}

    /** Command handlers **/
    public void Cmd_NowPlaying(CmdArgs e)
    {
        try
        {
            NowPlaying(e.Chat);
        }
        catch (Exception ex)
        {
            // Exceptions are shown in the command's window rather than passed on to the command
            // dispatcher.
            e.Window.PrintError("Error: " + ex.Message);
        }
    }

	/** ContextMenu **/
	public void WindowContextMenuCreated(object sender, ContextMenuCreatedEventArgs e)
	{
		// The menu entry is added only to chat windows, because NowPlaying needs a ChatWindow to
		// send into.
		if (e.Window is ChatWindow)
		{
			ToolStripMenuItem top = e.Tools.DropDownItems.Add("Winamp") as ToolStripMenuItem;
			ToolStripItem item = top.DropDownItems.Add("Now playing");
			// The window is kept on the item, so the click handler knows which chat to post to.
			item.Tag = e.Window;
			item.Click += delegate(Object o, EventArgs a) { NowPlaying_Click(o as ToolStripItem, a); };
		}
	}

    /** Plugin **/
    public override void Load() {
        RegisterCmd("winamp.np", new CmdProc(Cmd_NowPlaying));
		BaseWindow.WindowContextMenuCreated += new ContextMenuCreatedEventHandler(WindowContextMenuCreated);

		OptionsForm.FormCreated += OptionsFormCreated;
    }

    public override void Unload() {
        UnregisterAllCmds();
		// Removing with a new delegate works because delegates with the same target and method
		// compare equal.
		BaseWindow.WindowContextMenuCreated -= new ContextMenuCreatedEventHandler(WindowContextMenuCreated);

		OptionsForm.FormCreated -= OptionsFormCreated;
    }

	public void OptionsFormCreated(object sender, EventArgs e)
	{
		OptionsForm form = sender as OptionsForm;
		TreeNode node = form.GetNode("Plugins");
		// Adds a fresh WinampOptions page under the "Plugins" node each time an options form is
		// created.
		form.AddControl(node, new WinampOptions(form));
	}
}

[Serializable()]
public class WinampOptions : OptionsControl
{
	protected CheckBox _EnableDccServer		= new CheckBox();
	protected Hashtable _NowPlayingFields	= new Hashtable();
	protected Button _ResetButton			= new Button();

	public WinampOptions(OptionsForm form) : base(form)
	{
		InitializeComponent();
	}

	public void AddNowPlayingField(string name)
	{
		AddNowPlayingField(name, name);
	}
	
	public void AddNowPlayingField(string name, string title)
	{
		// Rows are 65 px apart. The third field (Count 2) gives y = 130, so its label sits at 163
		// and its box at 180. A duplicate name overwrites the table entry, so Count does not grow
		// and the next field overlaps it.
		int y = _NowPlayingFields.Count * 65;

		Label lbl = new Label();
		lbl.Text		= title;
		lbl.AutoSize	= true;
		lbl.Location	= new Point(4, 33 + y);
		Controls.Add(lbl);

		TextBox txt = new TextBox();
		// The Tag holds the format name, and Load, Save and Reset use it to find the profile key.
		txt.Tag			= name;
		txt.Size		= new Size(500, 44);
		txt.Location	= new Point(4, 50 + y);
		txt.Multiline	= true;
		txt.WordWrap	= false;
		txt.ScrollBars	= ScrollBars.Both;
		Controls.Add(txt);

		_NowPlayingFields[name] = txt;
	}

	public void InitializeComponent()
	{
		_EnableDccServer.Text			= "Automatically share files (Requires DccServer plugin)";
		_EnableDccServer.AutoSize		= true;
		_EnableDccServer.Location		= new Point(4, 4);
		Controls.Add(_EnableDccServer);

		AddNowPlayingField("Default");
		AddNowPlayingField("Colored");
		AddNowPlayingField("Unicode");
		AddNowPlayingField("UnicodeColored");
		
		_ResetButton.Text		= "Default Settings";
		_ResetButton.Click		+= ResetButton_Click;
		_ResetButton.Size		= new Size(100, 21);
		_ResetButton.Location	= new Point(400, 4);
		Controls.Add(_ResetButton);

		Text			= "Winamp";
		Name			= "WinampOptions";
	}

	public void ResetButton_Click(object sender, EventArgs e)
	{
		// Only the controls are reset here; the profile changes only when the page is saved.
		_EnableDccServer.Checked = false;
		foreach (TextBox t in _NowPlayingFields.Values)
		{
			t.Text = Winamp.GetNowPlayingDefaultFormat(t.Tag as string);
		}
	}

	protected override void LoadInternal(Profile profile)
	{
		foreach (TextBox t in _NowPlayingFields.Values)
		{
			t.Text = Winamp.GetNowPlayingFormat(profile, t.Tag as string);
		}
		_EnableDccServer.Checked = profile.GetBool(Winamp.KeyEnableDccServer, false);
	}

	protected override void SaveInternal(Profile profile)
	{
		foreach (TextBox t in _NowPlayingFields.Values)
		{
			Winamp.SetNowPlayingFormat(profile, t.Tag as string, t.Text);
		}
		profile.SetString(Winamp.KeyEnableDccServer, _EnableDccServer.Checked.ToString());
	}
}
