using System;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace LannoDor.Tests.SettingsLayer
{
    public class SchedulerAndActivityTests
    {
        [Fact]
        public void ScheduledCommandIsSavedAndRestored()
        {
            // The scheduler is saved inside a Scheduler element and restored from that same
            // element.
            var sw = new StringWriter();
            using (var scheduler = new CmdScheduler("Save"))
            {
                // Due in a day, every 5 minutes, 3 repeats, so the task cannot run during the
                // test. No server window is needed to store it.
                scheduler.AddSchedule("greet", DateTime.Now.AddDays(1), TimeSpan.FromMinutes(5), 3, new CmdArgs((LannoDor.Forms.ServerWindow)null, "/say hello there"));
                using (XmlWriter w = XmlWriter.Create(sw))
                {
                    w.WriteStartElement("Scheduler");
                    scheduler.Save(w);
                    w.WriteEndElement();
                }
            }
            var doc = new XmlDocument();
            doc.LoadXml(sw.ToString());
            using (var restored = new CmdScheduler("Load"))
            {
                restored.Load(doc.DocumentElement);
                System.Threading.Thread.Sleep(1500); // a restored task waits for its own time
                Welsabex.Common.Task task = restored.Tasks.Single();
                Assert.Equal("greet", task.Name);
                Assert.Equal(3, task.Repeats);
                var cmd = (CmdArgs)task.Data;
                // "/say hello there" is split into the name without its slash and the rest of the
                // line.
                Assert.Equal("say", cmd.Name);
                Assert.Equal("hello there", cmd.ParamStr);
            }
        }

        [Fact]
        public void ActivityOptionTextRoundTrip()
        {
            // Each value survives conversion to text and back, including a mix of four flags.
            foreach (ActivityOption option in new[] { ActivityOption.Hide, ActivityOption.ChannelAndQueries, ActivityOption.ServerAndActive, ActivityOption.Active | ActivityOption.Channel | ActivityOption.Query | ActivityOption.Server })
                Assert.Equal(option, ActivityOptions.StrToOption(ActivityOptions.OptionToStr(option)));
            Assert.Equal("Channel + Query", ActivityOptions.OptionToStr(ActivityOption.ChannelAndQueries));
            // Parsing trims, ignores case, splits on '+', and skips unknown names.
            Assert.Equal(ActivityOption.Channel | ActivityOption.Query, ActivityOptions.StrToOption(" channel+QUERY+bogus "));
        }

        [Fact]
        public void FinishedNestedTaskShowsItsParentAgain()
        {
            var reporter = new ProgressReporter();
            var texts = new System.Collections.Generic.List<string>();
            reporter.TextChanged += (s, e) => texts.Add(reporter.Text);
            reporter.Push("connecting");
            reporter.Push("resolving");
            reporter.Pop();
            // Pop shows the parent's text again and raises TextChanged a third time.
            Assert.Equal(new[] { "connecting", "resolving", "connecting" }, texts);
        }
    }
}
