/*
 * View model for a map item that shows a camera frame, exposing name, tooltip and status flag. It
 * subscribes to the camera cache's flush event only while the camera's server is known, either at
 * load time or once that server is added. The flush handler reloads the camera from the cache and
 * marks it inaccessible when the cache no longer has it. Network status and server add/remove
 * subscriptions last from OnLoaded to OnUnloaded, and both methods do nothing beyond the base call
 * when the frame has no camera.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Common.UI.Controls.CustomToolTip;
using Client.LiveView.OnScreenControl;
using Client.LiveView.Settings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Private.UI;
using Client.LiveView.Views.UI;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;
using System;
using System.Globalization;
using System.Linq;
using Client.Views.Settings;

namespace Client.LiveView.Views.MapItems
{
    /// <summary>
    /// ViewModel for a map item in a map view displaying the contents of a camera
    /// </summary>
    public class CameraMapItemViewModel : MapItemViewModelBase
    {
        private readonly IServerInformationService serverInformationService;
        private readonly ICacheService cacheService;
        /// <summary>
        /// Holds the cache most recently fetched for the camera's server; register, unregister and
        /// flush all fetch it again before use.
        /// </summary>
        private ICameraCache cameraCache;
        /// <summary>
        /// Set only by the cache flush handler, true when the camera id was not found in the cache;
        /// GetToolTip reads it.
        /// </summary>
        private bool isCameraInaccessible;

        public CameraMapItemViewModel(LayoutItem layoutItem, IViewFrameViewModel parentViewModel, IViewPageViewModel viewPageViewModel,
            IViewFrameViewModelProvider viewFrameViewModelProvider, IMapItemContextMenuService mapItemContextMenuService,
             IServerInformationService serverInformationService, ICacheService cacheService,
            ILiveViewUserSettings liveViewUserSettings, Func<CameraModel, Func<string>, ICameraToolTipViewModel> tooltipProvider,
            Func<IOldOnScreenControlService> onScreenControlServiceProvider) : base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider, mapItemContextMenuService, liveViewUserSettings, onScreenControlServiceProvider)
        {
            this.serverInformationService = serverInformationService;
            this.cacheService = cacheService;
            // The provider receives the camera present at construction and a delegate, so tooltip
            // text is computed on demand from the current state.
            this.ToolTipViewModel = tooltipProvider.Invoke(this.Camera, GetToolTip);
        }

        /// <summary>
        /// Direct cast, so a base frame of another type throws instead of yielding null.
        /// </summary>
        public CameraViewFrame ViewFrame => (CameraViewFrame)base.ViewFrame;

        /// <summary>
        /// Doubles underscores as in the aux item; an empty camera name stays empty rather than
        /// falling back to the not-found text.
        /// </summary>
        public override string Name => this.Camera != null ? this.Camera.Name.Replace("_", "__") : Resources.Views_CameraNotFound;

        public ICameraToolTipViewModel ToolTipViewModel { get; }

        /// <summary>
        /// Requires the camera present, its device Ok, the camera enabled, its server known, a
        /// non-empty name and access not denied.
        /// </summary>
        public bool IsCameraStatusOk =>
            this.Camera != null && this.Camera.Device.NetworkStatus == NetworkStatus.Ok && this.Camera.IsEnabled &&
            this.serverInformationService.Contains(this.Camera.ServerId) &&
            !string.IsNullOrEmpty(this.Camera.Name) &&
            !this.Camera.HasNoAccess;

        private CameraModel Camera => this.ViewFrame?.Camera;


        public override void OnLoaded()
        {
            base.OnLoaded();
            if (this.Camera == null)
            {
                return;
            }

            // The camera cache is per server and is fetched only for a known server; OnServerAdded
            // registers later if the server appears.
            if (this.serverInformationService.Contains(this.Camera.ServerId))
            {
                RegisterCameraCacheEvents();
            }

            this.Camera.Device.NetworkStatusUpdated += OnNetworkStatusUpdated;
            this.serverInformationService.ServerAdded += OnServerAdded;
            this.serverInformationService.ServerRemoved += OnServerRemoved;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            if (this.Camera == null)
            {
                return;
            }

            // Mirrors the registration condition in OnLoaded so unsubscribing targets the same
            // server's cache.
            if (this.serverInformationService.Contains(this.Camera.ServerId))
            {
                UnRegisterCameraCacheEvents();
            }

            this.Camera.Device.NetworkStatusUpdated -= OnNetworkStatusUpdated;
            this.serverInformationService.ServerAdded -= OnServerAdded;
            this.serverInformationService.ServerRemoved -= OnServerRemoved;
        }

        private string GetToolTip()
        {
            string serverName = GetServerName();
            // The server-qualified text wins whenever several servers exist and the name resolves,
            // even for an inaccessible camera. For example, camera "Gate" on server "North" is
            // formatted with both names.
            if (this.serverInformationService.HasMoreThanOneServer && !string.IsNullOrEmpty(serverName))
            {
                return string.Format(CultureInfo.CurrentCulture, Resources.ViewFrameControl_CameraAtServer, this.Name, serverName);
            }

            // Covers a camera marked missing by the last flush, or an empty name such as the one
            // set when its server is removed.
            if ((this.Camera != null && this.isCameraInaccessible) || string.IsNullOrEmpty(this.Name))
            {
                return Resources.CameraVideoControl_Inaccessible;
            }

            return this.Name;
        }

        private string GetServerName()
        {
            if (this.Camera == null)
            {
                return string.Empty;
            }

            // An unknown server yields an empty name, which makes GetToolTip skip the
            // server-qualified branch.
            var serverInformation = this.serverInformationService.TryGetServerInformation(this.Camera.ServerId);
            return serverInformation == null ? string.Empty : serverInformation.Name;
        }

        private void OnNetworkStatusUpdated(object sender, EventArgs eventArgs)
        {
            NotifyAllPropertiesChanged();
        }

        private void OnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            if (this.Camera == null || !e.ServerIds.Contains(this.Camera.ServerId))
            {
                return;
            }

            if (this.ViewFrame != null && this.ViewFrame.Camera != null)
            {
                // Clearing the name makes Name return "" and IsCameraStatusOk false, so after the
                // refresh the tooltip shows the inaccessible text.
                this.ViewFrame.Camera.Name = string.Empty;
                NotifyAllPropertiesChanged();
            }
        }

        private void OnServerAdded(object sender, ServersChangedEventArgs e)
        {
            if (this.Camera != null && e.ServerIds.Contains(this.Camera.ServerId))
            {
                // The server just became known, so the cache flush subscription that OnLoaded
                // skipped is attached now.
                RegisterCameraCacheEvents();
                NotifyAllPropertiesChanged();
            }
        }

        private void RegisterCameraCacheEvents()
        {
            this.cameraCache = this.cacheService.GetCache<ICameraCache>(this.Camera.ServerId);
            this.cameraCache.FlushPerformed += OnCameraCacheFlush;
        }

        private void UnRegisterCameraCacheEvents()
        {
            // Fetches the cache again rather than trusting the stored field, so the handler is
            // removed from the current server's cache.
            this.cameraCache = this.cacheService.GetCache<ICameraCache>(this.Camera.ServerId);
            this.cameraCache.FlushPerformed -= OnCameraCacheFlush;
        }

        private void OnCameraCacheFlush(object sender, EventArgs e)
        {
            if (this.ViewFrame == null)
            {
                return;
            }

            if (this.Camera != null && this.serverInformationService.Contains(this.Camera.ServerId))
            {
                this.cameraCache = this.cacheService.GetCache<ICameraCache>(this.Camera.ServerId);
                var cameraId = new CameraId(this.Camera);
                var cameraIfFound = this.cameraCache.FindById(cameraId);
                // Records a miss before the fallback below hides it, because the frame keeps the
                // old camera object in that case.
                this.isCameraInaccessible = cameraIfFound == null;

                if (this.Camera != null)
                {
                    // Unhooks from the old camera's device before the frame's camera may be
                    // replaced, so only the current device raises updates.
                    this.Camera.Device.NetworkStatusUpdated -= OnNetworkStatusUpdated;
                }

                // Uses the cached camera when found, otherwise keeps the existing one; Camera then
                // reads the new value for the re-subscription.
                this.ViewFrame.Camera = cameraIfFound ?? this.Camera;

                if (this.Camera != null)
                {
                    this.Camera.Device.NetworkStatusUpdated += OnNetworkStatusUpdated;
                }

                NotifyAllPropertiesChanged();
            }
        }
    }
}
