/*
 * A dialog for editing a set of named string parameters. It shows them in a two-column grid where
 * the names are read-only and the values can be edited. The caller fills the grid with
 * SetParameters, shows the dialog, and reads the edited values back with GetParameters after OK.
 * When the form loads, the LocalizableForm base calls LoadLanguage, which replaces the designer
 * captions with localized text, and it calls it again whenever the language is reloaded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using XPTable;
using XPTable.Models;

namespace LannoDor.Forms
{
    /// <summary>
    /// Dialog to edit the parameters of a bot command.
    /// </summary>
    public class BotCmdForm : LocalizableForm
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button m_okBtn;
        private System.Windows.Forms.Button m_cancelBtn;
        private XPTable.Models.Table m_table;
        private ColumnModel m_cols;
        private TableModel m_rows;
        private Label m_infoLabel;

        /// <summary>
        /// Dispose editor resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_okBtn = new System.Windows.Forms.Button();
            this.m_cancelBtn = new System.Windows.Forms.Button();
            this.m_table = new XPTable.Models.Table();
            this.m_cols = new XPTable.Models.ColumnModel();
            this.m_rows = new XPTable.Models.TableModel();
            this.m_infoLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_table)).BeginInit();
            this.SuspendLayout();
            // 
            // m_okBtn
            // 
            this.m_okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_okBtn.Location = new System.Drawing.Point(159, 233);
            this.m_okBtn.Name = "m_okBtn";
            this.m_okBtn.Size = new System.Drawing.Size(75, 23);
            this.m_okBtn.TabIndex = 0;
            this.m_okBtn.Text = "OK";
            this.m_okBtn.UseVisualStyleBackColor = true;
            // 
            // m_cancelBtn
            // 
            this.m_cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelBtn.Location = new System.Drawing.Point(240, 233);
            this.m_cancelBtn.Name = "m_cancelBtn";
            this.m_cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.m_cancelBtn.TabIndex = 1;
            this.m_cancelBtn.Text = "Cancel";
            this.m_cancelBtn.UseVisualStyleBackColor = true;
            // 
            // m_table
            // 
            this.m_table.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_table.ColumnModel = this.m_cols;
            this.m_table.Location = new System.Drawing.Point(5, 35);
            this.m_table.Name = "m_table";
            this.m_table.Size = new System.Drawing.Size(310, 190);
            this.m_table.TabIndex = 2;
            this.m_table.TableModel = this.m_rows;
            this.m_table.Text = "table1";
            // 
            // m_infoLabel
            // 
            this.m_infoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_infoLabel.Location = new System.Drawing.Point(5, 7);
            this.m_infoLabel.Name = "m_infoLabel";
            this.m_infoLabel.Size = new System.Drawing.Size(310, 23);
            this.m_infoLabel.TabIndex = 3;
            this.m_infoLabel.Text = "Info";
            this.m_infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // BotCmdForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancelBtn;
            this.ClientSize = new System.Drawing.Size(321, 262);
            this.Controls.Add(this.m_infoLabel);
            this.Controls.Add(this.m_table);
            this.Controls.Add(this.m_cancelBtn);
            this.Controls.Add(this.m_okBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BotCmdForm";
            this.ShowInTaskbar = false;
            this.Text = "BotCommand Parameters";
            ((System.ComponentModel.ISupportInitialize)(this.m_table)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Get command parameters from table
        /// </summary>
        public Dictionary<string,string> GetParameters()
        {
            // The keys ignore case, so rows named "Delay" and "delay" give one entry, and it holds
            // the value of the later row.
            Dictionary<string, string> parameters = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            foreach (Row row in m_rows.Rows)
            {
                // Using the indexer rather than Add means a duplicate name overwrites the earlier
                // entry instead of throwing. Column 0 is the name and column 1 is the value,
                // matching the order SetParameters builds.
                parameters[row.Cells[0].Text] = row.Cells[1].Text;
            }
            return parameters;
        }

        /// <summary>
        /// Set command parameters in table
        /// </summary>
        public void SetParameters(Dictionary<string, string> parameters)
        {
            // Clearing first means repeated calls replace the rows instead of appending to them.
            // An empty dictionary leaves the grid empty, and the table then shows its NoItemsText.
            m_rows.Rows.Clear();
            foreach (KeyValuePair<string,string> item in parameters)
            {
                // The key goes in column 0, which is read-only, and the value in column 1, which
                // is editable. GetParameters reads back through these same indices.
                var cells = new XPTable.Models.Cell[] { new Cell(item.Key), new Cell(item.Value) };
                var row = new XPTable.Models.Row(cells);
                m_rows.Rows.Add(row);
            }
        }

        public BotCmdForm()
        {
            InitializeComponent();

            // Columns are added after InitializeComponent because m_cols is created there. The
            // order Name then Value is what the index-based code in GetParameters, SetParameters
            // and LoadLanguage relies on. The widths, 100 plus 180, fit within the 310-pixel
            // table.
            m_cols.Columns.Add(new TextColumn("Name", 100));
            m_cols.Columns.Add(new TextColumn("Value", 180));
            
            m_cols.Columns[0].Editable = false;
            m_cols.Columns[1].Editable = true;
        }

        protected override void LoadLanguage()
        {
            base.LoadLanguage();
            Text = _L.Get("Bot command");
            m_table.NoItemsText = _L.Get("There are no items in this view");
            m_okBtn.Text = _L.Get("OK");
            m_cancelBtn.Text = _L.Get("Cancel");
            m_infoLabel.Text = _L.Get("Double click in a cell to edit.");

            //Colums
            m_cols.Columns[0].Text = _L.Get("Name");
            m_cols.Columns[1].Text = _L.Get("Value");
        }

    }
}
