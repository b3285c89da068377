/*
 * Answers whether a camera appears anywhere in a frame tree. It checks each layout item's camera
 * frame and recurses depth-first into nested containers until the first match.
 */
using Client.Common.Cameras.Data;
using Client.Views.Data;

namespace Client.Views.Sequence
{
    public static class SequenceHelper
    {
        public static bool FindPage(CameraModel camera, ContainerViewFrame parent)
        {
            // Null also ends the recursion for items whose frame is not a container. Map frames
            // and their contents are never searched.
            if (parent == null || parent is MapViewFrame)
            {
                return false;
            }

            foreach (LayoutItem layoutItem in parent.LayoutItems)
            {
                if ((layoutItem.ViewFrame as CameraViewFrame)?.Camera == camera)
                {
                    return true;
                }

                ContainerViewFrame containerViewFrame = layoutItem.ViewFrame as ContainerViewFrame;
                if (FindPage(camera, containerViewFrame))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
