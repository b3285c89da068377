/*
 * Contract for the volume controller service: a cache that is initialized, read, changed and
 * cleared, plus commands that change mute state and set volume or offset. The volume and offset
 * setters return the value finally sent.
 */
using Lannetor.Component.Core.VolumeControllers.Dto;

namespace Lannetor.Component.Core.VolumeControllers.Services;

public interface IVolumeControllersService
{
   public Task InitializeAsync(CancellationToken ct);
   public List<VolumeControllerDto> GetVolumeControllers();
   public bool AddVolumeController(VolumeControllerDto volumeController);
   public bool UpdateVolumeController(VolumeControllerDto volumeController);
   public bool RemoveVolumeController(VolumeControllerDto volumeController);
   public Task MuteVolumeControllerAsync(string volumeControllerId, string mute, CancellationToken ct);
   public void ClearCache();
   public Task<double> SetVolumeControllerOffsetAsync(string volumeControllerId, double offset, CancellationToken ct);
   public Task<double> SetVolumeControllerVolumeAsync(string volumeControllerId, double volume, CancellationToken ct);
}
