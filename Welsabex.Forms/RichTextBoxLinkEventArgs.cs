using System;
using System.Drawing;

namespace Welsabex.Forms
{
	public class RichTextBoxLinkEventArgs : EventArgs
	{
		private RichTextBoxLink m_link;
		private string m_text;
		private Point m_location;

		public RichTextBoxLink Link { get { return m_link; } }
		/// <summary>
		/// The matched text of the link.
		/// </summary>
		public string Text { get { return m_text; } }
		/// <summary>
		/// Mouse position in client coordinates of the text box.
		/// </summary>
		public Point Location { get { return m_location; } }

		public RichTextBoxLinkEventArgs(RichTextBoxLink link, string text, Point location) { m_link = link; m_text = text; m_location = location; }
	}
}
