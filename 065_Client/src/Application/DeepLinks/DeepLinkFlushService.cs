/*
 * Turns flush events from the device, camera, view and web page caches into one FlushPerformed
 * event tagged with the cache type, which DeepLinkActionService uses to release waiting links.
 * Start subscribes to all four caches and to server removal, and Stop removes every handler. The
 * device, view and web page handlers report only once every server is past logon and reconnection,
 * then unsubscribe themselves, so each of those types is reported once until the handlers are
 * attached again. The camera handler stays subscribed and reports each flush whose server is
 * ready. When the last server is removed, all four handlers are attached again for the next logon.
 */
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Client.Application.LogOn;
using Client.Application.LogOn.Services;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.Cache.Devices;
using Client.Common.Cache.Views;

using static Telvonex.Core.Threading.CrashOnFaulted.CrashOnFaultedTaskExtensions;

namespace Client.Application.DeepLinks
{
    public class DeepLinkFlushService : IDeepLinkFlushService
    {
        private readonly IDeviceCacheService deviceCacheService;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IViewCacheService viewCacheService;
        private readonly IWebPageCacheService webPageCacheService;
        private readonly IServerInformationService serverInformationService;
        private readonly IServerStatusService serverStatusService;

        public DeepLinkFlushService(IDeviceCacheService deviceCacheService, ICameraCacheService cameraCacheService,
            IViewCacheService viewCacheService, IServerInformationService serverInformationService, 
            IServerStatusService serverStatusService, IWebPageCacheService webPageCacheService)
        {
            this.deviceCacheService = deviceCacheService;
            this.cameraCacheService = cameraCacheService;
            this.viewCacheService = viewCacheService;
            this.webPageCacheService = webPageCacheService;
            this.serverInformationService = serverInformationService;
            this.serverStatusService = serverStatusService;
        }

        public event System.EventHandler<CacheTypeEventArgs> FlushPerformed;

        public void Start()
        {
            deviceCacheService.FlushPerformed += OnDeviceFlushPerformed;
            cameraCacheService.FlushPerformed += OnCameraFlushPerformed;
            viewCacheService.FlushPerformed += OnViewFlushPerformed;
            webPageCacheService.FlushPerformed += OnWebPageFlushPerformed;
            serverInformationService.ServerRemoved += OnServerRemoved;
        }

        public void Stop()
        {
            deviceCacheService.FlushPerformed -= OnDeviceFlushPerformed;
            cameraCacheService.FlushPerformed -= OnCameraFlushPerformed;
            viewCacheService.FlushPerformed -= OnViewFlushPerformed;
            webPageCacheService.FlushPerformed -= OnWebPageFlushPerformed;
            serverInformationService.ServerRemoved -= OnServerRemoved;
        }

        /// <summary>
        /// Flushes that arrive while any server is still logging on or reconnecting are ignored;
        /// the first flush after that is reported and this handler removes itself.
        /// </summary>
        private void OnDeviceFlushPerformed(object sender, FlushPerformedEventArgs e)
        {
            if (!AllServersReady())
            {
                return;
            }

            deviceCacheService.FlushPerformed -= OnDeviceFlushPerformed;
            FlushPerformed?.Invoke(this, new CacheTypeEventArgs(CacheType.Device));
        }

        /// <summary>
        /// Only the server that flushed is checked, because camera flushes are reported per server
        /// and this handler does not remove itself.
        /// </summary>
        private void OnCameraFlushPerformed(object sender, FlushPerformedEventArgs e)
        {
            if (!IsServerReady(e.ServerId))
            {
                return;
            }

            FlushPerformed?.Invoke(this, new CacheTypeEventArgs(CacheType.Camera));
        }

        private void OnViewFlushPerformed(object sender, FlushPerformedEventArgs e)
        {
            if (!AllServersReady())
            {
                return;
            }

            viewCacheService.FlushPerformed -= OnViewFlushPerformed;
            FlushPerformed?.Invoke(this, new CacheTypeEventArgs(CacheType.View));
        }

        private void OnWebPageFlushPerformed(object sender, FlushPerformedEventArgs e)
        {
            if (!AllServersReady())
            {
                return;
            }

            webPageCacheService.FlushPerformed -= OnWebPageFlushPerformed;
            Task.Run(() => Task.Delay(200)).CrashOnFaulted();
            FlushPerformed?.Invoke(this, new CacheTypeEventArgs(CacheType.WebPage));
        }

        /// <summary>
        /// Acts only when no server remains. Each handler is removed before it is added, so a
        /// handler that is still attached is not attached twice.
        /// </summary>
        private void OnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            if (serverInformationService.HasAnyServer)
            {
                return;
            }

            deviceCacheService.FlushPerformed -= OnDeviceFlushPerformed;
            cameraCacheService.FlushPerformed -= OnCameraFlushPerformed;
            viewCacheService.FlushPerformed -= OnViewFlushPerformed;
            webPageCacheService.FlushPerformed -= OnWebPageFlushPerformed;
            deviceCacheService.FlushPerformed += OnDeviceFlushPerformed;
            cameraCacheService.FlushPerformed += OnCameraFlushPerformed;
            viewCacheService.FlushPerformed += OnViewFlushPerformed;
            webPageCacheService.FlushPerformed += OnWebPageFlushPerformed;
        }

        /// <summary>
        /// True when no server has LogOnStarting or Reconnecting status, which includes the case
        /// where no statuses exist at all.
        /// </summary>
        private bool AllServersReady()
        {
            return !serverStatusService.GetAllServerStatuses().Any(serverStatus =>
                serverStatus.Value.StatusCode == ServerStatusCode.LogOnStarting
                || serverStatus.Value.StatusCode == ServerStatusCode.Reconnecting);
        }

        /// <summary>
        /// A server with no known status counts as not ready, so its camera flush is not reported.
        /// </summary>
        private bool IsServerReady(ServerId serverId)
        {
            if (!serverStatusService.TryGetServerStatus(serverId, out var serverStatus))
            {
                return false;
            }

            return serverStatus.StatusCode != ServerStatusCode.LogOnStarting
                   && serverStatus.StatusCode != ServerStatusCode.Reconnecting;
        }
    }
}
