/*
 * Reacts to remote live-view actions that arrive through the event messenger once Start has
 * subscribed the two handlers; Stop removes the same two. A start action shows either a camera or
 * a view. If it names a hotspot view, the item goes into the first hotspot frame of that grid view
 * through the hotspot service; otherwise an action tab is opened. Ids from the event are combined
 * with the event's server id to look items up in the client caches, and failed lookups are logged
 * at debug level and dropped. A stop action only notifies the hotspot service, and a start action
 * can also restore and raise the main window.
 */
using System;
using System.Linq;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.UIDispatcher;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Tabs;
using Client.Views.Data;
using Client.Views.Tab;
using WindowsClientApi.Common;
using WindowsClientApi.Services.RuleHandling.Actions;
using WindowsClientApi.VideoSourceHandling.Ptz;
using GridViewFrame = Client.Views.Data.GridViewFrame;

namespace Client.Configuration.Rules.RuleHandling;

public class LiveViewActionService : ILiveViewActionService
{
    private readonly IEventMessenger eventMessenger;
    private readonly ICameraCacheService cameraCacheService;
    private readonly IViewCacheService viewCacheService;
    private readonly IOpenTabService openTabService;
    private readonly IDispatcherService dispatcherService;
    private readonly IHotSpotService hotspotService;

    public LiveViewActionService(
        IEventMessenger eventMessenger,
        ICameraCacheService cameraCacheService,
        IViewCacheService viewCacheService,
        IOpenTabService openTabService,
        IDispatcherService dispatcherService,
        IHotSpotService hotspotService)
    {
        this.eventMessenger = eventMessenger;
        this.cameraCacheService = cameraCacheService;
        this.viewCacheService = viewCacheService;
        this.openTabService = openTabService;
        this.dispatcherService = dispatcherService;
        this.hotspotService = hotspotService;
    }

    public void Start()
    {
        this.eventMessenger.Subscribe<LiveViewRemoteEventArgs>(this.HandleLiveViewAction);
        this.eventMessenger.Subscribe<StopLiveViewRemoteEventArgs>(this.HandleStopLiveViewAction);
    }

    public void Stop()
    {
        this.eventMessenger.Unsubscribe<LiveViewRemoteEventArgs>(this.HandleLiveViewAction);
        this.eventMessenger.Unsubscribe<StopLiveViewRemoteEventArgs>(this.HandleStopLiveViewAction);
    }

    /// <summary>
    /// A camera id wins over a view id: if both are set, only the camera is shown. If neither is
    /// set, nothing is opened, but BringToFront is still honoured.
    /// </summary>
    private void HandleLiveViewAction(LiveViewRemoteEventArgs e)
    {
        if (e.CameraId.HasValue)
        {
            if (e.HotspotViewId.HasValue)
            {
                this.SetCameraInHotspot(e);
            }
            else
            {
                this.openTabService.OpenActionTab(new CameraId(e.CameraId.Value, new ServerId(e.ServerId)), false, null, Guid.Empty);
            }
        }
        else if (e.ViewId.HasValue)
        {
            if (e.HotspotViewId.HasValue)
            {
                this.SetViewInHotspot(e);
            }
            else
            {
                this.openTabService.OpenActionTab(e.ViewId.Value, new ServerId(e.ServerId), false, null, Guid.Empty);
            }
        }

        // This runs whatever happened above, including when a hotspot lookup failed and nothing
        // was shown.
        if (e.BringToFront)
        {
            this.BringWindowToFront();
        }
    }

    /// <summary>
    /// Only the action id and server id are forwarded; this class closes no tab and clears no
    /// hotspot itself.
    /// </summary>
    private void HandleStopLiveViewAction(StopLiveViewRemoteEventArgs e)
    {
        this.hotspotService.NotifyLiveViewActionStopped(e.ActionId, new ServerId(e.ServerId));
    }

