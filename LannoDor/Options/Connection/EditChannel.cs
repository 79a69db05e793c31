/*
 * A Windows Forms options dialog where the user enters a channel's name, key, description, join
 * flags and optional encoding overrides, and then gets back a freshly built channel object. One
 * constructor sets defaults for a new entry, and the other copies an existing channel's values
 * into the controls. Both constructors fill the encoder and decoder lists before choosing a
 * selection, and both call InitLang last. The shared m_encodings map links the display names shown
 * in both lists to code pages, so a name chosen by the user turns back into an Encoding when the
 * Channel property is read. The encoding controls are enabled or disabled together from the
 * override check box, both when the form loads and whenever that box changes.
 */
namespace LannoDor.Options.Connection
{
    using LannoDor.Settings;
    using Welsabex.Common.Localization;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog for adding or editing one channel entry; the caller reads the result from Channel
    /// after an OK result.
    /// </summary>
    public class EditChannel : OptionsDialog
    {
        private IContainer components;
        private Button m_cancelBtn;
        private Button m_okBtn;
        private TextBox m_name;
        private Label m_nameLabel;
        private TextBox m_key;
        private Label m_keyLabel;
        private TextBox m_description;
        private Label m_descriptionLabel;
        private CheckBox m_joinOnConnect;
        private CheckBox m_hideOnJoin;
        private Button m_helpBtn;
        private ComboBox m_messageEncoder;
        private Label m_messageEncoderLabel;
        private CheckBox m_autoUTF8;
        private CheckBox m_overrideEncoding;
        private GroupBox m_encodingGroupBox;
        private ComboBox m_messageDecoder;
        private Label m_messageDecoderLabel;
        private List<Channel> m_list;
        /// <summary>
        /// True when built by the add constructor and false for the edit one; InitLang reads it to
        /// pick the window title.
        /// </summary>
        private bool m_new;
        /// <summary>
        /// Maps each encoding display name to its code page. GetEncodings fills it, and GetEncoding
        /// and GetEncodingName read it.
        /// </summary>
        private Dictionary<string, int> m_encodings = new Dictionary<string, int>();

        public EditChannel(List<Channel> list, Language language) : base(language)
        {
            this.InitializeComponent();
            this.m_new = true;
            this.m_list = list;
            base.Text = "New channel";
            // Items must be filled before SelectedIndex is set, because index 0 only exists once
            // the Auto entry has been added.
            this.GetEncodings();
            // Index 0 is the Auto entry, so a new channel starts with no encoding chosen in either
            // direction. With override left off, Load then keeps the encoding controls disabled.
            this.m_messageEncoder.SelectedIndex = 0;
            this.m_messageDecoder.SelectedIndex = 0;
            this.m_autoUTF8.Checked = true;
            this.m_overrideEncoding.Checked = false;
            this.InitLang();
        }

        public EditChannel(List<Channel> list, Channel channel, Language language) : base(language)
        {
            this.InitializeComponent();
            this.m_new = false;
            this.m_list = list;
            base.Text = "Edit channel";
            this.m_name.Text = channel.Name;
            this.m_key.Text = channel.Key;
            this.m_description.Text = channel.Description;
            this.m_hideOnJoin.Checked = channel.HideOnJoin;
            this.m_joinOnConnect.Checked = channel.AutoJoin;
            this.GetEncodings();
            if (channel.MessageEncoder != null)
            {
                // The box's Text is set to the name found for the stored encoding; a text that
                // matches a list item selects that item.
                this.m_messageEncoder.Text = GetEncodingName(this.m_encodings, channel.MessageEncoder);
            }
            else
            {
                this.m_messageEncoder.SelectedIndex = 0;
            }
            if (channel.MessageDecoder != null)
            {
                this.m_messageDecoder.Text = GetEncodingName(this.m_encodings, channel.MessageDecoder);
            }
            else
            {
                this.m_messageDecoder.SelectedIndex = 0;
            }
            this.m_autoUTF8.Checked = channel.AutoDetectUTF8;
            // Override is shown as on if any encoding setting was stored for the channel, not just
            // when an encoding was chosen.
            this.m_overrideEncoding.Checked = ((channel.MessageEncoder != null) || (channel.MessageDecoder != null)) || channel.AutoDetectUTF8Set;
            // Runs after the name is filled in because the edit title includes the name.
            this.InitLang();
        }

