/*
 * Hosts one child view inside a layout tile, replaces it when hotspot update events arrive, and
 * passes state such as quality, playback mode, selection and edit mode down to that child. A
 * static hotspot replaces the child with a newly provided view for each accepted update. A dynamic
 * hotspot merges each incoming item into a grid kept between a minimum and maximum cell count, and
 * tracks every item with a DynamicHotspotItemHandler; a loop started with the first handler
 * decrements the handlers' countdowns about once a second, and a handler's ReachedEndOfLife
 * removes its tile. While playback or child navigation is showing another view, live changes go to
 * savedLiveViewBase and are shown again once both states end. A SemaphoreSlim created in OnLoaded
 * and disposed in OnUnloaded serializes view changes, removals and action-stopped handling, and
 * handler countdowns captured on unload are resumed on the next load.
 */
namespace Client.Views.HotSpot;

#region Usings
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.UIDispatcher;
using Client.Application.Notifications;
using Client.Common;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Properties;
using Client.Views.Cameras;
using CameraViewModel = Client.Views.Cameras.CameraViewModel;
using Client.Views.Data;
using Client.Views.Grid;
using Client.Views.Map;
using Client.Views.Settings;
using Client.Views.Status;
using Client.Views.Tab;
using Client.Views.Tab.Playback;
using WindowsClientApi.Common;
using WindowsClientApi.Services;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;
using WindowsClientApi.Services.Views;
using WindowsClientApi.Streaming.MediaStreaming;
#endregion

/// <summary>
/// <inheritdoc cref="ViewBase" />
/// </summary>
public class HotSpotViewModel : ViewBase
{
    /// <summary>
    /// Valid range for the configured minimum and maximum cell counts; any configured value outside
    /// 1..144 falls back to these bounds.
    /// </summary>
    private const int MinimumAllowedCellCount = 1;
    private const int MaximumAllowedCellCount = 144;
    /// <summary>
    /// Fallback countdown used when a frame's countdown setting is negative or null; the timer loop
    /// decrements once per second, so it is fifteen ticks.
    /// </summary>
    private const int DefaultCountdown = 15;

    private readonly IHotSpotService hotSpotService;
    private readonly ILiveViewUserSettings liveViewUserSettings;
    private readonly IViewModelService viewModelService;
    private readonly IPlaybackService playbackService;
    private readonly IViewFacade viewFacade;
    private readonly IEventMessenger eventMessenger;
    private readonly INotificationService notificationService;
    private readonly IDispatcherService dispatcherService;

    /// <summary>
    /// Created in OnLoaded, disposed and nulled in OnUnloaded. Users copy it to a local first, so
    /// the instance they waited on is the one they release.
    /// </summary>
    private SemaphoreSlim semaphore;
    /// <summary>
    /// One handler per tracked dynamic item, matched by (Id, ServerId); additions and removals take
    /// dynamicHotspotItemHandlersSyncRoot.
    /// </summary>
    private readonly List<DynamicHotspotItemHandler> dynamicHotspotItemHandlers = [];
    /// <summary>
    /// Snapshot of each handler's remaining seconds, action id and ended flag, keyed by (id, server
    /// id). CaptureDynamicHotspotItemStates fills it on unload, and RestoreDynamicItemHandlers uses
    /// it and then clears it on load.
    /// </summary>
    private readonly Dictionary<(int, ServerId), (int SecondsUntilClose, string ActionId, bool ActionEnded)>
        dynamicHotspotItemStates
            = [];
    private readonly object dynamicHotspotItemHandlersSyncRoot = new();
    /// <summary>
    /// True until the first dynamic item is placed. While it is true, SetupDynamicViewAsync passes
    /// no current view to BuildDynamicViewAsync, so the first item replaces whatever was shown
    /// instead of merging with it.
    /// </summary>
    private bool isShowingInitialView;
    /// <summary>
    /// Limits the "hotspot full" notification to once per run of rejected items; it is reset
    /// whenever an item is accepted.
    /// </summary>
    private bool hasNotifiedHotspotIsFull;
    /// <summary>
    /// The live view kept aside while playback or child navigation shows a different view. Dynamic
    /// updates and removals go to it, and it is shown again when both states are false.
    /// </summary>
    private ViewBase savedLiveViewBase;
    /// <summary>
    /// Drives the countdown loop; a new one is created when a handler is added to an empty list,
    /// and it is cancelled when the list becomes empty again.
    /// </summary>
    private CancellationTokenSource dynamicHotspotItemTimerCancellationTokenSource;

    /// <summary>
    /// Only stores services and builds the quality menu. Event subscriptions, the semaphore and
    /// handler restoration wait for OnLoaded. isShowingInitialView starts true so the first dynamic
    /// item replaces the initial view.
    /// </summary>
    public HotSpotViewModel(
        LayoutItem layoutItem,
        ViewBase parent,
        Guid tabId,
        IHotSpotService hotSpotService,
        ILiveViewUserSettings liveViewUserSettings,
        IViewModelService viewModelService,
        IPlaybackService playbackService,
        IViewFacade viewFacade,
        IEventMessenger eventMessenger,
        INotificationService notificationService,
        IDispatcherService dispatcherService)
        : base(layoutItem, parent, tabId)
    {
        this.hotSpotService = hotSpotService;
        this.liveViewUserSettings = liveViewUserSettings;
        this.viewModelService = viewModelService;
        this.playbackService = playbackService;
        this.viewFacade = viewFacade;
        this.eventMessenger = eventMessenger;
        this.notificationService = notificationService;
        this.dispatcherService = dispatcherService;

        this.MenuItems.Add(this.AddQualityMenuItems());
        this.isShowingInitialView = true;
    }

    /// <summary>
    /// Null when the layout item is missing or its frame is not a hotspot frame. The settings below
    /// that use ?. then fall back to their defaults.
    /// </summary>
    public HotspotViewFrame ViewFrame => this.LayoutItem?.ViewFrame as HotspotViewFrame;

    /// <summary>
    /// The displayed child. After load it changes only through UpdateCurrentView, which also
    /// informs viewModelService and handles navigation of the outgoing and incoming children.
    /// </summary>
    public ViewBase CurrentViewModel
    {
        get => this.Get<ViewBase>();
        set => this.Set(value);
    }

    /// <summary>
    /// Pushed to the current child on set. UpdateCurrentView applies it again to each new child, so
    /// a swap keeps the chosen quality.
    /// </summary>
    public override QualityLevel ForcedQualityLevel
    {
        get => this.Get<QualityLevel>();
        set
        {
            this.Set(value);
            if (this.CurrentViewModel != null)
            {
                this.CurrentViewModel.ForcedQualityLevel = value;
            }
        }
    }

