/*
 * Edits one highlight rule in a dialog. A constructor loads either a fresh rule seeded with
 * MyNickRegex or an existing Settings.Highlight. Init then copies its fields into the controls and
 * localizes every caption, so InitializeComponent must run first. Paired controls mirror each
 * other: "*" text and the All checkboxes, and the regex box and the nickname checkbox.
 * CreateHighlight builds a new rule from whatever the controls hold when it is called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Welsabex.Common;
using Welsabex.Common.Localization;
using Welsabex.Scripting;

namespace LannoDor.Options.Appearance
{
    public partial class EditHighlight : OptionsDialog
    {
        /// <summary>
        /// Read only by Init to choose the title, so each constructor sets it before calling Init.
        /// </summary>
        bool m_new;

        public Settings.Highlight CreateHighlight()
        {
            // Each list item is stored as the trimmed script text the user typed, not the text it
            // expanded to when validated.
            string[] regex = new string[m_patterns.Items.Count];
            for (int i = 0; i < m_patterns.Items.Count; i++)
            {
                regex[i] = (string)m_patterns.Items[i];
            }

            // Split keeps empty entries, so empty text gives a one-element array holding an empty
            // string, and "#a  #b" gives "#a", "", "#b".
            string[] channels = m_channels.Text.Split(' ');
            string[] networks = m_networks.Text.Split(' ');

            Settings.Highlight hl = new Settings.Highlight(regex, channels, networks);
            // The chosen colors live only in the buttons' BackColor, so these two lines read them
            // back from there.
            hl.BackColor = m_backColorBtn.BackColor;
            hl.ForeColor = m_textColorBtn.BackColor;
            hl.Flash = m_flash.Checked;
            hl.Enabled = m_enabled.Checked;
            hl.IgnoreCase = m_ignoreCase.Checked;
            hl.Command = m_commands.Text;
            return hl;
        }

        public EditHighlight(Language language)
            : base(language)
        {
            m_new = true;
            InitializeComponent();

            // A new rule starts with the single MyNickRegex pattern.
            string[] regex = { Settings.Highlight.MyNickRegex };
            Init(new Settings.Highlight(regex));
        }

        public EditHighlight(Settings.Highlight hl, Language language)
            : base(language)
        {
            m_new = false;
            InitializeComponent();
            
            Init(hl);            
        }

        private void Init(Settings.Highlight hl)
        {         
            m_networks.Text = String.Join(" ", hl.Networks);
            m_channels.Text = String.Join(" ", hl.Channels);

            foreach (string s in hl.Patterns)
            {
                m_patterns.Items.Add(s);
            }

            m_textColorBtn.BackColor = hl.ForeColor;
            m_backColorBtn.BackColor = hl.BackColor;
            m_commands.Text = hl.Command;

            m_ignoreCase.Checked = hl.IgnoreCase;
            m_flash.Checked = hl.Flash;
            m_enabled.Checked = hl.Enabled;

            // Runs after the field copies above, which reuse whatever captions are already set.
            Text = m_new ? Lang.GetString("New highlight") : Lang.GetString("Edit hightlight");
            m_addRegexBtn.Text = Lang.GetString("Add");
            m_allChannels.Text = Lang.GetString("All");
            m_allNetworks.Text = Lang.GetString("All");
            m_backColorLabel.Text = Lang.GetString("Background color");
            m_cancelBtn.Text = Lang.GetString("Cancel");
            m_channelsLabel.Text = Lang.GetString("Channels");
            m_commandsLabel.Text = Lang.GetString("Commands");
            m_enabled.Text = Lang.GetString("Enabled");
            m_flash.Text = Lang.GetString("Flash");
            m_ignoreCase.Text = Lang.GetString("Ignore case");
            m_matchMyNickname.Text = Lang.GetString("Match my nickname");
            m_networksLabel.Text = Lang.GetString("Networks");
            m_okBtn.Text = Lang.GetString("OK");
            m_otherLabel.Text = Lang.GetString("Other");
            m_regexLabel.Text = Lang.GetString("Regex");
            m_removeRegexBtn.Text = Lang.GetString("Remove");
            m_textColorLabel.Text = Lang.GetString("Text color");
        }

        void _AllNetworks_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking All leaves the text alone. When the text is set here,
            // _Networks_TextChanged sets Checked to true again, which is already true, so the two
            // handlers do not loop.
            if (m_allNetworks.Checked && m_networks.Text != "*")
            {
                m_networks.Text = "*";
            }
        }

        void _AllChannels_CheckedChanged(object sender, EventArgs e)
        {
            if (m_allChannels.Checked && m_channels.Text != "*")
            {
                m_channels.Text = "*";
            }
        }

        void _Networks_TextChanged(object sender, EventArgs e)
        {
            // Trim lets " * " check All. That fires _AllNetworks_CheckedChanged, which sees text
            // other than exactly "*" and rewrites it to "*".
            if (m_networks.Text.Trim() == "*")
            {
                m_allNetworks.Checked = true;
            }
            else
            {
                m_allNetworks.Checked = false;
            }
        }

        void _Channels_TextChanged(object sender, EventArgs e)
        {
            if (m_channels.Text.Trim() == "*")
            {
                m_allChannels.Checked = true;
            }
            else
            {
                m_allChannels.Checked = false;
            }
        }

        void _Regex_TextChanged(object sender, EventArgs e)
        {
            if (m_regex.Text == Settings.Highlight.MyNickRegex)
            {
                m_matchMyNickname.Checked = true;
            }
            else
            {
                m_matchMyNickname.Checked = false;
            }

            // Add stays disabled while the box is empty or whitespace, matching the length check
            // in _AddRegexButton_Click.
            m_addRegexBtn.Enabled = m_regex.Text.Trim().Length > 0;
        }

        void _MatchMyNickname_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking leaves the regex text as it is; typing any other text unchecks the box
            // through _Regex_TextChanged.
            if (m_matchMyNickname.Checked && m_regex.Text != Settings.Highlight.MyNickRegex)
            {
                m_regex.Text = Settings.Highlight.MyNickRegex;
            }
        }

        void _TextColorButton_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_textColorBtn.BackColor = dlg.Color;
            }
        }

        void _BackColorButton_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_backColorBtn.BackColor = dlg.Color;
            }
        }

        void _RemoveRegexButton_Click(object sender, EventArgs e)
        {
            if (m_patterns.SelectedIndex > -1)
            {
                // The removed pattern is copied back into the regex box so it can be edited and
                // added again.
                m_regex.Text = m_patterns.SelectedItem as string;
                m_patterns.Items.Remove(m_patterns.SelectedItem);
            }
        }

        void _AddRegexButton_Click(object sender, EventArgs e)
        {
            string pattern = m_regex.Text.Trim();

            // Duplicates are skipped without any message, and the check compares exact trimmed
            // text.
            if (pattern.Length > 0 && !m_patterns.Items.Contains(pattern))
            {                
                try
                {
                    XScript xscript = XScriptMgr.Instance.XScript;
                    // The lock holds the shared script engine across both Export and Run, so the
                    // export cannot be changed between them by another holder of SyncRoot.
                    lock (xscript.SyncRoot)
                    {
                        xscript.Export("me", "$me");
                        // The pattern is run as a script, and its output is the text that gets
                        // checked as a regular expression.
                        string regex = xscript.Run(pattern);
                        // The match result is discarded; the call only forces the expanded text to
                        // be parsed. An exception here, or from Run, skips the Add below and
                        // reaches the catch.
                        System.Text.RegularExpressions.Regex.IsMatch(regex, regex);
                        m_patterns.Items.Add(pattern);
                    }                    
                }
                catch (Exception)
                {
                    // Any failure, whether from the script or from regex parsing, produces this
                    // same message, and the pattern is left in the box.
                    string msg = "Regular expression is invalid.\n\n";
                    msg += "Tip: Use $escape() function to escape results from scripts.";

                    MessageBox.Show(this, msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }
}
