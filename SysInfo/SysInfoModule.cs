using System.Runtime.CompilerServices;
using System;
using System.Text;
using Welsabex.Win32;

/// <summary>
/// Static wrappers that pass each call directly to Welsabex.Win32.User32 and return its result
/// unchanged.
/// </summary>
[CompilerGlobalScope()]
public sealed class SysInfoModule
{
	
	private SysInfoModule()
	{
	}
	
	public static int SendMessage(IntPtr hWnd, int wMsg, int wParam, uint lParam)
	{
		return Welsabex.Win32.User32.SendMessage(hWnd, wMsg, wParam, lParam);
	}
	
	public static IntPtr FindWindow(string lpClassName, string lpWindowName)
	{
		return Welsabex.Win32.User32.FindWindow(lpClassName, lpWindowName);
	}
	
	public static int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount)
	{
		return Welsabex.Win32.User32.GetWindowText(hWnd, lpString, nMaxCount);
	}
}
