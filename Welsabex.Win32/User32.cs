using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Welsabex.Win32 {
/// <summary>
/// Thin P/Invoke wrappers over user32; both SendMessage entries reach the same native function,
/// differing in return type and in the sign of lParam.
/// </summary>
[Serializable()]
public class User32
{
	[DllImport("user32.dll")] 
	public static extern int SendMessage(IntPtr hWnd, int wMsg, int wParam, uint lParam); 

	[DllImport("user32.dll", EntryPoint = "SendMessage")]
	public static extern IntPtr SendMessage2(IntPtr hWnd,int wMsg,int wParam,int lParam);

	[DllImport("user32.dll")]
	public static extern IntPtr FindWindow(string lpClassName,string lpWindowName);

	[DllImport("user32.dll")]
	public static extern int GetWindowText(IntPtr hWnd,StringBuilder lpString,int nMaxCount);

	[DllImport("user32.dll")]
	public static extern int GetWindowThreadProcessId(IntPtr hWnd,ref IntPtr lpdwProcessId);

	[DllImport("user32.dll")]
	public static extern bool RegisterHotKey(IntPtr hWnd, int id, int fsModifiers, int vk);

	[DllImport("user32.dll")]
	public static extern bool UnregisterHotKey(IntPtr hWnd, int id);
}
}
