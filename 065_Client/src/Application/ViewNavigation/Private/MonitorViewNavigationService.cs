/*
 * Keeps the icon strip of one monitor window in step with a per-server view cache and with
 * navigation done by the monitor service. The icon list holds either the root frame's items or one
 * group's items, ordered by LayoutIndex. Only items whose frame grants access become initialized
 * icons. Selection reaches the icons by one path: UpdateSelection, ShowRoot and ShowGroup raise
 * ViewNavigated, and each initialized icon compares its frame with the event's item. Navigation
 * requests go to the monitor service with the owner's screen, and the monitor's Navigated event
 * feeds back into UpdateSelection when the screen matches.
 */
namespace Client.Application.ViewNavigation.Private
{
    using FlushPerformedEventArgs = Client.LiveView.Views.Process.FlushPerformedEventArgs;
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;

    using Telvonex.Core.Logging;
    using Telvonex.ClientCommunication.Servers;

    using Client.Application.Workspace;
    using Client.Common.Cache;
    using Client.Common.Cameras.Data;
    using Client.Common.UI;
    using Client.LiveView.WorkspaceLiveView.Monitor;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.Process;

    internal class MonitorViewNavigationService : IMonitorViewNavigationService
    {
        private readonly ICacheService cacheService;

        private readonly IServerSelectionService serverSelectionService;

        private readonly IMonitorService monitorService;

        private readonly IScreenService screenService;

        /// <summary>
        /// Builds one icon per layout item. Each call passes this service in, so the icon routes
        /// its commands back here and follows the selection from here.
        /// </summary>
        private readonly Func<MonitorParams, MonitorWindowViewFrameIconViewModel> viewFrameViewModelProvider;

        /// <summary>
        /// Holds the cache of the selected server. InitViews replaces it on each server change; it
        /// stays null until a server is selected.
        /// </summary>
        private IViewCache viewCache;

        /// <summary>
        /// Filled on the first read of OwnerScreen and kept from then on; setting Owner later does
        /// not reset it.
        /// </summary>
        private Screen ownerScreen;

        private Window owner;

        public MonitorViewNavigationService(ICacheService cacheService, IServerSelectionService serverSelectionService, IMonitorService monitorService, IScreenService screenService, Func<MonitorParams, MonitorWindowViewFrameIconViewModel> viewFrameViewModelProvider)
        {
            this.cacheService = cacheService;
            this.serverSelectionService = serverSelectionService;
            this.monitorService = monitorService;
            this.screenService = screenService;
            this.viewFrameViewModelProvider = viewFrameViewModelProvider;
            // The collection must exist before InitViews, which clears it and fills it from the
            // selected server's cache.
            this.Views = new ObservableCollection<IViewFrameIconViewModel>();
            // When no server is selected yet, Views stays empty and no cache is attached.
            this.InitViews();
        }

        public event EventHandler<Client.Application.Workspace.ViewNavigatedEventArgs> ViewNavigated;

        public LayoutItem SelectedLayoutItem { get; private set; }

        public LayoutItem SelectedGroupLayoutItem { get; private set; }

        /// <summary>
        /// Returns the first icon flagged as selected, or null when none is.
        /// </summary>
        public IViewFrameIconViewModel SelectedItem
        {
            get
            {
                return this.Views.FirstOrDefault(view => view.IsSelected);
            }
        }

        public Window Owner
        {
            get
            {
                return this.owner;
            }

            set
            {
                this.owner = value;
                // Setting the owner fetches that window's current item from the monitor service
                // and selects it. The icon list is rebuilt if that item is not shown.
                this.UpdateSelection(this.monitorService.GetSelectedLayoutItem(this.owner));
            }
        }

        public ObservableCollection<IViewFrameIconViewModel> Views { get; set; }

        public Screen OwnerScreen
        {
            get
            {
                return this.ownerScreen ?? (this.ownerScreen = this.screenService.FromWindow(this.Owner));
            }
        }
        
