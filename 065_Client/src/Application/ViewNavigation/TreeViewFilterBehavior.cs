/*
 * Filters a tree of IFilterableTreeViewItem objects whenever SearchText changes. The handler marks
 * every item under the root items as excluded, then sets one predicate as the Filter of the root
 * view and, recursively, of each child collection's default view, clearing the flag on items the
 * views let through. An item passes only if every space-separated word occurs, ignoring case, in
 * its filterable objects. UpdateSelection is then called on each root item.
 */
namespace Client.Application.ViewNavigation
{
    using Telvonex.UI.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Behavior to filterize children to an ItemsControl (specifically a TreeView) derived from initial example posted in 
    ///http://stackoverflow.com/questions/8475854/searchbox-textbox-to-filter-data-in-the-tree
    /// </summary>
    public class TreeViewFilterBehavior : BehaviorBase<ItemsControl>
    {
        /// <summary>
        /// SearchText property
        /// </summary>
        public static readonly DependencyProperty SearchTextProperty = 
            DependencyProperty.Register(
                nameof(SearchText), 
                typeof(String), 
                typeof(TreeViewFilterBehavior), 
                new PropertyMetadata(OnSearchTextChanged));

        /// <summary>
        /// Text to search
        /// </summary>
        public String SearchText
        {
            get
            {
                return (String)GetValue(SearchTextProperty);
            }
            set
            {
                SetValue(SearchTextProperty, value);
            }
        }

        /// <summary>
        /// Executes when SearchText property changes
        /// </summary>
        /// <param name="dependencyObject">Inner delegate DependencyProperty</param>
        /// <param name="args">Event arguments of the property changed event</param>
        private static void OnSearchTextChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var that = (TreeViewFilterBehavior)dependencyObject;

            // Until the behavior is attached there is no control to filter, so the change is
            // ignored.
            if (that.AssociatedObject == null)
            {
                return;
            }

            string searchText = (String)args.NewValue;

            Predicate<object> filter = (object o) => FreeTextSearch(searchText, o as IFilterable);

            // Every item must implement IFilterableTreeViewItem, or Cast throws while the list is
            // built.
            var rootTreeViewItems =
                that.AssociatedObject.Items.Cast<IFilterableTreeViewItem>().ToList();

            // Resetting all flags first means only items that FilterChildren actually reaches end
            // up visible.
            SetExcluded(rootTreeViewItems, true);

            FilterChildren(that.AssociatedObject.Items, filter, searchText);

            // Called only after every flag is set, so the roots see the finished filter result.
            foreach (var item in rootTreeViewItems)
            {
                item.UpdateSelection();
            }
        }

        private static void SetExcluded(List<IFilterableTreeViewItem> items, bool isExcluded)
        {
            foreach (var item in items)
            {
                SetItemExcluded(item, isExcluded);
            }
        }

        private static void SetItemExcluded(IFilterableTreeViewItem item, bool isExcluded)
        {
            item.IsExcluded = isExcluded;

            foreach (var child in item.Children)
            {
                SetItemExcluded(child, isExcluded);
            }
        }

        private static void FilterChildren(ICollectionView items, Predicate<object> filter, string searchText)
        {
            // Enumerating the view after this yields only items that pass the predicate.
            items.Filter = filter;

            foreach (IFilterableTreeViewItem i in items)
            {
                // Children of items that fail are never visited here, so they keep the excluded
                // flag set earlier.
                i.IsExcluded = false;

                if (i.Children.Any())
                {
                    // Matches are expanded only for a real search; clearing the text does not
                    // collapse anything.
                    if (!string.IsNullOrEmpty(searchText))
                    {
                        i.IsExpanded = true;
                    }

                    // The default view is shared per collection, so this filter also applies to
                    // other bindings of the same Children collection.
                    FilterChildren(CollectionViewSource.GetDefaultView(i.Children), filter, searchText);
                }
            }
        }

        private static bool FreeTextSearch(string searchText, IFilterable filterable)
        {
            if (String.IsNullOrEmpty(searchText))
            {
                return true;
            }

            // Objects that are not IFilterable are never filtered out.
            if (filterable == null)
            {
                return true;
            }

            // Repeated spaces yield empty keywords, which IndexOf finds at position 0 in any
            // non-empty text.
            string[] splitted = searchText.Split(' ');

            foreach (string keyword in splitted)
            {
                var objectsToString = ObjectsToString(filterable.GetFilterableObjects());

                // All keywords must match: for "ab cd" against objects "Abc" and "xcd", the joined
                // text "Abc xcd" contains both, so the item passes.
                if (!ContainsSubstring(objectsToString, keyword))
                {
                    return false;
                }
            }

            return true;
        }

        private static string ObjectsToString(IEnumerable<Object> objects)
        {
            if (objects != null)
            {
                // Null objects are skipped before joining, so they add no text.
                var objAsString = objects.Where(o => o != null).Select(o => o.ToString()).ToArray();
                return String.Join(" ", objAsString);
            }

            return String.Empty;
        }

        private static bool ContainsSubstring(string text, string keyword)
        {
            // An item with no filterable text fails any non-empty search.
            if (String.IsNullOrEmpty(text))
            {
                return false;
            }

            return CultureInfo.InvariantCulture.CompareInfo.IndexOf(text, keyword, CompareOptions.IgnoreCase) != -1;
        }
    }
}