    /// <summary>
    /// Entering playback on a dynamic hotspot copies the live grid into savedLiveViewBase without
    /// awaiting, so the copy may arrive after this setter returns. Leaving playback shows the saved
    /// view again, but only if no child is still expanded.
    /// </summary>
    public override bool IsPlaybackMode
    {
        get => this.Get<bool>();
        set
        {
            this.Set(value);

            if (value && !this.IsChildNavigated && this.IsDynamicHotspot)
            {
                this.CopyViewAndUpdateHandlersAsync().CrashOnFaulted();
            }

            if (!value && !this.IsChildNavigated && this.IsDynamicHotspot && this.savedLiveViewBase != null)
            {
                this.UpdateCurrentView(this.savedLiveViewBase);
            }

            if (this.CurrentViewModel != null)
            {
                // Runs after any restore, so a view that was just shown again also receives the
                // new mode.
                this.CurrentViewModel.IsPlaybackMode = value;
            }
        }
    }

    /// <summary>
    /// Set from handlers' ViewExpandedChanged events. It works like IsPlaybackMode: outside
    /// playback, true copies the live view aside and false shows it again. Whichever of the two
    /// states ends last therefore restores the live view. Example: playback ends while a child is
    /// expanded, so nothing is restored; collapsing the child then restores it.
    /// </summary>
    public bool IsChildNavigated
    {
        get => this.Get<bool>();
        set
        {
            this.Set(value);

            if (value && !this.IsPlaybackMode)
            {
                this.CopyViewAndUpdateHandlersAsync().CrashOnFaulted();
            }

            if (!value && !this.IsPlaybackMode && this.savedLiveViewBase != null)
            {
                this.UpdateCurrentView(this.savedLiveViewBase);
            }
        }
    }

    /// <summary>
    /// Like PlayState, IsActive, IsSelected, HideCameraNames and IsEditMode below, this stores the
    /// value and pushes it to the current child. A child shown later receives only quality and,
    /// when it is not a grid, selection from UpdateCurrentView.
    /// </summary>
    public override bool IsInteractionDisabled
    {
        get => this.Get<bool>();
        set
        {
            this.Set(value);

            if (this.CurrentViewModel != null)
            {
                this.CurrentViewModel.IsInteractionDisabled = value;
            }
        }
    }

    public override ViewFramePlayState PlayState
    {
        get => this.Get<ViewFramePlayState>();
        set
        {
            this.Set(value);

            if (this.CurrentViewModel != null)
            {
                this.CurrentViewModel.PlayState = value;
            }
        }
    }

    public override bool IsActive
    {
        get => this.Get<bool>();
        set
        {
            this.Set(value);
            if (this.CurrentViewModel != null)
            {
                this.CurrentViewModel.IsActive = value;
            }
        }
    }

    public override bool IsSelected
    {
        get => this.Get<bool>();
        set
        {
            this.Set(value);

            if (this.CurrentViewModel != null)
            {
                this.CurrentViewModel.IsSelected = value;
            }
        }
    }

    public override bool HideCameraNames
    {
        get => this.Get<bool>();
        set
        {
            this.Set(value);

            if (this.CurrentViewModel != null)
            {
                this.CurrentViewModel.HideCameraNames = value;
            }
        }
    }

    public override bool IsEditMode
    {
        get => this.Get<bool>();
        set
        {
            this.Set(value);

            if (this.CurrentViewModel != null)
            {
                this.CurrentViewModel.IsEditMode = value;
            }
        }
    }

    /// <summary>
    /// Shown for an empty dynamic hotspot outside edit mode; ChangeCurrentViewModelAsync clears it
    /// on every update that gets past OnHotSpotUpdated.
    /// </summary>
    public bool IsShowingInfoText
    {
        get => this.Get<bool>();
        set => this.Set(value);
    }

    /// <summary>
    /// Taken from the child; UpdateCurrentView raises the change notification for it after every
    /// swap.
    /// </summary>
    public override bool IsContainingCameras => this.CurrentViewModel?.IsContainingCameras ?? false;

    public override int NumberOfCameras => this.CurrentViewModel?.NumberOfCameras ?? 0;

    public bool AllowHotkeyNavigation => this.ViewFrame?.AllowHotkeyNavigation ?? false;

    public bool IsDynamicHotspot => this.ViewFrame?.IsDynamicHotspot ?? false;

    /// <summary>
    /// Uses the configured minimum only when it is within 1..144 and not above the configured
    /// maximum; otherwise 1. Example: min 4 with max 2 gives 1, and min 4 with no maximum gives 4
    /// because the lifted comparison with null is false.
    /// </summary>
    private int MinimumCellCount =>
        this.ViewFrame.MinimumCellCount is >= MinimumAllowedCellCount and <= MaximumAllowedCellCount and var minCount && !(minCount > this.ViewFrame.MaximumCellCount)
            ? this.ViewFrame.MinimumCellCount.Value
            : MinimumAllowedCellCount;

    /// <summary>
    /// Uses the configured maximum only when it is within 1..144 and not below the configured
    /// minimum; otherwise 144. Example: min 6 with max 4 makes MinimumCellCount fall back to 1 (6
    /// &gt; 4) and MaximumCellCount to 144 (4 &lt; 6).
    /// </summary>
    private int MaximumCellCount =>
        this.ViewFrame.MaximumCellCount is >= MinimumAllowedCellCount and <= MaximumAllowedCellCount and var maxCount && !(maxCount < this.ViewFrame.MinimumCellCount)
            ? this.ViewFrame.MaximumCellCount.Value
            : MaximumAllowedCellCount;

    /// <summary>
    /// Zero or a positive value is used as is; a negative or null setting gives DefaultCountdown.
    /// Each new handler starts its removal countdown from this value.
    /// </summary>
    private int CountdownRemoveView =>
        this.ViewFrame.CountdownRemoveView is >= 0 and var times
            ? times
            : DefaultCountdown;

    /// <summary>
    /// Same rule for the visibility countdown handed to every handler, whether new or restored.
    /// </summary>
    private int CountdownVisibility =>
        this.ViewFrame?.CountdownVisibility is >= 0 and var visibilityTime
            ? visibilityTime
            : DefaultCountdown;

    private bool MuteIncomingAudio => this.ViewFrame?.MuteIncomingAudio ?? false;

    /// <summary>
    /// Static hotspots always accept manual clicks; dynamic ones only when the frame allows them.
    /// It is also true when ViewFrame is null, because null != true.
    /// </summary>
    private bool AllowManualClickNavigation => this.ViewFrame?.IsDynamicHotspot != true || this.ViewFrame.AllowManualClickNavigation;

    /// <summary>
    /// The base call uses its default argument, while the child receives the caller's initial flag.
    /// </summary>
    public override void OnNavigatedTo(bool initial = false)
    {
        base.OnNavigatedTo();
        this.CurrentViewModel?.OnNavigatedTo(initial);
    }

    public override void OnNavigatedFrom(bool initial = false)
    {
        base.OnNavigatedFrom();
        this.CurrentViewModel?.OnNavigatedFrom(initial);
    }

    public override void RefreshPositionAndSize(DispatcherPriority? dispatcherPriority = null)
    {
        base.RefreshPositionAndSize(dispatcherPriority);
        this.CurrentViewModel?.RefreshPositionAndSize(dispatcherPriority);
    }

    public override void EnsureSnapshot()
    {
        base.EnsureSnapshot();
        this.CurrentViewModel?.EnsureSnapshot();
    }

