/*
 * Declares the operations for reading volume controllers and changing their volume, offset and
 * mute state, each taking a cancellation token; the offset and volume setters report either
 * success or the allowed bounds.
 */
using Lannetor.Component.Clients;
using Lannetor.Component.Core.VolumeControllers.Dto;

namespace Lannetor.Component.Core.VolumeControllers.Client;

public interface IVolumeControllerClient : IClientMarker
{
    public Task<List<VolumeControllerDto>> GetVolumeControllersAsync(CancellationToken ct);
    public Task<VolumeControllerOffsetResponseDto> SetVolumeControllerOffsetAsync(string volumeControllerId, VolumeControllerOffsetDto body, CancellationToken ct);
    public Task<VolumeControllerOffsetResponseDto> SetVolumeControllerVolumeAsync(string volumeControllerId, VolumeControllerOffsetDto body, CancellationToken ct);
    public Task MuteVolumeControllerAsync(string volumeControllerId, VolumeControllerMuteDto body, CancellationToken ct);
    public Task ToggleVolumeControllerMuteAsync(string volumeControllerId, CancellationToken ct);
}
