/*
 * Streaming profile device operations: a full target sync, batch add, update and remove of device
 * DTO lists, and a remove-all, each cancellable.
 */
using Lannetor.Component.Core.StreamingProfiles.Dto;

namespace Lannetor.Component.Core.StreamingProfiles.Services;

public interface IStreamingProfilesService
{
    Task SyncTargetsAsync(CancellationToken cancellationToken);

    Task AddDevicesAsync(List<StreamingProfileTargetDto> devices, CancellationToken cancellationToken);

    Task UpdateDevicesAsync(List<StreamingProfileTargetDto> devices, CancellationToken cancellationToken);

    Task RemoveDevicesAsync(List<StreamingProfileTargetDto> devices, CancellationToken cancellationToken);

    Task RemoveAllDevicesAsync(CancellationToken cancellationToken);
}
