/*
 * Record holding a settable list of volume controller DTOs, which the constructor sets to an empty
 * list.
 */
using Lannetor.Component.Core.VolumeControllers.Dto;

namespace Lannetor.Component.WebSockets.Consumers.Dto;

public record AddedVolumeControllersDto {
    public AddedVolumeControllersDto() {
        VolumeControllers = new List<VolumeControllerDto>();
    }

    public List<VolumeControllerDto> VolumeControllers { get; set; }
}
