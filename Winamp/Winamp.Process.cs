using System;
using System.Runtime.InteropServices;
using Welsabex.Win32;

public partial class Winamp
{
	[DllImport("kernel32.dll")]
	static extern IntPtr OpenProcess(int dwDesiredAccess, bool bInheritHandle, int dwProcessId);

	[DllImport("kernel32.dll", EntryPoint = "ReadProcessMemory")]
	static extern bool ReadMemory(IntPtr hProcess, IntPtr lpBaseAddress, byte[] lpBuffer, int nSize, out int lpNumberOfBytesRead);

	[DllImport("kernel32.dll")]
	static extern bool CloseHandle(IntPtr hObject);

	/// <summary>
	/// Sends the message to the player's window and reads up to 1024 bytes at the address it
	/// returns, out of the player's process; on failure error says which step failed.
	/// </summary>
	public bool ReadProcessMemory(IntPtr hWnd, int wMsg, int wParam, int lParam, ref byte[] result, ref string error)
	{
		IntPtr processId = IntPtr.Zero;
		User32.GetWindowThreadProcessId(hWnd, ref processId);
		IntPtr address = User32.SendMessage2(hWnd, wMsg, wParam, lParam);

		IntPtr process = OpenProcess(PROCESS_VM_READ, false, processId.ToInt32());
		if (process == IntPtr.Zero)
		{
			error = "Could not open the Winamp process";
			return false;
		}
		try
		{
			byte[] buffer = new byte[1024];
			int read;
			if (!ReadMemory(process, address, buffer, buffer.Length, out read))
			{
				error = "Could not read the Winamp process memory";
				return false;
			}
			result = new byte[read];
			Array.Copy(buffer, result, read);
			return true;
		}
		finally
		{
			CloseHandle(process);
		}
	}
}
