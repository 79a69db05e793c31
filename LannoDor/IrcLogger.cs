/*
 * Writes IRC traffic for one server connection to per-target log files, one file per channel or
 * private-conversation nick. The constructor subscribes to the client's channel and query events.
 * Each handler builds one line of text and passes it to Write, which queues _Write through the
 * server window's BeginInvoke. _Write drops targets that were not enabled with SetTargetEnabled,
 * then gets a cached or newly opened writer from GetStreamWriter, which rolls over to numbered
 * files when trimming is on. File paths and line prefixes are expanded from profile templates, and
 * Dispose closes every writer still cached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

using LannoDor.Forms;
using LannoDor.Settings;

namespace LannoDor
{
    public class IrcLogger : IDisposable
    {
        private ServerWindow server;
        private MyIrcClient ircClient;

        #region Settings
        /// <summary>
        /// The template is read again every time a file is opened, so a profile change applies to
        /// the next file opened; its $ tokens are expanded in GetFilename.
        /// </summary>
        private static string GetOutputFile()
        {
            Profile profile = MainForm.Instance.Profile;
            return profile.GetString("Logging.OutputFile", "$appData/LannoDor/Logs/$profile/$network/$name-$Y$m.log");
        }
        /// <summary>
        /// Read for every line written, so a changed format applies at once to open files.
        /// </summary>
        private static string GetLogFormat()
        {
            Profile profile = MainForm.Instance.Profile;
            return profile.GetString("Logging.Format", "[$Y-$m-$d $H:$M:$S] $text");
        }
        /// <summary>
        /// The profile value is in kilobytes and is returned in bytes: the default 10240 becomes
        /// 10485760, and 0 or any negative value is raised to 1024.
        /// </summary>
        private static long GetTrimSize()
        {
            Profile profile = MainForm.Instance.Profile;
            long kb = profile.GetInt("Logging.TrimTo", 10 * 1024); // 10 MB
            kb *= 1024;
            if (kb < 1024)
                kb = 1024; // no less than 1 KB
            return kb;
        }
        private static bool GetTrimEnabled()
        {
            Profile profile = MainForm.Instance.Profile;
            return profile.GetBool("Logging.Trim", true);
		}
        /// <summary>
        /// Read each time an ignored event arrives, so toggling it takes effect without re-creating
        /// the logger.
        /// </summary>
        private static bool GetLogIgnored()
        {
            Profile profile = MainForm.Instance.Profile;
            return profile.GetBool("Logging.LogIgnored", false);
        }
        /// <summary>
        /// Prefers the network name reported by the client and falls back to the server window's
        /// value until the client has one.
        /// </summary>
        private string GetNetwork()
        {
            if (ircClient.Network == null)
                return server.GetNetwork();
            return ircClient.Network;
        }
        #endregion

        /// <summary>
        /// Open writers keyed by target. The comparer is case-insensitive, so "#Chan" and "#chan"
        /// share one writer and one enabled flag.
        /// </summary>
        private Dictionary<string, StreamWriter> m_openStreams = new Dictionary<string, StreamWriter>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Only key presence is checked; a target missing here is not logged.
        /// </summary>
        private Dictionary<string, bool> m_enabledTargets = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Subscribes 18 handlers on the server's client; nothing is written until a target is also
        /// enabled.
        /// </summary>
        public IrcLogger(ServerWindow server)
        {
            this.server = server;
            ircClient = server.IrcClient;

            ircClient.ChannelJoin += new LannoDor.JoinEventHandler(ircClient_ChannelJoin);
            ircClient.ChannelKick += new LannoDor.KickEventHandler(ircClient_ChannelKick);
            ircClient.ChannelPart += new LannoDor.PartEventHandler(ircClient_ChannelPart);
            ircClient.ChannelModeChanged += new LannoDor.ChannelModeChangedEventHandler(ircClient_ChannelModeChanged);
            ircClient.ChannelTopic += new EventHandler<LannoDor.ChannelTopicEventArgs>(ircClient_ChannelTopic);
            ircClient.ChannelTopicChanged += new EventHandler<LannoDor.ChannelTopicChangedEventArgs>(ircClient_ChannelTopicChanged);
            ircClient.ChannelAction += new LannoDor.ChannelActionEventHandler(ircClient_ChannelAction);
            ircClient.ChannelActionIgnored += new EventHandler<LannoDor.ChannelActionEventArgs>(ircClient_ChannelActionIgnored);
            ircClient.ChannelMessage += new LannoDor.ChannelMessageEventHandler(ircClient_ChannelMessage);
            ircClient.ChannelMessageIgnored += new EventHandler<LannoDor.ChannelMessageEventArgs>(ircClient_ChannelMessageIgnored);
            ircClient.ChannelNotice += new LannoDor.ChannelNoticeEventHandler(ircClient_ChannelNotice);
            ircClient.ChannelNoticeIgnored += new EventHandler<LannoDor.ChannelNoticeEventArgs>(ircClient_ChannelNoticeIgnored);
            ircClient.QueryAction += new LannoDor.QueryActionEventHandler(ircClient_QueryAction);
            ircClient.QueryActionIgnored += new EventHandler<LannoDor.QueryActionEventArgs>(ircClient_QueryActionIgnored);
            ircClient.QueryMessage += new LannoDor.QueryMessageEventHandler(ircClient_QueryMessage);
            ircClient.QueryMessageIgnored += new EventHandler<LannoDor.QueryMessageEventArgs>(ircClient_QueryMessageIgnored);
            ircClient.QueryNotice += new LannoDor.QueryNoticeEventHandler(ircClient_QueryNotice);
            ircClient.QueryNoticeIgnored += new EventHandler<LannoDor.QueryNoticeEventArgs>(ircClient_QueryNoticeIgnored);
        }

        #region Events
        /// <summary>
        /// Channel events are keyed by e.Channel, so each line lands in that channel's file.
        /// </summary>
        void ircClient_ChannelTopicChanged(object sender, LannoDor.ChannelTopicChangedEventArgs e)
        {
            Write(e.Channel, "--> Topic: " + e.Who + " changed topic to: " + e.Topic);
        }
        void ircClient_ChannelModeChanged(object sender, LannoDor.ChannelModeChangedEventArgs e)
        {
            Write(e.Channel, "--> Mode: " + e.Who + " sets mode " + e.Mode);
        }
        void ircClient_ChannelTopic(object sender, LannoDor.ChannelTopicEventArgs e)
        {
            Write(e.Channel, "--> Topic: Topic is: " + e.Topic);
        }
        void ircClient_ChannelPart(object sender, LannoDor.PartEventArgs e)
        {
            Write(e.Channel, "--> Part: " + e.Who + " (" + e.Data.Hostmask + ") left " + e.Channel);
        }
        void ircClient_ChannelKick(object sender, LannoDor.KickEventArgs e)
        {
            Write(e.Channel, "--> Kick: " + e.Whom +
                " was kicked from " + e.Channel +
                " by " + e.Who + " (" + e.Data.Hostmask + ")" +
                " (" + e.Message + ")");
        }
        void ircClient_ChannelJoin(object sender, LannoDor.JoinEventArgs e)
        {
            Write(e.Channel, "--> Join: " + e.Who + " (" + e.Data.Hostmask + ") joined " + e.Channel);
        }
        /// <summary>
        /// Ignored variants write a line only when the LogIgnored setting is on, tagged "[ignored]"
        /// so they can be told apart from normal lines.
        /// </summary>
        void ircClient_ChannelActionIgnored(object sender, LannoDor.ChannelActionEventArgs e)
        {
            if (GetLogIgnored())
                Write(e.Channel, "[ignored] " + e.Who + " " + e.Action);
        }
        void ircClient_ChannelMessageIgnored(object sender, LannoDor.ChannelMessageEventArgs e)
        {
            if (GetLogIgnored())
                Write(e.Channel, "[ignored] " + e.Who + ": " + e.Message);
        }
        void ircClient_ChannelNoticeIgnored(object sender, LannoDor.ChannelNoticeEventArgs e)
        {
            if (GetLogIgnored())
                Write(e.Channel, "[ignored] [notice] " + e.Who + ": " + e.Notice);
        }
        /// <summary>
        /// Query events are keyed by e.Who, so a private conversation is logged under the other
        /// user's nick.
        /// </summary>
        void ircClient_QueryActionIgnored(object sender, LannoDor.QueryActionEventArgs e)
        {
            if (GetLogIgnored())
                Write(e.Who, "[ignored] " + e.Who + " " + e.Action);
        }
        void ircClient_QueryMessageIgnored(object sender, LannoDor.QueryMessageEventArgs e)
        {
            if (GetLogIgnored())
                Write(e.Who, "[ignored] " + e.Who + ": " + e.Message);
        }
        void ircClient_QueryNoticeIgnored(object sender, LannoDor.QueryNoticeEventArgs e)
        {
            if (GetLogIgnored())
                Write(e.Who, "[ignored] [notice] " + e.Who + ": " + e.Notice);
        }

        void ircClient_QueryNotice(object sender, LannoDor.QueryNoticeEventArgs e)
        {
            Write(e.Who, "[notice] " + e.Who + ": " + e.Notice);
        }

        void ircClient_QueryMessage(object sender, LannoDor.QueryMessageEventArgs e)
        {
            Write(e.Who, e.Who + ": " + e.Message);
        }

        void ircClient_QueryAction(object sender, LannoDor.QueryActionEventArgs e)
        {
            Write(e.Who, e.Who + " " + e.Action);
        }

        void ircClient_ChannelNotice(object sender, LannoDor.ChannelNoticeEventArgs e)
        {
            Write(e.Channel, "[notice] " + e.Who + ": " + e.Notice);
        }

        void ircClient_ChannelMessage(object sender, LannoDor.ChannelMessageEventArgs e)
        {
            Write(e.Channel, e.Who + ": " + e.Message);
        }

        void ircClient_ChannelAction(object sender, LannoDor.ChannelActionEventArgs e)
        {
            Write(e.Channel, e.Who + " " + e.Action);
        }
        #endregion

        /// <summary>
        /// Enabling only records the target; its file is opened lazily on the first write.
        /// Disabling removes the flag and also closes and drops any cached writer, so the file is
        /// released at once.
        /// </summary>
        public void SetTargetEnabled(string target, bool enabled)
        {
            if (enabled)
            {
                if (!m_enabledTargets.ContainsKey(target))
                {
                    m_enabledTargets[target] = true;
                    Trace("Target " + target + " enabled");
                }
            }
            else
            {
                if (m_enabledTargets.ContainsKey(target))
                {
                    m_enabledTargets.Remove(target);
                    Trace("Target " + target + " disabled");
                }
                if (m_openStreams.ContainsKey(target))
                {
                    StreamWriter stream = m_openStreams[target];
                    m_openStreams.Remove(target);
                    if (stream != null)
                    {
                        stream.Close();
                        Trace("Stream " + target + " closed");
                    }
                }
            }
        }

        /// <summary>
        /// Lets an exception be traced with its full ToString text.
        /// </summary>
        private void Trace(object obj)
        { Trace(obj.ToString()); }
        private void Trace(string text)
        {
            // Each trace line is prefixed with the server name and put in the "IrcLogger"
            // category, so output from several connections can be told apart.
            System.Diagnostics.Trace.WriteLine(server.GetServerInfo().Name + ": " + text, "IrcLogger");
        }

        delegate void _WriteDelegate(string target, string text, string nick);
        private void Write(string target, string text)
        { Write(target, text, null); }
        /// <summary>
        /// Queues _Write and returns without waiting, so the enabled check and the file work run
        /// later, in the queued call, not in the event handler.
        /// </summary>
        private void Write(string target, string text, string nick)
        { server.BeginInvoke(new _WriteDelegate(_Write), target, text, nick); }
        private void _Write(string target, string text, string nick)
        {
            try
            {
                if (target == null || text == null)
                    return; // invalid arguments, ignore
                // A target disabled between queuing and running is skipped here.
                if (!m_enabledTargets.ContainsKey(target))
                    return; // logging disabled for this target, ignore

                StreamWriter writer = GetStreamWriter(target);
                writer.WriteLine(Format(text, nick));
                // Flushing after every line puts each entry in the file at once instead of holding
                // it in the writer's buffer.
                writer.Flush();
            }
            catch (Exception e)
            {
                // Any failure opening or writing only produces a trace line, and the line is lost.
                Trace(e);
            }
        }
        private StreamWriter GetStreamWriter(string target)
        {
            bool trim = GetTrimEnabled();
            long trimSize = GetTrimSize();
            // With the minimum already applied in GetTrimSize, this keeps the later comparisons
            // away from zero or negative sizes.
            if (trim && trimSize < 1)
            {
                trim = false; // avoid zero and negative trim sizes
                trimSize = 0;
            }

            // A cached writer is reused unless trimming is on and its position has reached the
            // limit; a writer closed here stays in the dictionary until it is replaced below.
            if (m_openStreams.ContainsKey(target))
            {
                // close if file too big
                StreamWriter writer = m_openStreams[target];
                if (writer != null)
                    if (trim && writer.BaseStream.Position >= trimSize)
                        writer.Close(); // close if too big
                    else
                        return writer;
            }

            Stream stream = null;
            // Tries suffixes "-0", "-1", and so on, taking the first file still under the limit.
            // With a 10 MB limit, a 12 MB "-0" and a 3 MB "-1", writing continues in "-1".
            if (trim)
            {
                // look for a trimmable file
                for (int i = 0; /*forever*/; i++)
                {
                    stream = OpenStream(target, "-" + i.ToString());
                    // Opened in append mode, so Position equals the existing file length.
                    if (stream.Position < trimSize)
                        break;
                    stream.Close();
                }
            }
            else
            {
                // Without trimming the name gets no suffix and the file grows without limit.
                stream = OpenStream(target, "");
            }

            StreamWriter sw = new StreamWriter(stream, Encoding.UTF8);
            // Replaces any closed writer left for this target.
            m_openStreams[target] = sw;
            return sw;
        }
        /// <summary>
        /// Pads single digits with a leading zero: 5 becomes "05", while 12 stays "12" and a
        /// four-digit year is unchanged.
        /// </summary>
        private string TwoDigits(int x)
        {
            string s = x.ToString();
            if (s.Length < 2)
                s = "0" + s;
            return s;
        }

        /// <summary>
        /// Expands the output template for one target. Forward slashes become backslashes before
        /// substitution, so only slashes typed in the template are converted.
        /// </summary>
        private string GetFilename(string name, string suffix)
        {
            DateTime now = DateTime.Now;

            string outputFile = GetOutputFile();
            outputFile = outputFile.Replace("/", @"\");
            outputFile = outputFile.Replace("$root", MainForm.Instance.RootPath);
            outputFile = outputFile.Replace("$logs", MainForm.Instance.RootPath + @"\Logs");
            outputFile = outputFile.Replace("$profile", MainForm.Instance.Profile.Name);
            outputFile = outputFile.Replace("$appData", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            // "$myDocuments" must be replaced before "$m", otherwise the month would be
            // substituted into it; Replace is case-sensitive, so "$m" and "$M" are separate
            // tokens.
            outputFile = outputFile.Replace("$myDocuments", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            outputFile = outputFile.Replace("$network", GetFileNamePart(GetNetwork()));
            outputFile = outputFile.Replace("$name", GetFileNamePart(name));
            outputFile = outputFile.Replace("$Y", TwoDigits(now.Year));
            outputFile = outputFile.Replace("$m", TwoDigits(now.Month));
            outputFile = outputFile.Replace("$d", TwoDigits(now.Day));
            outputFile = outputFile.Replace("$H", TwoDigits(now.Hour));
            outputFile = outputFile.Replace("$M", TwoDigits(now.Minute));
            outputFile = outputFile.Replace("$S", TwoDigits(now.Second));

            // Characters the platform rejects in paths become "_" after all tokens are expanded.
            foreach (char c in Path.GetInvalidPathChars())
                outputFile = outputFile.Replace(c, '_');

            // inject the suffix before the extension
            {
                // The suffix goes before the extension: "x-YYYYmm.log" with "-1" becomes
                // "x-YYYYmm-1.log". With no extension, ext is empty and the suffix is appended at
                // the end.
                string ext = Path.GetExtension(outputFile);
                outputFile = outputFile.Substring(0, outputFile.Length - ext.Length);
                outputFile = outputFile + suffix + ext;
            }

            return outputFile;
        }
        /// <summary>
        /// Makes a value usable as one path segment, so a nick or network cannot add directories. A
        /// null passes through, and string.Replace with a null replacement removes the placeholder.
        /// </summary>
        private static string GetFileNamePart(string value)
        {
            if (value == null)
                return value;
            foreach (char c in Path.GetInvalidFileNameChars())
                value = value.Replace(c, '_');
            // A name of exactly "." or ".." would point at the current or parent directory, so it
            // becomes "_" or "__".
            if (value == "." || value == "..")
                value = value.Replace('.', '_');
            return value;
        }
        /// <summary>
        /// Creates any missing directories, then opens the file for appending.
        /// </summary>
        private FileStream OpenStream(string name, string suffix)
        {
            // create directory structure
            string filename = GetFilename(name, suffix);
            string fullname = Path.GetFullPath(filename);
            fullname = Path.GetDirectoryName(fullname);
            if (!Directory.Exists(fullname))
                Directory.CreateDirectory(fullname);

            Trace("Opening " + filename);
            // FileShare.Read lets other programs read the log while it stays open here.
            return File.Open(filename, FileMode.Append, FileAccess.Write, FileShare.Read);
        }
        /// <summary>
        /// Builds one log line from the format template, with the time taken when the line is
        /// written.
        /// </summary>
        private string Format(string text, string nick)
        {
            string format = GetLogFormat();
            DateTime now = DateTime.Now;
            format = format.Replace("$Y", TwoDigits(now.Year));
            format = format.Replace("$m", TwoDigits(now.Month));
            format = format.Replace("$d", TwoDigits(now.Day));
            format = format.Replace("$H", TwoDigits(now.Hour));
            format = format.Replace("$M", TwoDigits(now.Minute));
            format = format.Replace("$S", TwoDigits(now.Second));

            // A non-empty nick is put in front of the text, as "(nick) text".
            if (nick != null && nick.Length > 0)
                text = "(" + nick + ") " + text;

            // "$text" is replaced last, so a message that contains "$Y" or similar stays as it was
            // sent.
            format = format.Replace("$text", text);
            return format;
        }

        #region IDisposable Members

        /// <summary>
        /// Closes every cached writer; a failure is traced and ends the loop early.
        /// </summary>
        public void Dispose()
        {
            try
            {
                foreach (StreamWriter writer in m_openStreams.Values)
                    writer.Close();
            }
            catch (Exception e)
            {
                Trace(e);
            }
        }

        #endregion
    }
}
