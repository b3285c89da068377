/*
 * Forces the two-way bound IsPaused flag to true while the element's window is minimized, and puts
 * back the earlier value once the window leaves the minimized state. The window is looked up when
 * the element loads, and its StateChanged subscription is removed on unload. isMinimized holds the
 * last state seen, so only a move out of minimized restores the saved value.
 */
using Telvonex.UI.Mvvm;
using System.Windows;

namespace Client.Views.Sequence.Private
{
    public class PauseWhenMinimizedBehavior : BehaviorBase<FrameworkElement>
    {
        public bool IsPaused
        {
            get { return (bool)GetValue(IsPausedProperty); }
            set { SetValue(IsPausedProperty, value); }
        }

        public static readonly DependencyProperty IsPausedProperty =
            DependencyProperty.Register("IsPaused", typeof(bool), typeof(PauseWhenMinimizedBehavior), 
                new FrameworkPropertyMetadata { BindsTwoWayByDefault = true});

        /// <summary>
        /// Holds IsPaused as it was when the window was minimized; it is read back on the first
        /// non-minimized state after that.
        /// </summary>
        private bool savedIsPaused;
        private bool isMinimized;
        private Window ownerWindow;


        protected override void Initialize()
        {
            base.Initialize();

            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.Unloaded += OnUnloaded;
        }

        protected override void Uninitialize()
        {
            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.Unloaded -= OnUnloaded;

            base.Uninitialize();
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            ownerWindow = Window.GetWindow(AssociatedObject);
            // GetWindow gives null when the element is not hosted in a window; then no state
            // tracking happens.
            if (ownerWindow != null)
            {
                isMinimized = ownerWindow.WindowState == WindowState.Minimized;
                ownerWindow.StateChanged += OwnerWindowOnStateChanged;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            if (ownerWindow != null)
            {
                ownerWindow.StateChanged -= OwnerWindowOnStateChanged;
            }
        }

        private void OwnerWindowOnStateChanged(object sender, System.EventArgs eventArgs)
        {
            var windowState = ownerWindow.WindowState;

            // Example: Normal to Minimized saves false and sets true; Minimized to Maximized then
            // restores false. Maximized to Normal, with isMinimized false, leaves IsPaused alone.
            if (windowState != WindowState.Minimized && isMinimized)
            {
                // Restore previous state
                IsPaused = savedIsPaused;
            }
            else if (windowState == WindowState.Minimized)
            {
                // Save current state
                savedIsPaused = IsPaused;
                IsPaused = true;
            }

            isMinimized = windowState == WindowState.Minimized;
        }
    }
}
