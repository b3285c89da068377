/*
 * Caches, for each device id, whether decoder access is granted, as reported by a server's decoder
 * permissions. The base class triggers FlushInternalAsync, which reloads the permissions, and
 * GetDeviceIdsWithAccess returns the ids whose flag is true.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using System.Collections.Concurrent;
using WindowsClientApi.Common.Decoder;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.RubicDecoder;

namespace Client.Common.Cache.Devices.Private
{
    /// <summary>
    /// Device privilege cache service
    /// </summary>
    [SingleInstance]
    internal class DevicePrivilegeCacheService : AggregatedCacheServiceBase, IDevicePrivilegeCacheService
    {
        private readonly IDecoderFacade decoderFacade;
        /// <summary>
        /// A concurrent dictionary, so GetDeviceIdsWithAccess can enumerate while a flush writes.
        /// </summary>
        private readonly ConcurrentDictionary<DeviceId, bool> deviceAccessDictionary = new ConcurrentDictionary<DeviceId, bool>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DevicePrivilegeCacheService"/> class.
        /// </summary>
        /// <param name="serverInformationService">Server information service</param>
        /// <param name="cacheInfoProvider">Cache info provider</param>
        /// <param name="decoderFacade">Decoder facade</param>
        public DevicePrivilegeCacheService(IServerInformationService serverInformationService, Func<ServerCacheInfo> cacheInfoProvider, IDecoderFacade decoderFacade) : base(serverInformationService, cacheInfoProvider)
        {
            this.decoderFacade = decoderFacade;
        }

        /// <inheritdoc cref="IDevicePrivilegeCacheService.GetDeviceIdsWithAccess()" />
        public IList<DeviceId> GetDeviceIdsWithAccess() => deviceAccessDictionary.Where(kvp => kvp.Value).Select(kvp => kvp.Key).ToList();

        protected override Task FlushInternalAsync(ServerId serverId, CancellationToken ct, params object[] parameters)
        {
            // The retry count starts at 0.
            return UpdateDevicesAsync(serverId, ct);
        }

        private async Task UpdateDevicesAsync(ServerId serverId, CancellationToken ct, int retryCount = 0)
        {
            try
            {
                // The whole dictionary is emptied, not just this server's entries, so after a
                // flush only serverId's permissions remain. Each retry empties it again.
                deviceAccessDictionary.Clear();
                var permissions = await decoderFacade.GetDecoderPermissionsAsync(serverId, ct);

                // When a device id appears twice, TryAdd keeps the first value and the duplicate
                // is only logged.
                foreach (var permission in permissions)
                    if (!deviceAccessDictionary.TryAdd(new DeviceId(permission.DeviceId, serverId), permission.HasAccess))
                        Log.Error($"Failed to add device: {permission.DeviceId} from server:{serverId}");

                return;
            }
            catch (DatabaseObjectVersionInvalidException)
            {
                // Database version invalid, probably not initialized on the server. Just try again
                if (retryCount > 3)
                {
                    // Retries run with counts 0 to 4, five attempts in all, before the exception
                    // is rethrown.
                    throw;
                }

                await UpdateDevicesAsync(serverId, ct, retryCount + 1);
            }
        }
    }
}
