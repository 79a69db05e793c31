using System;
using System.Windows.Forms;

namespace LannoDor.Forms
{
	/// <summary>
	/// A panel showing lines in an IrcTextBox, with a context menu that panels add to.
	/// </summary>
	public class TextPanel : DockPanel
	{
		private IrcTextBox m_textBox;
		private ContextMenuStrip m_textBoxMenuStrip;
		private ToolStripMenuItem m_clearMenuItem;

		public TextPanel()
		{
			m_textBox = new IrcTextBox();
			m_textBox.Dock = DockStyle.Fill;
			m_textBox.ReadOnly = true;
			m_textBox.EnableRichTextBoxLinks = true;
			m_textBoxMenuStrip = new ContextMenuStrip();
			// Clear empties only the text box.
			m_clearMenuItem = new ToolStripMenuItem("Clear", null, delegate(object sender, EventArgs e) { m_textBox.Clear(); });
			m_textBoxMenuStrip.Items.Add(m_clearMenuItem);
			m_textBox.ContextMenuStrip = m_textBoxMenuStrip;
			Controls.Add(m_textBox);
		}

		[Theme("TextBox")]
		public IrcTextBox TextBox
		{
			get { return m_textBox; }
		}

		public ContextMenuStrip TextBoxMenuStrip
		{
			get { return m_textBoxMenuStrip; }
		}

		/// <summary>
		/// Strings are set before the base call, which handles the rest of the panel.
		/// </summary>
		protected override void LoadLanguage()
		{
			m_clearMenuItem.Text = _L.Get("Clear");
			base.LoadLanguage();
		}
	}
}