    /// <summary>
    /// Sets up what OnUnloaded tears down. The semaphore is recreated on every load because unload
    /// disposes it. The user's per-frame quality wins; Automatic defers to the layout item's
    /// quality, which LayoutItemOnPropertyChanged keeps following. Handlers are restored last, from
    /// the states captured on the previous unload.
    /// </summary>
    public override void OnLoaded()
    {
        base.OnLoaded();
        this.semaphore = new SemaphoreSlim(1, 1);
        var forcedQualityLevel = this.liveViewUserSettings.GetForcedQuality(this.ViewFrame);
        this.ForcedQualityLevel = forcedQualityLevel == QualityLevel.Automatic
            ? this.LayoutItem.ForcedQuality
            : forcedQualityLevel;
        this.LayoutItem.PropertyChanged += this.LayoutItemOnPropertyChanged;

        this.hotSpotService.HotspotUpdated += this.OnHotSpotUpdated;
        this.hotSpotService.HotspotLiveViewActionStopped += this.OnHotspotLiveViewActionStopped;
        this.playbackService.CameraSelectionChanged += this.OnCameraSelectionChanged;

        this.viewModelService.Subscribe();
        this.RestoreDynamicItemHandlers();
    }

    /// <summary>
    /// For a dynamic hotspot, actions still triggered on the server are replayed first, and if any
    /// exist the initial layout item is skipped. A child that already exists, for example one kept
    /// from an earlier load, is kept as is.
    /// </summary>
    public override async Task OnLoadedAsync()
    {
        await base.OnLoadedAsync();

        if (this.IsDynamicHotspot && await this.TryGetAndPublishTriggeredLiveViewActionsAsync())
        {
            Log.Debug(
                "Triggered live view actions found for dynamic hotspot, skipping initial layout item");
            return;
        }

        if (this.CurrentViewModel != null)
        {
            return;
        }

        // Showing the initial item leaves isShowingInitialView true, so the first dynamic update
        // replaces this view instead of adding to it.
        var hotspotLayoutItem = (this.LayoutItem.ViewFrame as HotspotViewFrame)?.InitialLayoutItem;
        if (hotspotLayoutItem == null)
        {
            // Dynamic hotspots start without any child views; show the info panel until the first
            // child is added. Don't show the info panel whilst in edit mode.
            this.IsShowingInfoText = !this.IsEditMode && this.IsDynamicHotspot;

            return;
        }

        this.CurrentViewModel =
            await this.viewModelService.ProvideAsync(hotspotLayoutItem, this, this.TabId);
    }

    /// <summary>
    /// States are captured before the handlers are disposed, because disposal clears the list they
    /// are read from. The semaphore is disposed last; operations still holding a local copy get
    /// ObjectDisposedException and swallow it.
    /// </summary>
    public override void OnUnloaded()
    {
        base.OnUnloaded();
        this.LayoutItem.PropertyChanged -= this.LayoutItemOnPropertyChanged;

        this.hotSpotService.HotspotUpdated -= this.OnHotSpotUpdated;
        this.hotSpotService.HotspotLiveViewActionStopped -= this.OnHotspotLiveViewActionStopped;
        this.playbackService.CameraSelectionChanged -= this.OnCameraSelectionChanged;

        this.viewModelService.Unsubscribe();

        this.CaptureDynamicHotspotItemStates();
        this.DisposeAllHotspotItemHandlers();

        this.semaphore?.Dispose();
        this.semaphore = null;
    }

    /// <summary>
    /// Asks the server for live view actions still triggered for this hotspot within its parent
    /// grid, and publishes each one again as a LiveViewRemoteEventArgs flagged IsRestoredAction.
    /// Returns true only if at least one action was published. A missing parent id or a non-fatal
    /// request failure returns false, so the caller falls back to the initial item.
    /// </summary>
    private async Task<bool> TryGetAndPublishTriggeredLiveViewActionsAsync()
    {
        if (this.LayoutItem?.ParentId is not { } parentGridId)
        {
            Log.Debug("Failed to retrieve triggered live view actions for dynamic hotspot, no parent grid id found");
            return false;
        }

        IReadOnlyList<TriggeredLiveViewActionDto> triggeredLiveViewActions;
        try
        {
            triggeredLiveViewActions = await this.viewFacade.GetLiveViewActionForHotspotAsync(
                new IdDto((Guid)this.LayoutItem.ServerId, parentGridId),
                CancellationToken.None);
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Failed to retrieve triggered live view actions for dynamic hotspot: {ex.Message}");
            return false;
        }

        foreach (var action in triggeredLiveViewActions)
        {
            var liveViewRemoteEventArgs = new LiveViewRemoteEventArgs(
                action.CameraId,
                action.ViewId,
                action.BringToFront,
                action.HotspotViewId,
                action.ActionId.ToString(CultureInfo.InvariantCulture),
                action.ServerId)
            {
                IsRestoredAction = true,
            };
            this.eventMessenger.Publish(liveViewRemoteEventArgs);
        }

        return triggeredLiveViewActions.Count > 0;
    }

