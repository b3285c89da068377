/*
 * Manages the on-screen control window as the navigated parameter view changes. Its NavigatedView
 * change callback hides the window for coordinate picking. For other views it shows the window,
 * sets a minimum size and, after a reset, applies a default size centred over the host view.
 * useDefaultSizeAndLocation is static, so every instance shares it. Loaded and coordinate
 * navigation set it, and applying the defaults clears it. On unload the behavior clears
 * NavigatedView and executes CancelCommand unless the window lies inside an
 * OnScreenControlInputWindow.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Telvonex.UI.Mvvm;
using Client.Common.UI;
using Client.Common.UI.UIHelpers;
using Client.Views.OnScreenControl.UI.Parameters;

namespace Client.Views.OnScreenControl.UI.Behavior
{
    /// <summary>
    /// Controls the default size and initial position of the window 
    /// Additionally listens for changes to the enclosing window, 
    /// to close itself when the encasing window is closed.
    /// </summary>
    public class OnScreenControlWindowBehavior : BehaviorBase<Window>
    {
        /// <summary>
        /// The change callback below does all the window layout work whenever NavigatedView
        /// changes.
        /// </summary>
        private static readonly DependencyProperty NavigatedViewProperty =
        DependencyProperty.Register(
            nameof(NavigatedView),
            typeof(ViewModelBase),
            typeof(OnScreenControlWindowBehavior),
            new FrameworkPropertyMetadata(OnNavigatedViewChanged));

        /// <summary>
        /// Static, so one instance resetting or consuming the default layout affects every window
        /// using this behavior.
        /// </summary>
        private static bool useDefaultSizeAndLocation;

        public ViewModelBase NavigatedView
        {
            get => (ViewModelBase)GetValue(NavigatedViewProperty);
            set => SetValue(NavigatedViewProperty, value);
        }

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.Unloaded += OnUnloaded;
            AssociatedObject.Loaded += OnLoaded;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.Unloaded -= OnUnloaded;
            AssociatedObject.Loaded -= OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // A freshly loaded window gets the default size and position on its first
            // non-coordinate view.
            useDefaultSizeAndLocation = true;
        }

        private static void OnNavigatedViewChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            // The callback can run before the behavior is attached, when there is no window to
            // arrange yet.
            if (!(dependencyObject is OnScreenControlWindowBehavior behavior) ||
                behavior.AssociatedObject == null)
            {
                return;
            }

            // The host element is reached through the view model's HostViewModel and its View; any
            // missing link stops the callback.
            var rootWindow =
                (behavior.AssociatedObject.DataContext as OnScreenControlWindowViewModel)?.HostViewModel?.View
                    ?.Element;

            if (rootWindow == null)
            {
                return;
            }

            // Starts from the host's bottom-right corner in its own coordinates.
            var rootWindowPosition = new Point(rootWindow.ActualWidth, rootWindow.ActualHeight);
            var searchResult =  PresentationSource.FromVisual(rootWindow);

            // PointToScreen throws when the visual is not connected to a presentation source, so
            // the callback stops instead.
            if (searchResult == null)
            {
                return;
            }

            // Converts the corner to screen pixels and then back with PixelToPoint, so it can be
            // compared with the window's Left and Top.
            rootWindowPosition = rootWindow.PointToScreen(rootWindowPosition);
            rootWindowPosition = rootWindow.PixelToPoint(rootWindowPosition);

            var onScreenControlWindow = behavior.AssociatedObject;
            var newViewModel = behavior.NavigatedView;

            // The window is hidden while picking a coordinate, and the flag is reset so the next
            // parameter view gets the default layout again.
            if (newViewModel is Parameters.CoordinateParameterViewModel)
            {
                onScreenControlWindow.Visibility = Visibility.Hidden;

                // Reset the state
                useDefaultSizeAndLocation = true;
                return;
            }

            onScreenControlWindow.Visibility = Visibility.Visible;

            onScreenControlWindow.MinWidth = 180;
            onScreenControlWindow.MinHeight = 130;

            // Restore the size of the window when navigating to a parameter view
            // because the user might have resized it before
            if (useDefaultSizeAndLocation)
            {
                // Say the corner is at X 900 after conversion, the host is 800 wide and the window
                // is 300 wide. Then x = 900 - 400 - 150 = 350. The host spans 100 to 900 and the
                // window 350 to 650, so both share the centre 500.
                onScreenControlWindow.Width = 300;
                onScreenControlWindow.Height = 200;

                // The centre uses the window's ActualWidth and ActualHeight, which are its current
                // rendered size.
                var x = rootWindowPosition.X - rootWindow.ActualWidth / 2 - onScreenControlWindow.ActualWidth / 2;
                var y = rootWindowPosition.Y - rootWindow.ActualHeight / 2 - onScreenControlWindow.ActualHeight / 2;

                onScreenControlWindow.Left = x;
                onScreenControlWindow.Top = y;
                useDefaultSizeAndLocation = false;
            }
        }

        private void OnUnloaded(object sender, EventArgs e)
        {
            // Drops NavigatedView's local value or binding so it no longer refers to the last view
            // model.
            ClearValue(NavigatedViewProperty);

            // sender is the window the behavior is attached to; an OnScreenControlInputWindow
            // itself never cancels here.
            if (!(sender is Visual visual) || visual is OnScreenControlInputWindow)
            {
                return;
            }

            var onScreenControlWindow = visual.FindParent<OnScreenControlInputWindow>();

            // Outside an OnScreenControlInputWindow, unloading ends the input sequence through
            // CancelCommand.
            if (onScreenControlWindow == null &&
                AssociatedObject.DataContext is OnScreenControlWindowViewModel viewModel)
            {
                viewModel.CancelCommand?.Execute(null);
            }
        }
    }
}
