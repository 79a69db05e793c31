/*
 * Gathers incoming private messages and actions from every server into one text panel. The
 * constructor registers server-added and server-removed callbacks with ServerMgr, and these attach
 * and detach the QueryMessage and QueryAction handlers on each server's client. Each handler
 * exports the sender, text and network into the shared script engine, runs the style's format
 * under the engine's lock and appends the result in the style's colours. Any exception is written
 * to Trace and that line is not shown.
 */
using System;
using LannoDor;
using System.Windows.Forms;
using System.Diagnostics;
using Welsabex.Scripting;

namespace LannoDor.Forms
{
    public class QueryMonitorPanel : TextPanel
    {
        private System.ComponentModel.IContainer components;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Besides layout, this wires FormClosed so the server callbacks are unregistered when the
        /// panel closes.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // QueryMonitorPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(704, 170);
            this.Name = "QueryMonitorPanel";
            this.TabText = "QueryMonitorPanel";
            this.Text = "Private Messages";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MonitorPanel_FormClosed);
            this.ResumeLayout(false);

        }

        public QueryMonitorPanel()
        {
            InitializeComponent();
            Icon = Icons.QueryMonitor;
            // Private messages are gathered from every server; unlike the channel monitor there is
            // no selection.
            ServerMgr.Instance.AddServerEvents(new ServerEventHandler(Event_ServerAdded), new ServerEventHandler(Event_ServerRemoved), true);
        }

        protected override void LoadLanguage()
        {
            base.LoadLanguage();
            // Text and TabText share one translated title, replacing the designer's "Private
            // Messages".
            TabText = Text = _L.Get("Private messages");
        }

        private void MonitorPanel_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Delegates are equal when target and method match, so these fresh delegates match the
            // ones given in the constructor.
            ServerMgr.Instance.RemoveServerEvents(new ServerEventHandler(Event_ServerAdded), new ServerEventHandler(Event_ServerRemoved), true);
        }

        
        /* Callbacks */

        private void Event_ServerAdded(object sender, ServerWindow server)
        {
            // Only incoming private messages and actions are hooked, so outgoing ones do not
            // appear here.
            server.IrcClient.QueryMessage += new QueryMessageEventHandler(IrcQueryMessage);
            server.IrcClient.QueryAction += new QueryActionEventHandler(IrcQueryAction);
        }

        private void Event_ServerRemoved(object sender, ServerWindow server)
        {
            // Unsubscribing with new delegates works for the same reason, detaching the handlers
            // attached in Event_ServerAdded.
            server.IrcClient.QueryMessage -= new QueryMessageEventHandler(IrcQueryMessage);
            server.IrcClient.QueryAction -= new QueryActionEventHandler(IrcQueryAction);
        }

        private void IrcQueryMessage(object sender, QueryMessageEventArgs e)
        {
            try
            {
                // The style is fixed here, with no per-channel highlighting of the line.
                LineStyle style = LineStyles.QueryMonitorMessage;
                XScript xs = XScriptMgr.Instance.XScript;
                // The shared script engine is locked so the exported variables and the format run
                // belong to the same line.
                lock (xs.SyncRoot)
                {
                    xs.Export("eWho", e.Who);
                    xs.Export("eMessage", e.Message);
                    // The network is read from the client's Tag, which must hold the ServerWindow;
                    // if not, the null reference is caught and the line is dropped.
                    xs.Export("eNetwork", (e.IrcClient.Tag as ServerWindow).GetNetwork());

                    TextBox.IrcAppendLine(xs.Run(style.Format), style.ForeColor, style.BackColor);
                }
            }
            catch (Exception e2)
            {
                Trace.WriteLine(e2);
            }
        }

        private void IrcQueryAction(object sender, QueryActionEventArgs e)
        {
            try
            {
                LineStyle style = LineStyles.QueryMonitorAction;
                XScript xs = XScriptMgr.Instance.XScript;
                lock (xs.SyncRoot)
                {
                    xs.Export("eWho", e.Who);
                    // Actions export eAction in place of eMessage, so the action format must read
                    // that variable.
                    xs.Export("eAction", e.Action);
                    xs.Export("eNetwork", (e.IrcClient.Tag as ServerWindow).GetNetwork());

                    TextBox.IrcAppendLine(xs.Run(style.Format), style.ForeColor, style.BackColor);
                }
            }
            catch (Exception e2)
            {
                Trace.WriteLine(e2);
            }
        }
    }
}
