/*
 * Keeps the latest snapshot bitmap for each camera in memory, keyed first by server and then by
 * the camera's database id. Every read and write holds the lock on the outer dictionary, and is
 * skipped unless the server information service still knows the camera's server. Start subscribes
 * to camera-deleted and server-removing events so those entries are dropped. After Stop, stale
 * entries stay in the cache. One helper creates each per-server dictionary on demand and is shared
 * by the get, add and delete paths.
 */
namespace Client.Common.Snapshots.Private
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media.Imaging;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core;
    using Telvonex.Core.DependencyInjection;
    using Client.Common.Cache.Cameras;
    using Client.Common.Cameras.Data;
    using static Telvonex.Core.Logging.Log;

    /// <summary>
    /// Snapshot cache service
    /// </summary>
    [SingleInstance]
    internal class SnapshotCacheService : ISnapshotCacheService
    {
        private readonly IServerInformationService serverInformationService;

        private readonly ICameraCacheService cameraCacheService;

        /// <summary>
        /// The outer key is the server and the inner key is the camera's database id. This object
        /// is also the lock for every access.
        /// </summary>
        private readonly Dictionary<ServerId, Dictionary<int, WriteableBitmap>> cache = new Dictionary<ServerId, Dictionary<int, WriteableBitmap>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SnapshotCacheService"/> class.
        /// </summary>
        /// <param name="serverInformationService">Server information service.</param>
        /// <param name="cameraCacheService">Camera cache.</param>
        public SnapshotCacheService(
            IServerInformationService serverInformationService,
            ICameraCacheService cameraCacheService)
        {
            this.serverInformationService = serverInformationService;
            this.cameraCacheService = cameraCacheService;
        }

        /// <summary>
        /// Start access to the service.
        /// </summary>
        public void Start()
        {
            // Cleanup happens only between Start and Stop. Calling Start twice attaches each
            // handler twice, and each handler would then run twice per event.
            this.cameraCacheService.CameraDeleted += this.OnCameraDeleted;
            this.serverInformationService.ServerRemoving += this.OnServerRemoving;
        }

        /// <summary>
        /// Stop access to the service.
        /// </summary>
        public void Stop()
        {
            this.cameraCacheService.CameraDeleted -= this.OnCameraDeleted;
            this.serverInformationService.ServerRemoving -= this.OnServerRemoving;
        }

        /// <summary>
        /// Get Image From Cache.
        /// </summary>
        /// <param name="cameraId">Camera id.</param>
        /// <returns>Writeable bitmap.</returns>
        public WriteableBitmap GetImageFromCache(CameraId cameraId)
        {
            lock (cache)
            {
                // For an unknown server this returns null without creating an empty per-server
                // dictionary.
                if (!serverInformationService.Contains(cameraId.ServerId))
                {
                    return null;
                }

                // GetCameraDictionary takes the same lock again, which is fine because Monitor
                // locks are reentrant. Looking up a known server that has no images still adds an
                // empty inner dictionary.
                var cameraDict = GetCameraDictionary(cameraId.ServerId);
                return cameraDict.ContainsKey(cameraId.DatabaseId) ? cameraDict[cameraId.DatabaseId] : null;
            }
        }

        /// <summary>
        /// Add or update cache.
        /// </summary>
        /// <param name="cameraId">Camera id.</param>
        /// <param name="image">Image.</param>
        public void AddOrUpdateCache(CameraId cameraId, WriteableBitmap image)
        {
            lock (cache)
            {
                if (!serverInformationService.Contains(cameraId.ServerId))
                {
                    return;
                }

                var cameraDict = GetCameraDictionary(cameraId.ServerId);
                // Replaces the bitmap of a camera already in the cache, otherwise adds it. A null
                // image is stored as a value, and GetImageFromCache then returns that null.
                if (cameraDict.ContainsKey(cameraId.DatabaseId))
                {
                    cameraDict[cameraId.DatabaseId] = image;
                }
                else
                {
                    cameraDict.Add(cameraId.DatabaseId, image);
                }
            }
        }

        /// <summary>
        /// Getter for camera dictionary.
        /// </summary>
        /// <param name="serverId">Server id.</param>
        /// <returns>Camera dictionary.</returns>
        private Dictionary<int, WriteableBitmap> GetCameraDictionary(ServerId serverId)
        {
            lock (cache)
            {
                // Creates the inner dictionary on first use, so callers never receive null.
                if (!cache.ContainsKey(serverId))
                {
                    cache.Add(serverId, new Dictionary<int, WriteableBitmap>());
                }

                return cache[serverId];
            }
        }

        private void OnServerRemoving(object sender, Telvonex.ClientCommunication.Servers.ServersChangedEventArgs args)
        {
            lock (cache)
            {
                // Evaluate forces the lazy Select to run so that each server's dictionary is really
                // removed. This handler takes the lock like the other methods.
                args.ServerIds.Select(cache.Remove).Evaluate();
            }
        }

        private void OnCameraDeleted(object sender, CamerasDeletedEventArgs args)
        {
            lock (cache)
            {
                // Grouping by server fetches each server's dictionary once. For a server with no
                // cached images, this fetch creates an empty dictionary.
                foreach (var camerasByServer in args.Cameras.GroupBy(c => c.ServerId))
                {
                    var dictionary = GetCameraDictionary(camerasByServer.Key);
                    // This query is lazy and runs inside the loop below. It enumerates the event's
                    // cameras, not the dictionary, so removing entries during the loop is allowed.
                    // Ids that were never cached are filtered out and produce no log line.
                    var camerasToBeDeleted = camerasByServer.Select(cameraToBeDeleted => cameraToBeDeleted.Id.Value).Where(dictionary.ContainsKey);
                    foreach (var cameraId in camerasToBeDeleted)
                    {
                        Debug("Removed camera {0} from snapshot cache", cameraId);
                        dictionary.Remove(cameraId);
                    }
                }
            }
        }
    }
}
