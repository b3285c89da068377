/*
 * Defines four attached Boolean properties for tree view items, each with static Get and Set
 * accessors. Only IsItemSelected has a change callback: when an item inside a MultiSelectTreeView
 * becomes selected and the tree has no anchor yet, that item's data becomes the anchor. The other
 * three properties just store flags and carry no logic here.
 */
using Client.Common.UI.UIHelpers;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Controls.TreeView
{
    /// <summary>
    /// Additional usable properties to TreeViewItem
    /// </summary>    
    public static class TreeViewItemBehavior
    {
        #region IsItemSelected

        /// <summary>
        /// No default value is given, so an unset item reads as false.
        /// </summary>
        public static readonly DependencyProperty IsItemSelectedProperty =
          DependencyProperty.RegisterAttached("IsItemSelected", typeof(Boolean), typeof(TreeViewItemBehavior),
          new FrameworkPropertyMetadata(new PropertyChangedCallback(OnIsItemSelectedChanged)));

        public static Boolean GetIsItemSelected(TreeViewItem target)
        {
            return (Boolean)target.GetValue(IsItemSelectedProperty);
        }

        public static void SetIsItemSelected(TreeViewItem target, Boolean value)
        {
            target.SetValue(IsItemSelectedProperty, value);
        }

        private static void OnIsItemSelectedChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var treeViewItem = (TreeViewItem)o;
            // Looks up the enclosing MultiSelectTreeView. This code only sets the anchor and never
            // clears it.
            var multiSelectTreeView = treeViewItem.FindParent<MultiSelectTreeView>();
            var isSelected = GetIsItemSelected(treeViewItem);
            // Only a selection made while there is no anchor sets it; deselecting, or selecting
            // while an anchor exists, changes nothing. The anchor stores the item's DataContext,
            // meaning the bound data object rather than the TreeViewItem container.
            if (multiSelectTreeView.AnchorItem == null && isSelected)
            {
                multiSelectTreeView.AnchorItem = treeViewItem.DataContext;
            }
        }

        #endregion

        #region IsHighLighted

        /// <summary>
        /// Registered with no metadata or callback, so setting it only stores the value.
        /// </summary>
        public static readonly DependencyProperty IsHighLightedProperty =
            DependencyProperty.RegisterAttached("IsHighLighted", typeof(Boolean), typeof(TreeViewItemBehavior));


        public static Boolean GetIsHighLighted(TreeViewItem target)
        {
            return (Boolean)target.GetValue(IsHighLightedProperty);
        }

        public static void SetIsHighLighted(TreeViewItem target, Boolean value)
        {
            target.SetValue(IsHighLightedProperty, value);
        }

        #endregion

        #region IsNavigated

        public static readonly DependencyProperty IsNavigatedProperty =
            DependencyProperty.RegisterAttached("IsNavigated", typeof(Boolean), typeof(TreeViewItemBehavior));

        public static Boolean GetIsNavigated(ListBoxItem target)
        {
            return (Boolean)target.GetValue(IsNavigatedProperty);
        }

        public static void SetIsNavigated(TreeViewItem target, Boolean value)
        {
            target.SetValue(IsNavigatedProperty, value);
        }

        #endregion

        #region IsSearching

        public static readonly DependencyProperty IsSearchingProperty =
            DependencyProperty.RegisterAttached("IsSearching", typeof(Boolean), typeof(TreeViewItemBehavior));

        public static Boolean GetIsSearching(TreeViewItem target)
        {
            return (Boolean)target.GetValue(IsSearchingProperty);
        }

        public static void SetIsSearching(TreeViewItem target, Boolean value)
        {
            target.SetValue(IsSearchingProperty, value);
        }

        #endregion
    }
}
