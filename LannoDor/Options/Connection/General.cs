/*
 * An options page that shows four connection settings as number spinners. LoadInternal fills them
 * from a settings profile under Net.* keys, and SaveInternal writes the same keys back as whole
 * numbers.
 */
using System.Windows.Forms;

namespace LannoDor.Options.Connection
{
	public class General : OptionsControl
	{
		public General(OptionsForm form) : base(form)
		{
			InitializeComponent();
		}

		public override void LoadLanguage()
		{
			Text = Lang.GetString("General");
			base.LoadLanguage();
		}

		protected override void LoadInternal(Settings.Profile profile)
		{
			// Each call passes the profile key and a fallback number: 30 for the reconnect limit
			// and 10 for the delay. The designer caps these spinners at 1000 and 300.
			SetUpDown(m_reconnectLimit, "Net.ConnectLimit", 30, profile);
			SetUpDown(m_reconnectDelay, "Net.ReconnectDelay", 10, profile);
			
			// The fallbacks 300 and 120 equal the Value the designer gives each spinner. They lie
			// inside the designer ranges of 60 to 1000 and 30 to 1000.
			SetUpDown(m_readTimeout, "Net.SocketReadTimeout", 300, profile);
			SetUpDown(m_writeTimeout, "Net.SocketWriteTimeout", 120, profile);
		}

