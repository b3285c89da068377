/*
 * Adapts the tree-item behaviours for the view picker so that double-click commands, selection and
 * drag payloads carry the item's ViewFrame rather than its tree view model. Each override casts
 * the item's DataContext, or the new selection, to TreeViewItemViewModel and unwraps its
 * ViewFrame.
 */
namespace Client.Configuration.Cameras.ViewSettings.Private
{
    using System.Windows;
    using System.Windows.Controls;
    using Client.LiveView.Views.Data;
    using Client.LiveView.WorkspaceLiveView.ViewRoot;

    public class ViewSelectionTreeViewItemBehaviors : TreeViewItemBehaviors
    {
        protected override void ExecuteDoubleClickCommand(TreeViewItem treeViewItem)
        {
            var treeViewItemViewModel = (TreeViewItemViewModel)treeViewItem.DataContext;
            var viewFrame = treeViewItemViewModel.ViewFrame;

            // The command runs only if it accepts this frame.
            if (this.DoubleClickCommand.CanExecute(viewFrame))
            {
                this.DoubleClickCommand.Execute(viewFrame);
            }
        }

        protected override void SelectNewItem(object newValue)
        {
            var itemViewModel = (TreeViewItemViewModel)newValue;
            var viewFrame = itemViewModel.ViewFrame;

            this.SelectedItem = viewFrame;
        }

        protected override void DoDragDrop(TreeViewItem treeViewItem)
        {
            var treeViewItemViewModel = (TreeViewItemViewModel)treeViewItem.DataContext;
            var viewFrame = treeViewItemViewModel.ViewFrame;

            // Folder frames can still start a drag but allow no drop effect, so drop targets
            // cannot take them. Other frames are offered as a move, stored under the ViewFrame
            // type key.
            if (viewFrame is FolderViewFrame)
            {
                DragDrop.DoDragDrop(
                    dragSource: treeViewItem,
                    data: new DataObject(typeof(ViewFrame), viewFrame),
                    allowedEffects: DragDropEffects.None);
            }
            else
            {
                DragDrop.DoDragDrop(
                    dragSource: treeViewItem,
                    data: new DataObject(typeof(ViewFrame), viewFrame),
                    allowedEffects: DragDropEffects.Move);
            }
        }
    }
}
