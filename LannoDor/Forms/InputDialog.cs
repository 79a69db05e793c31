using System.Drawing;
using System.Windows.Forms;

namespace LannoDor.Forms
{
	/// <summary>
	/// Asks for one line of text: ShowDialog(owner, text the box starts with, prompt), then Input.
	/// </summary>
	public class InputDialog : Form
	{
		private Label m_prompt = new Label();
		private TextBox m_input = new TextBox();

		public InputDialog()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 90);
			m_prompt.SetBounds(10, 10, 300, 18);
			m_input.SetBounds(10, 30, 300, 20);
			Button ok = new Button();
			ok.Text = _L.Get("OK");
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(150, 58, 75, 24);
			Button cancel = new Button();
			cancel.Text = _L.Get("Cancel");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(235, 58, 75, 24);
			Controls.AddRange(new Control[] { m_prompt, m_input, ok, cancel });
			// Enter confirms and Esc cancels. Each button's DialogResult closes the dialog.
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// Read this after ShowDialog returns OK. It holds the text as edited.
		/// </summary>
		public string Input
		{
			get { return m_input.Text; }
		}

		public DialogResult ShowDialog(IWin32Window owner, string text, string prompt)
		{
			// The prompt serves as both the label and the title bar.
			Text = m_prompt.Text = prompt;
			m_input.Text = text;
			return ShowDialog(owner);
		}
	}
}
