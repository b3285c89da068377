/*
 * Sorts a ListView's items when one of its GridView column headers is clicked, using the header's
 * Tag as the property to sort by, and shows an up or down arrow on that header. One routed Click
 * handler is attached to the list view in Initialize and removed in Uninitialize. The handler
 * rewrites the view's sort descriptions so that an existing first description stays in front and
 * the clicked column sits behind it. The header clicked last is remembered so that its arrow can
 * be cleared on the next click.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Telvonex.UI.Mvvm;

namespace Client.Management.Certificate.Behaviors
{
    public class ListViewGroupSortBehavior : BehaviorBase<ListView>
    {
        //Resource dictionary to get arrow icons from.
        private static readonly ResourceDictionary GridViewSorterResources = new ResourceDictionary
        {
            Source = new Uri("pack://application:,,,/Client;component/Common/UI/UIHelpers/GridViewSorterResources.xaml")
        };

        /// <summary>
        /// The header that currently shows an arrow. Its template is cleared when any header is
        /// clicked next.
        /// </summary>
        private GridViewColumnHeader lastSortedColumn = null;

        #region Base members

        protected override void Initialize()
        {
            base.Initialize();
            // A header click bubbles up from the GridViewColumnHeader, which is a ButtonBase, to
            // the list view, so this one handler covers every column.
            AssociatedObject.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnColumnHeaderClicked));
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            // A new delegate over the same instance method compares equal to the one added in
            // Initialize, so this removes that handler.
            AssociatedObject.RemoveHandler(ButtonBase.ClickEvent,
                new RoutedEventHandler(OnColumnHeaderClicked));
        }

        #endregion

        private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            var listView = sender as ListView;
            var headerClicked = e.OriginalSource as GridViewColumnHeader;
            var columnTag = headerClicked?.Tag?.ToString();

            // Clicks from other buttons inside the list view, and headers without a Tag, give a
            // null tag and are ignored.
            if (listView == null || columnTag == null)
            {
                return;
            }

            // Holds the view refresh until the block ends, so the clear and add steps below cause
            // one re-sort rather than one per change.
            using (listView.Items.DeferRefresh())
            {
                var ss = listView.Items.SortDescriptions;

                var direction = ListSortDirection.Ascending;

                //If sorted descending for second time, revert to ascending
                if (ss.Count > 1)
                {
                    // Index 0 stays the primary sort, and index 1 is where each header click
                    // places its column.
                    var previousSortDescription = ss[1];

                    if (previousSortDescription.PropertyName == columnTag)
                    {
                        direction = previousSortDescription.Direction == ListSortDirection.Ascending
                            ? ListSortDirection.Descending
                            : ListSortDirection.Ascending;

                        ss.Remove(previousSortDescription);
                        ss.Insert(1, new SortDescription(columnTag, direction));
                    }
                    else
                    {
                        // Example: [first, A, B] with a click on C becomes [first, C ascending,
                        // A]. Entries after index 1, here B, are dropped.
                        var firstSortDescription = ss.First();
                        ss.Clear();
                        ss.Add(firstSortDescription);
                        ss.Add(new SortDescription(columnTag, direction));
                        ss.Add(previousSortDescription);
                    }
                }
                else
                {
                    // With zero or one description, the clicked column is appended ascending, so
                    // [first] becomes [first, C ascending] and an empty list becomes [C
                    // ascending].
                    ss.Add(new SortDescription(columnTag, direction));
                }

                //Remove arrow from previously sorted header
                if (lastSortedColumn != null)
                {
                    lastSortedColumn.ContentTemplate = null;
                }

                //Get arrow icons from Resources ResourceDictionary.
                headerClicked.ContentTemplate = direction == ListSortDirection.Ascending
                    ? GridViewSorterResources["HeaderTemplateArrowUp"] as DataTemplate
                    : GridViewSorterResources["HeaderTemplateArrowDown"] as DataTemplate;

                lastSortedColumn = headerClicked;
            }
        }
    }
}
