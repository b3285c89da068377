using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Cameras.Record.Process.Storage
{
    /// <summary>
    /// The recording disks of a server: listing, adding, updating and removing them, and reading
    /// a network disk's information.
    /// </summary>
    internal interface IRecordingDiskService
    {
        Task<IList<RecordingDiskDto>> GetRecordingDisksAsync(WindowsClientApi.Common.ServerManagement.ServerIdDto serverIds, CancellationToken ct);

        Task<IList<RecordingDiskDto>> GetLocalDisksAsync(ServerId serverId, CancellationToken ct);

        Task AddRecordingDisksAsync(ServerId serverId, IEnumerable<RecordingDiskDto> recordingStorages);

        Task RemoveRecordingDisksAsync(ServerId serverId, int recordingStorageId);

        Task<DiskInfoDto> GetNetworkDiskInfoAsync(ViewModelBase owner, ServerId serverId, string rootDirectory, string userName, string password);

        Task CancelConnectionAsync(ServerId serverId, string rootDirectory);

        Task UpdateRecordingDisksAsync(ServerId serverId, IEnumerable<RecordingDiskDto> recordingDiskDtos);
    }
}
