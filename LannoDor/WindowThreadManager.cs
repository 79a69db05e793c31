/*
 * Defines two event-argument types, one carrying a Form and one carrying an Exception, plus an
 * exception type that only passes its message to the base Exception.
 */
using System;
using System.Windows.Forms;

namespace LannoDor
{
	public class WindowThreadEventArgs : EventArgs
	{
		/// <summary>
		/// Protected, so derived classes can still reassign it, while outside code only reads it
		/// through Window.
		/// </summary>
		protected Form _window;

		public WindowThreadEventArgs(Form window)
		{
			_window = window;
		}

		public Form Window
		{
			get { return _window; }
		}
	};

	public class WindowThreadExceptionEventArgs : EventArgs
	{
		protected Exception _ex;

		public WindowThreadExceptionEventArgs(Exception ex)
		{
			_ex = ex;
		}

		public Exception Exception
		{
			get { return _ex; }
		}
	}

	public class WindowThreadAccessDeniedException : Exception
	{
		public WindowThreadAccessDeniedException(string message)
			: base(message)
		{
		}
	}
}
