/*
 * Fetches firmware lists, and devices with newer firmware, from servers through the firmware
 * facade, and folds the per-server firmware lists into one list of FirmwareInfo. Firmware queries
 * go only to servers whose connection state is Connected and whose cached user permissions grant
 * CanManageSystem. The overloads without a progress dialog log communication failures and return
 * null. The owner overload runs the query under a progress dialog and returns the lists newest
 * first. Merge then combines such lists and keeps Downloadable firmware only from lists whose
 * LatestUpdate matches the given newest list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Firmware;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;

namespace Client.Common.Firmware.Private
{
    public class FirmwareListService : IFirmwareListService
    {
        private readonly IServerInformationService serverInformationService;
        private readonly IFirmwareFacade firmwareFacade;
        private readonly IProgressService progressService;
        private readonly ICacheService cacheService;

        public FirmwareListService(IServerInformationService serverInformationService, IFirmwareFacade firmwareFacade, IProgressService progressService, ICacheService cacheService)
        {
            this.serverInformationService = serverInformationService;
            this.firmwareFacade = firmwareFacade;
            this.progressService = progressService;
            this.cacheService = cacheService;
        }

        /// <summary>
        /// Returns null instead of throwing when the server call fails with a
        /// CommunicationException, so callers must check for null.
        /// </summary>
        public async Task<IEnumerable<IdDto>> GetDevicesWithNewFirmwareAsync(IEnumerable<ServerId> serverIds)
        {
            try
            {
                IReadOnlyList<ServerIdDto> ids = serverIds.Convert(serverId => new ServerIdDto(serverId));
                return await firmwareFacade.GetDevicesWithNewFirmwareAsync(ids);
            }
            catch (CommunicationException e)
            {
                Log.Warn("Unable to retrieve devices with new firmwares available for server: {0}", e.Message);
            }

            return null;
        }

        public async Task<IEnumerable<LatestFirmwaresDto>> GetLatestFirmwareListAsync(IEnumerable<ModelDto> models, CancellationToken ct)
        {
            try
            {
                // Keeps servers that are connected and whose cached permissions grant
                // CanManageSystem; the permission cache is looked up per server while filtering.
                var ids = serverInformationService.GetAllConnectionStates().Where(pair => pair.Value == ServerConnectionState.Connected && cacheService.GetCache<Configuration.Server.UserPermission.IUserPermissionCache>(pair.Key).Permissions.CanManageSystem)
                                                  .Convert(pair => new ServerIdDto(pair.Key));
                return await firmwareFacade.GetFirmwaresAsync(ids, models, false, ct);
            }
            catch (CommunicationException e)
            {
                Log.Warn("Unable to retrieve firmwares for server: {0}", e.Message);
            }

            return null;
        }

        /// <summary>
        /// Gets the newest latest firmwares for a certain model.
        /// </summary>
        public async Task<IEnumerable<LatestFirmwaresDto>> GetLatestFirmwareListAsync(IEnumerable<ModelDto> models, ViewModelBase owner, string title)
        {
            var ids = serverInformationService.GetAllConnectionStates().Where(pair => pair.Value == ServerConnectionState.Connected && cacheService.GetCache<Configuration.Server.UserPermission.IUserPermissionCache>(pair.Key).Permissions.CanManageSystem)
                                              .Convert(pair => new ServerIdDto(pair.Key));

            // Title, message and the failure text for exceptions of any type are set on the
            // progress model before the facade call is returned, so they are in place while the
            // query runs.
            var result = await this.progressService.ShowProgressAsync(
                owner,
                (model, ct) =>
                {
                    model.Title = title;
                    model.Message = Resources.Device_GetFirmware;
                    model.AddErrorMessage<Exception>(Resources.Device_GetFirmware_Failed);
                    return firmwareFacade.GetFirmwaresAsync(ids, models, false, ct);
                });

            // An empty result is turned into null, so callers see null both when nothing came back
            // and when no lists exist.
            if (result == null || !result.Any()) return null;
            // Sorting newest first puts the list with the latest LatestUpdate at the front.
            return result.OrderByDescending(dto => dto.LatestUpdate);
        }

        /// <summary>
        /// Server lists are merged in order. A list counts as newest when its LatestUpdate equals
        /// that of newestLatestFirmwares, and only then are its Downloadable firmwares kept.
        /// Example: lists A (newest) and B (older) both hold a Downloadable 2.1 for one model, so
        /// only A's entry is added; a non-Downloadable 2.0 present in both is merged into one
        /// FirmwareInfo.
        /// </summary>
        public IEnumerable<FirmwareInfo> Merge(IEnumerable<LatestFirmwaresDto> firmwareLists, LatestFirmwaresDto newestLatestFirmwares)
        {
            Parameter.RequiresNotNull(firmwareLists);
            Parameter.RequiresNotNull(newestLatestFirmwares);

            var mergedFirmwares = new List<FirmwareInfo>();

            foreach (var serverFirmwares in firmwareLists)
            {
                // A null server list or a null Firmwares collection fails the precondition check
                // for the whole merge.
                Parameter.RequiresNotNull(serverFirmwares);
                Parameter.RequiresNotNull(serverFirmwares.Firmwares);
                MergeIntoFirmwareList(mergedFirmwares, serverFirmwares.Firmwares, serverFirmwares.LatestUpdate == newestLatestFirmwares.LatestUpdate);
            }

            return mergedFirmwares;
        }

        private static void MergeIntoFirmwareList(IList<FirmwareInfo> mergedFirmwares, IEnumerable<FirmwareDto> serverFirmwares, bool includeDownloadable)
        {
            // Firmwares without a compatible model are logged once per list and then skipped by
            // the filter below.
            if (serverFirmwares.Any(firmware => firmware.CompatibleModel == null))
            {
                Log.Warn("Firmware with unknown model found, firmware ignored");
            }

            foreach (var serverFirmware in serverFirmwares.Where(firmware => IncludeFirmware(includeDownloadable, firmware) && firmware.CompatibleModel != null))
            {
                // Entries are matched on model and version, so the same firmware reported by
                // several servers updates one FirmwareInfo instead of adding another.
                var existingMergedFirmware = FindMergedFirmware(mergedFirmwares, serverFirmware);
                if (existingMergedFirmware != null)
                {
                    existingMergedFirmware.Update(serverFirmware);
                }
                else
                {
                    mergedFirmwares.Add(new FirmwareInfo(serverFirmware));
                }
            }
        }

        private static bool IncludeFirmware(bool includeDownloadable, FirmwareDto firmware)
        {
            // Non-Downloadable firmware is always included; Downloadable firmware only when the
            // caller allows it.
            return includeDownloadable || firmware.StatusDto != FirmwareStatusDto.Downloadable;
        }

        private static FirmwareInfo FindMergedFirmware(IEnumerable<FirmwareInfo> firmwares, FirmwareDto firmware)
        {
            return firmwares.SingleOrDefault(f => f.Model == firmware.CompatibleModel && f.Version == firmware.FirmwareVersion);
        }
    }
}
