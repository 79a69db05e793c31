/*
 * Options page that maps each event type to the window that shows it and holds the misc display
 * switches and away pattern. The constructor builds the controls and then fills eight event combo
 * boxes with the same window choices. LoadInternal copies profile values into the controls, and
 * SaveInternal writes the controls back as strings under the same "Activity." keys. Three of those
 * values are read through ActivityOptions helpers but written directly by key. LoadLanguage sets
 * the fixed captions and then defers to the base class.
 */
using System.Text;

using System.Windows.Forms;

using LannoDor.Settings;

namespace LannoDor.Options.Appearance
{
    /// <summary>
    /// Options page that chooses, for each event type, the window that shows it, and holds switches
    /// for name prefixes, whois on query, hiding the MOTD, ping and away messages, plus the away
    /// pattern.
    /// </summary>
    public class Activity : OptionsControl
    {
        /// <summary>
        /// Stays null, because InitializeComponent never creates it; this is why Dispose checks it
        /// before use.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Join is the first of eight event combo boxes. Each one holds the window choice for one
        /// event type, is filled by AddListItem, and maps to one "Activity.Events." key.
        /// </summary>
        private System.Windows.Forms.ComboBox m_joins;
        private System.Windows.Forms.Label m_eventsLabel;
        private System.Windows.Forms.Label m_joinLabel;
        private System.Windows.Forms.Label m_partLabel;
        private System.Windows.Forms.Label m_quitLabel;
        private System.Windows.Forms.Label m_kickLabel;
        private System.Windows.Forms.Label m_nickLabel;
        private System.Windows.Forms.Label m_ctcpLabel;
        private System.Windows.Forms.Label m_topicLabel;
        private System.Windows.Forms.Label m_modeLabel;
        private System.Windows.Forms.ComboBox m_modes;
        private System.Windows.Forms.ComboBox m_kicks;
        private System.Windows.Forms.ComboBox m_quits;
        private System.Windows.Forms.ComboBox m_parts;
        private System.Windows.Forms.ComboBox m_topics;
        private System.Windows.Forms.ComboBox m_nicks;
        private System.Windows.Forms.ComboBox m_ctcps;
        private System.Windows.Forms.Label m_miscLabel;
        private System.Windows.Forms.CheckBox m_prefixNicks;
        private System.Windows.Forms.CheckBox m_whoisQuery;
        private System.Windows.Forms.CheckBox m_hideMotd;
        private System.Windows.Forms.Label m_eventNoteLabel;
        private System.Windows.Forms.CheckBox m_hideAway;
        private System.Windows.Forms.CheckBox m_hidePing;
        private System.Windows.Forms.Label m_awayRegexLabel;
        private System.Windows.Forms.TextBox m_hideAwayRegex;
        /// <summary>
        /// Only shows the default away pattern. LoadLanguage replaces its designer text, and
        /// SaveInternal never writes it.
        /// </summary>
        private System.Windows.Forms.Label m_defaultAwayRegex;

        /// <summary>
        /// InitializeComponent must run first because it creates the eight combo boxes that
        /// AddListItem fills.
        /// </summary>
        public Activity(OptionsForm form) : base(form)
        {
            InitializeComponent();

            // The call order fixes the entry order, so every box lists Channel first and Hide
            // last, with eight entries in all.
            AddListItem(_L.Get("Channel"), ActivityOption.Channel);
            AddListItem(_L.Get("Server"), ActivityOption.Server);
            AddListItem(_L.Get("Active"), ActivityOption.Active);
            AddListItem(_L.Get("Channel and Query"), ActivityOption.ChannelAndQueries);
            AddListItem(_L.Get("Channel and Server"), ActivityOption.ChannelAndServer);
            AddListItem(_L.Get("Channel and Active"), ActivityOption.ChannelAndActive);
            AddListItem(_L.Get("Server and Active"), ActivityOption.ServerAndActive);
            AddListItem(_L.Get("Hide"), ActivityOption.Hide);
        }

