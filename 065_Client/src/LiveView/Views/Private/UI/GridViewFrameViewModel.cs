/*
 * View model for a grid frame. It copies the row and column count from the grid data once, when it
 * is constructed. On a drag and drop within the same page it swaps the two frames; from elsewhere
 * it places the dropped layout item in the grid. When a child is replaced, the new content is
 * wrapped in a grid cell item with the old cell's position and size. Camera frames are cloned
 * without Id and Version before they are placed.
 */
namespace Client.LiveView.Views.Private.UI
{
    using System;
    using Telvonex.UI.Mvvm;
    using Client.LiveView.Settings;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.UI;
    using System.Linq.Expressions;
    using Client.Views.Settings;

    public class GridViewFrameViewModel : ViewFrameViewModel
    {
        public GridViewFrameViewModel(LayoutItem layoutItem, IViewFrameViewModel parentViewModel, IViewPageViewModel viewPage, IViewFrameViewModelProvider viewFrameViewModelProvider, ILiveViewUserSettings liveViewUserSettings)
            : base(layoutItem, parentViewModel, viewPage, viewFrameViewModelProvider, liveViewUserSettings)
        {
            // Only a non-null layout item whose frame is a GridViewFrame is accepted; anything
            // else throws ArgumentException.
            if (layoutItem == null)
            {
                throw new ArgumentException("layout item can only be null for NullViewFrameViewModels.");
            }

            var gridViewFrameDO = layoutItem.ViewFrame as GridViewFrame;
            if (gridViewFrameDO == null)
            {
                throw new ArgumentException("layoutItem.ViewFrameDO must be a GridViewFrameDO");
            }

            // Rows and Columns are copied once here, and this class does not set them again.
            this.Rows = gridViewFrameDO.RowCount;
            this.Columns = gridViewFrameDO.ColumnCount;
        }

        public new GridViewFrame ViewFrame => (GridViewFrame)base.ViewFrame;

        public int Rows
        {
            get
            {
                return this.Property(() => Rows);
            }

            set
            {
                this.Property(() => Rows, value);
            }
        }

        public int Columns
        {
            get
            {
                return this.Property(() => Columns);
            }

            set
            {
                this.Property(() => Columns, value);
            }
        }

        public override void ViewDropped(IViewFrameViewModel dragSource, IViewFrameViewModel dropTarget, bool isCopyAction)
        {
            // Within one page the two frames trade places, because each is replaced with the
            // other.
            if (dragSource.ViewPageViewModel == dropTarget.ViewPageViewModel)
            {
                dragSource.ReplaceWith(dropTarget);
                dropTarget.ReplaceWith(dragSource);
            }
            else
            {
                // From another page, only the source's layout item is used, just as if a layout
                // item had been dropped.
                this.ViewDropped(dragSource.LayoutItem, dropTarget, isCopyAction);
            }

            this.HasViewModelChanged = true;
        }

        public override void ViewDropped(LayoutItem dragSource, IViewFrameViewModel dropTarget, bool isCopyAction)
        {
            // A dropped grid goes to the base handling with this grid as the target; any other
            // frame replaces only the target cell.
            var isGridViewFrame = dragSource.ViewFrame is GridViewFrame;
            if (isGridViewFrame)
            {
                base.ViewDropped(dragSource, this, isCopyAction);
            }
            else
            {
                dropTarget.ReplaceWith(dragSource);
            }

            this.HasViewModelChanged = true;
        }

        public override void ReplaceChildWith(IViewFrameViewModel child, LayoutItem newLayoutItem)
        {
            var gridLayoutItem = (GridLayoutItem)child.LayoutItem;
            var newLayoutItemViewFrame = newLayoutItem.ViewFrame;
            var cvf = newLayoutItemViewFrame as CameraViewFrame;
            bool isNewViewFrameDo = false;

            // A camera frame is cloned and has its Id and Version cleared, and it is flagged as
            // new, so the cell gets a separate frame object instead of the dropped one. Other
            // frame types are used unchanged and are flagged as not new.
            if (cvf != null)
            {
                newLayoutItemViewFrame = (CameraViewFrame)cvf.Clone();
                newLayoutItemViewFrame.Id = null;
                newLayoutItemViewFrame.Version = null;
                isNewViewFrameDo = true;
            }

            // The new item keeps the replaced cell's column, row, width, height and layout index.
            // For example, a child at column 1, row 0, size 1 by 1 is replaced by an item in that
            // same cell.
            var updatedNewLayoutItem = new GridLayoutItem(
                newLayoutItemViewFrame,
                isNewViewFrameDo,
                gridLayoutItem.Column,
                gridLayoutItem.Row,
                gridLayoutItem.Width,
                gridLayoutItem.Height,
                gridLayoutItem.LayoutIndex);

            base.ReplaceChildWith(child, updatedNewLayoutItem);
        }
    }
}
