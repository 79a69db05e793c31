/*
 * Shows the options page for incoming file transfers. LoadInternal copies four profile values into
 * the controls, and SaveInternal writes them back under the same keys. The Browse button fills the
 * path box from a folder picker. The friends-only box and the path controls are enabled only while
 * auto accept is checked.
 */
using System;
using System.Windows.Forms;

namespace LannoDor.Options.DirectConnection
{
    public partial class FileTransfers : OptionsControl
    {
        public FileTransfers()
        {
            InitializeComponent();
        }

        public FileTransfers(OptionsForm form)
            : base(form)
        {
            InitializeComponent();
        }

        public override void LoadLanguage()
        {
            Text = Lang.GetString("File transfers");
            m_ignoreRequests.Text = Lang.GetString("Ignore incoming file transfers");
            m_autoAccept.Text = Lang.GetString("Auto accept incoming file transfers");
            m_autoSavePathLabel.Text = Lang.GetString("Path");
            m_autoSaveFriendsOnly.Text = Lang.GetString("Only friends");
            m_autoSaveBrowseBtn.Text = Lang.GetString("Browse");
            base.LoadLanguage();
        }

        protected override void LoadInternal(Settings.Profile profile)
        {
            m_ignoreRequests.Checked = profile.GetBool("DCC.FileTransfers.Ignore", false);
            m_autoAccept.Checked = profile.GetBool("DCC.FileTransfers.AutoAccept", false);
            // Unlike the other flags, friends-only defaults to true when the profile has no value.
            m_autoSaveFriendsOnly.Checked = profile.GetBool("DCC.FileTransfers.AutoAcceptOnlyFriends", true);
            m_autoSavePath.Text = profile.GetString("DCC.FileTransfers.AutoAcceptPath", "");

            // Assigning Checked raises CheckedChanged only when the value changes. If auto accept
            // loads as false on a fresh page, no event fires, so this direct call is what disables
            // the sub-options.
            m_autoAccept_CheckedChanged(null, null);
        }

        protected override void SaveInternal(Settings.Profile profile)
        {
            profile.SetString("DCC.FileTransfers.Ignore", m_ignoreRequests.Checked);
            profile.SetString("DCC.FileTransfers.AutoAccept", m_autoAccept.Checked);
            profile.SetString("DCC.FileTransfers.AutoAcceptOnlyFriends", m_autoSaveFriendsOnly.Checked);
            profile.SetString("DCC.FileTransfers.AutoAcceptPath", m_autoSavePath.Text);
        }

        private void m_browseSavePathBtn_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // On cancel the existing path text is kept; the using block disposes the dialog
                // either way.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    m_autoSavePath.Text = dialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Reads only m_autoAccept.Checked and ignores sender and e, so calling it with nulls is
        /// fine.
        /// </summary>
        private void m_autoAccept_CheckedChanged(object sender, EventArgs e)
        {
            m_autoSaveFriendsOnly.Enabled = m_autoAccept.Checked;
            m_autoSavePath.Enabled = m_autoAccept.Checked;
            m_autoSavePathLabel.Enabled = m_autoAccept.Checked;
            m_autoSaveBrowseBtn.Enabled = m_autoAccept.Checked;
        }
    }
}