        /// <summary>
        /// The components container is null unless the designer added components to it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Runs whether or not disposing is true, so the base class always gets its cleanup
            // call.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while the controls are placed and resumed at the end, so the page
        /// lays out once. Tab order zigzags across the two columns of combo boxes: joins 0, nicks
        /// 1, parts 2, modes 3, quits 4, topics 5, kicks 6, ctcps 7. It then moves through the
        /// check boxes, prefix 8, ping 9, whois 10, MOTD 11 and away 12, and ends with the regex
        /// box at 13.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_joins = new System.Windows.Forms.ComboBox();
            this.m_eventsLabel = new System.Windows.Forms.Label();
            this.m_joinLabel = new System.Windows.Forms.Label();
            this.m_partLabel = new System.Windows.Forms.Label();
            this.m_quitLabel = new System.Windows.Forms.Label();
            this.m_kickLabel = new System.Windows.Forms.Label();
            this.m_nickLabel = new System.Windows.Forms.Label();
            this.m_ctcpLabel = new System.Windows.Forms.Label();
            this.m_topicLabel = new System.Windows.Forms.Label();
            this.m_modeLabel = new System.Windows.Forms.Label();
            this.m_modes = new System.Windows.Forms.ComboBox();
            this.m_kicks = new System.Windows.Forms.ComboBox();
            this.m_quits = new System.Windows.Forms.ComboBox();
            this.m_parts = new System.Windows.Forms.ComboBox();
            this.m_topics = new System.Windows.Forms.ComboBox();
            this.m_nicks = new System.Windows.Forms.ComboBox();
            this.m_ctcps = new System.Windows.Forms.ComboBox();
            this.m_miscLabel = new System.Windows.Forms.Label();
            this.m_prefixNicks = new System.Windows.Forms.CheckBox();
            this.m_whoisQuery = new System.Windows.Forms.CheckBox();
            this.m_hideMotd = new System.Windows.Forms.CheckBox();
            this.m_eventNoteLabel = new System.Windows.Forms.Label();
            this.m_hideAway = new System.Windows.Forms.CheckBox();
            this.m_hidePing = new System.Windows.Forms.CheckBox();
            this.m_awayRegexLabel = new System.Windows.Forms.Label();
            this.m_hideAwayRegex = new System.Windows.Forms.TextBox();
            this.m_defaultAwayRegex = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_joins
            // 
            this.m_joins.FormattingEnabled = true;
            this.m_joins.Location = new System.Drawing.Point(122, 8);
            this.m_joins.Name = "m_joins";
            this.m_joins.Size = new System.Drawing.Size(121, 21);
            this.m_joins.TabIndex = 0;
            // 
            // m_eventsLabel
            // 
            this.m_eventsLabel.AutoSize = true;
            this.m_eventsLabel.Location = new System.Drawing.Point(14, 11);
            this.m_eventsLabel.Name = "m_eventsLabel";
            this.m_eventsLabel.Size = new System.Drawing.Size(40, 13);
            this.m_eventsLabel.TabIndex = 1;
            this.m_eventsLabel.Text = "Events";
            // 
            // m_joinLabel
            // 
            this.m_joinLabel.Location = new System.Drawing.Point(51, 11);
            this.m_joinLabel.Name = "m_joinLabel";
            this.m_joinLabel.Size = new System.Drawing.Size(65, 13);
            this.m_joinLabel.TabIndex = 2;
            this.m_joinLabel.Text = "Join";
            this.m_joinLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_partLabel
            // 
            this.m_partLabel.Location = new System.Drawing.Point(51, 38);
            this.m_partLabel.Name = "m_partLabel";
            this.m_partLabel.Size = new System.Drawing.Size(65, 13);
            this.m_partLabel.TabIndex = 3;
            this.m_partLabel.Text = "Part";
            this.m_partLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_quitLabel
            // 
            this.m_quitLabel.Location = new System.Drawing.Point(51, 65);
            this.m_quitLabel.Name = "m_quitLabel";
            this.m_quitLabel.Size = new System.Drawing.Size(65, 13);
            this.m_quitLabel.TabIndex = 4;
            this.m_quitLabel.Text = "Quit";
            this.m_quitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_kickLabel
            // 
            this.m_kickLabel.Location = new System.Drawing.Point(49, 92);
            this.m_kickLabel.Name = "m_kickLabel";
            this.m_kickLabel.Size = new System.Drawing.Size(65, 13);
            this.m_kickLabel.TabIndex = 5;
            this.m_kickLabel.Text = "Kick";
            this.m_kickLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_nickLabel
            // 
            this.m_nickLabel.Location = new System.Drawing.Point(249, 14);
            this.m_nickLabel.Name = "m_nickLabel";
            this.m_nickLabel.Size = new System.Drawing.Size(65, 13);
            this.m_nickLabel.TabIndex = 9;
            this.m_nickLabel.Text = "Nick";
            this.m_nickLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_ctcpLabel
            // 
            this.m_ctcpLabel.Location = new System.Drawing.Point(250, 95);
            this.m_ctcpLabel.Name = "m_ctcpLabel";
            this.m_ctcpLabel.Size = new System.Drawing.Size(65, 13);
            this.m_ctcpLabel.TabIndex = 8;
            this.m_ctcpLabel.Text = "CTCP";
            this.m_ctcpLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_topicLabel
            // 
            this.m_topicLabel.Location = new System.Drawing.Point(250, 68);
            this.m_topicLabel.Name = "m_topicLabel";
            this.m_topicLabel.Size = new System.Drawing.Size(64, 13);
            this.m_topicLabel.TabIndex = 7;
            this.m_topicLabel.Text = "Topic";
            this.m_topicLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_modeLabel
            // 
            this.m_modeLabel.Location = new System.Drawing.Point(250, 41);
            this.m_modeLabel.Name = "m_modeLabel";
            this.m_modeLabel.Size = new System.Drawing.Size(64, 13);
            this.m_modeLabel.TabIndex = 6;
            this.m_modeLabel.Text = "Mode";
            this.m_modeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_modes
            // 
            this.m_modes.FormattingEnabled = true;
            this.m_modes.Location = new System.Drawing.Point(320, 38);
            this.m_modes.Name = "m_modes";
            this.m_modes.Size = new System.Drawing.Size(121, 21);
            this.m_modes.TabIndex = 3;
            // 
            // m_kicks
            // 
            this.m_kicks.FormattingEnabled = true;
            this.m_kicks.Location = new System.Drawing.Point(122, 89);
            this.m_kicks.Name = "m_kicks";
            this.m_kicks.Size = new System.Drawing.Size(121, 21);
            this.m_kicks.TabIndex = 6;
            // 
            // m_quits
            // 
            this.m_quits.FormattingEnabled = true;
            this.m_quits.Location = new System.Drawing.Point(122, 62);
            this.m_quits.Name = "m_quits";
            this.m_quits.Size = new System.Drawing.Size(121, 21);
            this.m_quits.TabIndex = 4;
            // 
            // m_parts
            // 
            this.m_parts.FormattingEnabled = true;
            this.m_parts.Location = new System.Drawing.Point(122, 35);
            this.m_parts.Name = "m_parts";
            this.m_parts.Size = new System.Drawing.Size(121, 21);
            this.m_parts.TabIndex = 2;
            // 
            // m_topics
            // 
            this.m_topics.FormattingEnabled = true;
            this.m_topics.Location = new System.Drawing.Point(320, 65);
            this.m_topics.Name = "m_topics";
            this.m_topics.Size = new System.Drawing.Size(121, 21);
            this.m_topics.TabIndex = 5;
            // 
            // m_nicks
            // 
            this.m_nicks.FormattingEnabled = true;
            this.m_nicks.Location = new System.Drawing.Point(320, 11);
            this.m_nicks.Name = "m_nicks";
            this.m_nicks.Size = new System.Drawing.Size(121, 21);
            this.m_nicks.TabIndex = 1;
            // 
            // m_ctcps
            // 
            this.m_ctcps.FormattingEnabled = true;
            this.m_ctcps.Location = new System.Drawing.Point(320, 92);
            this.m_ctcps.Name = "m_ctcps";
            this.m_ctcps.Size = new System.Drawing.Size(121, 21);
            this.m_ctcps.TabIndex = 7;
            // 
            // m_miscLabel
            // 
            this.m_miscLabel.AutoSize = true;
            this.m_miscLabel.Location = new System.Drawing.Point(14, 164);
            this.m_miscLabel.Name = "m_miscLabel";
            this.m_miscLabel.Size = new System.Drawing.Size(29, 13);
            this.m_miscLabel.TabIndex = 17;
            this.m_miscLabel.Text = "Misc";
            // 
            // m_prefixNicks
            // 
            this.m_prefixNicks.AutoSize = true;
            this.m_prefixNicks.Location = new System.Drawing.Point(86, 164);
            this.m_prefixNicks.Name = "m_prefixNicks";
            this.m_prefixNicks.Size = new System.Drawing.Size(106, 17);
            this.m_prefixNicks.TabIndex = 8;
            this.m_prefixNicks.Text = "Prefix nicknames";
            this.m_prefixNicks.UseVisualStyleBackColor = true;
            // 
            // m_whoisQuery
            // 
            this.m_whoisQuery.AutoSize = true;
            this.m_whoisQuery.Location = new System.Drawing.Point(86, 187);
            this.m_whoisQuery.Name = "m_whoisQuery";
            this.m_whoisQuery.Size = new System.Drawing.Size(102, 17);
            this.m_whoisQuery.TabIndex = 10;
            this.m_whoisQuery.Text = "Whois on Query";
            this.m_whoisQuery.UseVisualStyleBackColor = true;
            // 
            // m_hideMotd
            // 
            this.m_hideMotd.AutoSize = true;
            this.m_hideMotd.Location = new System.Drawing.Point(283, 187);
            this.m_hideMotd.Name = "m_hideMotd";
            this.m_hideMotd.Size = new System.Drawing.Size(83, 17);
            this.m_hideMotd.TabIndex = 11;
            this.m_hideMotd.Text = "Hide MOTD";
            this.m_hideMotd.UseVisualStyleBackColor = true;
            // 
            // m_eventNoteLabel
            // 
            this.m_eventNoteLabel.Location = new System.Drawing.Point(88, 118);
            this.m_eventNoteLabel.Name = "m_eventNoteLabel";
            this.m_eventNoteLabel.Size = new System.Drawing.Size(393, 36);
            this.m_eventNoteLabel.TabIndex = 21;
            this.m_eventNoteLabel.Text = "Notes: Only events that are matching the query name will be sent to the query win" +
    "dow. Only CTCP events can be sent to the active window.";
            // 
            // m_hideAway
            // 
            this.m_hideAway.AutoSize = true;
            this.m_hideAway.Location = new System.Drawing.Point(86, 210);
            this.m_hideAway.Name = "m_hideAway";
            this.m_hideAway.Size = new System.Drawing.Size(126, 17);
            this.m_hideAway.TabIndex = 12;
            this.m_hideAway.Text = "Hide away messages";
            this.m_hideAway.UseVisualStyleBackColor = true;
            // 
            // m_hidePing
            // 
            this.m_hidePing.AutoSize = true;
            this.m_hidePing.Location = new System.Drawing.Point(283, 164);
            this.m_hidePing.Name = "m_hidePing";
            this.m_hidePing.Size = new System.Drawing.Size(77, 17);
            this.m_hidePing.TabIndex = 9;
            this.m_hidePing.Text = "Hide PING";
            this.m_hidePing.UseVisualStyleBackColor = true;
            // 
            // m_awayRegexLabel
            // 
            this.m_awayRegexLabel.AutoSize = true;
            this.m_awayRegexLabel.Location = new System.Drawing.Point(14, 244);
            this.m_awayRegexLabel.Name = "m_awayRegexLabel";
            this.m_awayRegexLabel.Size = new System.Drawing.Size(62, 13);
            this.m_awayRegexLabel.TabIndex = 24;
            this.m_awayRegexLabel.Text = "Away regex";
            // 
            // m_hideAwayRegex
            // 
            this.m_hideAwayRegex.Location = new System.Drawing.Point(88, 241);
            this.m_hideAwayRegex.Name = "m_hideAwayRegex";
            this.m_hideAwayRegex.Size = new System.Drawing.Size(278, 20);
            this.m_hideAwayRegex.TabIndex = 13;
            // 
            // m_defaultAwayRegex
            // 
            this.m_defaultAwayRegex.AutoSize = true;
            this.m_defaultAwayRegex.Location = new System.Drawing.Point(88, 264);
            this.m_defaultAwayRegex.Name = "m_defaultAwayRegex";
            this.m_defaultAwayRegex.Size = new System.Drawing.Size(120, 13);
            this.m_defaultAwayRegex.TabIndex = 26;
            this.m_defaultAwayRegex.Text = "--- Default Regex here---";
            // 
            // Activity
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.m_defaultAwayRegex);
            this.Controls.Add(this.m_hideAwayRegex);
            this.Controls.Add(this.m_awayRegexLabel);
            this.Controls.Add(this.m_hidePing);
            this.Controls.Add(this.m_hideAway);
            this.Controls.Add(this.m_eventNoteLabel);
            this.Controls.Add(this.m_hideMotd);
            this.Controls.Add(this.m_whoisQuery);
            this.Controls.Add(this.m_prefixNicks);
            this.Controls.Add(this.m_miscLabel);
            this.Controls.Add(this.m_ctcps);
            this.Controls.Add(this.m_nicks);
            this.Controls.Add(this.m_topics);
            this.Controls.Add(this.m_parts);
            this.Controls.Add(this.m_quits);
            this.Controls.Add(this.m_kicks);
            this.Controls.Add(this.m_modes);
            this.Controls.Add(this.m_nickLabel);
            this.Controls.Add(this.m_ctcpLabel);
            this.Controls.Add(this.m_topicLabel);
            this.Controls.Add(this.m_modeLabel);
            this.Controls.Add(this.m_kickLabel);
            this.Controls.Add(this.m_quitLabel);
            this.Controls.Add(this.m_partLabel);
            this.Controls.Add(this.m_joinLabel);
            this.Controls.Add(this.m_eventsLabel);
            this.Controls.Add(this.m_joins);
            this.Name = "Activity";
            this.Size = new System.Drawing.Size(573, 410);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The fixed strings are set before the base class gets its turn.
        /// </summary>
        public override void LoadLanguage()
        {
            Text = Lang.GetString("Activity");

            m_awayRegexLabel.Text = Lang.GetString("Away regex");
            // The default pattern text is passed as an argument, so translations only move the
            // placeholder and leave the pattern alone.
            m_defaultAwayRegex.Text = Lang.GetString("Default: %1", "is away|is gone|is back|autoaway");
            m_eventsLabel.Text = Lang.GetString("Events");
            m_hideAway.Text = Lang.GetString("Hide away messages");
            // One "Hide %1" string serves both MOTD and PING, so a translator writes it once.
            m_hideMotd.Text = Lang.GetString("Hide %1", "MOTD");
            m_hidePing.Text = Lang.GetString("Hide %1", "PING");
            m_miscLabel.Text = Lang.GetString("Misc");
            m_whoisQuery.Text = Lang.GetString("Whois on query");
            m_prefixNicks.Text = Lang.GetString("Prefix nicknames");

            // Called last, so any caption the base class sets on these same controls overrides the
            // values above.
            base.LoadLanguage();
        }