		protected override void SaveInternal(Settings.Profile profile)
		{
			// The keys must stay identical to those read in LoadInternal. Casting Value to int
			// drops any fraction.
			profile.SetString("Net.ConnectLimit", (int)m_reconnectLimit.Value);
			profile.SetString("Net.ReconnectDelay", (int)m_reconnectDelay.Value);
			
			profile.SetString("Net.SocketReadTimeout", (int)m_readTimeout.Value);
			profile.SetString("Net.SocketWriteTimeout", (int)m_writeTimeout.Value);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.m_reconnectLimitLabel = new System.Windows.Forms.Label();
			this.m_reconnectLimit = new System.Windows.Forms.NumericUpDown();
			this.m_reconnectDelayLabel = new System.Windows.Forms.Label();
			this.m_reconnectDelay = new System.Windows.Forms.NumericUpDown();
			this.m_readTimeout = new System.Windows.Forms.NumericUpDown();
			this.m_readTimeoutLabel = new System.Windows.Forms.Label();
			this.m_writeTimeoutLabel = new System.Windows.Forms.Label();
			this.m_writeTimeout = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			((System.ComponentModel.ISupportInitialize)(this.m_reconnectLimit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_reconnectDelay)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_readTimeout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_writeTimeout)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_reconnectLimitLabel
			// 
			this.m_reconnectLimitLabel.AutoSize = true;
			this.m_reconnectLimitLabel.Location = new System.Drawing.Point(6, 16);
			this.m_reconnectLimitLabel.Name = "m_reconnectLimitLabel";
			this.m_reconnectLimitLabel.Size = new System.Drawing.Size(80, 13);
			this.m_reconnectLimitLabel.TabIndex = 0;
			this.m_reconnectLimitLabel.Text = "Reconnect limit";
			// 
			// m_reconnectLimit
			// 
			this.m_reconnectLimit.Location = new System.Drawing.Point(105, 14);
			this.m_reconnectLimit.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.m_reconnectLimit.Name = "m_reconnectLimit";
			this.m_reconnectLimit.Size = new System.Drawing.Size(120, 20);
			this.m_reconnectLimit.TabIndex = 2;
			// 
			// m_reconnectDelayLabel
			// 
			this.m_reconnectDelayLabel.AutoSize = true;
			this.m_reconnectDelayLabel.Location = new System.Drawing.Point(6, 42);
			this.m_reconnectDelayLabel.Name = "m_reconnectDelayLabel";
			this.m_reconnectDelayLabel.Size = new System.Drawing.Size(88, 13);
			this.m_reconnectDelayLabel.TabIndex = 0;
			this.m_reconnectDelayLabel.Text = "Reconnect delay";
			// 
			// m_reconnectDelay
			// 
			this.m_reconnectDelay.Location = new System.Drawing.Point(105, 40);
			this.m_reconnectDelay.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
			this.m_reconnectDelay.Name = "m_reconnectDelay";
			this.m_reconnectDelay.Size = new System.Drawing.Size(120, 20);
			this.m_reconnectDelay.TabIndex = 3;
			// 
			// m_readTimeout
			// 
			this.m_readTimeout.Location = new System.Drawing.Point(105, 66);
			this.m_readTimeout.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.m_readTimeout.Minimum = new decimal(new int[] {
            60,
            0,
            0,
            0});
			this.m_readTimeout.Name = "m_readTimeout";
			this.m_readTimeout.Size = new System.Drawing.Size(120, 20);
			this.m_readTimeout.TabIndex = 3;
			this.m_readTimeout.Value = new decimal(new int[] {
            300,
            0,
            0,
            0});
			// 
			// m_readTimeoutLabel
			// 
			this.m_readTimeoutLabel.AutoSize = true;
			this.m_readTimeoutLabel.Location = new System.Drawing.Point(6, 68);
			this.m_readTimeoutLabel.Name = "m_readTimeoutLabel";
			this.m_readTimeoutLabel.Size = new System.Drawing.Size(70, 13);
			this.m_readTimeoutLabel.TabIndex = 0;
			this.m_readTimeoutLabel.Text = "Read timeout";
			// 
			// m_writeTimeoutLabel
			// 
			this.m_writeTimeoutLabel.AutoSize = true;
			this.m_writeTimeoutLabel.Location = new System.Drawing.Point(6, 94);
			this.m_writeTimeoutLabel.Name = "m_writeTimeoutLabel";
			this.m_writeTimeoutLabel.Size = new System.Drawing.Size(69, 13);
			this.m_writeTimeoutLabel.TabIndex = 0;
			this.m_writeTimeoutLabel.Text = "Write timeout";
			// 
			// m_writeTimeout
			// 
			this.m_writeTimeout.Location = new System.Drawing.Point(105, 92);
			this.m_writeTimeout.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.m_writeTimeout.Minimum = new decimal(new int[] {
            30,
            0,
            0,
            0});
			this.m_writeTimeout.Name = "m_writeTimeout";
			this.m_writeTimeout.Size = new System.Drawing.Size(120, 20);
			this.m_writeTimeout.TabIndex = 4;
			this.m_writeTimeout.Value = new decimal(new int[] {
            120,
            0,
            0,
            0});
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(231, 68);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(230, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Should NOT be lower than server ping intervals";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(231, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "0 = Infinite";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.m_reconnectLimitLabel);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.m_reconnectLimit);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.m_reconnectDelayLabel);
			this.groupBox1.Controls.Add(this.m_writeTimeout);
			this.groupBox1.Controls.Add(this.m_reconnectDelay);
			this.groupBox1.Controls.Add(this.m_writeTimeoutLabel);
			this.groupBox1.Controls.Add(this.m_readTimeoutLabel);
			this.groupBox1.Controls.Add(this.m_readTimeout);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(500, 120);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Advanced";
			// 
			// General
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.groupBox1);
			this.Name = "General";
			((System.ComponentModel.ISupportInitialize)(this.m_reconnectLimit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_reconnectDelay)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_readTimeout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_writeTimeout)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}

		private System.Windows.Forms.Label m_reconnectLimitLabel;
		private System.Windows.Forms.NumericUpDown m_reconnectLimit;
		private System.Windows.Forms.Label m_reconnectDelayLabel;
		private System.Windows.Forms.NumericUpDown m_reconnectDelay;
		private System.Windows.Forms.NumericUpDown m_readTimeout;
		private System.Windows.Forms.Label m_readTimeoutLabel;
		private System.Windows.Forms.Label m_writeTimeoutLabel;
		private System.Windows.Forms.NumericUpDown m_writeTimeout;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox1;
		#endregion
	}
}
