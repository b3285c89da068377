/*
 * Turns a drop of one or several dragged views onto the navigation tree into a move in the view
 * model. It reads the dragged data and finds the tree item under the pointer through its Border.
 * It rejects targets that the dragged views cannot move into. It then uses the pointer's zone on
 * that border to pick the destination folder frame and index before calling Move.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.UI;
using Client.Common.UI.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.LiveView.Views.Data;

namespace Client.Views.Navigation.Tree.Views.Behaviors
{
    public class DropViewsInTreeViewBehavior : BehaviorBase<TreeView>
    {
        /// <summary>
        /// Called after the behavior is attached.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.Drop += OnDrop;
        }

        /// <summary>
        /// Called when the behavior is being detached.
        /// </summary>
        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.Drop -= OnDrop;
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            // The drag data holds either a single view or a collection of views. With neither, the
            // drop is not a view drop and is ignored.
            ViewItemModel viewData = DragAndDropManager.GetViewData(e.Data);
            IEnumerable<ViewItemModel> viewsData = DragAndDropManager.GetViewsData(e.Data);
            if ((viewData == null && viewsData == null) || e.Source == null)
                return;

            // The hit element may be the Border itself or something inside it. The Border is
            // needed both to reach the TreeViewItem and, later, to classify the pointer's zone.
            var border = e.OriginalSource as Border ?? (e.OriginalSource as FrameworkElement)?.FindParent<Border>();
            var treeViewItem = border?.FindParent<TreeViewItem>();
            var viewItem = treeViewItem?.DataContext as ViewItemModel;

            if (viewItem == null) return;
            var viewModel = AssociatedObject.DataContext as ViewNavigationViewModel;
            if (viewModel == null)
            {
                Log.Info($"Associated object datacontext is null or not of type: {nameof(ViewNavigationViewModel)}");
                return;
            }
            // A single dragged view takes precedence over the collection; either way the move
            // works on a list.
            var viewItems = viewData == null ? viewsData.ToList() : new List<ViewItemModel> { viewData };

            // One must not drag and drop a view into itself or into one of its children.
            var isTargetAMemberOfDraggedItems = !viewItem.CanMoveInto(viewItems);
            if (isTargetAMemberOfDraggedItems) return;

            var currentPosition = border.GetModifiedMousePosition(e.GetPosition(border));

            FolderViewFrame parentViewFrame = null;
            int? layoutIndex = 0;
            switch (currentPosition)
            {
                // Top inserts before the target, in the target's parent at the target's own layout
                // index. A target at index 2 receives the views at 2, ahead of it.
                case DragOverItemPosition.Top:
                    parentViewFrame = viewItem.Parent?.ViewFrame as FolderViewFrame;
                    layoutIndex = viewItem.GetLayoutIndex();
                    break;
                // Middle drops into the target itself, after its existing children; with 3
                // children the index is 3. A non-folder target leaves parentViewFrame null, so
                // nothing moves.
                case DragOverItemPosition.Middle:
                    parentViewFrame = viewItem?.ViewFrame as FolderViewFrame;
                    layoutIndex = viewItem.Children.Count;
                    break;
                // Bottom on a folder with children puts the views first inside that folder, at
                // index 0. Otherwise they go right after the target in its parent; a target at
                // index 2 gives index 3.
                case DragOverItemPosition.Bottom:
                    var folderViewFrame = viewItem.ViewFrame as FolderViewFrame;
                    if (folderViewFrame != null)
                    {
                        if (viewItem.Children.Any())
                        {
                            parentViewFrame = folderViewFrame;
                            layoutIndex = 0;
                        }
                        else
                        {
                            parentViewFrame = viewItem.Parent?.ViewFrame as FolderViewFrame;
                            layoutIndex = viewItem.GetLayoutIndex() + 1;
                        }
                    }
                    else
                    {
                        parentViewFrame = viewItem.Parent?.ViewFrame as FolderViewFrame;
                        layoutIndex = viewItem.GetLayoutIndex() + 1;
                    }

                    break;
            }

            // A null frame here ends the drop without a move. This happens on a Middle drop onto a
            // non-folder, when the target has no folder parent, or when the zone matches no case.
            if (parentViewFrame == null)
            {
                Log.Debug("parentViewFrame == null");
                return;
            }

            viewModel.Move(parentViewFrame, viewItems, layoutIndex.Value);
        }
    }
}
