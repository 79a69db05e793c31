/*
 * Mirrors channel messages and actions from every server into one text box, filtered by a server
 * map and a channel-name map. The constructor adds a "Select windows" menu entry and subscribes to
 * server added and removed events. Each added server gets handlers on its IRC client's incoming
 * and outgoing message and action events, and on its child-window events. Every event goes through
 * PrintMessage or PrintAction, which checks both maps, then runs the line style's format script in
 * the shared script engine to build the appended line. Closing the form drops the server
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using LannoDor;
using Welsabex.Scripting;
using System.Diagnostics;
using System.Windows.Forms;

namespace LannoDor.Forms
{
    public class ChannelMonitorPanel : TextPanel
    {
        private System.Windows.Forms.ToolStripMenuItem m_selectWindowsMenuItem;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Maps each server to its enabled flag. A server is set to true when added, removed when
        /// it goes away, and replaced wholesale by the selection dialog; a server missing from the
        /// map counts as disabled.
        /// </summary>
        private Dictionary<ServerWindow, bool> m_servers = new Dictionary<ServerWindow, bool>();
        /// <summary>
        /// Keyed by channel name alone and case-insensitively, so one entry covers that name on
        /// every server; "#Foo" and "#foo" share a setting.
        /// </summary>
        private Dictionary<string, bool> m_windows = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);

        public ChannelMonitorPanel()
        {
            InitializeComponent();
            Icon = Icons.ChannelMonitor;

            m_selectWindowsMenuItem = new System.Windows.Forms.ToolStripMenuItem("Select windows...");
            this.m_selectWindowsMenuItem.Click += new System.EventHandler(this.selectWindowsToolStripMenuItem_Click);

            // Both inserts go to index 0, separator first, so the new item ends up on top with the
            // separator under it, above the text box's existing entries.
            TextBoxMenuStrip.Items.Insert(0, new ToolStripSeparator());
            TextBoxMenuStrip.Items.Insert(0, m_selectWindowsMenuItem);
            
            // MonitorPanel_FormClosed removes these with fresh delegates to the same methods;
            // delegate equality on target and method is what lets that removal match.
            ServerMgr.Instance.AddServerEvents(new ServerEventHandler(Event_ServerAdded), new ServerEventHandler(Event_ServerRemoved), true);
        }

        /* Methods */

        //Add a new message line to the window
        public void PrintMessage(ServerWindow server, ChannelMessageEventArgs e, LineStyle style)
        {
            try
            {
                // A line is shown only when both its server and its channel are enabled, so
                // channels never opened in a channel window are dropped.
                if (!IsWindowEnabled(server, e.Channel))
                {
                    return;
                }

                ChannelWindow cwindow = server.GetChannelWindow(e.Channel);

                XScript xs = XScriptMgr.Instance.XScript;
                // The script engine is a single shared instance, and its variables are global. The
                // lock keeps these exports and Run together so another thread cannot overwrite
                // eWho or eMessage between export and formatting.
                lock (xs.SyncRoot)
                {
                    if (cwindow != null) // in outgoing events there is no channel window
                    {
                        // The channel window may return a different style for this message and
                        // sender; that style's Format and colors are used below.
                        style = cwindow.GetLineStyle(e.Message, style, e.Who);
                        xs.Export("eWhoMode", cwindow.GetNickChanPrefix(e.Channel, e.Who));
                    }
                    else
                    {
                        // Clearing eWhoMode keeps a prefix exported for an earlier line from
                        // showing up on this one.
                        xs.Export("eWhoMode", "");
                    }

                    xs.Export("eWho", e.Who);
                    xs.Export("eMessage", e.Message);
                    xs.Export("eChannel", e.Channel);
                    // The network comes from the client's Tag, not from the server parameter.
                    xs.Export("eNetwork", (e.IrcClient.Tag as ServerWindow).GetNetwork());

                    // Format is a script evaluated against the exported variables, and its result
                    // is the text appended in the style's colors.
                    TextBox.IrcAppendLine(xs.Run(style.Format), style.ForeColor, style.BackColor);
                }
            }
            catch (Exception e2)
            {
                // A failure is traced and the line is skipped, so the exception does not reach the
                // IRC client that raised the event.
                Trace.WriteLine(e2);
            }
        }

        /// <summary>
        /// Same flow as PrintMessage, but exports eAction instead of eMessage and lets the channel
        /// window pick the style from the action text.
        /// </summary>
        public void PrintAction(ServerWindow server, ChannelActionEventArgs e, LineStyle style)
        {
            try
            {
                if (!IsWindowEnabled(server, e.Channel))
                {
                    return;
                }

                ChannelWindow cwindow = server.GetChannelWindow(e.Channel);

                XScript xs = XScriptMgr.Instance.XScript;
                lock (xs.SyncRoot)
                {
                    if (cwindow != null) // in outgoing events there is no channel window
                    {
                        style = cwindow.GetLineStyle(e.Action, style, e.Who);
                        xs.Export("eWhoMode", cwindow.GetNickChanPrefix(e.Channel, e.Who));
                    }
                    else
                    {
                        xs.Export("eWhoMode", "");
                    } 
                    
                    xs.Export("eWho", e.Who);
                    xs.Export("eAction", e.Action);
                    xs.Export("eChannel", e.Channel);
                    xs.Export("eNetwork", (e.IrcClient.Tag as ServerWindow).GetNetwork());

                    TextBox.IrcAppendLine(xs.Run(style.Format), style.ForeColor, style.BackColor);
                }
            }
            catch (Exception e2)
            {
                Trace.WriteLine(e2);
            }
        }

        protected override void LoadLanguage()
        {
            base.LoadLanguage();
            TabText = Text = _L.Get("Channel monitor");
            m_selectWindowsMenuItem.Text = _L.Get("Select windows") + "...";
        }

        /* Events */

        private void selectWindowsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog starts from the current maps; on OK both are replaced by its results,
            // otherwise they stay as they were.
            WindowSelector ws = new WindowSelector(m_servers, m_windows);
            if (ws.ShowDialog(this) == DialogResult.OK)
            {
                m_windows = ws.SelectedWindows;
                m_servers = ws.SelectedServers;
            }
        }

        private void MonitorPanel_FormClosed(object sender, FormClosedEventArgs e)
        {
            ServerMgr.Instance.RemoveServerEvents(new ServerEventHandler(Event_ServerAdded), new ServerEventHandler(Event_ServerRemoved), true);
        }


        /* Callbacks */

        private void Event_ServerAdded(object sender, ServerWindow server)
        {
            // Indexer assignment, so a server reported twice overwrites its entry instead of
            // throwing.
            m_servers[server] = true;
            server.IrcClient.ChannelMessage += new ChannelMessageEventHandler(IrcClient_ChannelMessage);
            server.IrcClient.ChannelAction += new ChannelActionEventHandler(IrcClient_ChannelAction);
            server.IrcClient.OutgoingChannelMessage += IrcClient_OutgoingChannelMessage;
            server.IrcClient.OutgoingChannelAction += IrcClient_OutgoingChannelAction;
            server.ChildWindowAdded += new ServerChildWindowEventHandler(server_ChildWindowAdded);
            server.ChildWindowRemoved += new ServerChildWindowEventHandler(server_ChildWindowRemoved);
        }

        private void server_ChildWindowAdded(object sender, IServerChildWindow window)
        {
            try
            {
                ChannelWindow cw = window as ChannelWindow;
                if (cw != null)
                {
                    // Opening a channel window enables its name even if it was disabled in the
                    // dialog, because the entry is overwritten with true.
                    m_windows[cw.Target] = true;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        private void server_ChildWindowRemoved(object sender, IServerChildWindow window)
        {
            try
            {
                ChannelWindow cw = window as ChannelWindow;
                if (cw != null)
                {
                    // Closing a channel window forgets its setting, so reopening it enables it
                    // again; not while the same channel is still open on another server.
                    if (Array.TrueForAll(ServerMgr.Instance.Servers, s => s.GetChannelWindow(cw.Target) == null))
                        m_windows.Remove(cw.Target);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        private void Event_ServerRemoved(object sender, ServerWindow server)
        {
            // The server's entry and the handlers attached when it was added are removed.
            m_servers.Remove(server);
            server.IrcClient.ChannelMessage -= new ChannelMessageEventHandler(IrcClient_ChannelMessage);
            server.IrcClient.ChannelAction -= new ChannelActionEventHandler(IrcClient_ChannelAction);
            server.IrcClient.OutgoingChannelMessage -= IrcClient_OutgoingChannelMessage;
            server.IrcClient.OutgoingChannelAction -= IrcClient_OutgoingChannelAction;
            server.ChildWindowAdded -= new ServerChildWindowEventHandler(server_ChildWindowAdded);
            server.ChildWindowRemoved -= new ServerChildWindowEventHandler(server_ChildWindowRemoved);
        }

        private bool IsWindowEnabled(ServerWindow server, string channel)
        {
            // The ContainsKey checks come before each indexer so a missing entry yields false
            // rather than a KeyNotFoundException.
            if (m_servers.ContainsKey(server) && m_servers[server] && m_windows.ContainsKey(channel) && m_windows[channel])
            {
                return true;
            }
            return false;
        }


        private void IrcClient_OutgoingChannelMessage(object sender, ChannelMessageEventArgs e)
        {
            // The server comes from the sending client; outgoing lines use their own styles so
            // they can be formatted apart from incoming ones.
            PrintMessage((sender as MyIrcClient).Server, e, LineStyles.OutgoingChannelMonitorMessage);
        }

        private void IrcClient_OutgoingChannelAction(object sender, ChannelActionEventArgs e)
        {
            PrintAction((sender as MyIrcClient).Server, e, LineStyles.OutgoingChannelMonitorAction);
        }

        private void IrcClient_ChannelMessage(object sender, ChannelMessageEventArgs e)
        {
            PrintMessage((sender as MyIrcClient).Server, e, LineStyles.ChannelMonitorMessage);
        }

        private void IrcClient_ChannelAction(object sender, ChannelActionEventArgs e)
        {
            PrintAction((sender as MyIrcClient).Server, e, LineStyles.ChannelMonitorAction);
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned here, so the designer container only exists if designer
            // code creates one.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides sizing, this wires FormClosed, which is what unsubscribes from the server
        /// manager when the panel closes.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ChannelMonitorPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(704, 170);
            this.Name = "ChannelMonitorPanel";
            this.TabText = "ChannelMonitorPanel";
            this.Text = "Channel Monitor";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MonitorPanel_FormClosed);
            this.ResumeLayout(false);
        }
    }
}