    /// <summary>
    /// Places an existing layout item from the server's root view into the hotspot. Unlike the
    /// camera path, it does not check privileges.
    /// </summary>
    private void SetViewInHotspot(LiveViewRemoteEventArgs e)
    {
        if (!e.HotspotViewId.HasValue || !e.ViewId.HasValue)
        {
            return;
        }

        var serverId = new ServerId(e.ServerId);
        var hotspotViewId = new ViewId(e.HotspotViewId.Value, serverId);
        if (!this.TryGetHotspotViewFrame(hotspotViewId, out var hotspotViewFrame))
        {
            return;
        }

        // An unknown server root yields null through the null-conditional, so it is handled the
        // same as a missing view.
        var viewLayoutItem = this.viewCacheService.GetServerRoot(serverId)?.FindLayoutItemByViewFrameId(e.ViewId.Value);
        if (viewLayoutItem is null)
        {
            Log.Debug("View does not exist on client: {0} - {1}", e.ViewId, e.ServerId);
            return;
        }

        this.hotspotService.UpdateHotspot(viewLayoutItem, HotspotSource.LiveAction, hotspotViewId, false, e.ActionId, e.IsRestoredAction);
    }

    /// <summary>
    /// Camera counterpart of SetViewInHotspot, which also requires the camera to be in the cache
    /// and viewable live by the user.
    /// </summary>
    private void SetCameraInHotspot(LiveViewRemoteEventArgs e)
    {
        if (e.CameraId == null || e.HotspotViewId == null)
        {
            return;
        }

        var serverId = new ServerId(e.ServerId);
        var hotspotViewId = new ViewId(e.HotspotViewId.Value, serverId);
        if (!this.TryGetHotspotViewFrame(hotspotViewId, out var hotspotViewFrame))
        {
            return;
        }

        var cameraId = new CameraId(e.CameraId.Value, serverId);
        var camera = this.cameraCacheService.FindCamera(cameraId);
        if (camera is null)
        {
            Log.Debug("Camera does not exist on client: {0}", cameraId.DatabaseId);
            return;
        }

        // Both HasAccess and HasLiveAccess must be true; a camera with general access but no live
        // access is dropped here.
        if (!IsAccessible(camera))
        {
            Log.Debug("No access to camera: {0}", camera.Name);
            return;
        }

        // The camera gets a new CameraViewFrame wrapped in a HotspotLayoutItem, while the view
        // path passes a layout item that already exists in the cache.
        this.hotspotService.UpdateHotspot(
            new HotspotLayoutItem(new CameraViewFrame { Camera = camera }),
            HotspotSource.LiveAction,
            hotspotViewId,
            false,
            e.ActionId,
            e.IsRestoredAction);
    }

    /// <summary>
    /// Serves as the existence check for both hotspot paths. The id must resolve to a
    /// GridViewFrame, and the first layout item whose frame is a HotspotViewFrame is taken. A
    /// missing view, a non-grid view or a grid without a hotspot frame all log and return false.
    /// </summary>
    private bool TryGetHotspotViewFrame(ViewId hotspotViewId, out HotspotViewFrame hotspotViewFrame)
    {
        var gridViewFrame = this.viewCacheService.FindView(hotspotViewId) as GridViewFrame;
        hotspotViewFrame = gridViewFrame?.LayoutItems.FirstOrDefault(l => l.ViewFrame is HotspotViewFrame)?.ViewFrame as HotspotViewFrame;
        if (hotspotViewFrame is null)
        {
            Log.Debug("Hotspot view does not exist on client: {0}", hotspotViewId.DatabaseId);
            return false;
        }

        return true;
    }

    private static bool HasPresetToken(string ptzPresetToken)
    {
        return !string.IsNullOrEmpty(ptzPresetToken);
    }

    private static bool IsAccessible(CameraModel camera)
    {
        return camera.UserPrivileges.HasAccess && camera.UserPrivileges.HasLiveAccess;
    }

    private void BringWindowToFront()
    {
        // WPF windows may only be touched on their dispatcher thread, so the whole sequence is
        // marshalled to the UI thread.
        this.dispatcherService.DispatchOnUIThread(() =>
        {
            var window = System.Windows.Application.Current.MainWindow;
            if (window is null)
            {
                return;
            }

            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }

            window.Activate();
            // Setting Topmost to true and then back to false lifts the window above the others
            // without leaving it pinned on top.
            window.Topmost = true;
            window.Topmost = false;
        });
    }
}
