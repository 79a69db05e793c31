using System;
using System.Collections;
using System.Windows.Forms;
using LannoDor;
using LannoDor.Forms;

[Serializable()]
public class ListViewItemComparer: IComparer {
	protected int col;
	protected SortOrder order;

	public ListViewItemComparer(int column, SortOrder order) {
		col = column;
		this.order = order;
	}

	public virtual int Compare(object x, object y) {
		return this.CompareItems((ListViewItem)x, (ListViewItem)y);
	}

	public int CompareItems(ListViewItem x, ListViewItem y) {
		// A column index past either row's sub-items makes the pair compare equal rather than
		// throw.
		if (col >= x.SubItems.Count || col >= y.SubItems.Count) {
			return 0;
		}

		// Counts such as the Clones column compare as numbers, so 9 sorts before 10.
		int a, b;
		int result = int.TryParse(x.SubItems[col].Text, out a) && int.TryParse(y.SubItems[col].Text, out b) ? a.CompareTo(b) : string.Compare(x.SubItems[col].Text, y.SubItems[col].Text);

		if (order == SortOrder.Descending) {
			// Descending only flips the sign of the comparison result.
			return checked(result * -1);
		} else {
			return result;
		}
	}
}
