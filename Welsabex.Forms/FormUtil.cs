/*
 * Sends message 0x000B to a native window handle through User32 SendMessage with wParam 1 or 0.
 * SetRedraw picks the value from a flag, while PreventRedraw and AllowRedraw fix it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Welsabex.Forms
{
    public static class FormUtil
{
		[DllImport("User32", EntryPoint = "SendMessage" )]
		static extern Int32 SendMessage( IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam );
	
		/// <summary>
		/// The Int32 overload lets the plain 0 and 1 arguments bind without building IntPtr values.
		/// </summary>
		[DllImport("User32", EntryPoint = "SendMessage" )]
		static extern Int32 SendMessage( IntPtr hWnd, Int32 msg, Int32 wParam, Int32 lParam );

		public static void SetRedraw( IntPtr handle, Boolean redraw )
		{
			SendMessage( handle, 0x000B, redraw ? 1 : 0, 0 );
		}
		
		public static void PreventRedraw( IntPtr handle )
		{
			SendMessage( handle, 0x000B, 0, 0 );
		}
		
		public static void AllowRedraw( IntPtr handle )
		{
			SendMessage( handle, 0x000B, 1, 0 );
		}
	}
}
