/*
 * A bookmark dialog window that picks its startup position from the view model and focuses the
 * name box when it loads. OnDataContextChanged centres the dialog when no custom position is
 * requested. OnLoaded places the window in the lower right corner of the owner's screen when one
 * is requested. That placement converts the screen's working area from device pixels to WPF units
 * and retries later if the window size is not known yet.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Client.Common.RenderWindow;
using Screen = System.Windows.Forms.Screen;

namespace Client.Views.Tab.Playback.Bookmark;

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
        // WindowStartupLocation only has an effect before the window is shown, so it is set here
        // on DataContext change rather than in OnLoaded.
        if (DataContext is IBookmarkDialogViewModel { UseCustomPosition: false })
        {
            WindowStartupLocation = Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
        }
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (DataContext is IBookmarkDialogViewModel { UseCustomPosition: true })
        {
            PositionInLowerRightCorner();
        }

        // Selecting all the text lets the user overwrite an existing name straight away by typing.
        bookmarkNameTextBox.Focus();
        bookmarkNameTextBox.SelectAll();
    }

    private void PositionInLowerRightCorner()
    {
        // Without an owner the main window decides the screen; if there is no main window either,
        // the primary screen is used.
        var owner = Owner ?? System.Windows.Application.Current.MainWindow;
        var screen = owner != null ? Screen.FromHandle(new WindowInteropHelper(owner).Handle) : Screen.PrimaryScreen;

        var workingArea = screen!.WorkingArea;
        var screenRight = RealPixelsToWpf(this, new Point(workingArea.Right, workingArea.Bottom));
        var screenTopLeft = RealPixelsToWpf(this, new Point(workingArea.Left, workingArea.Top));

        // During Loaded, Width can be NaN (auto-sized) while ActualWidth is already valid.
        // Use whatever is populated to avoid an exception thrown inside an event handler.
        var actualWidth = !double.IsNaN(Width) && Width > 0 ? Width : ActualWidth;
        var actualHeight = !double.IsNaN(Height) && Height > 0 ? Height : ActualHeight;
        if (actualWidth <= 0 || actualHeight <= 0)
        {
            // The size is not measured yet, so the same placement is queued again at Loaded
            // priority and retried once layout has run.
            Dispatcher.BeginInvoke(() => PositionInLowerRightCorner(), System.Windows.Threading.DispatcherPriority.Loaded);
            return;
        }

        const int verticalScreenMargin = 50;
        // The Math.Max clamps keep the window inside the working area. For example, with a
        // 1920x1040 area, width 400 and height 300: Left = max(0, 1520) = 1520 and Top = max(0,
        // 1040 - 300 - 50) = 690.
        Left = Math.Max(screenTopLeft.X, screenRight.X - actualWidth);
        Top = Math.Max(screenTopLeft.Y, screenRight.Y - actualHeight - verticalScreenMargin);
    }

    private static Point RealPixelsToWpf(System.Windows.Media.Visual visual, Point point)
    {
        // TransformFromDevice must be used to go from device-specific pixels to WPF pixels
        var src = PresentationSource.FromVisual(visual);
        // Without a presentation source or composition target, such as before the window is shown,
        // the point is returned unchanged.
        return src?.CompositionTarget == null ? point : src.CompositionTarget.TransformFromDevice.Transform(point);
    }
}
