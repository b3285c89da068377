using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.LiveView.Views.UI;

namespace Client.LiveView.Views.Private.UI
{
    /// <summary>
    /// This view frame control simulates another ViewFrameControl. When the current Workspace has a Hotspot set; this 
    /// ViewFrameControl will be used.
    /// </summary>
    public partial class HotspotViewFrameControl : UserControl, IViewFrameControl
    {
        /// <summary>
        /// The hotspot's current page view model (bound to HotspotViewFrameViewModel.CurrentHotspotViewPageViewModel);
        /// each change navigates HotspotFrame to a fresh HotspotViewPage that shows it.
        /// </summary>
        public static readonly DependencyProperty CurrentHotspotViewPageViewModelProperty =
            DependencyProperty.Register("CurrentHotspotViewPageViewModel", typeof(IHotspotViewPageViewModel), typeof(HotspotViewFrameControl),
                new PropertyMetadata(OnCurrentViewFrameViewModelChanged));

        public HotspotViewFrameControl()
        {
            this.InitializeComponent();
            this.SetBinding(CurrentHotspotViewPageViewModelProperty, new System.Windows.Data.Binding("CurrentHotspotViewPageViewModel"));
        }

        /// <summary>
        /// Needs to be here since IViewFrameControl is inherited
        /// </summary>
        public bool IsStreamingPaused
        {
            // The hotspot never pauses streaming itself, so writes to this property are discarded.
            get { return false; }
            set {}
        }

        public IViewFrameControl ChildViewFrameControl
        {
            get
            {
                var hotspotViewPage = this.HotspotFrame.Content as HotspotViewPage;
                if (hotspotViewPage != null)
                {
                    return hotspotViewPage.HotspotLayoutItemControl.ChildViewFrameControl;
                }

                return null;
            }
        }

        public IHotspotViewPageViewModel CurrentHotspotViewPageViewModel
        {
            get { return (IHotspotViewPageViewModel)GetValue(CurrentHotspotViewPageViewModelProperty); }
            set { SetValue(CurrentHotspotViewPageViewModelProperty, value); }
        }

        public HotspotViewFrameViewModel HotspotViewFrame
        {
            get { return this.DataContext as HotspotViewFrameViewModel; }
        }

        public void InitViewFrame()
        {
            var hotspotViewPage = this.HotspotFrame.Content as HotspotViewPage;
            if (hotspotViewPage != null)
            {
                hotspotViewPage.HotspotLayoutItemControl.InitViewFrame();
            }
        }

        private static void OnCurrentViewFrameViewModelChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            var self = (HotspotViewFrameControl) dependencyObject;
            // A new GUID each time makes every URI unique, so the Frame loads a fresh page instead
            // of treating it as the same target.
            var navigationUri = new Uri("pack://application:,,,/Client;component/LiveView/Views/UI/HotspotViewPage.xaml?guid=" + Guid.NewGuid());

            // This navigation is not to the view frame, but to the HotspotViewPage instance which is an ordinary page.
            // At this point we still does not know what ViewFrameViewModel to assign to the page.
            self.HotspotFrame.Navigate(navigationUri, e.NewValue);
        }

        /// <summary>
        /// The view model passed to Navigate arrives here as ExtraData and becomes the page's
        /// DataContext.
        /// </summary>
        private void OnNavigated(object sender, NavigationEventArgs e)
        {
            var hotspotViewPage = e.Content as HotspotViewPage;
            var viewPageViewModel = e.ExtraData as HotspotViewPageViewModel;

            // Only HotspotViewPage may load in this frame, because ChildViewFrameControl and
            // InitViewFrame cast the content to it.
            if (hotspotViewPage == null)
            {
                throw new InvalidOperationException("Cannot navigate to other than HotspotViewPage");
            }

            if (viewPageViewModel != null)
            {
                hotspotViewPage.DataContext = viewPageViewModel;
                // The title is set only when the child has a view frame, so it stays unchanged for
                // an empty hotspot.
                if (viewPageViewModel.ChildViewFrameViewModel.ViewFrame != null)
                {
                    hotspotViewPage.Title = viewPageViewModel.ChildViewFrameViewModel.ViewFrame.Name;
                }
            }
            else if (hotspotViewPage.DataContext == null)
            {
                // The designers need ViewFrameViewModel and HotspotFrame is effectively just a wrapper for our View
                throw new InvalidOperationException("DataContext should be set when it is not sent as extra data.");
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ViewServiceBehaviors.SetIsConnectedToViewModel(this, true);
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Single clicks do nothing, and only the second click of a double-click is handled.
            if (e.ClickCount != 2)
            {
                return;
            }

            Log.Info("ControlEvent - DoubleClick on Hotspot");

            // Navigate only if child view frame is double clicked
            var element = (FrameworkElement) e.OriginalSource;
            // The element clicked must carry a ViewFrameViewModel as its DataContext, so clicks on
            // chrome or empty space are ignored.
            var childViewFrameViewModel = element.DataContext as ViewFrameViewModel;

            if (childViewFrameViewModel == null)
            {
                return;
            }

            var hotspotViewModel = (HotspotViewFrameViewModel) this.DataContext;
            // Only the child currently shown in the hotspot opens its view, not any other frame
            // nested inside it.
            if (childViewFrameViewModel == hotspotViewModel.CurrentViewFrameViewModel)
            {
                hotspotViewModel.Navigate();
            }
        }
    }
}
