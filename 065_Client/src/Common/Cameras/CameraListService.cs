/*
 * Produces Camera lists from per-server camera caches, for the selected server by default, for a
 * given server, or for several servers at once. Each lookup waits for the server's cache to flush
 * once, then reads its accessible cameras and maps them through the Convert in this namespace. A
 * missing cache yields an empty list and a warning rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;

namespace Client.Common.Cameras
{
    [SingleInstance]
    public class CameraListService : ICameraListService
    {
        readonly ICacheService cacheService;
        readonly IServerSelectionService serverSelectionService;

        public CameraListService(ICacheService cacheService, IServerSelectionService serverSelectionService)
        {
            this.cacheService = cacheService;
            this.serverSelectionService = serverSelectionService;
        }

        public async Task<IEnumerable<Camera>> TryGetCamerasAsync()
        {
            return await this.TryGetCamerasAsync(serverSelectionService.SelectedServerId);
        }

        public async Task<IReadOnlyList<Camera>> TryGetCamerasAsync(ServerId serverId)
        {
            var cameraCache = this.cacheService.TryGetCache<ICameraCache>(serverId);
            if (cameraCache == null)
            {
                Telvonex.Core.Logging.Log.Warn($"Failed to get cameras. Cache could not be retrieved.");
                return new List<Camera>();
            }

            // Every lookup waits on this, so a returned list always follows at least one completed
            // flush of that cache.
            await cameraCache.WaitForFirstFlushAsync();

            var cameraModels = cacheService.GetCache<ICameraCache>(serverId).AccessibleCameras;
            // Each accessible camera is cast to CameraModel, and the conversion needs every model
            // to have an Id.
            return Convert.To(cameraModels.Cast<CameraModel>());
        }

        public async Task<IReadOnlyList<Camera>> TryGetCamerasAsync(IReadOnlyList<ServerId> serverIds)
        {
            // All server lookups start before any is awaited, so they run concurrently. WhenAll
            // keeps the order of serverIds, so the flattened result is grouped by server in that
            // order.
            var tasks = serverIds
                .Select(this.TryGetCamerasAsync)
                .ToList();

            var cameraLists = await Task.WhenAll(tasks);

            return cameraLists.SelectMany(cameras => cameras.ToList()).ToList();
        }

        public async Task<IEnumerable<Camera>> GetCamerasByNameAsync(string cameraName)
        {
            var camerasOnCurrentServer = await this.TryGetCamerasAsync();
            // Only the selected server's cameras are filtered, using ==, and an empty list means
            // no match there.
            return camerasOnCurrentServer.Where(camera => camera.Name == cameraName).ToList();
        }
    }
}