        /// <summary>
        /// The designer container is disposed only when called through Dispose and not from a
        /// finalizer; the base form then releases its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void _OkButton_Click(object sender, EventArgs e)
        {
            // A name of only whitespace counts as empty; the dialog then stays open.
            if (this.m_name.Text.Trim().Length < 1)
            {
                MessageBox.Show(this, base.Lang.GetString("Invalid name"), base.Lang.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                // Setting DialogResult before Close makes the caller's ShowDialog return OK, after
                // which it reads Channel. Cancel needs no handler because its DialogResult and the
                // form's CancelButton are set in InitializeComponent.
                base.DialogResult = DialogResult.OK;
                base.Close();
            }
        }

        /// <summary>
        /// All five encoding controls follow the override box, while the override box itself stays
        /// enabled so it can be turned back on.
        /// </summary>
        private void _OverrideEncoding_CheckedChanged(object sender, EventArgs e)
        {
            bool enabled = this.m_overrideEncoding.Checked;
            this.m_messageEncoder.Enabled = enabled;
            this.m_messageDecoder.Enabled = enabled;
            this.m_autoUTF8.Enabled = enabled;
            this.m_messageEncoderLabel.Enabled = enabled;
            this.m_messageDecoderLabel.Enabled = enabled;
        }

        private void EditChannel_Load(object sender, EventArgs e)
        {
            // Setting Checked to its current value raises no CheckedChanged event, so the enabled
            // state is synced here on every load.
            this._OverrideEncoding_CheckedChanged(null, null);
        }

        private void GetEncodings()
        {
            // The Auto entry sits at index 0 and is never a key in m_encodings, so choosing it
            // makes GetEncoding return null.
            this.m_messageEncoder.Items.Add("-- " + base.Lang.GetString("Auto") + " -- ");
            this.m_messageDecoder.Items.Add("-- " + base.Lang.GetString("Auto") + " -- ");
            // Names are added in the order Encoding.GetEncodings returns them, after Auto, so the
            // list from index 1 onward follows that enumeration.
            foreach (EncodingInfo info in Encoding.GetEncodings())
            {
                // If two encodings share a display name, the later code page wins here while both
                // names still appear in the lists.
                this.m_encodings[info.DisplayName] = info.CodePage;
                this.m_messageEncoder.Items.Add(info.DisplayName);
                this.m_messageDecoder.Items.Add(info.DisplayName);
            }
        }

        /// <summary>
        /// Returns null for a name that is not in the list, or when the code page cannot be
        /// created.
        /// </summary>
        private Encoding GetEncoding(string name)
        {
            try
            {
                // The ContainsKey check makes the Auto text, or any unlisted text, return null
                // without an exception.
                if (this.m_encodings.ContainsKey(name))
                {
                    return Encoding.GetEncoding(this.m_encodings[name]);
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Designer-built layout: the encoder and decoder boxes, their labels and the UTF-8 box
        /// start disabled here. The English texts set here are replaced by InitLang, and the OK,
        /// override-change and Load handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_cancelBtn = new Button();
            this.m_okBtn = new Button();
            this.m_name = new TextBox();
            this.m_nameLabel = new Label();
            this.m_key = new TextBox();
            this.m_keyLabel = new Label();
            this.m_description = new TextBox();
            this.m_descriptionLabel = new Label();
            this.m_joinOnConnect = new CheckBox();
            this.m_hideOnJoin = new CheckBox();
            this.m_helpBtn = new Button();
            this.m_messageEncoder = new ComboBox();
            this.m_messageEncoderLabel = new Label();
            this.m_autoUTF8 = new CheckBox();
            this.m_overrideEncoding = new CheckBox();
            this.m_encodingGroupBox = new GroupBox();
            this.m_messageDecoder = new ComboBox();
            this.m_messageDecoderLabel = new Label();
            this.m_encodingGroupBox.SuspendLayout();
            base.SuspendLayout();
            this.m_cancelBtn.DialogResult = DialogResult.Cancel;
            this.m_cancelBtn.Location = new Point(0xcc, 0xe6);
            this.m_cancelBtn.Name = "m_cancelBtn";
            this.m_cancelBtn.Size = new Size(0x4b, 0x17);
            this.m_cancelBtn.TabIndex = 11;
            this.m_cancelBtn.Text = "Cancel";
            this.m_cancelBtn.UseVisualStyleBackColor = true;
            this.m_okBtn.Location = new Point(0x7b, 0xe6);
            this.m_okBtn.Name = "m_okBtn";
            this.m_okBtn.Size = new Size(0x4b, 0x17);
            this.m_okBtn.TabIndex = 10;
            this.m_okBtn.Text = "OK";
            this.m_okBtn.UseVisualStyleBackColor = true;
            this.m_okBtn.Click += new EventHandler(this._OkButton_Click);
            this.m_name.Location = new Point(0x52, 12);
            this.m_name.Name = "m_name";
            this.m_name.Size = new Size(0xc6, 20);
            this.m_name.TabIndex = 0;
            this.m_nameLabel.AutoSize = true;
            this.m_nameLabel.Location = new Point(7, 15);
            this.m_nameLabel.Name = "m_nameLabel";
            this.m_nameLabel.Size = new Size(0x23, 13);
            this.m_nameLabel.TabIndex = 12;
            this.m_nameLabel.Text = "Name";
            this.m_key.Location = new Point(0x52, 0x26);
            this.m_key.Name = "m_key";
            this.m_key.Size = new Size(0xc6, 20);
            this.m_key.TabIndex = 1;
            this.m_key.UseSystemPasswordChar = true;
            this.m_keyLabel.AutoSize = true;
            this.m_keyLabel.Location = new Point(7, 0x29);
            this.m_keyLabel.Name = "m_keyLabel";
            this.m_keyLabel.Size = new Size(0x19, 13);
            this.m_keyLabel.TabIndex = 0x12;
            this.m_keyLabel.Text = "Key";
            this.m_description.Location = new Point(0x52, 0x40);
            this.m_description.Name = "m_description";
            this.m_description.Size = new Size(0xc6, 20);
            this.m_description.TabIndex = 2;
            this.m_descriptionLabel.AutoSize = true;
            this.m_descriptionLabel.Location = new Point(7, 0x43);
            this.m_descriptionLabel.Name = "m_descriptionLabel";
            this.m_descriptionLabel.Size = new Size(60, 13);
            this.m_descriptionLabel.TabIndex = 20;
            this.m_descriptionLabel.Text = "Description";
            this.m_joinOnConnect.AutoSize = true;
            this.m_joinOnConnect.Location = new Point(10, 0x5f);
            this.m_joinOnConnect.Name = "m_joinOnConnect";
            this.m_joinOnConnect.Size = new Size(0x66, 0x11);
            this.m_joinOnConnect.TabIndex = 3;
            this.m_joinOnConnect.Text = "Join on connect";
            this.m_joinOnConnect.UseVisualStyleBackColor = true;
            this.m_hideOnJoin.AutoSize = true;
            this.m_hideOnJoin.Location = new Point(0x7c, 0x5f);
            this.m_hideOnJoin.Name = "m_hideOnJoin";
            this.m_hideOnJoin.Size = new Size(0x52, 0x11);
            this.m_hideOnJoin.TabIndex = 4;
            this.m_hideOnJoin.Text = "Hide on join";
            this.m_hideOnJoin.UseVisualStyleBackColor = true;
            this.m_helpBtn.Enabled = false;
            this.m_helpBtn.Location = new Point(6, 230);
            this.m_helpBtn.Name = "m_helpBtn";
            this.m_helpBtn.Size = new Size(0x4b, 0x17);
            this.m_helpBtn.TabIndex = 12;
            this.m_helpBtn.Text = "Help";
            this.m_helpBtn.UseVisualStyleBackColor = true;
            this.m_messageEncoder.Enabled = false;
            this.m_messageEncoder.FormattingEnabled = true;
            this.m_messageEncoder.Location = new Point(0x4c, 0x17);
            this.m_messageEncoder.Name = "m_messageEncoder";
            this.m_messageEncoder.Size = new Size(0xbf, 0x15);
            this.m_messageEncoder.TabIndex = 7;
            this.m_messageEncoder.Text = "-- Auto --";
            this.m_messageEncoderLabel.AutoSize = true;
            this.m_messageEncoderLabel.Enabled = false;
            this.m_messageEncoderLabel.Location = new Point(6, 0x1a);
            this.m_messageEncoderLabel.Name = "m_messageEncoderLabel";
            this.m_messageEncoderLabel.Size = new Size(0x2f, 13);
            this.m_messageEncoderLabel.TabIndex = 50;
            this.m_messageEncoderLabel.Text = "Encoder";
            this.m_autoUTF8.AutoSize = true;
            this.m_autoUTF8.Enabled = false;
            this.m_autoUTF8.Location = new Point(9, 0x4d);
            this.m_autoUTF8.Name = "m_autoUTF8";
            this.m_autoUTF8.Size = new Size(0x71, 0x11);
            this.m_autoUTF8.TabIndex = 9;
            this.m_autoUTF8.Text = "Auto Detect UTF8";
            this.m_autoUTF8.UseVisualStyleBackColor = true;
            this.m_overrideEncoding.AutoSize = true;
            this.m_overrideEncoding.Location = new Point(6, 0);
            this.m_overrideEncoding.Name = "m_overrideEncoding";
            this.m_overrideEncoding.Size = new Size(0x94, 0x11);
            this.m_overrideEncoding.TabIndex = 5;
            this.m_overrideEncoding.Text = "Override Server Encoding";
            this.m_overrideEncoding.UseVisualStyleBackColor = true;
            this.m_overrideEncoding.CheckedChanged += new EventHandler(this._OverrideEncoding_CheckedChanged);
            this.m_encodingGroupBox.Controls.Add(this.m_messageDecoder);
            this.m_encodingGroupBox.Controls.Add(this.m_messageDecoderLabel);
            this.m_encodingGroupBox.Controls.Add(this.m_messageEncoder);
            this.m_encodingGroupBox.Controls.Add(this.m_overrideEncoding);
            this.m_encodingGroupBox.Controls.Add(this.m_messageEncoderLabel);
            this.m_encodingGroupBox.Controls.Add(this.m_autoUTF8);
            this.m_encodingGroupBox.Location = new Point(6, 0x7b);
            this.m_encodingGroupBox.Name = "m_encodingGroupBox";
            this.m_encodingGroupBox.Size = new Size(0x111, 0x65);
            this.m_encodingGroupBox.TabIndex = 6;
            this.m_encodingGroupBox.TabStop = false;
            this.m_messageDecoder.Enabled = false;
            this.m_messageDecoder.FormattingEnabled = true;
            this.m_messageDecoder.Location = new Point(0x4c, 50);
            this.m_messageDecoder.Name = "m_messageDecoder";
            this.m_messageDecoder.Size = new Size(0xbf, 0x15);
            this.m_messageDecoder.TabIndex = 8;
            this.m_messageDecoder.Text = "-- Auto --";
            this.m_messageDecoderLabel.AutoSize = true;
            this.m_messageDecoderLabel.Enabled = false;
            this.m_messageDecoderLabel.Location = new Point(6, 0x35);
            this.m_messageDecoderLabel.Name = "m_messageDecoderLabel";
            this.m_messageDecoderLabel.Size = new Size(0x30, 13);
            this.m_messageDecoderLabel.TabIndex = 0x36;
            this.m_messageDecoderLabel.Text = "Decoder";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.m_cancelBtn;
            base.ClientSize = new Size(0x11f, 0x103);
            base.Controls.Add(this.m_encodingGroupBox);
            base.Controls.Add(this.m_helpBtn);
            base.Controls.Add(this.m_hideOnJoin);
            base.Controls.Add(this.m_joinOnConnect);
            base.Controls.Add(this.m_description);
            base.Controls.Add(this.m_descriptionLabel);
            base.Controls.Add(this.m_key);
            base.Controls.Add(this.m_keyLabel);
            base.Controls.Add(this.m_cancelBtn);
            base.Controls.Add(this.m_okBtn);
            base.Controls.Add(this.m_name);
            base.Controls.Add(this.m_nameLabel);
            base.Name = "EditChannel";
            this.Text = "EditChannel";
            base.Load += new EventHandler(this.EditChannel_Load);
            this.m_encodingGroupBox.ResumeLayout(false);
            this.m_encodingGroupBox.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void InitLang()
        {
            // The edit title puts the name as loaded into %1; later typing in the name box does
            // not change the title.
            Text = (m_new ? Lang.GetString("New channel") : Lang.GetString("Edit channel %1", m_name.Text));
            m_cancelBtn.Text = Lang.GetString("Cancel");
            m_descriptionLabel.Text = Lang.GetString("Description");
            m_helpBtn.Text = Lang.GetString("Help");
            m_hideOnJoin.Text = Lang.GetString("Hide on join");
            m_joinOnConnect.Text = Lang.GetString("Join on connect");
            m_keyLabel.Text = Lang.GetString("Key");
            m_messageDecoderLabel.Text = Lang.GetString("Decoder");
            m_messageEncoderLabel.Text = Lang.GetString("Encoder");
            m_nameLabel.Text = Lang.GetString("Name");
            m_okBtn.Text = Lang.GetString("OK");
            m_autoUTF8.Text = Lang.GetString("Auto UTF8");
            m_overrideEncoding.Text = Lang.GetString("Override server encoding");
        }

        /// <summary>
        /// Builds a new Channel on every read. With override off, the encoding fields keep whatever
        /// the Channel constructor sets.
        /// </summary>
        public Channel Channel
        {
            get
            {
                // Key and description are taken exactly as typed, blank or not, because the OK
                // handler checks only the name.
                Channel channel = new Channel(m_name.Text, m_description.Text, m_key.Text);
                channel.AutoJoin = m_joinOnConnect.Checked;
                channel.HideOnJoin = m_hideOnJoin.Checked;
                if (m_overrideEncoding.Checked)
                {
                    // Assigned only when it differs from the new channel's default, so an
                    // unchanged value is not written.
                    if (channel.AutoDetectUTF8 != m_autoUTF8.Checked)
                    {
                        channel.AutoDetectUTF8 = m_autoUTF8.Checked;
                    }
                    // Text typed into the box that matches no listed name gives null, the same as
                    // Auto.
                    channel.MessageEncoder = GetEncoding(m_messageEncoder.Text);
                    channel.MessageDecoder = GetEncoding(m_messageDecoder.Text);
                }
                return channel;
            }
        }
    }
}