        /// <summary>
        /// Records the item, rebuilds the list from the item's parent when no icon holds an equal
        /// item, then notifies the icons. When the rebuild goes through ShowRoot or ShowGroup,
        /// those raise ViewNavigated as well, so icons can receive it twice.
        /// </summary>
        public void UpdateSelection(LayoutItem layoutItem)
        {
            this.SelectedLayoutItem = layoutItem;

            if (!this.Views.Any(view => view.LayoutItem.Equals(layoutItem)))
            {
                this.UpdateViews(layoutItem);
            }

            this.OnViewNavigated(new ViewNavigatedEventArgs(layoutItem, null, null));
        }

        /// <summary>
        /// True only while a group other than the root frame is selected.
        /// </summary>
        public bool CanShowParent()
        {
            return this.SelectedGroupLayoutItem != null && !Equals(this.SelectedGroupLayoutItem.ViewFrame, this.viewCache.RootViewFrame);
        }
        
        /// <summary>
        /// Rebuilds the list from the root's items, then chooses the item to select. The order is:
        /// the argument if it is shown, else the current selection if shown, else the first icon's
        /// item, else null. For example, ShowParent passes the group it is leaving, so that group
        /// becomes the selected icon at the root.
        /// </summary>
        public void ShowRoot(LayoutItem layoutItem = null)
        {
            this.SelectedGroupLayoutItem = null;
            this.ClearViews();
            var orderedLayoutItemCollection = this.viewCache.RootViewFrame.LayoutItems.OrderBy(item => item.LayoutIndex);
            var monitorWindowViewFrameIconViewModels = orderedLayoutItemCollection.Select(view => this.viewFrameViewModelProvider(new MonitorParams(view, this)));

            foreach (MonitorWindowViewFrameIconViewModel monitorViewFrameIconViewModel in monitorWindowViewFrameIconViewModels)
            {
                this.AddView(monitorViewFrameIconViewModel);
            }

            if (!this.Views.Any(view => view.LayoutItem.Equals(layoutItem)))
            {
                layoutItem = this.SelectedLayoutItem;
                if (!this.Views.Any(view => view.LayoutItem.Equals(this.SelectedLayoutItem)))
                {
                    layoutItem = this.Views.Select(view => view.LayoutItem).FirstOrDefault();
                }
            }

            // Group items are only selected, never opened on the monitor. Any other item is shown
            // on the owner's screen.
            if (layoutItem != null && !(layoutItem.ViewFrame is GroupViewFrame))
            {
                this.monitorService.Navigate(layoutItem, this.OwnerScreen);
            }

            this.SelectedLayoutItem = layoutItem;
            this.OnViewNavigated(new ViewNavigatedEventArgs(layoutItem, null, null));
        }

        public void ShowGroup()
        {
            // Opens the group of the selected item. When that item's frame is not a group, the
            // cast gives null and the private overload does nothing.
            this.ShowGroup(this.SelectedLayoutItem.ViewFrame as GroupViewFrame, null);
        }

        public void ShowParent()
        {
            IViewFrameIconViewModel selectedViewIconViewModel = this.Views.FirstOrDefault();
            // Without a selected group or without icons, nothing is rebuilt. The root's
            // lowest-LayoutIndex item is selected and announced, and the monitor is not navigated.
            if (this.SelectedGroupLayoutItem == null || selectedViewIconViewModel == null)
            {
                var orderedLayoutItemCollection = this.viewCache.RootViewFrame.LayoutItems.OrderBy(item => item.LayoutIndex);
                LayoutItem firstItem = orderedLayoutItemCollection.FirstOrDefault();
                this.SelectedLayoutItem = firstItem;
                this.OnViewNavigated(new ViewNavigatedEventArgs(firstItem, null, null));
            }
            else
            {
                // The first icon's item has as its Parent the frame whose children are listed.
                // Looking up that frame's layout item and taking its Parent gives the frame one
                // level up.
                var parentLayoutItem = selectedViewIconViewModel.LayoutItem.Parent;
                ViewFrame groupParent = this.viewCache.GetLayoutItemByViewFrameId(parentLayoutItem.Id.Value).Parent;

                if (groupParent is RootViewFrame)
                {
                    // The group being left is passed in, so it becomes the selected icon at the
                    // root.
                    this.ShowRoot(this.SelectedGroupLayoutItem);
                    return;
                }

                this.SelectedGroupLayoutItem = this.viewCache.GetLayoutItemByViewFrameId(groupParent.Id.Value);
                // With a null item the group overload only rebuilds the list, leaving the
                // selection and the monitor as they were.
                this.ShowGroup(groupParent as GroupViewFrame, null);
            }
        }

