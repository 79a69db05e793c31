using System;
using System.Windows.Forms;

namespace Welsabex.Forms
{
	/// <summary>
	/// Input line: Tab reaches KeyDown, and every paste first raises Paste, which can cancel it.
	/// With CanPaste false nothing is pasted.
	/// </summary>
	public class TextBox2 : TextBox
	{
		private const int WM_PASTE = 0x0302;

		private bool m_canPaste = true;

		public bool CanPaste { get { return m_canPaste; } set { m_canPaste = value; } }

		public new event EventHandler<PasteEventArgs> Paste;

		public TextBox2() { }

		private bool OnPaste()
		{
			if (!m_canPaste) { return false; }
			PasteEventArgs e = new PasteEventArgs(Clipboard.GetDataObject());
			if (Paste != null) { Paste(this, e); }
			return !e.Cancel;
		}

		protected override bool IsInputKey(Keys keyData)
		{
			if (keyData == Keys.Tab) { return true; }
			return base.IsInputKey(keyData);
		}

		/// <summary>
		/// The paste keys are handled here rather than through WM_PASTE, which Mono does not send for them.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == (Keys.Control | Keys.V) || keyData == (Keys.Shift | Keys.Insert))
			{
				if (OnPaste() && Clipboard.ContainsText()) { SelectedText = Clipboard.GetText(); }
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Pastes from the context menu arrive as WM_PASTE.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_PASTE && !OnPaste()) { return; }
			base.WndProc(ref m);
		}
	}
}
