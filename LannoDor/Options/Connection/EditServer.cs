/*
 * Runs a WinForms dialog that creates or edits one server entry. Each constructor fills the
 * controls, either with defaults for a new entry or from an existing Server, and calls InitLang
 * last. The Load handler then brings the enabled state of the dependent controls in line with
 * their checkboxes. While the user edits, the checkbox handlers keep the port text, network box,
 * SSL options and encoding combos consistent. CreateServer reads the controls back into a new
 * Server that carries the Guid kept in m_guid, and turns encoding names into code pages through
 * m_encodings.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace LannoDor.Options.Connection
{
  /// <summary>
  /// Beyond the controls, the only state is m_new and m_guid. A constructor sets both once,
  /// InitLang reads m_new, and CreateServer reads m_guid.
  /// </summary>
  public class EditServer : OptionsDialog
  {
    public EditServer(string category, string[] categories, Welsabex.Common.Localization.Language language)
      : base(language)
    {
      // Has to come first, because it creates every control and wires the CheckedChanged handlers
      // that the assignments below rely on.
      InitializeComponent();
      Text = "New server";
      m_new = true;
      // Each new-server dialog gets its own fresh identity, so two entries created from this
      // dialog never share a Guid.
      m_guid = Guid.NewGuid();
      m_category.Items.AddRange(categories);
      // Fires _DefaultPort_CheckedChanged, which fills in 6667 (SSL starts off) and disables the
      // ports box.
      m_defaultPort.Checked = true;
      m_category.Text = "Default";
      // When category is not among categories, IndexOf gives -1 and the next step puts the name
      // back as typed text, so an unknown category still appears in the combo.
      m_category.SelectedIndex = m_category.Items.IndexOf(category);
      if (m_category.SelectedIndex < 0)
      {
        m_category.Text = category;
      }
      // The designer leaves Auto unchecked, so this assignment raises _AutoNetwork_CheckedChanged,
      // which disables the network combo.
      m_autoNetwork.Checked = true;
      GetEncodings();
      // Has to follow GetEncodings, because the combos are empty before it and index 0 would be
      // out of range.
      m_streamEncoding.SelectedIndex = 0;
      m_messageEncoder.SelectedIndex = 0;
      m_messageDecoder.SelectedIndex = 0;
      m_autoUTF8.Checked = true;
      m_overrideEncoding.Checked = false;
      m_promtOnInvalidSSL.Checked = true;
      m_acceptInvalidSSL.Checked = false;
      InitLang();
    }

    public EditServer(LannoDor.Settings.Server server, string[] categories, Welsabex.Common.Localization.Language language)
      : base(language)
    {
      InitializeComponent();
      Text = "Edit server";
      m_new = false;
      // Keeps the entry's Guid, so the built server carries the same identity as the one being
      // edited.
      m_guid = server.Guid;
      m_category.Items.AddRange(categories);
      m_name.Text = server.Name;
      m_address.Text = server.Address;
      m_password.Text = server.Password;
      // SSL is set before Default is ticked below, so _DefaultPort_CheckedChanged picks the right
      // port. Default is still unticked at this point, so the SSL handler leaves the port text
      // alone.
      m_enableSSL.Checked = server.UseSSL;
      m_promtOnInvalidSSL.Checked = server.PromtOnInvalidSSL;
      m_acceptInvalidSSL.Checked = server.AcceptInvalidSSL;
      // Ports are shown space separated, for example [6667, 7000] becomes "6667 7000".
      foreach (int i in server.Ports)
      {
        // Each port is followed by a space, and the Trim below removes the final one.
        m_ports.Text += i.ToString() + " ";
      }
      m_ports.Text = m_ports.Text.Trim();
      // Default is ticked only when the list is exactly the single standard port for this link
      // type. Ticking it fires _DefaultPort_CheckedChanged, which locks the ports box.
      if (server.UseSSL)
      {
        if (m_ports.Text == "6697")
        {
          m_defaultPort.Checked = true;
        }
      }
      else
      {
        if (m_ports.Text == "6667")
        {
          m_defaultPort.Checked = true;
        }
      }
      // Same fallback as in the new-server constructor: a category name that is not in the list is
      // kept as typed text.
      m_category.SelectedIndex = m_category.Items.IndexOf(server.Category);
      if (m_category.SelectedIndex < 0)
      {
        m_category.Text = server.Category;
      }
      // An unmatched network name is likewise kept as typed text, so a custom network survives
      // reopening.
      m_network.SelectedIndex = m_network.Items.IndexOf(server.Network);
      if (m_network.SelectedIndex < 0)
      {
        m_network.Text = server.Network;
      }
      // Auto is chosen when the network is empty or equals the category, ignoring case.
      // CreateServer then stores an empty network again.
      if (string.IsNullOrEmpty(server.Network) || string.Compare(server.Network, server.Category, true) == 0)
      {
        m_autoNetwork.Checked = true;
      }
      // Must run before the combo texts are set below, so the stored names can match list items.
      GetEncodings();
      // Loaded whatever the override state is, but it is only written back by CreateServer while
      // Override is checked.
      m_autoUTF8.Checked = server.AutoDetectUTF8;
      if (server.StreamEncoding != null)
      {
        // On save, GetEncoding maps the combo text back through m_encodings, so this name has to
        // match one of its keys for the encoding to round-trip.
        m_streamEncoding.Text = GetEncodingName(m_encodings, server.StreamEncoding);
      }
      else
      {
        m_streamEncoding.SelectedIndex = 0;
      }
      if (server.MessageEncoder != null)
      {
        m_messageEncoder.Text = GetEncodingName(m_encodings, server.MessageEncoder);
      }
      else
      {
        m_messageEncoder.SelectedIndex = 0;
      }
      if (server.MessageDecoder != null)
      {
        m_messageDecoder.Text = GetEncodingName(m_encodings, server.MessageDecoder);
      }
      else
      {
        m_messageDecoder.SelectedIndex = 0;
      }
      // Override is shown as on when any encoding is stored or AutoDetectUTF8 was explicitly set.
      // This way reopening and saving keeps those values, since CreateServer only writes them
      // while the box is checked.
      m_overrideEncoding.Checked = (server.MessageEncoder != null) || (server.MessageDecoder != null) || (server.StreamEncoding != null) || server.AutoDetectUTF8Set;
      InitLang();
    }

    /// <summary>
    /// Builds a new Server from the current control state and does no validation of its own; name,
    /// address and category are checked by _OkButton_Click. The Server handed to the edit
    /// constructor is never modified here.
    /// </summary>
    public LannoDor.Settings.Server CreateServer()
    {
      List<int> ports = new List<int>();
      string portString = m_ports.Text;
      int port;
      // Double spaces produce empty pieces; TryParse rejects them, so they are skipped.
      foreach (string p in portString.Split(' '))
      {
        if (int.TryParse(p, out port))
        {
          ports.Add(port);
        }
      }
      // An empty or fully unparsable port list falls back to the default port for the link type.
      // For example, "" gives [6667], or [6697] with SSL enabled, and "6667 abc 7000" gives [6667,
      // 7000].
      if (ports.Count < 1)
      {
        ports.Add(m_enableSSL.Checked ? 6697 : 6667);
      }
      // Auto stores an empty network rather than the combo text.
      string network = m_autoNetwork.Checked ? "" : m_network.Text;
      // Passing m_guid makes an edited entry keep the identity of the one it replaces.
      LannoDor.Settings.Server server = new LannoDor.Settings.Server(m_name.Text,
                                                                     m_category.Text,
                                                                     m_address.Text,
                                                                     ports.ToArray(),
                                                                     m_enableSSL.Checked,
                                                                     m_password.Text,
                                                                     network,
                                                                     m_guid);
      // Both SSL flags are stored even when SSL is off; they are disabled in the dialog but keep
      // their values.
      server.AcceptInvalidSSL = m_acceptInvalidSSL.Checked;
      server.PromtOnInvalidSSL = m_promtOnInvalidSSL.Checked;
      // Without override, the encoding properties are left as the Server constructor set them.
      if (m_overrideEncoding.Checked)
      {
        server.AutoDetectUTF8 = m_autoUTF8.Checked;
        // The placeholder at index 0 is not a key of m_encodings, so choosing it stores null for
        // that encoding.
        server.StreamEncoding = GetEncoding(m_streamEncoding.Text);
        server.MessageEncoder = GetEncoding(m_messageEncoder.Text);
        server.MessageDecoder = GetEncoding(m_messageDecoder.Text);
      }
      return server;
    }

    /// <summary>
    /// Returns null for the leading "-- Default --" or "-- Auto --" entry, for any typed name that
    /// is not in the list, and when GetEncoding throws. Null means no override.
    /// </summary>
    private Encoding GetEncoding(string name)
    {
      try
      {
        if (m_encodings.ContainsKey(name))
        {
          // Encoding.GetEncoding can throw for a code page the platform lists but cannot build,
          // and the catch below turns that into null.
          return Encoding.GetEncoding(m_encodings[name]);
        }
      }
      catch
      {
      }
      return null;
    }

    /// <summary>
    /// Maps each encoding display name to its code page. GetEncodings fills it and GetEncoding
    /// reads it. Each constructor calls GetEncodings exactly once; a second call would add another
    /// placeholder to each combo.
    /// </summary>
    private Dictionary<string, int> m_encodings = new Dictionary<string, int>();
    private void GetEncodings()
    {
      // Index 0 is the placeholder that the constructors select for "no override". Adding it
      // before the real encodings keeps it at index 0.
      m_streamEncoding.Items.Add("-- " + Lang.GetString("Default") + " -- ");
      m_messageEncoder.Items.Add("-- " + Lang.GetString("Auto") + " -- ");
      m_messageDecoder.Items.Add("-- " + Lang.GetString("Auto") + " -- ");
      // Lists the encodings the platform reports, in the order it returns them. The same names go
      // into all three combos, so their indices line up.
      foreach (EncodingInfo encoding in Encoding.GetEncodings())
      {
        // Keyed by display name, so the combo text maps back to a code page. If two encodings
        // share a display name, the later one wins.
        m_encodings[encoding.DisplayName] = encoding.CodePage;
        m_streamEncoding.Items.Add(encoding.DisplayName);
        m_messageEncoder.Items.Add(encoding.DisplayName);
        m_messageDecoder.Items.Add(encoding.DisplayName);
      }
    }

    /// <summary>
    /// The designer container is disposed only on an explicit Dispose, not during finalization.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Runs last in both constructors, because the edit title reads m_name.Text, which the edit
    /// constructor has to fill first.
    /// </summary>
    private void InitLang()
    {
      // The edit title takes the name as loaded. It replaces the plain title set in the
      // constructor.
      Text = (m_new) ? Lang.GetString("New server") : Lang.GetString("Edit server %1", m_name.Text);
      m_acceptInvalidSSL.Text = Lang.GetString("Accept invalid SSL certificate");
      m_addressLabel.Text = Lang.GetString("Address");
      m_autoNetwork.Text = Lang.GetString("Auto");
      m_autoUTF8.Text = Lang.GetString("Auto UTF8");
      m_cancelBtn.Text = Lang.GetString("Cancel");
      m_categoryLabel.Text = Lang.GetString("Category");
      m_defaultPort.Text = Lang.GetString("Default");
      m_helpBtn.Text = Lang.GetString("Help");
      m_messageDecoderLabel.Text = Lang.GetString("Message decoder");
      m_messageEncoderLabel.Text = Lang.GetString("Message encoder");
      m_nameLabel.Text = Lang.GetString("Name");
      m_networkLabel.Text = Lang.GetString("Network");
      m_okBtn.Text = Lang.GetString("OK");
      m_overrideEncoding.Text = Lang.GetString("Override identity encoding");
      m_passwordLabel.Text = Lang.GetString("Password");
      m_portsLabel.Text = Lang.GetString("Ports");
      m_promtOnInvalidSSL.Text = Lang.GetString("Promt on invalid SSL certificate");
      m_streamEncodingLabel.Text = Lang.GetString("Stream encoding");
      m_enableSSL.Text = Lang.GetString("Enable %1", "SSL");
    }

    /// <summary>
    /// Name, address and category must be non-blank after trimming. On failure the dialog stays
    /// open. Ports are not checked here because CreateServer falls back to a default.
    /// </summary>
    private void _OkButton_Click(object sender, EventArgs e)
    {
      // A name made only of spaces, such as "  ", trims to length 0 and is rejected. The checks
      // stop at the first failure, so only one error shows at a time.
      if (m_name.Text.Trim().Length < 1)
      {
        System.Windows.Forms.MessageBox.Show(this, Lang.GetString("Invalid name"), Lang.GetString("Error"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        return;
      }
      if (m_address.Text.Trim().Length < 1)
      {
        System.Windows.Forms.MessageBox.Show(this, Lang.GetString("Invalid address"), Lang.GetString("Error"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        return;
      }
      if (m_category.Text.Trim().Length < 1)
      {
        System.Windows.Forms.MessageBox.Show(this, Lang.GetString("Invalid category"), Lang.GetString("Error"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        return;
      }
      // The Cancel button carries DialogResult.Cancel from the designer, so this is the only path
      // that closes the dialog with OK.
      DialogResult = System.Windows.Forms.DialogResult.OK;
      Close();
    }


    /// <summary>
    /// The network combo is editable only while Auto is unchecked; with Auto on, CreateServer
    /// ignores its text.
    /// </summary>
    private void _AutoNetwork_CheckedChanged(object sender, EventArgs e)
    {
      m_network.Enabled = !m_autoNetwork.Checked;
    }

    /// <summary>
    /// Ticking Default overwrites the port text with the standard port for the current SSL state.
    /// Unticking it only unlocks the box, so for example "6697" stays in place for the user to
    /// edit.
    /// </summary>
    private void _DefaultPort_CheckedChanged(object sender, EventArgs e)
    {
      if (m_defaultPort.Checked)
      {
        if (m_enableSSL.Checked)
        {
          m_ports.Text = "6697";
        }
        else
        {
          m_ports.Text = "6667";
        }
      }
      m_ports.Enabled = !m_defaultPort.Checked;
    }

    /// <summary>
    /// With Default ticked, toggling SSL swaps the port between 6667 and 6697.
    /// </summary>
    private void _EnableSSL_CheckedChanged(object sender, EventArgs e)
    {
      if (m_defaultPort.Checked)
      {
        if (m_enableSSL.Checked)
        {
          m_ports.Text = "6697";
        }
        else
        {
          m_ports.Text = "6667";
        }
      }
      // The accept-invalid option is usable only while SSL is enabled.
      m_acceptInvalidSSL.Enabled = m_enableSSL.Checked;
      m_promtOnInvalidSSL.Enabled = m_enableSSL.Checked;
      m_promtOnInvalidSSL.Enabled = false;
    }

    /// <summary>
    /// Only the enabled state changes here; the chosen values stay in the controls, and
    /// CreateServer reads them only while Override is checked.
    /// </summary>
    private void _OverrideEncoding_CheckedChanged(object sender, EventArgs e)
    {
      bool enabled = m_overrideEncoding.Checked;
      m_streamEncoding.Enabled = enabled;
      m_streamEncodingLabel.Enabled = enabled;
      m_messageEncoder.Enabled = enabled;
      m_messageEncoderLabel.Enabled = enabled;
      m_messageDecoder.Enabled = enabled;
      m_messageDecoderLabel.Enabled = enabled;
      m_autoUTF8.Enabled = enabled;
    }

    /// <summary>
    /// The designer defaults do not always match the state the constructors set. For example, the
    /// encoding combos start disabled but m_autoUTF8 starts enabled, and unchecking an already
    /// unchecked box raises no CheckedChanged. Running both handlers here brings every enabled
    /// state in line with the checkboxes.
    /// </summary>
    private void EditServer_Load(object sender, EventArgs e)
    {
      // Neither handler reads sender or e, so passing null for the event arguments is harmless.
      _OverrideEncoding_CheckedChanged(m_overrideEncoding, null);
      _EnableSSL_CheckedChanged(m_enableSSL, null);
    }

    #region Windows Form Designer generated code

    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Wires CheckedChanged for SSL, Auto network, Default port and Override, plus the OK click and
    /// the Load event. Setting Checked in code after this call runs those handlers whenever the
    /// value actually changes.
    /// </summary>
    private void InitializeComponent()
    {
      this.m_enableSSL = new System.Windows.Forms.CheckBox();
      this.m_cancelBtn = new System.Windows.Forms.Button();
      this.m_okBtn = new System.Windows.Forms.Button();
      this.m_name = new System.Windows.Forms.TextBox();
      this.m_nameLabel = new System.Windows.Forms.Label();
      this.m_acceptInvalidSSL = new System.Windows.Forms.CheckBox();
      this.m_categoryLabel = new System.Windows.Forms.Label();
      this.m_category = new System.Windows.Forms.ComboBox();
      this.m_network = new System.Windows.Forms.ComboBox();
      this.m_networkLabel = new System.Windows.Forms.Label();
      this.m_address = new System.Windows.Forms.TextBox();
      this.m_addressLabel = new System.Windows.Forms.Label();
      this.m_ports = new System.Windows.Forms.TextBox();
      this.m_portsLabel = new System.Windows.Forms.Label();
      this.m_password = new System.Windows.Forms.TextBox();
      this.m_passwordLabel = new System.Windows.Forms.Label();
      this.m_autoNetwork = new System.Windows.Forms.CheckBox();
      this.m_defaultPort = new System.Windows.Forms.CheckBox();
      this.m_helpBtn = new System.Windows.Forms.Button();
      this.m_autoUTF8 = new System.Windows.Forms.CheckBox();
      this.m_messageEncoderLabel = new System.Windows.Forms.Label();
      this.m_messageEncoder = new System.Windows.Forms.ComboBox();
      this.m_encodingGroupBox = new System.Windows.Forms.GroupBox();
      this.m_messageDecoderLabel = new System.Windows.Forms.Label();
      this.m_messageDecoder = new System.Windows.Forms.ComboBox();
      this.m_streamEncoding = new System.Windows.Forms.ComboBox();
      this.m_streamEncodingLabel = new System.Windows.Forms.Label();
      this.m_overrideEncoding = new System.Windows.Forms.CheckBox();
      this.m_sslGroupBox = new System.Windows.Forms.GroupBox();
      this.m_promtOnInvalidSSL = new System.Windows.Forms.CheckBox();
      this.m_encodingGroupBox.SuspendLayout();
      this.m_sslGroupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_enableSSL
      // 
      this.m_enableSSL.AutoSize = true;
      this.m_enableSSL.Location = new System.Drawing.Point(6, 0);
      this.m_enableSSL.Name = "m_enableSSL";
      this.m_enableSSL.Size = new System.Drawing.Size(82, 17);
      this.m_enableSSL.TabIndex = 16;
      this.m_enableSSL.Text = "Enable SSL";
      this.m_enableSSL.UseVisualStyleBackColor = true;
      this.m_enableSSL.CheckedChanged += new System.EventHandler(this._EnableSSL_CheckedChanged);
      // 
      // m_cancelBtn
      // 
      this.m_cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_cancelBtn.Location = new System.Drawing.Point(271, 377);
      this.m_cancelBtn.Name = "m_cancelBtn";
      this.m_cancelBtn.Size = new System.Drawing.Size(75, 23);
      this.m_cancelBtn.TabIndex = 23;
      this.m_cancelBtn.Text = "Cancel";
      this.m_cancelBtn.UseVisualStyleBackColor = true;
      // 
      // m_okBtn
      // 
      this.m_okBtn.Location = new System.Drawing.Point(190, 377);
      this.m_okBtn.Name = "m_okBtn";
      this.m_okBtn.Size = new System.Drawing.Size(75, 23);
      this.m_okBtn.TabIndex = 22;
      this.m_okBtn.Text = "OK";
      this.m_okBtn.UseVisualStyleBackColor = true;
      this.m_okBtn.Click += new System.EventHandler(this._OkButton_Click);
      // 
      // m_name
      // 
      this.m_name.Location = new System.Drawing.Point(82, 12);
      this.m_name.Name = "m_name";
      this.m_name.Size = new System.Drawing.Size(264, 20);
      this.m_name.TabIndex = 0;
      // 
      // m_nameLabel
      // 
      this.m_nameLabel.AutoSize = true;
      this.m_nameLabel.Location = new System.Drawing.Point(7, 15);
      this.m_nameLabel.Name = "m_nameLabel";
      this.m_nameLabel.Size = new System.Drawing.Size(35, 13);
      this.m_nameLabel.TabIndex = 23;
      this.m_nameLabel.Text = "Name";
      // 
      // m_acceptInvalidSSL
      // 
      this.m_acceptInvalidSSL.AutoSize = true;
      this.m_acceptInvalidSSL.Location = new System.Drawing.Point(9, 23);
      this.m_acceptInvalidSSL.Name = "m_acceptInvalidSSL";
      this.m_acceptInvalidSSL.Size = new System.Drawing.Size(165, 17);
      this.m_acceptInvalidSSL.TabIndex = 18;
      this.m_acceptInvalidSSL.Text = "Accept invalid SSL certificate";
      this.m_acceptInvalidSSL.UseVisualStyleBackColor = true;
      // 
      // m_categoryLabel
      // 
      this.m_categoryLabel.AutoSize = true;
      this.m_categoryLabel.Location = new System.Drawing.Point(7, 119);
      this.m_categoryLabel.Name = "m_categoryLabel";
      this.m_categoryLabel.Size = new System.Drawing.Size(49, 13);
      this.m_categoryLabel.TabIndex = 29;
      this.m_categoryLabel.Text = "Category";
      // 
      // m_category
      // 
      this.m_category.FormattingEnabled = true;
      this.m_category.Location = new System.Drawing.Point(82, 116);
      this.m_category.Name = "m_category";
      this.m_category.Size = new System.Drawing.Size(264, 21);
      this.m_category.TabIndex = 5;
      // 
      // m_network
      // 
      this.m_network.FormattingEnabled = true;
      this.m_network.Location = new System.Drawing.Point(82, 143);
      this.m_network.Name = "m_network";
      this.m_network.Size = new System.Drawing.Size(198, 21);
      this.m_network.TabIndex = 8;
      // 
      // m_networkLabel
      // 
      this.m_networkLabel.AutoSize = true;
      this.m_networkLabel.Location = new System.Drawing.Point(7, 146);
      this.m_networkLabel.Name = "m_networkLabel";
      this.m_networkLabel.Size = new System.Drawing.Size(47, 13);
      this.m_networkLabel.TabIndex = 31;
      this.m_networkLabel.Text = "Network";
      // 
      // m_address
      // 
      this.m_address.Location = new System.Drawing.Point(82, 38);
      this.m_address.Name = "m_address";
      this.m_address.Size = new System.Drawing.Size(264, 20);
      this.m_address.TabIndex = 1;
      // 
      // m_addressLabel
      // 
      this.m_addressLabel.AutoSize = true;
      this.m_addressLabel.Location = new System.Drawing.Point(7, 41);
      this.m_addressLabel.Name = "m_addressLabel";
      this.m_addressLabel.Size = new System.Drawing.Size(45, 13);
      this.m_addressLabel.TabIndex = 33;
      this.m_addressLabel.Text = "Address";
      // 
      // m_ports
      // 
      this.m_ports.Location = new System.Drawing.Point(82, 64);
      this.m_ports.Name = "m_ports";
      this.m_ports.Size = new System.Drawing.Size(198, 20);
      this.m_ports.TabIndex = 2;
      // 
      // m_portsLabel
      // 
      this.m_portsLabel.AutoSize = true;
      this.m_portsLabel.Location = new System.Drawing.Point(7, 67);
      this.m_portsLabel.Name = "m_portsLabel";
      this.m_portsLabel.Size = new System.Drawing.Size(31, 13);
      this.m_portsLabel.TabIndex = 35;
      this.m_portsLabel.Text = "Ports";
      // 
      // m_password
      // 
      this.m_password.Location = new System.Drawing.Point(82, 90);
      this.m_password.Name = "m_password";
      this.m_password.Size = new System.Drawing.Size(264, 20);
      this.m_password.TabIndex = 4;
      this.m_password.UseSystemPasswordChar = true;
      // 
      // m_passwordLabel
      // 
      this.m_passwordLabel.AutoSize = true;
      this.m_passwordLabel.Location = new System.Drawing.Point(7, 93);
      this.m_passwordLabel.Name = "m_passwordLabel";
      this.m_passwordLabel.Size = new System.Drawing.Size(53, 13);
      this.m_passwordLabel.TabIndex = 39;
      this.m_passwordLabel.Text = "Password";
      // 
      // m_autoNetwork
      // 
      this.m_autoNetwork.AutoSize = true;
      this.m_autoNetwork.Location = new System.Drawing.Point(286, 145);
      this.m_autoNetwork.Name = "m_autoNetwork";
      this.m_autoNetwork.Size = new System.Drawing.Size(48, 17);
      this.m_autoNetwork.TabIndex = 9;
      this.m_autoNetwork.Text = "Auto";
      this.m_autoNetwork.UseVisualStyleBackColor = true;
      this.m_autoNetwork.CheckedChanged += new System.EventHandler(this._AutoNetwork_CheckedChanged);
      // 
      // m_defaultPort
      // 
      this.m_defaultPort.AutoSize = true;
      this.m_defaultPort.Location = new System.Drawing.Point(286, 66);
      this.m_defaultPort.Name = "m_defaultPort";
      this.m_defaultPort.Size = new System.Drawing.Size(60, 17);
      this.m_defaultPort.TabIndex = 3;
      this.m_defaultPort.Text = "Default";
      this.m_defaultPort.UseVisualStyleBackColor = true;
      this.m_defaultPort.CheckedChanged += new System.EventHandler(this._DefaultPort_CheckedChanged);
      // 
      // m_helpBtn
      // 
      this.m_helpBtn.Enabled = false;
      this.m_helpBtn.Location = new System.Drawing.Point(10, 377);
      this.m_helpBtn.Name = "m_helpBtn";
      this.m_helpBtn.Size = new System.Drawing.Size(75, 23);
      this.m_helpBtn.TabIndex = 24;
      this.m_helpBtn.Text = "Help";
      this.m_helpBtn.UseVisualStyleBackColor = true;
      // 
      // m_autoUTF8
      // 
      this.m_autoUTF8.AutoSize = true;
      this.m_autoUTF8.Checked = true;
      this.m_autoUTF8.CheckState = System.Windows.Forms.CheckState.Checked;
      this.m_autoUTF8.Location = new System.Drawing.Point(9, 100);
      this.m_autoUTF8.Name = "m_autoUTF8";
      this.m_autoUTF8.Size = new System.Drawing.Size(113, 17);
      this.m_autoUTF8.TabIndex = 15;
      this.m_autoUTF8.Text = "Auto Detect UTF8";
      this.m_autoUTF8.UseVisualStyleBackColor = true;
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
      // m_messageEncoder
      // 
      this.m_messageEncoder.Enabled = false;
      this.m_messageEncoder.FormattingEnabled = true;
      this.m_messageEncoder.Location = new System.Drawing.Point(114, 19);
      this.m_messageEncoder.Name = "m_messageEncoder";
      this.m_messageEncoder.Size = new System.Drawing.Size(216, 21);
      this.m_messageEncoder.TabIndex = 12;
      // 
      // m_encodingGroupBox
      // 
      this.m_encodingGroupBox.Controls.Add(this.m_messageDecoderLabel);
      this.m_encodingGroupBox.Controls.Add(this.m_messageDecoder);
      this.m_encodingGroupBox.Controls.Add(this.m_streamEncoding);
      this.m_encodingGroupBox.Controls.Add(this.m_streamEncodingLabel);
      this.m_encodingGroupBox.Controls.Add(this.m_overrideEncoding);
      this.m_encodingGroupBox.Controls.Add(this.m_messageEncoderLabel);
      this.m_encodingGroupBox.Controls.Add(this.m_autoUTF8);
      this.m_encodingGroupBox.Controls.Add(this.m_messageEncoder);
      this.m_encodingGroupBox.Location = new System.Drawing.Point(10, 170);
      this.m_encodingGroupBox.Name = "m_encodingGroupBox";
      this.m_encodingGroupBox.Size = new System.Drawing.Size(336, 125);
      this.m_encodingGroupBox.TabIndex = 11;
      this.m_encodingGroupBox.TabStop = false;
      // 
      // m_messageDecoderLabel
      // 
      this.m_messageDecoderLabel.AutoSize = true;
      this.m_messageDecoderLabel.Location = new System.Drawing.Point(6, 49);
      this.m_messageDecoderLabel.Name = "m_messageDecoderLabel";
      this.m_messageDecoderLabel.Size = new System.Drawing.Size(94, 13);
      this.m_messageDecoderLabel.TabIndex = 56;
      this.m_messageDecoderLabel.Text = "Message Decoder";
      // 
      // m_messageDecoder
      // 
      this.m_messageDecoder.Enabled = false;
      this.m_messageDecoder.FormattingEnabled = true;
      this.m_messageDecoder.Location = new System.Drawing.Point(114, 46);
      this.m_messageDecoder.Name = "m_messageDecoder";
      this.m_messageDecoder.Size = new System.Drawing.Size(216, 21);
      this.m_messageDecoder.TabIndex = 13;
      // 
      // m_streamEncoding
      // 
      this.m_streamEncoding.Enabled = false;
      this.m_streamEncoding.FormattingEnabled = true;
      this.m_streamEncoding.Location = new System.Drawing.Point(114, 73);
      this.m_streamEncoding.Name = "m_streamEncoding";
      this.m_streamEncoding.Size = new System.Drawing.Size(216, 21);
      this.m_streamEncoding.TabIndex = 14;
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
      // m_overrideEncoding
      // 
      this.m_overrideEncoding.AutoSize = true;
      this.m_overrideEncoding.Location = new System.Drawing.Point(6, 0);
      this.m_overrideEncoding.Name = "m_overrideEncoding";
      this.m_overrideEncoding.Size = new System.Drawing.Size(151, 17);
      this.m_overrideEncoding.TabIndex = 10;
      this.m_overrideEncoding.Text = "Override Identity Encoding";
      this.m_overrideEncoding.UseVisualStyleBackColor = true;
      this.m_overrideEncoding.CheckedChanged += new System.EventHandler(this._OverrideEncoding_CheckedChanged);
      // 
      // m_sslGroupBox
      // 
      this.m_sslGroupBox.Controls.Add(this.m_promtOnInvalidSSL);
      this.m_sslGroupBox.Controls.Add(this.m_enableSSL);
      this.m_sslGroupBox.Controls.Add(this.m_acceptInvalidSSL);
      this.m_sslGroupBox.Location = new System.Drawing.Point(10, 301);
      this.m_sslGroupBox.Name = "m_sslGroupBox";
      this.m_sslGroupBox.Size = new System.Drawing.Size(336, 70);
      this.m_sslGroupBox.TabIndex = 17;
      this.m_sslGroupBox.TabStop = false;
      // 
      // m_promtOnInvalidSSL
      // 
      this.m_promtOnInvalidSSL.AutoSize = true;
      this.m_promtOnInvalidSSL.Checked = true;
      this.m_promtOnInvalidSSL.CheckState = System.Windows.Forms.CheckState.Checked;
      this.m_promtOnInvalidSSL.Location = new System.Drawing.Point(9, 46);
      this.m_promtOnInvalidSSL.Name = "m_promtOnInvalidSSL";
      this.m_promtOnInvalidSSL.Size = new System.Drawing.Size(173, 17);
      this.m_promtOnInvalidSSL.TabIndex = 19;
      this.m_promtOnInvalidSSL.Text = "Promt on invalid SSL certificate";
      this.m_promtOnInvalidSSL.UseVisualStyleBackColor = true;
      // 
      // EditServer
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.m_cancelBtn;
      this.ClientSize = new System.Drawing.Size(358, 412);
      this.Controls.Add(this.m_sslGroupBox);
      this.Controls.Add(this.m_encodingGroupBox);
      this.Controls.Add(this.m_helpBtn);
      this.Controls.Add(this.m_defaultPort);
      this.Controls.Add(this.m_autoNetwork);
      this.Controls.Add(this.m_password);
      this.Controls.Add(this.m_passwordLabel);
      this.Controls.Add(this.m_ports);
      this.Controls.Add(this.m_portsLabel);
      this.Controls.Add(this.m_address);
      this.Controls.Add(this.m_addressLabel);
      this.Controls.Add(this.m_network);
      this.Controls.Add(this.m_networkLabel);
      this.Controls.Add(this.m_category);
      this.Controls.Add(this.m_categoryLabel);
      this.Controls.Add(this.m_cancelBtn);
      this.Controls.Add(this.m_okBtn);
      this.Controls.Add(this.m_name);
      this.Controls.Add(this.m_nameLabel);
      this.Name = "EditServer";
      this.Text = "EditServer";
      this.Load += new System.EventHandler(this.EditServer_Load);
      this.m_encodingGroupBox.ResumeLayout(false);
      this.m_encodingGroupBox.PerformLayout();
      this.m_sslGroupBox.ResumeLayout(false);
      this.m_sslGroupBox.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    private System.Windows.Forms.CheckBox m_enableSSL;
    private System.Windows.Forms.Button m_cancelBtn;
    private System.Windows.Forms.Button m_okBtn;
    private System.Windows.Forms.TextBox m_name;
    private System.Windows.Forms.Label m_nameLabel;
    private System.Windows.Forms.Label m_categoryLabel;
    private System.Windows.Forms.ComboBox m_category;
    private System.Windows.Forms.ComboBox m_network;
    private System.Windows.Forms.Label m_networkLabel;
    private System.Windows.Forms.TextBox m_address;
    private System.Windows.Forms.Label m_addressLabel;
    private System.Windows.Forms.TextBox m_ports;
    private System.Windows.Forms.Label m_portsLabel;
    private System.Windows.Forms.TextBox m_password;
    private System.Windows.Forms.Label m_passwordLabel;
    private System.Windows.Forms.CheckBox m_autoNetwork;
    private System.Windows.Forms.CheckBox m_defaultPort;
    private System.Windows.Forms.Button m_helpBtn;
    private System.Windows.Forms.CheckBox m_acceptInvalidSSL;
    private System.Windows.Forms.CheckBox m_autoUTF8;
    private System.Windows.Forms.Label m_messageEncoderLabel;
    private System.Windows.Forms.ComboBox m_messageEncoder;
    private System.Windows.Forms.GroupBox m_encodingGroupBox;
    private System.Windows.Forms.ComboBox m_streamEncoding;
    private System.Windows.Forms.Label m_streamEncodingLabel;
    private System.Windows.Forms.CheckBox m_overrideEncoding;
    private System.Windows.Forms.GroupBox m_sslGroupBox;
    private System.Windows.Forms.CheckBox m_promtOnInvalidSSL;
    private System.Windows.Forms.Label m_messageDecoderLabel;
    private System.Windows.Forms.ComboBox m_messageDecoder;
    #endregion

    /// <summary>
    /// The identity given to every Server built by CreateServer: fresh for a new entry, copied from
    /// the edited Server otherwise.
    /// </summary>
    private Guid m_guid;
    /// <summary>
    /// Decides in InitLang whether the title is the new-server title or the edit title, which
    /// includes the name.
    /// </summary>
    private bool m_new;
  }
}
