/*
 * Drives a dialog that creates or edits a connection identity: its name, nicknames, username, real
 * name, optional encoding overrides and an optional client certificate from the current user's
 * store. Both constructors fill the controls, call GetEncodings and GetCerts before selecting
 * entries, and call InitLang last. On Load, the two CheckedChanged handlers bring the enabled
 * state in line with the check boxes. The OK handler validates the name against the shared list
 * and validates the nicknames before closing with DialogResult.OK. CreateIdentity builds a fresh
 * Identity from the controls without validating anything itself. m_encodings and m_certSerials
 * turn combo text and stored serials back into objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Welsabex.Common.Localization;
using LannoDor.Settings;
using System.Security.Cryptography.X509Certificates;

namespace LannoDor.Options.Connection
{
    /// <summary>
    /// The passed identity is only read; CreateIdentity always returns a new object, so nothing
    /// here changes an existing Identity.
    /// </summary>
    public class EditIdentity : OptionsDialog
    {
        /// <summary>
        /// Maps each encoding display name to its code page, so the text chosen in a combo can be
        /// turned back into an Encoding.
        /// </summary>
        private Dictionary<string, int> m_encodings = new Dictionary<string, int>();
        /// <summary>
        /// Used only by the duplicate-name check in the OK handler; the dialog never adds to or
        /// removes from it.
        /// </summary>
        private List<Identity> m_list;
        /// <summary>
        /// Picks the title in InitLang and makes the OK handler check the name unconditionally for
        /// a new identity.
        /// </summary>
        private bool m_newIdentity;
        /// <summary>
        /// Name the identity had when the dialog opened. The OK handler skips the duplicate check
        /// while m_name still equals it. It stays null for a new identity.
        /// </summary>
        private string m_defaultName;
        /// <summary>
        /// Keyed by serial number, which is how an identity stores its certificate; this lets the
        /// edit constructor select the stored one again.
        /// </summary>
        private Dictionary<string, X509Certificate2> m_certSerials = new Dictionary<string, X509Certificate2>();

        public EditIdentity(List<Identity> list, Language language)
            : base(language)
        {
            // Must come first, because it creates every control the following lines write to.
            InitializeComponent();
            m_list = list;
            m_newIdentity = true;
            this.Text = "New Identity";

            // Spaces become underscores because the OK check rejects any nickname containing a
            // space; the real name keeps them.
            m_nickNames.AppendText(System.Environment.UserName.Replace(' ', '_') + Environment.NewLine);
            // Uses the same underscore form as the first nickname.
            m_userName.Text = System.Environment.UserName.Replace(' ', '_');
            m_realName.Text = System.Environment.UserName;

            //fill up the encoding options
            GetEncodings();

            //set the options to default
            m_streamEncoding.SelectedIndex = 0;
            // Index 0 is the default entry that GetEncodings adds first; GetEncoding maps it to
            // null.
            m_messageEncoder.SelectedIndex = 0;
            m_messageDecoder.SelectedIndex = 0;
            // These values only matter once override is checked; with it unchecked, CreateIdentity
            // keeps the Identity defaults.
            m_autoUTF8.Checked = true;
            // Unchecked leaves the combos and auto-UTF8 box disabled once the Load handler has
            // synced them.
            m_overrideEncoding.Checked = false;

            // No certificate is selected and the box is unchecked, so CreateIdentity writes no
            // serial for a new identity.
            GetCerts();
            m_useX509Cert.Checked = false;

            // Overwrites the plain title set above with the localized one.
            InitLang(); //initialize the language
        }

        public EditIdentity(List<Identity> list, Identity identity, Language language)
            : base(language)
        {
            InitializeComponent();
            m_list = list;
            m_newIdentity = false;
            this.Text = "Edit Identity";

            // Captured before any editing so the OK handler can tell whether the name was changed.
            m_defaultName = identity.Name;

            m_name.Text = identity.Name;

            // Each nickname goes on its own line, which is the format CreateIdentity splits and
            // the OK handler validates.
            m_nickNames.Clear();
            foreach (string nickname in identity.Nicknames)
                m_nickNames.AppendText(nickname + Environment.NewLine);

            m_userName.Text = identity.Username;
            m_realName.Text = identity.Realname;

            //fill up the encoding options
            GetEncodings();

            //set the options to default
            if (identity.StreamEncoding != null)
                m_streamEncoding.Text = GetEncodingName(m_encodings, identity.StreamEncoding);
            else
                m_streamEncoding.SelectedIndex = 0;

            // If the looked-up name is not an item, the text still shows. GetEncoding maps it back
            // to an Encoding only if it is a key in m_encodings.
            if (identity.MessageEncoder != null)
                m_messageEncoder.Text = GetEncodingName(m_encodings, identity.MessageEncoder);
            else
                m_messageEncoder.SelectedIndex = 0;

            if (identity.MessageDecoder != null)
                m_messageDecoder.Text = GetEncodingName(m_encodings, identity.MessageDecoder);
            else
                m_messageDecoder.SelectedIndex = 0;

            // Read back by CreateIdentity only when the override box is checked.
            m_autoUTF8.Checked = identity.AutoDetectUTF8;

            // Starts checked when any encoding setting differs from the Identity defaults, so an
            // edited identity shows its combos enabled.
            m_overrideEncoding.Checked =
                (identity.MessageEncoder != Identity.DefaultMessageEncoder) ||
                (identity.MessageDecoder != Identity.DefaultMessageDecoder) ||
                (identity.StreamEncoding != Identity.DefaultStreamEncoding) ||
                !identity.AutoDetectUTF8;

            // Must run before the lookup below, because it is what fills m_certSerials.
            GetCerts();
            // A stored serial whose certificate is no longer in the current user's store leaves
            // the box unchecked, so saving drops the serial.
            bool useX509Cert = !String.IsNullOrEmpty(identity.X509Serial) &&
                            m_certSerials.ContainsKey(identity.X509Serial);
            // Setting Checked here does not change the combo's enabled state; the Load handler
            // syncs that.
            m_useX509Cert.Checked = useX509Cert;
            // The dictionary holds the same objects that were added to the combo, so IndexOf finds
            // the stored certificate's entry.
            if (useX509Cert)
                m_x509Certs.SelectedIndex =
                    m_x509Certs.Items.IndexOf(m_certSerials[identity.X509Serial]);

            InitLang(); //initialize the language
        }

        /// <summary>
        /// Initialize the language
        /// </summary>
        private void InitLang()
        {
            // Replaces the titles set in the constructors; the edit title reads m_name.Text, which
            // must already be filled.
            this.Text = (!m_newIdentity)
                ? Lang.GetString("Edit identity %1", m_name.Text)
                : Lang.GetString("New identity");
            // Each call swaps a designer caption for the localized string under the given key.
            m_autoUTF8.Text = Lang.GetString("Auto UTF8");
            m_cancelBtn.Text = Lang.GetString("Cancel");
            m_helpBtn.Text = Lang.GetString("Help");
            m_messageDecoderLabel.Text = Lang.GetString("Message decoder");
            m_messageEncoderLabel.Text = Lang.GetString("Message encoder");
            m_nameLabel.Text = Lang.GetString("Name");
            m_nickNamesLabel.Text = Lang.GetString("Nicknames");
            m_okBtn.Text = Lang.GetString("OK");
            m_overrideEncoding.Text = Lang.GetString("Override default encoding");
            m_realNameLabel.Text = Lang.GetString("Real name");
            m_streamEncodingLabel.Text = Lang.GetString("Stream encoding");
            m_userNameLabel.Text = Lang.GetString("Username");
            m_x509CertLabel.Text = Lang.GetString("Certificate");
            m_useX509Cert.Text = Lang.GetString("Use X509 certificate for SSL connections");            
        }

        /// <summary>
        /// Create an identity object that is represented by the dialog
        /// </summary>
        public Identity CreateIdentity()
        {
            // Any Identity field not assigned below keeps whatever the Identity constructor gives
            // it.
            Identity ident = new Identity(m_name.Text);
            // Splitting on both newline characters with RemoveEmptyEntries drops the blank pieces
            // between them, e.g. "a\r\n\r\nb\r\n" gives ["a", "b"].
            string[] nicks = m_nickNames.Text.Split(Environment.NewLine.ToCharArray(),
                            StringSplitOptions.RemoveEmptyEntries);
            // A line holding only spaces survives the split and becomes an empty string here.
            for (int i = 0; i < nicks.Length; i++)
                nicks[i] = nicks[i].Trim();
            ident.Nicknames = nicks;
            ident.Username = m_userName.Text;
            ident.Realname = m_realName.Text;

            //get the encoding options
            if (m_overrideEncoding.Checked)
            {
                // Written only when it differs from the fresh object's value.
                if (ident.AutoDetectUTF8 != m_autoUTF8.Checked)
                    ident.AutoDetectUTF8 = m_autoUTF8.Checked;

                // The default entries and any text not in m_encodings come back as null, which the
                // edit constructor shows as index 0 again.
                ident.StreamEncoding = GetEncoding(m_streamEncoding.Text);
                // Encoder and decoder are read independently, so they may name different code
                // pages.
                ident.MessageEncoder = GetEncoding(m_messageEncoder.Text);
                ident.MessageDecoder = GetEncoding(m_messageDecoder.Text);
            }

            // X509Serial is set only when the box is checked and a certificate is selected.
            if (m_useX509Cert.Checked &&
                m_x509Certs.SelectedItem is X509Certificate2)
            {
                // The is-check above guarantees this cast yields a certificate, not null.
                X509Certificate2 cert = m_x509Certs.SelectedItem as X509Certificate2;
                ident.X509Serial = cert.SerialNumber;
            }

            // Returned without validation; the name and nickname rules live only in the OK
            // handler.
            return ident;
        }

        /// <summary>
        /// Get the encoding relative
        /// </summary>
        private Encoding GetEncoding(string name)
        {
            // Returns null for an unknown name or when the code page cannot be loaded.
            try
            {
                // Keys are DisplayName strings from GetEncodings, compared case-sensitively, so
                // hand-typed text must match exactly.
                if(m_encodings.ContainsKey(name))
                    return Encoding.GetEncoding(m_encodings[name]);
            }
            catch
            {
            }
            // Reached for the default entries at index 0, for free text, and for a code page that
            // fails to load.
            return null;
        }

        /// <summary>
        /// Both collections are cleared first so repeated calls don't duplicate entries. With
        /// duplicate serials both certificates are listed, but the dictionary keeps the last.
        /// </summary>
        private void GetCerts()
        {
            m_x509Certs.Items.Clear();
            m_certSerials.Clear();

            //open the certificate store
            X509Store store = new X509Store(StoreLocation.CurrentUser);
            // Opened read-only because the store is only enumerated.
            store.Open(OpenFlags.ReadOnly);

            // Listed in store order. The combo has no display member, so it shows each
            // certificate's ToString text.
            foreach (X509Certificate2 cert in store.Certificates)
            {
                m_x509Certs.Items.Add(cert);
                m_certSerials[cert.SerialNumber] = cert;
            }
                

            // Closing happens after enumeration; the certificate objects stay referenced by the
            // combo and the dictionary.
            store.Close();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless designer components were added, so usually only the
            // base Dispose runs.
            if (disposing && components != null)
            {
                components.Dispose();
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
            this.m_nameLabel = new System.Windows.Forms.Label();
            this.m_streamEncoding = new System.Windows.Forms.ComboBox();
            this.m_name = new System.Windows.Forms.TextBox();
            this.m_nickNames = new System.Windows.Forms.TextBox();
            this.m_nickNamesLabel = new System.Windows.Forms.Label();
            this.m_userName = new System.Windows.Forms.TextBox();
            this.m_userNameLabel = new System.Windows.Forms.Label();
            this.m_realName = new System.Windows.Forms.TextBox();
            this.m_realNameLabel = new System.Windows.Forms.Label();
            this.m_okBtn = new System.Windows.Forms.Button();
            this.m_cancelBtn = new System.Windows.Forms.Button();
            this.m_helpBtn = new System.Windows.Forms.Button();
            this.m_overrideEncoding = new System.Windows.Forms.CheckBox();
            this.m_encodingGroupBox = new System.Windows.Forms.GroupBox();
            this.m_messageDecoderLabel = new System.Windows.Forms.Label();
            this.m_messageDecoder = new System.Windows.Forms.ComboBox();
            this.m_streamEncodingLabel = new System.Windows.Forms.Label();
            this.m_messageEncoderLabel = new System.Windows.Forms.Label();
            this.m_autoUTF8 = new System.Windows.Forms.CheckBox();
            this.m_messageEncoder = new System.Windows.Forms.ComboBox();
            this.m_x509CertificateBox = new System.Windows.Forms.GroupBox();
            this.m_x509CertLabel = new System.Windows.Forms.Label();
            this.m_x509Certs = new System.Windows.Forms.ComboBox();
            this.m_useX509Cert = new System.Windows.Forms.CheckBox();
            this.m_encodingGroupBox.SuspendLayout();
            this.m_x509CertificateBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_nameLabel
            // 
            this.m_nameLabel.AutoSize = true;
            this.m_nameLabel.Location = new System.Drawing.Point(12, 9);
            this.m_nameLabel.Name = "m_nameLabel";
            this.m_nameLabel.Size = new System.Drawing.Size(35, 13);
            this.m_nameLabel.TabIndex = 0;
            this.m_nameLabel.Text = "Name";
            // 
            // m_streamEncoding
            // 
            this.m_streamEncoding.Enabled = false;
            this.m_streamEncoding.FormattingEnabled = true;
            this.m_streamEncoding.Location = new System.Drawing.Point(114, 73);
            this.m_streamEncoding.Name = "m_streamEncoding";
            this.m_streamEncoding.Size = new System.Drawing.Size(215, 21);
            this.m_streamEncoding.TabIndex = 8;
            // 
            // m_name
            // 
            this.m_name.Location = new System.Drawing.Point(87, 6);
            this.m_name.Name = "m_name";
            this.m_name.Size = new System.Drawing.Size(261, 20);
            this.m_name.TabIndex = 0;
            // 
            // m_nickNames
            // 
            this.m_nickNames.Location = new System.Drawing.Point(87, 32);
            this.m_nickNames.Multiline = true;
            this.m_nickNames.Name = "m_nickNames";
            this.m_nickNames.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.m_nickNames.Size = new System.Drawing.Size(261, 68);
            this.m_nickNames.TabIndex = 1;
            // 
            // m_nickNamesLabel
            // 
            this.m_nickNamesLabel.AutoSize = true;
            this.m_nickNamesLabel.Location = new System.Drawing.Point(12, 35);
            this.m_nickNamesLabel.Name = "m_nickNamesLabel";
            this.m_nickNamesLabel.Size = new System.Drawing.Size(60, 13);
            this.m_nickNamesLabel.TabIndex = 3;
            this.m_nickNamesLabel.Text = "Nicknames";
            // 
            // m_userName
            // 
            this.m_userName.Location = new System.Drawing.Point(87, 106);
            this.m_userName.Name = "m_userName";
            this.m_userName.Size = new System.Drawing.Size(261, 20);
            this.m_userName.TabIndex = 2;
            // 
            // m_userNameLabel
            // 
            this.m_userNameLabel.AutoSize = true;
            this.m_userNameLabel.Location = new System.Drawing.Point(12, 109);
            this.m_userNameLabel.Name = "m_userNameLabel";
            this.m_userNameLabel.Size = new System.Drawing.Size(55, 13);
            this.m_userNameLabel.TabIndex = 5;
            this.m_userNameLabel.Text = "Username";
            // 
            // m_realName
            // 
            this.m_realName.Location = new System.Drawing.Point(87, 132);
            this.m_realName.Name = "m_realName";
            this.m_realName.Size = new System.Drawing.Size(261, 20);
            this.m_realName.TabIndex = 3;
            // 
            // m_realNameLabel
            // 
            this.m_realNameLabel.AutoSize = true;
            this.m_realNameLabel.Location = new System.Drawing.Point(12, 135);
            this.m_realNameLabel.Name = "m_realNameLabel";
            this.m_realNameLabel.Size = new System.Drawing.Size(60, 13);
            this.m_realNameLabel.TabIndex = 8;
            this.m_realNameLabel.Text = "Real Name";
            // 
            // m_okBtn
            // 
            this.m_okBtn.Location = new System.Drawing.Point(193, 349);
            this.m_okBtn.Name = "m_okBtn";
            this.m_okBtn.Size = new System.Drawing.Size(75, 23);
            this.m_okBtn.TabIndex = 10;
            this.m_okBtn.Text = "OK";
            this.m_okBtn.UseVisualStyleBackColor = true;
            this.m_okBtn.Click += new System.EventHandler(this._OkButton_Click);
            // 
            // m_cancelBtn
            // 
            this.m_cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelBtn.Location = new System.Drawing.Point(274, 349);
            this.m_cancelBtn.Name = "m_cancelBtn";
            this.m_cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.m_cancelBtn.TabIndex = 11;
            this.m_cancelBtn.Text = "Cancel";
            this.m_cancelBtn.UseVisualStyleBackColor = true;
            // 
            // m_helpBtn
            // 
            this.m_helpBtn.Enabled = false;
            this.m_helpBtn.Location = new System.Drawing.Point(12, 349);
            this.m_helpBtn.Name = "m_helpBtn";
            this.m_helpBtn.Size = new System.Drawing.Size(75, 23);
            this.m_helpBtn.TabIndex = 12;
            this.m_helpBtn.Text = "Help";
            this.m_helpBtn.UseVisualStyleBackColor = true;
            // 
            // m_overrideEncoding
            // 
            this.m_overrideEncoding.AutoSize = true;
            this.m_overrideEncoding.Location = new System.Drawing.Point(6, 0);
            this.m_overrideEncoding.Name = "m_overrideEncoding";
            this.m_overrideEncoding.Size = new System.Drawing.Size(151, 17);
            this.m_overrideEncoding.TabIndex = 4;
            this.m_overrideEncoding.Text = "Override Default Encoding";
            this.m_overrideEncoding.UseVisualStyleBackColor = true;
            this.m_overrideEncoding.CheckedChanged += new System.EventHandler(this._OverrideEncoding_CheckedChanged);
            // 
            // m_encodingGroupBox
            // 
            this.m_encodingGroupBox.Controls.Add(this.m_messageDecoderLabel);
            this.m_encodingGroupBox.Controls.Add(this.m_messageDecoder);
            this.m_encodingGroupBox.Controls.Add(this.m_streamEncodingLabel);
            this.m_encodingGroupBox.Controls.Add(this.m_overrideEncoding);
            this.m_encodingGroupBox.Controls.Add(this.m_messageEncoderLabel);
            this.m_encodingGroupBox.Controls.Add(this.m_autoUTF8);
            this.m_encodingGroupBox.Controls.Add(this.m_messageEncoder);
            this.m_encodingGroupBox.Controls.Add(this.m_streamEncoding);
            this.m_encodingGroupBox.Location = new System.Drawing.Point(12, 158);
            this.m_encodingGroupBox.Name = "m_encodingGroupBox";
            this.m_encodingGroupBox.Size = new System.Drawing.Size(336, 127);
            this.m_encodingGroupBox.TabIndex = 5;
            this.m_encodingGroupBox.TabStop = false;
            // 
            // m_messageDecoderLabel
            // 
            this.m_messageDecoderLabel.AutoSize = true;
            this.m_messageDecoderLabel.Location = new System.Drawing.Point(6, 49);
            this.m_messageDecoderLabel.Name = "m_messageDecoderLabel";
            this.m_messageDecoderLabel.Size = new System.Drawing.Size(94, 13);
            this.m_messageDecoderLabel.TabIndex = 55;
            this.m_messageDecoderLabel.Text = "Message Decoder";
            // 
            // m_messageDecoder
            // 
            this.m_messageDecoder.Enabled = false;
            this.m_messageDecoder.FormattingEnabled = true;
            this.m_messageDecoder.Location = new System.Drawing.Point(114, 46);
            this.m_messageDecoder.Name = "m_messageDecoder";
            this.m_messageDecoder.Size = new System.Drawing.Size(216, 21);
            this.m_messageDecoder.TabIndex = 7;
            // 
            // m_streamEncodingLabel
            // 
            this.m_streamEncodingLabel.AutoSize = true;
            this.m_streamEncodingLabel.Location = new System.Drawing.Point(6, 76);
            this.m_streamEncodingLabel.Name = "m_streamEncodingLabel";
            this.m_streamEncodingLabel.Size = new System.Drawing.Size(88, 13);
            this.m_streamEncodingLabel.TabIndex = 53;
            this.m_streamEncodingLabel.Text = "Stream Encoding";
            // 
            // m_messageEncoderLabel
            // 
            this.m_messageEncoderLabel.AutoSize = true;
            this.m_messageEncoderLabel.Location = new System.Drawing.Point(6, 22);
            this.m_messageEncoderLabel.Name = "m_messageEncoderLabel";
            this.m_messageEncoderLabel.Size = new System.Drawing.Size(93, 13);
            this.m_messageEncoderLabel.TabIndex = 52;
            this.m_messageEncoderLabel.Text = "Message Encoder";
            // 
            // m_autoUTF8
            // 
            this.m_autoUTF8.AutoSize = true;
            this.m_autoUTF8.Enabled = false;
            this.m_autoUTF8.Location = new System.Drawing.Point(9, 100);
            this.m_autoUTF8.Name = "m_autoUTF8";
            this.m_autoUTF8.Size = new System.Drawing.Size(113, 17);
            this.m_autoUTF8.TabIndex = 9;
            this.m_autoUTF8.Text = "Auto Detect UTF8";
            this.m_autoUTF8.UseVisualStyleBackColor = true;
            // 
            // m_messageEncoder
            // 
            this.m_messageEncoder.Enabled = false;
            this.m_messageEncoder.FormattingEnabled = true;
            this.m_messageEncoder.Location = new System.Drawing.Point(114, 19);
            this.m_messageEncoder.Name = "m_messageEncoder";
            this.m_messageEncoder.Size = new System.Drawing.Size(216, 21);
            this.m_messageEncoder.TabIndex = 6;
            // 
            // m_x509CertificateBox
            // 
            this.m_x509CertificateBox.Controls.Add(this.m_x509CertLabel);
            this.m_x509CertificateBox.Controls.Add(this.m_x509Certs);
            this.m_x509CertificateBox.Controls.Add(this.m_useX509Cert);
            this.m_x509CertificateBox.Location = new System.Drawing.Point(11, 291);
            this.m_x509CertificateBox.Name = "m_x509CertificateBox";
            this.m_x509CertificateBox.Size = new System.Drawing.Size(337, 48);
            this.m_x509CertificateBox.TabIndex = 13;
            this.m_x509CertificateBox.TabStop = false;
            // 
            // m_x509CertLabel
            // 
            this.m_x509CertLabel.AutoSize = true;
            this.m_x509CertLabel.Location = new System.Drawing.Point(6, 22);
            this.m_x509CertLabel.Name = "m_x509CertLabel";
            this.m_x509CertLabel.Size = new System.Drawing.Size(81, 13);
            this.m_x509CertLabel.TabIndex = 55;
            this.m_x509CertLabel.Text = "X509 certificate";
            // 
            // m_x509Certs
            // 
            this.m_x509Certs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_x509Certs.Enabled = false;
            this.m_x509Certs.FormattingEnabled = true;
            this.m_x509Certs.Location = new System.Drawing.Point(111, 19);
            this.m_x509Certs.Name = "m_x509Certs";
            this.m_x509Certs.Size = new System.Drawing.Size(215, 21);
            this.m_x509Certs.TabIndex = 54;
            // 
            // m_useX509Cert
            // 
            this.m_useX509Cert.AutoSize = true;
            this.m_useX509Cert.Location = new System.Drawing.Point(6, 0);
            this.m_useX509Cert.Name = "m_useX509Cert";
            this.m_useX509Cert.Size = new System.Drawing.Size(221, 17);
            this.m_useX509Cert.TabIndex = 5;
            this.m_useX509Cert.Text = "Use X509 certificate for SSL connections";
            this.m_useX509Cert.UseVisualStyleBackColor = true;
            this.m_useX509Cert.CheckedChanged += new System.EventHandler(this.m_useX509Cert_CheckedChanged);
            // 
            // EditIdentity
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancelBtn;
            this.ClientSize = new System.Drawing.Size(358, 382);
            this.Controls.Add(this.m_x509CertificateBox);
            this.Controls.Add(this.m_encodingGroupBox);
            this.Controls.Add(this.m_helpBtn);
            this.Controls.Add(this.m_cancelBtn);
            this.Controls.Add(this.m_okBtn);
            this.Controls.Add(this.m_realName);
            this.Controls.Add(this.m_realNameLabel);
            this.Controls.Add(this.m_userName);
            this.Controls.Add(this.m_userNameLabel);
            this.Controls.Add(this.m_nickNames);
            this.Controls.Add(this.m_nickNamesLabel);
            this.Controls.Add(this.m_name);
            this.Controls.Add(this.m_nameLabel);
            this.Name = "EditIdentity";
            this.Text = "Edit Identity";
            this.Load += new System.EventHandler(this.EditIdentity_Load);
            this.m_encodingGroupBox.ResumeLayout(false);
            this.m_encodingGroupBox.PerformLayout();
            this.m_x509CertificateBox.ResumeLayout(false);
            this.m_x509CertificateBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Remains null in this file; Dispose checks for that.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label m_nameLabel;
        private System.Windows.Forms.ComboBox m_streamEncoding;
        private System.Windows.Forms.TextBox m_name;
        private System.Windows.Forms.TextBox m_nickNames;
        private System.Windows.Forms.Label m_nickNamesLabel;
        private System.Windows.Forms.TextBox m_userName;
        private System.Windows.Forms.Label m_userNameLabel;
        private System.Windows.Forms.TextBox m_realName;
        private System.Windows.Forms.Label m_realNameLabel;
        private System.Windows.Forms.Button m_okBtn;
        private System.Windows.Forms.Button m_cancelBtn;
        private System.Windows.Forms.Button m_helpBtn;
        private System.Windows.Forms.CheckBox m_overrideEncoding;
        private System.Windows.Forms.GroupBox m_encodingGroupBox;
        private System.Windows.Forms.Label m_streamEncodingLabel;
        private System.Windows.Forms.Label m_messageEncoderLabel;
        private System.Windows.Forms.CheckBox m_autoUTF8;
        private System.Windows.Forms.ComboBox m_messageEncoder;
        private System.Windows.Forms.Label m_messageDecoderLabel;
        private System.Windows.Forms.ComboBox m_messageDecoder;
        private System.Windows.Forms.GroupBox m_x509CertificateBox;
        private System.Windows.Forms.Label m_x509CertLabel;
        private System.Windows.Forms.ComboBox m_x509Certs;
        private System.Windows.Forms.CheckBox m_useX509Cert;

        #endregion

        /// <summary>
        /// Event in OK button was clicked
        /// </summary>
        private void _OkButton_Click(object sender, EventArgs e)
        {
            // An unchanged name is not checked against the list, since it would match itself.
            // Names compare case-insensitively.
            if (this.m_newIdentity || this.m_defaultName != this.m_name.Text)
            {
                // The trimmed name is written back so CreateIdentity uses it.
                this.m_name.Text = this.m_name.Text.Trim();
                // A name made only of whitespace becomes empty after trimming and is rejected
                // here.
                if (this.m_name.Text.Length < 1)
                {
                    MessageBox.Show(this, "Invalid Name", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                else
                {
                    // Stops at the first match; one clash is enough to refuse the name.
                    foreach (Identity ident in this.m_list)
                    {
                        // Passing true makes the comparison ignore case, so "Home" and "home"
                        // count as the same name.
                        if (string.Compare(ident.Name, this.m_name.Text, true) == 0)
                        {
                            MessageBox.Show(this, "An identity with that name already exists",
                                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                }
            }

            // Written back trimmed, so leading and trailing blank lines are gone before
            // CreateIdentity splits the text.
            this.m_nickNames.Text = this.m_nickNames.Text.Trim();
            // The whole text is checked, so any of these characters in any nickname, including a
            // space, rejects it. Newlines between nicknames are allowed.
            if (this.m_nickNames.Text.Length < 1 || this.m_nickNames.Text.IndexOfAny(": @%&+~".ToCharArray()) > -1)
            {
                // Shown both for an empty list and for a forbidden character, with no hint which
                // one applied.
                MessageBox.Show(this, "Invalid Nickname", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Set only after every check passes; any early return leaves the dialog open.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }


        /// <summary>
        /// Every control in the encoding group except the override box itself follows its checked
        /// state.
        /// </summary>
        private void _OverrideEncoding_CheckedChanged(object sender, EventArgs e)
        {
            bool check = this.m_overrideEncoding.Checked;
            this.m_streamEncoding.Enabled = check;
            this.m_messageEncoder.Enabled = check;
            this.m_messageDecoder.Enabled = check;
            this.m_autoUTF8.Enabled = check;

            this.m_streamEncodingLabel.Enabled = check;
            this.m_messageEncoderLabel.Enabled = check;
            this.m_messageDecoderLabel.Enabled = check;
        }
        /// <summary>
        /// Runs once the handle exists. At that point both check boxes hold their final constructor
        /// values.
        /// </summary>
        private void EditIdentity_Load(object sender, EventArgs e)
        {
            // The enabled state is synced here because CheckedChanged is not raised when a
            // constructor sets Checked to its current value, so the labels would otherwise stay
            // enabled.
            _OverrideEncoding_CheckedChanged(this.m_overrideEncoding, null);
            // For an edit with a stored certificate, this enables the combo that the constructor
            // already selected.
            m_useX509Cert_CheckedChanged(this.m_useX509Cert, null);
        }
        /// <summary>
        /// Nothing is cleared first, so each call appends another full set. Each constructor calls
        /// it once.
        /// </summary>
        private void GetEncodings()
        {
            // Added before the real encodings so they sit at index 0. Their text is not a key in
            // m_encodings.
            this.m_streamEncoding.Items.Add("-- Default / ISO-Latin -- ");
            this.m_messageEncoder.Items.Add("-- Auto -- ");
            this.m_messageDecoder.Items.Add("-- Auto -- ");

            // Entries follow the order of Encoding.GetEncodings, and the three combos share that
            // order after the default entry.
            foreach (EncodingInfo enc in Encoding.GetEncodings())
            {
                // Duplicate display names keep only the last code page.
                m_encodings[enc.DisplayName] = enc.CodePage;
                this.m_streamEncoding.Items.Add(enc.DisplayName);
                this.m_messageEncoder.Items.Add(enc.DisplayName);
                this.m_messageDecoder.Items.Add(enc.DisplayName);
            }
        }

        /// <summary>
        /// Unchecking only disables the combo and keeps its selection. CreateIdentity ignores the
        /// selection while the box is unchecked.
        /// </summary>
        private void m_useX509Cert_CheckedChanged(object sender, EventArgs e)
        {
            bool enabled = this.m_useX509Cert.Checked;
            m_x509CertLabel.Enabled = enabled;
            m_x509Certs.Enabled = enabled;
        }        
    }
}
