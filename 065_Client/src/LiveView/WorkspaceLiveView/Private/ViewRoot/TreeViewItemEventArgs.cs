/*
 * Event data that hands a single tree view item view model, set once in the constructor, to event
 * handlers.
 */
using System;
using Client.LiveView.WorkspaceLiveView.ViewRoot;

namespace Client.LiveView.WorkspaceLiveView.Private.ViewRoot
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
