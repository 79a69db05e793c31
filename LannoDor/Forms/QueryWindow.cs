/*
 * Runs a private conversation with one IRC target, tied to a server window. The right-click menu
 * gets Who/Whois, slaps from the profile's "Slaps" list, DCC and CTCP entries, Clear and Close,
 * and each handler acts on Target through the server's IRC client. The constructor sets the title,
 * registers the window with the script engine and, if the profile allows it, sends a WHOIS.
 * Between HookIrcEvents and UnHookIrcEvents the window listens to quit, part, kick and nick
 * events. Each handler drops events for other nicks, then checks the activity options before
 * printing or renaming.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using LannoDor;
using Welsabex.Forms;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using LannoDor.Settings;

namespace LannoDor.Forms
{
    public partial class QueryWindow : ChatWindow, IServerChildWindow
    {
        /// <summary>
        /// Menu building is wrapped so that an exception is only traced. Items added before the
        /// failure stay in the menu, and the finally block still passes the event on to the base
        /// class.
        /// </summary>
        protected override void OnContextMenuCreated(ContextMenuCreatedEventArgs e)
        {
            try
            {
                ContextMenuStrip menu = e.Menu;
                Profile profile = MainForm.Instance.Profile;
                Theme theme = profile.Theme;

                // The "as" casts assume Add(string) returns a ToolStripMenuItem; the Click wiring
                // depends on that.
                ToolStripMenuItem mi = menu.Items.Add("Who") as ToolStripMenuItem;
                mi.Click += new EventHandler(Who_Click);

                mi = menu.Items.Add("Whois") as ToolStripMenuItem;
                mi.Click += new EventHandler(Whois_Click);

                menu.Items.Add("-");

                mi = menu.Items.Add("Slap") as ToolStripMenuItem;
                mi.Image = theme.GetImage("Slap.ico", null);

                List<string> slaps = profile.GetStringList("Slaps");

                if (slaps.Count > 0)
                {
                    // The "Random" item has no Tag of its own: the loop below gives it the Slap
                    // found at rndIndex. If that entry fails to parse, Tag stays null and clicking
                    // "Random" does nothing.
                    ToolStripMenuItem submi = mi.DropDownItems.Add(_L.Get("Random")) as ToolStripMenuItem;
                    submi.Click += new EventHandler(Slap_Click);

                    ToolStripItem rnd = submi;

                    // rndIndex is matched against positions in the raw list, so unparsable entries
                    // can also be picked.
                    int rndIndex = Util.Random.Next(slaps.Count);
                    // index counts every entry, parsed or not, so it lines up with rndIndex. With
                    // three slaps and rndIndex 1, the second entry's Slap is put on "Random".
                    int index = 0;

                    mi.DropDownItems.Add("-");

                    Slap slap;

                    foreach (string s in slaps)
                    {
                        // slap is reset before each TryParse, so no object from an earlier pass is
                        // left over.
                        slap = null;

                        if (Slap.TryParse(s, out slap))
                        {
                            submi = mi.DropDownItems.Add(slap.Name) as ToolStripMenuItem;
                            submi.Tag = slap;
                            submi.Click += new EventHandler(Slap_Click);

                            if (index == rndIndex)
                                rnd.Tag = slap;
                        }
                        else
                        {
                            // An entry that cannot be parsed is still listed, with its raw text,
                            // but disabled, so the user can see the bad setting.
                            submi = mi.DropDownItems.Add("Parse error {" + s + "}") as ToolStripMenuItem;
                            submi.Enabled = false;
                        }

                        index++;
                    }
                }
                else
                {
                    // With an empty Slaps list the submenu only holds a disabled notice, and no
                    // "Random" item is created.
                    ToolStripMenuItem submi = mi.DropDownItems.Add("No slaps found :(") as ToolStripMenuItem;
                    submi.Enabled = false;
                }

                menu.Items.Add("-");

                mi = menu.Items.Add("DCC") as ToolStripMenuItem;
                mi.Image = theme.GetImage("Dcc.ico", null);

                ToolStripMenuItem mi2 = mi.DropDownItems.Add(_L.Get("Send")) as ToolStripMenuItem;
                mi2.Click += new EventHandler(DccSend_Click);

                mi2 = mi.DropDownItems.Add(_L.Get("Chat")) as ToolStripMenuItem;
                mi2.Click += new EventHandler(DccChat_Click);

                mi = menu.Items.Add("CTCP") as ToolStripMenuItem;
                mi.Image = theme.GetImage("Ctcp.ico", null);

                // Ping gets its own handler because it has to build a timestamp when clicked. The
                // other CTCP items carry their request word in Tag and share Ctcp_Click.
                ToolStripMenuItem ctcpPing = mi.DropDownItems.Add("Ping") as ToolStripMenuItem;
                ctcpPing.Click += new EventHandler(CtcpPing_Click);

                ToolStripMenuItem ctcpTime = mi.DropDownItems.Add("Time") as ToolStripMenuItem;
                ctcpTime.Tag = "TIME";
                ctcpTime.Click += new EventHandler(Ctcp_Click);

                ToolStripMenuItem ctcpVer = mi.DropDownItems.Add("Version") as ToolStripMenuItem;
                ctcpVer.Tag = "VERSION";
                ctcpVer.Click += new EventHandler(Ctcp_Click);

                ToolStripMenuItem ctcpClientInfo = mi.DropDownItems.Add("Client Info") as ToolStripMenuItem;
                ctcpClientInfo.Tag = "CLIENTINFO";
                ctcpClientInfo.Click += new EventHandler(Ctcp_Click);

                menu.Items.Add("-");

                mi = menu.Items.Add(_L.Get("Clear")) as ToolStripMenuItem;
                mi.Click += new EventHandler(QueryClear_Click);

                menu.Items.Add("-");

                mi = menu.Items.Add(_L.Get("Close")) as ToolStripMenuItem;
                mi.Click += new EventHandler(QueryClose_Click);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            finally
            {
                base.OnContextMenuCreated(e);
            }
        }

        private void DccSend_Click(object sender, EventArgs e)
        {
            MessageBox.Show("The method or operation is not implemented.");
        }

        private void DccChat_Click(object sender, EventArgs e)
        {
            MessageBox.Show("The method or operation is not implemented.");
        }

        /// <summary>
        /// The slap's command goes through OnInput with Target as its only argument, just like
        /// typed input. A null Tag, from an unresolved "Random" item, is ignored.
        /// </summary>
        private void Slap_Click(object sender, EventArgs e)
        {
            ToolStripItem tsi = sender as ToolStripItem;

            if (tsi.Tag != null)
            {
                Slap slap = (Slap)tsi.Tag;

                OnInput(slap.Command, new string[] { Target });
            }
        }

        private void Whois_Click(object sender, EventArgs e)
        {
            Server.IrcClient.Rfc.Whois(Target);
        }

        private void Who_Click(object sender, EventArgs e)
        {
            Server.IrcClient.Rfc.Who(Target);
        }

        private void QueryClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void QueryClear_Click(object sender, EventArgs e)
        {
            TextBox.Clear();
        }

        /// <summary>
        /// Sends the request word kept in the clicked item's Tag. A missing or empty Tag sends
        /// nothing.
        /// </summary>
        private void Ctcp_Click(object sender, EventArgs e)
        {
            ToolStripItem mi = sender as ToolStripItem;
            string request = mi.Tag as string;

            if (request != null && request.Length > 0)
                m_server.IrcClient.SendCtcpRequest(Target, request);
        }

        private void CtcpPing_Click(object sender, EventArgs e)
        {
            // The request carries the local time as a Unix timestamp, so the reply can be set
            // against it.
            string request = "PING " + Util.GetUnixTimeStamp(DateTime.Now);
            m_server.IrcClient.SendCtcpRequest(Target, request);
        }

        /// <summary>
        /// Only runs the designer setup; no server or target is set.
        /// </summary>
        public QueryWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public QueryWindow(ServerWindow server, string target)
            : base(server, target)
        {
            // The Designer's InitializeComponent sets Text to "QueryWindow", so it has to run
            // before the title is set to the target below.
            InitializeComponent();
            Icon = Icons.Query;
            // Tab and caption both show the partner's nick.
            TabText = Text = target;
            // ConfirmClose is false, so the window closes without asking first.
            ConfirmClose = false;

            // Makes this window available to scripts under the name "you", using the
            // XScript_Target delegate.
            m_xScript.Export("you", this, new XScript_TargetDelegate(XScript_Target));

            // With Activity.WhoisOnQuery a WHOIS is sent as soon as the window opens, so the
            // partner's details are requested right away.
            if (MainForm.Instance.Profile.GetBool("Activity.WhoisOnQuery", true))
                Server.IrcClient.Rfc.Whois(target);
        }

        #region IServerChildWindow Members

        /// <summary>
        /// The window's identity is the current Target, so it follows the nick once
        /// Query_OnNickChanged renames Target.
        /// </summary>
        public string Id
        {
            get { return Target; }
        }

        public Type BaseType
        {
            get { return typeof(QueryWindow); }
        }

        public IServerWindow ServerWindow
        {
            get { return Server; }
        }

        #endregion

        #region Hook/Unhook IRC Events

        /// <summary>
        /// These handlers get events for the whole connection; each one filters by Target itself.
        /// </summary>
        protected override void HookIrcEvents()
        {
            IrcClient irc = m_server.IrcClient;

            irc.IrcQuit += new QuitEventHandler(Query_OnQuit);
            irc.ChannelPart += new PartEventHandler(Query_OnPart);
            irc.ChannelKick += new KickEventHandler(Query_OnKick);
            irc.NickChanged += new NickChangedEventHandler(Query_OnNickChanged);
        }

        /// <summary>
        /// Removes the same four handlers added in HookIrcEvents. A new delegate for the same
        /// instance and method matches the one that was added.
        /// </summary>
        protected override void UnHookIrcEvents()
        {
            IrcClient irc = m_server.IrcClient;

            irc.IrcQuit -= new QuitEventHandler(Query_OnQuit);
            irc.ChannelPart -= new PartEventHandler(Query_OnPart);
            irc.ChannelKick -= new KickEventHandler(Query_OnKick);
            irc.NickChanged -= new NickChangedEventHandler(Query_OnNickChanged);
        }

        #endregion Hook/Unhook IRC Events

        #region Various channel events

        /// <summary>
        /// Acts only when the old nick matches Target, ignoring case. Target moves to the new nick
        /// only when the Query bit is set in the nick activity option; otherwise the window stays
        /// on the old nick.
        /// </summary>
        private void Query_OnNickChanged(object sender, NickChangedEventArgs e)
        {
            try
            {
                if (string.Compare(e.OldNick, Target, true) != 0)
                    return;

                if (ActivityOptions.BitCheck(ActivityOptions.GetNickOption(), ActivityOption.Query))
                    Target = e.NewNick;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Filters on e.Whom, the user who was kicked, not the one who kicked. It prints only if
        /// the kick activity option has the Query bit.
        /// </summary>
        private void Query_OnKick(object sender, KickEventArgs e)
        {
            try
            {
                if (string.Compare(e.Whom, Target, true) != 0)
                    return;

                if (ActivityOptions.BitCheck(ActivityOptions.GetKickOption(), ActivityOption.Query))
                    PrintKick(e);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Prints the partner's part from a channel, but only if the part activity option has the
        /// Query bit set.
        /// </summary>
        private void Query_OnPart(object sender, PartEventArgs e)
        {
            try
            {
                if (string.Compare(e.Who, Target, true) != 0)
                    return;

                if (ActivityOptions.BitCheck(ActivityOptions.GetPartOption(), ActivityOption.Query))
                    PrintPart(e);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Prints the partner's quit if the quit activity option has the Query bit. The window
        /// stays open.
        /// </summary>
        private void Query_OnQuit(object sender, QuitEventArgs e)
        {
            try
            {
                if (string.Compare(e.Who, Target, true) != 0)
                    return;

                if (ActivityOptions.BitCheck(ActivityOptions.GetQuitOption(), ActivityOption.Query))
                    PrintQuit(e);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
        #endregion
    }
}
