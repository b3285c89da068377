/*
 * Record carrying volume controller DTOs in a settable list, which the constructor initializes as
 * empty.
 */
using Lannetor.Component.Core.VolumeControllers.Dto;

namespace Lannetor.Component.WebSockets.Consumers.Dto;

public record UpdatedVolumeControllersDto {
    public UpdatedVolumeControllersDto() {
        VolumeControllers = new List<VolumeControllerDto>();
    }

    public List<VolumeControllerDto> VolumeControllers { get; set; }
}
