using Client.Discovery;
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using WindowsClientApi.Video.Recording;

    /// <summary>
    /// Interface of RecordingStorageSettingsRemoteCaller
    /// </summary>
    public interface IRecordingStorageSettingsRemoteCaller
    {
        /// <summary>
        /// Gets all drives of the server
        /// </summary>
        /// <param name="serverId">Server id</param>
        /// <returns>All drives of the server, awaitable</returns>
        Task<IEnumerable<DriveInfoData>> GetDrivesAsync(ServerId serverId);

        /// <summary>
        /// Get disk information for a specific directory
        /// </summary>
        /// <param name="rootDirectory">Path to directory</param>
        /// <param name="serverId">Server id</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>DiskInfoData, awaitable</returns>
        Task<DiskInfoData> GetDiskInfoAsync(string rootDirectory, ServerId serverId, CancellationToken ct);

        /// <summary>
        /// Validates write access on selected drives
        /// </summary>
        /// <param name="driveInfoData">Drives that should be checked</param>
        /// <param name="serverId">Server id</param>
        /// <returns>List of items that could be accessed, awaitable</returns>
        Task<IEnumerable<DriveInfoData>> ValidateWriteAccessAsync(IEnumerable<DriveInfoData> driveInfoData, ServerId serverId);

        /// <summary>
        /// Get cameras
        /// </summary>
        /// <param name="serverId">Server id</param>
        /// <returns>List of CameraRecordingStorageInfoDto</returns>
        Task<IEnumerable<CameraRecordingStorageInfoDto>> GetInstalledCamerasWithRecordingInfoAsync(ServerId serverId);
    }
}
