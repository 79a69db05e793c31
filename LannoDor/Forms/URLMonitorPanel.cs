/*
 * Watches channel messages, actions and notices on every IRC server the server manager reports,
 * and copies any web, ftp or irc address found in them into the panel's text box. Loading the form
 * subscribes to server add and remove events. Each added server's client then routes its three
 * channel events into Check, which matches the text against one shared compiled regex. Closing the
 * form unsubscribes, which detaches the per-server handlers again.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using System.Text.RegularExpressions;
using Welsabex.Forms;
using LannoDor;

namespace LannoDor.Forms
{
    public class URLMonitorPanel : TextPanel
    {
        private System.ComponentModel.IContainer components = null;

        static Regex m_regex = new Regex(@"(\w+):\/\/([\w.]+\/?)\S*(?x)|(www|ftp|irc)\.([\w.]+\/?)\S*(?x)",
             RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // URLMonitorPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(604, 312);
            this.Name = "URLMonitorPanel";
            this.TabText = "URL Monitor";
            this.Text = "URL Monitor";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.URLMonitorPanel_FormClosed);
            this.Load += new System.EventHandler(this.URLMonitorPanel_Load);
            this.ResumeLayout(false);

        }

        public URLMonitorPanel()
        {
            InitializeComponent();
            this.Icon = Icons.URLMonitorPanel;
        }

        protected override void LoadLanguage()
        {
            this.TabText = this.Text = _L.Get("URL monitor");
            base.LoadLanguage();
        }

        private void URLMonitorPanel_Load(object sender, EventArgs e)
        {
            // The final true argument reports the servers already open, here and when
            // unsubscribing on close.
            ServerMgr.Instance.AddServerEvents(new ServerEventHandler(ServerAdded), new ServerEventHandler(ServerRemoved), true);
        }

        private void URLMonitorPanel_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Fresh delegate instances still remove the earlier subscriptions, because delegates
            // compare equal by target and method.
            ServerMgr.Instance.RemoveServerEvents(new ServerEventHandler(ServerAdded), new ServerEventHandler(ServerRemoved), true);
        }

        /// <summary>
        /// Detaches the handlers added in ServerAdded; on close it runs for every open server.
        /// </summary>
        private void ServerRemoved(object sender, ServerWindow server)
        {
            server.IrcClient.ChannelMessage -= new ChannelMessageEventHandler(IrcClient_OnChannelMessage);
            server.IrcClient.ChannelAction -= new ChannelActionEventHandler(IrcClient_OnChannelAction);
            server.IrcClient.ChannelNotice -= new ChannelNoticeEventHandler(IrcClient_OnChannelNotice);
        }

        private void ServerAdded(object sender, ServerWindow server)
        {
            server.IrcClient.ChannelMessage += new ChannelMessageEventHandler(IrcClient_OnChannelMessage);
            server.IrcClient.ChannelAction += new ChannelActionEventHandler(IrcClient_OnChannelAction);
            server.IrcClient.ChannelNotice += new ChannelNoticeEventHandler(IrcClient_OnChannelNotice);
        }

        void IrcClient_OnChannelNotice(object sender, ChannelNoticeEventArgs e)
        {
            Check(e.IrcClient.Tag as ServerWindow, e.Notice, e.Who, e.Channel);
        }

        void IrcClient_OnChannelAction(object sender, ChannelActionEventArgs e)
        {
            Check(e.IrcClient.Tag as ServerWindow, e.Action, e.Who, e.Channel);
        }

        private void IrcClient_OnChannelMessage(object sender, ChannelMessageEventArgs e)
        {
            Check(e.IrcClient.Tag as ServerWindow, e.Message, e.Who, e.Channel);
        }

        void Check(ServerWindow wnd, string message, string nick, string channel)
        {
            try
            {
                MatchCollection matches = m_regex.Matches(message);
                if (matches.Count > 0)
                {
                    // The time uses the current culture's short time format, not the profile's
                    // TimeFormat setting.
                    string msg = "[" + DateTime.Now.ToShortTimeString() + "] " + wnd.GetNetwork()
                        + " > " + channel + " (" + nick + ") ";

                    foreach (Match match in matches)
                        TextBox.IrcAppendLine(msg + match.Value);
                }
                
            }
            catch(Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }
    }
}
