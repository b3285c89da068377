/*
 * Reads and updates camera recording storage assignments through a facade, and turns the
 * per-camera records into models by pairing them with storage models loaded per server. Reads for
 * a camera list go to the facade first, then storages are requested for each distinct server of
 * those cameras, and every record is converted against the combined storage list. Reads for a
 * whole server follow the same pattern with that one server. Updates and edge storage queries go
 * straight to the facade. The recorder lookup asks the facade only while the camera's server is
 * reported connected.
 */
using System.Threading.Tasks;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using Client.Configuration.Storage.Management;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;
using System.Collections.Generic;
using Client.Configuration.Cameras.Record.Data;
using WindowsClientApi.Common.ServerManagement;
using System;
using System.Threading;
using Client.Configuration.Storage.Management.Data;
using System.Linq;
using WindowsClientApi.Services.StorageManagement;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Configuration.Cameras.Record.Process.Storage;

internal class CameraRecordingStorageService : ICameraRecordingStorageService
{
    private readonly ICameraRecordingStorageFacade cameraRecordingStorageFacade;
    private readonly IStorageInformationService storageInformationService;
    private readonly IServerInformationService serverInformationService;

    public CameraRecordingStorageService(ICameraRecordingStorageFacade cameraRecordingStorageFacade,
        IStorageInformationService storageInformationService, IServerInformationService serverInformationService)
    {
        this.cameraRecordingStorageFacade = cameraRecordingStorageFacade;
        this.storageInformationService = storageInformationService;
        this.serverInformationService = serverInformationService;
    }

    /// <summary>
    /// An empty camera list returns a new empty list without calling the facade or the storage
    /// service.
    /// </summary>
    public async Task<IReadOnlyList<CameraRecordingStorageModel>> GetCameraRecordingStoragesAsync(IReadOnlyList<IdDto> cameraIds, CancellationToken ct)
    {
        if (cameraIds.IsEmpty())
        {
            return new List<CameraRecordingStorageModel>();
        }

        return await GetCameraRecordingStorageModelsAsync(cameraIds, ct);
    }

    public async Task<IReadOnlyList<CameraRecordingStorageModel>> GetAllCameraRecordingStoragesAsync(
        ServerId serverId, CancellationToken ct)
    {
        // The facade call is awaited before the storage request starts, so the two requests run
        // one after the other rather than together.
        IList<CameraRecordingStorageDto> cameraRecordingStorageDtos =
            await cameraRecordingStorageFacade.GetAllCameraRecordingStoragesAsync((ServerIdDto)serverId, ct);
        IReadOnlyList<StorageModel> storages = await GetAllStoragesAsync(new[] { serverId }, ct);

        // Every record is converted against the same storage list, which holds the storages of
        // this one server.
        return cameraRecordingStorageDtos.Convert(dto => AcsDtoDOConverter.ToModel(dto, storages));
    }

    public async Task<UpdateCameraRecordingStorageResultDto> UpdateCameraRecordingStoragesAsync(ServerId serverId,
        IReadOnlyList<UpdatedCameraRecordingStorageDto> cameraRecordingStorages, CancellationToken ct)
    {        
        return await cameraRecordingStorageFacade.UpdateCameraRecordingStoragesAsync((ServerIdDto)serverId, cameraRecordingStorages, ct);
    }

    public async Task<IReadOnlyList<EdgeStorageResultDto>> GetEdgeStorageResultsAsync(IReadOnlyList<IdDto> cameraIds,
        CancellationToken ct)
    {
        return await cameraRecordingStorageFacade.GetEdgeStorageResultsAsync(cameraIds, ct);
    }

    /// <summary>
    /// Returns null, without calling the facade, when the camera's server is not reported
    /// connected, so callers must handle a null result.
    /// </summary>
    public async Task<StorageIdDto> TryGetTelvonexRecorderAsync(CameraIdDto cameraIdDto, CancellationToken ct)
    {
        if (serverInformationService.IsConnected((ServerId)cameraIdDto.ServerId))
        {
            return await cameraRecordingStorageFacade.TryGetTelvonexRecorderAsync(cameraIdDto, ct);
        }

        return null;
    }

    private async Task<IReadOnlyList<CameraRecordingStorageModel>> GetCameraRecordingStorageModelsAsync(
        IReadOnlyList<IdDto> cameraIds, CancellationToken ct)
    {
        // The facade result passes through WhereCompleted before conversion, and only what it
        // yields is converted.
        IReadOnlyList<CameraRecordingStorageDto> cameraRecordingStorageDtos =
            await cameraRecordingStorageFacade
                .GetCameraRecordingStoragesAsync(cameraIds, ct)
                .WhereCompleted();
        // Storages are requested per distinct server of the requested cameras: for example, three
        // cameras on two servers cause two storage requests.
        IReadOnlyList<StorageModel> storages = await GetAllStoragesAsync(GetServerIds(cameraIds), ct);

        return cameraRecordingStorageDtos.Convert(dto => AcsDtoDOConverter.ToModel(dto, storages));
    }

    private async Task<IReadOnlyList<StorageModel>> GetAllStoragesAsync(IReadOnlyList<ServerId> serverIds, CancellationToken ct)
    {
        // Every storage request is started in this loop before any is awaited, so the per-server
        // requests run concurrently.
        List<Task<IReadOnlyList<StorageModel>>> tasks = new();
        foreach (var serverId in serverIds)
        {
            tasks.Add(storageInformationService.GetStoragesAsync(serverId, ct));
        }

        return await GetStorageModelsFromSuccessfulTasksAsync(tasks);
    }

    private static IReadOnlyList<ServerId> GetServerIds(IReadOnlyList<IdDto> cameraIds)
    {
        // Distinct depends on ServerId equality to merge cameras that share a server.
        return cameraIds
            .Select(c => new ServerId(c.ServerId))
            .Distinct()
            .ToArray();
    }

    private static async Task<IReadOnlyList<StorageModel>> GetStorageModelsFromSuccessfulTasksAsync(
        IReadOnlyList<Task<IReadOnlyList<StorageModel>>> tasks)
    {
        // The lists yielded by WhenSome are flattened into one array holding the storages of all
        // those servers.
        return (await tasks.WhenSome()).Flatten().ToArray();
    }
}
