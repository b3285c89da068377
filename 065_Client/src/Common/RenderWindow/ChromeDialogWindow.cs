namespace Client.Common.RenderWindow
{
    using System;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;

    /// <summary>
    /// A dialog in the client's window chrome: centred on its owner, not in the task bar, sized to its content.
    /// </summary>
    public class ChromeDialogWindow : ChromeWindow
    {
        public ChromeDialogWindow()
        {
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SizeToContent = SizeToContent.WidthAndHeight;
        }

        /// <summary>
        /// Called once loaded: a dialog taller than the work area of the screen it opened on gets that height (its
        /// content scrolls), and the dialog is moved up or down to lie inside that work area.
        /// </summary>
        protected void SetHeightAndPositionFromScreen()
        {
            var workArea = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea;
            // The work area is in device pixels; the window's size and place are in device-independent units.
            var fromDevice = PresentationSource.FromVisual(this)?.CompositionTarget?.TransformFromDevice ?? Matrix.Identity;
            var topLeft = fromDevice.Transform(new Point(workArea.Left, workArea.Top));
            var bottomRight = fromDevice.Transform(new Point(workArea.Right, workArea.Bottom));
            var height = Math.Min(ActualHeight, bottomRight.Y - topLeft.Y);

            if (ActualHeight > height)
            {
                SizeToContent = SizeToContent.Width;
                Height = height;
            }

            Top = Math.Max(topLeft.Y, Math.Min(Top, bottomRight.Y - height));
        }
    }
}
