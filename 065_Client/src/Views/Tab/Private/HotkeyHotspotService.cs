/*
 * Turns navigation hotkeys into hotspot updates. Once started, it moves each triggered hotkey onto
 * the UI thread and resolves the hotkey's camera or view through the client caches. It then passes
 * the result to the hotspot service with Hotkey as the source. A hotkey naming an unknown camera
 * or view is logged at debug level and dropped, and other hotkey names are ignored.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Views.Data;
using Client.Views.Tab.Hotkey;

namespace Client.Views.Tab.Private
{
    [SingleInstance]
    internal class HotkeyHotspotService : IHotkeyHotspotService
    {
        private readonly IHotSpotService hotspotService;
        private readonly INavigationHotkeyService navigationHotkeyService;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IViewCacheService viewCacheService;
        private readonly IDispatcherService dispatcherService;

        public HotkeyHotspotService(IHotSpotService hotspotService,
            INavigationHotkeyService navigationHotkeyService,
            ICameraCacheService cameraCacheService,
            IViewCacheService viewCacheService,
            IDispatcherService dispatcherService)
        {
            this.hotspotService = hotspotService;
            this.navigationHotkeyService = navigationHotkeyService;
            this.cameraCacheService = cameraCacheService;
            this.viewCacheService = viewCacheService;
            this.dispatcherService = dispatcherService;
        }

        public void Start()
        {
            // Each call adds one subscription and Stop removes one, so the calls must stay paired
            // or a hotkey is handled once for every extra Start.
            navigationHotkeyService.HotKeyTriggered += OnHotKeyTriggered;
        }

        public void Stop()
        {
            navigationHotkeyService.HotKeyTriggered -= OnHotKeyTriggered;
        }

        private void OnHotKeyTriggered(object sender, HotkeyEventArgs e)
        {
            // The work is queued rather than run inline, so the hotkey source is not blocked and
            // the caches and hotspot listeners are reached from the UI thread.
            dispatcherService.BeginDispatchOnUIThread(() => HandleHotkeyEvent(e));
        }

        private void HandleHotkeyEvent(HotkeyEventArgs e)
        {
            switch (e.Name)
            {
                case HotkeyName.NavigateToCameraById:
                    // The parameter's type depends on the hotkey name, and a parameter of any
                    // other type makes this cast throw.
                    CameraId cameraId = (CameraId)e.Parameter;
                    CameraModel camera = cameraCacheService.FindCamera(cameraId);
                    if (camera == null)
                    {
                        Log.Debug("Camera does not exist on client: {0}", cameraId.DatabaseId);

                        return;
                    }

                    // A bare camera is wrapped in a camera view frame so it can travel as a layout
                    // item, just as a view does.
                    HotspotLayoutItem layoutItem = new HotspotLayoutItem(new CameraViewFrame { Camera = camera });
                    hotspotService.UpdateHotspot(layoutItem, HotspotSource.Hotkey);
                    break;

                case HotkeyName.NavigateToViewById:
                    ViewId viewRoot = (ViewId)e.Parameter;
                    // A missing server root gives null through the null-conditional, so an unknown
                    // server ends in the same debug log as an unknown view.
                    LayoutItem viewLayoutItem = viewCacheService.GetServerRoot(viewRoot.ServerId)?.FindLayoutItemByViewFrameId(viewRoot.DatabaseId);
                    if (viewLayoutItem == null)
                    {
                        Log.Debug("View does not exist on client: {0} - {1}", viewRoot.DatabaseId, viewRoot.ServerId);

                        return;
                    }

                    hotspotService.UpdateHotspot(viewLayoutItem, HotspotSource.Hotkey);
                    break;
            }
        }
    }
}
