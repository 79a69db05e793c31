// Stands in for the XPTable library's models (not served by any registry): rows, cells and columns as the
// options pages use them. Any change is passed up to the TableModel/ColumnModel so the Table repaints.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace XPTable.Models
{
    public class TableModel : Component
    {
        public TableModel() { Rows = new RowCollection(this); }
        public RowCollection Rows { get; private set; }
        internal event EventHandler Changed;
        internal void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class RowCollection : IEnumerable<Row>
    {
        readonly TableModel m_owner;
        readonly List<Row> m_rows = new List<Row>();
        internal RowCollection(TableModel owner) { m_owner = owner; }

        public int Add(Row row)
        {
            row.Model = m_owner;
            m_rows.Add(row);
            m_owner.OnChanged();
            return m_rows.Count - 1;
        }

        public void Remove(Row row)
        {
            if (!m_rows.Remove(row)) return;
            row.Model = null;
            m_owner.OnChanged();
        }

        public void Clear()
        {
            foreach (Row row in m_rows) row.Model = null;
            m_rows.Clear();
            m_owner.OnChanged();
        }

        internal int Count { get { return m_rows.Count; } }
        internal Row this[int index] { get { return m_rows[index]; } }
        internal int IndexOf(Row row) { return m_rows.IndexOf(row); }

        // Ascending by the column's cell text; OrderBy is stable, so equal rows keep their order.
        internal void Sort(int column)
        {
            Row[] sorted = m_rows.OrderBy(r => column < r.Cells.Count ? r.Cells[column].Text : null, StringComparer.CurrentCulture).ToArray();
            m_rows.Clear();
            m_rows.AddRange(sorted);
            m_owner.OnChanged();
        }

        public IEnumerator<Row> GetEnumerator() { return m_rows.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_rows.GetEnumerator(); }
    }

    public class Row
    {
        bool m_editable = true;
        public Row() { Cells = new CellCollection(this); }
        public Row(Cell[] cells) : this() { foreach (Cell cell in cells) Cells.Add(cell); }

        public CellCollection Cells { get; private set; }
        public object Tag { get; set; }
        public bool Editable { get { return m_editable; } set { m_editable = value; } }
        internal TableModel Model { get; set; }
        internal void OnChanged() { Model?.OnChanged(); }
    }

    public class CellCollection
    {
        readonly Row m_row;
        readonly List<Cell> m_cells = new List<Cell>();
        internal CellCollection(Row row) { m_row = row; }

        public int Count { get { return m_cells.Count; } }
        public Cell this[int index] { get { return m_cells[index]; } }

        public int Add(Cell cell)
        {
            cell.Row = m_row;
            m_cells.Add(cell);
            m_row.OnChanged();
            return m_cells.Count - 1;
        }

        public void Clear()
        {
            m_cells.Clear();
            m_row.OnChanged();
        }
    }

    public class Cell
    {
        string m_text;
        bool m_checked;
        Image m_image;

        public Cell(string text) { m_text = text; }
        public Cell(string text, bool check) { m_text = text; m_checked = check; }

        public string Text { get { return m_text; } set { m_text = value; Row?.OnChanged(); } }
        public bool Checked { get { return m_checked; } set { m_checked = value; Row?.OnChanged(); } }
        public Image Image { get { return m_image; } set { m_image = value; Row?.OnChanged(); } }
        public object Tag { get; set; }
        internal Row Row { get; set; }
    }

    public class ColumnModel : Component
    {
        public ColumnModel() { Columns = new ColumnCollection(this); }
        public ColumnCollection Columns { get; private set; }
        internal event EventHandler Changed;
        internal void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class ColumnCollection : IEnumerable<Column>
    {
        readonly ColumnModel m_owner;
        readonly List<Column> m_columns = new List<Column>();
        internal ColumnCollection(ColumnModel owner) { m_owner = owner; }

        public Column this[int index] { get { return m_columns[index]; } }
        internal int Count { get { return m_columns.Count; } }

        public int Add(Column column)
        {
            column.Model = m_owner;
            m_columns.Add(column);
            m_owner.OnChanged();
            return m_columns.Count - 1;
        }

        public void Clear()
        {
            m_columns.Clear();
            m_owner.OnChanged();
        }

        public IEnumerator<Column> GetEnumerator() { return m_columns.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_columns.GetEnumerator(); }
    }

    public abstract class Column
    {
        string m_text;
        bool m_editable = true;

        protected Column(string text, int width) { m_text = text; Width = width; }

        public string Text { get { return m_text; } set { m_text = value; Model?.OnChanged(); } }
        public bool Editable { get { return m_editable; } set { m_editable = value; } }
        /// <summary>
        /// Set only when the column is made, and not public. In XPTable a column's width can be
        /// read and changed.
        /// </summary>
        internal int Width { get; private set; }
        internal ColumnModel Model { get; set; }

        // Draws what stands before the cell's text and returns its width.
        internal virtual int PaintMark(Graphics g, Cell cell, Rectangle bounds) { return 0; }
    }

    public class TextColumn : Column
    {
        public TextColumn(string text, int width) : base(text, width) { }
    }

    public class ImageColumn : Column
    {
        public ImageColumn(string text, int width) : base(text, width) { }

        internal override int PaintMark(Graphics g, Cell cell, Rectangle bounds)
        {
            if (cell.Image == null) return 0;
            g.DrawImage(cell.Image, bounds.X + 2, bounds.Y + (bounds.Height - 16) / 2, 16, 16);
            return 18;
        }
    }

    public class CheckBoxColumn : Column
    {
        internal const int BoxWidth = 17;

        public CheckBoxColumn(string text, int width) : base(text, width) { }

        internal override int PaintMark(Graphics g, Cell cell, Rectangle bounds)
        {
            ControlPaint.DrawCheckBox(g, bounds.X + 2, bounds.Y + (bounds.Height - 13) / 2, 13, 13,
                cell.Checked ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
            return BoxWidth;
        }
    }
}

namespace XPTable.Events
{
    public delegate void SelectionEventHandler(object sender, SelectionEventArgs e);

    /// <summary>
    /// Carries nothing here, while XPTable's gives the old and the new selection.
    /// </summary>
    public class SelectionEventArgs : EventArgs
    {
    }
}
