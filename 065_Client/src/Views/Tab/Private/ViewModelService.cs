/*
 * Builds a tree of view models from layout items and keeps it up to date, choosing an injected
 * factory by each item's view frame type, or a map-item factory when the parent is a map.
 * CurrentView is the root; while subscribed, a handler watches the LayoutItem of each view in that
 * tree, and the view cache's flush event is watched too. A ViewFrame change or a flush queues
 * RefreshCurrentViewAsync on the throttler, which rebuilds changed children, re-attaches handlers
 * on the UI thread, refreshes positions and raises ViewUpdated. ReplaceAsync swaps one child for a
 * new view in the same grid cell or sequence slot.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.UIDispatcher;
using CA.Core.Properties;
using CA.Core.Threading;
using Client.Common.Cache;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Views.Add.Sequence.Private;
using Client.Views.Cameras;
using Client.Views.Data;
using Client.Views.Grid;
using Client.Views.HotSpot;
using Client.Views.Map;
using Client.Views.Map.AuxDevices;
using Client.Views.Map.Cameras;
using Client.Views.Map.Grid;
using Client.Views.Map.Label;
using Client.Views.Map.Map;
using Client.Views.Map.Sequence;
using Client.Views.Map.Status;
using Client.Views.Map.Web;
using Client.Views.Sequence;
using Client.Views.Status;
using Client.Views.Web;

namespace Client.Views.Tab.Private;

internal class ViewModelService : IViewModelService
{
    /// <summary>
    /// Used to find the server name shown in placeholders for views whose remote frame is missing.
    /// </summary>
    private readonly IServerInformationService serverInformationService;

    private readonly IDispatcherService dispatcherService;
    private readonly IViewCacheService viewCacheService;

    /// <summary>
    /// Each factory gets the layout item, the parent view (which may be null) and the tab id; the
    /// map-item factories serve children of a map, the others everything else.
    /// </summary>
    private readonly Func<LayoutItem, ViewBase, Guid, StatusMapItemViewModel>
        statusMapViewProvider;

    private readonly Func<LayoutItem, ViewBase, Guid, StatusViewModel> statusViewProvider;
    private readonly Func<LayoutItem, ViewBase, Guid, CameraViewModel> cameraViewProvider;
    private readonly Func<LayoutItem, ViewBase, Guid, RegularWebViewModel> regularWebViewProvider;
    private readonly Func<LayoutItem, ViewBase, Guid, ComponentWebViewModel> componentWebViewProvider;
    private readonly Func<LayoutItem, ViewBase, Guid, HotSpotViewModel> hotspotViewProvider;
    private readonly Func<LayoutItem, ViewBase, Guid, GridViewModel> gridViewProvider;
    private readonly Func<LayoutItem, ViewBase, Guid, MapViewModel> mapViewProvider;
    private readonly Func<LayoutItem, ViewBase, Guid, SequenceViewModel> sequenceViewProvider;
    private readonly Func<LayoutItem, ViewBase, Guid, EditSequenceViewModel> editSequenceViewProvider;
    private readonly Func<LayoutItem, ViewBase, Guid, CameraMapItemViewModel> cameraMapItemViewProvider;
    private readonly Func<LayoutItem, ViewBase, Guid, WebMapItemViewModel> webMapItemViewProvider;
    private readonly Func<LayoutItem, ViewBase, Guid, GridMapItemViewModel> gridMapItemViewProvider;
    private readonly Func<LayoutItem, ViewBase, Guid, MapMapItemViewModel> mapMapItemViewProvider;
    private readonly Func<LayoutItem, ViewBase, Guid, AuxDeviceMapItemViewModel> auxDeviceMapItemViewProvider;
    private readonly Func<LayoutItem, ViewBase, Guid, SequenceMapItemViewModel> sequenceMapItemViewProvider;
    private readonly Func<LayoutItem, ViewBase, Guid, LabelMapItemViewModel> labelMapItemViewProvider;
    /// <summary>
    /// Set by Subscribe and cleared by Unsubscribe, which makes both idempotent; it also decides
    /// whether ChangeCurrentView attaches handlers and is read again on the UI thread at the end of
    /// each refresh.
    /// </summary>
    private bool isSubscribed;
        
    /// <summary>
    /// Raised after every completed refresh of CurrentView, including when handlers were not
    /// re-attached.
    /// </summary>
    public event EventHandler<EventArgs> ViewUpdated;

    /// <summary>
    /// Only the throttler is kept from the constructor's non-factory services besides those stored;
    /// it is the single queue through which every refresh of CurrentView runs.
    /// </summary>
    public ViewModelService(IServerInformationService serverInformationService, ISequenceTaskThrottler sequenceTaskThrottler,
        IDispatcherService dispatcherService, IViewCacheService viewCacheService, Func<LayoutItem, ViewBase, Guid, StatusViewModel> statusViewProvider, Func<LayoutItem, ViewBase, Guid, CameraViewModel> cameraViewProvider,
        Func<LayoutItem, ViewBase, Guid, RegularWebViewModel> regularWebViewProvider,
        Func<LayoutItem, ViewBase, Guid, ComponentWebViewModel> componentWebViewProvider,
        Func<LayoutItem, ViewBase, Guid, HotSpotViewModel> hotspotViewProvider, Func<LayoutItem, ViewBase, Guid, GridViewModel> gridViewProvider, Func<LayoutItem, ViewBase, Guid, MapViewModel> mapViewProvider, Func<LayoutItem, ViewBase, Guid, SequenceViewModel> sequenceViewProvider,
        Func<LayoutItem, ViewBase, Guid, EditSequenceViewModel> editSequenceViewProvider,
        Func<LayoutItem, ViewBase, Guid, CameraMapItemViewModel> cameraMapItemViewProvider,
        Func<LayoutItem, ViewBase, Guid, WebMapItemViewModel> webMapItemViewProvider,
        Func<LayoutItem, ViewBase, Guid, GridMapItemViewModel> gridMapItemViewProvider,
        Func<LayoutItem, ViewBase, Guid, MapMapItemViewModel> mapMapItemViewProvider,
        Func<LayoutItem, ViewBase, Guid, AuxDeviceMapItemViewModel> auxDeviceMapItemViewProvider,
        Func<LayoutItem, ViewBase, Guid, SequenceMapItemViewModel> sequenceMapItemViewProvider,
        Func<LayoutItem, ViewBase, Guid, LabelMapItemViewModel> labelMapItemViewProvider,
        Func<LayoutItem, ViewBase, Guid, StatusMapItemViewModel> statusMapViewProvider)
    {
        this.serverInformationService = serverInformationService;
        this.dispatcherService = dispatcherService;
        this.viewCacheService = viewCacheService;
        this.statusViewProvider = statusViewProvider;
        this.cameraViewProvider = cameraViewProvider;
        this.regularWebViewProvider = regularWebViewProvider;
        this.componentWebViewProvider = componentWebViewProvider;
        this.hotspotViewProvider = hotspotViewProvider;
        this.gridViewProvider = gridViewProvider;
        this.mapViewProvider = mapViewProvider;
        this.sequenceViewProvider = sequenceViewProvider;
        this.editSequenceViewProvider = editSequenceViewProvider;
        this.cameraMapItemViewProvider = cameraMapItemViewProvider;
        this.webMapItemViewProvider = webMapItemViewProvider;
        this.gridMapItemViewProvider = gridMapItemViewProvider;
        this.mapMapItemViewProvider = mapMapItemViewProvider;
        this.auxDeviceMapItemViewProvider = auxDeviceMapItemViewProvider;
        this.sequenceMapItemViewProvider = sequenceMapItemViewProvider;
        this.labelMapItemViewProvider = labelMapItemViewProvider;
        this.statusMapViewProvider = statusMapViewProvider;
        Throttler = sequenceTaskThrottler;
    }

    public ViewBase CurrentView { get; private set; }
    public ISequenceTaskThrottler Throttler { get; }

    /// <summary>
    /// A second call has no effect. The first attaches the flush handler and the handlers over the
    /// CurrentView tree, then queues a refresh without awaiting it, so layout changes made while
    /// unsubscribed are picked up.
    /// </summary>
    public void Subscribe()
    {
        if (isSubscribed)
        {
            return;
        }

        isSubscribed = true;

        viewCacheService.FlushPerformed += OnFlushPerformed;
            
        SubscribeInternal(CurrentView);
        Throttler.RunAsync(RefreshCurrentViewAsync).CrashOnFaulted();
    }

    /// <summary>
    /// Detaches what Subscribe attached and leaves the tree itself as it is.
    /// </summary>
    public void Unsubscribe()
    {
        if (!isSubscribed)
        {
            return;
        }

        isSubscribed = false;

        viewCacheService.FlushPerformed -= OnFlushPerformed;
            
        UnsubscribeInternal(CurrentView);
    }

    /// <summary>
    /// Handlers are always taken off the old tree but put on the new one only while subscribed; no
    /// refresh is queued here, so the new view is used as it was built.
    /// </summary>
    public void ChangeCurrentView(ViewBase viewBase)
    {
        ViewBase oldViewBase = CurrentView;
            
        CurrentView = viewBase;

        UnsubscribeInternal(oldViewBase);

        if (isSubscribed)
        {
            SubscribeInternal(CurrentView);
        }
    }

    /// <summary>
    /// The new layout item comes from the first non-null of ViewBase, ViewItem and MapItem, else
    /// from Camera. The outcome is returned through data.CreatedView, which is null when there is
    /// no layout item, the replaced view has no parent, or no view model could be built.
    /// </summary>
    public async Task ReplaceAsync(ReplaceData data)
    {
        LayoutItem newLayoutItem = data.ViewBase?.LayoutItem
                                   ?? data.ViewItem?.LayoutItem
                                   ?? data.MapItem?.LayoutItem
                                   ?? CreateCameraLayoutItem(data.Camera);

        if (data.ViewToReplace?.Parent is null || newLayoutItem is null)
        {
            data.CreatedView = null;
            return;
        }

        // Replacing CurrentView itself is not allowed.
        Parameter.Requires(data.ViewToReplace != CurrentView);

        ViewBase parent = data.ViewToReplace.Parent;
        LayoutItem layoutItem = newLayoutItem;

        // In a grid the new item takes the old cell's row, column and LayoutIndex. A forced size
        // is clamped to the rows and columns left from that cell and to at least 1: with RowCount
        // 4 and Row 3, a forced height of 5 gives min(5, 1) = 1; with ColumnCount 6 and Column 2,
        // a forced width of 3 stays 3.
        if (parent.ViewFrame is GridViewFrame gridViewFrame)
        {
            GridLayoutItem gridLayoutItem = (GridLayoutItem)data.ViewToReplace.LayoutItem;
            if (data.ForcedSize is Size forcedSize)
            {
                double height = Math.Max(Math.Min(forcedSize.Height, gridViewFrame.RowCount - gridLayoutItem.Row), 1);
                double width = Math.Max(Math.Min(forcedSize.Width, gridViewFrame.ColumnCount - gridLayoutItem.Column), 1);
                layoutItem = new GridLayoutItem(null, null, newLayoutItem.ServerId)
                {
                    ViewFrame = newLayoutItem.ViewFrame,
                    Row = gridLayoutItem.Row,
                    Column = gridLayoutItem.Column,
                    Height = (int)height,
                    Width = (int)width,
                    LayoutIndex = gridLayoutItem.LayoutIndex
                };
            }
            else
            {
                // Without a forced size the old cell's span is kept.
                layoutItem = new GridLayoutItem(null, null, newLayoutItem.ServerId)
                {
                    ViewFrame = newLayoutItem.ViewFrame,
                    Row = gridLayoutItem.Row,
                    Column = gridLayoutItem.Column,
                    Height = gridLayoutItem.Height,
                    Width = gridLayoutItem.Width,
                    LayoutIndex = gridLayoutItem.LayoutIndex
                };
            }
                
        }
        else if (parent.ViewFrame is SequenceViewFrame)
        {
            // In a sequence the new item keeps the old slot's dwell time and LayoutIndex; under
            // any other parent the layout item is used unchanged.
            SequenceLayoutItem sequenceLayoutItem = (SequenceLayoutItem)data.ViewToReplace.LayoutItem;
            layoutItem = new SequenceLayoutItem(null, null, newLayoutItem.ServerId)
            {
                ViewFrame = newLayoutItem.ViewFrame,
                DwellTime = sequenceLayoutItem.DwellTime,
                LayoutIndex = sequenceLayoutItem.LayoutIndex
            };
        }

        // The fourth argument is subscribe, so the new view's layout item gets the change handler
        // at once; edit mode stays off, so a sequence here gets the plain sequence view model.
        ViewBase newView = await ProvideInternalAsync(layoutItem, parent, data.ViewToReplace.TabId, true);
        if (newView is null)
        {
            data.CreatedView = null;
            return;
        }

        // Settings are copied from the view being replaced before the new view is placed in the
        // parent.
        newView.CopySettings(data.ViewToReplace);
        newView.IgnoreForEdit = false;

        // A hot spot holds its view in CurrentViewModel; a container replaces the old child in
        // Children.
        switch (parent)
        {
            case HotSpotViewModel hotSpotViewModel:
                hotSpotViewModel.CurrentViewModel = newView;
                break;
            case ContainerViewBase containerViewBase:
                containerViewBase.Children.Replace(data.ViewToReplace, newView);
                break;
        }

        // The old view and, if it is a container, all its descendants stop triggering refreshes.
        UnsubscribeInternal(data.ViewToReplace);
        data.CreatedView = newView;
    }

    /// <summary>
    /// Builds a tree without change handlers, taking them off the current tree first; handlers come
    /// back only through ChangeCurrentView, Subscribe or a refresh, each of which works on
    /// CurrentView.
    /// </summary>
    public Task<ViewBase> ProvideAsync(LayoutItem item, ViewBase parent, Guid tabId, bool isEditMode = false)
    {
        Parameter.RequiresNotNull(item);

        if (CurrentView != null)
        {
            UnsubscribeInternal(CurrentView);
        }
            
        return ProvideInternalAsync(item, parent, tabId, subscribe: false, isEditMode: isEditMode);
    }

    /// <summary>
    /// Picks a factory, copies the parent's state onto the result, optionally attaches the change
    /// handler, and for containers builds the children recursively; returns null when the frame
    /// type has no factory.
    /// </summary>
    private async Task<ViewBase> ProvideInternalAsync(LayoutItem item, ViewBase parent, Guid tabId, bool subscribe,
        bool isEditMode = false)
    {
        // A missing frame yields a placeholder, in its map-item form under a map; placeholders
        // return here, before the parent's state is copied and before any children are built.
        if (item.ViewFrame is null)
        {
            return parent?.ViewFrame is MapViewFrame
                ? ProvideStatusMapItemViewModel(item, parent, tabId, subscribe)
                : ProvideStatusViewModel(item, parent, tabId, subscribe);
        }

        ViewFrame viewFrame = item.ViewFrame;
        ViewBase viewBase = null;

        // Under a map every child gets a map-item view model whatever its frame; a null parent
        // falls to the default branch.
        switch (parent?.ViewFrame)
        {
            case MapViewFrame:
                viewBase = ProvideMapItem(item, parent);
                break;
            default:
                switch (viewFrame)
                {
                    case CameraViewFrame:
                        viewBase = cameraViewProvider.Invoke(item, parent, tabId);
                        break;
                    case HotspotViewFrame:
                        viewBase = hotspotViewProvider.Invoke(item, parent, tabId);
                        break;
                    case WebpageViewFrame webpageViewFrame:
                        if (webpageViewFrame.IsComponentWebView)
                        {
                            viewBase = componentWebViewProvider.Invoke(item, parent, tabId);
                        }
                        else
                        {
                            viewBase = regularWebViewProvider.Invoke(item, parent, tabId);
                        }
                        break;
                    case GridViewFrame:
                        viewBase = gridViewProvider.Invoke(item, parent, tabId);
                        break;
                    case SequenceViewFrame:
                        // Edit mode picks the editable sequence view model; children built by
                        // ProvideChildrenAsync and UpdateAsync always pass false.
                        viewBase = isEditMode
                            ? editSequenceViewProvider.Invoke(item, parent, tabId)
                            : sequenceViewProvider.Invoke(item, parent, tabId);
                        break;
                    case MapViewFrame:
                        viewBase = mapViewProvider.Invoke(item, parent, tabId);
                        break;
                }

                break;
        }

        // Callers treat null as no view: ProvideChildrenAsync filters it out, UpdateAsync inserts
        // nothing and ReplaceAsync sets CreatedView to null.
        if (viewBase is null)
        {
            Log.Warn("{0} is not an acceptable type of view frame to convert to a ViewModel", item.ViewFrame?.GetType());
            return null;
        }

        // The parent's state is copied before the children are built, so each child below reads
        // values already set on its own parent.
        if (parent != null)
        {
            viewBase.IsPlaybackMode = parent.IsPlaybackMode;
            viewBase.IsInteractionDisabled = parent.IsInteractionDisabled;
            viewBase.PlayState = parent.PlayState;
            viewBase.IsActive = parent.IsActive;
            viewBase.IsEditMode = parent.IsEditMode;
            viewBase.HideCameraNames = parent.HideCameraNames;

            if (parent.IsNavigatedTo)
            {
                viewBase.OnNavigatedTo(true);
            }
        }

        if (subscribe)
        {
            viewBase.LayoutItem.PropertyChanged += LayoutItemOnPropertyChanged;
        }

        // Children are built after the handler is attached and get the same subscribe flag, so a
        // new subtree is either watched throughout or not at all.
        if (viewBase is ContainerViewBase container)
        {
            await ProvideChildrenAsync(container, subscribe);
        }

        return viewBase;
    }

    /// <summary>
    /// The status text depends on why the frame is missing: a remote frame with no known server
    /// shows a disconnected message, a known server gets a removed-from-server message with its
    /// name, and a local frame id shows no access. Without a frame id the status stays as the
    /// factory set it.
    /// </summary>
    private StatusViewModel ProvideStatusViewModel(LayoutItem item, ViewBase parent, Guid tabId, bool subscribe)
    {
        StatusViewModel statusViewModel = statusViewProvider.Invoke(item, parent, tabId);
        if (item.ViewFrame is null && item.HasRemoteViewFrame)
        {
            ServerInformation info = serverInformationService.TryGetServerInformation(item.ViewServerId);
            statusViewModel.Status = info is null
                ? Properties.Resources.ServerDisconnected
                : Properties.Resources.ViewHasBeenRemovedFromServer.FormatUI(info.Name);
        }
        else if (item.ViewFrame is null)
        {
            if (item.ViewFrameId.HasValue)
            {
                statusViewModel.Status = Properties.Resources.CameraVideoControl_NoAccess;
            }
        }
            
        if (subscribe)
        {
            statusViewModel.LayoutItem.PropertyChanged += LayoutItemOnPropertyChanged;
        }

        return statusViewModel;
    }
        
    /// <summary>
    /// Same cases as ProvideStatusViewModel but setting a tooltip and CompositeStatus; here any
    /// local missing frame shows no access, whether or not a frame id is set.
    /// </summary>
    private StatusMapItemViewModel ProvideStatusMapItemViewModel(LayoutItem item, ViewBase parent, Guid tabId, bool subscribe)
    {
        var statusMapItemViewModel = statusMapViewProvider.Invoke(item, parent, tabId);

        if (item.ViewFrame is null && item.HasRemoteViewFrame)
        {
            ServerInformation info = serverInformationService.TryGetServerInformation(item.ViewServerId);
            if (info is null)
            {
                statusMapItemViewModel.ToolTip = Properties.Resources.ServerDisconnected;
                statusMapItemViewModel.CompositeStatus = Client.Management.Common.CompositeStatus.UnavailableServer;
            }
            else
            {
                statusMapItemViewModel.ToolTip = Properties.Resources.ViewHasBeenRemovedFromServer.FormatUI(info.Name);
                statusMapItemViewModel.CompositeStatus = Client.Management.Common.CompositeStatus.Disconnected;
            }

        }
        else if (item.ViewFrame is null)
        {
            statusMapItemViewModel.ToolTip = Properties.Resources.CameraVideoControl_NoAccess;
            statusMapItemViewModel.CompositeStatus = Client.Management.Common.CompositeStatus.UnavailableServer;
        }
        
        if (subscribe)
        {
            statusMapItemViewModel.LayoutItem.PropertyChanged += LayoutItemOnPropertyChanged;
        }

        return statusMapItemViewModel;
    }

    /// <summary>
    /// Reconciles a container's Children with its frame's current LayoutItems, recursing into
    /// children that still match. Views that are not containers, and containers whose parent is a
    /// dynamic hot spot, are left untouched.
    /// </summary>
    private async Task UpdateAsync(ViewBase model)
    {
        if (model?.ViewFrame is ContainerViewFrame containerViewFrame &&
            model is ContainerViewBase container &&
            !(model.Parent is HotSpotViewModel {IsDynamicHotspot: true}))
        {
            // toRemove starts as every child; a child that is matched and kept is taken out, so
            // what remains at the end, including children that were rebuilt, is detached and
            // removed.
            int index = 0;
            IList<ViewBase> toRemove = container.Children.ToList();
            bool isAnyExpanded = container.Children.Any(c => c.IsExpanded);
            foreach (LayoutItem item in containerViewFrame.LayoutItems)
            {
                // Matching is by reference to the LayoutItem, so a new item object for the same
                // slot does not match.
                ViewBase child = container.Children.FirstOrDefault(c => c.LayoutItem == item);
                // A child is rebuilt when it is missing, has no frame, is a placeholder, or its
                // item now has no frame; otherwise it is kept and updated recursively.
                if (child?.LayoutItem?.ViewFrame is null ||
                    child is StatusViewModel || 
                    child is StatusMapItemViewModel ||
                    item.ViewFrame is null)
                {
                    // Settings come from the matched child or, when none matched and the item has
                    // a frame, from the child at the same LayoutIndex.
                    ViewBase formerChild = child ?? (item.ViewFrame is not null
                        ? container.Children.FirstOrDefault(c => c.LayoutItem.LayoutIndex == item.LayoutIndex)
                        : null);
                    // Built without handlers; the refresh that runs this update re-attaches them
                    // over the whole tree afterwards.
                    child = await ProvideInternalAsync(item, container, container.TabId, subscribe: false);
                    child?.CopySettings(formerChild);

                    // With no earlier child for this slot while a sibling is expanded, it looks
                    // again for a child at this LayoutIndex: if that one is expanded, navigation
                    // goes back from CurrentView and the flag is cleared so this happens once;
                    // otherwise the new child is hidden.
                    if (formerChild == null && isAnyExpanded)
                    {
                        formerChild = container.Children.FirstOrDefault(c => c.LayoutItem.LayoutIndex == item.LayoutIndex);

                        if (formerChild?.IsExpanded == true)
                        {
                            NavigationHelper.NavigateBack(CurrentView);
                            isAnyExpanded = false;
                        }
                        else if (child != null)
                        {
                            child.Visibility = Visibility.Hidden;
                        }
                    }

                    if (child != null)
                    {
                        // Inserts at the item's position when that position is within or at the
                        // end of Children, else appends; with 2 children and index 2 the insert
                        // lands at the end.
                        if (container.Children.Count() >= index)
                        {
                            container.Children.Insert(index, child);
                        }
                        else
                        {
                            container.Children.Add(child);
                        }
                    }
                }
                else
                {
                    await UpdateAsync(child);
                    toRemove.Remove(child);
                }

                // index counts every layout item, including ones whose view could not be built.
                index++;
            }

            // Leftovers lose their handlers before they leave the tree.
            foreach (ViewBase child in toRemove)
            {
                UnsubscribeInternal(child);
                container.Children.Remove(child);
            }
        }
    }

    /// <summary>
    /// Maps a frame type to its map-item factory, taking the tab id from the parent, which is
    /// non-null because the only caller reaches this under a map parent. Hot spot frames have no
    /// map-item form and get null with a warning.
    /// </summary>
    private ViewBase ProvideMapItem(LayoutItem item, ViewBase parent)
    {
        Parameter.RequiresNotNull(item);

        ViewBase viewBase = null;
        ViewFrame viewFrame = item.ViewFrame;

        switch (viewFrame)
        {
            case CameraViewFrame:
                viewBase = cameraMapItemViewProvider.Invoke(item, parent, parent.TabId);
                break;
            case WebpageViewFrame:
                viewBase = webMapItemViewProvider.Invoke(item, parent, parent.TabId);
                break;
            case GridViewFrame:
                viewBase = gridMapItemViewProvider.Invoke(item, parent, parent.TabId);
                break;
            case SequenceViewFrame:
                viewBase = sequenceMapItemViewProvider.Invoke(item, parent, parent.TabId);
                break;
            case MapViewFrame:
                viewBase = mapMapItemViewProvider.Invoke(item, parent, parent.TabId);
                break;
            case DeviceViewFrame:
                viewBase = auxDeviceMapItemViewProvider.Invoke(item, parent, parent.TabId);
                break;
            case LabelViewFrame:
                viewBase = labelMapItemViewProvider.Invoke(item, parent, parent.TabId);
                break;
        }

        if (viewBase is not null)
        {
            return viewBase;
        }

        Log.Warn("{0} is not an acceptable type of view frame to convert to a map item ViewModel", viewFrame?.GetType());
        return null;
    }

    private async Task ProvideChildrenAsync(ContainerViewBase container, bool subscribe)
    {
        // Needs a container frame with a non-null LayoutItems list; otherwise the existing
        // children are left alone.
        if (container.ViewFrame is not ContainerViewFrame {LayoutItems: { } layoutItems})
        {
            Log.Warn("{0} has no container view frame with layout items, no children are provided",
                container.GetType());
            return;
        }

        // Each child is built on the thread pool in parallel; Task.WhenAll returns the results in
        // LayoutItems order, and children are never built in edit mode.
        ViewBase[] viewModels = await Task.WhenAll(
            layoutItems.Select(item => Task.Run(() =>
                ProvideInternalAsync(item, container, container.TabId, subscribe, false))));

        // Children are replaced at once and nulls dropped, so a child's index in Children can be
        // lower than its LayoutItems index; Initialize runs only after the list is filled.
        container.Children.Clear();
        container.Children.AddRange(viewModels.Where(v => v != null));
        container.Initialize();
    }

    /// <summary>
    /// Recursive and null-safe; removing a handler that was never attached has no effect, so it may
    /// be called on any view.
    /// </summary>
    private void UnsubscribeInternal(ViewBase viewBase)
    {
        if (viewBase?.LayoutItem != null)
        {
            viewBase.LayoutItem.PropertyChanged -= LayoutItemOnPropertyChanged;
        }
            
        if (viewBase is not ContainerViewBase containerViewBase)
        {
            return;
        }

        foreach (ViewBase view in containerViewBase.Children)
        {
            UnsubscribeInternal(view);
        }
    }

    /// <summary>
    /// Adds one more handler on every call, so a tree that may already be subscribed has its
    /// handlers taken off first, as RefreshCurrentViewAsync does.
    /// </summary>
    private void SubscribeInternal(ViewBase viewBase)
    {
        if (viewBase?.LayoutItem != null)
        {
            viewBase.LayoutItem.PropertyChanged += LayoutItemOnPropertyChanged;
        }

        if (viewBase is not ContainerViewBase containerViewBase)
        {
            return;
        }

        foreach (ViewBase view in containerViewBase.Children)
        {
            SubscribeInternal(view);
        }
    }

    /// <summary>
    /// Queued at ContextIdle priority and not awaited; CurrentView is read when the call runs, not
    /// when it is queued.
    /// </summary>
    private void RefreshPositions()
    {
        dispatcherService.BeginDispatchOnUIThread(
            () => CurrentView?.RefreshPositionAndSize(), 
            System.Windows.Threading.DispatcherPriority.ContextIdle);
    }

    /// <summary>
    /// A null camera gives null, which makes ReplaceAsync produce no view; otherwise a view group
    /// item holding a camera frame named after the camera.
    /// </summary>
    private static ViewGroupLayoutItem CreateCameraLayoutItem(CameraModel camera)
    {
        return camera is null
            ? null
            : new ViewGroupLayoutItem(
                new CameraViewFrame(camera.ServerId)
                {
                    Camera = camera,
                    Name = camera.Name
                }, 0);
    }

    /// <summary>
    /// Captures CurrentView first; after UpdateAsync, handlers are re-attached on the UI thread
    /// only if still subscribed and CurrentView is still that view, so a tree swapped or
    /// unsubscribed meanwhile is not touched.
    /// </summary>
    private async Task RefreshCurrentViewAsync()
    {
        ViewBase view = CurrentView;
        if (view is null)
        {
            return;
        }

        await UpdateAsync(view);

        await dispatcherService.DispatchOnUIThreadAsync(() =>
        {
            if (!isSubscribed || CurrentView != view)
            {
                return;
            }

            // Detaching before attaching avoids double handlers on kept views and reaches children
            // added by UpdateAsync.
            UnsubscribeInternal(CurrentView);
            SubscribeInternal(CurrentView);
        });

        // Positions and ViewUpdated follow even when the re-attach was skipped.
        RefreshPositions();

        ViewUpdated?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Only a change of ViewFrame on a watched layout item triggers a refresh, and only while a
    /// current view exists.
    /// </summary>
    private void LayoutItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(LayoutItem.ViewFrame) || CurrentView is null)
        {
            return;
        }

        // We run the refreshing through a throttler. The idea here is that as soon as we get multiple events in
        // a row, the throttler will ignore subsequent calls until it is done. This is to avoid recursive crashes
        // that happens when you run multiple sequences at once:

        // <- Sequence 1 refreshed CurrentView (RefreshCurrentViewAsync)
        //   <- View 1 of sequence 1 has a dwell time finish and triggers LayoutItemOnPropertyChanged
        //     <- Sequence 2 refreshes CurrentView before sequence 1 or 2 refreshes are done: CRASH!
        Throttler.RunAsync(RefreshCurrentViewAsync).CrashOnFaulted();

    }
    
    /// <summary>
    /// Any cache flush refreshes the current view through the same throttler.
    /// </summary>
    private void OnFlushPerformed(object sender, FlushPerformedEventArgs e)
    {
        if (CurrentView is null)
        {
            return;
        }
        Throttler.RunAsync(RefreshCurrentViewAsync).CrashOnFaulted();
    }
}
