using System;
using System.Collections.Generic;
using System.Threading;
using Welsabex.Common;
using Xunit;

namespace LannoDor.Tests.Common
{
    public class SchedulerTests
    {
        [Fact]
        public void RunsTaskAtItsTimeAndRepeatsIt()
        {
            var runs = new List<DateTime>();
            using (var done = new ManualResetEvent(false))
            using (var scheduler = new Scheduler("Test", ThreadPriority.Normal))
            {
                // The first run is one second ahead so both runs can be checked against their
                // planned times.
                DateTime start = DateTime.Now.AddSeconds(1);
                // One-second interval and a count of 2: the task runs at start and at start plus
                // one second, then leaves the list.
                scheduler.AddSchedule("tick", start, TimeSpan.FromSeconds(1), 2, delegate (Task t, object data)
                {
                    lock (runs) { runs.Add(DateTime.Now); if (runs.Count == 2) done.Set(); }
                }, null);
                // Schedule names compare without regard to case.
                Assert.True(scheduler.ScheduleExists("TICK"));
                Assert.True(done.WaitOne(10000));
                Assert.True(runs[0] >= start);
                Assert.True(runs[1] >= start.AddSeconds(1));
                // Waits past when a third run would fall, to show the count of two holds.
                Thread.Sleep(1500);
                Assert.Equal(2, runs.Count);
                Assert.False(scheduler.ScheduleExists("tick"));

                // the scheduler keeps working after its list ran empty, and after a task that throws
                using (var again = new ManualResetEvent(false))
                {
                    // A task that throws must not stop the scheduler thread.
                    scheduler.AddSchedule("fails", DateTime.Now, delegate { throw new InvalidOperationException("fails"); }, null);
                    // Gives the failing task time to run before the next one is added.
                    Thread.Sleep(1500);
                    scheduler.AddSchedule("once", DateTime.Now, delegate { again.Set(); }, null);
                    Assert.True(again.WaitOne(10000));
                    // A task that threw is still removed once it has run.
                    Assert.False(scheduler.ScheduleExists("fails"));
                }
            }
        }

        [Fact]
        public void DuplicateNameThrows()
        {
            using (var scheduler = new Scheduler("Dup", ThreadPriority.Normal))
            {
                scheduler.AddSchedule("a", DateTime.Now.AddHours(1), delegate { }, null);
                // Duplicate names are rejected even when only the case differs.
                Assert.Throws<InvalidOperationException>(() => scheduler.AddSchedule("A", DateTime.Now.AddHours(1), delegate { }, null));
                // RemoveSchedule returns false for an unknown name.
                Assert.False(scheduler.RemoveSchedule("b"));
                Assert.True(scheduler.RemoveSchedule("A"));
            }
        }
    }
}
