/*
 * Tests bit flags, and starts, resumes or suspends a thread according to its current ThreadState;
 * the scheduler uses this to run its worker.
 */
using System;
using System.Threading;
using System.Diagnostics;
using ThreadState = System.Threading.ThreadState;

namespace Welsabex.Common
{
    public class Util
    {
        /// <summary>
        /// Checks if all flags in bit are also set in x
        /// </summary>
        public static bool BitCheck(int x, int bit)
        {
            // Example: x 0b0110 with bit 0b0010 gives true, while bit 0b1010 gives false because
            // one of its bits is clear in x.
            return (x & bit) == bit;
        }

        /// <summary>
        /// Checks if all flags in bit are also set in x
        /// </summary>
        public static bool BitCheck(ThreadState x, ThreadState bit)
        {
            return (x & bit) == bit;
        }

        /// <summary>
        /// Starts an unstarted or stopped thread or resumes a suspended one when active is true,
        /// and otherwise suspends it. Exceptions from these calls are traced and swallowed, so
        /// callers see no error.
        /// </summary>
        public static void SetThreadActive(Thread thread, bool active)
        {
            try
            {
                if (active)
                {
                    if (BitCheck(thread.ThreadState, ThreadState.Unstarted) ||
                        BitCheck(thread.ThreadState, ThreadState.Stopped))
                    {
                        Trace.WriteLine("Starting thread " + thread.Name);

                        // The thread is started at Normal priority, and its previous priority is
                        // put back afterwards.
                        ThreadPriority p = thread.Priority;
                        thread.Priority = ThreadPriority.Normal; 
                        thread.Start();
                        thread.Priority = p;
                    }
                    else if (BitCheck(thread.ThreadState, ThreadState.Suspended) || 
                             BitCheck(thread.ThreadState, ThreadState.SuspendRequested))
                    {
                        Trace.WriteLine("Resuming thread " + thread.Name);
                        thread.Resume();
                    }
                }
                else
                {
                    if (BitCheck(thread.ThreadState, ThreadState.Running))
                    {
                        Trace.WriteLine("Suspending thread " + thread.Name);
                        thread.Suspend();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
    }
}
