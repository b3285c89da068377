/*
 * Attached to a ListView, this behavior listens for clicks that bubble up from its grid column
 * headers. It shows an up or down arrow template on the clicked header, following the list's
 * current first sort description. It keeps the last decorated header so that only one header shows
 * an arrow at a time. It reads the sort state but never changes it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Telvonex.UI.Mvvm;

namespace Client.Management.Certificates.Behaviors
{
    public class ListViewSortIndicatorBehavior : BehaviorBase<ListView>
    {
        private GridViewColumnHeader lastSortedColumn;

        protected override void Initialize()
        {
            base.Initialize();

            AssociatedObject.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnColumnHeaderClicked));
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnColumnHeaderClicked));
        }

        private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            var authorativeListView = sender as ListView;
            var assignedHeader = e.OriginalSource as GridViewColumnHeader;
            if (authorativeListView == null || assignedHeader == null)
            {
                return;
            }

            // When there is no sort description yet, the arrow defaults to ascending.
            var newSortDescriptions = authorativeListView.Items.SortDescriptions;
            var direction = ListSortDirection.Ascending;

            if (newSortDescriptions.Count > 0)
            {
                direction = newSortDescriptions[0].Direction;
            }

            // Because the previous header's template is cleared first, clicking the same header
            // again just replaces its arrow.
            if (lastSortedColumn != null)
            {
                lastSortedColumn.ContentTemplate = null;
            }

            assignedHeader.ContentTemplate = direction == ListSortDirection.Ascending
                                                 ? SortIndicatorResources.ArrowUpTemplate
                                                 : SortIndicatorResources.ArrowDownTemplate;
            lastSortedColumn = assignedHeader;
        }
    }
}