        /// <summary>
        /// Every event combo box gets the same entries in the same order, so each event offers the
        /// identical set of windows.
        /// </summary>
        void AddListItem(string text, ActivityOption option)
        {
            // The shown entry is the string from ActivityOptions.OptionToStr, so the items read
            // the same way as the values SaveInternal stores in the profile.
            text = ActivityOptions.OptionToStr(option);

            // No duplicate check is made, so passing the same option twice would list it twice in
            // every box.
            m_ctcps.Items.Add(text);
            m_joins.Items.Add(text);
            m_kicks.Items.Add(text);
            m_modes.Items.Add(text);
            m_nicks.Items.Add(text);
            m_parts.Items.Add(text);
            m_quits.Items.Add(text);
            m_topics.Items.Add(text);
        }

        /// <summary>
        /// Each event key falls back to a default text such as "Channel + Query" when the profile
        /// has no value, and that text is put into the combo box as it stands.
        /// </summary>
        protected override void LoadInternal(Profile profile)
        {
            // The combo boxes are not drop-down lists, so setting Text shows the stored string
            // even if no entry matches it, and SaveInternal writes it back unchanged.
            m_ctcps.Text = profile.GetString("Activity.Events.Ctcp", "Server + Active");
            m_joins.Text = profile.GetString("Activity.Events.Join", "Channel + Query");
            m_kicks.Text = profile.GetString("Activity.Events.Kick", "Channel + Query");
            // Mode and topic default to "Channel", CTCP to "Server + Active", and the other five
            // events to "Channel + Query". For example, a profile without "Activity.Events.Mode"
            // shows "Channel" in the mode box.
            m_modes.Text = profile.GetString("Activity.Events.Mode", "Channel");
            m_nicks.Text = profile.GetString("Activity.Events.Nick", "Channel + Query");
            m_parts.Text = profile.GetString("Activity.Events.Part", "Channel + Query");
            m_quits.Text = profile.GetString("Activity.Events.Quit", "Channel + Query");
            m_topics.Text = profile.GetString("Activity.Events.Topic", "Channel");

            // A missing key leaves prefix and whois checked and MOTD unchecked, because of the
            // true, true and false defaults passed here.
            m_prefixNicks.Checked = profile.GetBool("Activity.PrefixNicks", true);
            m_whoisQuery.Checked = profile.GetBool("Activity.WhoisOnQuery", true);
            m_hideMotd.Checked = profile.GetBool("Activity.HideMOTD", false);

            // The defaults for ping, away and the pattern come from the ActivityOptions helpers,
            // not from literals in this method.
            m_hidePing.Checked = ActivityOptions.GetHidePing(profile);
            m_hideAway.Checked = ActivityOptions.GetHideAwayMessages(profile);
            // The returned pattern is put in the box as it is. An empty value gives an empty box,
            // and SaveInternal then saves it as an empty string.
            m_hideAwayRegex.Text = ActivityOptions.GetHideAwayRegex(profile);
        }

