/*
 * Keeps a client-side list of firmware entries in step with the connected servers and with a
 * firmware catalogue, and also reports which devices have new firmware. RefreshAsync fetches the
 * catalogue, pushes it to eligible servers and then calls PullCacheAsync, which rebuilds
 * FirmwareInfos from what the servers report and sets LastModified. PushCacheAsync sends the
 * current list back, dated with that LastModified. A server takes part only if its cached user
 * permissions allow system management and, unless the call is forced, its check-for-updates
 * interval is not Never. Start and Stop attach and detach the server-removed handler, which prunes
 * or clears the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.Web.Firmware;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Firmware;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;

namespace Client.Common.Firmware.Private
{
    /// <summary>
    /// FirmwareInfos and LastModified are shared state that the refresh, pull, push and removal
    /// paths all read and rebuild. LastModified stays null until a pull returns a date, and
    /// PushCacheAsync needs that date.
    /// </summary>
    [SingleInstance]
    internal class FirmwareCacheService(
        IFirmwareFacade firmwareFacade,
        IFirmwareService firmwareService,
        IFirmwareSettingsFacade firmwareSettingsFacade,
        ICacheService cacheService,
        IServerInformationService serverInformationService,
        Func<FirmwareInfoDto, FirmwareInfoModel> firmwareInfoProvider) : Notifier, IFirmwareCacheService
    {
        public DateTime? LastModified
        {
            get => Get<DateTime?>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<FirmwareInfoModel> FirmwareInfos { get; } = new ConcurrentObservableCollection<FirmwareInfoModel>();

        public void Start()
        {
            serverInformationService.ServerRemoved += OnServerRemoved;
        }

        public void Stop()
        {
            serverInformationService.ServerRemoved -= OnServerRemoved;
        }

        /// <summary>
        /// Returns null when the call fails with a non-fatal exception, and an empty list when the
        /// facade returns null, so callers can tell a failure from having no results.
        /// </summary>
        public async Task<IReadOnlyList<IdDto>?> GetDevicesWithNewFirmwareAsync(IReadOnlyList<ServerId> serverIds)
        {
            try
            {
                return (await firmwareFacade.GetDevicesWithNewFirmwareAsync(serverIds.Convert(serverId => new ServerIdDto(serverId))))
                    ?.Select(r => new IdDto(r.ServerId, r.Id)).ToList() ?? [];
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Unable to retrieve devices with new firmwares available for server: {0}", e.Message);
            }

            return null;
        }

        public void Add(FirmwareInfoModel model)
        {
            var existingFirmwareInfoModel = FirmwareInfos.FirstOrDefault(info => info.FirmwareInfoDto == model.FirmwareInfoDto);

            // An existing equal entry is updated from the new DTO instead of being duplicated. It
            // is marked user-added either way, so a later PullCacheAsync with saveAdded keeps it.
            if (existingFirmwareInfoModel == null )
            {
                model.IsAddedByUser = true;
                FirmwareInfos.Add(model);
            }
            else
            {
                existingFirmwareInfoModel.Update(model.FirmwareInfoDto);

                existingFirmwareInfoModel.IsAddedByUser = true;
            }
        }

        public async Task RefreshAsync(bool saveAdded, CancellationToken ct, bool forcePushAndUpdate = false)
        {
            // Taken before any await, so the time sent to servers marks when the check began, not
            // when the catalogue arrived.
            var checkTime = DateTime.UtcNow;

            var connectedServerIds = serverInformationService.GetAllConnectionStates()
                .Where(p => p.Value == ServerConnectionState.Connected)
                .Select(p => p.Key)
                .ToList();

            var toCheck = await GetServersToRefreshAsync(connectedServerIds, forcePushAndUpdate, ct);

            // With no eligible server the catalogue is not fetched and no pull happens.
            if (!toCheck.Any())
            {
                return; //We are done here
            }

            IReadOnlyList<Telvonex.Web.Firmware.FirmwareInfo> firmwares = new List<Telvonex.Web.Firmware.FirmwareInfo>();
            // An invalid response becomes a FirmwareFetchException, whether it arrives directly or
            // as the inner exception of an AggregateException. Any other non-fatal error leaves
            // firmwares empty, so an empty list is still pushed and the pull still runs.
            try
            {
                firmwares = await firmwareService.GetFirmwaresAsync(ct);
            }
            catch (AggregateException e) when (e.InnerException is InvalidOperationException invalidOperationException)
            {
                Log.Warn($"Encountered an invalid response: ${invalidOperationException}");
                throw new FirmwareFetchException("Failed to fetch list of firmware", invalidOperationException);
            }
            catch (InvalidOperationException e)
            {
                Log.Warn($"Encountered an invalid response: ${e}");
                throw new FirmwareFetchException("Failed to fetch list of firmware", e);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Info("Fetch firmware info's from vendor.example failed {0}, acting as offline", e.Message);
            }

            // Catalogue entries belong to no server: the server id is ServerId.Empty, the two
            // server-side fields are null and the status starts as NotStarted.
            var dtos = firmwares.Convert(info => new FirmwareInfoDto(ServerId.Empty, null, null, info.Id, info.HardwareIds, info.Version, info.Path, info.Track, info.Hash, info.IsLatest, info.ReleaseNotesPath, FirmwareStatusDto.NotStarted));

            await firmwareFacade.UpdateFirmwareListAsync(toCheck, dtos, checkTime, ct, forcePushAndUpdate);

            await PullCacheAsync(saveAdded, ct);
        }

        public async Task PullCacheAsync(bool saveAdded, CancellationToken ct)
        {
            // Unlike GetServersToRefreshAsync, this does not consult firmware settings, so servers
            // whose interval is Never are still read.
            var serverIds = serverInformationService.GetAllConnectionStates()
                .Where(pair => pair.Value == ServerConnectionState.Connected && cacheService.TryGetCache<IUserPermissionCache>(pair.Key)?.Permissions.CanManageSystem == true)
                .Convert(pair => new ServerIdDto(pair.Key));

            // With no eligible server the collection is left as it is, including user-added
            // entries.
            if (!serverIds.Any())
            {
                return; //We are done here
            }

            var latestFirmwares = await firmwareFacade.GetFirmwaresAsync(serverIds, [], false, ct);

            var dtos = latestFirmwares.SelectMany(dto => dto.Firmwares.Select(firmware => ToFirmwareInfoDto(firmware, dto.HardwareIdToModelDictionary))).ToList();

            // Takes the newest LatestUpdate among the responses; for example, responses dated
            // 10:00 and 12:00 give 12:00. It is null when there are no responses.
            var lastModified = latestFirmwares.OrderByDescending(dto => dto.LatestUpdate).FirstOrDefault()?.LatestUpdate;

            if (saveAdded)
            {
                // User-added entries are appended after the server entries, so in Merge an equal
                // server entry comes first and is updated from the user's DTO. Without saveAdded,
                // the Clear below drops them.
                dtos.AddRange(FirmwareInfos.Where(f => f.IsAddedByUser).Select(f => f.FirmwareInfoDto));
            }

            var merged = Merge(dtos);

            // The collection is replaced by fresh models from firmwareInfoProvider, and observers
            // see a clear followed by the new items.
            FirmwareInfos.Clear();
            FirmwareInfos.AddRange(merged);

            // A pull that yields no date leaves the previous LastModified in place.
            if (lastModified.HasValue)
            {
                LastModified = lastModified;
            }
        }

        public async Task PushCacheAsync(IReadOnlyList<ServerId> serverIds, CancellationToken ct, bool forcePush = false)
        {
            var toCheck = await GetServersToRefreshAsync(serverIds, forcePush, ct);

            if (!toCheck.Any())
            {
                return; //We are done here
            }

            // Read once, so the null check and the call below use the same value.
            var lastModified = LastModified;

            var dtos = FirmwareInfos.Where(f => f.FirmwareInfoDto.FirmwareStatus != FirmwareStatusDto.Removed).Select(f => f.FirmwareInfoDto).ToList();

            // Nothing is sent until a pull has set LastModified, or when the list is empty or
            // every entry is Removed.
            if (lastModified == null || dtos.Any() != true)
            {
                return;
            }

            // forcePush only bypassed the settings check above and is not passed on here.
            await firmwareFacade.UpdateFirmwareListAsync(toCheck, dtos, lastModified.Value, ct);
        }

        private async Task<IReadOnlyList<ServerIdDto>> GetServersToRefreshAsync(IEnumerable<ServerId> serverIds, bool forcePush, CancellationToken ct)
        {
            // The permissions comes as permission cache which is retrieved faster than server snapshot over the communicator.
            // Determine it is ok to use firmware facade at the moment, then filter off servers in the loop with updated snapshot.
            var toCheck = serverIds
                .Where(s => cacheService.TryGetCache<IUserPermissionCache>(s)?.Permissions.CanManageSystem == true)
                .Convert(pair => new ServerIdDto(pair));

            // A forced call skips the settings lookup, so servers set to Never are included as
            // long as permission allows.
            if (!toCheck.Any() || forcePush)
            {
                return toCheck;
            }

            var firmwareSettings = await firmwareSettingsFacade.GetFirmwareSettingsAsync(toCheck, ct).WhereCompleted();

            // Example: servers A and B are both allowed and A is set to Never, so only B is
            // returned. The result is built from the settings replies, so a server without a reply
            // is left out, and a null result gives an empty list.
            return firmwareSettings?.Where(s => s.CheckForUpdatesInterval != CheckForUpdatesIntervalDto.Never).Select(s => new ServerIdDto(s.ServerId)).ToList() ?? [];
        }

        private IEnumerable<FirmwareInfoModel> Merge(IEnumerable<FirmwareInfoDto> dtos)
        {
            var models = new List<FirmwareInfoModel>();

            // It should(tm) be safe to enumerator over the passed dtos over since they
            // should not be able to change because they've been deserialized and stuff.

            foreach (var dto in dtos)
            {
                // Linear search using the DTO == operator. For example, input [x, y, x2] with x2
                // == x gives two models in order of first appearance, with the first updated from
                // x2.
                var foundModel = models.FirstOrDefault(model => model.FirmwareInfoDto == dto);
                if (foundModel is not null)
                {
                    foundModel.Update(dto);

                    continue;
                }

                // Only the first DTO of each equal group creates a model.
                var addedModel = firmwareInfoProvider(dto);
                models.Add(addedModel);
            }

            return models;
        }

        /// <summary>
        /// The server lists firmware per model; its hardware ids are those the server maps to that
        /// model. The server record has no catalogue id, track or hash.
        /// </summary>
        private static FirmwareInfoDto ToFirmwareInfoDto(WindowsClientApi.DeviceHandling.Firmware.Dtos.FirmwareDto firmware, IDictionary<string, IList<string>> hardwareIdToModels)
        {
            // Example: the map {h1: [M1], h2: [M2, M1], h3: null} with compatible model M1 gives
            // [h1, h2]. A null map gives no hardware ids.
            var hardwareIds = (hardwareIdToModels ?? new Dictionary<string, IList<string>>())
                .Where(pair => pair.Value != null && pair.Value.Contains(firmware.CompatibleModel))
                .Select(pair => pair.Key)
                .ToList();
            // A null Url stays null instead of being converted to a string.
            return new FirmwareInfoDto(firmware.ServerId, firmware.Id, firmware.Version, null, hardwareIds, firmware.FirmwareVersion, firmware.Url?.ToString(), null, null, firmware.StatusDto);
        }

        private void OnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            // When the last server is gone, the list and LastModified are reset, so PushCacheAsync
            // sends nothing until a new pull sets a date.
            if (!serverInformationService.HasAnyServer)
            {
                FirmwareInfos.Clear();
                LastModified = null;
            }
            else
            {
                // Otherwise entries are kept and only lose the removed servers, so an entry may
                // remain with no server left.
                foreach (var serverId in e.ServerIds)
                {
                    foreach (var firmwareInfoModel in FirmwareInfos)
                    {
                        firmwareInfoModel.RemoveAvailableServer(serverId);
                    }
                }
            }
        }
    }
}
