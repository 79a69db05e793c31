/*
 * Loads an Identity into the nickname, name, encoding and X509 certificate controls, and builds a
 * new Identity back from them. SetIdentity resets every field and then, for a non-null identity,
 * fills the encoding lists and certificate list before selecting entries in them. ValidateFields
 * should run before CreateIdentity, which reads the same controls. The encoding lists are keyed by
 * display name, and the certificate lists are keyed by serial number. Dialog and label texts come
 * from Lang, and both check boxes enable their group boxes through their change handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using LannoDor.Settings;
using Welsabex.Common.Localization;
using System.Security.Cryptography.X509Certificates;

namespace LannoDor.Options.Connection {
    /// <summary>
    /// Represents a page for editing an IRC identity
    /// </summary>
    public partial class EditIdentityControl : UserControl {

        private Language m_lang;
        /// <summary>
        /// Maps each encoding display name shown in the combo boxes to its code page, so
        /// GetEncoding can turn a selected name back into an Encoding.
        /// </summary>
        private Dictionary<string, int> m_encodings = new Dictionary<string, int>();
        /// <summary>
        /// Maps serial number to the same certificate object that was added to m_x509Certs, so
        /// SetIdentity can find its list index by reference.
        /// </summary>
        private Dictionary<string, X509Certificate2> m_certSerials = new Dictionary<string, X509Certificate2>();

        /// <summary>
        /// Initializes a new instance of the <see cref="EditIdentityControl"/> class.
        /// </summary>
        public EditIdentityControl() {
            InitializeComponent();
        }

        #region Public Methods!

        /// <summary>
        /// Sets the identity.
        /// </summary>
        /// <param name="identity">The identity.</param>
        public void SetIdentity(Identity identity) {
            this.m_nickNames.Clear();
            this.m_userName.Text = String.Empty;
            this.m_realName.Text = String.Empty;

            // These defaults stay in place when identity is null. In that case the encoding and
            // certificate lists are never filled.
            this.m_autoUTF8.Checked = true;
            this.m_overrideEncoding.Checked = false;
            this.m_useX509Cert.Checked = false;

            if(identity != null) {
                foreach(string nick in identity.Nicknames)
                    m_nickNames.AppendText(nick + Environment.NewLine);

                m_userName.Text = identity.Username;
                m_realName.Text = identity.Realname;

                // The lists must be filled before the Text or SelectedIndex assignments below,
                // because SelectedIndex 0 needs at least the placeholder item.
                GetEncodings();

                if(identity.StreamEncoding != null)
                    m_streamEncoding.Text = identity.StreamEncoding.EncodingName;
                else
                    m_streamEncoding.SelectedIndex = 0;

                if (identity.MessageEncoder != null)
                    m_messageEncoder.Text = identity.MessageEncoder.EncodingName;
                else
                    m_messageEncoder.SelectedIndex = 0;

                if (identity.MessageDecoder != null)
                    m_messageDecoder.Text = identity.MessageDecoder.EncodingName;
                else
                    m_messageDecoder.SelectedIndex = 0;

                m_autoUTF8.Checked = identity.AutoDetectUTF8;


                // The override box is ticked if any encoding setting differs from the Identity
                // defaults. Its change handler then enables the encoding group.
                m_overrideEncoding.Checked = (identity.MessageEncoder != Identity.DefaultMessageEncoder
                                              || identity.MessageDecoder != Identity.DefaultMessageDecoder
                                              || identity.StreamEncoding != Identity.DefaultStreamEncoding
                                              || identity.AutoDetectUTF8 != true);

                GetCerts();

                // A stored serial only counts if a certificate with that serial is still in the
                // current user's store. Otherwise the checkbox stays cleared.
                bool ssl = (!String.IsNullOrEmpty(identity.X509Serial) && m_certSerials.ContainsKey(identity.X509Serial));
                m_useX509Cert.Checked = ssl;
                if(ssl) {
                    m_x509Certs.SelectedIndex = m_x509Certs.Items.IndexOf(m_certSerials[identity.X509Serial]);
                }
            }
        }

        /// <summary>
        /// Validates the fields.
        /// </summary>
        /// <returns></returns>
        public bool ValidateFields() {
            m_nickNames.Text = m_nickNames.Text.Trim();

            // The check runs over the whole multi-line text, not each line, and newlines are not
            // rejected. For example, "bob\r\nalice" passes, while "bob smith" or "@op" fails.
            if(m_nickNames.Text.Length < 1 || m_nickNames.Text.IndexOfAny(": @%&+~".ToCharArray()) > -1) {
                MessageBox.Show(this, Lang.GetString("Invalid nickname"), Lang.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates an identity.
        /// </summary>
        /// <returns></returns>
        public Identity CreateIdentity(string name) {
            Identity identity = new Identity(name);

            // Splitting on '\r' and '\n' separately leaves an empty piece between them, and
            // RemoveEmptyEntries drops it. For example, "a\r\nb\r\n" becomes ["a", "b"].
            string[] nicks = m_nickNames.Text.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            for(int i = 0; i < nicks.Length; i++) {
                nicks[i] = nicks[i].Trim();
            }
            identity.Nicknames = nicks;
            
            identity.Username = m_userName.Text;
            identity.Realname = m_realName.Text;

            // When override is off, the encoding fields keep whatever the new Identity was
            // constructed with.
            if (m_overrideEncoding.Checked) {
                if (identity.AutoDetectUTF8 != m_autoUTF8.Checked)
                    identity.AutoDetectUTF8 = m_autoUTF8.Checked;

                // The placeholder entry at index 0 is not in m_encodings, so choosing it yields
                // null here.
                identity.StreamEncoding = GetEncoding(m_streamEncoding.Text);
                identity.MessageEncoder = GetEncoding(m_messageEncoder.Text);
                identity.MessageDecoder = GetEncoding(m_messageDecoder.Text);
            }

            // When no certificate is chosen, X509Serial is left as the new Identity set it.
            if(m_useX509Cert.Checked && m_x509Certs.SelectedItem is X509Certificate2) {
                X509Certificate2 cert = m_x509Certs.SelectedItem as X509Certificate2;
                identity.X509Serial = cert.SerialNumber;
            }
            return identity;
        }
        #endregion
        #region Private methods!

        /// <summary>
        /// Returns null for unknown names and swallows any exception, such as a null name or a code
        /// page that cannot be loaded.
        /// </summary>
        private Encoding GetEncoding(string name) {
            try {
                if (m_encodings.ContainsKey(name)) {
                    return Encoding.GetEncoding(m_encodings[name]);
                }
            } catch {
            }
            return null;
        }

        private void GetEncodings() {
            this.m_streamEncoding.Items.Clear();
            this.m_messageEncoder.Items.Clear();
            this.m_messageDecoder.Items.Clear();

            // Each list gets one placeholder first, so real encodings start at index 1.
            this.m_streamEncoding.Items.Add("-- " + Lang.GetString("Default") + " / ISO-Latin -- ");
            this.m_messageEncoder.Items.Add("-- " + Lang.GetString("Auto") + " -- ");
            this.m_messageDecoder.Items.Add("-- " + Lang.GetString("Auto") + " -- ");

            foreach(EncodingInfo info in Encoding.GetEncodings()) {
                // Display names that occur more than once overwrite earlier code pages, yet each
                // still adds another item to every combo box.
                m_encodings[info.DisplayName] = info.CodePage;
                m_streamEncoding.Items.Add(info.DisplayName);
                m_messageEncoder.Items.Add(info.DisplayName);
                m_messageDecoder.Items.Add(info.DisplayName);
            }
        }

        private void GetCerts() {
            m_x509Certs.Items.Clear();
            m_certSerials.Clear();

            // This constructor opens the current user's personal certificate store.
            X509Store store = new X509Store(StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            foreach(X509Certificate2 cert in store.Certificates) {
                m_x509Certs.Items.Add(cert);
                // If two certificates share a serial, both appear in the list but the dictionary
                // keeps only the last one.
                m_certSerials[cert.SerialNumber] = cert;
            }
            store.Close();
        }

        /// <summary>
        /// Only updates label and checkbox texts. Combo box placeholders are re-localized the next
        /// time GetEncodings runs.
        /// </summary>
        private void LoadLanguage() {
            this.m_autoUTF8.Text = Lang.GetString("Auto UTF8");
            this.m_messageDecoderLabel.Text = Lang.GetString("Message decoder");
            this.m_messageEncoderLabel.Text = Lang.GetString("Message encoder");
            this.m_nickNamesLabel.Text = Lang.GetString("Nicknames");
            this.m_overrideEncoding.Text = Lang.GetString("Override default encoding");
            this.m_realNameLabel.Text = Lang.GetString("Real name");
            this.m_streamEncodingLabel.Text = Lang.GetString("Stream encoding");
            this.m_userNameLabel.Text = Lang.GetString("Username");
            this.m_x509CertLabel.Text = Lang.GetString("Certificate");
            this.m_useX509Cert.Text = Lang.GetString("Use X509 certificate for SSL connections");
        }
        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>The language.</value>
        public Language Lang {
            // Falls back to the shared Language.Instance when no language has been assigned.
            get {
                if(m_lang != null)
                    return m_lang;
                return Language.Instance;
            }
            set {
                // Texts are reloaded only when the value actually changes. Setting null reloads
                // them from Language.Instance.
                if(m_lang != value) {
                    m_lang = value;
                    LoadLanguage();
                }
            }
        }
        #endregion

        
        private void m_overrideEncoding_CheckedChanged(object sender, EventArgs e) {
            // Enabling the group box covers all the encoding controls inside it at once.
            m_encodingGroupBox.Enabled = m_overrideEncoding.Checked;            
        }

        private void m_useX509Cert_CheckedChanged(object sender, EventArgs e) {
            m_x509CertificateBox.Enabled = m_useX509Cert.Checked;
        }
    }
}
