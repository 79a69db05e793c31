/*
 * Finds other running copies of a program and brings a window to the front. The CheckInstance
 * overloads look among processes with a given name, skip the current one, and return the first
 * whose main module path starts with the given path, ignoring case, or null. IsInstanceRunning
 * instead compares full module paths exactly. ActivateWindow calls user32 through P/Invoke: it
 * reads the window placement, restores a minimized window to its remembered state and then
 * requests foreground activation.
 */
using System;

using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.IO;

namespace Welsabex.Common
{
    public static class Program
    {
        #region Private Stuff
        [DllImport("USER32.DLL", SetLastError = true)]
        private static extern uint ShowWindow(IntPtr hWnd, int showCommand);

        [DllImport("USER32.DLL", SetLastError = true)]
        private static extern uint SetForegroundWindow(IntPtr hwnd);

        [DllImport("USER32.DLL", SetLastError = true)]
        private static extern uint GetWindowPlacement(IntPtr hwnd, [In, Out] ManagedWindowPlacement lpwndpl);

        [DllImport("USER32.DLL", SetLastError = true)]
        private static extern uint FindWindow(string lpClassName, string lpWindowName);

        private const int WM_ACTIVATE = 0x0006;
        private const int WA_CLICKACTIVE = 2; // Clicked Window

        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;
        private const int SW_SHOWMAXIMIZED = 3;

        private const int WPF_RESTORETOMAXIMIZED = 0x0002;

        // important to set in this way because the Length member must only contain the size of
        // the ManagedWindowPlacement structure
        [StructLayout(LayoutKind.Sequential)]
        private class ManagedPt
        {
            public int x;
            public int y;

            public ManagedPt()
            {
            }

            public ManagedPt(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        // important to set in this way because the Length member must only contain the size of
        // the ManagedWindowPlacement structure
        [StructLayout(LayoutKind.Sequential)]
        private class ManagedRect
        {
            public int x;
            public int y;
            public int right;
            public int bottom;

            public ManagedRect()
            {
            }

            public ManagedRect(int x, int y, int right, int bottom)
            {
                this.x = x;
                this.y = y;
                this.right = right;
                this.bottom = bottom;
            }
        }

        /// <summary>
        /// Mirrors the Win32 WINDOWPLACEMENT layout; GetWindowPlacement needs length filled in
        /// before the call, which the constructor does.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class ManagedWindowPlacement
        {
            public uint length;
            public uint flags;
            public uint showCmd;
            public ManagedPt minPosition;
            public ManagedPt maxPosition;
            public ManagedRect normalPosition;

            public ManagedWindowPlacement()
            {
                this.length = (uint)Marshal.SizeOf(this);
            }
        }
        #endregion

        public static Process CheckInstance()
        {
            Process current = Process.GetCurrentProcess();

            // Using the full executable file name as the prefix means only processes running that
            // same file match.
            return CheckInstance(current.MainModule.FileName, current.ProcessName);
        }

        public static Process CheckInstance(string path)
        {
            Process current = Process.GetCurrentProcess();

            return CheckInstance(path, current.ProcessName);
        }

        public static Process CheckInstance(string path, string processName)
        {
            // Both sides are normalized with GetFullPath and lower-cased, so relative or
            // differently cased paths still match. Example: path "C:\Tools" matches a process
            // whose module is "c:\tools\bin\app.exe".
            path = Path.GetFullPath(path).ToLower();

            // get the current process
            Process current = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcessesByName(processName);

            //try to find others
            foreach (Process p in processes)
            {
                // The current process is skipped by Id, since its own path would always match.
                if (p.Id != current.Id)
                {
                    string apath = Path.GetFullPath(p.MainModule.FileName).ToLower();
                    if (apath.StartsWith(path))
                    {
                        return p;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Checks if this programs is running in another instance
        /// </summary>
        public static bool IsInstanceRunning()
        {
            // get the current process
            Process current = Process.GetCurrentProcess();
            // The list includes the current process, so one match is expected and a second match
            // means another copy is running.
            Process[] processes = Process.GetProcessesByName(current.ProcessName, current.MachineName);

            // try to find others
            int instances = 0;

            foreach (Process p in processes)
            {
                // Exact, case-sensitive comparison of full module paths, unlike CheckInstance.
                if (p.MainModule.FileName == current.MainModule.FileName)
                {
                    // check if this is another instance with equal MainModule location
                    if (instances > 0)
                        return true;

                    instances++;
                }
            }

            return false;
        }

        public static void ActivateWindow(IntPtr hWnd)
        {
            ManagedWindowPlacement mwp = new ManagedWindowPlacement();

            GetWindowPlacement(hWnd, mwp);

            // Only a minimized window is restored. When flags equals WPF_RESTORETOMAXIMIZED, the
            // window was maximized before being minimized and comes back maximized; otherwise it
            // comes back normal.
            if (mwp.showCmd == SW_SHOWMINIMIZED)
            {
                int flags = (mwp.flags == WPF_RESTORETOMAXIMIZED) ? SW_SHOWMAXIMIZED : SW_SHOWNORMAL;
                ShowWindow(hWnd, flags);
            }

            // Runs for every window, minimized or not.
            SetForegroundWindow(hWnd);
        }
    }
}
