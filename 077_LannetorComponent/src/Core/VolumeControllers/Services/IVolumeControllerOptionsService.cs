/*
 * Contract for building the selectable volume controller options shaped by a
 * VolumeControllerOptionsConfiguration.
 */
using Lannetor.Component.Core.VolumeControllers.Dto;
using Lannetor.Component.Core.VolumeControllers.Options;

namespace Lannetor.Component.Core.VolumeControllers.Services;

public interface IVolumeControllerOptionsService
{
    public List<VolumeControllerOptionDto> GetVolumeControllerOptions(VolumeControllerOptionsConfiguration optionsConfiguration);
}
