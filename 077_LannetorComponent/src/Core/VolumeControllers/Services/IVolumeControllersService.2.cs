using Lannetor.Component.Core.VolumeControllers.Dto;

namespace Lannetor.Component.Core.VolumeControllers.Services;

/// <summary>
/// Keeps a cached list of volume controllers and forwards volume and mute changes to the API.
/// </summary>
public interface IVolumeControllersService
{
    /// <summary>
    /// Initializes volume controllers from ACS API
    /// </summary>
    Task InitializeAsync(CancellationToken ct);

    /// <summary>
    /// Gets list of cached volume controllers
    /// </summary>
    List<VolumeControllerDto> GetVolumeControllers();

    /// <summary>
    /// Adds a volume controller dto to list
    /// </summary>
    /// <param name="volumeController"></param>
    bool AddVolumeController(VolumeControllerDto volumeController);

    /// <summary>
    /// Updates a volume controller dto in list
    /// </summary>
    /// <param name="volumeController"></param>
    bool UpdateVolumeController(VolumeControllerDto volumeController);

    /// <summary>
    /// Removes a volume controller dto from list
    /// </summary>
    /// <param name="volumeController"></param>
    bool RemoveVolumeController(VolumeControllerDto volumeController);

    /// <summary>
    /// Set volume controller volume
    /// </summary>
    Task<double> SetVolumeControllerVolumeAsync(string volumeControllerId, double volume, CancellationToken ct);

    /// <summary>
    /// Set volume controller volume offset
    /// </summary>
    Task<double> SetVolumeControllerOffsetAsync(string volumeControllerId, double offset, CancellationToken ct);

    /// <summary>
    /// Mutes volume controller
    /// </summary>
    Task MuteVolumeControllerAsync(string volumeControllerId, string mute, CancellationToken ct);

    /// <summary>
    /// Clears the cached volume controllers
    /// </summary>
    void ClearCache();
}
