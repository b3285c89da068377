using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Application.Workspace;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Tabs.FullScreen;
using Client.LiveView.Settings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.WorkspaceLiveView;
using Client.LiveView.WorkspaceLiveView.Navigation;
using Client.LiveView.WorkspaceLiveView.ViewRoot;
using WindowsClientApi.Services.RuleHandling.Actions;
using Telvonex.Core.Contracts;
using Client.Common;
using Client.Views.Settings;

namespace Client.Application.ViewNavigation.Private
{
    using IFullScreenService = Client.LiveView.FullScreen.Private.IFullScreenService;
    using FlushPerformedEventArgs = Client.LiveView.Views.Process.FlushPerformedEventArgs;
    /// <summary>
    /// Implementation of <see cref="IViewNavigationService"/> which are available in the client MainWindow.
    /// 
    /// This service is used to change views in the client MainWindow, besides its main use it also provides lists of cameras and views and keeps track of currently open view.
    /// </summary>
    [SingleInstance]
    class ViewNavigationService : IViewNavigationService
    {
        private readonly INavigationService navigationService;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly ICacheService cacheService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly Func<LayoutItem, MainWindowViewFrameIconViewModel> viewFrameIconProvider;
        private readonly Func<CameraModel, CameraIconViewModel> cameraIconProvider;
        private readonly ILiveViewRemoteService liveViewRemoteService;
        private readonly IFullScreenService fullScreenService;
        private readonly ILiveViewActionService liveViewActionService;
        private readonly ILiveViewUserSettings liveViewUserSettings;
        private readonly ITreeViewItemViewModelProvider treeViewItemViewModelProvider;
        private readonly IGeneralUserSettings generalUserSettings;
        private IViewCache viewCache;
        private ICameraCache cameraCache;
        
        public ViewNavigationService(
            INavigationService navigationService, ISelectedWorkspaceService selectedWorkspaceService,
            ICacheService cacheService, IServerSelectionService serverSelectionService,
            Func<LayoutItem, MainWindowViewFrameIconViewModel> viewFrameIconProvider, 
            Func<CameraModel, CameraIconViewModel> cameraIconProvider, 
            ILiveViewRemoteService liveViewRemoteService,
            IFullScreenService fullScreenService,
            IEventMessenger eventMessenger,
            ILiveViewActionService liveViewActionService,
            ILiveViewUserSettings liveViewUserSettings,
            ITreeViewItemViewModelProvider treeViewItemViewModelProvider,
            IGeneralUserSettings generalUserSettings)
        {
            this.navigationService = navigationService;
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.cacheService = cacheService;
            this.serverSelectionService = serverSelectionService;
            this.viewFrameIconProvider = viewFrameIconProvider;
            this.cameraIconProvider = cameraIconProvider;
            this.liveViewRemoteService = liveViewRemoteService;
            this.fullScreenService = fullScreenService;
            this.liveViewActionService = liveViewActionService;
            this.liveViewUserSettings = liveViewUserSettings;
            this.treeViewItemViewModelProvider = treeViewItemViewModelProvider;
            this.generalUserSettings = generalUserSettings;
            // Both handlers run on every server change, and views are reloaded before cameras
            // because they were subscribed first.
            serverSelectionService.SelectedServerChanged += (o, e) => InitViews();
            // Views must exist before InitViews runs, because an already flushed cache makes
            // InitViews fill this collection straight away.
            Views = new ObservableCollection<IViewFrameIconViewModel>();
            InitViews();

            serverSelectionService.SelectedServerChanged += (o, e) => InitCameras();
            // Cameras must exist before InitCameras for the same reason: an already flushed camera
            // cache fills it immediately.
            Cameras = new ObservableCollection<ICameraIconViewModel>();
            InitCameras();

            RootItemUpdated += (a,b) =>
            {
            };

            // Remote live view actions are handled on the UI thread, since they can end up
            // changing bound collections and windows.
            eventMessenger.SubscribeOnUIThread<LiveViewRemoteEventArgs>(OnLiveViewAction);
        }

