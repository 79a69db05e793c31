using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Welsabex.Forms
{
	/// <summary>
	/// Rich text box for a chat log: styled appends, links found by regular expressions (RichTextBoxLink)
	/// with click/enter/hover/leave events, a line limit, auto-scroll and copy-on-select.
	/// </summary>
	public class RichTextBoxEx : RichTextBox
	{
		private static readonly Regex UrlRegex = new Regex("\\b(?:(?:https?|ftp|irc)://|(?:www|ftp|irc)\\.)[^\\s<>\"]*[^\\s<>\".,;:!?)\\]']", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		private static readonly Regex EmailRegex = new Regex("\\b[A-Z0-9._%+-]+@[A-Z0-9.-]+\\.[A-Z]{2,}\\b", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		private static readonly RichTextBoxLink.TextStyle LinkStyle = new RichTextBoxLink.TextStyle(Color.Blue, Color.Transparent, FontStyle.Underline);
		private RichTextBoxLink m_urlLink = new RichTextBoxLink("url", UrlRegex, LinkStyle, null);
		private RichTextBoxLink m_emailLink = new RichTextBoxLink("email", EmailRegex, LinkStyle, null);
		private List<RichTextBoxLink> m_links = new List<RichTextBoxLink>();

		private bool m_enableRichTextBoxLinks = false;
		private bool m_autoCopySelection = false;
		private bool m_autoScroll = true;
		private int m_maxLines = 0;
		private int m_updateCount = 0;

		// The link under the mouse.
		private RichTextBoxLink m_hoverLink = null;
		private int m_hoverStart = -1;
		private string m_hoverText = null;

		public event EventHandler<RichTextBoxLinkEventArgs> RichTextBoxLinkClick;
		public event EventHandler<RichTextBoxLinkEventArgs> RichTextBoxLinkHover;
		public event EventHandler<RichTextBoxLinkEventArgs> RichTextBoxLinkEnter;
		public event EventHandler<RichTextBoxLinkEventArgs> RichTextBoxLinkLeave;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<RichTextBoxLink> Links { get { return m_links; } }

		/// <summary>
		/// Raises the link events and shows the hand cursor over links.
		/// </summary>
		[DefaultValue(false)]
		public bool EnableRichTextBoxLinks { get { return m_enableRichTextBoxLinks; } set { m_enableRichTextBoxLinks = value; } }

		/// <summary>
		/// Replaces the native URL detection with the "url" link.
		/// </summary>
		[DefaultValue(false)]
		public new bool DetectUrls { get { return m_links.Contains(m_urlLink); } set { SetLink(m_urlLink, value); } }

		[DefaultValue(false)]
		public bool DetectEmails { get { return m_links.Contains(m_emailLink); } set { SetLink(m_emailLink, value); } }

		/// <summary>
		/// Copies a mouse selection to the clipboard when the button is released.
		/// </summary>
		[DefaultValue(false)]
		public bool AutoCopySelection { get { return m_autoCopySelection; } set { m_autoCopySelection = value; } }

		/// <summary>
		/// Scrolls to the last line after each update.
		/// </summary>
		[DefaultValue(true)]
		public bool AutoScroll { get { return m_autoScroll; } set { m_autoScroll = value; } }

		/// <summary>
		/// The oldest lines beyond this count are dropped after each update; 0 keeps all.
		/// </summary>
		[DefaultValue(0)]
		public int MaxLines { get { return m_maxLines; } set { m_maxLines = value; } }

		/// <summary>
		/// Lines as displayed, wrapped lines included.
		/// </summary>
		[Browsable(false)]
		public int LineCount { get { return GetLineFromCharIndex(TextLength) + 1; } }

		public RichTextBoxEx() { base.DetectUrls = false; }

		private void SetLink(RichTextBoxLink link, bool enabled)
		{
			if (!enabled) { m_links.Remove(link); }
			else if (!m_links.Contains(link)) { m_links.Add(link); }
		}

		/// <summary>
		/// Stops redrawing until the matching EndUpdate; calls nest.
		/// </summary>
		public void BeginUpdate()
		{
			if (m_updateCount++ == 0 && IsHandleCreated) { FormUtil.PreventRedraw(Handle); }
		}

		/// <summary>
		/// The last EndUpdate drops lines beyond MaxLines, scrolls to the end if AutoScroll and
		/// redraws.
		/// </summary>
		public void EndUpdate()
		{
			if (--m_updateCount > 0) { return; }
			TrimLines();
			if (m_autoScroll) { ScrollToBottom(); }
			if (IsHandleCreated)
			{
				FormUtil.AllowRedraw(Handle);
				Invalidate();
			}
		}

		/// <summary>
		/// Color.Transparent takes the control's colour; a null font the control's font. Links found
		/// in the text get their style added.
		/// </summary>
		public void AppendText(string text, Color foreColor, Color backColor, Font font)
		{
			if (foreColor == Color.Transparent) { foreColor = ForeColor; }
			if (backColor == Color.Transparent) { backColor = BackColor; }
			if (font == null) { font = Font; }
			int pos = 0;
			foreach (KeyValuePair<Match, RichTextBoxLink> link in FindLinks(text))
			{
				Match m = link.Key;
				RichTextBoxLink.TextStyle style = link.Value.Style;
				AppendStyledText(text.Substring(pos, m.Index - pos), foreColor, backColor, font);
				AppendStyledText(m.Value, (style.ForeColor == Color.Transparent) ? foreColor : style.ForeColor,
					(style.BackColor == Color.Transparent) ? backColor : style.BackColor, new Font(font, font.Style | style.FontStyle));
				pos = m.Index + m.Length;
			}
			AppendStyledText(text.Substring(pos), foreColor, backColor, font);
		}

		/// <summary>
		/// The style is set at the end before the text goes in, so the new text takes it.
		/// </summary>
		private void AppendStyledText(string text, Color foreColor, Color backColor, Font font)
		{
			if (text.Length == 0) { return; }
			Select(TextLength, 0);
			SelectionColor = foreColor;
			SelectionBackColor = backColor;
			SelectionFont = font;
			AppendText(text);
		}

		/// <summary>
		/// Matches of all links in text, in order; a match overlapping an earlier one is left out.
		/// </summary>
		private List<KeyValuePair<Match, RichTextBoxLink>> FindLinks(string text)
		{
			List<KeyValuePair<Match, RichTextBoxLink>> found = new List<KeyValuePair<Match, RichTextBoxLink>>();
			foreach (RichTextBoxLink link in m_links)
			{
				foreach (Match m in link.Regex.Matches(text))
				{
					found.Add(new KeyValuePair<Match, RichTextBoxLink>(m, link));
				}
			}
			found.Sort(delegate(KeyValuePair<Match, RichTextBoxLink> a, KeyValuePair<Match, RichTextBoxLink> b) { return a.Key.Index.CompareTo(b.Key.Index); });
			int end = 0;
			found.RemoveAll(delegate(KeyValuePair<Match, RichTextBoxLink> f) { if (f.Key.Index < end) { return true; } end = f.Key.Index + f.Key.Length; return false; });
			return found;
		}

		public void ScrollToTop()
		{
			Select(0, 0);
			ScrollToCaret();
		}

		public void ScrollToBottom()
		{
			Select(TextLength, 0);
			ScrollToCaret();
			// Gives the caret the last character's style again: after ScrollToCaret Mono would put the
			// next appended text into the run before it.
			SelectionFont = SelectionFont;
		}

		/// <summary>
		/// Keeps the zoom within the 25% to 250% the zoom menu offers.
		/// </summary>
		public void ZoomTo(float zoom)
		{
			ZoomFactor = Math.Min(Math.Max(zoom, 0.25f), 2.5f);
		}

		private void ApplyStyle(int start, int length, RichTextBoxLink.TextStyle style)
		{
			Select(start, length);
			if (style.ForeColor != Color.Transparent) { SelectionColor = style.ForeColor; }
			if (style.BackColor != Color.Transparent) { SelectionBackColor = style.BackColor; }
			if (style.FontStyle != FontStyle.Regular)
			{
				Font font = (SelectionFont == null) ? Font : SelectionFont;
				SelectionFont = new Font(font, font.Style | style.FontStyle);
			}
		}

		private void TrimLines()
		{
			if (m_maxLines <= 0) { return; }
			string[] lines = Lines;
			if (lines.Length <= m_maxLines) { return; }
			int length = 0;
			for (int i = 0; i < lines.Length - m_maxLines; ++i)
			{
				length += lines[i].Length + 1;
			}
			Select(0, length);
			SelectedText = "";
		}

		/// <summary>
		/// Finds the link whose text lies under the point. Past the end of a line, and above or below
		/// the line's height, the nearest character is not taken.
		/// </summary>
		private RichTextBoxLink FindLink(Point pt, out int start, out string linkText)
		{
			start = -1;
			linkText = null;
			if (m_links.Count == 0 || TextLength == 0) { return null; }
			int index = GetCharIndexFromPosition(pt);
			Point charPos = GetPositionFromCharIndex(index);
			// Mono gives the nearest caret position: on the right half of a character, the next one.
			if (pt.X < charPos.X && index > 0)
			{
				Point prevPos = GetPositionFromCharIndex(index - 1);
				if (prevPos.Y == charPos.Y) { --index; charPos = prevPos; }
			}
			// The line ends where the next one starts; the last line is one font height high.
			int nextLine = GetFirstCharIndexFromLine(GetLineFromCharIndex(index) + 1);
			int bottom = (nextLine > index) ? GetPositionFromCharIndex(nextLine).Y : charPos.Y + Font.Height;
			if (pt.X < charPos.X || pt.Y < charPos.Y || pt.Y >= bottom) { return null; }
			if (index + 1 < TextLength)
			{
				Point nextPos = GetPositionFromCharIndex(index + 1);
				if (nextPos.Y == charPos.Y && pt.X >= nextPos.X) { return null; }
			}
			string text = Text;
			if (index >= text.Length || text[index] == '\n') { return null; }
			int lineStart = text.LastIndexOf('\n', index) + 1;
			int lineEnd = text.IndexOf('\n', index);
			string line = text.Substring(lineStart, ((lineEnd < 0) ? text.Length : lineEnd) - lineStart);
			foreach (RichTextBoxLink link in m_links)
			{
				foreach (Match m in link.Regex.Matches(line))
				{
					if (lineStart + m.Index <= index && index < lineStart + m.Index + m.Length)
					{
						start = lineStart + m.Index;
						linkText = m.Value;
						return link;
					}
				}
			}
			return null;
		}

		private void RestyleHoverLink(RichTextBoxLink.TextStyle style)
		{
			if (style == null) { return; }
			int selStart = SelectionStart;
			int selLength = SelectionLength;
			ApplyStyle(m_hoverStart, m_hoverText.Length, style);
			Select(selStart, selLength);
		}

		private void LeaveLink(Point location)
		{
			RichTextBoxLink link = m_hoverLink;
			string text = m_hoverText;
			if (link.HoverStyle != null) { RestyleHoverLink(link.Style); }
			m_hoverLink = null;
			m_hoverStart = -1;
			m_hoverText = null;
			ResetCursor();
			if (RichTextBoxLinkLeave != null) { RichTextBoxLinkLeave(this, new RichTextBoxLinkEventArgs(link, text, location)); }
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (!m_enableRichTextBoxLinks) { return; }
			int start;
			string text;
			RichTextBoxLink link = FindLink(e.Location, out start, out text);
			if (link != null && link == m_hoverLink && start == m_hoverStart)
			{
				if (RichTextBoxLinkHover != null) { RichTextBoxLinkHover(this, new RichTextBoxLinkEventArgs(link, text, e.Location)); }
				return;
			}
			if (m_hoverLink != null) { LeaveLink(e.Location); }
			if (link != null)
			{
				m_hoverLink = link;
				m_hoverStart = start;
				m_hoverText = text;
				RestyleHoverLink(link.HoverStyle);
				Cursor = Cursors.Hand;
				if (RichTextBoxLinkEnter != null) { RichTextBoxLinkEnter(this, new RichTextBoxLinkEventArgs(link, text, e.Location)); }
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (m_hoverLink != null) { LeaveLink(PointToClient(MousePosition)); }
		}

		/// <summary>
		/// A left click without a selection on a link raises RichTextBoxLinkClick.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (m_autoCopySelection && SelectionLength > 0) { Copy(); }
			if (m_enableRichTextBoxLinks && e.Button == MouseButtons.Left && SelectionLength == 0)
			{
				int start;
				string text;
				RichTextBoxLink link = FindLink(e.Location, out start, out text);
				if (link != null && RichTextBoxLinkClick != null) { RichTextBoxLinkClick(this, new RichTextBoxLinkEventArgs(link, text, e.Location)); }
			}
		}
	}
}
