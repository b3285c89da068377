/*
 * Record wrapping a settable VolumeControllerDto list, empty by default, for controllers that were
 * added.
 */
using Lannetor.Component.Core.VolumeControllers.Dto;

namespace Lannetor.Component.WebSockets.Consumers.Dto;

public record AddedVolumeControllersMessage
{
    public List<VolumeControllerDto> VolumeControllers { get; set; } = new List<VolumeControllerDto>();
}
