using System;
using System.Windows.Forms;

namespace Welsabex.Forms
{
	/// <summary>
	/// Starts transparent and, once shown, raises Opacity by FadeIncrement every FadeInterval
	/// milliseconds until it reaches FadeTo.
	/// </summary>
	public class FadeInForm : Form
	{
		private Timer m_timer = new Timer();
		private double m_fadeTo = 1.0;
		private double m_fadeIncrement = 0.1;

		public double FadeTo { get { return m_fadeTo; } set { m_fadeTo = value; } }
		public int FadeInterval { get { return m_timer.Interval; } set { m_timer.Interval = value; } }
		public double FadeIncrement { get { return m_fadeIncrement; } set { m_fadeIncrement = value; } }

		public FadeInForm()
		{
			Opacity = 0;
			StartPosition = FormStartPosition.Manual;
			m_timer.Interval = 50;
			m_timer.Tick += new EventHandler(Timer_Tick);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			m_timer.Enabled = Visible;
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			double opacity = Math.Min(Opacity + m_fadeIncrement, m_fadeTo);
			Opacity = opacity;
			if (opacity >= m_fadeTo) { m_timer.Stop(); }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) { m_timer.Dispose(); }
			base.Dispose(disposing);
		}
	}
}
