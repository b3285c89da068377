namespace Client.Common.UI.Controls.TreeView
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The item container of a <see cref="MultiSelectTreeView"/>, at every level of the tree.
    /// </summary>
    public class MultiSelectTreeViewItem : TreeViewItem
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MultiSelectTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is MultiSelectTreeViewItem;
        }
    }
}
