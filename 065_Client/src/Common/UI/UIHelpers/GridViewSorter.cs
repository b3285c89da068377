namespace Client.Common.UI.UIHelpers
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Sorts the collection view of a list view by a clicked grid view column: a new column is sorted in
    /// <see cref="PrimaryDirection"/>, the same column again in the other direction. The sorted column's header
    /// shows the arrow templates "HeaderTemplateArrowUp" / "HeaderTemplateArrowDown" when they are found.
    /// </summary>
    public class GridViewSorter
    {
        private readonly Dictionary<GridViewColumn, string> sortPaths = new Dictionary<GridViewColumn, string>();
        private GridViewColumn secondaryColumn;
        private GridViewColumn lastColumn;
        private ListSortDirection lastDirection;

        public CollectionView CollectionView { get; set; }

        public ListSortDirection PrimaryDirection { get; set; } = ListSortDirection.Ascending;

        /// <summary>
        /// A property path sorted on first (ascending), before the clicked column; null for none.
        /// </summary>
        public string PrimaryProperty { get; set; }

        /// <summary>
        /// Sorting by <paramref name="column"/> sorts by the property at <paramref name="propertyPath"/>.
        /// </summary>
        public void RegisterSortCombination(GridViewColumn column, string propertyPath)
        {
            sortPaths[column] = propertyPath;
        }

        /// <summary>
        /// The column that orders items equal in the sorted column.
        /// </summary>
        public void SetSecondaryItem(GridViewColumn column)
        {
            secondaryColumn = column;
        }

        public void PerformSort(FrameworkElement owner, GridViewColumnHeader header)
        {
            if (header?.Column != null)
            {
                PerformSort(owner, header.Column);
            }
        }

        public void PerformSort(FrameworkElement owner, GridViewColumn column, ListViewComparer comparer = null)
        {
            if (CollectionView == null || column == null)
            {
                return;
            }

            var direction = column == lastColumn
                ? (lastDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending)
                : PrimaryDirection;

            if (comparer != null && CollectionView is ListCollectionView listCollectionView)
            {
                comparer.SortingColumn = column;
                comparer.ListSortDirection = direction;
                listCollectionView.CustomSort = comparer;
            }
            else if (sortPaths.TryGetValue(column, out var path))
            {
                using (CollectionView.DeferRefresh())
                {
                    CollectionView.SortDescriptions.Clear();
                    if (PrimaryProperty != null)
                    {
                        CollectionView.SortDescriptions.Add(new SortDescription(PrimaryProperty, ListSortDirection.Ascending));
                    }

                    CollectionView.SortDescriptions.Add(new SortDescription(path, direction));
                    if (secondaryColumn != null && secondaryColumn != column && sortPaths.TryGetValue(secondaryColumn, out var secondaryPath))
                    {
                        CollectionView.SortDescriptions.Add(new SortDescription(secondaryPath, direction));
                    }
                }
            }
            else
            {
                return;
            }

            ClearHeaderTemplates();
            column.HeaderTemplate = owner?.TryFindResource(direction == ListSortDirection.Ascending ? "HeaderTemplateArrowUp" : "HeaderTemplateArrowDown") as DataTemplate;
            lastColumn = column;
            lastDirection = direction;
        }

        public void ClearHeaderTemplates()
        {
            foreach (var column in sortPaths.Keys)
            {
                column.HeaderTemplate = null;
            }

            lastColumn?.ClearValue(GridViewColumn.HeaderTemplateProperty);
        }
    }
}
