using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TELBEZO.Account.ActiveDirectory
{
    /// <summary>
    /// This class is an implementation of the 'IComparer' interface.
    /// </summary>
    internal class ListViewColumnSorter : System.Collections.IComparer
    {
        /// <summary>
        /// Ordering by subitem text puts "10" before "9", since numbers and dates compare as text.
        /// </summary>
        private System.Collections.CaseInsensitiveComparer CaseInsensitiveComparer;

        public ListViewColumnSorter()
        {
            ColumnToSort = 0;
            OrderOfSort = SortOrder.None;
            CaseInsensitiveComparer = new System.Collections.CaseInsensitiveComparer();
        }

        /// <summary>
        /// Items are sorted by the text of subitem ColumnToSort; every item must have that many
        /// subitems, or the index throws.
        /// </summary>
        public int Compare(Object x, Object y)
        {
            int compareResult;
            ListViewItem listviewX, listviewY;

            // Cast the objects to be compared to ListViewItem objects
            listviewX = (ListViewItem)x;
            listviewY = (ListViewItem)y;

            // Compare the two items
            compareResult = CaseInsensitiveComparer.Compare(listviewX.SubItems[ColumnToSort].Text, listviewY.SubItems[ColumnToSort].Text);

            // Calculate correct return value based on object comparison
            if (OrderOfSort == SortOrder.Ascending)
            {
                // Ascending sort is selected, return normal result of compare operation
                return compareResult;
            }
            else if (OrderOfSort == SortOrder.Descending)
            {
                // Descending sort is selected, return negative result of compare operation
                return (-compareResult);
            }
            else
            {
                // Return '0' to indicate they are equal
                return 0;
            }
        }

        /// <summary>
        /// Zero-based subitem index; zero is the item's own text.
        /// </summary>
        public int ColumnToSort { get; set; }

        /// <summary>
        /// With None, every pair compares equal, so the list keeps no defined order.
        /// </summary>
        public SortOrder OrderOfSort { get; set; }

        public int SortColumn
        {
            get { return ColumnToSort; }
            set { ColumnToSort = value; }
        }

        public SortOrder Order
        {
            get { return OrderOfSort; }
            set { OrderOfSort = value; }
        }

        public int GetSortColumn() => ColumnToSort;

        public void SetSortColumn(int column) => ColumnToSort = column;

        public SortOrder GetOrder() => OrderOfSort;

        public void SetOrder(SortOrder order) => OrderOfSort = order;
    }
}
