/*
 * Code-behind for the upgrade notification popup, which places itself in the bottom-right corner
 * of the working area of the screen that shows the main window. Both Loaded and SizeChanged call
 * RepositionWindow, so the placement tracks the popup's current ActualWidth and ActualHeight. A
 * left-button press lets the user drag it.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Telvonex.Core.Dependency;
using Application = System.Windows.Application;
using Point = System.Windows.Point;
using Screen = System.Windows.Forms.Screen;

namespace Admin.UI.UpgradeNotification
{
	/// <summary>
	/// Interaction logic for NotificationWindow.xaml
	/// </summary>
	public partial class NotificationWindow : Window
    {
		public NotificationWindow()
		{
			this.InitializeComponent();
		}

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            RepositionWindow();
        }

        private void RepositionWindow()
        {
            var window = Application.Current.MainWindow;
            if (window == null)
            {
                return;
            }

            // WorkingArea is in device pixels and leaves out the taskbar. RealPixelsToWpf converts
            // the corner into WPF units, so at 150% scaling (1920, 1040) becomes (1280, about
            // 693).
            var workingArea = Screen.FromHandle(new WindowInteropHelper(window).Handle).WorkingArea;
            var bottomRight = RealPixelsToWpf(window, new Point(workingArea.Right, workingArea.Bottom));

            Left = bottomRight.X - ActualWidth;
            Top = bottomRight.Y - ActualHeight;
        }

        private static Point RealPixelsToWpf(Visual visual, Point point)
        {
            var source = PresentationSource.FromVisual(visual);
            // With no presentation source or composition target, the point is returned
            // unconverted, which matches WPF units only at 100% scaling.
            if (source?.CompositionTarget == null)
            {
                return point;
            }

            return source.CompositionTarget.TransformFromDevice.Transform(point);
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            RepositionWindow();
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the popup be dragged by a left mouse press. It throws if the left button
            // is not down.
            if (e.ChangedButton == MouseButton.Left && e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
