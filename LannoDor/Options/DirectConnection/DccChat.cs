/*
 * An options page with two check boxes for handling incoming DCC chat requests. LoadInternal
 * copies each box's state from a Profile and SaveInternal writes it back under the same key, so
 * the two methods must stay in step.
 */
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Welsabex.Common.Localization;
using LannoDor.Settings;

namespace LannoDor.Options.DirectConnection
{
    public class DccChat : OptionsControl
    {
        public DccChat()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The owning OptionsForm goes to the base class, and the controls are built as in the
        /// parameterless constructor.
        /// </summary>
        public DccChat(OptionsForm form)
            : base(form)
        {
            this.InitializeComponent();
        }

        public override void LoadLanguage()
        {
            // These localized captions replace the default English text that InitializeComponent
            // set.
            this.Text = Lang.GetString("DCC chat");
            this.m_ignoreDccChatRequests.Text = Lang.GetString("Ignore DCC chat requests");
            this.m_autoAcceptDccChatRequests.Text = Lang.GetString("Auto accept DCC chat requests");
            base.LoadLanguage();
        }

        protected override void LoadInternal(Profile profile)
        {
            // A missing key reads as false, so both boxes start unchecked on a new profile.
            this.m_ignoreDccChatRequests.Checked = profile.GetBool("DCC.Chat.Ignore", false);
            this.m_autoAcceptDccChatRequests.Checked = profile.GetBool("DCC.Chat.AutoAccept", false);
        }

        protected override void SaveInternal(Profile profile)
        {
            // These keys must match the ones LoadInternal reads, or saved choices will not come
            // back.
            profile.SetString("DCC.Chat.Ignore", this.m_ignoreDccChatRequests.Checked);
            profile.SetString("DCC.Chat.AutoAccept", this.m_autoAcceptDccChatRequests.Checked);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only when it exists and disposal is explicit.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_ignoreDccChatRequests = new System.Windows.Forms.CheckBox();
            this.m_autoAcceptDccChatRequests = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_ignoreDccChatRequests
            // 
            this.m_ignoreDccChatRequests.AutoSize = true;
            this.m_ignoreDccChatRequests.Location = new System.Drawing.Point(3, 3);
            this.m_ignoreDccChatRequests.Name = "m_ignoreDccChatRequests";
            this.m_ignoreDccChatRequests.Size = new System.Drawing.Size(148, 17);
            this.m_ignoreDccChatRequests.TabIndex = 0;
            this.m_ignoreDccChatRequests.Text = "Ignore DCC chat requests";
            this.m_ignoreDccChatRequests.UseVisualStyleBackColor = true;
            // 
            // m_autoAcceptDccChatRequests
            // 
            this.m_autoAcceptDccChatRequests.AutoSize = true;
            this.m_autoAcceptDccChatRequests.Location = new System.Drawing.Point(3, 26);
            this.m_autoAcceptDccChatRequests.Name = "m_autoAcceptDccChatRequests";
            this.m_autoAcceptDccChatRequests.Size = new System.Drawing.Size(176, 17);
            this.m_autoAcceptDccChatRequests.TabIndex = 1;
            this.m_autoAcceptDccChatRequests.Text = "Auto accept DCC chat requests";
            this.m_autoAcceptDccChatRequests.UseVisualStyleBackColor = true;
            // 
            // DccChat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_autoAcceptDccChatRequests);
            this.Controls.Add(this.m_ignoreDccChatRequests);
            this.Name = "DccChat";
            this.Size = new System.Drawing.Size(517, 353);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private CheckBox m_ignoreDccChatRequests;
        private CheckBox m_autoAcceptDccChatRequests;
    }
}
