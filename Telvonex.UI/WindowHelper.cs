using System.Windows;

namespace Telvonex.UI
{
    /// <summary>
    /// Lets a window that sized itself to its content be resized by the user, no smaller than that first size.
    /// </summary>
    public static class WindowHelper
    {
        /// <summary>
        /// Called from the window's Loaded handler: the measured size becomes the minimum and sizing turns manual.
        /// </summary>
        public static void SetupResizing(this Window window)
        {
            window.MinWidth = window.ActualWidth;
            window.MinHeight = window.ActualHeight;
            window.SizeToContent = SizeToContent.Manual;
            window.ResizeMode = ResizeMode.CanResizeWithGrip;
        }
    }
}
