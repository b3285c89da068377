using Lannetor.Component.Core.VolumeControllers.Dto;

namespace Lannetor.Component.Core.VolumeControllers.Client;

/// <summary>
/// Thin client over the volume controller endpoints of the audio API.
/// </summary>
public interface IVolumeControllerClient
{
    /// <summary>
    /// Gets volume controllers from API
    /// </summary>
    public Task<List<VolumeControllerDto>> GetVolumeControllersAsync(CancellationToken ct);

    /// <summary>
    /// Set volume controller volume
    /// </summary>
    public Task<VolumeControllerOffsetResponseDto> SetVolumeControllerVolumeAsync(string volumeControllerId, VolumeControllerOffsetDto body, CancellationToken ct);

    /// <summary>
    /// Set volume controller offset
    /// </summary>
    public Task<VolumeControllerOffsetResponseDto> SetVolumeControllerOffsetAsync(string volumeControllerId, VolumeControllerOffsetDto body, CancellationToken ct);

    /// <summary>
    /// Mutes volume controller
    /// </summary>
    public Task MuteVolumeControllerAsync(string volumeControllerId, VolumeControllerMuteDto body, CancellationToken ct);

    /// <summary>
    /// Toggle volume controller mute
    /// </summary>
    public Task ToggleVolumeControllerMuteAsync(string volumeControllerId, CancellationToken ct);
}