        /// <summary>
        /// Raised after view navigation is performed
        /// <para>The <paramref name="e"/> parameter specifies information about the event and what new view was it navigated to</para>
        /// </summary>
        public event EventHandler<ViewNavigatedEventArgs> ViewNavigated;

        /// <summary>
        /// Raised after the layout item is updated
        /// <para>The <paramref name="e"/> parameter specifies information about the event and the new layout item</para>
        /// </summary>
        public event EventHandler<LayoutItemUpdatedEventArgs> SelectedLayoutItemChanged;

        public event EventHandler RootItemUpdated;

        /// <summary>
        /// Contains the <see cref="LayoutItem"/> representation for the currently selected view.
        /// </summary>
        public LayoutItem SelectedLayoutItem { get; private set; }

        /// <summary>
        /// Contains a list of all available views in the client.
        /// </summary>
        public ObservableCollection<IViewFrameIconViewModel> Views { get; }

        /// <summary>
        /// Contains a list of all available cameras in the client.
        /// </summary>
        public ObservableCollection<ICameraIconViewModel> Cameras { get; }

        public TreeViewItemViewModel RootItem { get; private set; }

        public RootViewFrame RootViewFrame { get => viewCache.RootViewFrame; }

        public LayoutItem SelectedGroupLayoutItem { get; private set; }

        /// <summary>
        /// Navigates to the given layout item, i.e. opens it in the client.
        /// </summary>
        /// <param name="layoutItem">The <see cref="LayoutItem"/> that should be navigated to.</param>
        /// <param name="originalSource"> The object raising this event. Some listeners might ignore the event if raised due its own navigation <see cref="ViewNavigatedEventArgs.OriginalSource"/>. </param>
        public void Navigate(LayoutItem layoutItem, object originalSource = null)
        {
            // With this feature flag on, nothing happens: the selection is not stored and no event
            // is raised.
            if (CA.Core.FeatureToggling.DevelopmentFeatures.NewClientStructure)
                return;
            
            switch (selectedWorkspaceService.SelectedWorkspaceByIdentifier)
            {
                // Recordings does nothing here, but the selection is still stored and
                // ViewNavigated is still raised below.
                case WorkspaceIdentifier.Recordings:
                // Recordings doesn't need to do anything yet
                break;
                case WorkspaceIdentifier.LiveView:
                    // A null item in live view returns before the selection is stored or any event
                    // is raised.
                    if (layoutItem == null)
                        return;

                    // Tree navigation in windowed mode keeps the views list in step with the
                    // folder of the item. Full screen and flat navigation only open non-folder
                    // items.
                    if (generalUserSettings.IsTreeViewNavigation && !fullScreenService.IsFullScreenMode)
                    {
                        if (!(layoutItem.ViewFrame is FolderViewFrame))
                        {
                            // Only a real view is opened in the workspace. Its parent folder then
                            // becomes the listed group, so the previous and next buttons step
                            // through its siblings.
                            this.navigationService.Navigate(layoutItem);

                            var parent = layoutItem.Parent as FolderViewFrame;
                            if (parent != null)
                            {
                                UpdateViews(parent);
                                this.SelectedGroupLayoutItem = viewCache.GetLayoutItemByViewFrameId(parent.Id.Value);
                            }
                        }
                        else
                        {
                            // Selecting a folder opens nothing. It only lists the folder's
                            // children and makes the folder the current group.
                            UpdateViews(layoutItem.ViewFrame as FolderViewFrame);
                            this.SelectedGroupLayoutItem = layoutItem;
                        }
                    }
                    else if (!(layoutItem.ViewFrame is FolderViewFrame))
                    {
                        this.navigationService.Navigate(layoutItem);
                    }
                    break;
                default:
                    Log.Info("Trying to navigate in unsupported workspace {0}", selectedWorkspaceService.SelectedWorkspace.Identifier);
                    break;
            }

            // This runs for every workspace except the early returns above, so a folder can become
            // SelectedLayoutItem even though nothing was opened.
            SetSelectedLayoutItem(layoutItem);

            // If no source is given, this service is the source, so listeners that check
            // OriginalSource can tell it started the navigation.
            OnViewNavigated(new ViewNavigatedEventArgs(layoutItem, null, originalSource ?? this));
        }

