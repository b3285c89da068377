/*
 * Produces a stand-alone layout item from a frame view model by cloning its layout item. For grid
 * frames, the clone's child list is then replaced with the current layout items of the view
 * model's children, so the result reflects the grid as it is now shown.
 */
namespace Client.LiveView.Views.Private.UI
{
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.UI;

    public static class Convert
    {
        public static LayoutItem To(IViewFrameViewModel viewFrameViewModel)
        {
            LayoutItem layoutItem = (LayoutItem)viewFrameViewModel.LayoutItem.Clone();
            Update(layoutItem, viewFrameViewModel);
            return layoutItem;
        }

        private static void Update(LayoutItem layoutItem, IViewFrameViewModel viewFrameViewModel)
        {
            GridViewFrame gridViewFrame = layoutItem.ViewFrame as GridViewFrame;
            if (gridViewFrame != null)
            {
                // Precondition: a grid layout item must come with a GridViewFrameViewModel,
                // because otherwise the cast yields null and the children cannot be read.
                Update(gridViewFrame, viewFrameViewModel as GridViewFrameViewModel);
            }
        }

        private static void Update(GridViewFrame gridViewFrame, GridViewFrameViewModel gridViewFrameViewModel)
        {
            // Clearing first means the result holds exactly the view model's children, in their
            // enumeration order.
            gridViewFrame.LayoutItems.Clear();
            foreach (IViewFrameViewModel child in gridViewFrameViewModel.Children)
            {
                gridViewFrame.LayoutItems.Add(child.LayoutItem);
            }
        }
    }
}
