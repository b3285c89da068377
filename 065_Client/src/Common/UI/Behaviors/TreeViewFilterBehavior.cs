/*
 * Filters the items of a tree-shaped ItemsControl by free-text search whenever the bound
 * SearchText changes. The change handler marks each root item and all its descendants as excluded.
 * It then walks the collection views level by level, setting one shared predicate and clearing the
 * excluded flag on each item it reaches, and finally has each root refresh its selection. An item
 * matches when every space-separated keyword occurs, ignoring case, in the joined text of its
 * filterable objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Behaviors
{
    public class TreeViewFilterBehavior : BehaviorBase<ItemsControl>
    {
        public static readonly DependencyProperty SearchTextProperty = DependencyProperty.Register(nameof(SearchText), typeof(string), typeof(TreeViewFilterBehavior), new PropertyMetadata(OnSearchTextChanged));

        public string SearchText
        {
            get => (string)GetValue(SearchTextProperty);
            set => SetValue(SearchTextProperty, value);
        }

        private static void OnSearchTextChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var behavior = (TreeViewFilterBehavior)dependencyObject;
            // A value set before the behavior is attached is not applied by this handler.
            if (behavior.AssociatedObject == null)
            {
                return;
            }

            var searchText = (string)args.NewValue;
            Predicate<object> filter = o =>
            {
                return FreeTextSearch(searchText, o as IFilterable);
            };
            List<IFilterableTreeViewItem> rootItems = behavior.AssociatedObject.Items.OfType<IFilterableTreeViewItem>().ToList();
            // Everything starts excluded so that items the walk below never reaches, whether they
            // fail the filter or sit under a parent that failed, stay excluded.
            SetExcluded(rootItems, true);
            FilterChildren(behavior.AssociatedObject.Items, filter, searchText);
            foreach (IFilterableTreeViewItem rootItem in rootItems)
            {
                rootItem.UpdateSelection();
            }
        }

        private static void SetExcluded(List<IFilterableTreeViewItem> items, bool isExcluded)
        {
            foreach (IFilterableTreeViewItem item in items)
            {
                SetItemExcluded(item, isExcluded);
            }
        }

        private static void SetItemExcluded(IFilterableTreeViewItem item, bool isExcluded)
        {
            item.IsExcluded = isExcluded;
            foreach (IFilterableTreeViewItem child in item.Children)
            {
                SetItemExcluded(child, isExcluded);
            }
        }

        private static void FilterChildren(ICollectionView items, Predicate<object> filter, string searchText)
        {
            // The same predicate is set on every level's view, so a child is only reached when its
            // parent also passed the filter.
            items.Filter = filter;
            foreach (object item in items)
            {
                IFilterableTreeViewItem filterableTreeViewItem = item as IFilterableTreeViewItem;
                if (filterableTreeViewItem != null)
                {
                    filterableTreeViewItem.IsExcluded = false;
                    if (filterableTreeViewItem.Children != null && filterableTreeViewItem.Children.Any())
                    {
                        // Parents are expanded only while a search is active; clearing the text
                        // leaves their expansion unchanged.
                        if (!string.IsNullOrEmpty(searchText))
                        {
                            filterableTreeViewItem.IsExpanded = true;
                        }
                        // Recurses into the default collection view of the children, so the filter
                        // is set on that view too.
                        FilterChildren(CollectionViewSource.GetDefaultView(filterableTreeViewItem.Children), filter, searchText);
                    }
                }
            }
        }

        private static bool FreeTextSearch(string searchText, IFilterable filterable)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                return true;
            }
            // Items that do not implement IFilterable are never hidden.
            if (filterable == null)
            {
                return true;
            }
            // For example, "foo bar" against the objects "Foobar" and 3 joins to "Foobar 3", where
            // both keywords are found ignoring case, so the item matches. A double space yields an
            // empty keyword, which matches any nonempty text.
            string[] keywords = searchText.Split(' ');
            foreach (string keyword in keywords)
            {
                string text = ObjectsToString(filterable.GetFilterableObjects());
                if (!ContainsSubstring(text, keyword))
                {
                    return false;
                }
            }
            return true;
        }

        private static string ObjectsToString(IEnumerable<object> objects)
        {
            // Null entries are skipped and the rest are joined with spaces; a null sequence gives
            // an empty string.
            if (objects != null)
            {
                string[] array = (from o in objects.Where((object o) => o != null)
                                  select o.ToString()).ToArray();
                return string.Join(" ", array);
            }
            return string.Empty;
        }

        private static bool ContainsSubstring(string text, string keyword)
        {
            // Empty text fails every keyword, even an empty one.
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            return CultureInfo.InvariantCulture.CompareInfo.IndexOf(text, keyword, CompareOptions.IgnoreCase) != -1;
        }
    }
}
