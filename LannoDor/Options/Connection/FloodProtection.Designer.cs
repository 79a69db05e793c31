namespace LannoDor.Options.Connection {
	partial class FloodProtection {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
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
			this.m_inChannel = new System.Windows.Forms.CheckBox();
			this.m_inPrivate = new System.Windows.Forms.CheckBox();
			this.m_inCtcp = new System.Windows.Forms.CheckBox();
			this.m_inTable = new System.Windows.Forms.TableLayoutPanel();
			this.m_inProtectBox = new System.Windows.Forms.GroupBox();
			this.m_inProtectFlow = new System.Windows.Forms.FlowLayoutPanel();
			this.m_inOptionsBox = new System.Windows.Forms.GroupBox();
			this.m_inOptionsTable = new System.Windows.Forms.TableLayoutPanel();
			this.m_inTriggerLabel = new System.Windows.Forms.Label();
			this.m_inTriggerCharsLabel = new System.Windows.Forms.Label();
			this.m_inIgnoreLabel = new System.Windows.Forms.Label();
			this.m_inIgnore = new System.Windows.Forms.NumericUpDown();
			this.m_inIgnoreSecondsLabel = new System.Windows.Forms.Label();
			this.m_inResetSecondsLabel = new System.Windows.Forms.Label();
			this.m_inReset = new System.Windows.Forms.NumericUpDown();
			this.m_inResetLabel = new System.Windows.Forms.Label();
			this.m_inChars = new System.Windows.Forms.NumericUpDown();
			this.m_inLines = new System.Windows.Forms.NumericUpDown();
			this.m_inTriggerLabel2 = new System.Windows.Forms.Label();
			this.m_inTriggerLinesLabel = new System.Windows.Forms.Label();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.m_tabPage1 = new System.Windows.Forms.TabPage();
			this.m_inEnable = new System.Windows.Forms.CheckBox();
			this.m_tabPage2 = new System.Windows.Forms.TabPage();
			this.m_outEnable = new System.Windows.Forms.CheckBox();
			this.label9 = new System.Windows.Forms.Label();
			this.m_inTable.SuspendLayout();
			this.m_inProtectBox.SuspendLayout();
			this.m_inProtectFlow.SuspendLayout();
			this.m_inOptionsBox.SuspendLayout();
			this.m_inOptionsTable.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_inIgnore)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_inReset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_inChars)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_inLines)).BeginInit();
			this.tabControl1.SuspendLayout();
			this.m_tabPage1.SuspendLayout();
			this.m_tabPage2.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_inChannel
			// 
			this.m_inChannel.AutoSize = true;
			this.m_inChannel.Location = new System.Drawing.Point(3, 3);
			this.m_inChannel.Name = "m_inChannel";
			this.m_inChannel.Size = new System.Drawing.Size(65, 17);
			this.m_inChannel.TabIndex = 7;
			this.m_inChannel.Text = "Channel";
			this.m_inChannel.UseVisualStyleBackColor = true;
			// 
			// m_inPrivate
			// 
			this.m_inPrivate.AutoSize = true;
			this.m_inPrivate.Location = new System.Drawing.Point(74, 3);
			this.m_inPrivate.Name = "m_inPrivate";
			this.m_inPrivate.Size = new System.Drawing.Size(59, 17);
			this.m_inPrivate.TabIndex = 8;
			this.m_inPrivate.Text = "Private";
			this.m_inPrivate.UseVisualStyleBackColor = true;
			// 
			// m_inCtcp
			// 
			this.m_inCtcp.AutoSize = true;
			this.m_inCtcp.Location = new System.Drawing.Point(139, 3);
			this.m_inCtcp.Name = "m_inCtcp";
			this.m_inCtcp.Size = new System.Drawing.Size(54, 17);
			this.m_inCtcp.TabIndex = 9;
			this.m_inCtcp.Text = "CTCP";
			this.m_inCtcp.UseVisualStyleBackColor = true;
			// 
			// m_inTable
			// 
			this.m_inTable.ColumnCount = 1;
			this.m_inTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_inTable.Controls.Add(this.m_inProtectBox, 0, 1);
			this.m_inTable.Controls.Add(this.m_inOptionsBox, 0, 0);
			this.m_inTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_inTable.Location = new System.Drawing.Point(3, 22);
			this.m_inTable.Name = "m_inTable";
			this.m_inTable.RowCount = 2;
			this.m_inTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 127F));
			this.m_inTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.m_inTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.m_inTable.Size = new System.Drawing.Size(486, 249);
			this.m_inTable.TabIndex = 11;
			// 
			// m_inProtectBox
			// 
			this.m_inProtectBox.Controls.Add(this.m_inProtectFlow);
			this.m_inProtectBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_inProtectBox.Location = new System.Drawing.Point(3, 130);
			this.m_inProtectBox.Name = "m_inProtectBox";
			this.m_inProtectBox.Size = new System.Drawing.Size(480, 45);
			this.m_inProtectBox.TabIndex = 13;
			this.m_inProtectBox.TabStop = false;
			this.m_inProtectBox.Text = "Protect";
			// 
			// m_inProtectFlow
			// 
			this.m_inProtectFlow.Controls.Add(this.m_inChannel);
			this.m_inProtectFlow.Controls.Add(this.m_inPrivate);
			this.m_inProtectFlow.Controls.Add(this.m_inCtcp);
			this.m_inProtectFlow.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_inProtectFlow.Location = new System.Drawing.Point(3, 16);
			this.m_inProtectFlow.Name = "m_inProtectFlow";
			this.m_inProtectFlow.Size = new System.Drawing.Size(474, 26);
			this.m_inProtectFlow.TabIndex = 10;
			// 
			// m_inOptionsBox
			// 
			this.m_inOptionsBox.Controls.Add(this.m_inOptionsTable);
			this.m_inOptionsBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_inOptionsBox.Location = new System.Drawing.Point(3, 3);
			this.m_inOptionsBox.Name = "m_inOptionsBox";
			this.m_inOptionsBox.Size = new System.Drawing.Size(480, 121);
			this.m_inOptionsBox.TabIndex = 11;
			this.m_inOptionsBox.TabStop = false;
			this.m_inOptionsBox.Text = "Options";
			// 
			// m_inOptionsTable
			// 
			this.m_inOptionsTable.ColumnCount = 3;
			this.m_inOptionsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45.58823F));
			this.m_inOptionsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 54.41177F));
			this.m_inOptionsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 226F));
			this.m_inOptionsTable.Controls.Add(this.m_inTriggerLabel, 0, 0);
			this.m_inOptionsTable.Controls.Add(this.m_inTriggerCharsLabel, 2, 0);
			this.m_inOptionsTable.Controls.Add(this.m_inIgnoreLabel, 0, 3);
			this.m_inOptionsTable.Controls.Add(this.m_inIgnore, 1, 3);
			this.m_inOptionsTable.Controls.Add(this.m_inIgnoreSecondsLabel, 2, 3);
			this.m_inOptionsTable.Controls.Add(this.m_inResetSecondsLabel, 2, 2);
			this.m_inOptionsTable.Controls.Add(this.m_inReset, 1, 2);
			this.m_inOptionsTable.Controls.Add(this.m_inResetLabel, 0, 2);
			this.m_inOptionsTable.Controls.Add(this.m_inChars, 1, 0);
			this.m_inOptionsTable.Controls.Add(this.m_inLines, 1, 1);
			this.m_inOptionsTable.Controls.Add(this.m_inTriggerLabel2, 0, 1);
			this.m_inOptionsTable.Controls.Add(this.m_inTriggerLinesLabel, 2, 1);
			this.m_inOptionsTable.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_inOptionsTable.Location = new System.Drawing.Point(3, 16);
			this.m_inOptionsTable.Name = "m_inOptionsTable";
			this.m_inOptionsTable.RowCount = 4;
			this.m_inOptionsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.m_inOptionsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.m_inOptionsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.m_inOptionsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.m_inOptionsTable.Size = new System.Drawing.Size(474, 100);
			this.m_inOptionsTable.TabIndex = 6;
			// 
			// m_inTriggerLabel
			// 
			this.m_inTriggerLabel.AutoSize = true;
			this.m_inTriggerLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_inTriggerLabel.Location = new System.Drawing.Point(3, 0);
			this.m_inTriggerLabel.Name = "m_inTriggerLabel";
			this.m_inTriggerLabel.Size = new System.Drawing.Size(107, 25);
			this.m_inTriggerLabel.TabIndex = 1;
			this.m_inTriggerLabel.Text = "Trigger after";
			this.m_inTriggerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_inTriggerCharsLabel
			// 
			this.m_inTriggerCharsLabel.AutoSize = true;
			this.m_inTriggerCharsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_inTriggerCharsLabel.Location = new System.Drawing.Point(250, 0);
			this.m_inTriggerCharsLabel.Name = "m_inTriggerCharsLabel";
			this.m_inTriggerCharsLabel.Size = new System.Drawing.Size(221, 25);
			this.m_inTriggerCharsLabel.TabIndex = 3;
			this.m_inTriggerCharsLabel.Text = "characters";
			this.m_inTriggerCharsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_inIgnoreLabel
			// 
			this.m_inIgnoreLabel.AutoSize = true;
			this.m_inIgnoreLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_inIgnoreLabel.Location = new System.Drawing.Point(3, 75);
			this.m_inIgnoreLabel.Name = "m_inIgnoreLabel";
			this.m_inIgnoreLabel.Size = new System.Drawing.Size(107, 25);
			this.m_inIgnoreLabel.TabIndex = 6;
			this.m_inIgnoreLabel.Text = "Ignore for";
			this.m_inIgnoreLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_inIgnore
			// 
			this.m_inIgnore.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_inIgnore.Location = new System.Drawing.Point(116, 78);
			this.m_inIgnore.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.m_inIgnore.Name = "m_inIgnore";
			this.m_inIgnore.Size = new System.Drawing.Size(128, 20);
			this.m_inIgnore.TabIndex = 7;
			// 
			// m_inIgnoreSecondsLabel
			// 
			this.m_inIgnoreSecondsLabel.AutoSize = true;
			this.m_inIgnoreSecondsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_inIgnoreSecondsLabel.Location = new System.Drawing.Point(250, 75);
			this.m_inIgnoreSecondsLabel.Name = "m_inIgnoreSecondsLabel";
			this.m_inIgnoreSecondsLabel.Size = new System.Drawing.Size(221, 25);
			this.m_inIgnoreSecondsLabel.TabIndex = 8;
			this.m_inIgnoreSecondsLabel.Text = "seconds";
			this.m_inIgnoreSecondsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_inResetSecondsLabel
			// 
			this.m_inResetSecondsLabel.AutoSize = true;
			this.m_inResetSecondsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_inResetSecondsLabel.Location = new System.Drawing.Point(250, 50);
			this.m_inResetSecondsLabel.Name = "m_inResetSecondsLabel";
			this.m_inResetSecondsLabel.Size = new System.Drawing.Size(221, 25);
			this.m_inResetSecondsLabel.TabIndex = 5;
			this.m_inResetSecondsLabel.Text = "seconds";
			this.m_inResetSecondsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_inReset
			// 
			this.m_inReset.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_inReset.Location = new System.Drawing.Point(116, 53);
			this.m_inReset.Name = "m_inReset";
			this.m_inReset.Size = new System.Drawing.Size(128, 20);
			this.m_inReset.TabIndex = 4;
			// 
			// m_inResetLabel
			// 
			this.m_inResetLabel.AutoSize = true;
			this.m_inResetLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_inResetLabel.Location = new System.Drawing.Point(3, 50);
			this.m_inResetLabel.Name = "m_inResetLabel";
			this.m_inResetLabel.Size = new System.Drawing.Size(107, 25);
			this.m_inResetLabel.TabIndex = 3;
			this.m_inResetLabel.Text = "Reset after";
			this.m_inResetLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_inChars
			// 
			this.m_inChars.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_inChars.Location = new System.Drawing.Point(116, 3);
			this.m_inChars.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.m_inChars.Name = "m_inChars";
			this.m_inChars.Size = new System.Drawing.Size(128, 20);
			this.m_inChars.TabIndex = 2;
			// 
			// m_inLines
			// 
			this.m_inLines.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_inLines.Location = new System.Drawing.Point(116, 28);
			this.m_inLines.Name = "m_inLines";
			this.m_inLines.Size = new System.Drawing.Size(128, 20);
			this.m_inLines.TabIndex = 10;
			// 
			// m_inTriggerLabel2
			// 
			this.m_inTriggerLabel2.AutoSize = true;
			this.m_inTriggerLabel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_inTriggerLabel2.Location = new System.Drawing.Point(3, 25);
			this.m_inTriggerLabel2.Name = "m_inTriggerLabel2";
			this.m_inTriggerLabel2.Size = new System.Drawing.Size(107, 25);
			this.m_inTriggerLabel2.TabIndex = 9;
			this.m_inTriggerLabel2.Text = "Trigger after";
			this.m_inTriggerLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_inTriggerLinesLabel
			// 
			this.m_inTriggerLinesLabel.AutoSize = true;
			this.m_inTriggerLinesLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_inTriggerLinesLabel.Location = new System.Drawing.Point(250, 25);
			this.m_inTriggerLinesLabel.Name = "m_inTriggerLinesLabel";
			this.m_inTriggerLinesLabel.Size = new System.Drawing.Size(221, 25);
			this.m_inTriggerLinesLabel.TabIndex = 11;
			this.m_inTriggerLinesLabel.Text = "lines";
			this.m_inTriggerLinesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.m_tabPage1);
			this.tabControl1.Controls.Add(this.m_tabPage2);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.TabIndex = 12;
			// 
			// m_tabPage1
			// 
			this.m_tabPage1.AutoScroll = true;
			this.m_tabPage1.Controls.Add(this.m_inTable);
			this.m_tabPage1.Controls.Add(this.m_inEnable);
			this.m_tabPage1.Location = new System.Drawing.Point(4, 22);
			this.m_tabPage1.Name = "m_tabPage1";
			this.m_tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.m_tabPage1.Size = new System.Drawing.Size(492, 274);
			this.m_tabPage1.TabIndex = 0;
			this.m_tabPage1.Text = "Incoming";
			this.m_tabPage1.UseVisualStyleBackColor = true;
			// 
			// m_inEnable
			// 
			this.m_inEnable.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_inEnable.Location = new System.Drawing.Point(3, 3);
			this.m_inEnable.Name = "m_inEnable";
			this.m_inEnable.Size = new System.Drawing.Size(486, 19);
			this.m_inEnable.TabIndex = 13;
			this.m_inEnable.Text = "Enable incoming flood protection";
			this.m_inEnable.UseVisualStyleBackColor = true;
			this.m_inEnable.CheckedChanged += new System.EventHandler(this.m_inEnable_CheckedChanged);
			// 
			// m_tabPage2
			// 
			this.m_tabPage2.AutoScroll = true;
			this.m_tabPage2.Controls.Add(this.m_outEnable);
			this.m_tabPage2.Controls.Add(this.label9);
			this.m_tabPage2.Location = new System.Drawing.Point(4, 22);
			this.m_tabPage2.Name = "m_tabPage2";
			this.m_tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.m_tabPage2.Size = new System.Drawing.Size(492, 274);
			this.m_tabPage2.TabIndex = 1;
			this.m_tabPage2.Text = "Outgoing";
			this.m_tabPage2.UseVisualStyleBackColor = true;
			// 
			// m_outEnable
			// 
			this.m_outEnable.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_outEnable.Location = new System.Drawing.Point(3, 3);
			this.m_outEnable.Name = "m_outEnable";
			this.m_outEnable.Size = new System.Drawing.Size(486, 19);
			this.m_outEnable.TabIndex = 14;
			this.m_outEnable.Text = "Enable outgoing flood protection";
			this.m_outEnable.UseVisualStyleBackColor = true;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(27, 39);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(106, 13);
			this.label9.TabIndex = 0;
			this.label9.Text = "Under construction...";
			// 
			// FloodProtection
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControl1);
			this.Name = "FloodProtection";
			this.m_inTable.ResumeLayout(false);
			this.m_inProtectBox.ResumeLayout(false);
			this.m_inProtectFlow.ResumeLayout(false);
			this.m_inProtectFlow.PerformLayout();
			this.m_inOptionsBox.ResumeLayout(false);
			this.m_inOptionsTable.ResumeLayout(false);
			this.m_inOptionsTable.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_inIgnore)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_inReset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_inChars)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_inLines)).EndInit();
			this.tabControl1.ResumeLayout(false);
			this.m_tabPage1.ResumeLayout(false);
			this.m_tabPage2.ResumeLayout(false);
			this.m_tabPage2.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.CheckBox m_inChannel;
		private System.Windows.Forms.CheckBox m_inPrivate;
		private System.Windows.Forms.CheckBox m_inCtcp;
		private System.Windows.Forms.TableLayoutPanel m_inTable;
		private System.Windows.Forms.GroupBox m_inOptionsBox;
		private System.Windows.Forms.TableLayoutPanel m_inOptionsTable;
		private System.Windows.Forms.Label m_inTriggerLabel;
		private System.Windows.Forms.Label m_inTriggerCharsLabel;
		private System.Windows.Forms.Label m_inIgnoreLabel;
		private System.Windows.Forms.NumericUpDown m_inIgnore;
		private System.Windows.Forms.Label m_inIgnoreSecondsLabel;
		private System.Windows.Forms.Label m_inResetSecondsLabel;
		private System.Windows.Forms.NumericUpDown m_inReset;
		private System.Windows.Forms.Label m_inResetLabel;
		private System.Windows.Forms.NumericUpDown m_inChars;
		private System.Windows.Forms.NumericUpDown m_inLines;
		private System.Windows.Forms.Label m_inTriggerLabel2;
		private System.Windows.Forms.Label m_inTriggerLinesLabel;
		private System.Windows.Forms.GroupBox m_inProtectBox;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage m_tabPage1;
		private System.Windows.Forms.TabPage m_tabPage2;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.CheckBox m_inEnable;
		private System.Windows.Forms.FlowLayoutPanel m_inProtectFlow;
		private System.Windows.Forms.CheckBox m_outEnable;
	}
}
