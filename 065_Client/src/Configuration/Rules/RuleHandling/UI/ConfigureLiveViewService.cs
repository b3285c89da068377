/*
 * Turns media profiles from the media profile service into stream configuration models. The
 * per-server method reads all cached cameras for a server, loads their profiles once and keeps the
 * result in memory. GetMediaProfilesAsync loads directly for the given ids and does no caching.
 */
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.MediaProfiles;
using Client.Configuration.Cameras.Record;
using Client.Configuration.Cameras.Record.Data;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;

namespace Client.Configuration.Rules.RuleHandling.UI
{
    internal class ConfigureLiveViewService(
        ICameraCacheService cameraCacheService,
        IMediaProfileService mediaProfileService,
        IProgressService progressService)
        : IConfigureLiveViewService
    {
        /// <summary>
        /// Entries are never removed here, so later camera changes on a server are not picked up.
        /// Two simultaneous misses both load, and the last write wins.
        /// </summary>
        private readonly ConcurrentDictionary<ServerId, IReadOnlyList<StreamConfigurationModel>> mediaProfileCache = new();

        public async Task<IReadOnlyList<StreamConfigurationModel>> GetMediaProfilesForCachedCamerasAsync(ServerId serverId, CancellationToken ct)
        {
            if (mediaProfileCache.TryGetValue(serverId, out var profiles))
            {
                return profiles;
            }

            // Keeps only cameras on the requested server and takes the int from each CameraId.
            var cameraIds = cameraCacheService.CameraList
                .Where(c => c.ServerId == serverId)
                .Select(camera => camera.Id.Value)
                .ToList();
            var loadedProfiles = await GetMediaProfilesAsync(serverId, cameraIds, ct);

            // A null result is not cached, so the next call tries again; this caller gets an empty
            // list instead.
            if (loadedProfiles != null)
            {
                mediaProfileCache[serverId] = loadedProfiles;
            }

            return loadedProfiles ?? new List<StreamConfigurationModel>();
        }

        public async Task<IReadOnlyList<StreamConfigurationModel>> GetMediaProfilesAsync(
            ServerId serverId,
            IList<int> cameraIds,
            CancellationToken ct)
        {
            // Each int id is paired with serverId to build a CameraId.
            var result = await mediaProfileService.GetCameraMediaProfilesAsync(
                cameraIds.Select(id => new CameraId(id, serverId)).ToList(),
                ct);
            return AcsDtoDOConverter.ConvertToStreamConfigurationDoList(result, serverId);
        }
    }
}