    /// <summary>
    /// Serialized by the semaphore. A dynamic hotspot merges the item through
    /// SetupDynamicViewAsync, where null means the item was refreshed in place, rejected or
    /// untrackable, then registers handlers and, for grids, applies muting and turns off map
    /// navigation. A static hotspot simply provides a new view. The result is either kept aside in
    /// savedLiveViewBase or shown.
    /// </summary>
    private async Task ChangeCurrentViewModelAsync(HotSpotEventArgs e)
    {
        // Kept in a local so the finally block releases the instance that was awaited, even if
        // OnUnloaded nulls the field in the meantime.
        var semaphore = this.semaphore;
        try
        {
            // This is important to (internally) avoid running this method concurrently, since it
            // is called often and since we await on many things. If you remove this
            // SemaphoreSlim, you will see exceptions around updating the "LayoutItems" collection
            // and the count of it.
            if (semaphore == null)
            {
                return;
            }

            await semaphore.WaitAsync();

            // Cleared before the null check, so even an event without a layout item hides the info
            // panel.
            this.IsShowingInfoText = false;
            if (e?.LayoutItem is not { } item)
            {
                return;
            }

            ViewBase view;
            if (this.IsDynamicHotspot)
            {
                view = await this.SetupDynamicViewAsync(item, e.ActionId);
                if (view == null)
                {
                    return;
                }

                // Handlers are attached before muting and map changes; all of these work on the
                // grid's children as they are at this point.
                this.SetDynamicItemHandler(item, view, e.ActionId);
                if (view is GridViewModel grid)
                {
                    if (this.MuteIncomingAudio)
                    {
                        this.MuteAudio(grid);
                    }
                    DisableMapItemNavigation(grid);
                }
            }
            else
            {
                view = await this.viewModelService.ProvideAsync(item, this, this.TabId);
            }

            if (view == null)
            {
                return;
            }

            if ((this.IsPlaybackMode || this.IsChildNavigated) && this.IsDynamicHotspot)
            {
                // In a dynamic hotspot we need to save the live view when in playback mode or
                // child navigated, otherwise it won't be shown at all when we go back to live
                // mode because this.CurrentViewModel has been replaced by the playback view.
                this.savedLiveViewBase = view;
                return;
            }

            this.UpdateCurrentView(view);
        }
        catch (ObjectDisposedException)
        {
            // The semaphore may already be disposed, for example if the hotspot is deleted
            // right after a camera was added to it.
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Error($"Failed to change current view model in hotspot: {ex}");
        }
        finally
        {
            try
            {
                // Runs even after the early returns; releasing a semaphore disposed by OnUnloaded
                // throws ObjectDisposedException, which is ignored.
                semaphore?.Release();
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }

    /// <summary>
    /// Chooses the grid that live updates go to: the saved live view during playback or child
    /// navigation, otherwise the displayed child. If the incoming item already has a handler and is
    /// still in that grid, nothing is rebuilt: the handler takes the new action id, its countdown
    /// restarts, and null stops the caller. Example: camera 7 on server A arriving twice within the
    /// countdown restarts its timer instead of adding a second tile.
    /// </summary>
    private async Task<ViewBase> SetupDynamicViewAsync(LayoutItem item, string actionId)
    {
        var view = this.IsPlaybackMode || this.IsChildNavigated
            ? this.savedLiveViewBase
            : this.CurrentViewModel;
        // Items without an id or server id cannot be matched to handlers, so they are dropped.
        var (viewId, serverId) = GetViewIdentifiers(item);
        if (viewId == 0 || serverId == ServerId.Empty)
        {
            return null;
        }
        var hotspotItemHandler = this.dynamicHotspotItemHandlers.FirstOrDefault(t =>
                t.Id == viewId
                && t.ServerId == serverId);
        if (hotspotItemHandler != null && ItemExistInView(hotspotItemHandler.Id, hotspotItemHandler.ServerId, view))
        {
            hotspotItemHandler.ActionId = actionId;
            hotspotItemHandler.ResetCountdown(this.CountdownRemoveView);
            return null;
        }
        
        // A handler whose item is no longer in the grid is discarded, so the rebuilt grid gets a
        // fresh handler with a full countdown.
        if (hotspotItemHandler != null)
        {
            this.DisposeDynamicHotspotItemHandler(hotspotItemHandler);
        }
        var updatedView = await this.BuildDynamicViewAsync(this.isShowingInitialView ? null : view, item);
        this.isShowingInitialView = false;

        return updatedView;
    }

    /// <summary>
    /// Checks only the direct children of a grid that have a frame; a view that is not a grid never
    /// counts as containing the item.
    /// </summary>
    private static bool ItemExistInView(int itemId, ServerId itemServerId, ViewBase view)
    {
        if (view is not GridViewModel grid)
        {
            return false;
        }
        var itemsInView = grid.Children.Where(child => child.ViewFrame != null);
        foreach (var item in itemsInView)
        {
            var (itemsId, itemsServerId) = GetViewIdentifiers(item);
            if (itemsId == itemId && itemsServerId == itemServerId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Walks nested containers depth first and skips maps. It sets IsMuted to MuteIncomingAudio,
    /// which is true whenever this runs.
    /// </summary>
    private void MuteAudio(ContainerViewBase containerView)
    {
        foreach (var child in containerView.Children)
        {
            if (child is MapViewModel)
            {
                continue;
            }
            if (child is CameraViewModel camera)
            {
                camera.ViewFrame.IsMuted = this.MuteIncomingAudio;
                continue;
            }
            if (child is ContainerViewBase childContainer)
            {
                this.MuteAudio(childContainer);
            }
        }
    }
    
    /// <summary>
    /// Recursive: maps at any depth inside nested containers get navigation turned off.
    /// </summary>
    private static void DisableMapItemNavigation(ContainerViewBase containerView)
    {
        foreach (var child in containerView.Children)
        {
            if (child is MapViewModel map)
            {
                map.IsNavigationEnabled = false;
                continue;
            }
            if (child is ContainerViewBase childContainer)
            {
                DisableMapItemNavigation(childContainer);
            }
        }
    }
    
    /// <summary>
    /// Builds a new view from the current child's frames so the live layout survives while
    /// CurrentViewModel shows something else, then points the handlers at the copy's children. It
    /// catches its own non-fatal errors because its callers do not await it.
    /// </summary>
    private async Task CopyViewAndUpdateHandlersAsync()
    {
        try
        {
            if (this.CurrentViewModel == null)
            {
                return;
            }
            this.savedLiveViewBase = await this.CopyViewAsync(this.CurrentViewModel);
            if (this.savedLiveViewBase != null)
            {
                this.UpdateDynamicItemHandlers(this.savedLiveViewBase);
            }
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Failed to copy view and update dynamic item handlers: {ex}");
        }
    }

    /// <summary>
    /// For each tracked child of the new grid, the child matching the incoming item gets a new
    /// handler with a full countdown. Every other child's existing handler is pointed at the child
    /// instance in this grid, because a rebuilt grid holds new child objects. Views that are not
    /// grids get no handlers.
    /// </summary>
    private void SetDynamicItemHandler(LayoutItem item, ViewBase view, string actionId)
    {
        var (viewId, serverId) = GetViewIdentifiers(item);
        if (view is not GridViewModel grid)
        {
            return;
        }
        
        var itemsInView = grid.Children.Where(viewBase => viewBase.ViewFrame != null);
        foreach (var childView in itemsInView)
        {
            var (childViewId, childServerId) = GetViewIdentifiers(childView);
            if (childViewId == 0 || childServerId == ServerId.Empty)
            {
                continue;
            }
            if (childViewId == viewId && childServerId == serverId)
            {
                this.CreateAndAddItemHandler(viewId, serverId, actionId, childView);
                continue;
            }
            this.UpdateExistingItemHandler(childViewId, childServerId, childView);
        }
    }

    /// <summary>
    /// Camera frames are identified by the camera's id and server, other frames by their own.
    /// Anything missing gives (0, Empty), which callers treat as untrackable.
    /// </summary>
    private static (int Id, ServerId ServerId) GetViewIdentifiers(LayoutItem item)
    {
        if (item == null)
        {
            return (0, ServerId.Empty);
        }
        return item.ViewFrame is CameraViewFrame camera
            ? (camera.Camera?.Id ?? 0, camera.Camera?.ServerId ?? ServerId.Empty)
            : (item.ViewFrame?.Id ?? 0, item.ViewFrame?.ServerId ?? ServerId.Empty);
    }
    
    /// <summary>
    /// Must give the same pair as the LayoutItem overload, because handlers created from a layout
    /// item are later matched against child views through this one.
    /// </summary>
    private static (int Id, ServerId ServerId) GetViewIdentifiers(ViewBase viewBase)
    {
        if (viewBase == null)
        {
            return (0, ServerId.Empty);
        }
        return viewBase is CameraViewModel camera
            ? (camera.ViewFrame.CameraId ?? 0, camera.ViewFrame.CameraServerId)
            : (viewBase.ViewFrame?.Id ?? 0, viewBase.ViewFrame?.ServerId ?? ServerId.Empty);
    }

    /// <summary>
    /// Starts from the full CountdownRemoveView. Both subscriptions are removed again in
    /// DisposeDynamicHotspotItemHandler or DisposeAllHotspotItemHandlers.
    /// </summary>
    private void CreateAndAddItemHandler(int viewId, ServerId serverId, string actionId, ViewBase viewBase)
    {
        var hotspotItemHandler = new DynamicHotspotItemHandler(viewId, serverId, this.CountdownRemoveView, viewBase, actionId, this.CountdownVisibility);
        hotspotItemHandler.ReachedEndOfLife += this.OnViewItemTimeOut;
        hotspotItemHandler.ViewExpandedChanged += this.OnViewExpandedChanged;
        this.AddDynamicHotspotItem(hotspotItemHandler);
    }
    
    /// <summary>
    /// Only the view reference changes; the handler's countdown, action id and ended flag stay as
    /// they were.
    /// </summary>
    private void UpdateExistingItemHandler(int viewId, ServerId serverId, ViewBase viewBase)
    {
        var hotspotItemHandler = this.dynamicHotspotItemHandlers.FirstOrDefault(t =>
            t.Id == viewId
            && t.ServerId == serverId);
        if (hotspotItemHandler == null || viewBase == null)
        {
            return;
        }
        hotspotItemHandler.View = viewBase;
    }

    /// <summary>
    /// The timer loop is started when the list goes from empty to its first handler. Starting it
    /// before the Add is harmless because the loop reads the list again on every tick.
    /// </summary>
    private void AddDynamicHotspotItem(DynamicHotspotItemHandler itemHandler)
    {
        if (this.dynamicHotspotItemHandlers.Count == 0)
        {
            this.dynamicHotspotItemTimerCancellationTokenSource = new();
            this.DynamicHotspotItemTimerLoopAsync(this.dynamicHotspotItemTimerCancellationTokenSource.Token).CrashOnFaulted();
        }
        lock (this.dynamicHotspotItemHandlersSyncRoot)
        {
            Log.Debug("Current active dynamic items:");
            this.LogDynamicItemHandlers();
            this.dynamicHotspotItemHandlers.Add(itemHandler);
            this.LogDynamicItemHandler(itemHandler, "Added dynamic item");
        }
    }

    /// <summary>
    /// Removal of the tile runs without being awaited and waits on the semaphore, while the handler
    /// is unsubscribed and disposed right away. The catch only sees exceptions thrown before the
    /// task's first await.
    /// </summary>
    private void OnViewItemTimeOut(object sender, EventArgs e)
    {
        if (sender is not DynamicHotspotItemHandler itemHandler)
        {
            return;
        }
        try
        {
            this.RemoveItemFromViewAsync(itemHandler.Id, itemHandler.ServerId).CrashOnFaulted();
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Error($"Failed to remove item from view: {ex}");
        }
        this.DisposeDynamicHotspotItemHandler(itemHandler);
    }

    /// <summary>
    /// Unsubscribes first, then removes and disposes under the lock. When the last handler goes the
    /// timer loop is cancelled, and a cancel on a source already disposed by unload is ignored.
    /// </summary>
    private void DisposeDynamicHotspotItemHandler(DynamicHotspotItemHandler itemHandler)
    {
        if (itemHandler == null)
        {
            return;
        }
        itemHandler.ReachedEndOfLife -= this.OnViewItemTimeOut;
        itemHandler.ViewExpandedChanged -= this.OnViewExpandedChanged;

        lock (this.dynamicHotspotItemHandlersSyncRoot)
        {
            this.dynamicHotspotItemHandlers.Remove(itemHandler);
            itemHandler.Dispose();
            if (this.dynamicHotspotItemHandlers.Count == 0)
            {
                try
                {
                    this.dynamicHotspotItemTimerCancellationTokenSource?.Cancel();
                }
                catch (ObjectDisposedException)
                {
                }
            }
            this.LogDynamicItemHandlers();
        }
    }

    /// <summary>
    /// Used on unload: disposes every handler, clears the list, stops the loop and nulls the token
    /// source, so a later add creates a new one.
    /// </summary>
    private void DisposeAllHotspotItemHandlers()
    {
        foreach (var hotspotItemHandler in this.dynamicHotspotItemHandlers)
        {
            hotspotItemHandler.ReachedEndOfLife -= this.OnViewItemTimeOut;
            hotspotItemHandler.ViewExpandedChanged -= this.OnViewExpandedChanged;
            hotspotItemHandler.Dispose();
        }

        lock (this.dynamicHotspotItemHandlersSyncRoot)
        {
            this.dynamicHotspotItemHandlers.Clear();
            this.LogDynamicItemHandlers();
        }

        try
        {
            this.dynamicHotspotItemTimerCancellationTokenSource?.Cancel();
            this.dynamicHotspotItemTimerCancellationTokenSource?.Dispose();
        }
        finally
        {
            this.dynamicHotspotItemTimerCancellationTokenSource = null;
        }
    }

    /// <summary>
    /// Replaces the previous snapshot with one entry per live handler; two handlers with the same
    /// id and server would leave only the later one's state.
    /// </summary>
    private void CaptureDynamicHotspotItemStates()
    {
        lock (this.dynamicHotspotItemHandlersSyncRoot)
        {
            this.dynamicHotspotItemStates.Clear();
            foreach (var itemHandler in this.dynamicHotspotItemHandlers)
            {
                this.dynamicHotspotItemStates[(
                        itemHandler.Id,
                        itemHandler.ServerId)]
                    = (itemHandler.SecondsUntilClose, itemHandler.ActionId, itemHandler.ActionEnded);
            }
        }
    }

    /// <summary>
    /// Runs only for a dynamic hotspot that has no live handlers and has a saved snapshot. Handlers
    /// are recreated only for grid children that still match a saved key, resuming their remaining
    /// seconds, action id and ended flag instead of a full countdown. States without a matching
    /// child are dropped when the snapshot is cleared.
    /// </summary>
    private void RestoreDynamicItemHandlers()
    {
        if (!this.IsDynamicHotspot
            || this.dynamicHotspotItemHandlers.Any()
            || this.dynamicHotspotItemStates.Count == 0)
        {
            return;
        }

        // Picks the grid that holds the live items. If that view is not a grid, the method returns
        // before clearing, so the snapshot stays for a later call.
        if (this.IsPlaybackMode || this.IsChildNavigated)
        {
            if (this.savedLiveViewBase is not GridViewModel savedLiveViewBase)
            {
                return;
            }
            foreach (var viewBase in savedLiveViewBase.Children.Where(child => child.ViewFrame != null))
            {
                var (viewId, serverId) = GetViewIdentifiers(viewBase);
                if (viewId == 0 || serverId == ServerId.Empty)
                {
                    continue;
                }
                if (this.dynamicHotspotItemStates.TryGetValue((viewId, serverId), out var state))
                {
                    var itemHandler = new DynamicHotspotItemHandler(viewId, serverId, state.SecondsUntilClose, viewBase, state.ActionId, this.CountdownVisibility);
                    itemHandler.ActionEnded = state.ActionEnded;
                    itemHandler.ReachedEndOfLife += this.OnViewItemTimeOut;
                    itemHandler.ViewExpandedChanged += this.OnViewExpandedChanged;
                    this.AddDynamicHotspotItem(itemHandler);
                }
            }
        }
        else
        {
            if (this.CurrentViewModel is not GridViewModel currentViewModel)
            {
                return;
            }
            foreach (var viewBase in currentViewModel.Children.Where(child => child.ViewFrame != null))
            {
                var (viewId, serverId) = GetViewIdentifiers(viewBase);
                if (viewId == 0 || serverId == ServerId.Empty)
                {
                    continue;
                }
                if (this.dynamicHotspotItemStates.TryGetValue((viewId, serverId), out var state))
                {
                    var itemHandler = new DynamicHotspotItemHandler(viewId, serverId, state.SecondsUntilClose, viewBase, state.ActionId, this.CountdownVisibility);
                    itemHandler.ActionEnded = state.ActionEnded;
                    itemHandler.ReachedEndOfLife += this.OnViewItemTimeOut;
                    itemHandler.ViewExpandedChanged += this.OnViewExpandedChanged;
                    this.AddDynamicHotspotItem(itemHandler);
                }
            }
        }

        this.dynamicHotspotItemStates.Clear();
    }
    
    /// <summary>
    /// Expanding or collapsing a tracked view switches IsChildNavigated, which copies the live view
    /// aside or shows it again.
    /// </summary>
    private void OnViewExpandedChanged(object sender, Telvonex.Core.Threading.EventArgs<bool> e)
    {
        this.IsChildNavigated = e.Data;
    }

    /// <summary>
    /// Serialized with view changes and works on the live grid, whether saved or displayed. When a
    /// rebuilt view comes back, handlers are pointed at its children and the view is kept aside or
    /// shown, as in ChangeCurrentViewModelAsync. A null result leaves the in-place replacement as
    /// the only change.
    /// </summary>
    private async Task RemoveItemFromViewAsync(int viewId, ServerId serverId)
    {
        var semaphore = this.semaphore;
        try
        {
            if (semaphore == null)
            {
                return;
            }

            await semaphore.WaitAsync();

            var view = this.IsPlaybackMode || this.IsChildNavigated ? this.savedLiveViewBase : this.CurrentViewModel;
            var updatedView = await this.RemoveItemFromViewInternalAsync(viewId, serverId, view);
            if (updatedView != null)
            {
                this.UpdateDynamicItemHandlers(updatedView);

                if (this.IsPlaybackMode || this.IsChildNavigated)
                {
                    this.savedLiveViewBase = updatedView;
                    return;
                }

                this.UpdateCurrentView(updatedView);
            }
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Failed to remove item from view {ex}");
        }
        finally
        {
            try
            {
                semaphore?.Release();
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }

    /// <summary>
    /// The outgoing child is navigated from only when it differs from the new one and both it and
    /// this hotspot are navigated to. The new child is navigated to only if it is not already, so
    /// neither receives a double call.
    /// </summary>
    private void UpdateCurrentView(ViewBase newView)
    {
        var oldCurrentView = this.CurrentViewModel;
        if (this.IsNavigatedTo
            && oldCurrentView != null
            && oldCurrentView != newView
            && oldCurrentView.IsNavigatedTo)
        {
            oldCurrentView.OnNavigatedFrom();
        }

        this.CurrentViewModel = newView;
        this.viewModelService.ChangeCurrentView(this.CurrentViewModel);
        if (this.CurrentViewModel != null)
        {
            this.CurrentViewModel.ForcedQualityLevel = this.ForcedQualityLevel;

            // To cover special case of transitioning from a (stretched) grid with a single child camera view  to a (scaled) single camera view
            // where GridViewModel.SelectedChild should not influence CameraViewModel.LayoutItem.IsSelected (child of grid is considered selected)
            if (this.CurrentViewModel is not GridViewModel)
            {
                this.CurrentViewModel.IsSelected = this.IsSelected;
            }

            if (this.IsNavigatedTo && !this.CurrentViewModel.IsNavigatedTo)
            {
                this.CurrentViewModel.OnNavigatedTo();
            }
        }

        this.RefreshProperty("IsContainingCameras");
    }

    /// <summary>
    /// Returns the grid to show, or null when the hotspot is full. With no current view, the grid
    /// holds only the incoming frame. A grid with an empty cell has the item placed into that cell
    /// in place. A grid without one gets all its frames plus the incoming one, and a single view
    /// becomes it plus the incoming one. Example: a full 4-cell grid with maximum 4 gives 5 frames,
    /// so null and a one-time notification.
    /// </summary>
    private async Task<ViewBase> BuildDynamicViewAsync(ViewBase currentView, LayoutItem incomingItem)
    {
        var viewFrames = new List<ViewFrame>();
        if (currentView == null)
        {
            viewFrames.Add(incomingItem.ViewFrame);
        }
        else if (currentView is GridViewModel grid)
        {
            // Empty cells are children without a frame, left by padding or by removal.
            var emptyView = grid.Children.FirstOrDefault(child => child?.ViewFrame == null);
            if (emptyView != null)
            {
                var viewBase = await this.viewModelService.ProvideAsync(incomingItem, this, this.TabId);
                var replaceData = new ReplaceData(emptyView, viewBase);
                await this.viewModelService.ReplaceAsync(replaceData);

                // The cell was filled in place. If the grid is still below MinimumCellCount, its
                // frames, now including the incoming one, are rebuilt and padded below.
                if (grid.Children.Count() >= this.MinimumCellCount)
                {
                    this.hasNotifiedHotspotIsFull = false;
                    return currentView;
                }

                viewFrames.AddRange(
                    grid.Children.Select(c => c.ViewFrame));
            }
            else
            {
                viewFrames.AddRange(
                    grid.Children.Select(c => c.ViewFrame));
                viewFrames.Add(incomingItem.ViewFrame);
            }
        }
        else
        {
            viewFrames.Add(currentView.ViewFrame);
            viewFrames.Add(incomingItem.ViewFrame);
        }

        // Checked before padding, so only real frames and empty cells already in the grid count
        // toward the maximum.
        if (viewFrames.Count > this.MaximumCellCount)
        {
            Log.Debug($"Ignoring hotspot update, the dynamic hotspot already shows the maximum of {this.MaximumCellCount} views.");

            if (!this.hasNotifiedHotspotIsFull)
            {
                this.hasNotifiedHotspotIsFull = true;
                this.ShowNotification(
                    Resources.DynamicHotspotFullTitle,
                    string.Format(CultureInfo.CurrentCulture, Resources.DynamicHotspotFullDescription, this.MaximumCellCount));
            }

            return null;
        }

        this.hasNotifiedHotspotIsFull = false;

        // Fill with empty grid items, up to MinimumCellCount
        if (viewFrames.Count < this.MinimumCellCount)
        {
            // Example: MinimumCellCount 4 with 2 frames adds 2 null frames, which become empty
            // cells in the new grid.
            var missingItemCount = this.MinimumCellCount - viewFrames.Count;
            viewFrames.AddRange(Enumerable.Repeat<ViewFrame>(null, missingItemCount));
        }

        return await this.viewModelService.ProvideAsync(
            ViewFrameCreator.CreateLayoutItem(incomingItem.ServerId, viewFrames),
            this, this.TabId);
    }

    /// <summary>
    /// Builds a new view from the same frames, with empty cells kept as null frames, under an empty
    /// server id. The copy holds new child instances, so handlers must be pointed at them
    /// afterwards.
    /// </summary>
    private async Task<ViewBase> CopyViewAsync(ViewBase fromView)
    {
        var viewFrames = new List<ViewFrame>();
        if (fromView is GridViewModel grid)
        {
            viewFrames = grid.Children
                .Select(c => c.ViewFrame)
                .ToList();
        }
        else
        {
            viewFrames.Add(fromView.ViewFrame);
        }

        return await this.viewModelService.ProvideAsync(
            ViewFrameCreator.CreateLayoutItem(ServerId.Empty, viewFrames),
            this, this.TabId);
    }
    
    /// <summary>
    /// Replaces the matching tile with an empty StatusViewModel in place, then shrinks the grid
    /// only when it has more than MinimumCellCount children, by building a new grid from the
    /// remaining framed children. Returns null to keep the in-place grid when the view is not a
    /// grid, when nothing framed is left, or when shrinking does not apply. Example: minimum 4 with
    /// 4 children keeps the emptied cell as a placeholder.
    /// </summary>
    private async Task<ViewBase> RemoveItemFromViewInternalAsync(int viewIdOfTheViewTobeRemoved, ServerId serverIdOfTheViewToBeRemoved, ViewBase currentView)
    {
        ViewBase viewToBeRemoved = null;
        foreach (var view in (currentView as GridViewModel)?.Children.Where(c => c.ViewFrame != null) ?? Enumerable.Empty<ViewBase>())
        {
            var (viewId, serverId) = GetViewIdentifiers(view);
            if (viewId != viewIdOfTheViewTobeRemoved || serverId != serverIdOfTheViewToBeRemoved)
            {
                continue;
            }
            viewToBeRemoved = view;
            break;
        }
        var replaceData = new ReplaceData(viewToBeRemoved, new StatusViewModel(new GridLayoutItem(null, null, ServerId.Empty), currentView, this.TabId));
        await this.viewModelService.ReplaceAsync(replaceData);

        if (currentView is not GridViewModel grid)
        {
            return null;
        }

        if (grid.Children.Count() <= this.MinimumCellCount)
        {
            return null;
        }

        var viewFrames = new List<ViewFrame>();
        viewFrames.AddRange(
            grid.Children.Where(c => c.ViewFrame != null)
                .Select(c => c.ViewFrame));
        if (!viewFrames.Any())
        {
            return null;
        }

        var updatedView =
            await this.viewModelService.ProvideAsync(
                ViewFrameCreator.CreateLayoutItem(currentView.ViewFrame.ServerId, viewFrames), this, this.TabId);
        if (updatedView is not GridViewModel updatedGrid)
        {
            return null;
        }

        // A rebuild that keeps the old cell count or drops below the minimum is not used, and the
        // in-place grid stays.
        if (updatedGrid.Children.Count() == grid.Children.Count() || updatedGrid.Children.Count() < this.MinimumCellCount)
        {
            return null;
        }
        return updatedView;
    }
    
    /// <summary>
    /// Points each handler at the framed child of this grid with the same ids; handlers without a
    /// match keep their old view.
    /// </summary>
    private void UpdateDynamicItemHandlers(ViewBase currentView)
    {
        if (currentView is not GridViewModel currentViewModel)
        {
            return;
        }
        foreach (var handler in this.dynamicHotspotItemHandlers)
        {
            ViewBase viewBase = null;
            foreach (var child in currentViewModel.Children.Where(c => c.ViewFrame != null))
            {
                var (viewId, serverId) = GetViewIdentifiers(child);
                if (viewId != handler.Id || serverId != handler.ServerId)
                {
                    continue;
                }
                viewBase = child;
                break;
            }
            if (viewBase == null)
            {
                continue;
            }
            handler.View = viewBase;
        }
    }

    /// <summary>
    /// Ticks about once a second: it copies the list so removals during a tick do not break the
    /// enumeration, decrements the handlers that allow it, then waits. Cancelling the token ends
    /// the loop quietly, including during the delay.
    /// </summary>
    private async Task DynamicHotspotItemTimerLoopAsync(CancellationToken ct)
    {
        try
        {
            while (!ct.IsCancellationRequested)
            {
                var items = this.dynamicHotspotItemHandlers.ToList().Where(itemHandler => itemHandler.CanDecrement);
                foreach (var hotspotItemHandler in items)
                {
                    hotspotItemHandler.DecrementCountdown();
                }
                await Task.Delay(1000, ct);
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Dynamic hotspot timer loop exited with failure: {ex}");
        }
    }

    /// <summary>
    /// Each entry's checked state is read from ForcedQualityLevel whenever it is needed, so it
    /// shows changes from any source.
    /// </summary>
    private MenuItemViewModel AddQualityMenuItems()
    {
        return new MenuItemViewModel(Resources.Quality_Group, null)
        {
            Items =
            {
                this.CreateQualityMenuItem(Resources.Automatic, UserInteractionTelemetryResources.StreamingProfileAutomatic, QualityLevel.Automatic),
                this.CreateQualityMenuItem(Resources.Quality_High, UserInteractionTelemetryResources.StreamingProfileHigh, QualityLevel.High),
                this.CreateQualityMenuItem(Resources.Quality_Medium, UserInteractionTelemetryResources.StreamingProfileMedium, QualityLevel.Medium),
                this.CreateQualityMenuItem(Resources.Quality_Low, UserInteractionTelemetryResources.StreamingProfileLow, QualityLevel.Low),
            },
        };
    }

    private MenuItemViewModel CreateQualityMenuItem(string title, string telemetryName, QualityLevel quality)
    {
        // Selecting an entry calls StreamingProfileHelper with this view model and the user
        // settings instead of setting ForcedQualityLevel directly.
        return new MenuItemViewModel(title, telemetryName, o => { StreamingProfileHelper.SetForcedQuality(this, quality, this.liveViewUserSettings); })
        {
            IsCheckedFunc = () => this.ForcedQualityLevel == quality,
        };
    }

    /// <summary>
    /// Deselects this hotspot when it shows a single camera that is not in the event's camera list;
    /// grids and other child views are left alone.
    /// </summary>
    private void OnCameraSelectionChanged(object sender, CameraSelectionEventArgs e)
    {
        if (this.CurrentViewModel is CameraViewModel cameraViewModel
            && !e.Cameras.Contains(cameraViewModel.ViewFrame?.Camera)
            && this.IsSelected)
        {
            this.IsSelected = false;
        }
    }

    /// <summary>
    /// Filters run in order before any view change: edit mode, another parent, circular nesting, a
    /// disallowed source, a repeat of the current view (static only), then a mode mismatch (static
    /// only). Only events that pass them all reach ChangeCurrentViewModelAsync.
    /// </summary>
    private void OnHotSpotUpdated(object sender, HotSpotEventArgs e)
    {
        if (this.IsEditMode)
        {
            // When in editmode we don't want to handle hotspot updates (which might be our own modifications through the arrows)
            return;
        }

        // Events without a parent id are accepted by any hotspot.
        if (e.ParentViewId != null && !this.IsSameParent(e.ParentViewId))
        {
            return;
        }

        var incomingViewFrame = e.LayoutItem?.ViewFrame;

        // Guard against circular references, which causes the tile to be dropped (and notification showed to the user) - in all
        // cases since it is indeed a faulty configuration to go back to a tile that previously has been navigated from.
        if (this.WouldNestSelf(incomingViewFrame))
        {
            // Restored actions replayed at load skip the notification; the update is still
            // dropped.
            if (!e.IsRestoredAction)
            {
                this.ShowNotification(
                    Resources.DynamicHotspotCircularReferenceTitle,
                    string.Format(CultureInfo.CurrentCulture, Resources.DynamicHotspotCircularReferenceDescription, incomingViewFrame.Name));
            }
            return;
        }

        // Hotkey events are dropped when hotkey navigation is off, manual clicks when
        // AllowManualClickNavigation is false; every other source passes.
        switch (e.HotspotSource)
        {
            case HotspotSource.Hotkey when !this.AllowHotkeyNavigation:
            case HotspotSource.ManualClick when !this.AllowManualClickNavigation:
                return;
        }

        if (!this.IsDynamicHotspot // Dynamic hotspot doesn't care about double updates
            && this.IsSameViewFrameAsCurrentViewFrame(e.LayoutItem?.ViewFrame))
        {
            // Prevent double updates (first from LiveViewService etc., then from the actual navigation from child item)
            if (this.CurrentViewModel?.LayoutItem is GridLayoutItem gridLayoutItem
                && e.LayoutItem is GridLayoutItem newGridLayoutItem
                && gridLayoutItem.PresetName != newGridLayoutItem.PresetName)
            {
                // if preset is specified, we should apply even if parent view is same
            }
            else
            {
                return;
            }
        }

        if (this.IsPlaybackMode != e.IsPlaybackMode && !this.IsDynamicHotspot)
        {
            // Dynamic hotspot adds or removes a view during navigation from a child tile and needs to get information about
            // child tiles when in playback mode; otherwise ignore events that were not meant for us
            // (e.g. should only move to playback view when current view is playback view and vice versa)
            return;
        }

        // Not awaited; the semaphore inside keeps overlapping updates from running at the same
        // time.
        this.ChangeCurrentViewModelAsync(e).CrashOnFaulted();
    }

    private bool IsSameViewFrameAsCurrentViewFrame(ViewFrame viewFrame)
    {
        return this.CurrentViewModel?.LayoutItem?.ViewFrame?.IsSameViewFrame(viewFrame) ?? false;
    }

    /// <summary>
    /// Walks from this hotspot up through each Parent and stops at the first ancestor whose frame
    /// CheckForCircularReferences reports for the incoming container. Frames that are not
    /// containers never count.
    /// </summary>
    private bool WouldNestSelf(ViewFrame incomingViewFrame)
    {
        if (incomingViewFrame is not ContainerViewFrame incomingContainer)
        {
            return false;
        }

        for (var ancestor = this as ViewBase; ancestor != null; ancestor = ancestor.Parent)
        {
            var ancestorViewFrame = ancestor.ViewFrame;
            if (ancestorViewFrame != null && incomingContainer.CheckForCircularReferences(ancestorViewFrame))
            {
                Log.Warn($"Ignoring hotspot update, view '{incomingContainer.Name}' (ID={incomingContainer.Id}, Server={incomingContainer.ServerId}) " +
                         $"contains the view '{ancestorViewFrame.Name}' (ID={ancestorViewFrame.Id}, Server={ancestorViewFrame.ServerId}) which hosts this hotspot.");
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Posted to the UI thread without waiting, so it can be called from event handlers and async
    /// continuations on any thread.
    /// </summary>
    private void ShowNotification(string title, string description)
    {
        this.dispatcherService.BeginDispatchOnUIThread(() =>
        {
            this.notificationService.ShowNotification(new(title, description));
        });
    }

    /// <summary>
    /// Marks the handler for the stopped action as ended, matched by action id and server id. As a
    /// synchronous handler it uses a blocking Wait, so the raising thread waits while a view change
    /// holds the semaphore. If unload has disposed the semaphore, the exception is ignored.
    /// </summary>
    private void OnHotspotLiveViewActionStopped(object sender, LiveViewActionStoppedEventArgs e)
    {
        var semaphore = this.semaphore;
        if (semaphore == null)
        {
            return;
        }

        try
        {
            semaphore.Wait();
            var dynamicHotspotItemHandler = this.dynamicHotspotItemHandlers
                .FirstOrDefault(t => t.ActionId == e.ActionId && t.ServerId == e.ServerId);

            if (dynamicHotspotItemHandler != null)
            {
                dynamicHotspotItemHandler.ActionEnded = true;
            }
        }
        catch (ObjectDisposedException)
        {
        }
        finally
        {
            try
            {
                semaphore?.Release();
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }

    /// <summary>
    /// Compares the event's parent by database id and server id against the frame of this hotspot's
    /// parent.
    /// </summary>
    private bool IsSameParent(ViewId parentViewId)
    {
        return parentViewId.DatabaseId == this.Parent.ViewFrame.Id
               && parentViewId.ServerId == this.Parent.ViewFrame.ServerId;
    }

    /// <summary>
    /// Follows the layout item's quality only while the user's setting for this frame is Automatic,
    /// the same rule OnLoaded applies.
    /// </summary>
    private void LayoutItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(LayoutItem.ForcedQuality)
            || this.liveViewUserSettings.GetForcedQuality(this.ViewFrame) != QualityLevel.Automatic)
        {
            return;
        }

        this.ForcedQualityLevel = this.LayoutItem.ForcedQuality;
    }

    private void LogDynamicItemHandlers()
    {
        Log.Debug($"Number of DynamicHotspotItemHandler active: {this.dynamicHotspotItemHandlers.Count}");
        foreach (var dynamicHotspotItemHandler in this.dynamicHotspotItemHandlers)
        {
            this.LogDynamicItemHandler(dynamicHotspotItemHandler, "DynamicHotspotItemHandler active");
        }
    }

    /// <summary>
    /// The ids come from the handler's current view, so the log shows what the handler points at
    /// now.
    /// </summary>
    private void LogDynamicItemHandler(DynamicHotspotItemHandler item, string logMessage)
    {
        var (id, serverId) = GetViewIdentifiers(item.View);
        Log.Debug($"{logMessage}: {item.View?.ViewFrame?.Name}, ID={id}, Server={serverId}");
    }
}
