using System.Drawing;
using System.Windows.Forms;

namespace LannoDor.UI
{
	/// <summary>
	/// A channel's name, modes and topic; a changed topic is set on OK.
	/// </summary>
	public class ChannelProperties : Form
	{
		private IrcClient m_client;
		private IrcChannel m_channel;
		private TextBox m_topic = new TextBox();

		public ChannelProperties(IrcClient client, IrcChannel channel)
		{
			m_client = client;
			m_channel = channel;
			Text = channel.Name;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(400, 150);
			Label modes = new Label();
			modes.Text = _L.Get("Modes") + ": " + channel.ChannelMode;
			modes.SetBounds(10, 10, 380, 18);
			Label topic = new Label();
			topic.Text = _L.Get("Topic") + ":";
			topic.SetBounds(10, 34, 380, 18);
			m_topic.Multiline = true;
			m_topic.Text = channel.Topic;
			m_topic.SetBounds(10, 54, 380, 54);
			Button ok = new Button();
			ok.Text = _L.Get("OK");
			ok.DialogResult = DialogResult.OK;
			ok.Click += delegate
			{
				if (m_topic.Text != (m_channel.Topic ?? ""))
					m_client.WriteLine("TOPIC " + m_channel.Name + " :" + m_topic.Text.Replace("\r", "").Replace("\n", " "));
			};
			ok.SetBounds(230, 116, 75, 24);
			Button cancel = new Button();
			cancel.Text = _L.Get("Cancel");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(315, 116, 75, 24);
			Controls.AddRange(new Control[] { modes, topic, m_topic, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}
	}
}
