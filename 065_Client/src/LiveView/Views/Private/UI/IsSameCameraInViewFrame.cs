using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;

namespace Client.LiveView.Views.Private.UI
{
    public static class IsSameCameraInViewFrame
    {
        /// <summary>
        /// If the objects refers to null, they are equal.
        /// If only one of them refers to null, they are not equal.
        /// If their layout items have the same id, they are equal.
        /// If they are not CameraViewFrame, they are not equal.
        /// If they are not the same camera, they are not equal.
        /// </summary>
        public static bool Equals(IViewFrameViewModel obj1, IViewFrameViewModel obj2)
        {
            // Cases are tried in order: identical layout item id returns true before any camera
            // check.
            if (obj1 == null && obj2 == null)
            {
                return true;
            }
            // The XOR is true when exactly one side is null.
            if (obj1 == null ^ obj2 == null)
            {
                return false;
            }
            var layoutitem1 = obj1.LayoutItem;
            var layoutitem2 = obj2.LayoutItem;
            if (layoutitem1 == null && layoutitem2 == null)
            {
                return true;
            }
            if (layoutitem1 == null ^ layoutitem2 == null)
            {
                return false;
            }
            // Ids are compared only when both are present; a null id falls through to the camera
            // comparison.
            if (layoutitem1.Id != null && layoutitem2.Id != null && layoutitem1.Id == layoutitem2.Id)
            {
                return true;
            }

            var viewFrame1 = layoutitem1.ViewFrame as CameraViewFrame;
            var viewFrame2 = layoutitem2.ViewFrame as CameraViewFrame;
            // Two frames that are not camera frames count as different, unlike two null layout
            // items, which count as equal.
            if (viewFrame1 == null && viewFrame2 == null)
            {
                return false;
            }
            if (viewFrame1 == null ^ viewFrame2 == null)
            {
                return false;
            }
            if (viewFrame1.Camera == null && viewFrame2.Camera == null)
            {
                return false;
            }
            if (viewFrame1.Camera == null ^ viewFrame2.Camera == null)
            {
                return false;
            }
            // Two frames that hold the same camera are equal even when their layout items differ.
            if (viewFrame1.Camera.Id != viewFrame2.Camera.Id)
            {
                return false;
            }
            return true;
        }
    }
}
