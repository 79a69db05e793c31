/*
 * A settings page that shows the network connection options (custom incoming ports, public IP,
 * bind IP, UPnP and preferred network family) and moves them between its controls and a settings
 * profile. LoadInternal reads each value with a fallback and then matches every input's Enabled
 * state to its checkbox. SaveInternal writes every value back as a string. While the user edits,
 * the CheckedChanged handlers apply the same enabling rule. LoadLanguage replaces the designer
 * captions with translated text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace LannoDor.Options.Connection
{
	public class Connection : OptionsControl
	{
		/// <summary>
		/// InitializeComponent creates every m_ control, so LoadLanguage, LoadInternal and
		/// SaveInternal find null fields until it has run.
		/// </summary>
		public Connection(OptionsForm form) : base(form)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child components are disposed only on an explicit Dispose; the base call runs in
			// both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public override void LoadLanguage()
		{
			this.Text = Lang.GetString("Connection");
			m_enableUPNP.Text = Lang.GetString("Enable %1", "UPNP");
			m_portsExampleLabel.Text = Lang.GetString("Example: %1", "10000-12000, 15000, 9999");
			m_ipAddressLabel.Text = Lang.GetString("IP address");
			m_ipAddress2Label.Text = Lang.GetString("IP address");
			m_portsLabel.Text = Lang.GetString("Ports");
			m_useCustomIncomingPorts.Text = Lang.GetString("Only use these ports for incoming connections");
			m_useCustomIP.Text = Lang.GetString("Bind sockets to this IP address");
			m_useCustomPublicIP.Text = Lang.GetString("Use custom public IP address");
			m_usePreferedNetwork.Text = Lang.GetString("Prefered network protocol");
			m_preferedNetLabel.Text = Lang.GetString("Protocol");
			base.LoadLanguage();
		}

		protected override void LoadInternal(LannoDor.Settings.Profile profile)
		{
			m_useCustomIncomingPorts.Checked = profile.GetBool("Net.UseCustomIncomingPorts", false);
			m_customIncomingPorts.Text = profile.GetString("Net.CustomIncomingPorts", "10000-15000");

			m_useCustomPublicIP.Checked = profile.GetBool("Net.UseCustomPublicIP");
			m_customPublicIP.Text = profile.GetString("Net.CustomPublicIP", System.Net.IPAddress.Any.ToString());

			m_useCustomIP.Checked = profile.GetBool("Net.UseCustomBindToIP");
			m_customIP.Text = profile.GetString("Net.CustomBindToIP", System.Net.IPAddress.Any.ToString());

			m_enableUPNP.Checked = profile.GetBool("Net.EnableUPNP", false);

			m_usePreferedNetwork.Checked = profile.GetBool("Net.UsePreferedNetwork", false);
			string prefered = profile.GetString("Net.PreferedNetwork");
			// The stored value is the item's display text. A missing value selects item 0, "IPv4
			// then IPv6". Text that matches no item gives IndexOf -1, which leaves the list with
			// no selection.
			m_preferedNetwork.SelectedIndex = (prefered != null) ? m_preferedNetwork.Items.IndexOf(prefered) : 0;

			// These lines are needed because CheckedChanged fires only when Checked actually
			// changes. If a loaded value equals the current state, the handlers do not run and the
			// inputs would keep a stale Enabled state.
			m_customIncomingPorts.Enabled = m_useCustomIncomingPorts.Checked;
			m_customPublicIP.Enabled = m_useCustomPublicIP.Checked;
			m_customIP.Enabled = m_useCustomIP.Checked;
			m_preferedNetwork.Enabled = m_usePreferedNetwork.Checked;
		}

		protected override void SaveInternal(LannoDor.Settings.Profile profile)
		{
			// Booleans are stored as the text bool.ToString() produces, "True" or "False".
			profile.SetString("Net.UseCustomIncomingPorts", m_useCustomIncomingPorts.Checked.ToString());
			profile.SetString("Net.CustomIncomingPorts", m_customIncomingPorts.Text);

			profile.SetString("Net.UseCustomPublicIP", m_useCustomPublicIP.Checked.ToString());
			profile.SetString("Net.CustomPublicIP", m_customPublicIP.Text);

			profile.SetString("Net.UseCustomBindToIP", m_useCustomIP.Checked.ToString());
			profile.SetString("Net.CustomBindToIP", m_customIP.Text);

			profile.SetString("Net.EnableUPNP", m_enableUPNP.Checked.ToString());

			profile.SetString("Net.UsePreferedNetwork", m_usePreferedNetwork.Checked.ToString());
			// The display text is saved rather than the index, so renaming an item in the designer
			// list makes older stored values match nothing at load.
			profile.SetString("Net.PreferedNetwork", m_preferedNetwork.Text);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_useCustomIncomingPorts = new System.Windows.Forms.CheckBox();
			this.m_customIncomingPorts = new System.Windows.Forms.TextBox();
			this.m_enableUPNP = new System.Windows.Forms.CheckBox();
			this.m_portsExampleLabel = new System.Windows.Forms.Label();
			this.m_portsLabel = new System.Windows.Forms.Label();
			this.m_useCustomIP = new System.Windows.Forms.CheckBox();
			this.m_ipAddressLabel = new System.Windows.Forms.Label();
			this.m_customIP = new System.Windows.Forms.TextBox();
			this.m_ipAddress2Label = new System.Windows.Forms.Label();
			this.m_customPublicIP = new System.Windows.Forms.TextBox();
			this.m_useCustomPublicIP = new System.Windows.Forms.CheckBox();
			this.m_usePreferedNetwork = new System.Windows.Forms.CheckBox();
			this.m_preferedNetwork = new System.Windows.Forms.ComboBox();
			this.m_preferedNetLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_useCustomIncomingPorts
			// 
			this.m_useCustomIncomingPorts.AutoSize = true;
			this.m_useCustomIncomingPorts.Location = new System.Drawing.Point(3, 3);
			this.m_useCustomIncomingPorts.Name = "m_useCustomIncomingPorts";
			this.m_useCustomIncomingPorts.Size = new System.Drawing.Size(243, 17);
			this.m_useCustomIncomingPorts.TabIndex = 1;
			this.m_useCustomIncomingPorts.Text = "Only use these ports for incoming connections";
			this.m_useCustomIncomingPorts.UseVisualStyleBackColor = true;
			this.m_useCustomIncomingPorts.CheckedChanged += new System.EventHandler(_UseCustomIncomingPorts_CheckedChanged);
			// 
			// m_customIncomingPorts
			// 
			this.m_customIncomingPorts.Location = new System.Drawing.Point(70, 26);
			this.m_customIncomingPorts.Name = "m_customIncomingPorts";
			this.m_customIncomingPorts.Size = new System.Drawing.Size(290, 20);
			this.m_customIncomingPorts.TabIndex = 2;
			// 
			// m_enableUPNP
			// 
			this.m_enableUPNP.AutoSize = true;
			this.m_enableUPNP.Enabled = false;
			this.m_enableUPNP.Location = new System.Drawing.Point(3, 270);
			this.m_enableUPNP.Name = "m_enableUPNP";
			this.m_enableUPNP.Size = new System.Drawing.Size(174, 17);
			this.m_enableUPNP.TabIndex = 7;
			this.m_enableUPNP.Text = "Enable Universal Plug and Play";
			this.m_enableUPNP.UseVisualStyleBackColor = true;
			// 
			// m_portsExampleLabel
			// 
			this.m_portsExampleLabel.AutoSize = true;
			this.m_portsExampleLabel.Location = new System.Drawing.Point(67, 49);
			this.m_portsExampleLabel.Name = "m_portsExampleLabel";
			this.m_portsExampleLabel.Size = new System.Drawing.Size(47, 13);
			this.m_portsExampleLabel.TabIndex = 4;
			this.m_portsExampleLabel.Text = "Example";
			// 
			// m_portsLabel
			// 
			this.m_portsLabel.AutoSize = true;
			this.m_portsLabel.Location = new System.Drawing.Point(3, 29);
			this.m_portsLabel.Name = "m_portsLabel";
			this.m_portsLabel.Size = new System.Drawing.Size(31, 13);
			this.m_portsLabel.TabIndex = 5;
			this.m_portsLabel.Text = "Ports";
			// 
			// m_useCustomIP
			// 
			this.m_useCustomIP.AutoSize = true;
			this.m_useCustomIP.Location = new System.Drawing.Point(6, 206);
			this.m_useCustomIP.Name = "m_useCustomIP";
			this.m_useCustomIP.Size = new System.Drawing.Size(171, 17);
			this.m_useCustomIP.TabIndex = 5;
			this.m_useCustomIP.Text = "Bind sockets to this IP address";
			this.m_useCustomIP.UseVisualStyleBackColor = true;
			this.m_useCustomIP.CheckedChanged += new System.EventHandler(_UseCustomIP_CheckedChanged);
			// 
			// m_ipAddressLabel
			// 
			this.m_ipAddressLabel.AutoSize = true;
			this.m_ipAddressLabel.Location = new System.Drawing.Point(6, 165);
			this.m_ipAddressLabel.Name = "m_ipAddressLabel";
			this.m_ipAddressLabel.Size = new System.Drawing.Size(58, 13);
			this.m_ipAddressLabel.TabIndex = 8;
			this.m_ipAddressLabel.Text = "IP Address";
			// 
			// m_customIP
			// 
			this.m_customIP.Location = new System.Drawing.Point(70, 229);
			this.m_customIP.Name = "m_customIP";
			this.m_customIP.Size = new System.Drawing.Size(290, 20);
			this.m_customIP.TabIndex = 6;
			// 
			// m_ipAddress2Label
			// 
			this.m_ipAddress2Label.AutoSize = true;
			this.m_ipAddress2Label.Location = new System.Drawing.Point(3, 232);
			this.m_ipAddress2Label.Name = "m_ipAddress2Label";
			this.m_ipAddress2Label.Size = new System.Drawing.Size(58, 13);
			this.m_ipAddress2Label.TabIndex = 11;
			this.m_ipAddress2Label.Text = "IP Address";
			// 
			// m_customPublicIP
			// 
			this.m_customPublicIP.Location = new System.Drawing.Point(70, 162);
			this.m_customPublicIP.Name = "m_customPublicIP";
			this.m_customPublicIP.Size = new System.Drawing.Size(290, 20);
			this.m_customPublicIP.TabIndex = 4;
			// 
			// m_useCustomPublicIP
			// 
			this.m_useCustomPublicIP.AutoSize = true;
			this.m_useCustomPublicIP.Location = new System.Drawing.Point(6, 139);
			this.m_useCustomPublicIP.Name = "m_useCustomPublicIP";
			this.m_useCustomPublicIP.Size = new System.Drawing.Size(148, 17);
			this.m_useCustomPublicIP.TabIndex = 3;
			this.m_useCustomPublicIP.Text = "Use this public IP address";
			this.m_useCustomPublicIP.UseVisualStyleBackColor = true;
			this.m_useCustomPublicIP.CheckedChanged += new System.EventHandler(_UseCustomPublicIP_CheckedChanged);
			// 
			// m_usePreferedNetwork
			// 
			this.m_usePreferedNetwork.AutoSize = true;
			this.m_usePreferedNetwork.Location = new System.Drawing.Point(6, 77);
			this.m_usePreferedNetwork.Name = "m_usePreferedNetwork";
			this.m_usePreferedNetwork.Size = new System.Drawing.Size(136, 17);
			this.m_usePreferedNetwork.TabIndex = 12;
			this.m_usePreferedNetwork.Text = "Prefered network family";
			this.m_usePreferedNetwork.UseVisualStyleBackColor = true;
			this.m_usePreferedNetwork.CheckedChanged += new System.EventHandler(m_usePreferedNetwork_CheckedChanged);
			// 
			// m_preferedNetwork
			// 
			this.m_preferedNetwork.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_preferedNetwork.FormattingEnabled = true;
			this.m_preferedNetwork.Items.AddRange(new object[] {
            "IPv4 then IPv6",
            "IPv6 then IPv4",
            "IPv4 only",
            "IPv6 only"});
			this.m_preferedNetwork.Location = new System.Drawing.Point(70, 100);
			this.m_preferedNetwork.Name = "m_preferedNetwork";
			this.m_preferedNetwork.Size = new System.Drawing.Size(290, 21);
			this.m_preferedNetwork.TabIndex = 13;
			// 
			// m_preferedNetLabel
			// 
			this.m_preferedNetLabel.AutoSize = true;
			this.m_preferedNetLabel.Location = new System.Drawing.Point(6, 103);
			this.m_preferedNetLabel.Name = "m_preferedNetLabel";
			this.m_preferedNetLabel.Size = new System.Drawing.Size(36, 13);
			this.m_preferedNetLabel.TabIndex = 14;
			this.m_preferedNetLabel.Text = "Family";
			// 
			// Connection
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.m_preferedNetLabel);
			this.Controls.Add(this.m_preferedNetwork);
			this.Controls.Add(this.m_usePreferedNetwork);
			this.Controls.Add(this.m_ipAddress2Label);
			this.Controls.Add(this.m_customPublicIP);
			this.Controls.Add(this.m_useCustomPublicIP);
			this.Controls.Add(this.m_ipAddressLabel);
			this.Controls.Add(this.m_customIP);
			this.Controls.Add(this.m_useCustomIP);
			this.Controls.Add(this.m_portsLabel);
			this.Controls.Add(this.m_portsExampleLabel);
			this.Controls.Add(this.m_enableUPNP);
			this.Controls.Add(this.m_customIncomingPorts);
			this.Controls.Add(this.m_useCustomIncomingPorts);
			this.Name = "Connection";
			this.Size = new System.Drawing.Size(452, 446);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion // Windows Form Designer generated code

		/// <summary>
		/// Each of these handlers enables an input only while its checkbox is ticked. LoadInternal
		/// repeats the same rule for the initial state.
		/// </summary>
		private void _UseCustomIncomingPorts_CheckedChanged(object sender, EventArgs e)
		{
			m_customIncomingPorts.Enabled = m_useCustomIncomingPorts.Checked;
		}

		private void _UseCustomIP_CheckedChanged(object sender, EventArgs e)
		{
			m_customIP.Enabled = m_useCustomIP.Checked;
		}

		private void _UseCustomPublicIP_CheckedChanged(object sender, EventArgs e)
		{
			m_customPublicIP.Enabled = m_useCustomPublicIP.Checked;
		}

		private void m_usePreferedNetwork_CheckedChanged(object sender, EventArgs e)
		{
			m_preferedNetwork.Enabled = m_usePreferedNetwork.Checked;
		}

		private IContainer components = null;
		private System.Windows.Forms.CheckBox m_useCustomIncomingPorts;
		private System.Windows.Forms.TextBox m_customIncomingPorts;
		private System.Windows.Forms.CheckBox m_enableUPNP;
		private System.Windows.Forms.Label m_portsExampleLabel;
		private System.Windows.Forms.Label m_portsLabel;
		private System.Windows.Forms.CheckBox m_useCustomIP;
		private System.Windows.Forms.Label m_ipAddressLabel;
		private System.Windows.Forms.TextBox m_customIP;
		private System.Windows.Forms.Label m_ipAddress2Label;
		private System.Windows.Forms.TextBox m_customPublicIP;
		private System.Windows.Forms.CheckBox m_useCustomPublicIP;
		private System.Windows.Forms.CheckBox m_usePreferedNetwork;
		private System.Windows.Forms.ComboBox m_preferedNetwork;
		private System.Windows.Forms.Label m_preferedNetLabel;
	}
}
