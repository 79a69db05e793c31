/*
 * Edits the profile's two message lists, part messages and quit messages, each in its own
 * multiline text box on the upper or lower half of a horizontal split. LoadInternal writes each
 * stored string from "PartMessages" and "QuitMessages" as one line of its box. SaveInternal sends
 * each box through SaveList, which turns the box's non-blank lines back into the list stored under
 * the same key.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using LannoDor.Settings;

#endregion

namespace LannoDor.Options.Other
{
	public class Messages : OptionsControl
	{
		public Messages(OptionsForm form)
			: base(form)
		{
			InitializeComponent();
		}

		public override void LoadLanguage()
		{
			Text = Lang.GetString("Messages");
			m_quitMsgBox.Text = Lang.GetString("Quit messages");
			m_partMsgBox.Text = Lang.GetString("Part messages");

			base.LoadLanguage();
		}

		/// <summary>
		/// Each stored message goes on its own line, so the box ends with a newline.
		/// </summary>
		protected override void LoadInternal(Profile profile)
		{
			// Clears both boxes first, so loading a profile again replaces the earlier text
			// instead of appending to it.
			m_partMsgList.Text = "";
			m_quitMsgList.Text = "";

			foreach (string str in profile.GetStringArray("PartMessages"))
			{
				m_partMsgList.AppendText(str + System.Environment.NewLine);
			}

			foreach (string str in profile.GetStringArray("QuitMessages"))
			{
				m_quitMsgList.AppendText(str + System.Environment.NewLine);
			}
		}

		protected override void SaveInternal(Profile profile)
		{
			SaveList(m_partMsgList, "PartMessages", profile);
			SaveList(m_quitMsgList, "QuitMessages", profile);
		}

		/// <summary>
		/// Blank or whitespace-only lines are dropped. The lines that are kept are stored as typed,
		/// without trimming. A box holding only whitespace stores an empty list.
		/// </summary>
		private static void SaveList(TextBox textBox, string key, Profile profile)
		{
			if (textBox.Text.Trim().Length > 0)
			{
				List<string> list = new List<string>();

				// Lines splits the text at line breaks. The newline that LoadInternal adds after
				// the last message leaves an empty final line, and the blank check below drops it.
				// For example, "hi\r\nbye\r\n" becomes "hi", "bye" and "".
				foreach (string line in textBox.Lines)
				{
					if (line.Trim().Length > 0)
					{
						list.Add(line);
					}
				}

				// For example, the lines "bye", "", "  see ya" store two entries: "bye" and "  see
				// ya".
				profile.SetStringList(key, list);
			}
			else
			{
				profile.SetStringList(key, new string[] { });
			}
		}

		#region Designer Code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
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
		    this.m_quitMsgBox = new System.Windows.Forms.GroupBox();
		    this.m_quitMsgList = new System.Windows.Forms.TextBox();
		    this.m_splitContainer = new System.Windows.Forms.SplitContainer();
		    this.m_partMsgBox = new System.Windows.Forms.GroupBox();
		    this.m_partMsgList = new System.Windows.Forms.TextBox();
		    this.m_quitMsgBox.SuspendLayout();
		    this.m_splitContainer.Panel1.SuspendLayout();
		    this.m_splitContainer.Panel2.SuspendLayout();
		    this.m_splitContainer.SuspendLayout();
		    this.m_partMsgBox.SuspendLayout();
		    this.SuspendLayout();
		    // 
		    // m_quitMsgBox
		    // 
		    this.m_quitMsgBox.Controls.Add(this.m_quitMsgList);
		    this.m_quitMsgBox.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.m_quitMsgBox.Location = new System.Drawing.Point(0, 0);
		    this.m_quitMsgBox.Name = "m_quitMsgBox";
		    this.m_quitMsgBox.Padding = new System.Windows.Forms.Padding(6);
		    this.m_quitMsgBox.Size = new System.Drawing.Size(500, 150);
		    this.m_quitMsgBox.TabIndex = 0;
		    this.m_quitMsgBox.TabStop = false;
		    this.m_quitMsgBox.Text = "Quit messages";
		    // 
		    // m_quitMsgList
		    // 
		    this.m_quitMsgList.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.m_quitMsgList.Location = new System.Drawing.Point(6, 19);
		    this.m_quitMsgList.Multiline = true;
		    this.m_quitMsgList.Name = "m_quitMsgList";
		    this.m_quitMsgList.Size = new System.Drawing.Size(488, 125);
		    this.m_quitMsgList.TabIndex = 0;
		    // 
		    // m_splitContainer
		    // 
		    this.m_splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.m_splitContainer.Location = new System.Drawing.Point(0, 0);
		    this.m_splitContainer.Name = "m_splitContainer";
		    this.m_splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
		    // 
		    // m_splitContainer.Panel1
		    // 
		    this.m_splitContainer.Panel1.Controls.Add(this.m_quitMsgBox);
		    // 
		    // m_splitContainer.Panel2
		    // 
		    this.m_splitContainer.Panel2.Controls.Add(this.m_partMsgBox);
		    this.m_splitContainer.SplitterDistance = 150;
		    this.m_splitContainer.TabIndex = 1;
		    // 
		    // m_partMsgBox
		    // 
		    this.m_partMsgBox.Controls.Add(this.m_partMsgList);
		    this.m_partMsgBox.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.m_partMsgBox.Location = new System.Drawing.Point(0, 0);
		    this.m_partMsgBox.Name = "m_partMsgBox";
		    this.m_partMsgBox.Padding = new System.Windows.Forms.Padding(6);
		    this.m_partMsgBox.Size = new System.Drawing.Size(500, 146);
		    this.m_partMsgBox.TabIndex = 1;
		    this.m_partMsgBox.TabStop = false;
		    this.m_partMsgBox.Text = "Part messages";
		    // 
		    // m_partMsgList
		    // 
		    this.m_partMsgList.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.m_partMsgList.Location = new System.Drawing.Point(6, 19);
		    this.m_partMsgList.Multiline = true;
		    this.m_partMsgList.Name = "m_partMsgList";
		    this.m_partMsgList.Size = new System.Drawing.Size(488, 121);
		    this.m_partMsgList.TabIndex = 0;
		    // 
		    // Messages
		    // 
		    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		    this.Controls.Add(this.m_splitContainer);
		    this.Name = "Messages";
		    this.m_quitMsgBox.ResumeLayout(false);
		    this.m_quitMsgBox.PerformLayout();
		    this.m_splitContainer.Panel1.ResumeLayout(false);
		    this.m_splitContainer.Panel2.ResumeLayout(false);
		    this.m_splitContainer.ResumeLayout(false);
		    this.m_partMsgBox.ResumeLayout(false);
		    this.m_partMsgBox.PerformLayout();
		    this.ResumeLayout(false);
		}
		#endregion

		private System.Windows.Forms.GroupBox m_quitMsgBox;
		private System.Windows.Forms.TextBox m_quitMsgList;
		private System.Windows.Forms.SplitContainer m_splitContainer;
		private System.Windows.Forms.GroupBox m_partMsgBox;
		private System.Windows.Forms.TextBox m_partMsgList;
		#endregion
	}
}
