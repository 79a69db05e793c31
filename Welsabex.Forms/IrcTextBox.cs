/*
 * Renders text containing IRC formatting control characters into a read-only rich text box and
 * marks channel names as links. Callers use IrcAppendText or IrcAppendLine; a call from another
 * thread is re-posted to the UI thread. IrcAppendTextUnsafe then walks the string, tracks bold,
 * underline, reverse and colour state, and hands each plain run with that state to _AppendText.
 * Colour codes index a 16-entry palette through GetIrcColor. Channel detection is one
 * RichTextBoxLink held in a field and added to or removed from the inherited Links collection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Welsabex.Forms
{
	public class IrcTextBox : RichTextBoxEx
	{
		/// <summary>
		/// HTML color names: http://www.w3.org/TR/SVG/types.html#ColorKeywords
		/// </summary>
		private static readonly Color[] s_ircColors = new Color[] { Color.White, Color.Black, Color.Navy, Color.Green, Color.Red, Color.Brown, Color.Purple, Color.Olive, Color.Yellow, Color.LimeGreen, Color.Teal, Color.Aqua, Color.RoyalBlue, Color.HotPink, Color.DarkGray, Color.LightGray };
		/// <summary>
		/// Palette index i is IRC colour code i. An index outside 0..15 falls back to black here,
		/// or to the caller's default in the two-argument overload.
		/// </summary>
		protected static Color GetIrcColor(int index) { return GetIrcColor(index, Color.Black); }
		protected static Color GetIrcColor(int index, Color def)
		{
			if (index >= 0 && index < s_ircColors.Length)
			{
				return s_ircColors[index];
			}
			return def;
		}
		public static Color[] IrcColors { get { return s_ircColors; } }

		/// <summary>
		/// Matches '#' followed by letters, digits, '-' or '.', ignoring case. For example,
		/// "#foo.bar-1" matches whole, but "#foo_bar" matches only "#foo".
		/// </summary>
		private static readonly Regex IrcChannelRegex = new Regex("#[0-9A-Z-\\.]+", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		private static readonly RichTextBoxLink.TextStyle IrcChannelStyle = new RichTextBoxLink.TextStyle(Color.Transparent, Color.Transparent, FontStyle.Underline);
		private static readonly RichTextBoxLink.TextStyle IrcChannelHoverStyle = null;
		private RichTextBoxLink m_ircChannelLink = new RichTextBoxLink("ircChannel", IrcChannelRegex, IrcChannelStyle, IrcChannelHoverStyle);

		/// <summary>
		/// The link is added only when it is absent, so setting true twice never registers it
		/// twice.
		/// </summary>
		[DefaultValue(true)]
		public bool DetectIrcChannels { get { return Links.Contains(IrcChannelLink); } set { if (value) { if (!Links.Contains(IrcChannelLink)) { Links.Add(IrcChannelLink); } } else { Links.Remove(IrcChannelLink); } } }

		/// <summary>
		/// A null link throws. The new link replaces the old one in Links only if the old one was
		/// active, so detection stays on or off as it was.
		/// </summary>
		[Browsable(false)]
		public RichTextBoxLink IrcChannelLink { get { return m_ircChannelLink; } set { if (m_ircChannelLink != value) { if (value == null) { throw new InvalidOperationException("Value cannot be NULL"); } if (Links.Contains(m_ircChannelLink)) { Links.Remove(m_ircChannelLink); Links.Add(value); } m_ircChannelLink = value; } } }

		/// <summary>
		/// Redeclared only to give the designer a default of true, which matches what the
		/// constructor sets.
		/// </summary>
		[DefaultValue(true)]
		public new bool ReadOnly { get { return base.ReadOnly; } set { base.ReadOnly = value; } }

		public IrcTextBox() { ReadOnly = true; DetectIrcChannels = true; }

		#region IrcText

		/// <summary>
		/// Color.Transparent marks that no colour was given; in this file, only _AppendText's
		/// reverse branch turns it into the control's own colours.
		/// </summary>
		public void IrcAppendLine(string text) { IrcAppendLine(text, Color.Transparent, Color.Transparent); }
		public void IrcAppendLine(string text, Color foreColor) { IrcAppendLine(text, foreColor, Color.Transparent); }
		public void IrcAppendLine(string text, Color defaultForeColor, Color defaultBackColor) { IrcAppendText(text, defaultForeColor, defaultBackColor, true); }

		public void IrcAppendText(string text) { IrcAppendText(text, Color.Transparent); }
		public void IrcAppendText(string text, Color foreColor) { IrcAppendText(text, foreColor, Color.Transparent, false); }
		public void IrcAppendText(string text, Color foreColor, Color backColor) { IrcAppendText(text, foreColor, backColor, false); }
		public void IrcAppendText(string text, Color defaultForeColor, Color defaultBackColor, bool newLine)
		{
			// Off the UI thread, BeginInvoke queues this same method on the UI thread and returns
			// at once, without waiting for the text to appear.
			if (InvokeRequired)
			{
				IrcAppendTextDelegate action = new IrcAppendTextDelegate(IrcAppendText);
				BeginInvoke(action, new object[] { text, defaultForeColor, defaultBackColor, newLine });
				return;
			}
			IrcAppendTextUnsafe(text, defaultForeColor, defaultBackColor, newLine);
		}
		private delegate void IrcAppendTextDelegate(string text, Color defaultForeColor, Color defaultBackColor, bool newLine);

		/// <summary>
		/// The variable lastPos marks the start of the pending plain run. Each control character
		/// flushes text[lastPos..i) with the state in force before the change, then moves lastPos
		/// past the code.
		/// </summary>
		protected unsafe void IrcAppendTextUnsafe(string text, Color defaultForeColor, Color defaultBackColor, bool newLine)
		{
			BeginUpdate();
			bool bold = false;
			bool underline = false;
			bool reverse = false;
			int lastPos = 0;
			Color foreColor = defaultForeColor;
			Color backColor = defaultBackColor;
			FontStyle fontStyle = FontStyle.Regular;
			int len = text.Length;
			// A newline is added only if the box already has text, so the first line does not
			// start with a blank line.
			if (newLine)
			{
				if (TextLength > 0)
				{
					AppendText(Environment.NewLine);
				}
			}
			// Characters are read through a pinned pointer. Each look-ahead read is guarded by a
			// comparison with len.
			fixed (char* textStringPtr = text)
			{
				for (int i = 0; i < len; ++i)
				{
					char c = textStringPtr[i];
					// Code 2 toggles bold. The bold flag and the bold bit in fontStyle are kept in
					// step.
					if (c == 2) // Bold
					{
						if (i - lastPos > 0)
						{
							_AppendText(text.Substring(lastPos, i - lastPos), foreColor, backColor, fontStyle, reverse);
						}
						lastPos = i + 1;
						if (bold)
						{
							bold = false;
							// The bit is known to be set here, so XOR clears it.
							fontStyle = fontStyle ^ FontStyle.Bold;
						}
						else
						{
							fontStyle = fontStyle | FontStyle.Bold;
							bold = true;
						}
					}
					else if (c == 31) // Underline
					{
						if (i - lastPos > 0)
						{
							_AppendText(text.Substring(lastPos, i - lastPos), foreColor, backColor, fontStyle, reverse);
						}
						lastPos = i + 1;
						if (underline)
						{
							underline = false;
							fontStyle = fontStyle ^ FontStyle.Underline;
						}
						else
						{
							fontStyle = fontStyle | FontStyle.Underline;
							underline = true;
						}
					}
					else if (c == 3) // Color
					{
						if (i - lastPos > 0)
						{
							_AppendText(text.Substring(lastPos, i - lastPos), foreColor, backColor, fontStyle, reverse);
						}
						lastPos = i + 1;
						int cLen = 1;
						// A doubled code 3 is treated as one, and lastPos moves past both
						// characters.
						if (i + 1 < len && textStringPtr[i + 1] == 3) { ++i; lastPos = i + 1; }
						string colorText = string.Empty;
						// Takes at most two digits after the code, so a third digit stays in the
						// text.
						if (i + 1 < len && char.IsNumber(textStringPtr[i + 1])) { colorText += textStringPtr[i + 1]; }
						if (i + 2 < len && char.IsNumber(textStringPtr[i + 2])) { colorText += textStringPtr[i + 2]; }
						cLen += colorText.Length;
						if (colorText.Length > 0)
						{
							// An unparsable digit string gives 1, and values are clamped to 0..15;
							// for example, "99" gives 15, which is LightGray.
							int colorIndex = ParseInt(colorText, 1);
							if (colorIndex < 0) { colorIndex = 0; }
							else if (colorIndex > 15) { colorIndex = 15; }
							foreColor = GetIrcColor(colorIndex, foreColor);
							// For "\x0304,12hi", the codes give foreground 4 (Red) and cLen 3. The
							// comma makes cLen 4, and "12" makes cLen 6 and sets the background to
							// RoyalBlue.
							if (i + cLen < len && textStringPtr[i + cLen] == ',')
							{
								++cLen;
								colorText = "";
								if (i + cLen < len && char.IsNumber(textStringPtr[i + cLen])) { colorText += textStringPtr[i + cLen]; }
								if (i + cLen + 1 < len && char.IsNumber(textStringPtr[i + cLen + 1])) { colorText += textStringPtr[i + cLen + 1]; }
								if (colorText.Length > 0)
								{
									cLen += colorText.Length;
									colorIndex = ParseInt(colorText, 0);
									if (colorIndex < 0) { colorIndex = 0; }
									else if (colorIndex > 15) { colorIndex = 15; }
									backColor = GetIrcColor(colorIndex, backColor);
								}
							}
							// The loop index is not advanced past the digits. Those digits and
							// commas are not control characters, so later iterations pass over
							// them and only lastPos skips them.
							lastPos = i + cLen;
						}
						else
						{
							// A bare colour code with no digits restores both default colours.
							foreColor = defaultForeColor;
							backColor = defaultBackColor;
						}
					}
					else if (c == 22) // Reverse
					{
						if (i - lastPos > 0)
						{
							_AppendText(text.Substring(lastPos, i - lastPos), foreColor, backColor, fontStyle, reverse);
						}
						lastPos = i + 1;
						// Reverse is only a flag here; _AppendText swaps the colours for each run.
						reverse = !reverse;
					}
					else if (c == 15) // Reset
					{
						if (i - lastPos > 0)
						{
							_AppendText(text.Substring(lastPos, i - lastPos), foreColor, backColor, fontStyle, reverse);
						}
						// Code 15 clears every style and colour back to the caller's defaults.
						bold = underline = reverse = false;
						fontStyle = FontStyle.Regular;
						foreColor = defaultForeColor;
						backColor = defaultBackColor;
						lastPos = i + 1;
					}
				}
				// Flushes the text after the last control character, or the whole string if it had
				// none.
				if (len - lastPos > 0)
				{
					_AppendText(text.Substring(lastPos, len - lastPos), foreColor, backColor, fontStyle, reverse);
				}
			}
			EndUpdate();
		}

		private void _AppendText(string text, Color foreColor, Color backColor, FontStyle fontStyle, bool reverse)
		{
			// Regular style passes a null font. Any other style derives a new font from the
			// control's font.
			Font font = (fontStyle == FontStyle.Regular) ? null : new Font(Font, fontStyle);
			if (reverse)
			{
				// Transparent is replaced by the control's colours before the swap, so reversed
				// text gets real colours.
				if (foreColor == Color.Transparent) { foreColor = ForeColor; }
				if (backColor == Color.Transparent) { backColor = BackColor; }
				AppendText(text, backColor, foreColor, font);
			}
			else
			{
				AppendText(text, foreColor, backColor, font);
			}
		}

		private int ParseInt(string text) { return ParseInt(text, 0); }
		/// <summary>
		/// Returns def instead of throwing when TryParse fails.
		/// </summary>
		private int ParseInt(string text, int def) { int result; if (Int32.TryParse(text, out result)) { return result; } return def; }

		#endregion
	}
}
