/*
 * Keeps a dockable tree of server windows, their channel and query child windows, and other custom
 * windows in step with window and server events, and colors each node and its window's inactive
 * tab by that window's latest activity. Two dictionaries map window to node and node to NodeInfo,
 * and each node's Tag holds the same NodeInfo, so adds and removals must keep all three in
 * agreement. Handlers that may run off the UI thread re-post themselves with BeginInvoke before
 * touching the tree. A lowest-priority background thread built on Load wakes every two seconds to
 * refresh channel user counts and to fade activity older than 60 seconds. Batch updates are
 * wrapped in a nesting redraw counter so the tree repaints once at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Welsabex.Common;
using LannoDor;

using WeifenLuo.WinFormsUI.Docking;

namespace LannoDor.Forms {
    /// <summary>
    /// Dockable Panel for displaying servers tree
    /// </summary>
    public partial class ServerListPanel : DockPanel {
        /// <summary>
        /// Default node colors; Transparent here means "use the TreeView's own color", which
        /// SetNodeForeColor and SetNodeBackColor substitute at assignment time.
        /// </summary>
        private Color m_nodeForeColor = Color.Black;
        private Color m_nodeBackColor = Color.Transparent;

        /// <summary>
        /// Colors applied when activity ages out in UpdateActivityInvoked; the read and unread
        /// pairs start with the same values, and the OldNode and UnreadNode properties expose them
        /// separately.
        /// </summary>
        private Color m_readNodeForeColor = Color.Blue;
        private Color m_readNodeBackColor = Color.Transparent;
        private Color m_unreadNodeForeColor = Color.Blue;
        private Color m_unreadNodeBackColor = Color.Transparent;

        /// <summary>
        /// Highlight colors win over every other activity: once a node is highlighted, only a Reset
        /// event can change it.
        /// </summary>
        private Color m_nodeHighlightForeColor = Color.Red;
        private Color m_nodeHighlightBackColor = Color.Black;

        private Color m_nodeMessageForeColor = Color.Red;
        private Color m_nodeMessageBackColor = Color.Transparent;

        private Color m_nodeActionForeColor = Color.Black;
        private Color m_nodeActionBackColor = Color.Transparent;

        /// <summary>
        /// Per-node state stored both in m_nodeInfo and in TreeNode.Tag, recording which window the
        /// node stands for and when its activity last changed.
        /// </summary>
        private class NodeInfo {
            private IBaseWindow m_window;
            /// <summary>
            /// Stamped only through the LastActivity setter, so it always reflects the most recent
            /// activity assignment, including the initial None from the constructor.
            /// </summary>
            private DateTime m_lastActivityTime;
            private ActivityType m_lastActivity;

            public IBaseWindow Window {
                get { return m_window; }
            }

            public DateTime LastActivityTime {
                get { return m_lastActivityTime; }
            }

            public ActivityType LastActivity {
                get { return m_lastActivity; }
                // Every assignment restamps the time, even when the value is unchanged;
                // UpdateActivityInvoked measures the 60-second fade from this stamp.
                set {
                    m_lastActivityTime = DateTime.Now;
                    m_lastActivity = value;
                }
            }

            public NodeInfo(IBaseWindow window) {
                m_window = window;
                // Goes through the setter rather than the field so that LastActivityTime is
                // initialized to the creation time.
                LastActivity = ActivityType.None;
            }
        }

        /// <summary>
        /// Lookup from window to its tree node; both servers and their child windows share this one
        /// map, so a window can appear only once.
        /// </summary>
        private Dictionary<IBaseWindow, TreeNode> m_nodes = new Dictionary<IBaseWindow, TreeNode>();
        /// <summary>
        /// Reverse lookup used by the periodic sweep, which iterates it to find nodes whose
        /// activity should fade.
        /// </summary>
        private Dictionary<TreeNode, NodeInfo> m_nodeInfo = new Dictionary<TreeNode, NodeInfo>();

        /// <summary>
        /// Tooltip shown manually on hover, since the tree's built-in node tooltips are switched
        /// off in the constructor.
        /// </summary>
        private ToolTip m_toolTip = new ToolTip();

        /// <summary>
        /// Nesting depth of PreventRedraw calls; BeginUpdate runs only on the step from 0 to 1 and
        /// EndUpdate only on the step back to 0.
        /// </summary>
        private int m_redrawCounter;
        /// <summary>
        /// Created in the Load handler and handed to Util.SetThreadActive together with whether the
        /// tree has any nodes.
        /// </summary>
        private Thread m_activityThread;

        public ServerListPanel() {
            InitializeComponent();
            this.Icon = Icons.ServerListPanel;

            // Built-in tooltips are disabled because m_serverTree_NodeMouseHover rebuilds and
            // shows the text itself, keeping it current for connection state and channel topic.
            m_serverTree.ShowNodeToolTips = false;
            // -1 means no image by default; each node sets its own ImageIndex from the window's
            // icon or server status.
            m_serverTree.ImageIndex = m_serverTree.SelectedImageIndex = -1;
            m_serverTree.ImageList = ResourceHelper.ImageList;

            m_serverTree.NodeMouseHover += new TreeNodeMouseHoverEventHandler(m_serverTree_NodeMouseHover);
        }

        /// <summary>
        /// Shows Tooltip.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_serverTree_NodeMouseHover(object sender, TreeNodeMouseHoverEventArgs e) {
            // The point is taken relative to the tree but shown relative to the panel; both
            // coordinate spaces match because the tree is docked to fill the panel at (0, 0).
            Point point = m_serverTree.PointToClient(Control.MousePosition);
            // Shifts the tooltip down by the cursor's height so it appears below the pointer, e.g.
            // a 32-pixel cursor at Y=50 places the tip at Y=82.
            point.Y = point.Y + this.Cursor.Size.Height;
            // Regenerates the text on every hover so it reflects the current connection, mode,
            // topic and user count.
            UpdateTreeNodeToolTip(e.Node);
            // Shows for 5000 milliseconds.
            m_toolTip.Show(e.Node.ToolTipText, this, point, 5000);
        }

        /// <summary>
        /// Calls may nest: two PreventRedraw calls take the counter to 2, and only the second
        /// matching AllowRedraw brings it back to 0 and ends the update.
        /// </summary>
        private void PreventRedraw() {
            if (++m_redrawCounter == 1) {
                m_serverTree.BeginUpdate();
            }
        }

        private void AllowRedraw() {
            AllowRedraw(true);
        }

        /// <summary>
        /// Every PreventRedraw must be matched by exactly one call here, or the tree stays frozen
        /// (counter above 0) or calls EndUpdate without a BeginUpdate (counter below 0).
        /// </summary>
        private void AllowRedraw(bool invalidate) {
            if (--m_redrawCounter == 0) {
                m_serverTree.EndUpdate();
                if (invalidate) {
                    // Invalidates the panel once after the batch so that color changes made while
                    // updates were suspended are repainted.
                    base.Invalidate();
                }
            }
        }

        /// <summary>
        /// Builds the node's tooltip text according to the kind of window behind it and stores it
        /// in node.ToolTipText, which the hover handler then shows.
        /// </summary>
        protected void UpdateTreeNodeToolTip(TreeNode node) {
            try {
                // A node without NodeInfo in its Tag makes info null and the next line throws; the
                // catch below traces it and leaves the previous tooltip text in place.
                NodeInfo info = node.Tag as NodeInfo;
                IBaseWindow window = info.Window;
                StringBuilder builder = new StringBuilder();

                // for server window show ip-address
                if (window is ServerWindow) {
                    ServerWindow serverWindow = window as ServerWindow;
                    IrcClientEx ircClient = serverWindow.IrcClient;

                    builder.AppendLine(serverWindow.Text);
                    // Shows the remote endpoint only when a client exists, reports itself
                    // connected and has an endpoint; any other case falls back to the localized
                    // "Not connected" text.
                    if (ircClient != null && ircClient.IsConnected && ircClient.RemoteEndPoint != null) {
                        builder.Append(ircClient.RemoteEndPoint.ToString());
                    }
                    else {
                        builder.Append(_L.Get("Not connected"));
                    }
                    // for channel window show channel information
                }
                else if (window is ChannelWindow) {
                    ChannelWindow channelWindow = window as ChannelWindow;
                    // Looks up the live channel object by the window's target name; null when the
                    // client does not know that channel.
                    IrcChannel channel = channelWindow.Server.IrcClient.GetChannel(channelWindow.Target);

                    if (channel != null) {
                        builder.Append(channel.Name);
                        if (!String.IsNullOrEmpty(channel.ChannelMode)) {
                            builder.Append(" [");
                            builder.Append(channel.ChannelMode);
                            builder.Append("]");
                        }
                        builder.AppendLine();
                        if (!String.IsNullOrEmpty(channel.Topic)) {
                            // Caps the topic at 100 characters: a 150-character topic becomes its
                            // first 97 characters plus "..." (100 in total), while a 99-character
                            // topic is kept whole.
                            string topic = channel.Topic.Length < 100 ? channel.Topic : channel.Topic.Substring(0, 97) + "...";
                            builder.AppendLine(topic);
                        }
                        builder.Append(_L.Get("%1 users", channel.Users.Count));
                    }
                    else {
                        // Without channel data only the target name is shown.
                        builder.Append(channelWindow.Target);
                    }
                    // for any other window use its title
                }
                else if (window is Form) {
                    Form form = window as Form;
                    builder.Append(form.Text);
                    // as last resort use node title
                }
                else {
                    builder.Append(node.Text);
                }
                node.ToolTipText = builder.ToString();
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Sets both the window caption and the dock tab caption to the same localized text before
        /// the base class runs its own handling.
        /// </summary>
        protected override void LoadLanguage() {
            this.Text = base.TabText = _L.Get("Servers");
            base.LoadLanguage();
        }

        /// <summary>
        /// Passes the activity thread to Util.SetThreadActive together with whether the tree holds
        /// any top-level nodes; it is called after each top-level node add or removal.
        /// </summary>
        protected void UpdateThreadState() {
            try {
                if (this.InvokeRequired) {
                    // Re-posts itself to the UI thread because reading m_serverTree.Nodes must
                    // happen there.
                    this.BeginInvoke(new MethodInvoker(this.UpdateThreadState));
                }
                else {
                    // Nodes.Count counts only top-level nodes, so child windows are covered
                    // through their parent server node.
                    Util.SetThreadActive(m_activityThread, m_serverTree.Nodes.Count > 0);
                }
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex);
                // After tracing, the exception is rethrown to the caller, unlike the other
                // handlers here, which only trace.
                throw ex;
            }
        }

        /// <summary>
        /// Transparent is replaced by the owning TreeView's color when the node is attached; a
        /// detached node (TreeView null) is given Transparent as it stands.
        /// </summary>
        private void SetNodeForeColor(TreeNode node, Color color) {
            if (color == Color.Transparent && node.TreeView != null) {
                color = node.TreeView.ForeColor;
            }
            // Skips the assignment when the color is already set, so repeated sweeps leave
            // unchanged nodes untouched.
            if (node.ForeColor != color) {
                node.ForeColor = color;
            }
        }

        private void SetNodeBackColor(TreeNode node, Color color) {
            if (color == Color.Transparent && node.TreeView != null) {
                color = node.TreeView.BackColor;
            }
            if (node.BackColor != color) {
                node.BackColor = color;
            }
        }

        /// <summary>
        /// Entry point for the background thread: BeginInvoke posts the sweep to the UI thread
        /// without blocking the polling loop.
        /// </summary>
        private void UpdateActivity() {
            try {
                if (this.InvokeRequired) {
                    this.BeginInvoke(new MethodInvoker(this.UpdateActivityInvoked));
                }
                else {
                    this.UpdateActivityInvoked();
                }
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Sweeps all nodes on the UI thread, refreshing channel titles and fading stale activity,
        /// with redraw suspended for the whole pass.
        /// </summary>
        private void UpdateActivityInvoked() {
            try {
                PreventRedraw();
                // The inner catch ensures AllowRedraw below still runs after a failure, keeping
                // m_redrawCounter balanced.
                try {
                    foreach (KeyValuePair<TreeNode, NodeInfo> entry in m_nodeInfo) {
                        if (entry.Value.Window is BaseWindow) {
                            if (entry.Value.Window is ChannelWindow) {
                                ChannelWindow window = (ChannelWindow)entry.Value.Window;
                                // Rewrites a channel node's title with its user count, e.g. target
                                // "#chat" with 12 users gives "#chat (12)"; this overwrites any
                                // text set by the TextChanged handlers.
                                entry.Key.Text = window.Target + " (" + window.NumUsers + ")";
                            }
                            // None and Reset mean nothing is pending, so only Highlight, Message
                            // and Action entries are aged.
                            if (entry.Value.LastActivity != ActivityType.None && entry.Value.LastActivity != ActivityType.Reset) {
                                // Fades once the activity is more than 60 seconds old; with the
                                // 2-second polling, activity set at time T fades at the first
                                // sweep after T+60s, by about T+62s.
                                if (entry.Value.LastActivityTime.AddSeconds(60) < DateTime.Now) {
                                    NodeInfo info = (NodeInfo)entry.Key.Tag;
                                    // The active document's tab is left alone; only background
                                    // tabs switch to the window's unread colors.
                                    if (info.Window != MainForm.Instance.DockPanel.ActiveDocument) {
                                        BaseWindow form = info.Window as BaseWindow;
                                        form.InactiveTabForeColor = form.UnreadTabForeColor;
                                        form.InactiveTabBackColor = form.UnreadTabBackColor;
                                    }
                                    SetNodeForeColor(entry.Key, m_readNodeForeColor);
                                    SetNodeBackColor(entry.Key, m_readNodeBackColor);
                                    // Setting None stops this entry from being aged again and,
                                    // because it is not Highlight, lets new activity of any level
                                    // recolor it.
                                    entry.Value.LastActivity = ActivityType.None;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex) {
                    System.Diagnostics.Trace.WriteLine(ex);
                }
                AllowRedraw();
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Runs for as long as the thread lives: there is no exit condition, so the finally block
        /// logs only when an exception ends the loop.
        /// </summary>
        private void UpdateActivityThread() {
            try {
                System.Diagnostics.Trace.WriteLine("Thread " + Thread.CurrentThread.Name + " Started");
                while (true) {
                    // Polls every 2000 ms, which sets the resolution of the 60-second fade.
                    Thread.Sleep(2000);
                    UpdateActivity();
                    // Sleep(0) gives up the rest of the time slice after posting the sweep.
                    Thread.Sleep(0);
                }
            }
            finally {
                System.Diagnostics.Trace.WriteLine("Thread " + Thread.CurrentThread.Name + " Stopped");
            }
        }

        /// <summary>
        /// Any click selects the node under the pointer; nodes without NodeInfo are only selected
        /// and nothing else happens.
        /// </summary>
        private void _ServerTree_MouseDown(object sender, MouseEventArgs e) {
            try {
                TreeNode node = m_serverTree.GetNodeAt(e.X, e.Y);
                if (node == null) {
                    return;
                }
                m_serverTree.SelectedNode = node;
                if (node.Tag != null) {
                    NodeInfo info = (NodeInfo)node.Tag;
                    IBaseWindow window = info.Window;
                    if (e.Button == MouseButtons.Right) {
                        ContextMenuStrip contextMenu = null;
                        if (window is BaseWindow) {
                            // A BaseWindow may supply its own menu; a null result, or a window
                            // that is not a BaseWindow, falls through to the single-item Close
                            // menu.
                            contextMenu = (window as BaseWindow).CreateContextMenuStrip();
                        }
                        if (contextMenu == null) {
                            contextMenu = new ContextMenuStrip();
                            contextMenu.Items.Add(_L.Get("Close"), null, new EventHandler(closeMenuItem_Click));
                            // The window is kept in the item's Tag because closeMenuItem_Click
                            // reads it back from there to know what to close.
                            contextMenu.Items[0].Tag = window;
                        }
                        contextMenu.Show(this, e.X, e.Y);
                    } else {
                        // Any non-right click brings the window forward as a document in the main
                        // form's dock panel.
                        window.ShowDocument(MainForm.Instance.DockPanel);
                    }
                }
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// The sender must be the menu item built in _ServerTree_MouseDown, whose Tag holds the
        /// window to close.
        /// </summary>
        private void closeMenuItem_Click(object sender, EventArgs e) {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            IBaseWindow window = item.Tag as IBaseWindow;
            window.Close();
        }

        /// <summary>
        /// Subscribes to server add and remove events and to custom window load and close events;
        /// each subscription here is undone in ServerListPanel_FormClosed.
        /// </summary>
        private void ServerListPanel_Load(object sender, EventArgs e) {
            ServerMgr.Instance.AddServerEvents(new ServerEventHandler(Event_ServerAdded), new ServerEventHandler(Event_ServerRemoved), true);
            CustomWindow.WindowLoaded += new EventHandler<EventArgs>(CustomWindow_WindowLoaded);
            CustomWindow.WindowClosed += new EventHandler<EventArgs>(CustomWindow_WindowClosed);

            // The thread is only built here, as a background thread at lowest priority;
            // UpdateThreadState passes it on to Util.SetThreadActive whenever top-level nodes come
            // or go.
            m_activityThread = new Thread(new ThreadStart(UpdateActivityThread));
            m_activityThread.IsBackground = true;
            // This name appears in the start and stop trace lines written by UpdateActivityThread.
            m_activityThread.Name = "ServerListPanel.UpdateActivity";
            m_activityThread.Priority = ThreadPriority.Lowest;
        }

        /// <summary>
        /// Custom windows become top-level nodes like servers; the node is mapped and tagged so the
        /// sweep and click handlers treat it like any other node.
        /// </summary>
        private void CustomWindow_WindowLoaded(object sender, EventArgs e) {
            try {
                CustomWindow window = sender as CustomWindow;
                TreeNode node = new TreeNode();
                node.Text = window.Text;
                node.ImageIndex = node.SelectedImageIndex = ResourceHelper.GetIconAsImageIndex(window.Icon);
                // The indexer assignment replaces any earlier mapping for the same window instead
                // of throwing.
                m_nodes[window] = node;
                m_serverTree.Nodes.Add(node);
                // Re-sorts after each insert so the new node takes its ordered place.
                m_serverTree.Sort();
                window.TextChanged += new EventHandler(CustomWindow_TextChanged);

                NodeInfo info = new NodeInfo(window);
                m_nodeInfo[node] = info;
                node.Tag = info;
                UpdateThreadState();
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        private void CustomWindow_TextChanged(object sender, EventArgs e) {
            try {
                CustomWindow window = sender as CustomWindow;
                // A window without a node throws KeyNotFoundException here; the catch only traces
                // it.
                TreeNode node = m_nodes[window];
                node.Text = window.Text;
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        private void CustomWindow_WindowClosed(object sender, EventArgs e) {
            try {
                CustomWindow window = sender as CustomWindow;
                // The node is fetched before the mapping is removed, because after removal the
                // window can no longer be resolved to its node.
                TreeNode node = m_nodes[window];
                node.Remove();
                m_nodes.Remove(window);
                m_nodeInfo.Remove(node);
                // Removing a top-level node can empty the tree, so the thread state is
                // re-evaluated.
                UpdateThreadState();
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        private void ServerListPanel_FormClosed(object sender, FormClosedEventArgs e) {
            // Mirrors the subscriptions made in ServerListPanel_Load so that the static
            // CustomWindow events stop calling into this panel once it is closed.
            ServerMgr.Instance.RemoveServerEvents(new ServerEventHandler(Event_ServerAdded), new ServerEventHandler(Event_ServerRemoved), false);
            CustomWindow.WindowLoaded -= new EventHandler<EventArgs>(CustomWindow_WindowLoaded);
            CustomWindow.WindowClosed -= new EventHandler<EventArgs>(CustomWindow_WindowClosed);
        }

        /// <summary>
        /// Delegate method for adding a server window to the tree
        /// </summary>
        /// <param name="sender">event source</param>
        /// <param name="server">server window</param>
        private delegate void Event_ServerAddedDelegate(object sender, ServerWindow server);

        /// <summary>
        /// Adds the server window to the tree
        /// </summary>
        /// <param name="sender">event source</param>
        /// <param name="server">server window</param>
        private void Event_ServerAdded(object sender, ServerWindow server) {
            // Server events may arrive off the UI thread; the method re-posts itself with the same
            // arguments and does the work on the second, UI-thread pass.
            try {
                if (this.InvokeRequired) {
                    this.BeginInvoke(new Event_ServerAddedDelegate(this.Event_ServerAdded), sender, server);
                }
                else {
                    TreeNode node = new TreeNode();
                    node.Text = server.Text;
                    node.ImageIndex = node.SelectedImageIndex = ResourceHelper.GetIconAsImageIndex(server.Icon);
                    // Maps the server before subscribing to its child-window events, since
                    // AddChildWindow looks up the parent node through this map.
                    m_nodes[server] = node;
                    m_serverTree.Nodes.Add(node);
                    m_serverTree.Sort();
                    // Status changes swap the node icon, title changes rename it, child window
                    // events add and remove sub-nodes, and activity recolors it.
                    server.IrcClient.StatusChanged += new EventHandler(IrcClient_OnStatusChanged);
                    server.TextChanged += new EventHandler(Event_ServerTextChanged);
                    server.ChildWindowAdded += new ServerChildWindowEventHandler(server_ChildWindowAdded);
                    server.ChildWindowRemoved += new ServerChildWindowEventHandler(server_ChildWindowRemoved);
                    server.Activity += new EventHandler<BaseWindowActivityEventArgs>(TextWindow_Activity);
                    server.IrcClient.ChannelJoin += delegate(object _s, JoinEventArgs _e) {
                    };
                    // The NodeInfo is created last, so until this point the node has no Tag and
                    // clicks on it only select it.
                    NodeInfo info = new NodeInfo(server);
                    m_nodeInfo[node] = info;
                    node.Tag = info;
                    UpdateThreadState();
                }
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Forwards to AddChildWindow, which handles marshalling to the UI thread itself.
        /// </summary>
        void server_ChildWindowAdded(object sender, IServerChildWindow window) {
            AddChildWindow(window);
        }

        void server_ChildWindowRemoved(object sender, IServerChildWindow window) {
            RemoveChildWindow(window);
        }
        /// <summary>
        /// Delegate method for removing a server window from the tree
        /// </summary>
        /// <param name="sender">event source</param>
        /// <param name="server">server window</param>
        private delegate void Event_ServerRemovedDelegate(object sender, ServerWindow server);

        /// <summary>
        /// Removes the server window from this tree
        /// </summary>
        /// <param name="sender">event source</param>
        /// <param name="server">server window</param>
        private void Event_ServerRemoved(object sender, ServerWindow server) {
            try {
                if (this.InvokeRequired) {
                    this.BeginInvoke(new Event_ServerRemovedDelegate(this.Event_ServerRemoved), sender, server);
                }
                else {
                    // Gets the node
                    TreeNode node = m_nodes[server];
                    // Removing the node also drops any child nodes beneath it from the tree,
                    // though their entries stay in m_nodes and m_nodeInfo.
                    node.Remove();
                    m_nodeInfo.Remove(node);
                    m_nodes.Remove(server);
                    UpdateThreadState();
                }
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Delegate method for the IRC client status changed event
        /// </summary>
        /// <param name="sender">irc client</param>
        /// <param name="e">event arguments</param>
        private delegate void IrcClient_OnStatusChangedDelegate(object sender, EventArgs e);

        /// <summary>
        /// Updates the server window image when its status changed
        /// </summary>
        /// <param name="sender">irc client</param>
        /// <param name="e">event arguments</param>
        private void IrcClient_OnStatusChanged(object sender, EventArgs e) {
            try {
                if (this.InvokeRequired) {
                    this.BeginInvoke(new IrcClient_OnStatusChangedDelegate(this.IrcClient_OnStatusChanged), sender, e);
                }
                else {
                    // The client's Tag is expected to hold its ServerWindow; the ContainsKey check
                    // skips clients whose window is not in the tree.
                    IrcClient ircClient = (IrcClient)sender;
                    ServerWindow serverWindow = (ServerWindow)ircClient.Tag;
                    if (m_nodes.ContainsKey(serverWindow)) {
                        // Gets the node
                        TreeNode node = m_nodes[serverWindow];
                        // Resets the image
                        node.ImageIndex = node.SelectedImageIndex = ResourceHelper.GetIconAsImageIndex("Server" + serverWindow.IrcClient.Status.ToString());
                    }
                }
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Delegate method for updating the activity colors of a window's node
        /// </summary>
        /// <param name="e">activity event arguments</param>
        private delegate void UpdateWindowActivityDelegate(BaseWindowActivityEventArgs e);

        /// <summary>
        /// Handles activity in a window
        /// </summary>
        /// <param name="sender">window</param>
        /// <param name="e">activity event arguments</param>
        private void TextWindow_Activity(object sender, BaseWindowActivityEventArgs e) {
            // Activity events from servers and text windows both funnel into UpdateWindowActivity
            // on the UI thread.
            try {
                if (this.InvokeRequired) {
                    this.BeginInvoke(new UpdateWindowActivityDelegate(UpdateWindowActivity), e);
                }
                else {
                    UpdateWindowActivity(e);
                }
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Updates the node and tab colors for a window's activity
        /// </summary>
        /// <param name="e">activity event arguments</param>
        private void UpdateWindowActivity(BaseWindowActivityEventArgs e) {
            try {
                // Activity for windows without a node is ignored, as is activity from nodes whose
                // window is not a BaseWindow, since only BaseWindow tabs can be recolored.
                if (!m_nodes.ContainsKey(e.Window)) {
                    return;
                }
                TreeNode node = m_nodes[e.Window];
                NodeInfo nodeInfo = (NodeInfo)node.Tag;
                if (!(nodeInfo.Window is BaseWindow)) {
                    return;
                }
                // dont drop to lower activity levels
                if (nodeInfo.LastActivity == ActivityType.Highlight && e.Type != ActivityType.Reset) {
                    return;
                }

                // The inner try keeps PreventRedraw and AllowRedraw paired even if a color setter
                // throws.
                PreventRedraw();
                try {
                    // Restamps the activity time, so the 60-second fade restarts from this event.
                    nodeInfo.LastActivity = e.Type;
                    BaseWindow window = nodeInfo.Window as BaseWindow;
                    switch (e.Type) {
                        case ActivityType.Highlight:
                            this.SetNodeForeColor(node, NodeHighlightForeColor);
                            this.SetNodeBackColor(node, NodeHighlightBackColor);
                            // The tab of the window currently shown in the main dock panel keeps
                            // its colors; only background tabs are marked.
                            if (nodeInfo.Window != MainForm.Instance.DockPanel.ActiveDocument) {
                                window.InactiveTabForeColor = window.HighlightTabForeColor;
                                window.InactiveTabBackColor = window.HighlightTabBackColor;
                            }
                            break;
                        case ActivityType.Message:
                            this.SetNodeForeColor(node, NodeMessageForeColor);
                            this.SetNodeBackColor(node, NodeMessageBackColor);
                            if (nodeInfo.Window != MainForm.Instance.DockPanel.ActiveDocument) {
                                window.InactiveTabForeColor = window.MessageTabForeColor;
                                window.InactiveTabBackColor = window.MessageTabBackColor;
                            }
                            break;
                        case ActivityType.Action:
                            this.SetNodeForeColor(node, NodeActionForeColor);
                            this.SetNodeBackColor(node, NodeActionBackColor);
                            if (nodeInfo.Window != MainForm.Instance.DockPanel.ActiveDocument) {
                                window.InactiveTabForeColor = window.ActionTabForeColor;
                                window.InactiveTabBackColor = window.ActionTabBackColor;
                            }
                            break;
                        // Reset has no case of its own and lands here, restoring default node
                        // colors and a neutral tab; unlike the other cases this one also recolors
                        // the active document's tab.
                        case ActivityType.None:
                        default:
                            this.SetNodeForeColor(node, NodeForeColor);
                            this.SetNodeBackColor(node, NodeBackColor);
                            window.InactiveTabForeColor = SystemColors.ControlDarkDark;
                            window.InactiveTabBackColor = Color.Transparent;
                            break;
                    }
                }
                catch (Exception ex) {
                    System.Diagnostics.Trace.WriteLine(ex);
                }
                AllowRedraw();
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Delegate method for handling the text changed event on the server
        /// window
        /// </summary>
        /// <param name="sender">server window</param>
        /// <param name="e">event arguments</param>
        private delegate void Event_ServerTextChangedDelegate(object sender, EventArgs e);

        /// <summary>
        /// Updates the title for the given server window
        /// </summary>
        /// <param name="sender">server window</param>
        /// <param name="e">event arguments</param>
        private void Event_ServerTextChanged(object sender, EventArgs e) {
            try {
                if (this.InvokeRequired) {
                    this.BeginInvoke(new Event_ServerTextChangedDelegate(this.Event_ServerTextChanged), sender, e);
                }
                else {
                    // The sender must be the ServerWindow itself; a window no longer in the map is
                    // skipped rather than re-added.
                    ServerWindow serverWindow = (ServerWindow)sender;
                    if (m_nodes.ContainsKey(serverWindow)) {
                        // Gets the node
                        TreeNode node = m_nodes[serverWindow];
                        // Updates the title
                        node.Text = serverWindow.Text;
                    }
                }
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Delegate method for adding a chat window to the tree
        /// </summary>
        /// <param name="window">chat window</param>
        private delegate void AddChatWindowDelegate(IServerChildWindow window);

        /// <summary>
        /// Adds the chat window to the tree
        /// </summary>
        /// <param name="window">chat window</param>
        private void AddChildWindow(IServerChildWindow window) {
            // Child windows are nested under their server's node; if the server has no node, the
            // lookup throws and the child is not added.
            try {
                if (this.InvokeRequired) {
                    this.BeginInvoke(new AddChatWindowDelegate(this.AddChildWindow), window);
                }
                else {
                    // The window is treated as a Form for its Text and Icon; a non-Form child
                    // makes form null, and the resulting exception is caught and traced.
                    Form form = window as Form;
                    // Gets the IRC client node
                    TreeNode node = m_nodes[window.ServerWindow];
                    // Adds the channel or query node
                    TreeNode childNode = new TreeNode();
                    childNode.Text = form.Text;
                    childNode.ImageIndex = childNode.SelectedImageIndex = ResourceHelper.GetIconAsImageIndex(form.Icon);
                    // Registered in both maps and the Tag before insertion, so the node is fully
                    // usable as soon as it appears in the tree.
                    m_nodes[window] = childNode;
                    NodeInfo info = new NodeInfo(window);
                    m_nodeInfo[childNode] = info;
                    childNode.Tag = info;
                    node.Nodes.Add(childNode);
                    m_serverTree.Sort();
                    // Expands the server node so that new channels and queries are visible at
                    // once.
                    node.ExpandAll();

                    // Updates the title when the text changes
                    if (form is TextWindow) {
                        (form as TextWindow).Activity += new EventHandler<BaseWindowActivityEventArgs>(TextWindow_Activity);
                    }
                    // Child titles are kept in sync through window_TextChanged, although the
                    // periodic sweep rewrites channel titles with their user count.
                    form.TextChanged += new EventHandler(window_TextChanged);
                }
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Updates the node title when the chat window's text changes
        /// </summary>
        /// <param name="sender">chat window</param>
        /// <param name="e">event argument</param>
        private void window_TextChanged(object sender, EventArgs e) {
            try {
                // Resolves the node through the shared window map, so an unmapped sender throws
                // and is only traced.
                IBaseWindow chatWindow = sender as IBaseWindow;
                TreeNode node = m_nodes[chatWindow];
                node.Text = chatWindow.Text;
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Delegate method for removing a chat window from the tree
        /// </summary>
        /// <param name="window">chat window</param>
        private delegate void RemoveChatWindowDelegate(IServerChildWindow window);


        /// <summary>
        /// Removes the chat window from the tree
        /// </summary>
        /// <param name="window">chat window</param>
        private void RemoveChildWindow(IServerChildWindow window) {
            try {
                if (this.InvokeRequired) {
                    this.BeginInvoke(new RemoveChatWindowDelegate(this.RemoveChildWindow), window);
                }
                else {
                    // Gets the node
                    TreeNode node = m_nodes[window];
                    // Both maps are cleared before the node is detached; unlike the top-level
                    // removals, this one does not re-evaluate the thread state, since the parent
                    // server node still counts.
                    m_nodes.Remove(window);
                    m_nodeInfo.Remove(node);
                    node.Remove();
                }
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }
    }
}
