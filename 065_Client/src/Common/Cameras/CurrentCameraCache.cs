/*
 * Keeps a reference to the selected server's camera cache and re-raises that cache's CameraDeleted
 * events as CamerasDeleted. Listeners can therefore subscribe once and still hear about the
 * current server after a switch. The cache is taken at construction if a server is already
 * selected, and is replaced on each SelectedServerChanged event.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;

namespace Client.Common.Cameras
{
    [SingleInstance]
    public class CurrentCameraCache : ICurrentCameraCache
    {
        private readonly ICacheService cacheService;
        /// <summary>
        /// This stays null until a non-empty server id has been seen.
        /// </summary>
        private ICameraCache cameraCache;

        public CurrentCameraCache(IServerSelectionService serverSelectionService, ICacheService cacheService)
        {
            this.cacheService = cacheService;
            var initialServerId = serverSelectionService.SelectedServerId;
            if (initialServerId != ServerId.Empty)
            {
                this.cameraCache = cacheService.GetCache<ICameraCache>(initialServerId);
                this.cameraCache.CameraDeleted += OnCamerasDeleted;
            }

            serverSelectionService.SelectedServerChanged += HandleSelectedServerChanged;
        }

        public event EventHandler<CamerasDeletedEventArgs> CamerasDeleted;

        public ICameraCache Cache => this.cameraCache;

        private void HandleSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
        {
            if (this.cameraCache != null)
            {
                // Detaching first stops deletions on the previous server from being relayed after
                // a switch.
                this.cameraCache.CameraDeleted -= OnCamerasDeleted;
            }

            if (e.NewServerId != ServerId.Empty)
            {
                this.cameraCache = this.cacheService.GetCache<ICameraCache>(e.NewServerId);
                this.cameraCache.CameraDeleted += OnCamerasDeleted;
            }
        }

        private void OnCamerasDeleted(object sender, CamerasDeletedEventArgs e)
        {
            // The original sender is passed through, so handlers see the cache that raised the
            // event.
            this.CamerasDeleted?.Invoke(sender, e);
        }
    }
}