        public void Navigate(ViewFrame viewFrame)
        {
            Parameter.RequiresNotNull(viewFrame, nameof(viewFrame));

            // This may be null for a frame that is not in the cache, and a null then ends in the
            // live view null check.
            var layoutItem = viewCache.GetLayoutItemByViewFrameId(viewFrame.Id.Value);

            Navigate(layoutItem);
        }

        public void Navigate(CameraModel camera)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));

            //attempt to find a node that may contain the camera
            if (generalUserSettings.IsTreeViewNavigation)
            {
                // In tree mode the tree is searched for a node that holds this camera. If there is
                // no tree yet, or no match, a temporary item is used instead.
                TreeViewItemViewModel treeItem = RootItem?.FindCamera(camera);
                if (treeItem != null)
                {
                    Navigate(treeItem.LayoutItem);
                    return;
                }
            }
            //attempt to find a matching ViewFrame
            else
            {
                // In flat mode only camera views in the current list count. Frames that are not
                // CameraViewFrame become null and never match.
                var existingViewFrame = Views?.FirstOrDefault(viewFrameIcon => IsViewFrameForCamera(viewFrameIcon.ViewFrame as CameraViewFrame, camera));
                if (existingViewFrame != null)
                {
                    Navigate(existingViewFrame.LayoutItem);
                    return;
                }
            }

            //a camera viewframe is not needed, this is a dummy one specifically for this navigation
            var cameraViewFrame = new CameraViewFrame(camera.ServerId) {Camera = camera, Name = camera.Name};
            // The temporary item is not in the view cache, so GetLayoutItem lookups will not find
            // it later.
            var viewFrameItem = CreateDummyLayoutItem(cameraViewFrame);

            Navigate(viewFrameItem);
        }

        /// <summary>
        /// Navigates to the next available view in the client.
        /// </summary>
        /// <param name="navigateToFirstIfLast">Optional parameter to control navigation if last view, true if first view should be selected (default), false does nothing</param>
        public void NavigateToNextView(bool navigateToFirstIfLast = true)
        {
            if (Views == null || Views.Count == 0)
                return;

            var currentView = Views.FirstOrDefault(view => Equals(view.LayoutItem, SelectedLayoutItem));
            if (currentView == null)
            {
                // If the selection is not in the list, for example a camera item or a view in
                // another folder, the first view is opened.
                Navigate(Views[0].LayoutItem);
                return;
            }

            // The index wraps around. For example, with 3 views and the current view at index 2,
            // (2 + 1) % 3 gives 0, the first view.
            var indexNextView = (Views.IndexOf(currentView) + 1) % Views.Count; // Loop around if the current view is the last

            // With wrapping turned off, stepping forward from the last view does nothing.
            if (!navigateToFirstIfLast && indexNextView == 0)
                return;

            Navigate(Views[indexNextView].LayoutItem);
        }

        /// <summary>
        /// Navigates to the previous available view in the client.
        /// </summary>
        /// <param name="navigateToLastIfFirst">Optional parameter to control navigation if first view, true if last view should be selected (default), false does nothing</param>
        public void NavigateToPreviousView(bool navigateToLastIfFirst = true)
        {
            if (Views == null || Views.Count == 0)
                return;

            var currentView = Views.FirstOrDefault(view => Equals(view.LayoutItem, SelectedLayoutItem));
            if (currentView == null)
            {
                Navigate(Views[0].LayoutItem);
                return;
            }

            // For example, index 0 gives -1, which wraps to Count - 1 only when
            // navigateToLastIfFirst is true.
            var indexNextView = Views.IndexOf(currentView) - 1;

            if (indexNextView < 0)
            {
                if (navigateToLastIfFirst)
                {
                    // Loop around if the current view is the first
                    indexNextView = Views.Count - 1;
                }
                else
                {
                    return;
                }
            }

            Navigate(Views[indexNextView].LayoutItem);
        }

        public void ShowRoot()
        {
            ShowFolder(viewCache.RootViewFrame);
        }

        public void ShowParent()
        {
            // This needs a current group. A null parent, such as the parent of the root, makes
            // ShowFolder return.
            var parent = SelectedGroupLayoutItem.Parent as FolderViewFrame;
            ShowFolder(parent);
        }

        public void ShowGroup()
        {
            // Only acts when the selection is a folder. Otherwise the cast gives null and nothing
            // happens.
            ShowFolder(SelectedLayoutItem.ViewFrame as FolderViewFrame);
        }

        public bool CanShowParent()
        {
            // Parent navigation is offered only when a group is selected and that group is not the
            // root.
            return SelectedGroupLayoutItem != null && !Equals(SelectedGroupLayoutItem.ViewFrame, viewCache.RootViewFrame);
        }

        /// <summary>
        /// Navigates to the first view.
        /// </summary>
        public void NavigateToFirst()
        {
            // As in the next and previous methods, an empty list does nothing.
            if (Views == null || Views.Count == 0)
                return;

            Navigate(this.Views[0].LayoutItem);
        }

        /// <summary>
        /// Navigates to the last view.
        /// </summary>
        public void NavigateToLast()
        {
            if (Views == null || Views.Count == 0)
                return;

            Navigate(this.Views[this.Views.Count - 1].LayoutItem);
        }

        /// <summary>
        /// Moves a view such as the one the user moves in the listing in <see cref="ViewSwitcher"/>.
        /// </summary>
        /// <param name="owner">The owner of this call</param>
        /// <param name="viewFrameViewModel">Card representing the view to move</param>
        /// <param name="itemMovedToRight">true if the item is to be moved to the right, left otherwise</param>
        public Task ReorderViewsAsync(IViewModelBase owner, IViewFrameIconViewModel viewFrameViewModel, bool itemMovedToRight)
        {
            LayoutItem viewLayout = viewFrameViewModel.LayoutItem;
            // Moving right targets the slot after the item's current index. For example, the card
            // at index 2 is sent to index 3, while a move left keeps index 2.
            int viewIndex = Views.IndexOf(viewFrameViewModel) + (itemMovedToRight ? 1 : 0);

            return liveViewRemoteService.MoveViewAsync(owner,
                                                new List<LayoutItem>() { viewLayout },
                                                (FolderViewFrame)viewLayout.Parent,
                                                viewIndex);
        }

        /// <summary>
        /// Moves the requested LayoutItems to the specified FolderViewFrame at the specified index.
        /// </summary>
        /// <param name="owner">The owner of this call, previously used for concurrency</param>
        /// <param name="children">The item or items to be moved</param>
        /// <param name="parent">The folder that we want to move items to</param>
        /// <param name="layoutIndex">The target index of insertion</param>
        /// <returns>null if no children to move or parent is null, a task otherwise</returns>
        public Task MoveViewAsync(IViewModelBase owner, IList<LayoutItem> children, FolderViewFrame parent, int layoutIndex)
        {
            // Returns null instead of a task when there is nothing to move or no target, so
            // callers must check the result before awaiting it.
            if (children == null || !children.Any() || parent == null)
                return null;

            return liveViewRemoteService.MoveViewAsync(owner, children, parent, layoutIndex);
        }
        
        public void NavigateAfterFlush(int viewFrameId)
        {
            // The id is only stored here. The next view cache flush picks it up, opens that view,
            // and then clears it.
            viewFrameIdToSelect = viewFrameId;
        }

        public void UpdateSelectedLayoutItem(LayoutItem layoutItem)
        {
            // Reselecting the same item is ignored. A null item still goes through and clears the
            // selection and every IsSelected flag.
            if (layoutItem != null && layoutItem.Equals(SelectedLayoutItem))
                return;

            SetSelectedLayoutItem(layoutItem);

            // Evaluate forces the lazy Select to run, so every card is actually marked as not
            // selected.
            Views.Select(view => view.IsSelected = false).Evaluate();

            var selectedView = Views.FirstOrDefault(view => Equals(view.LayoutItem, layoutItem));
            if (selectedView != null)
                selectedView.IsSelected = true;

            OnSelectedLayoutItemUpdated(new LayoutItemUpdatedEventArgs(layoutItem));
        }

        /// <summary>
        /// Raises the <see cref="E:ViewNavigated" /> event.
        /// </summary>
        /// <param name="e">Event information to send to registered event handlers.</param>
        protected virtual void OnViewNavigated(ViewNavigatedEventArgs e)
        {
            RaiseEvent(ViewNavigated, e);
        }

        protected virtual void OnSelectedLayoutItemUpdated(LayoutItemUpdatedEventArgs e)
        {
            RaiseEvent(SelectedLayoutItemChanged, e);
        }

        private void SetSelectedLayoutItem(LayoutItem layoutItem)
        {
            SelectedLayoutItem = layoutItem;

            // The version and the nested item count are captured so that a later cache flush can
            // tell whether the open view changed and reopen it.
            selectedViewVersion = null;
            selectedLayoutItemCount = 0;

            if (SelectedLayoutItem?.ViewFrame != null)
            {
                selectedViewVersion = SelectedLayoutItem.ViewFrame.Version;
                selectedLayoutItemCount = GetNbrOfLayoutItems(SelectedLayoutItem.ViewFrame);

                // Only items with an id are remembered as the last used view. Temporary camera
                // items do not change the startup fallback.
                if (SelectedLayoutItem.Id != null)
                    liveViewUserSettings.LastUsedLayoutItemId = SelectedLayoutItem.Id.Value;
            }
        }

        private void ShowFolder(FolderViewFrame folder, LayoutItem selectedItem = null)
        {
            if (folder == null || !folder.Id.HasValue)
                return;

            // The folder becomes the current group before its children are listed.
            this.SelectedGroupLayoutItem = viewCache.GetLayoutItemByViewFrameId(folder.Id.Value);

            UpdateViews(folder);

            // Without a selected item only the list changes: nothing is opened and no event is
            // raised.
            if (selectedItem == null)
                return;

            // A folder is selected and reported but not opened in the workspace.
            if (!(selectedItem.ViewFrame is FolderViewFrame))
            {
                this.navigationService.Navigate(selectedItem);
            }

            SetSelectedLayoutItem(selectedItem);

            OnViewNavigated(new ViewNavigatedEventArgs(selectedItem, null, null));
        }

        private void UpdateViews(FolderViewFrame folder)
        {
            ClearViews();

            // Children are shown in LayoutIndex order, and only items whose frame exists and is
            // accessible are added.
            var viewItems = from item in folder.LayoutItems
                            orderby item.LayoutIndex
                            select item;

            var mainWindowViews = from view in viewItems
                                  select viewFrameIconProvider(view);

            foreach (var mainWindowView in mainWindowViews)
            {
                if (mainWindowView.LayoutItem.ViewFrame?.HasAccess ?? false)
                    AddView(mainWindowView);
            }
        }

        private void OnViewCacheFlushed(object sender, FlushPerformedEventArgs e)
        {
            // A flush can arrive before the root is known, so everything is left as it was until a
            // later flush.
            if (viewCache.RootViewFrame == null)
            {
                Log.Info("Trying to update Views when ViewCache.ViewRoot is null");
                return;
            }

            Log.Info("Try to fetch views from server.");

            // After each flush the top level list is rebuilt from the root, and the selection
            // rules below may then replace it with a folder's children.
            ClearViews();

            var viewItems = from item in viewCache.RootViewFrame.LayoutItems orderby item.LayoutIndex select item;
            var mainWindowViews = from view in viewItems select viewFrameIconProvider(view);

            foreach (var mainWindowView in mainWindowViews)
            {
                // An item without a frame is logged and skipped, so one broken item does not stop
                // the list from loading.
                if (mainWindowView.LayoutItem.ViewFrame == null)
                {
                    Log.Error($"LayoutItem ID: {mainWindowView.LayoutItem.Id} has null Viewframe");
                    continue;
                }

                if (mainWindowView.LayoutItem.ViewFrame?.HasAccess ?? false)
                    AddView(mainWindowView);
            }

            // The old tree is uninitialized before it is replaced, and listeners are told about
            // the new root afterwards.
            RootItem?.Uninitialize();
            RootItem = treeViewItemViewModelProvider.Create(viewCache.RootViewFrame);
            RootItem?.Initialize();

            RootItemUpdated?.Invoke(this, EventArgs.Empty);

            if (generalUserSettings.IsTreeViewNavigation && !fullScreenService.IsFullScreenMode)
            {
                SetTreeSelection();
            }
            else
            {
                SetBasicSelection();
            }
        }

        private void SetBasicSelection()
        {
            // After a server change the startup navigation runs once, and the full screen
            // preference is applied only in this case and when nothing is selected.
            if (doInitialNavigation)
            {
                Log.Info("Do initial navigation since server has been changed.");
                showNextLayoutItemInFullScreen = liveViewUserSettings.ShowAsFullScreen;
                InitialNavigation();
                doInitialNavigation = false;
            }

            // A removed view inside a known group falls back to listing that group. This is
            // checked before the other cases so the removed item is not reopened.
            if (SelectedGroupLayoutItem != null && SelectedLayoutItem != null && SelectedLayoutItem.IsRemoved)
            {
                ShowFolder(SelectedGroupLayoutItem.ViewFrame as FolderViewFrame);
                return;
            }

            if (SelectedGroupLayoutItem == null && SelectedLayoutItem == null)
            {
                Log.Info("Do initial navigation since no view selected.");
                showNextLayoutItemInFullScreen = liveViewUserSettings.ShowAsFullScreen;
                InitialNavigation();
                return;
            }

            if (SelectedGroupLayoutItem == null && SelectedLayoutItem != null && SelectedLayoutItem.IsRemoved)
            {
                Log.Info("Do initial navigation since view has been removed.");
                InitialNavigation();
                return;
            }

            // A requested id wins over keeping the current view. It is consumed whether or not the
            // item was found.
            if (viewFrameIdToSelect.HasValue)
            {
                var item = viewCache.GetLayoutItemByViewFrameId(viewFrameIdToSelect.Value);
                if (item != null)
                {
                    ShowFolder(item.Parent as FolderViewFrame, item);
                }

                viewFrameIdToSelect = null;
                return;
            }
            else if (SelectedLayoutItem?.ViewFrame == null)
            {
                Log.Error("SelectedLayoutItem.ViewFrameDO is null");
                InitialNavigation();
                return;
            }
            else
            {
                // The view is reopened only if its version changed or its nested item count
                // changed, for example after a frame was added to it.
                if (SelectedLayoutItem != null &&
                   (SelectedLayoutItem.ViewFrame.Version != selectedViewVersion ||
                    GetNbrOfLayoutItems(SelectedLayoutItem.ViewFrame) != selectedLayoutItemCount))
                {
                    Navigate(SelectedLayoutItem);
                }
            }

            // The current group is listed again so that its children match the refreshed cache.
            if (SelectedGroupLayoutItem != null)
            {
                ShowFolder(SelectedGroupLayoutItem.ViewFrame as FolderViewFrame);
            }
        }

        private static int GetNbrOfLayoutItems(ViewFrame viewFrame)
        {
            return GetNbrOfLayoutItems(viewFrame, new List<ViewFrame>());
        }

        /// <summary>
        /// Counts the direct items of each container plus everything nested below them. For
        /// example, 2 items, one of which is a container with 3, gives 5. The traversed list makes
        /// each frame count only once and stops on cycles.
        /// </summary>
        private static int GetNbrOfLayoutItems(ViewFrame viewFrame, ICollection<ViewFrame> traversed)
        {
            var nbr = 0;

            if (traversed.Contains(viewFrame))
                return nbr;

            traversed.Add(viewFrame);

            // A frame that is not a container adds nothing.
            if (!(viewFrame is ContainerViewFrame containerVF))
                return nbr;

            nbr += containerVF.LayoutItems.Count;
            foreach (var layoutIem in containerVF.LayoutItems)
            {
                nbr += GetNbrOfLayoutItems(layoutIem.ViewFrame, traversed);
            }

            return nbr;
        }

        private void SetTreeSelection()
        {
            // In tree mode the requested id is opened through Navigate, which also updates the
            // group.
            if (viewFrameIdToSelect.HasValue)
            {
                var item = viewCache.GetLayoutItemByViewFrameId(viewFrameIdToSelect.Value);
                if (item != null)
                {
                    Navigate(item);
                }

                viewFrameIdToSelect = null;
            }
            else if (doInitialNavigation)
            {
                showNextLayoutItemInFullScreen = liveViewUserSettings.ShowAsFullScreen;
                InitialNavigation();
                doInitialNavigation = false;
            }
            else if (SelectedLayoutItem?.ViewFrame == null || SelectedLayoutItem.IsRemoved)
            {
                SetSelectedLayoutItem(null);
                SelectedGroupLayoutItem = null;
            }
            else
            {
                if (SelectedLayoutItem.ViewFrame.Version != selectedViewVersion ||
                    GetNbrOfLayoutItems(SelectedLayoutItem.ViewFrame) != selectedLayoutItemCount)
                {
                    Navigate(SelectedLayoutItem);
                }
            }
        }

        private void InitCameras()
        {
            //Unsubscribe from old cache
            if (cameraCache != null)
                cameraCache.FlushPerformed -= OnCameraCacheFlushed;

            //Edge case: This can happen when shutting down the client
            if (serverSelectionService.SelectedServerId == ServerId.Empty)
                return;

            cameraCache = cacheService.GetCache<ICameraCache>(serverSelectionService.SelectedServerId);
            cameraCache.FlushPerformed += OnCameraCacheFlushed;

            //Manually pull events when server switches.
            if (cameraCache.HasBeenFlushed)
            {
                Log.Info("Server changed - Load Camera items.");
                // A cache that has already flushed will not raise the event again for this
                // subscriber, so it is loaded here by hand.
                OnCameraCacheFlushed(null, null);
            }
            else
            {
                Log.Info("Server changed - Camera cache not yet flushed.");
            }
        }

        private void OnCameraCacheFlushed(object sender, EventArgs e)
        {
            ClearCameras();

            var accessibleCameras = cameraCache.AccessibleCameras;
            // The cameras are sorted by SortableName in ascending order before they are turned
            // into icons.
            accessibleCameras.SortDescriptions.Add(new SortDescription("SortableName", ListSortDirection.Ascending));

            foreach (CameraModel i in accessibleCameras)
            {
                AddCamera(cameraIconProvider(i));
            }
        }

        private void InitViews()
        {
            // These are reset before the empty server check, so the next server always starts with
            // the startup navigation and no pending id.
            viewFrameIdToSelect = null;
            doInitialNavigation = true;

            //Unsubscribe from old cache
            if (viewCache != null)
                viewCache.FlushPerformed -= OnViewCacheFlushed;

            //Edge case: This can happen when shutting down the client, don't load views here.
            if (serverSelectionService.SelectedServerId == ServerId.Empty)
                return;

            viewCache = cacheService.GetCache<IViewCache>(serverSelectionService.SelectedServerId);
            viewCache.FlushPerformed += OnViewCacheFlushed;

            //Manually pull events when server switches.
            Log.Info("Server changed - Load view items.");
            if (viewCache.HasBeenFlushed)
            {
                OnViewCacheFlushed(null, null);
            }
        }
        
        private bool showNextLayoutItemInFullScreen;

        /// <summary>
        /// Our very first navigation does a few things before navigating
        /// Step 1 Get the startup or last used view (or the first view that is not a folder)
        /// Step 2 Show its parent folder and navigate to it, this will also raise event when completed
        /// Step 3 Open full screen if requested
        /// </summary>
        private void InitialNavigation()
        {
            var viewToNavigateTo = GetDefaultView();

            if (viewToNavigateTo?.ViewFrame is FolderViewFrame)
            {
                // If the default is a folder, the first non-folder frame in the cache is used
                // instead, in the order of ViewFrameList.
                var layoutFrame = viewCache.ViewFrameList.Select(d => d.Value).FirstOrDefault(item => !(item is FolderViewFrame));
                if (layoutFrame != null)
                {
                    viewToNavigateTo = viewCache.GetLayoutItemByViewFrameId(layoutFrame.Id.Value);
                }
            }

            // The parent folder is listed and the item is opened. A null item or a null parent
            // skips everything, including the ShowFolder event.
            ShowFolder(viewToNavigateTo?.Parent as FolderViewFrame, viewToNavigateTo);


            // Enter fullscreen if requested
            if (showNextLayoutItemInFullScreen && !CA.Core.FeatureToggling.DevelopmentFeatures.NewClientStructure)
            {
                // Full screen is opened at ApplicationIdle so that the navigation above is
                // processed first. The flag is cleared so it applies only to this navigation.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                    new Action(fullScreenService.OpenFullScreen),
                    System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                showNextLayoutItemInFullScreen = false;
            }
        }

        private LayoutItem GetDefaultView()
        {
            // If start view is active use it otherwise we use the last opened layout item.
            LayoutItem view = null;
            // The order of preference is: the startup view if enabled, then the last used view,
            // then the first listed view. Only the first listed view replaces a view that cannot
            // be accessed.
            if (liveViewUserSettings.IsStartupLayoutItemEnabled)
            {
                view = viewCache.GetLayoutItemById(liveViewUserSettings.StartupLayoutItemId);
            }

            if (view == null)
            {
                view = viewCache.GetLayoutItemById(liveViewUserSettings.LastUsedLayoutItemId);
            }

            //If view can't be found or the user has no access to it, return the first view with access
            if (view == null || view.ViewFrame?.HasAccess != true)
            {
                // With no listed views, a missing or inaccessible view is still returned as it is,
                // which may be null.
                if (Views.Any())
                {
                    view = Views.First().LayoutItem;
                }
            }

            return view;
        }

        private int? selectedViewVersion;
        private int selectedLayoutItemCount;

        private int? viewFrameIdToSelect;

        private void OnLiveViewAction(LiveViewRemoteEventArgs e)
        {
            liveViewActionService.Execute(e.LiveViewAction);
        }

        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            handler?.Invoke(this, e);
        }

        private static FolderViewFrame GetParent(TreeViewItemViewModel child)
        {
            return child?.LayoutItem.Parent as FolderViewFrame;
        }

        private static ViewGroupLayoutItem CreateDummyLayoutItem(ViewFrame viewFrame)
        {
            return new ViewGroupLayoutItem(viewFrame, true);
        }

        private static bool IsViewFrameForCamera(CameraViewFrame cameraViewFrame, CameraModel camera)
        {
            if (cameraViewFrame?.Camera == null)
                return false;

            // Both the server and the camera id must match, so a camera with the same id on
            // another server does not count.
            return cameraViewFrame.CameraServerId == camera.ServerId && cameraViewFrame.Camera.Id == camera.Id;
        }
        
        private bool doInitialNavigation = true;

        #region Views

        private void ClearViews()
        {
            // The loop runs over a copy so that every card is uninitialized before the collection
            // is cleared.
            foreach (var view in Views.ToList())
            {
                view.Uninitialize();
            }
            Views.Clear();
        }

        private void AddView(IViewFrameIconViewModel view)
        {
            // Each card is initialized before it is added, matching the uninitialize step in
            // ClearViews.
            view.Initialize();
            Views.Add(view);
        }

        #endregion

        #region Cameras

        private void ClearCameras()
        {
            foreach (var camera in Cameras.ToList())
            {
                camera.Uninitialize();
            }
            Cameras.Clear();
        }

        private void AddCamera(ICameraIconViewModel camera)
        {
            camera.Initialize();
            Cameras.Add(camera);
        }

        #endregion
    }
}
