/*
 * Record wrapping a settable VolumeControllerDto list, empty by default, for controllers that were
 * updated.
 */
using Lannetor.Component.Core.VolumeControllers.Dto;

namespace Lannetor.Component.WebSockets.Consumers.Dto;

public record UpdatedVolumeControllersMessage
{
    public List<VolumeControllerDto> VolumeControllers { get; set; } = new List<VolumeControllerDto>();
}
