/*
 * Attached to a drop-area window, this behavior turns a drop into a tab shown in a new monitor
 * window on the screen where the drop happened. OnDrop checks the dragged data in a fixed order:
 * an existing tab that may go to a monitor, then navigation items, then exactly one camera, then
 * exactly one map item. The first match wins, and any other drop is ignored. For every case except
 * an existing tab, a new navigation tab is set up with an initial camera or layout item.
 * OpenTabInMonitor then places the tab in the new window's tab group and asks the monitor service
 * to show the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common.UI.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.Views;
using Client.Views.Data;
using Client.Views.Map;
using Client.Views.Tab;
using Client.Views.Tab.Navigation;
using Screen = Client.Common.UI.Screen;

namespace Client.Tabs.Monitor.Private.UI
{
    class DropAreaBehavior : BehaviorBase<Window>
    {
        readonly ITabService tabService;
        private readonly IScreenService screenService;
        private readonly IMonitorService monitorService;
        private readonly Func<Screen, bool, TabWindowModel> tabWindowModelProvider;
        private readonly Func<NavigationTabViewModel> navigationTabViewProvider;

        /// <summary>
        /// Dependencies come from ServiceResolver because the constructor takes no parameters.
        /// </summary>
        public DropAreaBehavior()
        {
            tabService = ServiceResolver.Resolve<ITabService>();
            screenService = ServiceResolver.Resolve<IScreenService>();
            monitorService = ServiceResolver.Resolve<IMonitorService>();
            tabWindowModelProvider = ServiceResolver.Resolve<Func<Screen, bool, TabWindowModel>>();
            navigationTabViewProvider = ServiceResolver.Resolve<Func<NavigationTabViewModel>>();
        } 

        #region Protected members

        protected override void Initialize()
        {
            base.Initialize();
            // Drop is attached in Initialize and detached in Uninitialize, so the handler runs
            // only while the behavior is attached.
            AssociatedObject.Drop += OnDrop;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.Drop -= OnDrop;
        }

        #endregion

        #region Private members

        private void OnDrop(object sender, DragEventArgs e)
        {
            // Drop may come from the custom window chrome with close/minimize/maximize buttons
            if (e.Source is null) // If it's from there, then Source will be null
            {
                return;
            }
            // A Window source is used directly; any other source is resolved to the window that
            // contains it.
            Window targetWindow = e.Source as Window ?? Window.GetWindow((FrameworkElement)e.Source);
            if (targetWindow is null)
            {
                return;
            }

            if (e.TryGetTab(out var tab) && tab.IsDraggableToMonitor)
            {
                OpenTabInMonitor(targetWindow, tab);
            }
            else if (e.TryGetNavigationItems(out var navigationItems))
            {
                NavigationTabViewModel navigationTabViewModel = navigationTabViewProvider();
                // With one item, a camera frame whose layout item has no Id opens as that camera,
                // and anything else opens as the layout item itself. Several items are merged into
                // one layout item. An empty list opens the tab with no initial content set.
                if (navigationItems.Count == 1)
                {
                    LayoutItem layoutItem = navigationItems.First().LayoutItem;
                    if (layoutItem.ViewFrame is CameraViewFrame cameraViewFrame && layoutItem.Id is null)
                    {
                        navigationTabViewModel.NavigationConfiguration.InitialCamera = cameraViewFrame.Camera;
                    }
                    else
                    {
                        navigationTabViewModel.NavigationConfiguration.InitialLayoutItem = layoutItem;
                    }
                }
                else if (navigationItems.Any())
                {
                    navigationTabViewModel.NavigationConfiguration.InitialLayoutItem = ViewFrameCreator.CreateLayoutItemFromItems(navigationItems);
                }
                OpenTabInMonitor(targetWindow, navigationTabViewModel);
            }
            else if (e.TryGetCameras(out var cameras) && cameras.Count == 1)
            {
                NavigationTabViewModel navigationTabViewModel = navigationTabViewProvider();
                navigationTabViewModel.NavigationConfiguration.InitialCamera = cameras.Single();
                OpenTabInMonitor(targetWindow, navigationTabViewModel);
            }
            else if(e.TryGetMapItems(out var mapItems) && mapItems.Count == 1)
            {
                NavigationTabViewModel navigationTabViewModel = navigationTabViewProvider();
                LayoutItem layoutItem = mapItems.Single().LayoutItem;
                // Here the Id checked is the view frame's, and a frame that is not a camera is
                // wrapped in a ViewGroupLayoutItem.
                if (layoutItem.ViewFrame is CameraViewFrame cameraViewFrame && layoutItem.ViewFrame.Id is null)
                {
                    navigationTabViewModel.NavigationConfiguration.InitialCamera = cameraViewFrame.Camera;
                }
                else
                {
                    navigationTabViewModel.NavigationConfiguration.InitialLayoutItem = new ViewGroupLayoutItem(layoutItem.ViewFrame);
                }
                OpenTabInMonitor(targetWindow, navigationTabViewModel);
            }
        }

        private void OpenTabInMonitor(Window window, ITabViewModel tab)
        {
            Screen screen = screenService.FromWindow(window);
            TabWindowModel model = tabWindowModelProvider(screen, true);
            // A tab the tab service already holds is moved into the new window's tab group; any
            // other tab is added to it.
            if (tabService.Tabs.Contains(tab))
            {
                tabService.MoveTab(tab, model.TabNavigationViewModel.TabGroupId);
            }
            else
            {
                tabService.AddTab(tab, model.TabNavigationViewModel.TabGroupId);
            }
            // Showing is queued at ContextIdle, which runs after pending layout and render work,
            // so the window opens after the drop and the tab move are handled. With no Dispatcher,
            // the window is not shown.
            Dispatcher?.BeginInvoke(new Action(() => { monitorService.ShowMonitor(model); }), DispatcherPriority.ContextIdle);
        }

        #endregion
    }
}
