using System.Drawing;
using System.Text.RegularExpressions;

namespace Welsabex.Forms
{
	/// <summary>
	/// A kind of link in a RichTextBoxEx: text matching Regex is drawn in Style and raises the link
	/// events. Type tells the kinds apart ("url", "email", "ircChannel").
	/// </summary>
	public class RichTextBoxLink
	{
		/// <summary>
		/// Color.Transparent leaves that colour as it is; the font style is added to the text's own.
		/// </summary>
		public class TextStyle
		{
			private Color m_foreColor;
			private Color m_backColor;
			private FontStyle m_fontStyle;

			public Color ForeColor { get { return m_foreColor; } }
			public Color BackColor { get { return m_backColor; } }
			public FontStyle FontStyle { get { return m_fontStyle; } }

			public TextStyle(Color foreColor, Color backColor, FontStyle fontStyle) { m_foreColor = foreColor; m_backColor = backColor; m_fontStyle = fontStyle; }
		}

		private string m_type;
		private Regex m_regex;
		private TextStyle m_style;
		private TextStyle m_hoverStyle;

		public string Type { get { return m_type; } }
		public Regex Regex { get { return m_regex; } }
		public TextStyle Style { get { return m_style; } }
		/// <summary>
		/// Applied while the mouse is over the link; null keeps Style.
		/// </summary>
		public TextStyle HoverStyle { get { return m_hoverStyle; } }

		public RichTextBoxLink(string type, Regex regex, TextStyle style, TextStyle hoverStyle) { m_type = type; m_regex = regex; m_style = style; m_hoverStyle = hoverStyle; }
	}
}
