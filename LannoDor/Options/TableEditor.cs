/*
 * User control that lists arbitrary objects in a table and lets the user add, edit and delete them
 * from toolbar buttons. Building columns, filling cells and editing an item are all handed to an
 * ITableRowEditor. Each row keeps its source object in Tag, which RowData reads back. InitLang
 * should run before RowEditor is assigned or any message box appears, since both use Lang.
 * Exceptions thrown during button clicks are caught and shown as error boxes.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Welsabex.Common.Localization;

namespace LannoDor.Options
{
    public partial class TableEditor : UserControl
    {
        #region Member variables
        
        // Current item editor
        private ITableRowEditor m_rowEditor = new KeyValueRowEditor();

        // Language used for captions
        private Language Lang;
        
        #endregion

        #region C'tors, Init, Dtor
        
        public TableEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the language for later row editor calls and message boxes, and localizes the
        /// three toolbar buttons.
        /// </summary>
        public void InitLang(Language lang)
        {
            Lang = lang;
            m_newItemBtn.Text = Lang.GetString("New");
            m_editItemBtn.Text = Lang.GetString("Edit");
            m_delItemBtn.Text = Lang.GetString("Delete");
        }
        
        #endregion
        
        #region Properties
        
        /* Specific row editor */
        public ITableRowEditor RowEditor
        {
            get
            {
                return m_rowEditor;
            }
            set
            {
                m_rowEditor = value;
                
                // Init columns
                m_cols.Columns.Clear();
                // Rebuilds only the column model for the new editor. Rows already in the table are
                // not refilled, so set this before adding rows.
                m_rowEditor.CreateCols(m_cols, Lang);
            }
        }
        
        /**
         * Value of items. When read, this returns array of items, when written,
         * it replaces current list.
         */
        public object[] RowData
        {
            get
            {
                List<object> items = new List<object>();

                // Yields the Tag objects in table order, which are the exact objects passed to
                // AddRow or returned by EditRow.
                foreach (XPTable.Models.Row row in m_rows.Rows)
                {
                    items.Add(row.Tag);
                }
                return items.ToArray();
            }
            set
            {
                // The value must not be null. Each object is rendered through the current row
                // editor by AddRow.
                m_rows.Rows.Clear();
                foreach (object row in value)
                {
                    AddRow(row);
                }
            }
        }
        
        #endregion
        
        #region Supplying methods for users

        public void ClearRows()
        {
            m_rows.Rows.Clear();
        }

        public void AddRow(object rowData)
        {
            XPTable.Models.Row row = new XPTable.Models.Row();
            // FillRow creates the cells, and Tag keeps the object itself so RowData and editing
            // use it rather than the cell text.
            m_rowEditor.FillRow(row, rowData, Lang);
            row.Tag = rowData;
            // In-place cell editing is off, so changes go only through the Edit button and the row
            // editor.
            row.Editable = false;
            m_rows.Rows.Add(row);
        }

        #endregion
        
        #region Form Events

        /* Called when "New" is clicked */
        private void m_newItemBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // A null current item asks the editor for a new one, and a null result means the
                // user cancelled, so nothing is added.
                object item = m_rowEditor.EditRow(this, null, Lang);
                if (item == null)
                {
                    return;
                }
                AddRow(item);
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }
         
        /* Called when "Edit" is clicked */       
        private void m_editItemBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // An empty selection is ignored silently, while two or more selected rows get a
                // message because only one item can be edited at a time.
                if (m_table.SelectedItems.Length < 1)
                {
                    return;
                }

                if (m_table.SelectedItems.Length != 1)
                {
                    ShowInfo(Lang.GetString("Please select only one item"));
                    return;
                }

                XPTable.Models.Row row = m_table.SelectedItems[0];
                object item = m_rowEditor.EditRow(this, row.Tag, Lang);
                if (item != null)
                {
                    // The old cells are cleared so FillRow builds the row from scratch instead of
                    // adding to it. A null result from the editor leaves the row untouched.
                    row.Cells.Clear();
                    m_rowEditor.FillRow(row, item, Lang);
                    row.Tag = item;
                }
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        /* Called when "Del" is clicked */
        private void m_delItemBtn_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_table.SelectedItems.Length < 1)
                {
                    return;
                }

                if (MessageBox.Show(this, 
                    Lang.GetString("Delete selected items?"), 
                    Lang.GetString("Confirm"),
                    MessageBoxButtons.YesNo, 
                    MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }

                // Each removal drops the row from SelectedItems, so the list is read again on
                // every pass. With three rows selected the loop runs three times.
                while (m_table.SelectedItems.Length > 0)
                {
                    m_rows.Rows.Remove(m_table.SelectedItems[0]);
                }
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }
        
        #endregion
        
        #region Message Boxes
        
        protected void ShowError(string caption)
        {
            System.Windows.Forms.MessageBox.Show(this, caption, Lang.GetString("Error"),
                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }

        protected void ShowInfo(string caption)
        {
            System.Windows.Forms.MessageBox.Show(this, caption, Lang.GetString("Information"),
                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        }

        protected bool ShowConfirm(string caption)
        {
            if (System.Windows.Forms.MessageBox.Show(this, caption, Lang.GetString("Confirm"),
                System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.Yes)
            {
                return true;
            }
            
            return false;
        }
        
        #endregion
    }
}
