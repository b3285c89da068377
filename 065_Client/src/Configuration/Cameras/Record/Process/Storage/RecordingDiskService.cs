/*
 * Client-side service that forwards recording-disk operations to the disk facade, turning each
 * ServerId into a ServerIdDto with an explicit cast. Only the recording-disk and local-disk
 * queries take the caller's cancellation token. Add, remove, update and cancel-connection always
 * pass CancellationToken.None, so they cannot be cancelled through this class. The network disk
 * lookup is the one call wrapped in the progress service, which supplies its own token and shows a
 * titled progress message with an error text.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Cameras.Record.Process.Storage
{
    internal class RecordingDiskService : IRecordingDiskService
    {
        private readonly IRecordingDiskFacade recordingDiskFacade;
        private readonly IProgressService progressService;

        public RecordingDiskService(IRecordingDiskFacade recordingDiskFacade, IProgressService progressService)
        {
            this.recordingDiskFacade = recordingDiskFacade;
            this.progressService = progressService;
        }

        /// <summary>
        /// This method takes a ServerIdDto directly, unlike the others, so no conversion happens
        /// here.
        /// </summary>
        public async Task<IList<RecordingDiskDto>> GetRecordingDisksAsync(WindowsClientApi.Common.ServerManagement.ServerIdDto serverIds, CancellationToken ct)
        {
            return await this.recordingDiskFacade.GetRecordingDisksAsync(serverIds, ct);
        }

        public async Task<IList<RecordingDiskDto>> GetLocalDisksAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, CancellationToken ct)
        {
            return await this.recordingDiskFacade.GetLocalDisksAsync((ServerIdDto)serverId, ct);
        }

        public async Task AddRecordingDisksAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, IEnumerable<RecordingDiskDto> recordingStorages)
        {
            await this.recordingDiskFacade.AddRecordingDisksAsync((ServerIdDto)serverId, recordingStorages, CancellationToken.None);
        }

        public async Task RemoveRecordingDisksAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, int recordingStorageId)
        {
            await this.recordingDiskFacade.RemoveRecordingDisksAsync((ServerIdDto)serverId, recordingStorageId, CancellationToken.None);
        }

        /// <summary>
        /// owner is checked for null with Parameter.RequiresNotNull and then passed to the progress
        /// service.
        /// </summary>
        public Task<DiskInfoDto> GetNetworkDiskInfoAsync(ViewModelBase owner, Telvonex.ClientCommunication.Servers.ServerId serverId, string rootDirectory, string userName, string password)
        {
            Parameter.RequiresNotNull(owner);
            // The lambda returns the facade task, so the progress service's task yields the
            // resulting DiskInfoDto. The ct passed to the facade comes from the progress service,
            // not from the caller.
            return this.progressService.ShowProgressAsync<DiskInfoDto>(owner, (model, ct) =>
            {
                model.Title = Properties.Resources.RecordingStorageSettings_Title;
                model.Message = Properties.Resources.RecordingStorageSettings_GetDiskInfo;
                // The error text is registered against System.Exception, the base of all exception
                // types, rather than against a narrower type.
                model.AddErrorMessage<System.Exception>(Properties.Resources.RecordingStorageSettings_Failed_GetDiskInfo);

                return this.recordingDiskFacade.GetNetworkDiskInfoAsync((ServerIdDto)serverId, rootDirectory, userName, password, ct);
            });
        }

        public async Task CancelConnectionAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, string rootDirectory)
        {
            // No credentials are passed here; the connection is identified only by the server and
            // the root directory.
            await this.recordingDiskFacade.CancelConnectionAsync((ServerIdDto)serverId, rootDirectory, CancellationToken.None);
        }

        public async Task UpdateRecordingDisksAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, IEnumerable<RecordingDiskDto> recordingDiskDtos)
        {
            await this.recordingDiskFacade.UpdateRecordingDisksAsync((ServerIdDto)serverId, recordingDiskDtos, CancellationToken.None);
        }
    }
}
