/*
 * View model for a map item that shows an aux device frame, exposing a display name and a status
 * flag. Between OnLoaded and OnUnloaded it listens to the device's network status, device cache
 * flushes, and server add/remove events. Each of these handlers raises change notifications for
 * every property. On a cache flush it swaps the frame's device for the cached instance and moves
 * the status subscription to the new object.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Cache.Devices;
using Client.LiveView.OnScreenControl;
using Client.LiveView.Settings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Private.UI;
using Client.LiveView.Views.UI;
using Client.Management.Common.Devices;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;
using System;
using System.Linq;
using Client.Views.Settings;

namespace Client.LiveView.Views.MapItems
{
    /// <summary>
    /// ViewModel for a map item in a map view displaying the contents of an aux device (e.g. speaker)
    /// </summary>
    public class AuxDeviceMapItemViewModel : MapItemViewModelBase
    {
        private readonly IServerInformationService serverInformationService;
        private readonly IDeviceCacheService deviceCacheService;
        /// <summary>
        /// Tracks whether the item is between OnLoaded and OnUnloaded, so a cache flush only
        /// re-subscribes while the view is live.
        /// </summary>
        private bool isLoaded;

        public AuxDeviceMapItemViewModel(LayoutItem layoutItem, IViewFrameViewModel parentViewModel, IViewPageViewModel viewPageViewModel,
            IViewFrameViewModelProvider viewFrameViewModelProvider,             IMapItemContextMenuService mapItemContextMenuService,
            ILiveViewUserSettings liveViewUserSettings, Func<IOldOnScreenControlService> onScreenControlServiceProvider,
            IServerInformationService serverInformationService, IDeviceCacheService deviceCacheService) : base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider, mapItemContextMenuService, liveViewUserSettings, onScreenControlServiceProvider)
        {
            this.serverInformationService = serverInformationService;
            this.deviceCacheService = deviceCacheService;
        }

        public AuxDeviceViewFrame ViewFrame => this.LayoutItem?.ViewFrame as AuxDeviceViewFrame;

        /// <summary>
        /// Doubles each underscore, so "Aux_1" becomes "Aux__1"; a missing device or empty name
        /// shows the device-not-found resource text.
        /// </summary>
        public override string Name => !string.IsNullOrEmpty(this.Device?.Name) ? this.Device.Name.Replace("_", "__") : Resources.Views_DeviceNotFound;

        /// <summary>
        /// All four must hold: device present, network status Ok, its server known to the server
        /// information service, and a non-empty name.
        /// </summary>
        public bool IsDeviceStatusOk =>
            this.Device != null && this.Device.NetworkStatus == NetworkStatus.Ok &&
            this.serverInformationService.Contains(this.Device.ServerId) &&
            !string.IsNullOrEmpty(this.Device.Name);

        private DeviceModel Device => this.ViewFrame?.Device;

        public override void OnLoaded()
        {
            base.OnLoaded();
            this.isLoaded = true;

            if (this.Device != null)
            {
                this.Device.NetworkStatusUpdated += OnNetworkStatusUpdated;
            }

            this.deviceCacheService.FlushPerformed += OnDeviceCacheFlush;
            this.serverInformationService.ServerAdded += OnServerAdded;
            this.serverInformationService.ServerRemoved += OnServerRemoved;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            this.isLoaded = false;

            if (this.Device != null)
            {
                this.Device.NetworkStatusUpdated -= OnNetworkStatusUpdated;
            }

            this.deviceCacheService.FlushPerformed -= OnDeviceCacheFlush;
            this.serverInformationService.ServerAdded -= OnServerAdded;
            this.serverInformationService.ServerRemoved -= OnServerRemoved;
        }

        private void OnNetworkStatusUpdated(object sender, EventArgs eventArgs)
        {
            NotifyAllPropertiesChanged();
        }

        private void OnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            // Ignores removals of other servers; Device is read through the view frame, so a frame
            // without a device also exits here.
            if (this.Device == null || !e.ServerIds.Contains(this.Device.ServerId))
            {
                return;
            }

            // Device here is the same object as ViewFrame.Device, so the device keeps its frame
            // slot but its names become a single empty entry before the refresh.
            this.ViewFrame.Device.Names = new[] { string.Empty };
            NotifyAllPropertiesChanged();
        }

        private void OnServerAdded(object sender, ServersChangedEventArgs e)
        {
            if (this.Device != null && e.ServerIds.Contains(this.Device.ServerId))
            {
                NotifyAllPropertiesChanged();
            }
        }

        private void OnDeviceCacheFlush(object sender, EventArgs e)
        {
            // Flushes are ignored while the device's server is unknown, because the cache lookup
            // would not be meaningful for it.
            if (this.Device == null || !this.serverInformationService.Contains(this.Device.ServerId))
            {
                return;
            }

            // Detaches from the old device object first, since the frame may receive a different
            // instance and the old one must not keep calling back.
            this.Device.NetworkStatusUpdated -= OnNetworkStatusUpdated;

            var deviceId = new DeviceId(this.Device);
            // Falls back to the current device when the cache has no match, so the frame never
            // loses its device on a flush.
            this.ViewFrame.Device = this.deviceCacheService.FindById(deviceId) ?? this.Device;

            // Re-subscribes only while loaded; after OnUnloaded a new subscription here would
            // never be removed.
            if (this.Device != null && this.isLoaded)
            {
                this.Device.NetworkStatusUpdated += OnNetworkStatusUpdated;
            }

            NotifyAllPropertiesChanged();
        }
    }
}
