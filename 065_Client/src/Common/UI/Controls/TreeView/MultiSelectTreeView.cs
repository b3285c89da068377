namespace Client.Common.UI.Controls.TreeView
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Telvonex.Core.Threading;

    /// <summary>
    /// A tree view whose items can be selected together: a click selects one item, a Ctrl+click adds or removes one.
    /// The selected items' containers carry <see cref="TreeViewItemBehavior.IsItemSelectedProperty"/>; the first item
    /// selected is the anchor.
    /// </summary>
    public class MultiSelectTreeView : System.Windows.Controls.TreeView
    {
        private readonly List<TreeViewItem> selectedContainers = new List<TreeViewItem>();

        public MultiSelectTreeView()
        {
            AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(OnItemSelected));
        }

        public event EventHandler<EventArgs<MultiSelectTreeViewSelectionAction>> SelectionChanged;

        public object AnchorItem { get; set; }

        public IList SelectedItems { get; } = new ObservableCollection<object>();

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MultiSelectTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is MultiSelectTreeViewItem;
        }

        private void OnItemSelected(object sender, RoutedEventArgs e)
        {
            if (!(e.OriginalSource is TreeViewItem item))
            {
                return;
            }

            var toggle = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            if (!toggle)
            {
                foreach (var container in selectedContainers)
                {
                    TreeViewItemBehavior.SetIsItemSelected(container, false);
                }

                selectedContainers.Clear();
                SelectedItems.Clear();
                AnchorItem = null;
            }

            if (toggle && selectedContainers.Remove(item))
            {
                TreeViewItemBehavior.SetIsItemSelected(item, false);
                SelectedItems.Remove(item.DataContext);
            }
            else
            {
                selectedContainers.Add(item);
                SelectedItems.Add(item.DataContext);
                TreeViewItemBehavior.SetIsItemSelected(item, true);
                SelectionChanged?.Invoke(this, new EventArgs<MultiSelectTreeViewSelectionAction>(MultiSelectTreeViewSelectionAction.Added));
            }

            SelectionChanged?.Invoke(this, new EventArgs<MultiSelectTreeViewSelectionAction>(MultiSelectTreeViewSelectionAction.Selected));
        }
    }
}
