/*
 * Window for adding or editing a bookmark. When the view model asks for a custom position, the
 * window is placed in the lower-right corner of its screen once loaded; otherwise it is centered
 * on its owner or the screen. On load, the name box gets focus with its text selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Client.Common.RenderWindow;

namespace Client.Views.Tab.Playback.Bookmark.Private
{
    public partial class BookmarkDialog : ChromeWindow
    {
        public BookmarkDialog()
        {
            InitializeComponent();

            Loaded += OnLoaded;
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Centering applies only when no custom position is requested; an owner window takes
            // precedence over the screen.
            if (DataContext is IBookmarkDialogViewModel viewModel && !viewModel.UseCustomPosition)
            {
                WindowStartupLocation = Owner != null
                    ? WindowStartupLocation.CenterOwner
                    : WindowStartupLocation.CenterScreen;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Custom placement waits for Loaded because the window's size is needed.
            if (DataContext is IBookmarkDialogViewModel viewModel && viewModel.UseCustomPosition)
            {
                PositionInLowerRightCorner();
            }

            // Focusing and selecting the name lets typing replace it at once.
            bookmarkNameTextBox.Focus();
            bookmarkNameTextBox.SelectAll();
        }

        private void PositionInLowerRightCorner()
        {
            // The screen comes from the owner, else the application's main window, else the
            // primary screen.
            var parent = Owner ?? System.Windows.Application.Current.MainWindow;
            var workingArea = (parent != null
                    ? System.Windows.Forms.Screen.FromHandle(
                        new System.Windows.Interop.WindowInteropHelper(parent).Handle)
                    : System.Windows.Forms.Screen.PrimaryScreen)
                .WorkingArea;

            // Screen working area is in device pixels; convert to WPF device-independent units
            var topRight = RealPixelsToWpf(this, new Point(workingArea.Right, workingArea.Bottom));
            var originTopLeft = RealPixelsToWpf(this, new Point(workingArea.Left, workingArea.Top));

            // An explicit positive Width or Height is used; when it is unset (NaN) or zero, the
            // measured size is used instead.
            var width = !double.IsNaN(Width) && Width > 0 ? Width : ActualWidth;
            var height = !double.IsNaN(Height) && Height > 0 ? Height : ActualHeight;

            // Window dimensions may not be known until after layout; fall back to dispatcher
            if (width <= 0 || height <= 0)
            {
                // Retries at Loaded priority until the size is known, then places the window.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    PositionInLowerRightCorner();
                }), System.Windows.Threading.DispatcherPriority.Loaded);
                return;
            }

            // Aligns the right edge with the working area's right edge, but never left of it; e.g.
            // right 1280 and width 400 give Left 880.
            Left = Math.Max(originTopLeft.X, topRight.X - width);

            const int margin = 50;
            // Leaves a 50-unit gap above the bottom; e.g. bottom 1040 and height 300 give Top 690,
            // clamped to the working area's top.
            Top = Math.Max(originTopLeft.Y, topRight.Y - height - margin);
        }

        /// <summary>
        /// Uses the composition target's device-to-WPF transform; at 150% scaling, 1920 pixels
        /// become 1280 units. Without a presentation source, the point is returned unchanged.
        /// </summary>
        private static Point RealPixelsToWpf(System.Windows.Media.Visual visual, Point point)
        {
            var presentationSource = PresentationSource.FromVisual(visual);
            return presentationSource?.CompositionTarget != null
                ? presentationSource.CompositionTarget.TransformFromDevice.Transform(point)
                : point;
        }
    }
}
