// Where user32 and kernel32 are absent (Mono on Linux) the hook installs nothing and raises no events.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Welsabex.Win32
{
	/// <summary>
	/// System-wide low-level mouse and keyboard hooks. MouseActivity reports screen coordinates;
	/// KeyDown/KeyUp report the virtual key alone, and setting Handled swallows the key.
	/// </summary>
	public class UserActivityHook : IDisposable
	{
		private const int WH_KEYBOARD_LL = 13;
		private const int WH_MOUSE_LL = 14;
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_KEYUP = 0x0101;
		private const int WM_SYSKEYDOWN = 0x0104;
		private const int WM_SYSKEYUP = 0x0105;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_LBUTTONDBLCLK = 0x0203;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const int WM_RBUTTONDBLCLK = 0x0206;
		private const int WM_MBUTTONDOWN = 0x0207;
		private const int WM_MBUTTONDBLCLK = 0x0209;
		private const int WM_MOUSEWHEEL = 0x020A;

		[StructLayout(LayoutKind.Sequential)]
		private struct MSLLHOOKSTRUCT { public int x; public int y; public int mouseData; public int flags; public int time; public IntPtr dwExtraInfo; }

		[StructLayout(LayoutKind.Sequential)]
		private struct KBDLLHOOKSTRUCT { public int vkCode; public int scanCode; public int flags; public int time; public IntPtr dwExtraInfo; }

		private delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", SetLastError = true)]
		private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);
		[DllImport("user32.dll", SetLastError = true)]
		private static extern bool UnhookWindowsHookEx(IntPtr hhk);
		[DllImport("user32.dll")]
		private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);
		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr GetModuleHandle(string lpModuleName);

		public event MouseEventHandler MouseActivity;
		public event KeyEventHandler KeyDown;
		public event KeyEventHandler KeyUp;

		private IntPtr m_mouseHook = IntPtr.Zero;
		private IntPtr m_keyboardHook = IntPtr.Zero;
		// The delegates are kept in fields so the collector does not free them while Windows still calls them.
		private HookProc m_mouseProc;
		private HookProc m_keyboardProc;

		public UserActivityHook(bool installMouseHook, bool installKeyboardHook)
		{
			IntPtr module;
			try { module = GetModuleHandle(null); }
			catch (DllNotFoundException) { return; }
			catch (EntryPointNotFoundException) { return; }
			if (installMouseHook)
			{
				m_mouseProc = new HookProc(MouseHookProc);
				m_mouseHook = SetWindowsHookEx(WH_MOUSE_LL, m_mouseProc, module, 0);
				if (m_mouseHook == IntPtr.Zero) { throw new Win32Exception(Marshal.GetLastWin32Error()); }
			}
			if (installKeyboardHook)
			{
				m_keyboardProc = new HookProc(KeyboardHookProc);
				m_keyboardHook = SetWindowsHookEx(WH_KEYBOARD_LL, m_keyboardProc, module, 0);
				if (m_keyboardHook == IntPtr.Zero) { Dispose(); throw new Win32Exception(Marshal.GetLastWin32Error()); }
			}
		}

		public void Dispose()
		{
			if (m_mouseHook != IntPtr.Zero) { UnhookWindowsHookEx(m_mouseHook); m_mouseHook = IntPtr.Zero; }
			if (m_keyboardHook != IntPtr.Zero) { UnhookWindowsHookEx(m_keyboardHook); m_keyboardHook = IntPtr.Zero; }
		}

		private IntPtr MouseHookProc(int nCode, IntPtr wParam, IntPtr lParam)
		{
			if (nCode >= 0 && MouseActivity != null)
			{
				MSLLHOOKSTRUCT info = (MSLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(MSLLHOOKSTRUCT));
				MouseButtons button = MouseButtons.None;
				int clicks = 0;
				int delta = 0;
				switch ((int)wParam)
				{
					case WM_LBUTTONDOWN: button = MouseButtons.Left; clicks = 1; break;
					case WM_LBUTTONDBLCLK: button = MouseButtons.Left; clicks = 2; break;
					case WM_RBUTTONDOWN: button = MouseButtons.Right; clicks = 1; break;
					case WM_RBUTTONDBLCLK: button = MouseButtons.Right; clicks = 2; break;
					case WM_MBUTTONDOWN: button = MouseButtons.Middle; clicks = 1; break;
					case WM_MBUTTONDBLCLK: button = MouseButtons.Middle; clicks = 2; break;
					// The wheel distance is the signed high word of mouseData.
					case WM_MOUSEWHEEL: delta = (short)((info.mouseData >> 16) & 0xFFFF); break;
				}
				MouseActivity(this, new MouseEventArgs(button, clicks, info.x, info.y, delta));
			}
			return CallNextHookEx(m_mouseHook, nCode, wParam, lParam);
		}

		private IntPtr KeyboardHookProc(int nCode, IntPtr wParam, IntPtr lParam)
		{
			bool handled = false;
			if (nCode >= 0)
			{
				KBDLLHOOKSTRUCT info = (KBDLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(KBDLLHOOKSTRUCT));
				int msg = (int)wParam;
				KeyEventHandler handler = (msg == WM_KEYDOWN || msg == WM_SYSKEYDOWN) ? KeyDown : (msg == WM_KEYUP || msg == WM_SYSKEYUP) ? KeyUp : null;
				if (handler != null)
				{
					KeyEventArgs e = new KeyEventArgs((Keys)info.vkCode);
					handler(this, e);
					handled = e.Handled;
				}
			}
			if (handled) { return (IntPtr)1; }
			return CallNextHookEx(m_keyboardHook, nCode, wParam, lParam);
		}
	}
}
