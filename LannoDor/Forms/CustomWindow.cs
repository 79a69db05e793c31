using System;
using System.Windows.Forms;

namespace LannoDor.Forms
{
	/// <summary>
	/// A window that a plug-in or script opens; the server tree lists it at its root from Load to
	/// close.
	/// </summary>
	public class CustomWindow : BaseWindow
	{
		public static event EventHandler<EventArgs> WindowLoaded;
		public static event EventHandler<EventArgs> WindowClosed;

		public CustomWindow()
		{
			Load += delegate(object sender, EventArgs e) { if (WindowLoaded != null) WindowLoaded(this, EventArgs.Empty); };
			FormClosed += delegate(object sender, FormClosedEventArgs e) { if (WindowClosed != null) WindowClosed(this, EventArgs.Empty); };
		}
	}
}
