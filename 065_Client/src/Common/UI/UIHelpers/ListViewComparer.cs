namespace Client.Common.UI.UIHelpers
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Controls;

    /// <summary>
    /// Compares the items of a list view by the column it is sorted on; derived classes compare by
    /// the name registered for that column (see <see cref="GridViewSorter"/>).
    /// </summary>
    public abstract class ListViewComparer : IComparer
    {
        private readonly Dictionary<GridViewColumn, string> columnNames = new Dictionary<GridViewColumn, string>();

        public GridViewColumn SortingColumn { get; set; }

        public ListSortDirection ListSortDirection { get; set; }

        public void RegisterColumn(GridViewColumn column, string name)
        {
            columnNames[column] = name;
        }

        /// <summary>
        /// The name registered for the sorting column; null when there is none.
        /// </summary>
        public string GetSortingColumnName()
        {
            return SortingColumn != null && columnNames.TryGetValue(SortingColumn, out var name) ? name : null;
        }

        public abstract int Compare(object x, object y);
    }
}
