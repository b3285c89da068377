/*
 * Keeps a ListBox following new content: once loaded, the behavior finds the ScrollViewer in the
 * control's visual tree and handles its ScrollChanged events. When the content extent grows while
 * the view is scrolled below the top, the offset is moved forward by the growth. IsEnabled, a
 * dependency property defaulting to true, switches this adjustment off.
 */
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Behaviors
{
    /// <summary>
    /// Behavior for using in ListView (with ScrollViewer in template) for automatically scrolling to ObservableCollection last inserted item
    /// </summary>
    internal class AutoScrollBehavior : BehaviorBase<ListBox>
    {
        #region Fields

        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register(nameof(IsEnabled), typeof(bool), typeof(AutoScrollBehavior), new FrameworkPropertyMetadata(true));
        private ScrollViewer scrollViewer;
        #endregion Fields

        #region Properties

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        #endregion Properties

        #region Methods

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.Unloaded += OnUnloaded;
            // Attaching to a control that is already loaded misses its Loaded event, so the
            // handler is called directly to still hook the ScrollViewer.
            if (AssociatedObject.IsLoaded)
                OnLoaded(this, new RoutedEventArgs());
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.Unloaded -= OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            scrollViewer = DataBindingHelper.FindChild<ScrollViewer>(AssociatedObject, null);
            if (scrollViewer == null)
                return;
            scrollViewer.ScrollChanged += OnScrollChanged;
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            if (scrollViewer == null)
                return;
            scrollViewer.ScrollChanged -= OnScrollChanged;
        }

        private void OnScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            // Example: offset 40 with extent growth 20 scrolls to 60, while offset 0 leaves the
            // view at the top.
            if (!IsEnabled || ((e.ExtentHeightChange <= 0) || (e.VerticalOffset <= 0)))
                return;
            scrollViewer?.ScrollToVerticalOffset(e.VerticalOffset + e.ExtentHeightChange);
        }

        #endregion Methods
    }
}
