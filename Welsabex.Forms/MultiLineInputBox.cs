using System.Drawing;
using System.Windows.Forms;

namespace Welsabex.Forms
{
	/// <summary>
	/// Dialog that lets the user edit a block of text; OK returns DialogResult.OK and the edited
	/// text in InputText.
	/// </summary>
	public class MultiLineInputBox : Form
	{
		private TextBox m_textBox;
		private Button m_okButton;
		private Button m_cancelButton;
		private FlowLayoutPanel m_buttonPanel;

		public string InputText { get { return m_textBox.Text; } set { m_textBox.Text = value; } }

		public MultiLineInputBox()
		{
			InitializeComponent();
		}

		public static MultiLineInputBox Create(string caption, string okButtonText, string text)
		{
			MultiLineInputBox box = new MultiLineInputBox();
			box.Text = caption;
			box.m_okButton.Text = okButtonText;
			box.InputText = text;
			return box;
		}

		private void InitializeComponent()
		{
			m_textBox = new TextBox();
			m_okButton = new Button();
			m_cancelButton = new Button();
			m_buttonPanel = new FlowLayoutPanel();
			m_buttonPanel.SuspendLayout();
			SuspendLayout();

			m_textBox.Multiline = true;
			m_textBox.AcceptsReturn = true;
			m_textBox.AcceptsTab = true;
			m_textBox.WordWrap = false;
			m_textBox.ScrollBars = ScrollBars.Both;
			m_textBox.Dock = DockStyle.Fill;

			m_okButton.DialogResult = DialogResult.OK;
			m_cancelButton.DialogResult = DialogResult.Cancel;
			m_cancelButton.Text = "Cancel";

			m_buttonPanel.FlowDirection = FlowDirection.RightToLeft;
			m_buttonPanel.Dock = DockStyle.Bottom;
			m_buttonPanel.AutoSize = true;
			m_buttonPanel.Controls.Add(m_cancelButton);
			m_buttonPanel.Controls.Add(m_okButton);

			ClientSize = new Size(480, 320);
			Controls.Add(m_textBox);
			Controls.Add(m_buttonPanel);
			CancelButton = m_cancelButton;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			MaximizeBox = false;

			m_buttonPanel.ResumeLayout(false);
			m_buttonPanel.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
