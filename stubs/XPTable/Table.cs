// Stands in for the XPTable library's Table control (not served by any registry): shows a ColumnModel's columns
// and a TableModel's rows, selects rows by click, toggles check boxes and edits text cells on a double click.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using XPTable.Editors;
using XPTable.Events;

namespace XPTable.Models
{
    public class Table : Control, ISupportInitialize
    {
        readonly VScrollBar m_scroll = new VScrollBar { Dock = DockStyle.Right, Visible = false };
        readonly TextCellEditor m_editor = new TextCellEditor { Visible = false };
        TableModel m_tableModel;
        ColumnModel m_columnModel;
        List<Row> m_selected = new List<Row>();
        Row m_anchor;
        int m_focusColumn = -1;
        string m_noItemsText = "";

        public Table()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            BackColor = SystemColors.Window;
            Controls.Add(m_scroll);
            Controls.Add(m_editor);
            m_scroll.ValueChanged += delegate { m_editor.Stop(true); Invalidate(); };
        }

        public event SelectionEventHandler SelectionChanged;

        public bool FullRowSelect { get; set; }
        public bool MultiSelect { get; set; }
        public string NoItemsText { get { return m_noItemsText; } set { m_noItemsText = value; Invalidate(); } }

        public TableModel TableModel
        {
            get { return m_tableModel; }
            set
            {
                if (m_tableModel != null) m_tableModel.Changed -= OnModelChanged;
                m_tableModel = value;
                if (m_tableModel != null) m_tableModel.Changed += OnModelChanged;
                SetSelection(new Row[0]);
                OnModelChanged(this, EventArgs.Empty);
            }
        }

        public ColumnModel ColumnModel
        {
            get { return m_columnModel; }
            set
            {
                if (m_columnModel != null) m_columnModel.Changed -= OnColumnsChanged;
                m_columnModel = value;
                if (m_columnModel != null) m_columnModel.Changed += OnColumnsChanged;
                Invalidate();
            }
        }

        // The selected rows in row order; a row removed from the model leaves the selection.
        public Row[] SelectedItems
        {
            get { return m_selected.OrderBy(r => m_tableModel.Rows.IndexOf(r)).ToArray(); }
        }

        public void Sort(int column)
        {
            m_tableModel.Rows.Sort(column);
        }

        public void BeginInit() { }
        public void EndInit() { }

        int HeaderHeight { get { return Font.Height + 6; } }
        int RowHeight { get { return Math.Max(Font.Height + 4, 18); } }
        int RowCount { get { return m_tableModel == null ? 0 : m_tableModel.Rows.Count; } }
        int ColumnCount { get { return m_columnModel == null ? 0 : m_columnModel.Columns.Count; } }

        void OnColumnsChanged(object sender, EventArgs e) { Invalidate(); }

        void OnModelChanged(object sender, EventArgs e)
        {
            int visible = Math.Max(1, (Height - HeaderHeight) / RowHeight);
            m_scroll.Visible = RowCount > visible;
            m_scroll.LargeChange = visible;
            m_scroll.Value = Math.Min(m_scroll.Value, Math.Max(0, RowCount - visible));
            m_scroll.Maximum = Math.Max(0, RowCount - 1);
            if (m_selected.RemoveAll(r => m_tableModel == null || r.Model != m_tableModel) > 0)
                SelectionChanged?.Invoke(this, new SelectionEventArgs());
            Invalidate();
        }

        void SetSelection(IEnumerable<Row> rows)
        {
            List<Row> selection = rows.Distinct().ToList();
            if (selection.Count == m_selected.Count && selection.All(m_selected.Contains)) return;
            m_selected = selection;
            Invalidate();
            SelectionChanged?.Invoke(this, new SelectionEventArgs());
        }

        int ColumnLeft(int column)
        {
            int x = 0;
            for (int c = 0; c < column; c++) x += m_columnModel.Columns[c].Width;
            return x;
        }

        Rectangle CellBounds(int row, int column)
        {
            return new Rectangle(ColumnLeft(column), HeaderHeight + (row - m_scroll.Value) * RowHeight,
                m_columnModel.Columns[column].Width, RowHeight);
        }

