using Client.LiveView.Views.Data;

namespace Client.LiveView.Views.UI
{
    public static class IsSameCameraInViewFrame
    {
        /// <summary>
        /// Two frames match when they have the same layout item id, or when both are camera frames
        /// showing cameras with the same id.
        /// </summary>
        public static bool Equals(IViewFrameViewModel obj1, IViewFrameViewModel obj2)
        {
            //both are null
            if (obj1 == null && obj2 == null)
                return true;

            //one is null
            if ((obj1 == null) ^ (obj2 == null))
                return false;

            var layoutItem1 = obj1.LayoutItem;
            var layoutItem2 = obj2.LayoutItem;

            //When both layoutItem are null
            if (layoutItem1 == null && layoutItem2 == null)
                return true;

            //When just one layoutItem is null
            if ((layoutItem1 == null) ^ (layoutItem2 == null))
                return false;

            // if id is set and same
            if (layoutItem1.Id != null && layoutItem2.Id != null)
            {
                if (layoutItem1.Id == layoutItem2.Id)
                    return true;
            }

            // if it's not a camera view frame
            var viewFrame1 = layoutItem1.ViewFrame as CameraViewFrame;
            var viewFrame2 = layoutItem2.ViewFrame as CameraViewFrame;
            // Two non-camera frames with different ids never count as the same camera, even when
            // their contents match.
            if (viewFrame1 == null && viewFrame2 == null)
                return false;

            // basic check
            if ((viewFrame1 == null) ^ (viewFrame2 == null))
                return false;

            // Camera frames with no camera on either side are treated as different.
            if  (viewFrame1.Camera == null && viewFrame2.Camera == null)
                return false;

            // basic check
            if ((viewFrame1.Camera == null) ^ (viewFrame2.Camera == null))
                return false;

            if (viewFrame1.Camera.Id != viewFrame2.Camera.Id)
                return false;

            return true;
        }
    }
}
