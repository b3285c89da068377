/*
 * Builds the client-side list of recording storages for a server. It first fetches the server's
 * aux devices and hands them to the storage facade. It then converts every returned storage record
 * into a StorageModel, attaching the server's display name when the server information service has
 * an entry for that server. The same device list goes to the converter so recorder-backed storages
 * can be matched to their device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Configuration.Storage.Management.Data;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.StorageManagement;

namespace Client.Configuration.Storage.Management.Private
{
    internal class StorageInformationService : IStorageInformationService
    {
        private readonly IStorageFacade storageFacade;
        private readonly IServerInformationService serverInformationService;
        private readonly IDeviceFacade deviceFacade;

        public StorageInformationService(IStorageFacade storageFacade, IServerInformationService serverInformationService, IDeviceFacade deviceFacade)
        {
            this.storageFacade = storageFacade;
            this.serverInformationService = serverInformationService;
            this.deviceFacade = deviceFacade;
        }

        public async Task<IReadOnlyList<StorageModel>> GetStoragesAsync(ServerId serverIds, CancellationToken ct)
        {
            Log.Info("Requesting all storage devices from server");
            // Fetched before the storage call because both that call and the converter take this
            // list; the converter asserts that each recorder storage's device is in it.
            var auxDevices = await this.deviceFacade.GetAllAuxDevicesAsync(serverIds, ct);
            var storages = await this.storageFacade.GetRecordingStoragesAsync(serverIds, auxDevices, ct);
            Log.Info("All storage devices received from server");
            return storages.Convert(storageDto => StorageModelConverter.ToModel(storageDto, this.TryExtractServerName(storageDto), auxDevices));
        }

        public Task<bool> IsTelvonexRecorderAvailableAsync(StorageIdDto storageIdDto)
        {
            return this.storageFacade.IsTelvonexRecorderAvailableAsync(storageIdDto);
        }

        private string TryExtractServerName(StorageDto storageDto)
        {
            // Yields null when the server information service has no entry for the storage's
            // server, which leaves the model's ServerName null.
            return this.serverInformationService.TryGetServerInformation(storageDto.ServerId)?.Name;
        }
    }
}