        /// <summary>
        /// Mirrors LoadInternal key for key and stores every value as a string. The three
        /// ActivityOptions-backed values are the exception on the load side, since they are written
        /// here directly by key.
        /// </summary>
        protected override void SaveInternal(Profile profile)
        {
            // Each event key is saved as the combo box text, which is the form LoadInternal reads
            // back.
            profile.SetString("Activity.Events.Ctcp", m_ctcps.Text);
            profile.SetString("Activity.Events.Join", m_joins.Text);
            profile.SetString("Activity.Events.Kick", m_kicks.Text);
            profile.SetString("Activity.Events.Mode", m_modes.Text);
            profile.SetString("Activity.Events.Nick", m_nicks.Text);
            profile.SetString("Activity.Events.Part", m_parts.Text);
            profile.SetString("Activity.Events.Quit", m_quits.Text);
            profile.SetString("Activity.Events.Topic", m_topics.Text);

            // Booleans are saved through ToString, giving "True" or "False", and LoadInternal
            // reads them with GetBool.
            profile.SetString("Activity.PrefixNicks", m_prefixNicks.Checked.ToString());
            profile.SetString("Activity.WhoisOnQuery", m_whoisQuery.Checked.ToString());
            profile.SetString("Activity.HideMOTD", m_hideMotd.Checked.ToString());
            // Written directly under these keys even though LoadInternal reads ping, away and the
            // pattern through ActivityOptions helpers.
            profile.SetString("Activity.HidePing", m_hidePing.Checked.ToString());
            profile.SetString("Activity.HideAway", m_hideAway.Checked.ToString());
            // The pattern is saved as typed, and an empty box saves an empty string.
            profile.SetString("Activity.HideAwayRegex", m_hideAwayRegex.Text);
        }
    }
}
