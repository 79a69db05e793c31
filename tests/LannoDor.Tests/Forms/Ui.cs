using System;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace LannoDor.Tests.Forms
{
    static class Ui
    {
        // WinForms wants a single-threaded apartment; each test builds its controls on its own STA thread.
        public static void Run(Action action)
        {
            Exception error = null;
            var thread = new Thread(() => { try { action(); } catch (Exception e) { error = e; } });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }
    }
}
