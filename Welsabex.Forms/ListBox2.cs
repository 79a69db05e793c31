/*
 * Keeps list items ordered by a replaceable IComparer, which falls back to string.Compare on
 * ToString(). AddItem inserts in order, RemoveItem deletes an item, and both keep the scroll
 * position. Sort rebuilds the whole list.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Welsabex.Forms
{
	public class ListBox2 : ListBox
	{
		private class DefaultComparer : IComparer
		{
			public DefaultComparer() { }
			/// <summary>
			/// Compares the ToString() results with string.Compare.
			/// </summary>
			public int Compare(object x, object y) { return string.Compare(x.ToString(), y.ToString()); }
		}

		private IComparer comparer = new DefaultComparer();

		public IComparer Comparer
		{
			get
			{
				return comparer;
			}
			set
			{
				// Assigning null installs a new DefaultComparer. Any change re-sorts the list.
				if (comparer != value)
				{
					if (value != null)
						comparer = value;
					else
						comparer = new DefaultComparer();
					Sort();
				}
			}
		}

		private bool sorted;

		public bool Sorted
		{
			get { return sorted; }
			set
			{
				if (sorted != value)
				{
					sorted = value;
					if (sorted)
						Sort();
				}
			}
		}

		public ListBox2() { SetStyle(ControlStyles.DoubleBuffer, true); }

		public void AddItemNoSort(object item) { Items.Add(item); }
		public void AddItem(object item)
		{
			int top = TopIndex;
			int index = 0;

			// Inserts before the first greater item, so equal items keep their arrival order. For
			// example, inserting at 0 while TopIndex is 1 sets it to 2.
			for (; index < Items.Count; index++)
				if (comparer.Compare(item, Items[index]) < 0)
					break;
			Items.Insert(index, item);
			if (index < top)
				TopIndex = top + 1;
			else
				TopIndex = top;
		}

		public bool RemoveItem(object item)
		{
			int index = Items.IndexOf(item);
			if (index < 0)
				return false;
			int top = TopIndex;
			Items.RemoveAt(index);
			// If the old top row no longer exists, the view scrolls one row up.
			if (top < Items.Count)
				TopIndex = top;
			else if (top > 0 && top - 1 < Items.Count)
				TopIndex = top - 1;
			return true;
		}

		public void ClearItems() { Items.Clear(); }

		public void SortAll() { Sort(); }

		protected override void Sort()
		{
			if (comparer == null)
			{
				base.Sort();
				return;
			}

			// Copies the items out, sorts them with the comparer, and reloads the list.
			object[] items = new object[Items.Count];
			Items.CopyTo(items, 0);
			Array.Sort(items, comparer);
			Items.Clear();
			Items.AddRange(items);
			Invalidate();
		}
	}
}
