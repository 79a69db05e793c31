using LannoDor.Settings;
namespace LannoDor.Options.Appearance {
	partial class Logging {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing ) {
			if( disposing && ( components != null ) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.m_logFilenameLabel = new System.Windows.Forms.Label();
			this.m_logIgnored = new System.Windows.Forms.CheckBox();
			this.m_logFilename = new System.Windows.Forms.TextBox();
			this.m_logFormatLabel = new System.Windows.Forms.Label();
			this.m_logFormat = new System.Windows.Forms.TextBox();
			this.m_trimFilesizeTo = new System.Windows.Forms.CheckBox();
			this.m_trimSize = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.m_logFilenameVarsLabel = new System.Windows.Forms.Label();
			this.m_logFormatVarsLabel = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_logFilenameLabel
			// 
			this.m_logFilenameLabel.AutoSize = true;
			this.m_logFilenameLabel.Location = new System.Drawing.Point( 3, 13 );
			this.m_logFilenameLabel.Name = "m_logFilenameLabel";
			this.m_logFilenameLabel.Size = new System.Drawing.Size( 49, 13 );
			this.m_logFilenameLabel.TabIndex = 0;
			this.m_logFilenameLabel.Text = "Filename";
			// 
			// m_logIgnored
			// 
			this.m_logIgnored.AutoSize = true;
			this.m_logIgnored.Location = new System.Drawing.Point( 17, 73 );
			this.m_logIgnored.Name = "m_logIgnored";
			this.m_logIgnored.Size = new System.Drawing.Size( 132, 17 );
			this.m_logIgnored.TabIndex = 3;
			this.m_logIgnored.Text = "Log ignored messages";
			this.m_logIgnored.UseVisualStyleBackColor = true;
			// 
			// m_logFilename
			// 
			this.m_logFilename.Location = new System.Drawing.Point( 79, 10 );
			this.m_logFilename.Name = "m_logFilename";
			this.m_logFilename.Size = new System.Drawing.Size( 380, 20 );
			this.m_logFilename.TabIndex = 1;
			// 
			// m_logFormatLabel
			// 
			this.m_logFormatLabel.AutoSize = true;
			this.m_logFormatLabel.Location = new System.Drawing.Point( 3, 39 );
			this.m_logFormatLabel.Name = "m_logFormatLabel";
			this.m_logFormatLabel.Size = new System.Drawing.Size( 39, 13 );
			this.m_logFormatLabel.TabIndex = 3;
			this.m_logFormatLabel.Text = "Format";
			// 
			// m_logFormat
			// 
			this.m_logFormat.Location = new System.Drawing.Point( 79, 36 );
			this.m_logFormat.Name = "m_logFormat";
			this.m_logFormat.Size = new System.Drawing.Size( 380, 20 );
			this.m_logFormat.TabIndex = 2;
			// 
			// m_trimFilesizeTo
			// 
			this.m_trimFilesizeTo.AutoSize = true;
			this.m_trimFilesizeTo.Location = new System.Drawing.Point( 17, 96 );
			this.m_trimFilesizeTo.Name = "m_trimFilesizeTo";
			this.m_trimFilesizeTo.Size = new System.Drawing.Size( 92, 17 );
			this.m_trimFilesizeTo.TabIndex = 4;
			this.m_trimFilesizeTo.Text = "Trim filesize to";
			this.m_trimFilesizeTo.UseVisualStyleBackColor = true;
			// 
			// m_trimSize
			// 
			this.m_trimSize.Location = new System.Drawing.Point( 160, 94 );
			this.m_trimSize.Name = "m_trimSize";
			this.m_trimSize.Size = new System.Drawing.Size( 104, 20 );
			this.m_trimSize.TabIndex = 5;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point( 270, 97 );
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size( 20, 13 );
			this.label3.TabIndex = 7;
			this.label3.Text = "kB";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point( 14, 159 );
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size( 160, 130 );
			this.label4.TabIndex = 8;
			this.label4.Text = "$root - Installation dir\r\n$myDocuments - My Documents\r\n$profile - Profile name\r\n$" +
				"name - Chat name\r\n$Y - Year\r\n$m - Month\r\n$d - Day\r\n$H - Hour\r\n$M - Minute" +
				"\r\n$S - Second";
			// 
			// m_logFilenameVarsLabel
			// 
			this.m_logFilenameVarsLabel.AutoSize = true;
			this.m_logFilenameVarsLabel.Location = new System.Drawing.Point( 3, 134 );
			this.m_logFilenameVarsLabel.Name = "m_logFilenameVarsLabel";
			this.m_logFilenameVarsLabel.Size = new System.Drawing.Size( 112, 13 );
			this.m_logFilenameVarsLabel.TabIndex = 9;
			this.m_logFilenameVarsLabel.Text = "Log filename variables";
			// 
			// m_logFormatVarsLabel
			// 
			this.m_logFormatVarsLabel.AutoSize = true;
			this.m_logFormatVarsLabel.Location = new System.Drawing.Point( 198, 134 );
			this.m_logFormatVarsLabel.Name = "m_logFormatVarsLabel";
			this.m_logFormatVarsLabel.Size = new System.Drawing.Size( 102, 13 );
			this.m_logFormatVarsLabel.TabIndex = 10;
			this.m_logFormatVarsLabel.Text = "Log format variables";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point( 215, 159 );
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size( 66, 91 );
			this.label7.TabIndex = 11;
			this.label7.Text = "$Y - Year\r\n$m - Month\r\n$d - Day\r\n$H - Hour\r\n$M - Minute\r\n$S - Second\r\n$text - Te" +
				"xt";
			// 
			// Logging
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.Controls.Add( this.label7 );
			this.Controls.Add( this.m_logFormatVarsLabel );
			this.Controls.Add( this.m_logFilenameVarsLabel );
			this.Controls.Add( this.label4 );
			this.Controls.Add( this.label3 );
			this.Controls.Add( this.m_trimSize );
			this.Controls.Add( this.m_trimFilesizeTo );
			this.Controls.Add( this.m_logFormat );
			this.Controls.Add( this.m_logFormatLabel );
			this.Controls.Add( this.m_logFilename );
			this.Controls.Add( this.m_logIgnored );
			this.Controls.Add( this.m_logFilenameLabel );
			this.Name = "Logging";
			this.Size = new System.Drawing.Size( 500, 347 );
			this.ResumeLayout( false );
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label m_logFilenameLabel;
		private System.Windows.Forms.CheckBox m_logIgnored;
		private System.Windows.Forms.TextBox m_logFilename;
		private System.Windows.Forms.Label m_logFormatLabel;
		private System.Windows.Forms.TextBox m_logFormat;
		private System.Windows.Forms.CheckBox m_trimFilesizeTo;
		private System.Windows.Forms.TextBox m_trimSize;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label m_logFilenameVarsLabel;
		private System.Windows.Forms.Label m_logFormatVarsLabel;
		private System.Windows.Forms.Label label7;
	}
}