        /// <summary>
        /// Reselecting the current item does nothing. Otherwise the selection and icon list are
        /// updated before the monitor is asked to show the item on the owner's screen.
        /// </summary>
        public void Navigate(LayoutItem layoutItem)
        {
            if (layoutItem.Equals(this.SelectedLayoutItem))
            {
                return;
            }

            this.UpdateSelection(layoutItem);
            this.monitorService.Navigate(layoutItem, this.OwnerScreen);
        }

        public void NavigateToNextView()
        {
            if (this.SelectedItem == null)
            {
                this.NavigateToFirst();
                return;
            }

            // The modulo turns the step past the last icon into 0, and the method stops there
            // instead of wrapping. Example: with 4 icons and index 3 selected, (3+1)%4 = 0. The
            // index only serves this bound check; the monitor service picks the next view itself.
            int newIndex = (this.Views.IndexOf(this.SelectedItem) + 1) % this.Views.Count;
            if (newIndex == 0)
            {
                return;
            }

            this.monitorService.NavigateToNextView();
        }

        public void NavigateToPreviousView()
        {
            if (this.SelectedItem == null)
            {
                this.NavigateToFirst();
                return;
            }
            
            // From the first icon the index becomes -1 and nothing happens, so there is no wrap
            // backwards either.
            int newIndex = this.Views.IndexOf(this.SelectedItem) - 1;
            if (newIndex < 0)
            {
                return;
            }

            this.monitorService.NavigateToPreviousView();
        }

        public void NavigateToFirst()
        {
            // With no icons there is nothing to navigate to.
            if (this.Views.Count == 0 || this.Views[0] == this.SelectedItem)
            {
                return;
            }

            // Only the monitor is asked here. The icon selection changes later through
            // UpdateSelection, for example when the monitor's Navigated event arrives.
            this.monitorService.Navigate(this.Views[0].LayoutItem, this.OwnerScreen);
        }

        public void NavigateToLast()
        {
            if (this.Views.Count == 0 || this.Views[this.Views.Count - 1] == this.SelectedItem)
            {
                return;
            }

            this.monitorService.Navigate(this.Views[this.Views.Count - 1].LayoutItem, this.OwnerScreen);
        }

        /// <summary>
        /// Camera navigation goes straight to the monitor service and does not touch the icon list
        /// here.
        /// </summary>
        public void Navigate(CameraModel camera)
        {
            this.monitorService.NavigateToCamera(camera, this.OwnerScreen);
        }

        /// <summary>
        /// Pairs with UnSubscribeToEvents. The cache flush handler is attached separately, by
        /// InitViews.
        /// </summary>
        public void SubscribeToEvents()
        {
            this.monitorService.Navigated += this.OnMonitorNavigated;
            this.serverSelectionService.SystemSelectedServerChanged += this.OnSystemSelectedServerChanged;
        }

        public void UnSubscribeToEvents()
        {
            this.monitorService.Navigated -= this.OnMonitorNavigated;
            this.serverSelectionService.SystemSelectedServerChanged -= this.OnSystemSelectedServerChanged;

            // The flush handler is detached as well, so after this call neither server changes nor
            // cache flushes rebuild the list.
            if (this.viewCache != null)
            {
                this.viewCache.FlushPerformed -= this.HandleViewCacheFlushed;
            }
        }

        protected virtual void OnViewNavigated(ViewNavigatedEventArgs e)
        {
            this.RaiseEvent(this.ViewNavigated, e);
        }

