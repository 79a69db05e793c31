/*
 * Edits one bot command in a dialog built on OptionsDialog: a name, a description, a multiline
 * command text and a table of parameters. Setting Value copies a BotCommand into these controls.
 * Reading Value builds a new BotCommand from them, with parameters taken from the table rows in
 * RowData order. The table exists only when the Language constructor is used, and that constructor
 * also localizes every caption; with the parameterless constructor, Value is always null. The OK
 * and Cancel buttons carry DialogResult values that set the dialog's result.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using LannoDor.Settings;
using Welsabex.Common.Localization;

namespace LannoDor.Options
{
    public class EditBotCmd : OptionsDialog
    {
        /// <summary>
        /// Created only by the Language constructor. With the parameterless constructor it stays
        /// null, so Value reads as null and ignores writes.
        /// </summary>
        private TableEditor m_paramEditor;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// m_paramBox is anchored on all four sides, so it takes any extra height when the dialog
        /// is resized. m_cmdBox is anchored only top, left and right, so it keeps its 118-pixel
        /// height.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_okBtn = new System.Windows.Forms.Button();
            this.m_cancelBtn = new System.Windows.Forms.Button();
            this.m_nameLabel = new System.Windows.Forms.Label();
            this.m_descLabel = new System.Windows.Forms.Label();
            this.m_name = new System.Windows.Forms.TextBox();
            this.m_cmd = new System.Windows.Forms.TextBox();
            this.m_desc = new System.Windows.Forms.TextBox();
            this.m_paramBox = new System.Windows.Forms.GroupBox();
            this.m_cmdBox = new System.Windows.Forms.GroupBox();
            this.m_cmdBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_okBtn
            // 
            this.m_okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_okBtn.Location = new System.Drawing.Point(209, 314);
            this.m_okBtn.Name = "m_okBtn";
            this.m_okBtn.Size = new System.Drawing.Size(75, 23);
            this.m_okBtn.TabIndex = 20;
            this.m_okBtn.Text = "OK";
            this.m_okBtn.UseVisualStyleBackColor = true;
            // 
            // m_cancelBtn
            // 
            this.m_cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelBtn.Location = new System.Drawing.Point(290, 314);
            this.m_cancelBtn.Name = "m_cancelBtn";
            this.m_cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.m_cancelBtn.TabIndex = 21;
            this.m_cancelBtn.Text = "Cancel";
            this.m_cancelBtn.UseVisualStyleBackColor = true;
            // 
            // m_nameLabel
            // 
            this.m_nameLabel.AutoSize = true;
            this.m_nameLabel.Location = new System.Drawing.Point(12, 10);
            this.m_nameLabel.Name = "m_nameLabel";
            this.m_nameLabel.Size = new System.Drawing.Size(35, 13);
            this.m_nameLabel.TabIndex = 2;
            this.m_nameLabel.Text = "Name";
            // 
            // m_descLabel
            // 
            this.m_descLabel.AutoSize = true;
            this.m_descLabel.Location = new System.Drawing.Point(12, 36);
            this.m_descLabel.Name = "m_descLabel";
            this.m_descLabel.Size = new System.Drawing.Size(60, 13);
            this.m_descLabel.TabIndex = 3;
            this.m_descLabel.Text = "Description";
            // 
            // m_name
            // 
            this.m_name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_name.Location = new System.Drawing.Point(95, 7);
            this.m_name.Name = "m_name";
            this.m_name.Size = new System.Drawing.Size(270, 20);
            this.m_name.TabIndex = 1;
            // 
            // m_cmd
            // 
            this.m_cmd.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cmd.Location = new System.Drawing.Point(7, 19);
            this.m_cmd.Multiline = true;
            this.m_cmd.Name = "m_cmd";
            this.m_cmd.Size = new System.Drawing.Size(344, 93);
            this.m_cmd.TabIndex = 3;
            // 
            // m_desc
            // 
            this.m_desc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_desc.Location = new System.Drawing.Point(95, 33);
            this.m_desc.Name = "m_desc";
            this.m_desc.Size = new System.Drawing.Size(270, 20);
            this.m_desc.TabIndex = 2;
            // 
            // m_paramBox
            // 
            this.m_paramBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_paramBox.Location = new System.Drawing.Point(8, 183);
            this.m_paramBox.Name = "m_paramBox";
            this.m_paramBox.Size = new System.Drawing.Size(357, 125);
            this.m_paramBox.TabIndex = 10;
            this.m_paramBox.TabStop = false;
            this.m_paramBox.Text = "Parameters";
            // 
            // m_cmdBox
            // 
            this.m_cmdBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cmdBox.Controls.Add(this.m_cmd);
            this.m_cmdBox.Location = new System.Drawing.Point(8, 59);
            this.m_cmdBox.Name = "m_cmdBox";
            this.m_cmdBox.Size = new System.Drawing.Size(357, 118);
            this.m_cmdBox.TabIndex = 22;
            this.m_cmdBox.TabStop = false;
            this.m_cmdBox.Text = "Command";
            // 
            // EditBotCmd
            // 
            this.ClientSize = new System.Drawing.Size(371, 343);
            this.Controls.Add(this.m_cmdBox);
            this.Controls.Add(this.m_paramBox);
            this.Controls.Add(this.m_desc);
            this.Controls.Add(this.m_name);
            this.Controls.Add(this.m_descLabel);
            this.Controls.Add(this.m_nameLabel);
            this.Controls.Add(this.m_cancelBtn);
            this.Controls.Add(this.m_okBtn);
            this.Name = "EditBotCmd";
            this.m_cmdBox.ResumeLayout(false);
            this.m_cmdBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_okBtn;
        private System.Windows.Forms.Button m_cancelBtn;
        private System.Windows.Forms.Label m_nameLabel;
        private System.Windows.Forms.Label m_descLabel;
        private System.Windows.Forms.TextBox m_name;
        private System.Windows.Forms.TextBox m_cmd;
        private System.Windows.Forms.TextBox m_desc;
        private System.Windows.Forms.GroupBox m_paramBox;
        private System.Windows.Forms.GroupBox m_cmdBox;

        /// <summary>
        /// Each read returns a newly built BotCommand, so the dialog never modifies an object
        /// assigned through the setter.
        /// </summary>
        public BotCommand Value
        {
            get
            {
                if (m_paramEditor == null)
                    return null;

                List<BotParamInfo> list = new List<BotParamInfo>();
                foreach (object obj in m_paramEditor.RowData)
                {
                    // Rows are cast with as, so a row that is not a BotParamInfo goes into the
                    // array as null.
                    BotParamInfo paramInfo = obj as BotParamInfo;
                    list.Add(paramInfo);
                }

                return new BotCommand(
                    m_name.Text,
                    m_cmd.Text,
                    list.ToArray()) { Description = m_desc.Text };
            }
            set
            {
                if (m_paramEditor == null)
                    return;

                // Rows are cleared before the null check, so assigning null empties the table as
                // well as the text fields.
                m_paramEditor.ClearRows();

                if (value == null)
                {
                    m_name.Text = string.Empty;
                    m_desc.Text = string.Empty;
                    m_cmd.Text = string.Empty;
                    return;
                }

                m_name.Text = value.Name;
                m_desc.Text = value.Description;
                m_cmd.Text = value.Command;
                foreach (BotParamInfo paramInfo in value.Parameters)
                {
                    m_paramEditor.AddRow(paramInfo);
                }
            }
        }

        /// <summary>
        /// Leaves the designer's English captions in place and creates no parameter table.
        /// </summary>
        public EditBotCmd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// language is used without a null check, so it must not be null. Each caption is replaced
        /// with language.GetString of its English text.
        /// </summary>
        public EditBotCmd(Language language)
        {
            InitializeComponent();

            // Localize
            this.Text = language.GetString("Edit command");

            m_okBtn.Text = language.GetString("OK");
            m_cancelBtn.Text = language.GetString("Cancel");

            m_nameLabel.Text = language.GetString("Name");
            m_descLabel.Text = language.GetString("Description");
            m_cmdBox.Text = language.GetString("Command");

            m_paramBox.Text = language.GetString("Parameters");

            // The table is built here in code rather than in InitializeComponent, and it gets its
            // language before it is added to the group box.
            m_paramEditor = new TableEditor();
            m_paramEditor.InitLang(language);

            // Parameter rows are edited through BotCmdParamRowEditor.
            m_paramEditor.RowEditor = new BotCmdParamRowEditor();

            m_paramBox.Controls.Add(m_paramEditor);
        }


    }
}
