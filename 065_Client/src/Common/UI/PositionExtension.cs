using System.Windows;
using System.Windows.Input;

namespace Client.Common.UI
{
    /// <summary>
    /// Positions within an element in left-to-right coordinates ("absolute"): under a right-to-left
    /// flow direction WPF measures X from the element's right edge, while the video and its pixels
    /// are never mirrored, so X is turned back before positions reach the video.
    /// </summary>
    public static class PositionExtension
    {
        public static Point ConvertToAbsolutePosition(this FrameworkElement element, Point position)
        {
            return element.FlowDirection == FlowDirection.RightToLeft
                ? new Point(element.ActualWidth - position.X, position.Y)
                : position;
        }

        public static Point GetAbsolutePosition(this MouseEventArgs args, FrameworkElement element)
        {
            return element.ConvertToAbsolutePosition(args.GetPosition(element));
        }
    }
}
