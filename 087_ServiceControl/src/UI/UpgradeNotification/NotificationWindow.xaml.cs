/*
 * Code-behind for a borderless notification popup. Once it is loaded, and again whenever its size
 * changes, the popup moves so its bottom-right corner sits at the bottom-right of the working area
 * of the screen that shows the application's main window. The left mouse button drags it.
 */
namespace ServiceControl.UI.UpgradeNotification
{
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Forms;
    using PantherPoint = System.Windows.Point;

    public partial class NotificationWindow : Window
    {
        public NotificationWindow()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            RepositionWindow();
        }

        private void RepositionWindow()
        {
            // With no main window there is no screen to anchor to, so the popup keeps whatever
            // position it already has.
            var mainWindow = System.Windows.Application.Current.MainWindow;
            if (mainWindow == null)
            {
                return;
            }

            // The screen's working area leaves out the taskbar and is measured in physical pixels,
            // so its corner must be converted before it is used as WPF coordinates.
            var screen = Screen.FromHandle(new WindowInteropHelper(mainWindow).Handle);
            var wpfPos = RealPixelsToWpf(mainWindow, new PantherPoint(screen.WorkingArea.Right, screen.WorkingArea.Bottom));
            // Subtracting the actual size aligns the popup's right and bottom edges with the
            // corner rather than its top-left point.
            Left = wpfPos.X - ActualWidth;
            Top = wpfPos.Y - ActualHeight;
        }

        /// <summary>
        /// Converts device pixels to WPF device-independent units using the visual's current DPI
        /// transform; at 150% scaling, a right edge of 1920 pixels becomes 1280 units.
        /// </summary>
        private static PantherPoint RealPixelsToWpf(Visual visual, PantherPoint point)
        {
            var source = PresentationSource.FromVisual(visual);

            // A window that has not been shown has no presentation source, so the point is
            // returned unconverted.
            if (source?.CompositionTarget == null)
            {
                return point;
            }

            return source.CompositionTarget.TransformFromDevice.Transform(point);
        }

        /// <summary>
        /// A change in size would shift the bottom-right corner, so the popup is placed again to
        /// keep that corner anchored.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            RepositionWindow();
        }

        /// <summary>
        /// Lets the popup be dragged by a left mouse press on it; DragMove throws for any other button.
        /// </summary>
        private void OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                DragMove();
            }
        }
    }
}
