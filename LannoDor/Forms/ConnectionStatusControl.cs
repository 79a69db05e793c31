using System.Drawing;
using System.Windows.Forms;

namespace LannoDor.Forms
{
	/// <summary>
	/// A small badge over the text area showing the connection status.
	/// </summary>
	public class ConnectionStatusControl : Control
	{
		private ConnectionStatus m_status = ConnectionStatus.Offline;

		public ConnectionStatusControl()
		{
			// OnPaint fills the whole area itself, so erasing is left to it and drawing is
			// buffered to avoid flicker.
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
			Size = new Size(90, 20);
		}

		public ConnectionStatus Status
		{
			get { return m_status; }
			set
			{
				m_status = value;
				// Any set shows the badge again, even when the status is unchanged.
				Visible = true;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Green means online and red offline. Every other status, such as connecting, is dark
			// orange.
			Color color = m_status == ConnectionStatus.Online ? Color.Green : m_status == ConnectionStatus.Offline ? Color.Red : Color.DarkOrange;
			e.Graphics.Clear(color);
			TextRenderer.DrawText(e.Graphics, _L.Get(m_status.ToString()), Font, ClientRectangle, Color.White,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}
	}
}
