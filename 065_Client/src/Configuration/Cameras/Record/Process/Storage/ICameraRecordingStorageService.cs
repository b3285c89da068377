/*
 * Declares asynchronous reads and writes of camera recording storage settings. Storages can be
 * read by camera IDs or for a whole server, and updates are written to one server. It also reads
 * edge storage results and looks up a recorder storage ID for a camera. The cancellation token has
 * no default, so every caller must pass one.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Cameras.Record.Data;
using WindowsClientApi.Common;
using WindowsClientApi.Services.StorageManagement;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Configuration.Cameras.Record.Process.Storage
{
    public interface ICameraRecordingStorageService
    {
        Task<IReadOnlyList<CameraRecordingStorageModel>> GetCameraRecordingStoragesAsync(
            IReadOnlyList<IdDto> cameraIds,
            CancellationToken ct);

        /// <summary>
        /// Reads the storages of every camera of one server.
        /// </summary>
        Task<IReadOnlyList<CameraRecordingStorageModel>> GetAllCameraRecordingStoragesAsync(
            ServerId serverId,
            CancellationToken ct);

        /// <summary>
        /// Takes one server per call, unlike the reads by camera ID, which take no server.
        /// </summary>
        Task<UpdateCameraRecordingStorageResultDto> UpdateCameraRecordingStoragesAsync(
            ServerId serverId,
            IReadOnlyList<UpdatedCameraRecordingStorageDto> cameraRecordingStorages,
            CancellationToken ct);

        Task<IReadOnlyList<EdgeStorageResultDto>> GetEdgeStorageResultsAsync(
            IReadOnlyList<IdDto> cameraIds,
            CancellationToken ct);

        /// <summary>
        /// Takes a camera ID DTO despite the parameter name cameraModel, and returns a storage ID.
        /// </summary>
        Task<StorageIdDto> TryGetTelvonexRecorderAsync(
            CameraIdDto cameraModel, 
            CancellationToken ct);
    }
}
