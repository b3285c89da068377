namespace Client.Management.Certificates.Behaviors
{
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    
    using Telvonex.UI.Mvvm;


    /// <summary>
    /// This sorts a grouped ListView by the clicked column while keeping the group sort first, and
    /// moves the arrow indicator to that column.
    /// </summary>
    public class ListViewGroupSortBehavior : BehaviorBase<ListView>
    {
        private GridViewColumnHeader lastSortedColumn;

        /// <inheritdoc />
        protected override void Initialize()
        {
            base.Initialize();
            // GridViewColumnHeader derives from ButtonBase, so header clicks bubble up as
            // ClickEvent and are caught on the ListView.
            this.AssociatedObject.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnColumnHeaderClicked));
        }

        /// <inheritdoc />
        protected override void Uninitialize()
        {
            base.Uninitialize();
            // A new delegate for the same instance and method compares equal, so this removes the
            // handler added in Initialize.
            this.AssociatedObject.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(this.OnColumnHeaderClicked));
        }

        private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            // Access the sender to get user interface elements we need
            if (sender is not ListView listView
                || e.OriginalSource is not GridViewColumnHeader columnHeader
                || columnHeader.Tag?.ToString() is not { } propertyName)
            {
                return;
            }

            // DeferRefresh batches all sort edits into a single refresh when the block is
            // disposed.
            using (listView.Items.DeferRefresh())
            {
                var sorting = listView.Items.SortDescriptions;

                var direction = ListSortDirection.Ascending;
                // Entry 0 is taken as the group sort and entry 1 as the current column sort.
                if (sorting.Count > 1)
                {
                    // Copy second group since first is the group say
                    var normal = sorting[1];

                    // It should correspond to the same column as the clicked, otherwise adjust sort temporarily
                    if (normal.PropertyName == propertyName)
                    {
                        // Clicking the column already sorted toggles its direction.
                        direction = normal.Direction == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                        // Entries of the collection are not edited in place, so the old one is
                        // replaced at the same index.
                        sorting.Remove(normal);
                        sorting.Insert(1, new SortDescription(propertyName, direction));
                    }
                    else
                    {
                        // Sorting is a bit off, so we need to switch it back for non temporary sort purpose
                        var head = sorting.First();
                        // A new column becomes the primary sort after the group, starting
                        // ascending, and the previous column is kept as a tiebreaker. For example,
                        // [Group, Name Asc, Date Desc] becomes [Group, Issuer Asc, Name Asc] when
                        // Issuer is clicked, and Date is dropped.
                        sorting.Clear();
                        sorting.Add(head);
                        sorting.Add(new SortDescription(propertyName, direction));
                        sorting.Add(normal);
                    }
                }
                else
                {
                    // With only the group sort present, the clicked column becomes the second
                    // entry, ascending.
                    sorting.Add(new SortDescription(propertyName, direction));
                }

                // Clear current sort indicator if applicable
                if (this.lastSortedColumn != null)
                {
                    // Only one header shows an arrow at a time.
                    this.lastSortedColumn.ContentTemplate = default;
                }

                // Apply new sort indicator according to direction
                columnHeader.ContentTemplate = direction == ListSortDirection.Ascending ? SortIndicatorResources.ArrowDownTemplate : SortIndicatorResources.ArrowUpTemplate;
                this.lastSortedColumn = columnHeader;
            }
        }
    }
}
