using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Drawing;

using Welsabex.Common.Localization;

namespace LannoDor.Options
{
    /// <summary>
    /// Base for settings dialogs. Its message helpers take their titles from the dialog's language.
    /// </summary>
    public class OptionsDialog : Form
    {
        private Language m_language;

        /// <summary>
        /// Creates an OptionsDialog with no language
        /// </summary>
        public OptionsDialog()
        {
            InitializeComponent();
            // No language is set here, so the message helpers below need a dialog built with the
            // other constructor.
            m_language = null;
        }

        /// <summary>
        /// Creates an OptionsDialog with specified language
        /// </summary>
        /// <param name="language">Language to use</param>
        public OptionsDialog(Language language)
        {
            InitializeComponent();
            m_language = language;
        }

        /// <summary>
        /// Language to use
        /// </summary>
        public Language Lang
        {
            get { return m_language; }
        }

        /// <summary>
        /// Fixed-size, centred on the parent and kept out of the taskbar, so the dialog behaves as
        /// a modal settings window.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            // OptionsDialog
            ClientSize = new Size(292, 273);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "OptionsDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            ResumeLayout(false);
        }

        /// <summary>
        /// The list entry of the encoding's code page in an editor's name to code page map: under
        /// Mono EncodingName differs from EncodingInfo.DisplayName.
        /// </summary>
        protected static string GetEncodingName(Dictionary<string, int> encodings, Encoding encoding)
        {
            foreach (KeyValuePair<string, int> pair in encodings)
            {
                if (pair.Value == encoding.CodePage)
                    return pair.Key;
            }
            return encoding.EncodingName;
        }

        protected void ShowError(string caption)
        {
            MessageBox.Show(this, caption, Lang.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        protected void ShowInfo(string caption)
        {
            MessageBox.Show(this, caption, Lang.GetString("Information"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        protected bool ShowConfirm(string caption)
        {
            // Only an explicit Yes counts as consent; No or closing the box returns false.
            if (MessageBox.Show(this, caption, Lang.GetString("Confirm"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                return true;
            return false;
        }
    }
}
