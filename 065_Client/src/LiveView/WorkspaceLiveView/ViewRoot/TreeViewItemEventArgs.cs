/*
 * Event data holding the tree view item view model an event concerns; it is set once in the
 * constructor and read-only outside this type.
 */
using System;

namespace Client.LiveView.WorkspaceLiveView.ViewRoot
{
    public class TreeViewItemEventArgs : EventArgs
    {
        public TreeViewItemEventArgs(TreeViewItemViewModel treeViewItemViewModel)
        {
            TreeViewItemViewModel = treeViewItemViewModel;
        }

        public TreeViewItemViewModel TreeViewItemViewModel { get; private set; }
    }
}
