/*
 * Passes on every change reported by the selected server's camera cache to registered subscribers
 * by calling CamerasChangedAsync on each of them. It follows server selection: the constructor and
 * each selection change attach its four handlers to the cache that the cache service returns for
 * the selected server id, after detaching them from the previously attached cache. Switching to a
 * non-empty server also notifies subscribers at once, while switching to ServerId.Empty leaves the
 * previous cache attached.
 */
namespace Client.Common.Cameras
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Client.Common.Cache;
    using Client.Common.Cameras.Data;
    using Client.Common.Cameras.Process;

    /// <summary>
    /// The service that gives information about changes in the cameras.
    /// </summary>
    [SingleInstance]
    public class CamerasChangedService : ICamerasChangedService
    {
        private readonly IServerSelectionService serverSelectionService;
        private readonly ICacheService cacheService;
        /// <summary>
        /// Subscribers are kept in a plain list, so registering the same subscriber twice makes it
        /// notified twice, and Unregister removes one occurrence.
        /// </summary>
        private readonly List<ICamerasChangedSubscriber> subscribers = new List<ICamerasChangedSubscriber>();

        /// <summary>
        /// Stays null until a non-empty server is selected.
        /// </summary>
        private ICameraCache cameraCache;

        /// <summary>
        /// Initializes a new instance of the <see cref="CamerasChangedService"/> class.
        /// </summary>
        /// <param name="serverSelectionService">The <see cref="IServerSelectionService"/>.</param>
        /// <param name="cacheService">The <see cref="ICacheService"/>.</param>
        public CamerasChangedService(IServerSelectionService serverSelectionService, ICacheService cacheService)
        {
            this.serverSelectionService = serverSelectionService;
            this.cacheService = cacheService;
            this.serverSelectionService.SelectedServerChanged += this.OnSelectedServerChanged;

            // When no server is selected yet, attaching waits for the first SelectedServerChanged
            // with a non-empty id.
            if (this.serverSelectionService.SelectedServerId != ServerId.Empty)
            {
                this.SubscribeToCurrentCameraCache();
            }
        }

        /// <summary>
        /// Register a class with <see cref="ICamerasChangedSubscriber"/>.
        /// </summary>
        /// <param name="subscriber">The subscriber to register.</param>
        public void Register(ICamerasChangedSubscriber subscriber)
        {
            this.subscribers.Add(subscriber);
        }

        /// <summary>
        /// Unregister a class with <see cref="ICamerasChangedSubscriber"/>.
        /// </summary>
        /// <param name="subscriber">The subscriber to unregister.</param>
        public void Unregister(ICamerasChangedSubscriber subscriber)
        {
            this.subscribers.Remove(subscriber);
        }

        private void SubscribeToCurrentCameraCache()
        {
            // Detaching from the old cache first keeps events from the previously selected server
            // from reaching subscribers and keeps handlers from piling up on the same cache.
            if (this.cameraCache != null)
            {
                this.cameraCache.CamerasChanged -= this.OnCamerasChanged;
                this.cameraCache.CamerasAdded -= this.OnCamerasAdded;
                this.cameraCache.CameraDeleted -= this.OnCamerasDeleted;
                this.cameraCache.FlushPerformed -= this.OnFlushPerformed;
            }

            this.cameraCache = this.cacheService.GetCache<ICameraCache>(this.serverSelectionService.SelectedServerId);
            this.cameraCache.CamerasChanged += this.OnCamerasChanged;
            this.cameraCache.CamerasAdded += this.OnCamerasAdded;
            this.cameraCache.CameraDeleted += this.OnCamerasDeleted;
            this.cameraCache.FlushPerformed += this.OnFlushPerformed;
        }

        private void OnSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
        {
            // Nothing changes when the selection becomes ServerId.Empty, so the last cache stays
            // attached.
            if (this.serverSelectionService.SelectedServerId != ServerId.Empty)
            {
                this.SubscribeToCurrentCameraCache();
                // Subscribers are told at once, because the cameras they see now come from another
                // server's cache.
                this.NotifySubscribers();
            }
        }

        private void OnCamerasChanged(object sender, CamerasChangedEventArgs e) => this.NotifySubscribers();

        private void OnCamerasAdded(object sender, CamerasAddedEventArgs e) => this.NotifySubscribers();

        private void OnCamerasDeleted(object sender, CamerasDeletedEventArgs e) => this.NotifySubscribers();

        private void OnFlushPerformed(object sender, EventArgs e) => this.NotifySubscribers();

        private void NotifySubscribers()
        {
            // Iterates over a copy of the list so subscribers may register or unregister during
            // notification; each returned task goes to FailOnFaulted and is not awaited, so
            // notifying does not wait for subscribers.
            this.subscribers.ToList().ForEach(subscriber => subscriber.CamerasChangedAsync().FailOnFaulted());
        }
    }
}