        // The row under the point, or -1; column is -1 right of the last column.
        int HitTest(Point p, out int column)
        {
            column = -1;
            if (p.Y < HeaderHeight) return -1;
            int row = m_scroll.Value + (p.Y - HeaderHeight) / RowHeight;
            if (row >= RowCount) return -1;
            for (int c = 0, x = 0; c < ColumnCount; x += m_columnModel.Columns[c++].Width)
                if (p.X >= x && p.X < x + m_columnModel.Columns[c].Width) column = c;
            return row;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            OnModelChanged(this, e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (m_scroll.Visible)
                m_scroll.Value = Math.Max(0, Math.Min(m_scroll.Maximum - m_scroll.LargeChange + 1, m_scroll.Value - e.Delta / 40));
        }

        /// <summary>
        /// Selection moves only by mouse in this stub. XPTable also moves it with the arrow keys.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (e.Y < HeaderHeight) return;
            int column, index = HitTest(e.Location, out column);
            if (index < 0)
            {
                SetSelection(new Row[0]);
                return;
            }
            Row row = m_tableModel.Rows[index];
            m_focusColumn = column;
            if (MultiSelect && (ModifierKeys & Keys.Control) != 0)
                SetSelection(m_selected.Contains(row) ? m_selected.Where(r => r != row) : m_selected.Concat(new[] { row }));
            else if (MultiSelect && (ModifierKeys & Keys.Shift) != 0 && m_anchor != null && m_anchor.Model == m_tableModel)
            {
                int from = Math.Min(index, m_tableModel.Rows.IndexOf(m_anchor)), to = Math.Max(index, m_tableModel.Rows.IndexOf(m_anchor));
                SetSelection(Enumerable.Range(from, to - from + 1).Select(i => m_tableModel.Rows[i]));
                return;
            }
            else
                SetSelection(new[] { row });
            m_anchor = row;
            Invalidate();

            if (column < 0 || column >= row.Cells.Count || e.Button != MouseButtons.Left) return;
            Column col = m_columnModel.Columns[column];
            if (col is CheckBoxColumn && col.Editable && row.Editable && e.X < ColumnLeft(column) + CheckBoxColumn.BoxWidth)
                row.Cells[column].Checked = !row.Cells[column].Checked;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int column, index = HitTest(e.Location, out column);
            if (index < 0 || column < 0) return;
            Row row = m_tableModel.Rows[index];
            Column col = m_columnModel.Columns[column];
            if (col is TextColumn && col.Editable && row.Editable && column < row.Cells.Count)
                m_editor.Edit(row.Cells[column], CellBounds(index, column));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix;
            if (RowCount == 0)
                TextRenderer.DrawText(g, m_noItemsText, Font, new Rectangle(0, HeaderHeight, Width, Height - HeaderHeight), SystemColors.GrayText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
            for (int i = m_scroll.Value; i < RowCount && HeaderHeight + (i - m_scroll.Value) * RowHeight < Height; i++)
            {
                Row row = m_tableModel.Rows[i];
                bool selected = m_selected.Contains(row);
                for (int c = 0; c < ColumnCount && c < row.Cells.Count; c++)
                {
                    Rectangle r = CellBounds(i, c);
                    bool highlight = selected && (FullRowSelect || c == m_focusColumn);
                    if (highlight) g.FillRectangle(SystemBrushes.Highlight, r);
                    int mark = m_columnModel.Columns[c].PaintMark(g, row.Cells[c], r);
                    TextRenderer.DrawText(g, row.Cells[c].Text, Font, new Rectangle(r.X + mark + 2, r.Y, r.Width - mark - 4, r.Height),
                        highlight ? SystemColors.HighlightText : ForeColor, flags);
                }
            }
            // Headers are only drawn: clicking one neither sorts nor resizes the column, unlike
            // XPTable's headers.
            for (int c = 0, x = 0; c < ColumnCount; x += m_columnModel.Columns[c++].Width)
            {
                Rectangle r = new Rectangle(x, 0, m_columnModel.Columns[c].Width, HeaderHeight);
                ControlPaint.DrawButton(g, r, ButtonState.Normal);
                TextRenderer.DrawText(g, m_columnModel.Columns[c].Text, Font, new Rectangle(r.X + 3, 0, r.Width - 6, r.Height), SystemColors.ControlText, flags);
            }
            ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }
}

namespace XPTable.Editors
{
    // Stands in for XPTable's text cell editor: the box over a cell while it is edited. Enter or leaving keeps
    // the text, Escape drops it.
    public class TextCellEditor : TextBox
    {
        Models.Cell m_cell;

        internal void Edit(Models.Cell cell, Rectangle bounds)
        {
            Stop(true);
            m_cell = cell;
            Text = cell.Text;
            Bounds = bounds;
            Visible = true;
            Focus();
            SelectAll();
        }

        internal void Stop(bool keep)
        {
            Models.Cell cell = m_cell;
            if (cell == null) return;
            m_cell = null;
            Visible = false;
            if (keep) cell.Text = Text;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData != Keys.Enter && keyData != Keys.Escape) return base.ProcessDialogKey(keyData);
            Stop(keyData == Keys.Enter);
            Parent.Focus();
            return true;
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            Stop(true);
        }
    }
}
