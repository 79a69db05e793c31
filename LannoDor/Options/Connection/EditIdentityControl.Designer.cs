namespace LannoDor.Options.Connection {
	partial class EditIdentityControl {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.m_x509CertificateBox = new System.Windows.Forms.GroupBox();
            this.m_x509CertLabel = new System.Windows.Forms.Label();
            this.m_x509Certs = new System.Windows.Forms.ComboBox();
            this.m_useX509Cert = new System.Windows.Forms.CheckBox();
            this.m_encodingGroupBox = new System.Windows.Forms.GroupBox();
            this.m_messageDecoderLabel = new System.Windows.Forms.Label();
            this.m_messageDecoder = new System.Windows.Forms.ComboBox();
            this.m_streamEncodingLabel = new System.Windows.Forms.Label();
            this.m_overrideEncoding = new System.Windows.Forms.CheckBox();
            this.m_messageEncoderLabel = new System.Windows.Forms.Label();
            this.m_autoUTF8 = new System.Windows.Forms.CheckBox();
            this.m_messageEncoder = new System.Windows.Forms.ComboBox();
            this.m_streamEncoding = new System.Windows.Forms.ComboBox();
            this.m_realName = new System.Windows.Forms.TextBox();
            this.m_realNameLabel = new System.Windows.Forms.Label();
            this.m_userName = new System.Windows.Forms.TextBox();
            this.m_userNameLabel = new System.Windows.Forms.Label();
            this.m_nickNames = new System.Windows.Forms.TextBox();
            this.m_nickNamesLabel = new System.Windows.Forms.Label();
            this.m_x509CertificateBox.SuspendLayout();
            this.m_encodingGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_x509CertificateBox
            // 
            this.m_x509CertificateBox.Controls.Add(this.m_x509CertLabel);
            this.m_x509CertificateBox.Controls.Add(this.m_x509Certs);
            this.m_x509CertificateBox.Controls.Add(this.m_useX509Cert);
            this.m_x509CertificateBox.Location = new System.Drawing.Point(2, 264);
            this.m_x509CertificateBox.Name = "m_x509CertificateBox";
            this.m_x509CertificateBox.Size = new System.Drawing.Size(337, 48);
            this.m_x509CertificateBox.TabIndex = 21;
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
            this.m_x509Certs.Location = new System.Drawing.Point(124, 19);
            this.m_x509Certs.Name = "m_x509Certs";
            this.m_x509Certs.Size = new System.Drawing.Size(207, 21);
            this.m_x509Certs.TabIndex = 54;
            // 
            // m_useX509Cert
            // 
            this.m_useX509Cert.AutoSize = true;
            this.m_useX509Cert.BackColor = System.Drawing.SystemColors.Control;
            this.m_useX509Cert.Location = new System.Drawing.Point(7, 0);
            this.m_useX509Cert.Name = "m_useX509Cert";
            this.m_useX509Cert.Size = new System.Drawing.Size(221, 17);
            this.m_useX509Cert.TabIndex = 5;
            this.m_useX509Cert.Text = "Use X509 certificate for SSL connections";
            this.m_useX509Cert.UseVisualStyleBackColor = true;
            this.m_useX509Cert.CheckedChanged += new System.EventHandler(this.m_useX509Cert_CheckedChanged);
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
            this.m_encodingGroupBox.Location = new System.Drawing.Point(3, 131);
            this.m_encodingGroupBox.Name = "m_encodingGroupBox";
            this.m_encodingGroupBox.Size = new System.Drawing.Size(336, 127);
            this.m_encodingGroupBox.TabIndex = 19;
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
            this.m_messageDecoder.Location = new System.Drawing.Point(123, 46);
            this.m_messageDecoder.Name = "m_messageDecoder";
            this.m_messageDecoder.Size = new System.Drawing.Size(207, 21);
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
            // m_overrideEncoding
            // 
            this.m_overrideEncoding.AutoSize = true;
            this.m_overrideEncoding.BackColor = System.Drawing.SystemColors.Control;
            this.m_overrideEncoding.Location = new System.Drawing.Point(6, 0);
            this.m_overrideEncoding.Name = "m_overrideEncoding";
            this.m_overrideEncoding.Size = new System.Drawing.Size(151, 17);
            this.m_overrideEncoding.TabIndex = 4;
            this.m_overrideEncoding.Text = "Override Default Encoding";
            this.m_overrideEncoding.UseVisualStyleBackColor = true;
            this.m_overrideEncoding.CheckedChanged += new System.EventHandler(this.m_overrideEncoding_CheckedChanged);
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
            this.m_messageEncoder.Location = new System.Drawing.Point(123, 19);
            this.m_messageEncoder.Name = "m_messageEncoder";
            this.m_messageEncoder.Size = new System.Drawing.Size(207, 21);
            this.m_messageEncoder.TabIndex = 6;
            // 
            // m_streamEncoding
            // 
            this.m_streamEncoding.Enabled = false;
            this.m_streamEncoding.FormattingEnabled = true;
            this.m_streamEncoding.Location = new System.Drawing.Point(123, 73);
            this.m_streamEncoding.Name = "m_streamEncoding";
            this.m_streamEncoding.Size = new System.Drawing.Size(207, 21);
            this.m_streamEncoding.TabIndex = 8;
            // 
            // m_realName
            // 
            this.m_realName.Location = new System.Drawing.Point(99, 105);
            this.m_realName.Name = "m_realName";
            this.m_realName.Size = new System.Drawing.Size(240, 20);
            this.m_realName.TabIndex = 16;
            // 
            // m_realNameLabel
            // 
            this.m_realNameLabel.AutoSize = true;
            this.m_realNameLabel.Location = new System.Drawing.Point(3, 108);
            this.m_realNameLabel.Name = "m_realNameLabel";
            this.m_realNameLabel.Size = new System.Drawing.Size(60, 13);
            this.m_realNameLabel.TabIndex = 20;
            this.m_realNameLabel.Text = "Real Name";
            // 
            // m_userName
            // 
            this.m_userName.Location = new System.Drawing.Point(99, 79);
            this.m_userName.Name = "m_userName";
            this.m_userName.Size = new System.Drawing.Size(240, 20);
            this.m_userName.TabIndex = 15;
            // 
            // m_userNameLabel
            // 
            this.m_userNameLabel.AutoSize = true;
            this.m_userNameLabel.Location = new System.Drawing.Point(3, 82);
            this.m_userNameLabel.Name = "m_userNameLabel";
            this.m_userNameLabel.Size = new System.Drawing.Size(55, 13);
            this.m_userNameLabel.TabIndex = 18;
            this.m_userNameLabel.Text = "Username";
            // 
            // m_nickNames
            // 
            this.m_nickNames.Location = new System.Drawing.Point(99, 5);
            this.m_nickNames.Multiline = true;
            this.m_nickNames.Name = "m_nickNames";
            this.m_nickNames.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.m_nickNames.Size = new System.Drawing.Size(240, 68);
            this.m_nickNames.TabIndex = 14;
            // 
            // m_nickNamesLabel
            // 
            this.m_nickNamesLabel.AutoSize = true;
            this.m_nickNamesLabel.Location = new System.Drawing.Point(3, 8);
            this.m_nickNamesLabel.Name = "m_nickNamesLabel";
            this.m_nickNamesLabel.Size = new System.Drawing.Size(60, 13);
            this.m_nickNamesLabel.TabIndex = 17;
            this.m_nickNamesLabel.Text = "Nicknames";
            // 
            // EditIdentityControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_x509CertificateBox);
            this.Controls.Add(this.m_encodingGroupBox);
            this.Controls.Add(this.m_realName);
            this.Controls.Add(this.m_realNameLabel);
            this.Controls.Add(this.m_userName);
            this.Controls.Add(this.m_userNameLabel);
            this.Controls.Add(this.m_nickNames);
            this.Controls.Add(this.m_nickNamesLabel);
            this.Name = "EditIdentityControl";
            this.Size = new System.Drawing.Size(341, 314);
            this.m_x509CertificateBox.ResumeLayout(false);
            this.m_x509CertificateBox.PerformLayout();
            this.m_encodingGroupBox.ResumeLayout(false);
            this.m_encodingGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
        private System.Windows.Forms.GroupBox m_x509CertificateBox;
        private System.Windows.Forms.Label m_x509CertLabel;
        private System.Windows.Forms.ComboBox m_x509Certs;
        private System.Windows.Forms.CheckBox m_useX509Cert;
        private System.Windows.Forms.GroupBox m_encodingGroupBox;
        private System.Windows.Forms.Label m_messageDecoderLabel;
        private System.Windows.Forms.ComboBox m_messageDecoder;
        private System.Windows.Forms.Label m_streamEncodingLabel;
        private System.Windows.Forms.CheckBox m_overrideEncoding;
        private System.Windows.Forms.Label m_messageEncoderLabel;
        private System.Windows.Forms.CheckBox m_autoUTF8;
        private System.Windows.Forms.ComboBox m_messageEncoder;
        private System.Windows.Forms.ComboBox m_streamEncoding;
        private System.Windows.Forms.TextBox m_realName;
        private System.Windows.Forms.Label m_realNameLabel;
        private System.Windows.Forms.TextBox m_userName;
        private System.Windows.Forms.Label m_userNameLabel;
        private System.Windows.Forms.TextBox m_nickNames;
        private System.Windows.Forms.Label m_nickNamesLabel;
	}
}