        /// <summary>
        /// The delegate arrives as a parameter, so a subscriber leaving between the null check and
        /// the call cannot make the invocation hit null.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler.Invoke(this, e);
            }
        }

        private void OnSystemSelectedServerChanged(object sender, SelectedServerChangedEventArgs selectedServerChangedEventArgs)
        {
            // A new server brings a new cache, so the whole list is rebuilt from it.
            this.InitViews();
        }

        /// <summary>
        /// Rebuilds the icon list from fresh cache content at the current level: the root's items
        /// when no group is selected, else the selected group's items. No event is raised, so new
        /// icons take their selected state only from their constructor check against
        /// SelectedLayoutItem.
        /// </summary>
        private void HandleViewCacheFlushed(object sender, FlushPerformedEventArgs e)
        {
            this.ClearViews();

            if (this.SelectedGroupLayoutItem == null)
            {
                // A missing root or item list is logged and leaves Views empty, since it was
                // already cleared.
                var layoutItems = this.viewCache?.RootViewFrame?.LayoutItems;
                if (layoutItems == null)
                {
                    Log.Error("layoutItems == null");
                    return;
                }

                IEnumerable<MonitorWindowViewFrameIconViewModel> viewList = from view in from item in layoutItems orderby item.LayoutIndex select item
                                                                            select this.viewFrameViewModelProvider(new MonitorParams(view, this));

                foreach (MonitorWindowViewFrameIconViewModel monitorViewFrameIconViewModel in viewList)
                {
                    this.AddView(monitorViewFrameIconViewModel);
                }
            }
            else
            {
                // A selected group whose frame is not a group is logged and leaves the list empty.
                var groupViewFrame = this.SelectedGroupLayoutItem.ViewFrame as GroupViewFrame;
                if (groupViewFrame == null)
                {
                    Log.Error("groupViewFrame == null");
                    return;
                }

                IEnumerable<MonitorWindowViewFrameIconViewModel> viewList = groupViewFrame.LayoutItems?.OrderBy(item => item.LayoutIndex)
                                                                            .Select(view => this.viewFrameViewModelProvider(new MonitorParams(view, this)));
                if (viewList == null)
                {
                    Log.Error("viewList == null");
                    return;
                }

                foreach (MonitorWindowViewFrameIconViewModel monitorViewFrameIconViewModel in viewList)
                {
                    this.AddView(monitorViewFrameIconViewModel);
                }
            }
        }

        /// <summary>
        /// Moves the flush handler from the old cache to the new one. It is detached first so the
        /// old cache can no longer rebuild the list, and attached only after the first fill. With
        /// no selected server it stops after detaching, and the previous cache reference and icons
        /// remain.
        /// </summary>
        private void InitViews()
        {
            if (this.viewCache != null)
            {
                this.viewCache.FlushPerformed -= this.HandleViewCacheFlushed;
            }

            if (this.serverSelectionService.SelectedServerId == ServerId.Empty)
            {
                return;
            }

            this.viewCache = this.cacheService.GetCache<IViewCache>(this.serverSelectionService.SelectedServerId);
            // The null arguments only trigger one fill; the handler does not read them.
            this.HandleViewCacheFlushed(null, null);
            this.viewCache.FlushPerformed += this.HandleViewCacheFlushed;
        }

        private void OnMonitorNavigated(object sender, Client.Application.Workspace.ViewNavigatedEventArgs e)
        {
            // Only events for this window's screen count, compared by screen index. Events without
            // a screen are dropped.
            if (this.OwnerScreen == null || e.NavigatedScreen == null || this.OwnerScreen.Index != e.NavigatedScreen.Index)
            {
                return;
            }

            // Icons are matched by frame first. For an item without a parent, a camera frame is
            // matched by camera Id against camera icons, so a camera shown directly still selects
            // the icon holding that camera.
            IViewFrameIconViewModel newViewFrameIconViewModel = this.Views.FirstOrDefault(iconItem => Equals(iconItem.LayoutItem.ViewFrame, e.LayoutItem.ViewFrame));
            if (newViewFrameIconViewModel == null)
            {
                if (!e.LayoutItem.ParentId.HasValue)
                {
                        var camera = e.LayoutItem.ViewFrame as CameraViewFrame;
                        newViewFrameIconViewModel = this.Views.FirstOrDefault(viewFrameIcon => camera != null && IsViewFrameForCamera(viewFrameIcon.ViewFrame as CameraViewFrame, camera.Camera));
                }
            }

            // When nothing matched, the event's own item is selected, which rebuilds the list from
            // its parent when needed.
            this.UpdateSelection(newViewFrameIconViewModel != null ? newViewFrameIconViewModel.LayoutItem : e.LayoutItem);
        }

        /// <summary>
        /// Picks the level that contains the item: its group when the parent is a group, the root
        /// when the parent is a folder. A null item or any other parent leaves the list as it is.
        /// </summary>
        private void UpdateViews(LayoutItem layoutItem)
        {
            if (layoutItem == null)
            {
                return;
            }

            var groupViewFrame = layoutItem.Parent as GroupViewFrame;
            if (groupViewFrame != null)
            {
                // Sets the group item before ShowGroup; ShowGroup then sets it again from the
                // group's own layout item.
                this.SelectedGroupLayoutItem = this.viewCache.GetLayoutItemByViewFrameId(groupViewFrame.Id.Value);
                this.ShowGroup(groupViewFrame, layoutItem);
                return;
            }

            var folderViewFrame = layoutItem.Parent as FolderViewFrame;
            if (folderViewFrame != null)
            {
                this.ShowRoot(layoutItem);
            }
        }

        /// <summary>
        /// Always rebuilds the list from the group's items. With a layout item it also selects that
        /// item and, unless the item is itself a group, shows it on the monitor.
        /// </summary>
        private void ShowGroup(GroupViewFrame groupViewFrame, LayoutItem layoutItem)
        {
            if (groupViewFrame == null)
            {
                return;
            }

            // The layout item of the opened group becomes the selected group.
            this.SelectedGroupLayoutItem = this.viewCache.GetLayoutItemByViewFrameId(groupViewFrame.Id.Value);
            this.ClearViews();

            IOrderedEnumerable<LayoutItem> orderedLayoutItemCollection = groupViewFrame.LayoutItems.OrderBy(item => item.LayoutIndex);
            IEnumerable<MonitorWindowViewFrameIconViewModel> monitorWindowViewFrameIconViewModels = orderedLayoutItemCollection.Select(view => this.viewFrameViewModelProvider(new MonitorParams(view, this)));

            foreach (MonitorWindowViewFrameIconViewModel monitorViewFrameIconViewModel in monitorWindowViewFrameIconViewModels)
            {
                this.AddView(monitorViewFrameIconViewModel);
            }

            if (layoutItem == null)
            {
                return;
            }

            if (!(layoutItem.ViewFrame is GroupViewFrame))
            {
                this.monitorService.Navigate(layoutItem, this.OwnerScreen);
            }

            this.SelectedLayoutItem = layoutItem;
            this.OnViewNavigated(new ViewNavigatedEventArgs(layoutItem, null, null));
        }

        private static bool IsViewFrameForCamera(CameraViewFrame cameraViewFrame, CameraModel camera)
        {
            // Matches on camera Id; a null on any side gives false.
            return cameraViewFrame != null && cameraViewFrame.Camera != null && camera != null && cameraViewFrame.Camera.Id == camera.Id;
        }

        private void ClearViews()
        {
            // A copy is iterated so the collection is not read while handlers react to
            // Uninitialize.
            foreach (var view in this.Views.ToList())
            {
                // Each dropped icon is uninitialized, so it stops listening to ViewNavigated
                // before it leaves the list.
                view.Uninitialize();
            }

            this.Views.Clear();
        }

        private void AddView(IViewFrameIconViewModel view)
        {
            // Icons whose frame denies access are neither initialized nor listed, so they never
            // subscribe to ViewNavigated.
            if (view.LayoutItem.ViewFrame.HasAccess)
            {
                view.Initialize();
                this.Views.Add(view);
            }
        }
    }
}
