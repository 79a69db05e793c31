/*
 * Shows the profile's friend groups and their users in a tree and keeps each user's online state
 * current. On load it subscribes to the profile and group-manager events, fills the tree from
 * groups marked as friends, and starts a background thread. Every second that thread posts an
 * update to the UI thread, which matches each user's hostmask pattern against the IRC users of
 * that user's network. A matched node turns green, shows the nick and moves to the end of its
 * group; a node that stops matching turns grey and also moves to the end. Each event handler
 * re-posts itself through BeginInvoke when called off the UI thread, and closing the form
 * unsubscribes the handlers and aborts the thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using WeifenLuo.WinFormsUI.Docking;
using System.Threading;
using System.Diagnostics;

using LannoDor.Settings;
using LannoDor;
using System.Text.RegularExpressions;

namespace LannoDor.Forms
{
    public class ContactListPanel : DockPanel
    {
        /// <summary>
        /// Tag object for user nodes. Online records what the node currently shows, so a status
        /// change restyles the node only on a transition.
        /// </summary>
        private class UserState
        {
            public User User;
            /// <summary>
            /// Starts false, so a newly added node keeps its default colour until a poll first
            /// finds a match for it.
            /// </summary>
            public bool Online;
            public UserState(User user)
            {
                User = user;
            }
        }

        private System.ComponentModel.IContainer components;
        private TreeView m_treeView;
        /// <summary>
        /// Polling thread, started in the Load handler and aborted and cleared in the FormClosed
        /// handler.
        /// </summary>
        private Thread m_thread;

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
            this.m_treeView = new TreeView();
            this.SuspendLayout();
            // 
            // m_treeView
            // 
            this.m_treeView.Dock = DockStyle.Fill;
            this.m_treeView.Location = new Point(0, 0);
            this.m_treeView.Name = "_TreeView";
            this.m_treeView.Size = new Size(338, 469);
            this.m_treeView.TabIndex = 0;
            // 
            // ContactListPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(338, 469);
            this.Controls.Add(this.m_treeView);
            this.Name = "ContactListPanel";
            this.TabText = "Contact List";
            this.Text = "Contact List";
            this.FormClosed += new FormClosedEventHandler(this.ContactListPanel_FormClosed);
            this.Load += new EventHandler(this.ContactListPanel_Load);
            this.ResumeLayout(false);
        }

        public ContactListPanel()
        {
            this.InitializeComponent();
            this.Icon = Icons.ContactList;
        }

        /// <summary>
        /// Sets both the tab caption and the window caption to the localized title before the base
        /// class runs.
        /// </summary>
        protected override void LoadLanguage()
        {
            this.TabText = this.Text = _L.Get("Contact list");
            
            base.LoadLanguage();
        }

        private LannoDor.Settings.Profile Profile { get { return MainForm.Instance.Profile; } }

        #region Methods

        /// <summary>
        /// Scans only the direct children of the given collection and returns the first node whose
        /// text matches, ignoring case. Group nodes keep their plain name, so this works for
        /// groups; user nodes gain an "(Online as ...)" suffix.
        /// </summary>
        private TreeNode FindNode(string text, TreeNodeCollection nodes)
        {
            foreach (TreeNode tn in nodes)
                if (String.Compare(tn.Text, text, true) == 0)
                    return tn;
            return null;
        }

        private bool IsFriend(User user)
        {
            // A missing option or one that bool.TryParse rejects counts as not a friend. For
            // example "True" gives true, while "yes" or null gives false.
            string strVal = user.GetOption(GroupOptions.IsFriend);
            bool result = false;
            if (strVal != null &&
                bool.TryParse(strVal, out result))
                return result;
            return false;
        }
        private bool IsFriend(Settings.Group group)
        {
            // Same rule as the user overload, applied to the group's option.
            string strVal = group.GetOption(GroupOptions.IsFriend);
            bool result = false;
            if (strVal != null &&
                bool.TryParse(strVal, out result))
                return result;
            return false;
        }
        #endregion

        private void ContactListPanel_Load(object sender, EventArgs e)
        {
            // Handlers are attached before the first fill, so group changes made after this point
            // are caught by the events.
            Profile.ProfileLoaded += new EventHandler<EventArgs>(profile_ProfileLoaded);
            Profile.ProfileReset += new EventHandler<EventArgs>(profile_ProfileReset);

            Profile.GroupMgr.UserAddedToGroup += new EventHandler<UserGroupEventArgs>(GroupMgr_UserAddedToGroup);
            Profile.GroupMgr.UserRemovedFromGroup += new EventHandler<UserGroupEventArgs>(GroupMgr_UserRemovedFromGroup);
            Profile.GroupMgr.GroupCreated += new EventHandler<GroupEventArgs>(GroupMgr_GroupCreated);
            Profile.GroupMgr.GroupRemoved += new EventHandler<GroupEventArgs>(GroupMgr_GroupRemoved);
            
            // Runs the fill directly, already on the UI thread; the handler ignores its null
            // sender and arguments.
            this.profile_ProfileLoaded(null, null);

            this.m_thread = new Thread(new ThreadStart(UpdateThread));
            this.m_thread.Name = "ContactListPanel_Thread";
            // A background thread does not keep the process alive once the main threads end.
            this.m_thread.IsBackground = true;
            this.m_thread.Start();
        }

        void profile_ProfileReset(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventInvoker<EventArgs>(this.profile_ProfileReset), sender, e);
                return;
            }
            try
            {
                // Removes every group and user node; a later ProfileLoaded rebuilds them.
                this.m_treeView.Nodes.Clear();
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        void profile_ProfileLoaded(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventInvoker<EventArgs>(this.profile_ProfileLoaded), sender, e);
                return;
            }
            try
            {
                // Appends to whatever the tree already holds. Clearing is done only by the reset
                // handler.
                foreach (var group in Profile.GroupMgr.GetGroups())
                {
                    if (!IsFriend(group))
                        continue;
                    // Group nodes added here get no Tag, unlike the GroupCreated handler, which
                    // tags them with the group.
                    TreeNode tnGroup = m_treeView.Nodes.Add(group.Name);
                    foreach (var user in group.Users)
                    {
                        TreeNode tnUser = tnGroup.Nodes.Add(user.Name);
                        // Each user node gets its own UserState, so the poller can skip untagged
                        // nodes.
                        tnUser.Tag = new UserState(user);
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        void GroupMgr_GroupRemoved(object sender, GroupEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventInvoker<GroupEventArgs>(this.GroupMgr_GroupRemoved), sender, e);
                return;
            }
            try
            {
                // Find the group in the tree
                TreeNode tnGroup = FindNode(e.Group.Name, m_treeView.Nodes);
                // If the group exists then remove it
                if (tnGroup != null)
                {
                    // Only the first node with a matching name is removed; a group that was never
                    // shown is ignored.
                    tnGroup.Remove();
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        void GroupMgr_GroupCreated(object sender, GroupEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventInvoker<GroupEventArgs>(this.GroupMgr_GroupCreated), sender, e);
                return;
            }
            try
            {
                if (!IsFriend(e.Group))
                    return;
                // Adds the node without checking for an existing one of the same name.
                TreeNode tnGroup = m_treeView.Nodes.Add(e.Group.Name);
                tnGroup.Tag = e.Group;
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        void GroupMgr_UserAddedToGroup(object sender, UserGroupEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventInvoker<UserGroupEventArgs>(this.GroupMgr_UserAddedToGroup), sender, e);
                return;
            }
            try
            {
                if (!IsFriend(e.Group))
                    return;
                // If the group node is missing, for example because the user arrived before the
                // group was shown, the node is created here without a Tag.
                TreeNode tnGroup = FindNode(e.Group.Name, m_treeView.Nodes);
                if (tnGroup == null)
                    tnGroup = m_treeView.Nodes.Add(e.Group.Name);
                
                // Now add the user to the group
                TreeNode tnUser = tnGroup.Nodes.Add(e.User.Name);
                tnUser.Tag = new UserState(e.User);
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        void GroupMgr_UserRemovedFromGroup(object sender, UserGroupEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventInvoker<UserGroupEventArgs>(this.GroupMgr_UserRemovedFromGroup), sender, e);
                return;
            }
            try
            {
                // The group is found by display name; the user by the name in its node's tag, since
                // a node shown online reads "name (Online as ...)".
                TreeNode tnGroup = FindNode(e.Group.Name, m_treeView.Nodes);
                if (tnGroup == null)
                    return;
                // Takes the first tagged node whose user name matches, ignoring case; if none
                // matches, nothing is removed.
                TreeNode tnUser = tnGroup.Nodes.Cast<TreeNode>().FirstOrDefault(tn => tn.Tag is UserState && String.Compare(((UserState)tn.Tag).User.Name, e.User.Name, true) == 0);
                if (tnUser != null)
                {
                    tnUser.Remove();
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        /// <summary>
        /// Requires a node tagged with UserState that has a parent. Removing and re-adding the node
        /// moves it to the end of its group; expanding the group keeps the online user visible.
        /// </summary>
        private void SetUserOnline(TreeNode node, IrcUser ircUser)
        {
            UserState state = node.Tag as UserState;
            TreeNode group = node.Parent;
            node.Remove();
            group.Nodes.Add(node);
            node.ForeColor = Color.Green;
            node.Text = state.User.Name + " (Online as " + ircUser.Nick + ")";
            state.Online = true;
            group.Expand();
        }

        /// <summary>
        /// Same move-to-end as SetUserOnline, but the group is not expanded and the plain name is
        /// restored.
        /// </summary>
        private void SetUserOffline(TreeNode node)
        {
            UserState state = node.Tag as UserState;
            TreeNode group = node.Parent;
            node.Remove();
            // Put the node at the end
            group.Nodes.Insert(group.Nodes.Count, node);
            
            node.ForeColor = Color.Gray;
            node.Text = state.User.Name;
            state.Online = false;
        }

        /// <summary>
        /// Returns the first IRC user, across all windows on the user's network, whose hostmask
        /// matches the user's pattern, or null. Windows without a client are skipped.
        /// </summary>
        private IrcUser GetIrcUser(User user)
        {
            // get all IRC connection and iterate their users, try to match any one to 
            //  the client's hostmask pattern
            var windows = ServerMgr.Instance.GetWindowsByNetwork(user.Network);
            foreach (var window in windows)
            {
                if (window.IrcClient == null)
                    continue;
                // Holds the IrcUsers dictionary's lock during the walk, so other code that locks
                // it cannot change it mid-enumeration.
                lock (window.IrcClient.IrcUsers)
                {
                    foreach (var ircUser in window.IrcClient.IrcUsers.Values)
                    {
                        if (Hostmask.IsMatch(ircUser.Hostmask, user.HostmaskPattern))
                            return ircUser;
                    }
                } // end lock
            }
            return null;
        }

        /// <summary>
        /// Restyles the node only when the match result differs from state.Online. For example,
        /// Online false with a match on nick "x" calls SetUserOnline, giving "name (Online as x)";
        /// Online true with a match does nothing.
        /// </summary>
        private void UpdateUserStatus(TreeNode node)
        {
            UserState state = node.Tag as UserState;
            
            IrcUser ircUser = GetIrcUser(state.User);

            if (ircUser != null)
            {
                if (!state.Online)
                    SetUserOnline(node, ircUser);
            }
            else
            {
                if (state.Online)
                    SetUserOffline(node);
            }
        }

        private void UpdateUsers()
        {
            // Called from the polling thread, so the work is posted to the UI thread and the
            // poller returns without waiting.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(this.UpdateUsers));
                return;
            }
            try
            {
                // Group nodes hold only user nodes, so the inner loop sees each user once per
                // poll.
                foreach (TreeNode group in m_treeView.Nodes)
                {
                    // A copy is walked, since a node whose state flips moves to the end of its group.
                    foreach (TreeNode tnUser in group.Nodes.Cast<TreeNode>().ToList())
                    {
                        UserState userState = tnUser.Tag as UserState;
                        // Nodes without a UserState tag are skipped.
                        if (userState == null)
                            continue;
                        UpdateUserStatus(tnUser);
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        /// <summary>
        /// Loops until the thread is aborted, with one update every second. Catching the abort
        /// exception lets the finally block log the stop instead of letting the exception escape.
        /// </summary>
        private void UpdateThread()
        {
            try
            {
                Trace.WriteLine("Thread " + Thread.CurrentThread.Name + " started");
                while (true)
                {
                    Thread.Sleep(1000);
                    UpdateUsers();
                    Thread.Sleep(0);
                }
            }
            catch (ThreadAbortException)
            {
            }
            finally
            {
                Trace.WriteLine("Thread " + Thread.CurrentThread.Name + " stopped");
            }
        }

        #region Form Events
        /// <summary>
        /// Removing with fresh delegates works because delegates compare equal by target and
        /// method. The thread is aborted only after the handlers are detached, and the field is
        /// cleared even if a step throws.
        /// </summary>
        private void ContactListPanel_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                Profile profile = MainForm.Instance.Profile;
                profile.ProfileLoaded -= new EventHandler<EventArgs>(profile_ProfileLoaded);
                profile.ProfileReset -= new EventHandler<EventArgs>(profile_ProfileReset);

                profile.GroupMgr.UserAddedToGroup -= new EventHandler<UserGroupEventArgs>(GroupMgr_UserAddedToGroup);
                profile.GroupMgr.UserRemovedFromGroup -= new EventHandler<UserGroupEventArgs>(GroupMgr_UserRemovedFromGroup);
                profile.GroupMgr.GroupCreated -= new EventHandler<GroupEventArgs>(GroupMgr_GroupCreated);
                profile.GroupMgr.GroupRemoved -= new EventHandler<GroupEventArgs>(GroupMgr_GroupRemoved);
                m_thread.Abort();
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc);
            }
            finally
            {
                this.m_thread = null;
            }
        }
        #endregion
    }
}
