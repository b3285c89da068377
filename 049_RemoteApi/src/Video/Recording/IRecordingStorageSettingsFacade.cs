using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Video.Recording
{
  /// <summary>
  /// Service contract for recording storage settings. Only the operations that take a
  /// CancellationToken can be cancelled by the caller. GetDrivesInSystemAsync takes no server id,
  /// unlike GetDrivesAsync. CancelConnectionAsync and GetNetworkDiskInfoAsync both take a root
  /// directory string, so a caller cancelling a connection passes the same root directory it used
  /// to open it.
  /// </summary>
  [ServiceContract]
  public interface IRecordingStorageSettingsFacade
  {
    /// <remarks>For internal use only.</remarks>
    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "It is not appropriate here.")]
    Task<RecordingStorageSettingsDto> GetRecordingStorageSettingsAsync(ServerIdDto serverId, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task<IEnumerable<DriveInfoDataDto>> GetDrivesAsync(ServerIdDto serverId);

    /// <remarks>For internal use only.</remarks>
    Task<IEnumerable<DriveInfoDataDto>> GetDrivesInSystemAsync();

    /// <remarks>For internal use only.</remarks>
    Task<DiskInfoDto> GetNetworkDiskInfoAsync(ServerIdDto serverId, string rootDirectory, string userName, string password, CancellationToken ct);

    /// <remarks>For internal use only.</remarks>
    Task<IEnumerable<DriveInfoDataDto>> ValidateWriteAccessAsync(ServerIdDto serverId, IEnumerable<DriveInfoDataDto> driveInfoData);

    /// <remarks>For internal use only.</remarks>
    Task UpdateRecordingStorageSettingsAsync(ServerIdDto serverId, RecordingStorageSettingsDto settings, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task<FailoverStorageResultDto> GetFailoverStorageResultsAsync(IEnumerable<IdDto> cameraIds, CancellationToken ct);

    /// <remarks>For internal use only.</remarks>
    Task<IEnumerable<CameraRecordingStorageInfoDto>> GetCameraRecordingsStorageAsync(ServerIdDto serverId);

    /// <remarks>For internal use only.</remarks>
    Task CancelConnectionAsync(ServerIdDto serverId, string rootDirectory, CancellationToken ct);
  }
}
